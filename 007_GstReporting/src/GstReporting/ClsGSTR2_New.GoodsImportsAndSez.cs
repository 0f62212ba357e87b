/*
 * Writes two RTF report sections from the shared DataSet `data`: one built from the rows of
 * Tblimp_g, and one built from TblB2B rows whose ctype is sez, grouped by supplier ctin. Each
 * FunFill method resets the shared amount accumulators, fills the header fields z1 to z4 for each
 * parent row, and hands that row's child item rows to its LineItem helper. The helper fills z5 to
 * z11, adds the amounts to the accumulators and prints one row per item. Because the header cells
 * ride along in the shared z fields, they must be set before the helper runs. A bold Total row
 * follows only when some accumulator is nonzero.
 */
using System;
using System.Linq;
using System.Data;
using GSTRJson;
using RTFDoc;

namespace GstReporting
{
    public partial class ClsGSTR2_New : GSTR
    {
        /// <summary>
        /// Prints one group of item rows per Tblimp_g row, then the section total. z1 is never set
        /// here, so the first column stays blank on every data row.
        /// </summary>
        private void FunFillPoint5A(RTF mrtf)
        {
            // Totals are class fields that LineItemFillPoint5A adds to, so they must be zeroed
            // before the loop or the previous section's sums would leak in.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = diamt_ITC = dcamt_ITC = dsamt_ITC = dCessAmt_ITC = 0;
            DataView dv = data.Tables["Tblimp_g"].DefaultView;
            // Clears any filter an earlier caller left on the shared DefaultView, so every row is
            // counted.
            dv.RowFilter = "";
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";
            // An empty table still gets one row of blank cells and no total table.
            if (dv.Count == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8, "\\L", z9,
                "\\R", z10, z11);
                return;
            }
            for (int i = 0; i < dv.Count; i++)
            {
                DataRowView drv = dv[i];
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";
                SupStateCode = drv["state_cd"].ToString().Trim();
                string z = drv["sbnum"].ToString().Trim();
                // Left-pads the bill number with zeros to seven characters, so "123" becomes
                // "0000123"; a value already seven or more characters long is unchanged.
                z2 = z.PadLeft(7, '0');
                z3 = ValDate(drv["sbdt"]);
                z4 = ConvertToNum(drv["val"]).ToString();
                dval = dval + Convert.ToDouble(z4 == "" ? "0" : z4);
                // Item rows come through the DataSet relation Relimp_g, so that relation must
                // exist on the table.
                DataRow[] r = drv.Row.GetChildRows("Relimp_g");
                LineItemFillPoint5A(mrtf, r, "imp_g");
            }
            // The Total table is written only when an accumulator is nonzero. In this section only
            // dval, dtxval, diamt, dCessAmt, diamt_ITC and dCessAmt_ITC are ever added to.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Clears every header field, so the Total row carries only the label and the
                // summed columns.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z6 = dtxval.ToString("0.00");
                z7 = diamt.ToString("0.00");
                z8 = dCessAmt.ToString("0.00");

                z10 = diamt_ITC.ToString("0.00");
                z11 = dCessAmt_ITC.ToString("0.00");

                // The invoice-value total is dval, summed from the parent rows rather than from
                // the items.
                z4 = dval.ToString("0.00");

                rtfFunc.PrintInTable(ref mrtf, "\\R",
                "\\B", z1, z2, z3, "\\B", z4,
                z5, "\\B", z6, "\\B", z7, "\\B", z8,
                z9, "\\B", z10, "\\B", z11);
       
