/*
 * Renders sections 6.2, 6.3 and 6.4 of a GSTR-3 style report into an RTF document, one method per
 * section. Each method writes a borderless title table, then a bordered grid of headings and
 * column numbers, then a Goods block and a Services block of data rows. The rows come from the
 * shared dtSoft_data table: each block sets a RowFilter on its default view by detail_type and by
 * ty ('G' or 'S'), copies the matching rows out with ToTable, and prints five values per row. All
 * layout and text state (font, borders, colwidth, z1–z21, dt) lives in class fields that the
 * methods overwrite as they go, so each setting must be assigned before the AddTable or font call
 * that takes it by ref. A block with no matching rows still prints one empty row.
 */
using System;
using System.Data;
using RTFDoc;

namespace GstReporting
{
    public partial class ClsGSTR3
    {
        /// <summary>
        /// Writes section 6.2 for goods and services rows whose detail_type is
        /// 'osup.intra.intra_det', with columns rate, value, CGST, SGST and CESS read from tx_r,
        /// txval, camt, samt and cess. Its rows come only from dtSoft_data. When it returns, that
        /// table's default view is still filtered on the services rows, so later code that reads
        /// dtSoft_data.DefaultView sees that filter unless it sets its own.
        /// </summary>
        private void PrintPoint6_2(RTFDoc.RTF mrtf, DataTable tbl)
        {
            // FontSize and FontBold take these fields by ref, so the values must be assigned
            // before the calls; the title block uses size 10, not bold.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);

            // With all borders off, the title lines print as plain text laid out in columns. The
            // flags are fields and stay off until they are set again.
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            // Three columns hold the section number, the title and the source note. Every layout
            // in this file ends at 15000, the same value used by the single-column label rows, so
            // the titles, the grids and the Goods/Services labels share one right edge.
            rtfFunc.DefineArray(ref colwidth, 500, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Cell texts follow the alignment argument, with backslash markers among them; this
            // row puts the section number, its title and the source note into the three columns.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "6.2", "\\B", "\\L", "\\B", "Intra-State Supplies to Registered Taxable Persons", "(Auto populated from GSTR-1)");
            // The second title row leaves the first two cells empty, so the currency note appears
            // only in the last column.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            // The data grid uses a smaller font and all four borders. These settings stay in force
            // for every table opened later in the method.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;


            // This is the five-column grid for rate, value, CGST, SGST and CESS. The same array is
            // defined again before each data table below, because the label rows in between switch
            // colwidth to a single column.
            rtfFunc.DefineArray(ref colwidth, 6000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Environment.NewLine puts the rate explanation on a second line inside the first
            // heading cell.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Rate of Tax" + Environment.NewLine + "(Rate wise-Including Nil, exempt and Non GST)", "Value", "CGST", "SGST", "CESS");

            // z1–z17 receive column numbers, but only z1–z5 are passed on, which gives the
            // numbered row (1) to (5) under the five headings.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)";
            z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)"; z16 = "(16)"; z17 = "(17)"; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
            mrtf.EndTable();

            // A single full-width row carries the Goods label between the heading grid and the
            // goods rows.
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The z fields are cleared first so none of the column numbers from the row above
            // stays in them; only z1 is then set, to the label.
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = "";
            z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            z1 = "Goods";
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 6000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Clearing z1–z5 here is what makes the else branch below print an empty row when no
            // goods rows match.
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = "";
            z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            dt = null;
            // The filter is set on the shared default view of dtSoft_data, and ToTable copies only
            // the matching rows into a new table held in dt. The filter stays on the view after
            // this.
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.intra.intra_det' and ty='G'";
            dt = dtSoft_data.DefaultView.ToTable();

           
                // When rows match, one grid row is printed for each of them, in the order of the
                // view. When none match, a single row of the cleared z values keeps the Goods
                // block in place as a blank line.
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // ToString returns the stored value as text with no number formatting, and
                        // an empty string for a DBNull cell. For example, a row with tx_r 18,
                        // txval 1000, camt 90, samt 90 and cess 0 prints as 18 | 1000 | 90 | 90 |
                        // 0.
                        z1 = dt.Rows[i]["tx_r"].ToString();
                        z2 = dt.Rows[i]["txval"].ToString();
                        z3 = dt.Rows[i]["camt"].ToString();
                        z4 = dt.Rows[i]["samt"].ToString();
                        z5 = dt.Rows[i]["cess"].ToString();
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
                    }
                }
                else
                {
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
                }
          
