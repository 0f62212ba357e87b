/*
 * Renders section 9 of the RTF return report, which covers TDS and TCS credit received, and also
 * holds a line-item writer for section 8B rows. PrintPoint9 draws the section title, a two-line
 * column header and a numbering row. It then calls FunFillPoint9A and FunFillPoint9B in turn. Each
 * of these groups the rows of the "TblCrdtRec" table by counterparty GSTIN, keeps the entries of
 * one ent_type, and passes each entry's child rows to a line-item writer. The methods share only
 * instance fields: z1 to z21 hold the text of the row being printed, the d* fields keep running
 * totals, and the layout fields set before each AddTable shape the table that follows.
 */
using System;
using System.Data;
using System.Web;
using RTFDoc;

namespace GstReporting
{
    public partial class ClsGSTR2_New : GSTRJson.GSTR
    {
        /// <summary>
        /// Prints one row per item with invoice number, date and eight amounts, and adds those
        /// amounts to the shared accumulators. This method never zeroes the accumulators, so the
        /// caller must do that before the first call. It also never sets z1, so column 1 shows
        /// whatever the caller last left there.
        /// </summary>
        private void LineItemFillPoint8B(RTF mrtf, DataRow[] dritems, string InvType)
        {
            for (int i = 0; i < dritems.Length; ++i)
            {
                DataRow dr = dritems[i];
                // Clears every cell except z1 for each item, so a value from the previous item
                // cannot carry into this row.
                z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";
               
                //-- Invoice Number
                z2 = dr["inv_no"].ToString();

                //-- Invoice Date
                z3 = dr["inv_dt"].ToString();

                // Columns 4 to 7 take the tax amounts and columns 8 to 11 take the matching *avbl
                // fields. Each goes through ConvertToNum, so every cell holds a number rendered as
                // text.
                z4 = ConvertToNum(dr["iamt"]).ToString();
                z5 = ConvertToNum(dr["camt"]).ToString();
                z6 = ConvertToNum(dr["samt"]).ToString();
                z7 = ConvertToNum(dr["cessamt"]).ToString();
                z8 = ConvertToNum(dr["igstavbl"]).ToString();
                z9 = ConvertToNum(dr["cgstavbl"]).ToString();
                z10 = ConvertToNum(dr["sgstavbl"]).ToString();
                z11 = ConvertToNum(dr["cessavbl"]).ToString();

                diamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                dcamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                dsamt += Convert.ToDouble(z6 == "" ? "0" : z6);
                dCessAmt += Convert.ToDouble(z7 == "" ? "0" : z7);
                diamt_ITC += Convert.ToDouble(z8 == "" ? "0" : z8);
                dcamt_ITC += Convert.ToDouble(z9 == "" ? "0" : z9);
                dsamt_ITC += Convert.ToDouble(z10 == "" ? "0" : z10);
                dCessAmt_ITC += Convert.ToDouble(z11 == "" ? "0" : z11);

                // The \L, \C and \R markers come before z1, the date and the first amount
                // respectively.
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9,z10 , z11);
            }        
        }
        
