/*
 * Builds GSTR-4A reconciliation reports for a client and returns them as an Excel workbook, as
 * Base64 CSV text, or as a zipped mail attachment. printGSTR4AReconPartyWise4A drives the export:
 * it reads year, period, filter and nature from queryParams, fetches an invoice dataset and a note
 * dataset, and either fills worksheets through the print_ helpers or writes CSV files to a
 * per-client temp folder when a table is too long.
 * print_GSTR_4A_Recon_partywise4a_Details_noteRatewise lays out one sheet with a title, a frozen
 * 22-column header and the dataset's second table, then tidies serial numbers, zeros and
 * placeholder dates. The two Reconciliation_Summary methods wrap stored-procedure calls and return
 * null on any error.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;
using System.Text;
using System.IO;
using NativeExcel;
using System.Data.SqlClient;
using ICSharpCode.SharpZipLib.Zip;
using System.Drawing;
using ICSharpCode.SharpZipLib.Core;

using System.Collections.Specialized;
public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Fills worksheet sheetno with a title block, a header row and the rows of ds.Tables[1], then
    /// post-processes the data rows cell by cell. The page-level queryParams must hold year, period
    /// and filter as integers, or int.Parse throws before anything is written. The nature argument
    /// is not read.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise4a_Details_noteRatewise(ref IWorkbook book, int sheetno, string type, string nature, DataSet ds)
    {
        int year = int.Parse(queryParams["year"]);
        int period = int.Parse(queryParams["period"]);
        string message = "GSTR-4A Reconciliation Summary (As per GSTR-4A)";
        string periodName = "";
        // Filter 1, 2, 5, 3 and 4 each add a status suffix to the title; any other value leaves
        // the plain title. Example: filter 2 gives "GSTR-4A Reconciliation Summary (As per
        // GSTR-4A) (Matched)".
        if (int.Parse(queryParams["filter"]) == 1)
            periodName = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2)
            periodName = "Matched";

        if (int.Parse(queryParams["filter"]) == 5)
            periodName = "UnMatched";

        if (int.Parse(queryParams["filter"]) == 3)
            periodName = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4)
            periodName = "Not in Records";
        if (periodName.Trim() != "")
            message = message + " (" + periodName + ")";
        // A non-zero period is turned into a quarter label; a period Return_QuarterNameSalesSum
        // does not map yields an empty label, so the title ends in "Month : ".
        if (period != 0)
        {
            GstReporting.clspcommon clspcommonObj = new GstReporting.clspcommon();
            message = message + "  Month : " + Return_QuarterNameSalesSum(period);
        }
        else
            message += "  Month : All";
        // periodRcon is optional: 1 and 2 add a reconcile-period note to the title, while a
        // missing key or any other value adds nothing.
        int periodRcon = 0;
        if (queryParams["periodRcon"] != null)
            periodRcon = int.Parse(queryParams["periodRcon"]);


        if (periodRcon == 1)
            message += "  Reconcile in : Same Period ";
        else if (periodRcon == 2)
            message += "  Reconcile in : Different Period ";

        // 22 is the number of header columns, A through V, and is used as the right edge for
        // merging, colouring and bordering rows 2 and 3.
        int kk = 22;
        book.Worksheets.Add();
        string cell = "A1";
        EvraNia.Coffice CD = new EvraNia.Coffice();
        DataRow drclient = CD.GetClientDetailDro("Name", sCodeNo, 0);
        string Name = drclient["Name"].ToString();
        // Financial-year label built from year and year+1; for year 2023 it reads "F.Y.:2023-2024"
        // and is appended to the client name in A1.
        string fnme = "F.Y.:" + year.ToString() + "-" + System.Convert.ToString(year + 1);
        Name = Name + " (" + fnme + ")";

        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[cell].Value = Name;
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        // Row 1 is merged over 11 columns only, while the subtitle in row 2 spans all 22 and is
        // centred.
        book.Worksheets[sheetno].Range[1, 1, 1, 11].Merge();

        cell = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cell].Value = message;
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        int count = 2;
        book.Worksheets[sheetno].Range[count, 1, count, kk].Merge();
        book.Worksheets[sheetno].Cells[count, 1, count, kk].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        // count now points at row 3, which receives the header; data starts one row lower.
        count++;

        // ColumnWidth set through a row-1 cell applies to the whole column, so these lines size
        // columns A to V for the data below.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(30);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(9);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(9);
        book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(20);

        // Header captions are placed left to right in the order the data columns are expected to
        // appear, since SetDataTable later writes table columns positionally starting at column A.
        cell = "A" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "sno";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


        cell = "B" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Supplier Name";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        cell = "C" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "GSTIN";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        cell = "D" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Get in period";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        cell = "E" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Reconcile in period";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        cell = "F" + count.ToString();

        book.Worksheets[sheetno].Cells[cell].Value = "Note No";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "G" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "State";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "H" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "POS";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "I" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Note Date";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "J" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Note Type";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "K" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "L" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "M" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Note Value";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "N" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "O" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "RATE";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "P" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "IGST";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "Q" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "CGST";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "R" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "SGST";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "S" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "CESS";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "T" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "CFS";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "U" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "RC";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "V" + count.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Range[count, 1, count, kk].WrapText = true;

        // Fill colour and a full box border mark the header across all 22 columns; ColHeadingGrid
        // is a page-level colour.
        book.Worksheets[sheetno].Range[count, 1, count, kk].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[count, 1, count, kk].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[count, 1, count, kk].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[count, 1, count, kk].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[count, 1, count, kk].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

        // Freezing at row count (3) keeps the client name, title and header visible while
        // scrolling through the data.
        book.Worksheets[sheetno].SplitRow = count;
        book.Worksheets[sheetno].FreezePanes = true;

        // Only the second table of the dataset is printed. The swperiod and row columns are
        // dropped first so that the remaining columns line up with the captions in A to V.
        System.Data.DataTable tb = ds.Tables[1];
        if (tb.Columns.Contains("swperiod"))
        {
            tb.Columns.Remove("swperiod");
            tb.AcceptChanges();

        }
        if (tb.Columns.Contains("row"))
        {
            tb.Columns.Remove("row");
            tb.AcceptChanges();

        }
        // Writes the table without its column names into the block starting at row count+1, one
        // sheet row per table row and one sheet column per table column. Whatever the first table
        // column holds in column A is replaced by the loop below.
        book.Worksheets[sheetno].Range[1 + count, 1, tb.Rows.Count + count, tb.Columns.Count].SetDataTable(tb, false);
        // dateformat2 is optional; only the exact string "true" switches column L to dd-MM-yyyy
        // text.
        string dateformat = "";
        if (queryParams["dateformat2"] != null)
            dateformat = queryParams["dateformat2"];
        // irow counts only rows that name a supplier, so serial numbers skip blank rows. Example:
        // supplier, blank, supplier gives 1, empty, 2.
        int irow = 0;
        // Walks every data row written above, from count+1 to count+Rows.Count inclusive; an empty
        // table skips the loop.
        for (int ik = (1 + count); ik < (tb.Rows.Count + count + 1); ik++)
        {
            cell = "B" + (ik).ToString();
            if (book.Worksheets[sheetno].Cells[cell].Value != null)
                if (book.Worksheets[sheetno].Cells[cell].Value.ToString().Trim() != "")
                {
                    irow++;
                    cell = "A" + (ik).ToString();
                    book.Worksheets[sheetno].Cells[cell].Value = irow.ToString();
                }
                else
                {
                    cell = "A" + (ik).ToString();

                    book.Worksheets[sheetno].Cells[cell].Value = "";
                }
            else
            {
                cell = "A" + (ik).ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "";
            }
            // A Note Value of exactly "0" in column M is shown as an empty cell.
            cell = "M" + (ik).ToString();
            if ((book.Worksheets[sheetno].Cells[cell].Value != null) && (book.Worksheets[sheetno].Cells[cell].Value).ToString() == "0")
            {
                book.Worksheets[sheetno].Cells[cell].Value = "";
            }
            // Column L must hold text Convert.ToDateTime can parse whenever it is non-empty,
            // because both branches convert it.
            cell = "L" + (ik).ToString();
            if ((book.Worksheets[sheetno].Cells[cell].Value != null) && (book.Worksheets[sheetno].Cells[cell].Value).ToString() != "")
            {
                // With dateformat "true" the date is rewritten as dd-MM-yyyy text, then cleared if
                // it is the 1900-01-01 placeholder.
                if (dateformat == "true")
                {
                    book.Worksheets[sheetno].Cells[cell].Value = Convert.ToDateTime((book.Worksheets[sheetno].Cells[cell].Value).ToString()).ToString("dd-MM-yyyy");
                    if ((book.Worksheets[sheetno].Cells[cell].Value).ToString() == "01/01/1900" || (book.Worksheets[sheetno].Cells[cell].Value).ToString() == "01-01-1900")
                    {
                        book.Worksheets[sheetno].Cells[cell].Value = "";
                    }
                }
                else
                {
                    // Without dateformat the cell keeps its value, unless it parses to 1900-01-01,
                    // in which case it is cleared.
                    if (((Convert.ToDateTime((book.Worksheets[sheetno].Cells[cell].Value).ToString()).ToString("dd-MM-yyyy"))) == "01-01-1900")
                    {
                        book.Worksheets[sheetno].Cells[cell].Value = "";
                    }
                }
            }
        }

    }

    /// <summary>
    /// Maps a period code to a quarter label: 6 or 21 give the first quarter, 9 or 22 the second,
    /// 12 or 23 the third, 3 or 24 the fourth. Any other code returns an empty string.
    /// </summary>
    private string Return_QuarterNameSalesSum(int nm)
    {
        string quarterName = "";
        if (nm == 6 || nm == 21)
            quarterName = "Ist Quarter";
        if (nm == 9 || nm == 22)
            quarterName = "IInd Quarter";
        if (nm == 12 || nm == 23)
            quarterName = "IIIrd Quarter";
        if (nm == 3 || nm == 24)
            quarterName = "IVth Quarter";

        return quarterName;
    }
    /// <summary>
    /// Builds the party-wise GSTR-4A report and delivers it in one of three ways. If neither table
    /// exceeds maxitemxls rows, it builds a two-sheet workbook; otherwise it builds two CSV files.
    /// Without sendmail it writes the result to the response and ends the request; with sendmail it
    /// zips the result and hands it to the mailer.
    /// </summary>
    private void printGSTR4AReconPartyWise4A()
    {
        bool isexcel = false;
        // identifier falls back to "CP000"; sendmail only needs to be present, whatever its value.
        identifier = queryParams["identifier"] != null ? queryParams["identifier"] : "CP000";
        bool isSendMail = queryParams["sendmail"] != null ? true : false;

        // nature defaults to "b2b". b2b and cdn both select the b2b invoice and cdn note data; any
        // other value selects b2ba and cdna.
        string nature = (queryParams["nature"] != null) ? queryParams["nature"].ToString() : "b2b";
        int year = int.Parse(queryParams["year"]);
        int period = int.Parse(queryParams["period"]);
        EvraNia.Coffice CD = new EvraNia.Coffice();
        DataRow drclient = CD.GetClientDetailDro("Name", sCodeNo, 0);
        string Name = drclient["Name"].ToString();

        IWorkbook book = NativeExcel.Factory.CreateWorkbook();
        string reptitle = "GSTR-4A Reconciliation Summary ";
        string adtitle = "As per GSTR-4A";
        // Sets the status text for the mail body; filter values outside 1 to 5 keep "As per
        // GSTR-4A".
        switch (int.Parse(queryParams["filter"]))
        {
            case 1:
                adtitle = "Partly Matched";
                break;
            case 2:
                adtitle = "Matched";
                break;
            case 3:
                adtitle = "Not in GSTR-2A";
                break;
            case 4:
                adtitle = "Not in Records";
                break;
            case 5:
                adtitle = "UnMatched";
                break;

        }

        reptitle = reptitle + " (" + adtitle + ")";
        if (period != 0)
        {
            reptitle = reptitle + "  Month : " + Return_QuarterNameSalesSum(period);
        }
        else
            reptitle += "  Month : All";

        string name = "F.Y.:" + year.ToString() + "-" + System.Convert.ToString(year + 1);
        string pth = "";
        string pth2 = "";
        // Row limit for the workbook route; a table above 65000 rows sends both outputs to CSV
        // instead.
        maxitemxls = 65000;
        DataSet dsinvoice = null;
        DataSet dsnote = null;
        if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
        {
            dsinvoice = Reconciliation_SummaryPartyWise4ARateWise("invoice", 1, "b2b");
            dsnote = Reconciliation_SummaryPartyWise4ARateWise("note", 1, "cdn");
        }
        else
        {
            dsinvoice = Reconciliation_SummaryPartyWise4ARateWise("invoice", 1, "b2ba");
            dsnote = Reconciliation_SummaryPartyWise4ARateWise("note", 1, "cdna");
        }
        // Tables[1] of each dataset holds the detail rows, so both datasets must come back with at
        // least two tables for this check to run.
        if (dsinvoice.Tables[1].Rows.Count > maxitemxls || dsnote.Tables[1].Rows.Count > maxitemxls)
            isexcel = true;
        if (!isexcel)
        {
            if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
            {
                print_GSTR_4A_Recon_partywise4a_Details(ref book, 1, "invoice", "b2b", dsinvoice);
                print_GSTR_4A_Recon_partywise4a_Details_note(ref book, 2, "note", "cdn", dsnote);

            }
            else
            {
                print_GSTR_4A_Recon_partywise4a_Details(ref book, 1, "invoice", "b2ba", dsinvoice);
                print_GSTR_4A_Recon_partywise4a_Details_note(ref book, 2, "note", "cdna", dsnote);
            }
        }
        else
        {
            // The temp folder is per client code and remote address, so concurrent users of
            // different clients or machines do not share CSV files.
            tempPath = Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());
            if (!Directory.Exists(tempPath))
                Directory.CreateDirectory(tempPath);
            pth = Path.Combine(tempPath, sCodeNo + "_tmp_Invoice.csv");
            // Any earlier CSV at this path is removed first, so each run starts with no file for
            // the print routine to write into.
            if (File.Exists(pth))
                File.Delete(pth);
            if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                print_GSTR_4A_partywise4A("invoice", pth, "b2b", dsinvoice);
            else
                print_GSTR_4A_partywise4A("invoice", pth, "b2ba", dsinvoice);
            pth2 = Path.Combine(tempPath, sCodeNo + "_tmp_note.csv");
            if (File.Exists(pth2))
                File.Delete(pth2);
            if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                print_GSTR_4A_partywise4A_Note("note", pth2, "cdn", dsnote);
            else
                print_GSTR_4A_partywise4A_Note("note", pth2, "cdna", dsnote);
            // This answer carries the invoice CSV, as Base64 text prefixed with "CSV "; the note
            // CSV stays in the folder for the printnote request. Encoding.ASCII turns any non-ASCII
            // character into '?'.
            if (!isSendMail)
            {
                string invoiceCsv = "CSV " + File.ReadAllText(pth);
                byte[] byrr = System.Text.Encoding.ASCII.GetBytes(invoiceCsv);
                string strb64 = Convert.ToBase64String(byrr);
                string noteCsv = File.ReadAllText(pth2);
                byte[] byrr2 = System.Text.Encoding.ASCII.GetBytes(noteCsv);
                string strb642 = Convert.ToBase64String(byrr2);

                Response.Clear();
                this.Response.Write(strb64);
                this.Response.End();
                return;
            }
        }
        // Workbook route without mail: the book is saved as OpenXML into memory and sent as Base64
        // text. It is also kept in the hidden field and in Session under sFilename, sXLVal and
        // ExcelExcel.
        if (!isSendMail && !isexcel)
        {
            Stream xlStream = new MemoryStream();
            book.SaveAs(xlStream, XlFileFormat.xlOpenXMLWorkbook);
            byte[] xlBytes = new byte[xlStream.Length];
            xlStream.Position = 0;
            // The copy relies on the whole stream fitting in an int-sized array; the read starts
            // at position 0 after SaveAs left the position at the end.
            xlStream.Read(xlBytes, 0, (int)xlStream.Length);
            xlStream.Close();
            NameValueCollection nvc = new NameValueCollection(Request.Params);
            hdnExcelData.Value = Convert.ToBase64String(xlBytes);
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = xlBytes;
            // Response.End stops the request here, so nothing after this block runs on this route.
            Response.Clear();
            this.Response.Write(hdnExcelData.Value);
            this.Response.End();
            return;
        }

        // Mail route: the attachment is the saved workbook, or the invoice CSV when the CSV route
        // was taken. It is zipped at compression level 9.
        if (isSendMail)
        {
            string sCGSTPath = Server.MapPath("~/BrineVik");
            string expFl = Path.Combine(sCGSTPath, "GSTR_4A_PARTYWISE_" + Guid.NewGuid().ToString("N") + ".zip");
            if (File.Exists(expFl))
                File.Delete(expFl);
            byte[] atch = null;
            if (!isexcel)
            {
                Stream xlStream = new MemoryStream();
                book.SaveAs(xlStream, XlFileFormat.xlOpenXMLWorkbook);
                atch = new byte[xlStream.Length];
                xlStream.Position = 0;
                xlStream.Read(atch, 0, (int)xlStream.Length);
                xlStream.Close();
            }
            else
                atch = File.ReadAllBytes(pth);

            byte[] buffer = new byte[4096];
            MemoryStream outStream = new MemoryStream();
            ZipOutputStream zipOut = new ZipOutputStream(outStream);
            zipOut.SetLevel(9); //0 -9
            MemoryStream mm = new MemoryStream(atch);
            mm.Position = 0;
            // The workbook route adds one zip entry; the CSV route adds the invoice entry plus a
            // second entry for the note CSV.
            if (!isexcel)
            {
                zipOut.PutNextEntry(new ZipEntry("GSTR_4A_PARTYWISE.xls"));
            }
            else
            {
                zipOut.PutNextEntry(new ZipEntry("GSTR_4A_PARTYWISE.csv"));
            }
            StreamUtils.Copy(mm, zipOut, buffer);
            if (isexcel)
            {
                if (pth2 != "")
                {
                    mm = new MemoryStream(File.ReadAllBytes(pth2));
                    mm.Position = 0;
                    zipOut.PutNextEntry(new ZipEntry("GSTR_4A_PARTYWISENOTE.csv"));
                    StreamUtils.Copy(mm, zipOut, buffer);
                }
            }
            zipOut.CloseEntry();
            zipOut.Finish();
            // GetBuffer returns the whole underlying array, which can be longer than the data
            // written. Setting Capacity to Length first trims it, so bb holds exactly the zip
            // bytes.
            outStream.Capacity = (int)outStream.Length;
            outStream.Position = 0;
            byte[] bb = outStream.GetBuffer();
            // The zip goes to a uniquely named file and is read back and deleted straight away;
            // the Guid keeps parallel requests from clashing on the name.
            File.WriteAllBytes(expFl, bb);
            atch = File.ReadAllBytes(expFl);
            File.Delete(expFl);
            // The mailer is filled with subject, body text (title plus financial year) and the zip
            // attachment. It is stored in Session["Co_Mail"] before Redirect is called.
            EvraNia.CoMailer.MailUtil mailObj = new EvraNia.CoMailer.MailUtil(this.sCodeNo);
            mailObj.Subject = getCompname(sCodeNo) + " : Please find GSTR2A Reconciliation Summary Partywise";
            mailObj.Header = "Dear Sir/Madam,";
            string msgbody = " Please Check " + reptitle + " " + name;
            mailObj.Body = msgbody;
            mailObj.Footer = "By BrineVik";
            mailObj.AddFile(atch, "GSTR4A_ReconciliationSummaryPartywise.zip");
            mailObj.MailFrom = "BrineVik";
            Session["Co_Mail"] = mailObj;
            // mflag "0" or absent redirects to the party-wise page; any other value redirects to
            // the GSTR4A_GSTR4A page.
            string mflag = queryParams["mflag"] != null ? queryParams["mflag"].ToString() : "0";
            if (mflag == "0")
            {
                mailObj.Redirect("~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", -1, "");

            }
            else
                mailObj.Redirect("~/BrineVik/GSTR1/GSTR4A_GSTR4A.htm", "~/BrineVik/GSTR1/GSTR4A_GSTR4A.htm", -1, "");

        }
    }

    /// <summary>
    /// Runs usp_gst_Report_GSTR4A_RecNew with values matched by position to the tilde-separated
    /// parameter names. Action is fixed to "period" and report to 1. ctin, cname, pos and
    /// ratewiseflag come from the query when present, with ctin defaulting to "All". Any exception,
    /// including a missing filter key, returns null, so callers must check the result.
    /// </summary>
    private DataSet Reconciliation_SummaryRecordWiseNew(string stype, string nature)
    {
        DataSet dsRecon = new DataSet();
        try
        {
            string ctin = "All";
            string cname = "";
            string pos = "";
            string ratewiseflag = "";
            if (queryParams["ctin"] != null)
                ctin = queryParams["ctin"].ToString();
            if (queryParams["cname"] != null)
                cname = queryParams["cname"].ToString();
            if (queryParams["pos"] != null)
                pos = queryParams["pos"].ToString();
            if (queryParams["ratewiseflag"] != null)
                ratewiseflag = queryParams["ratewiseflag"].ToString();
            int year = int.Parse(queryParams["year"]);
            int period = int.Parse(queryParams["period"]);
            // year is passed to the connection helper together with the database ID.
            EvraNia.CommFunctions.dataConnSQL dConnObj = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);

            dsRecon = dConnObj.FillDataset("usp_gst_Report_GSTR4A_RecNew", "@action~@codeno~@nature~@period~@report~@type~@ctin~@cname~@pos~@filter~@ratewiseflag", new object[]{
                                                                                    "period",
                                                                                        sCodeNo ,
                                                                                    nature,
                                                                                    period, 1, stype,ctin,cname,pos,queryParams["filter"].ToString() ,ratewiseflag});
            dsRecon.DataSetName = "Resultset";
            // Only the first table is renamed; further tables keep their default names.
            dsRecon.Tables[0].TableName = "GSTR2A";
        }
        catch (Exception ex)
        {
            dsRecon = null;
        }
        return dsRecon;
    }
    /// <summary>
    /// Same pattern as Reconciliation_SummaryRecordWiseNew, but it calls
    /// usp_Gst_GSTR4A_Reconciliation_Summary_Recordwise without the report and ratewiseflag values.
    /// It names the first table GSTR4A and returns null on any exception.
    /// </summary>
    private DataSet Reconciliation_SummaryRecordWise(string stype, string nature)
    {
        DataSet dsRecon = new DataSet();
        try
        {
            string ctin = "All";
            string cname = "";
            string pos = "";
            if (queryParams["ctin"] != null)
                ctin = queryParams["ctin"].ToString();
            if (queryParams["cname"] != null)
                cname = queryParams["cname"].ToString();
            if (queryParams["pos"] != null)
                pos = queryParams["pos"].ToString();
            int year = int.Parse(queryParams["year"]);
            int period = int.Parse(queryParams["period"]);
            EvraNia.CommFunctions.dataConnSQL dConnObj = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);


            // Values are bound by position: action, code, nature, period, type, ctin, cname, pos,
            // filter. Their order must match the parameter-name string exactly.
            dsRecon = dConnObj.FillDataset("usp_Gst_GSTR4A_Reconciliation_Summary_Recordwise", "@action~@codeno~@nature~@period~@type~@ctin~@cname~@pos~@filter", new object[]{
                                                                                    "period",
                                                                                        sCodeNo ,
                                                                                    nature,
                                                                                    period, stype,ctin,cname,pos,queryParams["filter"].ToString() });
            dsRecon.DataSetName = "Resultset";
            dsRecon.Tables[0].TableName = "GSTR4A";
        }
        catch (Exception ex)
        {
            dsRecon = null;
        }
        return dsRecon;
    }
}