            mrtf.EndTable();
            iRCount = 0;

            // The Services label row uses the same one-column layout as the Goods label.
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = "";
            z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            z1 = "Services";
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 6000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // These fields are cleared again because the last goods row left its values in z1–z5;
            // without this, an empty services block would repeat that goods row instead of
            // printing a blank one.
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = "";
            z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            dt = null;
            // This is the same filter with ty='S', and it replaces the goods filter on the shared
            // view.
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.intra.intra_det' and ty='S'";
            dt = dtSoft_data.DefaultView.ToTable();

           
                // Same branch as the goods block: one grid row per match, or one blank row when
                // the services table is empty.
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        z1 = dt.Rows[i]["tx_r"].ToString();
                        z2 = dt.Rows[i]["txval"].ToString();
                        z3 = dt.Rows[i]["camt"].ToString();
                        z4 = dt.Rows[i]["samt"].ToString();
                        z5 = dt.Rows[i]["cess"].ToString();
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
                    }
                }
                else
                {
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
                }
            mrtf.EndTable();
            // The paragraph break separates this section from whatever is printed after it.
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Writes section 6.3 for inter-state supplies to consumers. It follows the pattern of 6.2,
        /// but adds an explanatory line under the title and uses a different grid: state code,
        /// rate, value, IGST and CESS, read from state_cd, tx_r, txval, iamt and cess for rows
        /// whose detail_type is 'osup.inter_c.interc_det'.
        /// </summary>
        private void PrintPoint6_3(RTFDoc.RTF mrtf, DataTable tbl)
        {
            fontbold = false;
            fontsize = "10";

            mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);

            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Only the title row is printed here; the currency note row comes after the
            // explanatory text, in a separate table.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "6.3", "\\B", "\\L", "\\B", "Inter-State Supplies to Consumers", "(Auto populated from GSTR-1)");
            mrtf.EndTable();

            fontbold = false;
            // Size 8 applies to the explanatory line and is still in force when the "(figures in
            // Rs)" row prints, until size 9 is set for the grid.
            fontsize = "8";
            mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            TypeText = "(including unregistered Government Departments / persons dealing in exempted / NIL rated/ non GST goods or services )";
            // TypeText takes its text by ref, so the text is placed in a field first. It prints
            // outside any table, between the title table and the note table.
            mrtf.TypeText(ref TypeText);
            mrtf.NewParaGraph();

            // No DefineArray call comes before this AddTable, so it reuses the three-column
            // colwidth from the title table, and the borders are still off.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;

            // The first column is narrow and holds the state code; rate, value, IGST and CESS
            // follow. This array is defined again before each data table because the label rows
            // replace it.
            rtfFunc.DefineArray(ref colwidth, 700, 6000, 9000, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // There are five heading texts for five columns, with the state code first and no
            // CGST/SGST pair, since this grid carries a single IGST column.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "State Code", "Rate of Tax" + Environment.NewLine + "(Rate wise-Including Nil, exempt and Non GST)", "Value", "IGST", "CESS");

            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)";
            z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)"; z16 = "(16)"; z17 = "(17)"; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            // Only z1–z5 are printed, numbering the five columns (1) to (5).
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);

            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = "";
            z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            // The Goods label goes in its own one-column row, as in the other sections.
            z1 = "Goods";
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 700, 6000, 9000, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Cleared so that an empty goods block prints a blank row rather than the column
            // numbers.
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = "";
            z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            dt = null;
            // This selects the goods rows for consumers in other states. Only rows whose
            // detail_type and ty equal these values are copied into dt.
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.inter_c.interc_det' and ty='G'";
            dt = dtSoft_data.DefaultView.ToTable();

           
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The state code comes first here, so the column order differs from 6.2
                        // and 6.4. For example, a row with state_cd 27, tx_r 12, txval 500, iamt
                        // 60 and cess 0 prints as 27 | 12 | 500 | 60 | 0.
                        z1 = dt.Rows[i]["state_cd"].ToString();
                        z2 = dt.Rows[i]["tx_r"].ToString();
                        z3 = dt.Rows[i]["txval"].ToString();
                        z4 = dt.Rows[i]["iamt"].ToString();
                        z5 = dt.Rows[i]["cess"].ToString();
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
                    }
                }
                else
                {
                    // With no matches, this prints one empty row of five cells.
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
                }

            mrtf.EndTable();
            iRCount = 0;

            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = "";
            z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            z1 = "Services";
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 700, 6000, 9000, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Cleared again so that an empty services block prints a blank row and not the last
            // goods row.
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = "";
            z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            dt = null;
            // The services filter replaces the goods filter on the shared view and remains set
            // when the method returns.
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.inter_c.interc_det' and ty='S'";
            dt = dtSoft_data.DefaultView.ToTable();

           
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The fields are read in the same order as in the goods loop above, so
                        // both blocks line up under the same five headings.
                        z1 = dt.Rows[i]["state_cd"].ToString();
                        z2 = dt.Rows[i]["tx_r"].ToString();
                        z3 = dt.Rows[i]["txval"].ToString();
                        z4 = dt.Rows[i]["iamt"].ToString();
                        z5 = dt.Rows[i]["cess"].ToString();
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
                    }
                }
                else
                {
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
                }
            mrtf.EndTable();
            // The paragraph break ends section 6.3 before the next section is written.
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Writes section 6.4 for intra-state supplies to consumers. It uses the layout and column
        /// order of 6.2 (rate, value, CGST, SGST, CESS), but reads rows whose detail_type is
        /// 'osup.intra_c.intrac_det'.
        /// </summary>
        private void PrintPoint6_4(RTFDoc.RTF mrtf, DataTable tbl)
        {
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);

            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The title row and the currency note row share one borderless three-column table, as
            // in 6.2.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "6.4", "\\B", "\\L", "\\B", "Intra-State Supplies to Consumers", "(Auto populated from GSTR-1)");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;


            // This five-column grid matches 6.2 and is defined again before each data table below,
            // because the label rows switch colwidth to one column.
            rtfFunc.DefineArray(ref colwidth, 6000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "Rate of Tax" + Environment.NewLine + "(Rate wise-Including Nil, exempt and Non GST)", "Value", "CGST", "SGST", "CESS");

            // The column numbers (1) to (5) go into z1–z5, the only fields printed on this row.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)";
            z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)"; z16 = "(16)"; z17 = "(17)"; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = "";
            z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            // The Goods label is printed in a one-column row spanning the full width.
            z1 = "Goods";
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 6000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            
            // Cleared so that the else branch below prints a blank row when no goods rows match.
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = "";
            z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            dt = null;
            // Goods rows for intra-state consumer supplies are copied from the shared view into
            // dt.
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.intra_c.intrac_det' and ty='G'";
            dt = dtSoft_data.DefaultView.ToTable();

           

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The values are printed as stored text, with CGST and SGST taken from
                        // camt and samt in that order.
                        z1 = dt.Rows[i]["tx_r"].ToString();
                        z2 = dt.Rows[i]["txval"].ToString();
                        z3 = dt.Rows[i]["camt"].ToString();
                        z4 = dt.Rows[i]["samt"].ToString();
                        z5 = dt.Rows[i]["cess"].ToString();
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
                    }
                }
                else
                {
                    // With no matches, this prints one empty row so the Goods block is not left
                    // without a line.
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
                }
          

            mrtf.EndTable();
            iRCount = 0;

            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = "";
            z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            z1 = "Services";
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 6000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Cleared because z1–z5 still hold the last goods row; an empty services block would
            // otherwise repeat it.
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = "";
            z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            dt = null;
            // This services filter is the one left on dtSoft_data.DefaultView when the method
            // returns.
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.intra_c.intrac_det' and ty='S'";
            dt = dtSoft_data.DefaultView.ToTable();

            
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The column order is the same as in the goods loop, so both blocks sit
                        // under one set of headings.
                        z1 = dt.Rows[i]["tx_r"].ToString();
                        z2 = dt.Rows[i]["txval"].ToString();
                        z3 = dt.Rows[i]["camt"].ToString();
                        z4 = dt.Rows[i]["samt"].ToString();
                        z5 = dt.Rows[i]["cess"].ToString();
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
                    }
                }
                else
                {
                    // With no services rows, this prints a single blank row.
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
                }
            mrtf.EndTable();
            // The closing paragraph break separates section 6.4 from what follows.
            mrtf.NewParaGraph();
        }
    }
}
