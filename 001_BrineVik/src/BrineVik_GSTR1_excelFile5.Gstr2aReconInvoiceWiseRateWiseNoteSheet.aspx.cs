/*
 * Builds one worksheet of a note-level GSTR-2A or GSTR-2B reconciliation report in a NativeExcel
 * workbook. Each note appears on one row in three column blocks: the note as held in the company's
 * own records, the same note as reported in the portal data, and the differences between them. The
 * single method reads its options from QueryParams and ReportId, writes a title, band and header
 * rows, and sets column widths that hide whole blocks depending on the filter. It then takes the
 * distinct party GSTINs from ds.Tables[0] and, for each one, the matching note rows from
 * ds.Tables[1], writing every cell through print_excelValueMultiplesheet. The workbook and sheet
 * index are passed by ref because addNewSheet22_note starts a continuation sheet once the row
 * limit is passed, and the caller sees the last sheet used.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Script.Serialization;
using NativeExcel;
using System.Drawing;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.IO.Compression;

using System.Security.Cryptography.X509Certificates;
using System.Security;

using System.Reflection.Emit;
using HtmlAgilityPack;
using Microsoft.Win32;
using GstReporting;
using System.Security.AccessControl;
public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{
    #region "GSTR-2A/2B note reconciliation"
    /// <summary>
    /// stype becomes the worksheet name. nature and ds are passed unchanged to addNewSheet22_note
    /// when a continuation sheet is needed. A sheet is added right below and then addressed as
    /// Worksheets[sheetno], so the caller must pass the index that the new sheet takes.
    /// </summary>
    void print_GSTR_2A_Recon_partywise_Format22Detail_Noteratewise(ref NativeExcel.IWorkbook book, string stype, ref int sheetno, string nature, System.Data.DataSet ds)
    {
        // Row ceiling per worksheet. It is checked before each party and before each note, so rows
        // up to 60000 are written and row 60001 triggers a new sheet.
        int MaxRow = 60000;
        // Running serial number for the Sr column. It is never reset between parties or
        // continuation sheets, so numbering continues across sheets.
        int currrow = 0;
        System.Drawing.Color ColHeadingTextGrid = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        string DataErrMsg = "", DataErrMsgSub = "";
        // Both values go through int.Parse, so a missing or non-numeric year or period throws
        // before anything is written to the workbook.
        int FinYr = int.Parse(QueryParams["year"]);
        int MonthId = int.Parse(QueryParams["period"]);
        string valGStnin = "", valGStnname = "";
        string strtitle = "GSTR-2A Reconciliation Details";
        // The comparison here is case-sensitive: only exactly "2B" switches the title. Column AH
        // further down compares ReportId after ToUpper.
        if (ReportId == "2B") strtitle = "GSTR-2B Reconciliation Details";

        string fstype = "";
        // Filter codes: 1 partly matched, 2 matched, 3 missing from the portal data, 4 missing
        // from records, 5 unmatched. Any other value leaves fstype empty, and no suffix is added.
        // The same code later chooses which column blocks are hidden.
        if (int.Parse(QueryParams["filter"]) == 1) fstype = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) fstype = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) fstype = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
        {
            fstype = "Not in GSTR-2A";
            if (ReportId == "2B") fstype = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4) fstype = "Not in Records";
        // Example: filter 3 with ReportId "2B" and MonthId 0 gives "GSTR-2B Reconciliation Details
        // (Not in GSTR-2B)  Month : All".
        if (fstype.Trim() != "") strtitle += " (" + fstype + ")";
        // With a specific period, a pFrom/pTo range wins over MonthId whenever either bound is
        // non-zero. A client value of "undefined" is skipped so that bound stays 0. Example: pFrom
        // 4 and pTo 6 give Return_MonName(4) + "-" + Return_MonName(6).
        if (MonthId != 0)
        {
            clspcommon objg = new clspcommon();
            int pfrom = 0, pto = 0;
            if (QueryParams["pFrom"] != null)
                if (QueryParams["pFrom"].ToString() != "undefined") pfrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null)
                if (QueryParams["pTo"].ToString() != "undefined") pto = int.Parse(QueryParams["pTo"]);
            if (pfrom == 0 && pto == 0)
                strtitle += "  Month : " + objg.Return_MonName(MonthId);
            else
                strtitle += "  Month : " + objg.Return_MonName(pfrom) + "-" + objg.Return_MonName(pto);
        }
        else
        {
            // With period 0, a 2A report shows the pFrom/pTo range in short month names joined by
            // " - ", or "All" if neither bound is set. A 2B report always shows "All", even when a
            // range was passed.
            int pfrom = 0, pto = 0;
            if (QueryParams["pFrom"] != null)
                if (QueryParams["pFrom"].ToString() != "undefined") pfrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null)
                if (QueryParams["pTo"].ToString() != "undefined") pto = int.Parse(QueryParams["pTo"]);
            if (ReportId != "2B")
                if (pfrom == 0 && pto == 0)
                    strtitle += "  Month : All";
                else
                    strtitle += "  Month : " + getMonthshortFirstThree(pfrom.ToString()) + " - " + getMonthshortFirstThree(pto.ToString());
            else
                strtitle += "  Month : All";
        }
        // Column 48 is AV. The company-title merge, header wrap and header borders use this span,
        // while the Difference band below runs to column 49 (AW).
        int colspan = 48;
        // Per-note tax totals: records side, portal side, and portal minus records. str_rate holds
        // the rate text of whichever side is being written.
        decimal dec_rcrdtax = 0, dec_gstntax = 0, dec_difftax = 0; string str_rate;
        #region
        // The new sheet is reached through sheetno from here on; no reference to the added
        // worksheet is kept.
        book.Worksheets.Add();
        int myrow = 1;
        string scell = "";
        scell = "A" + myrow.ToString();

        string str_records = "";
        //form company title
        EvraNia.Coffice objCoffice = new EvraNia.Coffice();
        // Client row for this page's sCodeNo. Its Name and GSTIN columns form row 1 as "Name
        // (GSTIN) (F.Y.:N-N+1)", where N is the year query value.
        System.Data.DataRow dr = objCoffice.GetClientDetailDro("Name", this.sCodeNo, 0);
        string pName = dr["Name"].ToString();
        string pGstin = dr["GSTIN"].ToString();
        string fyr = "F.Y.:" + FinYr.ToString() + "-" + Convert.ToString(FinYr + 1);
        pName = pName + " (" + pGstin + ") (" + fyr + ")";
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[scell].Value = pName;
        book.Worksheets[sheetno].Cells[scell].Font.Bold = true;

        // Row 1 is merged across columns 1 to colspan, so the company line spans the full report
        // width.
        book.Worksheets[sheetno].Range[1, 1, 1, colspan].Merge();
        myrow = myrow + 1;

        // Title placement depends on the filter. Filter 4 hides columns A to T further down, so
        // its title is put in Q2 and merged over Q to AB, and the part over U to AB stays visible.
        // Other filters merge A2 to J2.
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            scell = "A" + myrow.ToString();

            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;

            book.Worksheets[sheetno].Cells[scell].Value = strtitle;
            book.Worksheets[sheetno].Cells[scell].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else
        {
            scell = "Q" + myrow.ToString();

            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;

            book.Worksheets[sheetno].Cells[scell].Value = strtitle;
            book.Worksheets[sheetno].Cells[scell].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 17, 2, 28].Merge();
        }
        // Two increments leave row 3 blank and put the band row on row 4.
        myrow = myrow + 1;
        System.Drawing.Color xlcst = ColHeadingGrid;
        System.Drawing.Color xlcst1 = System.Drawing.Color.FromArgb(242, 242, 242);
        System.Drawing.Color xlcst2 = System.Drawing.ColorTranslator.FromHtml("#fce4d6");
        myrow = myrow + 1;
        System.Drawing.Color clr1 = System.Drawing.Color.FromArgb(47, 117, 181);
        System.Drawing.Color clr2 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");

        // Row 4 bands define the column blocks used by every data row. A-D (1-4) hold serial,
        // status and party identity. E-T (5-20) hold the records side. U-AK (21-37) hold the
        // portal side, labelled by getAsper2a2b. AL-AW (38-49) hold the differences.
        scell = "A" + myrow.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[scell].Value = "";
        book.Worksheets[sheetno].Cells[scell].Font.Bold = true;
        book.Worksheets[sheetno].Range[myrow, 1, myrow, 4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[myrow, 1, myrow, 4].Merge();
        book.Worksheets[sheetno].Range[myrow, 1, myrow, 4].Interior.Color = clr1;
        book.Worksheets[sheetno].Range[myrow, 1, myrow, 4].Font.Color = System.Drawing.Color.White;


        scell = "E" + myrow.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[scell].Value = "As per Records";
        book.Worksheets[sheetno].Cells[scell].Font.Bold = true;
        book.Worksheets[sheetno].Range[myrow, 5, myrow, 20].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[myrow, 5, myrow, 20].Merge();
        book.Worksheets[sheetno].Range[myrow, 5, myrow, 20].Interior.Color = xlcst;

        scell = "U" + myrow.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[scell].Value = getAsper2a2b();
        book.Worksheets[sheetno].Cells[scell].Font.Bold = true;
        book.Worksheets[sheetno].Range[myrow, 21, myrow, 37].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[myrow, 21, myrow, 37].Merge();
        book.Worksheets[sheetno].Range[myrow, 21, myrow, 37].Interior.Color = clr1;
        book.Worksheets[sheetno].Range[myrow, 21, myrow, 37].Font.Color = System.Drawing.Color.White;

        System.Drawing.Color xlcst3 = System.Drawing.Color.FromArgb(248, 203, 173);
        System.Drawing.Color xlcst4 = System.Drawing.Color.LightYellow;

        scell = "AL" + myrow.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[scell].Value = "Difference";
        book.Worksheets[sheetno].Range[myrow, 38, myrow, 49].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[scell].Font.Bold = true;
        book.Worksheets[sheetno].Range[myrow, 38, myrow, 49].Merge();
        book.Worksheets[sheetno].Range[myrow, 38, myrow, 49].Interior.Color = xlcst3;


        // A width of 0 hides a column. Filter 4 concerns notes missing from records, so the whole
        // identity and records block, A to T, is hidden.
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
            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(0);

        }
        else
        {
            // For the other filters, N to Q (IGST, CGST, SGST, CESS) are always hidden, so only
            // the TAX total in M shows. Filter 3 gives the party name and GSTIN columns more room
            // because the portal block is hidden for it.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);

            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(8);
            if (int.Parse(QueryParams["filter"]) == 3)
            {
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(40);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(17);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(15);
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
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(7);
            }
        }
        // The portal and difference blocks are hidden entirely for filter 3, where notes have no
        // portal side. Otherwise the portal tax split AD to AG is hidden and only the TAX total in
        // AC shows. The 3B Status column AH is also hidden for 2B reports; that check upper-cases
        // ReportId first.
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(0);
            if (ReportId.ToUpper() == "2B")
                book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(0);
            else
                book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(7);
            // Filter 4 hides the whole difference block. Otherwise AS to AV (the split tax
            // differences) are hidden, and AW is widened for the match-criteria text.
            if (int.Parse(QueryParams["filter"]) == 4)
            {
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
                book.Worksheets[sheetno].Cells["AV1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AW1"].ColumnWidth = Convert.ToDouble(0);

            }
            else
            {
                book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AU1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AV1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Aw1"].ColumnWidth = Convert.ToDouble(30);
            }
        }
        else
        {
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
            book.Worksheets[sheetno].Cells["AV1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AW1"].ColumnWidth = Convert.ToDouble(0);

        }
        // Header row 5. Each letter here is the column that the data rows write to for the same
        // field. The difference block has no Note Type or Rate column, so its letters do not line
        // up with the two blocks before it.
        myrow = myrow + 1;
        scell = "A" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Sr";
        scell = "B" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Status";
        scell = "C" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Party";
        scell = "D" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "GSTIN";
        scell = "E" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Period";
        scell = "F" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Note No";
        scell = "G" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "POS";
        scell = "H" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Note Date";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "I" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Note Type";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "J" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "K" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "L" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Rate ";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "M" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "TAX";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "N" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "IGST";
        scell = "O" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "CGST";
        scell = "P" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "SGST";
        scell = "Q" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "CESS";
        scell = "R" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "CFS";
        scell = "S" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "RC";
        scell = "T" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Remark";
        // Header fills repeat the band colours so each block keeps one colour from row 4 down
        // through row 5.
        book.Worksheets[sheetno].Range[myrow, 1, myrow, 4].Interior.Color = clr1;
        book.Worksheets[sheetno].Range[myrow, 1, myrow, 4].Font.Color = System.Drawing.Color.White;
        book.Worksheets[sheetno].Range[myrow, 5, myrow, 20].Interior.Color = xlcst;

        scell = "U" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Period";
        scell = "V" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Note No";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "W" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "POS";
        scell = "X" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Note Date";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "Y" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Note Type";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "Z" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "AA" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "AB" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Rate";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "AC" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "TAX";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "AD" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "IGST";
        scell = "AE" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "CGST";
        scell = "AF" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "SGST";
        scell = "AG" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "CESS";
        scell = "AH" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "3B Status";
        scell = "AI" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "R1 Date";
        scell = "AJ" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "RC";
        scell = "AK" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Remark";
        book.Worksheets[sheetno].Range[myrow, 21, myrow, 37].Interior.Color = clr1;
        book.Worksheets[sheetno].Range[myrow, 21, myrow, 37].Font.Color = System.Drawing.Color.White;

        scell = "AL" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Period";
        scell = "AM" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Note No";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "AN" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "POS";
        scell = "AO" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Note Date";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "AP" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "AQ" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "AR" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "TAX";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "AS" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "IGST";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "AT" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "CGST";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "AU" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "SGST";
        book.Worksheets[sheetno].Cells[scell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        scell = "AV" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "CESS";
        scell = "AW" + myrow.ToString();
        book.Worksheets[sheetno].Cells[scell].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Range[myrow, 38, myrow, 49].Interior.Color = xlcst3;

        // Naming is not symmetric between the two sides. Records values go into igst1, cgst1,
        // sgst1, csgst1, val1 and txval, while portal values go into igst, cgst, sgst, csgst, val
        // and txval1. Any edit to the difference formulas must keep this pairing.
        decimal igst = 0, cgst = 0, sgst = 0, csgst = 0;
        decimal igst1 = 0, cgst1 = 0, sgst1 = 0, csgst1 = 0;
        decimal diff_igst = 0, diff_cgst = 0, diff_sgst = 0, diff_csgst = 0;
        decimal val = 0, txval = 0;
        decimal val1 = 0, txval1 = 0;
        decimal diff_val = 0, diff_txval = 0;


        // scell was last set to the AW header cell, so this bolds only that cell, not the whole
        // header row.
        book.Worksheets[sheetno].Cells[scell].Font.Bold = true;
        book.Worksheets[sheetno].Range[myrow, 1, myrow, colspan].WrapText = true;

        // Borders and wrapping cover columns 1 to 48 of the header row.
        book.Worksheets[sheetno].Cells[myrow, 1, myrow, colspan].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[myrow, 1, myrow, colspan].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[myrow, 1, myrow, colspan].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[myrow, 1, myrow, colspan].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // Data rows start on row 6 of the first sheet.
        myrow = myrow + 1;

        #endregion


        int i1 = 0, cnt = 0;

        // Table 0 supplies the list of parties; table 1 supplies the note rows, with records and
        // portal fields side by side in one row.
        DataView dv = ds.Tables[0].DefaultView;
        DataView dv1 = ds.Tables[1].DefaultView;
        // One row per distinct ctin, so each party's notes are written as one contiguous group.
        System.Data.DataTable dtParty = dv.ToTable(true, "ctin");
        int ii, nn;
        ii = 0; nn = dtParty.Rows.Count;
        for (ii = 0; ii < nn; ii++)
        {
            // Rollover check before starting a party. sheetno is advanced first, and
            // addNewSheet22_note returns the row where writing resumes on the new sheet.
            if (myrow > MaxRow) //Excel Row Limit
            {
                sheetno = sheetno + 1;
                myrow = addNewSheet22_note(ref book, stype, ref sheetno, nature, ds);
            }
            valGStnin = dtParty.Rows[ii]["ctin"].ToString();

            // Single quotes in the GSTIN are doubled because the value is placed inside a quoted
            // RowFilter literal. The party name comes from the first matching row, or stays empty
            // if no rows match, in which case the note loop below writes nothing.
            dv1.RowFilter = "ctin='" + valGStnin.Replace("'", "''") + "'";
            if (dv1.Count > 0)
                valGStnname = dv1[0]["cname"].ToString();
            else
                valGStnname = string.Empty;
            // dv3 is built from a copy of the filtered rows, so the inner loop is not affected
            // when dv1.RowFilter is changed for the next party.
            System.Data.DataTable dt1 = dv1.ToTable();

            System.Data.DataView dv2 = dt1.DefaultView;
            DataView dv3 = dv2.ToTable().DefaultView;
            int abc, abc1;
            abc = abc1 = 0;
            // These comparison keys are reset per party. v2a_pos is set from each note's reported
            // place of supply.
            string dt_2A = "", dt_2B = "", dt_rcrd = "", dt_rcrddt = "", dt_2Bv = "", dt_rcrdv = "", rcrd_pos = "",
                   v2a_pos = "";
            for (cnt = 0; cnt < dv3.Count; cnt++)
            {
                // The same rollover check runs before every note, so a party's notes can be split
                // across two sheets.
                if (myrow > MaxRow) //Excel Row Limit
                {
                    sheetno = sheetno + 1;
                    myrow = addNewSheet22_note(ref book, stype, ref sheetno, nature, ds);
                }
                currrow = currrow + 1;
                scell = "A" + myrow.ToString();
                book.Worksheets[sheetno].Cells[scell].Value = currrow.ToString();

                // All amounts are reset for each note. When a note has no portal side, the portal
                // values stay 0 and every difference becomes the negative of the records value.
                val = 0; txval = 0; val1 = 0; txval1 = 0; diff_val = 0; diff_txval = 0;
                igst = 0; cgst = 0; sgst = 0; csgst = 0;
                igst1 = 0; cgst1 = 0; sgst1 = 0; csgst1 = 0;
                diff_igst = 0; diff_cgst = 0; diff_sgst = 0; diff_csgst = 0;
                dec_rcrdtax = 0; dec_gstntax = 0; dec_difftax = 0;
                abc = abc1 = 0;
                DataErrMsgSub = ""; DataErrMsg = "";
                DataRow drc1 = dv3[cnt].Row;
                // abc1 flags that the records side is present. It becomes 0 when swperiod is blank
                // or "0".
                abc1 = 1;
                if (drc1["swperiod"].ToString().Trim() == "" || drc1["swperiod"].ToString().Trim() == "0") abc1 = 0;
                string mprd = drc1["period"].ToString();

                // Party name and GSTIN go in C and D on every note row, not just on the first row
                // of each party.
                scell = "c" + myrow.ToString(); str_records = valGStnname; print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);
                scell = "d" + myrow.ToString(); str_records = valGStnin; print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);

                dt_rcrdv = drc1["swperiod"].ToString();
                // The period cell shows the short month name from swperiod, a comma, then
                // source_year. The raw swperiod code is kept in dt_rcrdv for the period
                // comparison.
                scell = "e" + myrow.ToString(); str_records = getMonthshortFirstThree(dt_rcrdv) + "," + drc1["source_year"].ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);

                // The raw note number is kept for comparison before a blank value is replaced by a
                // single space for display.
                scell = "F" + myrow.ToString(); str_records = drc1["inum"].ToString();
                dt_rcrd = str_records;
                if (str_records.Trim() == "") str_records = " ";
                print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);

                // The cell shows the state name, but the raw POS code is kept for comparison with
                // the portal's POS code.
                scell = "g" + myrow.ToString(); str_records = gststatenamebygstcode(drc1["pos"].ToString());
                rcrd_pos = drc1["pos"].ToString();
                print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);

                scell = "H" + myrow.ToString(); str_records = drc1["idt"].ToString();
                // Dates on both sides are reformatted as dd-MMM-yy before comparison, so differing
                // stored formats for the same day still compare equal. A non-empty value that
                // Convert.ToDateTime cannot parse throws.
                if (str_records.Trim() != "") str_records = Convert.ToDateTime(str_records).ToString("dd-MMM-yy");
                dt_rcrddt = str_records;
                print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);

                scell = "I" + myrow.ToString(); str_records = GetDebitCredit(drc1["ntty"].ToString());
                print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);

                // Records-side note value goes into val1 and taxable value into txval, following
                // the pairing described above.
                scell = "j" + myrow.ToString(); str_records = drc1["val"].ToString(); val1 = CDec(drc1["val"].ToString());
                print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                scell = "k" + myrow.ToString(); str_records = drc1["txval"].ToString(); txval = CDec(drc1["txval"].ToString());
                print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                scell = "L" + myrow.ToString(); str_rate = drc1["rate"].ToString();
                print_excelValueMultiplesheet(ref book, scell, str_rate, 1, false, sheetno);

                scell = "N" + myrow.ToString(); str_records = drc1["iamt"].ToString(); igst1 = CDec(drc1["iamt"].ToString());
                print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                scell = "O" + myrow.ToString(); str_records = drc1["camt"].ToString(); cgst1 = CDec(drc1["camt"].ToString());
                print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                scell = "P" + myrow.ToString(); str_records = drc1["samt"].ToString(); sgst1 = CDec(drc1["samt"].ToString());
                print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                scell = "Q" + myrow.ToString(); str_records = drc1["csamt"].ToString(); csgst1 = CDec(drc1["csamt"].ToString());
                print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                // The TAX column is the sum of the four tax heads, for example 0 + 90 + 90 + 0 =
                // 180, even though the individual heads are in hidden columns.
                dec_rcrdtax = igst1 + cgst1 + sgst1 + csgst1;
                scell = "M" + myrow.ToString(); str_records = dec_rcrdtax.ToString();
                print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                scell = "R" + myrow.ToString(); str_records = getYesNo(drc1["cfs"].ToString());
                print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);

                scell = "S" + myrow.ToString(); str_records = getYesNo(drc1["rchrg"].ToString());
                print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);

                scell = "T" + myrow.ToString(); str_records = drc1["remark"].ToString();
                print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);
                // DataErrMsg is set here and cleared a few lines below, so the records-side match
                // description never reaches the status or criteria columns. Only the portal-side
                // values set in the block below are used for those.
                DataErrMsg = drc1["matchlevel_desc"].ToString();
                // Identity and records cells get light fills. The portal block is filled further
                // down whether or not it has data.
                book.Worksheets[sheetno].Range[myrow, 1, myrow, 4].Interior.Color = clr2;
                book.Worksheets[sheetno].Range[myrow, 5, myrow, 20].Interior.Color = xlcst1;
                DataErrMsgSub = "";
                DataErrMsg = "";
                abc = 0;
                i1 = myrow;
                // abc flags that the portal side is present. It is set only when swperiodGSTN is
                // non-empty; unlike abc1, a value of "0" still counts as present.
                if (drc1["swperiodGSTN"].ToString() != "")
                {
                    abc = 1;
                    i1 = myrow;
                    // The portal period code is kept for comparison with dt_rcrdv, and the
                    // displayed cell shows the short month and source_yearGSTN.
                    dt_2Bv = drc1["swperiodGSTN"].ToString();
                    scell = "U" + myrow.ToString(); str_records = getMonthshortFirstThree(dt_2Bv) + "," + drc1["source_yearGSTN"].ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);

                    scell = "V" + myrow.ToString(); str_records = drc1["inumGSTN"].ToString();
                    dt_2B = str_records;
                    if (str_records.Trim() == "") str_records = " ";
                    print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);

                    scell = "W" + myrow.ToString(); str_records = gststatenamebygstcode(drc1["posGSTN"].ToString());
                    // v2a_pos is read from the "posGSTN" column of each note and compared with
                    // that note's records place of supply.
                    v2a_pos = drc1["posGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);


                    scell = "X" + myrow.ToString(); str_records = drc1["idtGSTN"].ToString();
                    if (str_records.Trim() != "") str_records = Convert.ToDateTime(str_records).ToString("dd-MMM-yy");
                    // The formatted portal note date is kept for comparison with dt_rcrddt.
                    dt_2A = str_records;
                    print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);


                    scell = "Y" + myrow.ToString(); str_records = GetDebitCredit(drc1["nttyGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);

                    // Portal note value goes into val and taxable value into txval1, the mirror of
                    // the records naming.
                    scell = "Z" + myrow.ToString(); str_records = drc1["valGSTN"].ToString(); val = CDec(drc1["valGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                    scell = "AA" + myrow.ToString(); str_records = drc1["txvalGSTN"].ToString(); txval1 = CDec(drc1["txvalGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                    scell = "AB" + myrow.ToString(); str_rate = drc1["rateGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, scell, str_rate, 1, false, sheetno);

                    scell = "AD" + myrow.ToString(); str_records = drc1["iamtGSTN"].ToString(); igst = CDec(drc1["iamtGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                    scell = "AE" + myrow.ToString(); str_records = drc1["camtGSTN"].ToString(); cgst = CDec(drc1["camtGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                    scell = "AF" + myrow.ToString(); str_records = drc1["samtGSTN"].ToString(); sgst = CDec(drc1["samtGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                    scell = "AG" + myrow.ToString(); str_records = drc1["csamtGSTN"].ToString(); csgst = CDec(drc1["csamtGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                    // Portal TAX total, summed the same way as the records total in M.
                    dec_gstntax = igst + cgst + sgst + csgst;
                    scell = "AC" + myrow.ToString(); str_records = dec_gstntax.ToString();
                    print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                    scell = "AH" + myrow.ToString(); str_records = get3BSTATUS(drc1["cfs3BGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);

                    scell = "AI" + myrow.ToString(); str_records = drc1["fldtr1GSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);

                    scell = "AJ" + myrow.ToString(); str_records = getYesNo(drc1["rchrgGSTN"].ToString());
                    print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);

                    scell = "AK" + myrow.ToString(); str_records = drc1["remarkGSTN"].ToString();
                    print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);
                    // The portal match description later drives both the Status cell and whether
                    // mismatch flags appear. The matchlevelGSTN code is turned into criteria text
                    // for AW.
                    DataErrMsg = drc1["matchlevel_descGSTN"].ToString();
                    DataErrMsgSub = drc1["matchlevelGSTN"].ToString();


                    scell = "c" + myrow.ToString(); str_records = valGStnname; print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);
                    scell = "d" + myrow.ToString(); str_records = valGStnin; print_excelValueMultiplesheet(ref book, scell, str_records, 0, false, sheetno);
                    book.Worksheets[sheetno].Range[myrow, 21, myrow, 37].Interior.Color = clr2;

                }
                // The portal block gets its fill even when the note has no portal data, so every
                // data row looks the same in U to AK.
                book.Worksheets[sheetno].Range[myrow, 21, myrow, 37].Interior.Color = clr2;

                #region "Differences"
                // Every difference is portal minus records, including taxable value despite the
                // reversed operand order caused by the naming. Example: records taxable 1000 and
                // portal 1100 give diff_txval = 1100 - 1000 = 100.
                diff_igst = igst - igst1;
                diff_csgst = csgst - csgst1;
                diff_cgst = cgst - cgst1;
                diff_sgst = sgst - sgst1;
                diff_val = val - val1;
                diff_txval = txval1 - txval;
                #endregion

                // Same direction for the tax total. Example: portal 200 and records 180 give 20.
                dec_difftax = dec_gstntax - dec_rcrdtax;
                // Field-level flags appear only when both sides are present and the portal match
                // description, trimmed and lower-cased, is not "ok". Period codes, note numbers,
                // raw POS codes and formatted dates are compared, and equal pairs leave the cell
                // blank. The comparison keys are declared per party, but they are read only when
                // abc was set for this note, so they always hold this note's values.
                if (abc != 0 && abc1 != 0 && DataErrMsg.Trim().Trim().ToLower() != "ok")
                {
                    str_records = dt_2Bv == dt_rcrdv ? "" : "Mismatch";
                    scell = "AL" + i1.ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                    str_records = dt_2B == dt_rcrd ? "" : "Mismatch";
                    scell = "AM" + i1.ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                    str_records = v2a_pos == rcrd_pos ? "" : "Mismatch";
                    scell = "AN" + i1.ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                    str_records = dt_2A == dt_rcrddt ? "" : "Mismatch";
                    scell = "AO" + i1.ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);
                }
                else
                {
                    // Otherwise the four flag cells are written as empty strings, for example for
                    // matched notes or notes present on one side only.
                    str_records = "";
                    scell = "AL" + myrow.ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);
                    scell = "AM" + myrow.ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);
                    scell = "AN" + myrow.ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);
                    scell = "AO" + myrow.ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);
                }

                // i1 was set to myrow for this note, so every difference cell lands on the same
                // row as the note.
                scell = "AP" + i1.ToString(); str_records = diff_val.ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);
                scell = "AQ" + i1.ToString(); str_records = diff_txval.ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);
                scell = "AR" + i1.ToString(); str_records = dec_difftax.ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);
                scell = "AS" + i1.ToString(); str_records = diff_igst.ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);
                scell = "AT" + i1.ToString(); str_records = diff_cgst.ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);
                scell = "AU" + i1.ToString(); str_records = diff_sgst.ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);
                scell = "AV" + i1.ToString(); str_records = diff_csgst.ToString(); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                scell = "AW" + i1.ToString(); str_records = "";
                // Criteria text is written only when the mismatch conditions above hold and the
                // portal match-level code is non-empty; otherwise AW gets an empty string.
                if (abc != 0 && abc1 != 0 && DataErrMsg.Trim().Trim().ToLower() != "ok" && DataErrMsgSub.Trim() != "")
                    str_records = fnMatchLevelText(DataErrMsgSub);
                print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);

                // The status column is derived from the portal match description together with the
                // two presence flags.
                scell = "B" + i1.ToString(); str_records = GetStatusF(DataErrMsg, abc, abc1); print_excelValueMultiplesheet(ref book, scell, str_records, 1, false, sheetno);
                // The whole difference block, AL to AW, of this row is shown in red text on a
                // light yellow fill, whether or not any difference is non-zero.
                book.Worksheets[sheetno].Range[i1, 38, myrow, 49].Font.Color = System.Drawing.Color.Red;
                book.Worksheets[sheetno].Range[i1, 38, myrow, 49].Interior.Color = xlcst4;
                // Advancing here lets the next note, or the next party's rollover check, see the
                // row count that includes this note.
                myrow = myrow + 1;
            }
        }
    }
    #endregion

}