            mrtf.EndTable();
            }
        }


        /// <summary>
        /// Emits one table per item row, formats its amount columns into z5 to z11 and adds them to
        /// the running totals. It relies on the caller having set z1 to z4, and on MergeRowNo being
        /// 0 on entry.
        /// </summary>
        private void LineItemFillPoint5A(RTF mrtf, DataRow[] dritems, string InvType)
        {
            // With no items, the header fields are still printed as a single row, so the parent
            // row is not lost from the report.
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5
                , z6, z7, z8, z9, z10, z11);
            }

            for (int j = 0; j < dritems.Length; j++)
            {
                // With three items: j=0 sets columns 1 to 4 in both merge arrays and opens a table
                // with MergeRowNo 1. j=1 and j=2 each close the previous table and open one with
                // MergeRowNo 2. With a single item, this test fails at j=0, and the MergeRowNo==0
                // branch opens a plain table.
                if (j == 0 && j < dritems.Length - 1)
                {
                    rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4);
                    rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4);
                    MergeRowNo = 1;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if(j > 0)
                {
                    // Each item row sits in its own table, so the previous row's table is closed
                    // first.
                    mrtf.EndTable();
                    MergeRowNo = 2;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if(MergeRowNo == 0)
                {
                    // Reached only for a single-item group. It relies on the previous group's
                    // cleanup having left MergeRowNo at 0.
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }

                DataRow r = dritems[j];
                // Clears the per-item fields so that values from the previous item cannot print
                // again, while z1 to z4 keep the parent's values.
                z6 = z5 = z8 = z9 = z10 = z11 = "";
                // For this caller InvType is "imp_g", so the branch always runs. "exp" and "at"
                // would leave the amount cells blank and add nothing to the totals.
                if (InvType != "exp" && InvType != "at")
                {
                    if (InvType != "at")
                    {
                        z6 = ConvertToNum(r["txval"]).ToString();
                    }

                    z5 = ConvertToNum(r["Rate"]).ToString();
                    z7 = ConvertToNum(r["iamt"]).ToString();

                    // The cess amount is read only when the item table has a CessRate column;
                    // otherwise z8 stays blank and counts as 0.
                    if (r.Table.Columns.Contains("CessRate"))
                    {
                        z8 = ConvertToNum(r["CessAmt"]).ToString();
                    }


                    string zoption = retEligibility(r);
                    z9 = zoption;


                    z10 = ConvertToNum(r["igstavbl"]).ToString();
                    z11 = ConvertToNum(r["cessavbl"]).ToString();

                    // When ITC is available, for example igstavbl 180 and cessavbl 0, but
                    // eligibilitytype is "no" in any case, the DataRow itself is rewritten to "IP"
                    // and the eligibility text is recomputed. Later readers of `data` see the
                    // changed value.
                    if (ConvertToNum(r["igstavbl"]) + ConvertToNum(r["cessavbl"]) != 0 && r["eligibilitytype"].ToString().Trim().ToUpper() == "NO")
                    {
                        r["eligibilitytype"] = "IP";
                        zoption = retEligibility(r);
                        z9 = zoption;
                    }
                }

                
                // Blank cells count as 0. Each nonblank value is parsed back from the text
                // ConvertToNum produced, so any rounding in that text flows into the totals.
                dtxval = dtxval + Convert.ToDouble(z6 == "" ? "0" : z6);
                diamt = diamt + Convert.ToDouble(z7 == "" ? "0" : z7);
                dCessAmt = dCessAmt + Convert.ToDouble(z8 == "" ? "0" : z8);

                diamt_ITC = diamt_ITC + Convert.ToDouble(z10 == "" ? "0" : z10);
                dCessAmt_ITC = dCessAmt_ITC + Convert.ToDouble(z11 == "" ? "0" : z11);


                // z1 to z4 are printed on every item row. The merge settings on the table decide
                // how those repeated header cells are laid out.
                rtfFunc.PrintInTable(ref mrtf, "\\L",
                                        z1, z2, "\\L", z3, "\\R", z4,
                                        z5, z6, z7, z8, "\\L", z9,
                                        "\\R", z10, z11);


                // After the last item, the table is closed and the merge arrays and MergeRowNo are
                // reset, so the next group starts from the single-table state.
                if (j == dritems.Length - 1)
                {
                    mrtf.EndTable();
                    rtfFunc.DefineArray(ref MergeCols1, 0);
                    rtfFunc.DefineArray(ref MergeCols2, 0);
                    MergeRowNo = 0;
                }
            }
        }


        //******************************Point 5B
        private void FunFillPoint5B(RTF mrtf)
        {

            // Same accumulator reset as the imports section. These fields are shared, so the two
            // sections must not run interleaved.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = diamt_ITC = dcamt_ITC = dsamt_ITC = dCessAmt_ITC = 0;
            DataView dv = data.Tables["TblB2B"].DefaultView;
            dv.RowFilter = "";
            // Builds a table of distinct ctin values, so each supplier is visited once even when
            // it has many invoices.
            DataTable dt = dv.ToTable(true, "ctin");
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";
            // With no supplier rows, a single blank row is printed and no total table is written.
            if (dt.Rows.Count <= 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
                return;
            }
            foreach (DataRow drt in dt.Rows)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";
                // z1 holds the supplier ctin for all of its invoices, because the inner loop
                // clears only z2 onward.
                z1 = drt["ctin"].ToString();
                // Doubles single quotes so that a ctin such as O'X becomes 'O''X' and stays a
                // valid RowFilter literal.
                dv.RowFilter = string.Format("ctin = '{0}'", drt["ctin"].ToString().Replace("'", "''"));
                // This prints a row with only the ctin when the filter matches nothing, for
                // example when the stored ctin has surrounding spaces that the filter comparison
                // does not match.
                if (dv.Count == 0)
                {
                    rtfFunc.PrintInTable(ref mrtf, "\\L",
                        z1, z2, "\\L", z3, "\\R", z4,
                        z5, z6, z7, z8, "\\L", z9,
                        "\\R", z10, z11);
                }
                for (int i = 0; i < dv.Count; i++)
                {
                    z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";
                    DataRowView drv = dv[i];

                    SupStateCode = drv["state_cd"].ToString().Trim();
                    // When inum is an empty string, the reference column stands in as the invoice
                    // identifier.
                    z2 = drv["inum"].ToString() != "" ? drv["inum"].ToString() : drv["reference"].ToString();
                    z3 = ValDate(drv["idt"]);
                    z4 = ConvertToNum(drv["val"]).ToString();
                    // Only invoices whose trimmed, case-insensitive ctype is sez are added to dval
                    // and printed. Other invoices of the same supplier produce no rows and no
                    // totals.
                    if (drv["ctype"].ToString().Trim().ToLower() == "sez")
                    {
                        dval = dval + Convert.ToDouble(z4 == "" ? "0" : z4);
                        DataRow[] r = drv.Row.GetChildRows("RelB2B");
                        LineItemFillPoint5B(mrtf, r, "b2b");
                    }
                }

            }

            // The Total table is written only when some accumulator is nonzero, so a supplier list
            // with no sez invoices ends without a total.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z6 = dtxval.ToString("0.00");
                z7 = diamt.ToString("0.00");
                z8 = dCessAmt.ToString("0.00");

                z10 = diamt_ITC.ToString("0.00");
                z11 = dCessAmt_ITC.ToString("0.00");

                z4 = dval.ToString("0.00");

                rtfFunc.PrintInTable(ref mrtf, "\\R",
                "\\B", z1, z2, z3, "\\B", z4,
                z5, "\\B", z6, "\\B", z7, "\\B", z8,
                z9, "\\B", z10, "\\B", z11);


                mrtf.EndTable();
            }
        }

        /// <summary>
        /// Works like LineItemFillPoint5A for the B2B items, with InvType "b2b". It reads the same
        /// item columns and updates the same shared totals and merge state.
        /// </summary>
        private void LineItemFillPoint5B(RTF mrtf, DataRow[] dritems, string InvType)
        {
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5
                , z6, z7, z8, z9, z10, z11);
            }

            for (int j = 0; j < dritems.Length; j++)
            {
                // The table-opening rules match the imports helper. The first of several items
                // opens a merged table with MergeRowNo 1, each later item reopens with MergeRowNo
                // 2, and a lone item uses the plain table.
                if (j == 0 && j < dritems.Length - 1)
                {
                    rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4);
                    rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4);
                    MergeRowNo = 1;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if (j > 0)
                {
                    mrtf.EndTable();
                    MergeRowNo = 2;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if (MergeRowNo == 0)
                {
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }

                DataRow r = dritems[j];
                // This reset includes z7, so a blank IGST cell cannot inherit the previous item's
                // value.
                z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";
                if (InvType != "exp" && InvType != "at")
                {
                    if (InvType != "at")
                    {
                        z6 = ConvertToNum(r["txval"]).ToString();
                    }

                    z5 = ConvertToNum(r["Rate"]).ToString();
                    z7 = ConvertToNum(r["iamt"]).ToString();

                    if (r.Table.Columns.Contains("CessRate"))
                    {
                        z8 = ConvertToNum(r["CessAmt"]).ToString();
                    }


                    string zoption = retEligibility(r);
                    z9 = zoption;
                    

                    z10 = ConvertToNum(r["igstavbl"]).ToString();
                    z11 = ConvertToNum(r["cessavbl"]).ToString();

                    // This rewrites eligibilitytype to "IP" in the shared DataRow when ITC is
                    // available but the type is "no", exactly as in the imports section.
                    if (ConvertToNum(r["igstavbl"]) + ConvertToNum(r["cessavbl"]) != 0 && r["eligibilitytype"].ToString().Trim().ToUpper() == "NO")
                    {
                        r["eligibilitytype"] = "IP";
                        zoption = retEligibility(r);
                        z9 = zoption;
                    }
                }


                // Blank cells count as 0. dcamt and dsamt are not touched here, so the CGST and
                // SGST totals stay zero for this section.
                dtxval = dtxval + Convert.ToDouble(z6 == "" ? "0" : z6);
                diamt = diamt + Convert.ToDouble(z7 == "" ? "0" : z7);
                dCessAmt = dCessAmt + Convert.ToDouble(z8 == "" ? "0" : z8);

                diamt_ITC = diamt_ITC + Convert.ToDouble(z10 == "" ? "0" : z10);
                dCessAmt_ITC = dCessAmt_ITC + Convert.ToDouble(z11 == "" ? "0" : z11);


                rtfFunc.PrintInTable(ref mrtf, "\\L",
                                        z1, z2, "\\L", z3, "\\R", z4,
                                        z5, z6, z7, z8, "\\L", z9,
                                        "\\R", z10, z11);


                // The final cleanup restores MergeRowNo 0, so the next invoice's single-item case
                // opens its table through the MergeRowNo==0 branch.
                if (j == dritems.Length - 1)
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
