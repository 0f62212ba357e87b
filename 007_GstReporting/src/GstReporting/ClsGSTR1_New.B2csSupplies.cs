/*
 * Prints tax-summary tables into an RTF document: one row per row of data.Tables[21], holding
 * rate, taxable value, integrated, central and state tax, and cess. Each amount is first adjusted
 * by the first row of data.Tables[22] with the same state_code and Rate, which is subtracted when
 * its ntty is "C" and added otherwise. The first method lists the supplies of state SupStateCode
 * in one run of rows. The second groups those rows by etin, one table each; the third groups rows
 * of all other states by state code, one table each, headed by strpos. All three share the class's
 * z1–z21 cell strings, the running total fields, the table-layout fields passed to AddTable and
 * the DefaultView of table 21, whose RowFilter each method overwrites before reading it. Each ends
 * with a separate bold total table.
 */
using System;
using System.Data;
using Excel;
using GSTRJson;
using System.Windows.Forms;
using NativeExcel;
using System.Xml.Xsl;
using RTFDoc;
using GstReporting;

namespace GstReporting
{
    public partial class ClsGSTR1_New : GSTR
    {
        /// <summary>
        /// Opens no table before its detail rows, so they go into whatever table mrtf currently has
        /// open; only the total table at the end is opened and closed here.
        /// </summary>
        private void funGenB2CS_7A_1(RTF mrtf)
        {
            // Running totals are shared class fields, so they must be zeroed on every call or
            // totals from an earlier section would carry over; dval is zeroed but not added to
            // below.
            dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;
            // Table 21 holds the supply rows, and table 22 holds adjustment rows matched by
            // state_code and Rate.
            DataTable dtblSup = data.Tables[21];
            DataTable dtblSupTView = data.Tables[22];
            DataView dvSup = dtblSup.DefaultView;
            String CompStateCode = data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            // Keeps only rows whose state_code equals SupStateCode; isnull maps a null state_code
            // to '' so null rows are compared as empty rather than dropped by a null comparison.
            dvSup.RowFilter = "isnull(state_code,'')='" + SupStateCode + "'";
            // With no matching rows, a single blank six-cell row is printed so the section still
            // shows an empty line, and no total table is produced.
            if (dvSup.Count <= 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                return;
            }
            // Every cell string is cleared per row so values from the previous row cannot leak
            // into cells this row leaves unset, such as z3 for an intra-state row.
            for (int i = 0; i < dvSup.Count; i++)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                DataRowView dr = dvSup[i];
                string strInvStateCode = dr["state_code"].ToString().Trim();
                DataRow[] dtltViewRows;
                // A blank Rate (including DBNull, whose ToString is "") is looked up as Rate=0, so
                // untaxed rows still find an adjustment row filed under rate zero.
                if (dr["Rate"].ToString().Trim() != "")
                    dtltViewRows = dtblSupTView.Select("state_code='" + dr["state_code"] + "' and Rate=" + dr["Rate"].ToString());
                else dtltViewRows = dtblSupTView.Select("state_code='" + dr["state_code"] + "' and Rate=0");
                z1 = ConvertToNum(dr["Rate"]).ToString();
                // Only the first matching adjustment row is used; any further rows with the same
                // state and rate are ignored.
                if (dtltViewRows.Length != 0)
                {
                    // Example: txval 1000 with an adjustment row of ntty "C" and txval 200 gives
                    // z2 "800"; with any other ntty it gives "1200". The same rule applies to
                    // every amount column below.
                    if (dtltViewRows[0]["ntty"].ToString().ToUpper() == "C")
                        z2 = Convert.ToString(Convert.ToDecimal(dr["txval"]) - Convert.ToDecimal(dtltViewRows[0]["txval"]));
                    else
                        z2 = Convert.ToString(Convert.ToDecimal(dr["txval"]) + Convert.ToDecimal(dtltViewRows[0]["txval"]));
                }
                else
                    z2 = ConvertToNum(dr["txval"]).ToString();

                // A row whose state code differs from SupStateCode fills only the integrated
                // column z3; a matching row fills only central z4 and state z5, so the other cells
                // stay blank.
                if (strInvStateCode.Trim() != SupStateCode.Trim())
                {
                    if (dtltViewRows.Length != 0)
                    {
                        if (dtltViewRows[0]["ntty"].ToString().ToUpper() == "C")
                            z3 = Convert.ToString(Convert.ToDecimal(dr["iamt"]) - Convert.ToDecimal(dtltViewRows[0]["iamt"]));
                        else z3 = Convert.ToString(Convert.ToDecimal(dr["iamt"]) + Convert.ToDecimal(dtltViewRows[0]["iamt"]));
                    }
                    else
                        z3 = ConvertToNum(dr["iamt"]).ToString();
                }
                else if (strInvStateCode.Trim() == SupStateCode.Trim())
                {
                    if (dtltViewRows.Length != 0)
                    {
                        if (dtltViewRows[0]["ntty"].ToString().ToUpper() == "C")
                        {
                            z4 = Convert.ToString(Convert.ToDecimal(dr["camt"]) - Convert.ToDecimal(dtltViewRows[0]["camt"]));
                            z5 = Convert.ToString(Convert.ToDecimal(dr["samt"]) - Convert.ToDecimal(dtltViewRows[0]["samt"]));
                        }
                        else
                        {
                            z4 = Convert.ToString(Convert.ToDecimal(dr["camt"]) + Convert.ToDecimal(dtltViewRows[0]["camt"]));
                            z5 = Convert.ToString(Convert.ToDecimal(dr["samt"]) + Convert.ToDecimal(dtltViewRows[0]["samt"]));
                        }
                    }
                    else
                    {
                        z4 = ConvertToNum(dr["camt"]).ToString();
                        z5 = ConvertToNum(dr["samt"]).ToString();
                    }
                }
                // Cess is filled only when the row's own csamt is positive; otherwise z6 stays ""
                // even if the adjustment row carries cess.
                if (ConvertToNum(dr["csamt"]) > 0)
                {
                    if (dtltViewRows.Length != 0)
                    {
                        if (dtltViewRows[0]["ntty"].ToString().ToUpper() == "C")
                            z6 = Convert.ToString(Convert.ToDecimal(dr["csamt"]) - Convert.ToDecimal(dtltViewRows[0]["csamt"]));
                        else
                            z6 = Convert.ToString(Convert.ToDecimal(dr["csamt"]) + Convert.ToDecimal(dtltViewRows[0]["csamt"]));
                    }
                    else
                        z6 = ConvertToNum(dr["csamt"]).ToString();
                }
                // Blank cells count as 0 in the totals; the totals add the adjusted values, not
                // the raw row values.
                dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                diamt += Convert.ToDouble(z3 == "" ? "0" : z3);
                dcamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                dsamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                dCessAmt += Convert.ToDouble(z6 == "" ? "0" : z6);
                // The etin is left in the shared z16 field, but only z1–z6 go into the printed
                // row.
                z16 = dr["etin"].ToString();
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
            }
            // The total table is skipped when every total is zero, so a section whose rows all net
            // to zero shows no total line.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                // Opens a new table using the class's current layout fields, so its column setup
                // is whatever the last layout routine left in them.
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z3 = diamt.ToString("0.00");
                z4 = dcamt.ToString("0.00");
                z5 = dsamt.ToString("0.00");
                z6 = dCessAmt.ToString("0.00");

