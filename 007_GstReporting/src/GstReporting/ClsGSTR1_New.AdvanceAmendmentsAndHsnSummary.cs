/*
 * Renders the amendment rows for sections 11A(1), 11A(2), 11B(1) and 11B(2), and the Part 12
 * HSN-wise summary, into an RTF document. The data comes from tblATA, tblATPDA and tables 15 and
 * 19 of the data set. Every method works through shared class fields: the z1 to z21 cell strings,
 * reused for each printed row, the d-prefixed running totals, and the table layout fields that
 * AddTable reads. fun11Amendment prints a month header and leaves a row table open. Of the four
 * month-filtered row methods, only funGenATA_11A_1 zeroes the totals, so the sums start at zero
 * only when it runs first. PrintPt12 builds the Part 12 header tables and calls
 * funGenHsnWiseSummery_12 to add the data and total rows.
 */
using System;
using System.Data;
using RTFDoc;
using System.Data.SqlClient;
using Excel = NativeExcel;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace GstReporting
{
    public partial class ClsGSTR1_New : GSTRJson.GSTR
    {

        #region Functions

        /// <summary>
        /// Prints one line per child of each table-15 row whose supst_cd differs from SupStateCode,
        /// tagged 11B(2), then a bold totals row. Unlike funGenAtpdA_11B_2, it reads a fixed
        /// data-set table rather than tblATPDA and has no month filter.
        /// </summary>
        private void funGenAtpdA_11B_2_old(RTFDoc.RTF mrtf)
        {
            // The totals are zeroed here, so the totals row covers only this call.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = dadamt = 0;
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            System.Data.DataTable tblCurrent = data.Tables[15];
            if (tblCurrent.Rows.Count <= 0)
            {
                return;
            }

            DataView tblView = tblCurrent.DefaultView;
            // isnull turns a null supst_cd into an empty string before the comparison, so those
            // rows are compared as text rather than dropped by a null comparison.
            tblView.RowFilter = "isnull(supst_cd,'')<>'" + SupStateCode + "'";

            if (tblView.Count == 0)
            {
                return;
            }
            for (int b = 0; b < tblView.Count; b++)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                DataRowView row = tblView[b];
                // The adamt column is optional; when the table lacks it, the row adds 0 to dadamt.
                if (row.DataView.Table.Columns.Contains("adamt"))
                    z2 = row["adamt"].ToString();
                else
                    z2 = "0";

                dadamt += Convert.ToDouble((z2 == "" ? "0" : z2));

                z3 = row["strsupst_cd"].ToString();

                // Child rows come through the RelInvIdAtpda relation, which must already exist on
                // the data set or GetChildRows throws.
                DataRow[] ChldRow = row.Row.GetChildRows("RelInvIdAtpda");
                // A parent with no children still gets one line showing only its adamt and state,
                // so it is not left out of the report.
                if (ChldRow.Length == 0)
                {
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);
                }

                for (int d = 0; d < ChldRow.Length; d++)
                {
                    // z2 and z3 are not in this reset, so every child line repeats its parent's
                    // adamt and state name.
                    z1 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = "";
                    DataRow RowChild = ChldRow[d];
                    // The rate column shows the three rates added together; for example, irt 0,
                    // crt 9 and srt 9 give 18.
                    z1 = (ConvertToNum(RowChild["irt"]) + ConvertToNum(RowChild["crt"]) + ConvertToNum(RowChild["srt"])).ToString();
                    z4 = ConvertToNum(RowChild["iamt"]).ToString();
                    z5 = ConvertToNum(RowChild["camt"]).ToString();
                    z6 = ConvertToNum(RowChild["samt"]).ToString();
                    z7 = ConvertToNum(RowChild["CessAmt"]).ToString();

                    // The totals parse the raw cell text and treat a blank as zero, separately
                    // from the ConvertToNum values shown in the row.
                    diamt += Convert.ToDouble((RowChild["iamt"].ToString().Trim() == "") ? "0" : RowChild["iamt"].ToString());
                    dcamt += Convert.ToDouble((RowChild["camt"].ToString().Trim() == "") ? "0" : RowChild["camt"].ToString());
                    dsamt += Convert.ToDouble((RowChild["samt"].ToString().Trim() == "") ? "0" : RowChild["samt"].ToString());
                    dCessAmt += Convert.ToDouble((RowChild["CessAmt"].ToString().Trim() == "") ? "0" : RowChild["CessAmt"].ToString());


                    z8 = "11B(2)";

                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);

                }
            }

            // A totals row is added only when some sum is non-zero. dval and dtxval are zeroed at
            // the top and are not added to in this method.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || dadamt != 0)
            {

                // The totals go in a fresh table built from whatever layout fields are current,
                // because this method sets none of them.
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dadamt.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");

                // A \B token precedes each value, so every total cell is bold; z3 and z8 stay
                // empty.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7, "\\B", z8);

                mrtf.EndTable();

            }
        }

        /// <summary>
        /// Prints a one-row header naming the month and the four section codes, then sets the row
        /// layout and opens a table that it does not close. Rows are printed into that table
        /// afterwards, and it must be closed with EndTable.
        /// </summary>
        private void fun11Amendment(RTFDoc.RTF mrtf, string Mon)
        {
            // Seven ascending colwidth values match the seven texts printed in the header row.
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 12000, 13000, 14000, 15000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "Month", Mon, "Amendment relating to information furnished in S.No.(select)", "11A(1)", "11A(2)", "11B(1)", "11B(2)");	//create column #
            mrtf.EndTable();
            // The row layout has eight values, one more than the header. LeftLineRemove and
            // RightLineRemove now name cells 8 and 7 instead of the 0 used for the header.
            rtfFunc.DefineArray(ref colwidth, 2000, 4000,6000,8000,10000, 12000, 15200, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 8);
            rtfFunc.DefineArray(ref RightLineRemove, 7);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
        }

        /// <summary>
        /// Prints 11A(1) lines for tblATA rows whose pos equals SupStateCode and whose omon equals
        /// the omon argument: rate, txval, place-of-supply name, the four tax amounts and the
        /// label.
        /// </summary>
        private void funGenATA_11A_1(RTFDoc.RTF mrtf, string omon)
        {
            // Of funGenATA_11A_1, funGenATA_11A_2, funGenAtpdA_11B_1 and funGenAtpdA_11B_2, only
            // this one zeroes the totals; the other three add onto them. The zeroing comes before
            // the early returns, so it happens even when no row is printed.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = dadamt = 0;
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            // Filtering a copy leaves the RowFilter on tblATA's own DefaultView unchanged for the
            // other methods that read it.
            System.Data.DataTable tblCurrent = tblATA.Copy();
            if (tblCurrent.Rows.Count <= 0)
            {
                return;
            }

            DataView tblView = tblCurrent.DefaultView;
            // This first filter ignores the month. It only checks whether any row has the
            // supplier's state at all.
            tblView.RowFilter = "isnull(pos,'')='" + SupStateCode + "'";

            if (tblView.Count == 0)
            {
                return;
            }
            // The filter is replaced, not narrowed. If no row matches this month, the loop prints
            // nothing.
            tblView.RowFilter = "pos='" + SupStateCode + "' and omon = '" + omon + "'";
            for (int b = 0; b < tblView.Count; b++)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                DataRowView row = tblView[b];
                // txval fills the second column, after the rate, and its total goes into dadamt
                // rather than dtxval.
                z2 = ConvertToNum(row["txval"]).ToString();
                dadamt += Convert.ToDouble((z2 == "" ? "0" : z2));

                z3 = row["posstr"].ToString();
                z1 = ConvertToNum(row["rt"]).ToString();
                z4 = ConvertToNum(row["iamt"]).ToString();
                z5 = ConvertToNum(row["camt"]).ToString();
                z6 = ConvertToNum(row["samt"]).ToString();
                z7 = ConvertToNum(row["csamt"]).ToString();

                diamt += Convert.ToDouble((row["iamt"].ToString().Trim() == "") ? "0" : row["iamt"].ToString());
                dcamt += Convert.ToDouble((row["camt"].ToString().Trim() == "") ? "0" : row["camt"].ToString());
                dsamt += Convert.ToDouble((row["samt"].ToString().Trim() == "") ? "0" : row["samt"].ToString());
                dCessAmt += Convert.ToDouble((row["csamt"].ToString().Trim() == "") ? "0" : row["csamt"].ToString());

                z8 = "11A(1)";

                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);

            }
        }

        /// <summary>
        /// Works like funGenATA_11A_1, but for tblATA rows whose pos differs from SupStateCode,
        /// labelled 11A(2). It does not reset the totals and adds onto whatever they already hold.
        /// </summary>
        private void funGenATA_11A_2(RTFDoc.RTF mrtf, string omon)
        {
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            System.Data.DataTable tblCurrent = tblATA.Copy();
            if (tblCurrent.Rows.Count <= 0)
            {
                return;
            }

            DataView tblView = tblCurrent.DefaultView;
            // isnull keeps rows with a null pos in this group rather than letting the null
            // comparison drop them.
            tblView.RowFilter = "isnull(pos,'')<>'" + SupStateCode + "'";

            if (tblView.Count == 0)
            {
                return;
            }
            // The month condition has no isnull, so a row with a null omon never matches.
            tblView.RowFilter = "isnull(pos,'')<>'" + SupStateCode + "' and omon = '" + omon + "'";
            for (int b = 0; b < tblView.Count; b++)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                DataRowView row = tblView[b];
                z2 = ConvertToNum(row["txval"]).ToString();
                dadamt += Convert.ToDouble((z2 == "" ? "0" : z2));

                z3 = row["posstr"].ToString();
                z1 = ConvertToNum(row["rt"]).ToString();
                z4 = ConvertToNum(row["iamt"]).ToString();
                z5 = ConvertToNum(row["camt"]).ToString();
                z6 = ConvertToNum(row["samt"]).ToString();
                z7 = ConvertToNum(row["csamt"]).ToString();

                diamt += Convert.ToDouble((row["iamt"].ToString().Trim() == "") ? "0" : row["iamt"].ToString());
                dcamt += Convert.ToDouble((row["camt"].ToString().Trim() == "") ? "0" : row["camt"].ToString());
                dsamt += Convert.ToDouble((row["samt"].ToString().Trim() == "") ? "0" : row["samt"].ToString());
                dCessAmt += Convert.ToDouble((row["csamt"].ToString().Trim() == "") ? "0" : row["csamt"].ToString());

                z8 = "11A(2)";

                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);
            }
        }

        /// <summary>
        /// Works like funGenATA_11A_1, but for tblATPDA rows whose pos equals SupStateCode in the
        /// given month, labelled 11B(1). The totals keep adding on from earlier calls.
        /// </summary>
        private void funGenAtpdA_11B_1(RTFDoc.RTF mrtf, string omon)
        {
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            System.Data.DataTable tblCurrent = tblATPDA.Copy();
            if (tblCurrent.Rows.Count <= 0)
            {
                return;
            }

            DataView tblView = tblCurrent.DefaultView;
            tblView.RowFilter = "isnull(pos,'')='" + SupStateCode + "'";

            if (tblView.Count == 0)
            {
                return;
            }
            // Unlike the check above, this filter compares pos without isnull; it adds the month
            // condition to the same state test.
            tblView.RowFilter = "pos='" + SupStateCode + "' and omon = '" + omon + "'";
            for (int b = 0; b < tblView.Count; b++)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                DataRowView row = tblView[b];
                z2 = ConvertToNum(row["txval"]).ToString();
                dadamt += Convert.ToDouble((z2 == "" ? "0" : z2));

                z3 = row["posstr"].ToString();
                z1 = ConvertToNum(row["rt"]).ToString();
                z4 = ConvertToNum(row["iamt"]).ToString();
                z5 = ConvertToNum(row["camt"]).ToString();
                z6 = ConvertToNum(row["samt"]).ToString();
                z7 = ConvertToNum(row["csamt"]).ToString();

                diamt += Convert.ToDouble((row["iamt"].ToString().Trim() == "") ? "0" : row["iamt"].ToString());
                dcamt += Convert.ToDouble((row["camt"].ToString().Trim() == "") ? "0" : row["camt"].ToString());
                dsamt += Convert.ToDouble((row["samt"].ToString().Trim() == "") ? "0" : row["samt"].ToString());
                dCessAmt += Convert.ToDouble((row["csamt"].ToString().Trim() == "") ? "0" : row["csamt"].ToString());

                z8 = "11B(1)";

                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);

            }

        }

        /// <summary>
        /// Prints tblATPDA rows whose pos differs from SupStateCode in the given month, labelled
        /// 11B(2). Unlike funGenAtpdA_11B_2_old, each source row is one line with a single rt
        /// column and no child relation.
        /// </summary>
        private void funGenAtpdA_11B_2(RTFDoc.RTF mrtf, string omon)
        {
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            System.Data.DataTable tblCurrent = tblATPDA.Copy();
            if (tblCurrent.Rows.Count <= 0)
            {
                return;
            }

            DataView tblView = tblCurrent.DefaultView;
            tblView.RowFilter = "isnull(pos,'')<>'" + SupStateCode + "'";

            if (tblView.Count == 0)
            {
                return;
            }
            // As in funGenATA_11A_2, a null pos passes the state test, but a null omon fails the
            // month test.
            tblView.RowFilter = "isnull(pos,'')<>'" + SupStateCode + "' and omon = '" + omon + "'";
            for (int b = 0; b < tblView.Count; b++)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                DataRowView row = tblView[b];
                z2 = ConvertToNum(row["txval"]).ToString();
                dadamt += Convert.ToDouble((z2 == "" ? "0" : z2));

                z3 = row["posstr"].ToString();
                z1 = ConvertToNum(row["rt"]).ToString();
                z4 = ConvertToNum(row["iamt"]).ToString();
                z5 = ConvertToNum(row["camt"]).ToString();
                z6 = ConvertToNum(row["samt"]).ToString();
                z7 = ConvertToNum(row["csamt"]).ToString();

                diamt += Convert.ToDouble((row["iamt"].ToString().Trim() == "") ? "0" : row["iamt"].ToString());
                dcamt += Convert.ToDouble((row["camt"].ToString().Trim() == "") ? "0" : row["camt"].ToString());
                dsamt += Convert.ToDouble((row["samt"].ToString().Trim() == "") ? "0" : row["samt"].ToString());
                dCessAmt += Convert.ToDouble((row["csamt"].ToString().Trim() == "") ? "0" : row["csamt"].ToString());


                z8 = "11B(2)";

                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);

            }

        }

        // Part 12 => HSN wise summary
        private void PrintPt12(RTFDoc.RTF mrtf)
        {
            // Starts Part 12 on a new paragraph with an 11-point title in a borderless two-column
            // table. The tables below build the header rows from top to bottom, and the last one
            // stays open for the data.
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // \cf13 and \cf0 are RTF colour switches: the section number and title print in colour
            // 13, then the text returns to colour 0.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 12. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13  HSN-wise summary of outward supplies \\cf0 ");	//create column #
            mrtf.EndTable();


            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;
            // The header row has eight cells in 9 point. The last and widest cell, from 10000 to
            // 16000, holds the Amount heading.
            rtfFunc.DefineArray(ref colwidth, 1000, 2500, 4000, 5500, 7000, 8500, 10000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Sr. No.", "HSN", "Description (Optional if HSN is provided)", "UQC", "Total Quantity", "Total value", "Total Taxable Value", "Amount");	//create column #                         
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;
            // There are eleven boundaries. The first seven match the row above, and the span from
            // 10000 to 16000 is split at 11500, 13000 and 14500 into four tax columns under
            // Amount.
            rtfFunc.DefineArray(ref colwidth, 1000, 2500, 4000, 5500, 7000, 8500, 10000, 11500, 13000, 14500, 16000);
            // TopLineDisplay names cells 8 to 11, the four tax columns, while TopBorder is off for
            // this sub-heading row.
            rtfFunc.DefineArray(ref TopLineDisplay, 8, 9, 10, 11);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", "Integrated Tax", "Central Tax", "State/UT Tax", "Cess");	//creating sub colum heading
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            // TopLineDisplay is reset to 0 so the numbering and data table does not inherit the 8
            // to 11 setting. This table is left open for funGenHsnWiseSummery_12.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The numbering row prints only z1 to z11, matching the eleven columns; z12 to z21 are
            // cleared right after it.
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

            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);	//creating sub colum heading
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            funGenHsnWiseSummery_12(mrtf); //data row
            // This closes the table opened above. The totals table inside funGenHsnWiseSummery_12
            // opens and closes on its own before this point.
            mrtf.EndTable();
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Fills the Part 12 data table from data-set table 19: one numbered line per record, then
        /// a bold totals row. When table 19 is missing or empty, it prints one blank row instead.
        /// </summary>
        private void funGenHsnWiseSummery_12(RTFDoc.RTF mrtf)
        {
            // dadamt is not used in this method. The seven totals reset here are the ones printed
            // in the totals row.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = dQty = 0;


            // A count of 19 or less means index 19 does not exist; for example, a data set of 19
            // tables has indexes 0 to 18.
            if (data.Tables.Count <= 19)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                // The blank row uses the same alignment tokens and eleven cells as a data row, so
                // the open table still gets a body.
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, "\\C", z4, z5, "\\R", z6, z7, z8, z9, z10, z11);
                return;
            }

            DataView tblView = data.Tables[19].DefaultView;

            if (tblView.Count <= 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, "\\C", z4, z5, "\\R", z6, z7, z8, z9, z10, z11);
                return;
            }
            for (int x = 0; x < tblView.Count; x++)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                DataRowView row = tblView[x];
                // The serial number is the 1-based position in the view, not a value from the
                // data.
                z1 = (x + 1).ToString();
                z2 = row["hsn_sc"].ToString();
                z3 = row["desc"].ToString();
                z4 = row["ItemUnit"].ToString();
                // Data cells show the raw column text without formatting, while the totals below
                // are formatted to two decimals.
                z5 = row["qty"].ToString();
                z6 = row["val"].ToString();
                z7 = row["txval"].ToString();
                z8 = row["iamt"].ToString();
                z9 = row["camt"].ToString();
                z10 = row["samt"].ToString();
                z11 = row["CessAmt"].ToString();

                // Blank cells count as zero. For example, qty values of 5, blank and 3.5 give a
                // dQty of 8.5, printed as 8.50.
                dQty += Convert.ToDouble((row["qty"].ToString().Trim() == "") ? "0" : row["qty"].ToString());
                dval += Convert.ToDouble((row["val"].ToString().Trim() == "") ? "0" : row["val"].ToString());
                dtxval += Convert.ToDouble((row["txval"].ToString().Trim() == "") ? "0" : row["txval"].ToString());
                diamt += Convert.ToDouble((row["iamt"].ToString().Trim() == "") ? "0" : row["iamt"].ToString());
                dcamt += Convert.ToDouble((row["camt"].ToString().Trim() == "") ? "0" : row["camt"].ToString());
                dsamt += Convert.ToDouble((row["samt"].ToString().Trim() == "") ? "0" : row["samt"].ToString());
                dCessAmt += Convert.ToDouble((row["CessAmt"].ToString().Trim() == "") ? "0" : row["CessAmt"].ToString());
                // The alignment tokens set the serial number, HSN and description to left, the
                // unit and quantity to centre, and the amounts to right.
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, "\\C", z4, z5, "\\R", z6, z7, z8, z9, z10, z11);
            }

            // If every sum is zero, for example when all rows hold zeros or blanks, no totals row
            // is added.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || dQty != 0)
            {

                // The totals get a table of their own, built from the layout that PrintPt12 left
                // in the shared fields, so it has the same eleven columns.
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                // "Total" sits in the UQC column, because the serial number, HSN and description
                // cells stay empty.
                z4 = "Total";
                z5 = dQty.ToString("0.00");
                z6 = dval.ToString("0.00");
                z7 = dtxval.ToString("0.00");
                z8 = diamt.ToString("0.00");
                z9 = dcamt.ToString("0.00");
                z10 = dsamt.ToString("0.00");
                z11 = dCessAmt.ToString("0.00");

                // z1 to z3 print before the \R token, so they keep the previous alignment; each
                // total after it is right-aligned and bold.
                rtfFunc.PrintInTable(ref mrtf, z1, z2, z3, "\\R", "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7, "\\B", z8, "\\B", z9, "\\B", z10, "\\B", z11);

                mrtf.EndTable();
            }

        }
        #endregion
    }
}
