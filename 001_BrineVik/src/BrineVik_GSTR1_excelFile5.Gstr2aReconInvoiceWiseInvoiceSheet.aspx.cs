/*
 * Builds one invoice-wise reconciliation worksheet in a NativeExcel workbook. Each row sets an
 * invoice from the taxpayer's own records beside its counterpart from the GSTR-2A or GSTR-2B
 * portal data, followed by a block of differences. Query parameters pick the variant: filter sets
 * the title's status text and which column blocks are hidden by zero width, and ReportId picks 2A
 * or 2B wording. For a 2B report with consiflag 1, rows are copied from a prepared table and the
 * method returns early. Otherwise ds supplies the distinct supplier GSTINs (Tables[0]) and the
 * invoice pairs for each GSTIN (Tables[1]). Past 60000 rows the method moves to a fresh sheet
 * through addNewSheet22, advancing the caller's sheetno, and it ends with a yellow totals row on
 * the current sheet.
 */
using System;
using System.Data;

using System.Drawing;


using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Data.SqlClient;

using EvraNia;
using GstReporting;
using System.Web.Script.Serialization;
using System.Web.Configuration;
public partial class BrineVik_GSTR1_excelFile5 :System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// book and sheetno are passed by ref, and sheetno is advanced in place on rollover, so after
    /// return the caller's sheetno points at the last sheet written, which is where the totals row
    /// lands. stype becomes the sheet name. nature is only forwarded to addNewSheet22, and ds is
    /// both read here and forwarded. The query parameters year, period and filter must be present
    /// and numeric, because int.Parse throws on a null or non-numeric value.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format22Detail(ref NativeExcel.IWorkbook book, string stype, ref int sheetno, string nature, DataSet ds)
    {
        // consiflag defaults to "0" when absent, and only the exact string "1" can enable the
        // prepared-table path below.
        string cnsflg = "0";
        if (QueryParams["consiflag"] != null) cnsflg = QueryParams["consiflag"].ToString();
        DataTable csvTab = null;

        // The prepared table is built only for a 2B report, compared case-insensitively, with
        // consiflag 1. For any other combination csvTab stays null, and the guard before the main
        // loop sends control to the per-GSTIN rendering instead.
        if (ReportId.ToUpper() == "2B" && cnsflg == "1") csvTab = get_GSTR_2A_Recon_partywise_Format22DetailCSV(ds, false);

        // Row cap per worksheet. Both loops test j against it before writing, so row 60000 is
        // still written and a rollover happens once j reaches 60001; writing then continues at the
        // row number addNewSheet22 returns.
        int TotalrowTOexcel = 60000;

        // Running serial number for column A. It is not reset per party or per sheet, so numbering
        // continues across rollover sheets.
        int rt = 0;
        string matchleveltext = "";
        string _noRemark = "";
        // year is used only in the financial-year caption. A period of 0 means no single month was
        // chosen, and the month part of the title is then built differently below.
        int year = int.Parse(QueryParams["year"]);
        int period = int.Parse(QueryParams["period"]);
        string ctin = "";
        string party = "";
        string headtitle = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B") headtitle = "GSTR-2B Reconciliation Details";
        // filter codes map to title text: 1 Partly Matched, 2 Matched, 3 missing from portal data,
        // 4 missing from own records, 5 UnMatched. Any other value leaves totalstatus empty, and
        // the title then gets no parenthesised suffix.
        string totalstatus = "";
        if (int.Parse(QueryParams["filter"]) == 1) totalstatus = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) totalstatus = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) totalstatus = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
        {
            // For filter 3 the portal name follows the report type, so a 2B report reads Not in
            // GSTR-2B instead of Not in GSTR-2A.
            totalstatus = "Not in GSTR-2A";
            if (ReportId == "2B") totalstatus = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4) totalstatus = "Not in Records";

        // Example: a 2B report with filter 2 gives "GSTR-2B Reconciliation Details (Matched)"
        // before the month part is appended.
        if (totalstatus.Trim() != "")
            headtitle = headtitle + " (" + totalstatus + ")";

        // A non-zero period labels the title either with that single month or with a pFrom-pTo
        // range.
        if (period != 0)
        {
           
                clspcommon objn = new clspcommon();
                int y = 0;
                int y1 = 0;
                // The literal text undefined is treated like an absent value, so the bound stays
                // 0.
                if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined")
                    y = int.Parse(QueryParams["pFrom"]);

                if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") y1 = int.Parse(QueryParams["pTo"]);

                // The single period month is used only when both bounds are 0; if either bound was
                // sent, the range form is written instead.
                if (y == 0 && y1 == 0)
                    headtitle = headtitle + "  Month : " + objn.Return_MonName(period);
                else
                    headtitle = headtitle + "  Month : " + objn.Return_MonName(y) + "-" + objn.Return_MonName(y1);

           
          
        }
        else
        {
            // With period 0, the pFrom-pTo range is honoured only for 2A reports; a 2B report
            // always reads Month : All whatever the bounds hold.
            int y = 0;
            int y1 = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined")
                y = int.Parse(QueryParams["pFrom"]);

            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") y1 = int.Parse(QueryParams["pTo"]);
            if (ReportId != "2B")
            {
                // Here the bounds are turned into month text by getMonthshortFirstThree on their
                // numeric string, unlike the Return_MonName calls used when a period is set.
                if (y == 0 && y1 == 0)
                    headtitle = headtitle + "  Month : All";
                else
                    headtitle = headtitle + "  Month : " + getMonthshortFirstThree(y.ToString()) + " - " + getMonthshortFirstThree(y1.ToString());

            }
            else headtitle = headtitle + "  Month : All";
        }



        // Column 45 is AS, the last column of the Difference block. The company-line merge,
        // heading wrap and heading borders run from column 1 to this value.
        int lastcol = 45;
        decimal _tax = 0;
        decimal _ptax = 0;
        string _gstr_string = "";
        // The new sheet is then addressed as book.Worksheets[sheetno], so the caller must pass the
        // index the added sheet receives.
        book.Worksheets.Add();
        // j is the current 1-based sheet row. The layout is row 1 company line, row 2 title, row 3
        // left empty, row 4 block captions, row 5 column headings, with data from row 6.
        int j = 1;
        string cel = "";

        cel = "A" + j.ToString();




        string gstcmpnm = "";
        string gstincmpnm = "";
        EvraNia.Coffice objf = new Coffice();
        // The client master row for sCodeNo supplies the Name and GSTIN columns used in the first
        // line.
        DataRow drclient = objf.GetClientDetailDro("Name", sCodeNo, 0);

        gstcmpnm = drclient["Name"].ToString();
        gstincmpnm = drclient["GSTIN"].ToString();

        // Financial-year caption: year Y becomes F.Y.:Y-(Y+1), with both parts written as plain
        // integers.
        string year2 = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

        // The first line reads as name, then GSTIN in parentheses, then the financial-year caption
        // in parentheses.
        gstcmpnm = gstcmpnm + " (" + gstincmpnm + ") (" + year2 + ")";


        // Font name and size are set on the whole sheet's cells, so every later write inherits
        // Arial 9.
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cel].Value = gstcmpnm;
        book.Worksheets[sheetno].Cells[cel].Font.Bold = true;
        // The company line is merged across all 45 columns of row 1.
        book.Worksheets[sheetno].Range[1, 1, 1, lastcol].Merge();
        j = j + 1;  // headtitle status period


        // For filter 4 the own-records columns A to R get zero width further down, so the title is
        // placed at Q2 and merged over columns 17 to 28 to keep it in view. Otherwise it sits at
        // A2, merged over columns 1 to 10.
        if (int.Parse(QueryParams["filter"]) != 4)
        {

            cel = "A" + j.ToString();

            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cel].Value = headtitle;
            book.Worksheets[sheetno].Cells[cel].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

        }
        else
        {
            cel = "Q" + j.ToString();

            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cel].Value = headtitle;
            book.Worksheets[sheetno].Cells[cel].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 17, 2, 28].Merge();

        }
        // This and the increment below leave row 3 empty and put the block captions on row 4.
        j++;

        // bgcol is the page-level heading fill, used for the own-records caption and headings.
        // bgcol2 marks the identifying columns and the portal block, and bgcolpale marks the
        // Difference block.
        System.Drawing.Color bgcol = ColHeadingGrid;

        System.Drawing.Color bgcol1 = System.Drawing.Color.FromArgb(242, 242, 242);
        j++;
        
        System.Drawing.Color bgcol2 =  System.Drawing.Color.FromArgb(47, 117, 181);
        System.Drawing.Color bgcol63 = System.Drawing.ColorTranslator.FromHtml("#ddebf7"); ;


        // Row 4 caption bands: A-D blank over the identifying columns, E-R "As per Records", S-AG
        // the portal caption from getAsper2a2b, and AH-AS "Difference". These column ranges must
        // stay in step with the per-row fills and the width settings below.
        cel = "A" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "";
        book.Worksheets[sheetno].Cells[cel].Font.Bold = true;
        book.Worksheets[sheetno].Range[j, 1, j, 4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[j, 1, j, 4].Merge();
        book.Worksheets[sheetno].Range[j, 1, j, 4].Interior.Color = bgcol2;
        book.Worksheets[sheetno].Range[j, 1, j, 4].Font.Color = Color.White; ;
        cel = "E" + j.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cel].Value = "As per Records";
        book.Worksheets[sheetno].Cells[cel].Font.Bold = true;
        book.Worksheets[sheetno].Range[j, 5, j, 18].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[j, 5, j, 18].Merge();
        book.Worksheets[sheetno].Range[j, 5, j, 18].Interior.Color = bgcol;

        cel = "S" + j.ToString();


        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        // The portal block caption comes from getAsper2a2b rather than a fixed string, so its
        // wording can follow the report type.
        book.Worksheets[sheetno].Cells[cel].Value = getAsper2a2b();
        book.Worksheets[sheetno].Cells[cel].Font.Bold = true;
        book.Worksheets[sheetno].Range[j, 19, j, 33].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[j, 19, j, 33].Merge();
        book.Worksheets[sheetno].Range[j, 19, j, 33].Interior.Color = bgcol2;
        book.Worksheets[sheetno].Range[j, 19, j, 33].Font.Color = Color.White;
        System.Drawing.Color bgcolpale = System.Drawing.Color.FromArgb(248, 203, 173);
        System.Drawing.Color bgcolpaled = Color.LightYellow;

        cel = "Ah" + j.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cel].Value = "Difference";
        book.Worksheets[sheetno].Range[j, 34, j, 45].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[cel].Font.Bold = true;
        book.Worksheets[sheetno].Range[j, 34, j, 45].Merge();
        book.Worksheets[sheetno].Range[j, 34, j, 45].Interior.Color = bgcolpale;



        // Column widths are set through row-1 cells, and a width of 0 hides the column while its
        // cell values stay in the sheet. Filter 4 hides the whole own-records block A to R,
        // because those rows have nothing in own records.
        if (int.Parse(QueryParams["filter"]) == 4)
        {

            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["q1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(0);

        }
        else
        {

            // Sr, Status and Period widths are shared by every filter except 4; the remaining
            // own-records widths depend on whether the portal block is shown.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);

           
            book.Worksheets[sheetno].Cells["e1"].ColumnWidth = Convert.ToDouble(8);
            // Filter 3 shows only the own-records side, so Party (C) and GSTIN (D) get more room.
            // In both branches L to O, the per-head tax columns, are hidden, leaving the combined
            // TAX column K visible.
            if (int.Parse(QueryParams["filter"]) == 3)
            {
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(40);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(17);
                book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(15);

                
            }
            else
            {
              
               
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(7);
                
            }
        }
        // Every filter except 3 shows the portal block. Z to AC, the per-head portal taxes, stay
        // hidden, and Y carries their sum.
        if (int.Parse(QueryParams["filter"]) != 3)
        {
          

            book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(8);

            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
            if (ReportId.ToUpper() == "2B") book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0); //3B status
            else book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(7);
            // Filter 4 keeps the portal block visible but hides the whole difference block AH to
            // AS.
            if (int.Parse(QueryParams["filter"]) == 4)
            {
                book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(0);
            }
            else
            {
                // AO to AR, the per-head tax differences, are hidden. AS gets the widest column
                // because it holds the matching-criteria text.
                book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(30);
               
            }
        }
        else
        {

            // Filter 3 hides every column from S to AS, leaving only the own-records side and its
            // identifying columns.
            book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(0);
            
        }

        // Row 5 holds the column headings. Each block repeats Period, Invoice No, POS, Invoice
        // Date and the amount fields, so the same field can be read across the own, portal and
        // difference blocks.
        j++;
        cel = "A" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Sr";
        cel = "B" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Status";


        cel = "C" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Party";
        cel = "D" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "GSTIN";
        cel = "E" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Period";


        cel = "F" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice No";
        cel = "G" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "POS";
       
        

        cel = "H" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cel = "I" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cel = "J" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cel = "K" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "TAX";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "L" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "IGST";
        cel = "M" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "CGST";
        cel = "N" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "SGST";
        cel = "O" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "CESS";
        cel = "P" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "CFS";
        cel = "Q" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "RC";
        cel = "R" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Remark";
        // The whole own-records heading gets the bgcol fill first, and then A-D are repainted with
        // bgcol2 and white text. The order matters, because the second call overrides part of the
        // first.
        book.Worksheets[sheetno].Range[j, 1, j, 18].Interior.Color = bgcol;
        book.Worksheets[sheetno].Range[j, 1, j, 4].Interior.Color = bgcol2;
        book.Worksheets[sheetno].Range[j, 1, j, 4].Font.Color = Color.White;

        cel = "S" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Period";
        cel = "T" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cel = "U" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "POS";

        cel = "V" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cel = "W" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cel = "X" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cel = "Y" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "TAX";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "Z" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "IGST";
        cel = "AA" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "CGST";
        cel = "AB" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "SGST";
        cel = "AC" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "CESS";
        // AD (3B Status) and AE (R1 Date) appear only on the portal side and have no counterpart
        // in the own-records or difference blocks.
        cel = "AD" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "3B Status";
        cel = "AE" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "R1 Date";
        cel = "AF" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "RC";
        cel = "AG" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Remark";

        book.Worksheets[sheetno].Range[j, 19, j, 33].Interior.Color = bgcol2;
        book.Worksheets[sheetno].Range[j, 19, j, 33].Font.Color = Color.White;

        cel = "AH" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Period";
        cel = "AI" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cel = "AJ" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "POS";

        cel = "AK" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cel = "AL" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cel = "AM" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cel = "AN" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "TAX";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "AO" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "IGST";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cel = "AP" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "CGST";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cel = "AQ" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "SGST";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cel = "AR" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "CESS";
        cel = "AS" + j.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Remark/Matching Criteria";

        book.Worksheets[sheetno].Range[j, 34, j, 45].Interior.Color = bgcolpale;

        // Per-row values for the own-records side. They are zeroed at the start of each invoice
        // row in the main loop.
        decimal _txval = 0;
        decimal _iamt = 0;

        decimal _camt = 0;
        decimal _samt = 0;
        decimal _csamt = 0;
        decimal _val = 0;

        // Per-row differences, always computed as portal minus own.
        decimal _diff;
        decimal _diffcsamt = 0;
        decimal _diffsamt = 0;
        decimal _diffcamt = 0;
        decimal _diffiamt = 0;
        decimal _difftxval = 0;
        decimal _diffval = 0;

        // Per-row portal-side values. They stay 0 for a row with no portal counterpart, so that
        // row's differences become its negated own values.
        decimal _ptaxval = 0;
        decimal _piamt = 0;
        decimal _pcamt = 0;
        decimal _psamt = 0;
        decimal _pcsamt = 0;
        decimal _pval = 0;

        book.Worksheets[sheetno].Cells[cel].Font.Bold = true;
        book.Worksheets[sheetno].Range[j, 1, j, lastcol].WrapText = true;
        // Borders are drawn on all four outer edges of the heading row range A to AS.
        book.Worksheets[sheetno].Cells[j, 1, j, lastcol].Borders[(NativeExcel.XlBordersIndex)NativeExcel.Constants.xlEdgeLeft
                                                              ].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[j, 1, j, lastcol].Borders[(NativeExcel.XlBordersIndex)NativeExcel.Constants.xlEdgeBottom
                                                              ].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[j, 1, j, lastcol].Borders[(NativeExcel.XlBordersIndex)NativeExcel.Constants.xlEdgeTop
                                                              ].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[j, 1, j, lastcol].Borders[(NativeExcel.XlBordersIndex)NativeExcel.Constants.xlEdgeRight
                                                              ].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        j++;
        int sno = 0;
        int rowno = 0;
        // Tables[0] contributes only the list of distinct ctin values; the invoice rows themselves
        // are read from Tables[1].
        DataView dvdocument = ds.Tables[0].DefaultView;
        DataTable distinctDocument = dvdocument.ToTable(true,"ctin");
        // dvhsn is the default view of Tables[1], and its RowFilter is rewritten for each GSTIN.
        // That changes the shared default view of ds.Tables[1], which keeps the last filter after
        // this method returns.
        DataView dvhsn = ds.Tables[1].DefaultView; 
        int i = 0;
        int rows = distinctDocument.Rows.Count;
        // Grand totals for the own-records side, summed over every rendered row on every sheet.
        decimal _ttax = 0;
        decimal _tcsamt = 0;
        decimal _tsamt = 0;
        decimal _tcamt = 0;
        decimal _tiamt = 0;
        decimal _ttxval = 0;
        decimal _tval = 0;

        // Grand totals for the portal side, fed only from rows that have a portal counterpart.
        decimal _xptax = 0;
        decimal _xptaxval = 0;
        decimal _xpiamt = 0;
        decimal _xpcamt = 0;
        decimal _xpsamt = 0;
        decimal _xpcsamt = 0;
        decimal _xpval = 0;

        // Raw values of the fields compared for the Mismatch flags. They are reset for each GSTIN
        // and overwritten per row as each side is read.
        string _swPeriod = "";
        string _swPeriodGSTN = "";
        string swInum = "";
        string swInumGstn = "";
        string swpos = "";
        string swposGstn = "";
        string swidt = "";
        string swidtGSTN = "";
        // Prepared-table path: values are copied column by column, by name, from csvTab without
        // conversion. There are no totals and no sheet rollover, and the method returns before the
        // GSTIN loop and the totals row.
        if (cnsflg == "1" && csvTab != null)
        {
            for (i = 0; i < csvTab.Rows.Count; i++)
            {
                // Each row index is logged through WriteLogCheck as it is written, and a final
                // marker is logged after the loop.
                WriteLogCheck("Row no new : "+ i.ToString());

                cel = "A" + j.ToString();
                // csvTab must contain every column name used here, since the DataRow string
                // indexer throws ArgumentException for a column that does not exist.
                book.Worksheets[sheetno].Cells[cel].Value = csvTab.Rows[i]["Sr"].ToString();

                cel = "B" + j.ToString();
                book.Worksheets[sheetno].Cells[cel].Value = csvTab.Rows[i]["Status"].ToString();

                cel = "c" + j.ToString();
                _gstr_string = csvTab.Rows[i]["Party"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                cel = "d" + j.ToString();
                _gstr_string = csvTab.Rows[i]["GSTIN"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                cel = "e" + j.ToString();
                _gstr_string = csvTab.Rows[i]["Period"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                cel = "F" + j.ToString();
                _gstr_string = csvTab.Rows[i]["Invoice No"].ToString();
                // An empty or blank invoice number is written as a single space rather than as an
                // empty string.
                if (_gstr_string.Trim() == "") _gstr_string = " ";
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                cel = "G" + j.ToString();
                _gstr_string = csvTab.Rows[i]["POS"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);


                cel = "H" + j.ToString();
                _gstr_string = csvTab.Rows[i]["Invoice Date"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                cel = "I" + j.ToString();
                _gstr_string = csvTab.Rows[i]["Invoice Value"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "j" + j.ToString();
                _gstr_string = csvTab.Rows[i]["Taxable Value"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "K" + j.ToString();
                _gstr_string = csvTab.Rows[i]["TAX"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "L" + j.ToString();
                _gstr_string = csvTab.Rows[i]["IGST"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "M" + j.ToString();
                _gstr_string = csvTab.Rows[i]["CGST"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "N" + j.ToString();
                _gstr_string = csvTab.Rows[i]["SGST"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "O" + j.ToString();
                _gstr_string = csvTab.Rows[i]["CESS"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "P" + j.ToString();
                _gstr_string = csvTab.Rows[i]["CFS"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

        

                cel = "q" + j.ToString();
                _gstr_string = csvTab.Rows[i]["RC"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                cel = "R" + j.ToString();
                _gstr_string = csvTab.Rows[i]["Remark"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                // The fills match the main path: bgcol1 over A-R, then bgcol63 over the
                // identifying columns A-D.
                book.Worksheets[sheetno].Range[j, 1, j, 18].Interior.Color = bgcol1;
                book.Worksheets[sheetno].Range[j, 1, j, 4].Interior.Color = bgcol63;
                rowno = j;
                // Portal and difference cells are filled only when filter is not 3, matching the
                // columns hidden for that filter.
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    cel = "S" + j.ToString();

                    _gstr_string = csvTab.Rows[i]["PeriodGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "T" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["Invoice NoGSTN"].ToString();
                    if (_gstr_string.Trim() == "") _gstr_string = " ";
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "U" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["POSGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);


                    cel = "V" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["Invoice DateGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "W" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["Invoice ValueGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "X" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["Taxable ValueGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "y" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["TAXGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "Z" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["IGSTGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AA" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["CGSTGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AB" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["SGSTGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AC" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["CESSGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    // AD, the 3B status column, is always written empty on this path.
                    cel = "AD" + j.ToString();
                    _gstr_string = "";
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);


                    cel = "AE" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["R1 DateGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "AF" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["RCGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "AG" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["RemarkGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "AH" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["PeriodDiff"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "AI" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["Invoice NoDiff"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "AJ" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["POSDiff"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "AK" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["Invoice DateDiff"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "AL" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["Invoice ValueDiff"].ToString();  
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AM" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["Taxable ValueDiff"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AN" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["TAXDiff"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AO" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["IGSTDiff"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AP" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["CGSTDiff"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AQ" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["SGSTDiff"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AR" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["CESSDiff"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AS" + j.ToString();
                    _gstr_string = csvTab.Rows[i]["RemarkMatch"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);


                    book.Worksheets[sheetno].Range[j, 19, j, 32].Interior.Color = bgcol63;

                    // Difference cells get red text on a LightYellow fill, the same as in the main
                    // path.
                    book.Worksheets[sheetno].Range[j, 34, j, 45].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Range[j, 34, j, 45].Interior.Color = bgcolpaled;
                }

                j = j + 1;

            }



 WriteLogCheck("Finish : ");


            return;
        }

        // Main path: one pass per distinct GSTIN, and inside it one sheet row per matching row of
        // Tables[1].
        for (i = 0; i < rows; i++)
        {

            // Rollover check before starting a party; it is repeated per invoice row below.
            if (j > TotalrowTOexcel)
            {
                sheetno = sheetno + 1;
                j = addNewSheet22(ref book, stype, ref sheetno, nature, ds);
            }

            ctin = distinctDocument.Rows[i]["ctin"].ToString();
            // Single quotes in the GSTIN are doubled so the RowFilter string literal stays well
            // formed; for example, a value A'B becomes ctin='A''B'.
            dvhsn.RowFilter = "ctin='" + ctin.Replace("'", "''") + "'";
            // The party name comes from the first matching row's cname. With no matching rows the
            // name is empty, and the inner loop writes nothing for this GSTIN.
            party = dvhsn.Count > 0 ? dvhsn[0]["cname"].ToString() : string.Empty;

            // The filtered rows are copied into a separate table and view, so the inner loop works
            // on a snapshot that the next RowFilter change cannot alter.
            DataTable dt = dvhsn.ToTable();
            DataView dv = dt.DefaultView;
            DataView dv2 = dv.ToTable().DefaultView;
            int v1 = 0;
            int v2 = 0;

            // The comparison fields are cleared for each new GSTIN.
            _swPeriod = "";
            _swPeriodGSTN = "";
            swidt = "";
            swidtGSTN = "";
            swpos = "";
            swposGstn = "";
            swInum = "";
            swInumGstn = "";

            for (sno = 0; sno < dv2.Count; sno++)
            {
                // This check is repeated per invoice row, since a single GSTIN can have enough
                // rows to cross the cap by itself.
                if (j > TotalrowTOexcel)
                {
                    sheetno = sheetno + 1;
                    j = addNewSheet22(ref book, stype, ref sheetno, nature, ds);
                }
                // The serial increments before anything is written, so the first data row shows 1.
                rt++;

                cel = "A" + j.ToString();
                book.Worksheets[sheetno].Cells[cel].Value = rt.ToString();
                // Every per-row amount, difference and flag is zeroed, so values from the previous
                // invoice cannot leak into this row's differences.
                _txval = 0;
                _iamt = 0;
                _camt = 0;
                _samt = 0;
                _csamt = 0;
                _val = 0;

                _pcsamt = 0;
                _psamt = 0;
                _pcamt = 0;
                _piamt = 0;
                _ptaxval = 0;
                _pval = 0;

                _diffcsamt = 0;
                _diffsamt = 0;
                _diffcamt = 0;
                _diffiamt = 0;
                _difftxval = 0;
                _diffval = 0;

                _tax = 0;
                _ptax = 0;
                _diff = 0;

                v2 = 0;
                v1 = 0;
                _noRemark = "";
                matchleveltext = "";
                DataRow drow = dv2[sno].Row;

                // v1 marks that the own-records side exists. It is 0 when swperiod is blank or
                // "0", meaning the row comes only from the portal data.
                v1 = 1;
                if (drow["swperiod"].ToString().Trim() == "" || drow["swperiod"].ToString().Trim() == "0") v1 = 0;


                             // Party and GSTIN are written on every row, not only on the first row
                             // of each party.
                             cel = "c" + j.ToString();
                _gstr_string = party;
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                cel = "d" + j.ToString();
                _gstr_string = ctin;
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                _swPeriod = drow["swperiod"].ToString();
                cel = "e" + j.ToString();
                // The Period cell is the short month name from swperiod, a comma, and source_year.
                _gstr_string = getMonthshortFirstThree(_swPeriod) + "," + drow["source_year"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);


                cel = "F" + j.ToString();
                _gstr_string = drow["inum"].ToString();
                 // The raw invoice number is saved for comparison before a blank is replaced by a
                 // space, so two blank numbers compare equal.
                 swInum = _gstr_string;
                if (_gstr_string.Trim() == "") _gstr_string = " ";
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                cel = "g" + j.ToString();
                // The cell shows the state name looked up from the POS code, while swpos keeps the
                // raw code; the Mismatch check compares codes, not names.
                _gstr_string = gststatenamebygstcode(drow["pos"].ToString());
                swpos = drow["pos"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                cel = "H" + j.ToString();
                _gstr_string = drow["idt"].ToString();
                // Non-blank dates are parsed by Convert.ToDateTime under the current culture and
                // reformatted as dd-MMM-yy; an unparsable value throws FormatException. swidt
                // keeps the formatted text, so time parts and differing input formats do not
                // affect the date comparison.
                if (_gstr_string.Trim() != "") _gstr_string = Convert.ToDateTime(_gstr_string).ToString("dd-MMM-yy");
                 swidt = _gstr_string;

                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                cel = "I" + j.ToString();
                _gstr_string = drow["val"].ToString();
                // CDec turns the text into a decimal for the running totals and the differences,
                // while the original text is what goes into the cell.
                _val = CDec(drow["val"].ToString());
                _tval = _tval + _val;
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);
                cel = "J" + j.ToString();
                _gstr_string = drow["txval"].ToString();
                _txval = CDec(drow["txval"].ToString());
                _ttxval = _ttxval + _txval;
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);
                
                cel = "L" + j.ToString();
                _gstr_string = drow["iamt"].ToString();
                _iamt = CDec(drow["iamt"].ToString());
                _tiamt = _tiamt + _iamt;
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "M" + j.ToString();
                _gstr_string = drow["camt"].ToString();
                _camt = CDec(drow["camt"].ToString());
                _tcamt = _tcamt + _camt;
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "N" + j.ToString();
                _gstr_string = drow["samt"].ToString();
                _samt = CDec(drow["samt"].ToString());
                _tsamt = _tsamt + _samt;
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "O" + j.ToString();
                _gstr_string = drow["csamt"].ToString();
                _csamt = CDec(drow["csamt"].ToString());
                _tcsamt = _tcsamt + _csamt;
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);
                // Row TAX is the sum of the four heads. For example, iamt 0, camt 90, samt 90 and
                // csamt 0 give 180 in column K, which is also added to the grand total.
                _tax = _iamt + _camt + _samt + _csamt;
                _ttax = _ttax + _tax;


                cel = "K" + j.ToString();
                _gstr_string = _tax.ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "P" + j.ToString();
                _gstr_string = getYesNo(drow["CFS"].ToString());
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                cel = "q" + j.ToString();
                _gstr_string = getYesNo(drow["rchrg"].ToString());
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                cel = "R" + j.ToString();
                _gstr_string = drow["remark"].ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);
                matchleveltext = drow["matchlevel_desc"].ToString();
                book.Worksheets[sheetno].Range[j, 1, j, 18].Interior.Color = bgcol1;
                book.Worksheets[sheetno].Range[j, 1, j, 4].Interior.Color = bgcol63;

                _noRemark = "";
                matchleveltext = "";

                // v2 and rowno are reset before the portal side is read. rowno is only ever set to
                // j in this method, and the difference cells are addressed by it.
                v2 = 0;
                rowno = j;
                // A non-empty swperiodGSTN means the row has a portal counterpart. Only then are S
                // to AG filled and the portal amounts read; otherwise they stay at the zeros set
                // above.
                if (drow["swperiodGSTN"].ToString() != "")
                {
                    v2 = 1;
                    rowno = j;
                    _swPeriodGSTN = drow["swperiodGSTN"].ToString();
                    cel = "S" + j.ToString();

                    // The portal period uses the same month-comma-year form as column E, but the
                    // Mismatch check compares the raw period codes.
                    _gstr_string = getMonthshortFirstThree(_swPeriodGSTN) + "," + drow["source_yearGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "T" + j.ToString();

                    _gstr_string = drow["inumGSTN"].ToString();
                    swInumGstn = _gstr_string;

                    if (_gstr_string.Trim() == "") _gstr_string = " ";
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);
                    

                    cel = "U" + j.ToString();
                    _gstr_string = gststatenamebygstcode(drow["posGSTN"].ToString());
                    swposGstn = drow["posGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "V" + j.ToString();
                    _gstr_string = drow["idtGSTN"].ToString();
                    // Same dd-MMM-yy formatting as column H, so both dates are compared as text in
                    // one form.
                    if (_gstr_string.Trim() != "") _gstr_string = Convert.ToDateTime(_gstr_string).ToString("dd-MMM-yy");
                    swidtGSTN = _gstr_string;
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "W" + j.ToString();
                    _gstr_string = drow["valGSTN"].ToString();
                    _pval = CDec(drow["valGSTN"].ToString());
                    _xptaxval = _xptaxval + _pval;
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);
                    
                    cel = "X" + j.ToString();
                    _gstr_string = drow["txvalGSTN"].ToString();
                    _ptaxval = CDec(drow["txvalGSTN"].ToString());
                    _xpiamt = _xpiamt + _ptaxval;
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "Z" + j.ToString();
                    _gstr_string = drow["iamtGSTN"].ToString();
                    _piamt = CDec(drow["iamtGSTN"].ToString());
                    _xpcamt = _xpcamt + _piamt;
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AA" + j.ToString();
                    _gstr_string = drow["camtGSTN"].ToString();
                    _pcamt = CDec(drow["camtGSTN"].ToString());
                    _xpsamt = _xpsamt + _pcamt;
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AB" + j.ToString();
                    _gstr_string = drow["samtGSTN"].ToString();
                    _psamt = CDec(drow["samtGSTN"].ToString());
                    _xpcsamt = _xpcsamt + _psamt;
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AC" + j.ToString();
                    _gstr_string = drow["csamtGSTN"].ToString();
                    _pcsamt = CDec(drow["csamtGSTN"].ToString());
                    _xpval = _xpval + _pcsamt;
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    // The portal TAX in column Y is the sum of the four portal heads, computed the
                    // same way as column K.
                    _ptax = _piamt + _pcamt + _psamt + _pcsamt;
                    _xptax = _xptax + _ptax;

                    cel = "Y" + j.ToString();
                    _gstr_string = _ptax.ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AD" + j.ToString();
                    // AD shows the 3B status text that get3BSTATUS derives from cfs3BGSTN.
                    _gstr_string = get3BSTATUS(drow["cfs3BGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "AE" + j.ToString();
                    _gstr_string = drow["fldtr1GSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "AF" + j.ToString();
                    _gstr_string = getYesNo(drow["rchrgGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "AG" + j.ToString();
                    _gstr_string = drow["remarkGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    // The match description and match code come only from the portal-side columns.
                    // For rows without a portal counterpart both stay empty, which drives the
                    // status and remark logic below.
                    matchleveltext = drow["matchlevel_descGSTN"].ToString();
                    _noRemark = drow["matchlevelGSTN"].ToString();

                    cel = "c" + j.ToString();
                    _gstr_string = party;
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);

                    cel = "d" + j.ToString();
                    _gstr_string = ctin;
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 0, false, sheetno);


                    book.Worksheets[sheetno].Range[j, 19, j, 32].Interior.Color = bgcol63;
                }

                book.Worksheets[sheetno].Range[j, 19, j, 33].Interior.Color = bgcol63;
                // Differences are portal minus own. For example, own taxable 1000 against portal
                // taxable 1050 gives 50 in AM, and a row with no portal side and own invoice value
                // 1180 gives -1180 in AL.
                _diff = _ptax - _tax;
                _diffval = _pval - _val;
                _difftxval = _ptaxval - _txval;
                _diffiamt = _piamt - _iamt;
                _diffcamt = _pcamt - _camt;
                _diffsamt = _psamt - _samt;
                _diffcsamt = _pcsamt - _csamt;

                // Field-level Mismatch flags are shown only when both sides exist and the match
                // description, trimmed and lower-cased, is not ok. The checks are exact string
                // comparisons of period codes, raw invoice numbers, raw POS codes and dd-MMM-yy
                // dates, so INV/12 against INV-12 flags AI.
                if (v2 > 0 && v1 > 0 && matchleveltext.Trim().Trim().ToLower() != "ok")
                {
                    _gstr_string = "";
                    if (_swPeriod != _swPeriodGSTN) _gstr_string = "Mismatch";
                    cel = "AH" + rowno.ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    _gstr_string = "";
                    if (swInum != swInumGstn) _gstr_string = "Mismatch";
                    cel = "AI" + rowno.ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    _gstr_string = "";
                    if (swpos != swposGstn) _gstr_string = "Mismatch";

                    cel = "AJ" + rowno.ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    _gstr_string = "";
                     if (swidt != swidtGSTN) _gstr_string = "Mismatch";
                    cel = "AK" + rowno.ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                }
                else
                {
                   
                    // Otherwise AH to AK are written empty, so no flag appears for single-sided or
                    // ok rows.
                    _gstr_string = "";
                    cel = "AH" + j.ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AI" + j.ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AJ" + j.ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                    cel = "AK" + j.ToString();
                    print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                }
                // Amount differences are written for every row, whatever the match state.
                cel = "AL" + rowno.ToString();
                _gstr_string = _diffval.ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "AM" + rowno.ToString();
                _gstr_string = _difftxval.ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "AN" + rowno.ToString();
                _gstr_string = _diff.ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "AO" + rowno.ToString();
                _gstr_string = _diffiamt.ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "AP" + rowno.ToString();
                _gstr_string = _diffcamt.ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "AQ" + rowno.ToString();
                _gstr_string = _diffsamt.ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                cel = "AR" + rowno.ToString();
                _gstr_string = _diffcsamt.ToString();
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                // AS gets the matching-criteria text from fnMatchLevelText only when both sides
                // exist, the description is not ok, and the portal match code is non-blank. In
                // every other case it is written empty.
                cel = "AS" + rowno.ToString();
                _gstr_string = "";
                if (v2 > 0 && v1 > 0)
                {
                    if (matchleveltext.Trim().Trim().ToLower() != "ok")
                    {
                        if (_noRemark.Trim() != "")
                        {
                            _gstr_string = fnMatchLevelText(_noRemark);
                        }
                    }
                }
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);


                cel = "B" + j.ToString();
                // The status in column B is decided by GetStatusF from the portal match
                // description and the two side flags, so it has to come after both sides have been
                // read.
                _gstr_string = GetStatusF(matchleveltext, v2, v1);
                print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, false, sheetno);

                // Difference cells get red text on a LightYellow fill for every row, including
                // rows whose differences are zero.
                book.Worksheets[sheetno].Range[rowno, 34, rowno, 45].Font.Color = System.Drawing.Color.Red;
                book.Worksheets[sheetno].Range[rowno, 34, rowno, 45].Interior.Color = bgcolpaled;

                // Move to the next sheet row. The rollover checks at the top of both loops compare
                // this value against the cap.
                j = j + 1;


            }


        }
        // The totals row goes directly after the last data row of the current sheet. After a
        // rollover it appears only on the final sheet, while its sums cover rows from every sheet.
        Color bgcolyw = Color.Yellow;
        cel = "I" + j.ToString();
        // Totals are formatted with ####0.00, so 1234.5 becomes 1234.50 and 0 becomes 0.00. The
        // true flag passed to print_excelValueMultiplesheet is used only for these totals cells.
        _gstr_string = _tval.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[cel].Interior.Color = bgcolyw;
        cel = "J" + j.ToString();
        _gstr_string = _ttxval.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[cel].Interior.Color = bgcolyw;

        cel = "l" + j.ToString();
        _gstr_string = _tiamt.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[cel].Interior.Color = bgcolyw;
        cel = "m" + j.ToString();
        _gstr_string = _tcamt.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[cel].Interior.Color = bgcolyw;
        cel = "n" + j.ToString();
        _gstr_string = _tsamt.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[cel].Interior.Color = bgcolyw;
        cel = "o" + j.ToString();
        _gstr_string = _tcsamt.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[cel].Interior.Color = bgcolyw;
        cel = "k" + j.ToString();
        _gstr_string = _ttax.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[cel].Interior.Color = bgcolyw;

        // Portal-side totals are written to W through AC and Y from the accumulators filled inside
        // the portal branch, each with the yellow fill.
        cel = "W" + j.ToString();
        _gstr_string = _xptaxval.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[cel].Interior.Color = bgcolyw;
        cel = "x" + j.ToString();
        _gstr_string = _xpiamt.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[cel].Interior.Color = bgcolyw;

        cel = "z" + j.ToString();
        _gstr_string = _xpcamt.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[cel].Interior.Color = bgcolyw;
        cel = "AA" + j.ToString();
        _gstr_string = _xpsamt.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[cel].Interior.Color = bgcolyw;
        cel = "AB" + j.ToString();
        _gstr_string = _xpcsamt.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[cel].Interior.Color = bgcolyw;
        cel = "AC" + j.ToString();
        _gstr_string = _xpval.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[cel].Interior.Color = bgcolyw;
        cel = "y" + j.ToString();
        _gstr_string = _xptax.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cel, _gstr_string, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[cel].Interior.Color = bgcolyw;
    
    }
}
