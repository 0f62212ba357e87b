/*
 * Builds one worksheet that sets each GSTR-2B invoice line beside the GSTR-2A line paired with it
 * in the same data row, and writes 2A-minus-2B differences to the right. The query string supplies
 * year, period and status. These drive the title and subheading, and status also decides which
 * column blocks are hidden by zero widths. Table 0 of the DataSet gives the distinct party GSTINs
 * in column ctin, and table 1 gives the paired rows, filtered party by party on ctin2A. Rows 1 and
 * 2 hold the title and subheading, row 4 the block headings, row 5 the column headings, and data
 * starts at row 6.
 */
using EvraNia;
using GstReporting;
using NativeExcel;
using System;
using System.Data;
using System.Drawing;
using System.Web.SessionState;
using System.Web.UI;

public partial class BrineVik_GSTR1_excelFile6 : Page, IRequiresSessionState
{
  /// <summary>
  /// Adds a sheet, names it stype, and fills it with headings and one row per detail row of
  /// ds.Tables[1] whose ctin2A matches a ctin in ds.Tables[0]. Every write goes to
  /// book.Worksheets[sheetno], so the caller must pass the index that the sheet added here
  /// receives. This method leaves sheetno unchanged. Parties in table 0 with no matching detail
  /// rows add no rows to the sheet.
  /// </summary>
  private void print_GSTR_2A2B_Recon_partywise_Format22DetailRatewise(
    ref IWorkbook book,
    string stype,
    ref int sheetno,
    string nature,
    DataSet ds)
  {
    // Row that receives the difference cells. It is set to rowNo for each data row, so the
    // differences share the row of their invoice pair.
    int diffRow = 0;
    // Match level for the current row. It is read from the 2B columns first and from the 2A
    // columns when 2B has no status, and it feeds the AQ remark.
    string matchLevel = "";
    // year and period must parse as integers, or int.Parse throws before any sheet is added.
    int year = int.Parse(this.QueryParams["year"]);
    int period = int.Parse(this.QueryParams["period"]);
    string partyGstin = "";
    string partyName = "";
    // Base subheading, to which a status label and a month part are appended below. For status 2
    // and period 0 it becomes the base text followed by " (Matched)  Month : All".
    string Subheading1 = "GSTR-2A vs GSTR-2B Reconciliation Partywise Summary";
    string statusText = "";
    // Each test parses status again. The five codes map to labels: 1 Partly Matched, 2 Matched, 3
    // Not in GSTR-2A, 4 Not in GSTR-2B, 5 UnMatched. Any other value leaves the label empty, and
    // the subheading then gets no brackets.
    if (int.Parse(this.QueryParams["status"]) == 1)
      statusText = "Partly Matched";
    if (int.Parse(this.QueryParams["status"]) == 2)
      statusText = "Matched";
    if (int.Parse(this.QueryParams["status"]) == 5)
      statusText = "UnMatched";
    if (int.Parse(this.QueryParams["status"]) == 3)
      statusText = "Not in GSTR-2A";
    if (int.Parse(this.QueryParams["status"]) == 4)
      statusText = "Not in GSTR-2B";
    if (statusText.Trim() != "")
      Subheading1 = Subheading1 + " (" + statusText + ")";
    // Period 0 prints Month : All. Any other period is turned into a month label by
    // Return_MonName2A2B.
    if (period != 0)
    {
      new clspcommon();
      Subheading1 = Subheading1 + "  Month : " + this.Return_MonName2A2B(period);
    }
    else
      Subheading1 += "  Month : All";
    // 43 is column AQ, the last column of the Difference block. The title merge, the heading wrap
    // and the heading borders all run from column 1 to here.
    int lastColumn = 43;
    string cellValue = "";
    // The new sheet is reached only through book.Worksheets[sheetno] below.
    book.Worksheets.Add();
    // rowNo is the 1-based sheet row being written, and it only grows.
    int rowNo = 1;
    string sCellname1 = "A" + rowNo.ToString();
    Coffice coffice = new Coffice();
    // The client name and GSTIN for the title come from the row returned for sCodeNo.
    DataRow clientRow = coffice.GetClientDetailDro("Name", sCodeNo, 0);
    string clientName = clientRow["Name"].ToString();
    string clientGstin = clientRow["GSTIN"].ToString();
    // For year Y the label reads F.Y.:Y-(Y+1), with both years written in full.
    string financialYear = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
    string[] titleParts = new string[6]
    {
      clientName,
      " (",
      clientGstin,
      ") (",
      financialYear,
      ")"
    };
    // The title has the form name (GSTIN) (F.Y.:…), joined from the six parts in order.
    string title = string.Concat(titleParts);
    book.Worksheets[sheetno].Name = stype;
    // Font name and size are set on every cell of the sheet. The later calls repeat these settings
    // with the same values.
    book.Worksheets[sheetno].Cells.Font.Name = "Arial";
    book.Worksheets[sheetno].Cells.Font.Size = 9.0;
    book.Worksheets[sheetno].Cells[sCellname1].Value = title;
    book.Worksheets[sheetno].Cells[sCellname1].Font.Bold = true;
    // The title is merged across all 43 columns.
    book.Worksheets[sheetno].Range[1, 1, 1, lastColumn].Merge();
    ++rowNo;
    // For status 4 the 2B block A–Q gets zero width below. The subheading therefore moves to Q2
    // and is merged over Q–AB, which keeps it visible over the 2A block.
    if (int.Parse(this.QueryParams["status"]) != 4)
    {
      sCellname1 = "A" + rowNo.ToString();
      book.Worksheets[sheetno].Cells.Font.Name = "Arial";
      book.Worksheets[sheetno].Cells.Font.Size = 9.0;
      book.Worksheets[sheetno].Cells[sCellname1].Value = Subheading1;
      book.Worksheets[sheetno].Cells[sCellname1].Font.Bold = true;
      book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
    }
    else
    {
      sCellname1 = "Q" + rowNo.ToString();
      book.Worksheets[sheetno].Cells.Font.Name = "Arial";
      book.Worksheets[sheetno].Cells.Font.Size = 9.0;
      book.Worksheets[sheetno].Cells[sCellname1].Value = Subheading1;
      book.Worksheets[sheetno].Cells[sCellname1].Font.Bold = true;
      book.Worksheets[sheetno].Range[2, 17, 2, 28].Merge();
    }
    // These two increments leave row 3 empty and put the block headings on row 4.
    ++rowNo;
    // The heading colour comes from the page's ColHeadingGrid. rowColor is the light grey used for
    // the 2B block of each data row.
    Color headingColor = this.ColHeadingGrid;
    Color rowColor = Color.FromArgb(242, 242, 242);
    ++rowNo;
    // Blue with white text marks the A–D and 2A blocks in the headings. Light blue fills the same
    // areas on data rows.
    Color blueColor = Color.FromArgb(47, 117, 181);
    Color lightBlueColor = ColorTranslator.FromHtml("#ddebf7");
    // A4 to D4 form an empty blue block over the Sr, Status, Party and GSTIN headings.
    sCellname1 = "A" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "";
    book.Worksheets[sheetno].Cells[sCellname1].Font.Bold = true;
    book.Worksheets[sheetno].Range[rowNo, 1, rowNo, 4].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    book.Worksheets[sheetno].Range[rowNo, 1, rowNo, 4].Merge();
    book.Worksheets[sheetno].Range[rowNo, 1, rowNo, 4].Interior.Color = blueColor;
    book.Worksheets[sheetno].Range[rowNo, 1, rowNo, 4].Font.Color = Color.White;
    // E4 to Q4 (columns 5 to 17) head the 2B block.
    sCellname1 = "E" + rowNo.ToString();
    book.Worksheets[sheetno].Cells.Font.Name = "Arial";
    book.Worksheets[sheetno].Cells.Font.Size = 9.0;
    book.Worksheets[sheetno].Cells[sCellname1].Value = "As per GSTR-2B";
    book.Worksheets[sheetno].Cells[sCellname1].Font.Bold = true;
    book.Worksheets[sheetno].Range[rowNo, 5, rowNo, 17].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    book.Worksheets[sheetno].Range[rowNo, 5, rowNo, 17].Merge();
    book.Worksheets[sheetno].Range[rowNo, 5, rowNo, 17].Interior.Color = headingColor;
    // R4 to AF4 (columns 18 to 32) head the 2A block.
    sCellname1 = "R" + rowNo.ToString();
    book.Worksheets[sheetno].Cells.Font.Name = "Arial";
    book.Worksheets[sheetno].Cells.Font.Size = 9.0;
    book.Worksheets[sheetno].Cells[sCellname1].Value = "As per GSTR-2A";
    book.Worksheets[sheetno].Cells[sCellname1].Font.Bold = true;
    book.Worksheets[sheetno].Range[rowNo, 18, rowNo, 32].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    book.Worksheets[sheetno].Range[rowNo, 18, rowNo, 32].Merge();
    book.Worksheets[sheetno].Range[rowNo, 18, rowNo, 32].Interior.Color = blueColor;
    book.Worksheets[sheetno].Range[rowNo, 18, rowNo, 32].Font.Color = Color.White;
    // Peach fills the Difference heading. The data cells of that block use light yellow with red
    // text.
    Color differenceColor = Color.FromArgb(248, 203, 173);
    Color lightYellow = Color.LightYellow;
    // AG4 to AQ4 (columns 33 to 43) head the Difference block.
    sCellname1 = "AG" + rowNo.ToString();
    book.Worksheets[sheetno].Cells.Font.Name = "Arial";
    book.Worksheets[sheetno].Cells.Font.Size = 9.0;
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Difference";
    book.Worksheets[sheetno].Range[rowNo, 33, rowNo, 43].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    book.Worksheets[sheetno].Cells[sCellname1].Font.Bold = true;
    book.Worksheets[sheetno].Range[rowNo, 33, rowNo, 43].Merge();
    book.Worksheets[sheetno].Range[rowNo, 33, rowNo, 43].Interior.Color = differenceColor;
    // Widths are set through row 1 cells but apply to whole columns, and a width of 0 hides the
    // column. For status 4 the whole 2B side, A–Q, is hidden.
    if (int.Parse(this.QueryParams["status"]) == 4)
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
      // Sr, Status and Period keep the same widths for every status other than 4.
      book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
      book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
      book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12);
      // Status 3 hides the 2A side below. The 2B side therefore gets a 40-wide party column and
      // wider invoice number and amount columns.
      if (int.Parse(this.QueryParams["status"]) == 3)
      {
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(40);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);
        // L to O, the separate IGST, CGST, SGST and CESS amounts, are hidden. Only their total in
        // K stays visible.
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(15);
      }
      else
      {
        // For statuses other than 3 and 4, the party column is narrow and the 2B amount columns
        // take widths of 10 to 12.
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);
        // As in the status 3 branch, the four separate tax columns are hidden.
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(7);
      }
    }
    // Every status except 3 shows the 2A block R–AF. Y to AB, the separate 2A tax amounts, are
    // hidden, and only their total in X shows.
    if (int.Parse(this.QueryParams["status"]) != 3)
    {
      book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(12);
      book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(10);
      book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(8);
      book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(10);
      book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(10);
      book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(12);
      book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);
      book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
      book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
      book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
      book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
      book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(10);
      book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(10);
      book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(5);
      book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(7);
      // Status 4 also hides the whole Difference block, AG–AQ.
      if (int.Parse(this.QueryParams["status"]) == 4)
      {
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
      }
      else
      {
        // Otherwise AG to AL show and AM to AP, the separate tax differences, stay hidden. AQ is
        // widened to 30 for the match remark.
        book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(30);
      }
    }
    else
    {
      // Status 3 hides both the 2A block and the Difference block, R through AQ.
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
      book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
    }
    // Row 5 holds the column headings, and the 2B side uses A–Q.
    ++rowNo;
    sCellname1 = "A" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Sr";
    sCellname1 = "B" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Status";
    sCellname1 = "C" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Party";
    sCellname1 = "D" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "GSTIN";
    sCellname1 = "E" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Period";
    sCellname1 = "F" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Invoice No";
    sCellname1 = "G" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Invoice Date";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "H" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Invoice Value ";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "I" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Taxable Value ";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "J" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Rate";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "K" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "TAX";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    // The L–O headings are written even though those columns may be hidden by zero width.
    sCellname1 = "L" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "IGST";
    sCellname1 = "M" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "CGST";
    sCellname1 = "N" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "SGST";
    sCellname1 = "O" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "CESS";
    sCellname1 = "P" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "RC";
    sCellname1 = "Q" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Remark";
    // The whole 2B heading span is filled first and A–D are then recoloured blue. This order
    // decides the final colours.
    book.Worksheets[sheetno].Range[rowNo, 1, rowNo, 17].Interior.Color = headingColor;
    book.Worksheets[sheetno].Range[rowNo, 1, rowNo, 4].Interior.Color = blueColor;
    book.Worksheets[sheetno].Range[rowNo, 1, rowNo, 4].Font.Color = Color.White;
    // The 2A headings in R–AF mirror the 2B ones. They add two columns, 3B Status and R1 Date,
    // before RC and Remark.
    sCellname1 = "R" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Period";
    sCellname1 = "S" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Invoice No";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "T" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Invoice Date";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "U" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Invoice Value ";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "V" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Taxable Value ";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "W" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Rate";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "X" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "TAX";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "Y" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "IGST";
    sCellname1 = "Z" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "CGST";
    sCellname1 = "AA" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "SGST";
    sCellname1 = "AB" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "CESS";
    sCellname1 = "AC" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "3B Status";
    sCellname1 = "AD" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "R1 Date";
    sCellname1 = "AE" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "RC";
    sCellname1 = "AF" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Remark";
    book.Worksheets[sheetno].Range[rowNo, 18, rowNo, 32].Interior.Color = blueColor;
    book.Worksheets[sheetno].Range[rowNo, 18, rowNo, 32].Font.Color = Color.White;
    // The Difference headings have no Rate column, so TAX sits in AL, next to Taxable Value in AK.
    sCellname1 = "AG" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Period";
    sCellname1 = "AH" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Invoice No";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "AI" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Invoice Date";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "AJ" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Invoice Value ";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "AK" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Taxable Value ";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "AL" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "TAX";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "AM" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "IGST";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "AN" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "CGST";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "AO" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "SGST";
    book.Worksheets[sheetno].Cells[sCellname1].HorizontalAlignment = XlHAlign.xlHAlignCenter;
    sCellname1 = "AP" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "CESS";
    sCellname1 = "AQ" + rowNo.ToString();
    book.Worksheets[sheetno].Cells[sCellname1].Value = "Remark/Matching Criteria";
    // Only the AQ heading is set bold here.
    book.Worksheets[sheetno].Range[rowNo, 33, rowNo, 43].Interior.Color = differenceColor;
    book.Worksheets[sheetno].Cells[sCellname1].Font.Bold = true;
    // The heading row wraps its text and gets left, top and inner borders across all 43 columns.
    book.Worksheets[sheetno].Range[rowNo, 1, rowNo, lastColumn].WrapText = true;
    book.Worksheets[sheetno].Cells[rowNo, 1, rowNo, lastColumn].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
    book.Worksheets[sheetno].Cells[rowNo, 1, rowNo, lastColumn].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
    book.Worksheets[sheetno].Cells[rowNo, 1, rowNo, lastColumn].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
    book.Worksheets[sheetno].Cells[rowNo, 1, rowNo, lastColumn].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
    // Data rows start at row 6.
    ++rowNo;
    int rowIndex = 0;
    // serialNo runs across all parties and is never reset, so Sr numbers the rows of the whole
    // sheet.
    int serialNo = 0;
    DataView summaryView = ds.Tables[0].DefaultView;
    string[] distinctColumns = new string[1]{ "ctin" };
    // ToTable with distinct set to true keeps one row per distinct ctin value.
    DataTable parties = summaryView.ToTable(true, distinctColumns);
    DataView detailView = ds.Tables[1].DefaultView;
    int partyIndex = 0;
    int partyCount = parties.Rows.Count;
    // Outer loop: one pass per party GSTIN.
    for (; partyIndex < partyCount; ++partyIndex)
    {
      partyGstin = parties.Rows[partyIndex]["ctin"].ToString();
      // RowFilter is reassigned for each party. Single quotes in the GSTIN are doubled so the
      // filter literal stays valid; a GSTIN O'K gives the filter ctin2A='O''K'.
      detailView.RowFilter = "ctin2A='" + partyGstin.Replace("'", "''") + "'";
      // The party name is taken from cname2A of the first filtered row. With no rows the name is
      // empty, and the inner loop writes nothing.
      partyName = detailView.Count > 0 ? detailView[0]["cname2A"].ToString() : string.Empty;
      // The filtered rows are copied to a new table, so partyRows no longer depends on
      // detailView's filter while the loop runs.
      DataTable partyTable = detailView.ToTable();
      DataView partyTableView = partyTable.DefaultView;
      DataView partyRows = partyTableView.ToTable().DefaultView;
      int in2A;
      int in2B = in2A = 0;
      string period2B = "";
      string period2A = "";
      string invoiceDate2B = "";
      string invoiceDate2A = "";
      string invoiceNo2B = "";
      string invoiceNo2A = "";
      // Inner loop: one sheet row per paired detail row of this party.
      rowIndex = 0;
      for (; rowIndex < partyRows.Count; ++rowIndex)
      {
        ++serialNo;
        sCellname1 = "A" + rowNo.ToString();
        book.Worksheets[sheetno].Cells[sCellname1].Value = serialNo.ToString();
        // All amounts are reset for each row, so a row missing its 2A side keeps the 2A amounts at
        // zero.
        decimal cess2B = 0M;
        decimal sgst2B = 0M;
        decimal cgst2B = 0M;
        decimal igst2B = 0M;
        decimal taxable2B = 0M;
        decimal value2B = 0M;
        decimal cess2A = 0M;
        decimal sgst2A = 0M;
        decimal cgst2A = 0M;
        decimal igst2A = 0M;
        decimal taxable2A = 0M;
        decimal value2A = 0M;
        decimal tax2B = 0M;
        decimal tax2A = 0M;
        decimal taxDifference = 0M;
        in2B = in2A = 0;
        matchLevel = "";
        string matchStatus = "";
        DataRow row = partyRows[rowIndex].Row;
        // A row counts as present in 2B unless period2B is blank or "0" after trimming.
        in2B = 1;
        if (row["period2B"].ToString().Trim() == "" || row["period2B"].ToString().Trim() == "0")
          in2B = 0;
        // Party name and GSTIN are written on every data row, not only on the first row of a
        // party.
        sCellname1 = "c" + rowNo.ToString();
        cellValue = partyName;
        // The fourth argument is 0 for the plain text cells and 1 for the amount cells and for the
        // status and Difference cells.
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
        sCellname1 = "d" + rowNo.ToString();
        cellValue = partyGstin;
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
        period2B = row["period2B"].ToString();
        sCellname1 = "e" + rowNo.ToString();
        cellValue = "";
        // This test uses the in2B presence flag, so a blank or "0" period leaves the period cell
        // empty and skips the month lookup.
        if (in2B > 0)
        {
          // The month label is built from period2B and source_year2B. Both must convert to Int32.
          cellValue = this.Return_MonName2A2B_ingrid(Convert.ToInt32(period2B), Convert.ToInt32(row["source_year2B"].ToString()));
        }
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
        sCellname1 = "F" + rowNo.ToString();
        // The 2B invoice fields and amounts are written whatever in2B says. Only the period cell
        // depends on it.
        cellValue = row["inum2B"].ToString();
        // invoiceNo2B keeps the raw value, from before the blank-to-space swap, for the mismatch
        // test.
        invoiceNo2B = cellValue;
        // A blank invoice number is written as a single space.
        if (cellValue.Trim() == "")
          cellValue = " ";
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
        sCellname1 = "G" + rowNo.ToString();
        cellValue = row["idt2B"].ToString();
        // A non-blank date must parse with Convert.ToDateTime, or the export throws. It is shown
        // as dd-MMM-yy.
        if (cellValue.Trim() != "")
          cellValue = Convert.ToDateTime(cellValue).ToString("dd-MMM-yy");
        // The mismatch test compares this formatted text, so two dates that differ only in time of
        // day compare as equal.
        invoiceDate2B = cellValue;
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
        sCellname1 = "H" + rowNo.ToString();
        cellValue = row["val2B"].ToString();
        // The cell gets the raw text. The decimal from CDec feeds the tax total and the
        // differences.
        value2B = CDec(row["val2B"].ToString());
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        sCellname1 = "I" + rowNo.ToString();
        cellValue = row["txval2B"].ToString();
        taxable2B = CDec(row["txval2B"].ToString());
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        sCellname1 = "J" + rowNo.ToString();
        // Rate is only displayed and takes part in no sum or difference.
        cellValue = row["Rate2B"].ToString();
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        sCellname1 = "L" + rowNo.ToString();
        cellValue = row["iamt2B"].ToString();
        igst2B = CDec(row["iamt2B"].ToString());
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        sCellname1 = "M" + rowNo.ToString();
        cellValue = row["camt2B"].ToString();
        cgst2B = CDec(row["camt2B"].ToString());
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        sCellname1 = "N" + rowNo.ToString();
        cellValue = row["samt2B"].ToString();
        sgst2B = CDec(row["samt2B"].ToString());
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        sCellname1 = "O" + rowNo.ToString();
        cellValue = row["csamt2B"].ToString();
        cess2B = CDec(row["csamt2B"].ToString());
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        // K shows the sum of the four tax amounts: IGST 0, CGST 9, SGST 9 and CESS 0 give 18. It
        // is written after L–O because it needs all four.
        tax2B = igst2B + cgst2B + sgst2B + cess2B;
        sCellname1 = "K" + rowNo.ToString();
        cellValue = tax2B.ToString();
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        sCellname1 = "P" + rowNo.ToString();
        // getYesNo converts rchrg2B into the text of the RC cell.
        cellValue = this.getYesNo(row["rchrg2B"].ToString());
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
        sCellname1 = "Q" + rowNo.ToString();
        cellValue = row["remark2B"].ToString();
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
        // The status and level from 2B are kept first. The 2A block below may replace them.
        matchStatus = row["matchstatus2B"].ToString();
        matchLevel = row["matchlevel2B"].ToString();
        // Data row colouring: grey over the 2B block, then light blue over A–D.
        book.Worksheets[sheetno].Range[rowNo, 1, rowNo, 17].Interior.Color = rowColor;
        book.Worksheets[sheetno].Range[rowNo, 1, rowNo, 4].Interior.Color = lightBlueColor;
        // in2A is cleared before the 2A test, so each row starts as absent from 2A.
        in2A = 0;
        diffRow = rowNo;
        // Only an empty period2A marks the row as absent from 2A. Unlike the 2B test, there is no
        // trim and no "0" check.
        if (row["period2A"].ToString() != "")
        {
          in2A = 1;
          diffRow = rowNo;
          period2A = row["period2A"].ToString();
          sCellname1 = "R" + rowNo.ToString();
          // period2A and source_year2A must both convert to Int32.
          cellValue = this.Return_MonName2A2B_ingrid(Convert.ToInt32(period2A), Convert.ToInt32(row["source_year2A"].ToString()));
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
          sCellname1 = "S" + rowNo.ToString();
          cellValue = row["inum2A"].ToString();
          // The raw 2A invoice number is kept for comparison with invoiceNo2B.
          invoiceNo2A = cellValue;
          if (cellValue.Trim() == "")
            cellValue = " ";
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
          sCellname1 = "T" + rowNo.ToString();
          cellValue = row["idt2A"].ToString();
          if (cellValue.Trim() != "")
            cellValue = Convert.ToDateTime(cellValue).ToString("dd-MMM-yy");
          // The formatted 2A date is kept for comparison with invoiceDate2B.
          invoiceDate2A = cellValue;
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
          sCellname1 = "U" + rowNo.ToString();
          cellValue = row["val2A"].ToString();
          value2A = CDec(row["val2A"].ToString());
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
          sCellname1 = "V" + rowNo.ToString();
          cellValue = row["txval2A"].ToString();
          taxable2A = CDec(row["txval2A"].ToString());
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
          sCellname1 = "w" + rowNo.ToString();
          cellValue = row["Rate2A"].ToString();
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
          sCellname1 = "y" + rowNo.ToString();
          cellValue = row["iamt2A"].ToString();
          igst2A = CDec(row["iamt2A"].ToString());
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
          sCellname1 = "z" + rowNo.ToString();
          cellValue = row["camt2A"].ToString();
          cgst2A = CDec(row["camt2A"].ToString());
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
          sCellname1 = "AA" + rowNo.ToString();
          cellValue = row["samt2A"].ToString();
          sgst2A = CDec(row["samt2A"].ToString());
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
          sCellname1 = "AB" + rowNo.ToString();
          cellValue = row["csamt2A"].ToString();
          cess2A = CDec(row["csamt2A"].ToString());
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
          // X gets the 2A tax total, built the same way as K.
          tax2A = igst2A + cgst2A + sgst2A + cess2A;
          sCellname1 = "X" + rowNo.ToString();
          cellValue = tax2A.ToString();
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
          sCellname1 = "AC" + rowNo.ToString();
          // AC shows get3BSTATUS of cfs3B2A, and AD shows fldtr12A as stored.
          cellValue = this.get3BSTATUS(row["cfs3B2A"].ToString());
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
          sCellname1 = "AD" + rowNo.ToString();
          cellValue = row["fldtr12A"].ToString();
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
          sCellname1 = "AE" + rowNo.ToString();
          cellValue = this.getYesNo(row["rchrg2A"].ToString());
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
          sCellname1 = "AF" + rowNo.ToString();
          cellValue = row["remark2A"].ToString();
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
          // Party name and GSTIN are written again, with the same values as above.
          sCellname1 = "c" + rowNo.ToString();
          cellValue = partyName;
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
          sCellname1 = "d" + rowNo.ToString();
          cellValue = partyGstin;
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 0, false, sheetno);
          // The 2B status and match level win when present. The 2A status and match level are
          // only used when 2B gave no status.
          if (matchStatus.Trim() == "")
          {
            matchStatus = row["matchstatus2A"].ToString();
            matchLevel = row["matchlevel2A"].ToString();
          }
          book.Worksheets[sheetno].Range[rowNo, 18, rowNo, 32].Interior.Color = lightBlueColor;
        }
        // The 2A block is painted light blue on every data row, whether or not the row is present
        // in 2A.
        book.Worksheets[sheetno].Range[rowNo, 18, rowNo, 32].Interior.Color = lightBlueColor;
        // Each difference is 2A minus 2B. A 2B value of 1180 and a 2A value of 1000 give -180 in
        // AJ; with no 2A side, AJ shows -1180.
        taxDifference = tax2A - tax2B;
        decimal valueDifference = value2A - value2B;
        decimal taxableDifference = taxable2A - taxable2B;
        decimal igstDifference = igst2A - igst2B;
        decimal cgstDifference = cgst2A - cgst2B;
        decimal sgstDifference = sgst2A - sgst2B;
        decimal cessDifference = cess2A - cess2B;
        // Invoice number and date are compared only when the row is in both returns and the
        // status, trimmed and lower-cased, is not "fully". Numbers are compared as exact strings,
        // so any difference in case or spacing gives Mismatch.
        if (in2A > 0 && in2B > 0 && matchStatus.Trim().Trim().ToLower() != "fully")
        {
          cellValue = "";
          sCellname1 = "AG" + diffRow.ToString();
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
          // Empty when the values are equal, Mismatch otherwise. The period cell AG stays blank in
          // both branches.
          cellValue = invoiceNo2A == invoiceNo2B ? "" : "Mismatch";
          sCellname1 = "AH" + diffRow.ToString();
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
          cellValue = invoiceDate2A == invoiceDate2B ? "" : "Mismatch";
          sCellname1 = "AI" + diffRow.ToString();
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        }
        else
        {
          // Rows missing from either side, or with status fully, get blank AG–AI.
          cellValue = "";
          sCellname1 = "AG" + rowNo.ToString();
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
          sCellname1 = "AH" + rowNo.ToString();
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
          sCellname1 = "AI" + rowNo.ToString();
          this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        }
        // Amount differences are written on every row, including fully matched and one-sided rows.
        sCellname1 = "AJ" + diffRow.ToString();
        cellValue = valueDifference.ToString();
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        sCellname1 = "AK" + diffRow.ToString();
        cellValue = taxableDifference.ToString();
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        sCellname1 = "AL" + diffRow.ToString();
        cellValue = taxDifference.ToString();
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        sCellname1 = "AM" + diffRow.ToString();
        cellValue = igstDifference.ToString();
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        sCellname1 = "AN" + diffRow.ToString();
        cellValue = cgstDifference.ToString();
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        sCellname1 = "AO" + diffRow.ToString();
        cellValue = sgstDifference.ToString();
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        sCellname1 = "AP" + diffRow.ToString();
        cellValue = cessDifference.ToString();
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        sCellname1 = "AQ" + diffRow.ToString();
        cellValue = "";
        // The AQ remark uses the same conditions as the mismatch cells and also needs a non-blank
        // match level. fnMatchLevelText turns that level into the text shown.
        if (in2A > 0 && in2B > 0 && matchStatus.Trim().Trim().ToLower() != "fully" && matchLevel.Trim() != "")
          cellValue = this.fnMatchLevelText(matchLevel);
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        sCellname1 = "B" + diffRow.ToString();
        // Status column B comes from GetStatusF, which gets the chosen match status and both
        // presence flags.
        cellValue = this.GetStatusF(matchStatus, in2A, in2B);
        this.print_excelValueMultiplesheet(ref book, sCellname1, cellValue, 1, false, sheetno);
        // Red text on light yellow marks the Difference cells of each data row.
        book.Worksheets[sheetno].Range[diffRow, 33, diffRow, 43].Font.Color = Color.Red;
        book.Worksheets[sheetno].Range[diffRow, 33, diffRow, 43].Interior.Color = lightYellow;
        // Moves to the next sheet row. Rows of the next party follow directly, with no gap or
        // subtotal.
        ++rowNo;
      }
    }
  }
}
