/*
 * Writes a GSTR-4A reconciliation worksheet into a NativeExcel workbook. Each party gets one
 * block, and each note as per records sits beside the same note as per GSTR-4A and a set of
 * difference columns. Table 0 of the DataSet supplies the distinct ctin values that drive the
 * outer loop. Table 1 supplies the note rows, filtered for each ctin and sorted by idt and then
 * idtGSTN. The query parameter filter picks the heading text and which of the three column blocks
 * (A-R records, S-AH GSTR-4A, AI-AT difference) are written or collapsed to zero width. The
 * workbook, the sheet index and the current row pass through addNewSheetnote and the
 * save-and-reopen step by ref, so the caller ends with the workbook object last opened here.
 */
using System;
using System.Data;
using System.Drawing;
using NativeExcel;
using GstReporting;
using EvraNia;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region GSTR 4A DOWNLOAD REPORT
    /// <summary>
    /// Builds the sheet named stype at index sheetno. book and sheetno are ref because rows past
    /// maxno move output to a new sheet, and every 50th party replaces book with a reopened copy;
    /// mpath is the file used for both. nature is only passed on to addNewSheetnote. Expects
    /// queryParams to hold integer year, period and filter values, ds to hold at least two tables,
    /// and the class members sCodeNo and ColHeadingGrid to be set.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format2Detail_noteRatewise(ref IWorkbook book, string stype, ref int sheetno, string mpath, string nature, System.Data.DataSet ds)
    {
        // Row limit per sheet. Once row1 passes 60000, output continues on a new sheet from the
        // row that addNewSheetnote returns.
        const int maxno = 60000;
        // rno is the row the status, difference and matching cells are written to; every path sets
        // it to row1 before use.
        int rno = 0;
        System.Drawing.Color clr_partycode_bg = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        // int.Parse throws a FormatException when year or period is not an integer, and this
        // happens before any sheet is added.
        int year = int.Parse(queryParams["year"]);
        int period = int.Parse(queryParams["period"]);
        string party = "";
        string pname = "";
        string hdr = "GSTR-4A Reconciliation Details";
        string titlef = "";

        // Filter codes are 1 partly matched, 2 matched, 5 unmatched, 3 not in GSTR-4A and 4 not in
        // records. Any other value leaves titlef empty, so the heading gets no bracketed suffix.
        if (int.Parse(queryParams["filter"]) == 1) titlef = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) titlef = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) titlef = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) titlef = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) titlef = "Not in Records";

        // Example: filter 2 with period 0 gives "GSTR-4A Reconciliation Details (Matched)  Month :
        // All".
        if (titlef.Trim() != "") { hdr = hdr + " (" + titlef + ")"; }
        clspcommon fnClass;
        // Period 0 stands for the whole year. Any other value is turned into a month name by
        // Return_MonName.
        if (period != 0)
        {
            fnClass = new clspcommon();
            hdr = hdr + "  Month : " + fnClass.Return_MonName(period);
        }
        else { hdr = hdr + "  Month : All"; }

        // ecol is the last column that title rows and heading rows are shaded, merged or bordered
        // to. 46 is AT, the end of the difference block. For filter 3 only the records block is
        // written, so ecol drops to 17 (Q).
        int ecol = (46);

        if (int.Parse(queryParams["filter"]) == 3) ecol = 17;

        decimal taxamt1 = 0, taxamt2 = 0, totaltax_diff = 0;
        string str1 = "";
        // Later calls address the sheet at index sheetno, so the caller must pass the index this
        // added sheet receives.
        book.Worksheets.Add();
        int row1 = 1;
        string cell1 = "";
        cell1 = "A" + row1.ToString();
        string fld = "";

        Coffice fnCoffice = new Coffice();
        // Looks up the client name for sCodeNo. The returned row is indexed directly, so a missing
        // client fails here.
        DataRow dr = fnCoffice.GetClientDetailDro("Name", sCodeNo, 0);
        string strrem = dr["Name"].ToString();
        // Example: year 2023 gives "F.Y.:2023-2024", which is appended to the client name in
        // brackets.
        string strfyear = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        strrem = strrem + " (" + strfyear + ")";

        // The sheet takes stype as its name, and Arial 9 is set on all cells before anything is
        // written.
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cell1].Value = strrem;
        book.Worksheets[sheetno].Cells[cell1].Font.Bold = true;
        // Row 1 holds the client name merged across every used column.
        book.Worksheets[sheetno].Range[1, 1, 1, ecol].Merge();
        row1 = row1 + 1;
        // Row 2 holds the heading. For filter 4 the records block A-R is later set to zero width,
        // so the heading goes to O2 and is merged over columns 15-26, reaching into the visible
        // GSTR-4A block.
        if (int.Parse(queryParams["filter"]) != 4)
        {
            cell1 = "A" + row1.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell1].Value = hdr;
            book.Worksheets[sheetno].Cells[cell1].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 12].Merge();
        }
        else
        {
            cell1 = "O" + row1.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell1].Value = hdr;
            book.Worksheets[sheetno].Cells[cell1].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 15, 2, 26].Merge();
        }
        row1 = row1 + 1;
        // dtct holds each distinct ctin of table 0 once, in the default view order. Each one
        // produces one party block.
        DataView dvw = ds.Tables[0].DefaultView;
        DataTable dtct = dvw.ToTable(true, new string[] { "ctin" });
        int i = 0;
        int tdt = dtct.Rows.Count;
        // dvw1 views table 1. Its RowFilter is replaced for every party, and the filtered rows are
        // copied out further down.
        DataView dvw1 = ds.Tables[1].DefaultView;
        for (i = 0; i < tdt; i++)
        {
            // Party blocks are separated by two blank rows. The previous block leaves row1 on the
            // row after its last note, and this step adds two more.
            if (i > 0) { row1 = row1 + 2; }
            // Checked before the party title so a title never starts past the limit; the detail
            // loop repeats the same check for each note. sheetno is raised before the call, and
            // the row to continue on comes back from addNewSheetnote.
            if (row1 > maxno) { sheetno = sheetno + 1; row1 = addNewSheetnote(ref book, stype, ref sheetno, mpath, nature, ds); }
            // Runs at i = 0 and then every 50 parties. The workbook is written to mpath in Excel
            // 2007 format and reopened from that file, which replaces book for this method and,
            // through ref, for the caller.
            if (i % 50 == 0)
            {
                book.SaveAs(mpath, XlFileFormat.xlExcel2007);
                book = Factory.OpenWorkbook(mpath);
            }

            party = dtct.Rows[i]["ctin"].ToString();
            // Single quotes in the ctin are doubled, the escape DataView filter expressions use
            // inside string literals, so a quote in the value cannot end the literal early.
            dvw1.RowFilter = "ctin='" + party.Replace("'", "''") + "'";
            // The party name comes from the first matching row of table 1. A ctin with no rows
            // there gets an empty name and a block with headings only.
            if (dvw1.Count > 0) { pname = dvw1[0]["cname"].ToString(); } else pname = string.Empty;
            cell1 = "F" + row1.ToString();
            // Example: name N and ctin C give "N ( C )", merged over columns F to M.
            book.Worksheets[sheetno].Cells[cell1].Value = pname + " ( " + party + " )";
            book.Worksheets[sheetno].Cells[cell1].Font.Bold = true;
            book.Worksheets[sheetno].Range[row1, 6, row1, 13].Merge();
            // The whole title row up to ecol takes the party colour. For filter 4 it is repainted
            // white further down.
            book.Worksheets[sheetno].Range[row1, 1, row1, ecol].Interior.Color = clr_partycode_bg;


            // clr1 shades the records captions and headings, and clr2 the records data cells. clr4
            // shades the GSTR-4A caption and data cells, clr3 the GSTR-4A heading row, clr6 the
            // difference caption and headings, and clr7 the difference data cells.
            Color clr1 = ColHeadingGrid;
            Color clr2 = System.Drawing.Color.FromArgb(242, 242, 242);
            System.Drawing.ColorTranslator.FromHtml("#fce4d6");
            row1 = row1 + 1;
            cell1 = "A" + row1.ToString();

            // The row under the title holds the block captions. The records caption is centred and
            // merged over A-R.
            book.Worksheets[sheetno].Cells[cell1].Value = "As per Records";
            book.Worksheets[sheetno].Cells[cell1].Font.Bold = true;
            book.Worksheets[sheetno].Range[row1, 1, row1, 18].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[row1, 1, row1, 18].Merge();
            book.Worksheets[sheetno].Range[row1, 1, row1, 18].Interior.Color = clr1;
            Color clr3 = Color.FromArgb(47, 117, 181);
            Color clr4 = ColorTranslator.FromHtml("#ddebf7");
            Color clr6 = Color.FromArgb(248, 203, 173);
            Color clr7 = Color.LightYellow;
            // Filter 3 has no GSTR-4A side, so neither the GSTR-4A caption nor the difference
            // caption is written.
            if (int.Parse(queryParams["filter"]) != 3)
            {
                cell1 = "S" + row1.ToString();
                // For filter 4 the records block will be hidden. The party name therefore moves to
                // S in place of the caption, and the title row above is repainted white. The
                // GSTR-4A caption range then takes the party colour instead of clr4.
                if (int.Parse(queryParams["filter"]) == 4) { book.Worksheets[sheetno].Cells[cell1].Value = pname + " ( " + party + " )"; book.Worksheets[sheetno].Range[row1 - 1, 1, row1 - 1, ecol].Interior.Color = Color.White; }
                else
                    book.Worksheets[sheetno].Cells[cell1].Value = "As per GSTR-4A";
                book.Worksheets[sheetno].Cells[cell1].Font.Bold = true;
                book.Worksheets[sheetno].Range[row1, 19, row1, 34].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                book.Worksheets[sheetno].Range[row1, 19, row1, 34].Merge();
                if (int.Parse(queryParams["filter"]) == 4) book.Worksheets[sheetno].Range[row1, 19, row1, 34].Interior.Color = clr_partycode_bg;
                else book.Worksheets[sheetno].Range[row1, 19, row1, 34].Interior.Color = clr4;
                // The difference caption is merged over columns 35-46 (AI-AT).
                cell1 = "ai" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "Difference";
                book.Worksheets[sheetno].Range[row1, 35, row1, 46].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Cells[cell1].Font.Bold = true;
                book.Worksheets[sheetno].Range[row1, 35, row1, 46].Merge();
                book.Worksheets[sheetno].Range[row1, 35, row1, 46].Interior.Color = clr6;

            }

            // Widths are set on row-1 cells, so they apply to whole columns. They are reapplied
            // for every party, which gives a sheet added by addNewSheetnote during the export the
            // same widths. For filter 4 every column from A to R gets width 0, hiding the records
            // block.
            if (int.Parse(queryParams["filter"]) == 4)
            {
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
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(0);
            }
            else
            {
                // Width 0 on L-O hides the IGST, CGST, SGST and CESS columns of the records block.
                // Only the summed TAX in K stays visible.
                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8 + 0);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8 + 0);

                // For filter 3 the note number, note value columns and remark get wider columns,
                // since no other block sits beside them.
                if (int.Parse(queryParams["filter"]) == 3)
                {
                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15 + 0);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8 + 0);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12 + 0);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12 + 0);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12 + 0);
                    book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12 + 0);
                    book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(25);
                }
                else
                {
                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["k1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["l1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(5);
                    if (int.Parse(queryParams["filter"]) == 3)
                        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(25);
                    else
                        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(7);
                }
            }
            // Sets widths for the GSTR-4A block (S-AH) and the difference block (AI-AT). Filter 3
            // skips this because neither block is written.
            if (int.Parse(queryParams["filter"]) != 3)
            {
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(8);
                if (int.Parse(queryParams["filter"]) == 4)
                {
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(15 + 0);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(15 + 0);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(12 + 0);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(12 + 0);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(12 + 0);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(12 + 0);
                    // As in the records block, the per-tax columns AB-AE are hidden and only the
                    // TAX total in AA shows.
                    book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(15);
                }
                else
                {
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(12 + 0);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(7);

                }

                // Filter 4 has no record to compare against, so every column of the difference
                // block gets width 0.
                if (int.Parse(queryParams["filter"]) == 4)
                {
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
                }
                else
                {
                    book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(10 + 0);
                    // AP-AS, the per-tax differences, are hidden. AO carries the summed tax
                    // difference and AT the matching text.
                    book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = Convert.ToDouble(30);

                }
            }
            // Column heading row for the records block, A-R.
            row1 = row1 + 1;
            cell1 = "A" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "Sr";
            cell1 = "B" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "Status";
            cell1 = "C" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "Period";
            cell1 = "D" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "Note No";
            cell1 = "E" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "POS";
            cell1 = "F" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "Note Date";
            book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cell1 = "G" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "Note Type";
            book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cell1 = "H" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "Note Value ";
            book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cell1 = "I" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cell1 = "J" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "RATE";
            book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cell1 = "K" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "TAX";
            book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cell1 = "L" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "IGST";
            cell1 = "M" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "CGST";
            cell1 = "N" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "SGST";
            cell1 = "O" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "CESS";
            cell1 = "P" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "CFS";
            cell1 = "Q" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "RC";
            cell1 = "R" + row1.ToString();
            book.Worksheets[sheetno].Cells[cell1].Value = "Remark";

            book.Worksheets[sheetno].Range[row1, 1, row1, 18].Interior.Color = clr1;

            if (int.Parse(queryParams["filter"]) != 3)
            {
                cell1 = "S" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "Period";
                cell1 = "T" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "Note No";
                book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell1 = "U" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "POS";
                cell1 = "V" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "Note Date";
                book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell1 = "W" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "Note Type";
                book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell1 = "X" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "Note Value ";
                book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell1 = "Y" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "Rate";
                book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell1 = "Z" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell1 = "AA" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "TAX";
                book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell1 = "AB" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "IGST";
                cell1 = "AC" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "CGST";
                cell1 = "AD" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "SGST";
                cell1 = "AE" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "CESS";
                cell1 = "AF" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "CFS";
                cell1 = "AG" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "RC";
                cell1 = "AH" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "Remark";

                // GSTR-4A headings use white text on clr3, unlike the records headings on clr1.
                book.Worksheets[sheetno].Range[row1, 19, row1, 34].Interior.Color = clr3;
                book.Worksheets[sheetno].Range[row1, 19, row1, 34].Font.Color = Color.White;

                cell1 = "AI" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "Period";
                cell1 = "AJ" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "Note No";
                book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell1 = "AK" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "POS";
                cell1 = "AL" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "Note Date";
                book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell1 = "AM" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "Note Value ";
                book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell1 = "AN" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell1 = "AO" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "TAX";
                book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell1 = "AP" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "IGST";
                book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell1 = "AQ" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "CGST";
                book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell1 = "AR" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "SGST";
                book.Worksheets[sheetno].Cells[cell1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell1 = "AS" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "CESS";

                cell1 = "AT" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = "Remark/Matching Criteria";

                book.Worksheets[sheetno].Range[row1, 35, row1, 46].Interior.Color = clr6;
            }

            // There are three sets of amounts: plain names for records, the _pt set for GSTR-4A,
            // and the _diff set for GSTR-4A minus records. All three are reset for every note.
            decimal csamt = 0, samt = 0, camt = 0, iamt = 0, txval = 0, val = 0;
            decimal csamt_pt = 0, samt_pt = 0, camt_pt = 0, iamt_pt = 0, txval_pt = 0, val_pt = 0;
            decimal csamt_diff = 0, samt_diff = 0, camt_diff = 0, iamt_diff = 0, txval_diff = 0, val_diff = 0;
            book.Worksheets[sheetno].Cells[cell1].Font.Bold = true;
            // The heading row wraps text and gets a full box border from A to ecol.
            book.Worksheets[sheetno].Range[row1, 1, row1, ecol].WrapText = true;
            book.Worksheets[sheetno].Cells[row1, 1, row1, ecol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[row1, 1, row1, ecol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[row1, 1, row1, ecol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[row1, 1, row1, ecol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            // Data starts on the row after the headings. pqr1 numbers the notes from 1 within each
            // party and is written to column A.
            row1 = row1 + 1;
            int cntr1 = 0;
            int pqr1 = 0;

            // Copies the rows that pass the current RowFilter into a separate table, so sorting
            // dvnew leaves dvw1 untouched. The sort on idt and then idtGSTN lists notes by record
            // date, and rows with equal idt are ordered by the GSTR-4A date.
            DataTable dt0 = dvw1.ToTable();
            DataView dv0 = dt0.DefaultView;
            DataView dvnew = dv0.ToTable().DefaultView;
            dvnew.Sort = "idt,idtGSTN";
            int trq;
            int pqr = trq = 0;
            string blank = "";
            // The q1 values hold the records side of the current note and the s values its GSTR-4A
            // side. They feed the field-by-field mismatch check in AI-AL.
            string q1sprd = blank, sprd = blank, q1idt = blank, sidt = blank, q1pos = blank, spos = blank, q1inum = blank, q1sno = blank;

            for (cntr1 = 0; cntr1 < dvnew.Count; cntr1++)
            {
                // Checks the row limit for each note, so a long party block can continue on a new
                // sheet partway through.
                if (row1 > maxno) { sheetno = sheetno + 1; row1 = addNewSheetnote(ref book, stype, ref sheetno, mpath, nature, ds); }
                pqr1 = pqr1 + 1;
                cell1 = "A" + row1.ToString();
                book.Worksheets[sheetno].Cells[cell1].Value = pqr1.ToString();

                csamt = 0; samt = 0; camt = 0; iamt = 0; txval = 0; val = 0;
                csamt_pt = 0; samt_pt = 0; camt_pt = 0; iamt_pt = 0; txval_pt = 0; val_pt = 0;
                csamt_diff = 0; samt_diff = 0; camt_diff = 0; iamt_diff = 0; txval_diff = 0; val_diff = 0;
                taxamt1 = 0; taxamt2 = 0; totaltax_diff = 0;

                // pqr marks a records side and stays 1 unless swperiod is blank. trq marks a
                // GSTR-4A side and becomes 1 only when swperiodGSTN is non-empty. fld starts empty
                // for each note.
                pqr = trq = 0;
                fld = "";
                pqr = 1;
                DataRow dr2 = dvnew[cntr1].Row;
                dr2["period"].ToString();
                if (dr2["swperiod"].ToString().Trim() == "") pqr = 0;
                q1sprd = dr2["swperiod"].ToString();
                cell1 = "C" + row1.ToString();
                // The period cell is the month text from getMonthshortFirstThree joined to
                // source_year with a comma.
                str1 = getMonthshortFirstThree(q1sprd) + "," + dr2["source_year"].ToString();
                print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);

                cell1 = "D" + row1.ToString();
                str1 = dr2["inum"].ToString();
                q1inum = str1;
                print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);

                cell1 = "E" + row1.ToString();
                // Column E shows the state name from gststatenamebygstcode, while the raw pos code
                // is kept in q1pos for the comparison.
                str1 = gststatenamebygstcode(dr2["pos"].ToString());
                q1pos = dr2["pos"].ToString();
                print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);

                cell1 = "F" + row1.ToString();
                str1 = dr2["idt"].ToString();
                // Blank dates stay blank. Others go through Convert.ToDateTime in the current
                // culture and print as, for example, "05-Mar-24". The comparison uses this
                // formatted text, so only day, month and two-digit year count.
                if (str1.Trim() != "") str1 = Convert.ToDateTime(str1).ToString("dd-MMM-yy");
                q1idt = str1;
                print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);

                cell1 = "G" + row1.ToString();
                str1 = GetDebitCredit(dr2["ntty"].ToString());
                print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);

                cell1 = "H" + row1.ToString();
                str1 = dr2["val"].ToString();
                // The raw text goes to the cell, while the decimal from CDec feeds the
                // differences.
                val = CDec(dr2["val"].ToString());
                print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                cell1 = "I" + row1.ToString();
                str1 = dr2["txval"].ToString();
                txval = CDec(dr2["txval"].ToString());
                print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);
                cell1 = "J" + row1.ToString();
                str1 = dr2["rate"].ToString();
                print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                cell1 = "L" + row1.ToString();
                str1 = dr2["iamt"].ToString();
                iamt = CDec(dr2["iamt"].ToString());
                print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                cell1 = "M" + row1.ToString();
                str1 = dr2["camt"].ToString();
                camt = CDec(dr2["camt"].ToString());
                print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                cell1 = "N" + row1.ToString();
                str1 = dr2["samt"].ToString();
                samt = CDec(dr2["samt"].ToString());
                print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                cell1 = "O" + row1.ToString();
                str1 = dr2["csamt"].ToString();
                csamt = CDec(dr2["csamt"].ToString());
                print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                // TAX in K is the sum of the four tax amounts. For example, IGST 0, CGST 90, SGST
                // 90 and CESS 0 give 180. It is written after L-O because it needs all four
                // values.
                taxamt1 = iamt + camt + samt + csamt;

                cell1 = "K" + row1.ToString();
                str1 = taxamt1.ToString();
                print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                cell1 = "P" + row1.ToString();
                // The CFS and rchrg flags are shown through getYesNo.
                str1 = getYesNo(dr2["CFS"].ToString());
                print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);
                cell1 = "Q" + row1.ToString();
                str1 = getYesNo(dr2["rchrg"].ToString());
                print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);
                cell1 = "R" + row1.ToString();
                str1 = dr2["remark"].ToString();
                print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);

                // fld takes the records-side match level. When a GSTR-4A side is present, its
                // value overwrites this one.
                fld = dr2["matchlevel_desc"].ToString();
                book.Worksheets[sheetno].Range[row1, 1, row1, 18].Interior.Color = clr2;

                rno = row1;

                // The GSTR-4A side is filled only when filter is not 3 and swperiodGSTN is
                // non-empty. Otherwise every _pt amount and taxamt2 stays 0.
                if (int.Parse(queryParams["filter"]) != 3)
                {
                    trq = 0;
                    rno = row1;
                    // Unlike the records-side test above, this test does not trim, so a value of
                    // only spaces still counts as a GSTR-4A side.
                    if (dr2["swperiodGSTN"].ToString() != "")
                    {
                        rno = row1;
                        trq = 1;
                        sprd = dr2["swperiodGSTN"].ToString();
                        cell1 = "s" + row1.ToString();
                        str1 = getMonthshortFirstThree(sprd) + "," + dr2["source_yearGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);

                        cell1 = "T" + row1.ToString();
                        str1 = dr2["inumGSTN"].ToString();
                        // q1sno holds the GSTR-4A note number, which is compared with q1inum for
                        // column AJ.
                        q1sno = str1;
                        print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);

                        cell1 = "U" + row1.ToString();
                        str1 = gststatenamebygstcode(dr2["posGSTN"].ToString());
                        spos = dr2["posGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);

                        cell1 = "V" + row1.ToString();
                        str1 = dr2["idtGSTN"].ToString();
                        // Formatted the same way as column F, so sidt and q1idt are compared in
                        // the same form.
                        if (str1.Trim() != "") str1 = Convert.ToDateTime(str1).ToString("dd-MMM-yy");
                        sidt = str1;
                        print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);

                        cell1 = "W" + row1.ToString();
                        str1 = GetDebitCredit(dr2["nttyGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);

                        cell1 = "X" + row1.ToString();
                        str1 = dr2["valGSTN"].ToString();
                        val_pt = CDec(dr2["valGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                        cell1 = "Y" + row1.ToString();
                        str1 = dr2["rateGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                        cell1 = "Z" + row1.ToString();
                        str1 = dr2["txvalGSTN"].ToString();
                        txval_pt = CDec(dr2["txvalGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                        cell1 = "AB" + row1.ToString();
                        str1 = dr2["iamtGSTN"].ToString();
                        iamt_pt = CDec(dr2["iamtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                        cell1 = "AC" + row1.ToString();
                        str1 = dr2["camtGSTN"].ToString();
                        camt_pt = CDec(dr2["camtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                        cell1 = "AD" + row1.ToString();
                        str1 = dr2["samtGSTN"].ToString();
                        samt_pt = CDec(dr2["samtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                        cell1 = "AE" + row1.ToString();
                        str1 = dr2["csamtGSTN"].ToString();
                        csamt_pt = CDec(dr2["csamtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                        // Summed the same way as K, so TAX in AA is the total of AB through AE.
                        taxamt2 = iamt_pt + camt_pt + samt_pt + csamt_pt;

                        cell1 = "AA" + row1.ToString();
                        str1 = taxamt2.ToString();
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                        cell1 = "AF" + row1.ToString();
                        str1 = getYesNo(dr2["CFSGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);
                        cell1 = "AG" + row1.ToString();
                        str1 = getYesNo(dr2["rchrgGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);
                        cell1 = "AH" + row1.ToString();
                        str1 = dr2["remarkGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cell1, str1, 0, false, sheetno);

                        // With both sides present, the GSTR-4A match level decides the status, the
                        // difference output and the matching text.
                        fld = dr2["matchlevel_descGSTN"].ToString();
                        book.Worksheets[sheetno].Range[row1, 18, row1, 32].Interior.Color = clr4;

                    }
                }
                // Both blocks are shaded on every note row, whether or not a GSTR-4A side exists,
                // so a note with no GSTR-4A side still shows an empty shaded S-AH range.
                book.Worksheets[sheetno].Range[row1, 1, row1, 18].Interior.Color = clr2;
                book.Worksheets[sheetno].Range[row1, 19, row1, 34].Interior.Color = clr4;


                // Differences are GSTR-4A minus records. For example, records IGST 100 and GSTR-4A
                // IGST 90 give -10. With no GSTR-4A side the _pt values are 0, so each difference
                // is the negated record amount.
                totaltax_diff = taxamt2 - taxamt1;
                val_diff = val_pt - val;
                txval_diff = txval_pt - txval;
                iamt_diff = iamt_pt - iamt;
                camt_diff = camt_pt - camt;
                samt_diff = samt_pt - samt;
                csamt_diff = csamt_pt - csamt;

                if (int.Parse(queryParams["filter"]) != 3)
                {
                    // Field checks run only when both sides exist and the match level, trimmed and
                    // lower-cased, is not "ok". Period, note number, POS code and formatted date
                    // are each compared as text; an unequal field gets "Mismatch" and an equal one
                    // is left blank.
                    if (trq > 0 && pqr > 0 && fld.Trim().Trim().ToLower() != "ok")
                    {
                        str1 = (sprd == q1sprd) ? "" : "Mismatch";
                        cell1 = "AI" + rno.ToString();
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);
                        str1 = (q1sno == q1inum) ? "" : "Mismatch";
                        cell1 = "AJ" + rno.ToString();
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);
                        str1 = (spos == q1pos) ? "" : "Mismatch";
                        cell1 = "AK" + rno.ToString();
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);
                        str1 = (sidt == q1idt) ? "" : "Mismatch";
                        cell1 = "AL" + rno.ToString();
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);
                    }
                    else
                    {
                        // Otherwise AI-AL are written blank, which covers notes with one side only
                        // and notes whose level is "ok".
                        str1 = "";
                        cell1 = "AI" + row1.ToString();
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                        cell1 = "AJ" + row1.ToString();
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                        cell1 = "AK" + row1.ToString();
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                        cell1 = "AL" + row1.ToString();
                        print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                    }

                    cell1 = "AM" + rno.ToString();
                    // Each amount difference is written only when it is non-zero and the level is
                    // not "ok". A note at level "ok" leaves AM-AS blank even when its amounts
                    // differ, and a zero difference is also left blank.
                    if (fld.Trim().Trim().ToLower() != "ok" && val_diff != 0) str1 = val_diff.ToString(); else str1 = "";
                    print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                    cell1 = "AN" + rno.ToString();
                    if (fld.Trim().Trim().ToLower() != "ok" && txval_diff != 0) str1 = txval_diff.ToString(); else str1 = "";
                    print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                    cell1 = "AO" + rno.ToString();
                    if (fld.Trim().Trim().ToLower() != "ok" && totaltax_diff != 0) str1 = totaltax_diff.ToString(); else str1 = "";
                    print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                    cell1 = "AP" + rno.ToString();
                    if (fld.Trim().Trim().ToLower() != "ok" && iamt_diff != 0) str1 = iamt_diff.ToString(); else str1 = "";
                    print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);
                    cell1 = "AQ" + rno.ToString();

                    if (fld.Trim().Trim().ToLower() != "ok" && camt_diff != 0) str1 = camt_diff.ToString(); else str1 = "";
                    print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);
                    cell1 = "AR" + rno.ToString();

                    if (fld.Trim().Trim().ToLower() != "ok" && samt_diff != 0) str1 = samt_diff.ToString(); else str1 = "";
                    print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);
                    cell1 = "AS" + rno.ToString();
                    if (fld.Trim().Trim().ToLower() != "ok" && csamt_diff != 0) str1 = csamt_diff.ToString(); else str1 = "";
                    print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                    // The matching text comes from fnMatchLevelText only for a note with both
                    // sides, a non-blank level, and a level other than "ok". Otherwise AT is
                    // written blank.
                    cell1 = "AT" + rno.ToString();
                    str1 = "";
                    if (trq > 0 && pqr > 0 && fld.Trim().Trim().ToLower() != "ok" && fld.Trim() != "")
                        str1 = fnMatchLevelText(fld);
                    print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);
                    // The status in B comes from GetStatusF, using the match level and the two
                    // presence flags. It is written for every note when filter is not 3; for
                    // filter 3, B stays empty.
                    cell1 = "B" + rno.ToString();
                    str1 = GetStatusF(fld, trq, pqr);
                    print_excelValueMultiplesheet(ref book, cell1, str1, 1, false, sheetno);

                    // Difference cells get red text on clr7 on every note row, including rows
                    // where every difference cell is blank.
                    book.Worksheets[sheetno].Range[rno, 35, rno, 46].Font.Color = Color.Red;
                    book.Worksheets[sheetno].Range[rno, 35, rno, 46].Interior.Color = clr7;

                }
                // Moves to the next note row. After the last note, row1 points one past the block,
                // and the next party's step of two builds on that.
                row1 = row1 + 1;
            }
        }
    }

    #endregion
}
