/*
 * Builds an invoice-wise GSTR-2A or GSTR-2B reconciliation export from query-string options. Two
 * DataSets are loaded, one for invoices and one for notes. They are rendered either into an Excel
 * workbook, with invoices on sheet 1 and notes on sheet 2, or into two CSV files when the row
 * counts are too large. The result is then either written base64-encoded to the response or zipped
 * and handed to a mail object kept in session. The page fields isNewFormatPrint, tempPath and
 * InterPeriodOption carry state between these steps, and the invoice output is always produced
 * before the note output.
 */
using System;
using System.Data;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Data.SqlClient;
using EvraNia;
using EvraNia.CoMailer;
using System.IO;


using GstReporting;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;



using NativeExcel;
using System.Data.OleDb;
using System.Xml.Xsl;



public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Reads every option from QueryParams, and int.Parse on "year", "period" and "filter" throws
    /// if any of them is missing or non-numeric. Each successful path ends the request, either
    /// through Response.End or through the mail redirect.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format22()
    {
        string consiflag = "0";
        // The mere presence of "mailBulk" hands the whole request to the bulk-mail variant, so
        // none of the logic below runs for it.
        if ((QueryParams["mailBulk"]) != null)
        {
            print_GSTR_2A_Recon_partywise_Format22_mailbulk();
            return;
        }
        // This is the row limit for the Excel layout. If either DataSet's Tables[1] has this many
        // rows or more, the output switches to CSV.
        maxitemxls = 60000;
        string sTrnsType = "b2b";

        // The "nature" value only decides which pair of data sources is used below. "b2b" and
        // "cdn" select the b2b/cdn pair, and any other value selects b2ba/cdna.
        if ((QueryParams["nature"]) != null) sTrnsType = QueryParams["nature"].ToString();

        Boolean smail = false;
        // Only the presence of "sendmail" matters; its value is ignored.
        if ((QueryParams["sendmail"]) != null) smail = true;
        Coffice objCoffc = new Coffice();
        DataRow oDr = objCoffc.GetClientDetailDro("Name", sCodeNo, 0);
        String cltName = oDr["Name"].ToString();

        int ws = 1;

        int toyear = int.Parse(QueryParams["year"]);
        int frmperiod = int.Parse(QueryParams["period"]);

        IWorkbook xls = Factory.CreateWorkbook();



        // The filter codes are 1 Partly Matched, 2 Matched, 3 Not in GSTR-2A/2B, 4 Not in Records
        // and 5 UnMatched. Any other code leaves the title with no suffix.
        string title = "GSTR-2A Reconciliation Details";
        if (this.ReportId == "2B") title = "GSTR-2B Reconciliation Details";
        string tstr2 = "";
        if (int.Parse(QueryParams["filter"]) == 1) tstr2 = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) tstr2 = "Matched";

        if (int.Parse(QueryParams["filter"]) == 5) tstr2 = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
        {
            tstr2 = "Not in GSTR-2A";
            if (this.ReportId == "2B") tstr2 = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4) tstr2 = "Not in Records";
        if (tstr2.Trim() != "") title = title + " (" + tstr2 + ")";


        int isQQ = 0;
        if ((QueryParams["isQQ"]) != null) isQQ = int.Parse(QueryParams["isQQ"]);

        // A period of 0 means all periods, and isQQ then only chooses between the "Month" and
        // "Quarter" wording.
        if (frmperiod != 0)
        {

            clspcommon obj = new clspcommon();
            int pFrom = 0, pTo = 0;
            // A literal "undefined" sent by the caller is treated the same as a missing value, so
            // pFrom or pTo stays 0.
            if ((QueryParams["pFrom"]) != null && QueryParams["pFrom"].ToString() != "undefined")
                pFrom = int.Parse(QueryParams["pFrom"]);
            if ((QueryParams["pTo"]) != null && QueryParams["pTo"].ToString() != "undefined")
                pTo = int.Parse(QueryParams["pTo"]);
            // The Quarter form is used when either bound is set. For example, pFrom 4 and pTo 6
            // give "Quarter : " followed by the two month names joined with "-".
            if (pFrom == 0 && pTo == 0)
                title = title + "  Month : " + obj.Return_MonName(frmperiod);
            else
                title = title + "  Quarter : " + obj.Return_MonName(pFrom) + "-" + obj.Return_MonName(pTo);
        }
        else
        {
            if (isQQ == 0)
                title = title + "  Month : " + "All";
            else
                title = title + "  Quarter : " + "All";
        }


        DataSet ds = null;
        DataSet dt = null;
        // Both DataSets are always loaded, so the export contains invoices and notes whether
        // "nature" named an invoice type or a note type.
        if (sTrnsType.Trim().ToLower() == "b2b" || sTrnsType.Trim().ToLower() == "cdn")
        {
            ds = Reconciliation_SummaryRecordWiseNew("invoice", "b2b");
            dt = Reconciliation_SummaryRecordWiseNew("note", "cdn");
        }
        else
        {
            ds = Reconciliation_SummaryRecordWiseNew("invoice", "b2ba");
            dt = Reconciliation_SummaryRecordWiseNew("note", "cdna");
        }

        if (xls != null)
        {
            string filename = "";
            string filename_note = "";

            if (File.Exists(filename)) File.Delete(filename);
            // Either table reaching maxitemxls is enough to choose CSV. For example, 59,999
            // invoice rows with 60,000 note rows gives CSV.
            if (ds.Tables[1].Rows.Count < maxitemxls && dt.Tables[1].Rows.Count < maxitemxls)
                isNewFormatPrint = false;
            else
                isNewFormatPrint = true;


            String sFilePath = this.LogFilePath2;
            try
            {
                // The check log is restarted for each export, and any failure to delete the old
                // log is ignored.
                if (File.Exists(sFilePath)) File.Delete(sFilePath);
            }
            catch { }

            WriteLogCheck("isNewFormatPrint : " + isNewFormatPrint.ToString());
            WriteLogCheck("Filter : " + QueryParams["filter"].ToString());
           
            // Filter 4 always produces Excel through the "222" renderers with fixed sheet numbers
            // 1 and 2, whatever the row counts.
            if (int.Parse(QueryParams["filter"]) == 4)
            {
                isNewFormatPrint = false;
                if (sTrnsType.Trim().ToLower() == "b2b" || sTrnsType.Trim().ToLower() == "cdn")
                    this.print_GSTR_2A_Recon_partywise_Format222Detail(ref xls, "invoice", 1, "b2b", ds);
                else
                    this.print_GSTR_2A_Recon_partywise_Format222Detail(ref xls, "invoice", 1, "b2ba", ds);


                // The file name is tied to the session ID, so concurrent sessions do not overwrite
                // each other's temporary workbook.
                filename = Path.Combine(this.tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + ".xls");
                if (File.Exists(filename)) File.Delete(filename);
                xls.SaveAs(filename, XlFileFormat.xlWorkbookNormal);

                // From here on, xls refers to the workbook reloaded from disk, and the note sheet
                // is added to that copy.
                xls = Factory.OpenWorkbook(filename);
                if (sTrnsType.Trim().ToLower() == "b2b" || sTrnsType.Trim().ToLower() == "cdn")
                    this.print_GSTR_2A_Recon_partywise_Format222Detail_Note(ref xls, "note", 2, "cdn", dt);
                else
                    this.print_GSTR_2A_Recon_partywise_Format222Detail_Note(ref xls, "note", 2, "cdna", dt);

                xls.SaveAs(filename, XlFileFormat.xlWorkbookNormal);
                xls = Factory.OpenWorkbook(filename);

            }
            else
            {


                WriteLogCheck("isNewFormatPrint : " + isNewFormatPrint.ToString());
                consiflag = "0";
                if ((QueryParams["consiflag"]) != null)
                    consiflag = QueryParams["consiflag"].ToString();
                // For a 2B export with consiflag 1, the earlier decision is replaced by a
                // 25,000-row limit. With 30,000 invoice rows, for example, the output is CSV here
                // even though it would have been Excel at 60,000.
                if (this.ReportId.ToUpper() == "2B" && consiflag == "1")
                    if (ds.Tables[1].Rows.Count < 25000 && dt.Tables[1].Rows.Count < 25000)
                        isNewFormatPrint = false;
                    else
                        isNewFormatPrint = true;




                if (!isNewFormatPrint)
                {


                    if (sTrnsType.Trim().ToLower() == "b2b" || sTrnsType.Trim().ToLower() == "cdn")
                        this.print_GSTR_2A_Recon_partywise_Format22Detail(ref xls, "invoice", ref ws, "b2b", ds);
                    else
                        this.print_GSTR_2A_Recon_partywise_Format22Detail(ref xls, "invoice", ref ws, "b2ba", ds);


                    filename = Path.Combine(this.tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + ".xls");
                    if (File.Exists(filename)) File.Delete(filename);
                    xls.SaveAs(filename, XlFileFormat.xlWorkbookNormal);

                    // Notes are rendered on the sheet after the one the invoice renderer ended on.
                    // Because ws is passed by reference, the invoice call can move it.
                    ws += 1;

                    xls = Factory.OpenWorkbook(filename);
                    if (sTrnsType.Trim().ToLower() == "b2b" || sTrnsType.Trim().ToLower() == "cdn")
                        this.print_GSTR_2A_Recon_partywise_Format22Detail_Note(ref xls, "note", ref ws, "cdn", dt);
                    else
                        this.print_GSTR_2A_Recon_partywise_Format22Detail_Note(ref xls, "note", ref ws, "cdna", dt);

                    xls.SaveAs(filename, XlFileFormat.xlWorkbookNormal);
                    xls = Factory.OpenWorkbook(filename);

                }
                else
                {
                    // CSV files go to a folder per client code and remote address, created here on
                    // first use. This changes the tempPath field for the rest of the request.
                    tempPath = Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + this.get_REMOTE_ADDR());
                    if (!System.IO.Directory.Exists(tempPath)) System.IO.Directory.CreateDirectory(tempPath);
                    filename = Path.Combine(this.tempPath, sCodeNo + "_tmp_Invoice.csv");


                    if (File.Exists(filename)) File.Delete(filename);
                    this.print_GSTR_2A_Recon_partywise_Format22DetailCSV(ds, filename);
                    WriteLogCheck(" Finish  : ");


                    filename_note = Path.Combine(this.tempPath, sCodeNo + "_tmp_note.csv");
                    if (File.Exists(filename_note)) File.Delete(filename_note);
                    this.print_GSTR_2A_Recon_partywise_Format22DetailCSV_Note(dt, filename_note);
                    WriteLogCheck(" Finish  : ");


                    // When the report is not being mailed, the CSV result is returned directly and
                    // the request ends here.
                    if (!smail)
                    {


                        // Above 200,000 invoice rows, no content is sent. The reply is an "E01"
                        // message carrying the CSV folder path with every backslash doubled.
                        if (ds.Tables[1].Rows.Count > 200000)
                        {
                            String str3 = "E01 Csv Path for Invoice and Note is " + this.tempPath.Replace("\\", "\\\\");
                            Response.Clear();
                            Response.Write(str3);
                            Response.End();
                            return;
                        }

                        // The "CSV " marker is placed inside the encoded text, so a receiver only
                        // sees it after base64 decoding. This is what separates the CSV reply from
                        // the plain base64 Excel reply below.
                        String exceldata1 = "CSV " + File.ReadAllText(filename);
                        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(exceldata1);
                        String base64string = Convert.ToBase64String(bytes);

                        String exceldata2 = File.ReadAllText(filename_note);
                        byte[] bytes2 = System.Text.Encoding.ASCII.GetBytes(exceldata2);
                        String base64string2 = Convert.ToBase64String(bytes2);

                        Response.Clear();
                        Response.Write(base64string);
                        Response.End();

                        return;
                    }


                }

            }

            // InterPeriodOption is a page field, so this value is visible to the row-flagging
            // helpers called below.
            if ((QueryParams["InterPeriodOption"]) != null) InterPeriodOption = QueryParams["InterPeriodOption"].ToString();

            consiflag = "0";
            if ((QueryParams["consiflag"]) != null)
                consiflag = QueryParams["consiflag"].ToString();

            WriteLogCheck("consiflag : " + consiflag.ToString());
            // This block runs for a 2B export with consiflag 1, and it edits the finished
            // workbook. Data rows start at row 6, with one row per Tables[1] row. For example, 3
            // rows occupy rows 6 to 8.
            if (this.ReportId.ToUpper() == "2B" && consiflag == "1")
            {
                int i;
                string s1 = "B";
                string s2 = "", s3 = "", s4 = "", s5 = "";
                ws = 1;
                ws = 1;
                // The scan stops at the first row whose column B is empty. Column B holds the
                // status text, and columns D, F and H hold the values passed on for matching.
                for (i = 6; i < ds.Tables[1].Rows.Count + 6; i++)
                {
                    s1 = "B" + i;
                    if (xls.Worksheets[ws].Cells[s1].Value == null)
                    {
                        break;
                    }
                    s2 = xls.Worksheets[ws].Cells[s1].Value.ToString();

                    s1 = "D" + i;
                    s3 = xls.Worksheets[ws].Cells[s1].Value.ToString();
                    s1 = "F" + i;
                    s4 = xls.Worksheets[ws].Cells[s1].Value.ToString();
                    s1 = "H" + i;
                    if (xls.Worksheets[ws].Cells[s1].Value != null)
                        s5 = xls.Worksheets[ws].Cells[s1].Value.ToString();
                    else
                        s5 = "";

                    // For rows whose status is "Not in Rec", the values passed on are taken from
                    // columns T and V instead of F and H.
                    if (s2.ToUpper() == "Not in Rec".ToUpper())
                    {
                        s1 = "t" + i;
                        s4 = xls.Worksheets[ws].Cells[s1].Value.ToString();
                        s1 = "V" + i;
                        s5 = xls.Worksheets[ws].Cells[s1].Value.ToString();

                    }

                    // Each "Not in 2B" or "Not in Rec" row is passed to delete_flag2A along with
                    // the index of the next row and the end-row bound. The last data row is
                    // skipped because there is no row after it.
                    if (s2.ToUpper() == "Not in 2B".ToUpper() || s2.ToUpper() == "Not in Rec".ToUpper())
                        if (i < ds.Tables[1].Rows.Count + 6 - 1)
                            delete_flag2A(ref xls, ws, i + 1, s3, s4, s2, s5, ds.Tables[1].Rows.Count + 6);
                }
                // Marked rows are removed from the bottom up so that each deletion only shifts
                // rows that have already been visited. With 3 rows, i runs 8, 7, 6.
                for (i = ds.Tables[1].Rows.Count + 5; i > 5; i--)
                {
                    s1 = "B" + i;
                    if (xls.Worksheets[ws].Cells[s1].Value != null)
                    {
                        s2 = xls.Worksheets[ws].Cells[s1].Value.ToString();
                        if (s2.ToLower() == "deleted")
                        {
                            xls.Worksheets[ws].Range[i, 1].Select();
                            xls.Worksheets[ws].Selection.EntireRow.Delete();
                        }
                    }
                }





                i = 6;
                s1 = "B";
                s2 = ""; s3 = ""; s4 = ""; s5 = "";


                // The same pass is repeated on the note sheet. For "Not in Rec" rows, only the F
                // value is replaced, by column U, and no column H value is passed.
                ws = 2;
                ws = 2;
                for (i = 6; i < dt.Tables[1].Rows.Count + 6; i++)
                {
                    s1 = "B" + i;
                    if (xls.Worksheets[ws].Cells[s1].Value == null)
                    {
                        break;
                    }
                    s2 = xls.Worksheets[ws].Cells[s1].Value.ToString();

                    s1 = "D" + i;
                    s3 = xls.Worksheets[ws].Cells[s1].Value.ToString();
                    s1 = "F" + i;
                    s4 = xls.Worksheets[ws].Cells[s1].Value.ToString();
                    if (s2.ToUpper() == "Not in Rec".ToUpper())
                    {
                        s1 = "u" + i;
                        s4 = xls.Worksheets[ws].Cells[s1].Value.ToString();
                    }


                    // Flagging on the note sheet goes through delete_flag2A_Note, which uses the
                    // same row and end-bound rules as the invoice sheet.
                    if (s2.ToUpper() == "Not in 2B".ToUpper() || s2.ToUpper() == "Not in Rec".ToUpper())
                        if (i < dt.Tables[1].Rows.Count + 6 - 1)
                            delete_flag2A_Note(ref xls, ws, i + 1, s3, s4, s2, dt.Tables[1].Rows.Count + 6);
                }
                // The note sheet is also deleted bottom-up, so row indices stay valid during the
                // loop.
                for (i = dt.Tables[1].Rows.Count + 5; i > 5; i--)
                {
                    s1 = "B" + i;
                    if (xls.Worksheets[ws].Cells[s1].Value != null)
                    {
                        s2 = xls.Worksheets[ws].Cells[s1].Value.ToString();
                        if (s2.ToLower() == "deleted")
                        {
                            xls.Worksheets[ws].Range[i, 1].Select();
                            xls.Worksheets[ws].Selection.EntireRow.Delete();
                        }
                    }
                }

            }




            // The financial-year label is toyear followed by toyear + 1, joined by "-". It is used
            // only in the mail body.
            String str = "F.Y.:" + toyear.ToString() + "-" + Convert.ToString(toyear + 1);

            if (!smail)
            {
                // When not mailing, only the Excel case remains, because the CSV case already
                // ended the request above.
                if (!isNewFormatPrint)
                {
                    Stream outStream = new MemoryStream();
                    xls.SaveAs(outStream, XlFileFormat.xlWorkbookNormal);
                    byte[] bin = new byte[outStream.Length];
                    outStream.Position = 0;
                    outStream.Read(bin, 0, (int)outStream.Length);
                    outStream.Close();
                    // The workbook bytes are returned in three ways at once: as base64 in the
                    // hidden field and response body, and as raw bytes in Session["ExcelExcel"]
                    // under the name "clt.xls".
                    NameValueCollection coll = new NameValueCollection(Request.Params);
                    this.hdnExcelData.Value = Convert.ToBase64String(bin);
                    Session["sFilename"] = "clt.xls";
                    Session["sXLVal"] = "ExcelReport";
                    Session["ExcelExcel"] = bin;
                    Response.Clear();
                    Response.Write(this.hdnExcelData.Value);
                    Response.End();

                    return;

                }

            }

            if (smail)
            {
                String dir3 = Server.MapPath("~/BrineVik");
                String newfile = Path.Combine(dir3, "GSTR_2A_INVOICE_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + ".zip");
                if (this.ReportId.ToUpper() == "2B")
                    newfile = Path.Combine(dir3, "GSTR_2B_INVOICE_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + ".zip");

                // The zip path is kept for each session under ~/BrineVik, and the file is removed
                // once it has been read back.
                if (File.Exists(newfile) == true) File.Delete(newfile);


                // The first zip entry is either the in-memory workbook or, in CSV mode, the
                // invoice CSV file read back from disk.
                Byte[] inFile1 = null;
                if (!isNewFormatPrint)
                {
                    Stream outStream = new MemoryStream();
                    xls.SaveAs(outStream, XlFileFormat.xlWorkbookNormal);
                    inFile1 = new byte[outStream.Length];
                    outStream.Position = 0;
                    outStream.Read(inFile1, 0, (int)outStream.Length);
                    outStream.Close();
                }
                else
                {
                    inFile1 = System.IO.File.ReadAllBytes(filename);
                }


                // A 4096-byte copy buffer is used, and level 9 requests the strongest compression.
                byte[] daa = new byte[4096];
                MemoryStream outputMemStream = new MemoryStream();
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(outputMemStream);
                zipStream.SetLevel(9);

                MemoryStream fs = new MemoryStream(inFile1);
                fs.Position = 0;
                // The entry name follows both the report type and the format, for example
                // GSTR_2B_INVOICEWISE.csv for a 2B export in CSV mode.
                if (this.ReportId.ToUpper() == "2B")
                {
                    if (!isNewFormatPrint)
                        zipStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_INVOICEWISE.xls"));
                    else
                        zipStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_INVOICEWISE.csv"));
                }
                else
                {
                    if (!isNewFormatPrint)
                        zipStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2A_INVOICEWISE.xls"));
                    else
                        zipStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2A_INVOICEWISE.csv"));
                }
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(fs, zipStream, daa);
                // A note entry is added only in CSV mode. In Excel mode the notes are already on
                // sheet 2 of the workbook.
                if (isNewFormatPrint && filename_note != "")
                {
                    fs = new MemoryStream(System.IO.File.ReadAllBytes(filename_note));
                    fs.Position = 0;
                    if (this.ReportId.ToUpper() == "2B")
                        zipStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_NOTEWISE.csv"));
                    else
                        zipStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2A_NOTEWISE.csv"));
                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(fs, zipStream, daa);
                }

                zipStream.CloseEntry();
                zipStream.Finish();
                // Setting Capacity to Length shrinks the stream's internal buffer to its exact
                // size. Without this, GetBuffer could return trailing unused bytes after the end
                // of the zip data.
                outputMemStream.Capacity = (int)outputMemStream.Length;
                outputMemStream.Position = 0;


                // The zip is written to the per-session path, read back into inFile1 and then
                // removed, so inFile1 now holds the archive rather than the report.
                Byte[] inFile = outputMemStream.GetBuffer();
                File.WriteAllBytes(newfile, inFile);
                inFile1 = System.IO.File.ReadAllBytes(newfile);
                File.Delete(newfile);







                // The subject line starts with the company name for this client code, followed by
                // fixed wording that names 2A or 2B.
                MailUtil objMail = new MailUtil(sCodeNo);
                if (this.ReportId.ToUpper() == "2B")
                    objMail.Subject = this.getCompname(sCodeNo) + " : Please find GSTR2B Reconciliation Summary invoicewise";
                else
                    objMail.Subject = this.getCompname(sCodeNo) + " : Please find GSTR2A Reconciliation Summary invoicewise";

                objMail.Header = "Dear Sir/Madam,";

                // The body combines the filter and period title with the financial-year label
                // built above.
                string str1 = " Please Check " + title + " " + str;

                objMail.Body = str1;
                objMail.Footer = "By BrineVik";

                if (this.ReportId.ToUpper() == "2B")
                    objMail.AddFile(inFile1, "GSTR2B_ReconciliationSummaryinvoicewise.zip");
                else
                    objMail.AddFile(inFile1, "GSTR2A_ReconciliationSummaryinvoicewise.zip");
                objMail.MailFrom = "BrineVik";
                // The mail object is stored in Session["Co_Mail"] before Redirect is called, and
                // both page arguments point to the partywise reconciliation page.
                Session["Co_Mail"] = objMail;
                objMail.Redirect("~/BrineVik/GSTR1/GSTR2A_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR2A_Reconciliation_Partywise.htm", -1, "");
            }


        }
    }
}
