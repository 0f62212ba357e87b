/*
 * Writes section 7.6 (ITC reversal) of a GSTR-3 RTF report into an RTF document. It prints a title
 * block, a four-table column header and a numbering row, then four bands (Goods, Capital Goods,
 * Services, None). Each band is a bold label row followed by the rows of dtSoft_data whose
 * detail_type and ty match that band. Layout is driven by class-level state: font fields, the four
 * border flags, colwidth and TopLineDisplay are set before each mrtf.AddTable, and each table is
 * closed with EndTable before the next one opens. The z1..z21 string fields serve as the cell
 * buffer handed to rtfFunc.PrintInTable.
 */
using System.Linq;
using System.Data;
using RTFDoc;

namespace GstReporting
{
    public partial class ClsGSTR3
    {
        /// <summary>
        /// Appends the whole section to mrtf and ends with a new paragraph. It expects dtSoft_data
        /// to hold the columns detail_type, ty, num, docty, iamt, iint, camt, cint, samt, sint,
        /// csamt and csint. A missing column makes the RowFilter or a row indexer throw, so the
        /// section breaks off partway through.
        /// </summary>
        void PrintPoint7_6(RTF mrtf, DataTable tbl)
        {
            // Font and border settings are shared fields that earlier sections may have changed,
            // so they are set here explicitly before the title table. All four borders are off, so
            // the title block prints without a frame.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            #region Print 7.6
            // Three columns for the title: a narrow number cell, a wide title cell and a
            // right-hand cell. This is the only table in the method that does not start with 1000
            // and 3000.
            rtfFunc.DefineArray(ref colwidth, 500, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                 ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The first title row carries the section number, the bold title and the
            // auto-populated note. The \\B and \\L tokens are formatting markers for PrintInTable,
            // not cell text.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "7.6.", "\\B", "\\L", "\\B", "ITC Reversal", "(Auto-populated from GSTR-2)");
            // The second title row leaves the first two cells blank and right-aligns the currency
            // note in the last cell.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            #endregion
            // Ends the title paragraph so the framed header tables start on their own paragraph.
            mrtf.NewParaGraph();

            #region Print 7.6.
            // Switches to a smaller 9-point font for the header and data tables. The font stays in
            // effect until the section ends.
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The first header table has left, right and top borders but no bottom border, so it
            // visually joins the header rows below it.
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Three columns ending at 1000, 3000 and 15000. The S.No. and document columns line up
            // with the 1000 and 3000 boundaries used by every later table.
            rtfFunc.DefineArray(ref colwidth, 1000, 3000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                 ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The S.No. label sits in the first cell. The ITC Reversal caption spans the whole tax
            // area, from 3000 to 15000.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "S.No.", "", "ITC Reversal");
            mrtf.EndTable();

            // The top border is turned off so this row continues the frame of the row above it.
            LeftBorder = true; RightBorder = true; TopBorder = false; BottomBorder = false;
            // TopLineDisplay is set to 3..6 for the tax-name row. The field persists across
            // AddTable calls until it is redefined.
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5, 6);
            // Each tax head gets one cell here, for example IGST spans 3000–6000. The next table
            // splits each of these cells at its midpoint, IGST at 4500, into Amount and Interest.
            rtfFunc.DefineArray(ref colwidth, 1000, 3000, 6000, 9000, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                 ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Tax names appear in the order IGST, CGST, SGST, CESS. This order fixes which data
            // columns go into z3..z10 further down.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "Document for which rectification is done", "IGST", "CGST", "SGST", "CESS");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; TopBorder = false; BottomBorder = false;
            // The TopLineDisplay list is widened to 3..10 to cover the eight amount/interest
            // sub-columns.
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5, 6, 7, 8, 9, 10);
            // This is the ten-column grid shared by the numbering row and every data row. Changing
            // it here without changing the later copies would misalign the bands.
            rtfFunc.DefineArray(ref colwidth, 1000, 3000, 4500, 6000, 7500, 9000, 10500, 12000, 13500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                 ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "Amount", "Interest", "Amount", "Interest", "Amount", "Interest", "Amount", "Interest");
            mrtf.EndTable();

            // All borders are turned on for the numbering row and everything after it. No later
            // statement in the method changes these flags again.
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = true;
            // TopLineDisplay is reset to a single 0, so the 3..10 list from the header does not
            // carry into the numbering row or the band tables.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 1000, 3000, 4500, 6000, 7500, 9000, 10500, 12000, 13500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                 ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                 ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                 ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);            
            // Column numbers (1) to (10), one for each of the ten grid cells.
            z1 = "(1)";
            z2 = "(2)";
            z3 = "(3)";
            z4 = "(4)";
            z5 = "(5)";
            z6 = "(6)";
            z7 = "(7)";
            z8 = "(8)";
            z9 = "(9)";
            z10 = "(10)";

            // Only z1..z10 are printed in this method. z11..z21 are cleared so they do not keep
            // values from another section.
            z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10);
            mrtf.EndTable();

            // A single full-width column is used for the band label rows.
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                     ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                     ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                     ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The buffer is cleared and then only z1 is set, so the label row prints one bold,
            // left-aligned cell.
            z1 = z2= z3= z4= z5= z6= z7= z8= z9= z10= z11= z12= z13= z14= z15= z16= z17= z18= z19= z20= z21 = "";
            z1 = "Goods";
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();


            // The data grid for the Goods band uses the same ten boundaries as the header.
            rtfFunc.DefineArray(ref colwidth, 1000, 3000, 4500, 6000, 7500, 9000, 10500, 12000, 13500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                     ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                     ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                     ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // This clear matters for the empty case. If no rows match, the else branch prints
            // z1..z10 as empty strings, giving one blank row so the band is never printed without
            // a data row.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            dt = null;
            // The Goods band takes rows with ty 'G' or 'GI'. Setting RowFilter changes
            // dtSoft_data.DefaultView itself, and ToTable copies the filtered rows into a new
            // table held in dt.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.itc_rev.itc_rvsl' and (ty='G' or ty='GI')";
            dt = dtSoft_data.DefaultView.ToTable();
            // Example: if two rows match, the loop prints two data rows. If none match, one blank
            // row is printed instead.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int print_row = 0; print_row < dt.Rows.Count; print_row++)
                {
                    // num fills the S.No. column and docty fills the document column. The
                    // remaining pairs follow the header order IGST, CGST, SGST, CESS as amount
                    // then interest. Values are printed as stored, with no number formatting, and
                    // a DBNull value prints as an empty string.
                    z1 = dt.Rows[print_row]["num"].ToString();
                    z2 = dt.Rows[print_row]["docty"].ToString();
                    z3 = dt.Rows[print_row]["iamt"].ToString();
                    z4 = dt.Rows[print_row]["iint"].ToString();
                    z5 = dt.Rows[print_row]["camt"].ToString();
                    z6 = dt.Rows[print_row]["cint"].ToString();
                    z7 = dt.Rows[print_row]["samt"].ToString();
                    z8 = dt.Rows[print_row]["sint"].ToString();
                    z9 = dt.Rows[print_row]["csamt"].ToString();
                    z10 = dt.Rows[print_row]["csint"].ToString();
                    // Every matching row is added to the same table opened for this band. That
                    // table is closed only once, after the loop.
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10);
                }
            }
            else{
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10);
            }
            // Closes the Goods data table in both branches before the next band label opens a new
            // table.
            mrtf.EndTable();
            // The label table for the next band inherits the all-borders setting and the reset
            // TopLineDisplay.
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                     ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                     ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                     ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // The Capital Goods band label.
            z1 = "Capital Goods";
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 1000, 3000, 4500, 6000, 7500, 9000, 10500, 12000, 13500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                     ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                     ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                     ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The buffer is cleared again so that an empty Capital Goods band prints blanks, not
            // the last Goods row.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            dt = null;
            // The Capital Goods band takes only rows with ty 'CG'. This filter replaces the Goods
            // filter on the same view.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.itc_rev.itc_rvsl' and ty='CG'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int print_row = 0; print_row < dt.Rows.Count; print_row++)
                {
                    z1 = dt.Rows[print_row]["num"].ToString();
                    z2 = dt.Rows[print_row]["docty"].ToString();
                    z3 = dt.Rows[print_row]["iamt"].ToString();
                    z4 = dt.Rows[print_row]["iint"].ToString();
                    z5 = dt.Rows[print_row]["camt"].ToString();
                    z6 = dt.Rows[print_row]["cint"].ToString();
                    z7 = dt.Rows[print_row]["samt"].ToString();
                    z8 = dt.Rows[print_row]["sint"].ToString();
                    z9 = dt.Rows[print_row]["csamt"].ToString();
                    z10 = dt.Rows[print_row]["csint"].ToString();
                    // Each CG row fills the same ten-cell layout as the Goods rows.
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10);
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10);
            }
            // Closes the Capital Goods data table.
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                     ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                     ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                     ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // The Services band label.
            z1 = "Services";
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 1000, 3000, 4500, 6000, 7500, 9000, 10500, 12000, 13500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                     ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                     ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                     ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            
            // Clearing here stops values from the last Capital Goods row from leaking into an
            // empty Services band.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            dt = null;
            // The Services band takes only rows with ty 'S'.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.itc_rev.itc_rvsl' and ty='S'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int print_row = 0; print_row < dt.Rows.Count; print_row++)
                {
                    z1 = dt.Rows[print_row]["num"].ToString();
                    z2 = dt.Rows[print_row]["docty"].ToString();
                    z3 = dt.Rows[print_row]["iamt"].ToString();
                    z4 = dt.Rows[print_row]["iint"].ToString();
                    z5 = dt.Rows[print_row]["camt"].ToString();
                    z6 = dt.Rows[print_row]["cint"].ToString();
                    z7 = dt.Rows[print_row]["samt"].ToString();
                    z8 = dt.Rows[print_row]["sint"].ToString();
                    z9 = dt.Rows[print_row]["csamt"].ToString();
                    z10 = dt.Rows[print_row]["csint"].ToString();
                    // Each Services row uses the same field-to-column mapping as the bands above.
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10);
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10);
            }
            // Closes the Services data table.
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                     ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                     ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                     ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // The label for the last band, whose rows are selected by ty 'N'.
            z1 = "None";
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 1000, 3000, 4500, 6000, 7500, 9000, 10500, 12000, 13500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                     ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                     ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                     ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            
            // The buffer is cleared for the last band's possible blank row.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            dt = null;
            // This filter is still set on dtSoft_data.DefaultView after the method returns. Code
            // that reads that view later sees only these rows unless it resets RowFilter.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.itc_rev.itc_rvsl' and ty='N'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int print_row = 0; print_row < dt.Rows.Count; print_row++)
                {
                    z1 = dt.Rows[print_row]["num"].ToString();
                    z2 = dt.Rows[print_row]["docty"].ToString();
                    z3 = dt.Rows[print_row]["iamt"].ToString();
                    z4 = dt.Rows[print_row]["iint"].ToString();
                    z5 = dt.Rows[print_row]["camt"].ToString();
                    z6 = dt.Rows[print_row]["cint"].ToString();
                    z7 = dt.Rows[print_row]["samt"].ToString();
                    z8 = dt.Rows[print_row]["sint"].ToString();
                    z9 = dt.Rows[print_row]["csamt"].ToString();
                    z10 = dt.Rows[print_row]["csint"].ToString();
                    // Each ty 'N' row uses the same ten-cell mapping as the other bands.
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10);
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10);
            }
            // Closes the last data table of the section.
            mrtf.EndTable();

            #endregion

            // Ends the section with a new paragraph so the next section starts separately.
            mrtf.NewParaGraph();
        }

    }
}
