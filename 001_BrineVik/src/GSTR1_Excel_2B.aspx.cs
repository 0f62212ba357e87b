/*
 * Builds one worksheet of a GSTR-2B reconciliation workbook for debit and credit notes. Each note
 * from the company's own records is laid beside the matching GSTR-2B entries, with the differences
 * between them. The method reads year, period, ctin, cname and filter from QueryParams and fetches
 * the rows through Reconciliation_SummaryRecordWise. It writes a title block, then a three-section
 * header: records in columns A–Q, GSTR-2B in R–AG and differences in AH–AS. After that it writes
 * one group of rows per distinct invid and period pair. The filter value decides which sections
 * are titled, sized and filled, and it is checked again at every stage, so layout and data writing
 * must agree on it.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;


using System.Data;
using System.Web.Caching;

using System.Drawing;
using NativeExcel;
using System.Security.Cryptography;
using EvraNia;
using GstReporting;
public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    /// <summary>
    /// Writes the recordwise note reconciliation into worksheet sheetno of book, naming the sheet
    /// stype and passing stype and nature to Reconciliation_SummaryRecordWise for the data. Filter
    /// 3 leaves out the GSTR-2B and difference sections. Filter 4 hides the records columns by
    /// giving them zero width and leaves out the difference section. Every other filter value shows
    /// all three sections. QueryParams["filter"] must hold integer text, because it is parsed with
    /// int.Parse at every check and a bad value throws.
    /// </summary>
    private void print_GSTR_2B_Recon_recordwise_Format2DetailNote(ref NativeExcel.IWorkbook book, string stype, int sheetno, string nature)
    {
        // a keeps the worksheet row where the current group starts, because i moves down while
        // extra GSTR-2B rows are written. matard holds the trimmed match description that decides
        // whether differences are shown.
        int a = 0; string matard = "";

        // Both values must be integer text or int.Parse throws before anything is written. iyr is
        // the start of the financial year and iprd is a month number, where 0 means all months.
        int iyr = int.Parse(QueryParams["year"]); int iprd = int.Parse(QueryParams["period"]);
        String custGSTIN = QueryParams["ctin"].ToString(); string custName = QueryParams["cname"].ToString();

        // headings title row
        string sheetTitle = "GSTR-2B Reconciliation Summary";
        // Maps the numeric filter to the suffix of the sheet title: 1 Partly Matched, 2 Matched, 5
        // UnMatched, 3 Not in GSTR-2B, 4 Not in Records. Any other value adds no suffix, so the
        // title stays plain.
        string filteredfor = "";
        if (int.Parse(QueryParams["filter"]) ==1)
            filteredfor = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2)
            filteredfor = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5)
            filteredfor = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
            filteredfor = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4)
            filteredfor = "Not in Records";
        if (filteredfor.Trim() != "")
            sheetTitle = sheetTitle + " (" + filteredfor + ")";
        // A nonzero period is turned into a month name through clspcommon.Return_MonName. Zero
        // prints "Month : All", for example "GSTR-2B Reconciliation Summary (Matched)  Month :
        // All".
        if (iprd != 0)
        {
            clspcommon objcommon = new clspcommon();
            sheetTitle = sheetTitle + "  Month : " + objcommon.Return_MonName(iprd);
        }
        else
            sheetTitle = sheetTitle + "  Month : All";

        // 45 is the last used column, AS, so the title merge and the header borders span columns 1
        // to 45.
        int maxcol = 45;
        decimal gtaxamt = 0;
        decimal utaxamt = 0;
        decimal odiffIGST = 0;
        DataSet dsMatching;
        // Table 0 of this DataSet supplies every data row below. Each row carries a source of
        // 'soft' (records) or 'gstn' (GSTR-2B), together with invid and period and the note
        // columns read in the loop.
        dsMatching = Reconciliation_SummaryRecordWise(stype, nature);
        string afterChar = "";
        // A new sheet is added, but every later write goes through Worksheets[sheetno], so the
        // caller must pass the index that addresses the sheet meant to receive this output.
        book.Worksheets.Add();
        string cellno = "A1";

        EvraNia.Coffice objcomp = new Coffice();


        // Reads the company row for sCodeNo; its Name and GSTIN columns make up the row 1 title.
        DataRow drc = objcomp.GetClientDetailDro("Name", sCodeNo, 0);
        string compName = drc["Name"].ToString();
        string complocGSTIN = drc["GSTIN"].ToString();
        // The financial year label pairs the start year with the next year, so iyr 2023 gives
        // "F.Y.:2023-2024".
        string finAccYear = "F.Y.:" + iyr.ToString() + "-" + Convert.ToString(iyr + 1);
        string periodrep = compName;
        string titleName = periodrep +" ("+complocGSTIN+") (" + finAccYear+")" ;
        // The sheet is named after stype, and all cells get Arial 9 before any value is written.
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellno].Value = titleName;
        book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
        // Row 1 is merged across all 45 columns so the company title spans the full width of the
        // report.
        book.Worksheets[sheetno].Range[1, 1, 1, maxcol].Merge();

        cellno = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellno].Value = sheetTitle;
        book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
        // Row 2 holds the report title merged over A–E. The counterparty name and GSTIN follow in
        // F–M.
        book.Worksheets[sheetno].Range[2, 1, 2, 5].Merge();

        cellno = "F2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellno].Value = custName + " ( " + custGSTIN + " )";
        book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 6, 2, 13].Merge();

        // Section colours: the records side uses ColHeadingGrid for its headers and light grey for
        // its data rows. The GSTR-2B side uses a blue header with white text and light blue
        // #ddebf7 for its data. The difference side uses a peach header and light yellow cells.
        System.Drawing.Color gstrBkColor = ColHeadingGrid;
        Color colBkGrey = System.Drawing.Color.FromArgb(242, 242, 242);
        Color gstrAmt = Color.FromArgb(47, 117, 181);
        System.Drawing.Color appColor = ColorTranslator.FromHtml("#ddebf7");
        System.Drawing.Color diffColor = Color.FromArgb(248, 203, 173);
        System.Drawing.Color diffColor1 = Color.LightYellow;

        // Row 3 carries the section banners. "As per Records" spans columns 1–17 and is left out
        // for filter 4, which has no records side.
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            cellno = "A3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellno].Value = "As per Records";
            book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 1, 3, 17].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[3, 1, 3, 17].Merge();
            book.Worksheets[sheetno].Range[3, 1, 3, 17].Interior.Color = gstrBkColor;
        }
        // The "As per GSTR-2B" banner spans columns 18–33 and is left out for filter 3, where
        // notes exist only in the records.
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            cellno = "R3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellno].Value = "As per GSTR-2B";
            book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 18, 3, 33].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[3, 18, 3, 33].Merge();
            book.Worksheets[sheetno].Range[3, 18, 3, 33].Interior.Color = gstrAmt;
            book.Worksheets[sheetno].Range[3, 18, 3, 33].Font.Color = System.Drawing.Color.White;
        }
        // The "Difference" banner over columns 34–45 needs both sides, so it appears only when the
        // filter is neither 3 nor 4.
        if (int.Parse(QueryParams["filter"]) != 3 && int.Parse(QueryParams["filter"]) != 4)
        {
            cellno = "AH3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellno].Value = "Difference";
            book.Worksheets[sheetno].Range[3, 34, 3, 45].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 34, 3, 45].Merge();
            book.Worksheets[sheetno].Range[3, 34, 3, 45].Interior.Color = diffColor;
        }
        // i is the current worksheet row. Row 4 takes the column headers, and data begins at row
        // 5.
        int i = 4; // counter for cell value
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4.00);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8.00);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8.00);

            // With filter 3 the GSTR-2B half is empty, so the note number, POS and amount columns
            // of the records side are given extra width.
            if (int.Parse(QueryParams["filter"]) == 3)
            {
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(19.00);
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(15.00);
            }
            else
            {
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10.00);
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(4.00);
            }
            book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8.00);
            book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(8.00);
            if (int.Parse(QueryParams["filter"]) == 3)
            {
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12.00);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12.00);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12.00);
            }
            else
            {
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10.00);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10.00);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10.00);
            }

            // Columns K–N hold the separate IGST, CGST, SGST and CESS amounts. Zero width hides
            // them, so only their total in column J is visible, while the values stay in the
            // cells.
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(5.00);
            book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5.00);
            if (int.Parse(QueryParams["filter"]) == 3)
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(15.00);
            else
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(7.00);

        }
        else
        {
            // For filter 4 all records columns except the serial column A are hidden by zero
            // width. The group numbers in column A are still written later.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4.00);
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

        }
        // GSTR-2B column widths apply whenever that side is shown. Filter 4 gets wider note
        // number, POS and amount columns because it is the only data side on the sheet.
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(8);
            if (int.Parse(QueryParams["filter"]) == 4)
            {
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(19);
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(15);

                // Z–AC are the GSTR-2B tax component columns, hidden the same way as K–N on the
                // records side.
                book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(15);
            }
            else
            {
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(7);
            }
        }
        // Widths for the difference columns AH–AS. AO–AR, the component differences, are hidden,
        // and AS, the wide remark column, gets 30.
        if (int.Parse(QueryParams["filter"]) != 3 && int.Parse(QueryParams["filter"]) != 4)
        {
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
        }
        // Header captions for row 4 are written section by section under the same filter rules as
        // the banners, so every caption sits under its banner.
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            cellno = "A" + i; //row 4
            book.Worksheets[sheetno].Cells[cellno].Value = "Sr";
            cellno = "B" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Status";
            cellno = "C" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Period";
            cellno = "D" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Note No";
            cellno = "E" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "POS";
            cellno = "F" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Note Date";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "G" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Note Type";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "H" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Note Value ";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "I" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "J" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "TAX";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "K" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "IGST";
            cellno = "L" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "CGST";
            cellno = "M" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "SGST";
            cellno = "N" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "CESS";
            cellno = "O" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "CFS";
            cellno = "P" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "RC";
            cellno = "Q" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Remark";

            // Only the records header cells, columns 1–17, get the records heading colour.
            book.Worksheets[sheetno].Range[4, 1, 4, 17].Interior.Color = gstrBkColor;
        }
        // GSTR-2B captions are written from R to AG. This side has 3B Status and R1 Date columns,
        // which have no counterpart on the records side.
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            cellno = "R" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Period";
            cellno = "S" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Note No";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "T" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "POS";
            cellno = "U" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Note Date";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "V" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Note Type";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "W" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Note Value ";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "X" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "Y" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "TAX";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "Z" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "IGST";
            cellno = "AA" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "CGST";
            cellno = "AB" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "SGST";
            cellno = "AC" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "CESS";
            cellno = "AD" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "3B Status";
            cellno = "AE" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "R1 Date";
            cellno = "AF" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "RC";
            cellno = "AG" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Remark";

            // The GSTR-2B header row uses the same blue and white as its row 3 banner.
            book.Worksheets[sheetno].Range[4, 18, 4, 33].Interior.Color = gstrAmt;
            book.Worksheets[sheetno].Range[4, 18, 4, 33].Font.Color = System.Drawing.Color.White;
        }
        // Difference captions from AH to AS match the GSTR-2B columns they are compared against.
        // AS holds the text of the match criteria.
        if (int.Parse(QueryParams["filter"]) != 3 && int.Parse(QueryParams["filter"]) != 4)
        {
            cellno = "AH" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Period";
            cellno = "AI" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Note No";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "AJ" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "POS";
            cellno = "AK" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Note Date";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "AL" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Note Value ";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "AM" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "AN" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "TAX";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "AO" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "IGST";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "AP" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "CGST";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "AQ" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "SGST";
            book.Worksheets[sheetno].Cells[cellno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellno = "AR" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "CESS";
            cellno = "AS" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = "Remark/Matching Criteria";


            book.Worksheets[sheetno].Range[4, 34, 4, 45].Interior.Color = diffColor;
        }

        // Wrap text and the borders cover the whole header row, even where a section is hidden or
        // left blank.
        book.Worksheets[sheetno].Range[i, 1, i, maxcol].WrapText = true;

        // border of title header row
        book.Worksheets[sheetno].Cells[i, 1, i, maxcol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[i, 1, i, maxcol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

        book.Worksheets[sheetno].Cells[i, 1, i, maxcol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[i, 1, i, maxcol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        // Splitting at row 4 with FreezePanes keeps the title, banners and headers visible while
        // scrolling through the data rows.
        book.Worksheets[sheetno].SplitRow = (i);
        book.Worksheets[sheetno].FreezePanes = true;
        // Moves to row 5, the first data row. l and j are loop indexes, and drow2 holds the rows
        // selected for the current side.
        i += 1;
        int l = 0;
        int j = 0;
        DataRow[] drow2 = null; int cntThis = 0;
        string selcondition = "";

        selcondition = ""; drow2 = null;
        // DefaultView gives the whole table, since no filter or sort is set on it here.
        DataView view = dsMatching.Tables[0].DefaultView;
        // create data table that contains only selected columns
        DataTable selected = view.ToTable(true, "invid", "period");
        string invid = ""; string period = "";

        // sameinvrwCount becomes 1 when the group has a records row. cntThis becomes 1 when it has
        // a GSTR-2B row. noOfsameinvrwCount is the running group number written in column A.
        int sameinvrwCount = 0;
        int noOfsameinvrwCount = 0;
        string pos = ""; string idt = ""; string ntty = "";
        string swperiod = ""; string inum = "";
        string upos = ""; string uidt = ""; string uswperiod = ""; string uinum = "";
        string matchlevel = "";

        // The g-prefixed values are from records, the u-prefixed values are from GSTR-2B, and the
        // diff values are GSTR-2B minus records. All are reset at the start of each group.
        decimal guval = 0, gtxval = 0, giamt = 0, gcamt = 0, gsamt = 0, gcsamt = 0;
        decimal ucval = 0, utxval = 0, uiamt = 0, ucamt = 0, usamt = 0, ucsamt = 0;
        decimal diffval = 0, difftxval = 0, diffIGST = 0, diffCGST = 0, diffCESS = 0, diffSGST = 0;

        // Each distinct pair produces at least one worksheet row. It produces more when several
        // GSTR-2B rows share the same invid and period.
        for (j = 0; j < selected.Rows.Count; j++)
        {
            invid = selected.Rows[j]["invid"].ToString();
            period = selected.Rows[j]["period"].ToString();

            //soft side
            if (period.Trim() == "")
                selcondition = "invid = " + invid + " and source = 'soft'";
            else
                selcondition = "invid = " + invid + " and period = " + period+ " and source = 'soft'";
            // invid and period are placed unquoted into the filter expression, so they are
            // compared as numeric literals. A blank period matches on invid and source alone.
            drow2 = dsMatching.Tables[0].Select(selcondition, "");
            // The serial number counts groups, not worksheet rows, so a group spread over three
            // rows shows a single number on its first row.
            noOfsameinvrwCount += 1;
            cellno = "A" + i;
            book.Worksheets[sheetno].Cells[cellno].Value = noOfsameinvrwCount.ToString();

            // Resetting every amount and text field means a group missing one side compares
            // against zeros and blanks, not against values left from the previous group.
            guval = 0; gtxval = 0; giamt = 0; gcamt = 0; gsamt = 0; gcsamt = 0;
            ucval = 0; utxval = 0; uiamt = 0; ucamt = 0; usamt = 0; ucsamt = 0;
            diffval = 0; difftxval = 0; diffIGST = 0; diffCGST = 0; diffCESS = 0; diffSGST = 0;

            l = 0;
            cntThis = 0;
            sameinvrwCount = 0;
            matchlevel = "";
            matard = "";

            pos = ""; idt = "";
            swperiod = ""; inum = "";
            upos = ""; uidt = ""; uswperiod = ""; uinum = "";

            utaxamt = 0;
            gtaxamt = 0;
            // With filter 4 the records side is skipped completely, so its amounts stay 0 and its
            // text fields stay blank.
            if (int.Parse(QueryParams["filter"]) != 4)
            {
                // Only the first records row of the group is printed. Any further soft rows for
                // the same invid and period are not shown.
                if (drow2.Length > 0)
                {
                    sameinvrwCount = 1;

                    l = 0;

                    swperiod = drow2[l]["swperiod"].ToString();
                    cellno = "C" + i;
                    // Period is shown as a short month plus the source year, joined with a comma,
                    // from getMonthshortFirstThree and the source_year column.
                    afterChar = getMonthshortFirstThree(swperiod) + "," + drow2[l]["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);

                    cellno = "D" + i;
                    afterChar = drow2[l]["inum"].ToString();
                    inum = afterChar;
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);
                    cellno = "E" + i;
                    pos = drow2[l]["pos"].ToString();
                    // POS is stored as a GST state code and printed as a state name through
                    // gststatenamebygstcode. The raw code is kept in pos for the mismatch check.
                    afterChar = gststatenamebygstcode(pos);
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);
                    cellno = "F" + i;
                    idt = drow2[l]["idt"].ToString();
                    // A non-blank date is parsed with Convert.ToDateTime and reformatted to
                    // dd-MMM-yy, for example 05-Apr-23. Text that cannot be parsed throws. The
                    // same format is used on the GSTR-2B side, so the later equality test compares
                    // like strings.
                    if (idt.Trim() != "") idt = Convert.ToDateTime(idt).ToString("dd-MMM-yy");
                    afterChar = idt;
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);
                    idt = afterChar;
                    cellno = "G" + i;
                    ntty = drow2[l]["ntty"].ToString();
                    // The note type code is shown as the text returned by GetDebitCredit.
                    afterChar = GetDebitCredit(ntty);
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);
                    cellno = "H" + i;
                    afterChar = drow2[l]["val"].ToString();
                    // CDec converts the cell text to a decimal for the differences, while the
                    // original text is what gets written to the sheet.
                    guval = CDec(drow2[l]["val"].ToString());
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                    cellno = "I" + i;
                    afterChar = drow2[l]["txval"].ToString();
                    gtxval = CDec(drow2[l]["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);

                    cellno = "K" + i;
                    afterChar = drow2[l]["iamt"].ToString();
                    giamt = CDec(drow2[l]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                    cellno = "L" + i;
                    afterChar = drow2[l]["camt"].ToString();
                    gcamt = CDec(drow2[l]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                    cellno = "M" + i;
                    afterChar = drow2[l]["samt"].ToString();
                    gsamt = CDec(drow2[l]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                    cellno = "N" + i;
                    afterChar = drow2[l]["csamt"].ToString();
                    gcsamt = CDec(drow2[l]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);

                    // The TAX column is the sum of the four components. For example, IGST 180,
                    // CGST 0, SGST 0 and CESS 10 give 190 in column J.
                    gtaxamt = giamt + gcamt + gsamt + gcsamt;

                    cellno = "J" + i;
                    afterChar = gtaxamt.ToString();
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                    cellno = "O" + i;
                    // CFS and reverse charge flags are printed through getYesNo.
                    afterChar = getYesNo(drow2[l]["CFS"].ToString());
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);
                    cellno = "P" + i;
                    afterChar = getYesNo(drow2[l]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);
                    cellno = "Q" + i;
                    afterChar = drow2[l]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);
                    // This value is cleared at 543 before the GSTR-2B side is read, so the "ok"
                    // test on differences depends only on the GSTR-2B match description.
                    matard = drow2[l]["matchlevel_desc"].ToString();
                }
                // Grey shading of the records cells is skipped for filter 3, so the only
                // records-only view stays unshaded.
                if (int.Parse(QueryParams["filter"]) != 3)
                    book.Worksheets[sheetno].Range[i, 1, i, 17].Interior.Color = colBkGrey;
            }

            //gstn side
            if (period.Trim() == "")
                selcondition = "invid = " + invid + " and source = 'gstn'";
            else
                selcondition = "invid = " + invid + " and period = " + period+ " and source = 'gstn'";

            // Same selection as the records side, with source 'gstn'. Unlike that side, every
            // matching row is printed.
            drow2 = dsMatching.Tables[0].Select(selcondition, "");

            matchlevel = ""; matard = "";
            // a fixes the group's first row before the loop below may move i, and the differences,
            // status and mismatch flags are written there.
            a = i;
            // Filter 3 skips the GSTR-2B side, so its amounts stay 0 and cntThis stays 0 for the
            // group.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                if (drow2.Length > 0)
                {
                    for (l = 0; l < drow2.Length; l++)
                    {
                        // The first GSTR-2B row shares the worksheet row with the records row, and
                        // each further row goes one row lower. With three GSTR-2B rows starting at
                        // row 5, they fill rows 5, 6 and 7, and i ends at 7.
                        if (l > 0)
                            i += 1;
                        cntThis = 1;

                        // matchlevel, the u-prefixed amounts and matard are overwritten on each
                        // pass, so after the loop they hold the values of the last GSTR-2B row of
                        // the group.
                        matchlevel = drow2[l]["matchlevel"].ToString();
                        uswperiod = drow2[l]["swperiod"].ToString();
                        cellno = "R" + i;
                        afterChar = getMonthshortFirstThree(uswperiod) + "," + drow2[l]["source_year"].ToString();
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);

                        cellno = "S" + i;
                        afterChar = drow2[l]["inum"].ToString();
                        uinum = afterChar;
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);
                        cellno = "T" + i;
                        upos = drow2[l]["pos"].ToString();
                        afterChar = gststatenamebygstcode(upos);
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);
                        cellno = "U" + i;
                        uidt = drow2[l]["idt"].ToString();
                        if (uidt.Trim() != "") uidt = Convert.ToDateTime(uidt).ToString("dd-MMM-yy");
                        afterChar = uidt;
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);

                        cellno = "V" + i;
                        ntty = drow2[l]["ntty"].ToString();
                        afterChar = GetDebitCredit(ntty);
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);
                        cellno = "W" + i;
                        afterChar = drow2[l]["val"].ToString();
                        ucval = CDec(drow2[l]["val"].ToString());
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                        cellno = "X" + i;
                        afterChar = drow2[l]["txval"].ToString();
                        utxval = CDec(drow2[l]["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);

                        cellno = "Z" + i;
                        afterChar = drow2[l]["iamt"].ToString();
                        uiamt = CDec(drow2[l]["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                        cellno = "AA" + i;
                        afterChar = drow2[l]["camt"].ToString();
                        ucamt = CDec(drow2[l]["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                        cellno = "AB" + i;
                        afterChar = drow2[l]["samt"].ToString();
                        usamt = CDec(drow2[l]["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                        cellno = "AC" + i;
                        afterChar = drow2[l]["csamt"].ToString();
                        ucsamt = CDec(drow2[l]["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);

                        // GSTR-2B tax total for column Y, computed the same way as column J on the
                        // records side.
                        utaxamt = uiamt + ucamt + usamt + ucsamt;

                        cellno = "Y" + i;
                        afterChar = utaxamt.ToString();
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                        cellno = "AD" + i;
                        // The cfs3B flag is shown through get3BSTATUS. fldtr1 goes out as raw text
                        // in the R1 Date column.
                        afterChar = get3BSTATUS(drow2[l]["cfs3B"].ToString());
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);
                        cellno = "AE" + i;
                        afterChar = drow2[l]["fldtr1"].ToString();
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);
                        cellno = "AF" + i;
                        afterChar = getYesNo(drow2[l]["rchrg"].ToString());
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);
                        cellno = "AG" + i;
                        afterChar = drow2[l]["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, cellno, afterChar, 0, false, sheetno);
                        matard = drow2[l]["matchlevel_desc"].ToString();
                        // Each printed GSTR-2B row gets the light blue fill across columns 18–33.
                        if (int.Parse(QueryParams["filter"]) != 4)
                            book.Worksheets[sheetno].Range[i, 18, i, 33].Interior.Color = appColor;
                    }
                }
                // Filling row i again after the loop also shades the row when no GSTR-2B rows were
                // found, so the section stays visibly coloured on records-only rows.
                if (int.Parse(QueryParams["filter"]) != 4)
                    book.Worksheets[sheetno].Range[i, 18, i, 33].Interior.Color = appColor;
            }

            // Every difference is GSTR-2B minus records. A records value of 1000 against a GSTR-2B
            // value of 1100 gives diffval 100, and a missing records row gives differences equal
            // to the GSTR-2B values. odiffIGST holds the difference of the tax totals and goes to
            // the TAX column AN.
            odiffIGST = utaxamt - gtaxamt;
            diffval = ucval - guval;
            difftxval = utxval - gtxval;
            diffIGST = uiamt - giamt;
            diffCGST = ucamt - gcamt;
            diffSGST = usamt - gsamt;
            diffCESS = ucsamt - gcsamt;
            // Differences, status and criteria are written only when both sides are shown, that is
            // for any filter except 3 and 4.
            if (int.Parse(QueryParams["filter"]) != 3 && int.Parse(QueryParams["filter"]) != 4)
            {

                // Field mismatch flags need both a records row and a GSTR-2B row and a match
                // description other than "ok". The test trims and lowercases, so "OK " also
                // suppresses them.
                if (cntThis > 0 && sameinvrwCount > 0 && matard.Trim().Trim().ToLower() != "ok")
                {
                    // Period, note number, POS code and formatted date are compared as strings.
                    // Each equal pair leaves its cell blank, and each unequal pair writes
                    // "Mismatch" on the group's first row.
                    if (uswperiod == swperiod)
                        afterChar = "";
                    else
                        afterChar = "Mismatch";
                    cellno = "AH" + a;
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                    if (uinum == inum)
                        afterChar = "";
                    else
                        afterChar = "Mismatch";
                    cellno = "AI" + a;
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                    if (upos == pos)
                        afterChar = "";
                    else
                        afterChar = "Mismatch";
                    cellno = "AJ" + a;
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                    if (uidt == idt)
                        afterChar = "";
                    else
                        afterChar = "Mismatch";
                    cellno = "AK" + a;
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                }
                else
                {
                    // When flags are not needed, blanks go to row i, the group's last row. For a
                    // single-row group that is the same row as a.
                    afterChar = "";
                    cellno = "AH" + i;
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                    cellno = "AI" + i;
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                    cellno = "AJ" + i;
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                    cellno = "AK" + i;
                    print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                }
                // Each amount difference is printed only when it is nonzero and the group is not
                // marked "ok". Otherwise the cell is left blank.
                cellno = "AL" + a;
                if (matard.Trim().Trim().ToLower() != "ok" && diffval != 0)
                    afterChar = diffval.ToString();
                else
                    afterChar = "";
                print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                cellno = "AM" + a;
                if (matard.Trim().Trim().ToLower() != "ok" && difftxval != 0)
                    afterChar = difftxval.ToString();
                else
                    afterChar = "";
                print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                cellno = "AN" + a;
                // The TAX difference uses the tax totals, so one component rising and another
                // falling by the same amount leaves AN blank while AO–AR show both changes.
                if (matard.Trim().Trim().ToLower() != "ok" && odiffIGST != 0)
                    afterChar = odiffIGST.ToString();
                else
                    afterChar = "";
                print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);

                cellno = "AO" + a;
                if (matard.Trim().Trim().ToLower() != "ok" && diffIGST != 0)
                    afterChar = diffIGST.ToString();
                else
                    afterChar = "";
                print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                cellno = "AP" + a;
                if (matard.Trim().Trim().ToLower() != "ok" && diffCGST != 0)
                    afterChar = diffCGST.ToString();
                else
                    afterChar = "";
                print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                cellno = "AQ" + a;
                if (matard.Trim().Trim().ToLower() != "ok" && diffSGST != 0)
                    afterChar = diffSGST.ToString();
                else
                    afterChar = "";
                print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                cellno = "AR" + a;
                if (matard.Trim().Trim().ToLower() != "ok" && diffCESS != 0)
                    afterChar = diffCESS.ToString();
                else
                    afterChar = "";
                print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                // The criteria text in AS comes from fnMatchLevelText for the last GSTR-2B row's
                // matchlevel. It appears only under the same conditions as the mismatch flags and
                // only when matchlevel is not blank.
                cellno = "AS" + a;
                afterChar = "";
                if (cntThis > 0 && sameinvrwCount > 0 && matard.Trim().Trim().ToLower() != "ok")
                {
                    if (matchlevel.Trim() != "")
                        afterChar = fnMatchLevelText(matchlevel);
                }
                print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                // The status in column B is derived by GetStatusF from the match description and
                // from which sides were found for the group.
                cellno = "B" + a;
                afterChar = GetStatusF(matard, cntThis, sameinvrwCount);
                print_excelValueMultiplesheet(ref book, cellno, afterChar, 1, false, sheetno);
                // Red text on light yellow marks the difference cells of the group's first row
                // only. Later rows of the same group keep default formatting in that section.
                book.Worksheets[sheetno].Range[a, 34, a, 45].Font.Color = System.Drawing.Color.Red;
                book.Worksheets[sheetno].Range[a, 34, a, 45].Interior.Color = diffColor1;
            }
            // Moves past the group's last row, so the next group starts on a fresh row directly
            // below.
            i = i + 1;
        }

    }


}
