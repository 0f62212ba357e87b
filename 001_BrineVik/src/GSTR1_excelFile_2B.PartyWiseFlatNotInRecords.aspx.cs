/*
 * Builds two GSTR-2B reconciliation worksheets in a NativeExcel workbook: one listing credit/debit
 * notes, one listing invoices. Both read the query parameters year, period, filter and salpha and
 * the page member sCodeNo, then add a sheet and write a company/title header and a column heading
 * row. They then walk the first table of the DataSet party by party (ctin), and within a party by
 * each distinct (invid, period) pair, writing only rows whose source is 'gstn'. A single row
 * counter rc moves down the sheet, so header rows must be written before data rows. Both methods
 * reuse the table's DefaultView and leave its RowFilter set to the last party processed.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;


using System.Web.Services;

using NativeExcel;
using System.Drawing;
using GstReporting;


public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region "EXCEL GENERATION"

    /// <summary>
    /// Writes the note-level sheet at index sheetno, with 17 columns A..Q, and named stype. Row 1
    /// holds the company and financial year, row 2 the title, row 3 is blank, row 4 is the "As per
    /// GSTR-2B" banner, row 5 the headings and data starts at row 6. The nature parameter is not
    /// read in this body. ds.Tables[0] must carry the columns read below (cname, idt, ctin, invid,
    /// period, source, swperiod, source_year, inum, pos, ntty, val, txval, iamt, camt, samt, csamt,
    /// rchrg, remark, matchlevel, matchlevel_desc), or Select and the row indexers throw.
    /// </summary>
    private void print_GSTR_2B_Recon_partywise_Format222Detail_Note(ref IWorkbook book, string stype, int sheetno, string nature, DataSet ds)
    {
        Color cNoteback = ColorTranslator.FromHtml("#fdd1da");
        // int.Parse throws if year or period is missing or not numeric. A period of 0 means every
        // month and gives the "Month : All" suffix below.
        int fy = int.Parse(QueryParams["year"]);
        int mm = int.Parse(QueryParams["period"]);
        string sctin = "", sctinname = "";
        string ttle = "GSTR-2B Reconciliation Details";
        string stitle = "";
        // The filter checks are separate ifs, and at most one of them can match. Any value outside
        // 1..5 leaves stitle empty, so the title gets no bracketed part. For example, filter 3
        // with period 0 gives "GSTR-2B Reconciliation Details (Not in GSTR-2B)  Month : All".
        if (int.Parse(QueryParams["filter"]) == 1) stitle = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) stitle = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) stitle = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) stitle = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) stitle = "Not in Records";
        if (stitle.Trim() != "") ttle = ttle + " (" + stitle + ")";
        if (mm != 0)
        {
            clspcommon cs = new clspcommon();
            ttle = ttle + "  Month : " + cs.Return_MonName(mm) + "";
        }
        else ttle = ttle + "  Month : All";
        // startcol is the last report column: 17 is Q, the remark column, so the merges and fills
        // below span A..Q.
        int startcol = 17;
        decimal ftax = 0;
        string sCellValue = "";
        // The sheet is added before any Worksheets[sheetno] access. The sheet the caller addresses
        // with sheetno is the one renamed and filled here.
        book.Worksheets.Add();
        int rc = 1;
        string scolumnname = "";
        scolumnname = "A" + rc.ToString();
        EvraNia.Coffice CO = new EvraNia.Coffice();
        // The client row is looked up by sCodeNo, and its Name column becomes the first header
        // line. A null or missing row would fail on the indexer.
        DataRow row = CO.GetClientDetailDro("Name", sCodeNo, 0);
        string sCompanyName = row["Name"].ToString();
        // The financial year label spans two calendar years: a year value Y produces
        // "F.Y.:Y-(Y+1)", appended in brackets after the company name.
        string sfy = "F.Y.:" + fy.ToString() + "-" + Convert.ToString(fy + 1);
        sCompanyName = sCompanyName + " (" + sfy + ")";
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial"; book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[scolumnname].Value = sCompanyName;
        book.Worksheets[sheetno].Cells[scolumnname].Font.Bold = true;
        // Row 1 is merged across all 17 columns, while the title in row 2 is merged only across
        // A..J.
        book.Worksheets[sheetno].Range[1, 1, 1, startcol].Merge();
        rc = rc + 1;
        scolumnname = "A" + rc.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial"; book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[scolumnname].Value = ttle;
        book.Worksheets[sheetno].Cells[scolumnname].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

        // Row 3 is skipped and stays empty, giving a gap between the title and the banner.
        rc = rc + 1;
        Color clgLineColor = Color.FromArgb(242, 242, 242);
        Color clgGSTRecon = ColorTranslator.FromHtml("#fce4d6");

        // Row 4 is the banner. Its text sits in A4, and the merge across A..Q with centring shows
        // it across the full width.
        rc = rc + 1;
        scolumnname = "A" + rc.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial"; book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[scolumnname].Value = "As per GSTR-2B";
        book.Worksheets[sheetno].Cells[scolumnname].Font.Bold = true;
        book.Worksheets[sheetno].Range[rc, 1, rc, startcol].HorizontalAlignment = iCenter;
        book.Worksheets[sheetno].Range[rc, 1, rc, startcol].Merge();
        Color clrHead = Color.FromArgb(47, 117, 181);
        Color clgLineColor1 = ColorTranslator.FromHtml("#ddebf7");
        book.Worksheets[sheetno].Range[rc, 1, rc, startcol].Interior.Color = clrHead;
        book.Worksheets[sheetno].Range[rc, 1, rc, startcol].Font.Color = Color.White; Color clrL = Color.FromArgb(248, 203, 173); Color clgR = Color.LightYellow;


        // Widths are set through the row-1 cells of each column and apply to the whole column.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(40);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);
        // L..O (IGST, CGST, SGST, CESS) get width 0, so the individual tax amounts are written but
        // hidden. Only their sum in K (TAX) is visible.
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(20);

        // Row 5 holds the column headings. Each write resets scolumnname to the column letter plus
        // rc.
        rc = rc + 1;
        scolumnname = "A" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Sr";
        scolumnname = "B" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Period";
        scolumnname = "C" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Note No"; book.Worksheets[sheetno].Cells[scolumnname].HorizontalAlignment = iCenter;
        scolumnname = "D" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "POS";
        scolumnname = "E" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Party";
        scolumnname = "F" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "GSTIN";
        scolumnname = "G" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Note Date"; book.Worksheets[sheetno].Cells[scolumnname].HorizontalAlignment = iCenter;
        scolumnname = "H" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Note Type"; book.Worksheets[sheetno].Cells[scolumnname].HorizontalAlignment = iCenter;
        scolumnname = "I" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Note Value "; book.Worksheets[sheetno].Cells[scolumnname].HorizontalAlignment = iCenter;
        scolumnname = "J" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Taxable Value "; book.Worksheets[sheetno].Cells[scolumnname].HorizontalAlignment = iCenter;
        scolumnname = "K" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "TAX"; book.Worksheets[sheetno].Cells[scolumnname].HorizontalAlignment = iCenter;
        scolumnname = "L" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "IGST";
        scolumnname = "M" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "CGST";
        scolumnname = "N" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "SGST";
        scolumnname = "O" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "CESS";
        scolumnname = "P" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "RC";
        scolumnname = "Q" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Remark/Matching Criteria";
        // The heading row gets the same blue fill and white font as the banner row.
        book.Worksheets[sheetno].Range[rc, 1, rc, startcol].Interior.Color = clrHead;
        book.Worksheets[sheetno].Range[rc, 1, rc, startcol].Font.Color = Color.White;
        decimal fpmcsa = 0, fpdcsa = 0, fpmsa = 0, fpcsa = 0, fpsa = 0;
        // scolumnname still holds the last heading address (Q5) at this point, so this bold
        // applies to that cell.
        book.Worksheets[sheetno].Cells[scolumnname].Font.Bold = true;
        // Wrapping lets long headings, such as the remark heading in the 20-wide Q column, break
        // inside the cell instead of spilling over.
        book.Worksheets[sheetno].Range[rc, 1, rc, startcol].WrapText = true;

        // Border styles are set on the heading row only. The xl border and line-style constants
        // are members used from outside this code.
        book.Worksheets[sheetno].Cells[rc, 1, rc, startcol].Borders[xlDiagonalDown].LineStyle = xlContinuous;
        book.Worksheets[sheetno].Cells[rc, 1, rc, startcol].Borders[xlDiagonalUp].LineStyle = xlContinuous;
        book.Worksheets[sheetno].Cells[rc, 1, rc, startcol].Borders[xlEdgeLeft].LineStyle = xlContinuous;
        book.Worksheets[sheetno].Cells[rc, 1, rc, startcol].Borders[xlEdgeTop].LineStyle = xlContinuous;
        // rc is now 6, the first data row.
        rc++;
        int rws = 0;
        int i = 0;
        DataRow[] dr = null;
        // invs numbers the (invid, period) groups across all parties. It is not reset per party,
        // so column A runs 1, 2, 3… down the whole sheet.
        int invs = 0;
        string wc = "";
        wc = "";
        dr = null;

        // Sorting by cname then idt makes the distinct-ctin table below list parties in name order
        // and, for the same view, invoices in date order.
        DataView dv = ds.Tables[0].DefaultView; dv.Sort = "cname,idt";
        // A salpha value other than ALL (after trimming, in any case) keeps only parties whose
        // name starts with it. For example, "B" gives the filter cname like 'B*'. Single quotes
        // are doubled so a quote in the value stays inside the literal.
        if (QueryParams["salpha"] != null)
            if (QueryParams["salpha"].ToString().Trim().ToUpper() != "ALL") dv.RowFilter = "cname like '" + QueryParams["salpha"].ToString().Replace("'", "''") + "*' ";
        // ToTable(true, "ctin") copies out the distinct GSTINs that pass the name filter, so later
        // changes to the view do not alter this party list.
        DataTable dt = dv.ToTable(true, "ctin");
        DataRow[] dr1 = null;
        int j = 0;
        for (j = 0; j < dt.Rows.Count; j++)
        {
            sctin = dt.Rows[j]["ctin"].ToString();
            // The party name shown in column E is taken from the first table row with this GSTIN.
            // If none is found, an empty name is used.
            dr1 = ds.Tables[0].Select("ctin='" + sctin + "'", "");
            if (dr1.Length > 0) sctinname = dr1[0]["cname"].ToString(); else sctinname = "";
            // dv1 is the same DefaultView object as dv, so this filter replaces the salpha filter
            // while the cname,idt sort stays in force. After the method returns, the view is still
            // filtered to the last GSTIN.
            DataView dv1 = ds.Tables[0].DefaultView; dv1.RowFilter = "ctin='" + sctin + "'";
            // Distinct (invid, period) pairs give one numbered group per document. The same invid
            // in two periods forms two groups.
            DataTable dtinv = dv1.ToTable(true, "invid", "period");
            string sinvid = "", speriod = ""; string fsource = "";

            for (i = 0; i < dtinv.Rows.Count; i++)
            {
                sinvid = dtinv.Rows[i]["invid"].ToString(); speriod = dtinv.Rows[i]["period"].ToString();
                invs++;
                // The serial number goes on the group's first row before its data rows are looked
                // up, so a group with no gstn rows still shows its number.
                scolumnname = "A" + rc.ToString(); book.Worksheets[sheetno].Cells[scolumnname].Value = invs.ToString();

                // The tax variables are cleared for each group. They are reassigned from each row
                // below before being summed.
                fpmcsa = 0; fpdcsa = 0; fpmsa = 0; fpcsa = 0; ftax = 0;
                rws = 0;
                // invid and period are inserted unquoted, so they must be numeric for the Select
                // expression to parse. An empty period drops the period condition and matches the
                // document in any period.
                if (speriod.Trim() == "") wc = "invid = " + sinvid + " and source = 'gstn' and ctin = '" + sctin + "'";
                else wc = "invid = " + sinvid + " and period = " + speriod + " and source = 'gstn' and ctin = '" + sctin + "'";
                // Select with an empty sort string returns the matching rows in table order, not
                // in the view's sort order.
                dr = ds.Tables[0].Select(wc, "");
                if (dr.Length > 0)
                {
                    for (rws = 0; rws < dr.Length; rws++)
                    {
                        // The first matching row shares the group's serial row. Each further row
                        // moves rc down one, so a group with three gstn rows fills three sheet
                        // rows.
                        if (rws > 0) rc++;
                        string sMatchSmallDescription = dr[rws]["period"].ToString();
                        string smatchlevel = dr[rws]["matchlevel"].ToString();
                        fsource = dr[rws]["swperiod"].ToString();
                        scolumnname = "B" + rc.ToString();
                        // The Period cell joins the three-letter month from swperiod with
                        // source_year, separated by a comma.
                        sCellValue = getMonthshortFirstThree(fsource) + "," + dr[rws]["source_year"].ToString();
                        // The fourth argument to print_excelValueMultiplesheet is 0 for text cells
                        // and 1 for the amount cells in I..O.
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);

                        scolumnname = "C" + rc.ToString();
                        sCellValue = dr[rws]["inum"].ToString();
                        // An empty note number is sent as a single space rather than an empty
                        // string.
                        if (sCellValue.Trim() == "") sCellValue = " ";
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);

                        scolumnname = "D" + rc.ToString();
                        // The POS cell shows the state name looked up from the place-of-supply
                        // code, not the code itself.
                        sCellValue = gststatenamebygstcode(dr[rws]["pos"].ToString());
                        string posst = dr[rws]["pos"].ToString();
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);

                        scolumnname = "E" + rc.ToString();
                        sCellValue = sctinname;
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);

                        scolumnname = "F" + rc.ToString();
                        sCellValue = sctin;
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);

                        scolumnname = "G" + rc.ToString();
                        // A non-empty idt is parsed with Convert.ToDateTime and shown as day,
                        // short month name and two-digit year. Text that does not parse as a date
                        // throws FormatException.
                        sCellValue = dr[rws]["idt"].ToString(); if (sCellValue.Trim() != "") sCellValue = Convert.ToDateTime(sCellValue).ToString("dd-MMM-yy");
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);
                        scolumnname = "H" + rc.ToString();
                        // The Note Type cell shows the text returned by GetDebitCredit for the
                        // ntty code.
                        sCellValue = GetDebitCredit(dr[rws]["ntty"].ToString());
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);

                        scolumnname = "I" + rc.ToString();
                        sCellValue = dr[rws]["val"].ToString();
                        decimal talue = CDec(dr[rws]["val"].ToString());
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 1, false, sheetno);
                        scolumnname = "J" + rc.ToString();
                        sCellValue = dr[rws]["txval"].ToString();
                        decimal transval = CDec(dr[rws]["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 1, false, sheetno);

                        scolumnname = "L" + rc.ToString();
                        sCellValue = dr[rws]["iamt"].ToString();
                        fpmcsa = CDec(dr[rws]["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 1, false, sheetno);
                        scolumnname = "M" + rc.ToString();
                        sCellValue = dr[rws]["camt"].ToString();
                        fpdcsa = CDec(dr[rws]["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 1, false, sheetno);
                        scolumnname = "N" + rc.ToString();
                        sCellValue = dr[rws]["samt"].ToString();
                        fpmsa = CDec(dr[rws]["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 1, false, sheetno);

                        scolumnname = "O" + rc.ToString();
                        sCellValue = dr[rws]["csamt"].ToString();
                        fpcsa = CDec(dr[rws]["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 1, false, sheetno);


                        // TAX is the sum of the four hidden amounts of this row. For example, iamt
                        // 0, camt 90, samt 90 and csamt 0 give 180 in K.
                        ftax = fpmcsa + fpdcsa + fpmsa + fpcsa;
                        scolumnname = "K" + rc.ToString();
                        sCellValue = ftax.ToString();
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 1, false, sheetno);

                        scolumnname = "P" + rc.ToString();
                        // The RC cell shows the text returned by getYesNo for the rchrg value.
                        sCellValue = getYesNo(dr[rws]["rchrg"].ToString());
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);

                        scolumnname = "Q" + rc.ToString();
                        sCellValue = dr[rws]["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);
                        string sresulttype = dr[rws]["matchlevel_desc"].ToString();

                        // Each written row gets the light-blue fill across A..Q.
                        book.Worksheets[sheetno].Range[rc, 1, rc, 17].Interior.Color = clgLineColor1;
                    }

                }

                // After the group, the current row is filled again and rc advances past it. For
                // example, a group with two gstn rows starting at row 6 uses rows 6–7, and the
                // next group starts at row 8. A group with no gstn rows leaves one filled row
                // holding only its serial number.
                book.Worksheets[sheetno].Range[rc, 1, rc, 17].Interior.Color = clgLineColor1;
                rc++;
            }
        }
    }
    /// <summary>
    /// Writes the invoice-level sheet with the same header, grouping and row-counter layout as the
    /// note sheet, but with 16 columns A..P. It has no note-type column, so every column from H
    /// onward sits one letter to the left. The headings read Invoice No, Invoice Date and Invoice
    /// Value. The same DataSet column requirements and the same int.Parse failures on year, period
    /// and filter apply.
    /// </summary>
    private void print_GSTR_2B_Recon_partywise_Format222Detail(ref IWorkbook book, string stype, int sheetno, string nature, DataSet ds)
    {
        Color cNoteback = ColorTranslator.FromHtml("#fdd1da");
        int fy = int.Parse(QueryParams["year"]);
        int mm = int.Parse(QueryParams["period"]);
        string sctin = "", sctinname = "";
        string ttle = "GSTR-2B Reconciliation Details";
        string stitle = "";
        if (int.Parse(QueryParams["filter"]) == 1) stitle = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) stitle = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) stitle = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) stitle = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) stitle = "Not in Records";
        if (stitle.Trim() != "") ttle = ttle + " (" + stitle + ")";
        if (mm != 0)
        {
            clspcommon cs = new clspcommon();
            ttle = ttle + "  Month : " + cs.Return_MonName(mm) + "";
        }
        else ttle = ttle + "  Month : All";
        // 16 is column P, the remark column of this layout. The row-1 merge, the banner and the
        // heading fills span A..P.
        int startcol = 16;
        decimal ftax = 0;
        string sCellValue = "";
        book.Worksheets.Add();
        int rc = 1;
        string scolumnname = "";
        scolumnname = "A" + rc.ToString();
        EvraNia.Coffice CO = new EvraNia.Coffice();
        DataRow row = CO.GetClientDetailDro("Name", sCodeNo, 0);
        string sCompanyName = row["Name"].ToString();
        // Same two-year label as in the note sheet: year Y gives "F.Y.:Y-(Y+1)" in brackets after
        // the client name.
        string sfy = "F.Y.:" + fy.ToString() + "-" + Convert.ToString(fy + 1);
        sCompanyName = sCompanyName + " (" + sfy + ")";
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial"; book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[scolumnname].Value = sCompanyName;
        book.Worksheets[sheetno].Cells[scolumnname].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, startcol].Merge();
        rc = rc + 1;
        scolumnname = "A" + rc.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial"; book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[scolumnname].Value = ttle;
        book.Worksheets[sheetno].Cells[scolumnname].Font.Bold = true;
        // As in the note sheet, only A..J are merged for the title row, which is narrower than the
        // 16-column header.
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

        rc = rc + 1;
        Color clgLineColor = Color.FromArgb(242, 242, 242);
        Color clgGSTRecon = ColorTranslator.FromHtml("#fce4d6");

        rc = rc + 1;
        scolumnname = "A" + rc.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial"; book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[scolumnname].Value = "As per GSTR-2B";
        book.Worksheets[sheetno].Cells[scolumnname].Font.Bold = true;
        book.Worksheets[sheetno].Range[rc, 1, rc, startcol].HorizontalAlignment = iCenter;
        book.Worksheets[sheetno].Range[rc, 1, rc, startcol].Merge();
        Color clrHead = Color.FromArgb(47, 117, 181);
        Color clgLineColor1 = ColorTranslator.FromHtml("#ddebf7");
        book.Worksheets[sheetno].Range[rc, 1, rc, startcol].Interior.Color = clrHead;
        book.Worksheets[sheetno].Range[rc, 1, rc, startcol].Font.Color = Color.White; Color clrL = Color.FromArgb(248, 203, 173); Color clgR = Color.LightYellow;


        // Column H is 12 wide here because it holds Invoice Value, not the 8-wide Note Type of the
        // note sheet.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(40);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
        // K..N (IGST, CGST, SGST, CESS) get width 0 and are hidden. The visible TAX column is J.
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(20);

        // The heading row is row 5 again, and the data starts at row 6 after the rc++ further
        // down.
        rc = rc + 1;
        scolumnname = "A" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Sr";
        scolumnname = "B" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Period";
        scolumnname = "C" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Invoice No"; book.Worksheets[sheetno].Cells[scolumnname].HorizontalAlignment = iCenter;
        scolumnname = "D" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "POS";
        scolumnname = "E" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Party";
        scolumnname = "F" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "GSTIN";
        scolumnname = "G" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Invoice Date"; book.Worksheets[sheetno].Cells[scolumnname].HorizontalAlignment = iCenter;
        scolumnname = "H" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Invoice Value "; book.Worksheets[sheetno].Cells[scolumnname].HorizontalAlignment = iCenter;
        scolumnname = "I" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Taxable Value "; book.Worksheets[sheetno].Cells[scolumnname].HorizontalAlignment = iCenter;
        scolumnname = "J" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "TAX"; book.Worksheets[sheetno].Cells[scolumnname].HorizontalAlignment = iCenter;
        scolumnname = "K" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "IGST";
        scolumnname = "L" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "CGST";
        scolumnname = "M" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "SGST";
        scolumnname = "N" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "CESS";
        scolumnname = "O" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "RC";
        scolumnname = "P" + rc.ToString();
        book.Worksheets[sheetno].Cells[scolumnname].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Range[rc, 1, rc, startcol].Interior.Color = clrHead;
        book.Worksheets[sheetno].Range[rc, 1, rc, startcol].Font.Color = Color.White;
        decimal fpmcsa = 0, fpdcsa = 0, fpmsa = 0, fpcsa = 0, fpsa = 0;
        // scolumnname last pointed at P5, so the bold applies only to the Remark/Matching Criteria
        // heading.
        book.Worksheets[sheetno].Cells[scolumnname].Font.Bold = true;
        book.Worksheets[sheetno].Range[rc, 1, rc, startcol].WrapText = true;

        book.Worksheets[sheetno].Cells[rc, 1, rc, startcol].Borders[xlDiagonalDown].LineStyle = xlContinuous;
        book.Worksheets[sheetno].Cells[rc, 1, rc, startcol].Borders[xlDiagonalUp].LineStyle = xlContinuous;
        book.Worksheets[sheetno].Cells[rc, 1, rc, startcol].Borders[xlEdgeLeft].LineStyle = xlContinuous;
        book.Worksheets[sheetno].Cells[rc, 1, rc, startcol].Borders[xlEdgeTop].LineStyle = xlContinuous;
        rc++;
        int rws = 0;
        int i = 0;
        DataRow[] dr = null;
        int invs = 0;
        string wc = "";
        wc = "";
        dr = null;

        // The sort and salpha prefix filter work as in the note sheet. Parties come out in name
        // order, restricted to names starting with salpha unless it is ALL or absent.
        DataView dv = ds.Tables[0].DefaultView; dv.Sort = "cname,idt";
        if (QueryParams["salpha"] != null)
            if (QueryParams["salpha"].ToString().Trim().ToUpper() != "ALL") dv.RowFilter = "cname like '" + QueryParams["salpha"].ToString().Replace("'", "''") + "*' ";
        // The distinct GSTIN list is copied out before the view is re-filtered per party below.
        DataTable dt = dv.ToTable(true, "ctin");
        DataRow[] dr1 = null;
        int j = 0;
        for (j = 0; j < dt.Rows.Count; j++)
        {
            sctin = dt.Rows[j]["ctin"].ToString();
            dr1 = ds.Tables[0].Select("ctin='" + sctin + "'", "");
            if (dr1.Length > 0) sctinname = dr1[0]["cname"].ToString(); else sctinname = "";
            // This again re-filters the shared DefaultView, so the sort stays but the salpha
            // filter is replaced by the GSTIN filter for the rest of the loop.
            DataView dv1 = ds.Tables[0].DefaultView; dv1.RowFilter = "ctin='" + sctin + "'";
            DataTable dtinv = dv1.ToTable(true, "invid", "period");
            string sinvid = "", speriod = ""; string fsource = "";

            for (i = 0; i < dtinv.Rows.Count; i++)
            {
                sinvid = dtinv.Rows[i]["invid"].ToString(); speriod = dtinv.Rows[i]["period"].ToString();
                // The serial counter runs across every party's groups and lands in column A of the
                // group's first row.
                invs++;
                scolumnname = "A" + rc.ToString(); book.Worksheets[sheetno].Cells[scolumnname].Value = invs.ToString();

                fpmcsa = 0; fpdcsa = 0; fpmsa = 0; fpcsa = 0; ftax = 0;
                rws = 0;
                // When the group has an empty period, the where clause has no period condition.
                // Otherwise both invid and period must match, along with source 'gstn' and this
                // GSTIN.
                if (speriod.Trim() == "") wc = "invid = " + sinvid + " and source = 'gstn' and ctin = '" + sctin + "'";
                else wc = "invid = " + sinvid + " and period = " + speriod + " and source = 'gstn' and ctin = '" + sctin + "'";
                dr = ds.Tables[0].Select(wc, "");
                if (dr.Length > 0)
                {
                    for (rws = 0; rws < dr.Length; rws++)
                    {
                        // Rows after the first for the same group each take a new sheet row under
                        // the serial row.
                        if (rws > 0) rc++;
                        string sMatchSmallDescription = dr[rws]["period"].ToString();
                        string smatchlevel = dr[rws]["matchlevel"].ToString();
                        fsource = dr[rws]["swperiod"].ToString();
                        scolumnname = "B" + rc.ToString();
                        // The period cell is the short month from swperiod, a comma, and
                        // source_year.
                        sCellValue = getMonthshortFirstThree(fsource) + "," + dr[rws]["source_year"].ToString();
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);

                        scolumnname = "C" + rc.ToString();
                        sCellValue = dr[rws]["inum"].ToString();
                        // Blank invoice numbers are written as one space, as in the note sheet.
                        if (sCellValue.Trim() == "") sCellValue = " ";
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);

                        scolumnname = "D" + rc.ToString();
                        sCellValue = gststatenamebygstcode(dr[rws]["pos"].ToString());
                        string posst = dr[rws]["pos"].ToString();
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);

                        scolumnname = "E" + rc.ToString();
                        sCellValue = sctinname;
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);

                        scolumnname = "F" + rc.ToString();
                        sCellValue = sctin;
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);

                        scolumnname = "G" + rc.ToString();
                        // Only a non-empty idt is converted. A value Convert.ToDateTime cannot
                        // read throws and stops the sheet.
                        sCellValue = dr[rws]["idt"].ToString(); if (sCellValue.Trim() != "") sCellValue = Convert.ToDateTime(sCellValue).ToString("dd-MMM-yy");
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);

                        scolumnname = "H" + rc.ToString();
                        // Invoice value goes to H and taxable value to I, each written as an
                        // amount cell (fourth argument 1).
                        sCellValue = dr[rws]["val"].ToString();
                        decimal talue = CDec(dr[rws]["val"].ToString());
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 1, false, sheetno);
                        scolumnname = "I" + rc.ToString();
                        sCellValue = dr[rws]["txval"].ToString();
                        decimal transval = CDec(dr[rws]["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 1, false, sheetno);

                        // The four tax amounts go to the cells addressed 'k', 'l', 'm' and 'n'.
                        // Their values are also kept for the TAX total below.
                        scolumnname = "k" + rc.ToString();
                        sCellValue = dr[rws]["iamt"].ToString();
                        fpmcsa = CDec(dr[rws]["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 1, false, sheetno);
                        scolumnname = "l" + rc.ToString();
                        sCellValue = dr[rws]["camt"].ToString();
                        fpdcsa = CDec(dr[rws]["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 1, false, sheetno);
                        scolumnname = "m" + rc.ToString();
                        sCellValue = dr[rws]["samt"].ToString();
                        fpmsa = CDec(dr[rws]["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 1, false, sheetno);

                        scolumnname = "n" + rc.ToString();
                        sCellValue = dr[rws]["csamt"].ToString();
                        fpcsa = CDec(dr[rws]["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 1, false, sheetno);


                        // The total is computed per row. For example, iamt 120 with camt, samt and
                        // csamt at 0 gives 120 in the cell addressed 'j'.
                        ftax = fpmcsa + fpdcsa + fpmsa + fpcsa;
                        scolumnname = "j" + rc.ToString();
                        sCellValue = ftax.ToString();
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 1, false, sheetno);

                        scolumnname = "O" + rc.ToString();
                        // Reverse-charge text from getYesNo goes to O, and the remark goes to P.
                        sCellValue = getYesNo(dr[rws]["rchrg"].ToString());
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);

                        scolumnname = "P" + rc.ToString();
                        sCellValue = dr[rws]["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, scolumnname, sCellValue, 0, false, sheetno);
                        string sresulttype = dr[rws]["matchlevel_desc"].ToString();

                        // The fill for each written row covers columns 1 to 14 (A..N) in this
                        // method.
                        book.Worksheets[sheetno].Range[rc, 1, rc, 14].Interior.Color = clgLineColor1;
                    }

                }

                // The same 1..14 fill is applied to the group's last row before rc moves on. A
                // group whose lookup found no gstn rows still keeps its numbered, filled row.
                book.Worksheets[sheetno].Range[rc, 1, rc, 14].Interior.Color = clgLineColor1;
                rc++;
            }
        }
    }
    #endregion
}
