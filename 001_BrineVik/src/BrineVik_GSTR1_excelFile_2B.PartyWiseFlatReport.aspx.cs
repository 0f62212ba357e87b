/*
 * Builds GSTR-2B reconciliation exports for one party from query-string parameters. Invoice and
 * note rows come from a stored procedure through Reconciliation_SummaryRecordWise, then go either
 * into NativeExcel worksheets or, above a row-count threshold, into CSV files.
 * print_GSTR_2B_Recon_partywise_Format22 drives the flow: it picks original or amended data sets
 * by the nature parameter and chooses workbook or CSV output. It then streams the result to the
 * browser as a download or as Base64 text, or zips it and hands it to a mailer kept in session.
 * Small helpers turn codes into display text and cut the client address down to its last segment
 * for temp folder names.
 */
using NativeExcel;
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class  BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Adds a worksheet, names sheet sheetno after type, writes three title rows and a shaded
    /// header in row 4 across columns A to S, then writes one row per GSTR-2B note. The query
    /// parameters year, period, filter, ctin and cname must be present, because they are parsed or
    /// dereferenced without checks. Rows come from Reconciliation_SummaryRecordWise(type, nature)
    /// and are grouped by distinct invid, and only rows whose source is 'gstn' are printed.
    /// </summary>
    private  void print_GSTR_2B_Recon_recordwise2B_DetailsNote(ref NativeExcel.IWorkbook book, int sheetno, string type, string nature)
    {

        // int.Parse throws on a missing or non-numeric value, so the year and period parameters
        // are required before anything is written.
        int nYear = int.Parse(QueryParams["year"]);
        int nPeriod = int.Parse(QueryParams["period"]);
        string sCTIN = QueryParams["ctin"].ToString();
        string sCOMP = QueryParams["cname"].ToString();


        string sName = "GSTR-2B Reconciliation Summary (As per GSTR-2B) ";
        string sCaption = "";
        // Filter 1 gives Partly Matched, 2 Matched, 3 Not in GSTR-2B, 4 Not in Records and 5
        // UnMatched. Any other code leaves sCaption empty, so the title gets no bracketed suffix.
        if (int.Parse(QueryParams["filter"]) == 1) sCaption = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) sCaption = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) sCaption = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) sCaption = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) sCaption = "Not in Records";
        if (sCaption.Trim() != "") sName = sName + " (" + sCaption + ")";
        // Period 0 stands for all months and prints Month : All. Any other value is turned into a
        // month name by Return_MonName.
        if (nPeriod != 0)
        {
            GstReporting.clspcommon objComm = new GstReporting.clspcommon();
            sName = sName + "  Month : " + objComm.Return_MonName(nPeriod);
        }
        else
        {
            sName = sName + "  Month : " + "All";
        }

        // nCol is the report width, 19 columns for A through S, and bounds every merge, fill and
        // border range below.
        int nCol = 19;
        // The data set is fetched before the sheet is added. A null result from the loader would
        // fail later, at the ds.Tables access.
        DataSet ds = Reconciliation_SummaryRecordWise(type, nature);
        string sString = "";

        book.Worksheets.Add();

        string sStrCell = "A1";

        // The sheet heading is the client name and GSTIN for sCodeNo, so the row returned by
        // GetClientDetailDro must carry both a Name and a GSTIN column.
        EvraNia.Coffice objApp = new EvraNia.Coffice();
        DataRow dr = objApp.GetClientDetailDro("Name", sCodeNo, 0);
        string sCompname = dr["Name"].ToString();
        string sGstno = dr["GSTIN"].ToString();

        // The financial-year label spans nYear to the following year: year N prints as F.Y.:N-M,
        // where M is N + 1.
        string sForYear = "F.Y.:" + nYear.ToString() + "-" + System.Convert.ToString(nYear + 1);
        sCompname = sCompname + " (" + sGstno + ") (" + sForYear + ")";
        // The sheet at index sheetno is the one named and formatted, so the caller's sheetno has
        // to point at the sheet just added.
        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[sStrCell].Value = sCompname;
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;
        // Row 1 is merged over all 19 columns. Row 2 stays unmerged, and row 3 is merged and
        // left-aligned further down.
        book.Worksheets[sheetno].Range[1, 1, 1, nCol].Merge();

        sStrCell = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[sStrCell].Value = sName;
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[sStrCell].Value = sCOMP + "( " + sCTIN + " )";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;
        // nRow holds the row being written: 3 for the party line, then 4 for the column captions,
        // and from 5 onward for data.
        int nRow = 3;
        book.Worksheets[sheetno].Range[nRow, 1, nRow, nCol].Merge();
        book.Worksheets[sheetno].Cells[nRow, 1, nRow, nCol].HorizontalAlignment = (NativeExcel.XlHAlign)XlHAlign.xlHAlignLeft;
        nRow = nRow + 1;
        // Widths are set through row-1 cells but apply to whole columns. Sr (A) and RC (R) are the
        // narrowest, and the remark column S is the widest.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);

        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(10);

        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);

        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(20);
        // The row-4 captions follow the order in which each data row is filled: serial, source,
        // period, note fields, invoice reference, amounts, 3B status, R1 date, RC and remark.
        sStrCell = "A" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "Sr";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "B" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "Source";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "C" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "Period";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "D" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "Note No";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "E" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "State";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "F" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "Note Date";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "G" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "Note Type";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "H" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "I" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "J" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "K" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "L" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "IGST";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "M" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "CGST";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "N" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "SGST";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "O" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "CESS";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "P" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "3B Status";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "Q" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "R1 Date";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;


        sStrCell = "R" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "RC";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        sStrCell = "S" + nRow.ToString();
        book.Worksheets[sheetno].Cells[sStrCell].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;

        book.Worksheets[sheetno].Cells[sStrCell].Font.Bold = true;
        // The header row gets wrapped text, the ColHeadingGrid fill, and bottom, top, left and
        // inner vertical borders across A to S.
        book.Worksheets[sheetno].Range[nRow, 1, nRow, nCol].WrapText = true;
        book.Worksheets[sheetno].Range[nRow, 1, nRow, nCol].Interior.Color = (System.Drawing.Color)(ColHeadingGrid);
        book.Worksheets[sheetno].Cells[nRow, 1, nRow, nCol].Borders[(XlBordersIndex)XlBordersIndex.xlEdgeBottom].LineStyle = (NativeExcel.XlLineStyle)XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[nRow, 1, nRow, nCol].Borders[(XlBordersIndex)XlBordersIndex.xlInsideVertical].LineStyle = (NativeExcel.XlLineStyle)XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[nRow, 1, nRow, nCol].Borders[(XlBordersIndex)XlBordersIndex.xlEdgeLeft].LineStyle = (NativeExcel.XlLineStyle)XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[nRow, 1, nRow, nCol].Borders[(XlBordersIndex)XlBordersIndex.xlEdgeTop].LineStyle = (NativeExcel.XlLineStyle)XlLineStyle.xlContinuous;

        // Splitting and freezing at row 4 keeps the titles and column captions visible while the
        // data rows scroll.
        book.Worksheets[sheetno].SplitRow = Convert.ToDouble(nRow);
        book.Worksheets[sheetno].FreezePanes = true;

        nRow = nRow + 1;

        // ToTable with distinct set to true yields one row per invid in order of first appearance,
        // so each invoice id is visited once however many rows the data set holds for it.
        DataTable dt_uni = ds.Tables[0].DefaultView.ToTable(true, new string[] { "invid" });
        int iCol = 0;
        int iRow = 0;
        DataRow[] dr1 = null;
        // iCnt is a running serial across all invids, so Sr continues 1, 2, 3 and does not restart
        // for each invoice id.
        int iCnt = 0;
        string sSql = "";

        string sInvId = "";
        string sMonth = "";
        for (iRow = 0; iRow < dt_uni.Rows.Count; iRow++)
        {
            sInvId = dt_uni.Rows[iRow]["invid"].ToString();

            // invid is placed into the filter without quotes, so the expression only parses for
            // numeric ids. The source test keeps only GSTR-2B rows, and rows from any other source
            // never reach this sheet.
            sSql = "invid = " + sInvId + " and source = 'gstn'";
            dr1 = ds.Tables[0].Select(sSql, "");
            if (dr1.Length > 0)
            {
                // Every matching row is printed, so two gstn rows for one invid become two
                // consecutive numbered lines.
                for (iCol = 0; iCol < dr1.Length; iCol++)
                {
                    iCnt = iCnt + 1;
                    sStrCell = "A" + nRow.ToString();
                    book.Worksheets[sheetno].Cells[sStrCell].Value = iCnt.ToString();


                    sStrCell = "B" + nRow.ToString();
                    book.Worksheets[sheetno].Cells[sStrCell].Value = "As per GSTR-2B";

                    // The Period cell joins the short month or quarter name for swperiod with
                    // source_year. For example, swperiod 4 in monthly mode gives Apr, then a comma
                    // and the year.
                    sMonth = dr1[iCol]["swperiod"].ToString();
                    sStrCell = "C" + nRow.ToString();
                    sString = getMonthshortFirstThree(sMonth) + "," + dr1[iCol]["source_year"].ToString();
                    // The fourth argument of print_excelValueMultiplesheet is 0 for the text cells
                    // and 1 for the amount columns J to O.
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 0, false, sheetno);

                    sStrCell = "D" + nRow.ToString();
                    sString = dr1[iCol]["inum"].ToString();
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 0, false, sheetno);

                    sStrCell = "E" + nRow.ToString();
                    // The two-digit state code is shown as a state name through
                    // gststatenamebygstcode.
                    sString = gststatenamebygstcode(dr1[iCol]["state_cd"].ToString());
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 0, false, sheetno);

                   

                    sStrCell = "F" + nRow.ToString();
                    sString = dr1[iCol]["idt"].ToString();
                    // A date is reformatted to day, three-letter month and two-digit year only
                    // when it is present. A blank value is written empty, and a non-date string
                    // would make Convert.ToDateTime throw.
                    if (sString.Trim() != "") sString = Convert.ToDateTime(sString).ToString("dd-MMM-yy");
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 0, false, sheetno);
                    sStrCell = "G" + nRow.ToString();
                    // The note type code ntty is turned into display text by GetDebitCredit.
                    sString = GetDebitCredit(dr1[iCol]["ntty"].ToString());
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 0, false, sheetno);

                   
                    sStrCell = "h" + nRow.ToString();
                    sString = dr1[iCol]["invoiceno"].ToString();
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 0, false, sheetno);

                    sStrCell = "i" + nRow.ToString();
                    sString = dr1[iCol]["invoiceDate"].ToString();
                    if (sString.Trim() != "") sString = Convert.ToDateTime(sString).ToString("dd-MMM-yy");
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 0, false, sheetno);

                    sStrCell = "J" + nRow.ToString();
                    sString = dr1[iCol]["val"].ToString();
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 1, false, sheetno);

                    sStrCell = "K" + nRow.ToString();
                    sString = dr1[iCol]["txval"].ToString();
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 1, false, sheetno);

                    sStrCell = "L" + nRow.ToString();
                    sString = dr1[iCol]["iamt"].ToString();
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 1, false, sheetno);

                    sStrCell = "M" + nRow.ToString();
                    sString = dr1[iCol]["camt"].ToString();
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 1, false, sheetno);
                    sStrCell = "N" + nRow.ToString();
                    sString = dr1[iCol]["samt"].ToString();
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 1, false, sheetno);
                    sStrCell = "O" + nRow.ToString();
                    sString = dr1[iCol]["csamt"].ToString();
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 1, false, sheetno);

                  
                    sStrCell = "P" + nRow.ToString();
                    // cfs3B and fldtr1 may be absent from the result set. When they are, their
                    // cells are written empty, because reading a missing column would throw.
                    if (ds.Tables[0].Columns.Contains("cfs3B"))
                        sString = get3BSTATUS(dr1[iCol]["cfs3B"].ToString());
                    else
                        sString = "";
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 0, false, sheetno);

                    sStrCell = "Q" + nRow.ToString();
                    if (ds.Tables[0].Columns.Contains("fldtr1"))
                        sString = dr1[iCol]["fldtr1"].ToString();
                    else
                        sString = "";
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 0, false, sheetno);

                    sStrCell = "R" + nRow.ToString();
                    // The reverse-charge flag rchrg goes through getYesNo before printing.
                    sString = getYesNo(dr1[iCol]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 0, false, sheetno);

                    sStrCell = "S" + nRow.ToString();
                    sString = dr1[iCol]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, sStrCell, sString, 0, false, sheetno);

                   

                   

                    nRow = nRow + 1;
                }
            }
        }
    }
    /// <summary>
    /// Y in any case gives Filed. Every other value, including an empty string, gives Not Filed, so
    /// the input itself is never returned.
    /// </summary>
    private string get3BSTATUS(string Rr)
    {
        string Return = Rr;
        if (Rr.ToUpper() == "Y") Return = "Filed";
        else Return = "Not Filed";
        return Return;
    }
    /// <summary>
    /// Maps 4 through 15 onto consecutive column letters C to N: 4 gives C, 9 gives H and 15 gives
    /// N. Any value outside that range returns an empty string.
    /// </summary>
    private string get_ColumnNameStatus(int nMon)
    {
        string Rr = "";
        if (nMon == 4) Rr = "C";
        if (nMon == 5) Rr = "D";
        if (nMon == 6) Rr = "E";
        if (nMon == 7) Rr = "F";
        if (nMon == 8) Rr = "G";
        if (nMon == 9) Rr = "H";
        if (nMon == 10) Rr = "I";
        if (nMon == 11) Rr = "J";
        if (nMon == 12) Rr = "K";
        if (nMon == 13) Rr = "L";
        if (nMon == 14) Rr = "M";
        if (nMon == 15) Rr = "N";

        return Rr;
    }
    /// <summary>
    /// Returns the last segment of the client address: the part after the final dot for a dotted
    /// address, after the final colon for a colon-separated one, or the whole value otherwise. For
    /// a.b.c.d the result is d, and that segment becomes part of temp folder names.
    /// </summary>
    private string get_REMOTE_ADDR()
    {
        string Rr = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString();
        string last = "";
        string[] dupl = null;
        // The dot is tested first, so a value that contains both separators is split on dots.
        if (Rr.Contains("."))
        {
            dupl = Rr.Split(new char[] { '.' });
            last = dupl[dupl.Length - 1].ToString();
        }
        else if (Rr.Contains(":"))
        {
            dupl = Rr.Split(new char[] { ':' });
            last = dupl[dupl.Length - 1].ToString();
        }
        else
            last = Rr;
        return last;
    }

    /// <summary>
    /// Reads nature (default b2b) and sendmail, where mere presence means mail whatever its value,
    /// and loads the invoice and note data sets. It picks CSV output when either set reaches
    /// maxitemxls rows, and a two-sheet workbook otherwise. Without mail the output is written to
    /// the response and the request ends; with mail the result is zipped and handed to a mailer.
    /// </summary>
    private  void print_GSTR_2B_Recon_partywise_Format22()
    {
        string sFormat = "b2b";
        // nature b2b or cdn selects the original invoice and note sets. Any other value selects
        // the amended b2ba and cdna sets.
        if (QueryParams["nature"] != null) sFormat = QueryParams["nature"].ToString();
        bool isMail = false;
        if (QueryParams["sendmail"] != null) isMail = true;


        EvraNia.Coffice objApp = new EvraNia.Coffice();
        DataRow dr = objApp.GetClientDetailDro("Name", sCodeNo, 0);
        string sCompname = dr["Name"].ToString();
        // year and period are parsed without checks here as well, so they must be present and
        // numeric.
        int nYear = int.Parse(QueryParams["year"]);
        int nPeriod = int.Parse(QueryParams["period"]);

        NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
        string sName = "GSTR-2B Reconciliation Details";
        string sCaption = "";
        if (int.Parse(QueryParams["filter"]) == 1) sCaption = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) sCaption = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) sCaption = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) sCaption = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) sCaption = "Not in Records";
        if (sCaption.Trim() != "") sName = sName + " (" + sCaption + ")";

        if (nPeriod != 0)
        {
            GstReporting.clspcommon objComm = new GstReporting.clspcommon();
            sName = sName + "  Month : " + objComm.Return_MonName(nPeriod);
        }
        else
        {
            sName = sName + "  Month : All";
        }


        DataSet ds1 = null;
        DataSet ds2 = null;
        // Invoices and notes are always loaded as a pair, invoices into ds1 and notes into ds2,
        // whichever nature of the pair was requested; for example, cdn still yields b2b invoices.
        if (sFormat.Trim().ToLower() == "b2b" || sFormat.Trim().ToLower() == "cdn")
        {
            ds1 = Reconciliation_SummaryRecordWise("invoice", "b2b");
            ds2 = Reconciliation_SummaryRecordWise("note", "cdn");
        }
        else
        {
            ds1 = Reconciliation_SummaryRecordWise("invoice", "b2ba");
            ds2 = Reconciliation_SummaryRecordWise("note", "cdna");
        }

        if (book != null)
        {
            // Both CSV paths start empty and are only set on the CSV route. The zip step tests the
            // note path before adding a second entry.
            string sNewFormatInvCSV = "";
            string sNewFormatNoteCSV = "";


            if (File.Exists(sNewFormatInvCSV)) File.Delete(sNewFormatInvCSV);

            // The workbook route is used only while both sets stay under maxitemxls rows; if
            // either reaches it, isNewFormatPrint switches to CSV. The flag is read again below to
            // choose between download, workbook zip and CSV zip.
            if (ds1.Tables[0].Rows.Count < maxitemxls && ds2.Tables[0].Rows.Count < maxitemxls)
                isNewFormatPrint = false;
            else
                isNewFormatPrint = true;

           

            // Filter 4 (Not in Records) uses the Format222 writers for both CSV and workbook
            // output. Every other filter uses the Format22 writers, which include a separate note
            // CSV writer.
            if (int.Parse(QueryParams["filter"]) == 4)
            {
                if (isNewFormatPrint)
                {
                    // The temp folder is keyed by code number and the last address segment and is
                    // created on demand. Each CSV file is deleted before it is written, so every
                    // export starts from a fresh file.
                    tempPath = Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());

                    if (!Directory.Exists(tempPath))
                        Directory.CreateDirectory(tempPath);

                    sNewFormatInvCSV = Path.Combine(tempPath, sCodeNo + "_tmp_Invoice.csv");
                    if (File.Exists(sNewFormatInvCSV)) File.Delete(sNewFormatInvCSV);
                    print_GSTR_2B_Recon_partywise_Format222DetailCSV(ds1, sNewFormatInvCSV);

                    sNewFormatNoteCSV = Path.Combine(tempPath, sCodeNo + "_tmp_note.csv");
                    if (File.Exists(sNewFormatNoteCSV)) File.Delete(sNewFormatNoteCSV);
                    print_GSTR_2B_Recon_partywise_Format222DetailCSV(ds2, sNewFormatNoteCSV);

                    if (!isMail)
                    {

                        // Without mail, the response body is only the invoice CSV: its text
                        // prefixed with CSV and a space, encoded as ASCII and then Base64. ASCII
                        // encoding turns characters outside that range into question marks.
                        string invoiceString = "CSV " + File.ReadAllText(sNewFormatInvCSV);
                        byte[] invoice_2Byte = System.Text.Encoding.ASCII.GetBytes(invoiceString);
                        string encodedData_inv = Convert.ToBase64String(invoice_2Byte);
                        string sNoteString = File.ReadAllText(sNewFormatNoteCSV);
                        byte[] note_2Byte = System.Text.Encoding.ASCII.GetBytes(sNoteString);
                        string encodedData_note = Convert.ToBase64String(note_2Byte);
                        // Response.End stops the request once the Base64 text is written, so
                        // nothing after it runs in this case.
                        Response.Clear();

                        Response.Write(encodedData_inv);

                        Response.End();
                        return;
                    }
                }
                else
                {
                    // Invoices go to sheet 1 and notes to sheet 2 of the same workbook.
                    if (sFormat.Trim().ToLower() == "b2b" || sFormat.Trim().ToLower() == "cdn")
                        print_GSTR_2B_Recon_partywise_Format222Detail(ref book, "invoice", 1, "b2b", ds1);
                    else
                        print_GSTR_2B_Recon_partywise_Format222Detail(ref book, "invoice", 1, "b2ba", ds1);//INVOICE


                    // The workbook is saved in Open XML format under a .xls name keyed by session
                    // id inside tempPath. That one file is overwritten when the note sheet is
                    // added.
                    sNewFormatInvCSV = Path.Combine(tempPath, "tmp_" + HttpContext.Current.Session.SessionID.ToString() + ".xls");
                    if (File.Exists(sNewFormatInvCSV)) File.Delete(sNewFormatInvCSV);
                    book.SaveAs(sNewFormatInvCSV, XlFileFormat.xlOpenXMLWorkbook);

                    // Reopening replaces book with the saved file's contents, so the note writer
                    // adds sheet 2 to the workbook exactly as saved.
                    book = Factory.OpenWorkbook(sNewFormatInvCSV);

                    if (sFormat.Trim().ToLower() == "b2b" || sFormat.Trim().ToLower() == "cdn")
                        print_GSTR_2B_Recon_partywise_Format222Detail_Note(ref book, "note", 2, "cdn", ds2);
                    else
                        print_GSTR_2B_Recon_partywise_Format222Detail_Note(ref book, "note", 2, "cdna", ds2);//NOTE

                    book.SaveAs(sNewFormatInvCSV, XlFileFormat.xlOpenXMLWorkbook);

                    book = Factory.OpenWorkbook(sNewFormatInvCSV);
                }

            }
            else
            {
                if (isNewFormatPrint)
                {
                    //New Format
                    tempPath = Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());

                    if (!Directory.Exists(tempPath))
                        Directory.CreateDirectory(tempPath);

                    sNewFormatInvCSV = Path.Combine(tempPath, sCodeNo + "_tmp_Invoice.csv");
                    if (File.Exists(sNewFormatInvCSV)) File.Delete(sNewFormatInvCSV);
                    print_GSTR_2B_Recon_partywise_Format22DetailCSV(ds1, sNewFormatInvCSV);

                    sNewFormatNoteCSV = Path.Combine(tempPath, sCodeNo + "_tmp_note.csv");
                    if (File.Exists(sNewFormatNoteCSV)) File.Delete(sNewFormatNoteCSV);
                    print_GSTR_2B_Recon_partywise_Format22DetailCSV_Note(ds2, sNewFormatNoteCSV);
                    if (!isMail)
                    {

                        // Same response as the filter-4 branch: only the invoice CSV, prefixed,
                        // ASCII-encoded and Base64-encoded, and then the request ends.
                        string invoiceString = "CSV " + File.ReadAllText(sNewFormatInvCSV);
                        byte[] invoice_2Byte = System.Text.Encoding.ASCII.GetBytes(invoiceString);
                        string encodedData_inv = Convert.ToBase64String(invoice_2Byte);
                        string sNoteString = File.ReadAllText(sNewFormatNoteCSV);
                        byte[] note_2Byte = System.Text.Encoding.ASCII.GetBytes(sNoteString);
                        string encodedData_note = Convert.ToBase64String(note_2Byte);
                        Response.Clear();

                        Response.Write(encodedData_inv);

                        Response.End();
                        return;
                    }
                }
                else
                {
                    if (sFormat.Trim().ToLower() == "b2b" || sFormat.Trim().ToLower() == "cdn")
                        print_GSTR_2B_Recon_partywise_Format22Detail(ref book, "invoice", 1, "b2b", ds1);//INVOICE
                    else
                        print_GSTR_2B_Recon_partywise_Format22Detail(ref book, "invoice", 1, "b2ba", ds1);//INVOICE


                    sNewFormatInvCSV = Path.Combine(tempPath, "tmp_" + HttpContext.Current.Session.SessionID.ToString() + ".xls");
                    if (File.Exists(sNewFormatInvCSV)) File.Delete(sNewFormatInvCSV);
                    book.SaveAs(sNewFormatInvCSV, XlFileFormat.xlOpenXMLWorkbook);

                    book = Factory.OpenWorkbook(sNewFormatInvCSV);

                    if (sFormat.Trim().ToLower() == "b2b" || sFormat.Trim().ToLower() == "cdn")
                        print_GSTR_2B_Recon_partywise_Format22Detail_Note(ref book, "note", 2, "cdn", ds2);
                    else
                        print_GSTR_2B_Recon_partywise_Format22Detail_Note(ref book, "note", 2, "cdna", ds2);//NOTE

                    book.SaveAs(sNewFormatInvCSV, XlFileFormat.xlOpenXMLWorkbook);

                    book = Factory.OpenWorkbook(sNewFormatInvCSV);
                }
            }

            // sForYear is used only in the mail body below.
            string sForYear = "F.Y.:" + nYear.ToString() + "-" + System.Convert.ToString(nYear + 1);
            // Direct output applies only to the workbook route without mail, because the CSV route
            // without mail has already ended the response.
            if (isMail == false && isNewFormatPrint==false)
            {
                // The workbook is serialized to memory and its Base64 text stored in hdnExcelData.
                // When UtilInstal is 1 that text alone is the response; otherwise the workbook is
                // sent as an Excel attachment named tmp1.xls.
                System.IO.Stream stream = new MemoryStream();
                book.SaveAs(stream, XlFileFormat.xlOpenXMLWorkbook);
                byte[] bytes = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(bytes, 0, (int)stream.Length);
                stream.Close();
                NameValueCollection PostedParams = new NameValueCollection(this.Request.Params);
                hdnExcelData.Value = Convert.ToBase64String(bytes);
                if (UtilInstal == "1")
                {
                    Response.Clear();

                    Response.Write(hdnExcelData.Value);

                    Response.End();
                    return;
                }
                else
                {
                    string sType = "tmp1.xls";
                    Response.Clear();
                    Response.ContentType = "application/vnd.ms-excel";
                    Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                    Response.AddHeader("Content-Disposition", "attachment;filename=" + sType);
                    // This SaveAs passes no format argument, unlike the other saves here, so the
                    // library's default format is used for the attachment.
                    book.SaveAs(Response.OutputStream);
                    Response.End();
                    return;
                }
            }

            // The zip is staged at a per-request file name under BrineVik, then read back to
            // attach it to the mail.
            if (isMail == true)
            {
                string ziptempPath = Server.MapPath("~/BrineVik");

                string sZipName = Path.Combine(ziptempPath, "GSTR_2B_PARTYWISE_" + Guid.NewGuid().ToString("N") + ".zip");

                if (File.Exists(sZipName)) File.Delete(sZipName);

                // bytes holds the first zip entry: the in-memory workbook on the workbook route,
                // or the invoice CSV file on the CSV route.
                byte[] bytes = null;
                if (!isNewFormatPrint)
                {
                    System.IO.Stream stream = new MemoryStream();
                    book.SaveAs(stream, XlFileFormat.xlOpenXMLWorkbook);
                    bytes = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(bytes, 0, (int)stream.Length);
                    stream.Close();
                }
                else bytes = File.ReadAllBytes(sNewFormatInvCSV);

              
                //===ZIP
                byte[] buffer = new byte[4096];
                MemoryStream ms = new MemoryStream();
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(ms);
                // Level 9 is SharpZipLib's highest compression setting.
                zipStream.SetLevel(9);
                MemoryStream msInput = new MemoryStream(bytes);
                msInput.Position = 0;
   
                // The first entry's name follows the route: GSTR_2B_INVOICEWISE.xls for the
                // workbook and GSTR_2B_INVOICEWISE.csv for the invoice CSV.
                if (!isNewFormatPrint)
                    zipStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_INVOICEWISE.xls"));
                else
                    zipStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_INVOICEWISE.csv"));

                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(msInput, zipStream, buffer);
                // A second entry holding the note CSV is added only on the CSV route. On the
                // workbook route the notes are already sheet 2 of the first entry.
                if (isNewFormatPrint && sNewFormatNoteCSV != "")
                {
                    msInput = new MemoryStream(File.ReadAllBytes(sNewFormatNoteCSV));
                    msInput.Position = 0;


                    zipStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_NOTEWISE.csv"));
                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(msInput, zipStream, buffer);
                }
                // Finish writes the zip directory and trailer but does not close ms, which is
                // still read below.
                zipStream.CloseEntry();
                zipStream.Finish();
                // GetBuffer returns the whole internal array, which can be longer than the data
                // written. Trimming Capacity to Length first makes byt exactly the zip bytes.
                ms.Capacity = (int)ms.Length;
                ms.Position = 0;

                byte[] byt = ms.GetBuffer();
                System.IO.File.WriteAllBytes(sZipName, byt);

                bytes = File.ReadAllBytes(sZipName);
                File.Delete(sZipName);

                // The mailer is built for sCodeNo with a subject, a greeting, a body naming the
                // report title and financial year, a footer, and the zip attached as
                // GSTR2B_ReconciliationSummaryPartywise.zip.
                EvraNia.CoMailer.MailUtil objMain = new EvraNia.CoMailer.MailUtil(sCodeNo);

              

                objMain.Subject = getCompname(sCodeNo) + " : Please find GSTR2A Reconciliation Summary Partywise";

                objMain.Header = "Dear Sir/Madam,";

                string sBody = " Please Check " + sName + " " + sForYear;
                objMain.Body = sBody; 
                objMain.Footer = "By BrineVik";
                objMain.AddFile(bytes, "GSTR2B_ReconciliationSummaryPartywise.zip");

                objMain.MailFrom = "BrineVik";
                // The mailer object is stored in session under Co_Mail before Redirect is called
                // with the partywise page as both targets.
                HttpContext.Current.Session["Co_Mail"] = objMain;

                objMain.Redirect("~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", -1, "");
            }
        }
    }

    /// <summary>
    /// When GlobalIsoptQtr is 0, names are monthly: 1 or 01 gives Jan, and so on up to 12 for Dec.
    /// Otherwise 1 to 4 give Qtr-I to Qtr-IV, and the padded form 01 does not match in quarter
    /// mode. Unmatched input returns an empty string.
    /// </summary>
    private string getMonthshortFirstThree(string sMonth)
    {
        string Rr = "";
        if (GlobalIsoptQtr == 0)
        {
            if (sMonth.ToLower() == "1".ToLower() || sMonth.ToLower() == "01".ToLower()) Rr = "Jan";
            if (sMonth.ToLower() == "2".ToLower() || sMonth.ToLower() == "02".ToLower()) Rr = "Feb";
            if (sMonth.ToLower() == "3".ToLower() || sMonth.ToLower() == "03".ToLower()) Rr = "Mar";
            if (sMonth.ToLower() == "4".ToLower() || sMonth.ToLower() == "04".ToLower()) Rr = "Apr";
            if (sMonth.ToLower() == "5".ToLower() || sMonth.ToLower() == "05".ToLower()) Rr = "May";
            if (sMonth.ToLower() == "6".ToLower() || sMonth.ToLower() == "06".ToLower()) Rr = "Jun";
            if (sMonth.ToLower() == "7".ToLower() || sMonth.ToLower() == "07".ToLower()) Rr = "Jul";
            if (sMonth.ToLower() == "8".ToLower() || sMonth.ToLower() == "08".ToLower()) Rr = "Aug";
            if (sMonth.ToLower() == "9".ToLower() || sMonth.ToLower() == "09".ToLower()) Rr = "Sep";
            if (sMonth.ToLower() == "10".ToLower()) Rr = "Oct";
            if (sMonth.ToLower() == "11".ToLower()) Rr = "Nov";
            if (sMonth.ToLower() == "12".ToLower()) Rr = "Dec";
        }
        else
        {
            if (sMonth.ToLower() == "1".ToLower()) Rr = "Qtr-I";
            if (sMonth.ToLower() == "2".ToLower()) Rr = "Qtr-II";
            if (sMonth.ToLower() == "3".ToLower()) Rr = "Qtr-III";
            if (sMonth.ToLower() == "4".ToLower()) Rr = "Qtr-IV";

        }
        return Rr;
    }

    /// <summary>
    /// Runs the record-wise reconciliation stored procedure for one record type and nature.
    /// Parameter names are joined by tildes and the value array follows the same order, so the two
    /// must change together. ctin defaults to All, and cname and pos default to empty, when absent.
    /// Any failure, including a missing year, period or filter, or a result without tables, returns
    /// null instead of a data set.
    /// </summary>
    private DataSet Reconciliation_SummaryRecordWise(string stype, string nature)
    {
        DataSet ds = new DataSet();
        try
        {

            string ctin = "All";
            string cName = "";
            string sPOS = "";

            if (QueryParams["ctin"] != null) ctin = QueryParams["ctin"].ToString();
            if (QueryParams["cname"] != null) cName = QueryParams["cname"].ToString();
            if (QueryParams["pos"] != null) sPOS = QueryParams["pos"].ToString();





            int nYear = int.Parse(QueryParams["year"]);
            int nPeriod = int.Parse(QueryParams["period"]);


            EvraNia.CommFunctions.dataConnSQL obj = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, nYear);
            // action is fixed to period and report to 1. The filter is passed as the raw query
            // string without being parsed.
            ds = obj.FillDataset("usp_Gst_GSTR2B_Reconciliation_Summary_Recordwise", "@action~@codeno~@nature~@period~@report~@type~@ctin~@cname~@pos~@filter", new object[] { "period", sCodeNo, nature, nPeriod, 1, stype, ctin, cName, sPOS, QueryParams["filter"].ToString() });
            ds.DataSetName = "Resultset";
            // The first table is renamed GSTR2A and the set Resultset, so callers read it as
            // ds.Tables[0].
            ds.Tables[0].TableName = "GSTR2A";
        }
        catch (Exception)
        {
            ds = null;
        }
        return ds;
    }



}
