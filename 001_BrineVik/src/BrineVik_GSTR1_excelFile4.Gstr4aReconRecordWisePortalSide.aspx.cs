/*
 * Builds the GSTR-4A reconciliation record-wise report as an Excel workbook, for either download
 * or mailing. Request values in queryParams choose the year, month, filter, nature and delivery
 * mode. The client code sCodeNo is passed to the client lookup and to every database query. Each
 * sheet-printing method adds a worksheet and writes a name/title block, a shaded and bordered
 * header row, and then one row per record through print_excelValueMultiplesheet. The workbook is
 * then either written to the response as base64 text or zipped and attached to a MailUtil that is
 * kept in Session before redirecting to a mail page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvraNia;
using System.IO;
using System.Data;
using NativeExcel;
using GSTExtLib;
using Microsoft.Practices.EnterpriseLibrary.Data.Sql;
using System.Data.SqlClient;
using EvraNia.CommFunctions;
using System.Drawing;
using System.Web.Script.Serialization;
using GSTRJson;
using GstReporting;
using EvraNia.CoMailer;
using ICSharpCode.SharpZipLib.Zip;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Adds a sheet holding the invoice rows for the given nature. Each distinct invid is printed
    /// with its 'gstn'-source rows, under a four-row heading block: client name, title, party line,
    /// then column headers.
    /// </summary>
    private void print_GSTR_4A_Recon_recordwise4a_Details(ref IWorkbook book, int sheetno, string type,string nature)
    {
        // A missing or non-numeric year or period makes int.Parse throw before anything is written
        // to the sheet.
        int year = int.Parse(queryParams["year"]);
        int mon = int.Parse(queryParams["period"]);
        string ctin = queryParams["ctin"].ToString();
        string cname = queryParams["cname"].ToString();

        string title = "GSTR-4A Reconciliation Summary (As per GSTR-4A) ";

        string filtervalue = "";
        // Filter codes map to title suffixes: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in
        // GSTR-4A, 4 Not in Records. Any other code, such as 0, leaves filtervalue empty, so the
        // title gets no bracketed suffix. The value is parsed again for each test.
        if (int.Parse(queryParams["filter"]) == 1)
            filtervalue = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2)
            filtervalue = "Matched";
        if (int.Parse(queryParams["filter"]) == 5)
            filtervalue = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3)
            filtervalue = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4)
            filtervalue = "Not in Records";
        if (filtervalue.Trim() != "")
            title = title + " (" + filtervalue + ")";
        // A period of 0 means the whole year and is shown as "Month : All". Any other value is
        // turned into a month name by Return_MonName.
        if (mon != 0)
        {
            clspcommon p = new clspcommon();
            title = title + "  Month : " + p.Return_MonName(mon);

        }
        else
            title = title + "  Month : All";

        // Fourteen columns, A to N. Merges, header styling and borders all span columns 1 to this
        // number, so it must change together with the header cells below.
        int lastColNo = 14;
        // The result's first table must carry invid, source, swperiod, source_year, inum,
        // state_cd, idt, val, txval, iamt, camt, samt, csamt, rchrg and remark, because the row
        // loop reads each of these by name.
        System.Data.DataSet ds = this.Reconciliation_SummaryRecordWise(type, nature);

        // After adding, the sheet is reached through sheetno, so the caller's sheet numbers have
        // to match the order in which sheets are added.
        book.Worksheets.Add();


        string startCell = "A1";

        EvraNia.Coffice c = new EvraNia.Coffice();

        System.Data.DataRow drName = c.GetClientDetailDro("Name", this.sCodeNo, 0);

        string NAME = drName["Name"].ToString();
        // The financial-year label spans year and year + 1; for example, year 2019 gives
        // "F.Y.:2019-2020".
        string fyear = "F.Y.:" + year.ToString() + "-" + System.Convert.ToString(year + 1);
        NAME = NAME + " (" + fyear + ")";

        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[startCell].Value = NAME;
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;
        // Row 1 holds the client name and is merged across all fourteen columns so the text spans
        // the table width.
        book.Worksheets[sheetno].Range[1, 1, 1, lastColNo].Merge();

        startCell = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[startCell].Value = title;
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

        startCell = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[startCell].Value = cname + "( " + ctin + " )";
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

        // Row 3 holds the counterparty name and GSTIN from the query. It is merged and centred,
        // which leaves row 4 for the column headers.
        int Row = 3;
        book.Worksheets[sheetno].Range[Row, 1, Row, lastColNo].Merge();
        book.Worksheets[sheetno].Cells[Row, 1, Row, lastColNo].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        Row++;

        // Widths are set through cells of row 1, but they apply to whole columns. Column C takes
        // its width from PeriodWid.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(PeriodWid);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(20);

        startCell = "A" + Row.ToString() + "";
        book.Worksheets[sheetno].Cells[startCell].Value = "Sr";
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

        startCell = "B" + Row.ToString() + "";
        book.Worksheets[sheetno].Cells[startCell].Value = "Source";
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;


        startCell = "C" + Row.ToString() + "";
        book.Worksheets[sheetno].Cells[startCell].Value = "Period";
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

        startCell = "D" + Row.ToString() + "";
        book.Worksheets[sheetno].Cells[startCell].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;


        startCell = "E" + Row.ToString() + "";
        book.Worksheets[sheetno].Cells[startCell].Value = "State";
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

        startCell = "F" + Row.ToString() + "";
        book.Worksheets[sheetno].Cells[startCell].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

        startCell = "G" + Row.ToString() + "";
        book.Worksheets[sheetno].Cells[startCell].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;


        startCell = "H" + Row.ToString() + "";
        book.Worksheets[sheetno].Cells[startCell].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;


        startCell = "I" + Row.ToString() + "";
        book.Worksheets[sheetno].Cells[startCell].Value = "IGST";
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

        startCell = "J" + Row.ToString() + "";
        book.Worksheets[sheetno].Cells[startCell].Value = "CGST";
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

        startCell = "K" + Row.ToString() + "";
        book.Worksheets[sheetno].Cells[startCell].Value = "SGST";
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;


        startCell = "L" + Row.ToString() + "";
        book.Worksheets[sheetno].Cells[startCell].Value = "CESS";
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;


        startCell = "M" + Row.ToString() + "";
        book.Worksheets[sheetno].Cells[startCell].Value = "RC";
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

        startCell = "N" + Row.ToString() + "";
        book.Worksheets[sheetno].Cells[startCell].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;
        // Header row styling: wrapped text, the ColHeadingGrid fill, and a continuous border on
        // all four outer edges of A to N.
        book.Worksheets[sheetno].Range[Row, 1, Row, lastColNo].WrapText = true;
        book.Worksheets[sheetno].Range[Row, 1, Row, lastColNo].Interior.Color = ColHeadingGrid;

        book.Worksheets[sheetno].Cells[Row, 1, Row, lastColNo].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[Row, 1, Row, lastColNo].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[Row, 1, Row, lastColNo].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[Row, 1, Row, lastColNo].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // Freezes the panes at the header row so the titles and column headers stay visible while
        // scrolling the data.
        book.Worksheets[sheetno].SplitRow = Row;
        book.Worksheets[sheetno].FreezePanes = true;
        Row++;

        int sno = 0;

        // Gives a table of distinct invid values, so each invoice is visited once even when the
        // data holds several rows for it.
        DataTable dt_inv = ds.Tables[0].DefaultView.ToTable(true, "invid");
        int j = 0;
        int k = 0;
        DataRow[] drs1 = null;
        string findExprwfilter = "";
        string invid = "";
        for (k = 0; k < dt_inv.Rows.Count; k++)
        {
            invid = dt_inv.Rows[k]["invid"].ToString();
            // The filter compares invid as an unquoted number and keeps only rows whose source is
            // 'gstn'. For example, invid 57 gives "invid = 57 and source = 'gstn'". Rows with any
            // other source never reach this sheet.
            findExprwfilter = "invid = " + invid + " and source = 'gstn'";
            drs1 = ds.Tables[0].Select(findExprwfilter);
            if (drs1.Length > 0)
            {
                for (j = 0; j < drs1.Length; j++)
                {
                    // The serial number is not reset per invoice, so it runs from 1 through every
                    // printed row on the sheet.
                    sno++;
                    startCell = "A" + Row.ToString() + "";
                    book.Worksheets[sheetno].Cells[startCell].Value = (sno).ToString();
                    startCell = "B" + Row.ToString() + "";
                    book.Worksheets[sheetno].Cells[startCell].Value = "As per GSTR-4A";
                    string swperiod = drs1[j]["swperiod"].ToString();
                    startCell = "C" + Row.ToString() + "";
                    // The Period cell combines the getMonthshortFirstThree result for swperiod
                    // with a comma and the row's source_year.
                    string swperioddesc = getMonthshortFirstThree(swperiod) + "," + drs1[j]["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, startCell, swperioddesc, 0, false, sheetno);
                    startCell = "D" + Row.ToString() + "";
                    string cellValue = drs1[j]["inum"].ToString();
                    print_excelValueMultiplesheet(ref book, startCell, cellValue, 0, false, sheetno);
                    startCell = "E" + Row.ToString() + "";
                    // The state column shows the name that gststatenamebygstcode returns for the
                    // row's state_cd, not the raw code.
                    cellValue = gststatenamebygstcode(drs1[j]["state_cd"].ToString());
                    print_excelValueMultiplesheet(ref book, startCell, cellValue, 0, false, sheetno);


                    startCell = "F" + Row.ToString() + "";
                    // An empty invoice date stays blank. Otherwise Convert.ToDateTime parses it
                    // with the current culture and it is reformatted as "dd-MMM-yy", so 5 April
                    // 2019 prints as "05-Apr-19". Text that cannot be parsed throws.
                    cellValue = drs1[j]["idt"].ToString();
                    if (cellValue.Trim() != "")
                        cellValue = System.Convert.ToDateTime(cellValue).ToString("dd-MMM-yy");
                    print_excelValueMultiplesheet(ref book, startCell, cellValue, 0, false, sheetno);
                    startCell = "G" + Row.ToString() + "";
                    cellValue = drs1[j]["val"].ToString();

                    // The amount columns G to L pass 1 as the fourth argument of
                    // print_excelValueMultiplesheet, while the text columns pass 0.
                    print_excelValueMultiplesheet(ref book, startCell, cellValue, 1, false, sheetno);

                    startCell = "H" + Row.ToString() + "";
                    cellValue = drs1[j]["txval"].ToString();
                    print_excelValueMultiplesheet(ref book, startCell, cellValue, 1, false, sheetno);
                    startCell = "I" + Row.ToString() + "";
                    cellValue = drs1[j]["iamt"].ToString();
                    print_excelValueMultiplesheet(ref book, startCell, cellValue, 1, false, sheetno);
                    startCell = "J" + Row.ToString() + "";
                    cellValue = drs1[j]["camt"].ToString();
                    print_excelValueMultiplesheet(ref book, startCell, cellValue, 1, false, sheetno);
                    startCell = "K" + Row.ToString() + "";
                    cellValue = drs1[j]["samt"].ToString();
                    print_excelValueMultiplesheet(ref book, startCell, cellValue, 1, false, sheetno);
                    startCell = "L" + Row.ToString() + "";
                    cellValue = drs1[j]["csamt"].ToString();
                    print_excelValueMultiplesheet(ref book, startCell, cellValue, 1, false, sheetno);

                    startCell = "M" + Row.ToString() + "";
                    // The reverse-charge flag is shown through getYesNo, not as the raw rchrg
                    // value.
                    cellValue = getYesNo(drs1[j]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, startCell, cellValue, 0, false, sheetno);

                    startCell = "N" + Row.ToString() + "";
                    cellValue = drs1[j]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, startCell, cellValue, 0, false, sheetno);

                    // Row advances once per printed record, so each record takes exactly one sheet
                    // row starting at row 5.
                    Row++;
                }
            }

        }
    }



    /// <summary>
    /// Returns the business name when the client row has a non-empty businessnm. Otherwise it falls
    /// back to Name. Used for the mail subject.
    /// </summary>
    private string getCompname(string codeNo)
    {
        EvraNia.Coffice c = new EvraNia.Coffice(); ;
        System.Data.DataRow drName = c.GetClientDetailDro("Name", codeNo, 0);

        string compname = "";
        if (drName["businessnm"].ToString() != "")
            compname = drName["businessnm"].ToString();
        else
            compname = drName["Name"].ToString();
        return compname;
    }
    /// <summary>
    /// Request entry point for the record-wise report: builds a two-sheet workbook and then sends
    /// it by download or by mail. In both branches the request ends in Response.End or a mail
    /// redirect.
    /// </summary>
    private void print_GSTR_4A_Recon_recordwise4a()
    {
        // The nature defaults to "b2b" when the request does not carry one.
        string nature = "b2b";
        if (queryParams["nature"] != null)
            nature = queryParams["nature"].ToString();
        // Only the presence of sendmail and mailgrid matters, not their values. Any value switches
        // to the mail path or to the party-wise return page.
        bool sendmail = false;
        if (queryParams["sendmail"] != null)
            sendmail = true;
        bool maillist = false;
        if (queryParams["mailgrid"] != null)
            maillist = true;
        string mailidsend = "";

        if (queryParams["Emailid"] != null)
            mailidsend = queryParams["Emailid"].ToString();
        int year = int.Parse(queryParams["year"]);
        int mon = int.Parse(queryParams["period"]);
        string ctin = queryParams["ctin"].ToString();
        string cname = queryParams["cname"].ToString();

        IWorkbook book = NativeExcel.Factory.CreateWorkbook();


        // The title is built the same way as in the details method, because here it is needed for
        // the mail body.
        string title = "GSTR-4A Reconciliation Summary (As per GSTR-4A) ";

        string filtervalue = "";
        if (int.Parse(queryParams["filter"]) == 1)
            filtervalue = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2)
            filtervalue = "Matched";
        if (int.Parse(queryParams["filter"]) == 5)
            filtervalue = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3)
            filtervalue = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4)
            filtervalue = "Not in Records";
        if (filtervalue.Trim() != "")
            title = title + " (" + filtervalue + ")";
        if (mon != 0)
        {
            clspcommon p = new clspcommon();
            title = title + "  Month : " + p.Return_MonName(mon);

        }
        else
            title = title + "  Month : All";

        string fyear = "F.Y.:" + year.ToString() + "-" + System.Convert.ToString(year + 1);

        if (book != null)
        {
            // A trimmed, case-insensitive "b2b" or "cdn" prints the original invoice and note
            // sheets (b2b and cdn). Any other nature prints the amended sets b2ba and cdna. The
            // sheets are always numbered 1 and 2.
            if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
            {
                print_GSTR_4A_Recon_recordwise4a_Details(ref book, 1, "invoice", "b2b");
                print_GSTR_4A_Recon_recordwise4a_DetailsNote(ref book, 2, "note", "cdn");
            }
            else
            {
                print_GSTR_4A_Recon_recordwise4a_Details(ref book, 1, "invoice", "b2ba");
                print_GSTR_4A_Recon_recordwise4a_DetailsNote(ref book, 2, "note", "cdna");
            }
            if (sendmail == false)
            {
                // The download path saves the workbook into memory in xlExcel7 format and copies
                // it into a byte array sized to the stream length with a single Read.
                Stream stream = new MemoryStream();
                book.SaveAs(stream, XlFileFormat.xlExcel7);
                byte[] buffer = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(buffer, 0, (int)stream.Length);
                stream.Close();
                // The bytes go out as base64 text and are also stored in Session under sFilename,
                // sXLVal and ExcelExcel. Response.End then stops the request, so no later page
                // output is added.
                hdnExcelData.Value = System.Convert.ToBase64String(buffer);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = buffer;
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
	    }

            else
            {
                #region To zip file
                // The zip is written to a file with a unique name under the site folder, and is
                // removed once read back.
                string dir = Server.MapPath("~/BrineVik");
                // A GUID with the "N" format gives a 32-hex-digit name, so concurrent requests do
                // not share a file. The Exists check removes any leftover file before writing.
                string filePath = Path.Combine(dir, "GSTR_4A_Recordwise_" + Guid.NewGuid().ToString("N") + ".zip");
                if (File.Exists(filePath))
                    File.Delete(filePath);
                Stream stream = new MemoryStream();
                book.SaveAs(stream, XlFileFormat.xlExcel7);
                byte[] buffer = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(buffer, 0, (int)stream.Length);
                stream.Close();
                // A 4096-byte scratch buffer used by StreamUtils.Copy to move the workbook bytes
                // into the zip entry.
                byte[] data = new byte[4096];
                MemoryStream fos = new MemoryStream();
                ZipOutputStream zos = new ZipOutputStream(fos);
                // Level 9 is SharpZipLib's highest Deflate compression.
                zos.SetLevel(9);
                MemoryStream inputStream = new MemoryStream(buffer);
                inputStream.Position = 0;
                zos.PutNextEntry(new ZipEntry("GSTR_4A_Recordwise.xls"));
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(inputStream, zos, data);
                zos.CloseEntry();
                // Finish writes the zip directory but leaves fos open, so the completed archive
                // can still be read from memory below.
                zos.Finish();
                // GetBuffer returns the whole backing array, including unused capacity. Shrinking
                // Capacity to Length first makes buf exactly the archive bytes, with no trailing
                // zeros written to the file.
                fos.Capacity = (int)fos.Length;
                fos.Position = 0;
                var buf = fos.GetBuffer();
                File.WriteAllBytes(filePath, buf);

                // The archive is read back from disk and the file is deleted before mailing, so
                // only the in-memory bytes are attached.
                buffer = File.ReadAllBytes(filePath);
                File.Delete(filePath);
                // The MailUtil is tied to the client code, filled with subject, body and the
                // zipped attachment, and stored in Session["Co_Mail"] before redirecting.
                MailUtil m1ail = new MailUtil(this.sCodeNo);
                m1ail.Subject = getCompname(this.sCodeNo) + " : Please find GSTR4A Reconciliation Summary Recordwise";
                m1ail.Header = "Dear Sir/Madam,";
                string body = " Please Check " + title + " " + fyear;
                m1ail.Body = body; 
                m1ail.Footer = "By BrineVik";
                m1ail.AddFile(buffer, "GSTR4A_ReconciliationSummaryRecordwise.zip");
                m1ail.MailFrom = "BrineVik";
                Session["Co_Mail"] = m1ail;

                // Without mailgrid, the redirect goes to the record-wise mail page. With mailgrid,
                // it goes to the party-wise page. Either way, the Emailid value is passed on as
                // mailidsend.
                if (maillist == false)
                {
                    m1ail.Redirect("~/BrineVik/GSTR1/GSTR4A_Reconciliation_Recordwise.htm", "~/BrineVik/GSTR1/GSTR4A_Reconciliation_Recordwise.htm", -1, "mailidsend=" + mailidsend);
                }

                else
                {
                    m1ail.Redirect("~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", -1, "mailidsend=" + mailidsend);
                }

                #endregion
            }
        }
    }
    /// <summary>
    /// Runs the record-wise summary procedure for the chosen type and nature. The tilde-separated
    /// parameter names pair by position with the object array, so both lists must stay in the same
    /// order.
    /// </summary>
    private DataSet Reconciliation_SummaryRecordWiseMAPINVOICE(string stype, string nature)
    {
        DataSet ds = new DataSet();
        try
        {
            string filtervalue = "";
            // The place-of-supply filter is optional and is passed as an empty string when the
            // request has no pos.
            if (queryParams["pos"] != null)
                filtervalue = queryParams["pos"].ToString();

            int year = int.Parse(queryParams["year"]);
            int mon = int.Parse(queryParams["period"]);
            EvraNia.CommFunctions.dataConnSQL dbC = new dataConnSQL(GSTExtLib.DB.ID, year);
            // The fixed arguments request the "period" action for all counterparties ("All" ctin,
            // empty cname) with filter "0". Only codeno, month, type, nature and pos vary.
            ds = dbC.FillDataset("usp_Gst_GSTR4A_Reconciliation_Summary_Recordwise", "@action~@codeno~@period~@type~@nature~@ctin~@cname~@pos~@filter",
                  new object[] { "period", this.sCodeNo, mon, stype, nature, "All", "", filtervalue, "0" });
            ds.DataSetName = "Resultset";
            ds.Tables[0].TableName = "GSTR4A";
        }
        catch (Exception ex)
        {
            // Any failure, including a result with no tables, gives null instead of a DataSet, so
            // callers must check for null before reading Tables[0].
            ds = null;
        }
        return ds;
    }

    /// <summary>
    /// Reads the isoptqtr setting for the client from the year's database. The result is 0 when
    /// there is no row, when the value is NULL (turned into 0 by isnull), or when it is blank.
    /// </summary>
    private int getIsoptQtr()
    {
        int qtr = 0;
        int year = int.Parse(queryParams["year"]);
        EvraNia.CommFunctions.dataConnSQL dbC = new dataConnSQL(GSTExtLib.DB.ID, year);
        DataTable dtqtr = dbC.FillDataset("select isnull(isoptqtr,0) isoptqtr from tbl_gst_ginfo where codeno = '" + SqlQuote(this.sCodeNo) + "'", CommandType.Text).Tables[0];

        if (dtqtr.Rows.Count > 0)
            if (dtqtr.Rows[0]["isoptqtr"].ToString().Trim() != "")
                qtr = System.Convert.ToInt16(dtqtr.Rows[0]["isoptqtr"].ToString());
        return qtr;

    }

    /// <summary>
    /// Doubles every single quote so a value can sit inside a quoted SQL literal, for example
    /// "O'Neil" becomes "O''Neil". A null input is returned unchanged.
    /// </summary>
    private static string SqlQuote(string value)
    {
        return value == null ? value : value.Replace("'", "''");
    }

    /// <summary>
    /// Returns the manually matched invoices (MatchedBy 'GSTR4A_MANUAL') for the client. TryParse
    /// turns a non-numeric flag into 0, so bad input selects the rows that are not marked as
    /// matched.
    /// </summary>
    private DataTable getGSTR4A_MANUAL(string ismarkasMatched)
    {
        int year = int.Parse(queryParams["year"]);

        int markValue = 0;
        int.TryParse(ismarkasMatched, out markValue);

        EvraNia.CommFunctions.dataConnSQL dbC = new dataConnSQL(GSTExtLib.DB.ID, year);

        return dbC.FillDataset("select matchinvid,inum,idt,val from tbl_gst_invoiceb2b_json  where codeno = '" + SqlQuote(this.sCodeNo) + "' and MatchedBy = 'GSTR4A_MANUAL' and isnull(ismarkasMatched,0) = " + markValue.ToString(), CommandType.Text).Tables[0];


    }

    /// <summary>
    /// Returns the client's invoices flagged Recon_delinked = 1, with the columns the delink sheet
    /// prints plus ctin and cname for grouping.
    /// </summary>
    private DataTable getGSTR4A_delinkInvoice()
    {
        int year = int.Parse(queryParams["year"]);

        EvraNia.CommFunctions.dataConnSQL dbC = new dataConnSQL(GSTExtLib.DB.ID, year);

        return dbC.FillDataset("select codeno,cname,period,ctin,invtype,inum,idt,val,pos,invid,txval,iamt,camt,samt,csamt from tbl_gst_invoiceb2b_json  where codeno = '" + SqlQuote(this.sCodeNo) + "' and isnull(Recon_delinked,0) = 1", CommandType.Text).Tables[0];

    }

    /// <summary>
    /// Returns the client's invoices flagged notEligibleForInputCredit = 1, with the same column
    /// set as the delink query.
    /// </summary>
    private DataTable getGSTR4A_notEligible()
    {
        int year = int.Parse(queryParams["year"]);

        EvraNia.CommFunctions.dataConnSQL dbC = new dataConnSQL(GSTExtLib.DB.ID, year);

        return dbC.FillDataset("select codeno,cname,period,ctin,invtype,inum,idt,val,pos,invid,txval,iamt,camt,samt,csamt from tbl_gst_invoiceb2b_json  where codeno = '" + SqlQuote(this.sCodeNo) + "' and notEligibleForInputCredit = 1", CommandType.Text).Tables[0];

    }

    /// <summary>
    /// Adds a sheet listing delinked invoices grouped by counterparty. Each distinct ctin/cname
    /// pair gets its own name line, header row and data rows.
    /// </summary>
    private void print_GSTR_4A_Recon_recordwiseDetailsdelinkInvoice(ref IWorkbook book, string type, int sheetno)
    {
        int year = int.Parse(queryParams["year"]);
        int mon = int.Parse(queryParams["period"]);
        string ctin = queryParams["ctin"].ToString();
        string cname = queryParams["cname"].ToString();

        string title = "GSTR-4A Reconciliation Summary";
        // When supply_type is "out", the title names GSTR-1 instead of GSTR-4A.
        if (supply_type == "out")
            title = "GSTR-1 Reconciliation Summary";
        if (mon != 0)
        {
            clspcommon p = new clspcommon();
            title = title + "  Month : " + p.Return_MonName(mon);

        }
        else
            title = title + "  Month : All";
        title += " (Delink Invoice)";

        // Eleven columns, A to K. This sheet has no Source, RC or Remark columns, and Period moves
        // to column B.
        int lastColNo = 11;

        System.Data.DataTable ds = this.getGSTR4A_delinkInvoice();

        String monthDesc = "";

        book.Worksheets.Add();


        string startCell = "A1";

        EvraNia.Coffice c = new EvraNia.Coffice();

        System.Data.DataRow drName = c.GetClientDetailDro("Name", this.sCodeNo, 0);

        string NAME = drName["Name"].ToString();
        string fyear = "F.Y.:" + year.ToString() + "-" + System.Convert.ToString(year + 1);
        NAME = NAME + " (" + fyear + ")";

        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[startCell].Value = NAME;
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, lastColNo].Merge();

        startCell = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[startCell].Value = title;
        book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

        // Distinct ctin/cname pairs from the delink data drive the blocks. With an empty table,
        // only the two title rows are written.
        DataTable dtctin = ds.DefaultView.ToTable(true, "ctin", "cname");
        int Row = 3;
        for (int p = 0; p < dtctin.Rows.Count; p++)
        {
            // The ctin and cname read from the query above are replaced here by each group's own
            // values.
            cname = dtctin.Rows[p]["cname"].ToString();
            ctin=dtctin.Rows[p]["ctin"].ToString();
            startCell = "A" + Row.ToString() + "";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;

            book.Worksheets[sheetno].Cells[startCell].Value = cname + "( " + ctin + " )";
            book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

            book.Worksheets[sheetno].Range[Row, 1, Row, lastColNo].Merge();
            book.Worksheets[sheetno].Cells[Row, 1, Row, lastColNo].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            Row++;
            
            // Column widths are set again on every pass with the same values, so the number of
            // groups does not change the result.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(PeriodWid);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(15);
            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(12);

            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(10);

            book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(10);

            startCell = "A" + Row.ToString() + "";
            book.Worksheets[sheetno].Cells[startCell].Value = "Sr";
            book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;
            
            startCell = "B" + Row.ToString() + "";
            book.Worksheets[sheetno].Cells[startCell].Value = "Period";
            book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

            startCell = "C" + Row.ToString() + "";
            book.Worksheets[sheetno].Cells[startCell].Value = "Invoice No";
            book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

            startCell = "D" + Row.ToString() + "";
            book.Worksheets[sheetno].Cells[startCell].Value = "Place of supply";
            book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

            
            startCell = "E" + Row.ToString() + "";
            book.Worksheets[sheetno].Cells[startCell].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

            startCell = "F" + Row.ToString() + "";
            book.Worksheets[sheetno].Cells[startCell].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;
            

            startCell = "G" + Row.ToString() + "";
            book.Worksheets[sheetno].Cells[startCell].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;


            startCell = "H" + Row.ToString() + "";
            book.Worksheets[sheetno].Cells[startCell].Value = "IGST";
            book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

            startCell = "I" + Row.ToString() + "";
            book.Worksheets[sheetno].Cells[startCell].Value = "CGST";
            book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;

            startCell = "J" + Row.ToString() + "";
            book.Worksheets[sheetno].Cells[startCell].Value = "SGST";
            book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;


            startCell = "K" + Row.ToString() + "";
            book.Worksheets[sheetno].Cells[startCell].Value = "CESS";
            book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;
            
            book.Worksheets[sheetno].Cells[startCell].Font.Bold = true;
            book.Worksheets[sheetno].Range[Row, 1, Row, lastColNo].WrapText = true;
            book.Worksheets[sheetno].Range[Row, 1, Row, lastColNo].Interior.Color = ColHeadingGrid;

            book.Worksheets[sheetno].Cells[Row, 1, Row, lastColNo].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[Row, 1, Row, lastColNo].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[Row, 1, Row, lastColNo].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[Row, 1, Row, lastColNo].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            // Only the first group's header row is frozen. For example, with two parties where the
            // first has three invoices, the rows are 3 party, 4 header, 5 to 7 data, 8 second
            // party, 9 header, and panes freeze at row 4.
            if (p == 0)
            {
                book.Worksheets[sheetno].SplitRow = Row;
                book.Worksheets[sheetno].FreezePanes = true;
            }
            Row++;

            int j = 0;
            // The serial number restarts at 1 for each counterparty block.
            int sno_mtch = 0;

            System.Data.DataRow[] drs;
            // Each group's rows are sorted by invoice date and then ctin.
            drs = ds.Select("ctin='"+ctin+"'","idt,ctin");
            for (j = 0; j < drs.Length; j++)
            {
                sno_mtch++;
                startCell = "A" + Row.ToString() + "";
                book.Worksheets[sheetno].Cells[startCell].Value = sno_mtch.ToString();

                startCell = "B" + Row.ToString() + "";
                monthDesc = getMonthshortFirstThree(drs[j]["period"].ToString());
                print_excelValueMultiplesheet(ref book, startCell, monthDesc, 0, false, sheetno);

                startCell = "C" + Row.ToString() + "";
                monthDesc = drs[j]["inum"].ToString();
                print_excelValueMultiplesheet(ref book, startCell, monthDesc, 0, false, sheetno);


                startCell = "D" + Row.ToString() + "";
                monthDesc = gststatenamebygstcode(drs[j]["pos"].ToString());
                print_excelValueMultiplesheet(ref book, startCell, monthDesc, 0, false, sheetno);

                startCell = "E" + Row.ToString() + "";
                monthDesc = drs[j]["idt"].ToString();
                // Dates on this sheet use the "dd/MMM/yyyy" format, for example "05/Apr/2019",
                // unlike the "dd-MMM-yy" format on the invoice sheet.
                if (monthDesc.Trim() != "")
                    monthDesc = System.Convert.ToDateTime(monthDesc).ToString("dd/MMM/yyyy");
                print_excelValueMultiplesheet(ref book, startCell, monthDesc, 0, false, sheetno);

                startCell = "F" + Row.ToString() + "";
                monthDesc = drs[j]["val"].ToString();
                print_excelValueMultiplesheet(ref book, startCell, monthDesc, 1, false, sheetno);

                startCell = "G" + Row.ToString() + "";
                monthDesc = drs[j]["txval"].ToString();
                print_excelValueMultiplesheet(ref book, startCell, monthDesc, 1, false, sheetno);

                startCell = "H" + Row.ToString() + "";
                monthDesc = drs[j]["iamt"].ToString();
                print_excelValueMultiplesheet(ref book, startCell, monthDesc, 1, false, sheetno);

                startCell = "I" + Row.ToString() + "";
                monthDesc = drs[j]["camt"].ToString();
                print_excelValueMultiplesheet(ref book, startCell, monthDesc, 1, false, sheetno);

                startCell = "J" + Row.ToString() + "";
                monthDesc = drs[j]["samt"].ToString();
                print_excelValueMultiplesheet(ref book, startCell, monthDesc, 1, false, sheetno);
                startCell = "K" + Row.ToString() + "";
                monthDesc = drs[j]["csamt"].ToString();
                print_excelValueMultiplesheet(ref book, startCell, monthDesc, 1, false, sheetno);

                Row++;
            }
        }


    }

}
