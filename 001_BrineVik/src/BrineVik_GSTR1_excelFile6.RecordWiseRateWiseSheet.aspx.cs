/*
 * Builds one worksheet that sets GSTR-2B records beside GSTR-2A records, one spreadsheet row per
 * record, with a band of differences to the right. The only method reads the year, period, status
 * and party filters from QueryParams and writes two title rows, a row of band captions and a row
 * of column headings. It then walks the records of ds.Tables[1], grouped under the distinct ctin
 * values of ds.Tables[0]. The status parameter decides which bands appear: 3 fills only the 2B
 * band, 4 only the 2A band, and any other value fills both plus the difference band and the Status
 * column. Zero column widths hide the separate tax-head columns, while their values are still
 * written.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using GstReporting;
using System.Drawing;
using Microsoft.Practices.EnterpriseLibrary.Data;
using NativeExcel;
using System.Web;
using Newtonsoft.Json;

public partial class BrineVik_GSTR1_excelFile6 : System.Web.UI.Page
{
    /// <summary>
    /// Adds a worksheet and then writes everything to Worksheets[sheetno], naming it stype, so the
    /// caller's sheetno must point at the sheet meant to receive this report. ds must hold a party
    /// table with a ctin column at index 0. It must also hold, at index 1, a record table whose
    /// rows carry both the 2B-suffixed and 2A-suffixed columns read below.
    /// </summary>
    private void print_GSTR_2A2B_Recon_recordwise_Format2Detailratewise(ref NativeExcel.IWorkbook book, string stype, int sheetno, string nature, System.Data.DataSet ds)
    {
        string matchlevel;
        // Int32.Parse throws when year or period is missing or not numeric, so the caller must
        // always supply both before anything is written.
        int iyear = Int32.Parse(QueryParams["year"]);
        int iperiod = Int32.Parse(QueryParams["period"]);
        // The ctin and cname parameters are optional and only label cell F2; ictin is reused
        // further down as the current party key of the outer loop.
        string ictin = "";
        if (QueryParams["ctin"] != null)
            ictin = QueryParams["ctin"].ToString();
        string ictincare = "";
        if (QueryParams["cname"] != null)
            ictincare = QueryParams["cname"].ToString();
        // The heading gains a bracketed label only for status codes 1 to 5; any other status
        // leaves header1 empty and the heading bare. Status is parsed here before the sheet is
        // added, so a non-numeric status throws before the workbook changes.
        string head = "GSTR-2A vs GSTR-2B Reconciliation Summary ";
        string header1 = "";
        if (Int32.Parse(QueryParams["status"]) == 1) header1 = "Partly Matched";
        if (Int32.Parse(QueryParams["status"]) == 2) header1 = "Matched";
        if (Int32.Parse(QueryParams["status"]) == 5) header1 = "UnMatched";
        if (Int32.Parse(QueryParams["status"]) == 3) header1 = "Not in GSTR-2A";
        if (Int32.Parse(QueryParams["status"]) == 4) header1 = "Not in GSTR-2B";
        if (header1.Trim() != "") head = head + " (" + header1 + ")";
        // A period of 0 means the whole year and prints "Month : All"; any other value is turned
        // into a month label by Return_MonName2A2B.
        if (iperiod != 0)
        {
            clspcommon clsco = new clspcommon();
            head = head + "  Month : " + Return_MonName2A2B(iperiod);
        }
        else
            head += "  Month : All";
        // intcol sets how far row 1 is merged and how far the heading row gets wrapping and
        // borders: 40 columns, that is A through AN.
        int intcol = 40;
        string s1 = "";
        book.Worksheets.Add();
        string flds;
        string s = "";
        EvraNia.Coffice objclient = new EvraNia.Coffice();
        // The client row is looked up by sCodeNo and must carry Name and GSTIN columns, which
        // become the first title line.
        DataRow dr = objclient.GetClientDetailDro("Name", sCodeNo, 0);
        string cname = dr["Name"].ToString();
        string gstin = dr["GSTIN"].ToString();
        // The financial-year text joins the start year and the next year, so a start year N prints
        // as "F.Y.:N-(N+1)".
        string year = "F.Y.:" + iyear.ToString() + "-" + Convert.ToString(iyear + 1);
        cname = cname + " (" + gstin + ") (" + year + ")";
        flds = "A1";
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[flds].Value = cname;
        book.Worksheets[sheetno].Cells[flds].Font.Bold = true;
        // Range takes first row, first column, last row, last column, so this merges row 1 across
        // columns 1 to 40.
        book.Worksheets[sheetno].Range[1, 1, 1, intcol].Merge();
        flds = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[flds].Value = head;
        book.Worksheets[sheetno].Cells[flds].Font.Bold = true;
        // Row 2 holds the report heading merged over A to E, and the party name with its ctin
        // merged over F to M.
        book.Worksheets[sheetno].Range[2, 1, 2, 5].Merge();
        flds = "F2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[flds].Value = ictincare + " ( " + ictin + " )";
        book.Worksheets[sheetno].Cells[flds].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 6, 2, 13].Merge();
        // The colours are used as follows: c1 for the 2B captions and headings, dark blue with
        // white text for the 2A captions and headings, light blue for 2A data cells, peach for
        // difference headings, light grey for 2B data cells, and light yellow for difference data
        // cells.
        Color c1 = ColHeadingGrid;
        Color altrow = Color.FromArgb(242, 242, 242);
        Color ceragrid3b = Color.FromArgb(47, 117, 181);
        string cell2a = "#ddebf7";
        Color ceragrid2a = ColorTranslator.FromHtml(cell2a);
        Color ceraheading = Color.FromArgb(248, 203, 173);
        Color cerabk = Color.LightYellow;
        // Row 3 carries one caption per band. The 2B band spans A to P (columns 1 to 16), the 2A
        // band Q to AE (17 to 31) and the difference band AF to AP (32 to 42). Each caption is
        // written only when that band is shown for the status.
        if (Int32.Parse(QueryParams["status"]) != 4)
        {
            flds = "A3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[flds].Value = "As per GSTR-2B";
            book.Worksheets[sheetno].Cells[flds].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 1, 3, 16].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[3, 1, 3, 16].Merge();
            book.Worksheets[sheetno].Range[3, 1, 3, 16].Interior.Color = c1;
        }
        if (Int32.Parse(QueryParams["status"]) != 3)
        {
            flds = "Q3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[flds].Value = "As per GSTR-2A";
            book.Worksheets[sheetno].Cells[flds].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 17, 3, 31].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[3, 17, 3, 31].Merge();
            book.Worksheets[sheetno].Range[3, 17, 3, 31].Interior.Color = ceragrid3b;
            book.Worksheets[sheetno].Range[3, 17, 3, 31].Font.Color = System.Drawing.Color.White;
        }
        if (Int32.Parse(QueryParams["status"]) != 3 && Int32.Parse(QueryParams["status"]) != 4)
        {
            flds = "AF3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[flds].Value = "Difference";
            book.Worksheets[sheetno].Cells[flds].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 32, 3, 42].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[3, 32, 3, 42].Merge();
            book.Worksheets[sheetno].Range[3, 32, 3, 42].Interior.Color = ceraheading;
        }
        // inorow is the sheet row being written; the column headings go on row 4 and data starts
        // on row 5.
        int inorow = 4;
        if (Int32.Parse(QueryParams["status"]) != 4)
        {
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(19);
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(8);
            if (Int32.Parse(QueryParams["status"]) == 3)
            {
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["i1"].ColumnWidth = Convert.ToDouble(12);
            }
            else
            {
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["i1"].ColumnWidth = Convert.ToDouble(10);
            }
            book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(5);
            if (Int32.Parse(QueryParams["status"]) == 3) book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(15);
            else book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(7);
        }
        else
        {
            // With status 4 the 2B band is collapsed to zero width except column A, which keeps
            // the running Sr number visible.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["i1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(0);
        }
        // The 2A band widths are set unless status is 3. Status 4 widens R to W and AE because
        // this band stands alone. X to AA are hidden in both cases, and W shows their sum.
        if (Int32.Parse(QueryParams["status"]) != 3)
        {
            book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(8);
            if (Int32.Parse(QueryParams["status"]) == 4)
            {
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(19);
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(15);
            }
            else
            {
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(7);
            }
        }
        if (Int32.Parse(QueryParams["status"]) != 3 && Int32.Parse(QueryParams["status"]) != 4)
        {
            // The difference band hides AL to AO, so AK carries the total tax difference, and AP
            // is widened for the matching-criteria text.
            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(30);
        }
        if (Int32.Parse(QueryParams["status"]) != 4)
        {
            // The 2B column headings on row 4 are written only when the 2B band is filled.
            flds = "A" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Sr";
            flds = "B" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Status";
            flds = "C" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Period";
            flds = "D" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Invoice No";
            flds = "E" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "F" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "G" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "H" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "RATE";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "I" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "TAX";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "J" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "IGST";
            flds = "K" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "CGST";
            flds = "L" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "SGST";
            flds = "M" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "CESS";
            flds = "N" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "CFS";
            flds = "O" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "RC";
            flds = "P" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Remark";
            // The 2B heading cells get the same c1 fill as the band caption above them.
            book.Worksheets[sheetno].Range[4, 1, 4, 16].Interior.Color = c1;
        }
        if (Int32.Parse(QueryParams["status"]) != 3)
        {
            // The 2A headings mirror the 2B ones with 3B Status and R1 Date in place of CFS. There
            // is no status column here, because the record status is written to column B.
            flds = "Q" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Period";
            flds = "R" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Invoice No";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "S" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "T" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "U" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "V" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "RATE";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "W" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "TAX";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "X" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "IGST";
            flds = "Y" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "CGST";
            flds = "Z" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "SGST";
            flds = "AA" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "CESS";
            flds = "AB" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "3B Status";
            flds = "AC" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "R1 Date";
            flds = "AD" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "RC";
            flds = "AE" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Remark";
            book.Worksheets[sheetno].Range[4, 17, 4, 31].Interior.Color = ceragrid3b;
            book.Worksheets[sheetno].Range[4, 17, 4, 31].Font.Color = System.Drawing.Color.White;
        }
        if (Int32.Parse(QueryParams["status"]) != 3 && Int32.Parse(QueryParams["status"]) != 4)
        {
            // The difference headings have no RATE column, so AK (TAX) lines up under W and AL to
            // AO under X to AA.
            flds = "AF" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Period";
            flds = "AG" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Invoice No";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "AH" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "AI" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "AJ" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "AK" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "TAX";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "AL" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "IGST";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "AM" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "CGST";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "AN" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "SGST";
            book.Worksheets[sheetno].Cells[flds].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            flds = "AO" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "CESS";
            flds = "AP" + inorow.ToString();
            book.Worksheets[sheetno].Cells[flds].Value = "Remark/Matching Criteria";
            book.Worksheets[sheetno].Range[4, 32, 4, 42].Interior.Color = ceraheading;
        }
        // The heading row gets wrapping and four edge borders over columns 1 to intcol. The sheet
        // is then split and frozen at the heading row so the captions stay in view while data rows
        // scroll.
        book.Worksheets[sheetno].Range[inorow, 1, inorow, intcol].WrapText = true;
        book.Worksheets[sheetno].Cells[inorow, 1, inorow, intcol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inorow, 1, inorow, intcol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inorow, 1, inorow, intcol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inorow, 1, inorow, intcol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].SplitRow = inorow;
        book.Worksheets[sheetno].FreezePanes = true;
        // Data rows start on row 5.
        inorow++;
        // The _1b prefixed amounts hold the 2B side, while _1bi prefixed amounts and _1aval hold
        // the 2A side. The _1adiff values hold 2A minus 2B. All of them are zeroed again for each
        // record.
        decimal _1bcsamt = 0;
        decimal _1bsamt = 0;
        decimal _1bcamt = 0;
        decimal _1biamt = 0;
        decimal _1btax = 0;
        decimal _1bamt = 0;
        decimal _1bval = 0;
        decimal _1bival = 0;
        decimal _1bicsamt = 0;
        decimal _1bisamt = 0;
        decimal _1bicamt = 0;
        decimal _1biiamt = 0;
        decimal _1bitax = 0;
        decimal _1aval = 0;
        decimal _1adiffcsamt = 0;
        decimal _1adiffsamt = 0;
        decimal _1adiffcamt = 0;
        decimal _1adiffiamt = 0;
        decimal _1adifftxval = 0;
        decimal _1adiffval = 0;
        decimal _1adiffamt = 0;
        // These strings keep the period, invoice number and formatted date of each side for the
        // mismatch flags. They are cleared per party and overwritten as each record is written.
        string _1spperiod;
        string _1speriod;
        string _1sinum;
        string _1sidt;
        string _2sinum;
        string _2sidt;
        _1spperiod = "";
        _1speriod = "";
        _1sinum = "";
        _1sidt = "";
        _2sinum = "";
        _2sidt = "";
        // srno is never reset inside the party loop, so Sr numbers run continuously down the whole
        // sheet rather than restarting per party.
        int srno = 0;
        int match;
        int match1;
        int matchfrowno;
        DataView dv = ds.Tables[0].DefaultView;
        DataTable due;
        // ToTable with distinct=true yields one row per ctin; party rows with ctins X, X and Y
        // give two passes of the outer loop.
        due = dv.ToTable(true, "ctin");
        // The view over the record table is reused for every party; only its RowFilter changes per
        // pass.
        DataView dview2 = ds.Tables[1].DefaultView;
        int dueloop = 0;
        int drpcount = due.Rows.Count;
        for (dueloop = 0; dueloop < drpcount; dueloop++)
        {
            ictin = due.Rows[dueloop]["ctin"].ToString();
            // Selects the records whose ctin2A equals the current party. Records whose ctin2A
            // matches no ctin in Tables[0] are therefore never printed, and a party with no
            // records writes no rows.
            dview2.RowFilter = "ctin2A='" + ictin + "'";
            if (dview2.Count > 0) { ictincare = dview2[0]["cname2A"].ToString(); }
            else { ictincare = string.Empty; }
            // ToTable snapshots the filtered rows, so the loop below reads a fixed set even though
            // dview2's filter is replaced on the next pass.
            DataTable dt = dview2.ToTable();
            DataView dv_final = dt.DefaultView;

            DataView dv_final1 = dv_final.ToTable().DefaultView;
            match = 0;
            match1 = 0;
            // The comparison keys start empty for each party.
            string _ipperiod2A = "";
            _1spperiod = _ipperiod2A;
            _1speriod = _ipperiod2A;
            _1sinum = _ipperiod2A;
            _1sidt = _ipperiod2A;
            _2sinum = _ipperiod2A;
            _2sidt = _ipperiod2A;
            int ipl;
            // Each filtered record produces exactly one sheet row, numbered in column A.
            for (ipl = 0; ipl < dv_final1.Count; ipl++)
            {
                srno++;
                s1 = "A" + inorow.ToString();
                book.Worksheets[sheetno].Cells[s1].Value = srno.ToString();
                // Every amount is zeroed here, so a side missing from this record adds 0 to the
                // differences computed after both sides are read.
                decimal _2aval = 0;
                _1bcsamt = _2aval;
                _1bsamt = _2aval;
                _1bcamt = _2aval;
                _1biamt = _2aval;
                _1btax = _2aval;
                _1bamt = _2aval;
                _1bval = _2aval;
                _1bival = _2aval;
                _1bicsamt = _2aval;
                _1bisamt = _2aval;
                _1bicamt = _2aval;
                _1biiamt = _2aval;
                _1bitax = _2aval;
                _1aval = _2aval;
                _1adiffcsamt = _2aval;
                _1adiffsamt = _2aval;
                _1adiffcamt = _2aval;
                _1adiffiamt = _2aval;
                _1adifftxval = _2aval;
                _1adiffval = _2aval;
                _1adiffamt = _2aval;
                match = 0;
                match1 = 0;
                s = "";
                matchlevel = "";
                DataRow r = dv_final1[ipl].Row;
                // match1 marks the 2B side as present: it stays 1 unless period2B is blank or "0".
                match1 = 1;
                if (r["period2B"].ToString().Trim() == "" || r["period2B"].ToString().Trim() == "0") match1 = 0;
                // The 2B values are written and kept unless status is 4. The period label is built
                // only when match1 is 1, so a record without a 2B period leaves column C empty.
                if (Int32.Parse(QueryParams["status"]) != 4)
                {
                    _1spperiod = r["period2B"].ToString();
                    string s3 = "";
                    if (match1 == 1) s3 = Return_MonName2A2B_ingrid(Convert.ToInt32(_1spperiod), Convert.ToInt32(r["source_year2B"].ToString()));
                    flds = "C" + inorow.ToString();
                    print_excelValueMultiplesheet(ref book, flds, s3, 0, false, sheetno);
                    flds = "D" + inorow.ToString();
                    s3 = r["inum2B"].ToString();
                    _1sinum = s3;
                    print_excelValueMultiplesheet(ref book, flds, s3, 0, false, sheetno);
                    flds = "E" + inorow.ToString();
                    s3 = r["idt2B"].ToString();
                    // Non-blank dates are reformatted to dd-MMM-yy, and Convert.ToDateTime throws
                    // on text it cannot parse. The kept _1sidt is the formatted text, so the later
                    // date check compares day values in one format.
                    if (s3.Trim() != "") s3 = Convert.ToDateTime(s3).ToString("dd-MMM-yy");
                    _1sidt = s3;
                    print_excelValueMultiplesheet(ref book, flds, s3, 0, false, sheetno);
                    flds = "F" + inorow.ToString();
                    s3 = r["val2B"].ToString();
                    // Each amount is kept as a decimal through CDec for the differences, while the
                    // sheet gets the raw text.
                    _1bval = CDec(r["val2B"].ToString());
                    print_excelValueMultiplesheet(ref book, flds, s3, 1, false, sheetno);
                    flds = "G" + inorow.ToString();
                    s3 = r["txval2B"].ToString();
                    _1bamt = CDec(r["txval2B"].ToString());
                    print_excelValueMultiplesheet(ref book, flds, s3, 1, false, sheetno);
                    flds = "H" + inorow.ToString();
                    s3 = r["rate2B"].ToString();
                    print_excelValueMultiplesheet(ref book, flds, s3, 1, false, sheetno);
                    flds = "j" + inorow.ToString();
                    s3 = r["iamt2B"].ToString();
                    _1biamt = CDec(r["iamt2B"].ToString());
                    print_excelValueMultiplesheet(ref book, flds, s3, 1, false, sheetno);
                    flds = "K" + inorow.ToString();
                    s3 = r["camt2B"].ToString();
                    _1bcamt = CDec(r["camt2B"].ToString());
                    print_excelValueMultiplesheet(ref book, flds, s3, 1, false, sheetno);
                    flds = "L" + inorow.ToString();
                    s3 = r["samt2B"].ToString();
                    _1bsamt = CDec(r["samt2B"].ToString());
                    print_excelValueMultiplesheet(ref book, flds, s3, 1, false, sheetno);
                    flds = "M" + inorow.ToString();
                    s3 = r["csamt2B"].ToString();
                    _1bcsamt = CDec(r["csamt2B"].ToString());
                    print_excelValueMultiplesheet(ref book, flds, s3, 1, false, sheetno);
                    _1btax = _1biamt + _1bcamt + _1bsamt + _1bcsamt;
                    flds = "I" + inorow.ToString();
                    s3 = _1btax.ToString();
                    print_excelValueMultiplesheet(ref book, flds, s3, 1, false, sheetno);
                    flds = "N" + inorow.ToString();
                    // The CFS and reverse-charge flags pass through getYesNo before being shown.
                    s3 = getYesNo(r["cfs3b2B"].ToString());
                    print_excelValueMultiplesheet(ref book, flds, s3, 0, false, sheetno);
                    flds = "O" + inorow.ToString();
                    s3 = getYesNo(r["rchrg2B"].ToString());
                    print_excelValueMultiplesheet(ref book, flds, s3, 0, false, sheetno);
                    flds = "P" + inorow.ToString();
                    s3 = r["remark2B"].ToString();
                    print_excelValueMultiplesheet(ref book, flds, s3, 0, false, sheetno);
                    matchlevel = r["matchlevel2B"].ToString();
                    s = r["matchstatus2B"].ToString();
                    if (Int32.Parse(QueryParams["status"]) != 3) book.Worksheets[sheetno].Range[inorow, 1, inorow, 16].Interior.Color = altrow;
                }
                // The grey fill covers A to P on every row, including status 4 rows where those
                // columns are collapsed.
                book.Worksheets[sheetno].Range[inorow, 1, inorow, 16].Interior.Color = altrow;
                // matchlevel and s read from the 2B side are cleared here. The status and match
                // criteria used in the difference band therefore come only from the 2A columns
                // below.
                matchlevel = "";
                s = "";
                match = 0;
                // The difference band and the Status column are written to matchfrowno, which
                // always equals the current row here.
                matchfrowno = inorow;
                if (Int32.Parse(QueryParams["status"]) != 3)
                {
                    // The 2A side counts as present when period2A is non-empty, and match records
                    // that. Unlike the 2B check, a "0" period counts as present here.
                    if (r["period2A"].ToString() != "")
                    {
                        matchlevel = r["matchlevel2A"].ToString();
                        match = 1;
                        matchfrowno = inorow;
                        _1speriod = r["period2A"].ToString();
                        flds = "Q" + inorow.ToString();
                        // Convert.ToInt32 throws unless period2A and source_year2A hold integers.
                        string s2 = Return_MonName2A2B_ingrid(Convert.ToInt32(_1speriod), Convert.ToInt32(r["source_year2A"].ToString()));
                        print_excelValueMultiplesheet(ref book, flds, s2, 0, false, sheetno);
                        flds = "R" + inorow.ToString();
                        s2 = r["inum2A"].ToString();
                        _2sinum = s2;
                        print_excelValueMultiplesheet(ref book, flds, s2, 0, false, sheetno);
                        flds = "S" + inorow.ToString();
                        s2 = r["idt2A"].ToString();
                        if (s2.Trim() != "") s2 = Convert.ToDateTime(s2).ToString("dd-MMM-yy");
                        _2sidt = s2;
                        print_excelValueMultiplesheet(ref book, flds, s2, 0, false, sheetno);
                        flds = "T" + inorow.ToString();
                        s2 = r["val2A"].ToString();
                        _1aval = CDec(r["val2A"].ToString());
                        print_excelValueMultiplesheet(ref book, flds, s2, 1, false, sheetno);
                        flds = "u" + inorow.ToString();
                        s2 = r["txval2A"].ToString();
                        _1bival = CDec(r["txval2A"].ToString());
                        print_excelValueMultiplesheet(ref book, flds, s2, 1, false, sheetno);
                        flds = "V" + inorow.ToString();
                        s2 = r["rate2A"].ToString();
                        print_excelValueMultiplesheet(ref book, flds, s2, 1, false, sheetno);
                        flds = "X" + inorow.ToString();
                        s2 = r["iamt2A"].ToString();
                        _1biiamt = CDec(r["iamt2A"].ToString());
                        print_excelValueMultiplesheet(ref book, flds, s2, 1, false, sheetno);
                        flds = "Y" + inorow.ToString();
                        s2 = r["camt2A"].ToString();
                        _1bicamt = CDec(r["camt2A"].ToString());
                        print_excelValueMultiplesheet(ref book, flds, s2, 1, false, sheetno);

                        flds = "Z" + inorow.ToString();
                        s2 = r["samt2A"].ToString();
                        _1bisamt = CDec(r["samt2A"].ToString());
                        print_excelValueMultiplesheet(ref book, flds, s2, 1, false, sheetno);
                        flds = "AA" + inorow.ToString();
                        s2 = r["csamt2A"].ToString();
                        _1bicsamt = CDec(r["csamt2A"].ToString());
                        print_excelValueMultiplesheet(ref book, flds, s2, 1, false, sheetno);

                        _1bitax = _1biiamt + _1bicamt + _1bisamt + _1bicsamt;
                        flds = "W" + inorow.ToString();
                        s2 = _1bitax.ToString();
                        print_excelValueMultiplesheet(ref book, flds, s2, 1, false, sheetno);

                        flds = "AB" + inorow.ToString();
                        // The 2A filing flag goes through get3BSTATUS, whereas the 2B flag used
                        // getYesNo.
                        s2 = get3BSTATUS(r["cfs3b2A"].ToString());
                        print_excelValueMultiplesheet(ref book, flds, s2, 0, false, sheetno);
                        flds = "AC" + inorow.ToString();
                        // fldtr12A is shown as-is in the R1 Date column, without the date
                        // reformatting applied to invoice dates.
                        s2 = r["fldtr12A"].ToString();
                        print_excelValueMultiplesheet(ref book, flds, s2, 0, false, sheetno);
                        flds = "AD" + inorow.ToString();
                        s2 = getYesNo(r["rchrg2A"].ToString());
                        print_excelValueMultiplesheet(ref book, flds, s2, 0, false, sheetno);
                        flds = "AE" + inorow.ToString();
                        s2 = r["remark2A"].ToString();
                        print_excelValueMultiplesheet(ref book, flds, s2, 0, false, sheetno);

                        // The match status is read from the 2A status column while the 2A
                        // side is being filled. Any row with a 2A side therefore passes that
                        // status into the checks below.
                        s = r["matchstatus2A"].ToString();
                        if (Int32.Parse(QueryParams["status"]) != 4) book.Worksheets[sheetno].Range[inorow, 17, inorow, 31].Interior.Color = ceragrid2a;
                    }
                    // The light-blue fill is applied to Q to AE whether or not the record has a 2A
                    // side, so empty 2A cells still show the band colour.
                    if (Int32.Parse(QueryParams["status"]) != 4) book.Worksheets[sheetno].Range[inorow, 17, inorow, 31].Interior.Color = ceragrid2a;
                }
                // Each difference is 2A minus 2B. For example, val2A 1180 and val2B 1000 give 180.
                // A record with no 2A side keeps 2A figures at zero, so val2B 1000 shows as -1000.
                _1adiffamt = _1bitax - _1btax;
                _1adiffval = _1aval - _1bval;
                _1adifftxval = _1bival - _1bamt;
                _1adiffiamt = _1biiamt - _1biamt;
                _1adiffcamt = _1bicamt - _1bcamt;
                _1adiffsamt = _1bisamt - _1bsamt;
                _1adiffcsamt = _1bicsamt - _1bcsamt;
                // The difference band and column B are filled only when both sides are shown.
                // Status 3 and 4 sheets therefore leave the Status column blank.
                if (Int32.Parse(QueryParams["status"]) != 3 && Int32.Parse(QueryParams["status"]) != 4)
                {
                    // The key flags are checked only when both sides are present and the 2A
                    // status, trimmed and lowercased, is not "ok". Otherwise AF to AH are blanked.
                    if (match > 0 && match1 == 1 && s.Trim().Trim().ToLower() != "ok")
                    {
                        // Each flag is an exact string comparison of the kept values. Invoice
                        // numbers "INV/1" and "inv/1" are marked Mismatch, and so are raw periods
                        // that differ in any character.
                        if (_1spperiod == _1speriod)
                            flds = "";
                        else
                            flds = "Mismatch";
                        print_excelValueMultiplesheet(ref book, "AF" + matchfrowno.ToString(), flds, 1, false, sheetno);
                        if (_1sinum == _2sinum)
                            flds = "";
                        else
                            flds = "Mismatch";
                        print_excelValueMultiplesheet(ref book, "AG" + matchfrowno.ToString(), flds, 1, false, sheetno);
                        if (_1sidt == _2sidt)
                            flds = "";
                        else
                            flds = "Mismatch";
                        print_excelValueMultiplesheet(ref book, "AH" + matchfrowno.ToString(), flds, 1, false, sheetno);
                    }
                    else
                    {
                        flds = "";
                        print_excelValueMultiplesheet(ref book, "AF" + inorow.ToString(), flds, 1, false, sheetno);
                        print_excelValueMultiplesheet(ref book, "AG" + inorow.ToString(), flds, 1, false, sheetno);
                        print_excelValueMultiplesheet(ref book, "Ah" + inorow.ToString(), flds, 1, false, sheetno);
                    }
                    // Each amount difference is shown unless the status is "fully" or the
                    // difference is zero. These checks use "fully" while the key flags use "ok".
                    // An "ok" record can still show non-zero amounts, and a "fully" record can
                    // still get key flags.
                    if (s.Trim().Trim().ToLower() != "fully" && _1adiffval != 0) flds = _1adiffval.ToString(); else flds = "";
                    print_excelValueMultiplesheet(ref book, "AI" + matchfrowno.ToString(), flds, 1, false, sheetno);
                    if (s.Trim().Trim().ToLower() != "fully" && _1adifftxval != 0) flds = _1adifftxval.ToString(); else flds = "";
                    print_excelValueMultiplesheet(ref book, "AJ" + matchfrowno.ToString(), flds, 1, false, sheetno);
                    if (s.Trim().Trim().ToLower() != "fully" && _1adiffamt != 0) flds = _1adiffamt.ToString(); else flds = "";
                    print_excelValueMultiplesheet(ref book, "AK" + matchfrowno.ToString(), flds, 1, false, sheetno);
                    if (s.Trim().Trim().ToLower() != "fully" && _1adiffiamt != 0) flds = _1adiffiamt.ToString(); else flds = "";
                    print_excelValueMultiplesheet(ref book, "AL" + matchfrowno.ToString(), flds, 1, false, sheetno);
                    if (s.Trim().Trim().ToLower() != "fully" && _1adiffcamt != 0) flds = _1adiffcamt.ToString(); else flds = "";
                    print_excelValueMultiplesheet(ref book, "AM" + matchfrowno.ToString(), flds, 1, false, sheetno);
                    if (s.Trim().Trim().ToLower() != "fully" && _1adiffsamt != 0) flds = _1adiffsamt.ToString(); else flds = "";
                    print_excelValueMultiplesheet(ref book, "AN" + matchfrowno.ToString(), flds, 1, false, sheetno);
                    if (s.Trim().Trim().ToLower() != "fully" && _1adiffcsamt != 0) flds = _1adiffcsamt.ToString(); else flds = "";
                    print_excelValueMultiplesheet(ref book, "AO" + matchfrowno.ToString(), flds, 1, false, sheetno);
                    flds = "";
                    // Matching-criteria text comes from fnMatchLevelText only when both sides are
                    // present, the status is not "fully" and the 2A match level is non-blank.
                    if (match > 0 && match1 == 1 && s.Trim().Trim().ToLower() != "fully" && matchlevel.Trim() != "") flds = fnMatchLevelText(matchlevel);
                    print_excelValueMultiplesheet(ref book, "AP" + matchfrowno.ToString(), flds, 1, false, sheetno);
                    // GetStatusF turns the 2A status and the two presence flags into the text of
                    // column B for this row.
                    flds = GetStatusF(s, match, match1);
                    print_excelValueMultiplesheet(ref book, "B" + matchfrowno.ToString(), flds, 1, false, sheetno);
                    // The whole difference band of the row, AF to AP, gets red text on light
                    // yellow, including blank cells.
                    book.Worksheets[sheetno].Range[matchfrowno, 32, matchfrowno, 42].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Range[matchfrowno, 32, matchfrowno, 42].Interior.Color = cerabk;
                }
                // Moves to the next sheet row. inorow is never reset between parties, so each
                // party's records follow directly after the previous party's.
                inorow++;
            }
        }
    }
}
