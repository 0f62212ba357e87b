/*
 * Renders amended-export and credit/debit-note rows from the shared DataSet `data` into tables in
 * an RTF document, and writes the headings for a section titled "10. Amendments to taxable outward
 * supplies…". Each renderer groups parent rows by one key column, filters the table's DefaultView
 * for each key, and reaches the line items through a named DataRelation. The shared fields z1–z21
 * hold the cells of the row being written. The shared totals dval, dtxval, diamt, dcamt, dsamt and
 * dCessAmt collect sums across calls. A parent with several child rows is drawn as consecutive
 * one-row tables whose parent columns are merged through MergeCols1, MergeCols2 and MergeRowNo.
 * That merge state is reset after each group so the next parent starts from MergeRowNo 0.
 */
using System;
using System.Data;
using System.Xml.Xsl;
using Newtonsoft.Json;
using GSTRJson;

namespace GstReporting
{
    public partial class ClsGSTR1_New : GSTR
    {
        /// <summary>
        /// Writes one table row per child line item of each row in data.Tables[11] whose nature is
        /// 'exp', grouped by ex_tp. It adds to the running totals but neither resets them first nor
        /// prints a total row.
        /// </summary>
        private void funGenEXPA_9A(RTFDoc.RTF mrtf)
        {
            // The filter is set on the table's own DefaultView, so the last filter applied here
            // stays in force for any later user of that view.
            DataView dvEXPA = data.Tables[11].DefaultView;
            // isnull turns a null nature into '' so that nulls fail the comparison instead of
            // raising an error; only rows whose nature is exactly 'exp' remain.
            dvEXPA.RowFilter = "isnull(nature,'')='exp'";
            // ToTable(true, …) yields the distinct ex_tp values of the filtered rows. A null ex_tp
            // appears as DBNull, whose ToString() is "", so the per-group filter below matches it
            // through isnull(ex_tp,'').
            DataTable dt = dvEXPA.ToTable(true, "ex_tp");

            // With no export rows the method writes nothing at all, not even an empty row.
            if (dt.Rows.Count == 0)
                return;

            // The foreach walks the separate table built by ToTable, so re-filtering dvEXPA inside
            // the loop does not disturb the iteration.
            foreach (DataRow drp in dt.Rows)
            {
                z0 = "";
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

                // Doubling each single quote keeps a value such as O'Neil from ending the string
                // literal in the filter expression. For example, ex_tp "A'B" becomes the filter
                // text 'A''B'.
                dvEXPA.RowFilter = string.Format("isnull(nature,'')='exp' and isnull(ex_tp,'') = '{0}'", drp["ex_tp"].ToString().Replace("'", "''"));
                for (int i = 0; i < dvEXPA.Count; i++)
                {
                    // Clears every cell buffer so no value from the previous invoice leaks into
                    // this one. z0 is cleared only once per group above.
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

                    // Invoice-level cells: z4 receives ctin, z2/z3 the original invoice number and
                    // date, z5/z6 the revised invoice, and z7/z8 sbnum with its date, all on the
                    // parent row.
                    DataRowView dr = dvEXPA[i];
                    z4 = dr["ctin"].ToString();
                    z2 = dr["orginum"].ToString();
                    z3 = ValDate(dr["orgidt"]);
                    z5 = dr["inum"].ToString();
                    z6 = ValDate(dr["idt"]);
                    z7 = dr["sbnum"].ToString();

                    z8 = ValDate(dr["sbdt"]);
                    // dval grows once per invoice, not once per child line, so an invoice with
                    // three rate lines adds its value a single time.
                    z9 = ConvertToNum(dr["val"]).ToString();

                    dval = dval + System.Convert.ToDouble((dr["val"].ToString().Trim() == "" ? "0" : dr["val"].ToString()));

                    z16 = "";

                    // Child rows come through the DataRelation named "RelInvIdA", which must exist
                    // in `data` or GetChildRows throws.
                    DataRow[] dr1 = dr.Row.GetChildRows("RelInvIdA");

                    // An invoice with no line items is printed once with empty rate and tax cells,
                    // without opening a table of its own.
                    if (dr1.Length == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\L", z7, "\\C", z8,
                                                         "\\R", z9, z10, z11, z12, z13, z14, z15, "\\L", z16);
                    }

                    // For n child rows the first opens a table, each later one closes the previous
                    // table and opens another, and the last closes it. With n = 3 that gives three
                    // one-row tables, with MergeRowNo set to 1, then 2, then 2.
                    for (int j = 0; j < dr1.Length; j++)
                    {
                        z10 = "";
                        z11 = "";
                        z12 = "";
                        z13 = "";
                        z14 = "";
                        z15 = "";

                        DataRow dr2 = dr1[j];

                        // Only a multi-line invoice turns on merging. Columns 1–9 are listed in
                        // both merge arrays and MergeRowNo 1 marks the first row of the merge.
                        if (j == 0 && j < dr1.Length - 1)
                        {
                            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6, 7, 8, 9);
                            rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5, 6, 7, 8, 9);
                            MergeRowNo = 1;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                                        ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (j > 0)
                        {
                            // Later rows of the same invoice get their own table with MergeRowNo
                            // 2, which continues the merge begun by the first row.
                            mrtf.EndTable();
                            MergeRowNo = 2;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                                         ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                         ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                                         ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (MergeRowNo == 0)
                        {
                            // A single-line invoice takes this branch because MergeRowNo was reset
                            // to 0 after the previous group. Its table opens with no merge columns
                            // set.
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                                  ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                  ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                                  ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }

                        // The rate cell is the sum of the integrated, central and state rates. For
                        // example, crt 9 + srt 9 + irt 0 prints 18.
                        z10 = (ConvertToNum(dr2["irt"]) + ConvertToNum(dr2["crt"]) + ConvertToNum(dr2["srt"])).ToString();
                        z11 = ConvertToNum(dr2["txval"]).ToString();
                        z12 = ConvertToNum(dr2["iamt"]).ToString();
                        z13 = ConvertToNum(dr2["camt"]).ToString();
                        z14 = ConvertToNum(dr2["samt"]).ToString();
                        z15 = ConvertToNum(dr2["CessAmt"]).ToString();

                        // The tax totals grow per child line. Blank and DBNull values count as 0,
                        // as with dval.
                        dtxval = dtxval + System.Convert.ToDouble((dr2["txval"].ToString().Trim() == "" ? "0" : dr2["txval"].ToString()));
                        diamt = diamt + System.Convert.ToDouble((dr2["iamt"].ToString().Trim() == "" ? "0" : dr2["iamt"].ToString()));
                        dcamt = dcamt + System.Convert.ToDouble((dr2["camt"].ToString().Trim() == "" ? "0" : dr2["camt"].ToString()));
                        dsamt = dsamt + System.Convert.ToDouble((dr2["samt"].ToString().Trim() == "" ? "0" : dr2["samt"].ToString()));
                        dCessAmt = dCessAmt + System.Convert.ToDouble((dr2["CessAmt"].ToString().Trim() == "" ? "0" : dr2["CessAmt"].ToString()));

                        // Parent cells z1–z9 are repeated on every line of the invoice; merging
                        // joins them visually in columns 1–9.
                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\L", z7, "\\C", z8,
                                                 "\\R", z9, z10, z11, z12, z13, z14, z15, "\\L", z16);

                        
                        // After the last line the table is closed and the merge arrays and
                        // MergeRowNo are cleared, so the next invoice starts unmerged.
                        if (j == dr1.Length - 1)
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

        /// <summary>
        /// Writes the rows of data.Tables[8] grouped by cgstin, one row per child line of each
        /// note, and then a bold total row when any running total is non-zero.
        /// </summary>
        private void funGenCDNR_9B(RTFDoc.RTF mrtf)
        {
            // Unlike funGenEXPA_9A, this method starts the six totals from zero, so its total row
            // covers only this table.
            dval = 0;
            dtxval = 0;
            diamt = 0;
            dcamt = 0;
            dsamt = 0;
            dCessAmt = 0;

            DataTable dt = data.Tables[8];

            // An empty table produces one row built from whatever z1–z16 currently hold, because
            // the buffers are not cleared before this print.
            if (dt.Rows.Count == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\L", z7, "\\C", z8,
                                                         "\\R", z9, z10, z11, z12, z13, z14, z15, "\\L", z16);
                return;
            }

            DataView dv = dt.DefaultView;
            // Clears any filter left on the shared DefaultView. Without this, the distinct cgstin
            // list below would only see rows that passed an earlier filter.
            dv.RowFilter = "";

            // Each distinct cgstin forms one group. A null cgstin appears as "" and is matched
            // through isnull in the filter.
            foreach (DataRow dr2 in dv.ToTable(true, "cgstin").Rows)
            {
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

                // The recipient value is placed in both z1 and z4, so it appears in two columns of
                // every row of the group.
                z1 = dr2["cgstin"].ToString();
                z4 = dr2["cgstin"].ToString();

                // Quotes are doubled for the filter literal, as in the export method, so a cgstin
                // containing an apostrophe still filters correctly.
                dv.RowFilter = string.Format("isnull(cgstin,'') = '{0}'", dr2["cgstin"].ToString().Replace("'", "''"));

                // If the filter matches nothing, a row showing only the recipient is written.
                if (dv.Count == 0)
                {
                    rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\L", z7, "\\C", z8,
                                                         "\\R", z9, z10, z11, z12, z13, z14, z15, "\\L", z16);
                }

                for (int i = 0; i < dv.Count; i++)
                {
                    // Only the per-note cells are cleared here. z1 and z4 keep the recipient for
                    // every note in the group.
                    z9 = "";
                    z16 = "";
                    z2 = "";
                    z3 = "";
                    z5 = "";
                    z6 = "";
                    z7 = "";
                    z8 = "";

                    DataRowView dr = dv[i];

                    // The place-of-supply cell z16 takes strpos, unless pos is blank or null, in
                    // which case strstate_cd replaces it. For example, pos "" with strstate_cd
                    // "27" prints 27.
                    string strTmpState = dr["strpos"].ToString().Trim();

                    // DBNull.ToString() is "", so a DBNull pos also takes the strstate_cd branch.
                    // The null comparison alone would not catch it.
                    if (dr["pos"] == null || dr["pos"].ToString().Trim() == "")
                    {
                        strTmpState = dr["strstate_cd"].ToString().Trim();
                    }

                    // dval grows once per note, while the other totals grow per child line below.
                    // A note with no child rows adds to dval but prints no row.
                    z9 = ConvertToNum(dr["val"]).ToString();
                    dval = dval + System.Convert.ToDouble((dr["val"].ToString().Trim() == "" ? "0" : dr["val"].ToString()));

                    z16 = strTmpState;

                    z2 = dr["inum"].ToString();
                    z3 = ValDate(dr["idt"]);
                    z5 = dr["nt_num"].ToString();
                    z6 = ValDate(dr["nt_dt"]);
                    z7 = "";
                    z8 = "";

                    // Line items come through the "RelInvIdcdnr" relation. The merge sequence
                    // below is the same one used for exports, where an n-line note becomes n
                    // one-row tables merged on columns 1–9.
                    DataRow[] dr1 = dr.Row.GetChildRows("RelInvIdcdnr");
                    for (int j = 0; j < dr1.Length; j++)
                    {
                        z10 = "";
                        z11 = "";
                        z12 = "";
                        z13 = "";
                        z14 = "";
                        z15 = "";
                        z17 = "";
                        z18 = "";
                        z19 = "";
                        z20 = "";
                        z21 = "";

                        DataRow dr3 = dr1[j];

                        // The merge is started only when the note has more than one line. A single
                        // line falls through to the MergeRowNo == 0 branch.
                        if (j == 0 && j < dr1.Length - 1)
                        {
                            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6, 7, 8, 9);
                            rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5, 6, 7, 8, 9);
                            MergeRowNo = 1;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                                          ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                          ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                                          ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (j > 0)
                        {
                            mrtf.EndTable();
                            MergeRowNo = 2;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                                          ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                          ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                                          ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (MergeRowNo == 0)
                        {
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                                          ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                          ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                                          ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }

                        // Here the rate comes from one Rate column instead of a sum of three, and
                        // cess is read from csamt rather than CessAmt.
                        z10 = ConvertToNum(dr3["Rate"]).ToString();
                        z11 = ConvertToNum(dr3["val"]).ToString();
                        z12 = ConvertToNum(dr3["iamt"]).ToString();
                        z13 = ConvertToNum(dr3["camt"]).ToString();
                        z14 = ConvertToNum(dr3["samt"]).ToString();
                        z15 = ConvertToNum(dr3["csamt"]).ToString();

                        // The taxable value total dtxval uses the child's val column, which is
                        // also shown in z11.
                        dtxval = dtxval + System.Convert.ToDouble((dr3["val"].ToString().Trim() == "" ? "0" : dr3["val"].ToString()));
                        diamt = diamt + System.Convert.ToDouble((dr3["iamt"].ToString().Trim() == "" ? "0" : dr3["iamt"].ToString()));
                        dcamt = dcamt + System.Convert.ToDouble((dr3["camt"].ToString().Trim() == "" ? "0" : dr3["camt"].ToString()));
                        dsamt = dsamt + System.Convert.ToDouble((dr3["samt"].ToString().Trim() == "" ? "0" : dr3["samt"].ToString()));
                        dCessAmt = dCessAmt + System.Convert.ToDouble((dr3["csamt"].ToString().Trim() == "" ? "0" : dr3["csamt"].ToString()));

                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\L", z7, "\\C", z8,
                                                         "\\R", z9, z10, z11, z12, z13, z14, z15, "\\L", z16);

                        // Closing the table and zeroing the merge state after the last line is
                        // what lets the next note's first line take the single-line branch.
                        if (j == dr1.Length - 1)
                        {
                            mrtf.EndTable();

                            rtfFunc.DefineArray(ref MergeCols1, 0);
                            rtfFunc.DefineArray(ref MergeCols2, 0);
                            MergeRowNo = 0;
                        }
                    }
                }
            }

