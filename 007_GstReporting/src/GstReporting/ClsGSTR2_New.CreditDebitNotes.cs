/*
 * Writes the credit and debit note sections of the report into an RTF document. Each method reads
 * a table from the shared data set, walks its header rows and their related line rows, and prints
 * one table row per line item through rtfFunc. The rows of one note are printed as a run of
 * single-row tables so that the note-level columns 1 to 7 and 14 can be merged down that run. All
 * three methods share the class's z1 to z19 cell strings, the merge settings and ten running
 * totals. FunFillPoint6C resets the totals, lets FunFillPoint6C_UR add its notes to them and then
 * prints one Total row, while FunFillPoint6D resets and totals its own table separately.
 */
using System;
using System.Data;
using RTFDoc;
using System.Web;

namespace GstReporting
{
    public partial class ClsGSTR2_New : GSTRJson.GSTR
    {

        /// <summary>
        /// Prints every Tblcdn line item grouped by distinct cgstin, then the Tblcdnur items via
        /// FunFillPoint6C_UR, then one Total row covering both. The data set must hold a Relcdn
        /// relation to the line table, and each line needs Rate, iamt, camt, samt, csamt,
        /// eligibilitytype and the four avbl columns.
        /// </summary>
        void FunFillPoint6C(RTF mrtf)
        {

            // Zeroes the ten running totals. FunFillPoint6C_UR does not reset them, so its amounts
            // are added on top of the ones gathered here.
            dCessAmt_ITC = dsamt_ITC = dcamt_ITC = diamt_ITC = dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;
            DataView dv = data.Tables["Tblcdn"].DefaultView;
            // Clears any filter left on the table's shared DefaultView, including the last cgstin
            // filter this method leaves behind after its own loop.
            dv.RowFilter = "";
            // ToTable(true, ...) keeps one row per distinct cgstin, so each supplier's notes are
            // printed together in one group.
            DataTable dataGstinList = dv.ToTable(true, "cgstin");
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
            foreach (DataRow dw in dataGstinList.Rows)
            {
                // Notes whose cgstin is null or blank are never printed, and their values never
                // reach the totals.
                if (!(string.IsNullOrEmpty(dw["cgstin"].ToString())))
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                    // z4 is set once per supplier. The per-note and per-line resets below leave it
                    // out, so every row of the group shows it.
                    z4 = dw["cgstin"].ToString();
                    // Single quotes are doubled because the value sits inside a quoted RowFilter
                    // literal; a cgstin of A'B becomes cgstin = 'A''B'.
                    dv.RowFilter = string.Format("cgstin = '{0}'", dw["cgstin"].ToString().Replace("'", "''"));
                    for (int k = 0; k <= dv.Count - 1; k++)
                    {
                        // Clears every cell except z4, so values from the previous note do not
                        // carry into this one.
                        z1 = z2 = z3 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                        DataRowView drv = dv[k];
                        // Stored in the shared SupStateCode field before any retEligibility call
                        // is made for this note's lines.
                        SupStateCode = drv["state_cd"].ToString();
                        // The first column shows oldcgstin when it is non-blank after trimming,
                        // otherwise the current cgstin.
                        z1 = drv["oldcgstin"].ToString().Trim() == "" ? drv["cgstin"].ToString() : drv["oldcgstin"].ToString();
                        // These are the line items reached through the Relcdn relation. A note
                        // with no child rows prints nothing, but its val is still added to dval
                        // below.
                        DataRow[] dr = drv.Row.GetChildRows("Relcdn");
                        z2 = drv["nt_num"].ToString();
                        z3 = ValDate(drv["nt_dt"]);
                        z7 = ConvertToNum(drv["val"]).ToString();
                        // The note value is counted once per note, not once per line, so a note
                        // with three lines adds its val to dval once.
                        dval += Convert.ToDouble(z7 == "" ? "0" : z7);
                        z5 = drv["inum"].ToString();
                        z6 = ValDate(drv["idt"]);
                        z14 = drv["strpos"].ToString();
                        for (int k1 = 0; k1 <= dr.Length - 1; k1++)
                        {
                            // A note with several lines opens its first single-row table with
                            // MergeRowNo 1 and columns 1 to 7 and 14 marked for merging. Each
                            // later line closes the previous table and opens another with
                            // MergeRowNo 2, so those columns can merge down the run. With three
                            // lines the sequence is open(1), close, open(2), close, open(2), and
                            // the EndTable after the last line closes the run.
                            if (k1 == 0 && k1 < dr.Length - 1)
                            {
                                rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6, 7, 14);
                                this.rtfFunc.DefineArray(ref this.MergeCols2, 1, 2, 3, 4, 5, 6, 7, 14);
                                MergeRowNo = 1;
                                // AddTable takes the shared layout fields by reference, so the
                                // merge arrays and MergeRowNo set just above are applied to this
                                // table.
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (k1 > 0)
                            {
                                mrtf.EndTable();
                                MergeRowNo = 2;
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (MergeRowNo == 0)
                            {
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            DataRow drow = dr[k1];
                            // Clears only the line-level cells; z1 to z7 and z14 keep the note
                            // values for every line of the note.
                            z8 = z9 = z10 = z11 = z12 = z13 = z15 = z16 = z17 = z18 = z19 = "";
                            z8 = ConvertToNum(drow["Rate"]).ToString();
                            z10 = ConvertToNum(drow["iamt"]).ToString();
                            z11 = ConvertToNum(drow["camt"]).ToString();
                            z12 = ConvertToNum(drow["samt"]).ToString();
                            z13 = ConvertToNum(drow["csamt"]).ToString();

                            // The taxable value comes from txval when the line table has that
                            // column, and otherwise from the line's val column.
                            if (drow.Table.Columns.Contains("txval"))
                            {
                                z9 = ConvertToNum(drow["txval"]).ToString();
                            }
                            else
                            {
                                z9 = ConvertToNum(drow["val"]).ToString();
                            }
                            // "INPUT" and "CAPITAL", compared case-insensitively after trimming,
                            // show as Input and Capital, blank or "NO" as No, and any other code is
                            // labelled by retEligibility.
                            string elgbl_type = drow["eligibilitytype"].ToString().Trim().ToUpper() == "INPUT" ? "Input" : drow["eligibilitytype"].ToString().Trim().ToUpper() ==
                    "CAPITAL" ? "Capital" : ((drow["eligibilitytype"].ToString().Trim() == "" || drow["eligibilitytype"].ToString().Trim().ToUpper() == "NO") ? "No" : retEligibility(drow));
                            z15 = elgbl_type;
                            z16 = ConvertToNum(drow["igstavbl"]).ToString();
                            z17 = ConvertToNum(drow["cgstavbl"]).ToString();
                            z18 = ConvertToNum(drow["sgstavbl"]).ToString();
                            z19 = ConvertToNum(drow["cessavbl"]).ToString();
                            // When eligibility is NO but any availed amount is nonzero, the line's
                            // eligibilitytype is overwritten with IP in the data set itself and
                            // relabelled by retEligibility. For example, igstavbl 18 with type NO
                            // prints the retEligibility label instead of No, and later readers of
                            // this row see IP.
                            if (ConvertToNum(drow["igstavbl"]) + ConvertToNum(drow["cgstavbl"]) + ConvertToNum(drow["sgstavbl"]) + ConvertToNum(drow["cessavbl"]) != 0 && drow["eligibilitytype"].ToString().Trim().ToUpper() == "NO")
                            {
                                drow["eligibilitytype"] = "IP";
                                elgbl_type = retEligibility(drow);
                                z15 = elgbl_type;
                            }


                            // Totals are built by parsing the cell strings back into doubles, with
                            // an empty cell counting as 0, so they add up exactly the amounts that
                            // were printed.
                            dtxval += Convert.ToDouble(z9 == "" ? "0" : z9);
                            diamt += Convert.ToDouble(z10 == "" ? "0" : z10);
                            dcamt += Convert.ToDouble(z11 == "" ? "0" : z11);
                            dsamt += Convert.ToDouble(z12 == "" ? "0" : z12);
                            dCessAmt += Convert.ToDouble(z13 == "" ? "0" : z13);

                            // The ITC totals add up the four availed amounts, kept separate from
                            // the tax amounts above.
                            diamt_ITC += Convert.ToDouble(z16 == "" ? "0" : z16);
                            dcamt_ITC += Convert.ToDouble(z17 == "" ? "0" : z17);
                            dsamt_ITC += Convert.ToDouble(z18 == "" ? "0" : z18);
                            dCessAmt_ITC += Convert.ToDouble(z19 == "" ? "0" : z19);

                            // Cells go to PrintInTable in column order z1 to z19, with the marker
                            // strings between them passed through as given.
                            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\R", z7, z8, z9, z10, z11,
                                z12, z13, "\\R", z14, z15, "\\R", z16, z17, z18, z19);
                            // After the note's last line the table is closed, and the merge
                            // columns and MergeRowNo are reset to 0, so the next note starts from
                            // a clean merge state.
                            if (k1 == dr.Length - 1)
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
            // Called before the totals check so that the Tblcdnur amounts are included in the
            // single Total row.
            FunFillPoint6C_UR(mrtf);
            // The Total row is printed only if at least one of the ten totals is nonzero; when all
            // ten are exactly zero, no Total row appears.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0)
            {
                // Opened with whatever merge state is current; after a note's last line that means
                // no merge columns and MergeRowNo 0.
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // z20 and z21 are cleared here too, but they are not among the cells printed
                // below.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                // Only the Total label and the amount columns are filled, and the others stay
                // empty. Amounts are fixed to two decimals, so 1234.5 prints as 1234.50.
                z9 = dtxval.ToString("0.00");
                z10 = diamt.ToString("0.00");
                z11 = dcamt.ToString("0.00");
                z12 = dsamt.ToString("0.00");
                z13 = dCessAmt.ToString("0.00");
                z16 = diamt_ITC.ToString("0.00");
                z17 = dcamt_ITC.ToString("0.00");
                z18 = dsamt_ITC.ToString("0.00");
                z19 = dCessAmt_ITC.ToString("0.00");
                z7 = dval.ToString("0.00");
                // The \\B markers are placed before the Total label and before each amount cell,
                // and the other cells are passed without one.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, z2, z3, z4, z5, z6, "\\B", z7, z8, "\\B", z9, "\\B", z10,
                    "\\B", z11, "\\B", z12, "\\B", z13, z14, z15, "\\B", z16, "\\B", z17, "\\B", z18, "\\B", z19);
                mrtf.EndTable();

            }

        }

        /// <summary>
        /// Adds the Tblcdnur notes to the tables and totals that FunFillPoint6C has started, one
        /// note at a time in view order rather than grouped by cgstin. It neither resets nor prints
        /// the totals, so it relies on FunFillPoint6C for both. An empty table returns before any
        /// cell is touched.
        /// </summary>
        void FunFillPoint6C_UR(RTF mrtf)
        {

            DataTable dt = data.Tables["Tblcdnur"];
            if (dt.Rows.Count == 0)
            {
                return;
            }
            DataView dv = dt.DefaultView;
            // Clears any filter on the table's shared view so that every row is walked.
            dv.RowFilter = "";
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
            // There is no grouping here, so z4 is taken from each note below instead of once per
            // supplier.
            for (int k = 0; k <= dv.Count - 1; k++)
            {
                z1 = z2 = z3 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                DataRowView drv = dv[k];
                // Set per note, before this note's lines can call retEligibility.
                SupStateCode = drv["state_cd"].ToString();
                z4 = drv["cgstin"].ToString();
                z1 = drv["oldcgstin"].ToString().Trim() == "" ? drv["cgstin"].ToString() : drv["oldcgstin"].ToString();
                // Line items come through the Relcdnur relation. From here on the merge,
                // eligibility and total handling match FunFillPoint6C line for line.
                DataRow[] dr = drv.Row.GetChildRows("Relcdnur");
                z2 = drv["nt_num"].ToString();
                z3 = ValDate(drv["nt_dt"]);
                z7 = ConvertToNum(drv["val"]).ToString();
                // Adds into the totals that FunFillPoint6C zeroed, not into fresh ones.
                dval += Convert.ToDouble(z7 == "" ? "0" : z7);
                z5 = drv["inum"].ToString();
                z6 = ValDate(drv["idt"]);
                z14 = drv["strpos"].ToString();
                for (int k1 = 0; k1 <= dr.Length - 1; k1++)
                {
                    // Same table run as in FunFillPoint6C: MergeRowNo 1 for the first of several
                    // lines, 2 for each later line, and a plain table for a single line.
                    if (k1 == 0 && k1 < dr.Length - 1)
                    {
                        rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6, 7, 14);
                        this.rtfFunc.DefineArray(ref this.MergeCols2, 1, 2, 3, 4, 5, 6, 7, 14);
                        MergeRowNo = 1;
                        mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    }
                    else if (k1 > 0)
                    {
                        mrtf.EndTable();
                        MergeRowNo = 2;
                        mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    }
                    else if (MergeRowNo == 0)
                    {
                        mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    }
                    DataRow drow = dr[k1];
                    z8 = z9 = z10 = z11 = z12 = z13 = z15 = z16 = z17 = z18 = z19 = "";
                    z8 = ConvertToNum(drow["Rate"]).ToString();
                    z10 = ConvertToNum(drow["iamt"]).ToString();
                    z11 = ConvertToNum(drow["camt"]).ToString();
                    z12 = ConvertToNum(drow["samt"]).ToString();
                    z13 = ConvertToNum(drow["csamt"]).ToString();

                    // As above, txval is used if the line table has it, and val otherwise.
                    if (drow.Table.Columns.Contains("txval"))
                    {
                        z9 = ConvertToNum(drow["txval"]).ToString();
                    }
                    else
                    {
                        z9 = ConvertToNum(drow["val"]).ToString();
                    }
                    // Uses the same label mapping as FunFillPoint6C: INPUT, CAPITAL, blank or NO,
                    // and retEligibility for any other code.
                    string elgbl_type = drow["eligibilitytype"].ToString().Trim().ToUpper() == "INPUT" ? "Input" : drow["eligibilitytype"].ToString().Trim().ToUpper() ==
                    "CAPITAL" ? "Capital" : ((drow["eligibilitytype"].ToString().Trim() == "" || drow["eligibilitytype"].ToString().Trim().ToUpper() == "NO") ? "No" : retEligibility(drow));
                    z15 = elgbl_type;
                    z16 = ConvertToNum(drow["igstavbl"]).ToString();
                    z17 = ConvertToNum(drow["cgstavbl"]).ToString();
                    z18 = ConvertToNum(drow["sgstavbl"]).ToString();
                    z19 = ConvertToNum(drow["cessavbl"]).ToString();
                    if (ConvertToNum(drow["igstavbl"]) + ConvertToNum(drow["cgstavbl"]) + ConvertToNum(drow["sgstavbl"]) + ConvertToNum(drow["cessavbl"]) != 0 && drow["eligibilitytype"].ToString().Trim().ToUpper() == "NO")
                    {
                        // The same IP rewrite as in FunFillPoint6C; it changes the row in the data
                        // set, not only the printed label.
                        drow["eligibilitytype"] = "IP";
                        elgbl_type = retEligibility(drow);
                        z15 = elgbl_type;
                    }


                    // Empty cells count as 0 when the printed strings are added into the shared
                    // totals.
                    dtxval += Convert.ToDouble(z9 == "" ? "0" : z9);
                    diamt += Convert.ToDouble(z10 == "" ? "0" : z10);
                    dcamt += Convert.ToDouble(z11 == "" ? "0" : z11);
                    dsamt += Convert.ToDouble(z12 == "" ? "0" : z12);
                    dCessAmt += Convert.ToDouble(z13 == "" ? "0" : z13);

                    diamt_ITC += Convert.ToDouble(z16 == "" ? "0" : z16);
                    dcamt_ITC += Convert.ToDouble(z17 == "" ? "0" : z17);
                    dsamt_ITC += Convert.ToDouble(z18 == "" ? "0" : z18);
                    dCessAmt_ITC += Convert.ToDouble(z19 == "" ? "0" : z19);
                    rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\R", z7, z8, z9, z10, z11,
                                                z12, z13, "\\R", z14, z15, "\\R", z16, z17, z18, z19);
                    if (k1 == dr.Length - 1)
                    {
                        // Closing the run and resetting MergeRowNo to 0 lets the next single-line
                        // note open its own table.
                        mrtf.EndTable();
                        rtfFunc.DefineArray(ref MergeCols1, 0);
                        rtfFunc.DefineArray(ref MergeCols2, 0);
                        MergeRowNo = 0;
                    }

                }

            }
        }

        /// <summary>
        /// Prints the Tblcdna notes with the same grouping, merge and eligibility rules as
        /// FunFillPoint6C, but keeps its own totals and adds no second table into them. The header
        /// columns differ: the note's inum and idt go in columns 2 and 3, org_nt_num and org_nt_dt
        /// in 5 and 6, and pos in 14.
        /// </summary>
        void FunFillPoint6D(RTF mrtf)
        {
            // Resets the shared totals, so anything left over from FunFillPoint6C is discarded
            // here.
            dCessAmt_ITC = dsamt_ITC = dcamt_ITC = diamt_ITC = dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;
            DataTable dt = data.Tables["Tblcdna"];
            // When the data set has no Tblcdna table, one row of 19 empty cells is printed and the
            // method returns without a Total row; no AddTable or EndTable is issued on this path.
            if (dt == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\R", z7, z8, z9, z10, z11,
                       z12, z13, "\\R", z14, z15, "\\R", z16, z17, z18, z19);
                return;
            }
            DataView dv = dt.DefaultView;
            dv.RowFilter = "";
            // One row per distinct cgstin, taken with the filter cleared so that no supplier is
            // hidden.
            DataTable dataGstinList = dv.ToTable(true, "cgstin");
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";

            foreach (DataRow dw in dataGstinList.Rows)
            {
                // Notes with a blank cgstin are skipped and add nothing to the totals.
                if (!(string.IsNullOrEmpty(dw["cgstin"].ToString())))
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                    z4 = dw["cgstin"].ToString();
                    
                    // Quotes are doubled for the RowFilter literal, as in FunFillPoint6C.
                    dv.RowFilter = string.Format("cgstin = '{0}'", dw["cgstin"].ToString().Replace("'", "''"));
                    for (int k = 0; k <= dv.Count - 1; k++)
                    {
                        // Clears every cell except the supplier's z4 before each note.
                        z1 = z2 = z3 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                        DataRowView drv = dv[k];
                        z1 = drv["oldcgstin"].ToString().Trim() == "" ? drv["cgstin"].ToString() : drv["oldcgstin"].ToString();
                        z2 = drv["inum"].ToString();
                        z3 = ValDate(drv["idt"]);
                        z5 = drv["org_nt_num"].ToString();
                        // org_nt_dt is printed as its raw string, unlike the other dates, which go
                        // through ValDate.
                        z6 = drv["org_nt_dt"].ToString();
                        z7 = ConvertToNum(drv["val"]).ToString();
                        // Counted once per note, before its lines are walked.
                        dval += Convert.ToDouble(z7 == "" ? "0" : z7);
                        // Lines come through the Relcdna relation; a note without lines adds its
                        // val but prints no row.
                        DataRow[] dr = drv.Row.GetChildRows("Relcdna");
                        for (int k1 = 0; k1 <= dr.Length - 1; k1++)
                        {
                            // Same merge run as in FunFillPoint6C, keyed on the line's position
                            // and the number of lines.
                            if (k1 == 0 && k1 < dr.Length - 1)
                            {
                                rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6, 7, 14);
                                this.rtfFunc.DefineArray(ref this.MergeCols2, 1, 2, 3, 4, 5, 6, 7, 14);
                                MergeRowNo = 1;
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (k1 > 0)
                            {
                                mrtf.EndTable();
                                MergeRowNo = 2;
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (MergeRowNo == 0)
                            {
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            DataRow drow = dr[k1];
                            // Unlike FunFillPoint6C, z14 is also cleared for each line and then
                            // refilled from the header's pos column.
                            z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                            z8 = ConvertToNum(drow["Rate"]).ToString();
                            // The taxable-value cell stays empty, so each line adds 0 to dtxval
                            // and the Total row shows 0.00 in that column.
                            z9 = "";
                            z10 = ConvertToNum(drow["iamt"]).ToString();
                            z11 = ConvertToNum(drow["camt"]).ToString();
                            z12 = ConvertToNum(drow["samt"]).ToString();
                            z13 = ConvertToNum(drow["csamt"]).ToString();
                            z14 = drv["pos"].ToString();

                            // Same label mapping as in FunFillPoint6C: INPUT, CAPITAL, blank or
                            // NO, and retEligibility for any other code.
                            string elgbl_type = drow["eligibilitytype"].ToString().Trim().ToUpper() == "INPUT" ? "Input" : drow["eligibilitytype"].ToString().Trim().ToUpper() ==
                    "CAPITAL" ? "Capital" : ((drow["eligibilitytype"].ToString().Trim() == "" || drow["eligibilitytype"].ToString().Trim().ToUpper() == "NO") ? "No" : retEligibility(drow));
                            z15 = elgbl_type;
                            z16 = ConvertToNum(drow["igstavbl"]).ToString();
                            z17 = ConvertToNum(drow["cgstavbl"]).ToString();
                            z18 = ConvertToNum(drow["sgstavbl"]).ToString();
                            z19 = ConvertToNum(drow["cessavbl"]).ToString();
                            // A nonzero availed amount on a NO line rewrites that row's
                            // eligibilitytype to IP in the data set.
                            if (ConvertToNum(drow["igstavbl"]) + ConvertToNum(drow["cgstavbl"]) + ConvertToNum(drow["sgstavbl"]) + ConvertToNum(drow["cessavbl"]) != 0 && drow["eligibilitytype"].ToString().Trim().ToUpper() == "NO")
                            {
                                drow["eligibilitytype"] = "IP";
                                elgbl_type = retEligibility(drow);
                                z15 = elgbl_type;
                            }


                            // Totals parse the printed strings, with empty cells counting as 0; z9
                            // is always empty here.
                            dtxval += Convert.ToDouble(z9 == "" ? "0" : z9);
                            diamt += Convert.ToDouble(z10 == "" ? "0" : z10);
                            dcamt += Convert.ToDouble(z11 == "" ? "0" : z11);
                            dsamt += Convert.ToDouble(z12 == "" ? "0" : z12);
                            dCessAmt += Convert.ToDouble(z13 == "" ? "0" : z13);

                            diamt_ITC += Convert.ToDouble(z16 == "" ? "0" : z16);
                            dcamt_ITC += Convert.ToDouble(z17 == "" ? "0" : z17);
                            dsamt_ITC += Convert.ToDouble(z18 == "" ? "0" : z18);
                            dCessAmt_ITC += Convert.ToDouble(z19 == "" ? "0" : z19);
                            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\R", z7, z8, z9, z10, z11,
                             z12, z13, "\\R", z14, z15, "\\R", z16, z17, z18, z19);
                            // Ends the note's run and clears the merge state for the next note.
                            if (k1 == dr.Length - 1)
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
            // Printed only when some total is nonzero; dtxval is always 0 here and never triggers
            // the row on its own.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z9 = dtxval.ToString("0.00");
                z10 = diamt.ToString("0.00");
                z11 = dcamt.ToString("0.00");
                z12 = dsamt.ToString("0.00");
                z13 = dCessAmt.ToString("0.00");
                z16 = diamt_ITC.ToString("0.00");
                z17 = dcamt_ITC.ToString("0.00");
                z18 = dsamt_ITC.ToString("0.00");
                z19 = dCessAmt_ITC.ToString("0.00");
                z7 = dval.ToString("0.00");
                // The Total row uses the same bold layout as in FunFillPoint6C, with two-decimal
                // amounts.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, z2, z3, z4, z5, z6, "\\B", z7, z8, "\\B", z9, "\\B", z10,
                    "\\B", z11, "\\B", z12, "\\B", z13, z14, z15, "\\B", z16, "\\B", z17, "\\B", z18, "\\B", z19);
                mrtf.EndTable();

            }
        }

    }

}
