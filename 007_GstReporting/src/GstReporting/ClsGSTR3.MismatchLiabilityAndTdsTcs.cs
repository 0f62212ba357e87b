/*
 * Writes four sections of a GSTR-3 report into the RTF document passed in: 7.7 output-tax changes
 * from mismatches, 8 total monthly liability split into goods and services, and 9A and 9B TDS and
 * TCS credits. Each method follows the same path: set font and border fields, define column edges,
 * open a table with AddTable, print rows through rtfFunc.PrintInTable, close it with EndTable, and
 * repeat for each title, header and data block. Data rows come from the shared dtSoft_data table,
 * filtered by detail_type through its DefaultView and copied out with ToTable. The methods share
 * the class's layout fields and the z1–z21 cell strings, so each resets what it needs, and the
 * assignments made before each AddTable decide how that table is drawn.
 */
using System.Data;

using RTFDoc;

namespace GstReporting {
    public partial class ClsGSTR3 {
        //*********************************************** Point GSTR-3 -*******************************************
        private void PrintPoint7_7(RTF mrtf, DataTable tbl) {
            // Title block for 7.7. Font and borders are set on the shared fields before AddTable
            // reads them. With all four borders false, the heading prints without a grid. fontsize
            // is held as a string and is passed by ref together with fb.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            // Edges rise to 15000 in every table in this file, with one value per column. Here
            // 500, 15000 gives the two columns that the heading row fills with its number and its
            // title.
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
         
            // The two visible texts, section number and title, match the two edges defined above.
            // The second row leaves the first cell empty and puts the units note in the second.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "7.7.", "\\B", "\\L", "\\B", "Output tax added/reduced on account of non-rectification/rectification of communicated mismatches");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            // NewParaGraph after EndTable separates the title from the grid below. Each AddTable
            // in this file is closed by one EndTable before the next table opens.
            mrtf.NewParaGraph();

            // The grid uses size 9, one step below the size 10 used for the title.
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // Only this first header block sets TopBorder. The two header blocks under it clear
            // it, and the data grid further down sets all four borders.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;

            // Three columns: a serial-number column up to 1000, a description column up to 5000,
            // and one wide cell to 15000 covering the area that the next blocks split into tax
            // columns.
            rtfFunc.DefineArray(ref colwidth, 1000, 5000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Header cells: serial number, an empty description cell, and the liability heading
            // across the wide third column.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "S.No.", "", "Output Tax liability");
            mrtf.EndTable();

            LeftBorder = RightBorder  = true; TopBorder= BottomBorder = false;
            // TopLineDisplay lists columns 3 to 6, the four tax columns of this six-column layout.
            // Columns 1 and 2 stay out of it, under S.No. and the description.
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5, 6);
            // The edges 7500, 10000, 12500 and 15000 recur in the ten-column layout below, so each
            // tax heading sits exactly over one Amount/Interest pair. For example, IGST spans
            // 5000–7500, which the next layout splits at 6250.
            rtfFunc.DefineArray(ref colwidth, 1000, 5000, 7500, 10000, 12500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "Output Tax added/reduced due to mismatched", "IGST", "CGST", "SGST", "CESS");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            TopBorder = BottomBorder = false;
            // Columns 3 to 10 are the eight Amount/Interest cells. Each tax's 2500 span is halved
            // into two 1250-wide cells.
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5, 6, 7, 8, 9, 10);
            rtfFunc.DefineArray(ref colwidth, 1000, 5000, 6250, 7500, 8750, 10000, 11250, 12500, 13750, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The first two cells are empty, leaving the S.No. and description columns blank on
            // this row.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "Amount", "Interest", "Amount", "Interest", "Amount", "Interest", "Amount", "Interest");
            mrtf.EndTable();

            // The data grid turns all borders on and resets TopLineDisplay to a single 0, so the
            // column list from the header rows does not carry into it. It keeps the header's ten
            // edges so the columns line up.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 1000, 5000, 6250, 7500, 8750, 10000, 11250, 12500, 13750, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            
            // The column-number row shows (1) to (10). z11 to z21 are cleared because the z fields
            // are shared across methods and may hold text from an earlier section.
            z1="(1)"; z2="(2)"; z3="(3)"; z4="(4)"; z5="(5)"; z6="(6)"; z7="(7)"; z8="(8)"; z9="(9)"; z10="(10)"; z11=""; z12=""; z13=""; z14=""; z15=""; z16=""; z17=""; z18=""; z19=""; z20="";z21="";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3 , z4, z5, z6, z7, z8, z9, z10);

