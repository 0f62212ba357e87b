/*
 * Builds a GSTR-2A vs GSTR-2B reconciliation workbook from query-string parameters and then either
 * mails it or returns it in the response. The method reads year, period, status and match options
 * and composes a title. It fetches separate b2b and cdn datasets through
 * Reconciliation_Summary2A2B and passes each, with the same workbook by reference, to
 * print_GSTR_2A2B_Recon_recordwiseDetails. A "sendmail" parameter picks the zipped-mail branch.
 * Otherwise the file is returned as base64 text. Both branches keep their output in Session for
 * later requests.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using EvraNia;
using EvraNia.CoMailer;
using GstReporting;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using NativeExcel;
public partial class BrineVik_GSTR1_excelFile6 : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Missing or non-numeric "year", "period" or "status" values make int.Parse throw before any
    /// workbook is built.
    /// </summary>
    void print_GSTR_2A2B_Recon_recordwise()
    {
        if (this.QueryParams["nature"] != null)
            this.QueryParams["nature"].ToString();
        // Any value of "sendmail", even an empty one, selects the mail branch.
        bool flag = false;
        if (this.QueryParams["sendmail"] != null)
            flag = true;
        _ = this.QueryParams["mailgrid"];
        string place = "";
        if (this.QueryParams["Emailid"] != null)
            place = this.QueryParams["Emailid"].ToString();
        int year = int.Parse(this.QueryParams["year"]);
        // A period of 0 means all months, and the titles then show "Month : All".
        int mnth = int.Parse(this.QueryParams["period"]);
        this.QueryParams["ctin"].ToString();
        IWorkbook workbook = Factory.CreateWorkbook();
        string text = "GSTR-2A vs GSTR-2B Reconciliation Summary ";
        string str3 = "";
        // Status codes map to labels: 1 is Partly Matched, 2 Matched, 3 Not in GSTR-2A, 4 Not in
        // GSTR-2B and 5 UnMatched. Any other code leaves str3 empty, and no status suffix is
        // added.
        if (int.Parse(this.QueryParams["status"]) == 1)
        {
            str3 = "Partly Matched";
        }
        if (int.Parse(this.QueryParams["status"]) == 2)
        {
            str3 = "Matched";
        }
        if (int.Parse(this.QueryParams["status"]) == 5)
        {
            str3 = "UnMatched";
        }
        if (int.Parse(this.QueryParams["status"]) == 3)
        {
            str3 = "Not in GSTR-2A";
        }
        if (int.Parse(this.QueryParams["status"]) == 4)
        {
            str3 = "Not in GSTR-2B";
        }
        string str4 = "";
        // "matchin" is read only for status 1 or 2, where "0" means the same period and "1" other
        // periods. With status 2, matchin "0" and period 0, the title becomes "...Summary
        // (Matched) ( (Same Period/ Quarter) )  Month : All".
        if (int.Parse(this.QueryParams["status"]) == 1 || int.Parse(this.QueryParams["status"]) == 2)
        {
            string str5 = this.QueryParams["matchin"].ToString();
            if (str5 == "0")
            {
                str4 = str4 + " (Same Period/ Quarter) ";
            }
            if (str5 == "1")
            {
                str4 = str4 + " (Other Periods/Quarter) ";
            }
        }
        if (str3.Trim() != "")
        {
            text = text + " (" + str3 + ")";
        }
        if (str4.Trim() != "")
        {
            text = text + " (" + str4 + ")";
        }
        if (mnth != 0)
        {
            new clspcommon();
            text = text + "  Month : " + this.Return_MonName2A2B(mnth);
        }
        else
        {
            text = text + "  Month : All";
        }
        // The financial-year label spans year and year+1, so 2023 gives "F.Y.:2023-2024".
        string text2 = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        if (workbook != null)
        {
            DataSet set = null;
            DataSet set2 = null;
            // These fields are cleared before the detail calls. The response branch reads a file
            // from xlsxFormatpath only if printxlsxFormat is set after this point.
            this.printxlsxFormat = false;
            this.xlsxFormatpath = "";
            set = this.Reconciliation_Summary2A2B("b2b");
            set2 = this.Reconciliation_Summary2A2B("cdn");
            // Each dataset must have at least two tables, because Tables[1] is read here.
            DataTable table = set.Tables[1].DefaultView.ToTable(true, new string[] { "inum", "period" });
            DataTable table2 = set2.Tables[1].DefaultView.ToTable(true, new string[] { "inum", "period" });
            // Invoice rows from b2b and note rows from cdn are written into the one workbook,
            // which both calls share through ref.
            this.print_GSTR_2A2B_Recon_recordwiseDetails(ref workbook, "invoice", 1, "b2b", set);
            this.print_GSTR_2A2B_Recon_recordwiseDetails(ref workbook, "note", 2, "cdn", set2);
        }
        if (flag)
        {
            string path = base.Server.MapPath("~/BrineVik");
            string str7 = System.IO.Path.Combine(path, Guid.NewGuid().ToString("N") + "_GSTR_2A2B_Recordwise.zip");
            // The zip gets a name unique to this request in the shared folder, so concurrent
            // requests do not write to the same path; any old copy is removed first.
            if (File.Exists(str7))
            {
                File.Delete(str7);
            }
            // The workbook is saved as .xls into memory and copied to a byte array, which becomes
            // the only zip entry.
            Stream stream2 = new MemoryStream();
            workbook.SaveAs(stream2, XlFileFormat.xlWorkbookNormal);
            byte[] buffer = new byte[stream2.Length];
            stream2.Position = 0L;
            stream2.Read(buffer, 0, (int)stream2.Length);
            stream2.Close();
            // The entry bytes are copied with a 4096-byte buffer, and level 9 is the strongest
            // compression.
            byte[] buffer2 = new byte[0x1000];
            MemoryStream stream3 = new MemoryStream();
            ZipOutputStream stream4 = new ZipOutputStream(stream3);
            stream4.SetLevel(9);
            MemoryStream stream5 = new MemoryStream(buffer);
            stream5.Position = 0L;
            stream4.PutNextEntry(new ZipEntry("GSTR_2A2B_Recordwise.xls"));
            StreamUtils.Copy(stream5, stream4, buffer2);
            stream4.CloseEntry();
            stream4.Finish();
            // Shrinking Capacity to Length makes GetBuffer return exactly the zip bytes, with no
            // unused tail.
            stream3.Capacity = ((int)stream3.Length);
            stream3.Position = 0L;
            byte[] buffer3 = stream3.GetBuffer();
            // The zip goes to disk under the unique name, is read back into buffer and is deleted,
            // so buffer now holds the attachment.
            File.WriteAllBytes(str7, buffer3);
            buffer = File.ReadAllBytes(str7);
            File.Delete(str7);
            MailUtil util = new MailUtil(this.sCodeNo);
            string str8 = "";
            // The subject repeats the status and match suffixes of the title, with the company
            // name and financial year added.
            str8 = this.getCompname(this.sCodeNo) + " : GSTR2A2B Reconciliation Summary Recordwise";
            if (mnth != 0)
            {
                new clspcommon();
                str8 = str8 + "  Month : " + this.Return_MonName2A2B(mnth) + " " + text2;
            }
            else
            {
                str8 = str8 + "  Month : All " + text2;
            }
            if (str3.Trim() != "")
            {
                str8 = str8 + " (" + str3 + ")";
            }
            if (str4.Trim() != "")
            {
                str8 = str8 + " (" + str4 + ")";
            }
            util.Subject = str8;
            util.Header = "Dear Sir/Madam,";
            string str9 = " Please Check " + text + " " + text2;
            util.Body = str9;
            util.Footer = "By BrineVik";
            util.AddFile(buffer, "GSTR2A2B_ReconciliationSummaryRecordwise.zip");
            util.MailFrom = "BrineVik";
            // The MailUtil is stored under "Co_Mail" before Redirect, so the redirected page can
            // find it. The recipient is passed as "mailidsend".
            base.Session["Co_Mail"] = util;
            if (this.QueryParams["mailpreview"] != null)
            {
                this.QueryParams["mailpreview"].ToString();
            }
            util.Redirect("~/BrineVik/GSTR1/GSTR2A-2B.htm?0.07484173601461424", "~/BrineVik/GSTR1/GSTR2A-2B.htm?0.07484173601461424", -1, "mailidsend=" + place);
        }
        else
        {
            // Both download branches write the bytes as base64 and also keep the raw bytes and a
            // file name in Session. Response.End stops any further page processing.
            if (this.printxlsxFormat)
            {
                byte[] buffer4 = File.ReadAllBytes(this.xlsxFormatpath);
                this.hdnExcelData.Value = Convert.ToBase64String(buffer4);
                base.Session["sFilename"] = "clt.xls";
                base.Session["sXLVal"] = "ExcelReport";
                base.Session["ExcelExcel"] = buffer4;
                base.Response.Clear();
                base.Response.Write(this.hdnExcelData.Value);
                base.Response.End();
            }
            else
            {
                Stream stream = new MemoryStream();
                workbook.SaveAs(stream, XlFileFormat.xlWorkbookNormal);
                byte[] buffer5 = new byte[stream.Length];
                stream.Position = 0L;
                stream.Read(buffer5, 0, (int)stream.Length);
                stream.Close();
                new NameValueCollection(base.Request.Params);
                this.hdnExcelData.Value = Convert.ToBase64String(buffer5);
                base.Session["sFilename"] = "clt.xls";
                base.Session["sXLVal"] = "ExcelReport";
                base.Session["ExcelExcel"] = buffer5;
                base.Response.Clear();
                base.Response.Write(this.hdnExcelData.Value);
                base.Response.End();
            }
        }
    }
}
