/*
 * Builds one worksheet of a GSTR-2A versus GSTR-2B reconciliation workbook. The layout and which
 * column groups appear are chosen from query parameters, mainly status. The method first writes a
 * title block, grouped headings and column headings, and freezes the sheet below the heading row.
 * It then walks the distinct 2B records in ds.Tables[1]. For each one it prints the first 2B row
 * on the left, every matching 2A row on the right, and a Difference block computed from the two
 * sides. Diagnostic lines are written to logrep.txt as the walk proceeds.
 */
using BrineVik;
using System;
using System.Data;
using System.IO;
using GstReporting;
using EvraNia;
using System.Web;
using GstHandler;
using Newtonsoft.Json.Linq;
using System.Drawing;
using NativeExcel;
using HAlign = NativeExcel.XlHAlign;
using ICSharpCode.SharpZipLib.Zip;

public partial class BrineVik_GSTR1_excelFile6 : System.Web.UI.Page
{
    /// <summary>
    /// Adds a sheet to book and fills the sheet at index sheetno from ds.Tables[1]. The table must
    /// have the columns used below: identityid, period, sourcedb, source, inum, idt, val, txval,
    /// iamt, camt, samt, csamt, cfs3B, rchrg, remark, matchlevel, matchstatus, fldtr1,
    /// matchidentityid and matchperiod. The stype argument becomes the sheet name, and nature is
    /// not read here. Status values 3 and 4 hide the 2B side or the 2A side respectively, and both
    /// of them drop the Difference block.
    /// </summary>
    private void print_GSTR_2A2B_Recon_recordwise_Format2Detail(ref IWorkbook book, string stype, int sheetno, string nature, System.Data.DataSet ds)
    {
        // orgrow holds the first sheet row of the current record group, so that difference and
        // status cells line up with the 2B row even when several 2A rows follow it.
        int orgrow = 0;
        string m = "";
        // year, period and status are parsed with int.Parse, so each of them must be present as an
        // integer string or the method throws before any output is written.
        int year = int.Parse(QueryParams["year"]);
        int period = int.Parse(QueryParams["period"]);

        // The counterparty GSTIN and name are optional and fall back to empty strings, so F2 then
        // shows just " (  )".
        string ctin = "";
        if (QueryParams["ctin"] != null) ctin = QueryParams["ctin"].ToString();

        string cname = "";
        if (QueryParams["cname"] != null) cname = QueryParams["cname"].ToString();

        // The heading grows in steps: the base title, then an optional status label in brackets,
        // then the month part.
        string headtext = "GSTR-2A vs GSTR-2B Reconciliation Summary ";

        // Each status code maps to a label, and any other code leaves ttext empty, so no bracketed
        // label is added.
        string ttext = "";
        if (int.Parse(QueryParams["status"]) == 1) ttext = "Partly Matched";
        if (int.Parse(QueryParams["status"]) == 2) ttext = "Matched";
        if (int.Parse(QueryParams["status"]) == 5) ttext = "UnMatched";

        if (int.Parse(QueryParams["status"]) == 3) ttext = "Not in GSTR-2A";
        if (int.Parse(QueryParams["status"]) == 4) ttext = "Not in GSTR-2B";

        // Only a non-empty label gets brackets, for example status 2 gives "GSTR-2A vs GSTR-2B
        // Reconciliation Summary  (Matched)".
        if (ttext.Trim() != "")
            headtext = headtext + " (" + ttext + ")";

        // Period 0 means the report covers all months. Any other period is turned into a month
        // name by Return_MonName2A2B.
        if (period != 0)
        {
            clspcommon cmn = new clspcommon();
            headtext = headtext + "  Month : " + Return_MonName2A2B(period);
        }
        else
            headtext = headtext + "  Month : All";

        // totcol is the number of sheet columns, A to AN, that the title merge, the heading
        // borders and the row width span.
        int totcol = 40;
        decimal dBooktot, dGstrtot, dBooktotalimp;
        dBooktot = dBooktotalimp = dGstrtot = 0;
        string p = "";

        // A new worksheet is appended before anything is written. All later writes address
        // Worksheets[sheetno], so the caller's sheetno decides which sheet is renamed and filled.
        book.Worksheets.Add();
        string loc = "A1";


        // The client row is looked up by sCodeNo, and its Name and GSTIN columns must exist
        // because they are read directly.
        EvraNia.Coffice coff = new EvraNia.Coffice();
        //--Extract Client Details
        DataRow drow = coff.GetClientDetailDro("Name", sCodeNo, 0);

        string clname = drow["Name"].ToString();
        string clGSTIN = drow["GSTIN"].ToString();
        // The financial year label spans two calendar years. For example, year 2023 gives
        // "F.Y.:2023-2024".
        string fy = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        clname = clname + " (" + clGSTIN + ") (" + fy + ")";

        // The sheet takes stype as its name, and the font settings apply to every cell of the
        // sheet before the individual cells are written.
        book.Worksheets[sheetno].Name = stype;

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[loc].Value = clname;
        book.Worksheets[sheetno].Cells[loc].Font.Bold = true;
        // Row 1 holds the client line merged across all 40 columns.
        book.Worksheets[sheetno].Range[1, 1, 1, totcol].Merge();


        loc = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[loc].Value = headtext;
        book.Worksheets[sheetno].Cells[loc].Font.Bold = true;
        // The heading text is merged over A2:E2, and the counterparty name and GSTIN are merged
        // over F2:M2.
        book.Worksheets[sheetno].Range[2, 1, 2, 5].Merge();

        loc = "F2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[loc].Value = cname + " ( " + ctin + " )";
        book.Worksheets[sheetno].Cells[loc].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 6, 2, 13].Merge();

