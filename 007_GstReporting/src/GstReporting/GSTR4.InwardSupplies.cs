/*
 * Renders the inward-supply sections 4A to 4D of a GSTR-4 report into an RTF document, reading
 * from the tables of the shared DataSet data. Each FunFillPoint method picks invoice rows from one
 * table and adds their invoice values into the shared field dval. It then passes each chosen
 * invoice's child rows, reached through a named DataRelation, to a LineItem helper. The helper
 * prints one table row per item and adds the item amounts into dtxval, diamt, dcamt, dsamt and
 * dCessAmt. The helpers read the invoice cells z1 to z4 and z11 that the caller left in shared
 * string fields, and they open and close tables themselves using the shared MergeCols1, MergeCols2
 * and MergeRowNo. Because all this state is class-wide, each section resets it at its start and
 * the sections must run one at a time.
 */
using System;
using System.Linq;
using System.Data;
using GSTExtLib;
using Newtonsoft.Json;
using GSTRJson;

namespace GstReporting
{
   public partial class GSTR4 : GSTR
   {

        #region "4A - Inward Supplies from registered suppliers - B2B"

        /// <summary>
        /// Prints section 4A from TblB2B, grouped by supplier id: it takes the distinct ctin values
        /// first and then refilters the view for each one, so all invoices of a supplier print
        /// together. Only invoices not under reverse charge and not of customer type sez are
        /// printed and counted.
        /// </summary>
        void FunFillPoint4A(RTFDoc.RTF mrtf)
        {
            // These accumulators are class fields shared with the line-item helper, so they must
            // be zeroed here or a previous section's totals would carry into this one.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;

            System.Data.DataView dvInward = data.Tables["TblB2B"].DefaultView;
            // The DefaultView is shared, so its filter is cleared first to make sure the
            // distinct-ctin list below sees every row, whatever filter an earlier section left on
            // it.
            dvInward.RowFilter = "";


            DataTable dtInwardctin = new DataTable();

            // ToTable with distinct set to true gives one row per ctin value; for example, three
            // invoices from two suppliers give two rows.
            dtInwardctin = dvInward.ToTable(true, new string[] { "ctin" });

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

            // With no invoice rows at all, one row of empty cells is printed as a placeholder and
            // no Total row follows.
            if (dtInwardctin.Rows.Count <= 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
                return;
            }


            foreach (DataRow drInward in dtInwardctin.Rows)
            {
                // Blank supplier ids and ids that are not exactly 15 characters long are skipped,
                // so their invoices neither print nor count toward the totals.
                if (!string.IsNullOrEmpty(drInward["ctin"].ToString()))
                {
                    if (drInward["ctin"].ToString().Length == 15)
                    {
                        z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

                        z1 = drInward["ctin"].ToString();

                        // Single quotes are doubled because RowFilter uses DataColumn expression
                        // syntax, where an unescaped quote would end the string literal.
                        dvInward.RowFilter = string.Format("ctin = '{0}'", drInward["ctin"].ToString().Replace("'", "''"));


                        // If the filter matches nothing, a row holding only the supplier id is
                        // printed.
                        if (dvInward.Count == 0)
                        {
                            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11, z12, "\\R", z13, z14, z15, z16);
                        }
                        for (int i = 0; i < dvInward.Count; i++)
                        {
                            // z1 is deliberately not cleared, so the supplier id stays in the
                            // first cell of every invoice row for this supplier.
                            z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

                            System.Data.DataRowView drv = dvInward[i];

                            SupStateCode = drv["state_cd"].ToString().Trim();

                            // When the invoice number is empty, the reference column is shown in
                            // its place.
                            z2 = drv["inum"].ToString() != "" ? drv["inum"].ToString() : drv["reference"].ToString();
                            z3 = ValDate(drv["idt"]);
                            z4 = ConvertToNum(drv["val"]).ToString();
                            // The invoice-level cells z2, z3, z4 and z11 stay in the fields while
                            // the helper prints the items, so every item row repeats them.
                            z11 = drv["strpos"].ToString();

                            // Both values are trimmed and lower-cased before comparing. For
                            // example, rchrg "N" with ctype "SEZ" is still left out by the sez
                            // test. An invoice that fails this test prints nothing and adds
                            // nothing.
                            if (drv["rchrg"].ToString().Trim().ToLower() == "n" && drv["ctype"].ToString().Trim().ToLower() != "sez")
                            {
                                dval += Convert.ToDouble(z4 == "" ? "0" : z4);

                                // GetChildRows needs the relation RelB2B to be defined on data; it
                                // returns the item rows of this invoice.
                                System.Data.DataRow[] dritems = drv.Row.GetChildRows("RelB2B");
                                LineItemFillPoint4A(mrtf, dritems, "b2b");
                            }
                        }
                    }
                }
            }
            // The Total row appears only if some sum is nonzero. A section whose invoices were all
            // filtered out therefore ends with no Total row.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                // The Total row gets its own table built from the current layout fields. After a
                // helper call that printed items, the merge settings are back to none, so this row
                // is not merged.
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                // z17 to z21 are cleared as well here, unlike in the per-row resets.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                z1 = "Total";
                // "0.00" gives exactly two decimals; for example, items with taxable values 1000.5
                // and 200 give z6 "1200.50".
                z6 = dtxval.ToString("0.00");
                z7 = diamt.ToString("0.00");
                z8 = dcamt.ToString("0.00");
                z9 = dsamt.ToString("0.00");
                z10 = dCessAmt.ToString("0.00");
                z4 = dval.ToString("0.00");
                // Only the sums are filled: the invoice total goes in the fourth cell, followed by
                // the taxable value and the four tax amounts. The rate cell z5 stays empty. The \R
                // and \B tokens are format markers passed through to PrintInTable ahead of the
                // cells.
                rtfFunc.PrintInTable(ref mrtf, z1, z2, z3, "\\R", "\\B", z4, z5, "\\B", z6, "\\B", z7, "\\B", z8, "\\B", z9, "\\B", z10, z11);

