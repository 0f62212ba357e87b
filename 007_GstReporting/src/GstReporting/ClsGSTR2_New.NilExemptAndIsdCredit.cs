/*
 * Renders sections 7 and 8 of a GST return report into an RTF document. Each section is a stack of
 * separate tables (title, column headers, a numbered column row, then data rows) whose cell edges
 * line up so that a header cell spans the detail columns beneath it. Every table reads the shared
 * class fields as they stand when AddTable is called: border flags, colwidth, TopLineDisplay, font
 * settings and the z1..z21 cell strings. That is why each step assigns them first. Data is read
 * from the shared data DataSet through each table's DefaultView, whose RowFilter is rewritten in
 * place. FunFillPoint8A also keeps running tax totals in shared fields and appends a bold total
 * row.
 */
using System;
using System.Linq;
using Excel;
using System.Data;
using System.Data.OleDb;
using RTFDoc;
using ImportExportLibrary;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json;


namespace GstReporting
{
    public partial class ClsGSTR2_New: GSTRJson.GSTR
    {

        /// <summary>
        /// Section 7 is built from six tables in order: title, two header rows, numbering row, then
        /// one table each for 7A and 7B, filled by FunFillPoint7A and FunFillPoint7B.
        /// </summary>
        private void PrintPoint7(RTF mrtf, DataTable tbl)
        {
            // The title uses 11pt text with all four border flags off, so the heading prints
            // without a grid.
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            // The colwidth arrays rise steadily and each ends at 15000, so their entries act as
            // cell right edges rather than widths. Here a 500-wide number cell is followed by a
            // title cell that runs out to 15000.
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
           , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
           , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // \cf13 and \cf0 are RTF colour switches: the section number and title print in
            // colour-table entry 13 and then return to the default colour. The \C, \B and \L
            // entries are formatting tokens interleaved with the cell texts.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "\\cf13 7. \\cf0", "\\B", "\\L", "\\B", "\\cf13 Supplies received from composition taxable person and other exempt/Nil rated/Non GST supplies received \\cf0"});
            mrtf.EndTable();
            mrtf.NewParaGraph();

            // Everything after the title drops to 9pt.
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // Neither this table's bottom edge nor the next table's top edge is switched on.
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;
            // The second cell runs from 4000 to 15000, so "Value of supplies received from" sits
            // over all four value columns defined below.
            rtfFunc.DefineArray(ref colwidth, new object[] { 4000, 15000});
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
            , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
            , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] {"\\C", "Description", "Value of supplies received from"});
            mrtf.EndTable();
           

            LeftBorder = true;
            RightBorder = true;