        // The palette sets the section colours. c2 is for the 2B headings, c1 is light grey for 2B
        // data, c3 is blue for the 2A headings, c5 is light blue for 2A data, c6 is peach for the
        // Difference headings and c7 is light yellow for Difference data.
        Color c2 = ColHeadingGrid;
        Color c1 = Color.FromArgb(242, 242, 242);
        Color c4 = ColorTranslator.FromHtml("#fce4d6");

        Color c3 = Color.FromArgb(47, 117, 181);
        Color c5 = ColorTranslator.FromHtml("#ddebf7");

        Color c6 = Color.FromArgb(248, 203, 173);

        Color c7 = Color.LightYellow;

        // Row 3 carries one merged group heading per side. The 2B group covers columns 1 to 15 and
        // is skipped when status is 4.
        if (int.Parse(QueryParams["status"]) != 4)
        {
            loc = "A3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[loc].Value = "As per GSTR-2B";
            book.Worksheets[sheetno].Cells[loc].Font.Bold = true;

            book.Worksheets[sheetno].Range[3, 1, 3, 15].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[3, 1, 3, 15].Merge();
            book.Worksheets[sheetno].Range[3, 1, 3, 15].Interior.Color = c2;
        }

        // The 2A group covers columns 16 to 29 in white on blue and is skipped when status is 3.
        if (int.Parse(QueryParams["status"]) != 3)
        {
            loc = "p3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[loc].Value = "As per GSTR-2A";
            book.Worksheets[sheetno].Cells[loc].Font.Bold = true;

            book.Worksheets[sheetno].Range[3, 16, 3, 29].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[3, 16, 3, 29].Merge();
            book.Worksheets[sheetno].Range[3, 16, 3, 29].Interior.Color = c3;
            book.Worksheets[sheetno].Range[3, 16, 3, 29].Font.Color = Color.White;
        }

