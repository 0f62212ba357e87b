/*
 * Renders parts of the GSTR4 report as RTF tables: rows for point 8B_2A, section 9 ("TDS Credit
 * received"), section 10 ("Tax payable and paid") and section 11 ("Interest, Late Fee payable and
 * paid"). Rows come from tables of the shared DataSet data and are written through
 * rtfFunc.PrintInTable into the RTF document passed in. Each PrintPt method writes a bold heading
 * table, header tables and a data table, then adds rows itself or through a FunFill helper before
 * EndTable. Layout settings (colwidth, borders, merge arrays), the cell strings z1 to z21 and the
 * running totals dval, dtxval, diamt, dcamt, dsamt and dCessAmt are all shared fields, so each
 * method sets what it needs before AddTable and clears the cell strings afterwards.
 * FunFillPoint8B_2A and FunFillPoint9 print rows without opening a table first, so their caller
 * must already have one open.
 */
using System;
using RTFDoc;
using GSTRJson;
using GSTExtLib;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using ImportExportLibrary;
using System.Net.Mail;
using System.Web.UI;
using System.Data;

namespace GstReporting
{
    public partial class GSTR4 : GSTR
    {
        #region Private Functions

        /// <summary>
        /// Prints one row per record of TblATPDA whose InterIntra is exactly the lowercase "inter",
        /// then a bold total row. The columns are rate, txval, strpos, then iamt, camt, samt and
        /// csamt. Any other InterIntra value skips the row and adds nothing to the totals.
        /// </summary>
        private void FunFillPoint8B_2A(RTF mrtf)
        {
            // The accumulators are shared fields, so they are zeroed here; otherwise totals from
            // an earlier section would carry into this one. dval is not added to in this method,
            // so it stays 0.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;
            DataTable dtATPDA = data.Tables["TblATPDA"];
            if (dtATPDA == null) // if there is no records, print blank line
            {
                // The blank row has seven empty cells, the same count as a filled data row.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\C", z1, z2, z3, z4, z5, z6, z7 });
                return;
            }

            DataView dv = dtATPDA.DefaultView;
            // DefaultView belongs to the table and keeps any filter set by earlier code, so it is
            // cleared to make the loop visit every row.
            dv.RowFilter = "";
            foreach (DataRowView drv in dv)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                string z0 = drv["pos"].ToString();
                if (drv["InterIntra"].ToString() == "inter")
                {
                    z1 = drv["rate"].ToString();
                    z2 = drv["txval"].ToString();
                    z3 = drv["strpos"].ToString();
                    z4 = drv["iamt"].ToString();
                    z5 = drv["camt"].ToString();
                    z6 = drv["samt"].ToString();
                    z7 = drv["csamt"].ToString();

                    dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                    diamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                    dcamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                    dsamt += Convert.ToDouble(z6 == "" ? "0" : z6);
                    dCessAmt += Convert.ToDouble(z7 == "" ? "0" : z7);

                    // The markers "\R" and "\L" go in the same array as the cell values: "\R"
                    // before z1, "\L" before z3 (strpos) and "\R" again before z4. Data rows print
                    // the stored strings unformatted.
                    rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7 });
                }

            }
            // The total row appears only when some accumulator is non-zero, so a table with no
            // inter rows, or only zero amounts, ends without a total.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                // Clearing all 21 shared cell strings leaves z3, the strpos column, blank in the
                // total row.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");
                // Every cell of the total row gets its own "\B" marker, and the totals are
                // formatted with two decimals, e.g. 100.5 becomes "100.50".
                rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7 });
            }
        }

        /// <summary>
        /// Writes section 9: a borderless heading table, a header row (GSTIN of Deductor, Gross
        /// Value, Amount) above a second row (Central Tax, State/UT Tax), a row of column numbers,
        /// then the credit rows from FunFillPoint9.
        /// </summary>
        private void PrintPt9(RTF mrtf)
        {

            mrtf.NewParaGraph();
            fontbold = false; fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new Object[] { 500, 16000 });
            rtfFunc.DefineArray(ref LeftLineRemove, new Object[] { 1, 2, 3 });
            rtfFunc.DefineArray(ref RightLineRemove, new Object[] { 1, 2, 3 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The section number and title use the RTF colour switch \cf13 ... \cf0 and are marked
            // bold.
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\C", "\\B", "\\cf13 9. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 TDS Credit received \\cf0" });
            mrtf.EndTable();
            mrtf.NewParaGraph();
            fontbold = false; fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // Only the first header table leaves BottomBorder off; every later table in this
            // section turns all four borders on.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, new Object[] { 4000, 8000, 16000 });
            rtfFunc.DefineArray(ref LeftLineRemove, new Object[] { 0 });
            rtfFunc.DefineArray(ref RightLineRemove, new Object[] { 0 });
            // MergeCols1, MergeCols2 and MergeRowNo are shared fields that keep their values
            // between AddTable calls; they are set here for the header tables and reset below
            // before the data table.
            rtfFunc.DefineArray(ref MergeCols1, new Object[] { 1, 2 });
            rtfFunc.DefineArray(ref MergeCols2, new Object[] { 1, 2 });
            MergeRowNo = 1;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\C", "GSTIN of Deductor", "Gross Value", "Amount" });
            mrtf.EndTable();
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, new Object[] { 4000, 8000, 12000, 16000 });
            MergeRowNo = 2;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The two empty cells stand under GSTIN of Deductor and Gross Value, so only the
            // Amount part is split in this row.
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\C", "", "", "Central Tax", "State/UT Tax" });
            mrtf.EndTable();
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // TopLineDisplay and the merge arrays go back to {0} and MergeRowNo to 0, so the data
            // table carries none of the header's merge settings; later sections that do not set
            // these fields inherit these values.
            rtfFunc.DefineArray(ref TopLineDisplay, new Object[] { 0 });
            rtfFunc.DefineArray(ref MergeCols1, new Object[] { 0 });
            rtfFunc.DefineArray(ref MergeCols2, new Object[] { 0 });
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // All 21 labels are assigned, but this table has four columns, so only "(1)" to "(4)"
            // are printed.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)";
            z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)";
            z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)";
            z16 = "(16)"; z17 = "(17)"; z18 = "(18)"; z19 = "(19)"; z20 = "(20)"; z21 = "(21)";
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\C", z1, z2, z3, z4 });

            // FunFillPoint9 prints into the table opened just above, and the EndTable after it
            // closes that table.
            FunFillPoint9(mrtf);
            mrtf.EndTable();
            // The shared cell strings are cleared so the next section does not start with stale
            // column labels.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Fills section 9 with one group of rows per distinct cgstin in TblCrdtRec. For each
        /// entity row of type "tds", its child rows through the RelCrdtRec relation become line
        /// items, and a single total row of gross value, central and state amounts follows when any
        /// sum is non-zero.
        /// </summary>
        private void FunFillPoint9(RTF mrtf)
        {

            // LineItemFillPoint9 adds only into dval, dcamt and dsamt; the other three stay 0
            // here.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;
            DataTable dtCrdtRec = data.Tables["TblCrdtRec"];
            if (dtCrdtRec == null) // if there is no records, print blank line
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\C", z1, z2, z3, z4 });
                return;
            }

            DataView dv = dtCrdtRec.DefaultView;
            dv.RowFilter = "";
            // ToTable with distinct set to true returns one row per different cgstin, so a GSTIN
            // found in several rows is grouped once.
            DataTable dtEntity = dv.ToTable(true, new string[] { "cgstin" });

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = ""; //only for header print
            if (dtEntity.Rows.Count > 0)
            {
                foreach (DataRow dre in dtEntity.Rows)
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                    z1 = dre["cgstin"].ToString();
                    // Single quotes are doubled as the DataView filter syntax requires, so a GSTIN
                    // containing ' does not break the expression. The filter stays on the shared
                    // DefaultView after the loop ends.
                    dv.RowFilter = string.Format("cgstin = '{0}'", dre["cgstin"].ToString().Replace("'", "''"));
                   
                    // The GSTINs come from the same unfiltered view, so a match normally exists; a
                    // null cgstin becomes '' and matches no row, which leads to this row with
                    // empty cells.
                    if (dv.Count == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\L", z1, z2, z3, z4 });
                    }
                    for (int i = 0; i < dv.Count; i++)
                    {
                        z2 = z3 = z4 = z5 = z6 = z7 = "";
                        DataRowView drv = dv[i];
                        
                        // Only entity rows whose ent_type, trimmed and lowercased, equals "tds"
                        // produce line items; others print nothing. z1 still holds the GSTIN, so
                        // each line item row repeats it.
                        if (drv["ent_type"].ToString().Trim().ToLower() == "tds")
                        {
                            // GetChildRows by name needs a relation called RelCrdtRec in the
                            // DataSet and throws ArgumentException if there is none.
                            DataRow[] drcrdtrecs = drv.Row.GetChildRows("RelCrdtRec");
                            LineItemFillPoint9(mrtf, drcrdtrecs, "crdtrec");
                        }
                    }
                }
                // The totals are checked once, after all GSTIN groups, so the section gets one
                // total row at most.
                if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
                {
                    // A separate table with the current layout is opened for the total row and
                    // closed right after it; the caller's EndTable follows.
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    z1 = "Total";
                    // Example: line items with gross 1000 and 500, central 90 and 45 and state 90
                    // and 45 give a total row of 1500.00, 135.00 and 135.00.
                    z2 = dval.ToString("0.00");
                    z3 = dcamt.ToString("0.00");
                    z4 = dsamt.ToString("0.00");
                    rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4 });
                    mrtf.EndTable();
                }
            }
            else
            {
                // Reached when TblCrdtRec has no rows; z1 to z4 were cleared above, so a blank
                // four-cell row is printed.
                rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\C", z1, z2, z3, z4 });
            }
        }

        /// <summary>
        /// Prints one row per item in dritems, reusing z1, the GSTIN set by the caller, as the
        /// first cell, and adds each item's gross value, central and state amounts to dval, dcamt
        /// and dsamt.
        /// </summary>
        private void LineItemFillPoint9(RTF mrtf, DataRow[] dritems, string InvType)
        {

            if (dritems.Length == 0) //only for header print
            {
                rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\C", z1, z2, z3, z4 });
            }
            for (int j = 0; j < dritems.Length; j++)
            {
                DataRow lineitem = dritems[j];
                z2 = z3 = z4 = z5 = z6 = z7 = "";
                
                // ConvertToNum is applied to each amount before display, so cells show the numeric
                // value through double.ToString without fixed decimals.
                double invval = ConvertToNum(lineitem["inv_val"]);
                double txval = ConvertToNum(lineitem["valtxpaid"]);
                z2 = invval.ToString();
                z3 = ConvertToNum(lineitem["camt"]).ToString();
                z4 = ConvertToNum(lineitem["samt"]).ToString();

                // z2 to z4 come from double.ToString, so they are never empty; parsing them back
                // uses the same current culture, so the sums match the printed values.
                dval += Convert.ToDouble(z2 == "" ? "0" : z2);
                dcamt += Convert.ToDouble(z3 == "" ? "0" : z3);
                dsamt += Convert.ToDouble(z4 == "" ? "0" : z4);

                // The row holds z1, then a "\L" marker, then the three amounts.
                rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\L", z1, "\\L", z2, z3, z4 });
            }
        }

        /// <summary>
        /// Writes section 10: heading, a three-column header (Description, Tax amount payable, Pay
        /// tax amount), a row of column numbers, then one row per row of tblChallan.
        /// </summary>
        private void PrintPt10(RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false; fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new Object[] { 500, 16000 });
            rtfFunc.DefineArray(ref LeftLineRemove, new Object[] { 1, 2, 3 });
            rtfFunc.DefineArray(ref RightLineRemove, new Object[] { 1, 2, 3 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\C", "\\B", "\\cf13 10. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13  Tax payable and paid \\cf0 " });
            mrtf.EndTable();
            mrtf.NewParaGraph();
            fontbold = false; fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // The merge arrays, MergeRowNo and TopLineDisplay are not set here, so these tables
            // use whatever values the shared fields last received.
            rtfFunc.DefineArray(ref colwidth, new Object[] { 10000, 13000, 16000 });
            rtfFunc.DefineArray(ref LeftLineRemove, new Object[] { 0 });
            rtfFunc.DefineArray(ref RightLineRemove, new Object[] { 0 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\C", "Description", "Tax amount payable", "Pay tax amount" });
            mrtf.EndTable();
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)";
            z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)";
            z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)"; z18 = "(19)"; z19 = "(20)"; z17 = "(21)";
            // Only the first three labels fit this three-column table.
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\C", z1, z2, z3 });

            // tblChallan must exist in data. Rows print in table order, with Particular left of a
            // "\R" marker and both amounts as stored, with no totals or number formatting; an
            // empty table leaves only the label row.
            for (int i = 0; i < data.Tables["tblChallan"].Rows.Count; i++)
            {
                rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\L", data.Tables["tblChallan"].Rows[i]["Particular"].ToString(), "\\R", data.Tables["tblChallan"].Rows[i]["TaxAmountPayable"].ToString(), data.Tables["tblChallan"].Rows[i]["PayTaxAmount"].ToString() });
            }
            mrtf.EndTable();
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Writes section 11 as a fixed layout: headers, column numbers, an "Interest on account
        /// of" block with rows (a) to (d) and a "(II) Late fee" block with rows (a) and (b). No
        /// data is read, so every amount cell is printed empty.
        /// </summary>
        private void PrintPt11(RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false; fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new Object[] { 500, 16000 });
            rtfFunc.DefineArray(ref LeftLineRemove, new Object[] { 1, 2, 3 });
            rtfFunc.DefineArray(ref RightLineRemove, new Object[] { 1, 2, 3 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\C", "\\B", "\\cf13 11. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13  Interest, Late Fee payable and paid \\cf0 " });
            mrtf.EndTable();
            mrtf.NewParaGraph();
            fontbold = false; fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // The same three column widths as section 10 are used, so the header and the rows
            // below line up.
            rtfFunc.DefineArray(ref colwidth, new Object[] { 10000, 13000, 16000 });
            rtfFunc.DefineArray(ref LeftLineRemove, new Object[] { 0 });
            rtfFunc.DefineArray(ref RightLineRemove, new Object[] { 0 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\C", "Description", "Amount payable", "Amount Paid" });
            mrtf.EndTable();
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)";
            z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)";
            z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)"; z18 = "(19)"; z19 = "(20)"; z17 = "(21)";
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\C", z1, z2, z3 });
            mrtf.EndTable();

            // Each sub-heading is a one-column table of the full width; the three-column widths
            // are set again for the rows under it.
            rtfFunc.DefineArray(ref colwidth, new Object[] { 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\L", "Interest on account of" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, new Object[] { 10000, 13000, 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\L", "(a) Integrated tax", "\\R", "", "" });
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\L", "(b) Central Tax", "\\R", "", "" });
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\L", "(c) State/UT Tax", "\\R", "", "" });
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\L", "(d) Cess", "\\R", "", "" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, new Object[] { 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\L", "(II) Late fee" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, new Object[] { 10000, 13000, 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\L", "(a) Central Tax", "\\R", "", "" });
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\L", "(b) State/UT Tax", "\\R", "", "" });
            // The shared cell strings are cleared before the last table closes, as in the other
            // sections.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        #endregion
    }
}
