/*
 * Writes two GST return sections into an RTF document, using layout and cell fields shared across
 * the partial class. funGenB2CL_5B takes the b2cl rows of data.Tables[1] that carry an etin and
 * groups them per invoice. It prints each invoice's item lines with the invoice columns merged
 * across items, then adds a Total row. PrintPt6 prints the section 6 heading, column captions and
 * column numbers, then a heading followed by a generator call for each of 6A, 6B and 6C. Tables
 * are built by setting the shared layout fields, calling AddTable, printing with PrintInTable and
 * closing with EndTable, and the z1 to z21 cell strings are cleared before reuse.
 */
using System;
using System.Data;
using System.Collections.Generic;
using RTFDoc;
using GSTExtLib;
using System.Web.Script.Serialization;
using GSTRJson;

namespace GstReporting
{
    public partial class ClsGSTR1_New : GSTR
    {
        /// <summary>
        /// Prints one table block per matching invoice row, one row per child item, and accumulates
        /// invoice value, taxable value, integrated tax and cess for the Total row at the end.
        /// </summary>
        private void funGenB2CL_5B(RTF mrtf)
        {
            // Totals are reset here and summed across every invoice, so the Total row covers the
            // whole section.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0; 
            DataView dvJSON = data.Tables[1].DefaultView;
            string Match_StateCode = data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0'); //----STATE CODE
            // isnull maps a null nature or etin to '', so rows with a null etin are excluded
            // together with empty ones.
            dvJSON.RowFilter = "isnull(nature,'')='b2cl' and isnull(etin,'')<>''";
            // Distinct is taken over all seven columns, so one invoice can still appear twice if,
            // say, its strpos differs; the loop below handles that.
            DataTable dis = dvJSON.ToTable(true, new string[] { "pos", "inum", "idt", "val", "strpos", "strstate_cd", "pos1" });
            //---if no row exists then following steps are required to create a blank row.
            if (dis.Rows.Count <= 0)
            {
                // With no qualifying invoice, one empty row is printed under an empty GSTIN
                // heading so the section still appears, and the method returns before the totals,
                // which would all be zero.
                funGenB2B_5_tblGstinSetting(mrtf, "");
                funGenB2B_5_tblMainSetting(mrtf);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, "\\R", z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8);
                mrtf.EndTable();
                return;
            }
            HashSet<string> printedInvoices = new HashSet<string>();
            foreach (DataRow dr in dis.Rows)
            {
                // The key joins pos1, inum, idt and val with a control character that won't occur
                // in them; two distinct rows that differ only in strpos give the same key, so the
                // second is skipped.
                if (!printedInvoices.Add(string.Join("\u0001", dr["pos1"], dr["inum"], dr["idt"], dr["val"]))) { continue; }
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                // The place-of-supply cell falls back to strstate_cd when strpos is blank.
                z1 = dr["strpos"].ToString();
                if (z1.Trim() == "") { z1 = dr["strstate_cd"].ToString(); }

                //DATE

                if (dr["idt"].ToString() != "")
                {
                    // Reassigning the filter narrows dvJSON to this invoice's rows only; the loop
                    // runs over dis, a separate table, so it is unaffected. Single quotes are
                    // doubled so an invoice number such as A'1 becomes A''1 and still parses, and
                    // a non-empty date is written as two-digit day, abbreviated month name and
                    // four-digit year.
                    dvJSON.RowFilter = string.Format("isnull(nature,'')='b2cl' and isnull(etin,'')<>'' and isnull(pos1, '') = '{0}' and isnull(inum, '') = '{1}' and isnull(idt,'') = '{2}' and val = '{3}'", dr["pos1"].ToString().Replace("'", "''"), dr["inum"].ToString().Replace("'", "''"), Convert.ToDateTime(dr["idt"]).ToString("dd-MMM-yyyy"), dr["val"]);
                }
                else
                {
                    // A blank date is placed into the filter as it stands.
                    dvJSON.RowFilter = string.Format("isnull(nature,'')='b2cl' and isnull(etin,'')<>'' and isnull(pos1, '') = '{0}' and isnull(inum, '') = '{1}' and isnull(idt,'') = '{2}' and val = '{3}'", dr["pos1"].ToString().Replace("'", "''"), dr["inum"].ToString().Replace("'", "''"), dr["idt"], dr["val"]);
                }

                //---if no row exists then following steps are required to create a blank row.
                if (dvJSON.Count == 0)
                {
                    // No row matched, so a row is printed with only the place of supply filled,
                    // because z2 to z21 are still empty.
                    funGenB2B_5_tblGstinSetting(mrtf, "");
                    funGenB2B_5_tblMainSetting(mrtf);

                    rtfFunc.PrintInTable(ref mrtf, "\\L", z1, "\\R", z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8);
                    mrtf.EndTable();
                }
                for (int i = 0; i < dvJSON.Count; i++)
                {
                    // Cells are cleared per matching row; z1 is filled again just below from this
                    // row.
                    z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    DataRowView drv = dvJSON[i];

                    string etin = drv["etin"].ToString();
                    // Each matching row gets its own heading built from its etin value, followed
                    // by the main table setup.
                    funGenB2B_5_tblGstinSetting(mrtf, etin);
                    funGenB2B_5_tblMainSetting(mrtf);

                    z2 = drv["inum"].ToString();
                    z3 = ValDate(drv["idt"]);
                    z4 = drv["val"].ToString();

                    dval += Convert.ToDouble(drv["val"].ToString().Trim() == "" ? "0" : drv["val"].ToString());

                    z1 = drv["strpos"].ToString();
                    if (z1.Trim() == "") { z1 = drv["strstate_cd"].ToString(); }

                    //print blank invoice details row if no item exist
                    DataRow[] dr1Items = drv.Row.GetChildRows("RelInvId");
                    string zplace = drv["pos"].ToString();
                    // An invoice with no child items under the RelInvId relation still prints one
                    // row carrying only its invoice columns.
                    if (dr1Items.Length == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, "\\R", z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8);

                    }
                    // Closes the table opened during the heading setup, so each item row below
                    // goes into a table opened with its own merge settings.
                    mrtf.EndTable();
                    for (int j = 0; j < dr1Items.Length; j++)
                    {
                        // First of several items: columns 1 to 4 are marked for merging and
                        // MergeRowNo 1 starts the merge.
                        if (j == 0 && j < dr1Items.Length - 1)
                        {
                            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4); rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4); MergeRowNo = 1;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                            ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                            ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                            ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }

