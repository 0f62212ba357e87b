/*
 * Renders the amended rate-wise supply summary of one original period into an RTF report.
 * PrintPt10_PeriodWise drives it. It prints each part's heading as its own small table, then hands
 * off to a funGenB2CSA method. That method filters a copy of tblB2CSASummary by comparing pos with
 * SupStateCode and by omon, prints one six-cell row per summary row, and closes with a bold Total
 * table. The steps share class-level state: colwidth, the merge arrays and the border flags
 * configure every AddTable call, z1–z21 carry the cell text, and dval through dCessAmt accumulate
 * the totals. For that reason each generator resets the sums first, and the order of table setup
 * calls matters.
 */
using GSTExtLib;
using GSTRJson;
using System;
using System.Data;
using System.Data.Common;
using Newtonsoft.Json;

using System.Web;
using GstReporting;
using Microsoft.Practices.EnterpriseLibrary.Data;
using RTFDoc;
using Excel;
using NativeExcel;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Web.Script.Serialization;
using System.Web.Script.Services;

namespace GstReporting
{
    public partial class ClsGSTR1_New : GSTR
    {
        /// <summary>
        /// omon is the key matched against the omon column of the summary rows; omonstr is only the
        /// text shown beside the period label. Each heading is a one-cell table that is closed
        /// before its generator runs, because the generators for 10A (1) and 10B open and close
        /// their own tables.
        /// </summary>
        private void PrintPt10_PeriodWise(RTF mrtf,    string omon,     string omonstr)
        {
            
            // A label cell and a value cell, the same two-column layout the place-of-supply and
            // operator rows use.
            rtfFunc.DefineArray(ref colwidth, 6000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "Tax period for which the details are being revised", omonstr);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "10A. Intra-State Supplies [including supplies made through e-commerce operator attracting TCS] [Rate wise]");
            mrtf.EndTable();