            // The total row is written only when at least one total is non-zero. A set of notes
            // that all sum to 0 therefore prints no total.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                // The total row gets its own table, opened with the current shared layout and
                // merge state, which the loop above leaves reset.
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                  ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                  ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                  ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                // Clearing all cells first leaves z10 (rate) and the other unused columns blank in
                // the total row.
                z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = "";
                z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";

                // "Total" sits in the column just before the invoice-value column z9.
                z8 = "Total";

                // Totals are printed with two decimals. For example, 1234.5 prints as 1234.50, and
                // 0 prints as 0.00.
                z11 = dtxval.ToString("0.00");
                z12 = diamt.ToString("0.00");
                z13 = dcamt.ToString("0.00");
                z14 = dsamt.ToString("0.00");
                z15 = dCessAmt.ToString("0.00");
                z9 = dval.ToString("0.00");

                // The marker strings mixed in among the values set the total row apart from the
                // detail rows, which pass a different set of markers.
                rtfFunc.PrintInTable(ref mrtf, z1, z2, z3, z4, z5, z6, z7, "\\R", z8, "\\B", z9, z10, "\\B", z11, "\\B", z12, "\\B", z13, "\\B", z14, "\\B", z15, z16);

                mrtf.EndTable();
            }
        }

        /// <summary>
        /// Same layout and flow as funGenCDNR_9B, but reads data.Tables[17] and the "RelInvIdcdnrA"
        /// relation, and leaves the first column blank.
        /// </summary>
        private void funGenCDNRA_9C(RTFDoc.RTF mrtf)
        {
            // The totals restart at zero so this section's total row is independent of the
            // previous one.
            dval = 0;
            dtxval = 0;
            diamt = 0;
            dcamt = 0;
            dsamt = 0;
            dCessAmt = 0;

            // An empty table again prints a single row from the uncleared z buffers and returns.
            DataTable dt = data.Tables[17];

            if (dt.Rows.Count == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\L", z7, "\\C", z8,
                                                         "\\R", z9, z10, z11, z12, z13, z14, z15, "\\L", z16);
                return;
            }

            DataView dv = dt.DefaultView;
            // The filter is cleared before the distinct cgstin values are taken, for the same
            // reason as in the unamended method.
            dv.RowFilter = "";

            foreach (DataRow dr2 in dv.ToTable(true, "cgstin").Rows)
            {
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

                // z1 is set and then cleared at once, so in this section the recipient appears
                // only in z4.
                z1 = dr2["cgstin"].ToString();
                z4 = dr2["cgstin"].ToString();
                z1 = "";

                // Filters the shared DefaultView to one recipient, with quotes doubled for the
                // filter literal.
                dv.RowFilter = string.Format("isnull(cgstin,'') = '{0}'", dr2["cgstin"].ToString().Replace("'", "''"));

                if (dv.Count == 0)
                {
                    rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\L", z7, "\\C", z8,
                                                         "\\R", z9, z10, z11, z12, z13, z14, z15, "\\L", z16);
                }

                for (int i = 0; i < dv.Count; i++)
                {
                    z2 = "";
                    z3 = "";
                    z5 = "";
                    z6 = "";
                    z7 = "";
                    z8 = "";
                    z9 = "";
                    z16 = "";

                    DataRowView dr = dv[i];

                    // Child rows are fetched before the cells are filled. The order does not
                    // affect the output, since the rows are used only in the loop below.
                    DataRow[] dr1 = dr.Row.GetChildRows("RelInvIdcdnrA");

                    // Same place-of-supply rule: strpos, or strstate_cd when pos is blank or
                    // DBNull.
                    string strTmpState = dr["strpos"].ToString().Trim();

                    if (dr["pos"] == null || dr["pos"].ToString().Trim() == "")
                    {
                        strTmpState = dr["strstate_cd"].ToString().Trim();
                    }

                    z2 = dr["inum"].ToString();
                    z3 = ValDate(dr["idt"]);
                    z5 = dr["nt_num"].ToString();
                    z6 = ValDate(dr["nt_dt"]);

                    // Note value goes to z9 and into dval once per note. Blank or DBNull counts as
                    // 0.
                    z9 = ConvertToNum(dr["val"]).ToString();
                    dval = dval + System.Convert.ToDouble((dr["val"].ToString().Trim() == "" ? "0" : dr["val"].ToString()));

                    z16 = strTmpState;

                    // n child lines become n one-row tables. The first opens the merge with
                    // MergeRowNo 1 only when n > 1, later lines use 2, and the last line resets
                    // it.
                    for (int j = 0; j < dr1.Length; j++)
                    {
                        z10 = "";
                        z11 = "";
                        z12 = "";
                        z13 = "";
                        z14 = "";
                        z15 = "";
                        z17 = "";
                        z18 = "";
                        z19 = "";
                        z20 = "";
                        z21 = "";

                        DataRow dr3 = dr1[j];
                        if (j == 0 && j < dr1.Length - 1)
                        {
                            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6, 7, 8, 9);
                            rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5, 6, 7, 8, 9);
                            MergeRowNo = 1;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                                          ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                          ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                                          ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (j > 0)
                        {
                            mrtf.EndTable();
                            MergeRowNo = 2;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                                          ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                          ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                                          ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (MergeRowNo == 0)
                        {
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                                          ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                          ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                                          ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }

                        // Rate, value and tax cells come from the child line, with cess taken from
                        // csamt.
                        z10 = ConvertToNum(dr3["Rate"]).ToString();
                        z11 = ConvertToNum(dr3["val"]).ToString();
                        z12 = ConvertToNum(dr3["iamt"]).ToString();
                        z13 = ConvertToNum(dr3["camt"]).ToString();
                        z14 = ConvertToNum(dr3["samt"]).ToString();
                        z15 = ConvertToNum(dr3["csamt"]).ToString();

                        // Per-line totals; a non-numeric value in any of these columns throws a
                        // FormatException and stops the section.
                        dtxval = dtxval + System.Convert.ToDouble((dr3["val"].ToString().Trim() == "" ? "0" : dr3["val"].ToString()));
                        diamt = diamt + System.Convert.ToDouble((dr3["iamt"].ToString().Trim() == "" ? "0" : dr3["iamt"].ToString()));
                        dcamt = dcamt + System.Convert.ToDouble((dr3["camt"].ToString().Trim() == "" ? "0" : dr3["camt"].ToString()));
                        dsamt = dsamt + System.Convert.ToDouble((dr3["samt"].ToString().Trim() == "" ? "0" : dr3["samt"].ToString()));
                        dCessAmt = dCessAmt + System.Convert.ToDouble((dr3["csamt"].ToString().Trim() == "" ? "0" : dr3["csamt"].ToString()));

                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\L", z7, "\\C", z8,
                                                         "\\R", z9, z10, z11, z12, z13, z14, z15, "\\L", z16);

                        // Resetting the merge arrays and MergeRowNo here keeps the next note's
                        // first line from inheriting this note's merge.
                        if (j == dr1.Length - 1)
                        {
                            mrtf.EndTable();
                            rtfFunc.DefineArray(ref MergeCols1, 0);
                            rtfFunc.DefineArray(ref MergeCols2, 0);
                            MergeRowNo = 0;
                        }
                    }
                }
            }
            // The same test as in funGenCDNR_9B, written as "not all zero". It prints the total
            // row only if any total is non-zero.
            if ( !(dval == 0 && dtxval == 0 && diamt == 0 && dcamt == 0 && dsamt == 0 && dCessAmt == 0))
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                    ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                    ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                    ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = "";
                z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";

                // Only the amount columns and the "Total" label are filled. Rate and identifiers
                // stay blank.
                z8 = "Total";

                z11 = dtxval.ToString("0.00");
                z12 = diamt.ToString("0.00");
                z13 = dcamt.ToString("0.00");
                z14 = dsamt.ToString("0.00");
                z15 = dCessAmt.ToString("0.00");
                // dval totals the note values (one per note), while z11 totals the child lines'
                // values.
                z9 = dval.ToString("0.00");

                rtfFunc.PrintInTable(ref mrtf, z1, z2, z3, z4, z5, z6, z7, "\\R", z8, "\\B", z9, z10, "\\B", z11, "\\B", z12, "\\B", z13, "\\B", z14, "\\B", z15, z16);

                mrtf.EndTable();
            }
        }

        /// <summary>
        /// Writes the heading and column-number rows for the section titled "10. Amendments to
        /// taxable outward supplies…". It then hands each distinct month in tblB2CSASummary to
        /// PrintPt10_PeriodWise, or calls it once with empty strings when there are none.
        /// </summary>
        private void PrintPt10(RTFDoc.RTF mrtf)
        {
            // The title uses 11-point non-bold text. The font is set before any table is opened so
            // that the title row picks it up.
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // The title table has no borders, and the left- and right-line removal arrays list
            // columns 1–3.
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            // Two columns: a narrow one for the section number and a wide one for the title text.
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                              ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                              ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                              ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // \cf13 and \cf0 are RTF colour controls: the number and title use colour-table entry
            // 13, and the colour is then reset to the default.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 10. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13  Amendments to taxable outward supplies to unregistered persons furnished in returns for earlier tax periods in Table 7 \\cf0 ");
            mrtf.EndTable();

            mrtf.NewParaGraph();
            fontbold = false;
            // The column headings and data use 9-point text with borders on the left, right and
            // top.
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            BottomBorder = false;
            RightBorder = true;
            TopBorder = true;

            // Three heading cells span the width: rate, taxable value and one wide "Amount" cell.
            // The line-removal arrays are reset so that all cell edges are drawn.
            rtfFunc.DefineArray(ref colwidth, 3000, 6000, 16000);

            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                              ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                              ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                              ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            rtfFunc.PrintInTable(ref mrtf, "\\C", "Rate of tax", "Total Taxable value", "Amount");
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            // A six-column layout splits "Amount" into four tax columns. TopLineDisplay 3–6 gives
            // only those four cells a top line under the "Amount" heading.
            rtfFunc.DefineArray(ref colwidth, 3000, 6000, 8500, 11000, 13500, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5, 6);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                           ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                           ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                           ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The first two cells are left empty so they read as continuations of the rate and
            // taxable-value headings above.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "Integrated", "Central Tax", "State/UT Tax", "Cess");
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            // TopLineDisplay is cleared so that later tables, including the period-wise ones, do
            // not inherit the partial top lines.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                              ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                              ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                              ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Labels for 21 columns are loaded into the shared buffers, but only z1–z6 are printed
            // here. The rest stay in the fields until something overwrites them.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)";
            z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z20 = "(14)"; z21 = "(15)"; z14 = "(16)"; z15 = "(17)";
            z16 = "(18)"; z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
            mrtf.EndTable();

            // A missing or empty summary table still yields one period-wise block, with empty
            // month values.
            if (tblB2CSASummary == null || tblB2CSASummary.Rows.Count == 0)
            {
                PrintPt10_PeriodWise(mrtf, "", "");
            }
            else
            {
                // Takes the distinct (omon, omonstr) pairs, so a month that appears on many
                // summary rows is printed once.
                DataTable dt = tblB2CSASummary.DefaultView.ToTable(true, "omon", "omonstr").Copy();
                // Sorting happens on the copy's view and is materialised by ToTable, so months are
                // processed in ascending omon order, compared by that column's own type.
                dt.DefaultView.Sort = "omon asc";
                dt = dt.DefaultView.ToTable();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    PrintPt10_PeriodWise(mrtf, dt.Rows[i]["omon"].ToString(), dt.Rows[i]["omonstr"].ToString());
                }
            }
            // A closing paragraph follows the period-wise blocks.
            mrtf.NewParaGraph();
        }        

    }
}