            // Setting RowFilter on dtSoft_data's DefaultView and calling ToTable copies only the
            // matching rows into a new table. The filter stays on the shared view after this
            // method, and the next section replaces it with its own.
            dt = null;
            dtSoft_data.DefaultView.RowFilter = "detail_type='isup.jb_wrk.job_det'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0) {
                // One printed row per matching record, in the view's order. z1 is a serial number
                // counted from 1, so the third record prints as 3.
                for (int i = 0; i < dt.Rows.Count; i++) {
                    z1 = (i + 1).ToString();
                    // Each tax's amount is followed by its interest (iamt then i_int, camt then
                    // c_int, samt then s_int, csamt then ce_int), matching the header order IGST,
                    // CGST, SGST, CESS. A DBNull field prints as an empty string, and a column
                    // missing from dtSoft_data makes the indexer throw.
                    z2 = dt.Rows[i]["desc"].ToString();
                    z3 = dt.Rows[i]["iamt"].ToString();
                    z4 = dt.Rows[i]["i_int"].ToString();
                    z5 = dt.Rows[i]["camt"].ToString();
                    z6 = dt.Rows[i]["c_int"].ToString();
                    z7 = dt.Rows[i]["samt"].ToString();
                    z8 = dt.Rows[i]["s_int"].ToString();
                    z9 = dt.Rows[i]["csamt"].ToString();
                    z10 = dt.Rows[i]["ce_int"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3 , z4, z5, z6, z7, z8, z9, z10);
                }
            }else {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3 , z4, z5, z6, z7, z8, z9, z10);
            }
            // EndTable closes the data grid, and the paragraph break separates it from the next
            // section.
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
   //     ******************************Point 8 *************************************
        private void PrintPoint8(RTF mrtf, DataTable tbl) {

            // Section 8 uses the same title pattern as 7.7: a borderless two-column table holding
            // the number and heading, then the units note.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "8", "\\B", "\\L", "\\B", "Total Tax liability for the month");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // All four borders are set once here, and every later table in this method reuses
            // them. TopLineDisplay is not assigned in this method, so each AddTable here gets
            // whatever value the previous caller left, such as the single 0 the other sections set
            // for their data grids.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;

            // Six equal 2500-wide columns hold Month, Value and the four taxes. The goods and
            // services rows below reuse these edges, so the columns align.
            rtfFunc.DefineArray(ref colwidth, 2500, 5000, 7500, 10000, 12500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Month", "Value", "IGST", "CGST", "SGST", "CESS");

            // Only z1 to z6 reach PrintInTable, giving the labels (1) to (6) under the six
            // headings.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)";
            z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)"; z16 = "(16)"; z17 = "(17)"; z18 = ""; z19 = ""; z20 = "";z21="";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
            mrtf.EndTable();

            // A single full-width column to 15000 carries the Goods label as its own row between
            // the header and the goods figures.
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Every z field is cleared before the label is set, so no text from the header row
            // leaks in; only z1 is then filled.
            z1 =""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = "";z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = "";z21="";

            z1 = "Goods";
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 2500, 5000, 7500, 10000, 12500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Clearing z1 to z6 again matters when nothing matches: if no goods rows are found,
            // the else branch prints one blank six-cell row.
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = "";z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = "";z21="";
            dt = null;
            // ty='G' narrows the ttxl.ttltx_det rows to goods; the services block below uses the
            // same detail_type with ty='S'. Each assignment replaces the previous filter on the
            // same shared view, so ToTable must copy the goods rows out before the filter changes.
            dtSoft_data.DefaultView.RowFilter = "detail_type='ttxl.ttltx_det' and ty='G'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0) {
                for (int i = 0; i < dt.Rows.Count; i++) {
                    // Fields map to Month, Value, IGST, CGST, SGST and CESS in header order. mon
                    // is printed as its ToString gives it, with no formatting.
                    z1 = dt.Rows[i]["mon"].ToString();
                    z2 = dt.Rows[i]["txval"].ToString();
                    z3 = dt.Rows[i]["iamt"].ToString();
                    z4 = dt.Rows[i]["camt"].ToString();
                    z5 = dt.Rows[i]["samt"].ToString();
                    z6 = dt.Rows[i]["csamt"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
                }
            } else {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
            }
            mrtf.EndTable();

            // The Services label row repeats the Goods pattern: one 15000-wide column, z fields
            // cleared, label in z1.
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = "";z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = "";z21="";

            z1 = "Services";
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", z1);
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 2500, 5000, 7500, 10000, 12500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Cleared again so a goods row's values cannot appear in the services section. If no
            // services rows match, one blank row prints.
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = "";z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = "";z21="";
            dt = null;
            dtSoft_data.DefaultView.RowFilter = "detail_type='ttxl.ttltx_det' and ty='S'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0) {
                for (int i = 0; i < dt.Rows.Count; i++) {
                    z1 = dt.Rows[i]["mon"].ToString();
                    z2 = dt.Rows[i]["txval"].ToString();
                    z3 = dt.Rows[i]["iamt"].ToString();
                    z4 = dt.Rows[i]["camt"].ToString();
                    z5 = dt.Rows[i]["samt"].ToString();
                    z6 = dt.Rows[i]["csamt"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
                }
            }else {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
            }
            mrtf.EndTable();
            // One paragraph break after the services grid ends section 8.
            mrtf.NewParaGraph();
        }