            // Unlike the other parts, 10A's six-column table is opened here, so funGenB2CSA_10A_1
            // only adds rows into it. The widths match funGenB2B_10_tblMainSetting's, so all the
            // rate tables line up.
            rtfFunc.DefineArray(ref colwidth, 3000, 6000, 8500, 11000, 13500, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Border and merge settings used here are whatever the shared fields last held, since
            // nothing before this call sets them in this method.
            funGenB2CSA_10A_1(mrtf, omon);

            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "10A (1). Out of supplies mentioned at 10A, value of supplies made through e-Commerce Operators attracting TCS (operator wise, rate wise)");
            mrtf.EndTable();
            // No table is open at this point; funGenB2CSA_10A_2 opens and closes one table per
            // operator itself.
            funGenB2CSA_10A_2(mrtf, omon);

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "10B. Inter-State Supplies [including supplies made through e-commerce operator attracting TCS] [Rate wise]");
            mrtf.EndTable();
            // funGenB2CSA_10B_1 likewise prints its own place-of-supply rows and rate tables.
            funGenB2CSA_10B_1(mrtf, omon);

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "10B (1). Out of supplies mentioned at 10B, value of supplies made through e-Commerce Operators attracting TCS (operator wise, rate wise)");
            mrtf.EndTable();
            funGenB2CSA_10B_2(mrtf, omon);

            // Clears the shared cell fields so the next section does not start with this period's
            // leftover text.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
        }

        /// <summary>
        /// Prints a closed two-cell row naming the place of supply, with top, left and right
        /// borders but no bottom border; the rate table opened next by funGenB2B_10_tblMainSetting
        /// draws its own top edge. The border flags stay set on the class after return and affect
        /// later tables.
        /// </summary>
        private void funGenB2B_10_tblGstinSetting_pos(RTF mrtf, string pos)
        {
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;

            rtfFunc.DefineArray(ref colwidth, 6000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "Place of Supply (Name of State)", pos);
            mrtf.EndTable();
        }

        /// <summary>
        /// Same layout as the place-of-supply row, labelled for the operator's GSTIN. Callers pass
        /// an empty string to get the label with an empty value cell in the no-data cases.
        /// </summary>
        private void funGenB2B_10_tblGstinSetting(RTF mrtf, string ecomGstin)
        {
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;

            rtfFunc.DefineArray(ref colwidth, 6000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "GSTIN of e-commerce operator", ecomGstin);
            mrtf.EndTable();
        }

        /// <summary>
        /// Opens, and leaves open, the six-column rate table with all four borders and no merged
        /// cells; every caller must end it with mrtf.EndTable after adding rows. Resetting
        /// MergeCols1, MergeCols2 and MergeRowNo clears any merge left in the shared fields by
        /// earlier tables.
        /// </summary>
        private void funGenB2B_10_tblMainSetting(RTF mrtf)
        {
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = true;

            rtfFunc.DefineArray(ref colwidth, 3000, 6000, 8500, 11000, 13500, 16000);
            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);

            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
        }

        #region Generate B2CSA Sheet

        private void funGenB2CSA_10A_1(RTF mrtf, string omon)
        {

            // Resets the running sums so totals cover only this period's intra-state rows. dval is
            // never added to here, so it stays zero and only the other five sums can trigger the
            // Total table.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;
            
            

            // With no summary table, the caller's open table still gets one blank six-cell row, so
            // the 10A table is never empty.
            if (tblB2CSASummary == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                return;
            }

            // Filters a copy, so changing RowFilter leaves the shared tblB2CSASummary and its own
            // default view unchanged.
            DataView dv = tblB2CSASummary.Copy().DefaultView;
            // Needs data to hold a first table with at least one row; otherwise this line throws
            // before any output for 10A.
            string StateCode = data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            // Keeps rows whose pos equals SupStateCode, with a null pos read as empty, and whose
            // omon matches. The etin column is not checked, so rows with and without an operator
            // both land in 10A.
            dv.RowFilter = "isnull(pos,'')='"+SupStateCode+"' and omon='"+ omon + "'";

            // No matching row gives the same single blank row as a missing table.
            if (dv.Count <= 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                return;
            }

            // Each matching row becomes one row of the caller's open table, in the view's order,
            // with the columns rt, txval, iamt, camt, samt and csamt.
            for (int j = 0; j < dv.Count; j++)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                DataRowView dr = dv[j];
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = ConvertToNum(dr["rt"]).ToString();
                z2 = ConvertToNum(dr["txval"]).ToString();
                z3 = ConvertToNum(dr["iamt"]).ToString();
                z4 = ConvertToNum(dr["camt"]).ToString();
                z5 = ConvertToNum(dr["samt"]).ToString();
                z6 = ConvertToNum(dr["csamt"]).ToString();
                dtxval += Convert.ToDouble(dr["txval"].ToString().Trim() == "" ? "0" : dr["txval"].ToString());
                diamt += Convert.ToDouble(dr["iamt"].ToString().Trim() == "" ? "0" : dr["iamt"].ToString());
                dcamt += Convert.ToDouble(dr["camt"].ToString().Trim() == "" ? "0" : dr["camt"].ToString());
                dsamt += Convert.ToDouble(dr["samt"].ToString().Trim() == "" ? "0" : dr["samt"].ToString());                
                dCessAmt += Convert.ToDouble(dr["csamt"].ToString().Trim() == "" ? "0" : dr["csamt"].ToString());
                z16= dr["etin"].ToString();
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
            }
            // The Total appears only when some sum is nonzero, so a period whose amounts are all
            // zero or blank prints its rows without a Total.
            if ((dval !=0 )||(dtxval != 0 )||( diamt != 0 )||( dcamt != 0 )||( dsamt != 0 )||( dCessAmt != 0) )
            {
                
                // Opens a separate table for the Total, reusing the six widths still held in
                // colwidth from the caller.
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                z1 = "Total";
                // The "0.00" format keeps two decimals, so 1250.5 prints as 1250.50 and 0 as 0.00.
                z2 = dtxval.ToString("0.00");
                z3 = diamt.ToString("0.00");
                z4 = dcamt.ToString("0.00");
                z5 = dsamt.ToString("0.00");
                z6 = dCessAmt.ToString("0.00");

                // Each value is preceded by the bold marker, so every cell of the Total row is
                // bold.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6);


                mrtf.EndTable();
            }
           
        }

        /// <summary>
        /// Prints intra-state rows made through e-commerce operators as one closed table per
        /// distinct etin, each preceded by a row naming the operator. The sums run across all
        /// operators, so the single Total after the loop covers them all. Example: operator A with
        /// rows at two rates and operator B with one row give a two-row table, then a one-row
        /// table, then a Total of all three rows.
        /// </summary>
        private void funGenB2CSA_10A_2(RTF mrtf, string omon)
        {
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;

            // The empty case still prints an operator row with an empty value and one blank,
            // closed rate table.
            if (tblB2CSASummary == null)
            {
                funGenB2B_10_tblGstinSetting(mrtf, "");
                funGenB2B_10_tblMainSetting(mrtf);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                mrtf.EndTable();
                return;
            }

            DataView dv = tblB2CSASummary.Copy().DefaultView;
            string StateCode = data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            // Same conditions as 10A plus a non-empty etin, so rows without an operator appear
            // only in 10A.
            dv.RowFilter = "isnull(pos,'')='" + SupStateCode + "' and isnull(etin,'')<>'' and omon='" + omon + "'";
            // With distinct set to true, ToTable keeps one row per pos and etin pair; since the
            // filter fixes pos, that is one row per operator. The result is a separate table, so
            // rewriting dv.RowFilter inside the loop does not change what the foreach walks.
            DataTable dt = dv.ToTable(true, "pos", "etin");

            if (dt.Rows.Count <= 0)
            {
                funGenB2B_10_tblGstinSetting(mrtf, "");
                funGenB2B_10_tblMainSetting(mrtf);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                mrtf.EndTable();
                return;
            }

            foreach (DataRow dr in dt.Rows)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                // Narrows the same view to this operator's rows for the period, keeping the state
                // and non-empty etin conditions.
                dv.RowFilter = String.Format("isnull(pos,'')='" + SupStateCode + "' and isnull(etin,'')<>'' and isnull(etin,'') = '{0}' and omon='{1}'", dr["etin"], omon);

                // If the narrowed view holds nothing, an empty operator row and a blank, closed
                // rate table are printed for this operator, and the loop below does not run.
                if(dv.Count==0)
                {
                    funGenB2B_10_tblGstinSetting(mrtf, "");
                    funGenB2B_10_tblMainSetting(mrtf);
                    
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                    mrtf.EndTable();
                }

                for (int j = 0; j < dv.Count; j++)
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    DataRowView dr1 = dv[j];

                    // The group's first row prints the operator row and opens its rate table, and
                    // the last row closes it. Each operator therefore gets exactly one open and
                    // close pair; with a single row, j is both first and last.
                    if (j == 0)
                    {
                        string ecomGstin = dr1["etin"].ToString();
                        funGenB2B_10_tblGstinSetting(mrtf, ecomGstin);
                        funGenB2B_10_tblMainSetting(mrtf);                       
                    }

                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                    z1 = ConvertToNum(dr1["rt"]).ToString();
                    z2 = ConvertToNum(dr1["txval"]).ToString();
                    z3 = ConvertToNum(dr1["iamt"]).ToString();
                    z4 = ConvertToNum(dr1["camt"]).ToString();
                    z5 = ConvertToNum(dr1["samt"]).ToString();
                    z6 = ConvertToNum(dr1["csamt"]).ToString();
                    // These sums are not reset per operator, so they keep growing across groups
                    // toward the one grand Total.
                    dtxval += Convert.ToDouble(dr1["txval"].ToString().Trim() == "" ? "0" : dr1["txval"].ToString());
                    diamt += Convert.ToDouble(dr1["iamt"].ToString().Trim() == "" ? "0" : dr1["iamt"].ToString());
                    dcamt += Convert.ToDouble(dr1["camt"].ToString().Trim() == "" ? "0" : dr1["camt"].ToString());
                    dsamt += Convert.ToDouble(dr1["samt"].ToString().Trim() == "" ? "0" : dr1["samt"].ToString());                    
                    dCessAmt += Convert.ToDouble(dr1["csamt"].ToString().Trim() == "" ? "0" : dr1["csamt"].ToString());
                    z16 = dr1["etin"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);

                    if (j == dv.Count - 1)
                    {
                        mrtf.EndTable();
                    }
                }
            }
            // A single Total table follows all operator tables, printed only when some sum is
            // nonzero.
            if ((dval != 0) || (dtxval != 0) || (diamt != 0) || (dcamt != 0) || (dsamt != 0) || (dCessAmt != 0))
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
        /// Prints inter-state rows grouped by place of supply. For each distinct pos other than
        /// SupStateCode, it prints a row naming the state, taken from the posstr column of the
        /// group's first row, then that state's rate table. One Total covering every state follows.
        /// </summary>
        private void funGenB2CSA_10B_1(RTF mrtf, string omon)
        {

            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;



            // The empty case prints a place-of-supply row with an empty value and one blank,
            // closed rate table.
            if (tblB2CSASummary == null)
            {
                funGenB2B_10_tblGstinSetting_pos(mrtf, "");
                funGenB2B_10_tblMainSetting(mrtf);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                mrtf.EndTable();
                return;
            }

            DataView dv = tblB2CSASummary.Copy().DefaultView;
            string StateCode = data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            // Inverse of the 10A filter: any pos other than SupStateCode. Because a null pos is
            // read as empty, this also lets in rows with no pos at all.
            dv.RowFilter = "isnull(pos,'')<>'" + SupStateCode + "' and omon='" + omon + "'";
            // One row per distinct pos value; iterating this separate table is unaffected by the
            // filter changes inside the loop.
            DataTable dt = dv.ToTable(true, "pos");

            if (dt.Rows.Count <= 0)
            {
                funGenB2B_10_tblGstinSetting_pos(mrtf, "");
                funGenB2B_10_tblMainSetting(mrtf);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                mrtf.EndTable();
                return;
            }

            foreach (DataRow dr in dt.Rows)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                // The added isnull(pos,'')<>'' condition drops blank places. If the distinct list
                // holds an empty pos, this view is empty, so the branch below prints an empty
                // place row with a blank table, and those rows add nothing to the totals.
                dv.RowFilter = string.Format("isnull(pos,'')<>'" + SupStateCode + "' and isnull(pos,'')<>'' and isnull(pos,'') = '{0}' and omon='{1}'", dr["pos"], omon);
                
                if (dv.Count == 0)
                {
                    funGenB2B_10_tblGstinSetting_pos(mrtf, "");
                    funGenB2B_10_tblMainSetting(mrtf);

                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);
                    mrtf.EndTable();
                }

                for (int j = 0; j < dv.Count; j++)
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    DataRowView dr1 = dv[j];
                    // posstr supplies the state name shown in the heading row; pos is used only as
                    // the grouping key.
                    string posStr = dr1["posstr"].ToString().Trim();

                    // As in 10A (1), the first row opens the place row and rate table and the last
                    // row closes them, giving one table per state.
                    if (j == 0)
                    {                        
                        funGenB2B_10_tblGstinSetting_pos(mrtf, posStr);
                        funGenB2B_10_tblMainSetting(mrtf);
                    }

                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                    z1 = ConvertToNum(dr1["rt"]).ToString();
                    z2 = ConvertToNum(dr1["txval"]).ToString();
                    z3 = ConvertToNum(dr1["iamt"]).ToString();
                    z4 = ConvertToNum(dr1["camt"]).ToString();
                    z5 = ConvertToNum(dr1["samt"]).ToString();
                    z6 = ConvertToNum(dr1["csamt"]).ToString();
                    // The sums run across all states and feed the single Total below.
                    dtxval += Convert.ToDouble(dr1["txval"].ToString().Trim() == "" ? "0" : dr1["txval"].ToString());
                    diamt += Convert.ToDouble(dr1["iamt"].ToString().Trim() == "" ? "0" : dr1["iamt"].ToString());
                    dcamt += Convert.ToDouble(dr1["camt"].ToString().Trim() == "" ? "0" : dr1["camt"].ToString());
                    dsamt += Convert.ToDouble(dr1["samt"].ToString().Trim() == "" ? "0" : dr1["samt"].ToString());                    
                    dCessAmt += Convert.ToDouble(dr1["csamt"].ToString().Trim() == "" ? "0" : dr1["csamt"].ToString());
                    z16 = dr1["etin"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4, z5, z6);

                    if (j == dv.Count - 1)
                    {
                        mrtf.EndTable();
                    }
                }                
            }

            // Printed once after every state table, and only when some sum is nonzero; dval stays
            // zero here as well.
            if ((dval != 0) || (dtxval != 0) || (diamt != 0) || (dcamt != 0) || (dsamt != 0) || (dCessAmt != 0))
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
        #endregion
    }
}
