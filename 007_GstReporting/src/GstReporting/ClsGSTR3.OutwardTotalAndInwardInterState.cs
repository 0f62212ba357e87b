/*
 * Writes sections 6.7 and 7.1 of the GSTR-3 report into an RTF document as a series of small
 * tables, each opened with AddTable and closed with EndTable. Both methods follow the same
 * sequence. First comes a borderless banner naming the section, then a bordered grid with column
 * headings and a numbering row. Then, for each category, a full-width label row is followed by the
 * dtSoft_data rows whose detail_type and ty match that category. Layout settings, the cell texts
 * z1 to z21, dt and the row filter on dtSoft_data are all shared class fields, so each step
 * depends on what the step before left in them, and the last filter stays on the view after the
 * method returns.
 */
using System;
using System.Data;
using RTFDoc;

namespace GstReporting
{
    public partial class ClsGSTR3
    {
        /// <summary>
        /// Prints section 6.7: a banner, then a six-column Month/Value/IGST/CGST/SGST/CESS grid,
        /// then a Goods block (ty G) and a Services block (ty S). Both blocks are filled from
        /// dtSoft_data rows with detail_type 'osup.ttxliab.tottx_det'. One grid row is printed per
        /// matching row, in the order the filtered view returns them, and a block with no matches
        /// gets a single blank row.
        /// </summary>
        private void PrintPoint6_7(RTF mrtf, DataTable tbl)
        {
            // Both font fields are class state, so they are set explicitly here and then applied
            // to mrtf, instead of relying on whatever earlier output left in them.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // Banner tables are drawn without borders; AddTable reads these flags, so they must be
            // set before the call.
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            // Three columns for section number, title and note; every colwidth array in this file
            // ends at 15000, so banners, label rows and grids all span the same overall width.
            rtfFunc.DefineArray(ref colwidth, 500, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The texts "6.7", the title and the note fill the three columns; the backslash
            // strings passed between them are formatting markers for rtfFunc, not cell text.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "6.7", "\\B", "\\L", "\\B", "Total tax liability on outward supplies", "(Auto populated from GSTR-1)");
            // Second banner row: the first two cells stay empty and the units note goes in the
            // third.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "\\R", "(figures in Rs)");
            // The banner must be closed before the grid's different column layout can be defined.
            mrtf.EndTable();
            mrtf.NewParaGraph();

            // The grid is set in a smaller 9-point font than the banner.
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // Borders are turned on here and not changed again in this method, so the headings,
            // the label rows and every data grid below are all bordered.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // Six columns, one per heading; the same array is redefined before each data grid
            // below so their cells line up under these headings.
            rtfFunc.DefineArray(ref colwidth, 2500, 5000, 7500, 10000, 12500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "Month", "Value", "IGST", "CGST", "SGST", "CESS");

            // Column numbering labels. Only z1 to z6 are passed to the row because the grid has
            // six columns, and z18 to z21 are blanked so they carry no leftover text.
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

            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);

            mrtf.EndTable();

            // The category label sits in one full-width column, which is why the six-column grid
            // is ended first and reopened after the label.
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Clearing every text field first drops the numbering labels set above, so only
            // "Goods" reaches this row.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            z1 = "Goods";

            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 2500, 5000, 7500, 10000, 12500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Blanking again removes "Goods" from z1; without it, an empty Goods block would show
            // "Goods" in its first data cell instead of a blank row.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            dt = null;
            // The filter is set on the shared DefaultView of dtSoft_data, so it replaces any
            // filter already there and stays in force for later users of that view; ty 'G' picks
            // the goods rows.
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.ttxliab.tottx_det' and ty='G'";

            // ToTable copies the rows that pass the filter into a new DataTable, so dt is a
            // snapshot that later filter changes do not alter.
            dt = dtSoft_data.DefaultView.ToTable();

            // With no matching rows the loop is skipped and the else branch prints one row of the
            // blanked fields, so the block still shows one empty bordered row under its label.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each cell is the column value's ToString. A DBNull gives an empty cell, and
                    // numbers appear as stored, with no rounding or currency formatting. Two Goods
                    // rows for two months, for example, give two grid rows.
                    z1 = dt.Rows[i]["mon"].ToString();
                    z2 = dt.Rows[i]["txval"].ToString();
                    z3 = dt.Rows[i]["iamt"].ToString();
                    z4 = dt.Rows[i]["camt"].ToString();
                    z5 = dt.Rows[i]["samt"].ToString();
                    z6 = dt.Rows[i]["cess"].ToString();

                    // z1 to z6 are all overwritten for every row, so each printed row holds only
                    // that row's values.
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
                }
            }
            else
            {
                // Here z1 to z6 are still empty from the clearing above, giving a row of six blank
                // cells.
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
            }

            // The Goods grid is closed so the single-column Services label can follow.
            mrtf.EndTable();

            iRCount = 0;
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Same pattern as the Goods block: clear every field, then set the Services label.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            z1 = "Services";

            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 2500, 5000, 7500, 10000, 12500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Cleared again so an empty Services block prints blanks rather than the label.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            dt = null;
            // Services rows of the same detail type. This filter replaces the Goods filter and is
            // still set on dtSoft_data when the method returns.
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.ttxliab.tottx_det' and ty='S'";

            dt = dtSoft_data.DefaultView.ToTable();

