/*
 * Builds two detail worksheets for a GSTR-4A reconciliation Excel export: one for invoices and one
 * for notes, with matching layouts. Each method reads the report options from queryParams and
 * loads rows through Reconciliation_SummaryRecordWise(stype, nature). It writes a company and
 * report title block and a coloured header row, then groups the rows by party GSTIN (ctin) and by
 * invid/period pair. For each group it writes the rows whose source is 'gstn' through
 * print_excelValueMultiplesheet. Both methods write into the IWorkbook passed by ref and the
 * worksheet at index sheetno.
 */
#region "Directives"

using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json.Linq;
using NativeExcel;
using System.Drawing;
using EvraNia;
using GSTRJson;
using System.Data.SqlClient;
using System.Data.OleDb;
using GstReporting;
using System.Net.Http;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;

#endregion

#region "BrineVik_GSTR1_excelFile4"

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Writes the invoice-level sheet of 16 columns (A–P). Row 1 holds the company and financial
    /// year, row 2 the report title, row 3 stays blank, row 4 is the "As per GSTR-4A" band and row
    /// 5 the column headers. Data starts at row 6. Table 0 of the dataset must supply ctin, cname,
    /// idt, invid, period, source, swperiod, source_year, inum, pos, val, txval, iamt, camt, samt,
    /// csamt, rchrg, remark, matchlevel and matchlevel_desc. The sheet name becomes stype. All
    /// writes go to Worksheets[sheetno], so the caller's index must point at the intended sheet.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format222Detail(ref IWorkbook book, string stype, int sheetno, string nature)
    {
        Color dremov = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        // year, period and filter are parsed with Int32.Parse, so a missing or non-numeric query
        // value throws before anything is written.
        Int32 year = Int32.Parse(queryParams["year"]);
        Int32 period = Int32.Parse(queryParams["period"]);

        String ctin = "";
        String cname = "";
        string rptname = "GSTR-4A Reconciliation Details";
        String ctype = "";
        // Only filter values 1 to 5 add a label. For example, filter=4 turns the title into
        // "GSTR-4A Reconciliation Details (Not in Records)". Any other value leaves the title
        // without a suffix.
        if (Int32.Parse(queryParams["filter"]) == 1) ctype = "Partly Matched";
        if (Int32.Parse(queryParams["filter"]) == 2) ctype = "Matched";
        if (Int32.Parse(queryParams["filter"]) == 5) ctype = "UnMatched";
        if (Int32.Parse(queryParams["filter"]) == 3) ctype = "Not in GSTR-4A";
        if (Int32.Parse(queryParams["filter"]) == 4) ctype = "Not in Records";
        if (ctype.Trim() != "") rptname = rptname + " (" + ctype + ")";

        clspcommon _clscommon = null;
        // A period of 0 means the whole year and appends "Month : All". Any other value is turned
        // into a month name by clspcommon.Return_MonName.
        if (period != 0)
        {
            _clscommon = new clspcommon();
            rptname = rptname + "  Month : " + _clscommon.Return_MonName(period);
        }
        else
            rptname = rptname + "  Month : All";

        // columnsize sets how far the title, band and header rows are merged, filled and bordered.
        // It must match the number of header columns, A to P here.
        int columnsize = 16;
        decimal nn = 0;
        DataSet GASReconSummaryDs = Reconciliation_SummaryRecordWise(stype, nature);

        String str = "";
        book.Worksheets.Add();

        int iRow = 1;
        String strName = "";
        strName = "A" + iRow.ToString();
        EvraNia.Coffice objoffice = new EvraNia.Coffice();
        DataRow dr = objoffice.GetClientDetailDro("Name", sCodeNo);
        String sCompany = dr["Name"].ToString();
        // The financial year spans the given year and the next one. For example, year 2023 yields
        // "F.Y.:2023-2024" after the client name.
        String sFp = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        sCompany = sCompany + " (" + sFp + ")";

        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[strName].Value = sCompany;
        book.Worksheets[sheetno].Cells[strName].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, columnsize].Merge();
        iRow = iRow + 1;
        //Heading
        strName = "A" + iRow.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[strName].Value = rptname;
        book.Worksheets[sheetno].Cells[strName].Font.Bold = true;
        // The report title row is merged only across columns 1–10, not the full columnsize.
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

        iRow = iRow + 1;
        Color gray45 = Color.FromArgb(242, 242, 242);
        Color grayct = System.Drawing.ColorTranslator.FromHtml("#fce4d6");
        // iRow is advanced twice, so row 3 stays empty and the "As per GSTR-4A" band lands on row
        // 4.
        iRow = iRow + 1;
        strName = "A" + iRow.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[strName].Value = "As per GSTR-4A";
        book.Worksheets[sheetno].Cells[strName].Font.Bold = true;
        book.Worksheets[sheetno].Range[iRow, 1, iRow, columnsize].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[iRow, 1, iRow, columnsize].Merge();

        Color rdollRG = Color.FromArgb(47, 117, 181);
        Color greenblue = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
        book.Worksheets[sheetno].Range[iRow, 1, iRow, columnsize].Interior.Color = rdollRG;
        book.Worksheets[sheetno].Range[iRow, 1, iRow, columnsize].Font.Color = Color.White;

        Color lightyl = Color.FromArgb(248, 203, 173);
        Color lightyl1 = Color.LightYellow; ;
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(PeriodWid);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(40);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
        // Width 0 hides the IGST, CGST, SGST and CESS columns K–N. Their values are still written,
        // but only the combined TAX in column J is visible.
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(20);


        iRow = iRow + 1;
        strName = "A" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Sr";
        strName = "B" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Period";

        strName = "C" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[strName].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        strName = "D" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "POS";

        strName = "E" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Party";

        strName = "F" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "GSTIN";

        strName = "G" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[strName].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        strName = "H" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[strName].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        strName = "I" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[strName].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        strName = "J" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "TAX";
        book.Worksheets[sheetno].Cells[strName].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        strName = "K" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "IGST";

        strName = "L" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "CGST";

        strName = "M" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "SGST";

        strName = "N" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "CESS";


        strName = "O" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "RC";

        strName = "P" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Remark/Matching Criteria";

        book.Worksheets[sheetno].Range[iRow, 1, iRow, columnsize].Interior.Color = rdollRG;
        book.Worksheets[sheetno].Range[iRow, 1, iRow, columnsize].Font.Color = Color.White;

        decimal camt = 0;
        decimal samt = 0;
        decimal iamt = 0;
        decimal csamt = 0;
        decimal totaltax = 0;
        // strName still points at the last header cell (P), so only that header cell is set bold
        // here.
        book.Worksheets[sheetno].Cells[strName].Font.Bold = true;

        book.Worksheets[sheetno].Range[iRow, 1, iRow, columnsize].WrapText = true;
        book.Worksheets[sheetno].Cells[iRow, 1, iRow, columnsize].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[iRow, 1, iRow, columnsize].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[iRow, 1, iRow, columnsize].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[iRow, 1, iRow, columnsize].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;

        iRow = iRow + 1;
        int irecord = 0;
        DataRow[] myrowmult = null;
        Int32 seqno = 0;
        string filterexp = "";
        filterexp = "";
        myrowmult = null;

        // The table's DefaultView is sorted by party name, then date. An optional salpha prefix
        // narrows it: apostrophes are doubled and '*' is appended, so salpha "A" gives cname like
        // 'A*'. A value of "ALL", in any case, skips the filter.
        DataView dv = GASReconSummaryDs.Tables[0].DefaultView;
        dv.Sort = "cname,idt";
        if (queryParams["salpha"] != null && queryParams["salpha"].ToString().Trim().ToUpper() != "ALL")
            dv.RowFilter = "cname like '" + queryParams["salpha"].ToString().Replace("'", "''") + "*' ";


        // Takes the distinct GSTINs from the filtered view. Each one becomes one party block in
        // the output.
        DataTable dtt = dv.ToTable(true, "ctin");

        DataRow[] dr1 = null;
        for (int ictin = 0; ictin < dtt.Rows.Count; ictin++)
        {
            ctin = dtt.Rows[ictin]["ctin"].ToString();
            // The party name shown in column E is taken from the first table row with this GSTIN.
            dr1 = GASReconSummaryDs.Tables[0].Select("ctin='" + ctin + "'", "");
            if (dr1.Length > 0) { cname = dr1[0]["cname"].ToString(); }
            else { cname = ""; }
            // dv1 is the same DefaultView object as dv, so this RowFilter replaces the salpha
            // filter. The party list in dtt was already copied out, so it keeps the name filter.
            DataView dv1 = GASReconSummaryDs.Tables[0].DefaultView;
            dv1.RowFilter = "ctin='" + ctin + "'" ;


            // The distinct invid/period pairs of this party each produce one Sr number, whatever
            // the number of matching rows.
            DataTable dtt1 = dv1.ToTable(true, "invid", "period");
            string invid = "";
            string pd = "";
            string pdc = "";
            for (int ii = 0; ii < dtt1.Rows.Count; ii++)
            {
                invid = dtt1.Rows[ii]["invid"].ToString();
                pd = dtt1.Rows[ii]["period"].ToString();
                // seqno runs across all parties and is written only on the first row of each
                // invoice group.
                seqno = seqno + 1;
                strName = "A" + iRow.ToString();
                book.Worksheets[sheetno].Cells[strName].Value = seqno.ToString();
                // Resets the tax parts so one group's amounts do not carry into the next.
                decimal myamt = 0;
                totaltax = myamt;
                csamt = myamt;
                samt = myamt;
                iamt = myamt;

                nn = 0;
                irecord = 0;
                // Selects only the rows of this invoice and period whose source is 'gstn'. invid
                // and pd go into the expression unquoted.
                filterexp = "invid = " + invid + " and period = " + pd + "and source = 'gstn'";

                myrowmult = GASReconSummaryDs.Tables[0].Select(filterexp, "");
                // With no 'gstn' rows the Sr cell stays alone on its row. That row is still
                // coloured and skipped past below.
                if (myrowmult.Length > 0)
                {
                    irecord = 0;
                    for (irecord = 0; irecord < myrowmult.Length; irecord++)
                    {
                        // The first matched row reuses the row holding the Sr number. Each further
                        // row of the same invoice moves down one row first.
                        if (irecord > 0) { iRow = iRow + 1; }
                        string periodGSTR2A = myrowmult[irecord]["period"].ToString();
                        string mymatchlevel = myrowmult[irecord]["matchlevel"].ToString();
                        pdc = myrowmult[irecord]["swperiod"].ToString();
                        strName = "B" + iRow.ToString();
                        // The Period column shows the three-letter month from swperiod, a comma
                        // and source_year.
                        str = getMonthshortFirstThree(pdc) + "," + myrowmult[irecord]["source_year"].ToString();


                        // print_excelValueMultiplesheet is called with 0 for text columns and 1
                        // for amount columns.
                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        strName = "C" + iRow.ToString();
                        str = myrowmult[irecord]["inum"].ToString();
                        // A blank invoice number is replaced by a single space, so the cell still
                        // gets a value.
                        if (str.Trim() == "") { str = " "; }

                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        strName = "D" + iRow.ToString();
                        // POS shows the state name that gststatenamebygstcode returns for the pos
                        // code, not the raw code.
                        str = gststatenamebygstcode(myrowmult[irecord]["pos"].ToString());
                        string strcpos = myrowmult[irecord]["pos"].ToString();



                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        strName = "E" + iRow.ToString();
                        str = cname;

                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        strName = "F" + iRow.ToString();
                        str = ctin;

                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        strName = "G" + iRow.ToString();
                        str = myrowmult[irecord]["idt"].ToString();
                        // A non-empty idt is parsed with Convert.ToDateTime and shown as
                        // dd-MMM-yy. An empty one is written as is, and a value that cannot be
                        // parsed throws.
                        if (str.Trim() != "") { str = Convert.ToDateTime(str).ToString("dd-MMM-yy"); }

                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        strName = "H" + iRow.ToString();
                        str = myrowmult[irecord]["val"].ToString();
                        decimal dpv = CDec(myrowmult[irecord]["val"].ToString());
                        print_excelValueMultiplesheet(ref book, strName, str, 1, false, sheetno);

                        strName = "I" + iRow.ToString();
                        str = myrowmult[irecord]["txval"].ToString();
                        decimal dpv1 = CDec(myrowmult[irecord]["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, strName, str, 1, false, sheetno);

                        strName = "k" + iRow.ToString();
                        str = myrowmult[irecord]["iamt"].ToString();
                        iamt = CDec(myrowmult[irecord]["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, strName, str, 1, false, sheetno);

                        strName = "l" + iRow.ToString();
                        str = myrowmult[irecord]["camt"].ToString();
                        camt = CDec(myrowmult[irecord]["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, strName, str, 1, false, sheetno);

                        strName = "m" + iRow.ToString();
                        str = myrowmult[irecord]["samt"].ToString();
                        samt = CDec(myrowmult[irecord]["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, strName, str, 1, false, sheetno);

                        strName = "n" + iRow.ToString();
                        str = myrowmult[irecord]["csamt"].ToString();
                        csamt = CDec(myrowmult[irecord]["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, strName, str, 1, false, sheetno);
                        // TAX is the sum of the four tax parts of this row. For example, iamt 0,
                        // camt 90, samt 90 and csamt 0 give 180 in column J.
                        totaltax = iamt + camt + samt + csamt;

                        strName = "j" + iRow.ToString();
                        str = totaltax.ToString();
                        print_excelValueMultiplesheet(ref book, strName, str, 1, false, sheetno);

                        strName = "O" + iRow.ToString();
                        // The reverse-charge flag rchrg is turned into a Yes/No text by getYesNo.
                        str = getYesNo(myrowmult[irecord]["rchrg"].ToString());
                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        strName = "P" + iRow.ToString();
                        str = myrowmult[irecord]["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        string mymtchtype = myrowmult[irecord]["matchlevel_desc"].ToString();


                        // Shades columns 1–14 (A–N) of the row just written.
                        book.Worksheets[sheetno].Range[iRow, 1, iRow, 14].Interior.Color = greenblue;



                    }
                }
                // Shades the last row of the group again, which also covers a group with no 'gstn'
                // rows. It then moves to the next free row, so groups never overlap.
                book.Worksheets[sheetno].Range[iRow, 1, iRow, 14].Interior.Color = greenblue;
                iRow = iRow + 1;

            }


        }

    }


    /// <summary>
    /// Writes the note-level sheet of 17 columns (A–Q) with the same title block, band and grouping
    /// as the invoice sheet. It adds a Note Type column in H, filled from ntty through
    /// GetDebitCredit, which moves each later column one place right. Notes are still read through
    /// the inum, idt and invid columns. TAX is in K, the four hidden tax parts in L–O, RC in P and
    /// the remark in Q.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format222Detail_Note(ref IWorkbook book, string stype, int sheetno, string nature)
    {
        Color dremov = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        // year, period and filter go through Int32.Parse, so a missing or non-numeric query value
        // throws at this point.
        Int32 year = Int32.Parse(queryParams["year"]);
        Int32 period = Int32.Parse(queryParams["period"]);

        String ctin = "";
        String cname = "";
        string rptname = "GSTR-4A Reconciliation Details";
        String ctype = "";
        // Filter values 1 to 5 map to a label shown in brackets after the title. For example,
        // filter=3 gives "(Not in GSTR-4A)".
        if (Int32.Parse(queryParams["filter"]) == 1) ctype = "Partly Matched";
        if (Int32.Parse(queryParams["filter"]) == 2) ctype = "Matched";
        if (Int32.Parse(queryParams["filter"]) == 5) ctype = "UnMatched";
        if (Int32.Parse(queryParams["filter"]) == 3) ctype = "Not in GSTR-4A";
        if (Int32.Parse(queryParams["filter"]) == 4) ctype = "Not in Records";
        if (ctype.Trim() != "") rptname = rptname + " (" + ctype + ")";

        clspcommon _clscommon = null;
        // Period 0 produces "Month : All". Other values are named by clspcommon.Return_MonName.
        if (period != 0)
        {
            _clscommon = new clspcommon();
            rptname = rptname + "  Month : " + _clscommon.Return_MonName(period);
        }
        else
            rptname = rptname + "  Month : All";

        // There are 17 columns because of the added Note Type column. The band, header fill and
        // borders are sized from this value.
        int columnsize = 17;
        decimal nn = 0;
        DataSet GASReconSummaryDs = Reconciliation_SummaryRecordWise(stype, nature);

        String str = "";
        book.Worksheets.Add();

        int iRow = 1;
        String strName = "";
        strName = "A" + iRow.ToString();
        EvraNia.Coffice objoffice = new EvraNia.Coffice();
        DataRow dr = objoffice.GetClientDetailDro("Name", sCodeNo);
        String sCompany = dr["Name"].ToString();
        // For example, year 2024 gives "F.Y.:2024-2025" appended to the client name read through
        // GetClientDetailDro.
        String sFp = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        sCompany = sCompany + " (" + sFp + ")";

        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[strName].Value = sCompany;
        book.Worksheets[sheetno].Cells[strName].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, columnsize].Merge();
        iRow = iRow + 1;
        //Heading
        strName = "A" + iRow.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[strName].Value = rptname;
        book.Worksheets[sheetno].Cells[strName].Font.Bold = true;
        // The title row is merged over columns 1–10 only, as on the invoice sheet.
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

        iRow = iRow + 1;
        Color gray45 = Color.FromArgb(242, 242, 242);
        Color grayct = System.Drawing.ColorTranslator.FromHtml("#fce4d6");
        // This second increment leaves row 3 empty and puts the band on row 4, with headers on row
        // 5.
        iRow = iRow + 1;
        strName = "A" + iRow.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[strName].Value = "As per GSTR-4A";
        book.Worksheets[sheetno].Cells[strName].Font.Bold = true;
        book.Worksheets[sheetno].Range[iRow, 1, iRow, columnsize].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[iRow, 1, iRow, columnsize].Merge();

        Color rdollRG = Color.FromArgb(47, 117, 181);
        Color greenblue = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
        book.Worksheets[sheetno].Range[iRow, 1, iRow, columnsize].Interior.Color = rdollRG;
        book.Worksheets[sheetno].Range[iRow, 1, iRow, columnsize].Font.Color = Color.White;

        Color lightyl = Color.FromArgb(248, 203, 173);
        Color lightyl1 = Color.LightYellow; ;
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(PeriodWid);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(40);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);
        // Width 0 hides the IGST, CGST, SGST and CESS columns L–O. Only the combined TAX in K is
        // visible.
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(20);


        iRow = iRow + 1;
        strName = "A" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Sr";
        strName = "B" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Period";

        strName = "C" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Note No";
        book.Worksheets[sheetno].Cells[strName].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        strName = "D" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "POS";

        strName = "E" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Party";

        strName = "F" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "GSTIN";

        strName = "G" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Note Date";
        book.Worksheets[sheetno].Cells[strName].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        strName = "H" + iRow.ToString();
        // Note Type sits in column H. This shifts Note Value, Taxable Value and TAX to I, J and K
        // compared with the invoice sheet.
        book.Worksheets[sheetno].Cells[strName].Value = "Note Type";
        book.Worksheets[sheetno].Cells[strName].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        strName = "I" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[strName].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        strName = "J" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[strName].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        strName = "K" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "TAX";
        book.Worksheets[sheetno].Cells[strName].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        strName = "L" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "IGST";

        strName = "M" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "CGST";

        strName = "N" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "SGST";

        strName = "O" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "CESS";


        strName = "P" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "RC";

        strName = "Q" + iRow.ToString();
        book.Worksheets[sheetno].Cells[strName].Value = "Remark/Matching Criteria";

        book.Worksheets[sheetno].Range[iRow, 1, iRow, columnsize].Interior.Color = rdollRG;
        book.Worksheets[sheetno].Range[iRow, 1, iRow, columnsize].Font.Color = Color.White;

        decimal camt = 0;
        decimal samt = 0;
        decimal iamt = 0;
        decimal csamt = 0;
        decimal totaltax = 0;
        // strName is the last header cell (Q) at this point, so only that cell is made bold.
        book.Worksheets[sheetno].Cells[strName].Font.Bold = true;

        book.Worksheets[sheetno].Range[iRow, 1, iRow, columnsize].WrapText = true;
        book.Worksheets[sheetno].Cells[iRow, 1, iRow, columnsize].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[iRow, 1, iRow, columnsize].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[iRow, 1, iRow, columnsize].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[iRow, 1, iRow, columnsize].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;

        iRow = iRow + 1;
        int irecord = 0;
        DataRow[] myrowmult = null;
        Int32 seqno = 0;
        string filterexp = "";
        filterexp = "";
        myrowmult = null;

        // Same sort and optional salpha name-prefix filter as the invoice sheet. For example,
        // salpha "B" gives cname like 'B*'.
        DataView dv = GASReconSummaryDs.Tables[0].DefaultView;
        dv.Sort = "cname,idt";
        if (queryParams["salpha"] != null && queryParams["salpha"].ToString().Trim().ToUpper() != "ALL")
            dv.RowFilter = "cname like '" + queryParams["salpha"].ToString().Replace("'", "''") + "*' ";


        // Each distinct GSTIN left after the filter forms one party block.
        DataTable dtt = dv.ToTable(true, "ctin");

        DataRow[] dr1 = null;
        for (int ictin = 0; ictin < dtt.Rows.Count; ictin++)
        {
            ctin = dtt.Rows[ictin]["ctin"].ToString();
            // The party name comes from the first row found for this GSTIN in the unfiltered
            // table.
            dr1 = GASReconSummaryDs.Tables[0].Select("ctin='" + ctin + "'", "");
            if (dr1.Length > 0) { cname = dr1[0]["cname"].ToString(); }
            else { cname = ""; }
            // dv1 is the same DefaultView as dv, so the GSTIN filter replaces the name-prefix
            // filter. dtt already holds the filtered party list.
            DataView dv1 = GASReconSummaryDs.Tables[0].DefaultView;
            dv1.RowFilter = "ctin='" + ctin + "'";


            // Each distinct invid/period pair of this party is one note group with its own Sr
            // number.
            DataTable dtt1 = dv1.ToTable(true, "invid", "period");
            string invid = "";
            string pd = "";
            string pdc = "";
            for (int ii = 0; ii < dtt1.Rows.Count; ii++)
            {
                invid = dtt1.Rows[ii]["invid"].ToString();
                pd = dtt1.Rows[ii]["period"].ToString();
                // seqno keeps counting across parties and appears only on the group's first row.
                seqno = seqno + 1;
                strName = "A" + iRow.ToString();
                book.Worksheets[sheetno].Cells[strName].Value = seqno.ToString();
                // Clears the tax parts before the group's rows are read.
                decimal myamt = 0;
                totaltax = myamt;
                csamt = myamt;
                samt = myamt;
                iamt = myamt;

                nn = 0;
                irecord = 0;
                // Only rows of this invid and period with source 'gstn' are printed. invid and pd
                // are inserted unquoted.
                filterexp = "invid = " + invid + " and period = " + pd + "and source = 'gstn'";

                myrowmult = GASReconSummaryDs.Tables[0].Select(filterexp, "");
                if (myrowmult.Length > 0)
                {
                    irecord = 0;
                    for (irecord = 0; irecord < myrowmult.Length; irecord++)
                    {
                        // The first row shares the Sr row. Each further row of the same note
                        // advances iRow first.
                        if (irecord > 0) { iRow = iRow + 1; }
                        string periodGSTR2A = myrowmult[irecord]["period"].ToString();
                        string mymatchlevel = myrowmult[irecord]["matchlevel"].ToString();
                        pdc = myrowmult[irecord]["swperiod"].ToString();
                        strName = "B" + iRow.ToString();
                        str = getMonthshortFirstThree(pdc) + "," + myrowmult[irecord]["source_year"].ToString();


                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        strName = "C" + iRow.ToString();
                        str = myrowmult[irecord]["inum"].ToString();
                        // A blank note number becomes a single space so the cell is not left
                        // empty.
                        if (str.Trim() == "") { str = " "; }

                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        strName = "D" + iRow.ToString();
                        str = gststatenamebygstcode(myrowmult[irecord]["pos"].ToString());
                        string strcpos = myrowmult[irecord]["pos"].ToString();



                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        strName = "E" + iRow.ToString();
                        str = cname;

                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        strName = "F" + iRow.ToString();
                        str = ctin;

                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        strName = "G" + iRow.ToString();
                        str = myrowmult[irecord]["idt"].ToString();
                        if (str.Trim() != "") { str = Convert.ToDateTime(str).ToString("dd-MMM-yy"); }

                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);


                        strName = "H" + iRow.ToString();
                        // GetDebitCredit turns the ntty value into the text shown as Note Type.
                        str = GetDebitCredit(myrowmult[irecord]["ntty"].ToString());
                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        strName = "I" + iRow.ToString();
                        str = myrowmult[irecord]["val"].ToString();
                        decimal dpv = CDec(myrowmult[irecord]["val"].ToString());
                        print_excelValueMultiplesheet(ref book, strName, str, 1, false, sheetno);

                        strName = "J" + iRow.ToString();
                        str = myrowmult[irecord]["txval"].ToString();
                        decimal dpv1 = CDec(myrowmult[irecord]["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, strName, str, 1, false, sheetno);


                        strName = "L" + iRow.ToString();
                        str = myrowmult[irecord]["iamt"].ToString();
                        iamt = CDec(myrowmult[irecord]["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, strName, str, 1, false, sheetno);

                        strName = "M" + iRow.ToString();
                        str = myrowmult[irecord]["camt"].ToString();
                        camt = CDec(myrowmult[irecord]["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, strName, str, 1, false, sheetno);

                        strName = "N" + iRow.ToString();
                        str = myrowmult[irecord]["samt"].ToString();
                        samt = CDec(myrowmult[irecord]["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, strName, str, 1, false, sheetno);

                        strName = "O" + iRow.ToString();
                        str = myrowmult[irecord]["csamt"].ToString();
                        csamt = CDec(myrowmult[irecord]["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, strName, str, 1, false, sheetno);
                        // The TAX in column K sums the four hidden tax parts. For example, iamt
                        // 36, camt 0, samt 0 and csamt 4 give 40.
                        totaltax = iamt + camt + samt + csamt;

                        strName = "K" + iRow.ToString();
                        str = totaltax.ToString();
                        print_excelValueMultiplesheet(ref book, strName, str, 1, false, sheetno);


                        strName = "P" + iRow.ToString();
                        // RC in column P is the Yes/No text that getYesNo returns for rchrg.
                        str = getYesNo(myrowmult[irecord]["rchrg"].ToString());
                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        strName = "Q" + iRow.ToString();
                        str = myrowmult[irecord]["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, strName, str, 0, false, sheetno);

                        string mymtchtype = myrowmult[irecord]["matchlevel_desc"].ToString();





                        // Shades all 17 columns of the row just written, unlike the 14 columns
                        // shaded on the invoice sheet.
                        book.Worksheets[sheetno].Range[iRow, 1, iRow, 17].Interior.Color = greenblue;




                    }
                }
                // Shades the group's last row once more, including a row that holds only a Sr
                // number. Then it moves past it so the next group starts on a fresh row.
                book.Worksheets[sheetno].Range[iRow, 1, iRow, 17].Interior.Color = greenblue;
                iRow = iRow + 1;

            }


        }

    }
}
#endregion
