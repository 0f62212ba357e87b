/*
 * Builds one party-wise reconciliation worksheet in a NativeExcel workbook. Each invoice line puts
 * the records values beside the ...GSTN columns of the same row, followed by their differences.
 * The single method reads the request's query parameters to pick the heading and the layout, takes
 * the distinct ctin values from ds.Tables[0], and for each one filters ds.Tables[1]. For each
 * party it writes a banner, block titles, column widths, column titles, one line per invoice and a
 * totals line. Records fields fill columns A to P, GSTN fields Q to AE, and mismatch flags,
 * differences and narration AF to AQ; the no2a filter keeps only A to P. The workbook and sheet
 * index travel by ref because the method may save and reopen the file or continue on a sheet made
 * by addNewSheet, and it leaves the next free row in MaxRowINvv.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using EvraNia;
using Microsoft.Practices.EnterpriseLibrary.Data;




using ExcelColors = System.Drawing.Color;
using ImportExportLibrary;




using System.Data.SqlClient;
using Newtonsoft.Json;

using System.Security.Policy;

using HtmlAgilityPack;

using GSTRJson;

using Newtonsoft.Json.Linq;








using Ionic.Zip;



public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{


    /// <summary>
    /// Writes the whole detail sheet in one call. book and sheetno are ref parameters because the
    /// method can replace book with a copy reopened from mpath and can advance sheetno when a sheet
    /// fills; the caller sees both changes. ds.Tables[0] must have a ctin column, and ds.Tables[1]
    /// must have the per-invoice rows with ctin, cname and every records and ...GSTN column read
    /// below. stype names the sheet; mpath and nature are also passed on to addNewSheet.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format2Detail(ref NativeExcel.IWorkbook book, string stype, ref int sheetno, string  mpath, string nature, DataSet ds)
    {
        // Row limit per sheet. It is tested only before each party banner and before each invoice
        // line, so title rows and the totals line written after a passing test can run past it.
        // For example, r4 at 60000 passes the party test; the banner, block title and column title
        // rows then take 60000 to 60002, and only the first invoice line moves to a new sheet.
        int MaxRowsPerSheet = 60000;
        // Row that receives the flag, difference, narration and status cells of the current
        // invoice line. It is set to r4 before the GSTN block is read, so those cells always share
        // the invoice's row.
        int an_row = 0;


        // Read only by the narration step that fills column AQ.
        string ctcode = "";
        // Fill for the party banner across all TotalColumn columns, and in the norecords layout
        // also for the party label repeated at Q to AE.
        var PartyRowColor = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        
       

        // Match description that is trimmed, lower-cased and tested against "ok" to blank the
        // mismatch flags and differences, and that is also passed to GetStatusF. It starts from
        // the records row's matchlevel_desc and is replaced by matchlevel_descGSTN whenever the
        // GSTN side exists, so the GSTN value wins for paired lines.
        string CTCODEValue = "";
        //--------GSTR-2A/2B Matching
        int year = int.Parse(QueryParams["year"]);
        // A period of 0 means no single return period and selects the branch that prints All or a
        // range. year feeds only the F.Y. label, where year Y prints as "F.Y.:Y-" followed by Y +
        // 1. int.Parse throws if either parameter is absent or not numeric.
        int period = int.Parse(QueryParams["period"]);
        string CTIN = "";
        string CTINNAME = "";
        // Row 2 heading, built in three steps: the base text chosen by ReportId, then a filter
        // label in parentheses, then a Month part.
        string HeadingCommonForDetailSheet = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B")
        {
            HeadingCommonForDetailSheet = "GSTR-2B Reconciliation Details";
        }
        string RecoFilterType = "";
        // The five tests are separate ifs, and a filter value that matches none leaves
        // RecoFilterType empty. Example: a filter equal to fransacType.no2a with ReportId "2B"
        // first sets "Not in GSTR-2A" and then swaps it, giving "GSTR-2B Reconciliation Details
        // (Not in GSTR-2B)".
        if (int.Parse(QueryParams["filter"]) == (int)fransacType.partlymatched) { RecoFilterType = "Partly Matched"; }
        if (int.Parse(QueryParams["filter"]) == (int)fransacType.match) { RecoFilterType = "Matched"; }
        if (int.Parse(QueryParams["filter"]) == (int)fransacType.unmatch) { RecoFilterType = "UnMatched"; }
        if (int.Parse(QueryParams["filter"]) == (int)fransacType.no2a) { RecoFilterType = "Not in GSTR-2A"; if (ReportId == "2B") { RecoFilterType = "Not in GSTR-2B"; } }
        if (int.Parse(QueryParams["filter"]) == (int)fransacType.norecords) { RecoFilterType = "Not in Records"; }
        // Without a label the heading keeps its base text and gets no parentheses.
        if (RecoFilterType.Trim() != "") { HeadingCommonForDetailSheet = HeadingCommonForDetailSheet + " (" + RecoFilterType + ")"; }
        // With a specific period the month part comes from Return_MonName. pFrom and pTo count as
        // 0 when they are absent or hold the literal text "undefined".
        if (period != 0)
        {
            GstReporting.clspcommon objcommon = new GstReporting.clspcommon();
            int frompr = 0; int topr = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") { frompr = int.Parse(QueryParams["pFrom"]); }
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") { topr = int.Parse(QueryParams["pTo"]); }
            // When both bounds are 0 the heading names the single period. If either bound is set,
            // it shows a range built from both, so pFrom 4 with no pTo still calls
            // Return_MonName(0) for the upper end.
            if (frompr == 0 && topr == 0)
            {
                HeadingCommonForDetailSheet = HeadingCommonForDetailSheet + "  Month : " + objcommon.Return_MonName(period);
            }
            else
            {
                HeadingCommonForDetailSheet = HeadingCommonForDetailSheet + "  Month : " + objcommon.Return_MonName(frompr) + "-" + objcommon.Return_MonName(topr);
            }
        }
        else
        {
            // Without a period, a 2B report always shows "Month : All". A 2A report shows All when
            // neither bound is set; otherwise it shows a getMonthshortFirstThree range joined by "
            // - " with spaces, unlike the bare "-" of the branch above.
            int frompr = 0; int topr = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") { frompr = int.Parse(QueryParams["pFrom"]); }
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") { topr = int.Parse(QueryParams["pTo"]); }
            if (ReportId != "2B")
            {
                if (frompr == 0 && topr == 0)
                {
                    HeadingCommonForDetailSheet = HeadingCommonForDetailSheet + "  Month : All";
                }
                else
                {
                    HeadingCommonForDetailSheet = HeadingCommonForDetailSheet + "  Month : " + getMonthshortFirstThree(frompr.ToString()) + " - " + getMonthshortFirstThree(topr.ToString());
                }
            }
            else { HeadingCommonForDetailSheet = HeadingCommonForDetailSheet + "  Month : All"; }
        }
        // Number of columns the layout spans. 43 is A through AQ, covering the records block (A to
        // P), the GSTN block (Q to AE) and the difference block (AF to AQ). The no2a filter shows
        // only the records block, so it uses 16 (A to P). The value bounds the row 1 merge, the
        // banner fill, and the column title wrap and borders.
        int TotalColumn = 43;
        if (int.Parse(QueryParams["filter"]) == (int)fransacType.no2a) { TotalColumn = 16; }
        // Per invoice line: the tax summed over the four heads on each side, and GSTN minus
        // records; recomputed for every line.
        decimal TAX = 0;
        decimal TAXGSTN = 0;
        decimal DiffTAX = 0;
        // Running sums for one party's totals line. They are zeroed at the top of every party
        // iteration, so each totals line covers only that party's invoices.
        decimal GrandTotalCSAmt = 0;
        decimal GrandTotalCSAmtGSTN = 0;
        decimal GrandTotalIVAL = 0;
        decimal GrandTotalTAX = 0;
        decimal GrandTotalIAMT = 0;
        decimal GrandTotalCAMT = 0;
        decimal GrandTotalSAMT = 0;
        decimal GrandTotalTXVL = 0;
        decimal GrandTotalIVALGSTN = 0;
        decimal GrandTotalTAXGSTN = 0;
        decimal GrandTotalIAMTGSTN = 0;
        decimal GrandTotalCAMTGSTN = 0;
        decimal GrandTotalSAMTGSTN = 0;
        decimal GrandTotalTXVLGSTN = 0;
        decimal GrandTotalDIFFE = 0;
        decimal GrandTotalDIFFETXVL = 0;
        decimal GrandTotalDIFFETAX = 0;
        decimal GrandTotalDIFFEIAMT = 0;
        decimal GrandTotalDIFFECAMT = 0;
        decimal GrandTotalDIFFESAMT = 0;
        decimal GrandTotalDIFFECSAMT = 0;

        // Text handed to print_excelValueMultiplesheet for the current cell; amounts go in as
        // their raw column strings or as decimal ToString output.
        string aline = "";

        // A sheet is added here, but every write below targets book.Worksheets[sheetno], so the
        // caller's sheetno has to index the sheet meant for this report.
        book.Worksheets.Add();
        // r4 is the 1-based current row, and t4 is a cell address made from column letters plus
        // r4; for example, "F" and row 5 give "F5".
        int r4 = 1;
        string t4 = "";
        t4 = "A" + r4;
        //----------------------------------------Name and GSTIN
        EvraNia.Coffice objcofc = new EvraNia.Coffice();
        // Name and GSTIN come from the row returned for sCodeNo. Row 1 then shows the name, the
        // F.Y. label and the GSTIN, each in parentheses, in bold and merged across all TotalColumn
        // columns.
        DataRow drglbm = objcofc.GetClientDetailDro("Name", sCodeNo, 0);
        string GLBNAME = drglbm["Name"].ToString ();
        string GLBGSTIN = drglbm["GSTIN"].ToString();
        string sFY = "F.Y.:" + year + "-" + Convert.ToString(year + 1);
        GLBNAME = GLBNAME + " (" + sFY + ")";
        // Cells.Font on the whole sheet makes Arial 9 the base font before any content is written.
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[t4].Value = GLBNAME + " (" + GLBGSTIN + ") ";
        book.Worksheets[sheetno].Cells[t4].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, TotalColumn].Merge();
        r4 += 1;
        // In the norecords layout, columns A to P later get zero width, so the heading goes to O2
        // and is merged over columns 15 to 26 (O to Z), which reaches the visible columns from Q
        // onward. Otherwise it sits in A2, merged over A to J.
        if (int.Parse(QueryParams["filter"]) != (int)fransacType.norecords)
        {
            t4 = "A" + r4;
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[t4].Value = HeadingCommonForDetailSheet;
            book.Worksheets[sheetno].Cells[t4].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else
        {
            t4 = "O" + r4;
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[t4].Value = HeadingCommonForDetailSheet;
            book.Worksheets[sheetno].Cells[t4].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 15, 2, 26].Merge();
        }
        // r4 is now 3, the row of the first party banner.
        r4 += 1;
        DataView Vwds0 = new DataView();
        Vwds0 = ds.Tables[0].DefaultView;
        // ToTable with distinct set to true keeps one row per distinct ctin, in default-view
        // order, and that sets the party order on the sheet. An empty Tables[0] skips the loop,
        // leaving only rows 1 and 2, with MaxRowINvv at 3.
        var CTINS0 = Vwds0.ToTable(true, new[] { "ctin" });
        int i0; int k0;
        k0 = 0;
        // One iteration per party: banner, block titles, column widths, column titles, invoice
        // lines, then the totals line.
        for (i0 = k0; i0 <= (CTINS0.Rows.Count - 1); i0++)
        {
            decimal ResetValue = 0;
            GrandTotalCSAmt = ResetValue;
            GrandTotalCSAmtGSTN = ResetValue;
            GrandTotalIVAL = ResetValue;
            GrandTotalTAX = ResetValue;
            GrandTotalIAMT = ResetValue;
            GrandTotalCAMT = ResetValue;
            GrandTotalSAMT = ResetValue;
            GrandTotalTXVL = ResetValue; 
            GrandTotalIVALGSTN = ResetValue; 
            GrandTotalTAXGSTN = ResetValue; 
            GrandTotalIAMTGSTN = ResetValue; 
            GrandTotalCAMTGSTN = ResetValue; 
            GrandTotalSAMTGSTN = ResetValue; 
            GrandTotalTXVLGSTN = ResetValue;
            GrandTotalDIFFE = ResetValue; 
            GrandTotalDIFFETXVL = ResetValue; 
            GrandTotalDIFFETAX = ResetValue; 
            GrandTotalDIFFEIAMT = ResetValue; 
            GrandTotalDIFFECAMT = ResetValue; 
            GrandTotalDIFFESAMT = ResetValue; 
            GrandTotalDIFFECSAMT = ResetValue; 

            // After the previous totals line at row T, r4 already stands at T + 1, and these two
            // steps put the next banner at T + 3, leaving two empty rows. The first party starts
            // directly at row 3.
            if (i0 > 0) { r4 += 1; r4 += 1; }
            // Overflow test before the banner. addNewSheet receives the incremented sheetno by ref
            // and returns the row where writing continues.
            if (r4 > MaxRowsPerSheet)
            {
                sheetno = sheetno + 1;
                r4 = addNewSheet(ref book, stype, ref sheetno, mpath, nature, ds);
            }
            // For i0 = 0, 50, 100 and so on, the workbook is saved to mpath as xlWorkbookNormal
            // and reopened from that file, and from then on book refers to the reopened object.
            // This also runs for the first party, so the file exists before any invoice line is
            // written. Later writes go through the new book, which the ref parameter hands back to
            // the caller.
            if (i0 % 50 == 0)
            {
                book.SaveAs(mpath, NativeExcel.XlFileFormat.xlWorkbookNormal);
                book = NativeExcel.Factory.OpenWorkbook(mpath);
            }
            CTIN = CTINS0.Rows[i0]["ctin"].ToString();
            // Vwds0 is reused here: it becomes the shared DefaultView of Tables[1], filtered to
            // this ctin. The filter stays on that view after the method returns and then holds the
            // last party's ctin.
            Vwds0 = ds.Tables[1].DefaultView;
            Vwds0.RowFilter = "ctin='" + CTIN + "'";
            // The party name is the cname of the first matching row. A ctin missing from Tables[1]
            // gets an empty name, no invoice lines and a totals line of zeros.
            CTINNAME = Vwds0.Count > 0 ? Vwds0[0]["cname"].ToString() : string.Empty;
            // Banner: "name ( ctin )" in F, merged over columns 6 to 13 (F to M), with the whole
            // row filled in PartyRowColor.
            t4 = "F" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = CTINNAME + " ( " + CTIN + " )";
            book.Worksheets[sheetno].Cells[t4].Font.Bold = true;
            book.Worksheets[sheetno].Range[r4, 6, r4, 13].Merge();
            book.Worksheets[sheetno].Range[r4, 1, r4, TotalColumn].Interior.Color = PartyRowColor;
            // Fill colour shared by the "As per Records" title and by the records part of the
            // column title row.
            var ExcelPreparedFrom = ColHeadingGrid;
            var BC61 = ExcelColors.FromArgb(242, 242, 242);
            // Block title row: "As per Records" centred over A to P.
            r4 += 1; 
            t4 = "A" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "As per Records";
            book.Worksheets[sheetno].Cells[t4].Font.Bold = true;
            book.Worksheets[sheetno].Range[r4, 1, r4, 16].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[r4, 1, r4, 16].Merge();
            book.Worksheets[sheetno].Range[r4, 1, r4, 16].Interior.Color = ExcelPreparedFrom;

            //----------------------------------------Match as per
            var BC51 = ExcelColors.FromArgb(47, 117, 181);
            // Fills used below: BC51 for the GSTN title and column titles, BC61 for records data,
            // BC62 for GSTN data, BC63 for the difference titles, BC64 for difference data, and
            // BC65 for totals.
            var BC62 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
            var BC63 = ExcelColors.FromArgb(248, 203, 173);
            var BC64 = System.Drawing.Color.LightYellow;
            var BC65 = System.Drawing.Color.Yellow;
            // The GSTN and difference titles exist only outside the no2a layout. In the norecords
            // layout the banner's label in F ends up in a zero-width column, so the Q to AE part
            // of the banner is painted white and the party label is repeated at Q on this row,
            // filled with PartyRowColor. Otherwise Q holds the getAsper2a2b text in white on BC51.
            if (int.Parse(QueryParams["filter"]) != (int)fransacType.no2a)
            {
                t4 = "Q" + r4;
                if (int.Parse(QueryParams["filter"]) == (int)fransacType.norecords)
                {
                    book.Worksheets[sheetno].Range[r4 - 1, 17, r4 - 1, 31].Interior.Color = System.Drawing.Color.White;
                    book.Worksheets[sheetno].Cells[t4].Value = CTINNAME + " ( " + CTIN + " )";
                }
                else
                {
                    book.Worksheets[sheetno].Cells[t4].Value = getAsper2a2b();
                }
                book.Worksheets[sheetno].Cells[t4].Font.Bold = true;
                book.Worksheets[sheetno].Range[r4, 17, r4, 31].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Range[r4, 17, r4, 31].Merge();
                if (int.Parse(QueryParams["filter"]) == (int)fransacType.norecords)
                {
                    book.Worksheets[sheetno].Range[r4, 17, r4, 31].Interior.Color = PartyRowColor;
                }
                else
                {
                    book.Worksheets[sheetno].Range[r4, 17, r4, 31].Interior.Color = BC51;
                    book.Worksheets[sheetno].Range[r4, 17, r4, 31].Font.Color = System.Drawing.Color.White;
                }

                // Difference title in AF, centred and merged over columns 32 to 43 (AF to AQ).
                t4 = "AF" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "Difference";
                book.Worksheets[sheetno].Range[r4, 32, r4, 43].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Cells[t4].Font.Bold = true;
                book.Worksheets[sheetno].Range[r4, 32, r4, 43].Merge();
                book.Worksheets[sheetno].Range[r4, 32, r4, 43].Interior.Color = BC63;
            }
            //----column width below--------
            if (int.Parse(QueryParams["filter"]) == (int)fransacType.norecords)
            {
                // Widths are set through row-1 cells but apply to whole columns. They are
                // reapplied for every party, so a sheet started by addNewSheet gets them too. The
                // norecords layout hides the records block A to P with width 0.
                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(0);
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

            }
            else
            {
                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);
                if (int.Parse(QueryParams["filter"]) == (int)fransacType.no2a)
                {
                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12); 
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(25);

                }
                else
                {
                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(5);
                    if (int.Parse(QueryParams["filter"]) == (int)fransacType.no2a) { book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(25); } else { book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(7); }
                }
            }
            // GSTN-side widths, skipped for no2a. X to AA, the per-head GSTN amounts, are hidden
            // like J to M, and AB (3B Status) is hidden when ReportId is 2B in any letter case.
            if (int.Parse(QueryParams["filter"]) != (int)fransacType.no2a)
            {
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(8);
                if (int.Parse(QueryParams["filter"]) == (int)fransacType.norecords)
                {
                    book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                    if (ReportId.ToUpper() == "2B") { book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0); }
                    else { book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(10); }
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(15);
                }
                else
                {
                    book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                    if (ReportId.ToUpper() == "2B") { book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0); }
                    else { book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(10); }
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(7);
                }
                // norecords hides the whole difference block AF to AQ. The other layouts hide only
                // AM to AP, the per-head differences, and widen AQ to 30 for the narration.
                if (int.Parse(QueryParams["filter"]) == (int)fransacType.norecords)
                {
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
                }
                else
                {
                    book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(30);
                }
            }
            // Column title row. Each block repeats the period, invoice, POS, date and value
            // headings, so the three blocks line up field by field.
            r4 += 1;
            t4 = "A" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "Sr";
            t4 = "B" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "Status";
            t4 = "C" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "Period";
            t4 = "D" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "Invoice No";
            t4 = "E" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "POS";
            t4 = "F" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            t4 = "G" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            t4 = "H" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            t4 = "I" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "TAX";
            book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            t4 = "J" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "IGST";
            t4 = "K" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "CGST";
            t4 = "L" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "SGST";
            t4 = "M" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "CESS";
            t4 = "N" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "CFS";
            t4 = "O" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "RC";
            t4 = "P" + r4;
            book.Worksheets[sheetno].Cells[t4].Value = "Remark";
            book.Worksheets[sheetno].Range[r4, 1, r4, 16].Interior.Color = ExcelPreparedFrom;
            if (int.Parse(QueryParams["filter"]) != (int)fransacType.no2a)
            {
                t4 = "Q" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "Period";
                t4 = "R" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "Invoice No";
                book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                t4 = "S" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "POS";
                t4 = "T" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "Invoice Date";
                book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                t4 = "U" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "Invoice Value ";
                book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                t4 = "V" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                t4 = "W" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "TAX";
                book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                t4 = "X" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "IGST";
                t4 = "Y" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "CGST";
                t4 = "Z" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "SGST";
                t4 = "AA" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "CESS";
                t4 = "AB" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "3B Status";
                t4 = "AC" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "R1 Date";
                t4 = "AD" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "RC";
                t4 = "AE" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "Remark";
                book.Worksheets[sheetno].Range[r4, 17, r4, 31].Interior.Color = BC51;
                book.Worksheets[sheetno].Range[r4, 17, r4, 31].Font.Color = System.Drawing.Color.White;

                t4 = "AF" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "Period";
                t4 = "AG" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "Invoice No";
                book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                t4 = "AH" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "POS";
                t4 = "AI" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "Invoice Date";
                book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                t4 = "AJ" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "Invoice Value ";
                book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                t4 = "AK" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                t4 = "AL" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "TAX";
                book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                t4 = "AM" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "IGST";
                book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                t4 = "AN" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "CGST";
                book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                t4 = "AO" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "SGST";
                book.Worksheets[sheetno].Cells[t4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                t4 = "AP" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "CESS";
                t4 = "AQ" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = "Remark/Matching Criteria";
                book.Worksheets[sheetno].Range[r4, 32, r4, 43].Interior.Color = BC63;
            }
            // Per-line amounts for the records side, the GSTN side and GSTN minus records. They
            // are zeroed at the start of each line, so a line without a GSTN side keeps its GSTN
            // values at 0.
            decimal CSAMT = 0; decimal samt = 0; decimal camt = 0; decimal iamt = 0; decimal txval = 0; decimal val = 0;
            decimal csamtGSTN = 0; decimal samtGSTN = 0; decimal camtGSTN = 0; decimal iamtGSTN = 0; decimal txvalGSTN = 0; decimal valGSTN = 0;
            decimal DiffCSAMT = 0; decimal DiffSAMT = 0; decimal DiffCAMT = 0; decimal DiffIAMT = 0; decimal DiffTXVL = 0; decimal DiffIVAL = 0;

            book.Worksheets[sheetno].Cells[t4].Font.Bold = true;
            // Wrap and the four outer edges apply to the column title row from A to the last used
            // column; the edge borders outline the range as a whole.
            book.Worksheets[sheetno].Range[r4, 1, r4, TotalColumn].WrapText = true;
            book.Worksheets[sheetno].Cells[r4, 1, r4, TotalColumn].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[r4, 1, r4, TotalColumn].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[r4, 1, r4, TotalColumn].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[r4, 1, r4, TotalColumn].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            r4 += 1;
            // a4 is the serial in column A and restarts at 1 for each party.
            int a4 = 0;
            int rec_NM = 0;
            // Vwds0 still carries the ctin filter here, so ToTable copies only this party's rows.
            // The copy is sorted by idt and then by idtGSTN, which sets the line order.
            System.Data.DataTable val2 = Vwds0.ToTable();
            DataView VwdsF1 = val2.DefaultView;
            DataView Vwds1 = VwdsF1.ToTable().DefaultView;
            Vwds1.Sort = "idt,idtGSTN";
            int Consider2AB;
            // Presence flags for the current line. ConsiderRecords is 1 when the records side has
            // a period, and Consider2AB is 1 when the GSTN side has one. Both must be 1 for the
            // field mismatch flags and the narration.
            int ConsiderRecords = Consider2AB = 0;
            // Values kept from each side for the mismatch test. They are not cleared per line, but
            // the GSTN ones are compared only when Consider2AB is 1, which means they were just
            // read from the current line.
            string spilloverMonthYear = string.Empty, spillOverMonthYearGSTN = string.Empty, spilloverMonthDesc = string.Empty, spilloverMonthDescGSTN = string.Empty, pos = string.Empty, posGSTN = string.Empty, invoiceno = string.Empty, invoicenoGSTN = string.Empty;

            for (rec_NM = 0; rec_NM <= Vwds1.Count - 1; rec_NM++)
            {
                // Overflow test per invoice line; after a new sheet, the line is written there at
                // the row addNewSheet returns.
                if (r4 > MaxRowsPerSheet)
                {
                    sheetno = sheetno + 1;
                    r4 = addNewSheet(ref book, stype, ref sheetno, mpath, nature, ds);
                }
                a4 = a4 + 1;
                t4 = "A" + r4;
                book.Worksheets[sheetno].Cells[t4].Value = a4.ToString();
                CSAMT = 0; samt = 0; camt = 0; iamt = 0; txval = 0; val = 0;
                csamtGSTN = 0; samtGSTN = 0; camtGSTN = 0; iamtGSTN = 0; txvalGSTN = 0; valGSTN = 0;
                DiffCSAMT = 0; DiffSAMT = 0; DiffCAMT = 0; DiffIAMT = 0; DiffTXVL = 0; DiffIVAL = 0;
                TAX = 0; TAXGSTN = 0; DiffTAX = 0;
                // ConsiderRecords is zeroed together with Consider2AB and then set to 1. It falls
                // back to 0 only through the swperiod test below.
                ConsiderRecords = Consider2AB = 0;
                ctcode = "";
                CTCODEValue = "";
                ConsiderRecords = 1;
                // Every field below is read from this row by column name, so a column missing from
                // Tables[1] throws ArgumentException.
                DataRow drsort = Vwds1[rec_NM].Row;

                // A blank or "0" swperiod marks the line as having no records side. Its records
                // columns are still written, and their amounts still enter the totals and the
                // differences.
                if (drsort["swperiod"].ToString().Trim() == "" || drsort["swperiod"].ToString().Trim() == "0") { ConsiderRecords = 0; }
                spilloverMonthYear = drsort["swperiod"].ToString();

                t4 = "C" + r4;
                // C shows getMonthshortFirstThree of swperiod, a comma and source_year, while the
                // raw swperiod is what the mismatch test compares.
                aline = getMonthshortFirstThree(spilloverMonthYear) + "," + drsort["source_year"].ToString();
                print_excelValueMultiplesheet(ref book, t4, aline, 0, false, sheetno);
                t4 = "D" + r4;
                aline = drsort["inum"].ToString();
                invoiceno = aline;
                print_excelValueMultiplesheet(ref book, t4, aline, 0, false, sheetno);
                t4 = "E" + r4;
                // E shows the name returned by gststatenamebygstcode, and the raw pos code is kept
                // for the POS comparison.
                aline = gststatenamebygstcode(drsort["pos"].ToString());
                pos = drsort["pos"].ToString();
                print_excelValueMultiplesheet(ref book, t4, aline, 0, false, sheetno);
                t4 = "F" + r4;
                aline = drsort["idt"].ToString();
                // A non-blank idt is parsed by Convert.ToDateTime under the current culture and
                // printed as dd-MMM-yy; a value that does not parse throws FormatException. The
                // formatted text is what is compared with the GSTN date.
                if (aline.Trim() != "") { aline = Convert.ToDateTime(aline).ToString("dd-MMM-yy"); }
                spilloverMonthDesc = aline;
                print_excelValueMultiplesheet(ref book, t4, aline, 0, false, sheetno);
                t4 = "G" + r4;
                aline = drsort["val"].ToString();
                // Each amount cell receives the raw string, while CDec of the same string feeds
                // the line value and the party total. print_excelValueMultiplesheet gets 1 for
                // amount cells and also for the flag, difference and status cells, and 0 for the
                // other text cells.
                val = CDec(drsort["val"].ToString());
                GrandTotalIVAL += val;
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                t4 = "H" + r4;
                aline = drsort["txval"].ToString();
                txval = CDec(drsort["txval"].ToString());
                GrandTotalTXVL += txval;
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                t4 = "J" + r4;
                aline = drsort["iamt"].ToString();
                iamt = CDec(drsort["iamt"].ToString());
                GrandTotalIAMT += iamt;
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                t4 = "K" + r4;
                aline = drsort["camt"].ToString();
                camt = CDec(drsort["camt"].ToString());
                GrandTotalCAMT += camt;
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                t4 = "L" + r4;
                aline = drsort["samt"].ToString();
                samt = CDec(drsort["samt"].ToString());
                GrandTotalSAMT += samt;
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                t4 = "M" + r4;
                aline = drsort["csamt"].ToString();
                CSAMT = CDec(drsort["csamt"].ToString());
                GrandTotalCSAmt += CSAMT;
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                TAX = iamt + camt + samt + CSAMT;
                t4 = "I" + r4;
                aline = TAX.ToString();
                GrandTotalTAX += TAX;
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                t4 = "N" + r4;
                // N and O show getYesNo of cfs and rchrg, and P shows the raw remark.
                aline = getYesNo(drsort["cfs"].ToString());
                print_excelValueMultiplesheet(ref book, t4, aline, 0, false, sheetno);
                t4 = "o" + r4;
                aline = getYesNo(drsort["rchrg"].ToString());
                print_excelValueMultiplesheet(ref book, t4, aline, 0, false, sheetno);
                t4 = "P" + r4;
                aline = drsort["remark"].ToString();
                print_excelValueMultiplesheet(ref book, t4, aline, 0, false, sheetno);
                // Records-side description; the GSTN block replaces it when a GSTN side exists.
                CTCODEValue = drsort["matchlevel_desc"].ToString();
                //----------------------- GSTR-2A
                if (int.Parse(QueryParams["filter"]) != (int)fransacType.no2a)
                {
                    // Consider2AB and an_row are set before the presence test, so a line without a
                    // GSTN side still puts its difference and status cells on r4.
                    Consider2AB = 0;
                    an_row = r4;
                    // The GSTN side counts as present when swperiodGSTN is non-empty; unlike the
                    // records test, "0" is not treated as absent here.
                    if (drsort["swperiodGSTN"].ToString() != "")
                    {
                        an_row = r4;
                        Consider2AB = 1;
                        spillOverMonthYearGSTN = drsort["swperiodGSTN"].ToString();
                        t4 = "Q" + r4;
                        aline = getMonthshortFirstThree(spillOverMonthYearGSTN) + "," + drsort["source_yearGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, t4, aline, 0, false, sheetno);
                        t4 = "R" + r4;
                        aline = drsort["inumGSTN"].ToString();
                        invoicenoGSTN = aline;
                        print_excelValueMultiplesheet(ref book, t4, aline, 0, false, sheetno);
                        t4 = "S" + r4;
                        aline = gststatenamebygstcode(drsort["posGSTN"].ToString());
                        posGSTN = drsort["posGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, t4, aline, 0, false, sheetno);
                        t4 = "T" + r4;
                        aline = drsort["idtGSTN"].ToString();
                        if (aline.Trim() != "") { aline = Convert.ToDateTime(aline).ToString("dd-MMM-yy"); }
                        spilloverMonthDescGSTN = aline;
                        print_excelValueMultiplesheet(ref book, t4, aline, 0, false, sheetno);
                        t4 = "U" + r4;
                        aline = drsort["valGSTN"].ToString();
                        valGSTN = CDec(drsort["valGSTN"].ToString());
                        GrandTotalIVALGSTN += CDec(drsort["valGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                        t4 = "V" + r4;
                        aline = drsort["txvalGSTN"].ToString();
                        txvalGSTN = CDec(drsort["txvalGSTN"].ToString());
                        GrandTotalTXVLGSTN += CDec(drsort["txvalGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                        t4 = "X" + r4;
                        aline = drsort["iamtGSTN"].ToString();
                        iamtGSTN = CDec(drsort["iamtGSTN"].ToString());
                        GrandTotalIAMTGSTN += iamtGSTN;
                        print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                        t4 = "Y" + r4;
                        aline = drsort["camtGSTN"].ToString();
                        camtGSTN = CDec(drsort["camtGSTN"].ToString());
                        GrandTotalCAMTGSTN += camtGSTN;
                        print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                        t4 = "Z" + r4;
                        aline = drsort["samtGSTN"].ToString();
                        samtGSTN = CDec(drsort["samtGSTN"].ToString());
                        GrandTotalSAMTGSTN += samtGSTN;
                        print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                        t4 = "AA" + r4;
                        aline = drsort["csamtGSTN"].ToString();
                        csamtGSTN = CDec(drsort["csamtGSTN"].ToString());
                        GrandTotalCSAmtGSTN += csamtGSTN;
                        print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                        // GSTN tax total for W, summed the same way as TAX.
                        TAXGSTN = iamtGSTN + camtGSTN + samtGSTN + csamtGSTN;
                        t4 = "W" + r4;
                        aline = TAXGSTN.ToString();
                        GrandTotalTAXGSTN += TAXGSTN;
                        print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                        t4 = "AB" + r4;
                        // AB shows get3BSTATUS of cfs3BGSTN, AC the raw fldtr1GSTN text, and AD
                        // getYesNo of rchrgGSTN.
                        aline = get3BSTATUS(drsort["cfs3BGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, t4, aline, 0, false, sheetno);
                        t4 = "AC" + r4;
                        aline = drsort["fldtr1GSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, t4, aline, 0, false, sheetno);
                        t4 = "AD" + r4;
                        aline = getYesNo(drsort["rchrgGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, t4, aline, 0, false, sheetno);
                        t4 = "AE" + r4;
                        aline = drsort["remarkGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, t4, aline, 0, false, sheetno);
                        // With a GSTN side present, its description and match level replace the
                        // records ones for the status, difference and narration steps.
                        CTCODEValue = drsort["matchlevel_descGSTN"].ToString();
                        ctcode = drsort["matchlevelGSTN"].ToString();
                        book.Worksheets[sheetno].Range[r4, 17, r4, 31].Interior.Color = BC62;
                    }
                }
                // These fills are applied on every line, whether or not a GSTN side exists.
                book.Worksheets[sheetno].Range[r4, 1, r4, 16].Interior.Color = BC61;
                book.Worksheets[sheetno].Range[r4, 17, r4, 31].Interior.Color = BC62;
                // Differences are GSTN minus records and are computed for every line, even when
                // one side is absent and its values are 0. Example: val 1000 and valGSTN 1180 give
                // DiffIVAL 180, and the same line without a GSTN side gives -1000. Under no2a they
                // are never written.
                DiffTAX = TAXGSTN - TAX;
                DiffIVAL = valGSTN - val;
                DiffTXVL = txvalGSTN - txval;
                DiffIAMT = iamtGSTN - iamt;
                DiffCAMT = camtGSTN - camt;
                DiffSAMT = samtGSTN - samt;
                DiffCSAMT = csamtGSTN - CSAMT;
                //'----difference calculation below
                if (int.Parse(QueryParams["filter"]) != (int)fransacType.no2a)
                {
                    // The flags in AF to AI need both sides present and a description other than
                    // "ok". Each test is an exact, case-sensitive string comparison of the period
                    // code, invoice number, POS code and formatted date. For example, inum "A/12"
                    // against inumGSTN "a/12" prints "Mismatch" in AG, while equal values leave
                    // the cell empty.
                    if (Consider2AB > 0 && ConsiderRecords > 0 && CTCODEValue.Trim().Trim().ToLower() != "ok")
                    {
                        if (spillOverMonthYearGSTN == spilloverMonthYear) { aline = ""; } else { aline = "Mismatch"; }
                        t4 = "Af" + an_row;
                        print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                        if (invoicenoGSTN == invoiceno) { aline = ""; } else { aline = "Mismatch"; }
                        t4 = "AG" + an_row;
                        print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                        if (posGSTN == pos) { aline = ""; } else { aline = "Mismatch"; }
                        t4 = "AH" + an_row;
                        print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                        if (spilloverMonthDescGSTN == spilloverMonthDesc) { aline = ""; } else { aline = "Mismatch"; }
                        t4 = "AI" + an_row;
                        print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                    }
                    else
                    {
                        // Otherwise the four flag cells are written empty; r4 equals an_row at
                        // this point, so it is the same row.
                        aline = "";
                        t4 = "AF" + r4;
                        print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                        t4 = "AG" + r4;
                        print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                        t4 = "AH" + r4;
                        print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                        t4 = "AI" + r4;
                        print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                    }
                    // Each amount difference is printed, and added to its party total, only when
                    // the description is not "ok" and the difference is non-zero. The difference
                    // totals therefore sum only the figures shown: a line marked ok with a 5.00
                    // gap shows nothing and adds nothing.
                    t4 = "AJ" + an_row;
                    if (CTCODEValue.Trim().Trim().ToLower() != "ok" && DiffIVAL != 0)
                    {
                        GrandTotalDIFFE += DiffIVAL;
                        aline = DiffIVAL.ToString();
                    }
                    else { aline = ""; }
                    print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                    t4 = "AK" + an_row;
                    if (CTCODEValue.Trim().Trim().ToLower() != "ok" && DiffTXVL != 0)
                    {
                        aline = DiffTXVL.ToString();
                        GrandTotalDIFFETXVL += DiffTXVL;
                    }
                    else { aline = ""; }
                    print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                    t4 = "AL" + an_row;
                    if (CTCODEValue.Trim().Trim().ToLower() != "ok" && DiffTAX != 0)
                    {
                        aline = DiffTAX.ToString();
                        GrandTotalDIFFETAX += DiffTAX;
                    }
                    else
                        aline = "";
                    print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                    t4 = "AM" + an_row;
                    if (CTCODEValue.Trim().Trim().ToLower() != "ok" && DiffIAMT != 0)
                    {
                        aline = DiffIAMT.ToString();
                        GrandTotalDIFFEIAMT += DiffIAMT;
                    }
                    else { aline = ""; }
                    print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                    t4 = "AN" + an_row;
                    if (CTCODEValue.Trim().Trim().ToLower() != "ok" && DiffCAMT != 0)
                    {
                        aline = DiffCAMT.ToString();
                        GrandTotalDIFFECAMT += DiffCAMT;
                    }
                    else
                    {
                        aline = "";
                    }
                    print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                    t4 = "AO" + an_row;
                    if (CTCODEValue.Trim().Trim().ToLower() != "ok" && DiffSAMT != 0)
                    {
                        aline = DiffSAMT.ToString();
                        GrandTotalDIFFESAMT += DiffSAMT;
                    }
                    else
                    {
                        aline = "";
                    }
                    print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                    t4 = "AP" + an_row;
                    if (CTCODEValue.Trim().Trim().ToLower() != "ok" && DiffCSAMT != 0)
                    {
                        aline = DiffCSAMT.ToString();
                        GrandTotalDIFFECSAMT += DiffCSAMT;
                    }
                    else { aline = ""; }
                    print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                    //---------------NARRATION COLUMN
                    t4 = "AQ" + an_row;
                    aline = "";
                    // The narration is filled only when both sides are present, the row is not
                    // "ok" and ctcode is non-empty. ctcode is reset to empty at the start of every
                    // row and takes the portal side's match level.
                    if (Consider2AB > 0 && ConsiderRecords > 0 && CTCODEValue.Trim().Trim().ToLower() != "ok" && ctcode.Trim() != "") { aline = fnMatchLevelText(ctcode); }
                    print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                    //'--Status
                    t4 = "B" + an_row;
                    // B gets GetStatusF of the final description and both presence flags. It is
                    // written only outside no2a, so in that layout column B stays empty.
                    aline = GetStatusF(CTCODEValue, Consider2AB, ConsiderRecords);
                    print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                    // The whole difference block of the line, AF to AQ, gets red text on BC64,
                    // including cells left empty.
                    book.Worksheets[sheetno].Range[an_row, 32, an_row, 43].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Range[an_row, 32, an_row, 43].Interior.Color = BC64;
                }
                // Next line; after the last one, r4 points at the row just below it, which becomes
                // the totals line.
                r4 += 1;
            }
            // Party totals line, with no blank row before it. "####0.00" gives no grouping, at
            // least one integer digit and exactly two decimals: 1234.5 prints "1234.50", 0 prints
            // "0.00" and -3 prints "-3.00". The records totals always print, each cell filled in
            // BC65.
            t4 = "G" + r4;
            aline = GrandTotalIVAL.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
            t4 = "H" + r4;
            aline = GrandTotalTXVL.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
            t4 = "I" + r4;
            aline = GrandTotalTAX.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
            t4 = "J" + r4;
            aline = GrandTotalIAMT.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
            t4 = "K" + r4;
            aline = GrandTotalCAMT.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
            t4 = "L" + r4;
            aline = GrandTotalSAMT.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
            t4 = "M" + r4;
            aline = GrandTotalCSAmt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
            // GSTN totals and difference totals print only outside no2a, and the difference totals
            // hold only the differences that were shown on the lines.
            if (int.Parse(QueryParams["filter"]) != (int)fransacType.no2a)
            {
                t4 = "U" + r4;
                aline = GrandTotalIVALGSTN.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
                t4 = "V" + r4;
                aline = GrandTotalTXVLGSTN.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
                t4 = "W" + r4;
                aline = GrandTotalTAXGSTN.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
                t4 = "X" + r4;
                aline = GrandTotalIAMTGSTN.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
                t4 = "y" + r4;
                aline = GrandTotalCAMTGSTN.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
                t4 = "z" + r4;
                aline = GrandTotalSAMTGSTN.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
                t4 = "aa" + r4;
                aline = GrandTotalCSAmtGSTN.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;

                t4 = "Aj" + r4;
                aline = GrandTotalDIFFE.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
                t4 = "AK" + r4;
                aline = GrandTotalDIFFETXVL.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
                t4 = "AL" + r4;
                aline = GrandTotalDIFFETAX.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
                t4 = "AM" + r4;
                aline = GrandTotalDIFFEIAMT.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
                t4 = "AN" + r4;
                aline = GrandTotalDIFFECAMT.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
                t4 = "AO" + r4;
                aline = GrandTotalDIFFESAMT.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
                t4 = "AP" + r4;
                aline = GrandTotalDIFFECSAMT.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, t4, aline, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[t4].Interior.Color = BC65;
            }
            // Moves past the totals line; the next party adds two more rows before its banner.
            r4 += 1;
        }
        // MaxRowINvv gets the first row after the last totals line on the current sheet, or 3 when
        // there were no parties.
        MaxRowINvv = r4;
    }


}
