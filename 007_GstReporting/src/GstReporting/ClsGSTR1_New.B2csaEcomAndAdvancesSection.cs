/*
 * Renders two sections of a GSTR-1 style RTF report into a shared RTFDoc.RTF document. The first
 * lists tax amounts by rate for one original month, grouped by e-commerce operator and place of
 * supply. The second is table 11 on advances, with a current-period part and an amendment part.
 * Both work through fields of the partial class: the z1–z21 cell strings, running totals such as
 * dtxval and diamt, and the table-layout fields passed by ref to AddTable. Each table is opened
 * with AddTable (or the setting helpers), filled with PrintInTable rows and closed with EndTable,
 * so helpers called between an open and a close must leave the table open. Totals are reset at the
 * start of a section, added to as rows print, and written as a bold Total row only when one of
 * them is nonzero.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Excel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using GSTRJson;
using Newtonsoft.Json;

using Microsoft.Office.Interop;
using RTFDoc;
using HtmlAgilityPack;
using System.Web.Script.Serialization;

namespace GstReporting
{
    public partial class ClsGSTR1_New : GSTR
    {
        /// <summary>
        /// Lists rows of tblB2CSASummary for month omon whose pos differs from SupStateCode and
        /// whose etin is filled in, grouped by each distinct (pos, etin) pair. Every group gets its
        /// own header naming the etin with posstr in brackets, then one row per record with rate,
        /// taxable value and the four tax amounts. Totals run across all groups, so the closing
        /// Total row covers the whole month.
        /// </summary>
        private void funGenB2CSA_10B_2(RTFDoc.RTF mrtf, string omon)
        {
            // Totals are shared fields; resetting them here keeps amounts from a previously
            // printed section out of this section's Total row. dval is reset but not added to in
            // this method.
            dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;

            // With no summary table the section still prints its header and one empty six-cell
            // row, so the report layout keeps the same shape.
            if (tblB2CSASummary == null)
            {
                funGenB2B_10_tblGstinSetting(mrtf, "");

                funGenB2B_10_tblMainSetting(mrtf);

                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                mrtf.EndTable();
                return;

            }
            // Filters a copy, so the RowFilter changes below leave the DefaultView of
            // tblB2CSASummary itself untouched.
            DataView dvFilter = tblB2CSASummary.Copy().DefaultView;

            string selfstatecode = data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            // isnull turns a null pos or etin into an empty string before comparing, so rows
            // without an etin drop out here.
            dvFilter.RowFilter = "isnull(pos,'')<>'" + SupStateCode + "' and isnull(etin,'')<>'' and omon='" + omon + "'";
            // ToTable(true, ...) keeps distinct pairs: rows (P1,E1), (P1,E1) and (P2,E1) give two
            // groups, P1/E1 and P2/E1.
            DataTable tblPosEtin = dvFilter.ToTable(true, "pos","etin");
            // Same blank header-and-row output as the null case when no row matches the month.
            if (tblPosEtin.Rows.Count <= 0)
            { 
                funGenB2B_10_tblGstinSetting(mrtf, "");

                funGenB2B_10_tblMainSetting(mrtf);

                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                mrtf.EndTable();
                return;

            }

            foreach (DataRow dr in tblPosEtin.Rows)
            {
                 z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                // Narrows the view to one group using the pair's etin and pos together with the
                // month.
                dvFilter.RowFilter = string.Format("isnull(pos,'')<>'" + SupStateCode + "' and isnull(etin,'')<>'' and isnull(etin,'') = '{0}' and isnull(pos,'') = '{1}' and omon='{2}'", dr["etin"], dr["pos"], omon);

                // An empty group still prints a blank header and row and closes its table.
                if (dvFilter.Count == 0)
                {
                    funGenB2B_10_tblGstinSetting(mrtf, "");

                    funGenB2B_10_tblMainSetting(mrtf);

                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                    mrtf.EndTable();

                }
                for (int i = 0; i < dvFilter.Count; i++)
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    DataRowView dr1 = dvFilter[i];
                    // The group header and table setup go before the first row only; later rows of
                    // the group go into the same table.
                    if (i == 0)
                    {
                        string gstin = dr1["etin"].ToString() + "(" + dr1["posstr"].ToString() + ")";
                        funGenB2B_10_tblGstinSetting(mrtf, gstin);

                        funGenB2B_10_tblMainSetting(mrtf);

                    }
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    z1 = ConvertToNum(dr1["rt"]).ToString();

                    z2 = ConvertToNum(dr1["txval"]).ToString();
                    z3 = ConvertToNum(dr1["iamt"]).ToString();
                    z4 = ConvertToNum(dr1["camt"]).ToString();
                    z5 = ConvertToNum(dr1["samt"]).ToString();
                    z6 = ConvertToNum(dr1["csamt"]).ToString();

                    // Example: txval values "1000", "" and "250.5" add 1250.5 to dtxval, printed
                    // later in the Total row as 1250.50.
                    dtxval += Convert.ToDouble(dr1["txval"].ToString().Trim() == "" ? "0" : dr1["txval"].ToString());
                    diamt += Convert.ToDouble(dr1["iamt"].ToString().Trim() == "" ? "0" : dr1["iamt"].ToString());
                    dcamt += Convert.ToDouble(dr1["camt"].ToString().Trim() == "" ? "0" : dr1["camt"].ToString());
                    dsamt += Convert.ToDouble(dr1["samt"].ToString().Trim() == "" ? "0" : dr1["samt"].ToString());
                    dCessAmt += Convert.ToDouble(dr1["csamt"].ToString().Trim() == "" ? "0" : dr1["csamt"].ToString());
                    z16 = dr1["etin"].ToString();
                    // \\R right-aligns the six cells of the row.
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                    // The table is closed after the group's last row, so each group forms its own
                    // table.
                    if (i == dvFilter.Count - 1)
                    {
                        mrtf.EndTable();
                    }
                   
                }
            }
        
            //total

            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {

                // The Total row goes into a new table built from the layout fields as they stand
                // at this point.
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
            RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
             ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
             ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z3 = diamt.ToString("0.00");
                z4 = dcamt.ToString("0.00");
                z5 = dsamt.ToString("0.00");
                z6 = dCessAmt.ToString("0.00");

                // Each \\B bolds the cell after it; the rate column holds the label Total and the
                // others the totals with two decimals.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6);
                mrtf.EndTable();
            }
        
        
        
        }


        private void PrintPt11(RTFDoc.RTF mrtf)
        {
            // Convert.ToInt32 throws if sPeriod is not an integer string.
            string strperiod = getmonthname(Convert.ToInt32(sPeriod)).PadRight(9, ' ');
            char[] p = strperiod.ToCharArray();

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The title table has no outer borders.
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;


            // Two cells: a narrow one for the section number and a wide one for the heading.
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
             RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
              ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
              ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // \\cf13 and \\cf0 are RTF colour switches: the text between them uses colour 13 of
            // the document's colour table, and \\cf0 returns to the default colour.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 11. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 " +
              " Consolidated Statement of Advances Received/Advance adjusted in the current tax period/ Amendments of information furnished in earlier tax period " +
              "\\cf0 ");
            mrtf.EndTable();
            // The body of the table uses 9-point text, smaller than the 11-point title.
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);


            // No bottom border on the first header row, so its cells run on into the sub-header
            // row below.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Four header cells; Amount spans from 6000 to 16000, the width of the four tax
            // columns in the rows below.
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 16000);
            // Clears the line-removal settings made for the title table.
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
            RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
             ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
             ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "Rate", "Gross Advance Received/adjusted", "Place of supply (Name of State)", "Amount");
            mrtf.EndTable();


            // No top border here, so the three empty leading cells continue Rate, Gross Advance
            // and Place of supply from the row above.
            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8000, 10000, 12000, 16000);
            // Columns 4 to 7, the four tax columns that sit under Amount, are listed in
            // TopLineDisplay.
            rtfFunc.DefineArray(ref TopLineDisplay, 4, 5, 6, 7);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
             RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
              ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
              ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "Integrated", "Central", "State/UT Tax", "Cess");
            mrtf.EndTable();


            // Full borders and no TopLineDisplay entries from here on.
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
            RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
             ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
             ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // All 21 cell fields get a column number, but only z1 to z7 are printed, one for each
            // of the seven columns.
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
            z20 = "(14)";
            z21 = "(15)";
            z14 = "(16)";
            z15 = "(17)";
            z16 = "(18)";
            z18 = "(19)";
            z19 = "(20)";
            z17 = "(21)";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);


            mrtf.EndTable();

            // Heading rows use a single full-width cell.
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
            RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
             ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
             ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "I Information for the current tax period");
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "11A. Advance amount received in the tax period for which invoice has not been issued (tax amount to be added to output tax liability)");
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "11A (1). Intra-State supplies (Rate Wise)");
            mrtf.EndTable();

            // Data tables reuse the seven-column layout of the header; the table is opened here
            // and closed after the helper, so the helper prints into an open table.
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8000, 10000, 12000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
            RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
             ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
             ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Prints the rows whose pos equals SupStateCode, followed by its own Total row when
            // any amount is nonzero.
            funGenAT_11A_1(mrtf);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
            RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
             ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
             ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "11A (2). Inter-State Supplies (Rate Wise)");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8000, 10000, 12000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
            RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
             ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
             ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Fills the table opened above, under the 11A (2) heading.
            funGenAT_11A_2(mrtf);

            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
            RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
             ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
             ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "11B. Advance amount received in earlier tax period and adjusted against the supplies being shown in this tax period in " +
                "Table Nos. 4, 5, 6 and 7");
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "11B (1). Intra-State Supplies (Rate Wise)");
            mrtf.EndTable();
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8000, 10000, 12000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
            RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
             ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
             ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Fills the 11B (1) table opened above; the 11B (2) block below repeats the same open,
            // fill and close order.
            funGenAtpd_11B_1(mrtf);

            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
            RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
             ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
             ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "11B (2). Inter-State Supplies (Rate Wise)");
            mrtf.EndTable();
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8000, 10000, 12000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
            RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
             ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
             ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            funGenAtpd_11B_2(mrtf);

            mrtf.EndTable();
            // LeftLineRemove and RightLineRemove now name the shared edge of the two cells (left
            // of cell 2, right of cell 1); they are reset to 0 at the end of the method.
            rtfFunc.DefineArray(ref colwidth, 8000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 2);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
 ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "II Amendment of information furnished in Table No. 11[1] in GSTR-1 statement for earlier tax periods",
                "\\L", " [Furnish revised information]");
            mrtf.EndTable();


            // Part II keeps its own totals, including dadamt. They are reset here and become
            // nonzero only if the amendment helpers called below add to them.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = dadamt = 0;

            // Both tables get the omon and omonstr columns up front, so Merge and ToTable still
            // work when tblATA or tblATPDA has no rows.
            DataTable tblmon = new DataTable();
            tblmon.Columns.Add(new DataColumn("omon"));
            tblmon.Columns.Add(new DataColumn("omonstr"));

            DataTable tblmon2 = new DataTable();
            tblmon2.Columns.Add(new DataColumn("omon"));
            tblmon2.Columns.Add(new DataColumn("omonstr"));

            if (tblATA.Rows.Count > 0)
            {
                tblmon = tblATA.DefaultView.ToTable(true, "omon", "omonstr");
            }
            if (tblATPDA.Rows.Count > 0)
            {
                tblmon2 = tblATPDA.DefaultView.ToTable(true, "omon", "omonstr");
            }

            // Merging repeats a month present in both sources; the distinct ToTable after it drops
            // the repeat, so months {M1, M2} and {M2} give {M1, M2}.
            tblmon.Merge(tblmon2);
            tblmon = tblmon.DefaultView.ToTable(true, "omon", "omonstr");

            // With no amendments the part still shows one block: fun11Amendment's table gets a
            // blank eight-cell row and is closed here.
            if (tblmon.Rows.Count == 0)
            {
                fun11Amendment(mrtf, "");
                rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", "");
                mrtf.EndTable();
            }
            else
            {
                // Sorting the view and copying it with ToTable puts the rows in ascending omon
                // order for the loop.
                tblmon.DefaultView.Sort = "omon asc";
                tblmon = tblmon.DefaultView.ToTable();
                foreach (DataRow dr in tblmon.Rows)
                {
                    // Each month gets a block headed by its omonstr label; the four helpers print
                    // that month's 11A and 11B amendment rows into it, and EndTable closes the
                    // block.
                    fun11Amendment(mrtf, dr["omonstr"].ToString());

                    funGenATA_11A_1(mrtf,  dr["omon"].ToString());
                    funGenATA_11A_2(mrtf, dr["omon"].ToString());

                    funGenAtpdA_11B_1(mrtf,  dr["omon"].ToString());

                    funGenAtpdA_11B_2(mrtf, dr["omon"].ToString());

                    mrtf.EndTable();
                }
            }

            // dadamt counts here as well, so a part with only adjusted advances still gets a Total
            // row.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || dadamt != 0)
            {
                // Built from the layout fields as the helpers left them.
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
 ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                // Column 2 shows dadamt and column 3 (place of supply) stays blank; the row's
                // eight cells end with an empty z8.
                z2 = dadamt.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");

                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7, "\\B", z8);
                mrtf.EndTable();
            }


            // Clears the line removal set for the part II heading, and the cell strings, so the
            // next section starts from neutral settings.
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            mrtf.NewParaGraph();
        }


        /// <summary>
        /// Prints 11A (1) rows from data.Tables[5] into the table the caller has open. Only records
        /// whose pos equals SupStateCode are listed, each with rate, taxable value, place of supply
        /// and the four tax amounts. A Total row follows in a fresh table if any amount is nonzero.
        /// </summary>
        private void funGenAT_11A_1(RTFDoc.RTF mrtf)
        {

            // Totals for this list only; dadamt keeps its value and also counts in the Total check
            // below.
            dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            DataTable dt = data.Tables[5];
            // An empty source prints one blank seven-cell row, so the caller's open table still
            // gets a row.
            if (dt.Rows.Count <= 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6, z7);
                return;
            }
            else
            {
                // The filter is set on the table's own DefaultView, so it stays in effect for
                // later use of data.Tables[5].DefaultView until replaced.
                DataView dvFilter = dt.DefaultView;

                dvFilter.RowFilter = "isnull(pos,'')='" + SupStateCode + "'";

                // No intra-state match also gives a single blank row and no Total row.
                if (dvFilter.Count == 0)
                {
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6, z7);
                    return;
                }
                for (int i = 0; i < dvFilter.Count; i++)
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    DataRowView dr = dvFilter[i];
                    // Place of supply comes from strpos and the rate from the Rate column, unlike
                    // the rt and posstr columns of the B2CSA summary.
                    z2 = ConvertToNum(dr["txval"]).ToString();
                    z3 = dr["strpos"].ToString();

                    z1 = ConvertToNum(dr["Rate"]).ToString();
                    z4 = ConvertToNum(dr["iamt"]).ToString();
                    z5 = ConvertToNum(dr["camt"]).ToString();
                    z6 = ConvertToNum(dr["samt"]).ToString();
                    z7 = ConvertToNum(dr["csamt"]).ToString();

                    // Blank amounts count as zero; these sums feed only the Total row of this
                    // list.
                    dtxval += Convert.ToDouble(dr["txval"].ToString().Trim() == "" ? "0" : dr["txval"].ToString());
                    diamt += Convert.ToDouble(dr["iamt"].ToString().Trim() == "" ? "0" : dr["iamt"].ToString());
                    dcamt += Convert.ToDouble(dr["camt"].ToString().Trim() == "" ? "0" : dr["camt"].ToString());
                    dsamt += Convert.ToDouble(dr["samt"].ToString().Trim() == "" ? "0" : dr["samt"].ToString());
                    dCessAmt += Convert.ToDouble(dr["csamt"].ToString().Trim() == "" ? "0" : dr["csamt"].ToString());

                    // Alignment switches inside the row: rate and value right, place of supply
                    // left, the tax amounts right again.
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7);

                }

                //total

                if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || dadamt != 0)
                {

                    // The Total row goes into a new table built from the current layout fields,
                    // before the caller's EndTable.
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref
                RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                 ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                 ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    z1 = "Total";
                    z2 = dtxval.ToString("0.00");
                    z4 = diamt.ToString("0.00");
                    z5 = dcamt.ToString("0.00");
                    z6 = dsamt.ToString("0.00");
                    z7 = dCessAmt.ToString("0.00");

                    // Cell 3 stays empty under place of supply, and \\B bolds every cell of the
                    // row.
                    rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
                    mrtf.EndTable();
                }
            }

        }
      
    }
}
