/*
 * Writes two B2B sections of an RTF report: invoices without reverse charge (`funGenB2B_4A`) and
 * reverse-charge invoices (`funGenB2B_4B`). Both sections read the invoice rows in
 * `data.Tables[1]` through its shared `DefaultView`. Each one takes the distinct invoice keys,
 * filters the view again for each key, and prints the invoice cells beside one row per child item
 * found through relation "RelInvId". Cell text (`z1`..`z21`), running totals, borders and merge
 * settings are class fields shared by every method here. So totals are reset when a section
 * starts, and merge state is cleared after each invoice. Each section calls
 * `funGenB2B_4C_tblMainSetting` first; it opens a table that the section itself must end.
 */
using System;
using System.Data;
using System.Windows.Forms;
using RTFDoc;
using Excel;
using System.Data.SqlClient;
using ImportExportLibrary;
using GSTRJson;
using System.Web.Script.Serialization;

namespace GstReporting
{
    public partial class ClsGSTR1_New : GSTR
    {
        #region B2B
        /// <summary>
        /// Prints the B2B section for invoices whose reverse-charge flag is 'N' or missing. It ends
        /// with a bold Total row when any total is nonzero.
        /// </summary>
        private void funGenB2B_4A(RTF mrtf)
        {
            // Opens the eleven-column table with merging off. Both branches below call `EndTable`
            // on this table, so this call must come first.
            funGenB2B_4C_tblMainSetting(mrtf);
            DataTable dt;
            DataView dv;
            // These totals are class fields that `funGenB2B_4B` also uses, so they must start at
            // zero here or the sections would add into each other.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;
            dv = data.Tables[1].DefaultView;
            // `isnull` defaults make a missing `rchrg` count as 'N' and a missing `ctype` count as
            // 'Regular'. Rows with no flags are therefore included here. Rows with any `etin`
            // value are left out.
            dv.RowFilter = "isnull(nature,'')='b2b' and isnull(rchrg, 'N')='N' and isnull(etin,'')='' and isnull(ctype,'Regular') <> 'SEZ' and isnull(ctype,'Regular') <> 'EOU'";
            // Distinct over the four key columns, so rows that share customer GSTIN, number, date
            // and value give one key. The same view is filtered again for each key below.
            dt = dv.ToTable(true, "ctin", "inum", "idt", "val");

            //Nil Data
            if (dt.Rows.Count <= 0)
            {
                // With no invoices, the section still shows one empty centred row in the open
                // table before closing it.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
                mrtf.EndTable();
                return;
            }
            // The opening table is closed at once, and each invoice and item row opens its own
            // table below.
            mrtf.EndTable();

            foreach (DataRow dr1 in dt.Rows)
            {
                // Keys with an empty GSTIN are skipped entirely: they are neither printed nor
                // added to any total.
                if (!string.IsNullOrEmpty(dr1["ctin"].ToString()))
                {
                    // `z1` is set once per key and kept through every invoice row and item row of
                    // that key. The inner loops clear only `z2` onward.
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                    z1 = dr1["ctin"].ToString().ToUpper();

                    // A present date is rewritten in the "dd-MMM-yyyy" pattern so the filter
                    // literal can be compared with the `idt` column. A blank date takes the other
                    // branch and matches rows whose `idt` is null or empty.
                    if (dr1["idt"].ToString() != "")
                    {
                        dv.RowFilter = string.Format("isnull(ctin,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(idt,'') = '{2}' and val = '{3}' and isnull(ctype,'Regular') <> 'SEZ' and isnull(ctype,'Regular') <> 'EOU'",
                              dr1["ctin"], dr1["inum"], Convert.ToDateTime(dr1["idt"]).ToString("dd-MMM-yyyy"), dr1["val"]);
                    }
                    else
                    {
                        dv.RowFilter = string.Format("isnull(ctin,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(idt,'') = '{2}' and val = '{3}'  and isnull(ctype,'Regular') <> 'SEZ' and isnull(ctype,'Regular') <> 'EOU'",
                                          dr1["ctin"], dr1["inum"], dr1["idt"], dr1["val"]);
                    }
                    // When the key filter matches no rows, a row with only the GSTIN is printed,
                    // because every other cell was cleared just above.
                    if (dv.Count == 0)
                    {
                        mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
                        mrtf.EndTable();
                    }

                    // Iterates every row matching the key, so duplicate rows sharing one key each
                    // print and add their value to `dval`.
                    for (int r = 0; r < dv.Count; r++)
                    {
                        z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                        DataRowView drv = dv[r];
                        // The text comes from `strpos`, but the test is on `pos`. A `DataRowView`
                        // cell holds `DBNull` rather than null, and `DBNull.ToString()` gives "",
                        // so the second test is the one that switches to `strstate_cd`.
                        string strpos = drv["strpos"].ToString().Trim();
                        if (drv["pos"] == null || drv["pos"].ToString().Trim() == "")
                        {
                            strpos = drv["strstate_cd"].ToString().Trim();
                        }

                        z2 = drv["inum"].ToString();
                        z3 = ValDate(drv["idt"]);
                        z4 = drv["val"].ToString();
                        // The invoice value is added once per invoice row, not per item, and a
                        // blank value counts as 0.
                        dval += Convert.ToDouble(drv["val"].ToString().Trim() == "" ? "0" : drv["val"].ToString());
                        z11 = strpos;

                        //Item Details
                        DataRow[] Datarow = drv.Row.GetChildRows("RelInvId");

                        // An invoice with no items still prints its number, date, value and place,
                        // with empty rate and amount cells. Its value stays in `dval`.
                        if (Datarow.Length == 0)
                        {
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11);
                            mrtf.EndTable();
                        }
                        for (int j = 0; j < Datarow.Length; j++)
                        {
                            // Each item row is its own table, so merge settings can differ between
                            // rows. Example with three items: j=0 takes this branch with
                            // `MergeRowNo` 1 and merge columns 1–4. j=1 and j=2 each close the
                            // previous table and reopen with `MergeRowNo` 2. After j=2, everything
                            // is reset.
                            if (j == 0 && j < Datarow.Length - 1)
                            {
                                rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4);
                                rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4);
                                MergeRowNo = 1;
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (j > 0)
                            {
                                // Merge columns set at j=0 stay in force; only `MergeRowNo`
                                // changes, to 2, for the continuing rows.
                                mrtf.EndTable();
                                MergeRowNo = 2;
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (MergeRowNo == 0)
                            {
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }

                            // Invoice-level cells (`z1`..`z4`, `z11`) are kept, so each item row
                            // repeats them; only the item cells are cleared.
                            z5 = z6 = z7 = z8 = z9 = z10 = z12 = z13 = z20 = z21 = "";
                            DataRow dr = Datarow[j];


                            z5 = ConvertToNum(dr["Rate"]).ToString();
                            z6 = ConvertToNum(dr["txval"]).ToString();
                            z7 = ConvertToNum(dr["iamt"]).ToString();
                            z8 = ConvertToNum(dr["camt"]).ToString();
                            z9 = ConvertToNum(dr["samt"]).ToString();
                            z10 = ConvertToNum(dr["CessAmt"]).ToString();

                            dtxval += Convert.ToDouble(dr["txval"].ToString().Trim() == "" ? "0" : dr["txval"].ToString());
                            diamt += Convert.ToDouble(dr["iamt"].ToString().Trim() == "" ? "0" : dr["iamt"].ToString());
                            dcamt += Convert.ToDouble(dr["camt"].ToString().Trim() == "" ? "0" : dr["camt"].ToString());
                            dsamt += Convert.ToDouble(dr["samt"].ToString().Trim() == "" ? "0" : dr["samt"].ToString());
                            dCessAmt += Convert.ToDouble(dr["CessAmt"].ToString().Trim() == "" ? "0" : dr["CessAmt"].ToString());

                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11);
                            // After the last item the table is closed and the merge state is
                            // cleared. This lets the next invoice's single-item case find
                            // `MergeRowNo` at 0.
                            if (j == Datarow.Length - 1)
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

            // If every invoice in the section carries zero amounts, no Total row is printed at
            // all.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                // Opens the Total row's table with merging already cleared by the last invoice.
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                // Totals use "0.00", for example 1234.5 becomes "1234.50". Item cells show
                // whatever `ConvertToNum` returns.
                z6 = dtxval.ToString("0.00");
                z7 = diamt.ToString("0.00");
                z8 = dcamt.ToString("0.00");
                z9 = dsamt.ToString("0.00");
                z10 = dCessAmt.ToString("0.00");
                z4 = dval.ToString("0.00");
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, z2, z3, "\\B", z4, z5, "\\B", z6, "\\B", z7, "\\B", z8, "\\B", z9, "\\B", z10, z11);
                mrtf.EndTable();
            }
        }