            // As in the Goods block, no matches leads to one blank row through the else branch.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z1 = dt.Rows[i]["mon"].ToString();
                    z2 = dt.Rows[i]["txval"].ToString();
                    z3 = dt.Rows[i]["iamt"].ToString();
                    z4 = dt.Rows[i]["camt"].ToString();
                    z5 = dt.Rows[i]["samt"].ToString();
                    z6 = dt.Rows[i]["cess"].ToString();

                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
            }

            // Closing the last grid before the paragraph break keeps the next section out of this
            // table.
            mrtf.EndTable();

            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints heading 7 and section 7.1. The output is a banner, then a seven-column grid
        /// (state, tax rate, value, IGST, IGST credit, cess, cess credit), then four labelled
        /// blocks for ty GI, CG, S and N of detail_type 'isup.inter.in_det'. Each block repeats the
        /// clear, label, filter and print sequence of PrintPoint6_7. The last filter applied (ty N)
        /// is left on dtSoft_data's default view.
        /// </summary>
        private void PrintPoint7_1(RTF mrtf, DataTable tbl)
        {
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // This banner has three rows; the first carries the parent heading 7 with an empty
            // note cell.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "7", "\\B", "\\L", "\\B", "Inward supplies", "");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "7.1", "\\B", "\\L", "\\B", "Inter-State supplies received", "(Auto populated from GSTR-2)");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            // The grid switches to 9 point, as in section 6.7.
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // Borders stay on for the rest of this method.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // Seven columns; the same array is reused for every data grid below so the values sit
            // under their headings.
            rtfFunc.DefineArray(ref colwidth, 2000, 5000, 7000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The rate heading puts Environment.NewLine inside one cell's text rather than using a
            // second header row.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "State", "Rate of Tax" + System.Environment.NewLine + "(Rate wise-Including Nil, exempt and Non GST)", "Value", "IGST", "ITC of IGST available in the current month", "CESS", "ITC of CESS available in the current month");

            // Numbering labels; the row passes z1 to z7, one per column.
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

            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);

            mrtf.EndTable();

            // The single-column label table needs the seven-column grid closed first.
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Clearing drops the numbering labels so only the category name reaches the label row.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            z1 = "Goods_Inputs";

            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 2000, 5000, 7000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Clearing removes the label text, so an empty block prints seven blank cells and not
            // "Goods_Inputs".
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            dt = null;
            // ty 'GI' selects this block. The labels Goods_Inputs, Capital Goods, Services and
            // None are matched in turn with the filters GI, CG, S and N.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.inter.in_det' and ty='GI'";

            dt = dtSoft_data.DefaultView.ToTable();

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Seven fields per row, read from state_nm, txrt, txval, iamt, itc_i, cess and
                    // itc_cs; the DataRow indexer throws if any of these column names is missing
                    // from dtSoft_data.
                    z1 = dt.Rows[i]["state_nm"].ToString();
                    z2 = dt.Rows[i]["txrt"].ToString();
                    z3 = dt.Rows[i]["txval"].ToString();
                    z4 = dt.Rows[i]["iamt"].ToString();
                    z5 = dt.Rows[i]["itc_i"].ToString();
                    z6 = dt.Rows[i]["cess"].ToString();
                    z7 = dt.Rows[i]["itc_cs"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                }
            }
            else
            {
                // No matching rows: one row of seven empty cells keeps the block visible under its
                // label.
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);

            }

            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // Label for the ty CG block that follows.
            z1 = "Capital Goods";

            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 2000, 5000, 7000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Blanked so the label is not carried into an empty CG block.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            dt = null;
            // Setting a new filter and calling ToTable again rebuilds dt, discarding the GI
            // snapshot.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.inter.in_det' and ty='CG'";

            dt = dtSoft_data.DefaultView.ToTable();

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z1 = dt.Rows[i]["state_nm"].ToString();
                    z2 = dt.Rows[i]["txrt"].ToString();
                    z3 = dt.Rows[i]["txval"].ToString();
                    z4 = dt.Rows[i]["iamt"].ToString();
                    z5 = dt.Rows[i]["itc_i"].ToString();
                    z6 = dt.Rows[i]["cess"].ToString();
                    z7 = dt.Rows[i]["itc_cs"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                }
            }
            else
            {
                // Empty CG block: one blank row.
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);

            }

            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // Label for the ty S block.
            z1 = "Services";

            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 2000, 5000, 7000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Blanked so an empty S block prints no label text.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            dt = null;
            // Services inward rows; replaces the CG filter on the shared view.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.inter.in_det' and ty='S'";
            dt = dtSoft_data.DefaultView.ToTable();

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z1 = dt.Rows[i]["state_nm"].ToString();
                    z2 = dt.Rows[i]["txrt"].ToString();
                    z3 = dt.Rows[i]["txval"].ToString();
                    z4 = dt.Rows[i]["iamt"].ToString();
                    z5 = dt.Rows[i]["itc_i"].ToString();
                    z6 = dt.Rows[i]["cess"].ToString();
                    z7 = dt.Rows[i]["itc_cs"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                }
            }
            else
            {
                // Empty S block: one blank row.
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
            }

            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // Label for the ty N block.
            z1 = "None";

            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 2000, 5000, 7000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Blanked so an empty N block prints no label text.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            dt = null;
            // ty 'N' is the last filter applied in this method, so this filter is the one left on
            // dtSoft_data's default view afterwards.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.inter.in_det' and ty='N'";
            dt = dtSoft_data.DefaultView.ToTable();

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z1 = dt.Rows[i]["state_nm"].ToString();
                    z2 = dt.Rows[i]["txrt"].ToString();
                    z3 = dt.Rows[i]["txval"].ToString();
                    z4 = dt.Rows[i]["iamt"].ToString();
                    z5 = dt.Rows[i]["itc_i"].ToString();
                    z6 = dt.Rows[i]["cess"].ToString();
                    z7 = dt.Rows[i]["itc_cs"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                }
            }
            else
            {
                // Empty N block: one blank row.
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);

            }

            mrtf.EndTable();

            // A paragraph break separates section 7.1 from whatever is written next.
            mrtf.NewParaGraph();
        }
    }
}
