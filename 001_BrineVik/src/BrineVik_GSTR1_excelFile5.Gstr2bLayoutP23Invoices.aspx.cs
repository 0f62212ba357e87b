/*
 * Builds one worksheet that sets each invoice as recorded in the books against the same invoice as
 * reported in GSTR-2B, with a difference band alongside. The workbook and the sheet counter are
 * passed by reference: the method advances the counter, adds a sheet and fills it, and may hand
 * both to the notes routine so that sheet numbering continues. Rows come from the DataSet: table 0
 * supplies the distinct party GSTINs, table 1 supplies the party name and invoice rows for each
 * GSTIN, and table 2 only decides whether notes follow. dtmain supplies the title and sheet name
 * for the given id. Every cell after the header rows is written through
 * print_excelValueMultiplesheet with the same sheet index.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using iTextSharp.text;
using iTextSharp.text.pdf;


using System.Web.SessionState;


using GstReporting;
using Newtonsoft.Json;
using System.Web.UI.WebControls.WebParts;
using System.Security;

using GSTRJson;
using System.Net.Http;
using GstHandler;
using System.Data.Common;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {

    #region GSTR2B
    /***********************************************************************/
    private void print_GSTR2BNewLayout_Detail_p23Invoice(ref NativeExcel.IWorkbook book, ref int sheetno, string id, DataSet ds, DataTable dtmain) {

        // The counter is advanced before the sheet is added, and every later write addresses the
        // sheet by this new index. The caller's counter therefore has to track the sheets already
        // in the book.
        sheetno = sheetno + 1;
        clspcommon _clspcommon = new clspcommon();

        // int.Parse throws on a non-numeric year. That stops the method after the counter has
        // already been advanced but before any sheet exists.
        int year_FinYear = int.Parse(QueryParams["year"]);

        string wc = "";

        string yellow = "";

        // Takes the default view of dtmain and sets its RowFilter, so the filter stays on that
        // view after the method returns.
        DataView dv = dtmain.DefaultView;
        dv.RowFilter = "id='" + id + "'";
        // Builds the title from srno, then obser and particular, each appended with one space only
        // when it isn't blank. For example, srno "5", obser "" and particular "ITC" give "5 ITC".
        // With no matching row the title stays empty.
        if (dv.Count > 0) {
            yellow = dv[0]["srno"].ToString().Trim();
            if (dv[0]["obser"].ToString().Trim() != "") yellow = yellow + " " + dv[0]["obser"].ToString().Trim();
            if (dv[0]["particular"].ToString().Trim() != "") yellow = yellow + " " + dv[0]["particular"].ToString().Trim();
        }

        book.Worksheets.Add();

        string cel = "A1";

        // The sheet stays "Summary" when no dtmain row matches the id. Otherwise it is renamed to
        // the id followed by " INVOICE".
        book.Worksheets[sheetno].Name = "Summary";
        if (dv.Count > 0) book.Worksheets[sheetno].Name = id + " INVOICE";

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;

        book.Worksheets[sheetno].Cells[cel].Value = yellow;
        book.Worksheets[sheetno].Cells[cel].Font.Bold = true;

        // Row 1 holds the title, merged and centred across the first ten columns. Row 2 holds the
        // left-aligned "Invoice" caption over the same span.
        int rcnt = 1;
        int ccnt = 10;

        book.Worksheets[sheetno].Range[rcnt, 1, rcnt, ccnt].Merge();
        book.Worksheets[sheetno].Cells[rcnt, 1, rcnt, ccnt].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        rcnt = rcnt + 1;
        cel = "A" + rcnt.ToString();

        book.Worksheets[sheetno].Cells[cel].Value = "Invoice";
        book.Worksheets[sheetno].Cells[cel].Font.Bold = true;

        book.Worksheets[sheetno].Range[rcnt, 1, rcnt, ccnt].Merge();
        book.Worksheets[sheetno].Cells[rcnt, 1, rcnt, ccnt].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;

        int swdigitinformation = 0;

        Color swcolorpink = System.Drawing.ColorTranslator.FromHtml("#fdd1da");

        string swmatchlevel = "";
        string swPartyCode = "";
        string cnamepartymaster = "";

        // There are 45 columns in all, A through AS: 18 for the books, 15 for GSTR-2B and 12 for
        // the differences.
        int noCol = 30 + 15;

        ccnt = noCol;

        decimal taxamt = 0, tamtswprec = 0, swval_totat = 0;

        wc = "";

        // rcnt is reset to 1 and stepped twice, so the band captions land on row 3 and the column
        // headings on row 4, below the title and caption rows.
        rcnt = 1;
        cel = "A" + rcnt.ToString();

        string swmatchlevel_Desc = "";

        rcnt = rcnt + 1;

        Color swcol = ColHeadingGrid;
        System.Drawing.Color cyan = Color.FromArgb(242, 242, 242);

        rcnt = rcnt + 1;
        cel = "A" + rcnt.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cel].Value = "As per Records";
        book.Worksheets[sheetno].Cells[cel].Font.Bold = true;
        // Columns 1 to 18 (A to R) form the "As per Records" band.
        book.Worksheets[sheetno].Range[rcnt, 1, rcnt, 18].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rcnt, 1, rcnt, 18].Merge();
        book.Worksheets[sheetno].Range[rcnt, 1, rcnt, 18].Interior.Color = swcol;

        Color grHead = Color.FromArgb(47, 117, 181);
        Color gcolor = System.Drawing.ColorTranslator.FromHtml("#ddebf7");

        cel = "S" + rcnt.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cel].Value = "As per GSTR-2B";
        book.Worksheets[sheetno].Cells[cel].Font.Bold = true;
        // Columns 19 to 33 (S to AG) form the "As per GSTR-2B" band, with white text on the grHead
        // fill.
        book.Worksheets[sheetno].Range[rcnt, 19, rcnt, 33].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rcnt, 19, rcnt, 33].Merge();
        book.Worksheets[sheetno].Range[rcnt, 19, rcnt, 33].Interior.Color = grHead;
        book.Worksheets[sheetno].Range[rcnt, 19, rcnt, 33].Font.Color = System.Drawing.Color.White;

        Color diffcol = Color.FromArgb(248, 203, 173);
        System.Drawing.Color clrlightyellow = Color.LightYellow;

        cel = "Ah" + rcnt.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cel].Value = "Difference";
        // Columns 34 to 45 (AH to AS) form the "Difference" band. Its caption is written to AH3,
        // the first cell of that band.
        book.Worksheets[sheetno].Range[rcnt, 34, rcnt, 45].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[cel].Font.Bold = true;
        book.Worksheets[sheetno].Range[rcnt, 34, rcnt, 45].Merge();
        book.Worksheets[sheetno].Range[rcnt, 34, rcnt, 45].Interior.Color = diffcol;

        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble("04");
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble("08");
        book.Worksheets[sheetno].Cells["e1"].ColumnWidth = Convert.ToDouble("08");
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble("40");
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble("17");

        book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble("15");
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble("15");
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble("08");
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble("12");
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble("12");
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble("12");
        // Width zero hides L to O, the separate IGST, CGST, SGST and CESS columns, so only the
        // combined TAX column K shows. The same is done for Z to AC and AO to AR in the other two
        // bands.
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble("00");
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble("00");
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble("00");
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble("00");

        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble("05");
        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble("05");
        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble("15");

        book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble("08");
        book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble("10");
        book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble("04");
        book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble("08");
        book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble("10");
        book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble("10");
        book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble("10");
        book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble("00");
        book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble("00");
        book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble("00");
        book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble("00");
        // ToUpper makes the ReportId test case-insensitive. For "2B" the 3B Status column AD is
        // hidden; for any other report id it is 10 wide.
        if (ReportId.ToUpper() == "2B") {
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble("00");
        } else {
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble("10");
        }

        book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble("10");
        book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble("05");
        book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble("07");

        book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble("10");
        book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble("10");
        book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble("04");
        book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble("10");
        book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble("10");
        book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble("10");
        book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble("10");
        book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble("00");
        book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble("00");
        book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble("00");
        book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble("00");
        book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble("30");

        // Row 4 carries the column headings. Each band repeats the same Period, Invoice No, POS,
        // Date and amount sequence, so a column in one band lines up with its partner in the next.
        rcnt = rcnt + 1;
        cel = "A" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Sr";

        cel = "B" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Status";

        cel = "C" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Party";

        cel = "D" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "GSTIN";

        cel = "E" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Period";
        cel = "F" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice No";

        cel = "G" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "POS";

        cel = "H" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "I" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "J" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "K" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "TAX";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "L" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "IGST";

        cel = "M" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "CGST";

        cel = "N" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "SGST";

        cel = "O" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "CESS";

        cel = "P" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "CFS";

        cel = "Q" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "RC";

        cel = "R" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Remark";

        book.Worksheets[sheetno].Range[rcnt, 1, rcnt, 18].Interior.Color = swcol;

        cel = "S" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Period";

        cel = "T" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "U" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "POS";

        cel = "V" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "W" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "X" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "Y" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "TAX";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "Z" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "IGST";

        cel = "AA" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "CGST";

        cel = "AB" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "SGST";

        cel = "AC" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "CESS";

        cel = "AD" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "3B Status";

        cel = "AE" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "R1 Date";

        cel = "AF" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "RC";

        cel = "AG" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Remark";

        book.Worksheets[sheetno].Range[rcnt, 19, rcnt, 33].Interior.Color = grHead;
        book.Worksheets[sheetno].Range[rcnt, 19, rcnt, 33].Font.Color = System.Drawing.Color.White;

        cel = "AH" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Period";

        cel = "AI" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "AJ" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "POS";

        cel = "AK" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "AL" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "AM" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "AN" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "TAX";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "AO" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "IGST";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "AP" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "CGST";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "AQ" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "SGST";
        book.Worksheets[sheetno].Cells[cel].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        cel = "AR" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "CESS";

        cel = "AS" + rcnt.ToString();
        book.Worksheets[sheetno].Cells[cel].Value = "Remark/Matching Criteria";

        book.Worksheets[sheetno].Range[rcnt, 34, rcnt, 45].Interior.Color = diffcol;

        // Three sets of figures: book-side values, GSTR-2B values, and their differences. All
        // three are reset at the start of every invoice row.
        decimal swval_tot = 0, txval = 0, igst_tot = 0, cgst_tot = 0, sgst_tot = 0, cess_tot = 0;
        decimal swval_totsw = 0, txvaldswprec = 0, iamtdswprec = 0, camtdswprec = 0, samtdswprec = 0, csamtdswprec = 0;
        decimal swval_totdff = 0, txvaldswprecdiff = 0, igstdswprecdiff = 0, cgstdswprecdiff = 0, sgstdswprecdiff = 0, csamtdswprecdiff = 0;

        book.Worksheets[sheetno].Cells[cel].Font.Bold = true;

        // Wrap and a full outline border are applied across all 45 heading cells of row 4. Data
        // then starts on row 5.
        book.Worksheets[sheetno].Range[rcnt, 1, rcnt, noCol].WrapText = true;

        book.Worksheets[sheetno].Cells[rcnt, 1, rcnt, noCol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rcnt, 1, rcnt, noCol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rcnt, 1, rcnt, noCol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rcnt, 1, rcnt, noCol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        rcnt = rcnt + 1;

        // Serial number for column A. It runs on across all parties rather than restarting for
        // each GSTIN.
        int cnt_mydata = 0;

        DataView dvcp = ds.Tables[0].DefaultView;
        // ToTable with distinct set to true gives one row per GSTIN in table 0. Only GSTINs listed
        // there are looked up in table 1.
        DataTable dtctin = dvcp.ToTable(true, new string[] { "ctin" });

        DataView dvParty = ds.Tables[1].DefaultView;

        int i_ctin = 0;
        int tot_ctin = dtctin.Rows.Count;
        for (i_ctin = 0; i_ctin <= tot_ctin - 1; i_ctin++) {

            swPartyCode = dtctin.Rows[i_ctin]["ctin"].ToString();

            // The RowFilter narrows table 1 to this GSTIN. The party name comes from its first
            // row, and an empty name is used when none match. A GSTIN with no rows in table 1
            // writes nothing.
            dvParty.RowFilter = "ctin='" + swPartyCode + "'";

            cnamepartymaster = dvParty.Count > 0 ? dvParty[0]["cname"].ToString() : string.Empty;

            // The filtered rows are copied into a standalone table, and the loop below walks a
            // view over that copy.
            DataTable dt_data1 = dvParty.ToTable();

            DataView dv2 = dt_data1.DefaultView;

            DataView dv3 = dv2.ToTable().DefaultView;

            int flexstatus = 0, flexstatus_swprec = 0;

            // These hold the raw book and GSTR-2B key fields for the mismatch comparison. They are
            // declared once per party, not per row, so the GSTN-side values are only compared
            // after the block below has just set them.
            string swperiodbook = "", swperiodbooksw = "", swidt = "", swidtbooksw = "", swposbook = "", swposbooksw = "", swinumbook = "", swinumbooksw = "";

            for (int j = 0; j < dv3.Count; j++) {

                cnt_mydata = cnt_mydata + 1;
                cel = "A" + rcnt.ToString();
                book.Worksheets[sheetno].Cells[cel].Value = cnt_mydata.ToString();

                // Every total is zeroed for each row. When an invoice has no GSTR-2B match, the
                // GSTN figures stay 0, and the differences become the negated book figures.
                swval_tot = 0; txval = 0; igst_tot = 0; cgst_tot = 0; sgst_tot = 0; cess_tot = 0;
                swval_totsw = 0; txvaldswprec = 0; iamtdswprec = 0; camtdswprec = 0; samtdswprec = 0; csamtdswprec = 0;
                swval_totdff = 0; txvaldswprecdiff = 0; igstdswprecdiff = 0; cgstdswprecdiff = 0; sgstdswprecdiff = 0; csamtdswprecdiff = 0;

                taxamt = 0; tamtswprec = 0; swval_totat = 0;

                flexstatus = 0; flexstatus_swprec = 0;

                swmatchlevel = "";
                swmatchlevel_Desc = "";

                System.Data.DataRow myr1 = dv3[j].Row;

                // The book side counts as present unless swperiod is blank or "0" after trimming.
                flexstatus = 1;
                if (myr1["swperiod"].ToString().Trim() == "" || myr1["swperiod"].ToString().Trim() == "0") flexstatus = 0;

                string swperiod = myr1["period"].ToString();

                cel = "c" + rcnt.ToString();
                wc = cnamepartymaster;
                print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                cel = "d" + rcnt.ToString();
                wc = swPartyCode;
                print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                swperiodbook = myr1["swperiod"].ToString();

                // Period is the month text from getMonthshortFirstThree for swperiod, a comma,
                // then source_year.
                cel = "e" + rcnt.ToString();
                wc = getMonthshortFirstThree(swperiodbook) + "," + myr1["source_year"].ToString();
                print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                cel = "F" + rcnt.ToString();
                wc = myr1["inum"].ToString();
                // swinumbook keeps the raw invoice number before a blank is turned into a single
                // space. The mismatch check compares the value as stored.
                swinumbook = wc;

                if (wc.Trim() == "") wc = " ";
                print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                cel = "g" + rcnt.ToString();
                wc = gststatenamebygstcode(myr1["pos"].ToString());

                swposbook = myr1["pos"].ToString();

                print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                cel = "H" + rcnt.ToString();
                wc = myr1["idt"].ToString();
                // A non-blank date is reformatted as dd-MMM-yy, and Convert.ToDateTime throws on
                // text it cannot parse. The formatted string is what gets compared with the GSTN
                // date, so two timestamps on the same day compare equal.
                if (wc.Trim() != "") wc = Convert.ToDateTime(wc).ToString("dd-MMM-yy");

                swidt = wc;

                print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                cel = "I" + rcnt.ToString();
                wc = myr1["val"].ToString();
                swval_tot = CDec(myr1["val"].ToString());
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                cel = "J" + rcnt.ToString();
                wc = myr1["txval"].ToString();
                txval = CDec(myr1["txval"].ToString());
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                cel = "L" + rcnt.ToString();
                wc = myr1["iamt"].ToString();
                igst_tot = CDec(myr1["iamt"].ToString());
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                cel = "M" + rcnt.ToString();
                wc = myr1["camt"].ToString();
                cgst_tot = CDec(myr1["camt"].ToString());
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                cel = "N" + rcnt.ToString();
                wc = myr1["samt"].ToString();
                sgst_tot = CDec(myr1["samt"].ToString());
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                cel = "O" + rcnt.ToString();
                wc = myr1["csamt"].ToString();
                cess_tot = CDec(myr1["csamt"].ToString());
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                // TAX (K) is the sum of the four components read above. For example, IGST 0, CGST
                // 45, SGST 45 and CESS 0 write 90.
                taxamt = igst_tot + cgst_tot + sgst_tot + cess_tot;
                cel = "K" + rcnt.ToString();
                wc = taxamt.ToString();
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                cel = "P" + rcnt.ToString();
                // CFS and reverse-charge flags go through getYesNo before they are written to P
                // and Q.
                wc = getYesNo(myr1["CFS"].ToString());
                print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                cel = "q" + rcnt.ToString();
                wc = getYesNo(myr1["rchrg"].ToString());
                print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                cel = "R" + rcnt.ToString();
                wc = myr1["remark"].ToString();
                print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                swmatchlevel_Desc = myr1["matchlevel_desc"].ToString();

                // The books band of this row gets the cyan fill, whether or not GSTR-2B data
                // follows.
                book.Worksheets[sheetno].Range[rcnt, 1, rcnt, 18].Interior.Color = cyan;

                swmatchlevel = "";
                swmatchlevel_Desc = "";
                flexstatus_swprec = 0;
                // swdigitinformation is the row that receives this invoice's difference band and
                // status. It is set to the current row in both paths.
                swdigitinformation = rcnt;

                // The GSTR-2B side is filled only when swperiodGSTN is non-empty. Unlike the
                // book-side test, this one neither trims nor treats "0" as absent.
                if (myr1["swperiodGSTN"].ToString() != "") {

                    flexstatus_swprec = 1;
                    swdigitinformation = rcnt;

                    swperiodbooksw = myr1["swperiodGSTN"].ToString();

                    cel = "S" + rcnt.ToString();
                    // Fills S to AG the same way as the books band. The raw GSTN period, invoice
                    // number and POS code, plus the formatted date, are kept for comparison.
                    wc = getMonthshortFirstThree(swperiodbooksw) + "," + myr1["source_yearGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                    cel = "T" + rcnt.ToString();
                    wc = myr1["inumGSTN"].ToString();
                    swinumbooksw = wc;

                    if (wc.Trim() == "") wc = " ";

                    print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                    cel = "U" + rcnt.ToString();
                    wc = gststatenamebygstcode(myr1["posGSTN"].ToString());

                    swposbooksw = myr1["posGSTN"].ToString();

                    print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                    cel = "V" + rcnt.ToString();
                    wc = myr1["idtGSTN"].ToString();
                    if (wc.Trim() != "") wc = Convert.ToDateTime(wc).ToString("dd-MMM-yy");

                    swidtbooksw = wc;

                    print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                    cel = "W" + rcnt.ToString();
                    wc = myr1["valGSTN"].ToString();

                    swval_totsw = CDec(myr1["valGSTN"].ToString());

                    print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                    cel = "X" + rcnt.ToString();
                    wc = myr1["txvalGSTN"].ToString();
                    txvaldswprec = CDec(myr1["txvalGSTN"].ToString());

                    print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                    cel = "Z" + rcnt.ToString();
                    wc = myr1["iamtGSTN"].ToString();

                    iamtdswprec = CDec(myr1["iamtGSTN"].ToString());

                    print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                    cel = "AA" + rcnt.ToString();
                    wc = myr1["camtGSTN"].ToString();

                    camtdswprec = CDec(myr1["camtGSTN"].ToString());

                    print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                    cel = "AB" + rcnt.ToString();
                    wc = myr1["samtGSTN"].ToString();

                    samtdswprec = CDec(myr1["samtGSTN"].ToString());

                    print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                    cel = "AC" + rcnt.ToString();
                    wc = myr1["csamtGSTN"].ToString();

                    csamtdswprec = CDec(myr1["csamtGSTN"].ToString());

                    print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                    // Y holds the sum of the four GSTN tax components, mirroring K on the book
                    // side.
                    tamtswprec = iamtdswprec + camtdswprec + samtdswprec + csamtdswprec;

                    cel = "Y" + rcnt.ToString();
                    wc = tamtswprec.ToString();
                    print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                    cel = "AD" + rcnt.ToString();
                    // AD gets the status text from get3BSTATUS for cfs3BGSTN. AE gets the R1
                    // filing date exactly as stored.
                    wc = get3BSTATUS(myr1["cfs3BGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                    cel = "AE" + rcnt.ToString();
                    wc = myr1["fldtr1GSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                    cel = "AF" + rcnt.ToString();
                    wc = getYesNo(myr1["rchrgGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                    cel = "AG" + rcnt.ToString();
                    wc = myr1["remarkGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                    // The GSTN-side match description drives the status and mismatch logic. The
                    // match level is taken from the book-side remark column.
                    swmatchlevel_Desc = myr1["matchlevel_descGSTN"].ToString();
                    swmatchlevel = myr1["remark"].ToString();

                    // Party name and GSTIN in C and D are written again with the same values when
                    // a GSTN match exists.
                    cel = "c" + rcnt.ToString();
                    wc = cnamepartymaster;
                    print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                    cel = "d" + rcnt.ToString();
                    wc = swPartyCode;
                    print_excelValueMultiplesheet(ref book, cel, wc, 0, false, sheetno);

                    book.Worksheets[sheetno].Range[rcnt, 19, rcnt, 32].Interior.Color = gcolor;
                }

                // The GSTR-2B band is shaded on every row, even when no GSTN data was found, so
                // the band keeps its colour when empty.
                book.Worksheets[sheetno].Range[rcnt, 19, rcnt, 33].Interior.Color = gcolor;

                // Each difference is the GSTN figure minus the book figure. For example, a book
                // value of 1180 with a GSTN value of 1200 gives 20 in AL. A book value of 1180
                // with no GSTN row gives -1180.
                swval_totat = tamtswprec - taxamt;
                swval_totdff = swval_totsw - swval_tot;
                txvaldswprecdiff = txvaldswprec - txval;

                igstdswprecdiff = iamtdswprec - igst_tot;

                cgstdswprecdiff = camtdswprec - cgst_tot;

                sgstdswprecdiff = samtdswprec - sgst_tot;

                csamtdswprecdiff = csamtdswprec - cess_tot;

                // Field-level flags are written only when both sides are present and the trimmed,
                // lower-cased description is not "ok". Each of AH to AK then shows "Mismatch"
                // where the two values differ, such as POS "27" against "29", and stays blank
                // where they agree.
                if (flexstatus_swprec > 0 && flexstatus > 0 && swmatchlevel_Desc.Trim().Trim().ToLower() != "ok") {
                    wc = swperiodbooksw == swperiodbook ? "" : "Mismatch";
                    cel = "AH" + swdigitinformation.ToString();
                    print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                    wc = swinumbooksw == swinumbook ? "" : "Mismatch";
                    cel = "AI" + swdigitinformation.ToString();
                    print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                    wc = swposbooksw == swposbook ? "" : "Mismatch";
                    cel = "AJ" + swdigitinformation.ToString();
                    print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                    wc = swidtbooksw == swidt ? "" : "Mismatch";
                    cel = "AK" + swdigitinformation.ToString();
                    print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);
                } else {
                    // With one side missing, or when the match is "ok", the four comparison cells
                    // are written as blanks instead.
                    wc = "";
                    cel = "AH" + rcnt.ToString();
                    print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                    cel = "AI" + rcnt.ToString();
                    print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                    cel = "AJ" + rcnt.ToString();
                    print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                    cel = "AK" + rcnt.ToString();
                    print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);
                }

                // Amount differences are written on every row, including rows that are unmatched
                // or marked "ok".
                cel = "AL" + swdigitinformation.ToString();
                wc = swval_totdff.ToString();
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                cel = "AM" + swdigitinformation.ToString();
                wc = txvaldswprecdiff.ToString();
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                cel = "AN" + swdigitinformation.ToString();
                wc = swval_totat.ToString();
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                cel = "AO" + swdigitinformation.ToString();
                wc = igstdswprecdiff.ToString();
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                cel = "AP" + swdigitinformation.ToString();
                wc = cgstdswprecdiff.ToString();
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                cel = "AQ" + swdigitinformation.ToString();
                wc = sgstdswprecdiff.ToString();
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                cel = "AR" + swdigitinformation.ToString();
                wc = csamtdswprecdiff.ToString();
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                cel = "AS" + swdigitinformation.ToString();
                wc = "";
                // AS gets the text fnMatchLevelText derives from the match level, under the same
                // condition as the mismatch flags and only when the match level is non-blank.
                if (flexstatus_swprec > 0 && flexstatus > 0 && swmatchlevel_Desc.Trim().Trim().ToLower() != "ok" && swmatchlevel.Trim() != "") wc = fnMatchLevelText(swmatchlevel);
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                cel = "B" + swdigitinformation.ToString();
                // Status in column B comes from GetStatusF, using the GSTN description and both
                // presence flags.
                wc = GetStatusF(swmatchlevel_Desc, flexstatus_swprec, flexstatus);
                print_excelValueMultiplesheet(ref book, cel, wc, 1, false, sheetno);

                // The difference band of each row gets red text on a light yellow fill.
                book.Worksheets[sheetno].Range[swdigitinformation, 34, swdigitinformation, 45].Font.Color = System.Drawing.Color.Red;
                book.Worksheets[sheetno].Range[swdigitinformation, 34, swdigitinformation, 45].Interior.Color = clrlightyellow;

                rcnt = rcnt + 1;
            }
        }

        // Notes go to a further sheet only when table 2 has rows. The workbook and sheet counter
        // are passed on by reference.
        if (ds.Tables[2].Rows.Count > 0) print_GSTR2BNewLayout_Detail_p23Note(ref book, ref sheetno, id, ds, dtmain);
    }
    /*******************************************************************************/
    #endregion
}