            BottomBorder = false;
            TopBorder = false;
            // TopLineDisplay lists columns 2 to 5, which is every column except the first; that
            // first cell is left blank under "Description". The field persists into every later
            // AddTable call, so it is reset to {0} before the next table.
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 2, 3, 4, 5});
            // The edges 4000, 6750, 9500, 12250 and 15000 split the value area into four equal
            // 2750-wide columns.
            rtfFunc.DefineArray(ref colwidth, new object[] { 4000, 6750, 9500, 12250, 15000});
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
            , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
            , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] {"\\C","","Composition taxable person", "Exempt supply","Nil Rated supply", "Non GST supply" });
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 0});
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
            , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
            , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

            // The numbering row uses z1..z5 and then clears them, so the fill methods do not start
            // with the "(n)" labels still in place.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)";
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5 });
            mrtf.EndTable();
            z1 = z2 = z3 = z4 = z5 = "";


            // Rows 7A and 7B each get their own fully bordered table with the same five columns.
            // TopLineDisplay still holds {0} from the numbering row.
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            rtfFunc.DefineArray(ref colwidth, new object[] { 4000, 6750, 9500, 12250, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
            , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
            , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // FunFillPoint7A writes rows into the table opened just above, so it must run between
            // this AddTable and EndTable.
            FunFillPoint7A(mrtf);
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            rtfFunc.DefineArray(ref colwidth, new object[] { 4000, 6750, 9500, 12250, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
            , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
            , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            FunFillPoint7B(mrtf);
            mrtf.EndTable();
            mrtf.EndTable();

            mrtf.NewParaGraph();

           
        }
        /// <summary>
        /// Prints the 7A line from Tblnil_supplies. Each value cell is the sum of a column and its
        /// _mn partner; for example, cmp_amt 1000 and cmp_amt_mn 250 give 1250 under Composition.
        /// One line is printed per matching record, each labelled 7A, so two Inter State records
        /// give two 7A lines.
        /// </summary>
        private void FunFillPoint7A(RTFDoc.RTF mrtf)
        {
            // When the table is absent, a single labelled row with blank amounts keeps the
            // section's shape, and the method returns before any view work.
            DataTable dtlItems = data.Tables["Tblnil_supplies"];
            if (dtlItems == null)
            {
                z1 = z2 = z3 = z4 = z5 = "";
                z1 = "7A. Inter-State supplies";
               
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, "\\R", z2, z3, z4, z5 });
                return;
            }
            // DefaultView returns the same DataView each time, so the RowFilter set here stays on
            // the table for later readers. FunFillPoint7B sets its own filter before reading.
            DataView dv = dtlItems.DefaultView;
            dv.RowFilter = "nature='Inter State'";
            // ToTable(true, "nature") copies the distinct nature values into a new table, so here
            // it has at most one row. Because it is a copy, changing dv.RowFilter inside the loop
            // does not disturb the foreach.
            DataTable dtlItemDocs = dv.ToTable(true, new[] { "nature" });

            if (dtlItemDocs.Rows.Count > 0)
            {
                foreach (DataRow dr in dtlItemDocs.Rows)
                {
                    z1 = z2 = z3 = z4 = z5 = "";

                    z1 = "7A. Inter-State supplies";
                    if (dr["nature"].ToString() == ("Inter State"))
                    {
                        // This re-filters the view to the full records for this nature so their
                        // amount columns can be read.
                        dv.RowFilter = String.Format("nature = '{0}'", dr["nature"]);

                        for (int jj = 0; jj < dv.Count; jj++)
                        {
                            DataRowView drv = dv[jj];
                            // z1 keeps the label while the four amount cells are cleared for each
                            // record.
                            z2 = z3 = z4 = z5 = "";


                            // z4 is Nil Rated and z5 is Non GST even though they are assigned out
                            // of order. The print order z2..z5 matches the sub-header:
                            // Composition, Exempt, Nil Rated, Non GST.
                            z2 = (ConvertToNum(drv["cmp_amt"]) + ConvertToNum(drv["cmp_amt_mn"])).ToString();
                            z3 = (ConvertToNum(drv["exmpt_amt"]) + ConvertToNum(drv["exmpt_amt_mn"])).ToString();
                            z5 = (ConvertToNum(drv["nongst_amt"]) + ConvertToNum(drv["nongst_amt_mn"])).ToString();
                            z4 = (ConvertToNum(drv["nilrate_amt"]) + ConvertToNum(drv["nilrate_amt_mn"])).ToString();
                            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, "\\R", z2, z3, z4, z5 });
                        }
                    }
                }
            }
            else
            {
                // With no Inter State record, one labelled row with empty amounts is printed.
                z1 = z2 = z3 = z4 = z5 = "";

                z1 = "7A. Inter-State supplies";
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, "\\R", z2, z3, z4, z5 });
            }
        }
        /// <summary>
        /// Mirrors 7A for every nature other than "Inter State". Each distinct remaining nature is
        /// re-filtered in turn and every matching record prints its own 7B line. For example,
        /// natures "Intra State" and "X" with one record each give two 7B lines, both with the 7B
        /// label.
        /// </summary>
        private void FunFillPoint7B(RTFDoc.RTF mrtf)
        {
            DataTable dtlItems = data.Tables["Tblnil_supplies"];
            // A missing table gives one labelled blank row, as in 7A.
            if (dtlItems == null)
            {
                z1 = z2 = z3 = z4 = z5 = "";

                z1 = "7B. Intra-state supplies";

                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, "\\R", z2, z3, z4, z5 });
                return;
            }


            DataView dv = dtlItems.DefaultView;
            // Only records whose nature differs from "Inter State" feed the distinct list below.
            dv.RowFilter = "nature<>'Inter State'";
            DataTable dtlItemDocs = dv.ToTable(true, new[] { "nature" });
            if (dtlItemDocs.Rows.Count > 0)
            {
                foreach (DataRow dr in dtlItemDocs.Rows)
                {
                    z1 = z2 = z3 = z4 = z5 = "";

                    z1 = "7B. Intra-state supplies";
                    if (dr["nature"].ToString() != ("Inter State"))
                    {
                        // The view is narrowed to one nature at a time. The foreach walks the
                        // copied distinct table, so the re-filter is safe mid-loop.
                        dv.RowFilter = String.Format("nature = '{0}'", dr["nature"]);

                        for (int jj = 0; jj < dv.Count; jj++)
                        {
                            DataRowView drv = dv[jj];
                            z2 = z3 = z4 = z5 = "";

                            // The amounts are the same sums as in 7A, each column plus its _mn
                            // partner, printed in the same column order.
                            z2 = (ConvertToNum(drv["cmp_amt"]) + ConvertToNum(drv["cmp_amt_mn"])).ToString();
                            z3 = (ConvertToNum(drv["exmpt_amt"]) + ConvertToNum(drv["exmpt_amt_mn"])).ToString();
                            z5 = (ConvertToNum(drv["nongst_amt"]) + ConvertToNum(drv["nongst_amt_mn"])).ToString();
                            z4 = (ConvertToNum(drv["nilrate_amt"]) + ConvertToNum(drv["nilrate_amt_mn"])).ToString();
                            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, "\\R", z2, z3, z4, z5 });
                        }
                    }
                }
            }
            else
            {
                // No matching nature yields a single blank 7B row.
                z1 = z2 = z3 = z4 = z5 = "";

                z1 = "7B. Intra-state supplies";
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, "\\R", z2, z3, z4, z5 });
            }
        }


        /// <summary>
        /// Lays out section 8 with the same table-stack pattern but eleven columns: GSTIN, document
        /// number and date, four credit amounts and four eligible-ITC amounts. 8A rows come from
        /// FunFillPoint8A, and the 8B block gets one blank row.
        /// </summary>
        private void PrintPoint8(RTFDoc.RTF mrtf, DataTable tbl)
        {
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;


            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
           , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
           , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "\\cf13 8. \\cf0", "\\B", "\\L", "\\B", "\\cf13 ISD credit received \\cf0" });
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
            // These header edges line up with the eleven edges below. "ISD Document Details"
            // (2000–5000) covers No. (2000–3500) and Date (3500–5000). "ISD Credit received"
            // (5000–10000) covers four tax columns, and "Amount of eligible ITC" (10000–15000)
            // covers the last four.
            rtfFunc.DefineArray(ref colwidth, new object[] { 2000,5000,10000,15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
            , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
            , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
          
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "GSTIN of ISD", "ISD Document Details", "ISD Credit received","Amount of eligible ITC" });
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder=false;
            TopBorder=false;

            // TopLineDisplay lists columns 2 to 11, which is every column but the first; that
            // first cell is blank in this sub-header row.
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 2, 3, 4, 5,6,7,8,9,10,11 });
            rtfFunc.DefineArray(ref colwidth, new object[] { 2000, 3500, 5000, 6200, 7500,8700,10000,11200,12500,13800,15000});
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
            , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
            , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

            // The leading empty cell sits under "GSTIN of ISD". The four tax headings appear once
            // for credit received and once for eligible ITC.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C","", "No.", "Date", "Integrated tax", "Central Tax", "State/UT Tax", "CESS", "Integrated tax", "Central Tax", "State/UT Tax", "CESS" });
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            // This resets the sub-header setting. colwidth still holds the eleven edges for the
            // numbering row.
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 0 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
            , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
            , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

            // The eleven number labels are cleared right after printing, so the fill rows below
            // start from blank cells.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; 
            z11 = "(11)";
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11 });
            mrtf.EndTable();
            
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";
           
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;
            // A single full-width cell carries the 8A part heading.
            rtfFunc.DefineArray(ref colwidth, new object[] {15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
            , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
            , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
           
            rtfFunc.PrintInTable(ref mrtf, new object[] {"\\B", "\\L", "8A. ISD Invoice"});
            mrtf.EndTable();


            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 0 });
            // colwidth has to be back at eleven edges before FunFillPoint8A runs, because its rows
            // have eleven cells and its total table reuses colwidth as it stands.
            rtfFunc.DefineArray(ref colwidth, new object[] { 2000, 3500, 5000, 6200, 7500, 8700, 10000, 11200, 12500, 13800, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
            , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
            , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

            // FunFillPoint8A writes its rows into this open table.
            FunFillPoint8A(mrtf);
            mrtf.EndTable();


            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
            , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
            , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\B", "\\L", "8B. ISD Credit Note" });
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 0 });
            // The 8B block gets one empty eleven-cell row under the same column edges.
            rtfFunc.DefineArray(ref colwidth, new object[] { 2000, 3500, 5000, 6200, 7500, 8700, 10000, 11200, 12500, 13800, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
            , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
            , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11 });
            mrtf.EndTable();
            mrtf.EndTable();
           

            mrtf.NewParaGraph();

        }
        /// <summary>
        /// Prints one row per TblCrdtRec record whose ent_type is "isd" (trimmed, any case),
        /// grouped by distinct cgstin, and sums the four credit amounts into shared fields. If any
        /// sum is nonzero afterwards, a bold total row is appended. For example, ISD rows with iamt
        /// 100 and 50 give 150.00 under Integrated tax.
        /// </summary>
        private void FunFillPoint8A(RTFDoc.RTF mrtf)
        {
            // The accumulators are shared fields, so without this reset a previous call's sums
            // would be added into this total.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = diamt_ITC = dcamt_ITC = dsamt_ITC = dCessAmt_ITC = 0;
            DataTable dtlItems = data.Tables["TblCrdtRec"];
            if (dtlItems == null)
            {

                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";

                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11 });
                return;
            }
            DataView dv = dtlItems.DefaultView;
            // This clears any filter left on the shared DefaultView so the distinct GSTIN list
            // covers every record.
            dv.RowFilter = "";
            DataTable dtlItemDocs = dv.ToTable(true, new[] { "cgstin" });
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";
            if (dtlItemDocs.Rows.Count > 0)
            {
                foreach (DataRow dr in dtlItemDocs.Rows)
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";

                    z1 = dr["cgstin"].ToString();
                    // A DBNull cgstin formats as an empty string, so its filter matches only
                    // empty-string GSTINs and not the null rows. That group then has dv.Count 0
                    // and prints the row below with blank cells.
                    dv.RowFilter = String.Format("cgstin = '{0}'", dr["cgstin"]);

                    if (dv.Count == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11 });
                    }

                    for (int jj = 0; jj < dv.Count; jj++)
                    {
                        z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";

                        DataRowView drv = dv[jj];

                        // Records of other entry types print nothing, so a GSTIN whose records are
                        // all non-ISD produces no row at all.
                        if (drv["ent_type"].ToString().Trim().ToLower() == "isd")
                        {
                            z2 = drv["docnum"].ToString();
                            z3 = drv["docdt"].ToString();


                            z4 = ConvertToNum(drv["iamt"]).ToString();
                            z5 = ConvertToNum(drv["camt"]).ToString();
                            z6 = ConvertToNum(drv["samt"]).ToString();
                            z7 = ConvertToNum(drv["cess"]).ToString();

                            // Totals are rebuilt from the printed strings, and an empty cell
                            // counts as 0. z8..z11 are cleared above and never set in this loop,
                            // so the eligible-ITC totals only ever gain 0 here and print as 0.00.
                            diamt = diamt + Convert.ToDouble(z4 == "" ? "0" : z4);
                            dcamt = dcamt + Convert.ToDouble(z5 == "" ? "0" : z5);
                            dsamt = dsamt + Convert.ToDouble(z6 == "" ? "0" : z6);
                            dCessAmt = dCessAmt + Convert.ToDouble(z7 == "" ? "0" : z7);
                            diamt_ITC = diamt_ITC + Convert.ToDouble(z8 == "" ? "0" : z8);
                            dcamt_ITC = dcamt_ITC + Convert.ToDouble(z9 == "" ? "0" : z9);
                            dsamt_ITC = dsamt_ITC + Convert.ToDouble(z10 == "" ? "0" : z10);
                            dCessAmt_ITC = dCessAmt_ITC + Convert.ToDouble(z11 == "" ? "0" : z11);

                            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11 });

                        }
                    }
                }
            }
            else
            {
                // An empty GSTIN list still prints one blank centred row.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11 });


            }
            // The total row appears only when a sum is nonzero. With no table, no ISD record, or
            // all amounts zero, nothing follows the data rows.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0)
            {
                // The total row is a separate table opened with the shared layout fields as they
                // stand: the eleven edges and full borders set by PrintPoint8 before the call.
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
             , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
             , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

                // All cell strings, including z12..z21, are blanked, so only the label and the
                // eight formatted totals appear.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");
                z8 = diamt_ITC.ToString("0.00");
                z9 = dcamt_ITC.ToString("0.00");
                z10 = dsamt_ITC.ToString("0.00");
                z11 = dCessAmt_ITC.ToString("0.00");

                // \R comes first and \B precedes each of the eleven cells. z2 and z3 stay empty
                // under the document number and date columns.
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7, "\\B", z8, "\\B", z9, "\\B", z10,"\\B", z11 });
                
                mrtf.EndTable();
            }
        }
        /// <summary>
        /// Prints one row per supplied DataRow from invoice fields, filling both the tax amounts
        /// and the available-ITC amounts (igstavbl, cgstavbl, sgstavbl, cessavbl). z1 is not reset,
        /// so every row carries whatever GSTIN the caller left in z1. Nothing is added to the
        /// running totals here.
        /// </summary>
        private void LineItemFillPoint8A(RTFDoc.RTF mrtf, DataRow[] dritems, string InvType)
        {

            // An empty array still prints one centred row of z1..z11 as they stand, so the
            // caller's GSTIN shows.
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11 });
            }
            for (int ii = 0; ii < dritems.Length; ii++)
            {
                DataRow dli = dritems[ii];
                // Only z2..z11 are cleared per row, keeping the caller's z1.
                z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";

                z2 = dli["inv_no"].ToString();
                z3 = dli["inv_dt"].ToString();

                
                z4 = ConvertToNum(dli["iamt"]).ToString();
                z5 = ConvertToNum(dli["camt"]).ToString();
                z6 = ConvertToNum(dli["samt"]).ToString();
                z7 = ConvertToNum(dli["cessamt"]).ToString();
                z8 = ConvertToNum(dli["igstavbl"]).ToString();
                z9 = ConvertToNum(dli["cgstavbl"]).ToString();
                z10 = ConvertToNum(dli["sgstavbl"]).ToString();
                z11 = ConvertToNum(dli["cessavbl"]).ToString();

                // z1 and the number print after \L, the date after \C, and the eight amounts after
                // \R.
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, z11 });
            }
        }

        /// <summary>
        /// Uses the same GSTIN grouping as FunFillPoint8A, but keeps only records whose ent_type is
        /// "isd" and whose ent_src is "dcn". Each such record's child rows are handed to
        /// LineItemFillPoint8B. This method resets the shared totals and adds nothing to them
        /// itself.
        /// </summary>
        private void FunFillPoint8B(RTFDoc.RTF mrtf)
        {
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = diamt_ITC = dcamt_ITC = dsamt_ITC = dCessAmt_ITC = 0;
            DataTable dtlItems = data.Tables["TblCrdtRec"];
            if (dtlItems == null)
            {

                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";

                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11 });
                return;
            }
            DataView dv = dtlItems.DefaultView;
            // This clears a filter left on the shared view so every GSTIN is listed.
            dv.RowFilter = "";
            DataTable dtlItemDocs = dv.ToTable(true, new[] { "cgstin" });
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";
            if (dtlItemDocs.Rows.Count > 0)
            {
                foreach (DataRow dr in dtlItemDocs.Rows)
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";

                    z1 = dr["cgstin"].ToString();
                    // The same null-GSTIN behaviour as in 8A applies here, giving a blank row when
                    // nothing matches.
                    dv.RowFilter = String.Format("cgstin = '{0}'", dr["cgstin"]);

                    if (dv.Count == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11 });
                    }

                    for (int jj = 0; jj < dv.Count; jj++)
                    {
                        z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";

                        DataRowView drv = dv[jj];

                        // Both conditions are trimmed and compared in lower case. Records failing
                        // either produce no output.
                        if (drv["ent_type"].ToString().Trim().ToLower() == "isd" && drv["ent_src"].ToString().Trim().ToLower() == "dcn")
                        {
                            // Child rows come through the relation named RelCrdtRec, which must be
                            // defined on the table's DataSet for this call.
                            DataRow[] drLineItems = drv.Row.GetChildRows("RelCrdtRec");
                            LineItemFillPoint8B(mrtf, drLineItems, "crdtrec");

                        }
                    }
                }
            }
            else
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11 });


            }
            // The total row appears only if a shared accumulator is nonzero after the loop. It
            // uses the same single-table bold layout as in 8A.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder
             , ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin
             , ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, this.inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");
                z8 = diamt_ITC.ToString("0.00");
                z9 = dcamt_ITC.ToString("0.00");
                z10 = dsamt_ITC.ToString("0.00");
                z11 = dCessAmt_ITC.ToString("0.00");

                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7, "\\B", z8, "\\B", z9, "\\B", z10, "\\B", z11 });

                mrtf.EndTable();
            }
        }

    }
}