//*****************************************************Point 9A**************************************************
        private void PrintPoint9A(RTF mrtf, DataTable tbl) {

            // 9A's title table has three columns, with edges 500, 12000 and 15000, for the number,
            // the title and a right-hand note. The units row that follows leaves its first two
            // cells empty and puts the note in the third.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "9A.", "\\B", "\\L", "\\B", "TDS credit received during the month", "\\R", "\\B", "(Auto-populated from GSTR-2)");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;

            // The first header names the deductor's GSTIN and name and the four taxes, each tax
            // over a 2500-wide span.
            rtfFunc.DefineArray(ref colwidth, 2500, 5000, 7500, 10000, 12500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN of TDS deductor", "Name of TDS deductor", "IGST", "CGST", "SGST", "CESS");
            
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            TopBorder = BottomBorder = false;
            // Columns 3 to 10 are listed for the Rate/Tax row. Unlike 7.7, the splits are uneven,
            // 1000 for rate and 1500 for tax; for example, IGST's 5000–7500 span is cut at 6000.
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5, 6,7,8,9,10);
            rtfFunc.DefineArray(ref colwidth, 2500, 5000, 6000, 7500, 8500, 10000, 11000, 12500, 13500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Rate and Tax alternate across columns 3 to 10, two cells per tax.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax");
            mrtf.EndTable();

            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 2500, 5000, 6000, 7500, 8500, 10000, 11000, 12500, 13500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

        // The chained assignment clears z11 to z21 in one statement, while z1 to z10 hold the
        // column numbers printed under the headers.
        z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)";
            z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10);

            // All z fields are emptied before the query, so when no rows match, one blank ten-cell
            // row prints.
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = "";z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = "";z21="";
            dt = null;
            // Rows with detail_type tds_cr.tds_det feed the grid. Each supplies a GSTIN, a name,
            // and a rate and tax pair for IGST, CGST, SGST and CESS.
            dtSoft_data.DefaultView.RowFilter = "detail_type='tds_cr.tds_det'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0) {
                for (int i = 0; i < dt.Rows.Count; i++) {
                    // irt/itx, crt/ctx, srt/stx and csrt/cstx fill the pairs in the header's IGST,
                    // CGST, SGST, CESS order. Values print as ToString gives them, so DBNull
                    // prints blank.
                    z1 = dt.Rows[i]["gstin"].ToString();
                    z2 = dt.Rows[i]["gstin_nm"].ToString();
                    z3 = dt.Rows[i]["irt"].ToString();
                    z4 = dt.Rows[i]["itx"].ToString();
                    z5 = dt.Rows[i]["crt"].ToString();
                    z6 = dt.Rows[i]["ctx"].ToString();
                    z7 = dt.Rows[i]["srt"].ToString();
                    z8 = dt.Rows[i]["stx"].ToString();
                    z9 = dt.Rows[i]["csrt"].ToString();
                    z10 = dt.Rows[i]["cstx"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8,z9,z10);
                }
            }else {
               rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8,z9,z10);
            }
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
//**************************************Point 9B ************************************************************
        private void PrintPoint9B(RTF mrtf, DataTable tbl) {

            // 9B repeats 9A's layout, with TCS wording and e-commerce-operator headings. A layout
            // change to one section has to be made to the other to keep them matching.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "9B.", "\\B", "\\L", "\\B", "TCS credit received during the month", "\\R", "\\B", "(Auto-populated from GSTR-2)");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;

            rtfFunc.DefineArray(ref colwidth, 2500, 5000, 7500, 10000, 12500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN of Ecommerce Operator", "Name of Ecommerce Operator", "IGST", "CGST", "SGST", "CESS");
            
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            TopBorder = BottomBorder = false;
            // Same uneven Rate/Amt split as 9A: rate cells are 1000 wide and amount cells 1500
            // wide within each 2500 tax span.
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5, 6, 7, 8, 9, 10);
            rtfFunc.DefineArray(ref colwidth, 2500, 5000, 6000, 7500, 8500, 10000, 11000, 12500, 13500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt");
            mrtf.EndTable();

            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 2500, 5000, 6000, 7500, 8500, 10000, 11000, 12500, 13500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove ,ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                        ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

        z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)";
            z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10);

            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = "";z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = "";z21="";
            dt = null;
            // tcs_cr.tcs_det rows carry the operator's GSTIN in gstin_ec rather than gstin. The
            // name and rate/tax fields use the same column names as 9A.
            dtSoft_data.DefaultView.RowFilter = "detail_type='tcs_cr.tcs_det'";
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0) {
                for (int i = 0; i < dt.Rows.Count; i++) {
                    z1 = dt.Rows[i]["gstin_ec"].ToString();
                    z2 = dt.Rows[i]["gstin_nm"].ToString();
                    z3 = dt.Rows[i]["irt"].ToString();
                    z4 = dt.Rows[i]["itx"].ToString();
                    z5 = dt.Rows[i]["crt"].ToString();
                    z6 = dt.Rows[i]["ctx"].ToString();
                    z7 = dt.Rows[i]["srt"].ToString();
                    z8 = dt.Rows[i]["stx"].ToString();
                    z9 = dt.Rows[i]["csrt"].ToString();
                    z10 = dt.Rows[i]["cstx"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8,z9,z10);
                }
            }else {
               rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8,z9,z10);
            }
            // After this grid, the DefaultView keeps the tcs_cr.tcs_det filter, the last one set
            // in this file.
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

    }
}