                // Each "\\B" is placed before a cell value, and each total is formatted to two
                // decimals, e.g. 800 becomes "800.00".
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6);
                mrtf.EndTable();
            }
        }
        /// <summary>
        /// Produces one table per distinct etin among SupStateCode rows, each headed by the etin,
        /// then one grand total table covering all of them.
        /// </summary>
        private void funGenB2CS_7A_2(RTF mrtf)
        {
            dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;
            DataTable dtblSup = data.Tables[21];
            DataTable dtblSupTView = data.Tables[22];
            DataView dvSup = dtblSup.DefaultView;
            String CompStateCode = data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            // Rows with a blank or null etin are excluded, so supplies without an etin never
            // appear in this section.
            dvSup.RowFilter = "isnull(state_code,'')='" + SupStateCode + "' and isnull(etin,'')<>''";
            // ToTable with distinct true yields one row per unique state_code and etin pair; since
            // state_code is already fixed to SupStateCode, this is effectively one row per etin.
            DataTable dtsupetin = dvSup.ToTable(true, "state_code", "etin");
            // With no etin rows, an empty table is still emitted: header with blank etin, main
            // heading, one blank row, then EndTable.
            if (dtsupetin.Rows.Count <= 0)
            {
                funGenB2B_7_tblGstinSetting(mrtf, "");
                funGenB2B_7_tblMainSetting(mrtf);
                
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                mrtf.EndTable();
                return;
            }
            foreach (DataRow drsup in dtsupetin.Rows)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                // Narrows the shared view to one etin; the view is re-filtered on every pass, so
                // dvSup indexes below always refer to the current etin's rows.
                dvSup.RowFilter = "isnull(state_code,'')='" + SupStateCode + "' and isnull(etin,'')<>'' and isnull(etin,'') = '" + string.Format("{0}",drsup["etin"]) + "'";
                // A group that finds no rows still gets its own empty table with a blank header,
                // keeping the table count equal to the number of groups.
                if (dvSup.Count==0)
                {
                    funGenB2B_7_tblGstinSetting(mrtf, "");
                    funGenB2B_7_tblMainSetting(mrtf);
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                    mrtf.EndTable();
                }
                for (int i = 0; i < dvSup.Count; i++)
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    DataRowView dr = dvSup[i];
                    // The header tables are written only before the first row of each group, using
                    // that row's etin, so each etin's rows sit under one header.
                    if (i == 0)
                    {
                        string etin = dr["etin"].ToString();
                        funGenB2B_7_tblGstinSetting(mrtf, etin);
                        funGenB2B_7_tblMainSetting(mrtf);
                    }
                    string strInvStateCode = dr["state_code"].ToString().Trim();
                    DataRow[] dtltViewRows;
                    if (dr["Rate"].ToString().Trim() != "")
                        dtltViewRows = dtblSupTView.Select("state_code='" + dr["state_code"] + "' and Rate=" + dr["Rate"].ToString());
                    else dtltViewRows = dtblSupTView.Select("state_code='" + dr["state_code"] + "' and Rate=0");
                    z1 = ConvertToNum(dr["Rate"]).ToString();
                    if (dtltViewRows.Length != 0)
                    {
                        if (dtltViewRows[0]["ntty"].ToString().ToUpper() == "C")
                            z2 = Convert.ToString(Convert.ToDecimal(dr["txval"]) - Convert.ToDecimal(dtltViewRows[0]["txval"]));
                        else
                            z2 = Convert.ToString(Convert.ToDecimal(dr["txval"]) + Convert.ToDecimal(dtltViewRows[0]["txval"]));
                    }
                    else
                        z2 = ConvertToNum(dr["txval"]).ToString();

                    // All rows here share SupStateCode, so they normally take the central and
                    // state branch below, leaving z3 blank.
                    if (strInvStateCode.Trim() != SupStateCode.Trim())
                    {
                        if (dtltViewRows.Length != 0)
                        {
                            if (dtltViewRows[0]["ntty"].ToString().ToUpper() == "C")
                                z3 = Convert.ToString(Convert.ToDecimal(dr["iamt"]) - Convert.ToDecimal(dtltViewRows[0]["iamt"]));
                            else z3 = Convert.ToString(Convert.ToDecimal(dr["iamt"]) + Convert.ToDecimal(dtltViewRows[0]["iamt"]));
                        }
                        else
                            z3 = ConvertToNum(dr["iamt"]).ToString();
                    }
                    else if (strInvStateCode.Trim() == SupStateCode.Trim())
                    {
                        if (dtltViewRows.Length != 0)
                        {
                            if (dtltViewRows[0]["ntty"].ToString().ToUpper() == "C")
                            {
                                z4 = Convert.ToString(Convert.ToDecimal(dr["camt"]) - Convert.ToDecimal(dtltViewRows[0]["camt"]));
                                z5 = Convert.ToString(Convert.ToDecimal(dr["samt"]) - Convert.ToDecimal(dtltViewRows[0]["samt"]));
                            }
                            else
                            {
                                z4 = Convert.ToString(Convert.ToDecimal(dr["camt"]) + Convert.ToDecimal(dtltViewRows[0]["camt"]));
                                z5 = Convert.ToString(Convert.ToDecimal(dr["samt"]) + Convert.ToDecimal(dtltViewRows[0]["samt"]));
                            }
                        }
                        else
                        {
                            z4 = ConvertToNum(dr["camt"]).ToString();
                            z5 = ConvertToNum(dr["samt"]).ToString();
                        }
                    }
                    if (ConvertToNum(dr["csamt"]) > 0)
                    {
                        if (dtltViewRows.Length != 0)
                        {
                            if (dtltViewRows[0]["ntty"].ToString().ToUpper() == "C")
                                z6 = Convert.ToString(Convert.ToDecimal(dr["csamt"]) - Convert.ToDecimal(dtltViewRows[0]["csamt"]));
                            else
                                z6 = Convert.ToString(Convert.ToDecimal(dr["csamt"]) + Convert.ToDecimal(dtltViewRows[0]["csamt"]));
                        }
                        else
                            z6 = ConvertToNum(dr["csamt"]).ToString();
                    }
                    // Totals are not reset between etin groups, so the final total table sums
                    // every etin's rows.
                    dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                    diamt += Convert.ToDouble(z3 == "" ? "0" : z3);
                    dcamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                    dsamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                    dCessAmt += Convert.ToDouble(z6 == "" ? "0" : z6);
                    z16 = dr["etin"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                    // The group's table is closed after its last row, which keeps each etin's rows
                    // in a separate table.
                    if (i == (dvSup.Count - 1))
                        mrtf.EndTable();
                }
            }
            // Same grand-total step as above; it prints only if some total is nonzero, after all
            // per-etin tables have been closed.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z3 = diamt.ToString("0.00");
                z4 = dcamt.ToString("0.00");
                z5 = dsamt.ToString("0.00");
                z6 = dCessAmt.ToString("0.00");

                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6);
                mrtf.EndTable();
            }
        }
        /// <summary>
        /// Produces one table per state code other than SupStateCode, each headed by that group's
        /// strpos value, then one grand total table over all of them.
        /// </summary>
        private void funGenB2CS_7B_1(RTF mrtf) {
            dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;
            DataTable dtblSup = data.Tables[21];
            DataTable dtblSupTView = data.Tables[22];
            DataView dvSup = dtblSup.DefaultView;
            String CompStateCode = data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            // This filter keeps rows with a blank or null state_code too, because isnull turns
            // them into '' which differs from SupStateCode.
            dvSup.RowFilter = "isnull(state_code,'')<>'" + SupStateCode + "'";
            // Distinct state codes, one per group; a null state code becomes a group of its own.
            DataTable dtsupetin = dvSup.ToTable(true, "state_code");
            // With no other-state rows, one empty table with a blank header and a blank row is
            // emitted.
            if (dtsupetin.Rows.Count <= 0)
            {
                funGenB2B_7_tblGstinSetting_pos(mrtf, "");
                funGenB2B_7_tblMainSetting(mrtf);
                
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                mrtf.EndTable();
                return;
            }

            foreach (DataRow drsup in dtsupetin.Rows)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                // Unlike the outer filter, this one drops blank state codes. Example: a group
                // whose state_code is null or '' is formatted as '' and then fails the <>'' test,
                // so it matches zero rows and takes the empty-table branch below.
                dvSup.RowFilter = "isnull(state_code,'')<>'" + SupStateCode + "' and isnull(state_code,'')<>'' and isnull(state_code,'') = '" + string.Format("{0}", drsup["state_code"]) + "'";
                // Reached, for instance, by the blank-state group described above; it prints a
                // header with empty strpos and one blank row.
                if (dvSup.Count == 0)
                {
                    funGenB2B_7_tblGstinSetting_pos(mrtf, "");
                    funGenB2B_7_tblMainSetting(mrtf);
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                    mrtf.EndTable();
                }
                for (int i = 0; i < dvSup.Count; i++)
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    DataRowView dr = dvSup[i];
                    // strpos is read on every row but used only for the group header at the first
                    // row, so the header shows the first row's value.
                    string strpos = dr["strpos"].ToString().Trim();
                    if (i == 0)
                    {
                        funGenB2B_7_tblGstinSetting_pos(mrtf, strpos);
                        funGenB2B_7_tblMainSetting(mrtf);
                    }
                    string strInvStateCode = dr["state_code"].ToString().Trim();
                    DataRow[] dtltViewRows;
                    if (dr["Rate"].ToString().Trim() != "")
                        dtltViewRows = dtblSupTView.Select("state_code='" + dr["state_code"] + "' and Rate=" + dr["Rate"].ToString());
                    else dtltViewRows = dtblSupTView.Select("state_code='" + dr["state_code"] + "' and Rate=0");
                    z1 = ConvertToNum(dr["Rate"]).ToString();
                    if (dtltViewRows.Length != 0)
                    {
                        if (dtltViewRows[0]["ntty"].ToString().ToUpper() == "C")
                            z2 = Convert.ToString(Convert.ToDecimal(dr["txval"]) - Convert.ToDecimal(dtltViewRows[0]["txval"]));
                        else
                            z2 = Convert.ToString(Convert.ToDecimal(dr["txval"]) + Convert.ToDecimal(dtltViewRows[0]["txval"]));
                    }
                    else
                        z2 = ConvertToNum(dr["txval"]).ToString();

                    // Rows here have a state code different from SupStateCode, so they normally
                    // fill only the integrated column z3, leaving z4 and z5 blank.
                    if (strInvStateCode.Trim() != SupStateCode.Trim())
                    {
                        if (dtltViewRows.Length != 0)
                        {
                            if (dtltViewRows[0]["ntty"].ToString().ToUpper() == "C")
                                z3 = Convert.ToString(Convert.ToDecimal(dr["iamt"]) - Convert.ToDecimal(dtltViewRows[0]["iamt"]));
                            else z3 = Convert.ToString(Convert.ToDecimal(dr["iamt"]) + Convert.ToDecimal(dtltViewRows[0]["iamt"]));
                        }
                        else
                            z3 = ConvertToNum(dr["iamt"]).ToString();
                    }
                    else if (strInvStateCode.Trim() == SupStateCode.Trim())
                    {
                        if (dtltViewRows.Length != 0)
                        {
                            if (dtltViewRows[0]["ntty"].ToString().ToUpper() == "C")
                            {
                                z4 = Convert.ToString(Convert.ToDecimal(dr["camt"]) - Convert.ToDecimal(dtltViewRows[0]["camt"]));
                                z5 = Convert.ToString(Convert.ToDecimal(dr["samt"]) - Convert.ToDecimal(dtltViewRows[0]["samt"]));
                            }
                            else
                            {
                                z4 = Convert.ToString(Convert.ToDecimal(dr["camt"]) + Convert.ToDecimal(dtltViewRows[0]["camt"]));
                                z5 = Convert.ToString(Convert.ToDecimal(dr["samt"]) + Convert.ToDecimal(dtltViewRows[0]["samt"]));
                            }
                        }
                        else
                        {
                            z4 = ConvertToNum(dr["camt"]).ToString();
                            z5 = ConvertToNum(dr["samt"]).ToString();
                        }
                    }
                    if (ConvertToNum(dr["csamt"]) > 0)
                    {
                        if (dtltViewRows.Length != 0)
                        {
                            if (dtltViewRows[0]["ntty"].ToString().ToUpper() == "C")
                                z6 = Convert.ToString(Convert.ToDecimal(dr["csamt"]) - Convert.ToDecimal(dtltViewRows[0]["csamt"]));
                            else
                                z6 = Convert.ToString(Convert.ToDecimal(dr["csamt"]) + Convert.ToDecimal(dtltViewRows[0]["csamt"]));
                        }
                        else
                            z6 = ConvertToNum(dr["csamt"]).ToString();
                    }
                    dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                    diamt += Convert.ToDouble(z3 == "" ? "0" : z3);
                    dcamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                    dsamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                    dCessAmt += Convert.ToDouble(z6 == "" ? "0" : z6);
                    z16 = dr["etin"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                    // Closes the state's table after its last row; the running totals keep
                    // accumulating across states.
                    if (i == (dvSup.Count - 1))
                        mrtf.EndTable();
                }
            }
            // The grand total covers every other-state group and is printed only when some total
            // is nonzero.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z3 = diamt.ToString("0.00");
                z4 = dcamt.ToString("0.00");
                z5 = dsamt.ToString("0.00");
                z6 = dCessAmt.ToString("0.00");
                // Bold total row in the same six-column layout as the detail rows, values to two
                // decimals.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6);
                mrtf.EndTable();
            }
        }
    }
}
