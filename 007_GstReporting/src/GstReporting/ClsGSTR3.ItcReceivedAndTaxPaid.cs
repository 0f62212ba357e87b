/*
 * Writes two report sections into an RTF document, section 10 (ITC received during the month) and
 * Part B section 11 (tax, interest, late fee and penalty paid). Both methods drive class-level
 * state shared across the partial class: border flags, `colwidth`, `TopLineDisplay`, the font
 * fields and the scratch cell strings `z1`..`z21`. Each table is built the same way: set that
 * state, call `AddTable`, make one `PrintInTable` call per row, then `EndTable`. Headings are
 * stacked as separate tables whose cell edges line up, so one heading cell sits above the narrower
 * cells that divide it. Section 10 reads its amounts from `dtSoft_data` through its `DefaultView`
 * filter, while the section 11 rows print labels with blank cells.
 */
using System.Data;
using ICSharpCode.SharpZipLib;
using RTFDoc;
using System.Security.Cryptography;

namespace GstReporting
{
    public partial class ClsGSTR3
    {
		/// <summary>
		/// Builds section 10 as five RTF tables. The first two are a borderless title block and the
		/// main heading row. A sub-heading splits every tax column into Rate and Amt. The last
		/// table holds the column-number row and one block for each of the four input categories
		/// filtered out of `dtSoft_data`.
		/// </summary>
		void PrintPoint10(RTF mrtf, DataTable tbl)
		{
            // Font settings live in shared fields that earlier sections may have changed, so this
            // method sets size and bold itself before writing anything.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            
            // All borders are off so the section number, title and "(figures in Rs)" note print as
            // plain text laid out in cells.
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            
            // The values rise from left to right and the last one is 15000, which every table in
            // this section ends on. That shared right edge lets the stacked tables line up.
            rtfFunc.DefineArray(ref colwidth, 500, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "10.", "\\B", "\\L", "\\B", "ITC received during the month", "\\R", "\\B", "");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // Top, left and right borders are set but the bottom is left off, so this heading row
            // stays open toward the sub-heading table printed beneath it.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // There are five headings on edges 3000 apart: Description 0–3000, then IGST, CGST,
            // SGST and CESS. Each tax heading is split by the next table.
            rtfFunc.DefineArray(ref colwidth, 3000, 6000, 9000, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Description", "IGST", "CGST", "SGST","CESS");
            mrtf.EndTable();
            LeftBorder = RightBorder = true;
            TopBorder = BottomBorder = false;
            // Cells 2 to 9 are listed here, which is every Rate and Amt cell but not the first
            // cell. The first cell continues the undivided Description heading above.
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 6, 7, 8, 9);
            // Each tax heading is split at its midpoint into Rate and Amt. For example, IGST at
            // 3000–6000 becomes Rate 3000–4500 and Amt 4500–6000, and CESS at 12000–15000 becomes
            // 12000–13500 and 13500–15000.
            rtfFunc.DefineArray(ref colwidth, 3000, 4500, 6000, 7500, 9000, 10500, 12000, 13500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt");
            mrtf.EndTable();
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // The list is reset to a single 0 because `TopLineDisplay` is a shared field. Without
            // the reset, the column list from the sub-heading would carry into this fully bordered
            // table.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 3000, 4500, 6000, 7500, 9000, 10500, 12000, 13500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)";
            z2 = "(2)";
            z3 = "(3)";
            z4 = "(4)";
            z5 = "(5)";
            z6 = "(6)";
            z7 = "(7)";
            z8 = "(8)";
            z9 = "(9)";
            // Only `z1`..`z9` are passed below, to match the nine widths. The remaining scratch
            // fields are still cleared so no value from an earlier section stays in them.
            z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9);

            z1 = "Goods-Inputs";
            // The amount cells are cleared before filtering for a reason. When no row matches, the
            // placeholder row should carry only the category label and not amounts left over from
            // the previous block.
            z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            dt = null;
            // The filter depends on `dtSoft_data` having `detail_type` and `ty` columns. If either
            // is missing, the filter expression throws an exception.
            dtSoft_data.DefaultView.RowFilter = "detail_type='itc_cr.itc_det' and ty='GI'";
            // `ToTable` copies the matching rows into a new table, so resetting `RowFilter` for
            // the next category does not change `dt` while it is being read.
            dt = dtSoft_data.DefaultView.ToTable();
            // If there are no matching rows, one row with just the label is printed, so every
            // category appears in the report even with no data. If there are several matches, each
            // prints its own row and the label repeats. For example, two `'GI'` rows give two
            // "Goods-Inputs" lines.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The eight columns fill cells 2 to 9 by position, so they line up with the
                    // Rate/Amt pairs under IGST, CGST, SGST and CESS in that order. Values print
                    // as `ToString` gives them, with no number formatting. A `DBNull` value prints
                    // as an empty cell, and a missing column name throws.
                    z2 = dt.Rows[i]["irt"].ToString();
                    z3 = dt.Rows[i]["itx"].ToString();
                    z4 = dt.Rows[i]["crt"].ToString();
                    z5 = dt.Rows[i]["ctx"].ToString();
                    z6 = dt.Rows[i]["srt"].ToString();
                    z7 = dt.Rows[i]["stx"].ToString();
                    z8 = dt.Rows[i]["csrt"].ToString();
                    z9 = dt.Rows[i]["cstx"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9);
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9);
            }

