/*
 * Renders section 7.5 of the GSTR-3 RTF report, the tax liability on inward supplies taxed under
 * reverse charge, as a caption, a numbered column header and then separate Goods and Services
 * blocks. PrintPoint7_5 builds six tables in turn, closing each with EndTable before the next
 * AddTable. It works entirely through instance state of the partial class: font and border flags,
 * colwidth, the z1..z21 scratch strings, dt and the long list of AddTable layout options. Each
 * table sets the border flags and widths it needs just before AddTable, so later tables inherit
 * whatever was set last. Data rows come from dtSoft_data, filtered by detail type and by the ty
 * code.
 */
namespace GstReporting
{
    #region NameSpaces

    using ImportExportLibrary;
    using NativeExcel;
    using Newtonsoft.Json;
    using RTFDoc;
    using System.Data;
    using System.Data.SqlClient;
    using System.Drawing.Printing;
    using System.Web;
    #endregion NameSpaces


    /// <summary>
    /// Used for Creat GSTR-3 file in RTF Format
    /// </summary>
    public partial class ClsGSTR3
    {
        #region RTF Functions

        /// <summary>
        /// Writes the whole 7.5 block into mrtf at its current position; the rows are read from the
        /// dtSoft_data field, not from tbl.
        /// </summary>
        private void PrintPoint7_5(RTFDoc.RTF mrtf, System.Data.DataTable tbl)
        {
            // Caption text is regular weight at size 10; fontsize and fb are passed by reference
            // to FontSize together.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // The caption table is drawn with no cell borders.
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            // Three caption columns whose last boundary is 15000, the same right edge as every
            // later table, so the section lines up.
            rtfFunc.DefineArray(ref colwidth, 500, 12000, 15000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
               ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                 ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Arguments starting with a backslash act as alignment or bold markers for the text
            // after them, so this row prints a bold "7.5" followed by the left-aligned bold title
            // and the source note.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "7.5", "\\B", "\\L", "\\B", "Total Tax liability on inward supplies on reverse charge",
                 "(Auto populated from GSTR-2)");

            // Second caption row leaves the first cells empty and right-aligns the units note.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "\\R", "(figures in Rs)");

            mrtf.EndTable();

            // Separates the borderless caption from the bordered grid that follows.
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // Every table from here to the end is bordered, because nothing turns these flags off
            // again in this method.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;

            // Six equal columns 2500 wide, matching the Month, Value, IGST, CGST, SGST and CESS
            // headings below.
            rtfFunc.DefineArray(ref colwidth, 2500, 5000, 7500, 10000, 12500, 15000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
              ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
               ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "Month", "Value", "IGST", "CGST", "SGST", "CESS");

            // Only z1..z6 reach the row printed next, giving column numbers (1) to (6) under the
            // headings.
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
            z18 = "";
            z19 = "";
            z20 = "";
            z21 = "";


            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);

            mrtf.EndTable();

            //GOODS

            rtfFunc.DefineArray(ref colwidth, 15000);

            // A single full-width cell holds the group label above the goods rows.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
     ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
      ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
       ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            // Clears the scratch strings so no text from the numbering row carries into the label
            // row.
            z1 = "";
            z2 = "";
            z3 = "";
            z4 = "";
            z5 = "";
            z6 = "";
            z7 = "";
            z8 = "";
            z9 = "";
            z10 = "";
            z11 = "";
            z12 = "";
            z13 = "";
            z14 = "";
            z15 = "";
            z16 = "";
            z17 = "";
            z18 = "";
            z19 = "";
            z20 = "";
            z21 = "";

            z1 = "Goods";

            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);

            mrtf.EndTable();



            rtfFunc.DefineArray(ref colwidth, 2500, 5000, 7500, 10000, 12500, 15000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
     ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
      ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
       ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Cleared again so that, if no goods rows match, the fallback row prints six empty
            // cells.
            z1 = "";
            z2 = "";
            z3 = "";
            z4 = "";
            z5 = "";
            z6 = "";
            z7 = "";
            z8 = "";
            z9 = "";
            z10 = "";
            z11 = "";
            z12 = "";
            z13 = "";
            z14 = "";
            z15 = "";
            z16 = "";
            z17 = "";
            z18 = "";
            z19 = "";
            z20 = "";
            z21 = "";

            dt = null;
            // RowFilter is set on the shared DefaultView and stays there after this call; ToTable
            // copies only matching rows, for example a row with detail_type
            // 'isup.tx_liab.txliab_det' and ty 'G'.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.tx_liab.txliab_det' and ty='G'";
            dt = dtSoft_data.DefaultView.ToTable();

            // With matches, one table row is printed per goods row, in the view's order.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Values are printed exactly as ToString gives them, with no number
                    // formatting; a DBNull cell prints as an empty string.
                    z1 = dt.Rows[i]["mon"].ToString();
                    z2 = dt.Rows[i]["val"].ToString();
                    z3 = dt.Rows[i]["iamt"].ToString();
                    z4 = dt.Rows[i]["camt"].ToString();
                    z5 = dt.Rows[i]["samt"].ToString();
                    z6 = dt.Rows[i]["csamt"].ToString();

                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
                }

            }
            else
            {
                // No goods rows: one blank bordered row keeps the Goods block visible in the grid.
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
            }


            // Closes the goods grid before the Services label table starts.
            mrtf.EndTable();

            //SERVICES

            rtfFunc.DefineArray(ref colwidth, 15000);

            // Same single-cell label layout as for Goods.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
     ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
      ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
       ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            // Clears the values left by the last goods row so they do not appear on the Services
            // label.
            z1 = "";
            z2 = "";
            z3 = "";
            z4 = "";
            z5 = "";
            z6 = "";
            z7 = "";
            z8 = "";
            z9 = "";
            z10 = "";
            z11 = "";
            z12 = "";
            z13 = "";
            z14 = "";
            z15 = "";
            z16 = "";
            z17 = "";
            z18 = "";
            z19 = "";
            z20 = "";
            z21 = "";

            z1 = "Services";

            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);

            mrtf.EndTable();



            rtfFunc.DefineArray(ref colwidth, 2500, 5000, 7500, 10000, 12500, 15000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
               ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                 ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Cleared again so that, if no services rows match, the fallback row is blank.
            z1 = "";
            z2 = "";
            z3 = "";
            z4 = "";
            z5 = "";
            z6 = "";
            z7 = "";
            z8 = "";
            z9 = "";
            z10 = "";
            z11 = "";
            z12 = "";
            z13 = "";
            z14 = "";
            z15 = "";
            z16 = "";
            z17 = "";
            z18 = "";
            z19 = "";
            z20 = "";
            z21 = "";

            dt = null;
            // Replaces the goods filter on the same view, now selecting ty 'S'.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.tx_liab.txliab_det' and ty='S'";
            dt = dtSoft_data.DefaultView.ToTable();

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z1 = dt.Rows[i]["mon"].ToString();
                    z2 = dt.Rows[i]["val"].ToString();
                    z3 = dt.Rows[i]["iamt"].ToString();
                    z4 = dt.Rows[i]["camt"].ToString();
                    z5 = dt.Rows[i]["samt"].ToString();
                    z6 = dt.Rows[i]["csamt"].ToString();

                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
                }

            }
            else
            {
                // No services rows: one blank bordered row keeps the Services block visible.
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
            }


            mrtf.EndTable();

            // Ends with a new paragraph so the next section does not run into the last table.
            mrtf.NewParaGraph();
        }

        #endregion RTF Functions

    }
}