        /// <summary>
        /// Same flow as `funGenB2B_4A`, but selects only invoices whose reverse-charge flag is 'Y'.
        /// A missing flag defaults to 'N', so those rows appear only in the other section.
        /// </summary>
        private void funGenB2B_4B(RTF mrtf)
        {
            funGenB2B_4C_tblMainSetting(mrtf);
            DataTable dt;
            DataView dv;
            // Resets the totals shared with `funGenB2B_4A` so the two sections' sums stay
            // separate.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;
            dv = data.Tables[1].DefaultView;
            // Differs from the non-reverse-charge filter only in `rchrg`='Y'. Rows with an `etin`
            // value or an SEZ/EOU customer type are still left out.
            dv.RowFilter = "isnull(nature,'')='b2b' and isnull(rchrg, 'N')='Y' and isnull(etin,'')='' and isnull(ctype,'Regular') <> 'SEZ' and isnull(ctype,'Regular') <> 'EOU'";

            // One key per distinct GSTIN, number, date and value. Each key is expanded by
            // refiltering the same `DefaultView`.
            dt = dv.ToTable(true, "ctin", "inum", "idt", "val");

            //Nil Data
            if (dt.Rows.Count <= 0)
            {
                // Prints one empty centred row and closes the table when the section has no
                // invoices.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
                mrtf.EndTable();
                return;
            }
            // Closes the table opened by the setting helper before the per-invoice tables start.
            mrtf.EndTable();

            foreach (DataRow dr1 in dt.Rows)
            {
                // Keys with an empty customer GSTIN print nothing and add nothing to the totals.
                if (!string.IsNullOrEmpty(dr1["ctin"].ToString()))
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                    z1 = dr1["ctin"].ToString().ToUpper();

                    // A non-blank date is formatted as "dd-MMM-yyyy" for the filter. A blank one
                    // matches rows with a null or empty `idt`.
                    if (dr1["idt"].ToString() != "")
                    {
                        dv.RowFilter = string.Format("isnull(ctin,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(idt,'') = '{2}' and val = '{3}' and isnull(ctype,'Regular') <> 'SEZ' and isnull(ctype,'Regular') <> 'EOU'",
                              dr1["ctin"], dr1["inum"], Convert.ToDateTime(dr1["idt"]).ToString("dd-MMM-yyyy"), dr1["val"]);
                    }
                    else
                    {
                        dv.RowFilter = string.Format("isnull(ctin,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(idt,'') = '{2}' and val = '{3}' and isnull(ctype,'Regular') <> 'SEZ' and isnull(ctype,'Regular') <> 'EOU'",
                                          dr1["ctin"], dr1["inum"], dr1["idt"], dr1["val"]);
                    }


                    // Prints a row holding only the GSTIN when the key filter finds no row.
                    if (dv.Count == 0)
                    {
                        mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
                        mrtf.EndTable();
                    }

                    for (int r = 0; r < dv.Count; r++)
                    {
                        z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                        DataRowView drv = dv[r];
                        // `strpos` is replaced by `strstate_cd` when `pos` is blank or `DBNull`.
                        string strpos = drv["strpos"].ToString().Trim();
                        if (drv["pos"] == null || drv["pos"].ToString().Trim() == "")
                        {
                            strpos = drv["strstate_cd"].ToString().Trim();
                        }

                        z2 = drv["inum"].ToString();
                        z3 = ValDate(drv["idt"]);
                        z4 = drv["val"].ToString();
                        // Counted once per invoice row, with blank as 0.
                        dval += Convert.ToDouble(drv["val"].ToString().Trim() == "" ? "0" : drv["val"].ToString());
                        z11 = strpos;

                        //Item Details
                        DataRow[] Datarow = drv.Row.GetChildRows("RelInvId");

                        // An invoice without item rows prints its invoice cells and leaves the
                        // item cells empty.
                        if (Datarow.Length == 0)
                        {
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11);
                            mrtf.EndTable();
                        }
                        for (int j = 0; j < Datarow.Length; j++)
                        {
                            // Multi-item invoices start with `MergeRowNo` 1 and merge columns 1–4,
                            // then switch to `MergeRowNo` 2 from the second item on.
                            if (j == 0 && j < Datarow.Length - 1)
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
                                // A single-item invoice opens a plain table here, relying on
                                // `MergeRowNo` having been reset to 0.
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }

                            z5 = z6 = z7 = z8 = z9 = z10 = z12 = z13 = z20 = z21 = "";
                            DataRow dr = Datarow[j];


                            // Display text comes from `ConvertToNum`, while the sums below parse
                            // the raw cell text.
                            z5 = ConvertToNum(dr["Rate"]).ToString();
                            z6 = ConvertToNum(dr["txval"]).ToString();
                            z7 = ConvertToNum(dr["iamt"]).ToString();
                            z8 = ConvertToNum(dr["camt"]).ToString();
                            z9 = ConvertToNum(dr["samt"]).ToString();
                            z10 = ConvertToNum(dr["CessAmt"]).ToString();

                            dtxval += Convert.ToDouble(dr["txval"].ToString().Trim() == "" ? "0" : dr["txval"].ToString());
                            diamt += Convert.ToDouble(dr["iamt"].ToString().Trim() == "" ? "0" : dr["iamt"].ToString());
                            dcamt += Convert.ToDouble(dr["camt"].ToString().Trim() == "" ? "0" : dr["camt"].ToString());
                            dsamt += Convert.ToDouble(dr["samt"].ToString().Trim() == "" ? "0" : dr["samt"].ToString());
                            dCessAmt += Convert.ToDouble(dr["CessAmt"].ToString().Trim() == "" ? "0" : dr["CessAmt"].ToString());

                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11);
                            // Closing the last item's table and clearing the merge state keeps the
                            // next invoice from inheriting merges.
                            if (j == Datarow.Length - 1)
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

            // The Total row appears only when at least one running sum is nonzero.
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
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, z2, z3, "\\B", z4, z5, "\\B", z6, "\\B", z7, "\\B", z8, "\\B", z9, "\\B", z10, z11);
                mrtf.EndTable();
            }
        }

        /// <summary>
        /// Prints a two-column row: a bold label with the e-commerce GSTIN next to it. The table is
        /// closed at once. It changes the shared `colwidth` and `BottomBorder` fields, which later
        /// tables keep unless they set them again.
        /// </summary>
        private void funGenB2B_4C_tblGstinSetting(RTF mrtf,string ecomGstin)
        {
            // With no bottom border, the next table sits directly under this row.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            //set table header
            rtfFunc.DefineArray(ref colwidth, 6000, 16000);
            // Uses the widths 6000 and 16000 just set. The last value equals the main layout's
            // last width.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "GSTIN of e-commerce operator", ecomGstin);
            mrtf.EndTable();
        }

        /// <summary>
        /// Configures and opens the eleven-column table without closing it, so the caller must call
        /// `EndTable`. The eleven widths match the eleven cells `z1`..`z11`.
        /// </summary>
        private void funGenB2B_4C_tblMainSetting(RTF mrtf)
        {
            LeftBorder = RightBorder = TopBorder = true;
            // Restores the bottom border that `funGenB2B_4C_tblGstinSetting` turns off.
            BottomBorder = true;
            //set table header
            rtfFunc.DefineArray(ref colwidth, 1800, 3200, 4600, 6000, 7000, 8400, 9800, 11200, 12600, 14000, 16000);
            // Clears merge columns and `MergeRowNo` so every section starts unmerged. The item
            // loop's single-item branch depends on `MergeRowNo` being 0.
            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
        }
        #endregion
    }
}
