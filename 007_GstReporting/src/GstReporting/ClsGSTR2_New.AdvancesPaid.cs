/*
 * Renders section 10 of the report, the consolidated statement of advances paid and adjusted, into
 * an RTF document. PrintPoint10 builds the section as a stack of separate tables. For each one it
 * sets the shared layout fields (borders, column edges, TopLineDisplay), calls AddTable, writes
 * cells with PrintInTable and closes with EndTable. Four of those tables are left open for the
 * fill methods, which read rows from TblAT (part 10A) or TblATPD (part 10B), keep only intra-state
 * or inter-state entries, print one row per entry and then a bold total row. The layout fields,
 * the z cell strings and the d accumulators are instance state shared with the rest of the class.
 * Each block therefore sets what it needs before AddTable, and each fill method zeroes its sums on
 * entry.
 */
using System;
using System.Data;
using RTFDoc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GstReporting
{
    public partial class ClsGSTR2_New : GSTRJson.GSTR
    {
        /// <summary>
        /// Writes the whole of section 10 in a fixed order: title, column headings, the numbered
        /// column row, the 10A and 10B headings each followed by their data rows, and finally the
        /// amendment block. Every AddTable call reads the current values of the shared layout
        /// fields, so any field one block changes stays in force for later blocks until it is set
        /// again.
        /// </summary>
        private void PrintPoint10(RTF mrtf, DataTable tbl)
        {
            // The title is printed at size 11, not bold; FontSize and FontBold take their values
            // by reference from the shared fields.
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // The title is printed as a borderless two-cell table. The first cell holds the
            // section number and the second holds the heading, both wrapped in \cf13 … \cf0, the
            // RTF switch to colour-table entry 13 and back to the default colour.
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            // Each column list rises to 15000 and has one value per text cell printed into that
            // table. Here two values give two cells: the number and the heading.
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                   ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                   ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                   ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                   ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 10. \\cf0", "\\B", "\\L", "\\B", "\\cf13 Consolidated Statement of Advances paid/Advance adjusted on account of receipt of supply \\cf0");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The column headings drop to size 9. The bottom border is turned off so this first
            // heading row runs into the second heading row printed below it.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                  ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                  ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                  ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                  ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Four text cells match the four column values. Strings that begin with a backslash,
            // such as \C, are formatting markers and do not count as cells.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Rate", "Gross Advance", "Place of supply", "Amount");
            mrtf.EndTable();

            // The second heading row splits "Amount" into four tax columns, giving seven cells in
            // total. Its top border is also off, so the two heading rows read as one block.
            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // TopLineDisplay is set to columns 4 to 7, the four tax columns under "Amount". The
            // field keeps this value, so the next block resets it to 0.
            rtfFunc.DefineArray(ref TopLineDisplay, 4, 5, 6, 7);
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8300, 10600, 12900, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The seven captions line up with the seven edges defined above. The first cell is
            // empty because "Rate" was already printed in the row above.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", " Value", "(Name of State)", "Integrated tax", "Central Tax", "State/UT Tax", "CESS");
            mrtf.EndTable();

            // The numbered row is fully boxed, and TopLineDisplay is cleared so the per-column
            // setting from the previous table does not carry over.
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Prints the column numbers (1) to (7) under the seven columns, reusing the shared z
            // fields as cell holders.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
            mrtf.EndTable();
            // The z fields are cleared after use because later blocks and the fill methods read
            // them. A stale label would otherwise show up in a later blank cell.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";

            // The section headings below are single cells spanning the full width, with left,
            // right and bottom borders. The top border stays off so each heading joins the row
            // above it.
            LeftBorder = RightBorder = BottomBorder = true; TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // "\B" and "\L" come before the text and are not cells, so this call fills exactly the
            // one cell defined by 15000.
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "(I) Information for the current month");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Same single-cell layout as the previous heading; colwidth is redefined even though
            // its value has not changed.
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "10A. Advance amount paid for reverse charge supplies in the tax period (tax amount to be added to output tax liability)");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "10A (1). Intra-State supplies (Rate Wise)");
            mrtf.EndTable();

            // Before each data table the borders, TopLineDisplay and the seven-column edges are
            // set again. This is needed because the headings in between switched colwidth back to
            // a single cell.
            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8300, 10600, 12900, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The fill method writes rows into the table opened here. It does not call AddTable or
            // EndTable itself, so it must run between this AddTable and the following EndTable.
            FunFillPoint10A_1(mrtf);
            mrtf.EndTable();

            // Back to a full-width single cell for the 10A (2) heading.
            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "10A (2). Inter -State Supplies (Rate Wise)");
            mrtf.EndTable();

            // Unlike the other data tables, this one also turns the top border on. It gets the
            // same seven-column edges as the 10A (1) table.
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8300, 10600, 12900, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Inter-state rows from TblAT go here. The fill method's total covers only these rows
            // because it zeroes the accumulators on entry.
            FunFillPoint10A_2(mrtf);
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Starts part 10B, which draws on a different source table (TblATPD) but uses the same
            // seven-column row layout as 10A.
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "10B. Advance amount on which tax was paid in earlier period but invoice has been received in the current period [reflected in Table 4 above]");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "10B (1). Intra-State Supplies (Rate Wise)");
            mrtf.EndTable();

            // Same data-table setup as for 10A (1): borders, TopLineDisplay reset and seven column
            // edges.
            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8300, 10600, 12900, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Intra-state rows from TblATPD, followed by their total if any summed column is
            // non-zero.
            FunFillPoint10B_1(mrtf);
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "10B (2). Inter-State Supplies (Rate Wise)");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8300, 10600, 12900, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Inter-state rows from TblATPD, followed by their total if any summed column is
            // non-zero.
            FunFillPoint10B_2(mrtf);
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Heading for the amendment block, again a full-width single cell.
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "II Amendments of information furnished in Table No. 10 (I) in an earlier month [Furnish revised information]");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            // Fifteen edges give fifteen cells, matching the fifteen text values printed next:
            // "Month", nine empty cells, the amendment caption and the four part labels.
            rtfFunc.DefineArray(ref colwidth, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 10000, 11250, 12500, 13750, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The four part labels 10A(1) to 10B(2) fill the last four narrow cells, from 11250 to
            // 15000.
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "Month", "", "", "", "", "", "", "", "", "", "Amendment relating to information furnished in S.No.(select)", "10A(1)", "10A(2)", "10B(1)", "10B(2)");
            mrtf.EndTable();
            // z1 to z8 are cleared so the eight-cell row below prints blank, whatever the earlier
            // blocks left in those fields.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = "";

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            // Eight edges give the eight cells filled by z1 to z8 in the next call. The result is
            // one empty bordered row under the amendment heading.
            rtfFunc.DefineArray(ref colwidth, 1500, 6000, 7000, 8000, 9000, 10000, 12500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                 ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8);
            mrtf.EndTable();

            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Prints the intra-state rows of TblAT into the table the caller has open, each as rate,
        /// taxable value, place of supply and four tax amounts, then a bold total row. If the table
        /// is absent, a single empty seven-cell row is printed instead, so the open table still
        /// gets a row.
        /// </summary>
        private void FunFillPoint10A_1(RTF mrtf)
        {
            // All twelve accumulators are shared fields and are zeroed on every call. Without
            // this, totals from the previous part would add into this one. Only five of them
            // change below.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = diamt_ITC = dcamt_ITC = dsamt_ITC = dCessAmt_ITC = dSalesReturn = dNetVal = 0;
            // DataSet.Tables returns null for a name it does not hold, which leads to the
            // blank-row path.
            DataTable RD = data.Tables["TblAT"];
            if (RD == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                return;
            }
            // DefaultView is shared by everything that reads this table. Clearing RowFilter makes
            // sure a filter set elsewhere does not hide rows here, and it also leaves the view
            // unfiltered afterwards.
            DataView myview = RD.DefaultView;
            myview.RowFilter = "";
            foreach (DataRowView rowView in myview)
            {
                // Cells are cleared per row. Non-matching rows print nothing, so a table with no
                // intra rows gets no data row at all, unlike the null-table case.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                string pos = rowView["pos"].ToString();
                // The match is an exact, case-sensitive string comparison, so a value such as
                // "Intra" is not counted in either 10A (1) or 10A (2).
                if (rowView["InterIntra"].ToString() == "intra")
                {
                    z1 = rowView["rate"].ToString(); z2 = rowView["txval"].ToString(); z3 = rowView["strpos"].ToString();
                    z4 = rowView["iamt"].ToString(); z5 = rowView["camt"].ToString(); z6 = rowView["samt"].ToString(); z7 = rowView["csamt"].ToString();
                    dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                    diamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                    dcamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                    dsamt += Convert.ToDouble(z6 == "" ? "0" : z6);
                    dCessAmt += Convert.ToDouble(z7 == "" ? "0" : z7);

                    // Seven text values fill the seven columns. The values are printed as stored,
                    // without reformatting; only the total row is formatted to two places.
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7);
                }
            }



            // The five _ITC and dval terms are never added to here and stay 0, so in practice the
            // total row appears only when at least one of taxable value, integrated, central,
            // state or cess tax sums to non-zero. Rows whose amounts net to zero produce no total.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0)
            {
                // Every cell field up to z21 is cleared, but only z1 to z7 are printed. z3 stays
                // empty so the place-of-supply column is blank in the total row.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                // Totals are formatted with two decimals. Continuing the example above, 1500.5
                // prints as "1500.50".
                z2 = dtxval.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");

                // Each of the seven cells is preceded by "\B", so the whole total row is bold.
                // "Total" sits under the Rate column.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
            }
        }
        /// <summary>
        /// Same as the intra-state routine, but it keeps TblAT rows marked "inter" for part 10A
        /// (2). Output goes into the table the caller has open.
        /// </summary>
        private void FunFillPoint10A_2(RTF mrtf)
        {
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = diamt_ITC = dcamt_ITC = dsamt_ITC = dCessAmt_ITC = dSalesReturn = dNetVal = 0;
            // A missing TblAT table gives one empty seven-cell row, matching the other fill
            // methods.
            DataTable RD = data.Tables["TblAT"];
            if (RD == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                return;
            }
            DataView myview = RD.DefaultView;
            myview.RowFilter = "";
            foreach (DataRowView rowView in myview)
            {
                string pos = rowView["pos"].ToString();
                // The cell fields are not cleared per row here. Each matching row overwrites all
                // seven before printing, and rows that do not match print nothing.
                if (rowView["InterIntra"].ToString() == "inter")
                {
                    z1 = rowView["rate"].ToString(); z2 = rowView["txval"].ToString(); z3 = rowView["strpos"].ToString();
                    z4 = rowView["iamt"].ToString(); z5 = rowView["camt"].ToString(); z6 = rowView["samt"].ToString(); z7 = rowView["csamt"].ToString();

                    // Same summing rule as the intra-state routine: an empty cell counts as 0, and
                    // other non-numeric text throws.
                    dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                    diamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                    dcamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                    dsamt += Convert.ToDouble(z6 == "" ? "0" : z6);
                    dCessAmt += Convert.ToDouble(z7 == "" ? "0" : z7);

                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7);
                }
            }



            // The total row is printed only if some summed column is non-zero, and it uses only
            // this call's inter-state sums.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");

                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
            }
        }
        /// <summary>
        /// Fills 10B (1) from TblATPD, keeping rows marked "intra". Row layout, summing and the
        /// total row are the same as for part 10A.
        /// </summary>
        private void FunFillPoint10B_1(RTF mrtf)
        {
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = diamt_ITC = dcamt_ITC = dsamt_ITC = dCessAmt_ITC = dSalesReturn = dNetVal = 0;
            // This part reads TblATPD instead of TblAT. The column names it uses (pos, InterIntra,
            // rate, txval, strpos, iamt, camt, samt, csamt) must be present in that table.
            DataTable RD = data.Tables["TblATPD"];
            if (RD == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                return;
            }
            DataView myview = RD.DefaultView;
            myview.RowFilter = "";
            foreach (DataRowView rowView in myview)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                string pos = rowView["pos"].ToString();
                // Exact lower-case "intra" match; rows with any other value are left for no part.
                if (rowView["InterIntra"].ToString() == "intra")
                {
                    z1 = rowView["rate"].ToString(); z2 = rowView["txval"].ToString(); z3 = rowView["strpos"].ToString();
                    z4 = rowView["iamt"].ToString(); z5 = rowView["camt"].ToString(); z6 = rowView["samt"].ToString(); z7 = rowView["csamt"].ToString();
                    dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                    diamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                    dcamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                    dsamt += Convert.ToDouble(z6 == "" ? "0" : z6);
                    dCessAmt += Convert.ToDouble(z7 == "" ? "0" : z7);

                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7);
                }
            }



            // Only the five sums updated above can be non-zero here, because all twelve were
            // zeroed on entry.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");

                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
            }
        }
        /// <summary>
        /// Fills 10B (2) from TblATPD, keeping rows marked "inter", and closes with a bold total
        /// when any sum is non-zero.
        /// </summary>
        private void FunFillPoint10B_2(RTF mrtf)
        {
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = diamt_ITC = dcamt_ITC = dsamt_ITC = dCessAmt_ITC = dSalesReturn = dNetVal = 0;
            // If TblATPD is absent, both 10B tables get one blank row each, because both fill
            // methods take this path.
            DataTable RD = data.Tables["TblATPD"];
            if (RD == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                return;
            }
            DataView myview = RD.DefaultView;
            myview.RowFilter = "";
            foreach (DataRowView rowView in myview)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                string pos = rowView["pos"].ToString();
                // Exact lower-case "inter" match, mirroring the 10A (2) routine.
                if (rowView["InterIntra"].ToString() == "inter")
                {
                    z1 = rowView["rate"].ToString(); z2 = rowView["txval"].ToString(); z3 = rowView["strpos"].ToString();
                    z4 = rowView["iamt"].ToString(); z5 = rowView["camt"].ToString(); z6 = rowView["samt"].ToString(); z7 = rowView["csamt"].ToString();
                    dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                    diamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                    dcamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                    dsamt += Convert.ToDouble(z6 == "" ? "0" : z6);
                    dCessAmt += Convert.ToDouble(z7 == "" ? "0" : z7);

                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7);
                }
            }

            // The total row depends only on this call's sums, since the shared accumulators were
            // reset at the top of the method.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");

                // Same bold seven-cell total layout as the other three fill methods.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
            }
        }
    }
}
