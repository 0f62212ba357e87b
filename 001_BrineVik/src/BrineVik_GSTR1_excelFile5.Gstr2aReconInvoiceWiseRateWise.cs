/*
 * Builds a GSTR-2A or GSTR-2B reconciliation report from two datasets, one of invoices and one of
 * credit/debit notes, both fetched through Reconciliation_SummaryRecordWiseNew. Each dataset is
 * rendered either as a two-sheet Excel workbook or as two CSV files, depending on row counts and
 * the filter. The result is then returned base64-encoded in the response or zipped and handed to
 * the mailer through the session. For 2B reports with consiflag 1, a post-pass flags rows through
 * delete_flag2Aratewise and then removes rows marked "deleted". The remaining helpers run stored
 * procedures into DataSets and return null on any exception, and a small mapper turns IMPG
 * match-level codes into labels.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Linq;
using System.IO;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia;
using EvraNia.CommFunctions;
using GstReporting;
using NativeExcel;
using co_rtfpdf;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using GSTRJson;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{
    /// <summary>
    /// Reads nature, filter and period from QueryParams and builds the heading, loads both
    /// datasets, renders them, and delivers the result. It shares the fields sCodeNo, ReportId,
    /// tempPath, isNewFormatPrint and InterPeriodOption with the rest of the class.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format22ratewise()
    {
        // The row threshold compared against Tables[1] of each dataset: at 60000 or more rows in
        // either one, output switches from Excel to CSV.
        maxitemxls = 60000;
        string notetypes = "b2b";
        // Only "b2b" and "cdn" (trimmed, any case) select the original datasets; any other value
        // selects the amended "b2ba"/"cdna" ones.
        if (QueryParams["nature"] != null) notetypes = QueryParams["nature"].ToString();
        bool isemail = false;
        // Only the presence of the parameter matters; its value is ignored.
        if (QueryParams["sendmail"] != null) isemail = true;
        EvraNia.Coffice cODB = new EvraNia.Coffice();
        System.Data.DataRow drClient = cODB.GetClientDetailDro("Name", sCodeNo);
        string ClientName = drClient["Name"].ToString();
        int i = 1;
        // int.Parse throws if year or period is missing or not numeric, and nothing here catches
        // it.
        int iYear = int.Parse(QueryParams["year"]);
        int iMon = int.Parse(QueryParams["period"]);
        IWorkbook workBook = Factory.CreateWorkbook();
        string headText = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B") headText = "GSTR-2B Reconciliation Details";// Partywise

        string filtertext = "";
        // Filter codes map as 1 Partly Matched, 2 Matched, 3 Not in GSTR-2A/2B, 4 Not in Records
        // and 5 UnMatched; any other value leaves the heading without a suffix. For example,
        // filter 3 with ReportId "2B" gives "GSTR-2B Reconciliation Details (Not in GSTR-2B)".
        if (int.Parse(QueryParams["filter"]) == 1) filtertext = "Partly Matched";

        if (int.Parse(QueryParams["filter"]) == 2) filtertext = "Matched";

        if (int.Parse(QueryParams["filter"]) == 5) filtertext = "UnMatched";

        if (int.Parse(QueryParams["filter"]) == 3)
        {
            filtertext = "Not in GSTR-2A";
            if (ReportId == "2B") filtertext = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4) filtertext = "Not in Records";
        if (filtertext.Trim() != "") headText = headText + " (" + filtertext + ")";
        // This is read only when period is 0, to choose between "Month : All" and "Quarter : All".
        dynamic isQuarter = 0;
        if (QueryParams["isQQ"] != null) isQuarter = int.Parse(QueryParams["isQQ"]);
        // A nonzero period prints one month name unless pFrom or pTo is supplied. The literal
        // "undefined" counts as absent. For example, pFrom 4 and pTo 6 print "Quarter : " followed
        // by the names Return_MonName gives for 4 and 6.
        if (iMon != 0)
        {
            var clsCmn = new GstReporting.clspcommon();
            var FromPeriod = 0;
            var ToPeriod = 0;
            if (QueryParams["pFrom"] != null && (QueryParams["pFrom"].ToString() != "undefined")) FromPeriod = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && (QueryParams["pTo"].ToString() != "undefined")) ToPeriod = int.Parse(QueryParams["pTo"]);
            if (FromPeriod == 0 && ToPeriod == 0)
                headText = headText + "  Month : " + clsCmn.Return_MonName(iMon);
            else
                headText = headText + "  Quarter : " + clsCmn.Return_MonName(FromPeriod) + "-" + clsCmn.Return_MonName(ToPeriod);
        }
        else
        {
            if (isQuarter == 0)
                headText += "  Month : All";
            else headText += "  Quarter : All";
        }

        DataSet ds = null;
        DataSet dsNote = null;
        // Both invoice and note data are loaded whatever the filter, because each later path
        // renders both.
        if ((notetypes.Trim().ToLower() == "b2b") || (notetypes.Trim().ToLower() == "cdn"))
        {
            ds = Reconciliation_SummaryRecordWiseNew("invoice", "b2b");
            dsNote = Reconciliation_SummaryRecordWiseNew("note", "cdn");
        }
        else
        {
            ds = Reconciliation_SummaryRecordWiseNew("invoice", "b2ba");
            dsNote = Reconciliation_SummaryRecordWiseNew("note", "cdna");
        }
        if (workBook != null)
        {
            var FileNameCSV = "";
            var NoteCSVFileName = "";
            if (File.Exists(FileNameCSV)) File.Delete(FileNameCSV);

            // For example, 59999 invoice rows and 100 note rows give Excel output, while 60000
            // rows in either table give CSV.
            if (ds.Tables[1].Rows.Count < maxitemxls && dsNote.Tables[1].Rows.Count < maxitemxls) isNewFormatPrint = false; else isNewFormatPrint = true;
            // Filter 4 forces Excel whatever the row count and uses the Format222 renderers with
            // fixed sheet numbers 1 and 2 instead of the running counter i.
            if (int.Parse(QueryParams["filter"]) == 4)
            {
                isNewFormatPrint = false;
                if ((notetypes.Trim().ToLower() == "b2b") || (notetypes.Trim().ToLower() == "cdn"))
                    print_GSTR_2A_Recon_partywise_Format222Detailratewise(ref workBook, "invoice", 1, "b2b", ds);
                else
                    print_GSTR_2A_Recon_partywise_Format222Detailratewise(ref workBook, "invoice", 1, "b2ba", ds);
                // The workbook is saved to a session-named .xls in tempPath and reopened, so the
                // note pass writes into the instance loaded from that file. The second save and
                // reopen then leaves both sheets in the workbook used below.
                FileNameCSV = Path.Combine(tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + ".xls");
                if (File.Exists(FileNameCSV)) File.Delete(FileNameCSV);
                workBook.SaveAs(FileNameCSV, XlFileFormat.xlExcel8);
                workBook = Factory.OpenWorkbook(FileNameCSV);
                if ((notetypes.Trim().ToLower() == "b2b") || (notetypes.Trim().ToLower() == "cdn"))
                    print_GSTR_2A_Recon_partywise_Format222Detail_Noteratewise(ref workBook, "note", 2, "cdn", dsNote);
                else
                    print_GSTR_2A_Recon_partywise_Format222Detail_Noteratewise(ref workBook, "note", 2, "cdna", dsNote);
                workBook.SaveAs(FileNameCSV, XlFileFormat.xlExcel8);
                workBook = Factory.OpenWorkbook(FileNameCSV);
            }
            else
            {
                // i starts at 1 and is passed by ref to the invoice pass, then incremented, so the
                // note pass gets the sheet index after the one the invoice pass left.
                if (!isNewFormatPrint)
                {
                    if ((notetypes.Trim().ToLower() == "b2b") || (notetypes.Trim().ToLower() == "cdn"))
                        print_GSTR_2A_Recon_partywise_Format22Detailratewise(ref workBook, "invoice", ref i, "b2b", ds);
                    else
                        print_GSTR_2A_Recon_partywise_Format22Detailratewise(ref workBook, "invoice", ref i, "b2ba", ds);
                    FileNameCSV = Path.Combine(tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + ".xls");
                    if (File.Exists(FileNameCSV)) File.Delete(FileNameCSV);
                    workBook.SaveAs(FileNameCSV, XlFileFormat.xlExcel8);
                    i++;
                    workBook = Factory.OpenWorkbook(FileNameCSV);
                    if ((notetypes.Trim().ToLower() == "b2b") || (notetypes.Trim().ToLower() == "cdn"))
                        print_GSTR_2A_Recon_partywise_Format22Detail_Noteratewise(ref workBook, "note", ref i, "cdn", dsNote);
                    else
                        print_GSTR_2A_Recon_partywise_Format22Detail_Noteratewise(ref workBook, "note", ref i, "cdna", dsNote);
                    workBook.SaveAs(FileNameCSV, XlFileFormat.xlExcel8);
                    workBook = Factory.OpenWorkbook(FileNameCSV);
                }
                else
                {
                    // tempPath is replaced by a folder per client code and remote address, created
                    // if absent. Both CSV files are deleted before writing so each run starts from
                    // empty files.
                    tempPath = Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());
                    if (!Directory.Exists(tempPath)) Directory.CreateDirectory(tempPath);
                    FileNameCSV = Path.Combine(tempPath, sCodeNo + "_tmp_Invoice.csv");
                    if (File.Exists(FileNameCSV)) File.Delete(FileNameCSV);
                    print_GSTR_2A_Recon_partywise_Format22DetailCSVratewise(ds, FileNameCSV);
                    NoteCSVFileName = Path.Combine(tempPath, sCodeNo + "_tmp_note.csv");
                    if (File.Exists(NoteCSVFileName)) File.Delete(NoteCSVFileName);
                    print_GSTR_2A_Recon_partywise_Format22DetailCSV_Noteratewise(dsNote, NoteCSVFileName);

                    // Without mail, only the invoice CSV is sent: the text is prefixed with "CSV
                    // ", encoded as ASCII (so characters outside ASCII become '?'), and written as
                    // base64 before Response.End stops the request.
                    if (!isemail)
                    {//12-09-2022
                        var strv = "CSV " + System.IO.File.ReadAllText(FileNameCSV);
                        var bytes = System.Text.Encoding.ASCII.GetBytes(strv);
                        var base64 = System.Convert.ToBase64String(bytes);

                        var strn = System.IO.File.ReadAllText(NoteCSVFileName);
                        var bytesn = System.Text.Encoding.ASCII.GetBytes(strn);
                        var basen64 = System.Convert.ToBase64String(bytesn);
                        Response.Clear();
                        Response.Write(base64);
                        Response.End();
                        return;
                    }
                }
            }
            // Stores the option in the shared field that Reconciliation_SummaryPartyWise passes to
            // its procedure.
            if (QueryParams["InterPeriodOption"] != null) InterPeriodOption = QueryParams["InterPeriodOption"].ToString();
            var consiflag = "0";
            if (QueryParams["consiflag"] != null) consiflag = QueryParams["consiflag"].ToString();
            int r;
            string COLPan;
            string PartyName;
            string GSTINNO;
            string matchstatus;
            // This pass runs only for 2B with consiflag 1. Data rows start at row 6, so n data
            // rows occupy rows 6 to n+5, and the scan stops early at the first row whose column B
            // is empty.
            if ((ReportId.ToUpper() == "2B") && consiflag == "1")
            {
                r = 6;
                COLPan = "B";
                PartyName = "";
                GSTINNO = "";
                matchstatus = "";
                i = 1; //sheet1
                r = 6;
                // PartyName holds column B, GSTINNO column D and matchstatus column F of the
                // current row. When B reads "Not in Rec", matchstatus is taken from column U
                // instead.
                for (; r < ds.Tables[1].Rows.Count + 6; r++)
                {
                    COLPan = "B" + r.ToString();  // Gstin
                    if (workBook.Worksheets[(i)].Cells[COLPan].Value == null)
                    {
                        break;
                    }
                    PartyName = workBook.Worksheets[(i)].Cells[COLPan].Value.ToString();
                    COLPan = "D" + r.ToString(); // Invoice number
                    GSTINNO = workBook.Worksheets[(i)].Cells[COLPan].Value.ToString();
                    COLPan = "F" + r.ToString(); // Date
                    matchstatus = workBook.Worksheets[(i)].Cells[COLPan].Value.ToString();

                    if (PartyName.ToUpper() == "Not in Rec".ToUpper())
                    {
                        COLPan = "U" + r.ToString(); //invoice date
                        matchstatus = workBook.Worksheets[(i)].Cells[COLPan].Value.ToString();
                    }
                    // Rows whose B cell is "Not in 2B" or "Not in Rec" (any case) hand the next
                    // row number and the sheet's end bound to delete_flag2Aratewise. The last data
                    // row is skipped because no row follows it.
                    if ((PartyName.ToUpper() == "Not in 2B".ToUpper()) || (PartyName.ToUpper() == "Not in Rec".ToUpper()))
                        if (r < ds.Tables[1].Rows.Count + 6 - 1)
                            delete_flag2Aratewise(ref workBook, i, r + 1, GSTINNO, matchstatus, PartyName, ds.Tables[1].Rows.Count + 6);
                }
                // Deletion runs bottom-up from row n+5 to row 6, so removing a row never shifts a
                // row still to be checked. For example, 10 rows make r run from 15 down to 6.
                for (r = ds.Tables[1].Rows.Count + 5; r > 5; r--)
                {
                    COLPan = "B" + r.ToString(); // B column-tempred
                    if (workBook.Worksheets[(i)].Cells[COLPan].Value != null)
                    {
                        PartyName = workBook.Worksheets[(i)].Cells[COLPan].Value.ToString();
                        if (PartyName.ToLower() == "deleted")
                        {
                            // The row is removed by selecting its first cell and deleting the
                            // selection's entire row.
                            workBook.Worksheets[i].Range[r, 1].Select();
                            workBook.Worksheets[i].Selection.EntireRow.Delete();
                        }
                    }
                }
                //CDN
                r = 6;
                COLPan = "B";
                PartyName = "";
                GSTINNO = "";
                matchstatus = "";
                // This repeats the same two passes on sheet 2 with the note dataset; here "Not in
                // Rec" rows take matchstatus from column V rather than U.
                i = 2; //sheet2
                r = 6;
                for (; r < dsNote.Tables[1].Rows.Count + 6; r++)
                {
                    COLPan = "B" + r.ToString();  // Gstin
                    if (workBook.Worksheets[(i)].Cells[COLPan].Value == null)
                    {
                        break;
                    }
                    PartyName = workBook.Worksheets[(i)].Cells[COLPan].Value.ToString();
                    COLPan = "D" + r.ToString(); // Invoice number
                    GSTINNO = workBook.Worksheets[(i)].Cells[COLPan].Value.ToString();
                    COLPan = "F" + r.ToString(); // Date
                    matchstatus = workBook.Worksheets[(i)].Cells[COLPan].Value.ToString();

                    if (PartyName.ToUpper() == "Not in Rec".ToUpper())
                    {
                        COLPan = "v" + r.ToString(); //invoice date
                        matchstatus = workBook.Worksheets[(i)].Cells[COLPan].Value.ToString();
                    }
                    if ((PartyName.ToUpper() == "Not in 2B".ToUpper()) || (PartyName.ToUpper() == "Not in Rec".ToUpper()))
                        if (r < dsNote.Tables[1].Rows.Count + 6 - 1)
                            delete_flag2Aratewise(ref workBook, i, r + 1, GSTINNO, matchstatus, PartyName, dsNote.Tables[1].Rows.Count + 6);
                }
                for (r = dsNote.Tables[1].Rows.Count + 5; r > 5; r--)
                {
                    COLPan = "B" + r.ToString(); // B column-tempred
                    if (workBook.Worksheets[(i)].Cells[COLPan].Value != null)
                    {
                        PartyName = workBook.Worksheets[(i)].Cells[COLPan].Value.ToString();
                        if (PartyName.ToLower() == "deleted")
                        {
                            workBook.Worksheets[i].Range[r, 1].Select();
                            workBook.Worksheets[i].Selection.EntireRow.Delete();
                        }
                    }
                }


            }
            // Financial-year label for the mail body: year y gives "F.Y.:y-(y+1)".
            var FromDate = "F.Y.:" + iYear.ToString() + "-" + Convert.ToString(iYear + 1);
            // Excel without mail: the workbook is serialised in memory, and its base64 goes to the
            // hidden field and the response, while the raw bytes and a file name are kept in the
            // session. The CSV case without mail has already returned above.
            if (!isemail && !isNewFormatPrint)
            {
                Stream stream = new MemoryStream();
                workBook.SaveAs(stream, XlFileFormat.xlExcel8);
                byte[] bytes = new byte[stream.Length];
                stream.Position = 0;
                // A single Read is enough here because a MemoryStream returns all requested bytes;
                // the length is cast to int.
                stream.Read(bytes, 0, (int)stream.Length);
                stream.Close();

                hdnExcelData.Value = Convert.ToBase64String(bytes);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = bytes;
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
                return;
            }
            else if (isemail)
            {
                // Mail path: the zip's first entry is the Excel workbook, or the invoice CSV in
                // CSV mode, and the file name follows ReportId.
                var FilePath = Server.MapPath("~/BrineVik");

                string strFileNameZip = System.IO.Path.Combine(FilePath, "GSTR_2A_INVOICEWISE_" + Guid.NewGuid().ToString("N") + ".zip");
                if (ReportId.ToUpper() == "2B") strFileNameZip = System.IO.Path.Combine(FilePath, "GSTR_2B_INVOICEWISE_" + Guid.NewGuid().ToString("N") + ".zip");
               
                // The zip path is unique to each mail request, and the file is removed once it
                // has been read back.
                if (File.Exists(strFileNameZip)) File.Delete(strFileNameZip);
                byte[] bytes = null;
                if (!isNewFormatPrint)
                {
                    Stream stream = new MemoryStream();
                    workBook.SaveAs(stream, XlFileFormat.xlExcel8);
                    bytes = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(bytes, 0, (int)stream.Length);
                    stream.Close();
                }
                else bytes = File.ReadAllBytes(FileNameCSV);
                byte[] buffer = new byte[4096];
                MemoryStream oMemoryStream_Output = new MemoryStream();
                ZipOutputStream outStream = new ZipOutputStream(oMemoryStream_Output);
                outStream.SetLevel(9); // 0-9, 9 being the highest level of compression
                MemoryStream ms = new MemoryStream(bytes);
                ms.Position = 0;
                if (ReportId.ToUpper() == "2B")
                {
                    if (!isNewFormatPrint) outStream.PutNextEntry(new ZipEntry("GSTR_2B_INVOICEWISE.xls"));
                    else outStream.PutNextEntry(new ZipEntry("GSTR_2B_INVOICEWISE.csv"));
                }
                else
                {
                    if (!isNewFormatPrint) outStream.PutNextEntry(new ZipEntry("GSTR_2A_INVOICEWISE.xls"));
                    else outStream.PutNextEntry(new ZipEntry("GSTR_2A_INVOICEWISE.csv"));
                }
                StreamUtils.Copy(ms, outStream, buffer);
                // The note CSV becomes a second entry only in CSV mode; in Excel mode the note
                // data is already in the workbook's second sheet.
                if (isNewFormatPrint && NoteCSVFileName != "")
                {
                    ms = new MemoryStream(File.ReadAllBytes(NoteCSVFileName));
                    ms.Position = 0;
                    if (ReportId.ToUpper() == "2B") outStream.PutNextEntry(new ZipEntry("GSTR_2B_NOTEWISE.csv"));
                    else outStream.PutNextEntry(new ZipEntry("GSTR_2A_NOTEWISE.csv"));
                    StreamUtils.Copy(ms, outStream, buffer);
                }
                // Close the entry and finalize the archive
                outStream.CloseEntry();
                outStream.Finish();
                // Trimming Capacity to Length makes GetBuffer return exactly the archive bytes,
                // with no unused trailing buffer space.
                oMemoryStream_Output.Capacity = (int)oMemoryStream_Output.Length;
                oMemoryStream_Output.Position = 0;

                byte[] oByteArray_Output = oMemoryStream_Output.GetBuffer();
                System.IO.File.WriteAllBytes(strFileNameZip, oByteArray_Output);

                bytes = System.IO.File.ReadAllBytes(strFileNameZip);
                File.Delete(strFileNameZip);
                // The composed mail is stored in Session["Co_Mail"] before Redirect, and both
                // target paths point at the reconciliation page.
                var mm = new EvraNia.CoMailer.MailUtil(sCodeNo);
                if (ReportId.ToUpper() == "2B")

                    mm.Subject = getCompname(sCodeNo) + " : Please find GSTR2B Reconciliation Summary Invoicewise";
                else
                    mm.Subject = getCompname(sCodeNo) + " : Please find GSTR2A Reconciliation Summary Invoicewise";
                mm.Header = "Dear Sir/Madam,";
                var str = " Please Check " + headText + " " + FromDate;
                mm.Body = str;
                mm.Footer = "By BrineVik";
                if (ReportId.ToUpper() == "2B") mm.AddFile(bytes, "GSTR2B_ReconciliationSummaryInvoicewise.zip");

                else
                    mm.AddFile(bytes, "GSTR2A_ReconciliationSummaryInvoicewise.zip");

                mm.MailFrom = "BrineVik";
                Session["Co_Mail"] = mm;
                mm.Redirect("~/BrineVik/GSTR1/GSTR2A_Reconciliation_Partywise.htm",
                       "~/BrineVik/GSTR1/GSTR2A_Reconciliation_Partywise.htm", -1, "");
            }
        }

    }

    /// <summary>
    /// Fetches ITC-paid data for the year and names the first two tables "goods" and "services".
    /// Any exception, including a result with fewer than two tables, returns null, so callers must
    /// check for null.
    /// </summary>
    private System.Data.DataSet getGetITCPAID(int year)
    {
        System.Data.DataSet ds = new System.Data.DataSet();
        try
        {
            var objdataconn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
            ds = objdataconn.FillDataset("usp_gst_Report_others", "@qrytype~@codeno~@sypply_type~@assYear", new object[] { "GetITCPAID", sCodeNo, "in", year.ToString() });
            ds.DataSetName = "Resultset";
            ds.Tables[0].TableName = "goods";
            ds.Tables[1].TableName = "services";
        }
        catch (System.Exception ex)
        {
            ds = null;
        }
        return ds;
    }

    private System.Data.DataSet Reconciliation_SummaryPartyWise(string stype, int AllInvoiceGSTN, string nature)
    {//7A AllInvoiceGSTN=0
        System.Data.DataSet ds = new System.Data.DataSet();
        try
        {
            int iYear = int.Parse(QueryParams["year"]);
            int iMon = int.Parse(QueryParams["period"]);

            int FromPeriod = 0, ToPeriod = 0;
            if (QueryParams["pFrom"] != null && (QueryParams["pFrom"].ToString() != "undefined")) FromPeriod = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && (QueryParams["pTo"].ToString() != "undefined")) ToPeriod = int.Parse(QueryParams["pTo"]);

            string supply_type = "in";
            if (QueryParams["supply_type"] != null) supply_type = "out";
            var objdataconn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, iYear);
            var iIMPGSEZBased = 0;
            if (QueryParams["impg_sez"] != null) iIMPGSEZBased = int.Parse(QueryParams["impg_sez"]);
            ds = objdataconn.FillDataset("usp_Gst_GSTR2A_Reconciliation_Summary_Partywise", "@action~@codeno~@period~@type~@filter~@nature~@supp_type~@AllInvoiceGSTN~@report~@ReportId~@InterPeriodOption~@periodFrom~@periodTo~@ImpgSezOnly"
                , new object[] { "period", sCodeNo, iMon, stype, QueryParams["filter"].ToString(), nature, supply_type, AllInvoiceGSTN, 1, ReportId, InterPeriodOption, FromPeriod, ToPeriod, iIMPGSEZBased });
            ds.DataSetName = "Resultset";
            ds.Tables[0].TableName = "GSTR2A";
        }
        catch (System.Exception ex)
        {
            ds = null;
        }
        return ds;
    }


    /// IMPG CODE>
    private System.Data.DataSet Reconciliation_SummaryPartyWiseIMPG()
    {//7A AllInvoiceGSTN=0
        System.Data.DataSet ds = new System.Data.DataSet();
        try
        {
            int iYear = int.Parse(QueryParams["year"]);
            int iMon = int.Parse(QueryParams["period"]);
            var consiflag = "0";
            if (QueryParams["consiflag"] != null) consiflag = QueryParams["consiflag"].ToString();
            var objdataconn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, iYear);
            if (consiflag == "1")
            {
                if ((QueryParams["filter"].ToString() == "UNMATCH") || (QueryParams["filter"].ToString() == "NOTREC") || (QueryParams["filter"].ToString() == "NOTG2B")) InterPeriodOption = "1"; else InterPeriodOption = "0";
                DataSet ds3 = objdataconn.FillDataset("usp_Gst_GSTR2BImpgReconSmry", "@action~@codeno~@period~@filter~@InterPeriodOption", new object[] { "detailed", sCodeNo, iMon, QueryParams["filter"].ToString(), InterPeriodOption });
                ds3.Tables[0].TableName = "GSTR2B";
                if ((QueryParams["filter"].ToString() != "UNMATCH") && (QueryParams["filter"].ToString() != "NOTREC") && (QueryParams["filter"].ToString() != "NOTG2B"))
                {
                    InterPeriodOption = "1";
                    DataSet ds5 = objdataconn.FillDataset("usp_Gst_GSTR2BImpgReconSmry", "@action~@codeno~@period~@filter~@InterPeriodOption", new object[] { "detailed", sCodeNo, iMon, QueryParams["filter"].ToString(), InterPeriodOption });
                    ds5.Tables[0].TableName = "GSTR2B";
                    ds3.Tables[0].Merge(ds5.Tables[0]);
                }
                DataTable dt4 = ds3.Tables[0];
                // A copy is added because a DataTable can belong to only one DataSet, and dt4
                // still belongs to ds3.
                ds.Tables.Add(dt4.Copy());

                ds.DataSetName = "Resultset";
                ds.Tables[0].TableName = "GSTR2B";
            }
            else
            {
                // Without consiflag 1, one query runs with the current InterPeriodOption field
                // value.
                ds = objdataconn.FillDataset("usp_Gst_GSTR2BImpgReconSmry", "@action~@codeno~@period~@filter~@InterPeriodOption", new object[] { "detailed", sCodeNo, iMon, QueryParams["filter"].ToString(), InterPeriodOption });

                ds.DataSetName = "Resultset";
                ds.Tables[0].TableName = "GSTR2B";
            }
        }
        catch (System.Exception ex)
        {
            ds = null;
        }
        return ds;
    }
    /// <summary>
    /// Maps A, B and C (any case) to labels; other codes give an empty string, and a null argument
    /// throws on ToUpper.
    /// </summary>
    private string fnMatchLevelTextIMPG(string matchlevel)
    {
        string strtext = "";
        if (matchlevel.ToUpper() == "A") strtext = "All Matched";
        else if (matchlevel.ToUpper() == "B") strtext = "BOE No";
        else if (matchlevel.ToUpper() == "C") strtext = "Matched By User";
        return strtext;
    }
}