        /// <summary>
        /// Builds section 9 as a stack of separate tables. Each AddTable call reads whatever the
        /// layout fields hold at that moment, so every border flag, colwidth and TopLineDisplay
        /// assignment must come before the table it shapes.
        /// </summary>
        private void PrintPoint9(RTF mrtf, DataTable tbl)
        {
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
          
            // This is a two-cell title strip: a narrow cell for the number and a wide cell for the
            // caption. Every layout in this section ends at 15000, so all strips share the same
            // right edge.
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 9. \\cf0", "\\B", "\\L", "\\B", "\\cf13 TDS and TCS Credit received \\cf0");
            mrtf.EndTable();

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The header is drawn as two stacked strips. The first has no bottom border and the
            // second has no top border, so their labels read as one two-line header cell.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 3000,5000, 7000,9000,15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN of Deductor /GSTIN ", "Gross Value", "Sales Return", "Net Value", "Amount");
            mrtf.EndTable();
            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // Column 5 of the first strip spans 9000 to 15000 and holds "Amount". In the second
            // strip that span splits into 9000–11000, 11000–13000 and 13000–15000, and only those
            // cells, 5 to 7, get a top rule. This places the three tax heads under "Amount".
            rtfFunc.DefineArray(ref TopLineDisplay, 5,6,7);
            rtfFunc.DefineArray(ref colwidth, 3000, 5000, 7000, 9000, 11000,13000,15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "of e-Commerce Operator","","","", "Integrated tax", "Central Tax", "State/UT Tax");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder=TopBorder = true;
            // Resets the top rule so that this table, and every later one including the totals
            // tables inside FunFillPoint9A and FunFillPoint9B, is drawn without it.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Prints the column-number row, (1) to (7), under the header.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)";

            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
            mrtf.EndTable();
            // Blanks the numbering so it does not appear in the first data row, which reuses z1 to
            // z7.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";

            // A single full-width strip with no top border, so the sub-heading sits flush under
            // the table above.
            LeftBorder =RightBorder =BottomBorder= true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,"\\B", "\\L" ,"9A. TDS");
            mrtf.EndTable();
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            // The seven-column layout and full borders must be set here. FunFillPoint9A prints
            // into this table and later reopens a totals table using these same fields.
            rtfFunc.DefineArray(ref colwidth, 3000, 5000, 7000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Writes the TDS rows, and its total if there is one, into the table just opened.
            FunFillPoint9A(mrtf);
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L" ,"9B. TCS");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 3000, 5000, 7000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Same layout and flow as 9A, but only entries whose ent_type is "tcs" reach this
            // table.
            FunFillPoint9B(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Lists TDS credit rows grouped by counterparty GSTIN, then a bold total row. With no
        /// source table or no GSTINs, it prints a single blank row and no total.
        /// </summary>
        private void FunFillPoint9A(RTF mrtf)
        {
            // Zeroes all twelve accumulators, including the ones only section 8B uses. This keeps
            // the nonzero check below from seeing totals left over from earlier output.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = diamt_ITC = dcamt_ITC = dsamt_ITC = dCessAmt_ITC = dSalesReturn = dNetVal = 0;
            // The named lookup on the data set's table collection returns null when no table of
            // that name exists, and that is the case tested next.
            DataTable dtCum = data.Tables["TblCrdtRec"];

            if (dtCum == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
            }
            else
            {
                DataView dv = dtCum.DefaultView;
                // The filter is cleared because DefaultView belongs to the table and is shared.
                // The loop below leaves it filtered to the last GSTIN, and without this reset the
                // distinct list would hold only that one GSTIN.
                dv.RowFilter = "";

                // Builds a table of the distinct cgstin values, in view order.
                DataTable dtCounterpartyGstins = dv.ToTable(true, new string[] { "cgstin" });
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                if (dtCounterpartyGstins.Rows.Count <= 0)
                {
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                    // Returning here skips the total row entirely.
                    return;
                }
                else
                {
                    foreach (DataRow dr in dtCounterpartyGstins.Rows)
                    {
                        z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                        z1 = dr["cgstin"].ToString();
                        // Doubles single quotes to meet DataView filter syntax. For example, a
                        // value A'B becomes cgstin = 'A''B'.
                        dv.RowFilter = string.Format("cgstin = '{0}'", dr["cgstin"].ToString().Replace("'", "''"));
                        // A null cgstin appears in the distinct list as an empty string, and the
                        // filter on '' does not match it. That GSTIN then gets one row with only
                        // column 1 filled.
                        if (dv.Count == 0)
                        {
                            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7);
                        }
                        else
                        {
                            // z1 is not cleared inside this loop, so every line item printed for a
                            // GSTIN repeats that GSTIN in column 1.
                            for (int cnt = 0; cnt < dv.Count; cnt++)
                            {
                                z2 = z3 = z4 = z5 = z6 = z7 = "";
                                DataRowView x = dv[cnt];
                                // Only TDS entries are printed here, with case and surrounding
                                // spaces ignored. A GSTIN whose entries are all TCS produces no
                                // row in this table.
                                if (x["ent_type"].ToString().Trim().ToLower() == "tds")
                                {
                                    // The entry's items are its child rows through the
                                    // "RelCrdtRec" relation on the data set.
                                    DataRow[] r1 = x.Row.GetChildRows("RelCrdtRec");
                                    LineItemFillPoint9A(mrtf, r1, "crdtrec");
                                }
                            }
                        }
                    }
                }
                // Prints a total row only when some accumulator is nonzero. A section whose items
                // all sum to zero ends without one.
                if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0 || dSalesReturn != 0 || dNetVal != 0)
                {
                    // Opens the totals table with the layout fields as they stand, which is the
                    // seven-column layout PrintPoint9 set before the call.
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    // Clears all 21 cells so nothing from the last item row shows in the total
                    // row.
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    z1 = "Total";
                    // Totals use two decimals; for example, 1234.5 becomes "1234.50".
                    z2 = dval.ToString("0.00");
                    z3 = dSalesReturn.ToString("0.00");
                    z4 = dNetVal.ToString("0.00");
                    z5 = diamt.ToString("0.00");
                    z6 = dcamt.ToString("0.00");
                    z7 = dsamt.ToString("0.00");
                    
                    rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
                    mrtf.EndTable();
                }
            }
        }
        /// <summary>
        /// Prints each credit item of one entry and adds its values to the totals. Column 1 comes
        /// from the caller's z1, the GSTIN.
        /// </summary>
        private void LineItemFillPoint9A(RTF mrtf, DataRow[] dritems, string InvType)
        {
            // An entry with no child rows still prints one row: the GSTIN, with z2 to z7 blank
            // because the caller just cleared them.
            if (dritems.Length == 0)
            { rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7); }
            for (int i = 0; i < dritems.Length; ++i)
            {
                DataRow dr = dritems[i];
                z2 = z3 = z4 = z5 = z6 = z7 = "";
                {
                    double x1 = ConvertToNum(dr["inv_val"]); //-- inv_val - Invoice Value against which TDS is considered
                    {
                        double x2 = ConvertToNum(dr["valtxpaid"]); // -- valtxpaid - Value against which tax was actually paid
                        z2 = x1.ToString();
                        z3 = x2.ToString();
                        // Column 3 shows valtxpaid and column 4 shows the difference from inv_val.
                        // For example, inv_val 1000 and valtxpaid 200 print as 1000, 200 and 800.
                        z4 = (x1 - x2).ToString();
                        z5 = ConvertToNum(dr["iamt"]).ToString();
                        z6 = ConvertToNum(dr["camt"]).ToString();
                        z7 = ConvertToNum(dr["samt"]).ToString();
                        // Adds the printed strings into the shared totals that FunFillPoint9A
                        // reports after its loop.
                        dval += Convert.ToDouble(z2 == "" ? "0" : z2);
                        dSalesReturn += Convert.ToDouble(z3 == "" ? "0" : z3);
                        dNetVal += Convert.ToDouble(z4 == "" ? "0" : z4);
                        diamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                        dcamt += Convert.ToDouble(z6 == "" ? "0" : z6);
                        dsamt += Convert.ToDouble(z7 == "" ? "0" : z7);
                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, "\\L", z2, z3, z4, z5, z6, z7);
                    }
                }
            }        
        }
        //Tcs
        private void FunFillPoint9B(RTF mrtf)
        {
            // This reset is needed here too, because FunFillPoint9A runs first and leaves its TDS
            // sums in the same fields.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = diamt_ITC = dcamt_ITC = dsamt_ITC = dCessAmt_ITC = dSalesReturn = dNetVal = 0;
            DataTable dtCum = data.Tables["TblCrdtRec"];

            if (dtCum == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
            }
            else
            {
                DataView dv = dtCum.DefaultView;
                // FunFillPoint9A leaves this same view filtered to its last GSTIN. Clearing the
                // filter restores all rows before the distinct list is built.
                dv.RowFilter = "";

                DataTable dtCounterpartyGstins = dv.ToTable(true, new string[] { "cgstin" });
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                if (dtCounterpartyGstins.Rows.Count <= 0)
                {
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                    return;
                }
                else
                {
                    foreach (DataRow dr in dtCounterpartyGstins.Rows)
                    {
                        z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                        z1 = dr["cgstin"].ToString();
                        dv.RowFilter = string.Format("cgstin = '{0}'", dr["cgstin"].ToString().Replace("'", "''"));
                        if (dv.Count == 0)
                        {
                            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7);
                        }
                        else
                        {
                            for (int cnt = 0; cnt < dv.Count; cnt++)
                            {
                                z2 = z3 = z4 = z5 = z6 = z7 = "";
                                DataRowView x = dv[cnt];
                                // Only TCS entries pass, so TDS-only GSTINs print nothing in 9B.
                                if (x["ent_type"].ToString().Trim().ToLower() == "tcs")
                                {
                                    DataRow[] r1 = x.Row.GetChildRows("RelCrdtRec");
                                    LineItemFillPoint9B(mrtf, r1, "crdtrec");
                                }
                            }
                        }
                    }
                }
                // As in 9A, the total row appears only when some accumulator is nonzero.
                if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0 || dSalesReturn != 0 || dNetVal != 0)
                {
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    z1 = "Total";
                    z2 = dval.ToString("0.00");
                    z3 = dSalesReturn.ToString("0.00");
                    z4 = dNetVal.ToString("0.00");
                    z5 = diamt.ToString("0.00");
                    z6 = dcamt.ToString("0.00");
                    z7 = dsamt.ToString("0.00");
                   
                    rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
                    mrtf.EndTable();
                }
            }
        }
        /// <summary>
        /// Works the same way as LineItemFillPoint9A, including the blank row for an entry with no
        /// items and the running totals.
        /// </summary>
        private void LineItemFillPoint9B(RTF mrtf, DataRow[] dritems, string InvType)
        {
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
            }
            for (int i = 0; i < dritems.Length; ++i)
            {
                DataRow dr = dritems[i];
                z2 = z3 = z4 = z5 = z6 = z7 = "";
                {
                    double x1 = ConvertToNum(dr["inv_val"]); //-- inv_val - Invoice Value against which TCS is considered
                    {
                        double x2 = ConvertToNum(dr["valtxpaid"]); // -- valtxpaid - Value against which tax was actually paid
                        z2 = x1.ToString();
                        z3 = x2.ToString();
                        z4 = (x1 - x2).ToString();
                        z5 = ConvertToNum(dr["iamt"]).ToString();
                        z6 = ConvertToNum(dr["camt"]).ToString();
                        z7 = ConvertToNum(dr["samt"]).ToString();
                        dval += Convert.ToDouble(z2 == "" ? "0" : z2);
                        dSalesReturn += Convert.ToDouble(z3 == "" ? "0" : z3);
                        dNetVal += Convert.ToDouble(z4 == "" ? "0" : z4);
                        diamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                        dcamt += Convert.ToDouble(z6 == "" ? "0" : z6);
                        dsamt += Convert.ToDouble(z7 == "" ? "0" : z7);
                        // Unlike the 9A writer, the marker before z2 is \R rather than \L.
                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, "\\R", z2, z3, z4, z5, z6, z7);
                    }
                }
            }     
        }
    }
}