        // The Difference group covers columns 30 to 40 and only appears when both sides are shown,
        // which means status is neither 3 nor 4.
        if (int.Parse(QueryParams["status"]) != 3 && int.Parse(QueryParams["status"]) != 4)
        {
            loc = "AD3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[loc].Value = "Difference";
            book.Worksheets[sheetno].Cells[loc].Font.Bold = true;

            book.Worksheets[sheetno].Range[3, 30, 3, 40].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[3, 30, 3, 40].Merge();
            book.Worksheets[sheetno].Range[3, 30, 3, 40].Interior.Color = c6;
        }

        // rcnt is the current sheet row. It starts at the column-heading row 4 and advances once
        // per 2B record, plus once for each extra 2A match.
        int rcnt = 4;



        if (int.Parse(QueryParams["status"]) != 4)
        {
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(19);
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(8);
            // With status 3 only the 2B side is shown, so the amount columns F to H and the remark
            // column O get wider.
            if (int.Parse(QueryParams["status"]) == 3)
            {
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
            }
            else
            {
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
            }
            book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(5);
            if (int.Parse(QueryParams["status"]) == 3)
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(15);
            else
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(7);
        }
        else
        {
            // With status 4 the whole 2B block except the serial column A is hidden by zero
            // widths, leaving the 2A side next to it.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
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
        }
        // The 2A side widths follow the same pattern. V to Y are hidden, and status 4 widens the
        // invoice, amount and remark columns because the 2A side then stands alone.
        if (int.Parse(QueryParams["status"]) != 3)
        {
            book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(8);
            if (int.Parse(QueryParams["status"]) == 4)
            {
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(19);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(15);
            }
            else
            {
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(7);
            }
        }
        // In the Difference block the individual tax differences AJ to AM are hidden, while AN is
        // given extra room for the matching-criteria text.
        if (int.Parse(QueryParams["status"]) != 3 && int.Parse(QueryParams["status"]) != 4)
        {
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(30);
        }

        if (int.Parse(QueryParams["status"]) != 4)
        {
            loc = "A" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Sr";

            loc = "B" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Status";

            loc = "C" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Period";
            loc = "D" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Invoice No";
            loc = "E" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "F" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "G" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "H" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "TAX";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "I" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "IGST";
            loc = "J" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "CGST";
            loc = "K" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "SGST";
            loc = "L" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "CESS";

            loc = "M" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "CFS";
            loc = "N" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "RC";
            loc = "O" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Remark";
            book.Worksheets[sheetno].Range[4, 1, 4, 15].Interior.Color = c2;
        }

        // The 2A headings mirror the 2B ones but shift to P to Y, and add the 3B status, the R1
        // date, RC and the remark in Z to AC.
        if (int.Parse(QueryParams["status"]) != 3)
        {
            loc = "P" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Period";
            loc = "Q" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Invoice No";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "R" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "S" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "T" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "U" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "TAX";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "V" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "IGST";
            loc = "W" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "CGST";
            loc = "X" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "SGST";
            loc = "Y" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "CESS";

            loc = "Z" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "3B Status";
            loc = "AA" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "R1 Date";
            loc = "AB" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "RC";

            loc = "AC" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Remark";


            book.Worksheets[sheetno].Range[4, 16, 4, 29].Interior.Color = c3;
            book.Worksheets[sheetno].Range[4, 16, 4, 29].Font.Color = Color.White;
        }


        // The Difference headings reuse the invoice labels over AD to AM, so each column sits
        // under the same meaning as on the two sides.
        if (int.Parse(QueryParams["status"]) != 3 && int.Parse(QueryParams["status"]) != 4)
        {
            loc = "Ad" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Period";
            loc = "AE" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Invoice No";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "AF" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "AG" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "AH" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "AI" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "TAX";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "AJ" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "IGST";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "AK" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "CGST";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "AL" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "SGST";
            book.Worksheets[sheetno].Cells[loc].HorizontalAlignment = (NativeExcel.XlHAlign)
     HAlign.xlHAlignCenter;
            loc = "AM" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "CESS";
            loc = "AN" + rcnt.ToString(); ;
            book.Worksheets[sheetno].Cells[loc].Value = "Remark/Matching Criteria";
            book.Worksheets[sheetno].Range[4, 30, 4, 40].Interior.Color = c6;
        }

