using System;

namespace GstReporting
{
    public partial class ClsGSTR1_New : GSTRJson.GSTR
    {
        /// <summary>
        /// Prints one table per distinct pair of state_code and etin, taken from Tables[21], and
        /// ends with a single bold Total table. Each rate row is adjusted by the first amendment
        /// row in Tables[22] that has the same state_code and Rate. The running totals and the z
        /// fields are instance state shared with the other report methods, so they are reset here
        /// before use.
        /// </summary>
        private void funGenB2CS_7B_2(RTFDoc.RTF mrtf)
        {
            // The totals are cleared first because they are fields that keep values from earlier
            // sections; without this, the Total row would include amounts printed elsewhere.
            dCessAmt = diamt = dcamt = dsamt = dtxval = dval = 0;
            System.Data.DataTable dt_b2cs_rate = data.Tables[21];
            System.Data.DataTable dtB2csAmendments = data.Tables[22];
            System.Data.DataView dv = dt_b2cs_rate.DefaultView;
            string RegStateCode = data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            // The filter drops rows whose state_code equals SupStateCode and rows with no etin.
            // isnull maps a null column to an empty string, so null and empty are handled the same
            // way.
            dv.RowFilter = "isnull(state_code,'')<>'" + SupStateCode + "' and isnull(etin,'')<>''";
            // ToTable(true, ...) keeps only distinct pairs. For example, rows (07,A), (07,A) and
            // (09,A) give two pairs, so two grouped tables are printed.
            System.Data.DataTable dtgstinstate = dv.ToTable(true, new string[] { "state_code", "etin" });

            // With no qualifying pairs, an empty header, one blank row and EndTable are written,
            // so the section still appears. The early return also skips the Total table.
            if (dtgstinstate.Rows.Count <= 0)
            {
                funGenB2B_7_tblGstinSetting(mrtf, "");
                funGenB2B_7_tblMainSetting(mrtf);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R", z1, z2, z3, z4, z5, z6 });
                mrtf.EndTable();
                return;
            }

            //1st loop is for Grouping on Gstin & StateCode
            foreach (System.Data.DataRow dr1 in dtgstinstate.Rows)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                // The filter is set on the table's DefaultView, which is shared, so it replaces
                // the filter set above. It narrows the view to the rows of the current etin and
                // state_code pair.
                dv.RowFilter = "isnull(state_code,'')<>'" + SupStateCode + "' and isnull(etin,'')<>'' and isnull(etin,'') = '"
                     + dr1["etin"] + "' and isnull(state_code,'') = '" + dr1["state_code"] + "' ";
                // If the narrowed view is empty, an empty table is printed and closed for this
                // group. The loop below then does not run.
                if (dv.Count == 0)
                {
                    funGenB2B_7_tblGstinSetting(mrtf, "");
                    funGenB2B_7_tblMainSetting(mrtf);
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R", z1, z2, z3, z4, z5, z6 });
                    mrtf.EndTable();
                }

                for (int J = 0; J < dv.Count; J++)
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    System.Data.DataRowView drv = dv[J];
                    // The group heading, showing the etin followed by strpos in parentheses, and
                    // the column header are written only before the first row of each group.
                    if (J == 0)
                    {
                        string strgstin1 = drv["etin"].ToString() + " (" + drv["strpos"].ToString() + ")";
                        funGenB2B_7_tblGstinSetting(mrtf, strgstin1);
                        funGenB2B_7_tblMainSetting(mrtf);
                    }
                    string supcode = drv["state_code"].ToString().Trim();
                    System.Data.DataRow[] dr;
                    // A blank Rate is matched against amendment rows with Rate=0. Otherwise the
                    // filter expression would end in "Rate=" with no value.
                    if (drv["Rate"].ToString().Trim() != "")
                    {
                        dr = dtB2csAmendments.Select("state_code='" + drv["state_code"] + "'" + " and Rate=" + drv["Rate"]);
                    }
                    else
                    {
                        dr = dtB2csAmendments.Select("state_code='" + drv["state_code"] + "'" + " and Rate=0");
                    }
                    z1 = ConvertToNum(drv["Rate"]).ToString();
                    // Only dr[0] is used, so any further amendment rows for the same state and
                    // rate are ignored. When ntty is "C" the amendment amount is subtracted,
                    // otherwise it is added. Example: txval 1000 with an amendment txval of 200
                    // gives "800" for C and "1200" for any other ntty.
                    if (dr.Length > 0)
                    {
                        if (dr[0]["ntty"].ToString().ToUpper() == "C")
                        {

                            z2 = System.Convert.ToString(System.Convert.ToDecimal(drv["txval"]) - System.Convert.ToDecimal(dr[0]["txval"]));
                        }
                        else
                        {
                            z2 = System.Convert.ToString(System.Convert.ToDecimal(drv["txval"]) + System.Convert.ToDecimal(dr[0]["txval"]));
                        }
                    }
                    else
                    {
                        z2 = ConvertToNum(drv["txval"]).ToString();
                    }
                    // When the state codes differ after trimming, the amount goes to the z3 column
                    // and z4/z5 stay empty. When they match, z4 and z5 are filled instead. This
                    // check trims both values, while the RowFilter above compares them untrimmed.
                    if (supcode.Trim() != SupStateCode.Trim())
                    {
                        if (dr.Length > 0)
                        {
                            if (dr[0]["ntty"].ToString().ToUpper() == "C")
                            {
                                z3 = System.Convert.ToString(System.Convert.ToDecimal(drv["iamt"]) - System.Convert.ToDecimal(dr[0]["iamt"]));
                            }
                            else
                            {
                                z3 = System.Convert.ToString(System.Convert.ToDecimal(drv["iamt"]) + System.Convert.ToDecimal(dr[0]["iamt"]));
                            }
                        }
                        else
                        {
                            z3 = ConvertToNum(drv["iamt"]).ToString();
                        }
                    }
                    else if (supcode.Trim() == SupStateCode.Trim())
                    {
                        if (dr.Length > 0)
                        {
                            if (dr[0]["ntty"].ToString().ToUpper() == "C")
                            {
                                z4 = System.Convert.ToString(System.Convert.ToDecimal(drv["camt"]) - System.Convert.ToDecimal(dr[0]["camt"]));
                                z5 = System.Convert.ToString(System.Convert.ToDecimal(drv["samt"]) - System.Convert.ToDecimal(dr[0]["samt"]));
                            }
                            else
                            {
                                z4 = System.Convert.ToString(System.Convert.ToDecimal(drv["camt"]) + System.Convert.ToDecimal(dr[0]["camt"]));
                                z5 = System.Convert.ToString(System.Convert.ToDecimal(drv["samt"]) + System.Convert.ToDecimal(dr[0]["samt"]));
                            }
                        }
                        else
                        {
                            z4 = ConvertToNum(drv["camt"]).ToString();
                            z5 = ConvertToNum(drv["samt"]).ToString();
                        }
                    }
                    // Cess is filled only when the row's csamt is above zero. For zero or negative
                    // csamt z6 stays empty, and it counts as 0 in the cess total.
                    if (ConvertToNum(drv["csamt"]) > 0)
                    {
                        if (dr.Length > 0)
                        {
                            if (dr[0]["ntty"].ToString().ToUpper() == "C")
                            {
                                z6 = System.Convert.ToString(System.Convert.ToDecimal(drv["csamt"]) - System.Convert.ToDecimal(dr[0]["csamt"]));
                            }
                            else
                            {
                                z6 = System.Convert.ToString(System.Convert.ToDecimal(drv["csamt"]) + System.Convert.ToDecimal(dr[0]["csamt"]));
                            }
                        }
                        else
                        {
                            z6 = ConvertToNum(drv["csamt"]).ToString();
                        }
                    }
                    // Empty column strings count as 0, so a row contributes only to the columns it
                    // filled.
                    dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                    diamt += Convert.ToDouble(z3 == "" ? "0" : z3);
                    dcamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                    dsamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                    dCessAmt += Convert.ToDouble(z6 == "" ? "0" : z6);
                    z16 = drv["etin"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R", z1, z2, z3, z4, z5, z6 });
                    // The table is closed after the last row of the group, so every etin and state
                    // pair becomes its own table, started by the heading call at J == 0.
                    if (J == dv.Count - 1)
                    {
                        mrtf.EndTable();
                    }

                }
            }

