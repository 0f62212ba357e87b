/*
 * Adds a worksheet to a NativeExcel workbook and writes two header rows on it. Row 1 holds the
 * client name with GSTIN and financial year. Row 2 holds a reconciliation title built from the
 * query parameters for report type, filter and period. The next free row is returned so the caller
 * can continue writing below the headers.
 */
using System;
using System.Web.SessionState;
using System.Web.UI;

public partial class BrineVik_GSTR1_excelFile5 : Page, IRequiresSessionState
{
    /// <summary>
    /// Returns 3, the row after the two headers. Cells are written to Worksheets[sheetno], so the
    /// caller's sheetno must point at the sheet that Add creates.
    /// </summary>
    private int addNewSheet(ref NativeExcel.IWorkbook book, string stype, ref int sheetno, string mpath, string nature, System.Data.DataSet ds)
    {
        System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        int x;
        int CD;
        GstReporting.clspcommon objCommon;
        int this_month;
        int from_m;
        int to_m;
        String [] headcaity = { "" };

        // Int32.Parse throws if year, period or filter is missing or not numeric. For example,
        // year 2023 yields "F.Y.:2023-2024".
        int fy = Int32.Parse(QueryParams["year"]);
        int month = Int32.Parse(QueryParams["period"]);
        String Title1 = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B") Title1 = "GSTR-2B Reconciliation Details";
        string TitleName = "";
        // Filter codes map to titles as 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in
        // GSTR-2A/2B and 4 Not in Records. Any other value leaves the title without a suffix.
        if (Int32.Parse(QueryParams["filter"]) == 1) TitleName = "Partly Matched";
        if (Int32.Parse(QueryParams["filter"]) == 2) TitleName = "Matched";
        if (Int32.Parse(QueryParams["filter"]) == 5) TitleName = "UnMatched";
        if (Int32.Parse(QueryParams["filter"]) == 3)
        {
            TitleName = "Not in GSTR-2A";
            if (ReportId == "2B") TitleName = "Not in GSTR-2B";
        }
        if (Int32.Parse(QueryParams["filter"]) == 4) TitleName = "Not in Records";

        // With ReportId "2B" and filter 2, the title becomes "GSTR-2B Reconciliation Details
        // (Matched)".
        if (TitleName.Trim() != "") Title1 = Title1 + " (" + TitleName + ")";

        // A period of 0 gives "Month : All". Otherwise pFrom and pTo values of "undefined" count
        // as unset, and if either one is set the from-to range replaces the single month.
        if (month != 0)
        {
            objCommon = new GstReporting.clspcommon();
            this_month = 0;
            from_m = 0;
            to_m = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") from_m = Int32.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") to_m = Int32.Parse(QueryParams["pTo"]);
            if (from_m == 0 && to_m == 0)
            {
                headcaity[0] = "  Month : " + objCommon.Return_MonName(month);
                Title1 = Title1 + headcaity[0];
            }
            else
            {
                headcaity[0] = "  Month : " + objCommon.Return_MonName(from_m) + "-" + objCommon.Return_MonName(to_m);
                Title1 = Title1 + headcaity[0];
            }
        }
        else
            Title1 = Title1 + "  Month : All";

        // CD is the last column of the merged name row: 42 normally, and 15 for filter 3.
        CD = 42;
        if (Int32.Parse(QueryParams["filter"]) == 3) CD = 15;

        book.Worksheets.Add();

        x = 1;
        string cell = "";
        cell = "A" + x.ToString();
        EvraNia.Coffice ofc = new EvraNia.Coffice();
        System.Data.DataRow dr = ofc.GetClientDetailDro("Name", sCodeNo, 0);
        string Name1 = dr["Name"].ToString();
        String gstin = dr["GSTIN"].ToString();
        string FY = "F.Y.:" + fy.ToString() + "-" + Convert.ToString(fy + 1);
        Name1 = Name1 + " (" + gstin + ") (" + FY + ")";

        book.Worksheets[sheetno].Name = stype + sheetno.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cell].Value = Name1;
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, CD].Merge();
        x++;

        // For filter 4 the title starts at column O and is merged across columns 15–26. For every
        // other filter it starts at A and spans columns 1–10.
        if (Int32.Parse(QueryParams["filter"]) != 4)
        {
            cell = "A" + x.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = Title1;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else
        {
            cell = "O" + x.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = Title1;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 15, 2, 26].Merge();
        }
        x++;
        return x;
    }
}
