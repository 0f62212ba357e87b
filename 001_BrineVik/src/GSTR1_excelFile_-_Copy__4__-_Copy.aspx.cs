/*
 * Builds GSTR-4A reconciliation reports for the client in sCodeNo from query-string settings. The
 * driver creates a NativeExcel workbook and fills sheet 1 with invoices and sheet 2 with notes,
 * choosing the Format22 or Format2 builders by filter and the data set by nature. It then either
 * writes the workbook to the response as base64 text or zips it and hands it to a mailer kept in
 * session before redirecting. The note-sheet builder prints one row per distinct invid/period
 * pair, taking the row whose source is 'gstn'. A separate method writes the same kind of note
 * records to a CSV file at a given path through write_csvfile.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using EvraNia;
using GstReporting;
using System.IO;
using System.Web.UI.HtmlControls;
using NativeExcel;
using System.Drawing;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Adds a worksheet, names it stype and writes a header block in rows 1–3 and column headings
    /// in row 4. It then writes data rows from Reconciliation_SummaryRecordWise(stype, nature). It
    /// writes through Worksheets[sheetno] right after Worksheets.Add, so sheetno must be the index
    /// of the new sheet; the driver calls this with 2 after building sheet 1.
    /// </summary>
    private void print_GSTR_4A_Recon_recordwise_Format22DetailNote(ref IWorkbook book, string stype, int sheetno, string nature)
    {
        // Int32.Parse throws if year or period is missing or not a number; unlike nature in the
        // driver, no defaults are applied.
        int year = Int32.Parse(queryParams["year"]);
        int period = Int32.Parse(queryParams["period"]);

        string ctin = queryParams["ctin"].ToString();
        string cname = queryParams["cname"].ToString();
        string title = "GSTR-4A Reconciliation Summary";

        string one = "";
        // Each check parses filter again. Codes outside 1–5 leave one empty, so no label is added.
        // Example: filter=3 gives "GSTR-4A Reconciliation Summary (Not in GSTR-4A)".
        if (Int32.Parse(queryParams["filter"]) == 1) one = "Partly Matched";
        if (Int32.Parse(queryParams["filter"]) == 2) one = "Matched";
        if (Int32.Parse(queryParams["filter"]) == 5) one = "UnMatched";
        if (Int32.Parse(queryParams["filter"]) == 3) one = "Not in GSTR-4A";
        if (Int32.Parse(queryParams["filter"]) == 4) one = "Not in Records";


        if (one.Trim() != "") title += " (" + one + ")";

        // A period of 0 means all months; any other value is turned into a month name by
        // Return_MonName.
        if (period != 0)
        {
            GstReporting.clspcommon xcom = new GstReporting.clspcommon();
            title += "  Month : " + xcom.Return_MonName(period);
        }
        else
        {
            title += "  Month : All";
        }

        // 15 columns span A to O: row 1 is merged across all of them, and the heading row's fill
        // and borders cover the same span.
        int cols = 15;
        DataSet dsgstr3b = null;
        dsgstr3b = Reconciliation_SummaryRecordWise(stype, nature);

        string cellno = "";
        string strcell = "";


        book.Worksheets.Add();
        cellno = "A1";

        EvraNia.Coffice com = new Coffice();
        System.Data.DataRow mm = com.GetClientDetailDro("Name", sCodeNo, 0);
        string bnamefull = mm["Name"].ToString();
        // The financial year runs from year to year + 1, so year 2023 gives "F.Y.:2023-2024",
        // which is appended to the client name.
        string finperiods = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        bnamefull = bnamefull + " (" + finperiods + ")";


        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellno].Value = bnamefull;
        book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
        // Row 1 is merged across A–O, while row 2 is split: A–E hold the title and F–N hold the
        // party name with its GSTIN.
        book.Worksheets[sheetno].Range[1, 1, 1, cols].Merge();


        cellno = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellno].Value = title;
        book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 1, 2, 5].Merge();

        cellno = "F2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellno].Value = cname + " ( " + ctin + " )";
        book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 6, 2, 14].Merge();


        // The same heading colour fills the row-3 band and the row-4 headings.
        Color front = ColHeadingGrid;

        cellno = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellno].Value = "As per GSTR-4A";
        book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
        // Row 3 is a centred banner across A–N only, so column O is left outside the band.
        book.Worksheets[sheetno].Range[3, 1, 3, 14].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[3, 1, 3, 14].Merge();
        book.Worksheets[sheetno].Range[3, 1, 3, 14].Interior.Color = front;


        int rr = 4;
        // Columns J–M get width 0, which hides the IGST, CGST, SGST and CESS amounts; they are
        // still written, and their sum shows in column I.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(PeriodWid);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(19);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(15);

        // Column headings go in row 4; rr is the running sheet row and moves to 5 once the heading
        // row is styled.
        cellno = "A" + rr.ToString();
        book.Worksheets[sheetno].Cells[cellno].Value = "Sr";
        cellno = "B" + rr.ToString();
        book.Worksheets[sheetno].Cells[cellno].Value = "Period";
        cellno = "C" + rr.ToString();
        book.Worksheets[sheetno].Cells[cellno].Value = "Note No";
        book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cellno = "D" + rr.ToString();
        book.Worksheets[sheetno].Cells[cellno].Value = "POS";
        cellno = "E" + rr.ToString();
        book.Worksheets[sheetno].Cells[cellno].Value = "Note Date";
        book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cellno = "F" + rr.ToString();
        book.Worksheets[sheetno].Cells[cellno].Value = "Note Type";
        book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cellno = "G" + rr.ToString();
        book.Worksheets[sheetno].Cells[cellno].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cellno = "H" + rr.ToString();
        book.Worksheets[sheetno].Cells[cellno].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cellno = "I" + rr.ToString();
        book.Worksheets[sheetno].Cells[cellno].Value = "TAX";
        book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cellno = "J" + rr.ToString();
        book.Worksheets[sheetno].Cells[cellno].Value = "IGST";
        cellno = "K" + rr.ToString();
        book.Worksheets[sheetno].Cells[cellno].Value = "CGST";
        cellno = "L" + rr.ToString();
        book.Worksheets[sheetno].Cells[cellno].Value = "SGST";
        cellno = "M" + rr.ToString();
        book.Worksheets[sheetno].Cells[cellno].Value = "CESS";
        cellno = "N" + rr.ToString();
        book.Worksheets[sheetno].Cells[cellno].Value = "RC";

        cellno = "O" + rr.ToString();
        book.Worksheets[sheetno].Cells[cellno].Value = "Remark/Matching Criteria";


        book.Worksheets[sheetno].Range[rr, 1, rr, cols].Interior.Color = front;
        book.Worksheets[sheetno].Range[rr, 1, rr, cols].WrapText = true;
        book.Worksheets[sheetno].Cells[rr, 1, rr, cols].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rr, 1, rr, cols].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rr, 1, rr, cols].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rr, 1, rr, cols].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        // Splitting at row 4 and freezing panes keeps the header and heading rows in view while
        // the data scrolls.
        book.Worksheets[sheetno].SplitRow = rr;
        book.Worksheets[sheetno].FreezePanes = true;
        rr += 1;
        // These are overwritten for each printed row, not added across rows, so ad_tax is the tax
        // of the current row only.
        decimal ad_csamt = 0;
        decimal ad_iamt = 0;
        decimal ad_camt = 0;
        decimal ad_samt = 0;
        decimal ad_tax = 0;

        int aa = 0;


        int sn = 0;

        // ToTable with distinct set to true keeps each invid/period pair once. Each pair becomes
        // one sheet row, numbered by sn in the order the pairs appear.
        System.Data.DataTable aed = dsgstr3b.Tables[0].DefaultView.ToTable(true, new string[] {  "invid","period" });       
        string hsnin = "";
        string speriods = "";
        string swperiods = "";
        int nn = 0;

        for (aa = 0; aa < aed.Rows.Count; aa++)
        {
            hsnin = aed.Rows[aa]["invid"].ToString();
            speriods = aed.Rows[aa]["period"].ToString();
            sn = sn + 1;
            cellno = "A" + rr.ToString();
            book.Worksheets[sheetno].Cells[cellno].Value = sn.ToString();

            nn = 0;
            swperiods = "";

            string id = "";

            // The filter picks the rows for this pair whose source is 'gstn'. invid and period are
            // inserted without quotes, so they are compared as numbers.
            id = "invid = " + hsnin + " and period = " + speriods + "and source = 'gstn'";

            DataRow[] drs = null;
            drs = dsgstr3b.Tables[0].Select(id, "");
            // When no 'gstn' row matches, only the serial number is written for this pair. The row
            // still advances, so it stays blank apart from Sr. Only the first match, drs[0], is
            // printed.
            if (drs.Length > 0)
            {
                nn = 0;
                swperiods = drs[nn]["swperiod"].ToString();

                cellno = "B" + rr.ToString();
                // The Period cell is the month text made from swperiod, then a comma and the
                // source_year value.
                strcell = getMonthshortFirstThree(swperiods) + "," + drs[nn]["source_year"].ToString();
                // The fourth argument is 0 for the text columns on this sheet and 1 for the amount
                // columns.
                print_excelValueMultiplesheet(ref book, cellno, strcell, 0, false, sheetno);


                cellno = "C" + rr.ToString();
                strcell = drs[nn]["inum"].ToString();
                print_excelValueMultiplesheet(ref book, cellno, strcell, 0, false, sheetno);


                cellno = "D" + rr.ToString();
                strcell = gststatenamebygstcode( drs[nn]["pos"].ToString());
                print_excelValueMultiplesheet(ref book, cellno, strcell, 0, false, sheetno);

                cellno = "E" + rr.ToString();
                strcell = drs[nn]["idt"].ToString();
                // An empty idt is left blank. Any other value must parse as a date or
                // Convert.ToDateTime throws; for example, 5 March 2024 prints as 05-Mar-24.
                if (strcell.Trim() != "") strcell = Convert.ToDateTime(strcell).ToString("dd-MMM-yy");
                print_excelValueMultiplesheet(ref book, cellno, strcell, 0, false, sheetno);

                cellno = "F" + rr.ToString();
                strcell = GetDebitCredit(drs[nn]["ntty"].ToString());             
                print_excelValueMultiplesheet(ref book, cellno, strcell, 0, false, sheetno);

                cellno = "G" + rr.ToString();
                strcell = drs[nn]["val"].ToString();
                print_excelValueMultiplesheet(ref book, cellno, strcell, 1, false, sheetno);


                cellno = "H" + rr.ToString();
                strcell = drs[nn]["txval"].ToString();
                print_excelValueMultiplesheet(ref book, cellno, strcell, 1, false, sheetno);

                cellno = "J" + rr.ToString();
                strcell = drs[nn]["iamt"].ToString();
                // The cell receives the raw text, while CDec turns the same value into a decimal
                // for the tax total.
                ad_iamt = CDec(drs[nn]["iamt"].ToString());
                print_excelValueMultiplesheet(ref book, cellno, strcell, 1, false, sheetno);

                cellno = "K" + rr.ToString();
                strcell = drs[nn]["camt"].ToString();
                ad_camt = CDec(drs[nn]["camt"].ToString());
                print_excelValueMultiplesheet(ref book, cellno, strcell, 1, false, sheetno);

                cellno = "L" + rr.ToString();
                strcell = drs[nn]["samt"].ToString();
                ad_samt = CDec(drs[nn]["samt"].ToString());
                print_excelValueMultiplesheet(ref book, cellno, strcell, 1, false, sheetno);

                cellno = "M" + rr.ToString();
                strcell = drs[nn]["csamt"].ToString();
                ad_csamt = CDec(drs[nn]["csamt"].ToString());
                print_excelValueMultiplesheet(ref book, cellno, strcell, 1, false, sheetno);



                ad_tax = ad_iamt + ad_camt + ad_samt +ad_csamt;
                cellno = "I" + rr.ToString();
                strcell = ad_tax.ToString();
                print_excelValueMultiplesheet(ref book, cellno, strcell, 1, false, sheetno);

                cellno = "N" + rr.ToString();
                strcell = getYesNo(drs[nn]["rchrg"].ToString());
                print_excelValueMultiplesheet(ref book, cellno, strcell, 0, false, sheetno);

                cellno = "O" + rr.ToString();
                strcell = drs[nn]["remark"].ToString();
                print_excelValueMultiplesheet(ref book, cellno, strcell, 0, false, sheetno);
            }

            // rr moves on for every pair, whether or not a 'gstn' row was found.
            rr += 1;            

        }
    }

    /// <summary>
    /// Reads the report options, builds a two-sheet workbook (invoices on sheet 1, notes on sheet
    /// 2) and delivers it either as a download or by email.
    /// </summary>
    private void print_GSTR_4A_Recon_recordwise_Format2()
    {
        string nature = "b2b";
        // nature defaults to "b2b". "b2b" or "cdn" in any case and with surrounding spaces select
        // the b2b/cdn data; any other value selects b2ba/cdna.
        if (queryParams["nature"] != null) nature = queryParams["nature"].ToString();


        bool lg;
        lg = false;
        // Only the presence of sendmail or mailgrid matters; their values are never read. sendmail
        // switches delivery to email, and mailgrid picks the redirect page.
        if (queryParams["sendmail"] != null) lg = true;

        bool mailgrid;
        mailgrid = false;
        if (queryParams["mailgrid"] != null) mailgrid = true;

        string emailid = "";
        if (queryParams["Emailid"] != null) emailid = queryParams["Emailid"].ToString();

        IWorkbook book = Factory.CreateWorkbook();
        string title = "GSTR-4A Reconciliation Summary";
        int year = Int32.Parse(queryParams["year"]);
        string finall = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        if (book != null)
        {
            // Filter 4 (Not in Records) uses the Format22 builders. Every other filter uses the
            // Format2 builders, with the same sheet order and the same data sets.
            if (Int32.Parse(queryParams["filter"]) == 4)
            {
                if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                {
                    //invoice
                    print_GSTR_4A_Recon_recordwise_Format22Detail(ref book, "invoice", 1, "b2b");
                    //cn
                    print_GSTR_4A_Recon_recordwise_Format22DetailNote(ref book, "note", 2, "cdn");
                }
                else
                {
                    //invoice
                    print_GSTR_4A_Recon_recordwise_Format22Detail(ref book, "invoice", 1, "b2ba");
                    //cn
                    print_GSTR_4A_Recon_recordwise_Format22DetailNote(ref book, "note", 2, "cdna");
                }
            }
            else
            {
                if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                {
                    //invoice
                    print_GSTR_4A_Recon_recordwise_Format2Detail(ref book, "invoice", 1, "b2b");
                    //cn
                    print_GSTR_4A_Recon_recordwise_Format2DetailNote(ref book, "note", 2, "cdn");
                }
                else
                {
                    //invoice
                    print_GSTR_4A_Recon_recordwise_Format2Detail(ref book, "invoice", 1, "b2ba");
                    //cn
                    print_GSTR_4A_Recon_recordwise_Format2DetailNote(ref book, "note", 2, "cdna");
                }
            }


            // Download path: the workbook is saved in the Excel 97–95 format to memory and
            // base64-encoded. The text is written as the whole response body, and the raw bytes
            // and file name are also kept in session. Response.End stops further page processing.
            if (!lg)
            {
                Stream stream = new MemoryStream();
                book.SaveAs(stream, XlFileFormat.xlExcel9795);
                byte[] blob = new byte[stream.Length];
                stream.Position = 0;
                // A single Read is enough here because a MemoryStream returns all the requested
                // bytes at once.
                stream.Read(blob, 0, (int)stream.Length);
                stream.Close();
                hdnExcelData.Value = System.Convert.ToBase64String(blob);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = blob;
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
            }
            else
            {
                string paths = Server.MapPath("~/BrineVik");
                // A random GUID in "N" format (32 hex digits, no dashes) makes each zip file name
                // unique under ~/BrineVik.
                string sfilename = System.IO.Path.Combine(paths, "GSTR_4A_Recordwise_" + Guid.NewGuid().ToString("N") + ".zip");
                // The zip is written to a path of its own, so requests do not share one file.
                if (File.Exists(sfilename)) File.Delete(sfilename);

                Stream stream = new MemoryStream();
                book.SaveAs(stream, XlFileFormat.xlExcel9795);
                byte[] blob = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(blob, 0, (int)stream.Length);
                stream.Close();

                // The xls bytes become the single entry GSTR_4A_Recordwise.xls in an in-memory
                // zip. Level 9 is the highest compression level SharpZipLib offers.
                byte[] buffer = new byte[4096];
                MemoryStream outputMemStream = new MemoryStream();
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(outputMemStream);
                zipStream.SetLevel(9);
                MemoryStream aa = new MemoryStream(blob);
                aa.Position = 0;
                zipStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_4A_Recordwise.xls"));
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(aa, zipStream, buffer);
                zipStream.CloseEntry();
                zipStream.Finish();
                // Trimming Capacity to Length makes GetBuffer return exactly the written zip
                // bytes; without it the buffer could carry unused trailing bytes into the file.
                outputMemStream.Capacity = (int)outputMemStream.Length;
                outputMemStream.Position = 0;
                byte[] bb;
                bb = outputMemStream.GetBuffer();
                // The zip is written to disk, read back into blob and deleted, so from here on
                // blob holds the zip rather than the xls.
                File.WriteAllBytes(sfilename, bb);
                blob = File.ReadAllBytes(sfilename);
                File.Delete(sfilename);

                // The mailer is built for sCodeNo with a subject naming the company, a body giving
                // the title and financial year, and the zip attached. It is stored in
                // Session["Co_Mail"] before the redirect.
                EvraNia.CoMailer.MailUtil mailutil = new EvraNia.CoMailer.MailUtil(sCodeNo);
                mailutil.Subject = getCompname(sCodeNo) + " : Please find GSTR4A Reconciliation Summary Recordwise";
                mailutil.Header = "Dear Sir/Madam,";
                string test = " Please Check " + title + " " + finall;
                mailutil.Body = test;
                mailutil.Footer = "By BrineVik";

                mailutil.AddFile(blob, "GSTR4A_ReconciliationSummaryRecordwise.zip");
                mailutil.MailFrom = "BrineVik";


                Session["Co_Mail"] = mailutil;

                // Without mailgrid the redirect goes to the record-wise page, and with it to the
                // party-wise page; emailid is passed on as mailidsend.
                if (!mailgrid) mailutil.Redirect("~/BrineVik/GSTR1/GSTR4A_Reconciliation_Recordwise.htm", "~/BrineVik/GSTR1/GSTR4A_Reconciliation_Recordwise.htm", -1,"mailidsend=" + emailid);
                else mailutil.Redirect("~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", -1,"mailidsend=" + emailid);
            }
        }
    }


    /// <summary>
    /// Writes a CSV of note records from the first table of ds to mpath. Every line has 17 fields:
    /// the client name line, the title line, the headings, then one line per record.
    /// </summary>
    private void print_GSTR_4A_partywise4A_Note(string stype, string mpath, string nature, System.Data.DataSet ds)
    {

        int year = Int32.Parse(queryParams["year"]);
        int period = Int32.Parse(queryParams["period"]);


        // The title already contains "(As per GSTR-4A)", and the filter label and month are
        // appended after it in the same way as on the sheet.
        string title = "GSTR-4A Reconciliation Summary (As per GSTR-4A)";
        string one = "";

        if (Int32.Parse(queryParams["filter"]) == 1) one = "Partly Matched";
        if (Int32.Parse(queryParams["filter"]) == 2) one = "Matched";
        if (Int32.Parse(queryParams["filter"]) == 5) one = "UnMatched";
        if (Int32.Parse(queryParams["filter"]) == 3) one = "Not in GSTR-4A";
        if (Int32.Parse(queryParams["filter"]) == 4) one = "Not in Records";
    



        if (one.Trim() != "") title += " (" + one + ")";

        if (period != 0)
        {
            GstReporting.clspcommon xcom = new GstReporting.clspcommon();
            title += "  Month : " + xcom.Return_MonName(period);
        }
        else
        {
            title += "  Month : All";
        }

        int cols = 17;
        EvraNia.Coffice com = new EvraNia.Coffice();
        System.Data.DataRow mm = com.GetClientDetailDro("Name", sCodeNo, 0);
        string bnamefull = mm["Name"].ToString();
        string finperiods = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        bnamefull = bnamefull + " (" + finperiods + ")";

        // Creating and closing the file at once leaves an empty file at mpath, replacing any
        // earlier content, before write_csvfile adds lines.
        FileStream fs = System.IO.File.Create(mpath);
        fs.Close();

        // One array is reused for every line. It is reset to empty strings before each fill so no
        // value from the previous line leaks into fields left unset.
        string[] lada1a = new string[cols];

        int aa = 0;

        aa = 0;
        while (aa < cols) { lada1a[aa] = ""; aa++; }
        lada1a[0] = bnamefull;



        write_csvfile(lada1a, mpath);

        aa = 0;
        while (aa < cols) { lada1a[aa] = ""; aa++; }
        lada1a[0] = title;

        write_csvfile(lada1a, mpath);

        aa = 0;
        while (aa < cols) { lada1a[aa] = ""; aa++; }

        lada1a[0] = "sno";
        lada1a[1] = "Supplier Name";
        lada1a[2] = "GSTIN";
        lada1a[3] = "Period";
        lada1a[4] = "Note No";
        lada1a[5] = "State";
        lada1a[6] = "POS";
        lada1a[7] = "Note Date";
        lada1a[8] = "Note Type";
        lada1a[9] = "Note Value";
        lada1a[10] = "Taxable Value";
        lada1a[11] = "IGST";
        lada1a[12] = "CGST";
        lada1a[13] = "SGST";
        lada1a[14] = "CESS";
        lada1a[15] = "RC";
        lada1a[16] = "Remark/Matching Criteria";
        

        write_csvfile(lada1a, mpath);

        DataRow[] drs = null;
        // An empty filter selects every row, and the sort orders them by GSTIN, then note number,
        // then note date.
        drs = ds.Tables[0].Select("", "ctin,inum,idt");
        
        int sn = 0;
        string ros = "";
        for (int n = 0; n < drs.Length; n++)
        {
            aa = 0;
            while (aa < cols) { lada1a[aa] = ""; aa++; }

            sn = sn + 1;
            lada1a[0] = sn.ToString();
            lada1a[1] = drs[n]["cname"].ToString();
            lada1a[2] = drs[n]["ctin"].ToString();            
            // The period here comes from the period column alone, whereas the sheet builder uses
            // swperiod plus source_year.
            lada1a[3] = getMonthshortFirstThree(drs[n]["period"].ToString());
            lada1a[4] = drs[n]["inum"].ToString();
            lada1a[5] = gststatenamebygstcode(drs[n]["state_cd"].ToString());
            lada1a[6] = gststatenamebygstcode(drs[n]["pos"].ToString());
            ros = drs[n]["idt"].ToString();
            // Dates here use dd/MMM/yyyy, so 5 March 2024 becomes 05/Mar/2024, unlike the
            // dd-MMM-yy format on the sheet; text that is not a date throws.
            if (ros.Trim() != "") ros = Convert.ToDateTime(ros).ToString("dd/MMM/yyyy");
            lada1a[7] = ros;
            lada1a[8] = GetDebitCredit( drs[n]["ntty"].ToString());
            lada1a[9] = drs[n]["val"].ToString();
            lada1a[10] = drs[n]["txval"].ToString();
            lada1a[11] = drs[n]["iamt"].ToString();
            lada1a[12] = drs[n]["camt"].ToString();
            lada1a[13] = drs[n]["samt"].ToString();
            lada1a[14] = drs[n]["csamt"].ToString();
            // The reverse-charge flag is turned into text by getYesNo, and the remark is copied as
            // it stands.
            lada1a[15] = getYesNo(drs[n]["rchrg"].ToString());
            lada1a[16] = drs[n]["remark"].ToString();
            
            write_csvfile(lada1a, mpath);

        }

    }


}