                        else if (j > 0)
                        {
                            // Later items close the previous table and reopen with MergeRowNo 2,
                            // continuing the merge; with three items, j=0 opens with 1, j=1 and
                            // j=2 each reopen with 2.
                            mrtf.EndTable(); MergeRowNo = 2;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove,
                            ref RightLineRemove, ref TopLineDisplay,
                            ref MergeCols1, ref MergeCols2,
                            ref TopBorder, ref BottomBorder,
                            ref LeftBorder, ref RightBorder,
                            ref ColumnHeight, ref MergeRowNo,
                            ref TableAlignment, ref ColDataAlignment,
                            ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin,
                            ref KeepRowtogether, inncol,
                            ref MergeValue, ref TopBotBothBorder,
                            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (MergeRowNo == 0)
                        {
                            // A lone item is opened here only when no merge is pending, so it
                            // prints as an ordinary row.
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        // Only the item cells are cleared; z1 to z4 stay set and go into every
                        // item row.
                        z5 = z6 = z7 = z8 = z9 = z10 = z13 = z14 = "";

                        DataRow drItem = dr1Items[j];
                        z6 = ConvertToNum(drItem["txval"]).ToString();
                        z5 = ConvertToNum(drItem["Rate"]).ToString();
                        z7 = ConvertToNum(drItem["iamt"]).ToString();
                        dtxval += Convert.ToDouble(drItem["txval"].ToString().Trim() == "" ? "0" : drItem["txval"].ToString());
                        diamt += Convert.ToDouble(drItem["iamt"].ToString().Trim() == "" ? "0" : drItem["iamt"].ToString());

                        // Cess is shown and totalled only when positive; otherwise its cell stays
                        // empty.
                        if (ConvertToNum(drItem["CessAmt"]) > 0) //Cess
                        {
                            z8 = ConvertToNum(drItem["CessAmt"]).ToString();
                            dCessAmt += Convert.ToDouble(drItem["CessAmt"].ToString().Trim() == "" ? "0" : drItem["CessAmt"].ToString());
                        }

                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, "\\R", z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8);
                        // After the last item the table is closed and the merge arrays and
                        // MergeRowNo are reset, so the next invoice and the Total row start
                        // unmerged.
                        if (j == dr1Items.Length - 1)
                        {
                            mrtf.EndTable();
                            rtfFunc.DefineArray(ref MergeCols1, 0); rtfFunc.DefineArray(ref MergeCols2, 0); MergeRowNo = 0;
                        }
                    }
                }
            }
            // The Total row is printed only if some total is non-zero.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z6 = dtxval.ToString("0.00");
                z7 = diamt.ToString("0.00");
                z8 = dCessAmt.ToString("0.00");
                z4 = dval.ToString("0.00");
                // Only the value, taxable value, integrated tax and cess cells carry totals, each
                // with two decimals; the others stay empty.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, z2, z3, "\\B", z4, z5, "\\B", z6, "\\B", z7, "\\B", z8);
                mrtf.EndTable();
            }
        }

        /// <summary>
        /// Prints section 6 of the return: a coloured heading, a two-level caption, a column-number
        /// row, then each of 6A, 6B and 6C with a full-width subheading followed by its generator.
        /// </summary>
        private void PrintPt6(RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false; TopBorder = false;

            // Borderless two-column layout: a narrow cell for the number and a wide one for the
            // title.
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref MergeCols1, 0); rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // In RTF, \cf13 switches the text to entry 13 of the colour table and \cf0 returns to
            // the default colour.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 6. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Zero rated supplies and Deemed Exports \\cf0 ");
            mrtf.EndTable();

            //Body

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;


            // Top-level captions span seven column groups, widths given through DArrwid.
            clspcommon csp = new clspcommon();
            rtfFunc.DefineArray(ref colwidth, csp.DArrwid(1000, 3000, 2000, 3000, 3000, 3000, 1000));
            // Line removal used by the heading is cleared so the body tables keep all their cell
            // lines.
            rtfFunc.DefineArray(ref LeftLineRemove, 0); rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN of recipient", "Invoice details", "Shipping bill/ Bill of export", "Integrated Tax", "Central Tax", "State / UT Tax", "Cess");
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, csp.DArrwid(1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000));
            // TopLineDisplay lists columns 2 to 16, the sub-caption cells beneath the caption
            // groups.
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Sixteen sub-captions, one per data column.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "No.", "Date", "Value", "No.", "Date", "Rate", "Taxable value", "Amt.", "Rate", "Taxable value", "Amt.", "Rate", "Taxable value", "Amt.", "");
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            // TopLineDisplay is cleared so the number row and everything after it get no special
            // top lines.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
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
            // Only z1 to z16 go into the sixteen cells of this row.
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            mrtf.EndTable();

            // The subheadings below use one full-width column.
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "6A. Exports");
            mrtf.EndTable();
            // Called after the 6A subheading is closed, so the generator opens its own tables.
            funGenEXP_6A(mrtf);

            // Merge fields are reset so the 6B subheading doesn't inherit whatever merge settings
            // the previous generator left in the shared fields.
            rtfFunc.DefineArray(ref MergeCols1, 0); rtfFunc.DefineArray(ref MergeCols2, 0); MergeRowNo = 0;
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "6B. Supplies made to SEZ unit or SEZ Developer");
            mrtf.EndTable();
            funGenB2B_6B(mrtf);
            // Same reset before the 6C subheading.
            rtfFunc.DefineArray(ref MergeCols1, 0); rtfFunc.DefineArray(ref MergeCols2, 0); MergeRowNo = 0;
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "6C. Deemed exports");
            mrtf.EndTable();
            funGenB2B_6C(mrtf);
            // Cells are cleared so the column-number labels don't leak into the next section's
            // rows.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Opens a sixteen-column table with all borders and no merging, matching section 6's data
        /// columns; it leaves the table open, so the caller must print rows and call EndTable.
        /// </summary>
        private void funGenB2B_6_tblMainSetting(RTF mrtf)
        {
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = true;
            clspcommon csp = new clspcommon();
            rtfFunc.DefineArray(ref colwidth, csp.DArrwid(1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000)); rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
            ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
            ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
            ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
        }
    }
}
