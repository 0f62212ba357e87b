/*
 * Renders the later sections of a tax return report into an RTF document: table 11 (input tax
 * credit reversal or reclaim), table 12 (additions to and reductions of output tax), table 13 (HSN
 * summary of inward supplies), and the verification block with signatory details. Each PrintPoint
 * method draws a heading and column headers as a stack of RTF tables, then hands the body rows to
 * a FunFillPoint helper that reads a named table from data. Border flags, column edges,
 * TopLineDisplay and the z cell texts are shared class fields that persist between AddTable calls,
 * so each table resets whatever must differ from the previous one. FunFillPoint13 also sums the
 * HSN amounts into shared accumulators to print a bold Total row. retEligibility looks up a
 * display string for a row's eligibility type and yields empty text on any failure.
 */
using System;
using System.Linq;
using System.Data;
using RTFDoc;
using GSTRJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace GstReporting
{
    public partial class ClsGSTR2_New : GSTR
    {
        /// <summary>
        /// Builds table 11 top to bottom: the title, a three-column header, a tax-head sub-header,
        /// column numbers, part A with one row per reversal entry, and part B with blank amendment
        /// rows. The tbl argument is not read; rows come from data.
        /// </summary>
        private void PrintPoint11(RTF mrtf, DataTable tbl)
        {

            // Headings use size 11 and body tables size 9. Both are set through the shared
            // fontsize and fontbold fields passed by ref before each block.
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            // Two cells: a 500-wide cell for the section number and a cell ending at 15000. Every
            // table in this file ends at 15000, so the stacked tables line up edge to edge.
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
               ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The \cf13 ... \cf0 RTF codes switch the text to colour-table entry 13 and back to
            // the default colour, so only the number and the title are coloured.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", @"\cf13 11. \cf0", "\\B", "\\L", "\\B", @"\cf13 Input Tax Credit Reversal / Reclaim \cf0" );
            mrtf.EndTable();
            mrtf.NewParaGraph();

          
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // The third header cell spans 10000 to 15000. The next table splits that span into
            // four equal 1250 steps (11250, 12500, 13750, 15000), one per tax head under "Amount
            // of ITC".
            rtfFunc.DefineArray(ref colwidth, 6000, 10000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
               ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Description for reversal of ITC", "To be added to or reduced ", "Amount of ITC" );
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // Columns 3 to 6 are the four tax-head cells that sit under the merged "Amount"
            // header. The value persists in the shared field until it is set back to 0 before the
            // column-number row.
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5, 6);
            rtfFunc.DefineArray(ref colwidth, 6000, 10000, 11250, 12500, 13750, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
              ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", " from output liability", "Integrated tax", "Central Tax", "State/UT Tax", "CESS");

            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            // colwidth is not redefined here, so the column-number row reuses the six edges set
            // for the sub-header and stays aligned with it.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
              ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)";
            z2 = "(2)";
            z3 = "(3)";
            z4 = "(4)";
            z5 = "(5)";
            z6 = "(6)";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
            mrtf.EndTable();
           
            // Clears the "(1)" to "(6)" labels so they cannot leak into the part A caption, which
            // uses only z1.
            z1 = z2 = z3 = z4 = z5 = z6 = "";
            z1 = "A. Information for the current tax period";
            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
              ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L",z1);

            mrtf.EndTable();

            z1 = z2 = z3 = z4 = z5 = z6 = "";
            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            // Restores the six data columns after the single 15000-wide caption cell.
            // TopLineDisplay is still 0 from the column-number row.
            rtfFunc.DefineArray(ref colwidth, 6000, 10000, 11250, 12500, 13750, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
              ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Adds the data rows into the table opened just above. That table is closed only after
            // FunFillPoint11 returns.
            FunFillPoint11(mrtf);

            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
            ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // An empty full-width row separates part A from part B.
            rtfFunc.PrintInTable(ref mrtf, "\\C","");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
            ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "B. Amendment of information furnished in Table No 11 at S. No A in an earlier return");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            // The first cell ends at 6000. It is followed by eight narrow 500-wide cells up to
            // 10000 and then the four 1250-wide tax-head cells.
            rtfFunc.DefineArray(ref colwidth, 6000, 6500, 7000, 7500, 8000, 8500, 9000, 9500, 10000, 11250, 12500, 13750, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
            ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Amendment is in respect of information furnished in the Month", "", "", "", "", "", "", "", "", "", "", "", "", "");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 6000, 10000, 11250, 12500, 13750, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
            ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Specify the information you wish to amend (Dropdown)", "", "", "", "", "");

            mrtf.EndTable();
            mrtf.EndTable();

            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Emits one row per row of the Tblitc_rvsl table, in table order. The table must exist in
        /// data, because its Rows are read directly with no null check.
        /// </summary>
        void FunFillPoint11(RTF mrtf)
        {

            foreach (DataRow dr in data.Tables["Tblitc_rvsl"].Rows)
            {

                // Resets every cell text so that no value from the previous row or from the header
                // can carry over.
                z1 = z2 = z3 = z4 = z5 = z6 = "";

                z1 = dr["mstr_des"].ToString();
                z2 = dr["eff_liability"].ToString();
                // The four tax amounts go through ConvertToNum before printing. The description
                // and the add/reduce flag are printed as stored.
                z3 = ConvertToNum(dr["igst"]).ToString();
                z4 = ConvertToNum(dr["cgst"]).ToString();
                z5 = ConvertToNum(dr["sgst"]).ToString();
                z6 = ConvertToNum(dr["cess"]).ToString();

                // The description, the add/reduce flag and the four amounts are given the \L, \C
                // and \R markers in turn, so the amounts share one alignment.
                rtfFunc.PrintInTable(ref mrtf,
                    "\\L", z1,
                    "\\C", z2,
                    "\\R", z3, z4, z5, z6);
            }
        }

        /// <summary>
        /// Lays out table 12 like table 11 but without parts A and B. The column-number row and the
        /// data rows share one table, which stays open from AddTable until after FunFillPoint12.
        /// The tbl argument is not read.
        /// </summary>
        private void PrintPoint12(RTF mrtf, DataTable tbl)
        {

            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
               ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", @"\cf13 12. \cf0", "\\B", "\\L", "\\B", @"\cf13 Addition and reduction of amount in output tax for mismatch and other reasons \cf0");
            mrtf.EndTable();
            mrtf.NewParaGraph();

           
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 6000, 10000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
               ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Description", "Add to or reduce ", "Amount");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // As in table 11, columns 3 to 6 are the four tax-head cells below the "Amount"
            // header. The field is reset to 0 before the next table.
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5, 6);
            rtfFunc.DefineArray(ref colwidth, 6000, 10000, 11250, 12500, 13750, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
              ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "from output liability", "Integrated tax", "Central Tax", "State/UT Tax", "CESS");

            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
              ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)";
            z2 = "(2)";
            z3 = "(3)";
            z4 = "(4)";
            z5 = "(5)";
            z6 = "(6)";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6);
            // Clears the column-number labels before FunFillPoint12 writes into the same shared
            // fields.
            z1 = z2 = z3 = z4 = z5 = z6 = "";
            FunFillPoint12(mrtf);
            mrtf.EndTable();

            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Writes the body rows of table 12 from TblMisMatch, which is read from column mst_des
        /// instead of the mstr_des used by table 11.
        /// </summary>
        void FunFillPoint12(RTF mrtf)
        {
            DataTable dtMisMatch = data.Tables["TblMisMatch"];
            // When TblMisMatch is absent, one blank row is printed so the open table still gets a
            // body row. When it is present but has no rows, no body row is printed.
            if (dtMisMatch == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = "";
                rtfFunc.PrintInTable(ref mrtf,
                    "\\L", z1,
                    "\\C", z2,
                    "\\R", z3, z4, z5, z6);
            }
            else
            {

                foreach (DataRow dr in data.Tables["TblMisMatch"].Rows)
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = "";

                    z1 = dr["mst_des"].ToString();
                    z2 = dr["eff_liability"].ToString();
                    z3 = ConvertToNum(dr["igst"]).ToString();
                    z4 = ConvertToNum(dr["cgst"]).ToString();
                    z5 = ConvertToNum(dr["sgst"]).ToString();
                    z6 = ConvertToNum(dr["cess"]).ToString();

                    rtfFunc.PrintInTable(ref mrtf,
                        "\\L", z1,
                        "\\C", z2,
                        "\\R", z3, z4, z5, z6);
                }
            }
        }

        /// <summary>
        /// Builds table 13, the HSN summary. It uses an eleven-column body under an eight-column
        /// header, and FunFillPoint13 fills the body and adds the Total row. The tbl argument is
        /// not read.
        /// </summary>
        private void PrintPoint13(RTF mrtf, DataTable tbl)
        {

            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
               ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", @"\cf13 13. \cf0", "\\B", "\\L", "\\B", @"\cf13 HSN summary of inward supplies \cf0" );
            mrtf.EndTable();
            mrtf.NewParaGraph();


            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // The eighth header cell, "Amount", spans 10000 to 15000. The next table splits it
            // into four 1250-wide tax columns, which gives 11 columns in all.
            rtfFunc.DefineArray(ref colwidth, 1000, 2500, 4000, 5500, 7000, 8500, 10000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
               ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Sr. No.","HSN","Description ","UQC","Total ","Total ","Total ", "Amount" );
            mrtf.EndTable();

            LeftBorder = RightBorder =  true;
            BottomBorder = TopBorder = false;
            // Columns 8 to 11 are the tax-head cells under "Amount". Columns 5 to 7 pair each
            // "Total" header with Quantity, Value and Taxable Value.
            rtfFunc.DefineArray(ref TopLineDisplay, 8, 9, 10, 11);
            rtfFunc.DefineArray(ref colwidth, 1000, 2500, 4000, 5500, 7000, 8500, 10000, 11250, 12500, 13750, 15000);  
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
              ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
           rtfFunc.PrintInTable(ref mrtf, "\\C","","","(Optional if HSN is furnished)","","Quantity","Value","Taxable Value" ,"Integrated Tax","Central Tax","State/UT Tax","CESS");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
              ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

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
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
            // Clears all eleven labels before FunFillPoint13 reuses the same shared fields for
            // data.
            z1 = z2 = z3 = z4 = z5 = z6 =z7=z8=z9=z10=z11= "";
            FunFillPoint13(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints one numbered row per Tblhsnsum row while summing quantity, value, taxable value
        /// and the four tax amounts. It then prints a bold Total row. Tblhsnsum must exist, because
        /// its Rows are read without a null check.
        /// </summary>
        void FunFillPoint13(RTF mrtf)
        {

            // Every accumulator is reset here, including dQty, which is added to below and printed
            // in the Total row.
            dNetVal = dSalesReturn = dCessAmt_ITC = dsamt_ITC = dcamt_ITC = diamt_ITC = dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;
            dQty = 0;

            DataTable Tblhsnsum = data.Tables["Tblhsnsum"];
            // The serial number starts at 1 and rises by one per printed row, so it follows table
            // order and not any value in the data.
            int SrNo = 1;

            foreach (DataRow dr in Tblhsnsum.Rows)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 =  "";
                z1 = SrNo.ToString();
                z2 = dr["hsn_sc"].ToString();
                z3 = dr["desc"].ToString();
                z4 = dr["ItemUnit"].ToString();
                z5 = ConvertToNum(dr["qty"]).ToString();
                z6 = ConvertToNum(dr["val"]).ToString();

                z7 = ConvertToNum(dr["txval"]).ToString();
                z8 = ConvertToNum(dr["iamt"]).ToString();
                z9 = ConvertToNum(dr["camt"]).ToString();
                z10 = ConvertToNum(dr["samt"]).ToString();
                z11 = ConvertToNum(dr["CessAmt"]).ToString();

                // Each total is summed from the string just printed, parsed back to double, with
                // an empty string counted as 0. For example, quantities 2 and 3.5 give dQty 5.5,
                // which the Total row prints as "5.50".
                dQty += Convert.ToDouble(z5 == "" ? "0" : z5);
                dval += Convert.ToDouble(z6 == "" ? "0" : z6);

                dtxval += Convert.ToDouble(z7 == "" ? "0" : z7);
                diamt += Convert.ToDouble(z8 == "" ? "0" : z8);
                dcamt += Convert.ToDouble(z9 == "" ? "0" : z9);
                dsamt += Convert.ToDouble(z10 == "" ? "0" : z10);
                dCessAmt += Convert.ToDouble(z11 == "" ? "0" : z11);

                    // The serial number and HSN use the \C marker, the description \L, and the
                    // unit and all amounts \R.
                    rtfFunc.PrintInTable(ref mrtf,
                  "\\C", z1, z2,
                "\\L", z3,
                "\\R", z4, z5, z6, z7, z8, z9, z10, z11);

                SrNo = SrNo + 1;
            }
            // The Total row is printed only when some accumulator is non-zero. With no rows, or
            // with rows whose amounts are all zero, the table ends after the column-number row.
            if ((dval != 0) || (dtxval != 0) || (diamt != 0) || (dcamt != 0) || (dsamt != 0) || (dCessAmt != 0) || (diamt_ITC != 0) || (dcamt_ITC != 0) || (dsamt_ITC != 0) || (dCessAmt_ITC != 0)||(dQty!=0))
            {

                // Clears z12 to z21 as well as the eleven cells used here. Only z1 and z5 to z11
                // receive values, so the HSN, description and unit cells of the Total row stay
                // blank.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                z1 = "Total";
                // The format "0.00" always shows two decimals with no grouping, so 1234.5 prints
                // as "1234.50".
                z5 = dQty.ToString("0.00");
                z6 = dval.ToString("0.00");
                z7 = dtxval.ToString("0.00");
                z8 = diamt.ToString("0.00");
                z9 = dcamt.ToString("0.00");
                z10 = dsamt.ToString("0.00");
                z11 = dCessAmt.ToString("0.00");
                // Each cell is preceded by \B, so the whole Total row is set in bold.
                rtfFunc.PrintInTable(ref mrtf,
                        "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7, "\\B", z8, "\\B", z9, "\\B", z10, "\\B", z11);
            }

        }

        /// <summary>
        /// Writes the bold verification heading and affirmation text, then a borderless four-column
        /// table that pairs the labels with place, date, signatory name and designation. The tbl
        /// argument is not read.
        /// </summary>
        private void PrintDeclaration(RTF mrtf, DataTable tbl)
        {
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontsize = "10";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // Font size, bold and alignment are set again before the second paragraph, even though
            // the values are the same as for the heading.
            mrtf.Alignment("L");
            TypeText = "Verification (by authorized signatory)" ;
            mrtf.TypeText(ref TypeText);

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontsize = "10";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            mrtf.Alignment("L");
            TypeText = "I hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my knowledge and belief and nothing has been concealed therefrom";
            mrtf.TypeText(ref TypeText);

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            // Column edges 1000, 7000, 10000 and 15000 give a short label cell, a wide value cell,
            // then the signatory label and its value.
            rtfFunc.DefineArray(ref colwidth, 1000, 7000, 10000, 15000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
               ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // These locals hide the shared z fields, so the declaration does not overwrite them.
            // The signatory details come from the first row of the first table in data, so that
            // table must have at least one row.
            string z1 = data.Tables[0].Rows[0]["AuthSignatury"].ToString() == "" ? "………………………………" : data.Tables[0].Rows[0]["AuthSignatury"].ToString();
            string z2 = data.Tables[0].Rows[0]["AuthDesig"].ToString() == "" ? "………………………………" : data.Tables[0].Rows[0]["AuthDesig"].ToString();
            // The place and date ternaries return an empty string for an empty value and the
            // stored text otherwise. Unlike the name and designation, they get no dotted
            // placeholder.
            string z3 = data.Tables[0].Rows[0]["ReturnPlace"].ToString() == "" ? "" : data.Tables[0].Rows[0]["ReturnPlace"].ToString();
            // The return date is read from the first row of dtOtherDetails, which must exist and
            // hold at least one row.
            string z4 = data.Tables["dtOtherDetails"].Rows[0]["ReturnDate"].ToString() == "" ? "" : data.Tables["dtOtherDetails"].Rows[0]["ReturnDate"].ToString();
            // The first row prints a dotted signature line under the "Signatures" label. The place
            // and date cells to its left are left empty.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "Signatures", "………………………………");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Place :", z3, "Name of Authorized Signatory", z1);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Date :", z4, "Designation /Status", z2);
            mrtf.EndTable();

            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Returns the text found in d under the row's eligibilitytype, trimmed and upper-cased, so
        /// " ip " is looked up as "IP".
        /// </summary>
        string retEligibility(DataRow dr)
        {
            string retVal = "";
            try
            {
                retVal = d[dr["eligibilitytype"].ToString().Trim().ToUpper()].ToString();
            }
            catch
            {
                retVal = "";
            }
            return retVal;
        }

    }
}
