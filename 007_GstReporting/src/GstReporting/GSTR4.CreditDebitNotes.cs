/*
 * Renders the credit/debit note parts of a composition-scheme return (points 5B and 5C) and the
 * heading block of point 6 into an RTF document as bordered tables. FunFillPoint5B groups
 * registered notes by cgstin, prints one table row per child tax line and then calls
 * FunFillPoint5B_UR, whose unregistered notes add into the same running totals before a single
 * Total row is written. FunFillPoint5C does the same for the Tblcdna notes. The methods share
 * state through class fields: the cell strings z1–z21, the totals
 * dval/dtxval/diamt/dcamt/dsamt/dCessAmt, and the layout arrays and MergeRowNo that every AddTable
 * call reads. Because of this, each field must be set before the AddTable call that uses it.
 */
using System;
using System.Data;
using RTFDoc;
using GSTRJson;
namespace GstReporting
{
    // GSTR-4      -	Returns of taxpayers under composition scheme

    public partial class GSTR4 : GSTR
    {
        /// <summary>
        /// Builds the 5B table body. Each note's merged columns (1–7 and 14) hold note-level data,
        /// and each child row adds one line with its rate and amounts. The Total row covers both
        /// this table and the unregistered notes.
        /// </summary>
        void FunFillPoint5B(RTF mrtf)
        {
            // This is the only place the 5B totals are zeroed. FunFillPoint5B_UR keeps adding to
            // them, so it must run after this reset and before the Total row.
            dsamt = dcamt = diamt = dtxval = dval = dCessAmt = 0;

            // DefaultView is the table's shared view, and the loop below leaves its filter set to
            // the last cgstin. Clearing the filter first lets ToTable see every row on a repeat
            // call.
            DataView dv = data.Tables["Tblcdn"].DefaultView;
            dv.RowFilter = "";
            // The distinct flag returns one row per cgstin value, so each counterparty gets one
            // group of notes.
            DataTable dt = dv.ToTable(true, new string[] { "cgstin" });

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";

            foreach (DataRow dr1 in dt.Rows)
            {
                // Resets the cells at the start of each group so no value carries over from the
                // previous counterparty.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                // z4 is set once per group, and the per-note reset below leaves it out, so every
                // row of the group prints the same cgstin.
                z4 = dr1["cgstin"].ToString();
                // Single quotes are doubled so that a value such as O'K becomes the filter literal
                // 'O''K' and does not end the string early.
                dv.RowFilter = string.Format("cgstin = '{0}'", dr1["cgstin"].ToString().Replace("'", "''"));

                // dv.Count follows the filter just set, so this walks only the notes of the
                // current cgstin.
                for (int i = 0; i < dv.Count; i++)
                {
                    // Clears the note-level cells except z4. That keeps the group's cgstin while
                    // dropping the previous note's values.
                    z1 = z2 = z3 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                    DataRowView dr = dv[i];

                    // The shared SupStateCode field is overwritten for each note, so after the
                    // loop it holds the last note's trimmed state_cd.
                    SupStateCode = dr["state_cd"].ToString().Trim();
                    // The first column prefers a nonblank oldcgstin and falls back to cgstin. A
                    // blank or whitespace-only oldcgstin counts as missing.
                    z1 = dr["oldcgstin"].ToString().Trim() == "" ? dr["cgstin"].ToString() : dr["oldcgstin"].ToString();
                    // These are the note's child rows through the Relcdn relation; each one
                    // becomes a table line with its own rate and amounts.
                    DataRow[] dr5 = dr.Row.GetChildRows("Relcdn");
                    z2 = ConvertToNum(dr["nt_num"]).ToString();
                    z3 = ValDate(dr["nt_dt"]);
                    z7 = ConvertToNum(dr["val"]).ToString();
                    dval += Convert.ToDouble(z7 == "" ? "0" : z7);
                    z5 = ConvertToNum(dr["inum"]).ToString();
                    z6 = ValDate(dr["idt"]);
                    z14 = dr["strpos"].ToString();


                    // Each child row is opened in its own table call, so the merge state can
                    // differ between the first line and later lines of a note.
                    for (int i1 = 0; i1 < dr5.Length; i1++)
                    {
                        // First of several lines: columns 1–7 and 14 are marked for merging and
                        // the table is opened with MergeRowNo 1. Example with 3 child rows: i1=0
                        // opens the merge-start row, i1=1 and i1=2 each close and reopen with
                        // MergeRowNo 2, and after i1=2 the table is closed and the state is reset.
                        if (i1 == 0 && i1 < dr5.Length - 1)
                        {
                            // Merge Row 1
                            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6, 7, 14);
                            // The same column list goes into both merge arrays. AddTable takes
                            // them by reference together with MergeRowNo.
                            rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5, 6, 7, 14);
                            MergeRowNo = 1;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                            ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                            ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                            ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (i1 > 0)
                        {
                            // normal row
                            mrtf.EndTable();
                            // MergeRowNo 2 marks a continuation row. Its merge columns join the
                            // row above, so the repeated note cells do not show as separate
                            // values.
                            MergeRowNo = 2;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                            ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                            ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                            ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (MergeRowNo == 0)
                        {
                            // Reached only for a note with exactly one child row (i1 is 0 and also
                            // the last index). Because MergeRowNo was reset to 0 after the
                            // previous note, a plain unmerged table is opened.
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                            ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                            ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                            ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }

                        DataRow dr1f1 = dr5[i1];
                        // Clears only the per-line cells. The note-level cells z1–z7 and z14 stay
                        // set for every child row of the same note.
                        z8 = z9 = z10 = z11 = z12 = z13 = z15 = z16 = z17 = z18 = z19 = "";
                        z8 = ConvertToNum(dr1f1["Rate"]).ToString();
                        z10 = ConvertToNum(dr1f1["iamt"]).ToString();
                        z11 = ConvertToNum(dr1f1["camt"]).ToString();
                        z12 = ConvertToNum(dr1f1["samt"]).ToString();
                        z13 = ConvertToNum(dr1f1["csamt"]).ToString();
                        // The column check is made on the child table's schema, so the whole table
                        // uses the same source. Without a txval column, the child's val fills the
                        // taxable-value cell.
                        if (dr1f1.Table.Columns.Contains("txval"))
                        {
                            z9 = ConvertToNum(dr1f1["txval"]).ToString();
                        }
                        else
                        {
                            z9 = ConvertToNum(dr1f1["val"]).ToString();
                        }

                        // The amount totals grow once per child row. For rates of 5 and 12 on one
                        // note, both lines' iamt, camt, samt and csamt are summed, while the note
                        // val is counted only once.
                        dtxval += Convert.ToDouble(z9 == "" ? "0" : z9);
                        diamt += Convert.ToDouble(z10 == "" ? "0" : z10);
                        dcamt += Convert.ToDouble(z11 == "" ? "0" : z11);
                        dsamt += Convert.ToDouble(z12 == "" ? "0" : z12);
                        dCessAmt += Convert.ToDouble(z13 == "" ? "0" : z13);

                        // Prints 14 cells, z1 to z14, with the \\L, \\C and \\R tokens interleaved
                        // before groups of values. z15–z19 are not passed.
                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\R", z7, z8, z9, z10, z11, z12, z13, "\\R", z14);

                        // remaining rows
                        if (i1 == dr5.Length - 1)
                        {
                            // After the note's last line, the table is closed and the merge arrays
                            // and MergeRowNo are cleared. The next note's first row then starts
                            // unmerged.
                            mrtf.EndTable();
                            rtfFunc.DefineArray(ref MergeCols1, 0);
                            rtfFunc.DefineArray(ref MergeCols2, 0);
                            MergeRowNo = 0;
                        }
                    }
                }
            }

            // Unregistered notes follow the registered ones and add to the same totals, so the one
            // Total row below covers both.
            FunFillPoint5B_UR(mrtf);

            // The Total row is written only if some total is nonzero. With no notes, or amounts
            // that all sum to exactly 0, no Total row appears.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                // z20 and z21 are cleared too, so no earlier value leaks into a cell of the Total
                // row.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                // Only the label, z7 and z9–z13 are filled in. The other cells stay empty in the
                // Total row.
                z1 = "Total";
                // The "0.00" format gives two decimals, so a total of 1234.5 prints as 1234.50.
                z9 = dtxval.ToString("0.00");
                z10 = diamt.ToString("0.00");
                z11 = dcamt.ToString("0.00");
                z12 = dsamt.ToString("0.00");
                z13 = dCessAmt.ToString("0.00");
                z7 = dval.ToString("0.00");

                // The \\B tokens come before the label and each amount cell, and the row starts
                // with \\R.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, z2, z3, z4, z5, z6, "\\B", z7, z8, "\\B", z9, "\\B", z10, "\\B", z11, "\\B", z12, "\\B", z13, z14);
                mrtf.EndTable();
            }
        }