        // The 2B amounts are held in ctxtot, camottot, samottot, csamttot, taxvaltot and invtot.
        // The 2A amounts are held in ctxval, camot, samot, csamt, zeroTRtxval and invval. The
        // remaining zeroTR fields receive the differences, 2A minus 2B.
        decimal ctxtot, camottot, samottot, csamttot, taxvaltot, invtot;
        decimal ctxval, camot, samot, csamt, zeroTRtxval, invval;
        decimal zeroTRamt, zeroTRcamt, zeroTRsamt, zeroTRcsamt, zeroTRtxtot, zeroTRinvval;
        ctxtot = camottot = samottot = csamttot = taxvaltot = invtot = 0;
        ctxval = camot = samot = csamt = zeroTRtxval = invval = 0;
        zeroTRamt = zeroTRcamt = zeroTRsamt = zeroTRcsamt = zeroTRtxtot = zeroTRinvval = 0;

        // Only the heading row gets wrapped text and a full border across all 40 columns.
        book.Worksheets[sheetno].Range[rcnt, 1, rcnt, totcol].WrapText = true;
        book.Worksheets[sheetno].Cells[rcnt, 1, rcnt, totcol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rcnt, 1, rcnt, totcol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rcnt, 1, rcnt, totcol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rcnt, 1, rcnt, totcol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;


        /////  freeze ////
        book.Worksheets[sheetno].SplitRow = rcnt;
        // Splitting at row 4 freezes rows 1 to 4, so the title and the headings stay visible while
        // the data scrolls.
        book.Worksheets[sheetno].FreezePanes = true;

       
        // Data starts at row 5, one row below the headings.
        rcnt = rcnt + 1;
        int k = 0;
        int j = 0;
        DataRow[] dr = null;
        int rsr = 0;
        string x = "";
        m = "";
        dr = null;
        x = "";

        // The report is driven by the distinct 2B keys. The 2A rows are reached through their
        // matchidentityid and matchperiod, and 2A rows that match no listed 2B key are never
        // printed.
        DataView view = ds.Tables[1].DefaultView;
        // Passing true to ToTable keeps one row per combination of the four columns. Because
        // sourcedb and source are part of that key, one identity and period under two sourcedb
        // values yields two entries, and both of them select the same 2B and 2A rows.
        DataTable dtbl = view.ToTable(true, "identityid", "period", "sourcedb", "source");
        DataRow[] _drUniq = dtbl.Select("source='2B'", "");
        string curid = "";
        string curprd = "";
        // These are presence flags for the current record. geter2B is set when a 2B row was
        // printed and geter1A when at least one 2A row was printed. They steer the mismatch flags,
        // the matching text and the status cell.
        int geter1A = 0, geter2B = 0;

        // The period, invoice number and formatted date of each side are kept so they can be
        // compared as strings for the Mismatch flags.
        string prd2B, prd2A, inum2B, inum2A, idt2B, idt2A;
        prd2B = prd2A = inum2B = inum2A = idt2B = idt2A = "";

        // The log file sits beside the page and is overwritten at each call. It then collects the
        // number of keys, the filter strings, the status and the row counts.
        string sLog = Server.MapPath("logrep.txt");

        File.WriteAllText(sLog, "Start " + Environment.NewLine);
        File.AppendAllText(sLog, "_drUniq.Length = " + _drUniq.Length.ToString() + Environment.NewLine);
        // Each pass handles one 2B key. It writes the serial number, the 2B row, the matching 2A
        // rows and the differences, and then moves rcnt past the group.
        for (j = 0; j < _drUniq.Length; j++)
        {

            curid = _drUniq[j]["identityid"].ToString();
            curprd = _drUniq[j]["period"].ToString();
            // The filter is built by concatenation, with identityid and period inserted unquoted,
            // so they are compared as the values found in the distinct table.
            m = "identityid = " + curid + " and period = " + curprd + " and source = '2B'";
            File.AppendAllText(sLog, "uniCrea = " + m.ToString() + Environment.NewLine);
            dr = ds.Tables[1].Select(m, "");
            // rsr is the running serial shown in column A. It counts records, not sheet rows, so a
            // record spread over three rows shows one serial on its first row.
            rsr = rsr + 1;

            loc = "A" + rcnt.ToString();
            book.Worksheets[sheetno].Cells[loc].Value = rsr.ToString();
            // All amounts, flags and comparison strings are reset per record, so a side that is
            // missing contributes zeros and empty strings to the differences.
            ctxtot = camottot = samottot = csamttot = taxvaltot = invtot = 0;
            ctxval = camot = samot = csamt = zeroTRtxval = invval = 0;
            zeroTRamt = zeroTRcamt = zeroTRsamt = zeroTRcsamt = zeroTRtxtot = zeroTRinvval = 0;
            k = 0;
            geter1A = 0;
            geter2B = 0;
            x = "";
            m = "";
            prd2B = prd2A = inum2B = inum2A = idt2B = idt2A = "";
            dBooktot = dGstrtot = 0;
            File.AppendAllText(sLog, "status = " + QueryParams["status"].ToString() + Environment.NewLine);

            // The 2B side is skipped entirely for status 4. Its amounts then stay zero, but the
            // difference block is not printed for that status anyway.
            if (int.Parse(QueryParams["status"]) != 4)
            {
                File.AppendAllText(sLog, "dr.Length = " + dr.Length.ToString() + Environment.NewLine);

                // Only the first selected 2B row (k = 0) is printed, even if the filter returns
                // more than one.
                if (dr.Length > 0)
                {
                    geter2B = 1;
                    x = dr[k]["period"].ToString();
                    k = 0;
                    prd2B = dr[k]["period"].ToString();
                    loc = "C" + rcnt.ToString();
                    // The period cell shows the text returned by Return_MonName2A2B_ingrid for the
                    // numeric period and sourcedb, and both of those must parse as integers.
                    x = Return_MonName2A2B_ingrid(Convert.ToInt32(prd2B), Convert.ToInt32(dr[k]["sourcedb"].ToString()));
                    print_excelValueMultiplesheet(ref book, loc, x, 0, false, sheetno);
                    File.AppendAllText(sLog, "rrr = " + rcnt.ToString()+ Environment.NewLine);

                    loc = "D" + rcnt.ToString();
                    x = dr[k]["inum"].ToString();
                    inum2B = x;
                    print_excelValueMultiplesheet(ref book, loc, x, 0, false, sheetno);
                    loc = "E" + rcnt.ToString();
                    x = dr[k]["idt"].ToString();
                    // A blank date stays blank. Otherwise the date is parsed and reformatted, for
                    // example 2023-04-05 becomes "05-Apr-23".
                    if (x.Trim() != "")
                        x = Convert.ToDateTime(x).ToString("dd-MMM-yy");
                    idt2B = x;
                    print_excelValueMultiplesheet(ref book, loc, x, 0, false, sheetno);
                    loc = "F" + rcnt.ToString();
                    x = dr[k]["val"].ToString();
                    // Each amount is printed as its raw text and also parsed with CDec into the 2B
                    // totals that the difference step uses.
                    invtot = CDec(dr[k]["val"].ToString());
                    print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                    loc = "G" + rcnt.ToString();
                    x = dr[k]["txval"].ToString();
                    taxvaltot = CDec(dr[k]["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                    loc = "I" + rcnt.ToString();
                    x = dr[k]["iamt"].ToString();
                    ctxtot = CDec(dr[k]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                    loc = "J" + rcnt.ToString();
                    x = dr[k]["camt"].ToString();
                    camottot = CDec(dr[k]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                    loc = "K" + rcnt.ToString();
                    x = dr[k]["samt"].ToString();
                    samottot = CDec(dr[k]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                    loc = "L" + rcnt.ToString();
                    x = dr[k]["csamt"].ToString();
                    csamttot = CDec(dr[k]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                    dBooktot = ctxtot + camottot + samottot + csamttot;
                    loc = "H" + rcnt.ToString();
                    x = dBooktot.ToString();
                    print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                    loc = "M" + rcnt.ToString();
                    // Column M shows the cfs3B value and column N the reverse-charge value, each
                    // converted by getYesNo.
                    x = getYesNo(dr[k]["cfs3B"].ToString());
                    print_excelValueMultiplesheet(ref book, loc, x, 0, false, sheetno);
                    loc = "N" + rcnt.ToString();
                    x = getYesNo(dr[k]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, loc, x, 0, false, sheetno);
                    loc = "o" + rcnt.ToString();
                    x = dr[k]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, loc, x, 0, false, sheetno);
                    // The 2B matchlevel and matchstatus are captured here but cleared before the
                    // 2A lookup, so only 2A values reach the difference and status cells.
                    m = dr[k]["matchlevel"].ToString();
                    p = dr[k]["matchstatus"].ToString();
                }
                // The 2B data cells get the grey fill except when status is 3.
                if (int.Parse(QueryParams["status"]) != 3)
                    book.Worksheets[sheetno].Range[rcnt, 1, rcnt, 15].Interior.Color = c1;
            }
            // The 2A rows are linked back to this 2B key through matchidentityid and matchperiod,
            // not through their own identityid.
            m = "matchidentityid = " + curid + " and matchperiod = " + curprd + " and source = '2A'";
            dr = ds.Tables[1].Select(m, "");
            m = "";
            p = "";
            // orgrow records the row of the 2B entry and of the first 2A match. The difference,
            // status and matching cells are written on this row.
            orgrow = rcnt;
            // The 2A side is skipped for status 3, which leaves its amounts at zero.
            if (int.Parse(QueryParams["status"]) != 3)
            {
                if (dr.Length > 0)
                {

                    // Every matching 2A row is printed. Each overwrites the 2A amounts, p and m,
                    // so after the loop they hold the values of the last row.
                    for (k = 0; k < dr.Length; k++)
                    {
                        // The first match shares the 2B row, and each further match takes a new
                        // sheet row. For example, three matches occupy rows orgrow, orgrow+1 and
                        // orgrow+2.
                        if (k > 0) rcnt = rcnt + 1;
                        geter1A = 1;
                        x = dr[k]["period"].ToString();
                        prd2A = dr[k]["period"].ToString();
                        loc = "p" + rcnt.ToString();
                        // The period cell uses the same conversion as on the 2B side, applied to
                        // the 2A row's period and sourcedb.
                        x = Return_MonName2A2B_ingrid(Convert.ToInt32(prd2A), Convert.ToInt32(dr[k]["sourcedb"].ToString()));
                        print_excelValueMultiplesheet(ref book, loc, x, 0, false, sheetno);

                        loc = "Q" + rcnt.ToString();
                        x = dr[k]["inum"].ToString();
                        inum2A = x;

                        print_excelValueMultiplesheet(ref book, loc, x, 0, false, sheetno);
                        loc = "R" + rcnt.ToString();
                        x = dr[k]["idt"].ToString();
                        if (x.Trim() != "")
                            x = Convert.ToDateTime(x).ToString("dd-MMM-yy");
                        idt2A = x;
                        print_excelValueMultiplesheet(ref book, loc, x, 0, false, sheetno);
                        loc = "S" + rcnt.ToString();
                        x = dr[k]["val"].ToString();
                        invval = CDec(dr[k]["val"].ToString());
                        print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                        loc = "T" + rcnt.ToString();
                        x = dr[k]["txval"].ToString();
                        zeroTRtxval = CDec(dr[k]["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                        loc = "V" + rcnt.ToString();
                        x = dr[k]["iamt"].ToString();
                        ctxval = CDec(dr[k]["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                        loc = "W" + rcnt.ToString();
                        x = dr[k]["camt"].ToString();
                        camot = CDec(dr[k]["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                        loc = "X" + rcnt.ToString();
                        x = dr[k]["samt"].ToString();
                        samot = CDec(dr[k]["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                        loc = "Y" + rcnt.ToString();
                        x = dr[k]["csamt"].ToString();
                        csamt = CDec(dr[k]["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                        // The 2A total tax in column U is built the same way as column H on the 2B
                        // side.
                        dGstrtot = ctxval + camot + samot + csamt;
                        loc = "U" + rcnt.ToString();
                        x = dGstrtot.ToString();
                        print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                        loc = "Z" + rcnt.ToString();
                        // Column Z uses get3BSTATUS, whereas the 2B side uses getYesNo for the
                        // same cfs3B column. Column AA prints fldtr1 as it is stored.
                        x = get3BSTATUS(dr[k]["cfs3B"].ToString());
                        print_excelValueMultiplesheet(ref book, loc, x, 0, false, sheetno);
                        loc = "AA" + rcnt.ToString();
                        x = dr[k]["fldtr1"].ToString();
                        print_excelValueMultiplesheet(ref book, loc, x, 0, false, sheetno);
                        loc = "AB" + rcnt.ToString();
                        x = getYesNo(dr[k]["rchrg"].ToString());
                        print_excelValueMultiplesheet(ref book, loc, x, 0, false, sheetno);


                        loc = "AC" + rcnt.ToString();
                        x = dr[k]["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, loc, x, 0, false, sheetno);
                        // p and m take the matchstatus and matchlevel of the current 2A row, and
                        // they decide the difference gating and the status text later.
                        p = dr[k]["matchstatus"].ToString();
                        m = dr[k]["matchlevel"].ToString();
                        // Status cannot be 4 and 3 at once, so inside this branch the test always
                        // passes and each 2A row gets the light-blue fill.
                        if (int.Parse(QueryParams["status"]) != 4)
                        {
                            book.Worksheets[sheetno].Range[rcnt, 16, rcnt, 29].Interior.Color = c5;
                        }

                       
                    }
                }
                // After the loop the last row's columns 19 to 29 are filled again. When there are
                // no 2A matches, this fills S to AC of the 2B row.
                if (int.Parse(QueryParams["status"]) != 4)
                    book.Worksheets[sheetno].Range[rcnt, 19, rcnt, 29].Interior.Color = c5;
            }


            // Every difference is 2A minus 2B and uses the last 2A row. For example, a 2A IGST of
            // 162 against a 2B IGST of 180 gives zeroTRamt = -18.
            dBooktotalimp = dGstrtot - dBooktot;
            // With no 2A row the 2A values stay 0, so a 2B-only invoice of 1000 yields
            // zeroTRinvval = -1000.
            zeroTRinvval = invval - invtot;
            zeroTRcsamt =csamt - csamttot;
            zeroTRsamt = samot - samottot;
            zeroTRcamt = camot - camottot;
            zeroTRamt = ctxval - ctxtot;
            zeroTRtxtot = zeroTRtxval - taxvaltot;
            // The Difference block is written only when both sides are shown, and it is written
            // once per record.
            if (int.Parse(QueryParams["status"]) != 3 && int.Parse(QueryParams["status"]) != 4)
            {
                // The Period, Invoice No and Invoice Date flags compare the stored strings. They
                // are written on orgrow only when both sides were found and the matchstatus is not
                // "fully", ignoring case and surrounding spaces.
                if (geter1A > 0 && geter2B > 0 && p.Trim().Trim().ToLower() != "fully")
                {
                    // Equal values leave the cell blank, and any difference in the text shows
                    // "Mismatch". Because the dates were reformatted, this compares dates at day
                    // level.
                    x = prd2A == prd2B ? "" : "Mismatch";
                    loc = "Ad" + orgrow.ToString();
                    print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                    x = inum2A == inum2B ? "" : "Mismatch";
                    loc = "AE" + orgrow.ToString();
                    print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                    x = idt2A == idt2B ? "" : "Mismatch";
                    loc = "AF" + orgrow.ToString();
                    print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);

                }
                else
                {
                    // The blank flags go to the current row rcnt, which equals orgrow unless
                    // several 2A matches advanced it.
                    x = "";
                    loc = "AD" + rcnt.ToString();
                    print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                    loc = "AE" + rcnt.ToString();
                    print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                    loc = "AF" + rcnt.ToString();
                    print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                }
                // Each amount difference is written on orgrow. It appears only when it is non-zero
                // and the matchstatus test passes, and otherwise the cell is blank.
                loc = "AG" + orgrow.ToString();
                // For AG, the test compares against "ok", as does AL below, while AH to AK and AM
                // compare against "fully".
                if (p.Trim().Trim().ToLower() != "ok" && zeroTRinvval != 0)
                    x = zeroTRinvval.ToString();
                else
                    x = "";
                print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);


                // The taxable value difference compares the 2A txval with the 2B txval.
                loc = "AH" + orgrow.ToString();
                if (p.Trim().Trim().ToLower() != "fully" && zeroTRtxtot != 0)
                    x = zeroTRtxtot.ToString();
                else
                    x = "";
                print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);


                // The total tax difference is dGstrtot minus dBooktot, which is the U column
                // against the H column.
                loc = "AI" + orgrow.ToString();
                if (p.Trim().Trim().ToLower() != "fully" && dBooktotalimp != 0)
                    x = dBooktotalimp.ToString();
                else
                    x = "";
                print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);


                loc = "AJ" + orgrow.ToString();
                if (p.Trim().Trim().ToLower() != "fully" && zeroTRamt != 0)
                    x = zeroTRamt.ToString();
                else
                    x = "";
                print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                loc = "AK" + orgrow.ToString();
                if (p.Trim().Trim().ToLower() != "fully" && zeroTRcamt != 0)
                    x = zeroTRcamt.ToString();
                else
                    x = "";
                print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                loc = "AL" + orgrow.ToString();
                if (p.Trim().Trim().ToLower() != "ok" && zeroTRsamt != 0)
                    x = zeroTRsamt.ToString();
                else
                    x = "";
                print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                loc = "AM" + orgrow.ToString();
                if (p.Trim().Trim().ToLower() != "fully" && zeroTRcsamt != 0)
                    x = zeroTRcsamt.ToString();
                else
                    x = "";
                print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);


                // The matching-criteria text in AN comes from fnMatchLevelText. It is shown only
                // when both sides exist, the status is not "fully" and a matchlevel was present on
                // the last 2A row.
                loc = "AN" + orgrow.ToString();
                x = "";
                if (geter1A > 0 && geter2B > 0 && p.Trim().Trim().ToLower() != "fully" && m.Trim() != "")
                    x = fnMatchLevelText(m);
                print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);

                // Column B of the 2B row gets the status text from GetStatusF. That text depends
                // on the last matchstatus and on which sides were found, for example p "" with
                // geter1A 0 and geter2B 1 for a 2B-only record.
                loc = "B" + orgrow.ToString();

                x = GetStatusF(p,geter1A, geter2B);
                print_excelValueMultiplesheet(ref book, loc, x, 1, false, sheetno);
                // The whole Difference range of the record's first row is shown in red on light
                // yellow, including blank cells.
                book.Worksheets[sheetno].Range[orgrow, 30, orgrow, 40].Font.Color = Color.Red;
                book.Worksheets[sheetno].Range[orgrow, 30, orgrow, 40].Interior.Color = c7;
            }
            // The next record starts one row below the last row used, whether that row was the 2B
            // row or the last 2A match.
            rcnt = rcnt + 1;
        }
    }
}
