/*
 * Builds GSTR-2A vs GSTR-2B reconciliation exports from query-string filters, then either sends
 * them back base64-encoded or zips them and passes them to a mailer. Both report methods read
 * year, period, status and matchin. They build a heading and a mail subject from the status code
 * and period, and fill a workbook from "b2b" and "cdn" data through sheet-printing methods. The
 * rate-wise export switches to CSV files for large datasets and logs its progress through
 * WriteLogCheck. Return_MonName2A2B and Return_MonName2A2B_ingrid turn period codes 1–12 and 21–24
 * into labels.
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
using System.Collections.Specialized;
using System.IO;

using System.Drawing;
using NativeExcel;
using EvraNia;
using GSTExtLib;
using Newtonsoft.Json;
using BrineVik;
using EvraNia.CommFunctions;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Web.SessionState;
using System.Data.SqlClient;
using System.Text;
using System.Data.SqlTypes;
using SqlCommand = System.Data.SqlClient.SqlCommand;


public partial class BrineVik_GSTR1_excelFile6 : System.Web.UI.Page, IRequiresSessionState
{
    #region "2A-2B RECONCILIATION CODE"
    /// <summary>
    /// Produces the rate-wise reconciliation export. Invoices ("b2b") and notes ("cdn") go either
    /// into one xls workbook on successive sheets or into two CSV files. The result is written to
    /// the response, or zipped and attached to a mail, depending on the sendmail key.
    /// </summary>
    private void print_GSTR_2A2B_Recon_partywise_Format22ratewise()
    {
        // Row threshold for the xls format. A second table at or above this many rows in either
        // dataset switches the non-3/4 statuses to CSV output.
        maxitemxls = 60000;
        string format = "";
        if (QueryParams["nature"] != null) format = QueryParams["nature"].ToString();


        // Only the presence of the sendmail key matters; any value, even an empty one, turns on
        // mail mode.
        bool bSendMail = false;
        if (QueryParams["sendmail"] != null) bSendMail = true;

        EvraNia.Coffice cls = new EvraNia.Coffice();
        DataRow ClintDro = cls.GetClientDetailDro("Name", sCodeNo, 0);
        string State_comp = ClintDro["Name"].ToString();

        // Sheet counter passed by ref to the xls detail printer. It is incremented between the
        // invoice and note passes so notes land on the next sheet.
        int i = 1;

        // int.Parse throws on a missing or non-numeric year or period, and nothing in this method
        // catches it.
        int year = int.Parse(QueryParams["year"]);
        int period = int.Parse(QueryParams["period"]);

        NativeExcel.IWorkbook book;
        book = NativeExcel.Factory.CreateWorkbook();

        string str_head = "GSTR-2A vs GSTR-2B Reconciliation Summary";
        string StatusStr = "";
        // Status codes 1–5 map to heading labels. Any other code leaves StatusStr empty, so
        // neither heading nor subject gets a status suffix.
        if (int.Parse(QueryParams["status"]) == 1) StatusStr = "Partly Matched";
        if (int.Parse(QueryParams["status"]) == 2) StatusStr = "Matched";
        if (int.Parse(QueryParams["status"]) == 5) StatusStr = "UnMatched";
        if (int.Parse(QueryParams["status"]) == 3) StatusStr = "Not in GSTR-2A";
        if (int.Parse(QueryParams["status"]) == 4) StatusStr = "Not in GSTR-2B";
        string StatusMatchedPeriod = "";

        string matchin = "";

        // The match-period qualifier applies only to statuses 1 (partly matched) and 2 (matched).
        // Only "0" and "1" produce a label.
        if ((int.Parse(QueryParams["status"]) == 1) || (int.Parse(QueryParams["status"]) == 2))
        {
            matchin = QueryParams["matchin"].ToString();
            if (matchin == "0") StatusMatchedPeriod = " (Same Period/ Quarter) ";
            if (matchin == "1") StatusMatchedPeriod = " (Other Periods/Quarter) ";
        }
        // Example: status 2 with matchin "0" gives "GSTR-2A vs GSTR-2B Reconciliation Summary
        // (Matched) ( (Same Period/ Quarter) )", because the qualifier already carries its own
        // parentheses and spaces.
        if (StatusStr.Trim() != "") str_head = str_head + " (" + StatusStr + ")";
        if (StatusMatchedPeriod.Trim() != "") str_head = str_head + " (" + StatusMatchedPeriod + ")";
        // Period 0 stands for all periods. Otherwise the label comes from Return_MonName2A2B, e.g.
        // period 22 appends "  Month : Jul-Sep".
        if (period != 0)
        {
            GstReporting.clspcommon _clspcommon = new GstReporting.clspcommon();
            str_head = str_head + "  Month : " + Return_MonName2A2B(period);
        }
        else str_head += "  Month : All";

        // Both datasets are fetched before any output is built because their second tables' row
        // counts decide the format. Each must therefore contain at least two tables.
        DataSet DS = Reconciliation_Summary2A2B("b2b");
        DataSet DS1 = Reconciliation_Summary2A2B("cdn");

        if (book != null)
        {
            string file_path = "";
            string file_path1 = "";
            if (File.Exists(file_path)) File.Delete(file_path);
            // Example: 59,999 invoice rows and 10 note rows keep the xls format, while 60,000 rows
            // in either dataset switch to CSV.
            if (((DS.Tables[1].Rows.Count < maxitemxls)) && (DS1.Tables[1].Rows.Count < maxitemxls)) isNewFormatPrint = false; else isNewFormatPrint = true;

            // The check log is deleted at the start of each run so it holds only this export's
            // lines. A failed delete is ignored.
            string fpath = LogFilePath2;
            try { if (File.Exists(fpath)) File.Delete(fpath); }
            catch { }

            WriteLogCheck("isNewFormatPrint : " + isNewFormatPrint.ToString());

            WriteLogCheck("Filter : " + QueryParams["status"].ToString());

            // Statuses 3 and 4 always use the xls printer variant with fixed sheet numbers 1 and
            // 2, whatever the row counts, and this forces isNewFormatPrint back to false.
            if ((int.Parse(QueryParams["status"]) == 4) || (int.Parse(QueryParams["status"]) == 3))
            {
                isNewFormatPrint = false;
                print_GSTR_2A2B_Recon_partywise_Format222DetailRatewise(ref book, "invoice", 1, "b2b", DS);

                // The temp file name carries the session ID so different sessions do not overwrite
                // each other. The note pass then runs on the workbook reopened from this file.
                file_path = Path.Combine(tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + ".xls");
                if (File.Exists(file_path)) File.Delete(file_path);
                book.SaveAs(file_path, XlFileFormat.xlWorkbookNormal);

                book = NativeExcel.Factory.OpenWorkbook(file_path);
                print_GSTR_2A2B_Recon_partywise_Format222DetailRatewise(ref book, "note", 2, "cdn", DS1);

                book.SaveAs(file_path, XlFileFormat.xlWorkbookNormal);
                book = NativeExcel.Factory.OpenWorkbook(file_path);
            }
            else
            {
                WriteLogCheck("isNewFormatPrint : " + isNewFormatPrint.ToString());

                if (!isNewFormatPrint)
                {
                    // Same invoice/save/reopen/note sequence as above, but with the ref sheet
                    // counter instead of fixed sheet numbers.
                    print_GSTR_2A2B_Recon_partywise_Format22DetailRatewise(ref book, "invoice", ref i, "b2b", DS);

                    file_path = Path.Combine(tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + ".xls");
                    if (File.Exists(file_path)) File.Delete(file_path);
                    book.SaveAs(file_path, XlFileFormat.xlWorkbookNormal);

                    i++;

                    book = NativeExcel.Factory.OpenWorkbook(file_path);
                    print_GSTR_2A2B_Recon_partywise_Format22DetailRatewise(ref book, "note", ref i, "cdn", DS1);

                    book.SaveAs(file_path, XlFileFormat.xlWorkbookNormal);
                    book = NativeExcel.Factory.OpenWorkbook(file_path);
                }
                else
                {
                    // CSV output goes to a folder built from the client code and the caller's
                    // remote address. tempPath is reassigned here for the rest of the request.
                    tempPath = Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());
                    if (!Directory.Exists(tempPath)) Directory.CreateDirectory(tempPath);

                    file_path = Path.Combine(tempPath, sCodeNo + "_tmp_Invoice.csv");
                    if (File.Exists(file_path)) File.Delete(file_path);

                    // Invoice and note CSVs are written as separate files. Each is deleted first,
                    // so a previous run's file never leaks into this one.
                    print_GSTR_2A2B_Recon_partywise_Format22DetailCSV(DS, file_path);

                    WriteLogCheck(" Finish  : ");

                    file_path1 = Path.Combine(tempPath, sCodeNo + "_tmp_note.csv");
                    if (File.Exists(file_path1)) File.Delete(file_path1);

                    print_GSTR_2A2B_Recon_partywise_Format22DetailCSV(DS1, file_path1);

                    WriteLogCheck(" Finish  : ");

                    if (!bSendMail)
                    {
                        // Without mail mode, more than 200,000 invoice rows return an "E01"
                        // message with the CSV folder path instead of file content. Backslashes
                        // are doubled, e.g. C:\a becomes C:\\a.
                        if (DS.Tables[1].Rows.Count > 200000)
                        {
                            var Responsestr = "E01 Csv Path for Invoice and Note is " + tempPath.Replace("\\", "\\\\");
                            Response.Clear();
                            Response.Write(Responsestr);
                            Response.End();
                            return;
                        }

                        // The response body is the base64 of "CSV " followed by the invoice CSV
                        // text. Encoding.ASCII turns every non-ASCII character into '?'.
                        var str = "CSV " + System.IO.File.ReadAllText(file_path);
                        var utf16 = Encoding.ASCII.GetBytes(str);
                        var RPFile = Convert.ToBase64String(utf16);

                        var str1 = System.IO.File.ReadAllText(file_path1);
                        var utf16Bytes1 = Encoding.ASCII.GetBytes(str1);
                        var HSNFile = Convert.ToBase64String(utf16Bytes1);

                        Response.Clear();
                        Response.Write(RPFile);
                        Response.End();

                        return;
                    }
                }
            }

            // Financial-year label for the mail body, e.g. year 2023 gives "F.Y.:2023-2024".
            string STR2 = "F.Y.:" + (year).ToString() + "-" + Convert.ToString(year + 1);

            // Download path for xls output. The workbook bytes are base64-encoded into the hidden
            // field and the response, and the raw bytes and file name are also kept in session.
            if ((!bSendMail) && (!isNewFormatPrint))
            {
                // The workbook is serialised into memory and copied into an array of exactly the
                // stream's length.
                Stream ms = new MemoryStream();
                book.SaveAs(ms, XlFileFormat.xlWorkbookNormal);
                byte[] data = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(data, 0, (int)ms.Length);
                ms.Close();

                System.Collections.Specialized.NameValueCollection formData =
                new System.Collections.Specialized.NameValueCollection(Request.Params);
                hdnExcelData.Value = System.Convert.ToBase64String(data);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = data;

                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
                return;

            }
            else
            {
                if (bSendMail)
                {
                    string Str_currentpath = Server.MapPath("~/BrineVik");
                    // A GUID in the zip name keeps concurrent requests apart. The file is written,
                    // read back and deleted within this block.
                    string filepath = Path.Combine(Str_currentpath, "GSTR_2A2B_INVOICE_" + Guid.NewGuid().ToString("N") + ".zip");
                    if (File.Exists(filepath)) File.Delete(filepath);

                    byte[] data = null;

                    if (!isNewFormatPrint)
                    {
                        Stream ms = new MemoryStream();
                        book.SaveAs(ms, XlFileFormat.xlWorkbookNormal);
                        data = new byte[ms.Length];
                        ms.Position = 0;
                        ms.Read(data, 0, (int)ms.Length);
                        ms.Close();
                    }
                    else
                    {
                        // In CSV mode the first zip entry is the invoice CSV file read from disk.
                        data = File.ReadAllBytes(file_path);
                    }

                    byte[] buffer = new byte[4096];
                    MemoryStream stream = new MemoryStream();
                    ZipOutputStream zipout = new ZipOutputStream(stream);
                    zipout.SetLevel(9);
                    MemoryStream stream1 = new MemoryStream(data); stream1.Position = 0;

                    // The entry extension follows the chosen format so the zip contains either one
                    // xls or one or two CSV files.
                    if (!isNewFormatPrint) zipout.PutNextEntry(new ZipEntry("GSTR_2A2B_INVOICEWISE.xls")); else zipout.PutNextEntry(new ZipEntry("GSTR_2A2B_INVOICEWISE.csv"));

                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(stream1, zipout, buffer);

                    // The note CSV becomes a second entry only in CSV mode; in xls mode notes are
                    // already sheets inside the workbook.
                    if (isNewFormatPrint)
                    {
                        if (file_path1 != "")
                        {
                            stream1 = new MemoryStream(File.ReadAllBytes(file_path1)); stream1.Position = 0;
                            zipout.PutNextEntry(new ZipEntry("GSTR_2A2B_NOTEWISE.csv"));
                            ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(stream1, zipout, buffer);
                        }
                    }

                    // Finish writes the zip directory. It must run before the backing stream is
                    // read, or the archive would be incomplete.
                    zipout.CloseEntry();
                    zipout.Finish();

                    // Trimming Capacity to Length makes GetBuffer return exactly the zip bytes
                    // rather than the stream's larger internal buffer.
                    stream.Capacity = (int)stream.Length;
                    stream.Position = 0;


                    byte[] buffpreview = stream.GetBuffer();

                    File.WriteAllBytes(filepath, buffpreview);

                    data = File.ReadAllBytes(filepath);
                    File.Delete(filepath);

                    // The mail is assembled and stored in Session["Co_Mail"] before Redirect is
                    // called with it.
                    EvraNia.CoMailer.MailUtil mailUtil = new EvraNia.CoMailer.MailUtil(sCodeNo);

                    // The subject repeats the heading's status, match-period and month suffixes,
                    // prefixed by the company name from getCompname.
                    string MailSubject = getCompname(sCodeNo) + " : Please find GSTR-2A vs GSTR-2B Reconciliation Rate wise";

                    if (StatusStr.Trim() != "") MailSubject = MailSubject + " (" + StatusStr + ")";
                    if (StatusMatchedPeriod.Trim() != "") MailSubject = MailSubject + " (" + StatusMatchedPeriod + ")";
                    if (period != 0)
                    {
                        GstReporting.clspcommon _clspcommon = new GstReporting.clspcommon();
                        MailSubject = MailSubject + "  Month : " + Return_MonName2A2B(period);
                    }
                    mailUtil.Subject = MailSubject;
                    mailUtil.Header = "Dear Sir/Madam,";
                    string messg1 = " Please Check " + str_head + " " + STR2;

                    mailUtil.Body = messg1;
                    mailUtil.Footer = "By BrineVik";
                    mailUtil.AddFile(data, "GSTR2A2B_ReconciliationSummaryinvoicewise.zip");
                    mailUtil.MailFrom = "BrineVik";
                    Session["Co_Mail"] = mailUtil;

                    mailUtil.Redirect("~/BrineVik/GSTR1/GSTR2A-2B.htm?0.19039187155441356", "~/BrineVik/GSTR1/GSTR2A-2B.htm?0.19039187155441356", -1, "");
                }
            }
        }
    }


    /// log File ///

    public string LogFilePath2
    {
        // Every read creates the BrineVik\GSTR1 folder under the site root if it is missing, then
        // returns the CheckLog.txt path inside it.
        get
        {
            string webRoot = HttpContext.Current.Server.MapPath("~/");
            string logDirectory = Path.Combine(webRoot, "BrineVik");
            logDirectory = Path.Combine(logDirectory, "GSTR1");
            if (!Directory.Exists(logDirectory)) Directory.CreateDirectory(logDirectory);
            return logDirectory + @"\CheckLog.txt";
        }
    }

    /// <summary>
    /// Appends one line to the check log. The newline comes before the text, so each call starts a
    /// new line. Any I/O failure is swallowed, so logging never stops an export.
    /// </summary>
    public void WriteLogCheck(string sValue)
    {
        try
        {
            sValue = System.Environment.NewLine + sValue;
            string sLog = "";
            sLog = LogFilePath2;
            System.IO.File.AppendAllText(sLog, sValue);
        }
        catch
        {
        }
    }
    #endregion

    #region "2A_2B_Partywise"
    /// <summary>
    /// Produces the party-wise reconciliation workbook: invoices on sheet 1 and notes on sheet 2.
    /// It sends it back base64-encoded, or zips and mails it when sendmail is present.
    /// </summary>
    private void print_GSTR_2A2b_Recon_partywise()
    {
        string format = "";
        if (QueryParams["nature"] != null) format = QueryParams["nature"].ToString();

        EvraNia.Coffice cls = new EvraNia.Coffice();
        DataRow ClintDro = cls.GetClientDetailDro("Name", sCodeNo, 0);
        string State_comp = ClintDro["Name"].ToString();

        bool bSendMail = false;
        if (QueryParams["sendmail"] != null) bSendMail = true;


        int year = int.Parse(QueryParams["year"]);
        int period = int.Parse(QueryParams["period"]);

        NativeExcel.IWorkbook book;
        book = NativeExcel.Factory.CreateWorkbook();

        string str_head = "GSTR-2A vs GSTR-2B Reconciliation Summary";
        string StatusStr = "";
        if (int.Parse(QueryParams["status"]) == 1) StatusStr = "Partly Matched";
        if (int.Parse(QueryParams["status"]) == 2) StatusStr = "Matched";
        if (int.Parse(QueryParams["status"]) == 5) StatusStr = "UnMatched";
        if (int.Parse(QueryParams["status"]) == 3) StatusStr = "Not in GSTR-2A";
        if (int.Parse(QueryParams["status"]) == 4) StatusStr = "Not in GSTR-2B";
        string StatusMatchedPeriod = "";

        string matchin = "";

        if ((int.Parse(QueryParams["status"]) == 1) || (int.Parse(QueryParams["status"]) == 2))
        {
            matchin = QueryParams["matchin"].ToString();
            if (matchin == "0") StatusMatchedPeriod = " (Same Period/ Quarter) ";
            if (matchin == "1") StatusMatchedPeriod = " (Other Periods/Quarter) ";
        }
        if (StatusStr.Trim() != "") str_head = str_head + " (" + StatusStr + ")";
        if (StatusMatchedPeriod.Trim() != "") str_head = str_head + " (" + StatusMatchedPeriod + ")";
        if (period != 0)
        {
            GstReporting.clspcommon _clspcommon = new GstReporting.clspcommon();
            str_head = str_head + "  Month : " + Return_MonName2A2B(period);
        }


        // Financial-year label used only in the mail body, e.g. year 2023 gives "F.Y.:2023-2024".
        string period_str_head = "F.Y.:" + (year).ToString() + "-" + Convert.ToString(year + 1);

        if (book != null)
        {
            // Sheet indexes and natures are fixed: 1 with "b2b" for invoices, 2 with "cdn" for
            // notes.
            print_GSTR_2A2B_Recon_partywise_Details(ref book, 1, "invoice", "b2b");
            print_GSTR_2A2B_Recon_partywise_Details(ref book, 2, "note", "cdn");

            Stream ms;
            byte[] data;
            // In download mode the method ends the response and returns here, so everything after
            // this block runs only in mail mode.
            if (!bSendMail)
            {
                ms = new MemoryStream();
                book.SaveAs(ms, XlFileFormat.xlWorkbookNormal);
                data = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(data, 0, (int)ms.Length);
                ms.Close();

                System.Collections.Specialized.NameValueCollection formData =
                new System.Collections.Specialized.NameValueCollection(Request.Params);
                hdnExcelData.Value = System.Convert.ToBase64String(data);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = data;

                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
                return;

            }
            string Str_currentpath = Server.MapPath("~/BrineVik");
            string filepath = Path.Combine(Str_currentpath, "GSTR_2A2b_PARTYWISE_" + Guid.NewGuid().ToString("N") + ".zip");
            if (File.Exists(filepath)) File.Delete(filepath);

            // The workbook is serialised again for the zip, because the download block above did
            // not run in mail mode.
            ms = new MemoryStream();
            book.SaveAs(ms, XlFileFormat.xlWorkbookNormal);
            data = new byte[ms.Length];
            ms.Position = 0;
            ms.Read(data, 0, (int)ms.Length);
            ms.Close();

            byte[] buffer = new byte[4096];
            MemoryStream stream = new MemoryStream();
            ZipOutputStream zipout = new ZipOutputStream(stream);
            zipout.SetLevel(9);
            MemoryStream stream1 = new MemoryStream(data); stream1.Position = 0;
            zipout.PutNextEntry(new ZipEntry("GSTR_2A2B_PARTYWISE.xls"));

            ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(stream1, zipout, buffer);
            zipout.CloseEntry();
            zipout.Finish();

            // Capacity is trimmed so GetBuffer yields only the written zip bytes.
            stream.Capacity = (int)stream.Length;
            stream.Position = 0;



            byte[] buffpreview = stream.GetBuffer();

            File.WriteAllBytes(filepath, buffpreview);

            data = File.ReadAllBytes(filepath);
            File.Delete(filepath);


            // Mail setup matches the rate-wise export, with a party-wise subject and attachment
            // name. The mailer is kept in session before the redirect.
            EvraNia.CoMailer.MailUtil mailUtil = new EvraNia.CoMailer.MailUtil(sCodeNo);

            string MailSubject = getCompname(sCodeNo) + " : Please find GSTR-2A vs GSTR-2B Reconciliation Partywise Summary";

            if (StatusStr.Trim() != "") MailSubject = MailSubject + " (" + StatusStr + ")";
            if (StatusMatchedPeriod.Trim() != "") MailSubject = MailSubject + " (" + StatusMatchedPeriod + ")";
            if (period != 0)
            {
                GstReporting.clspcommon _clspcommon = new GstReporting.clspcommon();
                MailSubject = MailSubject + "  Month : " + Return_MonName2A2B(period);
            }

            mailUtil.Subject = MailSubject;
            mailUtil.Header = "Dear Sir/Madam,";
            string messg1 = " Please Check " + str_head + " " + period_str_head;

            mailUtil.Body = messg1;
            mailUtil.Footer = "By BrineVik";
            mailUtil.AddFile(data, "GSTR2A2B_ReconciliationSummaryPartywise.zip");
            mailUtil.MailFrom = "BrineVik";
            Session["Co_Mail"] = mailUtil;
            mailUtil.Redirect("~/BrineVik/GSTR1/GSTR2A-2B.htm", "~/BrineVik/GSTR1/GSTR2A-2B.htm", -1, "");

        }

    }


    /// <summary>
    /// Writes one value into the named cell of a given sheet. mflag 0 writes the text as is.
    /// Otherwise non-blank text is parsed as a decimal and shown with two decimals and thousand
    /// separators. Bold, when requested, is applied even if nothing was written.
    /// </summary>
    private void print_excelValueMultiplesheet(ref NativeExcel.IWorkbook book, string s, string printstr, int mflag, bool bold, int sheet)
    {
        string str = printstr;

        decimal val = 0;
        if (mflag == 0)
        {
            book.Worksheets[sheet].Cells[s].Value = str;
        }
        else if (str.Trim() != "")
        {
            try
            {
                // Example: "1234.5" becomes the number 1234.5 shown as 1,234.50. Convert.ToDecimal
                // follows the current culture's separators.
                val = Convert.ToDecimal(str);
                book.Worksheets[sheet].Cells[s].Value = val;
                book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
            }
            catch
            {
                // When parsing fails, a lone "-" clears the cell and any other text is written
                // unchanged. This happens only when the cell address is not blank.
                if (s.Trim() != "")
                {
                    if (str.Trim() == "-") book.Worksheets[sheet].Cells[s].Value = ""; else
                        book.Worksheets[sheet].Cells[s].Value = str;
                    book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                }
            }
        }
        if (bold) book.Worksheets[sheet].Cells[s].Font.Bold = true;
    }

    #endregion
    #region "COMMON PROCESS FUNCTION "
    /// <summary>
    /// Converts any value to a decimal rounded to two places. Concatenating with "" turns null into
    /// an empty string, so null or unparsable input gives 0. Example: "12.346" parses, formats as
    /// "12.35" and returns 12.35.
    /// </summary>
    public static decimal CDec(object value)
    {
        decimal number = default(decimal);
        Decimal.TryParse("" + value, out number);
        number = Convert.ToDecimal(number.ToString("0.00"));
        return number;
    }
    #endregion "COMMON PROCESS FUNCTION "

    /// <summary>
    /// Fixed column label for the GSTR-2B side.
    /// </summary>
    private string getAsper2a2b()
    {
        return "As per GSTR-2B";
    }

    /// <summary>
    /// Runs the reconciliation stored procedure chosen by the dispatch query value and returns its
    /// result set. Any exception, including a missing query key, is swallowed. In that case the
    /// dataset is returned as it stood, possibly with no tables.
    /// </summary>
    private DataSet Reconciliation_Summary2A2B(string nature)
    {
        DataSet ds = new DataSet();
        try
        {
            // Records an access-log entry for this client before any data is read.
            UserPermission.AddCodeAccessLog(8, 16, sCodeNo);


            int year = int.Parse(QueryParams["year"]);
            int period = int.Parse(QueryParams["period"]);
            string dispatch = QueryParams["dispatch"].ToString();
            string status = QueryParams["status"].ToString();
            string matchin = QueryParams["matchin"].ToString();


            string dp_sp = "usp_Gst_GSTR2A_vs_2B";
            string tablename = "GSTR2AAB";

            string ratewiseflag = "";
            if (QueryParams["ratewiseflag"] != null) ratewiseflag = QueryParams["ratewiseflag"].ToString();

            dataConnSQL dcsql = new dataConnSQL(DB.ID, year);
            // display-1 passes no nature, so the "b2b" and "cdn" calls get the same parameters.
            if (dispatch == "display-1")
            {
                ds = dcsql.FillDataset(dp_sp, "@codeno~@dispatch~@filter_period~@filter_status~@filter_matchin", new object[] { sCodeNo,dispatch, period, status, matchin });
            }
            else if (dispatch == "display-2")
            {
                string filter_type = "0";
                if (QueryParams["tmptype"] != null) filter_type = QueryParams["tmptype"].ToString();

                string tmpfilter2 = "0";
                if (QueryParams["tmptype2"] != null) tmpfilter2 = QueryParams["tmptype2"].ToString();

                // tmptype 1 or 2 switches to the report procedure with dispatch display-3, an
                // empty party filter and the rate-wise and second-filter flags.
                if ((filter_type == "1") || (filter_type == "2"))
                {
                    dp_sp = "usp_Gst_GSTR2A_vs_2B_report";
                    dispatch = "display-3";

                    ds = dcsql.FillDataset(dp_sp, "@codeno~@dispatch~@filter_period~@filter_status~@filter_matchin~@filter_nature~@filter_ctin~@ratewiseflag~@tmpfilter2", new object[] { sCodeNo, dispatch, period, status, matchin, nature, "", ratewiseflag, tmpfilter2 });
                    // Writes the filter values to logmm.txt. The first write replaces the file, so
                    // it only ever holds the latest call.
                    string strPath = Server.MapPath("logmm.txt");
                    System.IO.File.WriteAllText(strPath, "start1" + Environment.NewLine);
                    System.IO.File.AppendAllText(strPath, "@filter_period=" + period.ToString() + Environment.NewLine);
                    System.IO.File.AppendAllText(strPath, "@filter_status=" + status.ToString() + Environment.NewLine);
                    System.IO.File.AppendAllText(strPath, "@filter_matchin=" + matchin.ToString() + Environment.NewLine);
                    System.IO.File.AppendAllText(strPath, "@filter_nature=" + nature.ToString() + Environment.NewLine);
                    System.IO.File.AppendAllText(strPath, "@tmpfilter2=" + tmpfilter2.ToString() + Environment.NewLine);

                }
                else
                {
                    ds = dcsql.FillDataset(dp_sp, "@codeno~@dispatch~@filter_period~@filter_status~@filter_matchin~@filter_nature", new object[] { sCodeNo, dispatch, period, status, matchin, nature });
                }
            }
            else if (dispatch == "display-3")
            {


                string ctin = QueryParams["ctin"].ToString();

                string filter_type = "0";
                if (QueryParams["tmptype"] != null) filter_type = QueryParams["tmptype"].ToString();

                // For display-3 the party identifier comes from ctin. Only tmptype 1 uses the
                // report procedure, with @tmptype 1 when ratewiseflag is "1" and 0 otherwise.
                if (filter_type == "1")
                {
                    dp_sp = "usp_Gst_GSTR2A_vs_2B_report";
                    dispatch = "display-3";
                    if (ratewiseflag == "1") ds = dcsql.FillDataset(dp_sp, "@codeno~@dispatch~@filter_period~@filter_status~@filter_matchin~@filter_nature~@filter_ctin~@tmptype~@ratewiseflag", new object[] { sCodeNo, dispatch, period, status, matchin, nature, ctin, 1, ratewiseflag });
                    else ds = dcsql.FillDataset(dp_sp, "@codeno~@dispatch~@filter_period~@filter_status~@filter_matchin~@filter_nature~@filter_ctin~@tmptype~@ratewiseflag", new object[] { sCodeNo, dispatch, period, status, matchin, nature, ctin, 0, ratewiseflag });
                }
                else ds = dcsql.FillDataset(dp_sp, "@codeno~@dispatch~@filter_period~@filter_status~@filter_matchin~@filter_nature~@filter_ctin", new object[] { sCodeNo, dispatch, period, status, matchin, nature, ctin });
            }

            // Names the first table GSTR2AAB. An unknown dispatch leaves the dataset empty, so
            // this line throws and the catch returns the empty dataset.
            ds.DataSetName = "Resultset";
            ds.Tables[0].TableName = tablename;
        }
        catch (Exception)
        {
        }
        return ds;
    }


    #region "Printing 2A-2B part wise "


    /// <summary>
    /// Maps 1–12 to month abbreviations and 21–24 to the three-month spans "Apr-Jun" through
    /// "Jan-Mar". Any other code returns an empty string.
    /// </summary>
    public string Return_MonName2A2B(int mm)
    {
        string res = "";
        if (mm == 1) res = "Jan";
        else if (mm == 2) res = "Feb";
        else if (mm == 3) res = "Mar";
        else if (mm == 4) res = "Apr";
        else if (mm == 5) res = "May";
        else if (mm == 6) res = "Jun";
        else if (mm == 7) res = "Jul";
        else if (mm == 8) res = "Aug";
        else if (mm == 9) res = "Sep";
        else if (mm == 10) res = "Oct";
        else if (mm == 11) res = "Nov";
        else if (mm == 12) res = "Dec";
        else if (mm == 21) res = "Apr-Jun";
        else if (mm == 22) res = "Jul-Sep";
        else if (mm == 23) res = "Oct-Dec";
        else if (mm == 24) res = "Jan-Mar";
        return res;
    }


    /// <summary>
    /// Like Return_MonName2A2B but with quarter names and a two-digit year suffix. Jan–Mar take the
    /// following calendar year, matching a financial year that starts in April.
    /// </summary>
    public string Return_MonName2A2B_ingrid(int mm, int year)
    {
        string res = "";
        if (mm == 1) res = "Jan";
        else if (mm == 2) res = "Feb";
        else if (mm == 3) res = "Mar";
        else if (mm == 4) res = "Apr";
        else if (mm == 5) res = "May";
        else if (mm == 6) res = "Jun";
        else if (mm == 7) res = "Jul";
        else if (mm == 8) res = "Aug";
        else if (mm == 9) res = "Sep";
        else if (mm == 10) res = "Oct";
        else if (mm == 11) res = "Nov";
        else if (mm == 12) res = "Dec";
        else if (mm == 21) res = "I Qtr";
        else if (mm == 22) res = "II Qtr";
        else if (mm == 23) res = "III Qtr";
        else if (mm == 24) res = "IV Qtr";

        // Example: mm 2 with year 2023 gives "Feb, 24", mm 21 gives "I Qtr, 23", and an unknown
        // code gives ", 23".
        if (res == "Jan" || res == "Feb" || res == "Mar")
            res = res + ", " + Convert.ToString(year + 1).Substring(2);
        else
            res = res + ", " + year.ToString().Substring(2);

        return res;
    }
    #endregion


}