        /// <summary>
        /// Renders unregistered notes into the 5B table. It resets no totals, so it depends on
        /// FunFillPoint5B having zeroed them first.
        /// </summary>
        void FunFillPoint5B_UR(RTF mrtf)
        {
            // An empty table returns at once and leaves the totals untouched.
            DataTable dt = data.Tables["Tblcdnur"];
            if (dt.Rows.Count == 0)
            {
                return;
            }

            // The default view is used unfiltered, so notes appear in table order without grouping
            // by cgstin.
            DataView dv = dt.DefaultView;
            dv.RowFilter = "";

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";

            for (int i = 0; i < dv.Count; i++)
            {
                // Clears every cell for the new note, since here z4 is set per note rather than
                // per group.
                z1 = z2 = z3 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                DataRowView dr = dv[i];

                SupStateCode = dr["state_cd"].ToString().Trim();
                // Without grouping, each note sets its own cgstin cell.
                z4 = dr["cgstin"].ToString();
                z1 = dr["oldcgstin"].ToString().Trim() == "" ? dr["cgstin"].ToString() : dr["oldcgstin"].ToString();
                // The Relcdnur relation supplies the child lines for this table.
                DataRow[] dr5 = dr.Row.GetChildRows("Relcdnur");
                z2 = ConvertToNum(dr["nt_num"]).ToString();
                z3 = ValDate(dr["nt_dt"]);
                z7 = ConvertToNum(dr["val"]).ToString();
                // As in 5B, the note value is added once per note, and an empty string counts as
                // 0.
                dval += Convert.ToDouble(z7 == "" ? "0" : z7);
                z5 = ConvertToNum(dr["inum"]).ToString();
                z6 = ValDate(dr["idt"]);
                z14 = dr["strpos"].ToString();


                // Uses the same merge sequence as 5B: the first of several lines opens a
                // merge-start row, later lines reopen as continuation rows, and a single line
                // opens a plain table.
                for (int i1 = 0; i1 < dr5.Length; i1++)
                {
                    if (i1 == 0 && i1 < dr5.Length - 1)
                    {
                        // Merge Row 1
                        rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6, 7, 14);
                        rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5, 6, 7, 14);
                        MergeRowNo = 1;
                        mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                        ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                        ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                        ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    }
                    else if (i1 > 0)
                    {
                        // normal row
                        mrtf.EndTable();
                        // MergeRowNo 2 joins this line's merged columns to the row above.
                        MergeRowNo = 2;
                        mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                        ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                        ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                        ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    }
                    else if (MergeRowNo == 0)
                    {
                        // Reached only when the note has exactly one child row and no merge is
                        // pending.
                        mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                        ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                        ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                        ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    }

                    DataRow dr1f1 = dr5[i1];
                    // Clears only the per-line cells, so the note-level cells repeat on each line.
                    z8 = z9 = z10 = z11 = z12 = z13 = z15 = z16 = z17 = z18 = z19 = "";
                    z8 = ConvertToNum(dr1f1["Rate"]).ToString();
                    z10 = ConvertToNum(dr1f1["iamt"]).ToString();
                    z11 = ConvertToNum(dr1f1["camt"]).ToString();
                    z12 = ConvertToNum(dr1f1["samt"]).ToString();
                    z13 = ConvertToNum(dr1f1["csamt"]).ToString();
                    // The txval column is checked per child row against its table's schema.
                    // Without it, the child's val is used as the taxable value.
                    if (dr1f1.Table.Columns.Contains("txval"))
                    {
                        z9 = ConvertToNum(dr1f1["txval"]).ToString();
                    }
                    else
                    {
                        z9 = ConvertToNum(dr1f1["val"]).ToString();
                    }


                    // These totals continue from the registered notes because FunFillPoint5B did
                    // not reset them in between.
                    dtxval += Convert.ToDouble(z9 == "" ? "0" : z9);
                    diamt += Convert.ToDouble(z10 == "" ? "0" : z10);
                    dcamt += Convert.ToDouble(z11 == "" ? "0" : z11);
                    dsamt += Convert.ToDouble(z12 == "" ? "0" : z12);
                    dCessAmt += Convert.ToDouble(z13 == "" ? "0" : z13);

                    rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\R", z7, z8, z9, z10, z11, z12, z13, "\\R", z14);

                    // remaining rows
                    if (i1 == dr5.Length - 1)
                    {
                        // Closing and clearing the merge state after the last line keeps it from
                        // reaching the next note or the Total row.
                        mrtf.EndTable();
                        rtfFunc.DefineArray(ref MergeCols1, 0);
                        rtfFunc.DefineArray(ref MergeCols2, 0);
                        MergeRowNo = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Renders the Tblcdna notes. It groups by cgstin like 5B but prints the stored note fields
        /// as they are and keeps its own totals.
        /// </summary>
        void FunFillPoint5C(RTF mrtf)
        {
            // Starts the totals from zero, so this section's Total row does not include the 5B
            // amounts.
            dsamt = dcamt = diamt = dtxval = dval = dCessAmt = 0;


            DataTable dt = data.Tables["Tblcdna"];

            // When the Tblcdna table is missing, a single row of empty cells is printed and the
            // method returns without a Total row.
            if (dt == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\R", z7, z8, z9, z10, z11, z12, z13, "\\R", z14);
                return;
            }

            // The shared view's filter is cleared before taking distinct values, because a
            // previous call leaves it set to one cgstin.
            DataView dv = dt.DefaultView;
            dv.RowFilter = "";
            DataTable dt1 = dv.ToTable(true, new string[] { "cgstin" });

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";


            foreach (DataRow dr2 in dt1.Rows)
            {
                // Skips empty values; a DBNull cgstin also gives an empty string here. Rows
                // without a cgstin are never printed.
                if (!string.IsNullOrEmpty(dr2["cgstin"].ToString()))
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                    z4 = dr2["cgstin"].ToString();
                    // Doubling the single quotes keeps a value containing one from breaking the
                    // filter literal.
                    dv.RowFilter = string.Format("cgstin = '{0}'", dr2["cgstin"].ToString().Replace("'", "''"));

                    for (int i = 0; i < dv.Count; i++)
                    {
                        z1 = z2 = z3 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                        DataRowView dr = dv[i];
                        // Unlike 5B, there is no fallback to cgstin, so a blank oldcgstin leaves
                        // the first column empty.
                        z1 = dr["oldcgstin"].ToString().Trim();

                        // The original and new note numbers and dates are printed as stored,
                        // without ConvertToNum or ValDate.
                        z2 = dr["org_nt_num"].ToString();
                        z3 = dr["org_nt_dt"].ToString();
                        z5 = dr["nt_num"].ToString();
                        z6 = dr["nt_dt"].ToString();
                        z7 = ConvertToNum(dr["val"]).ToString();

                        // The note value is added once per note, and an empty string is read as 0.
                        dval += Convert.ToDouble(z7 == "" ? "0" : z7);

                        // The Relcdna relation supplies this note's tax lines.
                        DataRow[] dr1 = dr.Row.GetChildRows("Relcdna");

                        for (int i1 = 0; i1 < dr1.Length; i1++)
                        {
                            // Follows the same merge sequence as 5B: a merge-start row for the
                            // first of several lines, continuation rows after it, and a plain
                            // table for a single line.
                            if (i1 == 0 && i1 < dr1.Length - 1)
                            {
                                // Merge Row 1
                                rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6, 7, 14);
                                rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5, 6, 7, 14);
                                MergeRowNo = 1;
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                                ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                                ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                                ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (i1 > 0)
                            {
                                // normal row
                                mrtf.EndTable();
                                // A continuation row joins its merged columns to the line above.
                                MergeRowNo = 2;
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                                ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                                ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                                ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (MergeRowNo == 0)
                            {
                                // Taken only when the note has one child row and the previous
                                // note's merge state was cleared.
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                                ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                                ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                                ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }

                            DataRow dr1f1 = dr1[i1];
                            // This reset also clears z14, so z14 is read again from the parent
                            // note on each line. In 5B, z14 is left out of this reset.
                            z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                            z8 = ConvertToNum(dr1f1["Rate"]).ToString();
                            // The taxable-value cell is always empty here, so dtxval gets nothing
                            // and the Total row shows 0.00 in that column.
                            z9 = "";
                            z10 = ConvertToNum(dr1f1["iamt"]).ToString();
                            z11 = ConvertToNum(dr1f1["camt"]).ToString();
                            z12 = ConvertToNum(dr1f1["samt"]).ToString();
                            z13 = ConvertToNum(dr1f1["csamt"]).ToString();
                            z14 = dr["strpos"].ToString();

                            // The empty z9 becomes 0, which keeps dtxval at zero for this section.
                            dtxval += Convert.ToDouble(z9 == "" ? "0" : z9);
                            diamt += Convert.ToDouble(z10 == "" ? "0" : z10);
                            dcamt += Convert.ToDouble(z11 == "" ? "0" : z11);
                            dsamt += Convert.ToDouble(z12 == "" ? "0" : z12);
                            dCessAmt += Convert.ToDouble(z13 == "" ? "0" : z13);

                            // Uses the same 14-cell layout as 5B, so all three note tables keep
                            // their columns aligned.
                            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\R", z7, z8, z9, z10, z11, z12, z13, "\\R", z14);

                            // remaining rows
                            if (i1 == dr1.Length - 1)
                            {
                                // The merge state is closed and cleared after each note's last
                                // line, before the next note or the Total row.
                                mrtf.EndTable();
                                rtfFunc.DefineArray(ref MergeCols1, 0);
                                rtfFunc.DefineArray(ref MergeCols2, 0);
                                MergeRowNo = 0;
                            }
                        }
                    }
                }
            }

            // The Total row appears only if some total of this section is nonzero.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                // Clears all cells so only the label and the totals appear in this row.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                z1 = "Total";
                z9 = dtxval.ToString("0.00");
                z10 = diamt.ToString("0.00");
                z11 = dcamt.ToString("0.00");
                z12 = dsamt.ToString("0.00");
                z13 = dCessAmt.ToString("0.00");
                // z7 holds the sum of note values. z9 is 0.00 because this section never sets a
                // taxable value.
                z7 = dval.ToString("0.00");

                // Uses the same bold Total layout as 5B, with empty cells for the note identifiers
                // and the rate.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, z2, z3, z4, z5, z6, "\\B", z7, z8, "\\B", z9, "\\B", z10, "\\B", z11, "\\B", z12, "\\B", z13, z14);
                mrtf.EndTable();
            }
        }
        /// <summary>
        /// Writes the point 6 heading and the two header rows, opens the table for the
        /// column-number row, and leaves the data rows to FunFillPoint6.
        /// </summary>
        void PrintPt6(RTF mrtf)
        {
            
            // A new paragraph with size 11, not bold, sets the font for the title line.
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);


