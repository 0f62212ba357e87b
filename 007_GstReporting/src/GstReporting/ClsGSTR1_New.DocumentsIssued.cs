/*
 * Renders sections 13 and 14 of a tax return report into an RTF document: a table of documents
 * issued during the tax period, and the header for e-commerce supplies followed by its detail
 * subsections. Every table follows the same steps: set the shared layout fields (column widths,
 * borders, line and merge arrays), call AddTable, print a row through rtfFunc.PrintInTable, then
 * call EndTable. Because the layout fields are shared, each step depends on what the previous one
 * left behind. PrintPt13 draws the section 13 heading and header rows, then funGen_13 reuses the
 * last layout to print either placeholder rows or grouped rows from data.Tables[20], followed by a
 * totals row. Printecom14 draws its header and passes data.Tables[24] and data.Tables[23] to
 * Printecom14_details.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using GSTExtLib;
using RTFDoc;
using GSTRJson;

namespace GstReporting
{
    public partial class ClsGSTR1_New : GSTR
    {
        /// <summary>
        /// Writes section 13 in four parts: a borderless two-column title, a six-column header, a
        /// seven-column subheader splitting the third column into From and To, and a numbering row.
        /// It then hands the body to funGen_13, which prints without redefining colwidth, borders
        /// or line arrays, so the seven-column, fully bordered layout set here must be the last one
        /// in place.
        /// </summary>
        private void PrintPt13(RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false; fontsize = "11"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // \cf13 and \cf0 are RTF colour controls: the number and title use colour 13 of the
            // document's colour table, then switch back to the default colour 0.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 13. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13  Documents issued during the tax period \\cf0 ");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            // Only the title uses size 11; everything after it in the section is size 9 and not
            // bold.
            fontbold = false; fontsize = "9"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            // The header row has no bottom border, so it joins the subheader row printed just
            // after it.
            LeftBorder = RightBorder = TopBorder = true; BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 1000, 6000, 10000, 12000, 14000, 16000);
            // Reset here because these arrays are shared fields, and the removals set for the
            // title table would otherwise carry over into the header tables.
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Sr. No.", "Nature of document", "Sr. No.", "Total number", "Cancelled", "Net issued");
            mrtf.EndTable();
            LeftBorder = RightBorder = BottomBorder = true; TopBorder = false;
            // One extra boundary at 8000 splits the header's third column (6000 to 10000) into the
            // From and To cells. Every other boundary matches the row above, so the columns line
            // up.
            rtfFunc.DefineArray(ref colwidth, 1000, 6000, 8000, 10000, 12000, 14000, 16000);
            // Columns 3 and 4 are the From and To cells, the only ones flagged in TopLineDisplay
            // while the top border is off.
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "From", "To", "", "", "");
            mrtf.EndTable();
            // From here all four borders stay on and TopLineDisplay is reset. This seven-column
            // layout serves the numbering row and every row funGen_13 prints.
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)";
            z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z20 = "(14)"; z21 = "(15)"; z14 = "(16)";
            z15 = "(17)"; z16 = "(18)"; z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            // Prints (1) to (7), one label under each of the seven columns.
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
            // The z fields are shared across methods, and funGen_13's empty-table path prints z3
            // to z7 without setting them, so they must be blank before the call.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            mrtf.EndTable();

            funGen_13(mrtf);

            // Clears the values from the last data row so they cannot leak into whatever prints
            // the z fields next.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints the body of section 13 using the layout left by PrintPt13, taking one of three
        /// paths: Tables[20] is absent, Tables[20] is empty, or rows are grouped by nature of
        /// document and followed by a totals row. The running sums for total number, cancelled and
        /// net issued are kept as doubles across all groups.
        /// </summary>
        private void funGen_13(RTF mrtf)
        {
            double tn = 0, cn = 0, nn = 0;

            // Index 20 exists only when the DataSet holds at least 21 tables. With 20 or fewer,
            // twelve standard document natures are printed with blank counts and no totals.
            if (data.Tables.Count <= 20)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Clearing here keeps z3 to z7 blank for all twelve placeholder rows, since only
                // z1 and z2 are set below.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "1"; z2 = "Invoices for outward supply";
                // The same marker sequence is used for every section 13 row, including the data
                // rows below, so placeholder and real rows are formatted alike.
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                z1 = "2"; z2 = "Invoices for inward supply from unregistered person";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                z1 = "3"; z2 = "Revised Invoice";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                z1 = "4"; z2 = "Debit Note";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                z1 = "5"; z2 = "Credit Note";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                z1 = "6"; z2 = "Receipt voucher";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                z1 = "7"; z2 = "Payment Voucher";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                z1 = "8"; z2 = "Refund voucher";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                z1 = "9"; z2 = "Delivery Challan for job work";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                z1 = "10"; z2 = "Delivery Challan for supply on approval";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                z1 = "11"; z2 = "Delivery Challan in case of liquid gas";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                z1 = "12"; z2 = "Delivery Challan in cases other than by way of supply (excluding at S no. 9 to 11)";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);

                mrtf.EndTable();
            }
            else
            {
                DataView dv13 = data.Tables[20].DefaultView;
                // A RowFilter left on the shared default view from an earlier use would hide rows
                // from the distinct list, so it is cleared before ToTable reads the view.
                dv13.RowFilter = "";

                // ToTable(true, ...) keeps one row per distinct (naturofdocID, naturofdocNM) pair,
                // and each pair becomes one group below.
                DataTable doc13 = dv13.ToTable(true, "naturofdocID", "naturofdocNM");

                // An empty source table falls back to the twelve placeholder rows and returns
                // before any totals. This path does not clear z3 to z7, so it relies on PrintPt13
                // having blanked them.
                if (doc13.Rows.Count <= 0)
                {

                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    z1 = "1"; z2 = "Invoices for outward supply";
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                    z1 = "2"; z2 = "Invoices for inward supply from unregistered person";
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                    z1 = "3"; z2 = "Revised Invoice";
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                    z1 = "4"; z2 = "Debit Note";
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                    z1 = "5"; z2 = "Credit Note";
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                    z1 = "6"; z2 = "Receipt voucher";
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                    z1 = "7"; z2 = "Payment Voucher";
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                    z1 = "8"; z2 = "Refund voucher";
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                    z1 = "9"; z2 = "Delivery Challan for job work";
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                    z1 = "10"; z2 = "Delivery Challan for supply on approval";
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                    z1 = "11"; z2 = "Delivery Challan in case of liquid gas";
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                    z1 = "12"; z2 = "Delivery Challan in cases other than by way of supply (excluding at S no. 9 to 11)";
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);

                    mrtf.EndTable();
                    return;
                }
                foreach (DataRow dr in doc13.Rows)
                {
                    // Narrows the view to one group. Single quotes are doubled to escape them
                    // inside the filter's string literals, so Dealer's note becomes Dealer''s
                    // note. isnull maps null columns to '', which matches the empty string
                    // ToString gives for DBNull.
                    dv13.RowFilter = string.Format("isnull(naturofdocID, '') = '{0}' and isnull(naturofdocNM,'') = '{1}'", dr["naturofdocID"].ToString().Replace("'", "''"), dr["naturofdocNM"].ToString().Replace("'", "''"));
                    for (int i = 0; i < dv13.Count; i++)
                    {
                        // This is the first row of a group with more rows after it. Columns 1 and
                        // 2 are listed for merging and MergeRowNo 1 marks the start, so the serial
                        // and nature cells open a merge.
                        if (i == 0 && i < dv13.Count - 1)
                        {
                            rtfFunc.DefineArray(ref MergeCols1, 1, 2);
                            rtfFunc.DefineArray(ref MergeCols2, 1, 2);
                            MergeRowNo = 1;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (i > 0)
                        {
                            // Each later row ends the previous one-row table and opens a new one
                            // with MergeRowNo 2, while MergeCols still hold 1 and 2. For a
                            // three-row group: i=0 opens with 1, then i=1 and i=2 each reopen with
                            // 2, and after i=2 the table is closed and the merge is reset.
                            mrtf.EndTable();

                            MergeRowNo = 2;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else
                        {
                            // A group of exactly one row, where index 0 is also the last index,
                            // opens a plain table. The merge arrays are already cleared after the
                            // previous group or still at their prior state if this is the first
                            // group.
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                        // Each data row is printed in its own table, so the AddTable settings
                        // chosen above apply to this single row.
                        DataRowView drv = dv13[i];
                        z1 = drv["naturofdocID"].ToString();
                        z2 = drv["naturofdocNM"].ToString();
                        z3 = drv["srfrom"].ToString();
                        z4 = drv["srto"].ToString();
                        z5 = drv["totno"].ToString();
                        z6 = drv["cancelled"].ToString();
                        z7 = drv["netissued"].ToString();
                        tn += Convert.ToDouble(drv["totno"].ToString().Trim() == "" ? "0" : drv["totno"].ToString());
                        cn += Convert.ToDouble(drv["cancelled"].ToString().Trim() == "" ? "0" : drv["cancelled"].ToString());
                        nn += Convert.ToDouble(drv["netissued"].ToString().Trim() == "" ? "0" : drv["netissued"].ToString());
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, z3, z4, "\\R", z5, z6, z7);
                        // After the group's last row, the table is closed and the merge settings
                        // are cleared, so the next group's first row and the totals row start
                        // unmerged.
                        if (i == (dv13.Count) - 1)
                        {
                            mrtf.EndTable();
                            rtfFunc.DefineArray(ref MergeCols1, 0);
                            rtfFunc.DefineArray(ref MergeCols2, 0);
                            MergeRowNo = 0;
                        }
                    }
                }

                // The totals row appears only when some sum is non-zero, so data whose counts are
                // all blank or zero prints no Total line.
                if (tn != 0 || cn != 0 || nn != 0)
                {
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    z4 = "Total";
                    // Formatted to two decimals, so sums 12, 3 and 9 print as 12.00, 3.00 and
                    // 9.00.
                    z5 = tn.ToString("0.00");
                    z6 = cn.ToString("0.00");
                    z7 = nn.ToString("0.00");
                    // The first three cells are empty, Total sits in the To column, and the three
                    // sums fall under Total number, Cancelled and Net issued, each marked \B like
                    // the section title.
                    rtfFunc.PrintInTable(ref mrtf, z1, z2, z3, "\\R", "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
                    mrtf.EndTable();
                }
            }
        }
        #region "Print Ecom 14"
        /// <summary>
        /// Writes section 14 in four parts: a title, a four-column header, a seven-column subheader
        /// splitting Tax amount into four tax columns, and a numbering row. It then prints
        /// subsections (a) and (b) through Printecom14_details, but only when the DataSet has more
        /// than 24 tables.
        /// </summary>
        private void Printecom14(RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false; fontsize = "11"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Uses the same colour switching as the section 13 title: colour 13 for the number and
            // text, then back to colour 0.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 14. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13  Details of the supplies made through e-commerce operators on which e-commerce operators are liable to collect tax under section 52 of the Act or liable to pay tax u / s 9(5)[Supplier to report] \\cf0 ");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false; fontsize = "9"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true; BottomBorder = false;
            // Header columns end at 6000, 8000, 10000 and 16000, and the last one, Tax amount, is
            // split in the next row.
            rtfFunc.DefineArray(ref colwidth, 6000, 8000, 10000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Nature of supply", "GSTIN of e - commerce operator", "Net value of supplies", "Tax amount");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true; TopBorder = false;
            // Boundaries 11500, 13000 and 14500 fall inside the 10000 to 16000 Tax amount column,
            // giving four cells 1500 wide for Integrated, Central, State/UT and Cess. The first
            // three boundaries match the header row.
            rtfFunc.DefineArray(ref colwidth, 6000, 8000, 10000, 11500, 13000, 14500, 16000);
            // Columns 4 to 7 are the four tax sub-columns, the only ones flagged in TopLineDisplay
            // while the top border is off.
            rtfFunc.DefineArray(ref TopLineDisplay, 4, 5, 6, 7);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "Integrated tax", "Central tax", "State / UT tax", "Cess");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Unlike section 13, the column numbers here are plain digits without brackets.
            z1 = "1"; z2 = "2"; z3 = "3"; z4 = "4"; z5 = "5";
            z6 = "6"; z7 = "7";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);

            // Blanks the shared z fields before the detail subsections print.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // Index 24 exists only with 25 or more tables, and with fewer neither subsection
            // prints, though the header does. Subsection (a) reads Tables[24] with tag 52, and (b)
            // reads Tables[23] with tag 95.
            if (data.Tables.Count > 24)
            {
                Printecom14_details("(a) Supplies on which e-commerce operator is liable to collect tax u / s 52", data.Tables[24], mrtf, "52");
                Printecom14_details("(b) Supplies on which e-commerce operator is liable to pay tax u / s 9(5)", data.Tables[23], mrtf, "95");
            }
            // Pairs with the AddTable for the numbering row, which stays open across the detail
            // calls.
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        #endregion
    }
}
