/*
 * Builds GSTR-2B reconciliation reports as Excel workbooks from query-string values and sends them
 * to the browser or attaches them to an outgoing mail. print_GSTR_2B_Recon_recordwise2B is the
 * entry point. It reads the request flags, creates one workbook, and has the detail writers fill
 * sheet 1 with invoices and sheet 2 with notes. It then streams the file or zips it for the
 * mailer. print_GSTR_2B_Recon_recordwise2B_Details and
 * print_GSTR_2B_Recon_recordwiseDetailsNOTELIGIBLE each add a worksheet and write it at a
 * caller-chosen index. They share the page's QueryParams, sCodeNo and ColHeadingGrid, and format
 * every data cell through print_excelValueMultiplesheet.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Collections.Specialized;
using NativeExcel;
using System.Drawing;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.IO.Compression;
using System.IO;
using GstReporting;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page
{
    /// <summary>
    /// Adds a worksheet named by type that lists the not-eligible records from
    /// getGSTR2B_notEligible, grouped by counterparty. Rows 1 and 2 hold the client title and the
    /// heading. Each group then gets a merged, centred party row, a bordered header row for columns
    /// A–K and one row per record. A blank row separates one group from the next. The caller must
    /// pass as sheetno the index under which the newly added sheet is reached.
    /// </summary>
    private void print_GSTR_2B_Recon_recordwiseDetailsNOTELIGIBLE(ref IWorkbook book,string type, int sheetno)
    {
        // int.Parse throws if year or period is missing or not numeric; a period of 0 means the
        // whole year.
        int year = int.Parse(QueryParams["year"]);
        int month = int.Parse(QueryParams["period"]);
        string GSTIN = QueryParams["ctin"].ToString();
        string ClientNames = QueryParams["cname"].ToString();
        Color ExcelEditshookBillColurName = ColorTranslator.FromHtml("#fff2cc");
        Color ExcelEditshookPurcColurName = ColorTranslator.FromHtml("#e2efda");

        // Month 3 adds "  Month : " plus the name that Return_MonName gives. Month 0 adds "  Month
        // : All", and every heading ends with the not-eligible suffix.
        string headingName = "GSTR-2B Reconciliation Summary";
        if (month != 0)
        {
            clspcommon objClscommon = new clspcommon();
            headingName = headingName + "  Month : " + objClscommon.Return_MonName(month);
        }
        else
        {
            headingName = headingName + "  Month : All";
        }
        headingName = headingName + " (Not eligible for I/C)";
        // Eleven columns, A to K; this width drives the title merges and the header fill and
        // borders.
        int totalColAddress = 11;

        System.Data.DataTable dt = getGSTR2B_notEligible();
        string strCellName = "";

        // The new sheet is addressed only through sheetno afterwards, so the index must match the
        // sheet just added.
        book.Worksheets.Add();
        string address = "A1";
        EvraNia.Coffice objCoffice = new EvraNia.Coffice();
        // The client row looked up by sCodeNo supplies both the name and the GSTIN printed in A1.
        System.Data.DataRow dr = objCoffice.GetClientDetailDro("Name", sCodeNo, 0);
        string Name = dr["Name"].ToString();
        string UGID = dr["GSTIN"].ToString();
        // For year 2023 this gives "F.Y.:2023-2024", and A1 becomes "Name (GSTIN)
        // (F.Y.:2023-2024)".
        string YEAR = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        Name = Name + " (" + UGID + ") (" + YEAR + ")";
        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[address].Value = Name;
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, totalColAddress].Merge();
        address = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[address].Value = headingName;
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        // The first party block starts right under the two title rows.
        int row = 3;
        // Each distinct pair of ctin and cname becomes one block. The ctin and cname values read
        // from the query string above are overwritten per block.
        System.Data.DataTable dt1 = dt.DefaultView.ToTable(true, new string[] { "ctin", "cname"});
        for (int i = 0; i < dt1.Rows.Count; i++)
        {
          
            ClientNames = dt1.Rows[i]["cname"].ToString();
            GSTIN = dt1.Rows[i]["ctin"].ToString();
            address = "A" + row.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[address].Value = ClientNames + "( " + GSTIN + " )"; 
            book.Worksheets[sheetno].Cells[address].Font.Bold = true;
            book.Worksheets[sheetno].Range[row, 1, row, totalColAddress].Merge();
            book.Worksheets[sheetno].Cells[row, 1, row, totalColAddress].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            row++;
            // Widths are set through row-1 cells but apply to whole columns, so the narrow A and B
            // columns suit the serial number and the short period text.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(15);
            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(12);
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(10);
            address = "A" + row.ToString();
            book.Worksheets[sheetno].Cells[address].Value = "Sr";
            book.Worksheets[sheetno].Cells[address].Font.Bold = true;

            address = "B" + row.ToString();
            book.Worksheets[sheetno].Cells[address].Value = "Period";
            book.Worksheets[sheetno].Cells[address].Font.Bold = true;

            address = "C" + row.ToString();
            book.Worksheets[sheetno].Cells[address].Value = "Invoice No";
            book.Worksheets[sheetno].Cells[address].Font.Bold = true;

            address = "D" + row.ToString();
            book.Worksheets[sheetno].Cells[address].Value = "Place of supply";
            book.Worksheets[sheetno].Cells[address].Font.Bold = true;

            address = "E" + row.ToString();
            book.Worksheets[sheetno].Cells[address].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[address].Font.Bold = true;
            address = "F" + row.ToString();
            book.Worksheets[sheetno].Cells[address].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[address].Font.Bold = true;
            address = "G" + row.ToString();
            book.Worksheets[sheetno].Cells[address].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[address].Font.Bold = true;
            address = "H" + row.ToString();
            book.Worksheets[sheetno].Cells[address].Value = "IGST";
            book.Worksheets[sheetno].Cells[address].Font.Bold = true;

            address = "I" + row.ToString();
            book.Worksheets[sheetno].Cells[address].Value = "CGST";
            book.Worksheets[sheetno].Cells[address].Font.Bold = true;
            address = "J" + row.ToString();
            book.Worksheets[sheetno].Cells[address].Value = "SGST";
            book.Worksheets[sheetno].Cells[address].Font.Bold = true;
            address = "K" + row.ToString();
            book.Worksheets[sheetno].Cells[address].Value = "CESS";
            book.Worksheets[sheetno].Cells[address].Font.Bold = true;
            book.Worksheets[sheetno].Cells[address].Font.Bold = true;
            book.Worksheets[sheetno].Range[row, 1, row, totalColAddress].WrapText = true;
            // The header row is filled with the page's ColHeadingGrid colour and boxed on all four
            // outer edges.
            book.Worksheets[sheetno].Range[row, 1, row, totalColAddress].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheetno].Cells[row, 1, row, totalColAddress].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[row, 1, row, totalColAddress].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[row, 1, row, totalColAddress].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[row, 1, row, totalColAddress].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            row++;
            // kp restarts at zero for each party, so Sr numbering begins at 1 in every block.
            int k = 0, kp = 0;
            // Only this party's records are taken, ordered by invoice date and then ctin.
            System.Data.DataRow[] drr = dt.Select("ctin='" + GSTIN + "'", "idt,ctin");
            for (k = 0; k < drr.Length; k++)
            {
                kp++;
                address = "A" + row.ToString();
                book.Worksheets[sheetno].Cells[address].Value = kp.ToString();
                address = "B" + row.ToString();
                // The raw period value is turned into a short month label by
                // getMonthshortFirstThree.
                strCellName = getMonthshortFirstThree(drr[k]["period"].ToString());
                // The fourth argument is 0 for the text columns A–E and 1 for the amount columns
                // F–K, throughout this method.
                print_excelValueMultiplesheet(ref book, address, strCellName, 0, false, sheetno);
                address = "C" + row.ToString();
                strCellName = drr[k]["inum"].ToString();
                print_excelValueMultiplesheet(ref book, address, strCellName, 0, false, sheetno);
                address = "D" + row.ToString();
                // Place of supply is stored as a state code and shown as a state name through
                // gststatenamebygstcode.
                strCellName = gststatenamebygstcode(drr[k]["pos"].ToString());
                print_excelValueMultiplesheet(ref book, address, strCellName, 0, false, sheetno);
                address = "E" + row.ToString();
                strCellName = drr[k]["idt"].ToString();
                // An empty date stays blank. Otherwise it is parsed with the current culture and
                // written as, for example, 05/Apr/2023.
                if (strCellName.Trim() != "")
                    strCellName = Convert.ToDateTime(strCellName).ToString("dd/MMM/yyyy");
                print_excelValueMultiplesheet(ref book, address, strCellName, 0, false, sheetno);

                address = "F" + row.ToString();
                strCellName = drr[k]["val"].ToString();
                print_excelValueMultiplesheet(ref book, address, strCellName, 1, false, sheetno);
                address = "G" + row.ToString();
                strCellName = drr[k]["txval"].ToString();
                print_excelValueMultiplesheet(ref book, address, strCellName, 1, false, sheetno);

                address = "H" + row.ToString();
                strCellName = drr[k]["iamt"].ToString();
                print_excelValueMultiplesheet(ref book, address, strCellName,1, false, sheetno);
                address = "I" + row.ToString();
                strCellName = drr[k]["camt"].ToString();
                print_excelValueMultiplesheet(ref book, address, strCellName,1, false, sheetno);
                address = "J" + row.ToString();
                strCellName = drr[k]["samt"].ToString();
                print_excelValueMultiplesheet(ref book, address, strCellName,1, false, sheetno);
                address = "K" + row.ToString();
                strCellName = drr[k]["csamt"].ToString();
                print_excelValueMultiplesheet(ref book, address, strCellName, 1, false, sheetno);
                row++;
            }
            // Skips one more row so a blank line separates this party's block from the next one.
            row++;
        }
    }
    /// <summary>
    /// Builds the as-per-GSTR-2B workbook, with invoices on sheet 1 and notes on sheet 2, and then
    /// either returns it in the response or zips it and hands it to the mailer. The sendmail and
    /// mailgrid flags are set by the mere presence of the key, whatever its value.
    /// </summary>
    private void print_GSTR_2B_Recon_recordwise2B()
    {
        // Without a nature parameter the regular b2b and cdn sections are used.
        string _Natrue = "b2b";
        if (QueryParams["nature"] != null)
        {
            _Natrue = QueryParams["nature"].ToString();
        }

        bool sendmail = false;
        if (QueryParams["sendmail"] != null)
        {
            sendmail = true;
        }

        bool MailInGrid = false;
        if (QueryParams["mailgrid"] != null)
        {
            MailInGrid = true;

        }
        string Emailid = "";
        if (QueryParams["Emailid"] != null)
        {
            Emailid = Convert.ToString(QueryParams["Emailid"]);

        }

        int year = int.Parse(QueryParams["year"]);
        int month = int.Parse(QueryParams["period"]);
        string GSTIN = QueryParams["ctin"].ToString();
        string ClientNames = QueryParams["cname"].ToString();

        IWorkbook book = Factory.CreateWorkbook();
        string headingName = "GSTR-2B Reconciliation Summary (As per GSTR-2B) ";
        string fll = "";
        // Filter codes map to heading labels: 1 Partly Matched, 2 Matched, 3 Not in GSTR-2B, 4 Not
        // in Records, 5 UnMatched. Any other number leaves the heading without a label, and a
        // missing or non-numeric filter throws.
        if (int.Parse(QueryParams["filter"]) == 1) fll = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) fll = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) fll = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) fll = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) fll = "Not in Records";
        if (fll.Trim() != "")
            headingName = headingName + " (" + fll + ")";

        if (month != 0)
        {
            clspcommon objClscommon = new clspcommon();
            headingName = headingName + "  Month : " + objClscommon.Return_MonName(month);
        }
        else
        {
            headingName = headingName + "  Month : All";
        }
        string YEAR = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        if (book != null)
        {
            // The check ignores case and surrounding spaces. "b2b" or "cdn" selects the b2b and
            // cdn sections, and any other value, such as "b2ba", selects the amended b2ba and cdna
            // sections.
            if (_Natrue.Trim().ToLower() == "b2b" || _Natrue.Trim().ToLower() == "cdn")
            {
                print_GSTR_2B_Recon_recordwise2B_Details(ref book, 1, "invoice", "b2b");
                print_GSTR_2B_Recon_recordwise2B_DetailsNote(ref book, 2, "note", "cdn");
            }
            else
            {
                print_GSTR_2B_Recon_recordwise2B_Details(ref book, 1, "invoice", "b2ba");
                print_GSTR_2B_Recon_recordwise2B_DetailsNote(ref book, 2, "note", "cdna");
            }

            if (sendmail == false)
            {
                // The workbook is saved to memory and copied into a byte array so it can be
                // Base64-encoded into the hidden field.
                MemoryStream ms = new MemoryStream();
                book.SaveAs(ms, XlFileFormat.xlWorkbookNormal);
                byte[] byteArray = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(byteArray, 0, (int)ms.Length);
                ms.Close();
                NameValueCollection co_Export = new NameValueCollection(Request.Params);
                hdnExcelData.Value = Convert.ToBase64String(byteArray);
                // When UtilInstal is "1", the response body is only the Base64 text of the
                // workbook. Response.End stops the page there.
                if (UtilInstal == "1")
                {
                    Response.Clear();
                    Response.Write(hdnExcelData.Value);
                    Response.End();
                    return;
                }
                else
                {
                    // Otherwise the workbook is saved a second time, straight to the output
                    // stream, as an .xls attachment named tmp1.xls.
                    string filename = "tmp1.xls";

                    Response.Clear();
                    Response.ContentType = "application/vnd.ms-excel";
                    Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                    Response.AddHeader("Content-Disposition", "attachment;" + "filename=" + filename);
                    book.SaveAs(Response.OutputStream);
                    Response.End();
                }
                return;
            }
            else
            {
                // The temporary zip goes into a folder under the application root, resolved with
                // Server.MapPath.
                string savedir = Server.MapPath("~/BrineVik");
                string FilenameZip = Path.Combine(savedir, "GSTR_2B_Recordwise_" + Guid.NewGuid().ToString("N") + ".zip");
                // The zip has a name unique to this request in one shared folder. Any earlier
                // copy is removed first, so concurrent requests write to separate paths.
                if (System.IO.File.Exists(FilenameZip))
                    System.IO.File.Delete(FilenameZip);


                MemoryStream ms = new MemoryStream();
                book.SaveAs(ms, XlFileFormat.xlWorkbookNormal);
                byte[] byteArray = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(byteArray, 0, (int)ms.Length);
                ms.Close();


                // A 4096-byte buffer is used by StreamUtils.Copy to move the workbook bytes into
                // the zip entry.
                byte[] buffer = new byte[4096];
                MemoryStream streamOut = new MemoryStream();

                ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipOutputStream =
                new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(streamOut);
                // Level 9 is SharpZipLib's highest compression setting on its 0–9 scale.
                zipOutputStream.SetLevel(9);
                MemoryStream fileStream1 = new MemoryStream(byteArray);
                fileStream1.Position = 0;
                // Inside the zip the workbook always has this fixed entry name, whatever the
                // report filter.
                ICSharpCode.SharpZipLib.Zip.ZipEntry zipEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_Recordwise.xls");
                zipOutputStream.PutNextEntry(zipEntry);
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(fileStream1, zipOutputStream, buffer);

                // CloseEntry ends the single entry, and Finish writes the zip directory without
                // closing streamOut, so streamOut can still be read below.
                zipOutputStream.CloseEntry();
                zipOutputStream.Finish();
                // GetBuffer returns the whole internal buffer, which may be longer than the data.
                // Shrinking Capacity to Length first makes bytedInfo hold exactly the zip bytes.
                streamOut.Capacity = (int)streamOut.Length;
                streamOut.Position = 0;
                byte[] bytedInfo = streamOut.GetBuffer();
                // The zip makes a round trip through the temporary file and is deleted at once.
                // byteArray now holds the zip bytes instead of the workbook bytes.
                System.IO.File.WriteAllBytes(FilenameZip, bytedInfo);
                byteArray = System.IO.File.ReadAllBytes(FilenameZip);
                System.IO.File.Delete(FilenameZip);
                EvraNia.CoMailer.MailUtil objCoMailer = new EvraNia.CoMailer.MailUtil(sCodeNo);
                // The subject begins with the company name that getCompname returns for sCodeNo.
                objCoMailer.Subject = getCompname(sCodeNo) + " : " + "Please find GSTR2B Reconciliation Summary Recordwise";
                objCoMailer.Header = "Dear Sir/Madam,";

                // With filter 2, month 0 and year 2023, the body reads " Please Check GSTR-2B
                // Reconciliation Summary (As per GSTR-2B)  (Matched)  Month : All F.Y.:2023-2024".
                string body = " Please Check " + headingName + " " + YEAR;
                objCoMailer.Body = body;
                objCoMailer.Footer = "By BrineVik";
                objCoMailer.AddFile(byteArray, "GSTR2B_ReconciliationSummaryRecordwise.zip");
                objCoMailer.MailFrom = "BrineVik";
                // The configured mailer is kept in Session so it outlives this request across the
                // redirect.
                Session["Co_Mail"] = objCoMailer;
                // Without mailgrid the redirect targets the recordwise page, and with it the
                // partywise page. In both cases the Emailid value travels as mailidsend.
                if (!MailInGrid)
                    objCoMailer.Redirect("~/BrineVik/GSTR1/GSTR2B_Reconciliation_Recordwise.htm", "~/BrineVik/GSTR1/GSTR2B_Reconciliation_Recordwise.htm", -1,
                 "mailidsend=" + Emailid);
                else
                    objCoMailer.Redirect("~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", -1,
                "mailidsend=" + Emailid);           
            }

        }
    }

    /// <summary>
    /// Adds a worksheet named by type with one party's reconciliation rows from
    /// Reconciliation_SummaryRecordWise for the given nature. The sheet has three title rows and a
    /// frozen header row for columns A–P. Only the rows whose source is 'gstn' follow, taken
    /// invoice by invoice, with Sr numbered continuously across the sheet.
    /// </summary>
    private void print_GSTR_2B_Recon_recordwise2B_Details(ref IWorkbook book, int sheetno, string type, string nature)
    {
        // int.Parse throws on a missing or non-numeric year, period or filter; ctin and cname must
        // also be present.
        int year = int.Parse(QueryParams["year"]);
        int month = int.Parse(QueryParams["period"]);
        string GSTIN = QueryParams["ctin"].ToString();
        string ClientNames = QueryParams["cname"].ToString();
        string headingName = "GSTR-2B Reconciliation Summary (As per GSTR-2B) ";
        string fll = "";
        if (int.Parse(QueryParams["filter"]) == 1) fll = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) fll = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) fll = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) fll = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) fll = "Not in Records";
        if (fll.Trim() != "")
            headingName = headingName + " (" + fll + ")";
        if (month != 0)
        {
            clspcommon objClscommon = new clspcommon();
            headingName = headingName + "  Month : " + objClscommon.Return_MonName(month);
        }
        else
        {
            headingName = headingName + "  Month : All";
        }
        // Sixteen columns, A to P, cover the invoice fields plus the 3B status, R1 date, RC and
        // remark columns.
        int totalColAddress = 16;

        System.Data.DataSet DS_1B = Reconciliation_SummaryRecordWise(type, nature);

        string strCellName = "";

        book.Worksheets.Add();
        string address = "A1";
        EvraNia.Coffice objCoffice = new EvraNia.Coffice();
        System.Data.DataRow dr = objCoffice.GetClientDetailDro("Name", sCodeNo, 0);
        string Name = dr["Name"].ToString();
        string UGID = dr["GSTIN"].ToString();
        string YEAR = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        Name = Name + " (" + UGID + ") (" + YEAR + ")";
        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[address].Value = Name;
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, totalColAddress].Merge();
        address = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[address].Value = headingName;
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        address = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        // The party name and GSTIN come straight from the query string, unlike the client name in
        // A1, which comes from the lookup.
        book.Worksheets[sheetno].Cells[address].Value = ClientNames + "( " + GSTIN + " )";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        // Row 3 holds the party line written into A3, so it is merged across all 16 columns and
        // centred.
        int row = 3;
        book.Worksheets[sheetno].Range[row, 1, row, totalColAddress].Merge();
        book.Worksheets[sheetno].Cells[row, 1, row, totalColAddress].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        row++;
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = System.Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = System.Convert.ToDouble(20);
        address = "A" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "Sr";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;


        address = "B" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "Source";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;

        address = "C" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "Period";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;

        address = "D" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;

        address = "E" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "State";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;

        address = "F" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        address = "G" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        address = "H" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        address = "I" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "IGST";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;

        address = "J" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "CGST";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        address = "K" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "SGST";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        address = "L" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "CESS";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        address = "M" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "3B Status";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        address = "N" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "R1 Date";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        address = "o" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "RC";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        address = "p" + row.ToString();
        book.Worksheets[sheetno].Cells[address].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        book.Worksheets[sheetno].Cells[address].Font.Bold = true;
        book.Worksheets[sheetno].Range[row, 1, row, totalColAddress].WrapText = true;
        book.Worksheets[sheetno].Range[row, 1, row, totalColAddress].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[row, 1, row, totalColAddress].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, totalColAddress].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, totalColAddress].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, totalColAddress].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        // Splitting at row 4 and freezing keeps the title rows and the column header row in view
        // while the data scrolls.
        book.Worksheets[sheetno].SplitRow = row;
        book.Worksheets[sheetno].FreezePanes = true;

        row++;

        // Distinct invid values, in order of first appearance, decide the order in which invoices
        // are printed.
        System.Data.DataTable dtt = DS_1B.Tables[0].DefaultView.ToTable(true, "invid");

        int c = 0, cc = 0;
        System.Data.DataRow[] drr1= null;
        int sr = 0;
        string st = "";
        string invid = "";
        string fP = "";
        for (cc = 0; cc < dtt.Rows.Count; cc++)
        {
            invid = dtt.Rows[cc]["invid"].ToString();
            // The invid value goes into the filter as an unquoted literal, and only rows whose
            // source is 'gstn' match.
            st = "invid = " + invid + " and source = 'gstn'";

            drr1 = DS_1B.Tables[0].Select(st, "");
            // An invid with no 'gstn' rows adds nothing to the sheet, and sr is not advanced for
            // it.
            if (drr1.Length > 0)
            {

                for (c = 0; c < drr1.Length; c++)
                {
                    sr++;

                    address = "A" + row.ToString();
                    book.Worksheets[sheetno].Cells[address].Value = sr.ToString();
                    address = "B" + row.ToString();
                    book.Worksheets[sheetno].Cells[address].Value = "As per GSTR-2B";
                    // The Period cell joins the short month label with source_year, giving, for
                    // example, the month text followed by ",2023".
                    fP = drr1[c]["swperiod"].ToString();
                    address = "C" + row.ToString();
                    strCellName = getMonthshortFirstThree(fP) + "," + drr1[c]["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, address, strCellName, 0, false, sheetno);
                    address = "D" + row.ToString();
                    strCellName = drr1[c]["inum"].ToString();
                    print_excelValueMultiplesheet(ref book, address, strCellName, 0, false, sheetno);
                    address = "E" + row.ToString();
                    strCellName = gststatenamebygstcode(drr1[c]["state_cd"].ToString());
                    print_excelValueMultiplesheet(ref book, address, strCellName, 0, false, sheetno);
                    address = "F" + row.ToString();
                    strCellName = drr1[c]["idt"].ToString();
                    // Dates here use the short form, for example 05-Apr-23, unlike the dd/MMM/yyyy
                    // form on the not-eligible sheet.
                    if (strCellName.Trim() != "")
                        strCellName = Convert.ToDateTime(strCellName).ToString("dd-MMM-yy");
                    print_excelValueMultiplesheet(ref book, address, strCellName, 0, false, sheetno);

                    address = "G" + row.ToString();
                    strCellName = drr1[c]["val"].ToString();
                    print_excelValueMultiplesheet(ref book, address, strCellName, 1, false, sheetno);
                    address = "H" + row.ToString();
                    strCellName = drr1[c]["txval"].ToString();
                    print_excelValueMultiplesheet(ref book, address, strCellName, 1, false, sheetno);

                    address = "I" + row.ToString();
                    strCellName = drr1[c]["iamt"].ToString();
                    print_excelValueMultiplesheet(ref book, address, strCellName, 1, false, sheetno);
                    address = "J" + row.ToString();
                    strCellName = drr1[c]["camt"].ToString();
                    print_excelValueMultiplesheet(ref book, address, strCellName, 1, false, sheetno);
                    address = "K" + row.ToString();
                    strCellName = drr1[c]["samt"].ToString();
                    print_excelValueMultiplesheet(ref book, address, strCellName, 1, false, sheetno);

                    address = "L" + row.ToString();
                    strCellName = drr1[c]["csamt"].ToString();
                    print_excelValueMultiplesheet(ref book, address, strCellName, 1, false, sheetno);
                    address = "M" + row.ToString();
                    // The 3B status column may be absent from the result set, in which case column
                    // M is left empty. Otherwise its code is turned into text by get3BSTATUS.
                    if(DS_1B.Tables[0].Columns.Contains("cfs3B"))
                        strCellName = get3BSTATUS(drr1[c]["cfs3B"].ToString());
                    else
                        strCellName = "";
                    print_excelValueMultiplesheet(ref book, address, strCellName, 0, false, sheetno);
                    address = "N" + row.ToString();
                    // The R1 date is copied as stored when the column exists, with no date
                    // formatting, and left empty otherwise.
                    if (DS_1B.Tables[0].Columns.Contains("fldtr1GSTN"))
                        strCellName = drr1[c]["fldtr1GSTN"].ToString();
                    else
                        strCellName = "";
                    print_excelValueMultiplesheet(ref book, address, strCellName, 0, false, sheetno);
                    address = "O" + row.ToString();
                    // The reverse-charge flag is shown as the text getYesNo returns for it.
                    strCellName = getYesNo(drr1[c]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, address, strCellName, 0, false, sheetno);
                    address = "P" + row.ToString();
                    strCellName = drr1[c]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, address, strCellName, 0, false, sheetno);
                    row++;
                }


            }
        }
    }
}
