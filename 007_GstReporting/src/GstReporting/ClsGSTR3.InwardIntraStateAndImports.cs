/*
 * Renders sections 7.2 and 7.3 of a GSTR-3 report into an RTF document, as a small borderless
 * title table followed by a bordered grid of figures. Each section reads its rows from the
 * class-level dtSoft_data by setting a RowFilter on its DefaultView. The filter matches a
 * detail_type string and one of four ty codes (GI, CG, S, N), and the rows are copied out with
 * ToTable. Both methods share class fields: font settings, border flags, colwidth, the z1–z21 cell
 * strings and dt. Every step therefore sets those fields before the AddTable or PrintInTable call
 * that reads them. Each AddTable must be closed by EndTable before the next table is opened.
 */
using ImportExportLibrary;
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using RTFDoc;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace GstReporting
{
    public partial class ClsGSTR3
    {
        /// <summary>
        /// Builds section 7.2 from rows whose detail_type is 'isup.intra.intra_det'. After the
        /// title and the header grid come four groups, in the order GI, CG, S, N. Each group has a
        /// one-column bold label table and then an eight-column data table. Each data row maps
        /// txrt, txval, camt, samt, cess, itc_c, itc_s and itc_cs onto columns (1) to (8).
        /// </summary>
        private void PrintPoint7_2(RTF mrtf, DataTable tbl)
        {
            // Font size and boldness are class fields passed by ref, so they are reassigned here
            // rather than relying on what an earlier section left behind.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // Borders are off for the title block; AddTable reads these shared flags, so they must
            // be set before the call.
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            // Three columns for the title block: number, caption and note. Every table in both
            // sections ends at 15000, so all blocks line up on the same right edge.
            rtfFunc.DefineArray(ref colwidth, 500, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Format tokens such as \C, \B, \L and \R are passed alongside the cell text. Here
            // three text values, "7.2", the caption and the auto-populated note, fill the three
            // columns.
            rtfFunc.PrintInTable(ref mrtf, @"\C", @"\B", "7.2", @"\B", @"\L", @"\B", "Intra-State supplies received", "(Auto populated from GSTR-2)");
            // Second title row: two empty cells, then the currency note right-aligned in the third
            // column.
            rtfFunc.PrintInTable(ref mrtf, @"\C", "", "", @"\R", "(figures in Rs)");

            // The title table is closed and a paragraph break is added before the bordered grid,
            // so the two blocks don't run together.
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // Borders are switched on for the figures grid and stay on for every later table in
            // this method, because nothing resets them.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // Eight column boundaries give eight cells, one for each of the eight captions in the
            // header row below.
            rtfFunc.DefineArray(ref colwidth, 2000, 3000, 5000, 7000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // First header row, one caption per column. The first caption carries an embedded line
            // break between the rate label and its qualifier.
            rtfFunc.PrintInTable(ref mrtf, @"\C", "Rate of Tax" + Environment.NewLine + "(Rate wise-Including Nil, exempt, compounding Taxable person and Non GST)", "Value", "CGST", "SGST", "CESS", "ITC-CGST available in current month",
                "ITC-SGST available in current month", "ITC-CESS available in current month");

            // Column numbering labels. z9 to z17 are also filled, but the numbering row passes
            // only z1 to z8, one label per column.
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
            z11 = "(11)";
            z12 = "(12)";
            z13 = "(13)";
            z14 = "(14)";
            z15 = "(15)";
            z16 = "(16)";
            z17 = "(17)";
            z18 = z19 = z20 = z21 = "";

            rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6, z7, z8);
            
            // The header grid is closed here; each group below opens its own label table and data
            // table.
            mrtf.EndTable();

            //Goods_Inputs
            rtfFunc.DefineArray(ref colwidth, 15000);
            // Single full-width column (15000), so the group label spans the whole grid width.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // All cell strings are cleared before the label is set, so the numbering labels still
            // held in z2 onward cannot reach this table. Only z1 is printed.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            z1 = "Goods_ Inputs";
            rtfFunc.PrintInTable(ref mrtf, @"\L", @"\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 2000, 3000, 5000, 7000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The reset matters for the empty case. If the filter finds no GI rows, the else
            // branch prints z1–z8 as eight blank cells. Without the reset, z1 would still hold
            // "Goods_ Inputs" from the label table.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            dt = null;
            // The filter combines the section's detail_type with the group's ty code. It stays set
            // on the shared view until the next assignment replaces it. ToTable then copies only
            // the matching rows into dt.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.intra.intra_det' and ty='GI'";
            dt = dtSoft_data.DefaultView.ToTable();
            // With matching rows, each record becomes one table row. With none, a single blank row
            // is printed so the group still appears with an empty line under its label.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Values are printed as their default string forms, with no rounding or number
                    // formatting. A DBNull cell becomes an empty string. Every column named here
                    // must exist in dtSoft_data, or the indexer throws.
                    z1 = dt.Rows[i]["txrt"].ToString();
                    z2 = dt.Rows[i]["txval"].ToString();
                    z3 = dt.Rows[i]["camt"].ToString();
                    z4 = dt.Rows[i]["samt"].ToString();
                    z5 = dt.Rows[i]["cess"].ToString();
                    z6 = dt.Rows[i]["itc_c"].ToString();
                    z7 = dt.Rows[i]["itc_s"].ToString();
                    z8 = dt.Rows[i]["itc_cs"].ToString();
                    // All eight cells are overwritten on each pass, so a record never shows values
                    // from the record before it.
                    rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6, z7, z8);
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6, z7, z8);
            }
            // Closes the GI data table before the next group's label table opens.
            mrtf.EndTable();

            //Capital Goods
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The same clearing as for GI. It keeps "Goods_ Inputs" or the last GI record's values
            // out of the Capital Goods label and its blank fallback row.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            z1 = "Capital Goods";
            rtfFunc.PrintInTable(ref mrtf, @"\L", @"\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 2000, 3000, 5000, 7000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            dt = null;
            // Same section filter, narrowed to ty='CG'. Assigning a new RowFilter replaces the GI
            // filter rather than adding to it.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.intra.intra_det' and ty='CG'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z1 = dt.Rows[i]["txrt"].ToString();
                    z2 = dt.Rows[i]["txval"].ToString();
                    z3 = dt.Rows[i]["camt"].ToString();
                    z4 = dt.Rows[i]["samt"].ToString();
                    z5 = dt.Rows[i]["cess"].ToString();
                    z6 = dt.Rows[i]["itc_c"].ToString();
                    z7 = dt.Rows[i]["itc_s"].ToString();
                    z8 = dt.Rows[i]["itc_cs"].ToString();
                    // One row per CG record, with the same eight-column mapping as the GI group.
                    rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6, z7, z8);
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6, z7, z8);
            }
            mrtf.EndTable();

            //Services
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Clearing again before the Services label, so the last CG row's values cannot
            // reappear in this group's empty-case row.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            z1 = "Services";
            rtfFunc.PrintInTable(ref mrtf, @"\L", @"\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 2000, 3000, 5000, 7000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            dt = null;
            // Services group: ty='S' under the same intra-state detail_type.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.intra.intra_det' and ty='S'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z1 = dt.Rows[i]["txrt"].ToString();
                    z2 = dt.Rows[i]["txval"].ToString();
                    z3 = dt.Rows[i]["camt"].ToString();
                    z4 = dt.Rows[i]["samt"].ToString();
                    z5 = dt.Rows[i]["cess"].ToString();
                    z6 = dt.Rows[i]["itc_c"].ToString();
                    z7 = dt.Rows[i]["itc_s"].ToString();
                    z8 = dt.Rows[i]["itc_cs"].ToString();
                    // One row per Services record; the column order matches the header numbering
                    // (1) to (8).
                    rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6, z7, z8);
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6, z7, z8);
            }
            mrtf.EndTable();

            //None
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Last group; the same reset keeps Services values out of its label and blank row.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            z1 = "None";
            rtfFunc.PrintInTable(ref mrtf, @"\L", @"\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 2000, 3000, 5000, 7000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            dt = null;
            // ty='N' selects the records shown under the "None" label.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.intra.intra_det' and ty='N'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z1 = dt.Rows[i]["txrt"].ToString();
                    z2 = dt.Rows[i]["txval"].ToString();
                    z3 = dt.Rows[i]["camt"].ToString();
                    z4 = dt.Rows[i]["samt"].ToString();
                    z5 = dt.Rows[i]["cess"].ToString();
                    z6 = dt.Rows[i]["itc_c"].ToString();
                    z7 = dt.Rows[i]["itc_s"].ToString();
                    z8 = dt.Rows[i]["itc_cs"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6, z7, z8);
                }
            }
            else
            {
                // Blank eight-cell row when no N records exist.
                rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6, z7, z8);
            }
            mrtf.EndTable();

            // Paragraph break after the last data table, separating section 7.2 from whatever is
            // written next.
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Builds section 7.3 from rows whose detail_type is 'isup.imp.imp_det'. Unlike 7.2, all
        /// four groups share one six-column table and the group name sits in the first cell of each
        /// data row. Each data row maps aval, iamt, itc_i, csamt and itc_cs onto columns 2 to 6.
        /// </summary>
        private void PrintPoint7_3(RTF mrtf, DataTable tbl)
        {
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Same three-column title layout as 7.2, with "7.3" and the Imports caption.
            rtfFunc.PrintInTable(ref mrtf, @"\C", @"\B", "7.3", @"\B", @"\L", @"\B", "Imports", "(Auto populated from GSTR-2)");
            rtfFunc.PrintInTable(ref mrtf, @"\C", "", "", @"\R", "(figures in Rs)");

            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // Six boundaries give six cells, matching the six header captions below. This table
            // stays open through all four groups.
            rtfFunc.DefineArray(ref colwidth, 3000, 6000, 8000, 10000, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The first caption is empty because column 1 holds the group name on every data row.
            rtfFunc.PrintInTable(ref mrtf, @"\C", "", "Assessable Value", "IGST", "ITC on IGST available for IGST paid on Imports", "CESS", "ITC of CESS available for IGST paid on Imports");

            // Only z1 to z6 are used by the numbering row, one label per column.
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
            z11 = "(11)";
            z12 = "(12)";
            z13 = "(13)";
            z14 = "(14)";
            z15 = "(15)";
            z16 = "(16)";
            z17 = "(17)";
            z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6);

            //Goods_Inputs
            z1 = "Goods_ inputs";
            // z1 keeps the group label and everything else is cleared. With no GI rows, the single
            // fallback row reads "Goods_ inputs" followed by five empty cells.
            z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            dt = null;
            // Filter for imported GI records; the RowFilter from section 7.2 is replaced.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.imp.imp_det' and ty='GI'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // z1 is not touched inside the loop, so the label repeats on every row. Two GI
                    // records give two rows, each starting with "Goods_ inputs".
                    z2 = dt.Rows[i]["aval"].ToString();
                    z3 = dt.Rows[i]["iamt"].ToString();
                    z4 = dt.Rows[i]["itc_i"].ToString();
                    z5 = dt.Rows[i]["csamt"].ToString();
                    z6 = dt.Rows[i]["itc_cs"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6);
                }
            }
            else
            {
                // Printed into the same open table, so the fallback row sits directly under the
                // numbering row.
                rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6);
            }

            //Capital Goods
            z1 = "Capital goods";
            // Only z2 to z6 need clearing, since only six cells are printed. Without this, if GI
            // had rows and CG has none, the CG fallback row would repeat the last GI record's
            // figures.
            z2 = z3 = z4 = z5 = z6 = "";
            dt = null;
            // Same imports detail_type, narrowed to ty='CG'.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.imp.imp_det' and ty='CG'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z2 = dt.Rows[i]["aval"].ToString();
                    z3 = dt.Rows[i]["iamt"].ToString();
                    z4 = dt.Rows[i]["itc_i"].ToString();
                    z5 = dt.Rows[i]["csamt"].ToString();
                    z6 = dt.Rows[i]["itc_cs"].ToString();
                    // Each CG record adds a row to the shared table, labelled "Capital goods".
                    rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6);
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6);
            }

            //Services
            z1 = "Services";
            // Clears the last CG record's figures before the Services group, for the same
            // empty-case reason.
            z2 = z3 = z4 = z5 = z6 = "";
            dt = null;
            // ty='S' selects imported services.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.imp.imp_det' and ty='S'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z2 = dt.Rows[i]["aval"].ToString();
                    z3 = dt.Rows[i]["iamt"].ToString();
                    z4 = dt.Rows[i]["itc_i"].ToString();
                    z5 = dt.Rows[i]["csamt"].ToString();
                    z6 = dt.Rows[i]["itc_cs"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6);
                }
            }
            else
            {
                // Blank Services row, labelled, when no S records exist.
                rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6);
            }

            //None
            z1 = "None";
            // Reset for the final group so Services values cannot leak into a blank "None" row.
            z2 = z3 = z4 = z5 = z6 = "";
            dt = null;
            // ty='N' selects the records shown under "None".
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.imp.imp_det' and ty='N'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z2 = dt.Rows[i]["aval"].ToString();
                    z3 = dt.Rows[i]["iamt"].ToString();
                    z4 = dt.Rows[i]["itc_i"].ToString();
                    z5 = dt.Rows[i]["csamt"].ToString();
                    z6 = dt.Rows[i]["itc_cs"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6);
                }
            }
            else
            {
                // Label-only fallback row for the N group.
                rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6);
            }

            // The single EndTable closes the grid opened after the title. It covers the header,
            // the numbering row and all four groups' rows, so it must come after the last group.
            mrtf.EndTable();

            // Paragraph break after section 7.3, so later output starts on its own paragraph.
            mrtf.NewParaGraph();
        }
    }
}
