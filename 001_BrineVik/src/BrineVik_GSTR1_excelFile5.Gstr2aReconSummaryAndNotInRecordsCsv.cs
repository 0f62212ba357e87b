/*
 * Builds GST reconciliation reports for a web page. The workbook is either streamed back as base64
 * text or zipped and handed to a mailer, and the CSV detail lists rows whose source is 'gstn' for
 * each supplier. The two workbook entry methods read year, period, filter and related values from
 * QueryParams and compose a title. They then let sheet-filling methods write into one workbook and
 * pick the output path by whether sendmail is present. The CSV writers take a DataSet whose table
 * 1 orders the supplier GSTINs and whose table 0 holds the line rows, and pass one row array at a
 * time to write_csvfile. Helpers turn month numbers, state codes, debit/credit flags and numeric
 * strings into display text or cells; month labels depend on the page field GlobalIsoptQtr, and
 * the state lookup keeps a filtered view across calls.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.IO;
using NativeExcel;
using System.Collections.Specialized;
using System.Web.Configuration;
using GstReporting;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using GSTRJson;
public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{
    /// <summary>
    /// Produces the IMPG reconciliation workbook. The filter values PARTLY, MATCH, UNMATCH, NOTREC
    /// and NOTG2B add a label to the title, and any other value leaves the title plain. The year
    /// and period query values must be integer text, because int.Parse throws otherwise.
    /// </summary>
    private void print_GSTR_2B_Recon_IMPG()
    {
        EvraNia.Coffice c = new EvraNia.Coffice();
        // The client row is looked up by sCodeNo, and only its Name column is read here.
        DataRow dr = c.GetClientDetailDro(Convert.ToString("Name"), sCodeNo, 0);
        string companyname = dr["Name"].ToString();
        bool mail = false;
        // Only the presence of sendmail matters, so any value, even an empty one, selects the mail
        // path.
        if (QueryParams["sendmail"] != null)
            mail = true;
        int year = int.Parse(QueryParams["year"]), month = int.Parse(QueryParams["period"]);
        IWorkbook iExcelBook = Factory.CreateWorkbook();
        string title = "GSTR-2B Reconciliation Summary (IMPG)";
        string ft=QueryParams["filter"].ToString();
        string remarkt = "";
        if (ft == "PARTLY")
            remarkt = "Partly Matched";
        if (ft == "MATCH")
            remarkt = "Matched";
        if (ft == "UNMATCH")
            remarkt = "UnMatched";
        if (ft == "NOTREC")
            remarkt = "Not in Records";
        if (ft == "NOTG2B")
            remarkt = "Not in GSTR-2B";
        if (remarkt.Trim() != "")
        {
            title = title + " (" + remarkt + ")";
        }
        clspcommon clspcomm;
        // A month of 0 stands for the whole year and gives "Month : All".
        if (month != 0)
        {
            clspcomm = new clspcommon();
            title = title + "  Month : " + clspcomm.Return_MonName(month);
        }
        else
            title = title + "  Month : All";
        // For year 2023 this gives "F.Y.:2023-2024", which is used only in the mail body.
        string year1 = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

        if (iExcelBook != null)
        {
            // Sheet 1 is filled before either output path runs, so the download and the mail carry
            // the same workbook.
            print_GSTR_2B_Recon_partywise_IMPG(ref iExcelBook, 1);

            if (!mail)
            {
                Stream stream1 = new MemoryStream();
                // Saves as xlExcel8, the binary .xls format, which matches the .xls names used
                // below.
                iExcelBook.SaveAs(stream1, XlFileFormat.xlExcel8);

                Byte[] data = new Byte[stream1.Length];
                stream1.Position = 0;
                stream1.Read(data, 0, (int)stream1.Length);
                stream1.Close();
                // Base64 lets the binary workbook travel as text in the response body, and the
                // same raw bytes are also kept in Session under three keys.
                hdnExcelData.Value = Convert.ToBase64String(data);

                System.Collections.Specialized.NameValueCollection nvc;
                nvc = new System.Collections.Specialized.NameValueCollection(Request.Params);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = data;

                Response.Clear();
                Response.Write(hdnExcelData.Value);
                // Response.End stops page processing, so only the base64 text reaches the client.
                Response.End();
            }
            else
            {
                string Targetdir = Server.MapPath("~/BrineVik");
                string Filename2 = "GSTR_2B_PARTYWISE.zip";
                // The "N" format gives 32 hex digits without hyphens, so parallel requests get
                // distinct names such as GSTR_2B_PARTYWISE_<32 hex>.zip.
                String zipfile = Path.Combine(Targetdir, Path.GetFileNameWithoutExtension(Filename2) + "_" + Guid.NewGuid().ToString("N") + ".zip");
                // Each request gets its own zip path, and any old file there is removed before
                // writing.
                if (File.Exists(zipfile) == true)
                    File.Delete(zipfile);


                Stream stream1 = new MemoryStream();
                iExcelBook.SaveAs(stream1, XlFileFormat.xlExcel8);
                Byte[] data = new Byte[stream1.Length];
                stream1.Position = 0;
                stream1.Read(data, 0, (int)stream1.Length);
                stream1.Close();

                byte[] buffer = new byte[4096];
                MemoryStream msOutput = new MemoryStream();
                ZipOutputStream objZip = new ZipOutputStream(msOutput);
                // Level 9 is the strongest compression SharpZipLib offers.
                objZip.SetLevel(9);


                MemoryStream stream = new MemoryStream(data);
                stream.Position = 0;
                // The archive holds a single entry with a fixed name, which differs from the
                // attachment name given to the mailer.
                objZip.PutNextEntry(new ZipEntry("GSTR_2B_PARTYWISE" + "." + "xls"));
                StreamUtils.Copy(stream, objZip, buffer);

                objZip.CloseEntry();
                // Finish writes the zip trailer, and the entry is closed first so its data is
                // complete.
                objZip.Finish();

                // GetBuffer returns the whole internal array, which can be longer than the written
                // bytes, so Capacity is cut to Length first to make the array exactly the zip.
                msOutput.Capacity = (int)msOutput.Length;
                msOutput.Position = 0;
                byte[] zfile = msOutput.GetBuffer();
                // The zip is written under ~/BrineVik, read back into data and deleted, so that
                // folder must be writable by the process.
                System.IO.File.WriteAllBytes(zipfile, zfile);


                data = File.ReadAllBytes(zipfile);
                File.Delete(zipfile);

                EvraNia.CoMailer.MailUtil m = new EvraNia.CoMailer.MailUtil(sCodeNo);
                m.Subject = getCompname(sCodeNo) + " : Please find GSTR2B Reconciliation Summary Partywise (IMPG) ";
                m.Header = "Dear Sir/Madam,";
                string b = " Please Check " + title + " " + year1;
                m.Body = b;
                m.Footer = "By BrineVik";
                m.AddFile(data, "GSTR2B_ReconciliationSummaryPartywiseIMPG.zip");
                m.MailFrom = "BrineVik";
                // The mailer is stored in Session["Co_Mail"] before Redirect is called, and both
                // redirect targets name the same page.
                Session["Co_Mail"] = m;
                m.Redirect("~/BrineVik/GSTR1/GSTR2BImpgReconSmryDtl.htm", "~/BrineVik/GSTR1/GSTR2BImpgReconSmryDtl.htm", -1, "");
            }
        }

    }
    /// <summary>
    /// Builds the partywise reconciliation workbook for 2A, or for 2B when ReportId is exactly
    /// "2B". That value switches the title, zip names, subject and attachment name.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise()
    {

        // When mailBulk is present, the bulk method handles the whole request and nothing below
        // runs.
        if (QueryParams["mailBulk"] != null)
        {
            print_GSTR_2A_Recon_partywise_mailbulk();
            return;
        }
        string nature = "b2b";
        if (QueryParams["nature"] != null)
            nature = QueryParams["nature"].ToString();
        EvraNia.Coffice c = new EvraNia.Coffice();
        DataRow dr = c.GetClientDetailDro(Convert.ToString("Name"), sCodeNo, 0);
        string companyname = dr["Name"].ToString();
        bool mail = false;
        if (QueryParams["sendmail"] != null)
            mail = true;
        int year = int.Parse(QueryParams["year"]), month = int.Parse(QueryParams["period"]);
        IWorkbook iExcelBook = Factory.CreateWorkbook();
        string title = "GSTR-2A Reconciliation Summary";
        if (ReportId == "2B")
            title = "GSTR-2b Reconciliation Summary";
        string remarkt = "";
        // filter must be integer text and is parsed again for each test. The codes are 1 Partly, 2
        // Matched, 3 Not in GSTR-2A or 2B, 4 Not in Records and 5 UnMatched, and any other number
        // adds no label.
        if (Int32.Parse(QueryParams["filter"]) == 1)
            remarkt = "Partly Matched";
        if (Int32.Parse(QueryParams["filter"]) == 2)
            remarkt = "Matched";
        if (Int32.Parse(QueryParams["filter"]) == 5)
            remarkt = "UnMatched";
        if (Int32.Parse(QueryParams["filter"]) == 3)
        {
            remarkt = "Not in GSTR-2A";
            if (ReportId == "2B")
                remarkt = "Not in GSTR-2B";

        }
        if (Int32.Parse(QueryParams["filter"]) == 4)
            remarkt = "Not in Records";
        if (remarkt.Trim() != "")
        {
            title = title + " (" + remarkt + ")";
        }
        int isqq = 0,pFrom,pTo;
        if (QueryParams["isQQ"]!= null)
            isqq = int.Parse(QueryParams["isQQ"]);
        clspcommon clspcomm;
        if (month != 0)
        {
            clspcomm = new clspcommon();
            pFrom = 0;
            pTo = 0;
            // The text "undefined" is treated like an absent value, and both bounds at 0 mean no
            // range was chosen.
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") pFrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") pTo = int.Parse(QueryParams["pTo"]);
            // With month 5 and no range the title ends "Month : " plus Return_MonName(5); with a
            // range it names both bound months.
            if (pFrom == 0 && pTo == 0)
                title = title + "  Month : " + clspcomm.Return_MonName(month);
            else
                title = title + "  Quarter : " + clspcomm.Return_MonName(pFrom) + "-" + clspcomm.Return_MonName(pTo);
        }
        else
        {
            pFrom = 0;
            pTo = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") pFrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") pTo = int.Parse(QueryParams["pTo"]);
            if (pFrom == 0 && pTo == 0)
                if (isqq == 0)
                    title = title + "  Month : All";
                else
                    title = title + "  Quarter : All";
            else
                title = title + "  Quarter : " + getMonthshortFirstThree(pFrom.ToString()) + " - " + getMonthshortFirstThree(pTo.ToString());

        }
        string year1 = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

        if (iExcelBook != null)
        {
            // The test trims and ignores case. b2b or cdn writes the b2b and cdn sheets, and any
            // other nature writes the amended b2ba and cdna sheets.
            if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
            {
                // Sheet 1 holds invoices and sheet 2 holds notes, and each call is told its sheet
                // index, row kind and section.
                print_GSTR_2A_Recon_partywise_Details(ref iExcelBook, 1, "invoice","b2b");
                print_GSTR_2A_Recon_partywise_Details(ref iExcelBook, 2, "note","cdn");
            }
            else
            {
                print_GSTR_2A_Recon_partywise_Details(ref iExcelBook, 1, "invoice", "b2ba");
                print_GSTR_2A_Recon_partywise_Details(ref iExcelBook, 2, "note", "cdna");

            }

            if (!mail)
            {
                Stream stream1 = new MemoryStream();
                iExcelBook.SaveAs(stream1, XlFileFormat.xlExcel8);

                Byte[] data = new Byte[stream1.Length];
                stream1.Position = 0;
                stream1.Read(data, 0, (int)stream1.Length);
                stream1.Close();
                hdnExcelData.Value = Convert.ToBase64String(data);
                System.Collections.Specialized.NameValueCollection nvc;
                nvc = new System.Collections.Specialized.NameValueCollection(Request.Params);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = data;

                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
            }
            else
            {
                string Targetdir = Server.MapPath("~/BrineVik");
                // Only the stem of Filename2 is used in the zip path, and the ReportId branch
                // below always reassigns it.
                string Filename2 = "GSTR_2A_PARTYWISE.zip";
                if (ReportId == "2B")
                    Filename2 = "GSTR_2B_PARTYWISE.zip";
                else
                    Filename2 = "GSTR_2A_PARTYWISE.zip";
                String zipfile = Path.Combine(Targetdir, Path.GetFileNameWithoutExtension(Filename2) + "_" + Guid.NewGuid().ToString("N") + ".zip");
                if (File.Exists(zipfile) == true)
                    File.Delete(zipfile);
                Stream stream1 = new MemoryStream();
                iExcelBook.SaveAs(stream1, XlFileFormat.xlExcel8);
                Byte[] data = new Byte[stream1.Length];
                stream1.Position = 0;
                stream1.Read(data, 0, (int)stream1.Length);
                stream1.Close();

                byte[] buffer = new byte[4096];
                MemoryStream msOutput = new MemoryStream();
                ZipOutputStream objZip = new ZipOutputStream(msOutput);
                objZip.SetLevel(9);


                MemoryStream stream = new MemoryStream(data);
                stream.Position = 0;
                // The entry name inside the zip follows ReportId, like the attachment name further
                // down.
                if (ReportId == "2B")
                    objZip.PutNextEntry(new ZipEntry("GSTR_2B_PARTYWISE" + "." + "xls"));
                else
                    objZip.PutNextEntry(new ZipEntry("GSTR_2A_PARTYWISE" + "." + "xls"));
                StreamUtils.Copy(stream, objZip, buffer);

                objZip.CloseEntry();
                objZip.Finish();

                msOutput.Capacity = (int)msOutput.Length;
                msOutput.Position = 0;
                byte[] zfile = msOutput.GetBuffer();
                System.IO.File.WriteAllBytes(zipfile, zfile);


                data = File.ReadAllBytes(zipfile);
                File.Delete(zipfile);

                EvraNia.CoMailer.MailUtil m = new EvraNia.CoMailer.MailUtil(sCodeNo);
                if (ReportId == "2B")
                    m.Subject = getCompname(sCodeNo) + " : Please find GSTR2B Reconciliation Summary Partywise";
                else
                    m.Subject = getCompname(sCodeNo) + " : Please find GSTR2A Reconciliation Summary Partywise";
                m.Header = "Dear Sir/Madam,";
                string b = " Please Check " + title + " " + year1;
                m.Body = b;
                m.Footer = "By BrineVik";
                if(ReportId=="2B")
                    m.AddFile(data, "GSTR2B_ReconciliationSummaryPartywise.zip");
                else
                    m.AddFile(data, "GSTR2A_ReconciliationSummaryPartywise.zip");
                m.MailFrom = "BrineVik";
                Session["Co_Mail"] = m;
                // 2A and 2B mail requests redirect to the same page.
                m.Redirect("~/BrineVik/GSTR1/GSTR2A_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR2A_Reconciliation_Partywise.htm", -1, "");
            }

        }

    }
    /// <summary>
    /// Formats a month and year as "Mon,yy". Any month outside 1 to 12 gives an empty name, for
    /// example ",23" for month 0 and year 2023.
    /// </summary>
    private  string getMonth(int sMonth, int year)
    {
        string slabel;
        slabel = "";
        if (sMonth == 1)
            slabel = "Jan";
        else if (sMonth == 2)
            slabel = "Feb";
        else if (sMonth == 3)
            slabel = "Mar";
        else if (sMonth == 4)
            slabel = "Apr";
        else if (sMonth == 5)
            slabel = "May";
        else if (sMonth == 6)
            slabel = "Jun";
        else if (sMonth == 7)
            slabel = "Jul";
        else if (sMonth == 8)
            slabel = "Aug";
        else if (sMonth == 9)
            slabel = "Sep";
        else if (sMonth == 10)
            slabel = "Oct";
        else if (sMonth == 11)
            slabel = "Nov";
        else if (sMonth == 12)
            slabel = "Dec";
        // Months 1 to 3 take year + 1 and the rest take year, matching the "F.Y.:year-(year+1)"
        // span used elsewhere. getMonth(2, 2023) gives "Feb,24", and getMonth(11, 2023) gives
        // "Nov,23".
        if (sMonth >= 1 && sMonth <= 3)
            slabel = slabel + ',' + Convert.ToString(year + 1).Substring(2);
        else
            slabel = slabel + ',' + Convert.ToString(year).Substring(2);
        return slabel;
    }
    /// <summary>
    /// Turns month-number text into a label and returns "" for any text that matches nothing.
    /// </summary>
    private string getMonthshortFirstThree(string sMonth)
    {

        string slabel = "";
        // When GlobalIsoptQtr is 0, months 1 to 9 accept "4" or "04" alike, while 10 to 12 match
        // only their two-digit form.
        if (GlobalIsoptQtr == 0)
        {
            if (sMonth.ToLower() == "1".ToLower() || sMonth.ToLower() == "01".ToLower()) slabel = "Jan";
            if (sMonth.ToLower() == "2".ToLower() || sMonth.ToLower() == "02".ToLower()) slabel = "Feb";
            if (sMonth.ToLower() == "3".ToLower() || sMonth.ToLower() == "03".ToLower()) slabel = "Mar";
            if (sMonth.ToLower() == "4".ToLower() || sMonth.ToLower() == "04".ToLower()) slabel = "Apr";
            if (sMonth.ToLower() == "5".ToLower() || sMonth.ToLower() == "05".ToLower()) slabel = "May";
            if (sMonth.ToLower() == "6".ToLower() || sMonth.ToLower() == "06".ToLower()) slabel = "Jun";
            if (sMonth.ToLower() == "7".ToLower() || sMonth.ToLower() == "07".ToLower()) slabel = "Jul";
            if (sMonth.ToLower() == "8".ToLower() || sMonth.ToLower() == "08".ToLower()) slabel = "Aug";
            if (sMonth.ToLower() == "9".ToLower() || sMonth.ToLower() == "09".ToLower()) slabel = "Sep";
            if (sMonth.ToLower() == "10".ToLower()) slabel = "Oct";
            if (sMonth.ToLower() == "11".ToLower()) slabel = "Nov";
            if (sMonth.ToLower() == "12".ToLower()) slabel = "Dec";
        }
        else
        {
            // In quarter mode only "1" to "4" match exactly, so "01" or "5" returns "".
            if (sMonth.ToLower() == "1".ToLower()) slabel = "Qtr-I";
            if (sMonth.ToLower() == "2".ToLower()) slabel = "Qtr-II";
            if (sMonth.ToLower() == "3".ToLower()) slabel = "Qtr-III";
            if (sMonth.ToLower() == "4".ToLower()) slabel = "Qtr-IV";

        }
        return slabel;
    }
    /// <summary>
    /// Returns the Statename for a state code, or "" when no row matches.
    /// </summary>
    private string gststatenamebygstcode(string statecode)
    {
        // The view over tblStateList is created on the first call and kept in viewTableStateMaster
        // for later calls.
        if (viewTableStateMaster == null)
            viewTableStateMaster = tblStateList.DefaultView;
        string gststate;
        gststate = "";
        // RowFilter is replaced on every call and stays set afterwards, so the shared view remains
        // narrowed to the last code looked up.
        viewTableStateMaster.RowFilter = "statecodenum='" + statecode + "'";
        if (viewTableStateMaster.Count > 0)
        {
            // The first matching row wins, and appending "" turns a DBNull cell into an empty
            // string.
            gststate = viewTableStateMaster[0]["Statename"] + "";
        }


        return gststate;


    }
    /// <summary>
    /// Writes one value into a cell addressed like "B4" on the given sheet. mflag 0 stores the text
    /// as is, while other values try to store a number formatted "#,##0.00".
    /// </summary>
    private void print_excelValueMultiplesheet(ref IWorkbook book, string s, string printstr, int mflag, bool bold, int sheet)
    {

        string  bstr;
        bstr = printstr;
        decimal d = 0;
        if (mflag == 0)
        {
            book.Worksheets[sheet].Cells[s].Value = bstr;
        }
        else if (bstr.Trim() != "")
        {
            try {
                // "1234.5" becomes the decimal 1234.5 and shows as 1,234.50.
                d = Convert.ToDecimal(bstr);
                book.Worksheets[sheet].Cells[s].Value = d;
                book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
            }
            catch
            {
                if (s.Trim() != "")
                {
                    // When parsing fails, a lone "-" becomes an empty cell and other text is
                    // stored unchanged, both with the number format applied.
                    if (bstr.Trim() == "-")
                    {
                        book.Worksheets[sheet].Cells[s].Value = "";
                    }
                    else
                    {
                        book.Worksheets[sheet].Cells[s].Value = bstr;
                    }
                    book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                }
            }
            
        }
        // Bold is applied even when a blank string with a nonzero mflag wrote nothing to the cell.
        if (bold)
            book.Worksheets[sheet].Cells[s].Font.Bold = true;
    }
    /// <summary>
    /// Maps "C" or "c" to Credit and "D" or "d" to Debit, and returns "" for anything else. A null
    /// argument throws on ToUpper.
    /// </summary>
    private string GetDebitCredit(string ntty)
    {
        string debitcredit = "";
        if (ntty.ToUpper() == "C")
            debitcredit = "Credit";
        if (ntty.ToUpper() == "D")
            debitcredit = "Debit";
        return debitcredit;
    }
    /// <summary>
    /// Writes the "Not in Records" detail CSV to mpath with 13 columns. It writes a company row and
    /// a heading row, then for each supplier a name row, a column header row and one row per
    /// matching 'gstn' line.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format2DetailNew4(DataSet ds,string mpath)
    {
        
        int year = int.Parse(QueryParams["year"]), month = int.Parse(QueryParams["period"]);
        string gretin = "", gstnname="";

        string sHeading = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B")
            sHeading = "GSTR-2B Reconciliation Details";
        string remarkt = "";
        remarkt = "Not in Records";
        if (remarkt.Trim() != "")
        {
            sHeading = sHeading + " (" + remarkt + ")";
        }

        clspcommon clspcomm;
        // Unlike the workbook title, a month of 0 always gives "Month : All", whatever pFrom and
        // pTo hold.
        if (month != 0)
        {
            clspcomm = new clspcommon();
            int pFrom = 0, pTo = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") pFrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") pTo = int.Parse(QueryParams["pTo"]);
            if (pFrom == 0 && pTo == 0)
                sHeading = sHeading + "  Month : " + clspcomm.Return_MonName(month);
            else
                sHeading = sHeading + "  Month : " + clspcomm.Return_MonName(pFrom) + "-" + clspcomm.Return_MonName(pTo);
        }
        else
            sHeading = sHeading + "  Month : All";

        int cols = 13;
        int i=1;
        // File.Create creates the file or empties an existing one, and its handle is closed at
        // once so write_csvfile can open the path.
        FileStream fileStream1 = File.Create(mpath);
        fileStream1.Close();
        string[] val = new string[cols];
        int k = 0;
        EvraNia.Coffice c = new EvraNia.Coffice();
        DataRow dr = c.GetClientDetailDro(Convert.ToString("Name"), sCodeNo, 0);
        string companyname = dr["Name"].ToString();
        string g = dr["GSTIN"].ToString();
        string cy = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        // The result reads "Name (GSTIN) (F.Y.:2023-2024)" for year 2023.
        companyname = companyname + " (" + g + ")"+" (" + cy + ")";

        // Table 1 sets the supplier order: it is sorted by cname and idt and then reduced to
        // distinct ctin values, which keeps the order of first occurrence. The sort also stays on
        // that table's default view.
        DataView dv = ds.Tables[1].DefaultView;
        dv.Sort = "cname,idt";
        DataTable dtblSearchResults = dv.ToTable(true, new string[] { "ctin" });
        DataRow[] mr = null;
        int parentrows = 0, rows2 = 0;
        string period;
        DataRow[] yr;
        string inum, invid;
        string imonth = "";
        string sDateFrom = "";
        string sDateTo = "";
        string strfilter = "";

        decimal totamt;
        k = 0;
        // val is cleared before each row layout, and the company and heading rows fill only column
        // 0.
        for (; k < cols; k++) val[k] = "";
        val[0] = companyname;
        write_csvfile(val, mpath);
        k = 0;
        for (; k < cols; k++) val[k] = "";
        val[0] = sHeading;
        write_csvfile(val, mpath);
        parentrows = 0;
        for (; parentrows < dtblSearchResults.Rows.Count; parentrows++)
        {
            gretin = dtblSearchResults.Rows[parentrows]["ctin"].ToString();
            // The supplier name comes from the first table 0 row with this ctin, and stays blank
            // if table 0 has none.
            mr = ds.Tables[0].Select("ctin='" + gretin + "'", "");
            if (mr.Length > 0)
                gstnname = mr[0]["cname"].ToString();
            else
                gstnname = "";
            k = 0;
            for (; k < cols; k++) val[k] = "";
            // The supplier row places "name ( GSTIN )" in the sixth column, index 5.
            val[5] = gstnname + " ( " + gretin + " )";

            write_csvfile(val, mpath);
            k = 0;
            for (; k < cols; k++) val[k] = "";
            val[0] = "Period";
            val[1] = "Invoice No";
            val[2] = "POS";
            val[3] = "Invoice Date";
            val[4] = "Invoice Value";
            val[5] = "Taxable Value";
            val[6] = "TAX";
            val[7] = "IGST";
            val[8] = "CGST";
            val[9] = "SGST";
            val[10] = "CESS";
            val[11] = "RC";
            val[12] = "Remark";
            write_csvfile(val, mpath);
            rows2 = 0;
            i = 0;
            invid = ""; inum = "";
            yr = null;
            // This is table 0's shared default view. Filtering it by ctin and calling ToTable with
            // distinct set gives each invid and period pair once for this supplier.
            DataView dvpos = ds.Tables[0].DefaultView;
            dvpos.RowFilter = "ctin='" + gretin + "'";
            DataTable dtblpos = dvpos.ToTable(true, new string[] { "invid", "period" });
            rows2 = 0;
            for (; rows2 < dtblpos.Rows.Count; rows2++)
            {
                k = 0;
                for (; k < cols; k++) val[k] = "";
                inum = dtblpos.Rows[rows2]["invid"].ToString();
                invid = dtblpos.Rows[rows2]["period"].ToString();
                // invid and period go into the expression without quotes, so they must be numeric
                // text. Only rows with source 'gstn' are kept, and a pair without such rows writes
                // nothing.
                strfilter = "invid = " + inum + " and period = " + invid + "and source = 'gstn' and ctin = '" + gretin + "'";
                yr = ds.Tables[0].Select(strfilter, "");
                decimal cgst_tamt = 0, sgst_tamt = 0, cess_tamt = 0, igst_tamt = 0, total_tax = 0;
                totamt = 0;
                if (yr.Length > 0)
                {
                    i = 0;
                    i = 0;
                    int ldim = yr.Length;
                    // Each matching row writes one CSV line, and all 13 slots are overwritten
                    // every time, so no value carries over from the previous line.
                    for (; i < ldim; i++)
                    {
                        period = yr[i]["period"].ToString();
                        imonth = yr[i]["swperiod"].ToString();
                        sDateFrom = imonth;
                        sDateTo = yr[i]["source_year"].ToString();
                        sDateFrom = getMonthshortFirstThree(sDateFrom);
                        // swperiod "4" with source_year "2023" gives "Apr,2023" in month mode, or
                        // ",2023" when the label lookup finds nothing.
                        val[0] = sDateFrom + "," + sDateTo;
                        sDateFrom = yr[i]["inum"].ToString();
                        val[1] = sDateFrom;
                        sDateFrom =  gststatenamebygstcode(yr[i]["pos"].ToString());
                        val[2] = sDateFrom;
                        sDateFrom = yr[i]["idt"].ToString();
                        if (sDateFrom.Trim() != "")
                            sDateFrom = Convert.ToDateTime(sDateFrom).ToString("dd-MMM-yy")+"";
                        val[3] = sDateFrom;
                        sDateFrom = yr[i]["val"].ToString();
                        val[4] = sDateFrom;
                            sDateFrom =yr[i]["txval"].ToString();
                        val[5] = sDateFrom;
                        sDateFrom=yr[i]["iamt"].ToString();
                        igst_tamt = CDec(yr[i]["iamt"].ToString());
                            val[7] = sDateFrom;
                        sDateFrom =yr[i]["camt"].ToString();
                        cgst_tamt = CDec(yr[i]["camt"].ToString());
                        val[8] = sDateFrom;
                        sDateFrom =yr[i]["samt"].ToString();
                        sgst_tamt = CDec(yr[i]["samt"].ToString());
                        val[9] = sDateFrom;
                        sDateFrom=yr[i]["csamt"].ToString();
                        cess_tamt = CDec(yr[i]["csamt"].ToString());
                        val[10] =sDateFrom;
                        // The TAX column is the decimal sum of the four amounts, so iamt 0, camt
                        // 90, samt 90 and csamt 0 give 180. The component columns keep their raw
                        // text.
                        total_tax = igst_tamt + cgst_tamt + sgst_tamt + cess_tamt;
                        sDateFrom=total_tax.ToString();
                        val[6] =sDateFrom;
                        // The RC column is getYesNo applied to rchrg.
                        sDateFrom=getYesNo(yr[i]["rchrg"].ToString());
                        val[11] = sDateFrom;
                        sDateFrom=yr[i]["remark"].ToString();
                        val[12] = sDateFrom;
                        write_csvfile(val, mpath);
                    }
                }
            }
        }

    }
    /// <summary>
    /// Same flow as the 13-column writer, but with 14 columns: Rate sits at index 6 and TAX, the
    /// tax components, RC and Remark each move one column right. The company row puts two spaces
    /// before the year part.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format2DetailNew4Ratewise(DataSet ds, string mpath)
    {

        int year = int.Parse(QueryParams["year"]), month = int.Parse(QueryParams["period"]);
        string gretin = "", gstnname = "";

        string sHeading = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B")
            sHeading = "GSTR-2B Reconciliation Details";
        string remarkt = "";
        remarkt = "Not in Records";
        if (remarkt.Trim() != "")
        {
            sHeading = sHeading + " (" + remarkt + ")";
        }

        clspcommon clspcomm;
        if (month != 0)
        {
            clspcomm = new clspcommon();
            int pFrom = 0, pTo = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") pFrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") pTo = int.Parse(QueryParams["pTo"]);
            if (pFrom == 0 && pTo == 0)
                sHeading = sHeading + "  Month : " + clspcomm.Return_MonName(month);
            else
                sHeading = sHeading + "  Month : " + clspcomm.Return_MonName(pFrom) + "-" + clspcomm.Return_MonName(pTo);
        }
        else
            sHeading = sHeading + "  Month : All";

        // cols must be 14 so that val has room for index 13, the Remark column.
        int cols = 14;
        int i = 1;
        FileStream fileStream1 = File.Create(mpath);
        fileStream1.Close();
        string[] val = new string[cols];
        int k = 0;
        EvraNia.Coffice c = new EvraNia.Coffice();
        DataRow dr = c.GetClientDetailDro(Convert.ToString("Name"), sCodeNo, 0);
        string companyname = dr["Name"].ToString();
        string g = dr["GSTIN"].ToString();
        string cy = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        companyname = companyname + " (" + g + ")" + "  (" + cy + ")";

        DataView dv = ds.Tables[1].DefaultView;
        dv.Sort = "cname,idt";
        DataTable dtblSearchResults = dv.ToTable(true, new string[] { "ctin" });
        DataRow[] mr = null;
        int parentrows = 0, rows2 = 0;
        string period;
        DataRow[] yr;
        string inum, invid;
        string imonth = "";
        string sDateFrom = "";
        string sDateTo = "";
        string strfilter = "";

        decimal totamt;
        k = 0;
        for (; k < cols; k++) val[k] = "";
        val[0] = companyname;
        write_csvfile(val, mpath);
        k = 0;
        for (; k < cols; k++) val[k] = "";
        val[0] = sHeading;
        write_csvfile(val, mpath);
        parentrows = 0;
        for (; parentrows < dtblSearchResults.Rows.Count; parentrows++)
        {
            gretin = dtblSearchResults.Rows[parentrows]["ctin"].ToString();
            mr = ds.Tables[0].Select("ctin='" + gretin + "'", "");
            if (mr.Length > 0)
                gstnname = mr[0]["cname"].ToString();
            else
                gstnname = "";
            k = 0;
            for (; k < cols; k++) val[k] = "";
            val[5] = gstnname + " ( " + gretin + " )";

            write_csvfile(val, mpath);
            k = 0;
            for (; k < cols; k++) val[k] = "";
            val[0] = "Period";
            val[1] = "Invoice No";
            val[2] = "POS";
            val[3] = "Invoice Date";
            val[4] = "Invoice Value";
            val[5] = "Taxable Value";
            val[6] = "Rate";
            val[7] = "TAX";
            val[8] = "IGST";
            val[9] = "CGST";
            val[10] = "SGST";
            val[11] = "CESS";
            val[12] = "RC";
            val[13] = "Remark";
            write_csvfile(val, mpath);
            rows2 = 0;
            i = 0;
            invid = ""; inum = "";
            yr = null;
            DataView dvpos = ds.Tables[0].DefaultView;
            dvpos.RowFilter = "ctin='" + gretin + "'";
            DataTable dtblpos = dvpos.ToTable(true, new string[] { "invid", "period" });
            rows2 = 0;
            for (; rows2 < dtblpos.Rows.Count; rows2++)
            {
                k = 0;
                for (; k < cols; k++) val[k] = "";
                inum = dtblpos.Rows[rows2]["invid"].ToString();
                invid = dtblpos.Rows[rows2]["period"].ToString();
                strfilter = "invid = " + inum + " and period = " + invid + "and source = 'gstn' and ctin = '" + gretin + "'";
                yr = ds.Tables[0].Select(strfilter, "");
                decimal cgst_tamt = 0, sgst_tamt = 0, cess_tamt = 0, igst_tamt = 0, total_tax = 0;
                totamt = 0;
                if (yr.Length > 0)
                {
                    i = 0;
                    i = 0;
                    int ldim = yr.Length;
                    for (; i < ldim; i++)
                    {
                        period = yr[i]["period"].ToString();
                        imonth = yr[i]["swperiod"].ToString();
                        sDateFrom = imonth;
                        sDateTo = yr[i]["source_year"].ToString();
                        sDateFrom = getMonthshortFirstThree(sDateFrom);
                        val[0] = sDateFrom + "," + sDateTo;
                        sDateFrom = yr[i]["inum"].ToString();
                        val[1] = sDateFrom;
                        sDateFrom = gststatenamebygstcode(yr[i]["pos"].ToString());
                        val[2] = sDateFrom;
                        sDateFrom = yr[i]["idt"].ToString();
                        if (sDateFrom.Trim() != "")
                            sDateFrom = Convert.ToDateTime(sDateFrom).ToString("dd-MMM-yy") + "";
                        val[3] = sDateFrom;
                        sDateFrom = yr[i]["val"].ToString();
                        val[4] = sDateFrom;
                        sDateFrom = yr[i]["txval"].ToString();
                        val[5] = sDateFrom;
                        // The rate is copied as text, exactly as the row holds it.
                        sDateFrom = yr[i]["rate"].ToString();
                        val[6] = sDateFrom;
                        sDateFrom = yr[i]["iamt"].ToString();
                        igst_tamt = CDec(yr[i]["iamt"].ToString());
                        val[8] = sDateFrom;
                        sDateFrom = yr[i]["camt"].ToString();
                        cgst_tamt = CDec(yr[i]["camt"].ToString());
                        val[9] = sDateFrom;
                        sDateFrom = yr[i]["samt"].ToString();
                        sgst_tamt = CDec(yr[i]["samt"].ToString());
                        val[10] = sDateFrom;
                        sDateFrom = yr[i]["csamt"].ToString();
                        cess_tamt = CDec(yr[i]["csamt"].ToString());
                        val[11] = sDateFrom;
                        // The sum goes to index 7 here, so camt 90 and samt 90 with the other
                        // amounts at 0 again give 180 in the TAX column.
                        total_tax = igst_tamt + cgst_tamt + sgst_tamt + cess_tamt;
                        sDateFrom = total_tax.ToString();
                        val[7] = sDateFrom;
                        sDateFrom = getYesNo(yr[i]["rchrg"].ToString());
                        val[12] = sDateFrom;
                        sDateFrom = yr[i]["remark"].ToString();
                        val[13] = sDateFrom;
                        write_csvfile(val, mpath);
                    }
                }
            }
        }

    }

}