            // This block follows the same pattern as Goods-Inputs, with `ty` code `'CG'`. It is
            // printed into the same open table, so the rows continue the grid without a new
            // heading.
            z1 = "Capital Goods";
            z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            dt = null;
            dtSoft_data.DefaultView.RowFilter = "detail_type='itc_cr.itc_det' and ty='CG'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z2 = dt.Rows[i]["irt"].ToString();
                    z3 = dt.Rows[i]["itx"].ToString();
                    z4 = dt.Rows[i]["crt"].ToString();
                    z5 = dt.Rows[i]["ctx"].ToString();
                    z6 = dt.Rows[i]["srt"].ToString();
                    z7 = dt.Rows[i]["stx"].ToString();
                    z8 = dt.Rows[i]["csrt"].ToString();
                    z9 = dt.Rows[i]["cstx"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9);
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9);
            }

            // Services rows come from `ty` code `'S'` and follow the same reset-filter-print steps
            // as the blocks above.
            z1 = "Services";
            z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            dt = null;
            dtSoft_data.DefaultView.RowFilter = "detail_type='itc_cr.itc_det' and ty='S'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z2 = dt.Rows[i]["irt"].ToString();
                    z3 = dt.Rows[i]["itx"].ToString();
                    z4 = dt.Rows[i]["crt"].ToString();
                    z5 = dt.Rows[i]["ctx"].ToString();
                    z6 = dt.Rows[i]["srt"].ToString();
                    z7 = dt.Rows[i]["stx"].ToString();
                    z8 = dt.Rows[i]["csrt"].ToString();
                    z9 = dt.Rows[i]["cstx"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9);
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9);
            }

            z1 = "None";
            z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            dt = null;
            // After this method returns, `dtSoft_data.DefaultView` keeps the `'N'` filter. Any
            // later code that reads the default view sees only these rows unless it sets its own
            // filter.
            dtSoft_data.DefaultView.RowFilter = "detail_type='itc_cr.itc_det' and ty='N'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z2 = dt.Rows[i]["irt"].ToString();
                    z3 = dt.Rows[i]["itx"].ToString();
                    z4 = dt.Rows[i]["crt"].ToString();
                    z5 = dt.Rows[i]["ctx"].ToString();
                    z6 = dt.Rows[i]["srt"].ToString();
                    z7 = dt.Rows[i]["stx"].ToString();
                    z8 = dt.Rows[i]["csrt"].ToString();
                    z9 = dt.Rows[i]["cstx"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9);
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9);
            }

            // This one call closes the table that was opened for the column-number row. That table
            // holds the numbered row and all four category blocks.
            mrtf.EndTable();
            mrtf.NewParaGraph();
		}

        /// <summary>
        /// Writes the centred "Part B" heading and then section 11 in two parts. Part (a) lists
        /// IGST, CGST and SGST against tax payable and the debits from the cash and credit ledgers.
        /// Part (b) lists interest, late fee and other charges against payable amounts and
        /// cash-ledger debits. No data is read here, so each row prints its serial number and label
        /// with the other cells blank.
        /// </summary>
        void PrintPoint11(RTF mrtf, DataTable tbl)
        {
            fontbold = true;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The heading is centred in bold at size 11. Alignment, size and bold are then set
            // back to left, regular, size 10, because they stay in effect for everything written
            // after this.
            mrtf.Alignment("C");
            TypeText = "Part B";
            mrtf.TypeText(ref TypeText);
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.Alignment("L");
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            // The title block has two cells, a 500-wide number cell and a title cell running to
            // 15000. That keeps the number in line with the S.No. column of the tables below.
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "11.", "\\B", "\\L", "\\B", "Tax, interest, late fee and penalty paid (auto-populated from cash and ITC ledger)");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            TypeText = "Part (a)";
            mrtf.TypeText(ref TypeText);
            mrtf.NewParaGraph();
            // The bottom border is left off so the part (a) headings stay open toward the
            // sub-heading table that divides them.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;

            // The edges are S.No. 0–500, Description 500–1500, Tax payable 1500–3000, Cash Ledger
            // 3000–9500 and Credit Ledger 9500–15000.
            rtfFunc.DefineArray(ref colwidth, 500, 1500, 3000, 9500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "S.No.", "Description", "Tax payable", "Debit entry in Cash Ledger", "Debit entry in Credit Ledger");
            mrtf.EndTable();
            // Because of the second assignment, `BottomBorder` and `TopBorder` both end up false,
            // leaving only the left and right borders set for the sub-heading.
            LeftBorder = RightBorder = BottomBorder = true;
            BottomBorder = TopBorder = false;
            // Cells 4 to 11 are the eight cells that divide the two ledger headings. Cells 1 to 3
            // are left out because they continue the undivided S.No., Description and Tax payable
            // headings above.
            rtfFunc.DefineArray(ref TopLineDisplay, 4, 5, 6, 7, 8, 9, 10, 11);
            // Each ledger heading is split into four cells. For example, Cash Ledger at 3000–9500
            // divides at 5000, 6500, 8000 and 9500 into Debit no., IGST Paid, CGST Paid and SGST
            // Paid. Credit Ledger at 9500–15000 divides at 11000, 12500, 14000 and 15000.
            rtfFunc.DefineArray(ref colwidth, 500, 1500, 3000, 5000, 6500, 8000, 9500, 11000, 12500, 14000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "Debit no.", "IGST Paid", "CGST Paid", "SGST Paid", "Debit no.", "IGST Paid", "CGST Paid", "SGST Paid");
            mrtf.EndTable();
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;

            // `TopLineDisplay` is cleared to 0 before the bordered body table so the sub-heading's
            // list does not carry over.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            // `colwidth` is not redefined here, so the body reuses the eleven widths from the
            // sub-heading and its columns line up under it.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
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
            z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);

            z1 = "1.";
            z2 = "IGST";
            z3  = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // These rows pass `"\\L"` as the first argument where the heading and number rows pass
            // `"\\C"`. Every cell after the label is empty.
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);

            z1 = "2.";
            z2 = "CGST";
            z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);

            z1 = "3.";
            z2 = "SGST";
            z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);

            mrtf.EndTable();
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            TypeText = "Part (b)";
            mrtf.TypeText(ref TypeText);
            mrtf.NewParaGraph();
            // Part (b) uses the same three-step stacking as part (a): an open-bottomed heading, a
            // sub-heading, then a fully bordered body.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;

            // Part (b) ends at 13500 rather than 15000. Payable spans 3000–7500 and Cash Ledger
            // spans 7500–13500.
            rtfFunc.DefineArray(ref colwidth, 500, 3000, 7500, 13500);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "S.No.", "Description", "Payable", "Debit entry in Cash Ledger");
            mrtf.EndTable();
            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // Cells 3 to 9 are the seven cells that divide Payable and Cash Ledger. S.No. and
            // Description carry on from the heading above.
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5, 6, 7, 8, 9);
            // Payable is divided at 4500, 6000 and 7500 into IGST, CGST and SGST. Cash Ledger is
            // divided at 9000, 10500, 12000 and 13500 into Debit no. and the three paid columns.
            rtfFunc.DefineArray(ref colwidth, 500, 3000, 4500, 6000, 7500, 9000, 10500, 12000, 13500);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "IGST", "CGST", "SGST", "Debit no.", "IGST Paid", "CGST Paid", "SGST Paid");
            mrtf.EndTable();
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;

            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            // `colwidth` still holds the nine part (b) sub-heading widths, so the body table
            // matches them.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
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
            z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // Only nine cells are passed, to match the nine widths, so the `"(10)"` and `"(11)"`
            // labels set above are not printed in part (b).
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9);

            z1 = "4.";
            z2 = "Interest";
            z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // The interest row, like the late fee and others rows after it, prints as a template
            // with blank amount cells.
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9);

            z1 = "5.";
            z2 = "Late fee";
            z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9);

            z1 = "6.";
            z2 = "Others (Please Specify)";
            z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9);

            // This closes the part (b) body table. The paragraph break after it separates section
            // 11 from whatever is written next.
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }  



    }
}
