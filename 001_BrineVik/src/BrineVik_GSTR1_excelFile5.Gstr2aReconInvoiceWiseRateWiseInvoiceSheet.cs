/*
 * Builds one worksheet of a GSTR-2A or GSTR-2B reconciliation workbook at invoice-and-rate level.
 * It lays out three column blocks side by side: the taxpayer's records in E–S, the GSTN-side
 * figures in T–AI, and their differences in AJ–AU. Query parameters decide the heading, the
 * visible columns and which of two data paths runs. A prepared table, when one is built, is copied
 * row by row and the method returns. Otherwise each distinct ctin in ds.Tables[0] selects its rows
 * from ds.Tables[1], and every row is written, compared and added into running totals that end in
 * a yellow totals row. book and sheetno are shared by reference with addNewSheet22, which
 * continues output on a new sheet once the 60000-row cap is passed.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web;
using NativeExcel;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{

    /// <summary>
    /// book and sheetno are passed by reference because a long report can move to a further sheet
    /// partway through. stype becomes the sheet name. nature and ds are passed on unchanged to
    /// addNewSheet22. ds.Tables[0] supplies the list of party ctin values. ds.Tables[1] supplies
    /// one row per invoice line, with the records fields and the GSTN-suffixed fields in the same
    /// row.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format22Detailratewise(ref IWorkbook book, string stype, ref int sheetno, string nature, DataSet ds)
    {
        // An absent consiflag parameter leaves the flag empty, which selects the party loop below.
        string consiflag = "";
        if (QueryParams["consiflag"] != null) consiflag = QueryParams["consiflag"].ToString();
        DataTable dtdata2Consiflag = null;
        // The prepared table is built only when ReportId, upper-cased, is "2B" and consiflag is
        // "1". A non-null table later sends control into the copy loop, which returns before the
        // party loop and the totals row.
        if (ReportId.ToUpper() == "2B" && (consiflag == "1")) dtdata2Consiflag = this.get_GSTR_2A_Recon_partywise_Format22DetailCSV(ds, true);

        // This is the row cap per sheet. Before a row is written, a row index above 60000 moves
        // output to a new sheet, so 60000 is the last data row a sheet can hold.
        int nrws = 60000;
        int lastrow = 0;
        string matchlevel = "";
        // int.Parse throws when year or period is missing or not numeric, and no default applies.
        // finy is the first year of the financial year shown in row 1: a finy of Y prints
        // "F.Y.:Y-(Y+1)". fp equal to 0 selects the whole-year form of the month text below.
        int finy = int.Parse(QueryParams["year"]);
        int fp = int.Parse(QueryParams["period"]);
        string pctin = "";
        string partyname = "";
        string heading = "GSTR-2A Reconciliation Details";
        // This comparison is case-sensitive, while the prepared-table check above upper-cases
        // ReportId first.
        if (ReportId == "2B") heading = "GSTR-2B Reconciliation Details";
        string filterdesc = "";
        // Filter codes: 1 is Partly Matched, 2 is Matched, 5 is UnMatched, 3 is not present on the
        // GSTN side, and 4 is not present in records. Any other code leaves filterdesc empty, so
        // the heading gets no bracketed suffix. The same code later hides blocks: 3 hides the GSTN
        // and Difference blocks, and 4 hides the records and Difference blocks.
        if (int.Parse(QueryParams["filter"]) == 1) filterdesc = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) filterdesc = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) filterdesc = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
        {
            filterdesc = "Not in GSTR-2A";
            if (ReportId == "2B") filterdesc = "Not in GSTR-2B";
        }

        if (int.Parse(QueryParams["filter"]) == 4) filterdesc = "Not in Records";

        // With filter 2 and ReportId "2B", the heading becomes "GSTR-2B Reconciliation Details
        // (Matched)" before the month text is added.
        if (filterdesc.Trim() != "") heading = heading + " (" + filterdesc + ")";

        // A nonzero period names that single month through Return_MonName. A pFrom/pTo range, when
        // sent, replaces it with "from-to" month names.
        if (fp != 0)
        {
            GstReporting.clspcommon objclspcommon = new GstReporting.clspcommon();
            int pFrom = 0;
            int pto = 0;
            // The literal text "undefined" is treated like an absent parameter and leaves the
            // bound at 0. The range form is used when either bound is nonzero, so a single bound
            // passes 0 as the other month to the name lookup.
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") pFrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") pto = int.Parse(QueryParams["pTo"]);
            if (pFrom == 0 && pto == 0) heading = heading + "  Month : " + objclspcommon.Return_MonName(fp);
            else heading = heading + "  Month : " + objclspcommon.Return_MonName(pFrom) + "-" + objclspcommon.Return_MonName(pto);
        }
        else
        {

            // The whole-year case (period 0) re-reads the same optional range bounds, with the
            // same "undefined" handling.
            int pFrom = 0;
            int pto = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") pFrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") pto = int.Parse(QueryParams["pTo"]);
            // For a 2A report a range is shown as short month names from getMonthshortFirstThree,
            // or "All" when no range is sent. A 2B report always shows "All" whatever pFrom and
            // pTo hold.
            if (ReportId != "2B")
            {
                if (pFrom == 0 && pto == 0) heading = heading + "  Month : All";
                else heading = heading + "  Month : " + this.getMonthshortFirstThree(pFrom.ToString()) + " - " + this.getMonthshortFirstThree(pto.ToString());
            }
            else heading = heading + "  Month : All";
        }

        // NowColumns2 is the last column touched by the title merge, header wrap and header
        // borders. 47 is AU (A=1 … Z=26, AA=27, AU=47), which covers all three blocks. Filter 3
        // lowers it to 19 (S) because only the records block stays visible.
        int NowColumns2;
        NowColumns2 = 47;
        if (int.Parse(QueryParams["filter"]) == 3) NowColumns2 = 19;
        decimal RowTax = 0;
        decimal RowTax2b = 0;
        decimal Diff = 0;
        string data = "";


        // A sheet is appended, but every write below goes to book.Worksheets[sheetno]. The
        // caller's sheetno must therefore index the sheet meant for this output.
        book.Worksheets.Add();
        int rwcnt = 1;
        string colno = "";
        colno = "A" + rwcnt.ToString();
        string matchdesc = "";

        EvraNia.Coffice objcoffice = new EvraNia.Coffice();
        // The client row for sCodeNo supplies the Name and GSTIN fields. The indexer throws if
        // either field is missing from the returned row.
        DataRow drw = objcoffice.GetClientDetailDro("Name", sCodeNo, 0);
        string clntname = drw["Name"].ToString();
        string clntgstin = drw["GSTIN"].ToString();
        string strfinyear = "F.Y.:" + finy.ToString() + "-" + Convert.ToString(finy + 1);

        // Row 1 text takes the form "Name (GSTIN) (F.Y.:Y-(Y+1))".
        clntname = clntname + " (" + clntgstin + ") (" + strfinyear + ")";
        book.Worksheets[sheetno].Name = stype;

        // Fonts are set on the whole Cells collection, so every later cell on the sheet starts as
        // Arial 9. The repeated assignments before each heading set the same values again.
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[colno].Value = clntname;
        book.Worksheets[sheetno].Cells[colno].Font.Bold = true;
        // The client line is merged across the full width in use: 47 columns normally, or 19 for
        // filter 3.
        book.Worksheets[sheetno].Range[1, 1, 1, NowColumns2].Merge();

        rwcnt++;
        // For filter 4, columns A–S get zero width below, so the heading moves to Q2 and is merged
        // over Q–AB (17 to 28). Part of that merge covers T–AB, which stay visible. Every other
        // filter puts the heading in A2, merged over A–J.
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            colno = "A" + rwcnt.ToString();

            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[colno].Value = heading;
            book.Worksheets[sheetno].Cells[colno].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else
        {
            colno = "Q" + rwcnt.ToString();

            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[colno].Value = heading;
            book.Worksheets[sheetno].Cells[colno].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 17, 2, 28].Merge();

        }

        // This increment and the one after the colour setup leave row 3 empty. The block band is
        // row 4, the column headers are row 5, and data starts at row 6.
        rwcnt++;

        //color
        System.Drawing.Color clr1 = ColHeadingGrid;
        // Fills used below: clr2 gray for records data cells, apper2a2b dark blue for the A–D band
        // and the GSTN headers, and clr5 light blue for party and GSTN data cells. clr1 fills the
        // records header, clr6 the Difference header, and nowdiff light yellow the difference
        // data.
        System.Drawing.Color clr2 = System.Drawing.Color.FromArgb(242, 242, 242); // gray
        System.Drawing.Color apper2a2b = System.Drawing.Color.FromArgb(47, 117, 181); // dark blue
        System.Drawing.Color clr5 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");


        rwcnt++;

        // Band row: A–D is an empty dark-blue merge over the Sr/Status/Party/GSTIN columns. E–S is
        // "As per Records", T–AI carries the label from getAsper2a2b, and AJ–AU is "Difference".
        // These spans (1–4, 5–19, 20–35, 36–47) must match the header and data columns written
        // later.
        colno = "A" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "";
        book.Worksheets[sheetno].Cells[colno].Font.Bold = true;
        book.Worksheets[sheetno].Range[rwcnt, 1, rwcnt, 4].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rwcnt, 1, rwcnt, 4].Merge();
        book.Worksheets[sheetno].Range[rwcnt, 1, rwcnt, 4].Interior.Color = apper2a2b;
        book.Worksheets[sheetno].Range[rwcnt, 1, rwcnt, 4].Font.Color = Color.White;

        colno = "E" + rwcnt.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[colno].Value = "As per Records";
        book.Worksheets[sheetno].Cells[colno].Font.Bold = true;
        book.Worksheets[sheetno].Range[rwcnt, 5, rwcnt, 19].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rwcnt, 5, rwcnt, 19].Merge();
        book.Worksheets[sheetno].Range[rwcnt, 5, rwcnt, 19].Interior.Color = clr1;

        colno = "T" + rwcnt.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[colno].Value = this.getAsper2a2b();
        book.Worksheets[sheetno].Cells[colno].Font.Bold = true;
        book.Worksheets[sheetno].Range[rwcnt, 20, rwcnt, 35].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rwcnt, 20, rwcnt, 35].Merge();


        book.Worksheets[sheetno].Range[rwcnt, 20, rwcnt, 35].Interior.Color = apper2a2b;
        book.Worksheets[sheetno].Range[rwcnt, 20, rwcnt, 35].Font.Color = Color.White;


        // clr6 fills the Difference band and header. nowdiff fills every data row's difference
        // cells, together with a red font.
        System.Drawing.Color clr6 = System.Drawing.Color.FromArgb(248, 203, 173);
        System.Drawing.Color nowdiff = System.Drawing.Color.LightYellow;


        colno = "AJ" + rwcnt.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[colno].Value = "Difference";
        book.Worksheets[sheetno].Range[rwcnt, 36, rwcnt, 47].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[colno].Font.Bold = true;
        book.Worksheets[sheetno].Range[rwcnt, 36, rwcnt, 47].Merge();
        book.Worksheets[sheetno].Range[rwcnt, 36, rwcnt, 47].Interior.Color = clr6;

        // Widths are set through row-1 cells but apply to whole columns, and a width of 0 hides a
        // column. Filter 4 hides every records column A–S, so only the GSTN block shows.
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
            book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(0);
        }
        else
        {

            // Outside filter 4, A, B and E get fixed narrow widths. Filter 3 widens Party (C) to
            // 40 and GSTIN (D) to 17, since these columns carry the sheet. In both layouts M–P
            // (IGST, CGST, SGST, CESS) get zero width: their values are still written and summed,
            // but only the combined TAX column L shows.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["e1"].ColumnWidth = Convert.ToDouble(8);
            if (int.Parse(QueryParams["filter"]) == 3)
            {
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(40);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(17);
                book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(15);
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
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(7);
            }
        }

        // The GSTN block is shown for every filter except 3. Its component columns AB–AE are
        // hidden just like M–P, leaving AA as the visible tax total. AF (3B Status) is hidden for
        // 2B reports only.
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0);
            if (ReportId.ToUpper() == "2B") book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(0);
            else book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(7);
            // Filter 4 also hides the whole Difference block. Otherwise AJ–AP and the AU remark
            // column (width 30) show, and the AQ–AT component differences are hidden.
            if (int.Parse(QueryParams["filter"]) == 4)
            {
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
                book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AU1"].ColumnWidth = Convert.ToDouble(0);
            }
            else
            {
                book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AU1"].ColumnWidth = Convert.ToDouble(30);
            }
        }
        else
        {
            // Filter 3 hides every column from T to AU. The party loop still writes GSTN and
            // difference values there, but they are not visible.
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
            book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AU1"].ColumnWidth = Convert.ToDouble(0);
        }

        // Header row. Each letter here must match the letter used by the data writes below. The
        // records block runs from Period in E through Remark in S.
        rwcnt++;

        colno = "A" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Sr";

        colno = "B" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Status";


        colno = "C" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Party";
        colno = "D" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "GSTIN";
        colno = "E" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Period";
        colno = "F" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Invoice No";
        colno = "G" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "POS";
        colno = "H" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "I" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "J" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "K" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Rate";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "L" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "TAX";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "M" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "IGST";
        colno = "N" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "CGST";
        colno = "O" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "SGST";
        colno = "P" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "CESS";
        colno = "Q" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "CFS";
        colno = "R" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "RC";
        colno = "S" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Remark";


        // The header row uses the same fills as the band row for A–D and E–S.
        book.Worksheets[sheetno].Range[rwcnt, 1, rwcnt, 4].Interior.Color = apper2a2b;
        book.Worksheets[sheetno].Range[rwcnt, 1, rwcnt, 4].Font.Color = Color.White;
        book.Worksheets[sheetno].Range[rwcnt, 5, rwcnt, 19].Interior.Color = clr1;


        // The GSTN header repeats the records fields without Party, GSTIN and CFS. It adds "3B
        // Status" in AF and "R1 Date" in AG, which makes the block 16 columns wide (T to AI).
        colno = "T" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Period"; ;
        colno = "U" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "V" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "POS";
        colno = "W" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "X" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "Y" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "Z" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Rate";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "AA" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "TAX";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "ab" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "IGST";
        colno = "AC" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "CGST";
        colno = "AD" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "SGST";
        colno = "AE" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "CESS";
        colno = "AF" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "3B Status";
        colno = "AG" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "R1 Date";
        colno = "AH" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "RC";
        colno = "AI" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Remark";

        book.Worksheets[sheetno].Range[rwcnt, 20, rwcnt, 35].Interior.Color = apper2a2b;
        book.Worksheets[sheetno].Range[rwcnt, 20, rwcnt, 35].Font.Color = Color.White;


        // The Difference header has no Rate column, so this block is 12 columns (AJ to AU). Its
        // TAX column is AP, while the GSTN TAX column is AA.
        colno = "AJ" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Period"; ;
        colno = "AK" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "AL" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "POS";
        colno = "AM" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "AN" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "AO" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "AP" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "TAX";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "AQ" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "IGST";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "AR" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "CGST";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "AS" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "SGST";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        colno = "AT" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "CESS";
        colno = "AU" + rwcnt.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Remark/Matching Criteria";

        book.Worksheets[sheetno].Range[rwcnt, 36, rwcnt, 47].Interior.Color = clr6;

        // Per-row amounts come in three groups: records side (Cess … Invval), GSTN side (itc_*)
        // and GSTN-minus-records (Diffitc_*). All are reset at the start of each data row, so a
        // row without GSTN data keeps every itc_* at 0.
        decimal Cess = 0;
        decimal Sgst = 0;
        decimal Cgst = 0;
        decimal Igst = 0;
        decimal Txval = 0;
        decimal Invval = 0;

        decimal itc_Cess = 0;
        decimal itc_Sgst = 0;
        decimal itc_Cgst = 0;
        decimal itc_Igst = 0;
        decimal itc_Txval = 0;
        decimal itc_Invval = 0;

        decimal Diffitc_Cess = 0;
        decimal Diffitc_Sgst = 0;
        decimal Diffitc_Cgst = 0;
        decimal Diffitc_Igst = 0;
        decimal Diffitc_Txval = 0;
        decimal Diffitc_Invval = 0;
        // colno still addresses AU on the header row, so only the "Remark/Matching Criteria"
        // header is made bold here.
        book.Worksheets[sheetno].Cells[colno].Font.Bold = true;
        book.Worksheets[sheetno].Range[rwcnt, 1, rwcnt, NowColumns2].WrapText = true;

        // The four edge borders frame the header row as one block from A to the last used column,
        // not each cell.
        book.Worksheets[sheetno].Cells[rwcnt, 1, rwcnt, NowColumns2].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

        book.Worksheets[sheetno].Cells[rwcnt, 1, rwcnt, NowColumns2].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rwcnt, 1, rwcnt, NowColumns2].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rwcnt, 1, rwcnt, NowColumns2].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        rwcnt++;

        // srno numbers data rows continuously across all parties and any continuation sheets.
        int srno = 0;
        DataView drv = ds.Tables[0].DefaultView;

        DataView view = drv;
        // ToTable(true, "ctin") returns one row per distinct ctin value in ds.Tables[0]. The outer
        // loop walks these, one party at a time.
        DataTable dtctin = view.ToTable(true, "ctin");
        // The default view of ds.Tables[1] is reused for every party; its RowFilter is replaced at
        // the start of each pass.
        DataView drvgstns = (ds.Tables[1]).DefaultView;

        int rctincnt = 0;


        int rcount = dtctin.Rows.Count;
        // Grand totals for the records side (2a suffix) and the GSTN side (2b suffix). They are
        // not reset per party or per sheet, so the totals row covers every data row written by
        // this call.
        decimal Invtotal2a = 0;
        decimal Taxtotal2a = 0;
        decimal Igst2a = 0;
        decimal Cgst2a = 0;
        decimal Sgst2a = 0;
        decimal Cess2a = 0;

        decimal Invtotal2b = 0;
        decimal Taxtotal2b = 0;
        decimal Igst2b = 0;
        decimal Cgst2b = 0;
        decimal Sgst2b = 0;
        decimal Cess2b = 0;
        rctincnt = 0;
        // This is true only when the prepared table was built above, that is for a 2B report with
        // consiflag "1".
        if (consiflag == "1" && dtdata2Consiflag != null)
        {
            rctincnt = 0;
            // Each prepared row becomes one sheet row, read by column name. A name missing from
            // the table makes the DataRow indexer throw. Amount columns go through
            // print_excelValueMultiplesheet with 1 as the fourth argument and text columns with 0.
            for (rctincnt = 0; rctincnt < dtdata2Consiflag.Rows.Count; rctincnt++)
            {
                colno = "A" + rwcnt.ToString();
                // Sr and Status are copied straight into Value here, unlike the other prepared
                // columns, which go through print_excelValueMultiplesheet.
                book.Worksheets[sheetno].Cells[colno].Value = dtdata2Consiflag.Rows[rctincnt]["Sr"].ToString();

                colno = "B" + rwcnt.ToString();
                book.Worksheets[sheetno].Cells[colno].Value = dtdata2Consiflag.Rows[rctincnt]["Status"].ToString();

                colno = "c" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["Party"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                colno = "d" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["GSTIN"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                colno = "e" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["Period"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                colno = "F" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["Invoice No"].ToString();
                // An empty or blank invoice number is replaced by a single space, so the cell
                // receives a one-space string rather than an empty one.
                if (data.Trim() == "") data = " ";
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                colno = "G" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["POS"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                colno = "H" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["Invoice Date"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                colno = "I" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["Invoice Value"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                colno = "j" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["Taxable Value"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                colno = "k" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["Rate"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                colno = "L" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["TAX"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                colno = "M" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["IGST"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                colno = "N" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["CGST"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                colno = "O" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["SGST"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                colno = "P" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["CESS"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);
                colno = "Q" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["CFS"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                colno = "R" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["RC"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                colno = "S" + rwcnt.ToString();
                data = dtdata2Consiflag.Rows[rctincnt]["Remark"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                // In this mode A–S is filled gray, including the party columns, which the party
                // loop fills light blue instead.
                book.Worksheets[sheetno].Range[rwcnt, 1, rwcnt, 19].Interior.Color = clr2;

                // lastrow always equals rwcnt here. It is set so the difference styling below
                // addresses the current row.
                lastrow = rwcnt;

                // With filter 3 the GSTN and difference cells stay empty in this mode, matching
                // the columns hidden above.
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    colno = "T" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["PeriodGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "U" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["Invoice NoGSTN"].ToString();
                    if (data.Trim() == "") data = " ";
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "V" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["POSGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "W" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["Invoice DateGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "X" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["Invoice ValueGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);
                    colno = "y" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["Taxable ValueGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                    colno = "Z" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["RateGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                    colno = "AA" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["TAXGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                    colno = "AB" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["IGSTGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                    colno = "AC" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["CGSTGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                    colno = "AD" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["SGSTGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                    colno = "AE" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["CESSGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                    // AF is written blank in this mode. The mode runs only for 2B, where the AF
                    // column width is 0.
                    colno = "AF" + rwcnt.ToString();
                    data = "";
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "AG" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["R1 DateGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "AH" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["RCGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "AI" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["RemarkGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    // The difference columns are copied as text from the prepared table. Nothing
                    // is recomputed or compared here.
                    colno = "AJ" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["PeriodDiff"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "AK" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["Invoice NoDiff"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "AL" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["POSDiff"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "AM" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["Invoice DateDiff"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "AN" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["Invoice ValueDiff"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);
                    colno = "AO" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["Taxable ValueDiff"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                    colno = "AP" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["TAXDiff"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                    colno = "AQ" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["IGSTDiff"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                    colno = "AR" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["CGSTDiff"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                    colno = "AS" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["SGSTDiff"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                    colno = "AT" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["CESSDiff"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                    colno = "AU" + rwcnt.ToString();
                    data = dtdata2Consiflag.Rows[rctincnt]["RemarkMatch"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    book.Worksheets[sheetno].Range[rwcnt, 20, rwcnt, 35].Interior.Color = clr5;

                    book.Worksheets[sheetno].Range[lastrow, 36, lastrow, 47].Font.Color = Color.Red;
                    book.Worksheets[sheetno].Range[lastrow, 36, lastrow, 47].Interior.Color = nowdiff;
                }
                // This loop has no 60000-row check, so every prepared row goes to the same sheet.
                rwcnt++;

            }
            // Returning here skips the party loop and the yellow totals row.
            return;
        }
        rctincnt = 0;
        // Party loop: the outer level walks the distinct ctin values, and the inner loop writes
        // one sheet row per matching row of ds.Tables[1].
        while (rctincnt < rcount)
        {
            // When the next row index passes 60000, sheetno is advanced and addNewSheet22 prepares
            // the next sheet. It returns the row where data continues, and because it takes
            // sheetno by reference it can adjust that index too.
            if (rwcnt > nrws)
            {
                sheetno = sheetno + 1;
                rwcnt = addNewSheet22(ref book, stype, ref sheetno, nature, ds);

            }

            // The filter keeps only the ds.Tables[1] rows whose ctin equals this party's ctin.
            pctin = dtctin.Rows[rctincnt]["ctin"].ToString();
            drvgstns.RowFilter = "ctin='" + pctin + "'";
            partyname = "";
            // The party name comes from the first matching row's cname. When nothing matches, the
            // name stays empty and the inner loop runs zero times, so the party adds no sheet row.
            if (drvgstns.Count > 0) partyname = drvgstns[0]["cname"].ToString();

            // ToTable() without arguments copies every filtered row, not distinct ones. view2 is
            // therefore a snapshot of all this party's rows that stays fixed while later code
            // runs.
            DataTable dtgstin = drvgstns.ToTable();
            DataView Viewgstin = dtgstin.DefaultView;
            DataTable distinctValues2 = Viewgstin.ToTable();
            DataView view2 = distinctValues2.DefaultView;
            int rgstincnt = 0;
            int gstr2bfound = 0;
            int sccount = 0;

            // The pr* values hold the records-side period, date, POS and invoice number, and the
            // pg* values hold the GSTN-side ones; they feed the mismatch flags. The pg* values are
            // not cleared per row, but they are read only when the current row set them
            // (gstr2bfound is 1).
            string prprd = "";
            string pgprd = "";
            string prinvdt = "";
            string pginvdt = "";
            string prPOS = "";
            string pgPOS = "";
            string prInvno = "";
            string pgInvno = "";

            rgstincnt = 0;
            while (rgstincnt < view2.Count)
            {
                // The same cap is checked before every row, so one party's rows can be split
                // across two sheets.
                if (rwcnt > nrws)
                {
                    sheetno = sheetno + 1;
                    rwcnt = addNewSheet22(ref book, stype, ref sheetno, nature, ds);
                }
                // The serial number is written straight into column A, and the status for column B
                // is written after the comparisons.
                srno = srno + 1;
                colno = "A" + rwcnt.ToString();
                book.Worksheets[sheetno].Cells[colno].Value = srno.ToString();
                Cess = 0;
                Sgst = 0;
                Cgst = 0;
                Igst = 0;
                Txval = 0;
                Invval = 0;

                itc_Cess = 0;
                itc_Sgst = 0;
                itc_Cgst = 0;
                itc_Igst = 0;
                itc_Txval = 0;
                itc_Invval = 0;

                Diffitc_Cess = 0;
                Diffitc_Sgst = 0;
                Diffitc_Cgst = 0;
                Diffitc_Igst = 0;
                Diffitc_Txval = 0;
                Diffitc_Invval = 0;
                // These resets stop a previous row's amounts from reaching this row's differences,
                // which matters most when this row has no GSTN data.
                RowTax = 0;
                RowTax2b = 0;
                Diff = 0;
                gstr2bfound = 0;
                sccount = 0;
                matchlevel = "";
                matchdesc = "";
                DataRow dr1 = view2[rgstincnt].Row;
                // sccount marks whether the records side is present. A swperiod that is empty or
                // "0" means no records entry, and sccount together with gstr2bfound decides the
                // mismatch flags and the status.
                sccount = 1;
                if (dr1["swperiod"].ToString().Trim() == "" || dr1["swperiod"].ToString().Trim() == "0") sccount = 0;

                colno = "c" + rwcnt.ToString();
                data = partyname;
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                colno = "d" + rwcnt.ToString();
                data = pctin;
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                // prprd keeps the raw swperiod for comparison. The cell shows
                // getMonthshortFirstThree of it, then a comma, then source_year.
                prprd = dr1["swperiod"].ToString();
                colno = "e" + rwcnt.ToString();
                data = this.getMonthshortFirstThree(prprd) + "," + dr1["source_year"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);


                colno = "F" + rwcnt.ToString();
                data = dr1["inum"].ToString();
                // prInvno is captured before the blank-to-space substitution, so the comparison
                // uses the raw invoice number.
                prInvno = data;
                if (data.Trim() == "") data = " ";
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                colno = "g" + rwcnt.ToString();
                // Column G shows the state name from gststatenamebygstcode, but prPOS keeps the
                // raw code, so the POS comparison is made on codes.
                data = this.gststatenamebygstcode(dr1["pos"].ToString());
                prPOS = dr1["pos"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                colno = "H" + rwcnt.ToString();
                data = dr1["idt"].ToString();
                // A non-empty date is reformatted as dd-MMM-yy, and Convert.ToDateTime throws on
                // text it cannot parse. prinvdt keeps the formatted text, so dates are compared by
                // day: two times on the same day count as equal.
                if (data.Trim() != "") data = Convert.ToDateTime(data).ToString("dd-MMM-yy");
                prinvdt = data;
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                colno = "I" + rwcnt.ToString();
                data = dr1["val"].ToString();
                // The cell receives the raw text, while CDec converts the same text to a decimal
                // for the row amount and the running total.
                Invval = CDec(dr1["val"].ToString());
                Invtotal2a = Invtotal2a + Invval;
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);


                colno = "J" + rwcnt.ToString();
                data = dr1["txval"].ToString();
                Txval = CDec(dr1["txval"].ToString());
                Taxtotal2a = Taxtotal2a + Txval;
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);


                // Rate is shown only. It is neither summed nor differenced, and the Difference
                // block has no Rate column.
                colno = "K" + rwcnt.ToString();
                data = dr1["rate"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);


                colno = "M" + rwcnt.ToString();
                data = dr1["iamt"].ToString();
                Igst = CDec(dr1["iamt"].ToString());
                Igst2a = Igst2a + Igst;
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                colno = "N" + rwcnt.ToString();
                data = dr1["camt"].ToString();
                Cgst = CDec(dr1["camt"].ToString());
                Cgst2a = Cgst2a + Cgst;
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                colno = "O" + rwcnt.ToString();
                data = dr1["samt"].ToString();
                Sgst = CDec(dr1["samt"].ToString());
                Sgst2a = Sgst2a + Sgst;
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);


                colno = "P" + rwcnt.ToString();
                data = dr1["csamt"].ToString();
                Cess = CDec(dr1["csamt"].ToString());
                Cess2a = Cess2a + Cess;
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                // TAX (L) is computed rather than read from the row. For example, iamt 0, camt 90,
                // samt 90 and csamt 0 give 180. It is written after M–P because it needs all four.
                RowTax = Igst + Cgst + Sgst + Cess;

                colno = "L" + rwcnt.ToString();
                data = RowTax.ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                // getYesNo turns the CFS and rchrg values into the text shown in Q and R.
                colno = "Q" + rwcnt.ToString();
                data = this.getYesNo(dr1["CFS"].ToString());
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);


                colno = "R" + rwcnt.ToString();
                data = this.getYesNo(dr1["rchrg"].ToString());
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                colno = "S" + rwcnt.ToString();
                data = dr1["remark"].ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                matchdesc = dr1["matchlevel_desc"].ToString();

                // A–D is filled light blue and the records fields E–S gray.
                book.Worksheets[sheetno].Range[rwcnt, 1, rwcnt, 4].Interior.Color = clr5;
                book.Worksheets[sheetno].Range[rwcnt, 5, rwcnt, 19].Interior.Color = clr2;
                // Clearing these here means the records-side matchlevel_desc read above never
                // reaches the status or remark. Only the GSTN-side match fields, set in the block
                // below, are used, and both stay empty when this row has no GSTN side.
                matchlevel = "";
                matchdesc = "";
                gstr2bfound = 0;
                // lastrow is the row for the difference, mismatch and status writes that follow.
                // On this path it always equals rwcnt.
                lastrow = rwcnt;
                // The GSTN side counts as present when swperiodGSTN is non-empty. Otherwise T–AI
                // stay blank and every itc_* stays 0, so each difference is the negative of the
                // records figure: a records val of 1180 gives -1180 in AN.
                if (dr1["swperiodGSTN"].ToString() != "")
                {
                    gstr2bfound = 1;
                    lastrow = rwcnt;
                    pgprd = dr1["swperiodGSTN"].ToString();
                    colno = "T" + rwcnt.ToString();
                    // The GSTN period, invoice number, POS and date follow the same rules as the
                    // records side. Raw values go into pg* for comparison, while the cells show
                    // the formatted text.
                    data = this.getMonthshortFirstThree(pgprd) + "," + dr1["source_yearGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "U" + rwcnt.ToString();
                    data = dr1["inumGSTN"].ToString();
                    pgInvno = data;
                    if (data.Trim() == "") data = " ";
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "V" + rwcnt.ToString();
                    data = this.gststatenamebygstcode(dr1["posGSTN"].ToString());
                    pgPOS = dr1["posGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "W" + rwcnt.ToString();
                    data = dr1["idtGSTN"].ToString();
                    if (data.Trim() != "") data = Convert.ToDateTime(data).ToString("dd-MMM-yy");
                    pginvdt = data;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "X" + rwcnt.ToString();
                    data = dr1["valGSTN"].ToString();
                    // Each GSTN amount is converted by CDec and added to its 2b running total, in
                    // the same way as the records side.
                    itc_Invval = CDec(dr1["valGSTN"].ToString());
                    Invtotal2b = Invtotal2b + itc_Invval;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                    colno = "Y" + rwcnt.ToString();
                    data = dr1["txvalGSTN"].ToString();
                    itc_Txval = CDec(dr1["txvalGSTN"].ToString());
                    Taxtotal2b = Taxtotal2b + itc_Txval;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);


                    colno = "Z" + rwcnt.ToString();
                    data = dr1["rateGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);


                    colno = "AB" + rwcnt.ToString();
                    data = dr1["iamtGSTN"].ToString();
                    itc_Igst = CDec(dr1["iamtGSTN"].ToString());
                    Igst2b = Igst2b + itc_Igst;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);


                    colno = "AC" + rwcnt.ToString();
                    data = dr1["camtGSTN"].ToString();
                    itc_Cgst = CDec(dr1["camtGSTN"].ToString());
                    Cgst2b = Cgst2b + itc_Cgst;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);


                    colno = "AD" + rwcnt.ToString();
                    data = dr1["samtGSTN"].ToString();
                    itc_Sgst = CDec(dr1["samtGSTN"].ToString());
                    Sgst2b = Sgst2b + itc_Sgst;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);


                    colno = "AE" + rwcnt.ToString();
                    data = dr1["csamtGSTN"].ToString();
                    itc_Cess = CDec(dr1["csamtGSTN"].ToString());
                    Cess2b = Cess2b + itc_Cess;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);


                    // The GSTN TAX (AA) is built the same way as L: itc_Igst 180 with the other
                    // parts 0 gives 180.
                    RowTax2b = itc_Igst + itc_Cgst + itc_Sgst + itc_Cess;

                    colno = "AA" + rwcnt.ToString();
                    data = RowTax2b.ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                    colno = "AF" + rwcnt.ToString();
                    // AF shows get3BSTATUS of cfs3BGSTN. AG shows fldtr1GSTN exactly as stored,
                    // without date formatting.
                    data = this.get3BSTATUS(dr1["cfs3BGSTN"].ToString());
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "AG" + rwcnt.ToString();
                    data = dr1["fldtr1GSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);


                    colno = "AH" + rwcnt.ToString();
                    data = this.getYesNo(dr1["rchrgGSTN"].ToString());
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "AI" + rwcnt.ToString();
                    data = dr1["remarkGSTN"].ToString();
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    // The match description and level come from the GSTN-side fields. They drive
                    // the Remark/Matching Criteria text in AU and the status in B.
                    matchdesc = dr1["matchlevel_descGSTN"].ToString();
                    matchlevel = dr1["matchlevelGSTN"].ToString();

                    // C and D are written again with the same party name and ctin already placed
                    // earlier in this row.
                    colno = "c" + rwcnt.ToString();
                    data = partyname;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);

                    colno = "d" + rwcnt.ToString();
                    data = pctin;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 0, false, sheetno);
                    book.Worksheets[sheetno].Range[rwcnt, 20, rwcnt, 35].Interior.Color = clr5;
                }

                // T–AH are filled light blue on every row, including rows with no GSTN data. AI
                // gets the fill only inside the block above, whose range runs to 35.
                book.Worksheets[sheetno].Range[rwcnt, 20, rwcnt, 34].Interior.Color = clr5;
                // Every difference is GSTN minus records, so a positive value means the GSTN
                // figure is higher. A records txval of 1000 against a GSTN txval of 1050 gives 50
                // in AO. The tax difference compares the two computed TAX totals.
                Diff = RowTax2b - RowTax;
                Diffitc_Invval = itc_Invval - Invval;
                Diffitc_Txval = itc_Txval - Txval;
                Diffitc_Igst = itc_Igst - Igst;
                Diffitc_Cgst = itc_Cgst - Cgst;
                Diffitc_Sgst = itc_Sgst - Sgst;
                Diffitc_Cess = itc_Cess - Cess;

                // Field-by-field flags are shown only when both sides exist and the GSTN match
                // description, trimmed and lower-cased, is not "ok". Each of AJ–AM shows
                // "Mismatch" when the two values differ and stays blank when they are equal.
                // Period compares swperiod values only; source_year is not part of it.
                if (gstr2bfound > 0 && sccount > 0 && matchdesc.Trim().Trim().ToLower() != "ok")
                {
                    data = (pgprd == prprd) ? "" : "Mismatch";
                    colno = "Aj" + lastrow;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);
                    // Invoice numbers are compared as exact strings, so any difference in case or
                    // spacing shows as a mismatch.
                    data = (pgInvno == prInvno) ? "" : "Mismatch";
                    colno = "AK" + lastrow;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);
                    data = (pgPOS == prPOS) ? "" : "Mismatch";
                    colno = "AL" + lastrow;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);
                    data = (pginvdt == prinvdt) ? "" : "Mismatch";
                    colno = "AM" + lastrow;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                }
                else
                {
                    // In every other case the four flag cells are written blank. rwcnt equals
                    // lastrow here, so the same cells are addressed.
                    data = "";
                    colno = "AJ" + rwcnt;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);
                    colno = "AK" + rwcnt;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);
                    colno = "AL" + rwcnt;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);
                    colno = "AM" + rwcnt;
                    this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);
                }



                // The amount differences are written for every row whatever its status. A fully
                // matched row shows 0 in each.
                colno = "AN" + lastrow;
                data = Diffitc_Invval.ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);


                colno = "AO" + lastrow;
                data = Diffitc_Txval.ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                // AP takes the TAX difference, GSTN TAX minus records TAX, not a single component.
                colno = "AP" + lastrow;
                data = Diff.ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                colno = "AQ" + lastrow;
                data = Diffitc_Igst.ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                colno = "AR" + lastrow;
                data = Diffitc_Cgst.ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                colno = "AS" + lastrow;
                data = Diffitc_Sgst.ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                colno = "AT" + lastrow;
                data = Diffitc_Cess.ToString();
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);
                colno = "AU" + lastrow;
                data = "";
                // The matching-criteria text comes from fnMatchLevelText only under the same
                // condition as the mismatch flags, and only when matchlevel is also non-empty.
                // Otherwise AU is blank.
                if (gstr2bfound > 0 && sccount > 0 && matchdesc.Trim().Trim().ToLower() != "ok" && matchlevel.Trim() != "")
                    data = this.fnMatchLevelText(matchlevel);
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);

                colno = "B" + lastrow;
                // GetStatusF combines the GSTN match description with the two presence flags.
                // Column B is written last, so it reflects this row's final values.
                data = this.GetStatusF(matchdesc, gstr2bfound, sccount);
                this.print_excelValueMultiplesheet(ref book, colno, data, 1, false, sheetno);
                // The whole Difference block of the row gets red text on light yellow, even when
                // every difference is 0.
                book.Worksheets[sheetno].Range[lastrow, 36, lastrow, 47].Font.Color = Color.Red;
                book.Worksheets[sheetno].Range[lastrow, 36, lastrow, 47].Interior.Color = nowdiff;


                // Moving to the next sheet row and the next party row together keeps one sheet row
                // per source row.
                rwcnt++;
                rgstincnt++;
            }
            rctincnt++;
        }
        // The totals row sits directly below the last data row on the current sheet, which is the
        // last one used. It sums rows from earlier sheets too. No cap check runs first, so it can
        // land on row 60001.
        Color yellow = Color.Yellow;

        colno = "I" + rwcnt.ToString();
        // "####0.00" always gives two decimals and no grouping: 1234.5 gives "1234.50", 0 gives
        // "0.00" and -30 gives "-30.00". The fifth argument is true only for these totals cells.
        data = Invtotal2a.ToString("####0.00");
        this.print_excelValueMultiplesheet(ref book, colno, data, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[colno].Interior.Color = yellow;



        colno = "J" + rwcnt.ToString();
        data = Taxtotal2a.ToString("####0.00"); ;
        this.print_excelValueMultiplesheet(ref book, colno, data, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[colno].Interior.Color = yellow;


        // The component totals are written even though columns M–P are hidden.
        colno = "M" + rwcnt.ToString();
        data = Igst2a.ToString("####0.00");
        this.print_excelValueMultiplesheet(ref book, colno, data, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[colno].Interior.Color = yellow;

        colno = "N" + rwcnt.ToString();
        data = Cgst2a.ToString("####0.00");
        this.print_excelValueMultiplesheet(ref book, colno, data, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[colno].Interior.Color = yellow;

        colno = "o" + rwcnt.ToString();
        data = Sgst2a.ToString("####0.00");
        this.print_excelValueMultiplesheet(ref book, colno, data, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[colno].Interior.Color = yellow;

        colno = "P" + rwcnt.ToString();
        data = Cess2a.ToString("####0.00");
        this.print_excelValueMultiplesheet(ref book, colno, data, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[colno].Interior.Color = yellow;

        colno = "L" + rwcnt.ToString();
        // The total TAX is the sum of the four component totals. This equals the sum of the
        // per-row L values, since each L is the sum of its own components.
        data = (Igst2a + Cgst2a + Sgst2a + Cess2a).ToString("####0.00");
        this.print_excelValueMultiplesheet(ref book, colno, data, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[colno].Interior.Color = yellow;

        // GSTN totals include only rows with GSTN data; rows without it added nothing to these
        // sums.
        colno = "X" + rwcnt.ToString();
        data = Invtotal2b.ToString("####0.00");
        this.print_excelValueMultiplesheet(ref book, colno, data, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[colno].Interior.Color = yellow;



        colno = "Y" + rwcnt.ToString();
        data = Taxtotal2b.ToString("####0.00"); ;
        this.print_excelValueMultiplesheet(ref book, colno, data, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[colno].Interior.Color = yellow;


        colno = "AB" + rwcnt.ToString();
        data = Igst2b.ToString("####0.00");
        this.print_excelValueMultiplesheet(ref book, colno, data, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[colno].Interior.Color = yellow;

        colno = "AC" + rwcnt.ToString();
        data = Cgst2b.ToString("####0.00");
        this.print_excelValueMultiplesheet(ref book, colno, data, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[colno].Interior.Color = yellow;

        colno = "AD" + rwcnt.ToString();
        data = Sgst2b.ToString("####0.00");
        this.print_excelValueMultiplesheet(ref book, colno, data, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[colno].Interior.Color = yellow;

        colno = "AE" + rwcnt.ToString();
        data = Cess2b.ToString("####0.00");
        this.print_excelValueMultiplesheet(ref book, colno, data, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[colno].Interior.Color = yellow;

        // The GSTN TAX total in AA is built from its four components, in the same way as L.
        colno = "AA" + rwcnt.ToString();
        data = (Igst2b + Cgst2b + Sgst2b + Cess2b).ToString("####0.00");
        this.print_excelValueMultiplesheet(ref book, colno, data, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[colno].Interior.Color = yellow;

    }




}
