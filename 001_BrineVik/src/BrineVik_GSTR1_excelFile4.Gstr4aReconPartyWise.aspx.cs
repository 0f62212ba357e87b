/*
 * Builds a party-wise GSTR-4A reconciliation workbook and either returns it to the browser or
 * mails it as a zip. print_GSTR_4A_Recon_partywise reads the query parameters and picks either the
 * b2b/cdn pair or the b2ba/cdna pair of natures. For each nature it calls
 * print_GSTR_4A_Recon_partywise_Details, which adds one worksheet to the shared workbook passed by
 * ref and fills it from Reconciliation_SummaryPartyWise. Cell writes go through
 * print_excelValueMultiplesheet, which chooses text or numeric output. Reconciliation_Summary4A
 * separately loads a three-table summary dataset from a stored procedure.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvraNia.CommFunctions;
using GstReporting;
using System.IO;
using NativeExcel;
using System.Linq.Expressions;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using EvraNia.CoMailer;
using System.Drawing;
using GSTExtLib;
using System.Web.Configuration;
using EvraNia;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip.Compression;


public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Adds a worksheet and fills it, at index sheetno, with a title block, one header row and a
    /// group of rows for each distinct supplier GSTIN (ctin). The "filter" query parameter decides
    /// which rows each group gets. Filter 3 writes only the records row. Filter 4 writes only the
    /// GSTR-4A row. Any other value writes records, GSTR-4A and Difference rows followed by blank
    /// spacing.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Details(ref IWorkbook book, int sheetno, string type, string nature)
    {

        Color SandyBrown = System.Drawing.ColorTranslator.FromHtml("#fff2cc");
        Color LightBlue = System.Drawing.ColorTranslator.FromHtml("#e2efda");
        // int.Parse throws if "year", "period" or "filter" is missing or not numeric, so the query
        // string must carry all three.
        int fyear = int.Parse(queryParams["year"]);
        int period = int.Parse(queryParams["period"]);
        // The rows are expected to carry ctin, source, cnt, cname, val, txval, tax, filed and
        // remark columns. The source column holds 'soft', 'gstn' or 'unmatch', and the Select
        // calls below filter on those values.
        DataSet ds = Reconciliation_SummaryPartyWise(type, 0, nature);

        string s = "";
        string header = "GSTR-4A Reconciliation Summary";

        string filter = "";
        // Filter codes map to the labels appended to the title. Any code outside 1–5 leaves filter
        // empty, so the title gets no bracketed suffix.
        if (int.Parse(queryParams["filter"]) == 1) filter = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) filter = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) filter = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) filter = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) filter = "Not in Records";

        if (filter.Trim() != "") header += " (" + filter + ")";
        // A period of 0 means the whole year. Any other value is turned into a month name by
        // clspcommon.Return_MonName.
        if (period != 0)
        {
            clspcommon cc = new clspcommon();
            header += "  Month : " + cc.Return_MonName(period);
        }
        else
            header += "  Month : All";
        // t is the column count of the table, A through J, used for merges, borders and fills on
        // the header row.
        int t = 10;
        // The sheet is added before it is addressed by sheetno, so callers must pass indexes in
        // the order the sheets are created.
        book.Worksheets.Add();
        string r = "A1";
        EvraNia.Coffice c = new EvraNia.Coffice();
        DataRow dr = c.GetClientDetailDro("Name", sCodeNo, 0);
        string str = dr["Name"].ToString();
        // A fyear of 2023 gives "F.Y.:2023-2024", appended in brackets to the client name on row
        // 1.
        string yearstr = "F.Y.:" + fyear.ToString() + "-" + Convert.ToString(fyear + 1);
        str = str + " (" + yearstr + ")";
        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[r].Value = str;
        book.Worksheets[sheetno].Cells[r].Font.Bold = true;
        // Row 1, holding the client name and year, is merged across columns 1 to 11.
        book.Worksheets[sheetno].Range[1, 1, 1, 11].Merge();

        r = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[r].Value = header;
        book.Worksheets[sheetno].Cells[r].Font.Bold = true;

        int rows = 2;
        // Row 2, holding the report title, is merged across the t columns and centred.
        book.Worksheets[sheetno].Range[rows, 1, rows, t].Merge();
        book.Worksheets[sheetno].Cells[rows, 1, rows, t].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        rows++;

        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(7);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(30);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(30);

        // rows is 3 here, so the column headings go on row 3.
        r = "A" + rows.ToString();
        book.Worksheets[sheetno].Cells[r].Value = "sno";
        book.Worksheets[sheetno].Cells[r].Font.Bold = true;

        r = "B" + rows.ToString();
        book.Worksheets[sheetno].Cells[r].Value = "Source";
        book.Worksheets[sheetno].Cells[r].Font.Bold = true;

        r = "C" + rows.ToString();
        book.Worksheets[sheetno].Cells[r].Value = "Count";
        book.Worksheets[sheetno].Cells[r].Font.Bold = true;

        r = "D" + rows.ToString();
        book.Worksheets[sheetno].Cells[r].Value = "Supplier Name";
        book.Worksheets[sheetno].Cells[r].Font.Bold = true;

        r = "E" + rows.ToString();
        book.Worksheets[sheetno].Cells[r].Value = "GSTIN";
        book.Worksheets[sheetno].Cells[r].Font.Bold = true;

        r = "F" + rows.ToString();
        book.Worksheets[sheetno].Cells[r].Value = "Invoice Value";
        book.Worksheets[sheetno].Cells[r].Font.Bold = true;

        r = "G" + rows.ToString();
        book.Worksheets[sheetno].Cells[r].Value = "Taxable Value";
        book.Worksheets[sheetno].Cells[r].Font.Bold = true;

        r = "H" + rows.ToString();
        book.Worksheets[sheetno].Cells[r].Value = "Tax Value";
        book.Worksheets[sheetno].Cells[r].Font.Bold = true;

        r = "I" + rows.ToString();
        book.Worksheets[sheetno].Cells[r].Value = "Filing";
        book.Worksheets[sheetno].Cells[r].Font.Bold = true;

        r = "J" + rows.ToString();
        book.Worksheets[sheetno].Cells[r].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Cells[r].Font.Bold = true;

        book.Worksheets[sheetno].Cells[r].Font.Bold = true;
        book.Worksheets[sheetno].Range[rows, 1, rows, t].WrapText = true;
        book.Worksheets[sheetno].Range[rows, 1, rows, t].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[rows, 1, rows, t].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rows, 1, rows, t].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rows, 1, rows, t].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rows, 1, rows, t].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        // The split is placed at row 3 before rows is advanced. With FreezePanes this keeps the
        // name, title and heading rows visible while scrolling.
        book.Worksheets[sheetno].SplitRow = rows;
        book.Worksheets[sheetno].FreezePanes = true;
        rows++;

        // ToTable(true, ...) returns distinct ctin values, so each supplier gets one group even
        // when it has several source rows. Groups follow the order of first appearance.
        DataTable ds2 = ds.Tables[0].DefaultView.ToTable(true, new string[] { "ctin" });
        int k;
        int j = 0;
        string ctin = "";
        DataRow[] dr1 = null; int serial = 0;

        for (j = 0; j < ds2.Rows.Count; j++)
        {
            ctin = ds2.Rows[j]["ctin"].ToString();

            // Only the first matching row (k = 0) of each source is printed. ctin is placed inside
            // quotes in the filter expression, so its value must not contain a quote.
            dr1 = ds.Tables[0].Select("ctin = '" + ctin + "' and source = 'soft'", "");
            serial++;

            r = "A" + rows.ToString(); book.Worksheets[sheetno].Cells[r].Value = serial.ToString();
            // Filter 4 ("Not in Records") skips the records row entirely. Each other filter writes
            // it, and leaves it blank apart from the label when the supplier has no 'soft' row.
            if (int.Parse(queryParams["filter"]) != 4)
            {
                r = "B" + rows.ToString(); book.Worksheets[sheetno].Cells[r].Value = "As per Records";
                if (dr1.Length > 0)
                {
                    k = 0;
                    // The count arrives as text such as "5.00". Replacing ".00" gives "5", which
                    // is written as a string because mflag is 0.
                    r = "C" + rows.ToString(); s = dr1[k]["cnt"].ToString(); CDec(dr1[k]["cnt"].ToString()); print_excelValueMultiplesheet(ref book, r, s.Replace(".00", ""), 0, false, sheetno);
                    r = "D" + rows.ToString(); s = dr1[k]["cname"].ToString(); print_excelValueMultiplesheet(ref book, r, s, 0, false, sheetno);
                    r = "E" + rows.ToString(); s = dr1[k]["ctin"].ToString(); print_excelValueMultiplesheet(ref book, r, s, 0, false, sheetno);
                    // mflag 1 makes the helper write a decimal with the "#,##0.00" format, so
                    // values stay numeric in the sheet.
                    r = "F" + rows.ToString(); s = dr1[k]["val"].ToString(); print_excelValueMultiplesheet(ref book, r, s, 1, false, sheetno); CDec(dr1[k]["val"].ToString());
                    r = "G" + rows.ToString(); s = dr1[k]["txval"].ToString(); print_excelValueMultiplesheet(ref book, r, s, 1, false, sheetno); CDec(dr1[k]["txval"].ToString());
                    r = "H" + rows.ToString(); s = dr1[k]["tax"].ToString(); CDec(dr1[k]["tax"].ToString()); print_excelValueMultiplesheet(ref book, r, s, 1, false, sheetno);
                    r = "I" + rows.ToString(); s = dr1[k]["filed"].ToString(); print_excelValueMultiplesheet(ref book, r, s, 0, false, sheetno);
                    r = "J" + rows.ToString(); s = dr1[k]["remark"].ToString(); print_excelValueMultiplesheet(ref book, r, s, 0, false, sheetno);

                    // Highlighting covers columns A to I (t - 1) and is skipped under filter 3, so
                    // that view is printed unshaded.
                    if (int.Parse(queryParams["filter"]) != 3) book.Worksheets[sheetno].Range[rows, 1, rows, t - 1].Interior.Color = SandyBrown;
                    rows++;
                }
                // An empty slot is still reserved, keeping the records and GSTR-4A rows of a group
                // on fixed offsets.
                if (dr1.Length == 0) rows++;
            }
            // Filter 3 ("Not in GSTR-4A") skips the GSTR-4A row.
            if (int.Parse(queryParams["filter"]) != 3)
            {
                dr1 = ds.Tables[0].Select("ctin = '" + ctin + "' and source = 'gstn'", "");
                r = "B" + rows.ToString(); book.Worksheets[sheetno].Cells[r].Value = "As per GSTR-4A";

                if (dr1.Length > 0)
                {
                    k = 0;
                    r = "C" + rows.ToString(); s = dr1[k]["cnt"].ToString(); CDec(dr1[k]["cnt"].ToString()); print_excelValueMultiplesheet(ref book, r, s.Replace(".00", ""), 0, false, sheetno);
                    r = "D" + rows.ToString(); s = dr1[k]["cname"].ToString(); print_excelValueMultiplesheet(ref book, r, s, 0, false, sheetno);
                    r = "E" + rows.ToString(); s = dr1[k]["ctin"].ToString(); print_excelValueMultiplesheet(ref book, r, s, 0, false, sheetno);
                    r = "F" + rows.ToString(); s = dr1[k]["val"].ToString(); print_excelValueMultiplesheet(ref book, r, s, 1, false, sheetno); CDec(dr1[k]["val"].ToString());
                    r = "G" + rows.ToString(); s = dr1[k]["txval"].ToString(); print_excelValueMultiplesheet(ref book, r, s, 1, false, sheetno); CDec(dr1[k]["txval"].ToString());
                    r = "H" + rows.ToString(); s = dr1[k]["tax"].ToString(); CDec(dr1[k]["tax"].ToString()); print_excelValueMultiplesheet(ref book, r, s, 1, false, sheetno);
                    r = "I" + rows.ToString(); s = dr1[k]["filed"].ToString(); print_excelValueMultiplesheet(ref book, r, s, 0, false, sheetno);
                    r = "J" + rows.ToString(); s = dr1[k]["remark"].ToString(); print_excelValueMultiplesheet(ref book, r, s, 0, false, sheetno);

                    // Under filter 4 the GSTR-4A rows stand alone and are left unshaded, mirroring
                    // the records-row rule above.
                    if (int.Parse(queryParams["filter"]) != 4) book.Worksheets[sheetno].Range[rows, 1, rows, t - 1].Interior.Color = LightBlue;
                    rows++;
                }
                if (dr1.Length == 0) rows++;
            }
            // The Difference row appears only when both sides are shown, that is when the filter
            // is neither 3 nor 4.
            if (int.Parse(queryParams["filter"]) != 4 && int.Parse(queryParams["filter"]) != 3)
            {
                r = "B" + rows.ToString(); book.Worksheets[sheetno].Cells[r].Value = "Difference";
                book.Worksheets[sheetno].Cells[r].Font.Color = System.Drawing.Color.Red;
                book.Worksheets[sheetno].Cells[r].Font.Italic = true;
                book.Worksheets[sheetno].Cells[r].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
                // The 'unmatch' source supplies the differences. Name and GSTIN are left blank on
                // this row and each value is coloured red.
                dr1 = ds.Tables[0].Select("ctin = '" + ctin + "' and source = 'unmatch'", "");
                if (dr1.Length > 0)
                {
                    k = 0;
                    r = "C" + rows.ToString(); s = dr1[k]["cnt"].ToString(); CDec(dr1[k]["cnt"].ToString()); print_excelValueMultiplesheet(ref book, r, s.Replace(".00", ""), 0, false, sheetno); book.Worksheets[sheetno].Cells[r].Font.Color = System.Drawing.Color.Red;
                    r = "D" + rows.ToString(); s = "";                 print_excelValueMultiplesheet(ref book, r, s, 0, false, sheetno); book.Worksheets[sheetno].Cells[r].Font.Color = System.Drawing.Color.Red;
                    r = "E" + rows.ToString(); s = "";                 print_excelValueMultiplesheet(ref book, r, s, 0, false, sheetno); book.Worksheets[sheetno].Cells[r].Font.Color = System.Drawing.Color.Red;
                    r = "F" + rows.ToString(); s = dr1[k]["val"].ToString(); print_excelValueMultiplesheet(ref book, r, s, 1, false, sheetno); book.Worksheets[sheetno].Cells[r].Font.Color = System.Drawing.Color.Red; CDec(dr1[k]["val"].ToString());
                    r = "G" + rows.ToString(); s = dr1[k]["txval"].ToString(); print_excelValueMultiplesheet(ref book, r, s, 1, false, sheetno); CDec(dr1[k]["txval"].ToString()); book.Worksheets[sheetno].Cells[r].Font.Color = System.Drawing.Color.Red;
                    r = "H" + rows.ToString(); s = dr1[k]["tax"].ToString(); CDec(dr1[k]["tax"].ToString()); print_excelValueMultiplesheet(ref book, r, s, 1, false, sheetno); book.Worksheets[sheetno].Cells[r].Font.Color = System.Drawing.Color.Red;

                    rows++;
                }
                // This step always runs inside the block. With unmatch data the group ends after
                // one blank row from here plus one from the line below. Without it, this step only
                // moves past the label-only Difference row, leaving one blank row.
                rows++;
            }
            // Adds the spacing row between supplier groups, but only in the three-row layout.
            // Filters 3 and 4 pack single rows back to back.
            if (int.Parse(queryParams["filter"]) != 4  && int.Parse(queryParams["filter"]) != 3) rows++;
        }
    }

    /// <summary>
    /// Entry point for the report. It reads nature, sendmail, year, period and filter from
    /// queryParams, builds a two-sheet workbook, then streams it or mails it.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise()
    {
        // When no nature is given the b2b/cdn pair is used.
        string nature = "b2b";

        if (queryParams["nature"] != null) nature = queryParams["nature"].ToString();

        bool email = false;
        // Only the presence of "sendmail" matters. Any value, even an empty one, switches to the
        // e-mail path.
        if (queryParams["sendmail"] != null) email = true;

        int fyear = int.Parse(queryParams["year"]);
        int period = int.Parse(queryParams["period"]);

        IWorkbook book2 = Factory.CreateWorkbook();

        // The title and year built here feed only the e-mail body. The sheets build their own
        // copies.
        string header = "GSTR-4A Reconciliation Summary";

        string filter = "";
        if (int.Parse(queryParams["filter"]) == 1) filter = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) filter = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) filter = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) filter = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) filter = "Not in Records";

        if (filter.Trim() != "") header += " (" + filter + ")";
        if (period != 0)
        {
            clspcommon cc = new clspcommon();
            header += "  Month : " + cc.Return_MonName(period);
        }
        else
            header += "  Month : All";
        string yearstr = "F.Y.:" + fyear.ToString() + "-" + Convert.ToString(fyear + 1);

        if (book2 != null)
        {
            // "b2b" or "cdn" (case and spaces ignored) selects original invoices and notes. Any
            // other nature selects the amendment pair b2ba/cdna. Either way sheet 1 is "invoice"
            // and sheet 2 is "note".
            if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
            {
                print_GSTR_4A_Recon_partywise_Details(ref book2, 1, "invoice", "b2b");
                print_GSTR_4A_Recon_partywise_Details(ref book2, 2, "note", "cdn");
            }
            else
            {

                print_GSTR_4A_Recon_partywise_Details(ref book2, 1, "invoice", "b2ba");
                print_GSTR_4A_Recon_partywise_Details(ref book2, 2, "note", "cdna");
            }
            MemoryStream memStreamspr;
            byte[] excelBytespr;

            if (email == false)  // Not Send Email
            {
                memStreamspr = new MemoryStream();
                // The workbook is saved into memory and copied into a byte array sized to the
                // stream length. The stream is rewound first so Read starts at byte 0.
                book2.SaveAs(memStreamspr, (NativeExcel.XlFileFormat)2);

                excelBytespr = new byte[memStreamspr.Length];
                memStreamspr.Position = 0;
                memStreamspr.Read(excelBytespr, 0, (int)memStreamspr.Length);
                memStreamspr.Close();
                // The same bytes go out as Base64 in the hidden field and the response body. The
                // raw bytes are also kept in session under the keys below.
                hdnExcelData.Value = Convert.ToBase64String(excelBytespr);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = excelBytespr;
                Response.Clear();

                Response.Write(hdnExcelData.Value);
                // Response.End stops the rest of the page from adding output after the Base64
                // text.
                Response.End();
            }
            else
            {
                // The zip is only staged under ~/BrineVik. It is written, read back and deleted
                // within this request.
                string FolderPath = Server.MapPath("~/BrineVik");

                string xlpath = Path.Combine(FolderPath, "GSTR_4A_PARTYWISE_" + Guid.NewGuid().ToString("N") + ".zip");

                // The zip name is unique to this request, so concurrent runs never share the file.
                if (File.Exists(xlpath)) System.IO.File.Delete(xlpath);

                memStreamspr = new MemoryStream();
                book2.SaveAs(memStreamspr, (NativeExcel.XlFileFormat)2);

                byte[] excelBytespr2 = new byte[memStreamspr.Length];
                memStreamspr.Position = 0;
                memStreamspr.Read(excelBytespr2, 0, (int)memStreamspr.Length);
                memStreamspr.Close();

                byte[] buffer = new byte[4096];
                MemoryStream returnStream = new MemoryStream();
                ZipOutputStream zipSTr = new ZipOutputStream(returnStream);
                // Level 9 is SharpZipLib's highest compression setting.
                zipSTr.SetLevel(9);
                MemoryStream stream2 = new MemoryStream(excelBytespr2);
                stream2.Position = 0;

                zipSTr.PutNextEntry(new ZipEntry("GSTR_4A_PARTYWISE.xls"));
                // The workbook is copied into a single zip entry through the 4096-byte buffer.
                // CloseEntry and Finish must run before the stream is read, or the archive is
                // incomplete.
                StreamUtils.Copy(stream2, zipSTr, buffer);
                zipSTr.CloseEntry();
                zipSTr.Finish();
                // Trimming Capacity to Length makes GetBuffer return exactly the written bytes,
                // with no spare zero padding after the archive.
                returnStream.Capacity = (int)returnStream.Length;
                returnStream.Position = 0;
                byte[] Buffer = returnStream.GetBuffer();
                System.IO.File.WriteAllBytes(xlpath, Buffer);

                excelBytespr2 = System.IO.File.ReadAllBytes(xlpath);
                System.IO.File.Delete(xlpath);

                // The zipped bytes are attached to a MailUtil for this client code. The mail
                // object is put in session before Redirect.
                MailUtil oMail1 = new MailUtil(sCodeNo);

                oMail1.Subject = getCompname(sCodeNo) + " : Please find GSTR4A Reconciliation Summary Partywise";
                oMail1.Header = "Dear Sir/Madam,";

                // For period 0, filter 2 and year 2023 the body reads " Please Check GSTR-4A
                // Reconciliation Summary (Matched)  Month : All F.Y.:2023-2024".
                string body = " Please Check " + header + " " + yearstr;

                oMail1.Body = body;
                oMail1.Footer = "By BrineVik";
             
                oMail1.AddFile(excelBytespr2, "GSTR4A_ReconciliationSummaryPartywise.zip");
                
                oMail1.MailFrom = "BrineVik";
                
                HttpContext.Current.Session["Co_Mail"] = oMail1;
                oMail1.Redirect("~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", -1, "");
            }
        }
    }

    /// <summary>
    /// Parses any object to a decimal rounded to two places. A null value becomes "" through
    /// concatenation, and unparsable text yields 0 instead of throwing. For example "12.3" is
    /// formatted to "12.30" and converted back to 12.30. Both conversions use the current culture,
    /// so the round trip stays consistent.
    /// </summary>
    public static decimal CDec(object value)
    {
        decimal d = new decimal(0);
        decimal.TryParse(value + "", out d);
        return Convert.ToDecimal(d.ToString("0.00"));
    }

    /// <summary>
    /// Writes printstr into cell s of the given sheet. mflag 0 writes text, 1 writes a formatted
    /// decimal, and any other value converts through Convert.ToInt32. For mflag other than 0, blank
    /// text writes nothing. Text that fails to convert is written as-is, except "-", which becomes
    /// an empty cell. Bold is applied last in every case.
    /// </summary>
    private void print_excelValueMultiplesheet(ref IWorkbook book, string s, string printstr, int mflag, bool bold, int sheet)
    {
        string strVal = printstr;
        decimal int_Val = new decimal(0);

        if (mflag == 0) //string
            book.Worksheets[sheet].Cells[s].Value = strVal;
        else if (strVal.Trim() != "")
        {
            try
            {
                if (mflag == 1) //decimal
                {
                    int_Val = Convert.ToDecimal(strVal);
                    book.Worksheets[sheet].Cells[s].Value = int_Val;
                    book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                }
                else
                {
                    int_Val = Convert.ToInt32(strVal);
                    book.Worksheets[sheet].Cells[s].Value = int_Val;
                }
            }
            catch
            {
                if (s.Trim() != "")
                {
                    if (strVal.Trim() == "-")
                        book.Worksheets[sheet].Cells[s].Value = "";
                    else
                        book.Worksheets[sheet].Cells[s].Value = strVal;
                    book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                }
            }
        }
        if (bold) book.Worksheets[sheet].Cells[s].Font.Bold = true;
    }

    /// <summary>
    /// Runs usp_Gst_GSTR4A_Reconciliation_Summary for the client code, period and "copyEE"
    /// parameter. The parameter names are tilde-separated and match the object array by position.
    /// The first three result tables are renamed GSTR4A, APIHit and GSTR4AA. Any exception,
    /// including fewer than three tables or a missing query parameter, makes the method return
    /// null, so callers must check for it.
    /// </summary>
    private DataSet Reconciliation_Summary4A()
    {
        DataSet dr = new DataSet();
        try
        {
            int fyear = int.Parse(queryParams["year"]);
            int period = int.Parse(queryParams["period"]);
            dataConnSQL dd = new dataConnSQL(DB.ID, fyear);
            dr = dd.FillDataset("usp_Gst_GSTR4A_Reconciliation_Summary", "@action~@codeno~@period~@copy", new object[] { "period", sCodeNo, period,queryParams["copyEE"].ToString() });

            dr.DataSetName = "Resultset";
            dr.Tables[0].TableName = "GSTR4A";
            dr.Tables[1].TableName = "APIHit";
            dr.Tables[2].TableName = "GSTR4AA";
        }
        catch (Exception)
        {
            dr = null;
        }
        return dr;
    }
}