            // All borders are switched off so the title table draws no frame.
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            // Two columns: a narrow one for the item number and a wide one for the title.
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            // These arrays are shared fields. The header tables below set them back to 0 so this
            // setting does not carry over.
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // \\cf13 and \\cf0 are RTF colour switches around the number and the title, and the
            // \\B tokens put both in bold.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 6. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Tax on outward supplies made (Net of advance and goods returned) \\cf0");
            
            mrtf.EndTable();
             mrtf.NewParaGraph();

            // The header and table rows that follow use size 9, not bold.
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The first header row has no bottom border; the second row below has all four.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Three columns in the first header row. The last one is later split into two.
            rtfFunc.DefineArray(ref colwidth, 4000, 8000, 16000);
            // Resets the line-removal arrays set for the title table, so the header rows keep all
            // their vertical lines.
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            // Columns 1 and 2 start a merge with MergeRowNo 1. This lets "Rate of tax" and
            // "Turnover" span both header rows.
            rtfFunc.DefineArray(ref MergeCols1, 1, 2);
            rtfFunc.DefineArray(ref MergeCols2, 1, 2);
            MergeRowNo = 1;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // One \\C token centres the three header labels.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Rate of tax", "Turnover", "Composition tax amount");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // The second header row has four columns. Its last two are the two halves of the
            // composition tax column.
            rtfFunc.DefineArray(ref colwidth, 4000, 8000, 12000, 16000);
            // MergeRowNo 2 joins this row's columns 1 and 2 to the row above, so its two empty
            // leading cells merge upward.
            MergeRowNo = 2;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The leading empty strings fill the merged cells under "Rate of tax" and "Turnover".
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "Central Tax", "State/UT Tax");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // TopLineDisplay and the merge arrays are reset here. The numbering row and
            // FunFillPoint6's data rows then get plain, unmerged cells.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The labels "(1)" to "(21)" are all assigned, but only z1 to z4 are printed for this
            // four-column table.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)";
            z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = "(12)"; z13 = "(13)";
            z14 = "(14)"; z15 = "(15)"; z16 = "(16)"; z17 = "(17)"; z18 = "(18)"; z19 = "(19)";
            z20 = "(20)"; z21 = "(21)";

            // This numbering row stays in the open table, and FunFillPoint6 writes its rows into
            // it before EndTable.
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4);
           
            // Called while the table is still open, so its rows take the four-column layout set
            // above.
            FunFillPoint6(mrtf);
            mrtf.EndTable();
            
            // Clears all 21 cells so the numbering labels do not show up in later sections.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            mrtf.NewParaGraph();
            
        }
    }
}
