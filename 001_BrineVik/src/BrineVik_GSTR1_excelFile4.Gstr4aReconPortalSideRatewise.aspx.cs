/*
 * Builds a rate-wise GSTR-4A reconciliation report from query parameters and returns it to the
 * caller as an Excel workbook, as CSV text or as a zipped mail attachment.
 * printGSTR4AReconPartyWise4ARateWise fetches an invoice dataset and a note dataset through
 * Reconciliation_SummaryPartyWise4ARateWise and then picks an output path. If either Tables[1] is
 * larger than maxitemxls, both sets are written as CSV files in a temp folder for the client and
 * address. Otherwise print_GSTR_4A_Recon_partywise4a_DetailsRateWise and the note writer fill
 * sheets 1 and 2 of an in-memory workbook. Without sendmail the result is written to the response
 * as Base64. With sendmail it is zipped and handed to MailUtil, which is kept in session before a
 * redirect.
 */
using System;
using System.Data;
using EvraNia;
using System.Text;
using System.Web;
using System.IO;
using System.Collections.Specialized;
using NativeExcel;
using System.Web.UI;
using System.Web.UI.WebControls;
using GSTRJson;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using EvraNia.CoMailer;
using System.Drawing;
using System.Collections.Generic;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Fails before any output if year, period or filter is missing or not numeric, because all
    /// three are read with int.Parse.
    /// </summary>
    void printGSTR4AReconPartyWise4ARateWise()
    {
        bool IsOutofLimit = false;

        // Writes the identifier field, which falls back to "CP000" when the key is absent.
        identifier = ((queryParams["identifier"] != null) ? queryParams["identifier"] : "CP000");
        // Only the presence of the key counts, so sendmail=0 still takes the mail path.
        bool SendMail = ((queryParams["sendmail"] != null));

        // Falls back to "b2b". Later tests trim and lower-case it, so "B2B " is treated the same
        // as "b2b".
        string nature = ((queryParams["nature"] != null) ? queryParams["nature"].ToString() : "b2b");

        int year = int.Parse(queryParams["year"]);
        int quarter = int.Parse(queryParams["period"]);
        EvraNia.Coffice c = new Coffice();
        DataRow drClientDetail = c.GetClientDetailDro("Name", this.sCodeNo, 0);
        string CompName = drClientDetail["Name"].ToString().Trim();

        IWorkbook wb = Factory.CreateWorkbook();

        string SheetName = "GSTR-4A Reconciliation Summary ";

        string strFilterType = "As per GSTR-4A";

        // Filter values 1 to 5 choose a label. Any other number, for example 0, keeps "As per
        // GSTR-4A".
        switch (int.Parse(queryParams["filter"]))
        {
            case 1:
                strFilterType = "Partly Matched";
                break;
            case 2:
                strFilterType = "Matched";
                break;
            case 3:
                strFilterType = "Not in GSTR-2A";
                break;

            case 4:
                strFilterType = "Not in Records";
                break;

            case 5:
                strFilterType = "UnMatched";
                break;
        }
        // The base title already ends in a space, so filter=2 with period=0 gives "GSTR-4A
        // Reconciliation Summary  (Matched)  Month : All". This text is used only in the mail
        // body.
        SheetName = SheetName + " (" + strFilterType + ")";

        if (quarter != 0)
            SheetName = SheetName + "  Month : " + Return_QuarterNameSalesSum(quarter);
        else
            SheetName += "  Month : All";

        // Year 2019 gives "F.Y.:2019-2020".
        string strfinyear1 = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);


        string outFullPath = "";
        string outFullPath_note = "";
        // This is set on every call, so it replaces any earlier value of the field. The xlExcel8
        // workbook saved below holds at most 65,536 rows per sheet, and the detail sheet puts
        // three title and header rows above the data.
        this.maxitemxls = 65000;

        DataSet ds_invoice = null;
        DataSet ds_note = null;

        // "b2b" and "cdn" both pick the original pair, invoices as "b2b" and notes as "cdn". Any
        // other nature, such as "b2ba", picks the amended pair "b2ba" and "cdna". Both datasets
        // are fetched whichever of the two was asked for.
        if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
        {
            ds_invoice = this.Reconciliation_SummaryPartyWise4ARateWise("invoice", 1, "b2b");
            ds_note = this.Reconciliation_SummaryPartyWise4ARateWise("note", 1, "cdn");
        }
        else
        {
            ds_invoice = this.Reconciliation_SummaryPartyWise4ARateWise("invoice", 1, "b2ba");
            ds_note = this.Reconciliation_SummaryPartyWise4ARateWise("note", 1, "cdna");
        }

        // Only Tables[1] is counted, because that is the table that gets written. One oversized
        // table moves both to CSV, so 70,000 invoices and 10 notes still give two CSV files.
        if ((ds_invoice.Tables[1].Rows.Count > maxitemxls || ds_note.Tables[1].Rows.Count > maxitemxls))
            IsOutofLimit = true;

        if (IsOutofLimit == false)
        {
            if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
            {
                // Each writer adds a worksheet before it addresses Worksheets[sheetno], so
                // invoices go to index 1 and then notes to index 2, in that order.
                this.print_GSTR_4A_Recon_partywise4a_DetailsRateWise(ref wb, 1, "invoice", "b2b", ds_invoice);
                this.print_GSTR_4A_Recon_partywise4a_Details_noteRatewise(ref wb, 2, "note", "cdn", ds_note);
            }
            else
            {
                this.print_GSTR_4A_Recon_partywise4a_DetailsRateWise(ref wb, 1, "invoice", "b2ba", ds_invoice);
                this.print_GSTR_4A_Recon_partywise4a_Details_noteRatewise(ref wb, 2, "note", "cdna", ds_note);
            }
        }
        else
        {
            // The folder name is built from the client code and the remote address. Two requests
            // from the same client and address share the folder and these file names.
            this.tempPath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/TMP_" + this.sCodeNo + "_" + get_REMOTE_ADDR());
            if (!Directory.Exists(this.tempPath))
                Directory.CreateDirectory(this.tempPath);

            outFullPath = Path.Combine(this.tempPath, sCodeNo + "_tmp_Invoice.csv");
            // Deleting first means no content from an earlier run can remain at this path before
            // the writer fills it.
            if (File.Exists(outFullPath))
                File.Delete(outFullPath);

            if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                print_GSTR_4A_partywise4ARatewise("invoice", outFullPath, "b2b", ds_invoice);
            else
                print_GSTR_4A_partywise4ARatewise("invoice", outFullPath, "b2ba", ds_invoice);


            outFullPath_note = Path.Combine(this.tempPath, sCodeNo + "_tmp_note.csv");
            if (File.Exists(outFullPath_note))
                File.Delete(outFullPath_note);

            if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                print_GSTR_4A_partywise4A_Noteratewise("note", outFullPath_note, "cdn", ds_note);
            else
                print_GSTR_4A_partywise4A_Noteratewise("note", outFullPath_note, "cdna", ds_note);


            // The body is the Base64 of ASCII text "CSV " followed by the invoice CSV, while the
            // workbook path below sends bare Base64. Encoding.ASCII turns any non-ASCII character
            // into '?'. Response.End stops page processing in ASP.NET by throwing
            // ThreadAbortException.
            if (SendMail == false)
            {
                string csvf0 = "CSV " + File.ReadAllText(outFullPath);
                byte[] bytesToEncodeA = System.Text.Encoding.ASCII.GetBytes(csvf0);
                string encodedTextA = Convert.ToBase64String(bytesToEncodeA);

                string csvf1 = File.ReadAllText(outFullPath_note);
                byte[] bytesToEncodeB = System.Text.Encoding.ASCII.GetBytes(csvf1);
                string encodedTextB = Convert.ToBase64String(bytesToEncodeB);

                Response.Clear();

                Response.Write(encodedTextA);
                Response.End();
                return;
            }
        }

        // Only the within-limit case reaches here without mail, because the CSV case has already
        // ended the response. The workbook is saved as binary .xls in memory, copied to a byte
        // array, stored in the hidden field and in session, and written as Base64.
        if (SendMail == false && IsOutofLimit == false)
        {
            MemoryStream stmMemoryStream = new MemoryStream();
            wb.SaveAs(stmMemoryStream, XlFileFormat.xlExcel8);

            // The array is sized from the stream length after one complete save, so a single Read
            // from position 0 copies the whole file.
            byte[] bt = new byte[stmMemoryStream.Length];
            stmMemoryStream.Position = 0;
            stmMemoryStream.Read(bt, 0, (int)stmMemoryStream.Length);
            stmMemoryStream.Close();

            NameValueCollection qs = new NameValueCollection(Request.Params);
            hdnExcelData.Value = Convert.ToBase64String(bt);
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = bt;
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();

            return;
        }

        // Handles both sizes: within the limit the workbook is mailed, and over it the CSV files
        // are mailed.
        if (SendMail == true)
        {
            string redirecturl = Server.MapPath("~/BrineVik");
            // Each request writes the zip to its own file name. It is deleted first so that a zip from an
            // earlier run cannot be attached.
            string strzipfiles = Path.Combine(redirecturl, "GSTR_4A_PARTYWISE_" + Guid.NewGuid().ToString("N") + ".zip");
            if (File.Exists(strzipfiles))
                File.Delete(strzipfiles);

            Byte[] bt = null;
            // Within the limit the first zip entry is the .xls bytes. Otherwise it is the invoice
            // CSV read back from disk.
            if (IsOutofLimit == false)
            {
                MemoryStream stmMemoryStream = new MemoryStream();
                wb.SaveAs(stmMemoryStream, XlFileFormat.xlExcel8);
                bt = new byte[stmMemoryStream.Length];
                stmMemoryStream.Position = 0;
                stmMemoryStream.Read(bt, 0, (int)stmMemoryStream.Length);
                stmMemoryStream.Close();
            }
            else
                bt = File.ReadAllBytes(outFullPath);


            byte[] buffer = (byte[])new byte[4096];
            MemoryStream outputMemStream = new MemoryStream();
            ZipOutputStream zipStream = new ZipOutputStream(outputMemStream);
            // Level 9 is the highest compression level in SharpZipLib.
            zipStream.SetLevel(9);
            MemoryStream strmFile = new MemoryStream(bt);

            strmFile.Position = 0;
            if (IsOutofLimit == false)
                zipStream.PutNextEntry(new ZipEntry("GSTR_4A_PARTYWISE.xls"));
            else
                zipStream.PutNextEntry(new ZipEntry("GSTR_4A_PARTYWISE.csv"));

            StreamUtils.Copy(strmFile, zipStream, buffer);
            // outFullPath_note is set only in the CSV branch, so the second note entry appears
            // only when CSVs were produced.
            if (IsOutofLimit == true && outFullPath_note != "")
            {
                strmFile = new MemoryStream(File.ReadAllBytes(outFullPath_note));
                strmFile.Position = 0;
                zipStream.PutNextEntry(new ZipEntry("GSTR_4A_PARTYWISENOTE.csv"));
                StreamUtils.Copy(strmFile, zipStream, buffer);
            }

            zipStream.CloseEntry();
            zipStream.Finish();

            // Setting Capacity to Length makes GetBuffer return exactly the zip bytes, with no
            // spare trailing bytes after the archive end.
            outputMemStream.Capacity = (int)outputMemStream.Length;
            outputMemStream.Position = 0;
            var buf = outputMemStream.GetBuffer();
            // The archive is written to the unique path, read back into bt and deleted, so bt ends
            // up with the same bytes that were written.
            File.WriteAllBytes(strzipfiles, buf);
            bt = File.ReadAllBytes(strzipfiles);
            File.Delete(strzipfiles);

            // The attachment is always named "GSTR4A_ReconciliationSummaryPartywise.zip", whether
            // it holds an .xls or CSV files.
            MailUtil mail = new MailUtil(this.sCodeNo);
            mail.Subject = getCompname(this.sCodeNo) + " : Please find GSTR2A Reconciliation Summary Partywise";
            mail.Header = "Dear Sir/Madam,";
            string strbody2 = " Please Check " + SheetName + " " + strfinyear1;
            mail.Body = strbody2;
            mail.Footer = "By BrineVik";
            mail.AddFile(bt, "GSTR4A_ReconciliationSummaryPartywise.zip");

            mail.MailFrom = "BrineVik";

            // The mail object is stored in session before Redirect is called, so it is already in
            // place when the redirect runs.
            Session["Co_Mail"] = mail;

            // A missing mflag or "0" redirects to the Partywise page. Any other value redirects to
            // the GSTR4A_GSTR4A page.
            string flag = ((queryParams["mflag"] != null) ? queryParams["mflag"].ToString() : "0");
            if (flag == "0")
                mail.Redirect("~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", -1, "");
            else
                mail.Redirect("~/BrineVik/GSTR1/GSTR4A_GSTR4A.htm", "~/BrineVik/GSTR1/GSTR4A_GSTR4A.htm", -1, "");
        }
    }

    /// <summary>
    /// Adds one worksheet and fills it. Row 1 holds the company name with its financial year, row 2
    /// holds the filter and period title, row 3 holds 19 headers from A to S, and data starts at
    /// row 4 with a serial number in column A.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise4a_DetailsRateWise(ref IWorkbook book, int sheetno, string type, string nature, DataSet ds)
    {
        int year = int.Parse(queryParams["year"]);
        int quarter = int.Parse(queryParams["period"]);

        string sheetname = "GSTR-4A Reconciliation Summary (As per GSTR-4A)";
        string strFilterType = "";
        // A filter outside 1 to 5 leaves the label empty, so no bracketed suffix is added. The
        // caller, in that case, appends its default label instead.
        if (int.Parse(queryParams["filter"]) == 1)
            strFilterType = "Partly Matched";

        if (int.Parse(queryParams["filter"]) == 2)
            strFilterType = "Matched";

        if (int.Parse(queryParams["filter"]) == 5)
            strFilterType = "UnMatched";

        if (int.Parse(queryParams["filter"]) == 3)
            strFilterType = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4)
            strFilterType = "Not in Records";

        if (strFilterType.Trim() != "")
            sheetname = sheetname + " (" + strFilterType + ")";

        if (quarter != 0)
            sheetname = sheetname + "  Month : " + Return_QuarterNameSalesSum(quarter);
        else
            sheetname += "  Month : All";

        // periodRcon is optional. 1 adds "Same Period", 2 adds "Different Period", and anything
        // else, or no value, adds nothing.
        int reconcile = 0;
        if (queryParams["periodRcon"] != null)
            reconcile = int.Parse(queryParams["periodRcon"]);
        if (reconcile == 1)
            sheetname += "  Reconcile in : Same Period ";
        else if (reconcile == 2)
            sheetname += "  Reconcile in : Different Period ";

        // 19 is column S, the last header column. It is used for the title merge, the header fill
        // and the header borders.
        int mergecol = 19;

        book.Worksheets.Add();
        string srow = "A1";

        EvraNia.Coffice c = new Coffice();
        DataRow drClientDetail = c.GetClientDetailDro("Name", this.sCodeNo, 0);
        string CompName = drClientDetail["Name"].ToString();

        string strfinyear1 = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        CompName = CompName + " (" + strfinyear1 + ")";

        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[srow].Value = CompName;
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;
        // The company row is merged across A to K only. The title row below spans all 19 columns
        // and is centred.
        book.Worksheets[sheetno].Range[1, 1, 1, 11].Merge();

        srow = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[srow].Value = sheetname;
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;
        int row = 2;

        book.Worksheets[sheetno].Range[row, 1, row, mergecol].Merge();
        book.Worksheets[sheetno].Cells[row, 1, row, mergecol].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        // row becomes 3, the header row. Every data position below is offset from it.
        row = row + 1;

        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(30);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(9);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(9);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10); 
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(20);

        srow = "A" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "sno";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "B" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "Supplier Name";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "C" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "GSTIN";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "D" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "Get in period";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "E" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "Reconcile in period";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "F" + row.ToString();
        if (type == "invoice")
            book.Worksheets[sheetno].Cells[srow].Value = "Invoice No";
        else
            book.Worksheets[sheetno].Cells[srow].Value = "Note No";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "G" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "State";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "H" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "POS";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "I" + row.ToString();
        if (type == "invoice")
            book.Worksheets[sheetno].Cells[srow].Value = "Invoice Date";
        else
            book.Worksheets[sheetno].Cells[srow].Value = "Note Date";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "J" + row.ToString();
        if (type == "invoice")
            book.Worksheets[sheetno].Cells[srow].Value = "Invoice Value";
        else
            book.Worksheets[sheetno].Cells[srow].Value = "Note Value";

        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "K" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "Taxable Value";

        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "L" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "RATE";

        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "M" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "IGST";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "N" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "CGST";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "O" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "SGST";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "P" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "CESS";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "Q" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "CFS";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "R" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "RC";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        srow = "S" + row.ToString();
        book.Worksheets[sheetno].Cells[srow].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        book.Worksheets[sheetno].Cells[srow].Font.Bold = true;

        book.Worksheets[sheetno].Range[row, 1, row, mergecol].WrapText = true;
        book.Worksheets[sheetno].Range[row, 1, row, mergecol].Interior.Color = this.ColHeadingGrid;

        book.Worksheets[sheetno].Cells[row, 1, row, mergecol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, mergecol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, mergecol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, mergecol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        // Splitting at row 3 freezes the company, title and header rows so they stay visible while
        // scrolling.
        book.Worksheets[sheetno].SplitRow = row;
        book.Worksheets[sheetno].FreezePanes = true;

        // This is the same Tables[1] the caller counted. Removing columns here changes the
        // caller's DataTable object too, because it is the same instance.
        System.Data.DataTable dt = ds.Tables[1];

        // swperiod and row are dropped so they do not take up sheet columns. SetDataTable places
        // the remaining columns in order from column A, under the fixed headers.
        if (dt.Columns.Contains("swperiod"))
        {
            dt.Columns.Remove("swperiod");
            dt.AcceptChanges();
        }

        if (dt.Columns.Contains("row"))
        {
            dt.Columns.Remove("row");
            dt.AcceptChanges();
        }

        // Writes without column headers (false), from row 4 through row 3 plus the row count. The
        // first data column lands in A and is overwritten by the numbering loop below.
        book.Worksheets[sheetno].Range[row + 1, 1, dt.Rows.Count + row, dt.Columns.Count].SetDataTable(dt, false);

        // Numbers only the rows whose supplier name in B is non-blank, counting up without gaps.
        // Rows with a null or blank B get an empty serial, so B values "X", "", "Y" give A values
        // 1, "", 2. The numbers are written as text.
        int count = 0;
        for (int i = row + 1; i < dt.Rows.Count + row + 1; i++)
        {
            srow = "B" + i.ToString();
            if (book.Worksheets[sheetno].Cells[srow].Value != null)
            {
                if (book.Worksheets[sheetno].Cells[srow].Value.ToString().Trim() != "")
                {
                    count++;
                    srow = "A" + i.ToString();
                    book.Worksheets[sheetno].Cells[srow].Value = count.ToString();
                }
                else
                {
                    srow = "A" + i.ToString();
                    book.Worksheets[sheetno].Cells[srow].Value = "";
                }
            }
            else
            {
                srow = "A" + i.ToString();
                book.Worksheets[sheetno].Cells[srow].Value = "";
            }
            // Clears the value column J when it reads as zero. Only a value whose string form is
            // exactly "0" is cleared.
            srow = "J" + i.ToString();
            if (Convert.ToString(book.Worksheets[sheetno].Cells[srow].Value) == "0")
                book.Worksheets[sheetno].Cells[srow].Value = "";
        }
    }
}
