/*
 * Builds the two title rows at the top of a new worksheet in a GSTR-4A reconciliation Excel
 * export. Both methods read year, period and filter from queryParams and look up the client name
 * for sCodeNo. They then add a sheet, put the client name and financial year in row 1 and a
 * caption with the match status and month in row 2. Both return 3 as the first free row for the
 * caller's data. They differ in merge widths and in the number used as the sheet-name suffix.
 */
using System;
using System.Data;
using System.Web;
using NativeExcel;
using System.Drawing;

using Newtonsoft.Json;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    private int addNewSheet(ref IWorkbook book, string stype, ref int sheetno, string mpath, string nature, DataSet ds)
    {
        Color ctitle_clr = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        // int.Parse throws on a non-numeric year, period or filter, and that happens before
        // Worksheets.Add, so no sheet is added in that case.
        var year = int.Parse(queryParams["year"]);
        var period = int.Parse(queryParams["period"]);
        var sh_caption = "GSTR-4A Reconciliation Details";
        var filterText = "";
        if (int.Parse(queryParams["filter"]) == 1) filterText = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) filterText = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) filterText = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) filterText = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) filterText = "Not in Records";
        // A filter outside 1 to 5 leaves filterText empty, so the caption gets no status suffix.
        if (filterText.Trim() != "") sh_caption += " (" + filterText + ")";

        // A period of 0 means all months; any other value is passed as a month number to
        // Return_MonName.
        if (period != 0)
        {
            GstReporting.clspcommon objComm = new GstReporting.clspcommon();
            sh_caption += "  Month : " + objComm.Return_MonName(period);
        }
        else sh_caption += "  Month : All";

        // This is the last column of the row-1 merge; filter 3 narrows it to 15, so the client
        // title spans A to O.
        int lastcoloumn = 42;

        if (int.Parse(queryParams["filter"]) == 3) lastcoloumn = 15;
        book.Worksheets.Add();
        int row1 = 1;
        string cell = "";
        cell = "A" + row1.ToString();

        EvraNia.Coffice objCoffice = new EvraNia.Coffice();
        DataRow dr = objCoffice.GetClientDetailDro("Name", sCodeNo, 0);
        string cpName = dr["Name"].ToString();
        // For example, year 20 gives "F.Y.:20-21", which is appended in parentheses after the
        // client name.
        string FyPeriod = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

        cpName = cpName + " (" + FyPeriod + ")";


        // The sheet written to is the one at index sheetno; stype "R" with sheetno 2 gives the
        // name "R2".
        book.Worksheets[sheetno].Name = stype + (sheetno).ToString();
        // The font is set on all cells before any value is written, so the whole sheet uses Arial
        // 9.
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[cell].Value = cpName;
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, lastcoloumn].Merge();
        row1++;
        // For filter 4 the caption goes in O2 and is merged over columns 15 to 26 (O to Z); for
        // any other filter it goes in A2 and spans A to J.
        if (int.Parse(queryParams["filter"]) != 4)
        {
          
            cell = "A" + row1.ToString();

            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = sh_caption;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else
        {
            cell = "O" + row1.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = sh_caption;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 15, 2, 26].Merge();

        }

        // After the two title rows row1 is 3, and the caller starts its header or data rows there.
        row1++;
        return row1;
    }

    /// <summary>
    /// Works like addNewSheet, with a 44-column client title, a 12-column caption in the normal
    /// case, and a sheet-name suffix taken from row1.
    /// </summary>
    private int addNewSheetnote(ref IWorkbook book, string stype, ref int sheetno, string mpath, string nature, DataSet ds)
    {
        Color ctitle_clr = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        var year = int.Parse(queryParams["year"]);
        var period = int.Parse(queryParams["period"]);
        var sh_caption = "GSTR-4A Reconciliation Details";
        var filterText = "";
        if (int.Parse(queryParams["filter"]) == 1) filterText = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) filterText = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) filterText = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) filterText = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) filterText = "Not in Records";
        if (filterText.Trim() != "") sh_caption += " (" + filterText + ")";

        if (period != 0)
        {
            GstReporting.clspcommon objComm = new GstReporting.clspcommon();
            sh_caption += "  Month : " + objComm.Return_MonName(period);
        }
        else sh_caption += "  Month : All";

        int lastcoloumn = 44;

        if (int.Parse(queryParams["filter"]) == 3) lastcoloumn = 15;
        book.Worksheets.Add();
        int row1 = 1;
        string cell = "";
        cell = "A" + row1.ToString();

        EvraNia.Coffice objCoffice = new EvraNia.Coffice();
        DataRow dr = objCoffice.GetClientDetailDro("Name", sCodeNo, 0);
        string cpName = dr["Name"].ToString();
        string FyPeriod = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

        cpName = cpName + " (" + FyPeriod + ")";


        // row1 is still 1 at this point, so the name is stype followed by "1" whatever sheetno is;
        // for example, stype "R" gives "R1".
        book.Worksheets[sheetno].Name = stype + (row1).ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[cell].Value = cpName;
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, lastcoloumn].Merge();
        row1++;
        if (int.Parse(queryParams["filter"]) != 4)
        {
            cell = "A" + row1.ToString();

            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = sh_caption;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            // Outside filter 4 the caption merge covers A2 to L2, two columns wider than in
            // addNewSheet.
            book.Worksheets[sheetno].Range[2, 1, 2, 12].Merge();
        }
        else
        {
            cell = "O" + row1.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = sh_caption;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 15, 2, 26].Merge();

        }

        row1++;
        return row1;
    }
}
