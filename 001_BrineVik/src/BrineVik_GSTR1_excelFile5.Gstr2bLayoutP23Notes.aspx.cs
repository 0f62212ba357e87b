/*
 * Builds one worksheet of a GSTR-2B comparison workbook for credit and debit notes: a title band,
 * a three-part heading (records, GSTR-2B, difference), then one row per note pair read from the
 * DataSet. The method takes the workbook and sheet counter by reference, advances the counter,
 * adds a sheet and writes each cell through print_excelValueMultiplesheet. Parties come from the
 * distinct ctin values of ds.Tables[2]. For each party, the matching rows of ds.Tables[3] carry
 * both sides of a note, with the GSTR-2B side in columns suffixed GSTN. Each row gets the records
 * side, the GSTR-2B side when present, GSTR-2B minus records differences, mismatch flags and a
 * status from GetStatusF.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using NativeExcel;
using GstReporting;
using System.Drawing;
public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{
    /// <summary> 
    /// Prints the credit/debit note detail sheet comparing records with GSTR-2B
    /// </summary>
    private void print_GSTR2BNewLayout_Detail_p23Note(ref IWorkbook book, ref int sheetno, string id, DataSet ds, DataTable dtmain)
    {
        // The counter is advanced before the sheet is added and is then used as the index of that
        // new sheet, so the caller's value must stay in step with the workbook's sheet count.
        // Because it is passed by reference, the caller sees the advanced value on return.
        sheetno = sheetno + 1;
        clspcommon objClspcommon = new clspcommon();
        // int.Parse throws on a missing or non-numeric year value, and it runs before any sheet is
        // added to the workbook.
        int CurrentYear = int.Parse(QueryParams["year"]);
        string val2 = "";
        string Sheetheader = "";
        DataView myDV;
        // RowFilter is set on dtmain's shared DefaultView and is left in place after this method
        // returns. If id matches no row, the header stays empty and the sheet keeps the name
        // Summary.
        myDV = dtmain.DefaultView;
        myDV.RowFilter = "id='" + id + "'";
        if (myDV.Count > 0)
        {
            // Header text joins srno, obser and particular with single spaces and skips blank
            // parts; for example srno "4", a blank obser and particular "Notes" give "4 Notes".
            Sheetheader = myDV[0]["srno"].ToString().Trim();
            if (myDV[0]["obser"].ToString().Trim() != "")
                Sheetheader = Sheetheader + " " + myDV[0]["obser"].ToString().Trim();
            if (myDV[0]["particular"].ToString().Trim() != "")
                Sheetheader = Sheetheader + " " + myDV[0]["particular"].ToString().Trim();
        }
        book.Worksheets.Add();
        string cell = "A1";
        // The sheet is named Summary first and is renamed to the id followed by " INVOICE" only
        // when dtmain has a row for that id.
        book.Worksheets[sheetno].Name = "Summary";
        if (myDV.Count > 0)
            book.Worksheets[sheetno].Name = id + " INVOICE";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[cell].Value = Sheetheader; book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        // Rows 1 and 2 (title and the CDN label) are merged only across columns A to J; lastcol is
        // widened to 45 (column AS) for everything below.
        int row = 1;
        int lastcol = 10;
        // The title row is merged across A–J and centred; the CDN row below is merged over the
        // same span but left-aligned.
        book.Worksheets[sheetno].Range[row, 1, row, lastcol].Merge();
        book.Worksheets[sheetno].Cells[row, 1, row, lastcol].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        row = row + 1;
        cell = "A" + row.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "CDN";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Range[row, 1, row, lastcol].Merge();
        book.Worksheets[sheetno].Cells[row, 1, row, lastcol].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
        int SrRowNo = 0;
        Color clr1 = ColorTranslator.FromHtml("#fdd1da");
        string remarksprevious = ""; string partyname = "";
        string prrgstnb2b = "";
        lastcol = 45;
        decimal TXI = 0;
        decimal TXIGSTN = 0;
        decimal TXIDIFF = 0;
        val2 = "";
        // The row counter restarts here, and the two increments below bring it to row 3. The three
        // group bands sit under the CDN label, the column headings on row 4 and the data from row
        // 5.
        row = 1;
        cell = "A" + row.ToString();
        string matchalertleveldetail = "";
        row++;
        // ColHeadingGrid supplies the records band colour; the GSTR-2B band uses a dark blue fill
        // with white text and the difference band a peach fill, and the heading row below repeats
        // the same colours.
        Color clrheading = ColHeadingGrid;
        Color ClrLightyearlow = Color.FromArgb(242, 242, 242);
        Color clry = ColorTranslator.FromHtml("#fce4d6");
        row++;
        cell = "A" + row.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cell].Value = "As per Records";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        // Group band layout: columns 1–18 (A–R) hold the records side, 19–33 (S–AG) the GSTR-2B
        // side and 34–45 (AH–AS) the differences. The data rows below write into the same column
        // ranges.
        book.Worksheets[sheetno].Range[row, 1, row, 18].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[row, 1, row, 18].Merge();
        book.Worksheets[sheetno].Range[row, 1, row, 18].Interior.Color = clrheading;
        Color clrBuyerLightyear = Color.FromArgb(47, 117, 181);
        Color clrBuyerOnlyLightyear = ColorTranslator.FromHtml("#ddebf7");
        cell = "S" + row.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cell].Value = "As per GSTR-2B";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Range[row, 19, row, 33].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[row, 19, row, 33].Merge();
        book.Worksheets[sheetno].Range[row, 19, row, 33].Interior.Color = clrBuyerLightyear;
        book.Worksheets[sheetno].Range[row, 19, row, 33].Font.Color = Color.White;
        Color clrDV = ColorTranslator.FromHtml("#f8cbad");
        Color clrDiffVal = Color.LightYellow;
        cell = "Ah" + row.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cell].Value = "Difference";
        book.Worksheets[sheetno].Range[row, 34, row, 45].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Range[row, 34, row, 45].Merge();
        book.Worksheets[sheetno].Range[row, 34, row, 45].Interior.Color = clrDV;
        // Widths are set through row-1 cells and apply to whole columns. Columns set to width 0
        // (L–O, Z–AC, AO–AR) hold the per-head IGST, CGST, SGST and CESS amounts, so by default
        // only the combined TAX columns K, Y and AN show, although the values are still written.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["e1"].ColumnWidth = Convert.ToDouble(8);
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
        // For report id 2B, compared case-insensitively through ToUpper, the 3B Status column AD
        // is given width 0; any other report id shows it at width 10.
        if (ReportId.ToUpper() == "2B")
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0); else
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(7);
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
        // Heading row: labels for all 45 columns, then a band colour for each side. Further down,
        // wrap text and a full border box are applied across A to AS.
        row++;
        cell = "A" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Sr";
        cell = "B" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Status";
        cell = "C" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Party";
        cell = "D" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "GSTIN";
        cell = "E" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Period";
        cell = "F" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Note No";
        cell = "G" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "POS";
        cell = "H" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Note Date"; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "I" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Note Value "; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "J" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value "; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "K" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "TAX"; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "L" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "IGST";
        cell = "M" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "CGST";
        cell = "N" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "SGST";
        cell = "O" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "CESS";
        cell = "P" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "CFS";
        cell = "Q" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "RC";
        cell = "R" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Remark";
        book.Worksheets[sheetno].Range[row, 1, row, 18].Interior.Color = clrheading;
        cell = "S" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Period";
        cell = "T" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "note No"; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "U" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "POS";
        cell = "V" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Note Date"; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "W" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Note Value "; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "X" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value "; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "Y" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "TAX"; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "Z" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "IGST";
        cell = "AA" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "CGST";
        cell = "AB" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "SGST";
        cell = "AC" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "CESS";
        cell = "AD" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "3B Status";
        cell = "AE" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "R1 Date";
        cell = "AF" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "RC";
        cell = "AG" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Remark";
        book.Worksheets[sheetno].Range[row, 19, row, 33].Interior.Color = clrBuyerLightyear;
        book.Worksheets[sheetno].Range[row, 19, row, 33].Font.Color = Color.White;
        cell = "AH" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Period";
        cell = "AI" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Note No"; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "AJ" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "POS";
        cell = "AK" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Note Date"; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "AL" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Note Value "; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "AM" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value "; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "AN" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "TAX"; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "AO" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "IGST"; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "AP" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "CGST"; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "AQ" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "SGST"; book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        cell = "AR" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "CESS";
        cell = "AS" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Range[row, 34, row, 45].Interior.Color = clrDV;
        // Amounts for one note: the plain names hold the records side, the GSTN names the GSTR-2B
        // side and the GSTNDIFF names the GSTR-2B minus records result. All of them are reset at
        // the top of each data row.
        decimal CAMT = 0;
        decimal SAMT = 0;
        decimal CESS = 0;
        decimal VAL = 0;
        decimal TXVAL = 0;
        decimal IAMT = 0;
        decimal CAMTGSTN = 0;
        decimal SAMTGSTN = 0;
        decimal CESSGSTN = 0;
        decimal VALGSTN = 0;
        decimal TXVALGSTN = 0;
        decimal IAMTGSTN = 0;
        decimal CAMTGSTNDIFF = 0;
        decimal SAMTGSTNDIFF = 0;
        decimal CESSGSTNDIFF = 0;
        decimal VALGSTNDIFF = 0;
        decimal TXVALGSTNDIFF = 0;
        decimal IAMTGSTNDIFF = 0;
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        // Only the heading row gets wrap text and borders; the data rows receive fills and font
        // colours but no borders here.
        book.Worksheets[sheetno].Range[row, 1, row, lastcol].WrapText = true;
        book.Worksheets[sheetno].Cells[row, 1, row, lastcol].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, lastcol].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, lastcol].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, lastcol].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        // Data rows start on the row after the headings. row is advanced once per note, so each
        // note pair takes exactly one sheet row.
        row++;

        // srn is declared outside the party loop, so serial numbers run continuously across all
        // parties on the sheet instead of restarting for each GSTIN.
        int srn = 0;
        // ToTable(true, ...) keeps only distinct ctin values from ds.Tables[2], so each GSTIN is
        // handled once, in the order of its first row in that view.
        DataView v5 = ds.Tables[2].DefaultView;
        DataTable dta1 = v5.ToTable(true, new string[] { "ctin" });
        // The ctin filter below is set on the shared DefaultView of ds.Tables[3] and stays on it
        // after the method ends.
        DataView v = ds.Tables[3].DefaultView;
        int i;
        int loopTo = dta1.Rows.Count - 1;
        for (i = 0; i <= loopTo; i++)
        {
            prrgstnb2b = dta1.Rows[i]["ctin"].ToString();
            // The party name is taken from the first matching row. With no matching rows the name
            // is empty and the inner loop runs zero times, so that GSTIN adds no rows.
            v.RowFilter = "ctin='" + prrgstnb2b + "'";
            partyname = v.Count > 0 ? v[0]["cname"].ToString() : string.Empty;
            // dt1sheet is a copy of the filtered rows; the inner loop indexes dt1sheet.Rows
            // directly by j, and the row count bounds the loop.
            DataTable dt1sheet = v.ToTable();
            DataView v6 = dt1sheet.DefaultView;
            v6 = dt1sheet.DefaultView;
            int isPresentInGSTN;
            int isPresentInBuyer = isPresentInGSTN = 0;
            // These period, note number, POS and date holders live for the whole party and are not
            // cleared per row. The mismatch test reads the GSTR-2B ones only when the same row has
            // just set them.
            string swperiod = "";
            string swperiodGSTN = "";
            string notedtprevious = "";
            string notedtCurrent = "";
            string posprevious = "";
            string posCurrent = "";
            string vchnoprevious = "";
            string vchnoCurrent = "";
            int j = 0;
            var loopTo1 = v6.ToTable().DefaultView.Count - 1;
            for (j = 0; j <= loopTo1; j++)
            {
                srn = srn + 1;
                cell = "A" + row.ToString(); book.Worksheets[sheetno].Cells[cell].Value = srn.ToString();
                // Every amount, total and difference is zeroed per row. When the GSTR-2B side is
                // absent its amounts stay 0, so each difference becomes the negative of the
                // records figure; for example a note value of 5000 with no GSTR-2B match shows
                // -5000 in AL.
                CAMT = new decimal(0);
                CAMTGSTN = new decimal(0);
                SAMT = new decimal(0);
                SAMTGSTN = new decimal(0);
                VAL = new decimal(0);
                VALGSTN = new decimal(0);
                TXVAL = new decimal(0);
                TXVALGSTN = new decimal(0);
                IAMT = new decimal(0);
                IAMTGSTN = new decimal(0);
                CESS = new decimal(0);
                CESSGSTN = new decimal(0);
                CAMTGSTNDIFF = new decimal(0);
                SAMTGSTNDIFF = new decimal(0);
                VALGSTNDIFF = new decimal(0);
                TXVALGSTNDIFF = new decimal(0);
                IAMTGSTNDIFF = new decimal(0);
                CESSGSTNDIFF = new decimal(0);
                TXI = new decimal(0);
                TXIGSTN = new decimal(0);
                TXIDIFF = new decimal(0);
                isPresentInBuyer = isPresentInGSTN = 0;
                remarksprevious = "";
                matchalertleveldetail = "";

                // Records-side presence: the row counts as present in the books unless swperiod is
                // blank or "0". The records columns are still written either way.
                isPresentInBuyer = 1;
                if (dt1sheet.Rows[j]["swperiod"].ToString().Trim() == "" || dt1sheet.Rows[j]["swperiod"].ToString().Trim() == "0")
                    isPresentInBuyer = 0;

                string period = dt1sheet.Rows[j]["period"].ToString();

                cell = "c" + row.ToString();
                val2 = partyname;
                // Party name and GSTIN are written on every row of the party, not only on its
                // first row, so every row carries its own party and GSTIN.
                print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                cell = "d" + row.ToString();
                val2 = prrgstnb2b;
                print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                swperiod = dt1sheet.Rows[j]["swperiod"].ToString();
                // Period text is the month label from getMonthshortFirstThree for swperiod, then a
                // comma, then source_year.
                cell = "e" + row.ToString(); val2 = getMonthshortFirstThree(swperiod) + "," + dt1sheet.Rows[j]["source_year"].ToString();
                print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                cell = "F" + row.ToString(); val2 = dt1sheet.Rows[j]["notenum"].ToString();
                // The note number is kept before a blank is turned into a single space, so the
                // later comparison with the GSTR-2B note number uses the unmodified values.
                vchnoprevious = val2;
                if (val2.Trim() == "")
                    val2 = " ";
                print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                // The POS cell shows the state name from gststatenamebygstcode, while posprevious
                // keeps the pos code itself; the mismatch test compares codes, not names.
                cell = "g" + row.ToString(); val2 = gststatenamebygstcode(dt1sheet.Rows[j]["pos"].ToString());
                posprevious = dt1sheet.Rows[j]["pos"].ToString();
                print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                cell = "H" + row.ToString();
                val2 = dt1sheet.Rows[j]["notedt"].ToString();
                // Non-blank dates are parsed with Convert.ToDateTime and reformatted as dd-MMM-yy.
                // The later comparison uses these formatted strings, so two values on the same day
                // with different times count as equal.
                if (val2.Trim() != "")
                    val2 = System.Convert.ToDateTime(val2).ToString("dd-MMM-yy");
                notedtprevious = val2;
                print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                // Each amount is written as text and also parsed into its decimal through CDec for
                // the totals and the differences.
                cell = "I" + row.ToString(); val2 = dt1sheet.Rows[j]["val"].ToString(); VAL = CDec(dt1sheet.Rows[j]["val"].ToString());
                print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                cell = "J" + row.ToString(); val2 = dt1sheet.Rows[j]["txval"].ToString(); TXVAL = CDec(dt1sheet.Rows[j]["txval"].ToString());
                print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                cell = "L" + row.ToString(); val2 = dt1sheet.Rows[j]["iamt"].ToString(); IAMT = CDec(dt1sheet.Rows[j]["iamt"].ToString());
                print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                cell = "M" + row.ToString(); val2 = dt1sheet.Rows[j]["camt"].ToString(); CAMT = CDec(dt1sheet.Rows[j]["camt"].ToString());
                print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                cell = "N" + row.ToString(); val2 = dt1sheet.Rows[j]["samt"].ToString(); SAMT = CDec(dt1sheet.Rows[j]["samt"].ToString());
                print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                cell = "O" + row.ToString(); val2 = dt1sheet.Rows[j]["csamt"].ToString(); CESS = CDec(dt1sheet.Rows[j]["csamt"].ToString());
                print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                // TAX column K is the sum of the four records-side tax heads; for example IGST 0,
                // CGST 450, SGST 450 and CESS 0 give 900.
                TXI = IAMT + CAMT + SAMT + CESS;
                cell = "K" + row.ToString(); val2 = TXI.ToString(); print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                // The CFS and reverse-charge flags pass through getYesNo before they are written,
                // as does the GSTR-2B reverse-charge flag in AF.
                cell = "P" + row.ToString(); val2 = getYesNo(dt1sheet.Rows[j]["CFS"].ToString());
                print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                cell = "q" + row.ToString(); val2 = getYesNo(dt1sheet.Rows[j]["rchrg"].ToString());
                print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                cell = "R" + row.ToString(); val2 = dt1sheet.Rows[j]["remark"].ToString();
                print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                // The records-side match level read here is cleared two statements later. Only the
                // GSTR-2B side's matchlevel_descGSTN, set when that side is present, reaches the
                // status and mismatch tests; otherwise those tests see an empty string.
                matchalertleveldetail = dt1sheet.Rows[j]["matchlevel_desc"].ToString();
                book.Worksheets[sheetno].Range[row, 1, row, 18].Interior.Color = ClrLightyearlow;

                remarksprevious = "";
                matchalertleveldetail = "";
                isPresentInGSTN = 0;

                // SrRowNo is set to the current row on every pass, so the difference, remark and
                // status cells written through it land on the same row as the data.
                SrRowNo = row;

                // GSTR-2B presence depends only on a non-empty swperiodGSTN. When swperiodGSTN is
                // empty, the whole S–AG block is left unwritten for this row.
                if (dt1sheet.Rows[j]["swperiodGSTN"].ToString() != "")
                {
                    isPresentInGSTN = 1;
                    SrRowNo = row;
                    swperiodGSTN = dt1sheet.Rows[j]["swperiodGSTN"].ToString();
                    cell = "S" + row.ToString(); val2 = getMonthshortFirstThree(swperiodGSTN) + "," + dt1sheet.Rows[j]["source_yearGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                    // As on the records side, vchnoCurrent takes the note number before a blank is
                    // replaced by a space.
                    cell = "T" + row.ToString(); val2 = dt1sheet.Rows[j]["notenumGSTN"].ToString(); vchnoCurrent = val2;
                    if (val2.Trim() == "")
                        val2 = " ";
                    print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                    cell = "U" + row.ToString(); val2 = gststatenamebygstcode(dt1sheet.Rows[j]["posGSTN"].ToString());
                    posCurrent = dt1sheet.Rows[j]["posGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                    cell = "V" + row.ToString(); val2 = dt1sheet.Rows[j]["notedtGSTN"].ToString();
                    if (val2.Trim() != "")
                        val2 = System.Convert.ToDateTime(val2).ToString("dd-MMM-yy");
                    notedtCurrent = val2;
                    print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                    cell = "W" + row.ToString(); val2 = dt1sheet.Rows[j]["valGSTN"].ToString(); VALGSTN = CDec(dt1sheet.Rows[j]["valGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                    cell = "X" + row.ToString(); val2 = dt1sheet.Rows[j]["txvalGSTN"].ToString(); TXVALGSTN = CDec(dt1sheet.Rows[j]["txvalGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                    cell = "Z" + row.ToString(); val2 = dt1sheet.Rows[j]["iamtGSTN"].ToString(); IAMTGSTN = CDec(dt1sheet.Rows[j]["iamtGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                    cell = "AA" + row.ToString(); val2 = dt1sheet.Rows[j]["camtGSTN"].ToString(); CAMTGSTN = CDec(dt1sheet.Rows[j]["camtGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                    cell = "AB" + row.ToString(); val2 = dt1sheet.Rows[j]["samtGSTN"].ToString(); SAMTGSTN = CDec(dt1sheet.Rows[j]["samtGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                    cell = "AC" + row.ToString(); val2 = dt1sheet.Rows[j]["csamtGSTN"].ToString(); CESSGSTN = CDec(dt1sheet.Rows[j]["csamtGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                    // TAX column Y sums the four GSTR-2B tax heads in the same way as column K.
                    TXIGSTN = IAMTGSTN + CAMTGSTN + SAMTGSTN + CESSGSTN;
                    cell = "Y" + row.ToString(); val2 = TXIGSTN.ToString();
                    print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                    // AD takes get3BSTATUS of cfs3BGSTN. AE takes the R1 Date value from
                    // fldtr1GSTN as stored, without the dd-MMM-yy formatting applied to note
                    // dates.
                    cell = "AD" + row.ToString(); val2 = get3BSTATUS(dt1sheet.Rows[j]["cfs3BGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                    cell = "AE" + row.ToString(); val2 = dt1sheet.Rows[j]["fldtr1GSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                    cell = "AF" + row.ToString(); val2 = getYesNo(dt1sheet.Rows[j]["rchrgGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                    cell = "AG" + row.ToString(); val2 = dt1sheet.Rows[j]["remarkGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                    matchalertleveldetail = dt1sheet.Rows[j]["matchlevel_descGSTN"].ToString();
                    // The remark later used for the AS matching criteria is the records-side
                    // remark column, not remarkGSTN.
                    remarksprevious = dt1sheet.Rows[j]["remark"].ToString();

                    cell = "c" + row.ToString();
                    val2 = partyname;
                    print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                    cell = "d" + row.ToString();
                    val2 = prrgstnb2b;
                    print_excelValueMultiplesheet(ref book, cell, val2, 0, false, sheetno);
                    book.Worksheets[sheetno].Range[row, 19, row, 32].Interior.Color = clrBuyerOnlyLightyear;
                }
                // This runs for every row, after the conditional fill above, so the GSTR-2B block
                // S–AG is shaded light blue even when no GSTR-2B data was written.
                book.Worksheets[sheetno].Range[row, 19, row, 33].Interior.Color = clrBuyerOnlyLightyear;
                // Each difference is GSTR-2B minus records; for example a taxable value of 10500
                // in GSTR-2B against 10000 in the books writes 500 to AM, and a smaller GSTR-2B
                // figure gives a negative result.
                TXIDIFF = TXIGSTN - TXI;
                VALGSTNDIFF = VALGSTN - VAL;
                TXVALGSTNDIFF = TXVALGSTN - TXVAL;
                IAMTGSTNDIFF = IAMTGSTN - IAMT;
                CAMTGSTNDIFF = CAMTGSTN - CAMT;
                SAMTGSTNDIFF = SAMTGSTN - SAMT;
                CESSGSTNDIFF = CESSGSTN - CESS;

                // Field-level flags are filled only when both sides exist and the GSTR-2B match
                // level, trimmed and lower-cased, is not "ok". Each of period, note number, POS
                // and date shows Mismatch when the stored values differ and stays blank when they
                // agree. Rows with either side missing, or matched ok, get blank AH–AK cells.
                if (isPresentInGSTN > 0 && isPresentInBuyer > 0 && matchalertleveldetail.Trim().Trim().ToLower() != "ok")
                {
                    cell = "AH" + SrRowNo.ToString(); val2 = swperiodGSTN == swperiod ? "" : "Mismatch";
                    print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                    cell = "AI" + SrRowNo.ToString(); val2 = vchnoCurrent == vchnoprevious ? "" : "Mismatch";
                    print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);

                    cell = "AJ" + SrRowNo.ToString(); val2 = posCurrent == posprevious ? "" : "Mismatch";
                    print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);

                    cell = "AK" + SrRowNo.ToString(); val2 = notedtCurrent == notedtprevious ? "" : "Mismatch";
                    print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                }
                else
                {
                    val2 = "";
                    cell = "AH" + row.ToString();
                    print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                    cell = "AI" + row.ToString();
                    print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                    cell = "AJ" + row.ToString();
                    print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                    cell = "AK" + row.ToString();
                    print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                }

                cell = "AL" + SrRowNo.ToString(); val2 = VALGSTNDIFF.ToString();
                print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                cell = "AM" + SrRowNo.ToString();
                val2 = TXVALGSTNDIFF.ToString();
                print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                cell = "AN" + SrRowNo.ToString(); val2 = TXIDIFF.ToString();
                print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                cell = "AO" + SrRowNo.ToString(); val2 = IAMTGSTNDIFF.ToString();
                print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                cell = "AP" + SrRowNo.ToString(); val2 = CAMTGSTNDIFF.ToString();
                print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                cell = "AQ" + SrRowNo.ToString(); val2 = SAMTGSTNDIFF.ToString();
                print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);
                cell = "AR" + SrRowNo.ToString(); val2 = CESSGSTNDIFF.ToString();
                print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);

                // AS gets the fnMatchLevelText result for the records remark only under the same
                // both-present, not-ok condition, and only when that remark is non-blank;
                // otherwise an empty value is written.
                cell = "AS" + SrRowNo.ToString(); val2 = "";
                if (isPresentInGSTN > 0 && isPresentInBuyer > 0 && matchalertleveldetail.Trim().Trim().ToLower() != "ok")
                {
                    if (remarksprevious.Trim() != "")
                    {
                        val2 = fnMatchLevelText(remarksprevious);
                    }
                }
                print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);

                // Status column B is written last, from the GSTR-2B match level and the two
                // presence flags, so it reflects the values settled for this row.
                cell = "B" + SrRowNo.ToString(); val2 = GetStatusF(matchalertleveldetail, isPresentInGSTN, isPresentInBuyer);
                print_excelValueMultiplesheet(ref book, cell, val2, 1, false, sheetno);

                // The whole difference block AH–AS is drawn in red on light yellow on every data
                // row, whether or not any difference is non-zero.
                book.Worksheets[sheetno].Range[SrRowNo, 34, SrRowNo, 45].Font.Color = Color.Red;
                book.Worksheets[sheetno].Range[SrRowNo, 34, SrRowNo, 45].Interior.Color = clrDiffVal;
                row++;
            }
        }
    }
}
