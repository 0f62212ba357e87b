/*
 * Builds the GSTR-4A reconciliation export for one client and either returns it in the response or
 * hands it to a mailer. The two entry methods read the query parameters nature, sendmail, year,
 * period and filter, fetch an invoice data set and a note data set, and compare their row counts
 * with maxitemxls. Below that limit they print an Excel workbook with invoice and note sheets. At
 * or above it they write invoice and note CSV files instead. The result is then either
 * base64-written straight to the response, or zipped and attached to a MailUtil kept in session
 * under "Co_Mail". The fields isNewFormatPrint, maxitemxls and tempPath are shared state, set or
 * read here and then used by the later output steps.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using GstReporting;
using EvraNia;
using NativeExcel;
using System.Collections.Specialized;
using System.IO;
using System.Web.SessionState;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Party-level export built from the Reconciliation_SummaryRecordWiseNew sets. The workbook
    /// route needs both the invoice and the note set below maxitemxls. Filter 4 uses the Format222
    /// printers and every other filter uses the Format22 printers, which take the sheet counter by
    /// reference.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format22ratewise()//Party Level
    {
        // Sets the shared limit before the size check below. A set of 59,999 rows still prints as
        // a workbook, while 60,000 rows switches both outputs to CSV.
        maxitemxls = 60000;

        // Nature defaults to b2b. Any value other than "b2b" or "cdn" (trimmed, case-insensitive)
        // selects the amendment sets b2ba and cdna further down.
        string b2b_nature = "b2b";
        if (queryParams["nature"] != null)
            b2b_nature = queryParams["nature"].ToString();

        bool mail = false;

        // Mail mode depends only on the parameter being present; an empty value also turns it on.
        if (queryParams["sendmail"] != null)
            mail = true;

        Coffice ci = new Coffice();
        DataRow dr = ci.GetClientDetailDro("Name", sCodeNo, 0);
        string sCompanyName = dr["Name"].ToString();

        // Sheet counter passed by reference to the Format22 printers. It starts at 1 and is
        // advanced between the invoice and note calls.
        int i = 1;


        // int.Parse throws if year or period is missing or not numeric, so both parameters are
        // required here; filter is parsed the same way below.
        int year = int.Parse(queryParams["year"]);
        int Month = int.Parse(queryParams["period"]);

        IWorkbook objWorkbook = Factory.CreateWorkbook();

        string sMonthSection = "GSTR-4A Reconciliation Details";
        string sFiter = "";

        // Filter codes 1 to 5 map to a label appended in brackets to the title. Any other code
        // leaves the label empty, so no bracket is added. For example, filter 3 gives "GSTR-4A
        // Reconciliation Details (Not in GSTR-4A)" before the month part.
        if (int.Parse(queryParams["filter"]) == 1)
            sFiter = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2)
            sFiter = "Matched";

        if (int.Parse(queryParams["filter"]) == 5)
            sFiter = "UnMatched";


        if (int.Parse(queryParams["filter"]) == 3)
            sFiter = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4)
            sFiter = "Not in Records";

        if (sFiter.Trim() != "")
            sMonthSection += " (" + sFiter + ")";


        // Period 0 means all months. Any other value is turned into a month name through
        // clspcommon.
        if (Month != 0)
        {
            clspcommon objclspcommon = new clspcommon();
            sMonthSection += "  Month : " + objclspcommon.Return_MonName(Month);
        }
        else
            sMonthSection += "  Month : All";

        DataSet oDs = null;
        DataSet oDs1 = null;

        // The invoice set is always requested with "invoice" and the note set with "note". Nature
        // "cdn" still pairs b2b invoices with cdn notes, because the choice is only between the
        // plain pair and the amended pair.
        if (b2b_nature.Trim().ToLower() == "b2b" || b2b_nature.Trim().ToLower() == "cdn")
        {
            oDs = Reconciliation_SummaryRecordWiseNew("invoice", "b2b");
            oDs1 = Reconciliation_SummaryRecordWiseNew("note", "cdn");
        }
        else
        {
            oDs = Reconciliation_SummaryRecordWiseNew("invoice", "b2ba");
            oDs1 = Reconciliation_SummaryRecordWiseNew("note", "cdna");
        }


        if (objWorkbook != null)
        {
            string mpath = "";
            string mpathnote = "";

            if (File.Exists(mpath))
                File.Delete(mpath);

            // Either set reaching the limit sends both to CSV. For example, 60,000 invoice rows
            // with 10 note rows still produce two CSV files.
            if (oDs.Tables[0].Rows.Count < maxitemxls && oDs1.Tables[0].Rows.Count < maxitemxls)
                isNewFormatPrint = false;
            else
                isNewFormatPrint = true;
            // Filter 4 ("Not in Records") uses the Format222 printers with fixed sheet indices 1
            // and 2 when the sets fit in Excel, so the workbook output is chosen. Larger sets go
            // to the CSV branch below.
            if (int.Parse(queryParams["filter"]) == 4 && !isNewFormatPrint)
            {
                if (b2b_nature.Trim().ToLower() == "b2b" || b2b_nature.Trim().ToLower() == "cdn")
                    print_GSTR_4A_Recon_partywise_Format222Detailratewise(ref objWorkbook, "invoice", 1, "b2b", oDs);
                else
                    print_GSTR_4A_Recon_partywise_Format222Detailratewise(ref objWorkbook, "invoice", 1, "b2ba", oDs);
                // The temp workbook is named after the session ID, so concurrent sessions write
                // different files. The workbook is saved and reopened before the note sheet is
                // printed, so the note printer works on the reloaded copy that already holds sheet
                // 1.
                mpath = Path.Combine(tempPath, "tmp_" + HttpContext.Current.Session.SessionID.ToString() + ".xls");
                if (File.Exists(mpath))
                    File.Delete(mpath);
                objWorkbook.SaveAs(mpath, XlFileFormat.xlExcel8);
                objWorkbook = Factory.OpenWorkbook(mpath);
                if (b2b_nature.Trim().ToLower() == "b2b" || b2b_nature.Trim().ToLower() == "cdn")
                    print_GSTR_4A_Recon_partywise_Format222Detail_Noteratewise(ref objWorkbook, "note", 2, "cdn", oDs1);
                else
                    print_GSTR_4A_Recon_partywise_Format222Detail_Noteratewise(ref objWorkbook, "note", 2, "cdna", oDs1);
                objWorkbook.SaveAs(mpath, XlFileFormat.xlExcel8);
                objWorkbook = Factory.OpenWorkbook(mpath);
            }
            else if (!isNewFormatPrint)
            {
                if (b2b_nature.Trim().ToLower() == "b2b" || b2b_nature.Trim().ToLower() == "cdn")
                    print_GSTR_4A_Recon_partywise_Format22Detailratewise(ref objWorkbook, "invoice", ref i, "b2b", oDs);
                else
                    print_GSTR_4A_Recon_partywise_Format22Detailratewise(ref objWorkbook, "invoice", ref i, "b2ba", oDs);
                mpath = Path.Combine(tempPath, "tmp_" + HttpContext.Current.Session.SessionID.ToString() + ".xls");
                if (File.Exists(mpath))
                    File.Delete(mpath);
                objWorkbook.SaveAs(mpath, XlFileFormat.xlExcel8);
                // Advances the counter after the invoice printer has had its own chance to change
                // it, so the note sheet goes to the following index.
                i++;
                objWorkbook = Factory.OpenWorkbook(mpath);
                if (b2b_nature.Trim().ToLower() == "b2b" || b2b_nature.Trim().ToLower() == "cdn")
                    print_GSTR_4A_Recon_partywise_Format22Detail_Noteratewise(ref objWorkbook, "note", ref i, "cdn", oDs1);
                else
                    print_GSTR_4A_Recon_partywise_Format22Detail_Noteratewise(ref objWorkbook, "note", ref i, "cdna", oDs1);
                objWorkbook.SaveAs(mpath, XlFileFormat.xlExcel8);
                objWorkbook = Factory.OpenWorkbook(mpath);

            }
            else
            {
                // Replaces the shared tempPath with a folder per client code and remote address
                // and creates it if absent. Code that reads tempPath later in this request sees
                // the new folder.
                tempPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());
                if (!Directory.Exists(tempPath))
                    Directory.CreateDirectory(tempPath);

                // File names are keyed only by client code inside that folder, so a later request
                // from the same client and address overwrites them.
                mpath = Path.Combine(tempPath, sCodeNo + "_tmp_Invoice.csv");
                if (File.Exists(mpath))
                    File.Delete(mpath);

                print_GSTR_4A_Recon_partywise_Format22DetailCSVratewise(oDs, mpath);

                mpathnote = Path.Combine(tempPath, sCodeNo + "_tmp_note.csv");
                if (File.Exists(mpathnote))
                    File.Delete(mpathnote);
                print_GSTR_4A_Recon_partywise_Format22DetailCSV_Noteratewise(oDs1, mpathnote);

                // Without mail, the response body is the invoice CSV text prefixed with "CSV " and
                // base64-encoded. The note CSV stays on disk at mpathnote.
                if (!mail)
                {

                    string strbase64CsvFile = "CSV " + File.ReadAllText(mpath);
                    // Encoding.ASCII replaces any non-ASCII character, such as an accented party
                    // name, with '?' before encoding.
                    byte[] bytes = System.Text.Encoding.ASCII.GetBytes(strbase64CsvFile);
                    string base64 = Convert.ToBase64String(bytes);

                    string strbase64CsvFile1 = File.ReadAllText(mpathnote);
                    byte[] bytes1 = System.Text.Encoding.ASCII.GetBytes(strbase64CsvFile1);
                    string base641 = Convert.ToBase64String(bytes1);

                    Response.Clear();
                    Response.Write(base64);
                    // Response.End stops the request by throwing ThreadAbortException, so nothing
                    // after it runs in this branch.
                    Response.End();
                    return;
                }
            }

            // The financial-year label runs from year to year+1, so year 2023 gives
            // "F.Y.:2023-2024". It is used only in the mail body.
            string sYear = "F.Y.:" + year.ToString() + "-" + (Convert.ToString(year + 1));

            // Workbook output without mail: the workbook is serialized to memory and the bytes are
            // kept in session under "ExcelExcel". The same bytes, as base64, are placed in the
            // hidden field and written as the whole response.
            if (!mail && isNewFormatPrint == false)
            {
                Stream oStream1 = new MemoryStream();
                objWorkbook.SaveAs(oStream1, XlFileFormat.xlExcel8);
                Byte[] output = new Byte[oStream1.Length];
                oStream1.Position = 0;
                oStream1.Read(output, 0, (int)oStream1.Length);
                oStream1.Close();
                NameValueCollection n = new NameValueCollection(Request.Params);
                hdnExcelData.Value = Convert.ToBase64String(output);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = output;
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
                return;
            }
            if (mail)
            {
                string exePath = Server.MapPath("~/BrineVik");
                // A GUID in the zip name keeps simultaneous mail requests from colliding in the
                // shared folder.
                string mpath1 = Path.Combine(exePath, "GSTR_4A_PARTYWISE_" + Guid.NewGuid().ToString("N") + ".zip");
                if (File.Exists(mpath1))
                    File.Delete(mpath1);

                byte[] bf = null;

                // The first zip entry comes from the in-memory workbook in workbook mode, or from
                // the invoice CSV file in CSV mode.
                if (!isNewFormatPrint)
                {
                    Stream oStream1 = new MemoryStream();
                    objWorkbook.SaveAs(oStream1, XlFileFormat.xlExcel8);
                    bf = new Byte[oStream1.Length];
                    oStream1.Position = 0;
                    oStream1.Read(bf, 0, (int)oStream1.Length);
                    oStream1.Close();
                }
                else
                {
                    bf = File.ReadAllBytes(mpath);
                }

                byte[] tmpbuffer4 = new byte[4096];
                MemoryStream ms3 = new MemoryStream();
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream zout3 = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(ms3);

                zout3.SetLevel(9);
                MemoryStream ms1 = new MemoryStream(bf);
                ms1.Position = 0;

                if (!isNewFormatPrint)
                    zout3.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_4A_INVOICEWISE.xls"));
                else
                    zout3.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_4A_INVOICEWISE.csv"));
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(ms1, zout3, tmpbuffer4);

                // A second entry is added only in CSV mode, because the workbook already holds the
                // note sheet. mpathnote is non-empty only after the CSV branch has run.
                if (isNewFormatPrint && mpathnote != "")
                {
                    ms1 = new MemoryStream(File.ReadAllBytes(mpathnote));
                    ms1.Position = 0;
                    zout3.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_4A_NOTEWISE.csv"));
                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(ms1, zout3, tmpbuffer4);
                }

                // Finish writes the zip directory. Capacity is then trimmed to Length, so
                // GetBuffer returns exactly the zip bytes with no unused trailing buffer space.
                zout3.CloseEntry();
                zout3.Finish();
                ms3.Capacity = (int)ms3.Length;
                ms3.Position = 0;
                byte[] buffer = ms3.GetBuffer();
                // The zip is written to disk, read back into bf and deleted, so bf ends up holding
                // the finished archive that is attached below.
                File.WriteAllBytes(mpath1, buffer);
                bf = File.ReadAllBytes(mpath1);
                File.Delete(mpath1);

                // The MailUtil is built for the client code, filled with a subject, body, footer
                // and the zip attachment, and stored in session under "Co_Mail" before Redirect is
                // called with this page's path.
                EvraNia.CoMailer.MailUtil MU = new EvraNia.CoMailer.MailUtil(sCodeNo);

                MU.Subject = getCompname(sCodeNo) + " : Please find GSTR4A Reconciliation Summary Partywise";
                MU.Header = "Dear Sir/Madam,";
                string sBody = " Please Check " + sMonthSection + " " + sYear;
                MU.Body = sBody;
                MU.Footer = "By BrineVik";
                MU.AddFile(bf, "GSTR4A_ReconciliationSummaryPartywise.zip");
                MU.MailFrom = "BrineVik";
                Session["Co_Mail"] = MU;
                MU.Redirect("~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", -1, "");

            }
        }
    }

    /// <summary>
    /// Export built from the Reconciliation_SummaryRecordWise sets. It uses whatever maxitemxls
    /// already holds, and its size check looks only at the invoice set's row count. Workbook sheets
    /// use fixed indices 1 and 2 and take no data set, and tempPath is not reassigned.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format22()
    {
        string b2b_nature = "b2b";
        if (queryParams["nature"] != null)
            b2b_nature = queryParams["nature"].ToString();

        bool mail = false;

        if (queryParams["sendmail"] != null)
            mail = true;

        int year = int.Parse(queryParams["year"]);
        int Month = int.Parse(queryParams["period"]);

        IWorkbook objWorkbook = Factory.CreateWorkbook();

        string sMonthSection = "GSTR-4A Reconciliation Details";
        string sFiter = "";

        if (int.Parse(queryParams["filter"]) == 1)
            sFiter = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2)
            sFiter = "Matched";

        if (int.Parse(queryParams["filter"]) == 5)
            sFiter = "UnMatched";


        if (int.Parse(queryParams["filter"]) == 3)
            sFiter = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4)
            sFiter = "Not in Records";

        if (sFiter.Trim() != "")
            sMonthSection += " (" + sFiter + ")";


        if (Month != 0)
        {
            clspcommon objclspcommon = new clspcommon();
            sMonthSection += "  Month : " + objclspcommon.Return_MonName(Month);
        }
        else
            sMonthSection += "  Month : All";

        DataSet oDs = null;
        DataSet oDs1 = null;

        if (b2b_nature.Trim().ToLower() == "b2b" || b2b_nature.Trim().ToLower() == "cdn")
        {
            oDs = Reconciliation_SummaryRecordWise("invoice", "b2b");
            oDs1 = Reconciliation_SummaryRecordWise("note", "cdn");
        }
        else
        {
            oDs = Reconciliation_SummaryRecordWise("invoice", "b2ba");
            oDs1 = Reconciliation_SummaryRecordWise("note", "cdna");
        }


        if (objWorkbook != null)
        {
            string mpath = "";
            string mpathnote = "";

            if (File.Exists(mpath))
                File.Delete(mpath);

            // Only the invoice count decides the format. A note set of any size follows the
            // invoice set's choice.
            if (oDs.Tables[0].Rows.Count < maxitemxls)
                isNewFormatPrint = false;
            else
                isNewFormatPrint = true;

            // Filter 4 pairs with the Format222 printers in both CSV and workbook form. Every
            // other filter uses the Format22 printers.
            if (int.Parse(queryParams["filter"]) == 4)
            {
                if (isNewFormatPrint)
                {

                    // The invoice CSV name is fixed inside tempPath, not keyed by session or client.
                    // The note CSV goes to the client's folder, where the printnote request reads it.
                    mpath = Path.Combine(tempPath, "tmp_Invoice.csv");
                    if (File.Exists(mpath))
                        File.Delete(mpath);

                    print_GSTR_4A_Recon_partywise_Format222DetailCSV(oDs, mpath);

                    // Directory.CreateDirectory does nothing when the folder already exists, so
                    // this call is safe to repeat before each export.
                    mpathnote = Path.Combine(HttpContext.Current.Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR()), sCodeNo + "_tmp_note.csv");
                    Directory.CreateDirectory(Path.GetDirectoryName(mpathnote));
                    if (File.Exists(mpathnote))
                        File.Delete(mpathnote);
                    // The note set is written by the same CSV writer as the invoices, so the note
                    // file gets the invoice-style headings and columns.
                    print_GSTR_4A_Recon_partywise_Format222DetailCSV(oDs1, mpathnote);

                    if (!mail)
                    {

                        string strbase64CsvFile = "CSV " + File.ReadAllText(mpath);
                        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(strbase64CsvFile);
                        string base64 = Convert.ToBase64String(bytes);

                        string strbase64CsvFile1 = File.ReadAllText(mpathnote);
                        byte[] bytes1 = System.Text.Encoding.ASCII.GetBytes(strbase64CsvFile1);
                        string base641 = Convert.ToBase64String(bytes1);

                        Response.Clear();
                        Response.Write(base64);
                        Response.End();
                        return;
                    }
                }

                else
                {
                    // The invoice sheet is always printed at index 1 and the note sheet at index
                    // 2, with a save and reopen between them as in the method above.
                    if (b2b_nature.Trim().ToLower() == "b2b" || b2b_nature.Trim().ToLower() == "cdn")
                        print_GSTR_4A_Recon_partywise_Format222Detail(ref objWorkbook, "invoice", 1, "b2b");
                    else
                        print_GSTR_4A_Recon_partywise_Format222Detail(ref objWorkbook, "invoice", 1, "b2ba");
                    mpath = Path.Combine(tempPath, "tmp_" + HttpContext.Current.Session.SessionID.ToString() + ".xls");
                    if (File.Exists(mpath))
                        File.Delete(mpath);
                    objWorkbook.SaveAs(mpath, XlFileFormat.xlExcel8);
                    objWorkbook = Factory.OpenWorkbook(mpath);
                    if (b2b_nature.Trim().ToLower() == "b2b" || b2b_nature.Trim().ToLower() == "cdn")
                        print_GSTR_4A_Recon_partywise_Format222Detail_Note(ref objWorkbook, "note", 2, "cdn");
                    else
                        print_GSTR_4A_Recon_partywise_Format222Detail_Note(ref objWorkbook, "note", 2, "cdna");
                    objWorkbook.SaveAs(mpath, XlFileFormat.xlExcel8);
                    objWorkbook = Factory.OpenWorkbook(mpath);
                }
            }
            else
            {
                if (isNewFormatPrint)
                {

                    // The invoice CSV uses tempPath as it stands; only the note file goes to the
                    // per-client folder.
                    mpath = Path.Combine(tempPath, "tmp_Invoice.csv");
                    if (File.Exists(mpath))
                        File.Delete(mpath);

                    print_GSTR_4A_Recon_partywise_Format22DetailCSV(oDs, mpath);

                    mpathnote = Path.Combine(HttpContext.Current.Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR()), sCodeNo + "_tmp_note.csv");
                    Directory.CreateDirectory(Path.GetDirectoryName(mpathnote));
                    if (File.Exists(mpathnote))
                        File.Delete(mpathnote);
                    print_GSTR_4A_Recon_partywise_Format22DetailCSV(oDs1, mpathnote);

                    if (!mail)
                    {

                        string strbase64CsvFile = "CSV " + File.ReadAllText(mpath);
                        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(strbase64CsvFile);
                        string base64 = Convert.ToBase64String(bytes);

                        string strbase64CsvFile1 = File.ReadAllText(mpathnote);
                        byte[] bytes1 = System.Text.Encoding.ASCII.GetBytes(strbase64CsvFile1);
                        string base641 = Convert.ToBase64String(bytes1);

                        Response.Clear();
                        Response.Write(base64);
                        Response.End();
                        return;
                    }
                }

                else
                {
                    if (b2b_nature.Trim().ToLower() == "b2b" || b2b_nature.Trim().ToLower() == "cdn")
                        print_GSTR_4A_Recon_partywise_Format22Detail(ref objWorkbook, "invoice", 1, "b2b");
                    else
                        print_GSTR_4A_Recon_partywise_Format22Detail(ref objWorkbook, "invoice", 1, "b2ba");
                    mpath = Path.Combine(tempPath, "tmp_" + HttpContext.Current.Session.SessionID.ToString() + ".xls");
                    if (File.Exists(mpath))
                        File.Delete(mpath);
                    objWorkbook.SaveAs(mpath, XlFileFormat.xlExcel8);
                    objWorkbook = Factory.OpenWorkbook(mpath);
                    if (b2b_nature.Trim().ToLower() == "b2b" || b2b_nature.Trim().ToLower() == "cdn")
                        print_GSTR_4A_Recon_partywise_Format22Detail_Note(ref objWorkbook, "note", 2, "cdn");
                    else
                        print_GSTR_4A_Recon_partywise_Format22Detail_Note(ref objWorkbook, "note", 2, "cdna");
                    objWorkbook.SaveAs(mpath, XlFileFormat.xlExcel8);
                    objWorkbook = Factory.OpenWorkbook(mpath);
                }

            }

            string sYear = "F.Y.:" + year.ToString() + "-" + (Convert.ToString(year + 1));

            // Same response path as the method above: the base64 workbook goes into the hidden
            // field and the response, and the raw bytes go into session.
            if (!mail && isNewFormatPrint == false)
            {
                Stream oStream1 = new MemoryStream();
                objWorkbook.SaveAs(oStream1, XlFileFormat.xlExcel8);
                Byte[] output = new Byte[oStream1.Length];
                oStream1.Position = 0;
                oStream1.Read(output, 0, (int)oStream1.Length);
                oStream1.Close();
                hdnExcelData.Value = Convert.ToBase64String(output);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = output;
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
                return;
            }
            if (mail)
            {
                string exePath = Server.MapPath("~/BrineVik");
                string mpath1 = Path.Combine(exePath, "GSTR_4A_PARTYWISE_" + Guid.NewGuid().ToString("N") + ".zip");
                if (File.Exists(mpath1))
                    File.Delete(mpath1);

                byte[] bf = null;

                if (!isNewFormatPrint)
                {
                    Stream oStream1 = new MemoryStream();
                    objWorkbook.SaveAs(oStream1, XlFileFormat.xlExcel8);
                    bf = new Byte[oStream1.Length];
                    oStream1.Position = 0;
                    oStream1.Read(bf, 0, (int)oStream1.Length);
                    oStream1.Close();
                }
                else
                {
                    bf = File.ReadAllBytes(mpath);
                }

                byte[] tmpbuffer4 = new byte[4096];
                MemoryStream ms3 = new MemoryStream();
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream zout3 = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(ms3);

                zout3.SetLevel(9);
                MemoryStream ms1 = new MemoryStream(bf);
                ms1.Position = 0;

                if (!isNewFormatPrint)
                    zout3.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_4A_INVOICEWISE.xls"));
                else
                    zout3.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_4A_INVOICEWISE.csv"));
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(ms1, zout3, tmpbuffer4);

                if (isNewFormatPrint && mpathnote != "")
                {
                    ms1 = new MemoryStream(File.ReadAllBytes(mpathnote));
                    ms1.Position = 0;
                    zout3.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_4A_NOTEWISE.csv"));
                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(ms1, zout3, tmpbuffer4);
                }

                zout3.CloseEntry();
                zout3.Finish();
                ms3.Capacity = (int)ms3.Length;
                ms3.Position = 0;
                byte[] buffer = ms3.GetBuffer();
                File.WriteAllBytes(mpath1, buffer);
                bf = File.ReadAllBytes(mpath1);
                File.Delete(mpath1);

                EvraNia.CoMailer.MailUtil MU = new EvraNia.CoMailer.MailUtil(sCodeNo);

                MU.Subject = getCompname(sCodeNo) + " : Please find GSTR4A Reconciliation Summary Partywise";
                MU.Header = "Dear Sir/Madam,";
                string sBody = " Please Check " + sMonthSection + " " + sYear;
                MU.Body = sBody;
                MU.Footer = "By BrineVik";
                MU.AddFile(bf, "GSTR4A_ReconciliationSummaryPartywise.zip");
                MU.MailFrom = "BrineVik";
                Session["Co_Mail"] = MU;
                MU.Redirect("~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", -1, "");
            }
        }
    }

    /// <summary>
    /// Writes one CSV file from ds. The file is created empty, then three single-cell title rows
    /// (company and year, report title, "As per GSTR-4A") are written, followed by a 16-column
    /// heading row. After that it writes one line per row whose source is 'gstn', grouped by party
    /// GSTIN and then by invoice ID and period. Each row goes out through write_csvfile with the
    /// same path.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format222DetailCSV(System.Data.DataSet ds, string mpath)
    {
        int year = int.Parse(queryParams["year"]);
        int Month = int.Parse(queryParams["period"]);
        string gctin = "";
        string gcPname = "";

        string sMonthSection = "GSTR-4A Reconciliation Details";
        string sFiter = "";

        if (int.Parse(queryParams["filter"]) == 1)
            sFiter = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2)
            sFiter = "Matched";

        if (int.Parse(queryParams["filter"]) == 5)
            sFiter = "UnMatched";


        if (int.Parse(queryParams["filter"]) == 3)
            sFiter = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4)
            sFiter = "Not in Records";

        if (sFiter.Trim() != "")
            sMonthSection += " (" + sFiter + ")";


        if (Month != 0)
        {
            clspcommon objclspcommon = new clspcommon();
            sMonthSection += "  Month : " + objclspcommon.Return_MonName(Month);
        }
        else
            sMonthSection += "  Month : All";

        // Must match the HSC indices 0 to 15 filled below. Adding a column means raising this
        // count and filling the new index.
        int colCount = 16;

        decimal sum = 0;
        string SA = "";
        int irow = 1;
        Coffice ci = new Coffice();
        DataRow dr = ci.GetClientDetailDro("Name", sCodeNo, 0);
        string sCompanyName = dr["Name"].ToString();
        string sYear = "F.Y.:" + year.ToString() + "-" + (Convert.ToString(year + 1));
        sCompanyName = sCompanyName + " (" + sYear + ")";

        // File.Create truncates any existing file, so each call starts the CSV from empty before
        // the rows are written.
        System.IO.FileStream createFile = System.IO.File.Create(mpath);
        createFile.Close();

        string[] HSC = new string[colCount];
        int i = 0;
        // HSC is reused for every row, so it is cleared first. Without clearing, a cell left unset
        // would carry the previous row's value.
        for (i = 0; i < colCount; i++)
            HSC[i] = "";
        HSC[0] = sCompanyName;
        write_csvfile(HSC, mpath);

        for (i = 0; i < colCount; i++)
            HSC[i] = "";
        HSC[0] = sMonthSection;
        write_csvfile(HSC, mpath);

        for (i = 0; i < colCount; i++)
            HSC[i] = "";
        HSC[0] = "As per GSTR-4A";
        write_csvfile(HSC, mpath);

        for (i = 0; i < colCount; i++)
            HSC[i] = "";
        HSC[0] = "Sr";
        HSC[1] = "Period";
        HSC[2] = "Invoice No";
        HSC[3] = "POS";

        HSC[4] = "Party";
        HSC[5] = "GSTIN";
        HSC[6] = "Invoice Date";
        HSC[7] = "Invoice Value";

        HSC[8] = "Taxable Value";
        HSC[9] = "TAX";
        HSC[10] = "IGST";
        HSC[11] = "CGST";
        HSC[12] = "SGST";
        HSC[13] = "CESS";
        HSC[14] = "RC";
        HSC[15] = "Remark/Matching Criteria";
        write_csvfile(HSC, mpath);


        decimal iamt = 0;
        decimal camt = 0;
        decimal samt = 0;
        decimal csamt = 0;

        int ir = 0;
        int ir1 = 0;
        DataRow[] rows = null;


        int isno = 0;
        string sSQL = "";
        sSQL = "";
        rows = null;
        // The view is sorted by party name and invoice date. An salpha value other than ALL keeps
        // names starting with that text. For example, "A" gives "cname like 'A*'", with single
        // quotes doubled.
        DataView dw = ds.Tables[0].DefaultView;
        dw.Sort = "cname,idt";
        if (queryParams["salpha"] != null && queryParams["salpha"].ToString().Trim().ToUpper() != "ALL")
            dw.RowFilter = "cname like '" + queryParams["salpha"].ToString().Replace("'", "''") + "*' ";
        // Distinct GSTINs in view order form the outer grouping, one pass per party.
        DataTable dtd = dw.ToTable(true, "ctin");

        DataRow[] tdr = null;

        for (ir = 0; ir < dtd.Rows.Count; ir++)
        {
            gctin = dtd.Rows[ir]["ctin"].ToString();

            // The party name comes from the first table row with this GSTIN. It is searched in the
            // whole table, not in the filtered view.
            tdr = ds.Tables[0].Select("ctin='" + gctin + "'", "");
            if (tdr.Length > 0)
                gcPname = tdr[0]["cname"].ToString();
            else
                gcPname = "";

            DataView dw1 = ds.Tables[0].DefaultView;
            // dw1 is the same DefaultView object as dw, so this filter replaces the salpha filter
            // for the rest of the loop.
            dw1.RowFilter = "ctin='" + gctin + "'";
            // Distinct invoice ID and period pairs for this GSTIN; each pair gets one serial
            // number.
            DataTable dtd1 = dw1.ToTable(true, "invid", "period");

            string ginvid = "";
            string gswperiod = "";

            for (ir1 = 0; ir1 < dtd1.Rows.Count; ir1++)
            {
                ginvid = dtd1.Rows[ir1]["invid"].ToString();
                gswperiod = dtd1.Rows[ir1]["period"].ToString();

                // The serial counts pairs, not lines. Rows after the first in a pair are cleared,
                // so a pair with three rows shows "5" on its first line and a blank Sr on the next
                // two.
                isno++;
                for (i = 0; i < colCount; i++)
                    HSC[i] = "";
                HSC[0] = isno.ToString();

                decimal Invoice = 0;
                decimal Taxable = 0;
                iamt = 0; camt = 0; samt = 0; csamt = 0;
                sum = 0;
                int igst = 0;

                // Selects this pair's rows with source 'gstn', with invid and period inserted
                // unquoted. A pair with no such rows still advances isno, so the printed numbering
                // skips it.
                SA = "invid = " + ginvid + " and period = " + gswperiod + "and source = 'gstn'";

                rows = ds.Tables[0].Select(SA, "");
                if (rows.Length > 0)
                {
                    igst = 0;
                    for (igst = 0; igst < rows.Length; igst++)
                    {
                        if (igst > 0)
                        {
                            for (i = 0; i < colCount; i++)
                                HSC[i] = "";
                        }

                        string strinv = rows[igst]["period"].ToString();
                        string matchlevel = rows[igst]["matchlevel"].ToString();

                        string swperiod = rows[igst]["swperiod"].ToString();
                        // The Period column is getMonthshortFirstThree of swperiod, then a comma
                        // and source_year.
                        sSQL = getMonthshortFirstThree(swperiod) + "," + rows[igst]["source_year"].ToString();
                        HSC[1] = sSQL;

                        string iscol = "C" + (irow).ToString();

                        sSQL = rows[igst]["inum"].ToString();
                        // A blank invoice number is written as a single space instead of an empty
                        // cell.
                        if (sSQL.Trim() == "")
                            sSQL = " ";
                        HSC[2] = sSQL;

                        // The POS column shows the state name looked up from the row's pos code,
                        // not the code itself.
                        sSQL = gststatenamebygstcode(rows[igst]["pos"].ToString());
                        string sst = rows[igst]["pos"].ToString();
                        HSC[3] = sSQL;

                        sSQL = gcPname;
                        HSC[4] = sSQL;

                        sSQL = gctin;
                        HSC[5] = sSQL;

                        sSQL = rows[igst]["idt"].ToString();
                        // A non-blank date is reformatted as dd-MMM-yy and a blank one is left
                        // empty. Convert.ToDateTime throws if the text cannot be parsed.
                        if (sSQL.Trim() != "")
                            sSQL = Convert.ToDateTime(sSQL).ToString("dd-MMM-yy");
                        HSC[6] = sSQL;

                        // The amount cells copy the row's text unchanged. The CDec values are used
                        // only to work out the TAX total.
                        sSQL = rows[igst]["val"].ToString();
                        Invoice = CDec(rows[igst]["val"].ToString());
                        HSC[7] = sSQL;
                        sSQL = rows[igst]["txval"].ToString();
                        Taxable = CDec(rows[igst]["txval"].ToString());
                        HSC[8] = sSQL;

                        sSQL = rows[igst]["iamt"].ToString();
                        iamt = CDec(rows[igst]["iamt"].ToString());
                        HSC[10] = sSQL;


                        sSQL = rows[igst]["camt"].ToString();
                        camt = CDec(rows[igst]["camt"].ToString());
                        HSC[11] = sSQL;

                        sSQL = rows[igst]["samt"].ToString();
                        samt = CDec(rows[igst]["samt"].ToString());
                        HSC[12] = sSQL;

                        sSQL = rows[igst]["csamt"].ToString();
                        csamt = CDec(rows[igst]["csamt"].ToString());
                        HSC[13] = sSQL;

                        // TAX is the sum of the four tax amounts. For example, iamt 180, camt 0,
                        // samt 0 and csamt 10 give 190 in column 9.
                        sum = iamt + camt + samt + csamt;
                        sSQL = sum.ToString();
                        HSC[9] = sSQL;

                        // The RC column is getYesNo applied to the row's rchrg value.
                        sSQL = getYesNo(rows[igst]["rchrg"].ToString());
                        HSC[14] = sSQL;

                        sSQL = rows[igst]["remark"].ToString();
                        // The remark text goes into the last column as stored, with no
                        // reformatting.
                        HSC[15] = sSQL;

                        string matchlevel1 = rows[igst]["matchlevel_desc"].ToString();

                        write_csvfile(HSC, mpath);
                    }
                }
            }
        }
    }
}
