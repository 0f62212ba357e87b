/*
 * Builds a GSTR-2B reconciliation report as a spreadsheet from request parameters, then either
 * sends it back to the caller or zips it and hands it to the mailer. The method reads nature,
 * action, filter, year and period from QueryParams and composes a heading. It then calls helper
 * methods that fill the NativeExcel workbook or, for large b2b/cdn result sets, produce a separate
 * xlsx file. The xlsx route is marked by setting printxlsxFormat, with the file's location kept in
 * xlsxFormatpath. The output stage reads those two fields to choose between the workbook and the
 * xlsx file. In download mode the bytes are also copied as base64 into hdnExcelData, and when
 * UtilInstal is "1" that base64 text alone becomes the response.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Net.Mail;
using Newtonsoft.Json;
using System.IO;
using EvraNia.CommFunctions;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page
{

    private void print_GSTR_2B_Recon_recordwise()
    {

        // nature defaults to "b2b". Any value other than b2b or cdn, after trimming and
        // lower-casing, is routed to the amended b2ba/cdna reports.
        string nature = "b2b";
        if (QueryParams["nature"] != null) nature = QueryParams["nature"].ToString();
        // sendmail and mailgrid turn on when the parameter is merely present, so "sendmail=0"
        // still takes the mail path.
        bool sendmail = false; if (QueryParams["sendmail"] != null) sendmail = true;
        bool mailgrid = false; if (QueryParams["mailgrid"] != null) mailgrid = true;
        string emailid = ""; if (QueryParams["Emailid"] != null) emailid = QueryParams["Emailid"].ToString();
        // year, period and filter go through int.Parse, so a missing or non-numeric value throws
        // before any output is produced.
        int year = int.Parse(QueryParams["year"]);
        int period = int.Parse(QueryParams["period"]);
        string gstin = "" + QueryParams["ctin"];
        string cname = "" + QueryParams["cname"];

        NativeExcel.IWorkbook workbook = NativeExcel.Factory.CreateWorkbook();
        string head = "GSTR-2B Reconciliation Summary";
        string filter1 = "";
        // Each check parses filter again, and a later match overwrites an earlier one. Values
        // outside 1 to 4 leave filter1 empty, so no bracketed suffix is added to the heading.
        if (int.Parse(QueryParams["filter"]) == 1)
        {
            filter1 = "Partly Matched";
        }
        if (int.Parse(QueryParams["filter"]) == 2)
        {
            filter1 = "Matched";
        }
        if (int.Parse(QueryParams["filter"]) == 2)
        {
            filter1 = "UnMatched";
        }

        if (int.Parse(QueryParams["filter"]) == 3)
        {
            filter1 = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4)
        {
            filter1 = "Not in Records";
        }
        if (filter1.Trim() != "")
        {
            head = head + " (" + filter1 + ")";
        }

        // A period of 0 stands for the whole year and shows as "Month : All". Any other value is
        // turned into a month name by Return_MonName.
        if (period != 0)
        {
            GstReporting.clspcommon c1 = new GstReporting.clspcommon();

            head = head + "  Month : " + c1.Return_MonName(period);
        }
        else
        {
            head = head + "  Month : All";
        }

        string aAction = "";
        if (QueryParams["aAction"] != null) aAction = QueryParams["aAction"].ToString();
        if (aAction == "MAPINVOICE") head = head + " (MAP INVOICE)";
        if (aAction == "MARKASMATCHED") head = head + " (MARK AS MATCHED)";
        if (aAction == "NOTELIGIBLE") head = head + " (Not eligible for I/C)";

        // The financial year label spans year and year+1; for example, year 2023 gives
        // "F.Y.:2023-2024". It is used only in the mail body.
        string head5 = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

        // When workbook is null the whole output block is skipped, and nothing is written to the
        // response.
        if (workbook != null)
        {
            // MAPINVOICE and MARKASMATCHED call the same helper and differ only in the fourth
            // argument, "0" or "1". Each pair writes invoices at position 1 and notes at position
            // 2.
            if (aAction == "MAPINVOICE")
            {
                if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                {
                    print_GSTR_2B_Recon_recordwiseDetailsMAPINVOICE(ref workbook, "invoice", 1, "0", "b2b");
                    print_GSTR_2B_Recon_recordwiseDetailsMAPINVOICE(ref workbook, "note", 2, "0", "cdn");
                }
                else
                {
                    print_GSTR_2B_Recon_recordwiseDetailsMAPINVOICE(ref workbook, "invoice", 1, "0", "b2ba");
                    print_GSTR_2B_Recon_recordwiseDetailsMAPINVOICE(ref workbook, "note", 2, "0", "cdna");

                }
            }
            else if (aAction == "MARKASMATCHED")
            {
                if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                {
                    print_GSTR_2B_Recon_recordwiseDetailsMAPINVOICE(ref workbook, "invoice", 1, "1", "b2b");
                    print_GSTR_2B_Recon_recordwiseDetailsMAPINVOICE(ref workbook, "note", 2, "1", "cdn");
                }
                else
                {
                    print_GSTR_2B_Recon_recordwiseDetailsMAPINVOICE(ref workbook, "invoice", 1, "1", "b2ba");
                    print_GSTR_2B_Recon_recordwiseDetailsMAPINVOICE(ref workbook, "note", 2, "1", "cdna");

                }
            }
            else if (aAction == "NOTELIGIBLE")
            {

                
                // NOTELIGIBLE ignores nature and writes only the invoice section.
                print_GSTR_2B_Recon_recordwiseDetailsNOTELIGIBLE(ref workbook, "invoice", 1);
               
            }
            else
            {
                System.Data.DataSet dsxx = null;
                System.Data.DataSet dsxx2 = null;
           
                if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                {

                    // These fields are cleared before the size check, so the output stage uses the
                    // NativeExcel workbook unless the threshold below is crossed.
                    printxlsxFormat = false;
                    xlsxFormatpath = "";

                    dsxx = Reconciliation_SummaryRecordWise("invoice", "b2b");
                    dsxx2 = Reconciliation_SummaryRecordWise("note", "cdn");

                    // Only distinct invid/period pairs are counted, so several rows for one
                    // invoice in the same period count once. For example, 20000 rows spread over
                    // 12000 invoices stay under the limit.
                    DataTable dt45 = dsxx.Tables[0].DefaultView.ToTable(true, new string[] { "invid", "period" });
                    DataTable dt55 = dsxx2.Tables[0].DefaultView.ToTable(true, new string[] { "invid", "period" });

                    // If either table passes 15000 distinct pairs, both invoices and notes take
                    // the xlsx route, and this branch leaves the NativeExcel workbook unfilled.
                    if (dt45.Rows.Count > 15000 || dt55.Rows.Count > 15000)
                    {
                        printxlsxFormat = true;
                        DataTable ds = print_GSTR_2B_Recon_recordwiseDetailsxlsx(1, "b2b", dsxx);
                        DataTable ds5 =  print_GSTR_2B_Recon_recordwiseDetailsNotexlsx(2, "cdn", dsxx2);

                        print_xlaxFormat(ds, ds5);
                    }
                    else
                    {
                        print_GSTR_2B_Recon_recordwiseDetails(ref workbook, "invoice", 1, "b2b",dsxx);
                        print_GSTR_2B_Recon_recordwiseDetailsNote(ref workbook, "note", 2, "cdn", dsxx2);
                    }
                }
                else
                {
                     // The amended b2ba/cdna branch always uses the workbook, with no size check.
                     dsxx = Reconciliation_SummaryRecordWise("invoice", "b2ba");
                     dsxx2 = Reconciliation_SummaryRecordWise("note", "cdna");
                    print_GSTR_2B_Recon_recordwiseDetails(ref workbook, "invoice", 1, "b2ba",dsxx);
                       print_GSTR_2B_Recon_recordwiseDetailsNote(ref workbook, "note", 2, "cdna", dsxx2);
                }
            }


            if (!sendmail)
            {

                // For download the xlsx file is sent as is. In mail mode the xlsx file is zipped
                // in place of the NativeExcel workbook when the data went there.
                if (printxlsxFormat == true)
                {
                    // The whole xlsx file is loaded into memory only to produce the base64 copy.
                    byte[] bytes = File.ReadAllBytes(xlsxFormatpath);


                    hdnExcelData.Value = Convert.ToBase64String(bytes);

                    // When UtilInstal is "1", the response body is the base64 text instead of a
                    // file attachment.
                    if (UtilInstal == "1")
                    {
                        Response.Clear();

                        Response.Write(hdnExcelData.Value);
                        Response.End();
                        return;
                    }

                    string filename5 = "tmp1.xlsx";


                    Response.Clear();
                    Response.ContentType = "application/vnd.ms-excel";
                    Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                    Response.AddHeader("Content-Disposition", "attachment;filename=" + filename5);
                    // WriteFile sends the xlsx straight from disk, though the content type is
                    // still labelled vnd.ms-excel.
                    Response.WriteFile(xlsxFormatpath);

                    Response.End();
                    return;
                }

                // The workbook is saved to memory in xls format (xlWorkbookNormal) to get the
                // bytes for the base64 copy.
                Stream fileData = new System.IO.MemoryStream();
                workbook.SaveAs(fileData, NativeExcel.XlFileFormat.xlWorkbookNormal);

                byte[] b = new byte[fileData.Length];
                fileData.Position = 0;
                // The length is cast to int, so the saved workbook must stay under 2 GB for a
                // single Read call.
                fileData.Read(b, 0, (int)fileData.Length);

                fileData.Close();

                NameValueCollection cp = new NameValueCollection(Request.Params);
                hdnExcelData.Value = Convert.ToBase64String(b);



                if (UtilInstal == "1")
                {
                    Response.Clear();

                    Response.Write(hdnExcelData.Value);
                    Response.End();
                    return;
                }


                string filename = "tmp1.xls";

                Response.Clear();
                Response.ContentType = "application/vnd.ms-excel";
                Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                Response.AddHeader("Content-Disposition", "attachment;filename=" + filename);
                // For the download the workbook is saved a second time, directly into the response
                // stream, using SaveAs with its default format.
                workbook.SaveAs(Response.OutputStream);

                Response.End();
                return;
            }
            else
            {
                string path = Server.MapPath("~/BrineVik");
                string fileXls = Path.Combine(path, "GSTR_2B_Recordwise_" + Guid.NewGuid().ToString("N") + ".zip");
                // Each request writes its own zip name under the site folder, and any file already
                // there under that name is removed before writing.
                if (File.Exists(fileXls)) File.Delete(fileXls);


                Stream fileData = new System.IO.MemoryStream();
                workbook.SaveAs(fileData, NativeExcel.XlFileFormat.xlWorkbookNormal);

                byte[] b = new byte[fileData.Length];
                fileData.Position = 0;
                fileData.Read(b, 0, (int)fileData.Length);

                fileData.Close();
                // On the xlsx route, the workbook bytes just produced are replaced by the xlsx
                // file, and the zip entry name below follows the same flag.
                if (printxlsxFormat == true) b = File.ReadAllBytes(xlsxFormatpath);


                byte[] buf = new byte[4096];
                System.IO.MemoryStream ms = new System.IO.MemoryStream();


                ICSharpCode.SharpZipLib.Zip.ZipOutputStream outputStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(ms);
                outputStream.SetLevel(9);  // 0 - store only to 9 - means best compression

                MemoryStream ms2 = new MemoryStream(b);
                ms2.Position = 0;

                outputStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(printxlsxFormat == true ? "GSTR_2B_Recordwise.xlsx" : "GSTR_2B_Recordwise.xls"));

                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(ms2, outputStream, buf);
                outputStream.CloseEntry();

                outputStream.Finish();
                // Capacity is trimmed to Length so that GetBuffer returns exactly the zip bytes,
                // without the unused tail of the stream's internal buffer.
                ms.Capacity = (int)ms.Length;
                ms.Position = 0;
                byte[] bytes1 = ms.GetBuffer();
                // The zip is written to disk, read back and deleted straight away, so only the
                // in-memory bytes are attached to the mail.
                File.WriteAllBytes(fileXls, bytes1);
                b = File.ReadAllBytes(fileXls);
                File.Delete(fileXls);

                EvraNia.CoMailer.MailUtil m = new EvraNia.CoMailer.MailUtil(sCodeNo);
                m.Subject = getCompname(sCodeNo) + " : Please find GSTR2B Reconciliation Summary Recordwise";
                m.Header = "Dear Sir/Madam,";
                string s2 = " Please Check " + head + " " + head5;
                m.Body = s2;
                m.Footer = "By BrineVik";
                m.AddFile(b, "GSTR2B_ReconciliationSummaryRecordwise.zip");

                m.MailFrom = "BrineVik";
                // The prepared mail object is kept in Session under "Co_Mail" so that it outlives
                // this request across the redirect.
                Session["Co_Mail"] = m;


                string mailpreview = "0";
                if (QueryParams["mailpreview"] != null) mailpreview = QueryParams["mailpreview"].ToString();

                // When mailpreview is missing or "0", the redirect goes to the recordwise page, or
                // to the partywise page when mailgrid is set.
                if (mailpreview == "0")
                {
                    if (!mailgrid) m.Redirect("~/BrineVik/GSTR1/GSTR2B_Reconciliation_Recordwise.htm", "~/BrineVik/GSTR1/GSTR2B_Reconciliation_Recordwise.htm", -1, "mailidsend=" + emailid);
                    else m.Redirect("~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", -1, "mailidsend=" + emailid);
                }
                else
                {
                    // The preview query string uses fixed values (period 0, filter 0, type
                    // invoice, nature b2b) whatever the request asked for. Only year comes from
                    // the request, and the string is encrypted with FQSEncrypt before being
                    // appended.
                    string str0 = "action=sendmailall" + "&year=" + year.ToString() + "&period=" + "0" + "&type=" + "invoice" + "&filter=" + "0"
                     + "&nature=" + "b2b";
                    EvraNia.CommFunctions.frontEndFunctions ext2 = new EvraNia.CommFunctions.frontEndFunctions();
                    str0 = ext2.FQSEncrypt(str0);

                    m.Redirect("~/BrineVik/frmRepMailgst2B.aspx?" + str0, "~/BrineVik/frmRepMailgst2B.aspx?" + str0, -1, "mailidsend=" + emailid);
                }

            }
        }

    }

}
