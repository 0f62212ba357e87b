/*
 * Builds one worksheet of a GSTR-4A reconciliation that puts each invoice from the books beside
 * its portal counterpart, one party at a time. Rows come from Reconciliation_SummaryRecordWise,
 * where a source of 'soft' marks the records side and 'gstn' marks the GSTR-4A side. They are
 * written into three column blocks: A–Q as per records, R–AD as per GSTR-4A, and AE–AP for
 * mismatch flags and amount differences. The filter query parameter picks the caption suffix and
 * which blocks are collapsed to zero width. A single row cursor, cs, advances one row per invoice
 * plus one for each extra portal row, and every data cell is written through
 * print_excelValueMultiplesheet on the sheet at index sheetno.
 */
using System;
using System.Web.Security;
using System.Data.OleDb;
using System.Data;
using EvraNia;
using GstReporting;
using System.Web.SessionState;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Ionic.Zip;
using System.Data.Common;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using GstHandler;
using NativeExcel;
using ImportExportLibrary;
using RTFDoc;
using co_rtfpdf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web.Script.Serialization;
using System.Drawing.Imaging;


public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Writes the whole sheet: title rows, block headers, column widths, then one group of rows per
    /// invoice. stype becomes the sheet name and is passed, together with nature, to the data
    /// query.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format22Detail(ref IWorkbook book, string stype, int sheetno, string nature)
    {
        // Row of the current invoice's first line. The serial number, status, differences and
        // match text all go on this row, even when the invoice takes several portal rows.
        int r = 0;

        // In the invoice loop, period holds the first portal row's matchlevel and prevperiod holds
        // the records row's swperiod. Both are reset for each party and each invoice.
        string period = "", prevperiod = "";
        // int.Parse throws if year or period is missing or not numeric. A period of 0 means all
        // months.
        int year = int.Parse(queryParams["year"]);
        int pe = int.Parse(queryParams["period"]);
        // Identity of the party being printed: its GSTIN from the distinct list and the name of
        // the first table row with that GSTIN.
        string contable_ctin = "", contable_cname = "";

        string reportcaption = "GSTR-4A Reconciliation Details";
        string reportfilter = "";
        // The filter codes map to these caption suffixes. Any other value leaves reportfilter
        // empty, so the caption gets no bracket. The same code also controls caption placement and
        // column widths below.
        if (int.Parse(queryParams["filter"]) == 1) reportfilter = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) reportfilter = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) reportfilter = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) reportfilter = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) reportfilter = "Not in Records";

        // For example, filter 2 gives "GSTR-4A Reconciliation Details (Matched)".
        if (reportfilter.Trim() != "")
            reportcaption += " (" + reportfilter + ")";


        // A non-zero month number is turned into a month name by Return_MonName. Zero prints
        // "Month : All".
        if (pe != 0)
        {
            var clspcommon = new clspcommon();
            reportcaption = reportcaption + "  Month : " + clspcommon.Return_MonName(pe);

        }
        else
            reportcaption += "  Month : All";


        // The 17 records columns, 13 portal columns and 12 difference columns make 42 (A to AP).
        // Header merges, wrapping and borders span this width.
        int max_col = 42;


        // Table 0 supplies the fields read below: cname, ctin, idt, invid, period, source,
        // swperiod, source_year, inum, pos, val, txval, iamt, camt, samt, csamt, rchrg, remark,
        // matchlevel and matchlevel_desc.
        DataSet dt = Reconciliation_SummaryRecordWise(stype, nature);

        string strvalue = "";

        // The rest of the method addresses its sheet only through the sheetno index, not through a
        // reference returned from this call.
        book.Worksheets.Add();


        // One-based row cursor. Row 1 holds the client, row 2 the caption, row 3 stays blank, row
        // 4 the block titles and row 5 the column headers, so data starts on row 6.
        int cs = 1;
        string startcell = "";
        startcell = "A" + cs.ToString();
        string prevremark = "";
        EvraNia.Coffice cls = new EvraNia.Coffice();
        // Reads the Name column of the client row for sCodeNo. The financial-year label is then
        // appended to it.
        DataRow clientrow = cls.GetClientDetailDro("Name", sCodeNo, 0);
        string clientname = clientrow["Name"].ToString();

        // The label is the year followed by the next year, joined by a hyphen.
        string reportcaptionsLine = "F.Y.:" + year.ToString() + "-" + System.Convert.ToString(year + 1);
        clientname = clientname + " (" + reportcaptionsLine + ")";


        // The sheet takes the stype name. The Arial 9 font is applied to every cell of the sheet;
        // the later repeats of these two lines set the same values.
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[startcell].Value = clientname;
        book.Worksheets[sheetno].Cells[startcell].Font.Bold = true;


        // The client line is merged across all 42 columns.
        book.Worksheets[sheetno].Range[1, 1, 1, max_col].Merge();


        cs = cs + 1;


        // With filter 4 the records block A–Q is collapsed to zero width, so the caption goes
        // elsewhere. Otherwise it sits at A2, merged over columns 1–10.
        if (int.Parse(queryParams["filter"]) != 4)
        {

            startcell = "A" + (cs);

            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[startcell].Value = reportcaption;

            book.Worksheets[sheetno].Cells[startcell].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else
        {
            // Q is itself collapsed under filter 4, but the merge over columns 17–28 carries the
            // caption into the visible R–AB range.
            startcell = "Q" + (cs);
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[startcell].Value = reportcaption;

            book.Worksheets[sheetno].Cells[startcell].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 17, 2, 28].Merge();

        }

        cs = cs + 1;

        // Grey from ColHeadingGrid marks the records title and header cells, and the lighter grey
        // fills records data rows.
        Color colourbggrey = ColHeadingGrid;
        Color light_grey = System.Drawing.Color.FromArgb(242, 242, 242);

        // Row 4: block titles over the three column groups.
        cs = cs + 1;
        startcell = "A" + cs.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[startcell].Value = "As per Records";
        book.Worksheets[sheetno].Cells[startcell].Font.Bold = true;
        // "As per Records" is centred and merged over columns 1–17 (A–Q).
        book.Worksheets[sheetno].Range[cs, 1, cs, 17].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[cs, 1, cs, 17].Merge();
        book.Worksheets[sheetno].Range[cs, 1, cs, 17].Interior.Color = colourbggrey;

        // Dark blue with white text marks the portal title and header. The pale blue fills portal
        // data rows.
        var docolourbg = Color.FromArgb(47, 117, 181);

        var light_bluecontrast = ColorTranslator.FromHtml("#ddebf7");


        startcell = "R" + cs.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[startcell].Value = "As per GSTR-4A";
        book.Worksheets[sheetno].Cells[startcell].Font.Bold = true;
      


        // "As per GSTR-4A" spans columns 18–30 (R–AD).
        book.Worksheets[sheetno].Range[cs, 18, cs, 30].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[cs, 18, cs, 30].Merge();
       
        book.Worksheets[sheetno].Range[cs, 18, cs, 30].Interior.Color = docolourbg;
        book.Worksheets[sheetno].Range[cs, 18, cs, 30].Font.Color = Color.White;

        // Peach fills the difference title and header. Light yellow fills the difference cells of
        // each invoice's first row.
        Color peachcolorgstr2 = Color.FromArgb(248, 203, 173);
        Color peachyellowcolorgstr2 = Color.LightYellow;

        // "Difference" spans columns 31–42 (AE–AP).
        startcell = "AE" + cs.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[startcell].Value = "Difference";
        book.Worksheets[sheetno].Range[cs, 31, cs, 42].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[startcell].Font.Bold = true;
        book.Worksheets[sheetno].Range[cs, 31, cs, 42].Merge();
        book.Worksheets[sheetno].Range[cs, 31, cs, 42].Interior.Color = peachcolorgstr2;


        // Column widths are set through row-1 cells. Under filter 4 every records column A–Q is
        // set to width 0.
        if (int.Parse(queryParams["filter"]) == 4)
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
        }
        else
        {
            // Column E, like R and AE below, takes its width from PeriodWid. In every branch L–O
            // are set to 0, so only the TAX total in K is visible, although the component amounts
            // are still written.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["e1"].ColumnWidth = Convert.ToDouble(PeriodWid);
            // Filter 3 shows only the records side, so Party gets 40 and GSTIN 17. Otherwise these
            // columns stay narrow at 8 each.
            if (int.Parse(queryParams["filter"]) == 3)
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
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(15);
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
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(7);
            }
        }

        // Any filter except 3 shows the portal block R–AD. As on the records side, the tax
        // component columns Y–AB are set to width 0.
        if (int.Parse(queryParams["filter"]) != 3)
        {
            book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(PeriodWid);
            book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(7);

            // Filter 4 also collapses the whole difference block AE–AP, which leaves only the
            // portal columns visible.
            if (int.Parse(queryParams["filter"]) == 4)
            {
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
            }
            else
            {
                // The mismatch flag columns AE–AH and the amount differences AI–AK are shown.
                // AL–AO are set to 0, and AP gets 30 for the match-criteria text.
                book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(PeriodWid);
                book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(4);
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
        }
        else
        {
            // Filter 3 collapses every portal and difference column, R through AP.
            book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(0);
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

        }


        // Row 5: column headers, written in the same field order in each block.
        cs = cs + 1;
        startcell = "A" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Sr";
        startcell = "B" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Status";
        startcell = "C" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Party";
        startcell = "D" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "GSTIN";
        startcell = "E" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Period";
        startcell = "F" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Invoice No";
        startcell = "G" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "POS";
        startcell = "H" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "I" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "J" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "K" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "TAX";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "L" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "IGST";

        startcell = "M" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "CGST";

        startcell = "N" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "SGST";

        startcell = "O" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "CESS";

        startcell = "P" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "RC";

        startcell = "Q" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Remark";

        // The records header cells A–Q get the same grey as the block title above them.
        book.Worksheets[sheetno].Range[cs, 1, cs, 17].Interior.Color = colourbggrey;

        startcell = "R" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Period";
        startcell = "S" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "T" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "POS";
        startcell = "U" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "V" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "W" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "X" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "TAX";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "Y" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "IGST";

        startcell = "Z" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "CGST";

        startcell = "AA" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "SGST";

        startcell = "AB" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "CESS";

        startcell = "AC" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "RC";

        startcell = "AD" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Remark";


        book.Worksheets[sheetno].Range[cs, 18, cs, 30].Interior.Color = docolourbg;
        book.Worksheets[sheetno].Range[cs, 18, cs, 30].Font.Color = Color.White;


        // The difference block reuses the Period, Invoice No, POS and Invoice Date headings for
        // the mismatch flags in AE–AH. The amount headings head the differences in AI–AO.
        startcell = "AE" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Period";
        startcell = "AF" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "AG" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "POS";
        startcell = "AH" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "AI" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "AJ" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "AK" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "TAX";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "AL" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "IGST";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "AM" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "CGST";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "AN" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "SGST";
        book.Worksheets[sheetno].Cells[startcell].HorizontalAlignment = XlHAlign.xlHAlignCenter; ;
        startcell = "AO" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "CESS";

        startcell = "AP" + (cs);
        book.Worksheets[sheetno].Cells[startcell].Value = "Remark/Matching Criteria";



        book.Worksheets[sheetno].Range[cs, 31, cs, 42].Interior.Color = peachcolorgstr2;

        // Per-invoice amounts: pres_ holds the records row, pgst_ the first portal row, and pdiff_
        // the portal value minus the records value. pres_ and pgst_ are cleared for each invoice
        // before use.
        decimal pres_cgst_a = 0, pres_sgst_a = 0, pres_igst_a = 0, pres_cess_a = 0, pres_tax_a = 0, pres_taaxval_a = 0, pres_inv_a = 0;
        decimal pgst_cgst_a = 0, pgst_sgst_a = 0, pgst_igst_a = 0, pgst_cess_a = 0, pgst_tax_a = 0, pgst_taaxval_a = 0, pgst_inv_a = 0;
        decimal pdiff_cgst_a = 0, pdiff_sgst_a = 0, pdiff_igst_a = 0, pdiff_cess_a = 0, pdiff_tax_a = 0, pdiff_taaxval_a = 0, pdiff_inv_a = 0;




        // startcell still points at the AP header here, so this bolds only that cell.
        book.Worksheets[sheetno].Cells[startcell].Font.Bold = true;



        // The header row wraps its text and gets a top, bottom, left and right border across all
        // 42 columns.
        book.Worksheets[sheetno].Range[cs, 1, cs, max_col].WrapText = true; ;

        book.Worksheets[sheetno].Cells[cs, 1, cs, max_col].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[cs, 1, cs, max_col].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[cs, 1, cs, max_col].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[cs, 1, cs, max_col].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        cs = cs + 1;

        // The serial number runs through the whole sheet and is not restarted per party.
        int serialno = 0;
        int presfirstrow = 0;
        DataRow[] result2 = null;
        int presrowcnt = 0;
        string strfilter = "";

        strfilter = "";
        result2 = null;
        // DefaultView is the table's one shared view. It is sorted by name and then invoice date.
        // When salpha is given and is not "ALL", it is narrowed to names starting with salpha: for
        // example "A" gives cname like 'A*', with any apostrophes doubled.
        DataView view2 = dt.Tables[0].DefaultView;
        view2.Sort = "cname,idt";
        if ((queryParams["salpha"] != null) && (queryParams["salpha"].ToString().Trim().ToUpper() != "ALL")) view2.RowFilter = "cname like '" + queryParams["salpha"].ToString().Replace("'", "''") + "*' ";
        DataTable dtcontable;
        // The distinct GSTIN list is materialised here, in the view's sort order. This must happen
        // before the loop, because the loop sets a new RowFilter on the same DefaultView, which
        // replaces the name-prefix filter.
        dtcontable = view2.ToTable(true, "ctin");
        DataRow[] result_contable;
        int i = 0, j = 0;
        for (i = 0; i < dtcontable.Rows.Count; i++)
        {
            contable_ctin = dtcontable.Rows[i]["ctin"].ToString();
            // The name comes from the first table row with this GSTIN; it stays empty if there is
            // none.
            result_contable = dt.Tables[0].Select("ctin='" + contable_ctin + "'");
            if (result_contable.Length > 0) contable_cname = result_contable[0]["cname"].ToString();
            else
                contable_cname = "";
            // view is the same DefaultView instance, so its name/date sort still applies. The
            // distinct (invid, period) pairs therefore come out in invoice-date order within the
            // party, and each pair becomes one invoice group.
            DataView view = dt.Tables[0].DefaultView;
            view.RowFilter = "ctin='" + contable_ctin + "'";
            DataTable dt_invid;
            dt_invid = view.ToTable(true, "invid","period");
            string invid_id = "";
            string prevperiod_id = "";
            // Both side counters start at zero for each party and are reset again for each
            // invoice.
            int gstnrowcnt = presrowcnt = 0;
            string month = "", prevInvNo = "", gstInvNo = "", prevStateCode = "", gstStateCode = "", prevInvDate = "", gstInvDate = "";
            prevperiod = "";
            for (j = 0; j < dt_invid.Rows.Count; j++)
            {
                invid_id = dt_invid.Rows[j]["invid"].ToString();
                prevperiod_id = dt_invid.Rows[j]["period"].ToString();
                    
                // Records-side rows for this invoice and period. Only the first matching row is
                // printed and used in the comparison.
                strfilter = "invid = " + invid_id + " and period = " + prevperiod_id +  " and source = 'soft'";
                result2 = dt.Tables[0].Select(strfilter);
                // The serial number is written once per invoice, on its first row.
                serialno++;
                startcell = "A" + cs.ToString();
                book.Worksheets[sheetno].Cells[startcell].Value = serialno.ToString();

                // Both sides are zeroed, so an invoice present on only one side is compared
                // against zeros.
                pres_taaxval_a = 0;
                pres_igst_a = 0;
                pres_cgst_a = 0;
                pres_sgst_a = 0;
                pres_cess_a = 0;
                pres_tax_a = 0;
                pres_inv_a = 0;

                pgst_taaxval_a = 0;
                pgst_igst_a = 0;
                pgst_cgst_a = 0;
                pgst_sgst_a = 0;
                pgst_cess_a = 0;
                pgst_tax_a = 0;
                pgst_inv_a = 0;

                // presfirstrow points at the first records row here. It is reused below as the
                // loop index over the portal rows.
                presfirstrow = 0;
                presrowcnt = gstnrowcnt = 0;
                period = "";
                prevremark = "";
                // When the records side exists, presrowcnt becomes 1 however many soft rows
                // matched. The name and GSTIN are then written on row r.
                if (result2.Length > 0)
                {
                    presrowcnt = 1;
                    
                    startcell = "c" + cs.ToString();
                    strvalue = contable_cname;
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno);

                    startcell = "d" + cs.ToString();
                    strvalue = contable_ctin;
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno);

                    

                    // The raw swperiod is kept for the period comparison. The cell shows the short
                    // month name, a comma and source_year.
                    prevperiod = result2[presfirstrow]["swperiod"].ToString();
                    startcell = "e" + cs.ToString();
                    strvalue = getMonthshortFirstThree(prevperiod) + "," + result2[presfirstrow]["source_year"].ToString(); ;
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno);



                    startcell = "F" + cs.ToString();
                    strvalue = result2[presfirstrow]["inum"].ToString(); ;
                    // The invoice number is kept before a blank is replaced by a single space, so
                    // the comparison uses the raw value.
                    prevInvNo = strvalue;
                    if (strvalue.Trim() == "") strvalue = " ";
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno);

                    startcell = "g" + cs.ToString();
                    // The cell shows the state name for the POS code, while the raw code is kept
                    // for the comparison.
                    strvalue = gststatenamebygstcode(result2[presfirstrow]["pos"].ToString());
                    prevStateCode = result2[presfirstrow]["pos"].ToString();
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno);

                    startcell = "H" + cs.ToString();
                    strvalue = result2[presfirstrow]["idt"].ToString(); ;
                    // A non-blank date is parsed by Convert.ToDateTime, which throws on text it
                    // cannot parse, and shown as dd-MMM-yy. The formatted text is kept, so both
                    // sides are compared in the same format.
                    if (strvalue.Trim() != "") strvalue = Convert.ToDateTime(strvalue).ToString("dd-MMM-yy");
                    prevInvDate = strvalue;
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno);


                    startcell = "I" + cs.ToString();
                    strvalue = result2[presfirstrow]["val"].ToString(); ;
                    // Amounts are parsed with CDec and kept for the differences. Text columns pass
                    // 0 as the fourth argument of print_excelValueMultiplesheet, and amount
                    // columns pass 1.
                    pres_inv_a = CDec(result2[presfirstrow]["val"].ToString());
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);

                    startcell = "J" + cs.ToString();
                    strvalue = result2[presfirstrow]["txval"].ToString();
                    pres_taaxval_a = CDec(result2[presfirstrow]["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);


                    startcell = "L" + cs.ToString(); 
                    strvalue = result2[presfirstrow]["iamt"].ToString(); ;
                    pres_igst_a = CDec(result2[presfirstrow]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                    startcell = "M" + cs.ToString();
                    strvalue = result2[presfirstrow]["camt"].ToString(); ;
                    pres_cgst_a = CDec(result2[presfirstrow]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                    startcell = "N" + cs.ToString();
                    strvalue = result2[presfirstrow]["samt"].ToString();
                    pres_sgst_a = CDec(result2[presfirstrow]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                    startcell = "O" + cs.ToString();
                    strvalue = result2[presfirstrow]["csamt"].ToString();
                    pres_cess_a = CDec(result2[presfirstrow]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);



                    // TAX is the sum of the four components. For example, IGST 0, CGST 90, SGST 90
                    // and cess 0 give 180 in K.
                    pres_tax_a = pres_igst_a + pres_cgst_a + pres_sgst_a + pres_cess_a;
                    startcell = "K" + cs.ToString();
                    strvalue = pres_tax_a.ToString();
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);


                    startcell = "P" + cs.ToString();
                    strvalue = getYesNo(result2[presfirstrow]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno);
                    startcell = "Q" + cs.ToString();
                    strvalue = result2[presfirstrow]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno);
                    prevremark = result2[presfirstrow]["matchlevel_desc"].ToString();

                   
                }

                // The records cells of row r are filled light grey even when the invoice has no
                // records row.
                book.Worksheets[sheetno].Range[cs, 1, cs, 17].Interior.Color = light_grey;
                // Portal-side rows for the same invoice and period. Every one of them is printed.
                strfilter = "invid = " + invid_id + " and period = " + prevperiod_id +"and source = 'gstn'";
                result2 = dt.Tables[0].Select(strfilter);
                // Clearing these here means the status and match text depend only on the first
                // portal row.
                period = "";
                prevremark = "";

                // r fixes the invoice's first row before the portal loop can move cs forward.
                r = cs;
                if (result2.Length > 0)
                {
                    // gstnrowcnt counts all portal rows, and GetStatusF receives this count.
                    gstnrowcnt = result2.Length;
                    for (presfirstrow = 0; presfirstrow < result2.Length; presfirstrow++)
                    {
                        // Each portal row after the first goes on the next sheet row. Two portal
                        // rows, for example, fill rows r and r+1, while the records side appears
                        // only on r.
                        if (presfirstrow > 0)
                            cs++;
                        if (presfirstrow == 0)
                        {
                            // The first portal row's matchlevel is later turned into the AP text
                            // by fnMatchLevelText.
                            period = result2[presfirstrow]["matchlevel"].ToString();
                            
                        }
                        
                        // month is overwritten on every pass. After the loop it holds the last
                        // portal row's swperiod, and that value is what the period mismatch test
                        // uses.
                        month = result2[presfirstrow]["swperiod"].ToString();
                        startcell = "r" + cs.ToString();
                        strvalue = getMonthshortFirstThree(month) + "," + result2[presfirstrow]["source_year"].ToString(); ;
                        print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno);
                        startcell = "S" + cs.ToString();
                        strvalue = result2[presfirstrow]["inum"].ToString(); ;
                        // Only the first portal row's invoice number, POS code, date and amounts
                        // are captured for comparison. Later rows are only displayed.
                        if (presfirstrow == 0) gstInvNo = strvalue;
                        if (strvalue.Trim() == "") strvalue = " ";
                        print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno);

                      

                        startcell = "t" + cs.ToString();
                        strvalue = gststatenamebygstcode(result2[presfirstrow]["pos"].ToString());
                        if (presfirstrow == 0) gstStateCode = result2[presfirstrow]["pos"].ToString();
                        print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno);

                        startcell = "u" + cs.ToString();
                        strvalue = result2[presfirstrow]["idt"].ToString(); ;
                        if (strvalue.Trim() != "") strvalue = Convert.ToDateTime(strvalue).ToString("dd-MMM-yy");
                        if (presfirstrow == 0) gstInvDate = strvalue;
                        print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno);

                        startcell = "v" + cs.ToString();
                        strvalue = result2[presfirstrow]["val"].ToString(); ;
                        if (presfirstrow == 0) pgst_inv_a = CDec(result2[presfirstrow]["val"].ToString());
                        print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);

                        

                        startcell = "w" + cs.ToString();
                        strvalue = result2[presfirstrow]["txval"].ToString(); ;
                        if (presfirstrow == 0) pgst_taaxval_a = CDec(result2[presfirstrow]["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);


                        startcell = "Y" + cs.ToString();
                        strvalue = result2[presfirstrow]["iamt"].ToString(); ;
                        if (presfirstrow == 0) pgst_igst_a = CDec(result2[presfirstrow]["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                        startcell = "Z" + cs.ToString();
                        strvalue = result2[presfirstrow]["camt"].ToString(); ;
                        if (presfirstrow == 0) pgst_cgst_a = CDec(result2[presfirstrow]["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                        startcell = "AA" + cs.ToString();
                        strvalue = result2[presfirstrow]["samt"].ToString();
                        if (presfirstrow == 0) pgst_sgst_a = CDec(result2[presfirstrow]["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                        startcell = "Ab" + cs.ToString();
                        strvalue = result2[presfirstrow]["csamt"].ToString();
                        if (presfirstrow == 0) pgst_cess_a = CDec(result2[presfirstrow]["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                        // pgst_tax_a is computed from the first portal entry only; each row shows
                        // its own tax.
                        if (presfirstrow == 0) pgst_tax_a = (pgst_igst_a + pgst_cgst_a + pgst_sgst_a + pgst_cess_a);
                        // Unlike pgst_tax_a, the TAX cell of every portal row is computed from
                        // that row's own four components.
                        startcell = "x" + cs.ToString();
                        strvalue = (CDec(result2[presfirstrow]["iamt"].ToString()) + CDec(result2[presfirstrow]["camt"].ToString()) + CDec(result2[presfirstrow]["samt"].ToString()) + CDec(result2[presfirstrow]["csamt"].ToString())).ToString();
                        print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);

                        startcell = "AC" + cs.ToString();
                        strvalue = getYesNo(result2[presfirstrow]["rchrg"].ToString());
                        print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno);
                        startcell = "AD" + cs.ToString();
                        strvalue = result2[presfirstrow]["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno);

                        // The first portal row's matchlevel_desc decides whether mismatch flags
                        // and match text are shown, and it also feeds the status.
                        if (presfirstrow == 0) prevremark = result2[presfirstrow]["matchlevel_desc"].ToString();


                        // Name and GSTIN are repeated on every portal row. For an invoice found
                        // only on the portal, these are the only writes to C and D.
                        startcell = "c" + cs.ToString();
                        strvalue = contable_cname;
                        print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno);

                        startcell = "d" + cs.ToString();
                        strvalue = contable_ctin;
                        print_excelValueMultiplesheet(ref book, startcell, strvalue, 0, false, sheetno); ;


                        // Each portal row gets pale blue over columns 18–30.
                        book.Worksheets[sheetno].Range[cs, 18, cs, 30].Interior.Color = light_bluecontrast;
                        
                    

                    }
                }

                // cs is now the last portal row, or r when there were none, so a records-only
                // invoice still gets the pale blue fill.
                book.Worksheets[sheetno].Range[cs, 18, cs, 30].Interior.Color = light_bluecontrast;
                // Differences are portal minus records, using only the first portal row. Portal
                // 11800 against records 11000 gives 800. A records-only invoice of 11000 gives
                // -11000.
                pdiff_tax_a = pgst_tax_a - pres_tax_a;
                pdiff_inv_a = pgst_inv_a - pres_inv_a;
                pdiff_taaxval_a = pgst_taaxval_a - pres_taaxval_a;
                pdiff_igst_a = pgst_igst_a - pres_igst_a;
                pdiff_cgst_a = pgst_cgst_a - pres_cgst_a;
                pdiff_sgst_a = pgst_sgst_a - pres_sgst_a;
                pdiff_cess_a = pgst_cess_a - pres_cess_a;

                // Flags are shown only when both sides exist and the trimmed, lower-cased
                // matchlevel_desc is not "ok". Each flag is blank when the two sides agree and
                // "Mismatch" when they differ.
                if ((gstnrowcnt > 0) && (presrowcnt > 0) && (prevremark.Trim().Trim().ToLower() != "ok"))
                {
                   
                    strvalue = month == prevperiod ? "" : "Mismatch";

                    startcell = "AE" + r.ToString();
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                    // The invoice numbers are compared as raw strings, before any blank was
                    // replaced by a space.
                    strvalue = gstInvNo == prevInvNo ? "" : "Mismatch";

                    startcell = "AF" + r.ToString();
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                    // POS is compared on the raw codes, not on the displayed state names.
                    strvalue = gstStateCode == prevStateCode ? "" : "Mismatch";
                    startcell = "AG" + r.ToString();
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                    strvalue = gstInvDate == prevInvDate ? "" : "Mismatch";
                    startcell = "AH" + r.ToString();
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                }
                else
                {
                   
                    // The blank flags go to row cs, the group's last row, which is the same as r
                    // only when there is at most one portal row.
                    strvalue = "";
                    startcell = "AE" + cs.ToString();
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                    startcell = "AF" + cs.ToString();
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                    startcell = "AG" + cs.ToString();
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                    startcell = "AH" + cs.ToString();
                    print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                }
                // The amount differences are written on row r in every case, including when one
                // side is missing.
                startcell = "Ai" + r.ToString();
                strvalue = pdiff_inv_a.ToString(); ;
                print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                startcell = "AJ" + r.ToString();
                strvalue = pdiff_taaxval_a.ToString();
                print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                startcell = "AK" + r.ToString();
                strvalue = pdiff_tax_a.ToString();
                print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                startcell = "AL" + r.ToString();
                strvalue = pdiff_igst_a.ToString();
                print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                startcell = "AM" + r.ToString();
                strvalue = pdiff_cgst_a.ToString();
                print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                startcell = "AN" + r.ToString();
                strvalue = pdiff_sgst_a.ToString();
                print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                startcell = "AO" + r.ToString();
                strvalue = pdiff_cess_a.ToString();
                print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);
                startcell = "AP" + r.ToString();
                strvalue = "";
                // The match-criteria text appears only under the same conditions as the flags, and
                // also needs a non-blank matchlevel from the first portal row.
                if ((gstnrowcnt > 0) && (presrowcnt > 0) && (prevremark.Trim().Trim().ToLower() != "ok") && (period.Trim() != ""))
                    strvalue = fnMatchLevelText(period);

                print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);

                startcell = "B" + r.ToString();
                // The Status column comes from GetStatusF, using the portal remark and the row
                // counts of both sides.
                strvalue = GetStatusF(prevremark, gstnrowcnt, presrowcnt);
                print_excelValueMultiplesheet(ref book, startcell, strvalue, 1, false, sheetno);

                // Difference cells on row r get red text over columns 31–42, but the yellow fill
                // stops at column 41, so AP keeps its default fill.
                book.Worksheets[sheetno].Range[r, 31, r, 42].Font.Color = Color.Red;
                book.Worksheets[sheetno].Range[r, 31, r, 41].Interior.Color = peachyellowcolorgstr2;


                // The next invoice starts one row below the last row this group wrote.
                cs++;
            }
        }
    }
}