            // The Total table is added only if at least one running total is non-zero. AddTable
            // reuses the layout fields as they were last set by the heading helpers.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                    ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                // Totals are formatted with two decimals. For example, 1200.5 prints as "1200.50".
                z2 = dtxval.ToString("0.00"); z3 = diamt.ToString("0.00"); z4 = dcamt.ToString("0.00"); z5 = dsamt.ToString("0.00"); z6 = dCessAmt.ToString("0.00");
                // Each value is preceded by its own bold marker, so every cell of the Total row is
                // bold.
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R", @"\B", z1, @"\B", z2, @"\B", z3, @"\B", z4, @"\B", z5, @"\B", z6 });
                mrtf.EndTable();
            }

        }

        /// <summary>
        /// Writes the section 8 title in a borderless two-column table, then the four-column header
        /// and a numbering row. The numbering table is left open on purpose: funGenNIL appends the
        /// data rows to it and calls EndTable. Calling this method without funGenNIL would leave
        /// that table unclosed.
        /// </summary>
        private void PrintPt8(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";

            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // All borders are turned off for the title table only; the settings are changed again
            // before the header table.
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 16000 });
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2, 3 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2, 3 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                    ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", @"\cf13 8. \cf0 ", @"\B", @"\L", @"\B", @"\cf13  Nil rated, exempted and non GST outward supplies \cf0 " });
            mrtf.EndTable();

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The header table has no bottom border, unlike the data table that follows, which
            // sets all four borders.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // These column widths are kept for the numbering table and the data rows, so those
            // rows line up with the header's four columns.
            rtfFunc.DefineArray(ref colwidth, new object[] { 7000, 10000, 13000, 16000 });
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                   ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "Description", "Nil Rated Supplies", "Exempted (Other than Nil rated/non-GST supply)", "Non-GST supplies" });
            mrtf.EndTable();
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                    ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)"; z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";
            // Only the first four values are printed, one per column of the four-column layout.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4 });
            // The z fields are cleared before funGenNIL, which sets z1 to z4 for every row it
            // prints.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            funGenNIL(mrtf);
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints four fixed rows, 8A to 8D, into the table that PrintPt8 left open, and then
        /// closes it. The values come from Tables[3], looked up by sply_ty.
        /// </summary>
        private void funGenNIL(RTFDoc.RTF mrtf)
        {
            System.Data.DataTable dt = data.Tables[3];
            // If Tables[3] has no rows, the four labels are printed with blank amounts and the
            // table is closed, so the layout matches the normal path.
            if (dt.Rows.Count <= 0)
            {
                z1 = "8A. Inter-State supplies to registered persons";
                z2 = z3 = z4 = "";
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, @"\R", z2, z3, z4 });
                z1 = "8B. Intra- State supplies to registered persons";
                z2 = z3 = z4 = "";
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, @"\R", z2, z3, z4 });
                z1 = "8C. Inter-State supplies to unregistered persons";
                z2 = z3 = z4 = "";
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, @"\R", z2, z3, z4 });
                z1 = "8D. Intra-State supplies to unregistered persons";
                z2 = z3 = z4 = "";
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, @"\R", z2, z3, z4 });
                mrtf.EndTable();
                return;
            }
            System.Data.DataView dv = dt.DefaultView;
            // typ and Ctyp are parallel arrays: the supply type at index J is printed under the
            // label at the same index. Their order fixes the row order 8A, 8B, 8C, 8D.
            string[] typ = new string[] { "INTRB2B", "INTRAB2B", "INTRB2C", "INTRAB2C" };
            string[] Ctyp = new string[] { "8A. Inter-State supplies to registered persons", "8B. Intra- State supplies to registered persons",
                "8C. Inter-State supplies to unregistered persons","8D. Intra-State supplies to unregistered persons"};
            for (int J = 0; J < typ.Length; J++)
            {
                // The filter is reset on each pass. A null sply_ty becomes empty and matches none
                // of the four types.
                dv.RowFilter = "isnull(sply_ty,'')='" + typ[J] + "'";
                // A supply type with no row still gets its label line with blank amounts, so all
                // four rows always appear.
                if (dv.Count == 0)
                {
                    z1 = Ctyp[J];
                    z2 = z3 = z4 = "";
                }
                else
                {
                    // Only the first matching row is printed; any further rows with the same
                    // sply_ty are not summed.
                    System.Data.DataRowView dr = dv[0];
                    z1 = Ctyp[J];
                    // Each amount goes through ConvertToNum before being turned into text.
                    z2 = System.Convert.ToString(ConvertToNum(dr["nil_amt"]));
                    z3 = System.Convert.ToString(ConvertToNum(dr["expt_amt"]));
                    z4 = System.Convert.ToString(ConvertToNum(dr["ngsup_amt"]));
                }
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, @"\R", z2, z3, z4 });
            }
            mrtf.EndTable();
        }
    }
}
