/*
 * Writes section 7.4 of the GSTR-3 RTF output into mrtf. It prints a borderless title block, then
 * a three-row column header and a numbered row, then four groups of revision rows. The rows are
 * read from the shared dtSoft_data table where detail_type is 'isup.rev_inv.dt'. The groups are
 * goods (ty 'G' or 'GI'), capital goods ('CG'), services ('S') and none ('N'); rows with any other
 * ty are not printed here. Every table follows the same order: set the class-level fields (font,
 * border flags, colwidth, TopLineDisplay), call AddTable, which takes them by ref, then one or
 * more PrintInTable calls, then EndTable. The cell values pass through the shared fields z1 to
 * z21, and the filtered rows through dt and dtState.
 */
namespace GstReporting
{
    using System;
    using System.Data;
    using System.Linq;
    using Newtonsoft.Json.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.Script.Serialization;
    using Newtonsoft.Json;
    using ICSharpCode.SharpZipLib.Zip;

    public partial class ClsGSTR3
    {
        /// <summary>
        /// Reads dtSoft_data through its DefaultView and overwrites the shared z fields, dt,
        /// dtState and the layout fields as it goes. Values they held before the call are lost, and
        /// after it they hold whatever the last table used.
        /// </summary>
        private void PrintPoint7_4(RTFDoc.RTF mrtf, DataTable tbl)
        {
            // Font size and weight go to mrtf before the title table is opened.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // With all four borders off, the title block prints as plain text in two columns, 500
            // and 15000 wide.
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Leaving out the entries that start with a backslash, each row here has two values,
            // matching the two widths: the section number and title, then two notes placed in the
            // second column with the first left empty.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "7.4", @"\B", @"\L", @"\B", "Revision of purchase invoices/Credit note/Debit note and other details pertaining to previous tax period (including post sales discounts received or any clerical / other errors" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", @"\R", "( Auto populated from GSTR-2)" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", @"\R", "(figures in Rs)" });
            mrtf.EndTable();
            // The paragraph break keeps the title block apart from the grid that follows.
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The header row has no bottom border, so it runs straight into the sub-header row
            // below it.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // The widths rise in steps of 950 up to 12200 and then jump to 16000. That makes the
            // last column 3800 wide, four steps, so its label spans exactly the four narrow
            // columns (13150, 14100, 15050, 16000) of the 17-column tables below.
            rtfFunc.DefineArray(ref colwidth, new object[] { 800, 1750, 2700, 3650, 4600, 5550, 6500, 7450, 8400, 9350, 10300, 11250, 12200, 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Fourteen labels for fourteen widths. The data rows later fill the first thirteen in
            // this order and put the four credit values under the last label.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "Month", "GSTIN/UIN", "GSTIN/UIN Name", "State Code", "HSN / SAC", "Document type(Invoice/Debit note/Credit note/Bill of Entry)", "Number", "Date", "Differential Value (Plus or Minus)", "IGST", "CGST", "SGST", "CESS", "ITC available in current month" });
            mrtf.EndTable();

            // The next line sets BottomBorder back to false, so this row keeps only its left and
            // right borders.
            LeftBorder = RightBorder = BottomBorder = true;
            BottomBorder = TopBorder = false;
            // Columns 14 to 17 are the four cells that receive the IGST, CGST, SGST and CESS
            // sub-labels. TopLineDisplay is set back to {0} before the numbering row.
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 14, 15, 16, 17 });
            // These 17 widths are reused for every data table in the method, so the cells line up
            // from table to table.
            rtfFunc.DefineArray(ref colwidth, new object[] { 800, 1750, 2700, 3650, 4600, 5550, 6500, 7450, 8400, 9350, 10300, 11250, 12200, 13150, 14100, 15050, 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Thirteen blank cells sit under the one-row header labels. Only the four cells under
            // the spanning credit heading get text.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "", "", "", "", "", "", "", "", "", "", "IGST", "CGST", "SGST", "CESS" });
            mrtf.EndTable();

            // colwidth still holds the 17 widths of the sub-header table, so the numbering row
            // uses the same grid.
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 0 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The row below prints (1) to (17), one per column. z18 to z21 are given values here
            // but are not in that row.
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
            z14 = "(14)";
            z15 = "(15)";
            z16 = "(16)";
            z17 = "(17)";
            z18 = "(18)";
            z19 = z20 = z21 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17 });
            mrtf.EndTable();

            // Each group opens with a single full-width bar (16000) holding its bold label.
            rtfFunc.DefineArray(ref colwidth, new object[] { 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The label starts as "Goods_ inputs" and can change only through the check below.
            z1 = "Goods_ inputs";
            z19 = z20 = z21 = z20 = z21 = z18 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = "";

            dtState = null;
            // A RowFilter on the shared DefaultView stays in force until the next assignment, and
            // every ToTable call reads the filter set last. That is why each ToTable in this
            // method comes right after its own filter.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.rev_inv.dt' and (ty='G' or ty='GI')";
            // ToTable(true, ...) keeps distinct rows. Because ty is one of the columns, a state
            // with both 'G' and 'GI' rows shows up twice here. The list is rebuilt without ty
            // before the per-state loop below, so each state's rows print once.
            dtState = dtSoft_data.DefaultView.ToTable(true, "state_cd", "state_nm", "ty");

            // Only the first distinct row decides the label. If the first row has ty 'G', the bar
            // reads "Goods". If it has 'GI', or there are no rows at all, the bar keeps "Goods_
            // inputs".
            if ((dtState.Rows.Count > 0) && (dtState.Rows[0]["ty"].ToString() == "G"))
            {
                z1 = "Goods";
            }

            dtState = dtSoft_data.DefaultView.ToTable(true, "state_cd", "state_nm");

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", @"\B", z1 });
            mrtf.EndTable();


            // The goods rows go into their own 17-column table under the label bar.
            rtfFunc.DefineArray(ref colwidth, new object[] { 800, 1750, 2700, 3650, 4600, 5550, 6500, 7450, 8400, 9350, 10300, 11250, 12200, 13150, 14100, 15050, 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Clearing every field matters for the empty case. The fallback row below prints these
            // values, so it comes out as 17 blank cells instead of text left over from the label
            // bar.
            z19 = z20 = z21 = z20 = z21 = z18 = z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = "";

            // When no state matches, one blank row is printed so the group still shows a body
            // under its label.
            if ((dtState != null) && (dtState.Rows.Count > 0))
            {
                for (int i = 0; i < dtState.Rows.Count; i++)
                {
                    dt = null;
                    // Narrows the view to one state within the goods types. dt then holds that
                    // state's rows, and the loop below prints them as one block.
                    dtSoft_data.DefaultView.RowFilter = "detail_type='isup.rev_inv.dt' and (ty='G' or ty='GI') and state_cd='" + dtState.Rows[i]["state_cd"].ToString() + "'";
                    dt = dtSoft_data.DefaultView.ToTable();

                    if ((dt != null) && (dt.Rows.Count > 0))
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            // Month, GSTIN and name print on every row, as the rows of one
                            // state may come from different suppliers and months. The state
                            // prints only on the first row of each state group and is blank on
                            // the rest, so the group reads as one block.
                            z1 = dt.Rows[j]["mon"].ToString();
                            z2 = dt.Rows[j]["gstin"].ToString();
                            z3 = dt.Rows[j]["gstin_nm"].ToString();
                            if (j == 0)
                            {
                                z4 = dt.Rows[j]["state_nm"].ToString();
                            }
                            else
                            {
                                z4 = "";
                            }

                            // The HSN / SAC column is left blank, and so are Number and Date
                            // below, so columns 5, 7 and 8 print empty on every data row.
                            z5 = "";

                            // Calling ToUpper first means the case of the code does not matter, so
                            // "cn" still gives "Credit Notes". Any other code, including an empty
                            // one, leaves the Document type cell blank.
                            switch (dt.Rows[j]["docty"].ToString().ToUpper())
                            {
                                case "INV": z6 = "Invoices";
                                    break;

                                case "CN": z6 = "Credit Notes";
                                    break;

                                case "DN": z6 = "Debit Notes";
                                    break;

                                default: z6 = "";
                                    break;
                            }

                            z7 = "";
                            z8 = "";
                            // Values print as their ToString text, with no rounding or totals, and
                            // a DBNull cell becomes an empty string. z9 goes under Differential
                            // Value, z10 to z13 under IGST to CESS, and z14 to z17 under the four
                            // credit sub-columns.
                            z9 = dt.Rows[j]["val"].ToString();
                            z10 = dt.Rows[j]["iamt"].ToString();
                            z11 = dt.Rows[j]["camt"].ToString();
                            z12 = dt.Rows[j]["samt"].ToString();
                            z13 = dt.Rows[j]["csamt"].ToString();
                            z14 = dt.Rows[j]["tc_i"].ToString();
                            z15 = dt.Rows[j]["tc_c"].ToString();
                            z16 = dt.Rows[j]["tc_s"].ToString();
                            z17 = dt.Rows[j]["tc_cs"].ToString();

                            // Leaving out the backslash entries, there are 17 values for the 17
                            // widths: z1 to z4, then z5 and z6, then z7 to z17.
                            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, @"\L", z5, z6, @"\R", z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17 });
                        }
                    }
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17 });
            }
            // The goods table is closed on both paths, whether it got data rows or the single
            // blank row.
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, new object[] { 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Same bar as the goods group, but this label is fixed and no type check is made.
            z1 = "Capital Goods";
            z19 = z20 = z21 = z20 = z21 = z18 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", @"\B", z1 });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, new object[] { 800, 1750, 2700, 3650, 4600, 5550, 6500, 7450, 8400, 9350, 10300, 11250, 12200, 13150, 14100, 15050, 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z19 = z20 = z21 = z20 = z21 = z18 = z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = "";

            dtState = null;
            // Only an exact 'CG' match is taken here. Rows with 'G' or 'GI' were already printed
            // in the goods group, so no row appears in both.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.rev_inv.dt' and ty='CG'";
            dtState = dtSoft_data.DefaultView.ToTable(true, "state_cd", "state_nm");

            if ((dtState != null) && (dtState.Rows.Count > 0))
            {
                for (int i = 0; i < dtState.Rows.Count; i++)
                {
                    dt = null;
                    // Each state's capital goods rows are collected separately so that its name
                    // prints once, on the first row of its block.
                    dtSoft_data.DefaultView.RowFilter = "detail_type='isup.rev_inv.dt' and ty='CG' and state_cd='" + dtState.Rows[i]["state_cd"].ToString() + "'";
                    dt = dtSoft_data.DefaultView.ToTable();

                    if ((dt != null) && (dt.Rows.Count > 0))
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            z1 = dt.Rows[j]["mon"].ToString();
                            z2 = dt.Rows[j]["gstin"].ToString();
                            z3 = dt.Rows[j]["gstin_nm"].ToString();
                            if (j == 0)
                            {
                                z4 = dt.Rows[j]["state_nm"].ToString();
                            }
                            else
                            {
                                z4 = "";
                            }

                            z5 = "";

                            // Document type codes map the same way as in the goods group: INV, CN
                            // and DN in any case, and blank for anything else.
                            switch (dt.Rows[j]["docty"].ToString().ToUpper())
                            {
                                case "INV": z6 = "Invoices";
                                    break;

                                case "CN": z6 = "Credit Notes";
                                    break;

                                case "DN": z6 = "Debit Notes";
                                    break;

                                default: z6 = "";
                                    break;
                            }

                            z7 = "";
                            z8 = "";
                            z9 = dt.Rows[j]["val"].ToString();
                            z10 = dt.Rows[j]["iamt"].ToString();
                            z11 = dt.Rows[j]["camt"].ToString();
                            z12 = dt.Rows[j]["samt"].ToString();
                            z13 = dt.Rows[j]["csamt"].ToString();
                            z14 = dt.Rows[j]["tc_i"].ToString();
                            z15 = dt.Rows[j]["tc_c"].ToString();
                            z16 = dt.Rows[j]["tc_s"].ToString();
                            z17 = dt.Rows[j]["tc_cs"].ToString();

                            // Same cell layout as the goods rows, so the columns line up with the
                            // shared header.
                            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, @"\L", z5, z6, @"\R", z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17 });
                        }
                    }
                }
            }
            else
            {
                // An empty capital goods group prints one row of 17 blank cells, since every field
                // was cleared before the lookup.
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17 });
            }
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, new object[] { 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The services group uses the same bar, table and row layout, keyed on ty 'S'.
            z1 = "Services";
            z19 = z20 = z21 = z20 = z21 = z18 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", @"\B", z1 });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, new object[] { 800, 1750, 2700, 3650, 4600, 5550, 6500, 7450, 8400, 9350, 10300, 11250, 12200, 13150, 14100, 15050, 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z19 = z20 = z21 = z20 = z21 = z18 = z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = "";

            dtState = null;
            // The distinct state list for services is built without ty, so each state appears
            // once.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.rev_inv.dt' and ty='S'";
            dtState = dtSoft_data.DefaultView.ToTable(true, "state_cd", "state_nm");

            if ((dtState != null) && (dtState.Rows.Count > 0))
            {
                for (int i = 0; i < dtState.Rows.Count; i++)
                {
                    dt = null;
                    // Narrows to one state within the services rows. The view keeps this filter
                    // until the next assignment.
                    dtSoft_data.DefaultView.RowFilter = "detail_type='isup.rev_inv.dt' and ty='S' and state_cd='" + dtState.Rows[i]["state_cd"].ToString() + "'";
                    dt = dtSoft_data.DefaultView.ToTable();

                    if ((dt != null) && (dt.Rows.Count > 0))
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            z1 = dt.Rows[j]["mon"].ToString();
                            z2 = dt.Rows[j]["gstin"].ToString();
                            z3 = dt.Rows[j]["gstin_nm"].ToString();
                            if (j == 0)
                            {
                                z4 = dt.Rows[j]["state_nm"].ToString();
                            }
                            else
                            {
                                z4 = "";
                            }

                            z5 = "";

                            switch (dt.Rows[j]["docty"].ToString().ToUpper())
                            {
                                case "INV": z6 = "Invoices";
                                    break;

                                case "CN": z6 = "Credit Notes";
                                    break;

                                case "DN": z6 = "Debit Notes";
                                    break;

                                default: z6 = "";
                                    break;
                            }

                            z7 = "";
                            z8 = "";
                            z9 = dt.Rows[j]["val"].ToString();
                            z10 = dt.Rows[j]["iamt"].ToString();
                            z11 = dt.Rows[j]["camt"].ToString();
                            z12 = dt.Rows[j]["samt"].ToString();
                            z13 = dt.Rows[j]["csamt"].ToString();
                            z14 = dt.Rows[j]["tc_i"].ToString();
                            z15 = dt.Rows[j]["tc_c"].ToString();
                            z16 = dt.Rows[j]["tc_s"].ToString();
                            z17 = dt.Rows[j]["tc_cs"].ToString();

                            // Services rows print the same 17 cells in the same order as the other
                            // groups.
                            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, @"\L", z5, z6, @"\R", z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17 });
                        }
                    }
                }
            }
            else
            {
                // With no services rows, the group gets one blank row.
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17 });
            }
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, new object[] { 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The last group is labelled "None" and holds the rows whose ty is 'N'.
            z1 = "None";
            z19 = z20 = z21 = z20 = z21 = z18 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", @"\B", z1 });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, new object[] { 800, 1750, 2700, 3650, 4600, 5550, 6500, 7450, 8400, 9350, 10300, 11250, 12200, 13150, 14100, 15050, 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z19 = z20 = z21 = z20 = z21 = z18 = z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = "";

            dtState = null;
            // Only ty 'N' rows reach this group.
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.rev_inv.dt' and ty='N'";
            dtState = dtSoft_data.DefaultView.ToTable(true, "state_cd", "state_nm");

            if ((dtState != null) && (dtState.Rows.Count > 0))
            {
                for (int i = 0; i < dtState.Rows.Count; i++)
                {
                    dt = null;
                    // Narrows to one state within the 'N' rows. This may be the last filter set in
                    // the method.
                    dtSoft_data.DefaultView.RowFilter = "detail_type='isup.rev_inv.dt' and ty='N' and state_cd='" + dtState.Rows[i]["state_cd"].ToString() + "'";
                    dt = dtSoft_data.DefaultView.ToTable();

                    if ((dt != null) && (dt.Rows.Count > 0))
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            z1 = dt.Rows[j]["mon"].ToString();
                            z2 = dt.Rows[j]["gstin"].ToString();
                            z3 = dt.Rows[j]["gstin_nm"].ToString();
                            if (j == 0)
                            {
                                z4 = dt.Rows[j]["state_nm"].ToString();
                            }
                            else
                            {
                                z4 = "";
                            }

                            z5 = "";

                            switch (dt.Rows[j]["docty"].ToString().ToUpper())
                            {
                                case "INV": z6 = "Invoices";
                                    break;

                                case "CN": z6 = "Credit Notes";
                                    break;

                                case "DN": z6 = "Debit Notes";
                                    break;

                                default: z6 = "";
                                    break;
                            }

                            z7 = "";
                            z8 = "";
                            z9 = dt.Rows[j]["val"].ToString();
                            z10 = dt.Rows[j]["iamt"].ToString();
                            z11 = dt.Rows[j]["camt"].ToString();
                            z12 = dt.Rows[j]["samt"].ToString();
                            z13 = dt.Rows[j]["csamt"].ToString();
                            z14 = dt.Rows[j]["tc_i"].ToString();
                            z15 = dt.Rows[j]["tc_c"].ToString();
                            z16 = dt.Rows[j]["tc_s"].ToString();
                            z17 = dt.Rows[j]["tc_cs"].ToString();

                            // Same 17-cell row as in the other three groups.
                            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, @"\L", z5, z6, @"\R", z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17 });
                        }
                    }
                }
            }
            else
            {
                // An empty 'N' group gets one blank row, like the others.
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17 });
            }
            // After this the DefaultView is left filtered to ty 'N' (and to the last state
            // printed, if any). Code that reads dtSoft_data.DefaultView next must set its own
            // RowFilter first.
            mrtf.EndTable();
            // The closing paragraph break ends the section, so whatever is written next starts on
            // a new paragraph.
            mrtf.NewParaGraph();
        }
    }
}
