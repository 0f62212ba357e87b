/*
 * Prints two sections of an RTF tax report from the invoice rows in data.Tables[1]: export
 * invoices (nature 'exp') and invoices whose nature is 'b2b' and whose ctype is 'SEZ'. Each
 * invoice key is re-selected through the table's shared DefaultView, and its child rate lines
 * (relation RelInvId) each become a table row that repeats the invoice header cells and adds rate,
 * taxable value and tax cells for IGST, CGST, SGST and cess. Both methods share class fields: the
 * sums dval, dtxval, diamt, dcamt, dsamt and dCessAmt, the cell strings z0 to z21, and the table
 * settings MergeCols1, MergeCols2 and MergeRowNo. Each method zeroes the sums, calls
 * funGenB2B_6_tblMainSetting before its first print, pairs AddTable with EndTable, and ends with a
 * totals row.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;


using RTFDoc;


using Excel;
using HtmlAgilityPack;

using System.IO.Compression;

using Microsoft.Practices.EnterpriseLibrary.Data;

namespace GstReporting
{
    public partial class ClsGSTR1_New : GSTRJson.GSTR
    {
        /// <summary>
        /// Prints the export invoices, one row per rate line, with the shipping bill number and
        /// date in cells 5 and 6, and then a totals row. The last per-invoice filter is left on
        /// data.Tables[1].DefaultView, which is the table's shared default view.
        /// </summary>
        private void funGenEXP_6A(RTF mrtf)
        {
            // These three sum taxable value, not tax. A line's txval is added to every total whose
            // tax on that line is positive, so a line with txval 1000, CGST 90 and SGST 90 adds
            // 1000 to both totalCGST and totalSGST.
            double totalIGST = 0.0, totalCGST = 0.0, totalSGST = 0.0;
            // The sums are class fields, so they are zeroed here. Without this, the totals row
            // would also include amounts from a section printed earlier.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0.0;

            // Paired with the EndTable in the empty branch or the one that follows it. When there
            // are invoices, each invoice then opens its own tables.
            funGenB2B_6_tblMainSetting(mrtf);
            DataView dv = data.Tables[1].DefaultView;
            // isnull turns a null nature into '', so rows without a nature are dropped rather than
            // compared as null.
            dv.RowFilter = "isnull(nature,'')='exp'";
            // The distinct copy holds one key row per invoice. Because d1 is a separate table,
            // changing dv.RowFilter inside the loop does not change what is iterated.
            DataTable d1 = dv.ToTable(true, "ctin", "inum", "idt", "val", "sbnum", "sbdt");

            // With no export invoices, a single row of empty cells is printed so the section still
            // shows a table. The method then returns without a totals row.
            if (d1.Rows.Count == 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, "\\C", z5, z6, "\\R", z7, z8, z9, "\\R", z10, z11, z12, "\\R", z13, z14, z15, "\\R", z16);
                mrtf.EndTable();
                return;
            }
            mrtf.EndTable();
            foreach (DataRow DR1 in d1.Rows)
            {
                // Cells are cleared for each key so that a blank row printed on a failed match
                // carries nothing from the previous invoice.
                z0 = z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                // The four branches cover which of the two dates are present. A date column is
                // matched only when it has a value, since Convert.ToDateTime cannot convert an
                // empty value. Text key values have single quotes doubled so a quote inside a
                // value does not end the filter literal early.
                if (DR1["sbdt"].ToString().Trim() != "" && DR1["idt"].ToString().Trim() != "")
                {
                    // Both dates present: all six key columns are matched, with each date written
                    // in the filter as dd-MMM-yyyy text.
                    dv.RowFilter = string.Format("isnull(nature,'')='exp' and isnull(ctin,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(idt,'') = '{2}' and isnull(val,'') = '{3}' and isnull(sbnum,'') = '{4}' and isnull(sbdt,'') = '{5}'", DR1["ctin"].ToString().Replace("'", "''"), DR1["inum"].ToString().Replace("'", "''"), Convert.ToDateTime(DR1["idt"]).ToString("dd-MMM-yyyy"), DR1["val"], DR1["sbnum"].ToString().Replace("'", "''"), Convert.ToDateTime(DR1["sbdt"]).ToString("dd-MMM-yyyy"));
                }
                else if (DR1["sbdt"].ToString().Trim() == "" && DR1["idt"].ToString().Trim() == "")
                {
                    // Neither date present: both date columns are left out of the filter.
                    dv.RowFilter = string.Format("isnull(nature,'')='exp' and isnull(ctin,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(val,'') = '{2}' and isnull(sbnum,'') = '{3}'", DR1["ctin"].ToString().Replace("'", "''"), DR1["inum"].ToString().Replace("'", "''"), DR1["val"], DR1["sbnum"].ToString().Replace("'", "''"));
                }
                else if (DR1["sbdt"].ToString().Trim() != "")
                {
                    // Only the shipping bill date is present, so only it is matched as a date.
                    dv.RowFilter = string.Format("isnull(nature,'')='exp' and isnull(ctin,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(val,'') = '{2}' and isnull(sbnum,'') = '{3}' and isnull(sbdt,'') = '{4}'", DR1["ctin"].ToString().Replace("'", "''"), DR1["inum"].ToString().Replace("'", "''"), DR1["val"], DR1["sbnum"].ToString().Replace("'", "''"), Convert.ToDateTime(DR1["sbdt"]).ToString("dd-MMM-yyyy"));
                }
                else if (DR1["idt"].ToString().Trim() != "")
                {
                    // Only the invoice date is present, so only it is matched as a date.
                    dv.RowFilter = string.Format("isnull(nature,'')='exp' and isnull(ctin,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(idt,'') = '{2}' and isnull(val,'') = '{3}' and isnull(sbnum,'') = '{4}'", DR1["ctin"].ToString().Replace("'", "''"), DR1["inum"].ToString().Replace("'", "''"), Convert.ToDateTime(DR1["idt"]).ToString("dd-MMM-yyyy"), DR1["val"], DR1["sbnum"].ToString().Replace("'", "''"));
                }

                // If the rebuilt filter matches nothing, one row of the cleared (empty) cells is
                // printed in its own table.
                if (dv.Count == 0)
                {
                    funGenB2B_6_tblMainSetting(mrtf);
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, "\\C", z5, z6, "\\R", z7, z8, z9, "\\R", z10, z11, z12, "\\R", z13, z14, z15, "\\R", z16);
                    mrtf.EndTable();
                }

                // Several source rows that share the same key all match here, and each is printed
                // with its own rate lines.
                for (int i = 0; i < dv.Count; i++)
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                    DataRowView DRV = dv[i];
                    z1 = DRV["ctin"].ToString();
                    z2 = DRV["inum"].ToString();
                    z3 = ValDate(DRV["idt"]);
                    z4 = (ConvertToNum(DRV["val"])).ToString();
                    dval = dval + Convert.ToDouble(DRV["val"].ToString().Trim() == "" ? "0" : DRV["val"].ToString());
                    z5 = DRV["sbnum"].ToString();
                    z6 = ValDate(DRV["sbdt"]);

                    // The rows reached through the RelInvId relation are this invoice's rate
                    // lines. Each is printed as one row that repeats header cells z1 to z6.
                    DataRow[] DR = DRV.Row.GetChildRows("RelInvId");
                    // An invoice with no rate lines still gets one row, showing only its header
                    // cells.
                    if (DR.Length == 0)
                    {
                        funGenB2B_6_tblMainSetting(mrtf);
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, "\\C", z5, z6, "\\R", z7, z8, z9, "\\R", z10, z11, z12, "\\R", z13, z14, z15, "\\R", z16);
                        mrtf.EndTable();
                    }

                    for (Int16 drIndex = 0; drIndex < DR.Length; drIndex++)
                    {
                        // First of two or more rate lines: merge columns 1 to 6 (the header cells)
                        // and MergeRowNo 1 are set before the table is opened.
                        if ((drIndex == 0) && (drIndex < (DR.Length - 1)))
                        {
                            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6);
                            rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5, 6);
                            MergeRowNo = 1;

                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (drIndex > 0)
                        {
                            // Each later line closes the previous one-row table and opens the next
                            // one with MergeRowNo 2 instead of 1, keeping the same merge columns.
                            mrtf.EndTable();
                            MergeRowNo = 2;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (MergeRowNo == 0)
                        {
                            // Reached only for an invoice with exactly one rate line. MergeRowNo
                            // is 0 after the previous multi-line invoice resets it, so an unmerged
                            // table is opened.
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }

                        // Only the tax cells are cleared per line. z1 to z6 keep the invoice
                        // header so every line repeats it.
                        z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z17 = z18 = "";
                        DataRow dr = DR[drIndex];

                        dtxval += Convert.ToDouble(dr["txval"].ToString().Trim() == "" ? "0" : dr["txval"].ToString());
                        diamt += Convert.ToDouble(dr["iamt"].ToString().Trim() == "" ? "0" : dr["iamt"].ToString());
                        dcamt += Convert.ToDouble(dr["camt"].ToString().Trim() == "" ? "0" : dr["camt"].ToString());
                        dsamt += Convert.ToDouble(dr["samt"].ToString().Trim() == "" ? "0" : dr["samt"].ToString());
                        dCessAmt += Convert.ToDouble(dr["cessAmt"].ToString().Trim() == "" ? "0" : dr["cessAmt"].ToString());

                        // Each tax block fills its rate, taxable value and tax cells only when
                        // that tax is positive. Otherwise all three cells show "0" and the line's
                        // txval is not added to that block's total.
                        if (ConvertToNum(dr["iamt"]) > 0)
                        {
                            totalIGST = totalIGST + Convert.ToDouble(dr["txval"].ToString().Trim() == "" ? "0" : dr["txval"].ToString());
                            z7 = (ConvertToNum(dr["Rate"])).ToString();
                            // The ####0.00 format prints 1234.5 as 1234.50 with no group
                            // separator. A blank txval gives an empty cell.
                            z8 = dr["txval"].ToString().Trim() == "" ? "" : (ConvertToNum(dr["txval"])).ToString("####0.00");
                            z9 = dr["iamt"].ToString().Trim() == "" ? "" : (ConvertToNum(dr["iamt"])).ToString("####0.00");
                        }
                        else
                        {
                            z7 = z8 = z9 = "0";
                        }
                        if (ConvertToNum(dr["camt"]) > 0)
                        {
                            totalCGST = totalCGST + Convert.ToDouble(dr["txval"].ToString().Trim() == "" ? "0" : dr["txval"].ToString());
                            // The CGST and SGST rate cells show half the line rate, so a Rate of
                            // 18 shows 9 in each.
                            z10 = Convert.ToString(ConvertToNum(dr["Rate"]) / 2);
                            z11 = dr["txval"].ToString().Trim() == "" ? "" : (ConvertToNum(dr["txval"])).ToString("####0.00");
                            z12 = dr["camt"].ToString().Trim() == "" ? "" : (ConvertToNum(dr["camt"])).ToString("####0.00");
                        }
                        else
                        {
                            z10 = z11 = z12 = "0";
                        }
                        if (ConvertToNum(dr["samt"]) > 0)
                        {
                            totalSGST = totalSGST + Convert.ToDouble(dr["txval"].ToString().Trim() == "" ? "0" : dr["txval"].ToString());
                            z13 = Convert.ToString(ConvertToNum(dr["Rate"]) / 2);
                            z14 = dr["txval"].ToString().Trim() == "" ? "" : (ConvertToNum(dr["txval"])).ToString("####0.00");
                            z15 = dr["samt"].ToString().Trim() == "" ? "" : (ConvertToNum(dr["samt"])).ToString("####0.00");
                        }
                        else
                        {
                            z13 = z14 = z15 = "0";
                        }
                        if (ConvertToNum(dr["cessAmt"]) > 0)
                        {
                            // Cess has no rate or taxable-value cell, only its amount, and is
                            // shown only when positive.
                            z16 = (ConvertToNum(dr["cessAmt"])).ToString("####0.00");
                        }
                        else
                        {
                            z16 = "0";
                        }
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, "\\C", z5, z6, "\\R", z7, z8, z9, "\\R", z10, z11, z12, "\\R", z13, z14, z15, "\\R", z16);

                        // After the last rate line the table is closed, and the merge columns and
                        // MergeRowNo are reset to 0. The single-line branch relies on this reset
                        // for the next invoice.
                        if (drIndex == (DR.Length - 1))
                        {
                            mrtf.EndTable();

                            rtfFunc.DefineArray(ref MergeCols1, 0);
                            rtfFunc.DefineArray(ref MergeCols2, 0);
                            MergeRowNo = 0;
                        }
                    }
                }
            }

            // The totals row is printed only when some sum is nonzero, so a section whose amounts
            // are all zero or blank gets no totals row.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Clearing every cell leaves the rate cells and cells 2, 3, 5 and 6 blank in the
                // totals row.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                z1 = "Total";
                // Taxable-value cells take the per-tax txval sums and tax cells take the summed
                // tax. For example, lines with txval 1000 and IGST 180, and txval 500 with CGST 45
                // and SGST 45, give 1000 and 180 under IGST and 500 and 45 under each of CGST and
                // SGST.
                z8 = totalIGST.ToString("0.00");
                z9 = diamt.ToString("0.00");
                z11 = totalCGST.ToString("0.00");
                z12 = dcamt.ToString("0.00");
                z14 = totalSGST.ToString("0.00");
                z15 = dsamt.ToString("0.00");
                z16 = dCessAmt.ToString("0.00");
                z4 = dval.ToString("0.00");
                // Unlike the data rows, this call places extra \B markers before the label, the
                // invoice value and each summed cell.
                rtfFunc.PrintInTable(ref mrtf, "\\B", "\\R", z1, z2, z3, "\\B", "\\R", z4, "\\C", z5, z6, "\\R", z7, "\\B", z8, "\\B", z9, "\\R", z10, "\\B", z11, "\\B", z12, "\\R", z13, "\\B", z14, "\\B", z15, "\\R", z16);
                mrtf.EndTable();
            }
        }

        /// <summary>
        /// Prints invoices whose nature is 'b2b' and whose ctype is 'SEZ', using the same row,
        /// merge and totals logic as the export section. There are no shipping bill columns, so
        /// cells 5 and 6 stay blank.
        /// </summary>
        private void funGenB2B_6B(RTF mrtf)
        {
            double totalIGST = 0.0, totalCGST = 0.0, totalSGST = 0.0;
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0.0;

            funGenB2B_6_tblMainSetting(mrtf);
            DataView dv = data.Tables[1].DefaultView;
            // isnull(ctype,'Regular') treats a null ctype as Regular, so such invoices are
            // excluded from this section.
            dv.RowFilter = "isnull(nature,'')='b2b' and isnull(ctype,'Regular') = 'SEZ'";
            // The key has four columns. d1 is a copy, so rewriting dv.RowFilter inside the loop
            // leaves it unchanged.
            DataTable d1 = dv.ToTable(true, "ctin", "inum", "idt", "val");

            if (d1.Rows.Count == 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, "\\C", z5, z6, "\\R", z7, z8, z9, "\\R", z10, z11, z12, "\\R", z13, z14, z15, "\\R", z16);
                mrtf.EndTable();
                return;
            }
            mrtf.EndTable();
            foreach (DataRow DR1 in d1.Rows)
            {
                // A key with an empty ctin is skipped entirely: nothing is printed for it and
                // nothing is added to the totals.
                if (!string.IsNullOrEmpty(DR1["ctin"].ToString()))
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    // The ctin is upper-cased only for display. The filter below uses the value as
                    // stored.
                    z1 = DR1["ctin"].ToString().ToUpper();
                    // When idt is blank, the raw value is formatted into the filter, so the
                    // condition reads isnull(idt,'') = '' and matches rows that have no invoice
                    // date.
                    if (DR1["idt"].ToString() != "")
                    {
                        // This filter tests ctin, inum, idt, val and ctype but not nature. val is
                        // compared as text without isnull.
                        dv.RowFilter = string.Format("isnull(ctin,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(idt,'') = '{2}' and val = '{3}' and isnull(ctype,'Regular') = 'SEZ'", DR1["ctin"].ToString().Replace("'", "''"), DR1["inum"].ToString().Replace("'", "''"), Convert.ToDateTime(DR1["idt"]).ToString("dd-MMM-yyyy"), DR1["val"]);
                    }
                    else
                    {
                        dv.RowFilter = string.Format("isnull(ctin,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(idt,'') = '{2}' and val = '{3}' and isnull(ctype,'Regular') = 'SEZ'", DR1["ctin"].ToString().Replace("'", "''"), DR1["inum"].ToString().Replace("'", "''"), DR1["idt"], DR1["val"]);
                    }
                    // Unlike the export section, a failed match prints a row that still shows the
                    // ctin in z1.
                    if (dv.Count == 0)
                    {
                        funGenB2B_6_tblMainSetting(mrtf);
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, "\\C", z5, z6, "\\R", z7, z8, z9, "\\R", z10, z11, z12, "\\R", z13, z14, z15, "\\R", z16);
                        mrtf.EndTable();
                    }

                    for (int i = 0; i < dv.Count; i++)
                    {
                        // z1 is kept because every row matched for this key has the same ctin. All
                        // other cells are cleared.
                        z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                        DataRowView DRV = dv[i];
                        z2 = DRV["inum"].ToString();
                        z3 = (ValDate(DRV["idt"]));
                        // The invoice value is printed as raw text here, whereas the export
                        // section passes it through ConvertToNum.
                        z4 = DRV["val"].ToString();
                        dval = dval + Convert.ToDouble(DRV["val"].ToString().Trim() == "" ? "0" : DRV["val"].ToString());

                        // The same RelInvId relation gives the rate lines, each printed with the
                        // repeated header cells.
                        DataRow[] DR = DRV.Row.GetChildRows("RelInvId");
                        if (DR.Length == 0)
                        {
                            funGenB2B_6_tblMainSetting(mrtf);
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, "\\C", z5, z6, "\\R", z7, z8, z9, "\\R", z10, z11, z12, "\\R", z13, z14, z15, "\\R", z16);
                            mrtf.EndTable();
                        }
                        for (Int16 drIndex = 0; drIndex < DR.Length; drIndex++)
                        {

                            // Same table sequence as the export section: merged open for the first
                            // of several lines, close and reopen with MergeRowNo 2 for later
                            // lines, and a plain open for a single line.
                            if ((drIndex == 0) && (drIndex < (DR.Length - 1)))
                            {
                                rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6);
                                rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5, 6);
                                MergeRowNo = 1;

                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (drIndex > 0)
                            {
                                mrtf.EndTable();
                                MergeRowNo = 2;
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (MergeRowNo == 0)
                            {
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }

                            // Only z7 to z13, z20 and z21 are cleared here. z14 to z16 are always
                            // reassigned by the SGST and cess blocks below, so no stale value
                            // reaches the row.
                            z7 = z8 = z9 = z10 = z11 = z12 = z13 = z20 = z21 = "";
                            DataRow dr = DR[drIndex];

                            // Every line's amounts go into the section sums, with blank text
                            // counted as 0.
                            dtxval += Convert.ToDouble(dr["txval"].ToString().Trim() == "" ? "0" : dr["txval"].ToString());
                            diamt += Convert.ToDouble(dr["iamt"].ToString().Trim() == "" ? "0" : dr["iamt"].ToString());
                            dcamt += Convert.ToDouble(dr["camt"].ToString().Trim() == "" ? "0" : dr["camt"].ToString());
                            dsamt += Convert.ToDouble(dr["samt"].ToString().Trim() == "" ? "0" : dr["samt"].ToString());
                            dCessAmt += Convert.ToDouble(dr["cessAmt"].ToString().Trim() == "" ? "0" : dr["cessAmt"].ToString());

                            // A tax's cells are filled, and the line's txval is added to that
                            // tax's total, only when the tax is positive. Otherwise all three
                            // cells show "0".
                            if (ConvertToNum(dr["iamt"]) > 0)
                            {
                                totalIGST = totalIGST + Convert.ToDouble(dr["txval"].ToString().Trim() == "" ? "0" : dr["txval"].ToString());
                                z7 = (ConvertToNum(dr["Rate"])).ToString();
                                z8 = dr["txval"].ToString().Trim() == "" ? "" : (ConvertToNum(dr["txval"])).ToString("####0.00");
                                z9 = dr["iamt"].ToString().Trim() == "" ? "" : (ConvertToNum(dr["iamt"])).ToString("####0.00");
                            }
                            else
                            {
                                z7 = z8 = z9 = "0";
                            }
                            if (ConvertToNum(dr["camt"]) > 0)
                            {
                                totalCGST = totalCGST + Convert.ToDouble(dr["txval"].ToString().Trim() == "" ? "0" : dr["txval"].ToString());
                                // Half the line rate is shown, so a Rate of 12 shows 6 in both the
                                // CGST and SGST rate cells.
                                z10 = Convert.ToString(ConvertToNum(dr["Rate"]) / 2);
                                z11 = dr["txval"].ToString().Trim() == "" ? "" : (ConvertToNum(dr["txval"])).ToString("####0.00");
                                z12 = dr["camt"].ToString().Trim() == "" ? "" : (ConvertToNum(dr["camt"])).ToString("####0.00");
                            }
                            else
                            {
                                z10 = z11 = z12 = "0";
                            }
                            if (ConvertToNum(dr["samt"]) > 0)
                            {
                                totalSGST = totalSGST + Convert.ToDouble(dr["txval"].ToString().Trim() == "" ? "0" : dr["txval"].ToString());
                                z13 = Convert.ToString(ConvertToNum(dr["Rate"]) / 2);
                                z14 = dr["txval"].ToString().Trim() == "" ? "" : (ConvertToNum(dr["txval"])).ToString("####0.00");
                                z15 = dr["samt"].ToString().Trim() == "" ? "" : (ConvertToNum(dr["samt"])).ToString("####0.00");
                            }
                            else
                            {
                                z13 = z14 = z15 = "0";
                            }
                            if (ConvertToNum(dr["cessAmt"]) > 0)
                            {
                                z16 = (ConvertToNum(dr["cessAmt"])).ToString("####0.00");
                            }
                            else
                            {
                                z16 = "0";
                            }
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, "\\C", z5, z6, "\\R", z7, z8, z9, "\\R", z10, z11, z12, "\\R", z13, z14, z15, "\\R", z16);

                            // The last rate line closes the table and resets the merge settings
                            // and MergeRowNo, ready for the next invoice.
                            if (drIndex == (DR.Length - 1))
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

            // As in the export section, the totals row appears only if some sum is nonzero.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                // The totals row fills the label, the invoice value sum, the per-tax taxable value
                // sums and the tax sums; every other cell stays blank.
                z1 = "Total";
                z8 = totalIGST.ToString("0.00");
                z9 = diamt.ToString("0.00");
                z11 = totalCGST.ToString("0.00");
                z12 = dcamt.ToString("0.00");
                z14 = totalSGST.ToString("0.00");
                z15 = dsamt.ToString("0.00");
                z16 = dCessAmt.ToString("0.00");
                z4 = dval.ToString("0.00");
                rtfFunc.PrintInTable(ref mrtf, "\\B", "\\R", z1, z2, z3, "\\B", "\\R", z4, "\\C", z5, z6, "\\R", z7, "\\B", z8, "\\B", z9, "\\R", z10, "\\B", z11, "\\B", z12, "\\R", z13, "\\B", z14, "\\B", z15, "\\R", z16);
                mrtf.EndTable();
            }
        }
    }
}
