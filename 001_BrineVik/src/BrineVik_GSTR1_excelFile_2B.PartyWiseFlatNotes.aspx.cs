/*
 * Builds one worksheet of a GST note reconciliation that sets the book-side rows (source 'soft')
 * against the GSTR-2B rows (source 'gstn') for each party GSTIN. It writes header rows first:
 * client name with financial year, a filter description, banners for the records, GSTR-2B and
 * difference blocks, and a column heading row. Column widths depend on QueryParams["filter"], and
 * a width of zero hides a column. The rows of ds.Tables[0] are then grouped by ctin and, inside
 * each party, by invid and period. Each group gets the first records row, every matching 2B row,
 * and difference cells on the group's first line. The method relies on page members (QueryParams,
 * sCodeNo, ColHeadingGrid and the print/format helpers), which must be set up before it runs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Data.SqlClient;
using System.IO;

using Excel;
using System.Drawing;
using GstReporting;
using NativeExcel;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page
{
 


    /// <summary>
    /// Fills sheet index sheetno, named stype, from ds.Tables[0]. That table must carry the columns
    /// read below: cname, idt, ctin, source, invid, period, swperiod, source_year, inum, pos, ntty,
    /// val, txval, iamt, camt, samt, csamt, cfs, rchrg, remark, matchlevel and matchlevel_desc.
    /// QueryParams "year", "period" and "filter" go through Int32.Parse, so a missing or
    /// non-numeric value throws before any sheet content is written.
    /// </summary>
    private void print_GSTR_2B_Recon_partywise_Format22Detail_Note(ref NativeExcel.IWorkbook book, string stype, int sheetno, string nature, DataSet ds)
    {
        int rw = 0;
        Color cBlue = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        string has1stRow = "";
        int yy = Int32.Parse(QueryParams["year"]), MM = Int32.Parse(QueryParams["period"]);


        // Running serial number shared by every party, written to column A on the first line of
        // each invoice group.
        int liCntUnmatched = 0;



        string MatchType = "";
        string gstin;
        string Party = "";
        string filterdesc = "GSTR-2B Reconciliation Details";
        string filtertext = "";
        // Filter codes map to label text: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in
        // GSTR-2B, 4 Not in Records. Each if is independent even where two share a line, and any
        // other code leaves filtertext empty.
        if (Int32.Parse(QueryParams["filter"]) == 1)
            filtertext = "Partly Matched"; if (Int32.Parse(QueryParams["filter"]) == 2)
            filtertext = "Matched"; if (Int32.Parse(QueryParams["filter"]) == 5) filtertext = "UnMatched";
        if (Int32.Parse(QueryParams["filter"]) == 3)
            filtertext = "Not in GSTR-2B"; if (Int32.Parse(QueryParams["filter"]) == 4) filtertext = "Not in Records";

        // For example, filter 2 gives "GSTR-2B Reconciliation Details (Matched)". With no label
        // the plain title is kept.
        if (filtertext.Trim() != "") filterdesc = filterdesc + " (" + filtertext + ")";
        clspcommon cmm;
        // A non-zero month is turned into a name by clspcommon.Return_MonName. Zero prints "All".
        if (MM != 0)
        {
            cmm = new clspcommon();
            filterdesc = filterdesc + "  Month : " + cmm.Return_MonName(MM);
        }
        else
            filterdesc = filterdesc + "  Month : All";

        // Last column index used for the row-1 merge, header wrapping and borders. The data and
        // difference columns themselves end at 46 (AT).
        int col = 50;
        decimal tValC = 0, tTCSAc = 0, tTCSAmt = 0;
        string sValC = "";
        // A sheet is appended, but every later write goes to Worksheets[sheetno]. The caller's
        // sheetno must therefore point at the sheet this report is meant to fill.
        book.Worksheets.Add();

        // One-based row cursor. Every cell address is built as column letter plus intrw, and the
        // cursor only moves forward.
        int intrw = 1;
        string rngValc = "";
        rngValc = ("A" + intrw);

        EvraNia.Coffice objgstr = new EvraNia.Coffice();

        DataRow drClient;
        // Reads the client's Name for sCodeNo. It becomes the bold title in A1 together with the
        // financial year.
        drClient = objgstr.GetClientDetailDro("Name", sCodeNo, 0);
        string sClientName = drClient["Name"].ToString();
        string sFinyear = "F.Y.:" + yy.ToString() + "-" + Convert.ToString(yy + 1);
        sClientName = sClientName + " (" + sFinyear + ")";
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[rngValc].Value = sClientName;
        book.Worksheets[sheetno].Cells[rngValc].Font.Bold = true;
        // Merges row 1 across columns 1 to 50 so the title spans the full report width.
        book.Worksheets[sheetno].Range[1, 1, 1, col].Merge();
        intrw++;

        // For filter 4, columns A to S are set to zero width further down. The description
        // therefore goes to Q2, merged over columns 17 to 28, instead of A2 where it would be
        // hidden.
        if (Int32.Parse(QueryParams["filter"]) != 4)
        {
            rngValc = ("A" + intrw);
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[rngValc].Value = filterdesc;
            book.Worksheets[sheetno].Cells[rngValc].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else
        { 
            rngValc = ("Q" + intrw);
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[rngValc].Value = filterdesc;
            book.Worksheets[sheetno].Cells[rngValc].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 17, 2, 28].Merge();
        }
        intrw++;
        // ColHeadingGrid is a page member. It colours the records banner and the records heading
        // cells.
        Color xlRangeColor = ColHeadingGrid;

        Color headcolor1 = System.Drawing.Color.FromArgb(242, 242, 242);
        Color headcolor2 = System.Drawing.ColorTranslator.FromHtml("#fce4d6");
        // The second increment leaves row 3 empty, so the three block banners land on row 4.
        intrw++;

        // Records block banner, merged and centred over columns 1 to 19 (A to S).
        rngValc = ("A" + intrw);
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[rngValc].Value = "As per Records";
        book.Worksheets[sheetno].Cells[rngValc].Font.Bold = true;
        book.Worksheets[sheetno].Range[intrw, 1, intrw, 19].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[intrw, 1, intrw, 19].Merge();
        book.Worksheets[sheetno].Range[intrw, 1, intrw, 19].Interior.Color = xlRangeColor;
        //2B
        Color xlRangeColor2 = System.Drawing.Color.FromArgb(47, 117, 181);

        // GSTR-2B block banner over columns 20 to 34 (T to AH), white text on a dark fill.
        Color headcolor3 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
        rngValc = ("T" + intrw);
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[rngValc].Value = "As per GSTR-2B";
        book.Worksheets[sheetno].Cells[rngValc].Font.Bold = true;
        book.Worksheets[sheetno].Range[intrw, 20, intrw, 34].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[intrw, 20, intrw, 34].Merge();
        book.Worksheets[sheetno].Range[intrw, 20, intrw, 34].Interior.Color = xlRangeColor2;
        book.Worksheets[sheetno].Range[intrw, 20, intrw, 34].Font.Color = Color.White;

        Color xlRangeColor3 = System.Drawing.Color.FromArgb(248, 203, 173);
        Color c3 = Color.LightYellow;
        ///Diff
        rngValc = ("AI" + intrw);
        // Difference block banner over columns 35 to 46 (AI to AT).
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[rngValc].Value = "Difference";
        book.Worksheets[sheetno].Range[intrw, 35, intrw, 46].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rngValc].Font.Bold = true;
        book.Worksheets[sheetno].Range[intrw, 35, intrw, 46].Merge();
        book.Worksheets[sheetno].Range[intrw, 35, intrw, 46].Interior.Color = xlRangeColor3;


        // Widths are set through row-1 cells, which sizes the whole column. Filter 4 sets A to S
        // to zero, hiding the entire records block.
        if (Int32.Parse(QueryParams["filter"]) == 4)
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
            // For the other filters the records columns are visible. M to P (the individual tax
            // heads) stay at zero width, so only the combined TAX column L shows.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(8);
            // Filter 3 widens Party (C), GSTIN (D) and note number/POS (F, G) so that the
            // records-only rows read well.
            if (Int32.Parse(QueryParams["filter"]) == 3)
            {
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(40);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(17);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);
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
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(7);
            }
        }



        // Every filter except 3 shows the 2B block, with its tax heads AB to AE hidden like M to
        // P.
        if (Int32.Parse(QueryParams["filter"]) != 3)
        {/////2B
            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(4); ;
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(8); ;
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(10); ;
            book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(7);


            // Filter 4 hides the whole difference block. Other filters show AI to AO and the
            // remark column AT, and hide the per-head differences AP to AS.
            if (Int32.Parse(QueryParams["filter"]) == 4)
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
                book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10); ;
                book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10); ;
                book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(4); ;
                book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(10); ;
                book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(10); ;
                book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(10); ;
                book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(10); ;
                book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = Convert.ToDouble(30);
            }
        }
        else
        {
            // Filter 3 hides the 2B and difference blocks, leaving only X (2B Note Type) at a
            // visible width.
            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);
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
            book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = Convert.ToDouble(0);
        }
        // The heading row is row 5 (title, filter line, blank, banners, headings), so data starts
        // at row 6.
        intrw++;

        // Sr, Status, Party and GSTIN are shared by both sides. The remaining records headings run
        // from E to S, with L for total tax and M to P for its components.
        rngValc = ("A" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Sr";
        rngValc = ("B" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Status";



        rngValc = ("C" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Party";

        rngValc = ("D" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "GSTIN";
        rngValc = ("E" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Period";
        rngValc = ("F" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Note No";

        rngValc = ("G" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "POS";

        rngValc = ("H" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Note Date";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("I" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Note Type";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("J" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("K" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("L" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "TAX";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("M" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "IGST";

        rngValc = ("N" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "CGST";

        rngValc = ("O" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "SGST";

        rngValc = ("P" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "CESS";

        rngValc = ("Q" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "CFS";

        rngValc = ("R" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "RC";
        rngValc = ("S" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Remark";

        ///GSTR2B Columns
        book.Worksheets[sheetno].Range[intrw, 1, intrw, 19].Interior.Color = xlRangeColor;

        // The 2B headings in T to AH mirror the records columns E to S in the same order, so
        // matching fields sit 15 columns apart.
        rngValc = ("T" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Period";

        rngValc = ("U" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Note No";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("V" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "POS";

        rngValc = ("W" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Note Date";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("X" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Note Type";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("Y" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("Z" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("AA" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "TAX";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("AB" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "IGST";

        rngValc = ("AC" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "CGST";

        rngValc = ("AD" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "SGST";

        rngValc = ("AE" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "CESS";

        rngValc = ("AF" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "CFS";

        rngValc = ("AG" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "RC";
        rngValc = ("AH" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Remark";

        book.Worksheets[sheetno].Range[intrw, 20, intrw, 37].Interior.Color = xlRangeColor2;
        book.Worksheets[sheetno].Range[intrw, 20, intrw, 37].Font.Color = Color.White;

        ///Diff
        rngValc = ("AI" + intrw);
        // The difference block has no Note Type column. From AM on, it holds value, taxable, total
        // tax, the four tax heads and a remark in AT.
        book.Worksheets[sheetno].Cells[rngValc].Value = "Period";
        rngValc = ("AJ" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Note No";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("AK" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "POS";

        rngValc = ("AL" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Note Date";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("AM" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("AN" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("AO" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "TAX";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("AP" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "IGST";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("AQ" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "CGST";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("AR" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "SGST";
        book.Worksheets[sheetno].Cells[rngValc].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rngValc = ("AS" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "CESS";

        rngValc = ("AT" + intrw);
        book.Worksheets[sheetno].Cells[rngValc].Value = "Remark/Matching Criteria";

        book.Worksheets[sheetno].Range[intrw, 35, intrw, 46].Interior.Color = xlRangeColor3;
        book.Worksheets[sheetno].Cells[rngValc].Font.Bold = true;
        // Wrapping and borders are applied to the heading row only, across columns 1 to 50. Data
        // rows get no borders.
        book.Worksheets[sheetno].Range[intrw, 1, intrw, col].WrapText = true;
        /////////////////////////////////////////////
        book.Worksheets[sheetno].Cells[intrw, 1, intrw, col].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle =
            XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[intrw, 1, intrw, col].Borders[XlBordersIndex.xlInsideVertical].LineStyle =
            XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[intrw, 1, intrw, col].Borders[XlBordersIndex.xlEdgeTop].LineStyle =
            XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[intrw, 1, intrw, col].Borders[XlBordersIndex.xlEdgeBottom].LineStyle =
            XlLineStyle.xlContinuous;
        intrw++;
        /////////////Heading Print ends/////////////////

        DataView dv = ds.Tables[0].DefaultView;
        // Sorting by party name then date makes the distinct ctin list below follow party-name
        // order. Inside each party, rows follow date order.
        dv.Sort = "cname,idt";
        // A salpha value other than ALL keeps only names starting with that text. For example, "A"
        // gives "cname like 'A*' ". Single quotes are doubled so that a quote in the value cannot
        // end the filter string early.
        if (QueryParams["salpha"] != null && QueryParams["salpha"].ToString().Trim().ToUpper() != "ALL")
            dv.RowFilter = "cname like '" + QueryParams["salpha"].ToString().Replace("'", "''") + "*' ";
        // One row per distinct GSTIN, in the order of the sorted, filtered view. Each one drives
        // one outer-loop pass.
        DataTable Dt = dv.ToTable(true, "ctin");
        // DataTable.DefaultView returns the same DataView object each time, so dv1 is dv. Setting
        // dv1.RowFilter below replaces the salpha filter, while the cname,idt sort stays in place.
        DataView dv1 = ds.Tables[0].DefaultView;

        for (int i = 0; i < Dt.Rows.Count; i++)
        {
            gstin = Dt.Rows[i]["ctin"].ToString();
            // The party name is taken from the first row for this GSTIN. It is an empty string if
            // the filter matches nothing.
            dv1.RowFilter = "ctin='" + gstin + "'";
            Party = dv1.Count > 0 ? dv1[0]["cname"].ToString() : string.Empty;

            // A copy of this party's rows is made and split into records rows and 2B rows. Each
            // ToTable snapshot is taken before the shared filter on dv_gstr1 is changed, so the
            // order of these steps matters.
            DataTable dtvch = dv1.ToTable();
            DataView dv_gstr1 = dtvch.DefaultView;
            dv_gstr1.RowFilter = "source = 'soft'";
            DataView dvsoft = dv_gstr1.ToTable().DefaultView;

            dv_gstr1.RowFilter = "source = 'gstn'";
            DataView dvgst = dv_gstr1.ToTable().DefaultView;

            // Distinct invid and period pairs across both sources. Each pair becomes one output
            // group, whether it appears on one side or on both.
            DataTable dtinvs = dv1.ToTable(true, "invid", "period");

            string invid = "", swperiod = "";
            int cntRows = 0, added2 = 0;
            string n_period = "", n_inum = "", n_pos = "", n_idt = "";
            string p_period = "", p_inum = "", p_pos = "", p_idt = "";


            // Each pass writes one group starting at intrw. The group ends one line past its last
            // 2B row, or after a single line when there is at most one 2B row.
            for (int ri = 0; ri < dtinvs.Rows.Count; ri++)
            {
                invid = dtinvs.Rows[ri]["invid"].ToString();
                swperiod = dtinvs.Rows[ri]["period"].ToString();

                //ROW2//INVOICE ROWS
                string fil_desc_n = "invid = " + invid + (swperiod.Trim() != "" ? " and period = " + swperiod : "");
                // For example, invid 17 with period 4 gives "invid = 17 and period = 4". A blank
                // period drops the period clause and matches on invid alone.
                dvsoft.RowFilter = fil_desc_n;

                liCntUnmatched = liCntUnmatched + 1;
                rngValc = ("A" + intrw);
                book.Worksheets[sheetno].Cells[rngValc].Value = liCntUnmatched.ToString(); 
                // Amounts from both sides start at zero in each group. A side with no row
                // therefore contributes zero, and the difference shows the full signed value of
                // the other side.
                decimal amt = 0, txval = 0, igst = 0, cgst = 0, sgst = 0, csgst = 0;
                decimal p_amt = 0, p_txval = 0, p_igst = 0, p_cgst = 0, p_sgst = 0, p_csgst = 0;
                // tValC holds the records total tax, tTCSAc the first 2B row's total tax, and
                // tTCSAmt their difference. cntRows counts the 2B rows and added2 flags a records
                // row; both feed the status column.
                tValC = 0; tTCSAc = 0; tTCSAmt = 0;
                cntRows = 0; added2 = 0;
                MatchType = ""; has1stRow = "";
                // Only the first matching records row is printed. Any further records rows with
                // the same invid and period are not shown.
                if (dvsoft.Count > 0)
                { 
                    DataRow dr = dvsoft[0].Row;
                    added2 = 1;
                    rngValc = ("c" + intrw);
                    sValC = Party;
                    // The fourth argument is 0 for text fields and 1 for amounts and difference
                    // cells throughout the method.
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno); 
                    rngValc = ("d" + intrw);
                    sValC = gstin;
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                    n_period = dr["swperiod"].ToString();
                    rngValc = ("e" + intrw);
                    sValC = getMonthshortFirstThree(n_period)+ "," +dr["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                    rngValc = ("F" + intrw);
                    sValC = dr["inum"].ToString(); n_inum = sValC;
                    // A blank note number is written as a single space rather than an empty
                    // string. n_inum keeps the original value for the comparison.
                    if (sValC.Trim() == "") sValC = " "; 
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                    rngValc = ("g" + intrw);
                    // The cell shows the state name from gststatenamebygstcode. n_pos keeps the
                    // raw pos code, so the mismatch test compares codes, not names.
                    sValC = gststatenamebygstcode(dr["pos"].ToString()); n_pos = dr["pos"].ToString();
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                    rngValc = ("H" + intrw);
                    sValC = dr["idt"].ToString();
                    // The date is reformatted to dd-MMM-yy before it is stored in n_idt. The
                    // comparison is therefore on that day-level text, and a blank date stays
                    // blank.
                    if (sValC.Trim() != "") sValC = Convert.ToDateTime(sValC).ToString("dd-MMM-yy");
                    n_idt = sValC;
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                    rngValc = ("I" + intrw);
                    sValC = GetDebitCredit(dr["ntty"].ToString());
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);

                    rngValc = ("j" + intrw);
                    sValC = dr["val"].ToString(); amt = CDec(dr["val"].ToString());
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                    rngValc = ("k" + intrw); 
                    sValC = dr["txval"].ToString(); txval = CDec(dr["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                    rngValc = ("M" + intrw);
                    sValC = dr["iamt"].ToString(); igst = CDec(dr["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                    rngValc = ("N" + intrw);
                    sValC = dr["camt"].ToString(); cgst = CDec(dr["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                    rngValc = ("O" + intrw);
                    sValC = dr["samt"].ToString(); sgst = CDec(dr["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                    rngValc = ("P" + intrw);
                    sValC = dr["csamt"].ToString(); csgst = CDec(dr["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                    // Column L shows the sum of the four tax heads. For example, IGST 0 + CGST 90
                    // + SGST 90 + CESS 0 gives 180.
                    tValC = igst + cgst + sgst + csgst;
                    rngValc = ("L" + intrw);
                    sValC = tValC.ToString();
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                    rngValc = ("Q" + intrw);
                    sValC = getYesNo(dr["cfs"].ToString());
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                    rngValc = ("R" + intrw);
                    sValC = getYesNo(dr["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                    rngValc = ("S" + intrw);
                    sValC = dr["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);

                    has1stRow = dr["matchlevel_desc"].ToString();

                }
                // Shades the records area of the group's first line, even when no records row was
                // found.
                book.Worksheets[sheetno].Range[intrw, 1, intrw, 19].Interior.Color = headcolor1;
                fil_desc_n = "invid = " + invid + (swperiod.Trim() != "" ? " and period = " + swperiod : "");
                dvgst.RowFilter = fil_desc_n;


                MatchType = "";
                has1stRow = "";
                // rw fixes the group's first line. Serial, status and the difference amounts are
                // written there, while intrw may move down for extra 2B rows.
                rw = intrw;

                if (dvgst.Count > 0)
                {
                    // cntRows records how many 2B rows matched. It is zero when the invoice exists
                    // only in the records.
                    cntRows = dvgst.Count;
                    for (int rtvch = 0; rtvch < cntRows; rtvch++)
                    {
                        DataRow dr = dvgst[rtvch].Row;
                        // The first 2B row shares the line with the records row. Each later 2B row
                        // moves to a new line below it.
                        if (rtvch > 0) intrw = intrw + 1;



                        if (rtvch == 0)
                        {
                            MatchType = dr["matchlevel"].ToString();
                        }
                        // Period, POS, note type, amounts, CFS, RC and remark are printed for
                        // every 2B row. Only row 0 feeds the p_* values and the match fields used
                        // for the differences.
                        p_period = dr["swperiod"].ToString();
                        rngValc = ("T" + intrw);
                        sValC = getMonthshortFirstThree(p_period)+ "," +dr["source_year"].ToString();
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                        rngValc = ("U" + intrw);
                        sValC = dr["inum"].ToString();
                        if (rtvch == 0) p_inum = sValC;
                        if (sValC.Trim() == "") sValC = " ";
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                        rngValc = ("V" + intrw);
                        sValC = gststatenamebygstcode(dr["pos"].ToString());
                        if (rtvch == 0) p_pos = dr["pos"].ToString();
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                        rngValc = ("W" + intrw);
                        sValC = dr["idt"].ToString();
                        if(sValC.Trim()!="")
                        sValC = Convert.ToDateTime(sValC).ToString("dd-MMM-yy");
                        if (rtvch == 0) p_idt = sValC;
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                        rngValc = ("X" + intrw);
                        sValC = GetDebitCredit(dr["ntty"].ToString());
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                        rngValc = ("Y" + intrw);
                        sValC = dr["val"].ToString();
                        if (rtvch == 0) p_amt = CDec(dr["val"].ToString());
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                        rngValc = ("Z" + intrw);
                        sValC = dr["txval"].ToString();
                        if (rtvch == 0) p_txval = CDec(dr["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                        rngValc = ("AB" + intrw);
                        sValC = dr["iamt"].ToString();
                        if (rtvch == 0) p_igst = CDec(dr["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                        rngValc = ("AC" + intrw);
                        sValC = dr["camt"].ToString();
                        if (rtvch == 0) p_cgst = CDec(dr["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                        rngValc = ("AD" + intrw);
                        sValC = dr["samt"].ToString();
                        if (rtvch == 0) p_sgst = CDec(dr["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                        rngValc = ("AE" + intrw);
                        sValC = dr["csamt"].ToString();
                        if (rtvch == 0) p_csgst = CDec(dr["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                        // Total tax is taken from the first 2B row only. The AA cell on every line
                        // of the group shows that same figure.
                        if (rtvch == 0) tTCSAc = p_igst + p_cgst + p_sgst + p_csgst;
                        rngValc = ("AA" + intrw);
                        sValC = tTCSAc.ToString();
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);


                        rngValc = ("AF" + intrw);
                        sValC = getYesNo(dr["CFS"].ToString());
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                        rngValc = ("AG" + intrw);
                        sValC = getYesNo(dr["rchrg"].ToString());
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                        rngValc = ("AH" + intrw);
                        sValC = dr["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                        if (rtvch == 0) has1stRow = dr["matchlevel_desc"].ToString();

                        // Party and GSTIN are repeated on each 2B line so that every printed line
                        // carries its party.
                        rngValc = ("c" + intrw);
                        sValC = Party;
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno);
                        rngValc = ("d" + intrw);
                        sValC = gstin;
                        print_excelValueMultiplesheet(ref book, rngValc, sValC, 0, false, sheetno); 
                        book.Worksheets[sheetno].Range[intrw, 20, intrw, 37].Interior.Color = headcolor3;

                    }
                }
                book.Worksheets[sheetno].Range[intrw, 22, intrw, 38].Interior.Color = headcolor3;
                // Differences are GSTR-2B minus records. For example, a taxable value of 1,050 in
                // 2B against 1,000 in records gives AN = 50. A missing 2B row gives -1,000.
                tTCSAmt = tTCSAc - tValC;
                decimal t_amt = p_amt - amt;
                decimal t_txval = p_txval - txval;
                decimal t_igst = p_igst - igst;
                decimal t_cgst = p_cgst - cgst;
                decimal t_sgst = p_sgst - sgst;
                decimal t_csgst = p_csgst - csgst;



                // Field-by-field flags are written only when both sides exist and the first 2B
                // row's matchlevel_desc, trimmed and lower-cased, is not "ok". Otherwise the four
                // flag cells are blanked on the group's last line.
                if (cntRows > 0 && added2 > 0 && has1stRow.Trim().Trim().ToLower() != "ok")
                {
                    // Each flag shows "Mismatch" when the records value differs from the first 2B
                    // row's value. Period and note number are compared as raw strings, POS as
                    // codes, and date in dd-MMM-yy text.
                    sValC = p_period == n_period ? "" : "Mismatch";
                    rngValc = ("AI" + rw);
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                    sValC = p_inum == n_inum ? "" : "Mismatch";
                    rngValc = ("AJ" + rw);
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);

                    sValC = p_pos == n_pos ? "" : "Mismatch";
                    rngValc = ("AK" + rw);
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                    sValC = p_idt == n_idt ? "" : "Mismatch";
                    rngValc = ("AL" + rw);
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
  

                }
                else
                {
                    sValC = "";
                    rngValc = ("AI" + intrw);
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                    rngValc = ("AJ" + intrw);
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);

                    rngValc = ("AK" + intrw);
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                    rngValc = ("AL" + intrw);
                    print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);

                }
                // The amount differences go on the group's first line (rw), next to the records
                // row they compare against.
                rngValc = ("AM" + rw);
                sValC = t_amt.ToString();
                print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                rngValc = ("AN" + rw);
                sValC = t_txval.ToString();
                print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                rngValc = ("AO" + rw);
                sValC = tTCSAmt.ToString();
                print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);


                rngValc = ("AP" + rw);
                sValC = t_igst.ToString();
                print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                rngValc = ("AQ" + rw);
                sValC = t_cgst.ToString();
                print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                rngValc = ("AR" + rw);
                sValC = t_sgst.ToString();
                print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);
                rngValc = ("AS" + rw);
                sValC = t_csgst.ToString();
                print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);



                rngValc = ("AT" + rw);
                sValC = "";
                // The match remark needs a records row, at least one 2B row, a first-row
                // matchlevel_desc other than "ok", and a non-blank matchlevel.
                if (cntRows > 0 && added2 > 0 && has1stRow.Trim().Trim().ToLower() != "ok" && MatchType.Trim() != "")
                    sValC = fnMatchLevelText(MatchType); ; print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);


                rngValc = ("B" + rw);
                // GetStatusF derives the status text in column B from the match description, the
                // 2B row count and whether a records row was found.
                sValC = GetStatusF(has1stRow, cntRows, added2);
                print_excelValueMultiplesheet(ref book, rngValc, sValC, 1, false, sheetno);

                // Red text and light-yellow fill cover the difference block on every line of the
                // group, from rw down to intrw.
                book.Worksheets[sheetno].Range[rw, 35, intrw, 46].Font.Color = System.Drawing.Color.Red;
                book.Worksheets[sheetno].Range[rw, 35, intrw, 46].Interior.Color = c3;
                // Moves the cursor past the group's last line, so the next invoice group starts on
                // a fresh row.
                intrw = intrw + 1;
            }
        }
    }
}