                mrtf.EndTable();
            }
        }

        /// <summary>
        /// Prints one row per item of one invoice and adds the item amounts into the shared
        /// accumulators. An invoice with several items prints each row in its own table, with
        /// columns 1, 2, 3, 4 and 11 set to merge so the repeated invoice cells can appear as one
        /// block. The first row uses MergeRowNo 1 and later rows use 2.
        /// </summary>
        void LineItemFillPoint4A(RTFDoc.RTF mrtf, DataRow[] dritems, string InvType)
        {
            // With no items, only the caller's invoice cells are printed, no table is opened, and
            // no item amounts are added, although the caller has already added the invoice value
            // to dval.
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
            }
            for (int j = 0; j < dritems.Length; j++)
            {
                // This test is true only for the first item when there are at least two. For
                // example, with three items, j=0 takes this branch and j=1 and j=2 take the next
                // one.
                if (j == 0 && j < dritems.Length - 1)
                {
                    rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 11);
                    rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 11);
                    MergeRowNo = 1;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if (j > 0)
                {
                    // Each later item closes the previous row's table and opens a new one marked
                    // 2, which continues the merge begun by the first row.
                    mrtf.EndTable();
                    MergeRowNo = 2;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if (MergeRowNo == 0)
                {
                    // Reached only for an invoice with a single item. If MergeRowNo is still
                    // nonzero at this point, no table is opened before the row is printed.
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }

                DataRow dr;
                dr = dritems[j];
                // The invoice cells z1 to z4 and z11 are kept, while the previous item's amount
                // cells are cleared so that a missing amount is not carried over.
                z5 = z6 = z7 = z8 = z9 = z10 = z12 = z13 = z14 = z15 = z16 = "";

                // With InvType "b2b", as passed by FunFillPoint4A, this block always runs and the
                // b2b test below also holds, so the central and state amounts are filled.
                if (InvType != "exp" && InvType != "at")
                {
                    if (InvType != "at")
                    {
                        z6 = ConvertToNum(dr["txval"]).ToString();
                    }
                    z5 = ConvertToNum(dr["Rate"]).ToString();
                    z7 = ConvertToNum(dr["iamt"]).ToString();
                    if (InvType == "b2b" || InvType == "exp" || InvType == "at")
                    {
                        z8 = ConvertToNum(dr["camt"]).ToString();
                        z9 = ConvertToNum(dr["samt"]).ToString();
                    }
                    // CessAmt is tried first. If reading it throws, for example because the
                    // DataRow indexer throws ArgumentException when the table has no such column,
                    // CsAmt is read instead.
                    try
                    {
                        z10 = ConvertToNum(dr["CessAmt"]).ToString();
                    }
                    catch
                    {
                        z10 = ConvertToNum(dr["CsAmt"]).ToString();
                    }
                }

                // Empty cells add zero. For example, an item with txval 1000, iamt 180 and empty
                // camt and samt adds 1000 to dtxval and 180 to diamt.
                dtxval += Convert.ToDouble(z6 == "" ? "0" : z6);
                diamt += Convert.ToDouble(z7 == "" ? "0" : z7);
                dcamt += Convert.ToDouble(z8 == "" ? "0" : z8);
                dsamt += Convert.ToDouble(z9 == "" ? "0" : z9);
                dCessAmt += Convert.ToDouble(z10 == "" ? "0" : z10);

                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11);
                // After the last item, the table is closed and the merge columns and MergeRowNo
                // are reset to none. The next invoice then starts fresh, and if it has one item it
                // takes the MergeRowNo == 0 branch.
                if (j == dritems.Length - 1)
                {
                    mrtf.EndTable();
                    rtfFunc.DefineArray(ref MergeCols1, 0);
                    rtfFunc.DefineArray(ref MergeCols2, 0);
                    MergeRowNo = 0;
                }
            }
        }

        #endregion

        #region "4B - Inward Supplies attracting reverse charge - B2B"

        /// <summary>
        /// Prints section 4B from TblB2B with the same supplier grouping, row layout and Total row
        /// as 4A. It keeps only invoices marked as reverse charge, with no customer-type test.
        /// </summary>
        void FunFillPoint4B(RTFDoc.RTF mrtf)
        {
            // This section's sums must start from zero because 4A used the same fields.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;

            System.Data.DataView dvInward = data.Tables["TblB2B"].DefaultView;
            // Clears any filter left on the shared view by 4A, which ends with the view filtered
            // to its last supplier.
            dvInward.RowFilter = "";


            DataTable dtInwardctin = new DataTable();

            dtInwardctin = dvInward.ToTable(true, new string[] { "ctin" });

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

            if (dtInwardctin.Rows.Count <= 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
                return;
            }

            foreach (DataRow drInward in dtInwardctin.Rows)
            {
                if (!string.IsNullOrEmpty(drInward["ctin"].ToString()))
                {
                    // As in 4A, supplier ids that are not 15 characters long are skipped entirely.
                    if (drInward["ctin"].ToString().Length == 15)
                    {
                        z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

                        z1 = drInward["ctin"].ToString();

                        // The quote escaping keeps a ctin that contains an apostrophe from
                        // breaking the filter expression.
                        dvInward.RowFilter = string.Format("ctin = '{0}'", drInward["ctin"].ToString().Replace("'", "''"));


                        if (dvInward.Count == 0)
                        {
                            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11);
                        }
                        for (int i = 0; i < dvInward.Count; i++)
                        {
                            z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

                            System.Data.DataRowView drv = dvInward[i];

                            SupStateCode = drv["state_cd"].ToString().Trim();

                            z2 = drv["inum"].ToString() != "" ? drv["inum"].ToString() : drv["reference"].ToString();
                            z3 = ValDate(drv["idt"]);
                            z4 = ConvertToNum(drv["val"]).ToString();
                            z11 = drv["strpos"].ToString();

                            // Only "y", after trimming and lower-casing, is accepted; any other
                            // value, including an empty one, leaves the invoice unprinted and
                            // uncounted.
                            if (drv["rchrg"].ToString().Trim().ToLower() == "y")
                            {
                                dval += Convert.ToDouble(z4 == "" ? "0" : z4);

                                // The item rows come through the same RelB2B relation that 4A
                                // uses.
                                System.Data.DataRow[] dritems = drv.Row.GetChildRows("RelB2B");
                                LineItemFillPoint4B(mrtf, dritems, "b2b");
                            }
                        }
                    }
                }
            }
            // If no invoice qualified, no Total row and no extra table are produced.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                z1 = "Total";
                z6 = dtxval.ToString("0.00");
                z7 = diamt.ToString("0.00");
                z8 = dcamt.ToString("0.00");
                z9 = dsamt.ToString("0.00");
                z10 = dCessAmt.ToString("0.00");
                z4 = dval.ToString("0.00");
                rtfFunc.PrintInTable(ref mrtf, z1, z2, z3, "\\R", "\\B", z4, z5, "\\B", z6, "\\B", z7, "\\B", z8, "\\B", z9, "\\B", z10, z11);

                mrtf.EndTable();
            }
        }

        /// <summary>
        /// Follows the same table-opening, merge and accumulation steps as LineItemFillPoint4A, row
        /// for row, and ends by resetting the merge state for the next invoice.
        /// </summary>
        void LineItemFillPoint4B(RTFDoc.RTF mrtf, DataRow[] dritems, string InvType)
        {
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
            }
            for (int j = 0; j < dritems.Length; j++)
            {
                if (j == 0 && j < dritems.Length - 1)
                {
                    rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 11);
                    rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 11);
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

                DataRow dr;
                dr = dritems[j];
                z5 = z6 = z7 = z8 = z9 = z10 = z12 = z13 = z14 = z15 = z16 = "";

                if (InvType != "exp" && InvType != "at")
                {
                    if (InvType != "at")
                    {
                        z6 = ConvertToNum(dr["txval"]).ToString();
                    }
                    z5 = ConvertToNum(dr["Rate"]).ToString();
                    z7 = ConvertToNum(dr["iamt"]).ToString();
                    if (InvType == "b2b" || InvType == "exp" || InvType == "at")
                    {
                        z8 = ConvertToNum(dr["camt"]).ToString();
                        z9 = ConvertToNum(dr["samt"]).ToString();
                    }
                    try
                    {
                        z10 = ConvertToNum(dr["CessAmt"]).ToString();
                    }
                    catch
                    {
                        z10 = ConvertToNum(dr["CsAmt"]).ToString();
                    }
                }

                dtxval += Convert.ToDouble(z6 == "" ? "0" : z6);
                diamt += Convert.ToDouble(z7 == "" ? "0" : z7);
                dcamt += Convert.ToDouble(z8 == "" ? "0" : z8);
                dsamt += Convert.ToDouble(z9 == "" ? "0" : z9);
                dCessAmt += Convert.ToDouble(z10 == "" ? "0" : z10);

                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11);
                if (j == dritems.Length - 1)
                {
                    mrtf.EndTable();
                    rtfFunc.DefineArray(ref MergeCols1, 0);
                    rtfFunc.DefineArray(ref MergeCols2, 0);
                    MergeRowNo = 0;
                }
            }
        }

        #endregion

        #region "4C - Inward Supplies from unregistered suppliers attracting reverse charge - B2BUR"

        /// <summary>
        /// Prints section 4C from Tblb2bur, with one row set per invoice in view order and no
        /// supplier grouping. The supplier cell is left blank and only reverse-charge invoices are
        /// kept. Each invoice's place of supply decides whether its items show the integrated
        /// amount or the central and state amounts.
        /// </summary>
        void FunFillPoint4C(RTFDoc.RTF mrtf)
        {
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;

            System.Data.DataView dvInward = data.Tables["Tblb2bur"].DefaultView;
            dvInward.RowFilter = "";

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

            // An empty table yields a single blank row and no totals.
            if (dvInward.Count == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11);
                return;
            }
            // The supplier cell stays blank for every row of this section, since z1 is not
            // reassigned in the loop.
            z1 = "";
            for (int i = 0; i < dvInward.Count; i++)
            {
                z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

                System.Data.DataRowView drv = dvInward[i];

                // This field must be set before the helper is called, because LineItemFillPoint4C
                // compares it with the place of supply.
                SupStateCode = drv["state_cd"].ToString().Trim();

                z2 = drv["inum"].ToString() != "" ? drv["inum"].ToString() : drv["reference"].ToString();
                z3 = ValDate(drv["idt"]);
                z4 = ConvertToNum(drv["val"]).ToString();
                z11 = drv["strpos"].ToString();

                // The place of supply is trimmed here and later compared as an exact string.
                string posStateCode = drv["pos"].ToString().Trim();
                if (posStateCode.Trim() == "")
                {
                    // An empty pos falls back to the first two characters of _GSTIN; for example,
                    // a _GSTIN starting "27" gives "27". _GSTIN must have at least two characters,
                    // or Substring throws ArgumentOutOfRangeException.
                    posStateCode = _GSTIN.Substring(0, 2);
                }

                // As in 4B, only a trimmed, lower-cased "y" counts as reverse charge.
                if (drv["rchrg"].ToString().Trim().ToLower() == "y")
                {
                    dval += Convert.ToDouble(z4 == "" ? "0" : z4);

                    // The items come through the relation Relb2bur, which must exist on data.
                    System.Data.DataRow[] dritems = drv.Row.GetChildRows("Relb2bur");
                    LineItemFillPoint4C(mrtf, dritems, "b2bur", posStateCode);
                }
                
            }
            // The same Total rule as the other sections applies, over this section's own sums.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                z1 = "Total";
                z6 = dtxval.ToString("0.00");
                z7 = diamt.ToString("0.00");
                z8 = dcamt.ToString("0.00");
                z9 = dsamt.ToString("0.00");
                z10 = dCessAmt.ToString("0.00");
                z4 = dval.ToString("0.00");
                rtfFunc.PrintInTable(ref mrtf, z1, z2, z3, "\\R", "\\B", z4, z5, "\\B", z6, "\\B", z7, "\\B", z8, "\\B", z9, "\\B", z10, z11);

                mrtf.EndTable();
            }
        }
        
        /// <summary>
        /// Works like the 4A helper but takes the invoice's place of supply. It fills either the
        /// integrated amount or the central and state amounts, depending on whether that place
        /// matches SupStateCode.
        /// </summary>
        void LineItemFillPoint4C(RTFDoc.RTF mrtf, DataRow[] dritems, string InvType,string pos)
        {
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
            }
            for (int j = 0; j < dritems.Length; j++)
            {
                if (j == 0 && j < dritems.Length - 1)
                {
                    rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 11);
                    rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 11);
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

                DataRow dr;
                dr = dritems[j];
                z5 = z6 = z7 = z8 = z9 = z10 = z12 = z13 = z14 = z15 = z16 = "";

                if (InvType != "exp" && InvType != "at")
                {
                    if (InvType != "at")
                    {
                        z6 = ConvertToNum(dr["txval"]).ToString();
                    }
                    z5 = ConvertToNum(dr["Rate"]).ToString();
                    // The integrated amount is shown only when the place of supply differs from
                    // the supplier state. For example, pos "29" with state "27" fills z7 and
                    // leaves z8 and z9 empty.
                    if (pos != SupStateCode)
                    {
                        z7 = ConvertToNum(dr["iamt"]).ToString();
                    }
                    // The list includes "b2bur", so this test holds for every call made by
                    // FunFillPoint4C.
                    if (InvType == "b2b" || InvType == "b2bur" || InvType == "exp" || InvType == "at" || InvType == "cdn" || InvType == "cdnur" || InvType == "txi" || InvType == "txpd")
                    {
                        // When the two codes match exactly, the central and state amounts are
                        // shown and z7 stays empty. Because the comparison is a plain string
                        // match, "7" and "07" count as different.
                        if (pos == SupStateCode)
                        {
                            z8 = ConvertToNum(dr["camt"]).ToString();
                            z9 = ConvertToNum(dr["samt"]).ToString();
                        }
                    }
                    try
                    {
                        z10 = ConvertToNum(dr["CessAmt"]).ToString();
                    }
                    catch
                    {
                        z10 = ConvertToNum(dr["CsAmt"]).ToString();
                    }

                }

                // An amount not shown adds zero here, so the tax sums follow the intra- or
                // inter-state choice. The caller's dval still counts the full invoice value.
                dtxval += Convert.ToDouble(z6 == "" ? "0" : z6);
                diamt += Convert.ToDouble(z7 == "" ? "0" : z7);
                dcamt += Convert.ToDouble(z8 == "" ? "0" : z8);
                dsamt += Convert.ToDouble(z9 == "" ? "0" : z9);
                dCessAmt += Convert.ToDouble(z10 == "" ? "0" : z10);

                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11);
                // Resetting MergeRowNo to 0 lets the next single-item invoice open its own
                // unmerged table.
                if (j == dritems.Length - 1)
                {
                    mrtf.EndTable();
                    rtfFunc.DefineArray(ref MergeCols1, 0);
                    rtfFunc.DefineArray(ref MergeCols2, 0);
                    MergeRowNo = 0;
                }
            }
        }

        #endregion

        #region "4D - Import of Services"
        /// <summary>
        /// Prints section 4D from Tblimp_s, with one row set per invoice. Every row is included,
        /// with no reverse-charge or supplier-id test, and each row supplies its own ctin for the
        /// first cell.
        /// </summary>
        void FunFillPoint4D(RTFDoc.RTF mrtf)
        {
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;

            System.Data.DataView dvInward = data.Tables["Tblimp_s"].DefaultView;
            dvInward.RowFilter = "";

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

            // An empty table prints one blank row and skips the totals.
            if (dvInward.Count == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11);
                return;
            }

            for (int i = 0; i < dvInward.Count; i++)
            {
                // z1 is cleared here too, because the supplier cell comes from each row rather
                // than from a grouping.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

                System.Data.DataRowView drv = dvInward[i];

                SupStateCode = drv["state_cd"].ToString().Trim();

                z1 = drv["ctin"].ToString();
                z2 = drv["inum"].ToString() != "" ? drv["inum"].ToString() : drv["reference"].ToString();
                z3 = ValDate(drv["idt"]);
                z4 = ConvertToNum(drv["val"]).ToString();
                // Every invoice's value is added to dval before its items are printed, whether or
                // not it has any items.
                dval += Convert.ToDouble(z4 == "" ? "0" : z4);
                z11 = drv["strpos"].ToString();

                
                // The item rows come through the relation Relimp_s and are passed to
                // LineItemFillPoint4D with the type "imp_s".
                System.Data.DataRow[] dritems = drv.Row.GetChildRows("Relimp_s");
                LineItemFillPoint4D(mrtf, dritems, "imp_s");

            }
            // The Total row is printed only when some shared sum is nonzero after all invoices.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                z1 = "Total";
                z6 = dtxval.ToString("0.00");
                z7 = diamt.ToString("0.00");
                z8 = dcamt.ToString("0.00");
                z9 = dsamt.ToString("0.00");
                z10 = dCessAmt.ToString("0.00");
                z4 = dval.ToString("0.00");

                // The Total row has the same cell layout as in sections 4A to 4C, with the sums
                // formatted to two decimals.
                rtfFunc.PrintInTable(ref mrtf, z1, z2, z3, "\\R", "\\B", z4, z5, "\\B", z6, "\\B", z7, "\\B", z8, "\\B", z9, "\\B", z10, z11);

                mrtf.EndTable();
            }
        }

        #endregion

   }
}
