/*
 * Builds the printed FORM GST ANX-1 report as an RTF document from a DataSet. PrintRTF opens
 * ANX1.rtf in the supplied RTF writer and prints the title block, the financial year and tax
 * period, and the filer's GSTIN and names from the Info table. It then prints one bordered grid
 * for each of sections 3A to 3L and a grid for table 4, each filled from its own DataTable. Every
 * table is drawn the same way: layout arrays and flags are set, AddTable opens the table with
 * them, rtfFunc.PrintInTable writes the rows, and EndTable closes it. The layout values are shared
 * static state that AddTable reads on every call. So each block sets or resets only the values it
 * needs, and inherits whatever the previous block left in the rest.
 */
using System;
using System.Linq;
using RTFDoc;
using System.Data;
using System.Windows.Forms;

namespace GstReporting.Displayform
{
    /// <summary>
    /// Inherits the static layout fields and the helpers numbercomma, getmonthQTRname and
    /// clspcommon-based formatting from Displaycomman. These fields include colwidth, MergeCols1/2,
    /// MergeRowNo, the border flags and the font settings. The static PrintRTF method reads and
    /// writes them without an instance.
    /// </summary>
    public class ANX1 : Displaycomman
    {
        /// <summary>
        /// The DataSet must contain the tables Info, B2C, B2B, EXPWP, EXPWOP, SEZWP, SEZWOP, DE,
        /// RCM, IMPS, IMPG, IMPGSEZ, MIS and EComm. A missing table name makes ds.Tables[...]
        /// return null, and the following .Rows access throws. A missing column makes the DataRow
        /// indexer throw ArgumentException. Info needs at least one row. period must parse as an
        /// integer, or Convert.ToInt32 throws FormatException. All output goes into mrtf; nothing
        /// is returned.
        /// </summary>
        public static void PrintRTF(RTF mrtf, DataSet ds, int fyear, string period)
        {
            // Add takes the file name by ref, as most RTF calls here take their arguments. C#
            // cannot pass a literal by ref, so names, texts, sizes and flags go through locals and
            // fields first.
            string strFileName = "ANX1.rtf";
            // PageSettings reads this shared field, so it must be set before that call. The
            // margins and other page options come in unchanged from the base class.
            pageorientation = 1;
            mrtf.Add(ref strFileName);
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            // Title lines are centred. Each text is written after FontBold and FontSize, so those
            // settings apply to the text that follows. fb is passed with every size change.
            mrtf.Alignment("C");
            mrtf.NewParaGraph();

            TypeText = "FORM GST ANX-1";
            fontsize = "16"; fontbold = true;
            mrtf.FontBold(ref fontbold); mrtf.FontSize(ref fontsize, ref fb); mrtf.TypeText(ref TypeText);

            mrtf.NewParaGraph();
            // fontbold still holds true from the title, so it is reset explicitly before the 11 pt
            // subtitle is written.
            TypeText = "[See rule --]";
            fontsize = "11"; fontbold = false;
            mrtf.FontBold(ref fontbold); mrtf.FontSize(ref fontsize, ref fb); mrtf.TypeText(ref TypeText);

            mrtf.NewParaGraph();
            TypeText = "Details of outward supplies, imports and inward supplies attracting reverse charge";
            fontsize = "16"; fontbold = true;
            mrtf.FontBold(ref fontbold); mrtf.FontSize(ref fontsize, ref fb); mrtf.TypeText(ref TypeText);


            // Two empty paragraphs separate the title from the header tables. Those tables use
            // left alignment and 10 pt regular text until the next font change.
            mrtf.NewParaGraph(); mrtf.NewParaGraph(); mrtf.Alignment("L"); fontbold = false;
            fontsize = "10"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            
            // Periods 1 to 3 and period 24 move the printed year forward by one. For example,
            // fyear 2019 with period "2" prints 2020, while period "7" keeps 2019. period is
            // parsed twice here and once more for the tax-period row.
            if (Convert.ToInt32(period) <= 3 || Convert.ToInt32(period) == 24)
            {
                fyear++;
            }
            // Only indexes 0 to 3 are printed as the year's digit boxes. A year with fewer than
            // four digits would throw IndexOutOfRangeException there, and a fifth digit would not
            // be printed.
            char[] fyear1 = fyear.ToString().ToCharArray();
            TopBorder = BottomBorder = RightBorder = LeftBorder = false;
            // The width list reads as right edges. The empty first cell ends at 12000, the label
            // runs to 14000, and each year digit gets a 500-wide box up to 16000. Top lines are
            // asked for on cells 2 to 6 only, and the side lines of cell 1 are removed, so no box
            // is drawn around the blank cell.
            rtfFunc.DefineArray(ref colwidth, 12000, 14000, 14500, 15000, 15500, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 6);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Arguments starting with a backslash are not cells. After removing \L, \C, \R and \B,
            // the cell count matches the width list. Here that is one empty cell, the label and
            // four digits for six widths. \L and \C set the alignment for the cells that follow
            // them.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "Financial Year", "\\C", fyear1[0], fyear1[1], fyear1[2], fyear1[3]);
            mrtf.EndTable();

            // Three cells ending at 12000, 14000 and 16000 hold a blank, the label and the period
            // text. TopLineDisplay 2 and 3 put a top line over the label and value only.
            rtfFunc.DefineArray(ref colwidth, 12000, 14000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The period string is parsed again, and the text returned by getmonthQTRname fills
            // the third cell.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "Tax period", getmonthQTRname(Convert.ToInt32(period)));
            mrtf.EndTable();

            // Keeps the same three widths but removes the side lines of all three cells, then
            // writes one empty row below the tax period. This row adds spacing before the GSTIN
            // grid.
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "");
            mrtf.EndTable();


            mrtf.NewParaGraph();
            // Only the first Info row is read. It supplies the GSTIN and the four name and filing
            // fields printed below.
            DataRow Orow = ds.Tables["Info"].Rows[0];
            char[] GSTIN = Orow["GSTIN"].ToString().ToCharArray();
            
            // Full borders are turned on. A DefineArray value of 0 is used throughout this method
            // to clear the line and merge lists, so later tables do not inherit the removals set
            // above.
            TopBorder = BottomBorder = RightBorder = LeftBorder = true;
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            // Nineteen edges give one cell for the item number (to 500) and one for a blank (to
            // 1000). The label runs to 5000, fifteen 500-wide character boxes run from 5500 to
            // 12500, and a final cell runs to 16000. That is 3 + 15 + 1 = 19 cells, matching the
            // PrintInTable call below.
            rtfFunc.DefineArray(ref colwidth, 500, 1000, 5000, 5500, 6000, 6500, 7000, 7500, 8000, 8500, 9000, 9500, 10000, 10500, 11000, 11500, 12000, 12500, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // With 15 or more characters, the first fifteen each go into their own box; anything
            // past index 14 is not printed. With fewer than 15, all sixteen trailing cells are
            // left blank, so a short GSTIN is not shown partially.
            if (GSTIN.Length >= 15)
                rtfFunc.PrintInTable(ref mrtf, "\\L", "1.",  "", "GSTIN", "\\C", GSTIN[0], GSTIN[1], GSTIN[2], GSTIN[3], GSTIN[4], GSTIN[5], GSTIN[6], GSTIN[7], GSTIN[8], GSTIN[9], GSTIN[10], GSTIN[11], GSTIN[12], GSTIN[13], GSTIN[14], "");
            else
                rtfFunc.PrintInTable(ref mrtf, "\\L", "1.", "", "GSTIN", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            mrtf.EndTable();


            // Four cells (number, letter, label, value) are reused for four rows inside one table.
            // Rows (b) to (d) leave the number cell empty, so only (a) carries "2.".
            rtfFunc.DefineArray(ref colwidth, 500, 1000, 5000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "2.", "(a)", "Legal name of the registered person", Orow["LegalName"].ToString());
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "(b)", "Trade name, if any", Orow["TradeName"].ToString());
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "(c)", "ARN", Orow["AckNo"].ToString());
            // Each field is printed with ToString, so a DBNull prints as an empty string. A
            // DateTime column would print in the current culture's default format.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "(d)", "Date of filing", Orow["FilDate"].ToString());
            mrtf.EndTable();


            // The section 3 heading sits in a one-cell, borderless table with its side lines
            // removed. It prints at 11 pt, and the \B marker bolds it even though fontbold is
            // false.
            mrtf.NewParaGraph(); fontbold = false; fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            TopBorder = RightBorder = BottomBorder = LeftBorder = false;
            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3. Details of outward supplies, inward supplies attracting reverse charge and import of goods and services");
            mrtf.EndTable();

            // The amount note is written in three pieces. The rupee sign from
            // clspcommon.GetRupeeSign goes through WriteRawText between the two plain parts, and
            // the closing words go through TypeTableText before MoveNextRow and EndTable.
            mrtf.Alignment("C"); mrtf.FontBold(ref fontbold);
            string amountText = "(Amount in ";
            mrtf.WriteRawText(amountText);
            amountText = clspcommon.GetRupeeSign();
            mrtf.WriteRawText(amountText);
            amountText = "in all tables)";
            mrtf.TypeTableText(ref amountText);
            mrtf.MoveNextRow();
            // From here all grids print at 9 pt with full borders, and the side-line removal lists
            // are cleared again.
            mrtf.EndTable(); mrtf.NewParaGraph(); fontbold = false; fontsize = "9"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            TopBorder = RightBorder = BottomBorder = LeftBorder = true;
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            // The first header row's edges line up with the second row's. Document details spans
            // 3000 to 7000, which the next row splits at 4000, 4900 and 6000. Amount of tax spans
            // 10000 to 14000, and the shipping bill cell spans 14000 to 16000.
            rtfFunc.DefineArray(ref colwidth, 1500, 3000, 7000, 8000, 9000, 10000, 14000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);

            // MergeRowNo 1 marks the top row of a vertical merge. Columns 1, 2, 4, 5 and 6 here
            // (GSTIN, place, HSN, rate, taxable value) pair with columns 1, 2, 7, 8 and 9 of the
            // next row. Both sides share the same edges, for example HSN from 7000 to 8000 in both
            // rows.
            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 4, 5, 6);
            rtfFunc.DefineArray(ref MergeCols2, 1, 2, 4, 5, 6);
            MergeRowNo = 1;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "GSTIN/UIN", "\\B", "Place of Supply (Name of State/UT)", "\\B", "Document details", "\\B", "HSN code", "\\B", "Tax rate(%)", "\\B", "Taxable value", "\\B", "Amount of tax", "\\B", "Shipping bill / Bill of Export details"); ;
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 1500, 3000, 4000, 4900, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 14900, 16000);
            // MergeRowNo 2 marks the lower half of the merge. The texts printed in its merged
            // cells repeat the top row's labels.
            MergeRowNo = 2;
            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 7, 8, 9);
            rtfFunc.DefineArray(ref MergeCols2, 1, 2, 7, 8, 9);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Fifteen header cells: the merged pairs, then the split document, tax and shipping
            // bill sub-columns, in the order every section's data rows follow.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "GSTIN/UIN", "\\B", "Place of Supply (Name of State/UT)", "\\B", "Type", "\\B", "No.", "\\B", "Date", "\\B", "Value", "\\B", "HSN code", "\\B", "Tax rate(%)", "\\B", "Taxable value", "\\B", "Integrated tax", "\\B", "Central tax", "\\B", "State/UT tax", "\\B", "Cess", "\\B", "No.", "\\B", "Date");
            mrtf.EndTable();


            // Clears the merge lists and MergeRowNo so the numbering row and all section tables
            // print as plain rows. Leaving them set would merge each following table with the one
            // above.
            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Column numbers 1 to 15 in bold, one per cell of the fifteen-column layout.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "1", "\\B", "2", "\\B", "3", "\\B", "4", "\\B", "5", "\\B", "6", "\\B", "7", "\\B", "8", "\\B", "9", "\\B", "10", "\\B", "11", "\\B", "12", "\\B", "13", "\\B", "14", "\\B", "15");
            mrtf.EndTable();

            // Each section heading is a single 16000-wide bordered cell with a top line. The next
            // block switches back to the fifteen-column widths for that section's data.
            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3A. Supplies made to consumers and un-registered persons (Net of debit / credit notes)");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 1500, 3000, 4000, 4900, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 14900, 16000);
            TopBorder = RightBorder = BottomBorder = LeftBorder = true;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Each B2C row fills the place column, the rate column and the five amount columns.
            // tv, ia, ca, sa and Cess are formatted by numbercomma and right-aligned after \R. The
            // document, HSN and shipping columns stay empty.
            foreach (DataRow dr in ds.Tables["B2C"].Rows)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", dr["p"].ToString(), "", "", "", "", "", dr["r"].ToString(), "\\R", numbercomma(dr["tv"].ToString()), numbercomma(dr["ia"].ToString()), numbercomma(dr["ca"].ToString()), numbercomma(dr["sa"].ToString()), numbercomma(dr["Cess"].ToString()), "", "");
            }

            // After every section's rows, one fully empty fifteen-cell row is written. A section
            // whose DataTable has no rows still shows a blank bordered line under its heading.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3B. Supplies made to registered persons (other than those attracting reverse charge)(including edit/amendment)");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 1500, 3000, 4000, 4900, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 14900, 16000);
            // In the section data tables, top lines are requested for all fifteen cells.
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            foreach (DataRow dr in ds.Tables["B2B"].Rows)
            {
                // A B2B row fills every column except shipping bill. c goes under GSTIN/UIN, and
                // dty, dn, dt and dv go under the document columns. \L switches back to left
                // alignment for h and r, then \R right-aligns the five amounts.
                rtfFunc.PrintInTable(ref mrtf, "\\L", dr["c"].ToString(), dr["p"].ToString(), dr["dty"].ToString(), dr["dn"].ToString(), dr["dt"].ToString(), "\\R", numbercomma(dr["dv"].ToString()), "\\L", dr["h"].ToString(), dr["r"].ToString(), "\\R", numbercomma(dr["tv"].ToString()), numbercomma(dr["ia"].ToString()), numbercomma(dr["ca"].ToString()), numbercomma(dr["sa"].ToString()), numbercomma(dr["Cess"].ToString()), "", "");
            }

            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3C. Exports with payment of tax");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 1500, 3000, 4000, 4900, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 14900, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            foreach (DataRow dr in ds.Tables["EXPWP"].Rows)
            {
                // Rows with tax paid on exports leave GSTIN, place and the central and state tax
                // cells empty. Integrated tax and cess are filled. \L left-aligns sn and st in the
                // two shipping bill columns.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", dr["dty"].ToString(), dr["dn"].ToString(), dr["dt"].ToString(), "\\R", numbercomma(dr["dv"].ToString()), "\\L", dr["h"].ToString(), dr["r"].ToString(), "\\R", numbercomma(dr["tv"].ToString()), numbercomma(dr["ia"].ToString()), "", "", numbercomma(dr["Cess"].ToString()), "\\L", dr["sn"].ToString(), dr["st"].ToString());
            }

            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3D. Exports without payment of tax");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 1500, 3000, 4000, 4900, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 14900, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            foreach (DataRow dr in ds.Tables["EXPWOP"].Rows)
            {
                // Exports without tax show only the taxable value among the amounts. All four tax
                // cells are blank, and the shipping bill number and date fill the last two
                // columns.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", dr["dty"].ToString(), dr["dn"].ToString(), dr["dt"].ToString(), "\\R", numbercomma(dr["dv"].ToString()), "\\L", dr["h"].ToString(), dr["r"].ToString(), "\\R", numbercomma(dr["tv"].ToString()), "", "", "", "", "\\L", dr["sn"].ToString(), dr["st"].ToString());
            }

            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3E. Supplies to SEZ units/developers with payment of tax (including edit/amendment)");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 1500, 3000, 4000, 4900, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 14900, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            foreach (DataRow dr in ds.Tables["SEZWP"].Rows)
            {
                // SEZ supplies with tax carry GSTIN and place. Only integrated tax and cess appear
                // among the tax columns, and the shipping bill cells stay empty.
                rtfFunc.PrintInTable(ref mrtf, "\\L", dr["c"].ToString(), dr["p"].ToString(), dr["dty"].ToString(), dr["dn"].ToString(), dr["dt"].ToString(), "\\R", numbercomma(dr["dv"].ToString()), "\\L", dr["h"].ToString(), dr["r"].ToString(), "\\R", numbercomma(dr["tv"].ToString()), numbercomma(dr["ia"].ToString()), "", "", numbercomma(dr["Cess"].ToString()), "", "");
            }

            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3F. Supplies to SEZ units/developers without payment of tax (including edit/amendment)");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 1500, 3000, 4000, 4900, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 14900, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            foreach (DataRow dr in ds.Tables["SEZWOP"].Rows)
            {
                // SEZ supplies without tax print the document details, HSN, rate and taxable
                // value, with all tax and shipping cells blank.
                rtfFunc.PrintInTable(ref mrtf, "\\L", dr["c"].ToString(), dr["p"].ToString(), dr["dty"].ToString(), dr["dn"].ToString(), dr["dt"].ToString(), "\\R", numbercomma(dr["dv"].ToString()), "\\L", dr["h"].ToString(), dr["r"].ToString(), "\\R", numbercomma(dr["tv"].ToString()), "", "", "", "", "", "");
            }

            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3G. Deemed exports (including edit/amendment)");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 1500, 3000, 4000, 4900, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 14900, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            foreach (DataRow dr in ds.Tables["DE"].Rows)
            {
                // Rows from the DE table fill all four tax columns as well as GSTIN, place and
                // document details.
                rtfFunc.PrintInTable(ref mrtf, "\\L", dr["c"].ToString(), dr["p"].ToString(), dr["dty"].ToString(), dr["dn"].ToString(), dr["dt"].ToString(), "\\R", numbercomma(dr["dv"].ToString()), "\\L", dr["h"].ToString(), dr["r"].ToString(), "\\R", numbercomma(dr["tv"].ToString()), numbercomma(dr["ia"].ToString()), numbercomma(dr["ca"].ToString()), numbercomma(dr["sa"].ToString()), numbercomma(dr["Cess"].ToString()), "", "");
            }

            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3H. Inward supplies attracting reverse charge (to be reported by the recipient, GSTIN wise for every supplier, net of debit/credit notes and advances paid, if any)");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 1500, 3000, 4000, 4900, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 14900, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            foreach (DataRow dr in ds.Tables["RCM"].Rows)
            {
                // Reverse-charge rows leave the four document cells (type, number, date, value)
                // blank. HSN and rate follow under \L, and all four tax amounts are printed.
                rtfFunc.PrintInTable(ref mrtf, "\\L", dr["c"].ToString(), dr["p"].ToString(), "", "", "", "", "\\L", dr["h"].ToString(), dr["r"].ToString(), "\\R", numbercomma(dr["tv"].ToString()), numbercomma(dr["ia"].ToString()), numbercomma(dr["ca"].ToString()), numbercomma(dr["sa"].ToString()), numbercomma(dr["Cess"].ToString()), "", "");
            }

            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3I. Import of services (net of debit/ credit notes and advances paid, if any)");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 1500, 3000, 4000, 4900, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 14900, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            foreach (DataRow dr in ds.Tables["IMPS"].Rows)
            {
                // Import-of-services rows have no GSTIN or document details. h and r follow the
                // row's opening \L because no \R has appeared earlier in the row. Only integrated
                // tax and cess are filled.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", dr["p"].ToString(), "", "", "", "", dr["h"].ToString(), dr["r"].ToString(), "\\R", numbercomma(dr["tv"].ToString()), numbercomma(dr["ia"].ToString()), "", "", numbercomma(dr["Cess"].ToString()), "", "");
            }

            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3J. Import of goods");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 1500, 3000, 4000, 4900, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 14900, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Without braces the loop body is the single PrintInTable call. Each IMPG row prints
            // place, document details, HSN, rate, taxable value, integrated tax and cess.
            foreach (DataRow dr in ds.Tables["IMPG"].Rows)
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", dr["p"].ToString(), dr["dty"].ToString(), dr["dn"].ToString(), dr["dt"].ToString(), "\\R", numbercomma(dr["dv"].ToString()), "\\L", dr["h"].ToString(), dr["r"].ToString(), "\\R", numbercomma(dr["tv"].ToString()), numbercomma(dr["ia"].ToString()), "", "", numbercomma(dr["Cess"].ToString()), "", "");

            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3K. Import of goods from SEZ units / developers on a Bill of Entry");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 1500, 3000, 4000, 4900, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 14900, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            foreach (DataRow dr in ds.Tables["IMPGSEZ"].Rows)
            {
                // Rows from IMPGSEZ fill GSTIN, place and document details, integrated tax and
                // cess. They also print sn and st in the shipping bill columns.
                rtfFunc.PrintInTable(ref mrtf, "\\L", dr["c"].ToString(), dr["p"].ToString(), dr["dty"].ToString(), dr["dn"].ToString(), dr["dt"].ToString(), "\\R", numbercomma(dr["dv"].ToString()), "\\L", dr["h"].ToString(), dr["r"].ToString(), "\\R", numbercomma(dr["tv"].ToString()), numbercomma(dr["ia"].ToString()), "", "", numbercomma(dr["Cess"].ToString()), "\\L", dr["sn"].ToString(), dr["st"].ToString());
            }

            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3L. Missing documents on which credit has been claimed in T-2 /T-1 (for quarter) tax period and supplier has not reported the same till the filing of return for the current tax period");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 1500, 3000, 4000, 4900, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 14900, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            foreach (DataRow dr in ds.Tables["MIS"].Rows)
            {
                // Rows from the MIS table use the same fifteen-cell layout as B2B, with all four
                // tax amounts and no shipping bill details.
                rtfFunc.PrintInTable(ref mrtf, "\\L", dr["c"].ToString(), dr["p"].ToString(), dr["dty"].ToString(), dr["dn"].ToString(), dr["dt"].ToString(), "\\R", numbercomma(dr["dv"].ToString()), "\\L", dr["h"].ToString(), dr["r"].ToString(), "\\R", numbercomma(dr["tv"].ToString()), numbercomma(dr["ia"].ToString()), numbercomma(dr["ca"].ToString()), numbercomma(dr["sa"].ToString()), numbercomma(dr["Cess"].ToString()), "", "");
            }

            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            mrtf.EndTable();


            //------------------------START OF TABLE 4-------------------------

            mrtf.NewParaGraph(); mrtf.NewParaGraph(); mrtf.NewParaGraph();
            // The table 4 heading is bold at 11 pt in one cell. Top and bottom borders are off,
            // and cell 1's side lines are removed, so the text stands without a box.
            fontbold = true; fontsize = "11"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            TopBorder = BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "4. Details of the supplies made through e-commerce operators liable to collect tax under section 52 (out of any outward supplies declared in table 3)");
            mrtf.EndTable();

            mrtf.NewParaGraph(); fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);

            TopBorder = BottomBorder = RightBorder = LeftBorder = true;
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            // Table 4's first header row has six cells. The last, Tax amount, spans 8000 to 16000
            // and is split into four 2000-wide tax columns in the next row.
            rtfFunc.DefineArray(ref colwidth, 400, 2100, 4000, 6000, 8000, 16000);

            // Columns 1 to 5 in row 1 pair with columns 1 to 5 in row 2 and share the same edges
            // (400, 2100, 4000, 6000, 8000). This makes those five headings stand over two rows.
            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5);
            rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5);
            MergeRowNo = 1;

            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "Sr. No.", "\\B", "GSTIN of commerce operator", "\\B", "Value of supplies made", "\\B", "Value of supplies returned", "\\B", "Net Value of supplies ", "\\B", "Tax amount");
            mrtf.EndTable();

            // TopLineDisplay 6 to 9 draws lines only over the four tax sub-columns, under the Tax
            // amount cell. The merged lower halves of columns 1 to 5 get no dividing line.
            rtfFunc.DefineArray(ref colwidth, 400, 2100, 4000, 6000, 8000, 10000, 12000, 14000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 6, 7, 8, 9);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);

            MergeRowNo = 2;

            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5);
            rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The first five cells are blank because they are the merged continuation of the row
            // above. Only the four tax names are printed.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "\\B", "Integrated Tax", "\\B", "Central Tax", "\\B", "State/UT Tax", "\\B", "Cess");
            mrtf.EndTable();


            // Every layout list and MergeRowNo are cleared before the number row, so it and the
            // data rows print as plain nine-cell rows.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // This table stays open across the loop. The numbering row and every EComm row belong
            // to one table, and EndTable is called only after the last row. With no EComm rows,
            // only the numbering row appears.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "1", "\\B", "2", "\\B", "3", "\\B", "4", "\\B", "5", "\\B", "6", "\\B", "7", "\\B", "8", "\\B", "9");

            // sno starts at 1 and counts the rows actually printed, so the first EComm row is
            // numbered 1.
            int sno = 1; foreach (DataRow dr in ds.Tables["EComm"].Rows)
            {
                // Nine cells per row: the serial number, c, then dv as value of supplies made.
                // Value returned stays empty, tv fills the net value column, and ia, ca, sa and
                // Cess fill the four tax columns, each through numbercomma.
                rtfFunc.PrintInTable(ref mrtf, "\\L", sno.ToString(), dr["c"].ToString(), "\\R", numbercomma(dr["dv"].ToString()), "", "\\R", numbercomma(dr["tv"].ToString()), numbercomma(dr["ia"].ToString()), numbercomma(dr["ca"].ToString()), numbercomma(dr["sa"].ToString()), numbercomma(dr["Cess"].ToString()));
                sno++;
            }
            mrtf.EndTable();


            mrtf.NewParaGraph(); mrtf.NewParaGraph(); mrtf.NewParaGraph();
            // The closing block draws only a bottom border under one full-width cell with side
            // lines removed. The fixed label text is therefore printed above a line at the end of
            // the document.
            TopBorder = RightBorder = LeftBorder = false;
            BottomBorder = true;
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "BrineVik: ");
            mrtf.EndTable();
        }
    }
}
