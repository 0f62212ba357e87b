/*
 * Renders two sections of a GSTR-1 style report into an RTF document: the deemed-export detail for
 * B2B invoices whose customer type is EOU, and the table 7 section for supplies to unregistered
 * persons. funGenB2B_6C filters the invoice view, walks each distinct invoice and its child tax
 * lines, and prints one row per tax line with the invoice cells merged. It keeps running totals in
 * shared fields and ends with a Total row. PrintPt7 draws the table 7 headings and column
 * numbering, then calls the funGenB2CS_7A/7B routines in order; the small helpers below open
 * pre-styled tables. All of these methods share the class-level layout fields (widths, borders,
 * merge arrays, MergeRowNo) and the z1..z21 cell strings, so each step must set what the next
 * AddTable or PrintInTable reads.
 */
using System;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Web;
using RTFDoc;
using GSTRJson;
using GSTExtLib;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;


namespace GstReporting
{
    public partial class ClsGSTR1_New : GSTR
    {
        #region Implementation
       
        /// <summary>
        /// Prints the EOU invoice rows, one RTF row per child tax line under a merged invoice cell,
        /// then a Total row if anything was summed. Tables are opened and closed per invoice, and
        /// sometimes per line, so the merge settings in effect for each AddTable match the row
        /// being printed.
        /// </summary>
        private void funGenB2B_6C(RTF mrtf)
        {
            // t, y and u add up taxable value only from lines whose IGST, CGST or SGST amount,
            // respectively, is positive, so each tax column gets its own taxable total.
            double t, y, u;
            t = y = u = 0;
            // The shared accumulators are zeroed here, so totals never carry over from an earlier
            // call.
            dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;

            // This opens the table that the empty-data branch closes with EndTable; otherwise it is
            // closed at once and every row below opens its own table.
            funGenB2B_6_tblMainSetting(mrtf);
            DataView dv = data.Tables[1].DefaultView;
            // A null ctype is read as 'Regular', so rows with no customer type never match 'EOU'.
            // A null nature is read as '' and is left out too.
            dv.RowFilter = "isnull(nature,'')='b2b' and isnull(ctype,'Regular') = 'EOU'";

            // Distinct on ctin, inum, idt and val, so several view rows for the same invoice yield
            // one entry here. Each entry is then re-expanded through the filter below.
            DataTable dt = dv.ToTable(true, "ctin", "inum", "idt", "val");
            // No EOU invoices at all: one blank row goes into the table opened above, which is
            // then closed, and nothing else is printed, not even a Total row.
            if (dt.Rows.Count <= 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, "\\C", z5, z6, "\\R", z7, z8, z9, "\\R", z10, z11, z12, "\\R", z13, z14, z15, "\\R", z16);
                mrtf.EndTable();
                return;
            }
            // The header table is closed before the loop, because each invoice below opens its own
            // table.
            mrtf.EndTable();
            foreach (DataRow dr in dt.Rows)
            {
                // Entries with a blank GSTIN are skipped entirely, so their values never reach the
                // totals.
                if (!string.IsNullOrEmpty(dr["ctin"].ToString()))
                {
                    // z1 holds the upper-cased GSTIN for every row of this invoice; the later
                    // resets start at z2 so it is kept.
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    z1 = dr["ctin"].ToString().ToUpper();

                    // The date is rewritten as dd-MMM-yyyy for the filter expression, and single
                    // quotes are doubled so that a GSTIN or invoice number containing one stays a
                    // valid string literal. This replaces the view's EOU filter; dt was already
                    // copied out, so the outer loop is unaffected.
                    if (dr["idt"].ToString() != "")
                    {
                        dv.RowFilter = string.Format("isnull(ctin,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(idt,'') = '{2}' and val = '{3}' and isnull(ctype,'Regular') = 'EOU'", dr["ctin"].ToString().Replace("'", "''"), dr["inum"].ToString().Replace("'", "''"), Convert.ToDateTime(dr["idt"]).ToString("dd-MMM-yyyy"), dr["val"]);
                    }
                    else
                    {
                        // With an empty idt the raw empty value goes into the expression, which
                        // matches isnull(idt,'') = ''.
                        dv.RowFilter = string.Format("isnull(ctin,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(idt,'') = '{2}' and val = '{3}' and isnull(ctype,'Regular') = 'EOU'", dr["ctin"].ToString().Replace("'", "''"), dr["inum"].ToString().Replace("'", "''"), dr["idt"], dr["val"]);
                    }
                    // No view row matched this invoice's keys: a row showing only the GSTIN is
                    // printed in its own table.
                    if (dv.Count == 0)
                    {
                        funGenB2B_6_tblMainSetting(mrtf);
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, "\\C", z5, z6, "\\R", z7, z8, z9, "\\R", z10, z11, z12, "\\R", z13, z14, z15, "\\R", z16);
                        mrtf.EndTable();
                    }
                    // Each matching view row is printed as an invoice; if duplicates matched, the
                    // invoice value is added once per match.
                    for (int j = 0; j < dv.Count; j++)
                    {
                        z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                        DataRowView dr2 = dv[j];
                        z2 = dr2["inum"].ToString();
                        z3 = ValDate(dr2["idt"]);
                        z4 = dr2["val"].ToString();
                        dval = dval + Convert.ToDouble(dr2["val"].ToString().Trim() == "" ? "0" : dr2["val"].ToString());

                        // The invoice's tax lines come from the child rows of the DataRelation
                        // named RelInvId.
                        DataRow[] drChilds = dr2.Row.GetChildRows("RelInvId");
                        // An invoice with no tax lines still gets a row, showing the GSTIN,
                        // number, date and value and nothing else.
                        if (drChilds.Length == 0)
                        {
                            funGenB2B_6_tblMainSetting(mrtf);
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, "\\C", z5, z6, "\\R", z7, z8, z9, "\\R", z10, z11, z12, "\\R", z13, z14, z15, "\\R", z16);
                            mrtf.EndTable();
                        }
                        for (int i = 0; i < drChilds.Length; i++)
                        {
                            // First of two or more lines: columns 1 to 6 are merged and MergeRowNo
                            // 1 starts the merged block. For example, with three lines, i=0 opens
                            // with MergeRowNo 1, while i=1 and i=2 each close the previous table
                            // and reopen it with MergeRowNo 2 to continue the merge. The last line
                            // then closes it and resets the merge state.
                            if (i == 0 && i < drChilds.Length - 1)
                            {
                                rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6);
                                rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5, 6);
                                MergeRowNo = 1;

                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                                    ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                    ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                    ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (i > 0)
                            {
                                // Each later line closes the previous row's table and reopens one
                                // that continues the merge started at i=0, keeping the same
                                // MergeCols arrays.
                                mrtf.EndTable();
                                MergeRowNo = 2;

                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                                    ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                    ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                    ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (MergeRowNo == 0)
                            {
                                // Reached only for a single tax line (i == 0 and no more).
                                // MergeRowNo is 0 here once an earlier group has finished, because
                                // the last-line step below resets it, so a plain unmerged table is
                                // opened.
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                                   ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                   ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                   ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }

                            // Only the tax cells are cleared, so z1 to z4 keep the invoice
                            // identity for the merged columns.
                            z7 = z8 = z9 = z10 = z11 = z12 = z13 = z20 = z21 = "";
                            DataRow dr3 = drChilds[i];
                            // dtxval adds up taxable value over every line whatever its tax type.
                            // In this method it only feeds the check that decides whether a Total
                            // row is printed.
                            dtxval = dtxval + Convert.ToDouble(dr3["txval"].ToString().Trim() == "" ? "0" : dr3["txval"].ToString());
                            diamt = diamt + Convert.ToDouble(dr3["iamt"].ToString().Trim() == "" ? "0" : dr3["iamt"].ToString());
                            dcamt = dcamt + Convert.ToDouble(dr3["camt"].ToString().Trim() == "" ? "0" : dr3["camt"].ToString());
                            dsamt = dsamt + Convert.ToDouble(dr3["samt"].ToString().Trim() == "" ? "0" : dr3["samt"].ToString());
                            dCessAmt = dCessAmt + Convert.ToDouble(dr3["cessAmt"].ToString().Trim() == "" ? "0" : dr3["cessAmt"].ToString());

                            // IGST columns are filled only when the IGST amount is positive;
                            // otherwise rate, taxable value and amount all show "0".
                            if (ConvertToNum(dr3["iamt"]) > 0)
                            {
                                // The taxable value of each IGST line goes into t, the IGST
                                // taxable total.
                                t = t + Convert.ToDouble(dr3["txval"].ToString().Trim() == "" ? "0" : dr3["txval"].ToString());
                                z7 = ConvertToNum(dr3["Rate"]).ToString();
                                z8 = dr3["txval"].ToString().Trim() != "" ? ConvertToNum(dr3["txval"]).ToString("####0.00") : "";
                                z9 = dr3["iamt"].ToString().Trim() != "" ? ConvertToNum(dr3["iamt"]).ToString("####0.00") : "";
                            }
                            else
                            {
                                z7 = z8 = z9 = "0";
                            }

                            // Central tax takes half the stored rate: a Rate of 18 shows 9 here
                            // and 9 under state tax. Taxable value is repeated in each tax block
                            // that applies.
                            if (ConvertToNum(dr3["camt"]) > 0)
                            {
                                y = y + Convert.ToDouble(dr3["txval"].ToString().Trim() == "" ? "0" : dr3["txval"].ToString());
                                z10 = (ConvertToNum(dr3["Rate"]) / 2).ToString();
                                z11 = dr3["txval"].ToString().Trim() != "" ? ConvertToNum(dr3["txval"]).ToString("####0.00") : "";
                                z12 = dr3["camt"].ToString().Trim() != "" ? ConvertToNum(dr3["camt"]).ToString("####0.00") : "";
                            }
                            else
                            {
                                z10 = z11 = z12 = "0";
                            }

                            // The state tax block follows the same rule as central tax: half the
                            // rate, and "0" in all three cells when samt is not positive.
                            if (ConvertToNum(dr3["samt"]) > 0)
                            {
                                u = u + Convert.ToDouble(dr3["txval"].ToString().Trim() == "" ? "0" : dr3["txval"].ToString());
                                z13 = (ConvertToNum(dr3["Rate"]) / 2).ToString();
                                z14 = dr3["txval"].ToString().Trim() != "" ? ConvertToNum(dr3["txval"]).ToString("####0.00") : "";
                                z15 = dr3["samt"].ToString().Trim() != "" ? ConvertToNum(dr3["samt"]).ToString("####0.00") : "";
                            }
                            else
                            {
                                z13 = z14 = z15 = "0";
                            }

                            // Cess takes a single cell with no rate or taxable value of its own.
                            if (ConvertToNum(dr3["cessAmt"]) > 0)
                            {
                                z16 = ConvertToNum(dr3["cessAmt"]).ToString("####0.00");
                            }
                            else
                            {
                                z16 = "0";
                            }

                            // z5 and z6 are never filled in this method, so those two columns
                            // always print blank.
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, "\\C", z5, z6, "\\R", z7, z8, z9, "\\R", z10, z11, z12, "\\R", z13, z14, z15, "\\R", z16);
                            // After the last line the table is closed and the merge arrays and
                            // MergeRowNo go back to none/0, so the next invoice, or the Total row,
                            // starts unmerged.
                            if (i == drChilds.Length - 1)
                            {
                                mrtf.EndTable();
                                rtfFunc.DefineArray(ref MergeCols1, 0);
                                rtfFunc.DefineArray(ref MergeCols2, 0);
                                MergeRowNo = 0;
                                
                            }
                        }

                    }
                }
            }

            // The Total row is printed only when at least one accumulator is non-zero; this check
            // includes dtxval.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                // The Total row uses whatever merge state is current, which after a finished group
                // is the reset, unmerged one.
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                                   ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                   ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                   ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                z1 = "Total";
                // Each taxable total comes from its own tax type. Example: a line of 100 with IGST
                // plus a line of 200 with CGST and SGST gives z8 = 100.00, z11 = 200.00 and z14 =
                // 200.00.
                z8 = t.ToString("0.00");
                z9 = diamt.ToString("0.00");
                z11 = y.ToString("0.00");
                z12 = dcamt.ToString("0.00");
                z14 = u.ToString("0.00");
                z15 = dsamt.ToString("0.00");
                z16 = dCessAmt.ToString("0.00");
                // dval is the sum of invoice values, counted once per matching invoice row, not
                // per tax line.
                z4 = dval.ToString("0.00");
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, "\\C", z5, z6, "\\R", z7, z8, z9, "\\R", z10, z11, z12, "\\R", z13, z14, z15, "\\R", z16);
                mrtf.EndTable();
            }
          
        }


        /// <summary>
        /// Writes the table 7 section. It draws the heading, a stacked column header and the column
        /// numbering, then the 7A and 7B sub-headings, and calls the routines that fill each part.
        /// The headers are built from several tables that reuse the same column edges so that they
        /// line up.
        /// </summary>
        private void PrintPt7(RTF mrtf)
        {
            mrtf.NewParaGraph();

            // Both the font and the border flags are set before AddTable, which reads them from
            // the shared fields.
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            // A two-column heading row for the section number and title. The line-removal arrays
            // cover columns 1 to 3, and all four border flags are off.
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                       ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                       ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                       ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // \cf13 and \cf0 are RTF colour-table switches: they colour the number and title with
            // colour 13, then return to the default colour.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 7. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Taxable supplies (Net of debit notes and credit notes) to unregistered persons other than the supplies covered in Table 5 \\cf0 ");
            mrtf.EndTable();

            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // No bottom border here, so this top header row joins the sub-header table drawn under
            // it.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;

            // The last edge, 16000, is also used by the six-column tables below, so "Amount" spans
            // the four tax columns beneath it.
            rtfFunc.DefineArray(ref colwidth, 3000, 6000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                        ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Rate of tax", "Total Taxable value", "Amount");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 3000, 6000, 8500, 11000, 13500, 16000);
            // Top lines are drawn only over columns 3 to 6, which separates the tax sub-headings
            // from the merged look of the "Rate" and "Taxable value" cells above.
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5, 6);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                        ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The two empty leading cells sit under "Rate of tax" and "Total Taxable value" from
            // the row above.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "Integrated", "Central Tax", "State Tax/UT Tax", "Cess");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // Top-line display is cleared, so the numbering row and everything after it use plain
            // full borders.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                        ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Only z1 to z6 are printed in this six-column numbering row; the other assignments
            // fill the shared cells that remain set until the reset at the end of this method.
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
            z20 = "(14)";
            z21 = "(15)";
            z14 = "(16)";
            z15 = "(17)";
            z16 = "(18)";
            z18 = "(19)";
            z19 = "(20)";
            z17 = "(21)";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
            mrtf.EndTable();

            // A single full-width column for the 7A sub-heading rows.
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                        ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "7A. Intra-State supplies");
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "7A (1). Consolidated rate wise outward supplies [including supplies made through e-commerce operator attracting TCS]");
            mrtf.EndTable();

            // The data table is opened here with the six tax columns and closed after
            // funGenB2CS_7A_1 returns, so that routine prints its rows into this open table.
            rtfFunc.DefineArray(ref colwidth, 3000, 6000, 8500, 11000, 13500, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                     ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                     ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                     ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            funGenB2CS_7A_1(mrtf);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                        ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The 7A(2) heading table is closed before funGenB2CS_7A_2 runs, so, unlike 7A(1),
            // that routine opens its own tables.
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "7A (2). Out of supplies mentioned at 7A(1), value of supplies made through e-Commerce Operators attracting TCS (operator wise, rate wise)");
            mrtf.EndTable();
            funGenB2CS_7A_2(mrtf);

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                        ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The 7B heading also closes its table before funGenB2CS_7B_1, which opens its own
            // tables; funGenB2B_7_tblGstinSetting_pos prints the 7B(1) place-of-supply label.
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "7B. Inter-State Supplies where invoice value is upto Rs 2.5 Lakh [Rate wise]");
            mrtf.EndTable();

            funGenB2CS_7B_1(mrtf);

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                        ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "7B (2). Out of the supplies mentioned in 7B (1), the supplies made through e-Commerce Operators (operator wise, rate wise)");
            mrtf.EndTable();
            funGenB2CS_7B_2(mrtf);
            // The shared cells are cleared so that the numbering labels set above do not leak into
            // the next section that prints through z1..z21.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints a closed two-column row: the 7B(1) place-of-supply label and the given state
        /// name. With no bottom border, it joins the table drawn under it.
        /// </summary>
        private void funGenB2B_7_tblGstinSetting_pos(RTF mrtf, string POS)
        {
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;

            rtfFunc.DefineArray(ref colwidth, 6000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                        ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "7B (1). Place of Supply (Name of State)", POS);
            mrtf.EndTable();
        }

      
        /// <summary>
        /// Prints a closed two-column row labelling the e-commerce operator GSTIN, with the same
        /// borders as the place-of-supply row so that it joins the data table below it.
        /// </summary>
        private void funGenB2B_7_tblGstinSetting(RTF mrtf, string ecomGstin)
        {
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;

            rtfFunc.DefineArray(ref colwidth, 6000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                        ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "GSTIN of e-commerce operator", ecomGstin);
            mrtf.EndTable();
        }


        /// <summary>
        /// Opens, but does not close, a fully bordered six-column table with merging switched off.
        /// The caller must print rows and call EndTable. MergeCols and MergeRowNo are also reset,
        /// so any merged block left open is not continued.
        /// </summary>
        private void funGenB2B_7_tblMainSetting(RTF mrtf)
        {
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = true;
            rtfFunc.DefineArray(ref colwidth, 3000, 6000, 8500, 11000, 13500, 16000);
            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                        ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
        }
        #endregion Implementation
    }
}
