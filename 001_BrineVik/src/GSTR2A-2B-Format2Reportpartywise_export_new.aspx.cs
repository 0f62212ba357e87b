/*
 * Builds a GSTR-2A vs GSTR-2B partywise reconciliation export from query-string filters, then
 * either writes it to the response as base-64 text or zips it and hands it to a mailer. The two
 * top-level methods read the status, match and period filters to build a title, and fetch an
 * invoice set ("b2b") and a note set ("cdn") through Reconciliation_Summary2A2B. If either set's
 * second table has 60000 rows or more, they take a streamed CSV path; otherwise they take a
 * NativeExcel workbook path. On the CSV path, print_GSTR_2A2B_Recon_partywise_Format2DetailNew
 * writes a header, then for each counterparty GSTIN a name row, a section row, a heading row and
 * one row per document, all through write_csvfile. The shared fields tempPath, maxitemxls and
 * isNewFormatPrint are set by the top-level methods and read again later in the same request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using NativeExcel;
using System.Collections.Specialized;

using Microsoft.Win32;

using GstReporting;
using EvraNia.CoMailer;
using System.Text;
using EvraNia;


public partial class BrineVik_GSTR1_excelFile6 : System.Web.UI.Page
{
    /// <summary>
    /// Produces the partywise summary, using print_GSTR_2A2B_Recon_partywise_Format2Detail for the
    /// workbook path. It ends in one of three ways: the invoice CSV as base-64 (or an "E01" path
    /// message) in the response, the workbook CSV as base-64 in the response, or a zipped
    /// attachment stored in Session["Co_Mail"] before redirecting.
    /// </summary>
    private void print_GSTR_2A2B_Recon_partywise_Format2()
    {
        string cmp = "";
        if (QueryParams["tmptype2"] != null)
            cmp = QueryParams["tmptype2"].ToString();
        string nature = "";
        if (QueryParams["nature"] != null)
            nature = QueryParams["nature"].ToString();

        // Only the presence of "sendmail" counts; any value, even an empty one, switches to mail
        // mode.
        bool sendmail = false;
        if (QueryParams["sendmail"] != null)
            sendmail = true;

        Coffice co = new Coffice();
        DataRow dr = co.GetClientDetailDro("Name", sCodeNo, 0);
      string   cName = dr["Name"].ToString();

        // int.Parse throws if year or period is missing or not numeric. A period of 0 means all
        // months and gives "Month : All" in the title.
        int yr = int.Parse(QueryParams["year"]);
        int prd = int.Parse(QueryParams["period"]);


        IWorkbook oBook = Factory.CreateWorkbook();

        string mtitle = "GSTR-2A vs GSTR-2B Reconciliation Partywise Summary";


        // Status codes map to labels: 1 Partly Matched, 2 Matched, 3 Not in GSTR-2A, 4 Not in
        // GSTR-2B, 5 UnMatched. Any other code leaves the label empty, so no suffix is added to
        // the title.
        string statustext = "";
        if (int.Parse(QueryParams["status"]) == 1)
            statustext = "Partly Matched";
        if (int.Parse(QueryParams["status"]) == 2)
            statustext = "Matched";
        if (int.Parse(QueryParams["status"]) == 5)
            statustext = "UnMatched";
        if (int.Parse(QueryParams["status"]) == 3)
            statustext = "Not in GSTR-2A";
        if (int.Parse(QueryParams["status"]) == 4)
            statustext = "Not in GSTR-2B";
        string matchdrtext = "";
        // The match-period qualifier applies only to statuses 1 and 2, and "matchin" must then be
        // present. Values other than "0" and "1" leave it empty.
        if (int.Parse(QueryParams["status"]) == 1 || int.Parse(QueryParams["status"]) == 2)
        {
            string matchtype = QueryParams["matchin"].ToString();
            if(matchtype=="0")
                matchdrtext += " (Same Period/ Quarter) ";
            if (matchtype == "1")
                matchdrtext += " (Other Periods/Quarter) ";
        }

        // Traced example: status 2, matchin "0" and period 4 give "... Summary (Matched) ( (Same
        // Period/ Quarter) )  Month : " plus Return_MonName2A2B(4). The qualifier already carries
        // its own brackets, so they appear doubled.
        if (statustext.Trim() != "")
            mtitle += " (" + statustext + ")";
        if (matchdrtext.Trim() != "")
            mtitle += " (" + matchdrtext + ")";
        if (prd != 0)
        {
            clspcommon cspcom = new clspcommon();
            mtitle += "  Month : " + Return_MonName2A2B(prd);
        }
        else
            mtitle += "  Month : All";


      
        // Tables[1] of each set supplies the row count for the format choice. In the CSV writer,
        // Tables[0] supplies the distinct counterparty list and Tables[1] supplies the document
        // rows.
        DataSet Recdata = Reconciliation_Summary2A2B("b2b");
        DataSet RecNotedata = Reconciliation_Summary2A2B("cdn");


        int srno = 1;

        if (oBook != null)
        {

            // save excel file in csv mode 
            string mpath = System.IO.Path.Combine(tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + ".xls");
            string comnotepath = "";

            // Removes any output left under this session's name, so the workbook path starts from
            // a fresh file.
            if (File.Exists(mpath))
                   File.Delete(mpath);

            // Worked threshold: 59999 invoice rows with 100 note rows keep the workbook path.
            // 60000 rows in either set switch to the CSV path.
            maxitemxls = 60000;
            if (Recdata.Tables[1].Rows.Count < maxitemxls && RecNotedata.Tables[1].Rows.Count < maxitemxls)
                isNewFormatPrint = false;
            else
                isNewFormatPrint = true;

            if (isNewFormatPrint)
            {
                // Overwrites the shared tempPath with a folder per client code and remote address.
                // Everything after this point in the request, including the "E01" message, uses
                // the new folder.
                tempPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo+"_"+get_REMOTE_ADDR());
                if (!Directory.Exists(tempPath))
                    Directory.CreateDirectory(tempPath);
                mpath = System.IO.Path.Combine(tempPath, sCodeNo + "_tmp_Invoice.csv");
                if (File.Exists(mpath))
                    File.Delete(mpath);

                // The invoice CSV is written first and the note CSV second. Each goes to its own
                // file, deleted beforehand so no earlier run's rows remain.
                print_GSTR_2A2B_Recon_partywise_Format2DetailNew(Recdata, mpath);


              comnotepath = System.IO.Path.Combine(tempPath, sCodeNo + "_tmp_note.csv");
                if (File.Exists(comnotepath))
                    File.Delete(comnotepath);

                print_GSTR_2A2B_Recon_partywise_Format2DetailNew(RecNotedata, comnotepath);
                // When not mailing, the CSV path answers the request here, so the workbook-only
                // steps below never run for it.
                if (!sendmail)
                {
                    // Only the invoice file's size is checked, in megabytes. For example,
                    // 5,242,880 bytes gives 5, which is under 10, so the content is sent inline;
                    // 10 MB or more sends the "E01" message with the folder path instead.
                    decimal hh1 = Convert.ToDecimal(new FileInfo(mpath).Length);
                    string namejson = "";
                    decimal huj = (hh1 / 1024) / 1024;
                    if (huj < 10)
                    {
                        // The "CSV " prefix goes in before base-64 encoding, so the client has to
                        // decode the text before it can see the prefix.
                        string contentt = "CSV " + File.ReadAllText(mpath);
                        // ASCII encoding writes any character outside the ASCII range as '?'.
                        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(contentt); // original input data as bytes

                        namejson = Convert.ToBase64String(bytes); // encode to base-64-encoded string

                        string comcontent = File.ReadAllText(comnotepath);
               
                        byte[] combytes = System.Text.Encoding.ASCII.GetBytes(comcontent); // original input data as bytes

                        string comnamejson = Convert.ToBase64String(combytes); 
                    }
                    else
                        namejson = "E01 Csv Path for Invoice and Note is " 
                        + tempPath.Replace("\\", "\\\\") ;

                    // Response.End stops the page at this point, so the return after it is reached
                    // only if End does not abort the thread.
                    Response.Clear();
                    Response.Write(namejson);
                    Response.End();
                    return;
                }
            }
            else
            {
                 // Workbook path: the invoices are written and saved as CSV to mpath, the file is
                 // reopened, and the notes are written after them. srno is passed by ref and
                 // incremented between the two sections, so the numbering carries on across both.
                 srno = 1;
                print_GSTR_2A2B_Recon_partywise_Format2Detail(ref oBook, "invoice", ref srno, mpath, "b2b", Recdata);
                oBook.SaveAs(mpath, XlFileFormat.xlCSV);
                srno++;
                oBook = Factory.OpenWorkbook(mpath);
                print_GSTR_2A2B_Recon_partywise_Format2Detail(ref oBook, "note", ref srno, mpath, "cdn", RecNotedata);
                oBook.SaveAs(mpath, XlFileFormat.xlCSV);

                // Reopening the saved CSV leaves oBook holding both sections for the response or
                // mail steps below.
                oBook = Factory.OpenWorkbook(mpath);
            }
            // The financial-year label joins yr and yr + 1 with a hyphen after "F.Y.:". It goes
            // into the mail body.
            string AddressPeriod = "F.Y.:" + yr.ToString() + "-" + Convert.ToString(yr + 1);

            // Reached only on the workbook path when not mailing: the CSV-path case without mail
            // has already returned. Past this block, only mail mode continues.
            if (!sendmail && !isNewFormatPrint)
            {
                System.IO.Stream str = new System.IO.MemoryStream();

                // The workbook is saved as CSV into memory. A single Read then copies the whole
                // stream, because a MemoryStream returns all remaining bytes in one call.
                oBook.SaveAs(str, XlFileFormat.xlCSV);
                byte[] bytes = new byte[str.Length];
                str.Position = 0;
                str.Read(bytes, 0, (int)str.Length);
                str.Close();

                NameValueCollection coll = new NameValueCollection(Request.Params);

                // The same bytes go to the hidden field, to the session under "ExcelExcel" and to
                // the response body as base-64.
                hdnExcelData.Value = Convert.ToBase64String(bytes);
                Session["sFilename"] = "clt.xls";

                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = bytes;

                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
                return;
            }


            if (sendmail)
            {
                string sPhysicalPath = Server.MapPath("~/BrineVik");
                // The zip goes to a file name under ~/BrineVik unique to this request, and is
                // removed once read back.
                string zippath = System.IO.Path.Combine(sPhysicalPath, "GSTR_2A2B_PARTYWISE_" + Guid.NewGuid().ToString("N") + ".zip");
                if (File.Exists(zippath))
                    File.Delete(zippath);

                // The attachment's first entry holds the workbook's CSV bytes, or on the CSV path
                // the invoice CSV file.
                byte[] bytes = null;
                if (!isNewFormatPrint)
                {
                    System.IO.Stream str = new System.IO.MemoryStream();

                    oBook.SaveAs(str, XlFileFormat.xlCSV);
                    bytes = new byte[str.Length];
                    str.Position = 0;
                    str.Read(bytes, 0, (int)str.Length);
                    str.Close();
                }
                else
                {
                    bytes = System.IO.File.ReadAllBytes(mpath);
                }

                // The archive is built entirely in memory at compression level 9, using a
                // 4096-byte copy buffer.
                byte[] buffer = new byte[4096];
                MemoryStream stream = new MemoryStream();

                ICSharpCode.SharpZipLib.Zip.ZipOutputStream s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(stream);
                s.SetLevel(9);

                MemoryStream mheightStream = new MemoryStream(bytes);

                mheightStream.Position = 0;
                // The workbook path stores one entry. The CSV path stores the invoice entry and,
                // when a note path was set, a second entry holding the note CSV.
                if (!isNewFormatPrint)
                    s.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2A2B_PARTYWISE.xls"));
                else
                    s.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2A2B_PARTYWISE_INVOICE.csv"));

                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(mheightStream, s, buffer);

                if (isNewFormatPrint && comnotepath!="")
                {
                    mheightStream = new MemoryStream(System.IO.File.ReadAllBytes(comnotepath));
                    mheightStream.Position = 0;
                    s.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B2b_PARTYWISE_NOTE.csv"));
                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(mheightStream, s, buffer);
                }

                // Finish writes the archive's central directory without closing the memory stream,
                // so its bytes can still be read below.
                s.CloseEntry();

                s.Finish();
                // Trimming Capacity to Length makes GetBuffer return exactly the archive bytes,
                // with no unused trailing space that would corrupt the zip.
                stream.Capacity = (int)stream.Length;
                stream.Position = 0;

                byte[] content = stream.GetBuffer();

                // The archive is written to the unique path, read back into bytes for the
                // attachment, and then deleted.
                File.WriteAllBytes(zippath, content);


                bytes = System.IO.File.ReadAllBytes(zippath);
                File.Delete(zippath);

                EvraNia.CoMailer.MailUtil oRpt = new EvraNia.CoMailer.MailUtil(sCodeNo);
                // The subject repeats the status and match suffixes. It adds a month only when a
                // period is chosen, whereas the body uses mtitle, which says "Month : All" for
                // period 0.
                string title = this.getCompname(sCodeNo) + " : Please find GSTR-2A vs GSTR-2B Partywise Summary";

                if (statustext.Trim() != "")
                    title += " (" + statustext + ")";
                if (matchdrtext.Trim() != "")
                    title += " (" + matchdrtext + ")";
                if (prd != 0)
                {
                    clspcommon cspcom = new clspcommon();
                    title += "  Month : " + Return_MonName2A2B(prd);
                }

                oRpt.Subject = title;
                oRpt.Header = "Dear Sir/Madam,";

                string body = " Please Check " + mtitle + " " + AddressPeriod;
                oRpt.Body = body;
                oRpt.Footer = "By BrineVik";

                oRpt.AddFile(bytes, "GSTR2B2B_ReconciliationSummaryPartywise.zip");


                oRpt.MailFrom = "BrineVik";
                // The configured mailer is left in Session["Co_Mail"] before Redirect is called
                // with the GSTR2A-2B page for both targets.
                Session["Co_Mail"] = oRpt;
                oRpt.Redirect("~/BrineVik/GSTR1/GSTR2A-2B.htm?0.19039187155441356", "~/BrineVik/GSTR1/GSTR2A-2B.htm?0.19039187155441356", -1, "");

            }
        }

    }

    /// <summary>
    /// Follows the same flow as print_GSTR_2A2B_Recon_partywise_Format2. The differences are that
    /// the workbook path calls print_GSTR_2A2B_Recon_partywise_Format2Detailratewise, and the mail
    /// subject wording includes "Reconciliation". The CSV path uses the same writer, so both
    /// methods produce the same CSV layout.
    /// </summary>
    private void print_GSTR_2A2B_Recon_partywise_Format2ratewise()
    {
        string nature = "";
        if (QueryParams["nature"] != null)
            nature = QueryParams["nature"].ToString();

        // As in the first method, mail mode is on whenever the key exists, whatever its value.
        bool sendmail = false;
        if (QueryParams["sendmail"] != null)
            sendmail = true;


        Coffice co = new Coffice();

        DataRow dr = co.GetClientDetailDro("Name", sCodeNo, 0);
       string  cName = dr["Name"].ToString();


        // Missing or non-numeric year and period values throw here, before any file is touched.
        int yr = int.Parse(QueryParams["year"]);
        int prd = int.Parse(QueryParams["period"]);

        IWorkbook oBook = Factory.CreateWorkbook();

        string mtitle = "GSTR-2A vs GSTR-2B Reconciliation Partywise Summary";


        // Uses the same status-code table and title-building rules as the first method.
        string statustext = "";
        if (int.Parse(QueryParams["status"]) == 1)
            statustext = "Partly Matched";
        if (int.Parse(QueryParams["status"]) == 2)
            statustext = "Matched";
        if (int.Parse(QueryParams["status"]) == 5)
            statustext = "UnMatched";
        if (int.Parse(QueryParams["status"]) == 3)
            statustext = "Not in GSTR-2A";
        if (int.Parse(QueryParams["status"]) == 4)
            statustext = "Not in GSTR-2B";
        string matchdrtext = "";
        if (int.Parse(QueryParams["status"]) == 1 || int.Parse(QueryParams["status"]) == 2)
        {
            string matchtype = QueryParams["matchin"].ToString();
            if (matchtype == "0")
                matchdrtext += " (Same Period/ Quarter) ";
            if (matchtype == "1")
                matchdrtext += " (Other Periods/Quarter) ";
        }

        if (statustext.Trim() != "")
            mtitle += " (" + statustext + ")";
        if (matchdrtext.Trim() != "")
            mtitle += " (" + matchdrtext + ")";
        if (prd != 0)
        {
            clspcommon cspcom = new clspcommon();
            mtitle += "  Month : " + Return_MonName2A2B(prd);
        }
        else
            mtitle += "  Month : All";



        // Invoice and note sets feed both the size check and the writers below.
        DataSet Recdata = Reconciliation_Summary2A2B("b2b");
        DataSet RecNotedata = Reconciliation_Summary2A2B("cdn");


        int srno = 1;

        if (oBook != null)
        {
            string mpath = System.IO.Path.Combine(tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString()+".xls");
            string comnotepath = "";

            if (File.Exists(mpath))
                File.Delete(mpath);

            // The same 60000-row limit applies to both sets.
            maxitemxls = 60000;
            if (Recdata.Tables[1].Rows.Count < maxitemxls && RecNotedata.Tables[1].Rows.Count < maxitemxls)
                isNewFormatPrint = false;
            else
                isNewFormatPrint = true;

            if (isNewFormatPrint)
            {
                // Changes the shared tempPath just as in the first method, so the "E01" message
                // reports this folder.
                tempPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());
                if (!Directory.Exists(tempPath))
                    Directory.CreateDirectory(tempPath);
                mpath = System.IO.Path.Combine(tempPath, sCodeNo + "_tmp_Invoice.csv");
                if (File.Exists(mpath))
                    File.Delete(mpath);

                print_GSTR_2A2B_Recon_partywise_Format2DetailNew(Recdata, mpath);


                comnotepath = System.IO.Path.Combine(tempPath, sCodeNo + "_tmp_note.csv");
                if (File.Exists(comnotepath))
                    File.Delete(comnotepath);

                print_GSTR_2A2B_Recon_partywise_Format2DetailNew(RecNotedata, comnotepath);
                // Without mail mode, the CSV path returns here with base-64 content or the "E01"
                // message.
                if (!sendmail)
                {
                    decimal hh1 = Convert.ToDecimal(new FileInfo(mpath).Length);
                    string namejson = "";
                    decimal huj = (hh1 / 1024) / 1024;
                    if (huj < 10)
                    {
                        string contentt = "CSV " + File.ReadAllText(mpath);
                        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(contentt); // original input data as bytes

                        namejson = Convert.ToBase64String(bytes); // encode to base-64-encoded string

                        string comcontent = File.ReadAllText(comnotepath);


                        byte[] combytes = System.Text.Encoding.ASCII.GetBytes(comcontent); // original input data as bytes

                        string comnamejson = Convert.ToBase64String(combytes);
                    }
                    else
                        namejson = "E01 Csv Path for Invoice and Note is " + tempPath.Replace("\\", "\\\\");

                    Response.Clear();
                    Response.Write(namejson);
                    Response.End();
                    return;
                }

            }
            else
            {
                // The ratewise detail writer fills the workbook. The save-and-reopen sequence lets
                // the note section follow the invoices in one CSV.
                srno = 1;
                print_GSTR_2A2B_Recon_partywise_Format2Detailratewise(ref oBook, "invoice", ref srno, mpath, "b2b", Recdata);
                oBook.SaveAs(mpath, XlFileFormat.xlCSV);
                srno++;
                oBook = Factory.OpenWorkbook(mpath);
                print_GSTR_2A2B_Recon_partywise_Format2Detailratewise(ref oBook, "note", ref srno, mpath, "cdn", RecNotedata);
                oBook.SaveAs(mpath, XlFileFormat.xlCSV);


                oBook = Factory.OpenWorkbook(mpath);
            }
            string AddressPeriod = "F.Y.:" + yr.ToString() + "-" + Convert.ToString(yr + 1);

            // Only the workbook path without mail reaches this block. It sends the CSV bytes as
            // base-64 and also stores them in the session.
            if (!sendmail && !isNewFormatPrint)
            {
                System.IO.Stream str = new System.IO.MemoryStream();

                oBook.SaveAs(str, XlFileFormat.xlCSV);
                byte[] bytes = new byte[str.Length];
                str.Position = 0;
                str.Read(bytes, 0, (int)str.Length);
                str.Close();

                NameValueCollection coll = new NameValueCollection(Request.Params);

                hdnExcelData.Value = Convert.ToBase64String(bytes);
                Session["sFilename"] = "clt.xls";

                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = bytes;

                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
                return;
            }


            if (sendmail)
            {
                string sPhysicalPath = Server.MapPath("~/BrineVik");
                // A fresh GUID gives each request its own zip name under ~/BrineVik.
                string zippath = System.IO.Path.Combine(sPhysicalPath, "GSTR_2A2B_PARTYWISE_" + Guid.NewGuid().ToString("N") + ".zip");
                if (File.Exists(zippath))
                    File.Delete(zippath);

                byte[] bytes =null;
                if (!isNewFormatPrint)
                {
                    System.IO.Stream str = new System.IO.MemoryStream();

                    oBook.SaveAs(str, XlFileFormat.xlCSV);
                    bytes = new byte[str.Length];
                    str.Position = 0;
                    str.Read(bytes, 0, (int)str.Length);
                    str.Close();
                }
                else
                {
                    bytes = System.IO.File.ReadAllBytes(mpath);
                }


                // Builds the same one- or two-entry archive as the first method, with the same
                // entry names.
                byte[] buffer = new byte[4096];
                MemoryStream stream = new MemoryStream();

                ICSharpCode.SharpZipLib.Zip.ZipOutputStream s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(stream);
                s.SetLevel(9);


                MemoryStream mheightStream = new MemoryStream(bytes);

                mheightStream.Position = 0;
                if (!isNewFormatPrint)
                    s.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2A2B_PARTYWISE.xls"));
                else
                    s.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2A2B_PARTYWISE_INVOICE.csv"));

                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(mheightStream, s, buffer);

                if (isNewFormatPrint && comnotepath != "")
                {
                    mheightStream = new MemoryStream(System.IO.File.ReadAllBytes(comnotepath));
                    mheightStream.Position = 0;
                    s.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B2b_PARTYWISE_NOTE.csv"));
                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(mheightStream, s, buffer);
                }

                s.CloseEntry();

                s.Finish();
                // Capacity is trimmed to Length so GetBuffer yields only the archive bytes.
                stream.Capacity = (int)stream.Length;
                stream.Position = 0;

                byte[] content = stream.GetBuffer();

                File.WriteAllBytes(zippath, content);
             

                bytes = System.IO.File.ReadAllBytes(zippath);
                File.Delete(zippath);


                EvraNia.CoMailer.MailUtil oRpt = new EvraNia.CoMailer.MailUtil(sCodeNo);
                // The subject ends with a space before any suffixes, so two spaces come before
                // each bracketed suffix.
                string title = this.getCompname(sCodeNo) + " : Please find GSTR-2A vs GSTR-2B Reconciliation Partywise Summary ";

                if (statustext.Trim() != "")
                    title += " (" + statustext + ")";
                if (matchdrtext.Trim() != "")
                    title += " (" + matchdrtext + ")";
                if (prd != 0)
                {
                    clspcommon cspcom = new clspcommon();
                    title += "  Month : " + Return_MonName2A2B(prd);
                }

                oRpt.Subject = title;
                oRpt.Header = "Dear Sir/Madam,";

                string body = " Please Check " + mtitle + " " + AddressPeriod;
                oRpt.Body = body;
                oRpt.Footer = "By BrineVik";

                oRpt.AddFile(bytes, "GSTR2B2B_ReconciliationSummaryPartywise.zip");


                oRpt.MailFrom = "BrineVik";
                Session["Co_Mail"] = oRpt;
                oRpt.Redirect("~/BrineVik/GSTR1/GSTR2A-2B.htm?0.19039187155441356", "~/BrineVik/GSTR1/GSTR2A-2B.htm?0.19039187155441356", -1, "");

            }
        }

    }


    /// <summary>
    /// Writes one reconciliation CSV to mpath. The layout is 39 columns: columns 0–13 hold the
    /// GSTR-2B side, 14–27 the GSTR-2A side and 28–38 the differences. For status 3 only the first
    /// 14 columns are written. Rows are grouped by the counterparty GSTINs found in ds.Tables[0],
    /// with each group's documents taken from ds.Tables[1].
    /// </summary>
    private void print_GSTR_2A2B_Recon_partywise_Format2DetailNew(DataSet ds, string mpath)
    {
        string gstndet = "";
        int yr = int.Parse(QueryParams["year"]);
        int prd = int.Parse(QueryParams["period"]);

        string sctin = "";
        string sctinname = "";

        string mtitle = "GSTR-2A vs GSTR-2B Reconciliation Partywise Summary";


        string statustext = "";
        if (int.Parse(QueryParams["status"]) == 1)
            statustext = "Partly Matched";
        if (int.Parse(QueryParams["status"]) == 2)
            statustext = "Matched";
        if (int.Parse(QueryParams["status"]) == 5)
            statustext = "UnMatched";
        if (int.Parse(QueryParams["status"]) == 3)
            statustext = "Not in GSTR-2A";
        if (int.Parse(QueryParams["status"]) == 4)
            statustext = "Not in GSTR-2B";

        if (statustext.Trim() != "")
            mtitle += " (" + statustext + ")";
        if (prd != 0)
        {
            clspcommon cspcom = new clspcommon();
            mtitle += "  Month : " + Return_MonName2A2B(prd);
        }
        else
            mtitle += "  Month : All";

        // Status 3 ("Not in GSTR-2A") has no 2A or difference columns, so the row width drops to
        // 14.
        int nooffilds = 39;

        if (int.Parse(QueryParams["status"]) == 3)
            nooffilds = 14;


        decimal taxbooks = 0;
        decimal taxdip = 0;
        decimal taxdif = 0;

        int cnt = 1;

        // Creating and closing the file starts mpath empty. Every row below goes to write_csvfile
        // with this same path.
        System.IO.FileStream fileStream = System.IO.File.Create(mpath);
        fileStream.Close();

        string[] exvals = new string[nooffilds];
        for (int i = 0; i < nooffilds; i++)
            exvals[i] = "";


        string astatus = "";

        EvraNia.Coffice co = new Coffice();

        DataRow dr = co.GetClientDetailDro("Name", sCodeNo, 0);
        string cName = dr["Name"].ToString();
        string cGSTIN = dr["GSTIN"].ToString();

        string reportstatus = "F.Y.:" + yr.ToString() + "-" + Convert.ToString(yr + 1);

        string cGSTINName = cName;


        // For example, a client named N with GSTIN G gives "N (G) (F.Y.:...)" as the first CSV
        // row.
        cName = cGSTINName + " (" + cGSTIN + ") (" + reportstatus + ")";

        // ToTable(true, "ctin") keeps each counterparty GSTIN once, in the order it first appears
        // in Tables[0].
        DataView dv = ds.Tables[0].DefaultView;
        DataTable dtctin = dv.ToTable(true, "ctin");

        int gstincnt = 0;

        string fillstatus = "";

        string period2b = "", period2a = "";

        string invnum2b = "", invnum2a = "";


        string idtt2b = "", idtt2a = "";

        string colored1 = "";

        for (int i = 0; i < nooffilds; i++)
            exvals[i] = "";

        exvals[0] = cName;

        write_csvfile(exvals, mpath);
        for (int i = 0; i < nooffilds; i++)
            exvals[i] = "";


        exvals[0] = mtitle;

        write_csvfile(exvals, mpath);

        for (gstincnt = 0; gstincnt < dtctin.Rows.Count; gstincnt++)
        {

            sctin = dtctin.Rows[gstincnt]["ctin"].ToString();
            dv = ds.Tables[1].DefaultView;
            // Single quotes are doubled so a quote inside a GSTIN cannot break the filter
            // expression. The party name comes from the first matching row, or is empty when none
            // match.
            dv.RowFilter = "ctin2A='" + sctin.Replace("'", "''") + "'";
            sctinname = dv.Count > 0 ? dv[0]["cname2A"].ToString() : string.Empty;


            for (int i = 0; i < nooffilds; i++)
                exvals[i] = "";



            // The party heading goes in column 5 with the other cells blank.
            exvals[5] = sctinname + " ( " + sctin + " )";

            write_csvfile(exvals, mpath);

            for (int i = 0; i < nooffilds; i++)
                exvals[i] = "";

            exvals[0] = "As per GSTR-2B";

            // The section row labels column 0 "As per GSTR-2B". Except for status 3, it also
            // labels column 14 and puts "Difference" in column 28; for status 4, column 14 shows
            // the party name instead of "As per GSTR-2A".
            if (int.Parse(QueryParams["status"]) != 3)
            {
                if (int.Parse(QueryParams["status"]) == 4)
                    exvals[14] = sctinname + " ( " + sctin + " )";
                else
                exvals[14] = "As per GSTR-2A";
                exvals[28] = "Difference";

            }
            write_csvfile(exvals, mpath);

            for (int i = 0; i < nooffilds; i++)
                exvals[i] = "";

            exvals[0] = "Sr";
            exvals[1] = "Status";
            exvals[2] = "Period";
            exvals[3] = "Invoice No";
            exvals[4] = "Invoice Date";
            exvals[5] = "Invoice Value";
            exvals[6] = "Taxable Value";
            exvals[7] = "TAX";
            exvals[8] = "IGST";
            exvals[9] = "CGST";
            exvals[10] = "SGST";
            exvals[11] = "CESS";
            exvals[12] = "RC";
            exvals[13] = "Remark";


            if (int.Parse(QueryParams["status"]) != 3)
            {
                exvals[14] = "Period";
                exvals[15] = "Invoice No";
                exvals[16] = "Invoice Date";
                exvals[17] = "Invoice Value";
                exvals[18] = "Taxable Value";
                exvals[19] = "TAX";
                exvals[20] = "IGST";
                exvals[21] = "CGST";
                exvals[22] = "SGST";
                exvals[23] = "CESS";
                exvals[24] = "3B Status";
                exvals[25] = "R1 Date";
                exvals[26] = "RC";
                exvals[27] = "Remark";
                exvals[28] = "Period";
                exvals[29] = "Invoice No";
                exvals[30] = "Invoice Date";
                exvals[31] = "Invoice Value";
                exvals[32] = "Taxable Value";
                exvals[33] = "TAX";
                exvals[34] = "IGST";
                exvals[35] = "CGST";
                exvals[36] = "SGST";
                exvals[37] = "CESS";
                exvals[38] = "Remark";
            }
            write_csvfile(exvals, mpath);
            // The totals are declared per party but reset for every row, so each holds one
            // document's values, not a running sum.
            decimal totalinvoicevalbooks = 0;
            decimal tottxvalbooks = 0;
            decimal totiamtbooks = 0;
            decimal totcamtbooks = 0;
            decimal totsamtbooks = 0;
            decimal totcsamtbooks = 0;
            decimal totalinvoicevaldip = 0;
            decimal tottxvaldip = 0;
            decimal totiamtdip = 0;
            decimal totcamtdip = 0;
            decimal totsamtdip = 0;
            decimal totcsamtdip = 0;
            decimal totalinvoicevaldiff = 0;
            decimal tottxvaldif = 0;
            decimal totiamtdif = 0;
            decimal totcamtdif = 0;
            decimal totsamtdif = 0;
            decimal totcsamtdif = 0;

            cnt = 0;
            // dv still carries this party's RowFilter, so the copy holds only its rows. These are
            // sorted by idt2A first and idt2B second.
            DataTable dtdummy = dv.ToTable();
            DataView dvt = dtdummy.DefaultView;
            DataView dvncdn = dvt.ToTable().DefaultView;
            dvncdn.Sort = "idt2A,idt2B";
            int ist2b = 0, ist2a = 0;

            period2b = "";
            period2a = "";
            invnum2b = "";
            invnum2a = "";
            idtt2b = "";
            idtt2a = "";

            for (int dcnt = 0; dcnt < dvncdn.Count; dcnt++)
            {
                for (int i = 0; i < nooffilds; i++)
                    exvals[i] = "";

                // cnt was reset to 0 for this party, so the Sr column restarts at 1 for each
                // GSTIN.
                cnt++;

                exvals[0] = cnt.ToString();




                totalinvoicevalbooks = 0;
                tottxvalbooks = 0;
                totiamtbooks = 0;
                totcamtbooks = 0;
                totsamtbooks = 0;
                totcsamtbooks = 0;
                totalinvoicevaldip = 0;
                tottxvaldip = 0;
                totiamtdip = 0;
                totcamtdip = 0;
                totsamtdip = 0;
                totcsamtdip = 0;
                totalinvoicevaldiff = 0;
                tottxvaldif = 0;
                totiamtdif = 0;
                totcamtdif = 0;
                totsamtdif = 0;
                totcsamtdif = 0;

                taxbooks = 0;
                taxdip = 0;
                taxdif = 0;

                ist2a = 0;
                ist2b = 0;

                colored1 = "";
                astatus = "";

                // The 2B side counts as present unless period2B is blank or "0". This flag decides
                // whether the period cell is filled and whether mismatch flags are computed later.
                ist2b = 1;

                DataRow dr1 = dvncdn[dcnt].Row;

                if (dr1["period2B"].ToString().Trim() == "" || dr1["period2B"].ToString().Trim() == "0")
                    ist2b = 0;

                period2b = dr1["period2B"].ToString();
                if (ist2b > 0)
                    exvals[2] = Return_MonName2A2B_ingrid(Convert.ToInt32(period2b), Convert.ToInt32(dr1["source_year2B"].ToString()));
                else
                    exvals[2] = "";


                invnum2b = dr1["inum2B"].ToString();

                exvals[3] = invnum2b;
                idtt2b = dr1["idt2B"].ToString();
                // The 2B date is reformatted as dd-MMM-yy. The later date comparison uses this
                // text, so both sides must use the same format.
                if (idtt2b.Trim() != "")
                    idtt2b = Convert.ToDateTime(idtt2b).ToString("dd-MMM-yy");
                exvals[4] = idtt2b;
                gstndet = dr1["val2B"].ToString();
                totalinvoicevalbooks = CDec(dr1["val2B"].ToString());
                exvals[5] = gstndet;

                gstndet = (dr1["txval2B"].ToString());
                tottxvalbooks = CDec(dr1["txval2B"].ToString());
                exvals[6] = gstndet;

                gstndet = dr1["iamt2B"].ToString();
                totiamtbooks = CDec(dr1["iamt2B"].ToString());
                exvals[8] = gstndet;

                gstndet = (dr1["camt2B"].ToString());
                totcamtbooks = CDec(dr1["camt2B"].ToString());
                exvals[9] = gstndet;

                gstndet = (dr1["samt2B"].ToString());
                totsamtbooks = CDec(dr1["samt2B"].ToString());
                exvals[10] = gstndet;

                gstndet = (dr1["csamt2B"].ToString());
                totcsamtbooks = CDec(dr1["csamt2B"].ToString());
                exvals[11] = gstndet;

                // Column 7 is the sum of the four tax heads. For example, camt 90, samt 90 and
                // csamt 10 with iamt 0 give 190.
                taxbooks = totiamtbooks + totcamtbooks + totsamtbooks + totcsamtbooks;

                gstndet = taxbooks.ToString();
                exvals[7] = gstndet;


                gstndet = getYesNo(dr1["rchrg2B"].ToString());
                exvals[12] = gstndet;

                gstndet = dr1["remark2B"].ToString();
                exvals[13] = gstndet;

                // The match status and level come from the 2B side first. The 2A values are used
                // below only when the 2B status is blank.
                astatus = dr1["matchstatus2B"].ToString();

                colored1 = dr1["matchlevel2B"].ToString();
                if (int.Parse(QueryParams["status"]) != 3)
                {
                    ist2a = 0;
                    // Unlike the 2B side, the 2A side counts as present whenever period2A is
                    // non-empty, including "0".
                    if (dr1["period2A"].ToString() != "")
                    {
                        ist2a = 1;
                        period2a = dr1["period2A"].ToString();
                        gstndet = Return_MonName2A2B_ingrid(Convert.ToInt32(period2a), Convert.ToInt32(dr1["source_year2A"].ToString()));
                        gstndet = dr1["idt2A"].ToString();

                        // Column 14 shows the month name of the idt2A date, a comma and the last
                        // two digits of that date's year; it does not use period2A. This text is
                        // not the same as the numeric period2A used in the period comparison
                        // below.
                        if (gstndet.Trim() != "")
                            gstndet = Return_MonName2A2B(Convert.ToDateTime(gstndet).Month) + ", " + Convert.ToDateTime(gstndet).Year.ToString().Substring(2);


                        exvals[14] = gstndet;
                        gstndet = dr1["inum2A"].ToString();
                        invnum2a = gstndet;
                        exvals[15] = gstndet;

                        gstndet = dr1["idt2A"].ToString();

                        if (gstndet.Trim() != "")
                            gstndet = Convert.ToDateTime(gstndet).ToString("dd-MMM-yy");
                        idtt2a = gstndet;

                        exvals[16] = gstndet;

                        gstndet = dr1["val2A"].ToString();
                        totalinvoicevaldip = CDec(dr1["val2A"].ToString());
                        exvals[17] = gstndet;

                        gstndet = dr1["txval2A"].ToString();
                        tottxvaldip = CDec(dr1["txval2A"].ToString());
                        exvals[18] = gstndet;

                        gstndet = dr1["iamt2A"].ToString();
                        totiamtdip = CDec(dr1["iamt2A"].ToString());
                        exvals[20] = gstndet;

                        gstndet = dr1["camt2A"].ToString();
                        totcamtdip = CDec(dr1["camt2A"].ToString());
                        exvals[21] = gstndet;

                        gstndet = dr1["samt2A"].ToString();
                        totsamtdip = CDec(dr1["samt2A"].ToString());
                        exvals[22] = gstndet;

                        gstndet = dr1["csamt2A"].ToString();
                        totcsamtdip = CDec(dr1["csamt2A"].ToString());
                        exvals[23] = gstndet;


                        // The 2A tax total in column 19 is built the same way as the 2B total,
                        // from iamt, camt, samt and csamt.
                        taxdip = totiamtdip + totcamtdip + totsamtdip + totcsamtdip;
                        gstndet = taxdip.ToString();
                        exvals[19] = gstndet;



                        gstndet = get3BSTATUS(dr1["cfs3B2A"].ToString());
                        exvals[24] = gstndet;

                        gstndet = dr1["fldtr12A"].ToString();
                        exvals[25] = gstndet;

                        gstndet = getYesNo(dr1["rchrg2A"].ToString());
                        exvals[26] = gstndet;

                        gstndet = dr1["remark2A"].ToString();
                        exvals[27] = gstndet;

                        if (astatus.Trim() == "")
                        {
                            astatus = dr1["matchstatus2A"].ToString();
                            colored1 = dr1["matchlevel2A"].ToString();
                        }
                    }
                }

                // Differences are 2A minus 2B. For example, val2B 1000 and val2A 950 give -50.
                // When the 2A side is absent its totals stay 0, so each difference is the negative
                // of the 2B value.
                taxdif = taxdip - taxbooks;
                totalinvoicevaldiff = totalinvoicevaldip - totalinvoicevalbooks;
                tottxvaldif = tottxvaldip - tottxvalbooks;
                totiamtdif = totiamtdip - totiamtbooks;
                totcamtdif = totcamtdip - totcamtbooks;
                totsamtdif = totsamtdip - totsamtbooks;
                totcsamtdif = totcsamtdip - totcsamtbooks;
                if (int.Parse(QueryParams["status"]) != 3)
                {

                    // Period, invoice number and date are flagged "Mismatch" only when both sides
                    // are present and the status, trimmed and lowercased, is not "fully". The
                    // period check compares the raw period2A and period2B strings.
                    if (ist2a > 0 && ist2b > 0 && astatus.Trim().Trim().ToLower() != "fully")
                    {
                        gstndet = period2a == period2b ? "" : "Mismatch";
                        exvals[28] = gstndet;

                        gstndet = (invnum2a == invnum2b ? "" : "Mismatch");
                        exvals[29] = gstndet;

                        gstndet = idtt2a == idtt2b ? "" : "Mismatch";
                        exvals[30] = gstndet;
                    }
                    else
                    {
                        gstndet = "";
                        exvals[28] = gstndet;
                        exvals[29] = gstndet;
                        exvals[30] = gstndet;
                    }

                    // An amount difference is written only when it is non-zero and the status is
                    // not "fully"; otherwise the cell stays blank.
                    if (astatus.Trim().Trim().ToLower() != "fully" && totalinvoicevaldiff != 0)
                        gstndet = (totalinvoicevaldiff).ToString();
                    else
                        gstndet = "";

                    exvals[31] = gstndet;
                    if (astatus.Trim().Trim().ToLower() != "fully" && tottxvaldif != 0)
                        gstndet = (tottxvaldif).ToString();
                    else
                        gstndet = "";
                    exvals[32] = gstndet;
                    if (astatus.Trim().Trim().ToLower() != "fully" && taxdif != 0)
                        gstndet = (taxdif).ToString();
                    else
                        gstndet = "";
                    exvals[33] = gstndet;

                    if (astatus.Trim().Trim().ToLower() != "fully" && totiamtdif != 0)
                        gstndet = totiamtdif.ToString();
                    else
                        gstndet = "";
                    exvals[34] = gstndet;
                    if (astatus.Trim().Trim().ToLower() != "fully" && totcamtdif != 0)
                        gstndet = totcamtdif.ToString();
                    else
                        gstndet = "";
                    exvals[35] = gstndet;
                    if (astatus.Trim().Trim().ToLower() != "fully" && totsamtdif != 0)
                        gstndet = totsamtdif.ToString();
                    else
                        gstndet = "";
                    exvals[36] = gstndet;
                    if (astatus.Trim().Trim().ToLower() != "fully" && totcsamtdif != 0)
                        gstndet = totcsamtdif.ToString();
                    else
                        gstndet = "";
                    exvals[37] = gstndet;

                    gstndet = "";
                    // The match-level text in column 38 needs both sides present, a non-"fully"
                    // status and a non-blank level.
                    if (ist2a > 0 && ist2b > 0 && astatus.Trim().Trim().ToLower() != "fully" && colored1.Trim() != "")
                        gstndet = fnMatchLevelText(colored1);
                    exvals[38] = gstndet;

                    // GetStatusF derives the Status column from the match status and the two
                    // presence flags. For status 3 this step is skipped, so column 1 stays blank.
                    fillstatus = GetStatusF(astatus, ist2a, ist2b);

                    gstndet = fillstatus;
                    exvals[1] = gstndet;


                }
                // Each document row is written immediately, then the array is cleared so no values
                // leak into the next row.
                write_csvfile(exvals, mpath);


                for (int i = 0; i < nooffilds; i++)
                    exvals[i] = "";

            }

        }
    }
}
