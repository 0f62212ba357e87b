/*
 * Renders section 4 of a GSTR-2 report, inward supplies taxed on reverse charge, as RTF tables
 * built through rtfFunc and an RTF object. PrintPoint4 draws the section heading, a two-row
 * grouped header and a row of column numbers, then prints a title row for each of 4A, 4B and 4C
 * and opens a 16-column table for that part's fill method to write into. FunFillPoint4A walks
 * TblB2B invoices supplier by supplier, sends each reverse-charge invoice's child rows to
 * LineItemFillPoint4A, and ends with a Total row. All of these methods share class fields: the
 * border flags, colwidth, TopLineDisplay, the merge settings, the cell strings z1 to z16 and the
 * running totals. Call order therefore matters, because each AddTable uses whatever those fields
 * hold at that moment.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using GstReporting;
using GSTExtLib;
using HtmlAgilityPack;
using RTFDoc;
using GSTRJson;
using ImportExportLibrary;

namespace GstReporting
{
    public partial class ClsGSTR2_New : GSTR
    {
        /// <summary>
        /// Prints one table row per line item, reusing the invoice-level cells z1 to z4 and z11
        /// that the caller set. It fills the line-level cells and adds them to the shared running
        /// totals. Each row gets its own table so that MergeRowNo can differ between the first row
        /// and the rows after it. Trace with 3 items: i=0 sets MergeRowNo 1 and opens a table; i=1
        /// and i=2 each close the open table, set MergeRowNo 2 and open a new one; after i=2 the
        /// table is closed and the merge state is reset.
        /// </summary>
        private void LineItemFillPoint3(RTF mrtf, DataRow[] dritems, string InvType)
        {
            // With no line items, the invoice still gets one centred row. It holds whatever z
            // values are current and goes into the table the caller has open, since this method
            // opens none.
            if (dritems.Length == 0)
            {
                _ = rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            }
            for (int i = 0; i < dritems.Length; i++)
            {
                // The first row starts a merge group only when more rows follow. With a single
                // item, 0 < 0 is false, so the branch below that checks MergeRowNo == 0 opens a
                // plain table instead.
                if (i == 0 && i < dritems.Length - 1)
                {
                    // Columns 1, 2, 3, 4 and 11 are the invoice-level cells (GSTIN, number, date,
                    // value, place of supply), which repeat on every line item row of the same
                    // invoice.
                    rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 11);
                    rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 11);
                    MergeRowNo = 1;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if (i > 0)
                {
                    // Every row after the first closes the previous row's table and opens a new
                    // one with MergeRowNo 2. MergeCols1 and MergeCols2 are left as the first row
                    // set them.
                    mrtf.EndTable();
                    MergeRowNo = 2;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if (MergeRowNo == 0)
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                // z5 to z10 and z12 to z16 are blanked for each item so that values from the
                // previous item never leak into this row. z1 to z4 and z11 are kept because they
                // belong to the invoice.
                DataRow dr = dritems[i];
                z5 = z6 = z7 = z8 = z9 = z10 = z12 = z13 = z14 = z15 = z16 = "";
                // For "exp" and "at", every line-level cell stays blank, so the row shows only
                // invoice data and adds zero to each total.
                if (InvType != "exp" && InvType != "at")
                {
                    if (InvType != "at")
                        z6 = ConvertToNum(dr["txval"]).ToString();
                    z5 = ConvertToNum(dr["Rate"]).ToString();
                    z7 = ConvertToNum(dr["iamt"]).ToString();
                    if (InvType == "b2b" || InvType == "exp" || InvType == "at")
                    {
                        z8 = ConvertToNum(dr["camt"]).ToString();
                        z9 = ConvertToNum(dr["samt"]).ToString();
                    }
                    // The DataRow indexer throws when a column is missing, so tables whose cess
                    // column is named CsAmt instead of CessAmt are still read.
                    try { z10 = ConvertToNum(dr["CessAmt"]).ToString(); }
                    catch { z10 = ConvertToNum(dr["CsAmt"]).ToString(); }
                    string elg = retEligibility(dr);
                    z12 = elg;
                    z13 = ConvertToNum(dr["igstavbl"]).ToString();
                    z14 = ConvertToNum(dr["cgstavbl"]).ToString();
                    z15 = ConvertToNum(dr["sgstavbl"]).ToString();
                    z16 = ConvertToNum(dr["cessavbl"]).ToString();

                    // A line with any available ITC cannot stay marked "NO". Example: igstavbl 18
                    // with the other three at 0 and eligibilitytype " no " gives a sum of 18 and
                    // "NO" after Trim and ToUpper, so the row is rewritten to "IP" and the label
                    // is computed again. The change is written into the source DataRow, so later
                    // readers of that row see "IP".
                    if (ConvertToNum(dr["igstavbl"]) + ConvertToNum(dr["cgstavbl"]) + ConvertToNum(dr["sgstavbl"]) + ConvertToNum(dr["cessavbl"]) != 0 && dr["eligibilitytype"].ToString().Trim().ToUpper() == "NO")
                    {
                        dr["eligibilitytype"] = "IP"; elg = retEligibility(dr);
                        z12 = elg;
                    }
                }
                dtxval += Convert.ToDouble(z6 == "" ? "0" : z6); diamt += Convert.ToDouble(z7 == "" ? "0" : z7); dcamt += Convert.ToDouble(z8 == "" ? "0" : z8); dsamt += Convert.ToDouble(z9 == "" ? "0" : z9);
                dCessAmt += Convert.ToDouble(z10 == "" ? "0" : z10); diamt_ITC += Convert.ToDouble(z13 == "" ? "0" : z13); dcamt_ITC += Convert.ToDouble(z14 == "" ? "0" : z14); dsamt_ITC += Convert.ToDouble(z15 == "" ? "0" : z15); dCessAmt_ITC += Convert.ToDouble(z16 == "" ? "0" : z16);

                // The \L, \C and \R markers placed between the values set the alignment of the
                // cells that follow: text columns left, the date centred, and amounts right.
                _ = rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11, z12, "\\R", z13, z14, z15, z16);
                // After the last item, the open table is closed and MergeCols1, MergeCols2 and
                // MergeRowNo are reset. Without this reset, the next invoice's single-item case
                // would not see MergeRowNo == 0 and would not open its own table.
                if (i == dritems.Length - 1)
                {
                    mrtf.EndTable();
                    rtfFunc.DefineArray(ref MergeCols1, 0);
                    rtfFunc.DefineArray(ref MergeCols2, 0);
                    MergeRowNo = 0;
                }
            }
        }

        /// <summary>
        /// Builds the whole printed layout of section 4. Each block sets the border flags and
        /// colwidth before calling AddTable, because AddTable reads those shared fields by
        /// reference.
        /// </summary>
        private void PrintPoint4(RTF mrtf, DataTable tbl)
        {
            // The section heading uses an 11 point font in a borderless two-cell table. The \cf13
            // and \cf0 RTF control words switch the text colour to colour-table entry 13 and back
            // to the default.
            fontbold = false; fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            _ = rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 4. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Inward supplies on which tax is to be paid on reverse charge \\cf0 ");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false; fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true; BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 1000, 4000, 4800, 5800, 9800, 10800, 11800, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            _ = rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN of Supplier", "Invoice Details", "Rate", "Taxable Value", "Amount of Tax", "Place of supply ", "Whether input or input service" + "" + "/ Capital goods ", "Amount of ITC available");
            mrtf.EndTable();

            // The second header row has no top or bottom border, so it reads as a continuation of
            // the row above.
            LeftBorder = RightBorder = true; BottomBorder = TopBorder = false;
            // The listed columns are exactly those that sit under a grouped heading in the first
            // row. Columns 1, 5, 6, 11 and 12 are absent because their heading cell above stands
            // alone.
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 7, 8, 9, 10, 13, 14, 15, 16);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 4800, 5800, 6800, 7800, 8800, 9800, 10800, 11800, 12900, 14000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            _ = rtfFunc.PrintInTable(ref mrtf, "\\C", "", "No", "Date", "Value", "", "", "Integrated tax", "Central Tax", "State/UT Tax", "CESS", "(Name of State)", "(inclplant and machinery)/" + " " + "Ineligible for ITC", "Integrated tax", "Central Tax", "State/UT Tax", "CESS");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // TopLineDisplay is reset here because it is a shared field. If it were left set, the
            // column-number row and every later table would inherit the partial top lines.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // This row prints the numbers "(1)" to "(16)" above the sixteen data columns, in the
            // same order the fill methods use for z1 to z16.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = "(12)"; z13 = "(13)";
            z14 = "(14)"; z15 = "(15)"; z16 = "(16)";
            _ = rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            mrtf.EndTable();

            // The cells are cleared so that the "(n)" labels are not printed into any row that
            // follows.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";
            // Each part title is a single 16000-wide cell with no top border, attached beneath the
            // column-number row or the previous part's table.
            LeftBorder = RightBorder = BottomBorder = true; TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            _ = rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "4A" +
                "" + ". Inward supplies received from a registered supplier (attracting reverse charge)");
            mrtf.EndTable();
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // TopLineDisplay and colwidth are set again before each part's data table. The title
            // row in between replaced colwidth with a single cell.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 4800, 5800, 6800, 7800, 8800, 9800, 10800, 11800, 12900, 14000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // FunFillPoint4A writes its rows into this table. The line item method may close it
            // and open tables of its own, so the EndTable that follows closes whichever table is
            // open last.
            FunFillPoint4A(mrtf);
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true; TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            _ = rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "4B" +
                "" + ". Inward supplies received from an unregistered supplier");
            mrtf.EndTable();
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 4800, 5800, 6800, 7800, 8800, 9800, 10800, 11800, 12900, 14000, 15000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Part 4B follows the same pattern: a title row, then a 16-column table that
            // FunFillPoint4B writes into.
            FunFillPoint4B(mrtf);
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true; TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            _ = rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "4C" +
                "" + ". Import of service");
            mrtf.EndTable();
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 4800, 5800, 6800, 7800, 8800, 9800, 10800, 11800, 12900, 14000, 15000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Part 4C, import of service, is laid out the same way as 4A and 4B.
            FunFillPoint4C(mrtf);
            mrtf.EndTable();
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints part 4A from TblB2B. It groups invoices by supplier GSTIN, prints only invoices
        /// marked for reverse charge, and finishes with a Total row when any sum is non-zero. All
        /// ten running totals are zeroed first because LineItemFillPoint4A adds into them.
        /// </summary>
        private void FunFillPoint4A(RTF mrtf)
        {
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = diamt_ITC = dcamt_ITC = dsamt_ITC = dCessAmt_ITC = 0;
            // DefaultView is shared and keeps its RowFilter between calls. The filter is cleared
            // so that the distinct GSTIN list covers every row. When the loop ends, the view is
            // left filtered to the last supplier handled.
            DataView dataview = data.Tables["TblB2B"].DefaultView; dataview.RowFilter = "";
            // ToTable(true, ...) returns the distinct ctin values, one row per supplier.
            DataTable dt = dataview.ToTable(true, new string[] { "ctin" });
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Only GSTINs that are exactly 15 characters long are printed. Invoices under
                    // any other ctin are left out of both the rows and the totals.
                    if (!string.IsNullOrEmpty(dr["ctin"].ToString()) && dr["ctin"].ToString().Length == 15)
                    {
                        z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

                        z1 = dr["ctin"].ToString();
                        // Single quotes are doubled because the DataView filter syntax requires
                        // that inside a quoted literal. Example: "AB'C" becomes ctin = 'AB''C'.
                        dataview.RowFilter = string.Format("ctin = '{0}'", dr["ctin"].ToString().Replace("'", "''"));

                        // If the filter matches nothing, a row showing only the GSTIN is still
                        // printed.
                        if (dataview.Count == 0)
                        {
                            _ = rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11, z12, "\\R", z13, z14, z15, z16);
                        }
                        for (int i = 0; i < dataview.Count; i++)
                        {

                            z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";
                            DataRowView r = dataview[i];
                            // SupStateCode is a shared field. It is set for each invoice before
                            // that invoice's line items are printed.
                            SupStateCode = r["state_cd"].ToString().Trim();

                            // The invoice number falls back to the reference column when inum is
                            // empty.
                            z2 = r["inum"].ToString() != "" ? r["inum"].ToString() : r["reference"].ToString();
                            z3 = ValDate(r["idt"]);
                            z4 = ConvertToNum(r["val"]).ToString();
                            z11 = r["strpos"].ToString();

                            // Only invoices whose rchrg is "y" (trimmed, any case) are counted and
                            // printed. Other invoices still set z2 to z4 and z11 and SupStateCode,
                            // but they print nothing.
                            if (r["rchrg"].ToString().Trim().ToLower() == "y")
                            {
                                dval += Convert.ToDouble(z4 == "" ? "0" : z4);
                                // The line items are the child rows reached through the RelB2B
                                // relation on the DataSet.
                                DataRow[] drchild = r.Row.GetChildRows("RelB2B");
                                LineItemFillPoint4A(mrtf, drchild, "b2b");
                            }
                        }
                    }
                }
                // The Total row is printed only if some sum is non-zero. If every matching invoice
                // had a value of zero, no Total row appears.
                if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0)
                {
                    // The total uses the colwidth still in place from PrintPoint4, so it aligns
                    // with the 16 data columns.
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    z1 = "Total";
                    z6 = dtxval.ToString("0.00");
                    z7 = diamt.ToString("0.00");
                    z8 = dcamt.ToString("0.00");
                    z9 = dsamt.ToString("0.00");
                    z10 = dCessAmt.ToString("0.00");
                    z13 = diamt_ITC.ToString("0.00");
                    z14 = dcamt_ITC.ToString("0.00");
                    z15 = dsamt_ITC.ToString("0.00");
                    z16 = dCessAmt_ITC.ToString("0.00");
                    // dval sums the invoice values of reverse-charge invoices only. Example:
                    // invoices valued 1000 and 500 print "1500.00" under column 4.
                    z4 = dval.ToString("0.00");
                    // In this row each amount is preceded by \B and the amounts follow a single
                    // \R, so the totals are right-aligned, with \B placed in front of every
                    // amount.
                    _ = rtfFunc.PrintInTable(ref mrtf, z1, z2, z3, "\\R", "\\B", z4, z5, "\\B", z6, "\\B", z7, "\\B", z8, "\\B", z9, "\\B", z10, z11, z12, "\\B", z13, "\\B", z14, "\\B", z15, "\\B", z16);
                    mrtf.EndTable();
                }
            }
            else
            {
                // When TblB2B has no rows at all, part 4A shows a single blank centred row.
                _ = rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            }
        }

        /// <summary>
        /// Prints the line items of one 4A invoice, with the same row and table handling as
        /// LineItemFillPoint3. It relies on FunFillPoint4A having set z1 to z4 and z11 for the
        /// invoice and zeroed the totals.
        /// </summary>
        private void LineItemFillPoint4A(RTF mrtf, DataRow[] dritems, string InvType)
        {
            if (dritems.Length == 0)
            {
                _ = rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            }
            for (int i = 0; i < dritems.Length; i++)
            {

                // The first of several items opens a table with MergeRowNo 1 and columns 1, 2, 3,
                // 4 and 11 as merge columns. A lone item falls through to the MergeRowNo == 0
                // branch.
                if (i == 0 && i < dritems.Length - 1)
                {
                    rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 11);
                    rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 11);
                    MergeRowNo = 1;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if (i > 0)
                {
                    // Each later item closes the previous row's table and reopens one with
                    // MergeRowNo 2.
                    mrtf.EndTable();
                    MergeRowNo = 2;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if (MergeRowNo == 0)
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                DataRow dr = dritems[i];
                // Line-level cells are reset for each item, while the invoice-level cells set by
                // FunFillPoint4A stay in place.
                z5 = z6 = z7 = z8 = z9 = z10 = z12 = z13 = z14 = z15 = z16 = "";
                if (InvType != "exp" && InvType != "at")
                {
                    if (InvType != "at")
                        z6 = ConvertToNum(dr["txval"]).ToString();
                    z5 = ConvertToNum(dr["Rate"]).ToString();
                    z7 = ConvertToNum(dr["iamt"]).ToString();
                    if (InvType == "b2b" || InvType == "exp" || InvType == "at")
                    {
                        z8 = ConvertToNum(dr["camt"]).ToString();
                        z9 = ConvertToNum(dr["samt"]).ToString();
                    }
                    // If reading CessAmt throws, as the indexer does for a missing column, CsAmt
                    // is read instead.
                    try { z10 = ConvertToNum(dr["CessAmt"]).ToString(); }
                    catch { z10 = ConvertToNum(dr["CsAmt"]).ToString(); }
                    string elg = retEligibility(dr);
                    z12 = elg;
                    z13 = ConvertToNum(dr["igstavbl"]).ToString();
                    z14 = ConvertToNum(dr["cgstavbl"]).ToString();
                    z15 = ConvertToNum(dr["sgstavbl"]).ToString();
                    z16 = ConvertToNum(dr["cessavbl"]).ToString();

                    // When ITC is available but eligibilitytype is "NO", the source row is set to
                    // "IP" and the eligibility label is computed again.
                    if (ConvertToNum(dr["igstavbl"]) + ConvertToNum(dr["cgstavbl"]) + ConvertToNum(dr["sgstavbl"]) + ConvertToNum(dr["cessavbl"]) != 0 && dr["eligibilitytype"].ToString().Trim().ToUpper() == "NO")
                    {
                        dr["eligibilitytype"] = "IP"; elg = retEligibility(dr);
                        z12 = elg;
                    }
                }
                // Sums feed the Total row in FunFillPoint4A, and blank cells count as 0.
                dtxval += Convert.ToDouble(z6 == "" ? "0" : z6); diamt += Convert.ToDouble(z7 == "" ? "0" : z7); dcamt += Convert.ToDouble(z8 == "" ? "0" : z8); dsamt += Convert.ToDouble(z9 == "" ? "0" : z9);
                dCessAmt += Convert.ToDouble(z10 == "" ? "0" : z10); diamt_ITC += Convert.ToDouble(z13 == "" ? "0" : z13); dcamt_ITC += Convert.ToDouble(z14 == "" ? "0" : z14); dsamt_ITC += Convert.ToDouble(z15 == "" ? "0" : z15); dCessAmt_ITC += Convert.ToDouble(z16 == "" ? "0" : z16);

                _ = rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11, z12, "\\R", z13, z14, z15, z16);
                // Closing the table and resetting the merge state on the last item lets the next
                // invoice start cleanly, either with MergeRowNo 1 for several items or a plain
                // table for one.
                if (i == dritems.Length - 1)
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
