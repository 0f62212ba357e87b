/*
 * Renders two report sections into an RTF document: section 6.5 on exports and section 6.6 on
 * revisions from an earlier tax period. Each block runs mrtf and rtfFunc through the same cycle:
 * set the font, set the border flags, fill colwidth, call AddTable, print rows, then call
 * EndTable. All figures come from the shared dtSoft_data table. Rows are picked by setting its
 * DefaultView.RowFilter on detail_type, ty and other columns, then copying the view with ToTable.
 * The scratch fields z1 to z21, dt, dtState, colwidth and the font and border fields belong to the
 * whole partial class, so each block resets the ones it prints before filling them.
 */
using System;
using System.Linq;
using System.Data;
using NativeExcel;
using System.Web.UI.WebControls;
using HtmlAgilityPack;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Web;
using RTFDoc;
using System.Web.Hosting;
using GSTRJson;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;



namespace GstReporting
{
    public partial class ClsGSTR3
    {
        /// <summary>
        /// Prints the 6.5 heading and a six-column header, then a Goods sub-block and a Services
        /// sub-block. Each sub-block has a 'Without payment of GST' group (ex_tp EXPWOP) followed
        /// by a 'With Payment of GST' group (EXPWP). A group prints one row per matching
        /// osup.exp.exp_det record, or one row with the label and blank amounts when nothing
        /// matches. On return the border flags are left true and the last RowFilter stays on
        /// dtSoft_data's default view.
        /// </summary>
        private void PrintPoint6_5(RTF mrtf, System.Data.DataTable tbl)
        {

            // The heading uses 10 point, not bold; the bordered tables below switch to 9 point
            // before they are opened.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // The heading is a borderless table, so the section number, title and source note sit
            // in columns without grid lines.
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            // The widths rise to 15000, which every table in this file ends on. The first value
            // gives a narrow column for the section number; the other two take the title and the
            // note.
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 12000, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Three text entries fill the three columns: section number, title and source note.
            // The backslash entries are not counted among them.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "6.5", "\\B", "\\L", "\\B", "Exports (including deemed exports)", "(Auto populated from GSTR-1)" });


            // Two empty entries push the figures note into the third column, under the source
            // note.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "", "", "\\R", "(figures in Rs)" });

            mrtf.EndTable();

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // Borders are switched on for the header and data grids and stay on for every later
            // table in this method.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;

            // Six equal steps of 2500, one column per header label printed next.
            rtfFunc.DefineArray(ref colwidth, new object[] { 2500, 5000, 7500, 10000, 12500, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The six labels match the six widths, so the grid's header row is complete in one
            // call.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "Rate of Tax" + System.Environment.NewLine + "(Rate wise-Including Nil, exempt and Non GST)", "Value", "IGST", "CGST", "SGST", "CESS" });

            // Sets the column numbering labels. Only z1 to z6 reach the page here, because this
            // grid has six columns.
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
            z18 = z19 = z20 = z21 = "";


            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5, z6 });


            mrtf.EndTable();


            // A single full-width column puts the Goods caption on its own row between the header
            // grid and the data rows.
            rtfFunc.DefineArray(ref colwidth, new object[] { 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Clears every scratch cell so that no numbering label from the header carries into
            // the caption or the data rows.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            z1 = "Goods";


            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "\\B", z1 });

            mrtf.EndTable();

            // Reopens the six-column grid with the same widths as the header, so data cells line
            // up under their labels.
            rtfFunc.DefineArray(ref colwidth, new object[] { 2500, 5000, 7500, 10000, 12500, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The label stays in z1 for every row of the group, so each matching record repeats it
            // in the first column.
            z1 = "Without payment of GST";
            // The amounts are blanked first, so the fallback row prints empty cells rather than
            // values left by earlier code.
            z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";


            dt = null;
            // Selects goods export records without tax payment. ToTable copies the matching rows
            // into dt, so later changes to the shared view's filter do not alter dt.
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.exp.exp_det' and ty='G' and ex_tp='EXPWOP'";
            dt = dtSoft_data.DefaultView.ToTable();

            // ToTable returns a table that may be empty. The row count chooses between one row per
            // record and a single row with blank amounts.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // A DBNull field converts to an empty string, so a missing amount prints as a
                    // blank cell rather than zero.
                    z2 = dt.Rows[i]["txval"].ToString();
                    z3 = dt.Rows[i]["iamt"].ToString();
                    z4 = dt.Rows[i]["camt"].ToString();
                    z5 = dt.Rows[i]["samt"].ToString();
                    z6 = dt.Rows[i]["cess"].ToString();

                    // Example: two EXPWOP goods records give two rows, both labelled 'Without
                    // payment of GST', each with its own taxable value and tax amounts.
                    rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, "\\R", z2, z3, z4, z5, z6 });
                }
            }
            else
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, "\\R", z2, z3, z4, z5, z6 });


            // The label changes while the grid stays open, so both groups share one goods table.
            z1 = "With Payment of GST";
            // Only z2 to z6 need blanking, because no cell past z6 is printed in this six-column
            // grid.
            z2 = z3 = z4 = z5 = z6 = "";
            dt = null;
            // Same selection as above but for export with payment (EXPWP); it replaces the earlier
            // filter on the shared view.
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.exp.exp_det' and ty='G' and ex_tp='EXPWP'";
            dt = dtSoft_data.DefaultView.ToTable();

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z2 = dt.Rows[i]["txval"].ToString();
                    z3 = dt.Rows[i]["iamt"].ToString();
                    z4 = dt.Rows[i]["camt"].ToString();
                    z5 = dt.Rows[i]["samt"].ToString();
                    z6 = dt.Rows[i]["cess"].ToString();

                    rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, "\\R", z2, z3, z4, z5, z6 });
                }
            }
            else
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, "\\R", z2, z3, z4, z5, z6 });


            // Closes the goods grid before the Services caption, which needs a one-column table.
            mrtf.EndTable();


            // The Services caption row is built the same way as the Goods caption.
            rtfFunc.DefineArray(ref colwidth, new object[] { 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            z1 = "Services";


            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "\\B", z1 });

            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, new object[] { 2500, 5000, 7500, 10000, 12500, 15000 });
            // Reopens the six-column grid for the services data rows.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "Without payment of GST";
            // Clears the amounts so that goods values in z2 to z6 cannot reach the services
            // fallback row.
            z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            dt = null;
            // Selects service exports (ty 'S') without tax payment.
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.exp.exp_det' and ty='S' and ex_tp='EXPWOP'";
            dt = dtSoft_data.DefaultView.ToTable();

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z2 = dt.Rows[i]["txval"].ToString();
                    z3 = dt.Rows[i]["iamt"].ToString();
                    z4 = dt.Rows[i]["camt"].ToString();
                    z5 = dt.Rows[i]["samt"].ToString();
                    z6 = dt.Rows[i]["cess"].ToString();

                    rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, "\\R", z2, z3, z4, z5, z6 });
                }
            }
            else
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, "\\R", z2, z3, z4, z5, z6 });



            z1 = "With Payment of GST";
            // Blanks the amounts again so a missing EXPWP services group prints empty cells, not
            // the last EXPWOP record's figures.
            z2 = z3 = z4 = z5 = z6 = "";
            dt = null;
            // Services with payment is the last filter set in this method, and it is still on the
            // view when the method returns.
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.exp.exp_det' and ty='S' and ex_tp='EXPWP'";
            dt = dtSoft_data.DefaultView.ToTable();

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z2 = dt.Rows[i]["txval"].ToString();
                    z3 = dt.Rows[i]["iamt"].ToString();
                    z4 = dt.Rows[i]["camt"].ToString();
                    z5 = dt.Rows[i]["samt"].ToString();
                    z6 = dt.Rows[i]["cess"].ToString();

                    rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, "\\R", z2, z3, z4, z5, z6 });
                }
            }
            else
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, "\\R", z2, z3, z4, z5, z6 });



            // Closes the services grid and starts a new paragraph so the next section does not run
            // into this table.
            mrtf.EndTable();
            mrtf.NewParaGraph();

        }


        /// <summary>
        /// Prints the 6.6 heading and an eight-column grid of revised documents, split into Goods
        /// and Services sub-blocks. In each sub-block, osup.revsup.dt rows are grouped by state.
        /// The distinct state code and name pairs are read first, and then each state's rows are
        /// printed in view order. When no state matches, one blank row is printed instead.
        /// </summary>
        private void PrintPoint6_6(RTF mrtf, System.Data.DataTable tbl)
        {

            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            // Two columns: a narrow one for the section number, and a wide one for the long title
            // and the note lines.
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The title is long, so it wraps inside the wide second column instead of taking a
            // third one.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "6.6", "\\B", "\\L", "\\B", "Revision of supply invoices/Credit notes/Debit notes and others pertaining to previous tax period (including post sales discounts or any clerical/other errors)" });

            // An empty first cell keeps each note line in the title column.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "", "\\R", "(Auto populated from GSTR-1)" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "", "\\R", "(figures in Rs)" });

            mrtf.EndTable();

            mrtf.NewParaGraph();
            // The grid below uses 9 point, as in section 6.5.
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            LeftBorder = RightBorder = TopBorder = BottomBorder = true;

            // Eight columns to match the eight header labels: month, state, document type,
            // differential value and four tax amounts.
            rtfFunc.DefineArray(ref colwidth, new object[] { 1500, 3500, 5000, 7000, 9000, 11000, 13000, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "Month", "State", "Document type (Invoice/Debit note/Credit note)", "Differential Value (Plus or Minus)", "IGST", "CGST", "SGST", "CESS" });


            // Sets the numbering labels. This grid prints z1 to z8, two more than section 6.5.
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
            z18 = z19 = z20 = z21 = "";


            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5, z6, z7, z8 });


            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, new object[] { 15000 });
            // A full-width single column holds the Goods caption on its own row.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            z1 = "Goods";


            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "\\B", z1 });

            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, new object[] { 1500, 3500, 5000, 7000, 9000, 11000, 13000, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Blanking every cell here also makes the fallback row below, printed when no goods
            // state exists, entirely empty.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";


            dtState = null;
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.revsup.dt' and ty='G'";
            // ToTable(true, ...) keeps one row per distinct state_cd and state_nm pair. This gives
            // the list of state groups to print in turn.
            dtState = dtSoft_data.DefaultView.ToTable(true, new string[] { "state_cd", "state_nm" });
            if (dtState != null && dtState.Rows.Count > 0)
            {
                for (int k = 0; k < dtState.Rows.Count; k++)
                {
                    dt = null;
                    // Single quotes in the code are doubled, as the DataView filter syntax needs.
                    // A code O'K becomes the literal 'O''K', so the filter string stays well
                    // formed.
                    dtSoft_data.DefaultView.RowFilter = "detail_type='osup.revsup.dt' and ty='G' and state_cd='" + dtState.Rows[k]["state_cd"].ToString().Replace("'", "''") + "'";
                    dt = dtSoft_data.DefaultView.ToTable();

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            z1 = dt.Rows[i]["mon"].ToString();
                            // The state name appears only on the first row of each state's group.
                            // For example, three rows for one state show the name once and leave
                            // two state cells blank.
                            if (i == 0)
                                z2 = dt.Rows[i]["state_nm"].ToString();
                            else
                                z2 = "";
                            // Upper-casing makes the match ignore case, so 'cn' also maps to
                            // Credit Notes. Any other code leaves the document type cell blank.
                            switch (dt.Rows[i]["docty"].ToString().ToUpper())
                            {
                                case "INV":
                                    z3 = "Invoices";
                                    break;
                                case "CN":
                                    z3 = "Credit Notes";
                                    break;
                                case "DN":
                                    z3 = "Debit Notes";
                                    break;
                                default:
                                    z3 = "";
                                    break;
                            }
                            // The differential value comes from the val column, not txval as in
                            // section 6.5.
                            z4 = dt.Rows[i]["val"].ToString();
                            z5 = dt.Rows[i]["iamt"].ToString();
                            z6 = dt.Rows[i]["camt"].ToString();
                            z7 = dt.Rows[i]["samt"].ToString();
                            z8 = dt.Rows[i]["cess"].ToString();

                            // Data rows are printed with the \C marker, while the empty fallback
                            // row below uses \L.
                            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5, z6, z7, z8 });
                        }

                    }
                }

            }
            else
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, z2, z3, z4, z5, z6, z7, z8 });

            // Closes the goods grid, so the Services caption can open its own one-column table.
            mrtf.EndTable();



            rtfFunc.DefineArray(ref colwidth, new object[] { 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Clears the last goods row's values from the scratch cells before the services
            // caption is set.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            z1 = "Services";


            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "\\B", z1 });

            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, new object[] { 1500, 3500, 5000, 7000, 9000, 11000, 13000, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Blanks all cells again, so the services fallback row cannot show the last goods row.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            dtState = null;
            // Same grouping as for goods, but restricted to services (ty 'S').
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.revsup.dt' and ty='S'";
            dtState = dtSoft_data.DefaultView.ToTable(true, new string[] { "state_cd", "state_nm" });

            if (dtState != null && dtState.Rows.Count > 0)
            {
                for (int k = 0; k < dtState.Rows.Count; k++)
                {
                    dt = null;
                    // The state code is escaped the same way as in the goods loop.
                    dtSoft_data.DefaultView.RowFilter = "detail_type='osup.revsup.dt' and ty='S' and state_cd='" + dtState.Rows[k]["state_cd"].ToString().Replace("'", "''") + "'";
                    dt = dtSoft_data.DefaultView.ToTable();

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            z1 = dt.Rows[i]["mon"].ToString();
                            // As above, only the first row of each state's group shows the state
                            // name.
                            if (i == 0)
                                z2 = dt.Rows[i]["state_nm"].ToString();
                            else
                                z2 = "";
                            switch (dt.Rows[i]["docty"].ToString().ToUpper())
                            {
                                case "INV":
                                    z3 = "Invoices";
                                    break;
                                case "CN":
                                    z3 = "Credit Notes";
                                    break;
                                case "DN":
                                    z3 = "Debit Notes";
                                    break;
                                default:
                                    z3 = "";
                                    break;
                            }
                            z4 = dt.Rows[i]["val"].ToString();
                            z5 = dt.Rows[i]["iamt"].ToString();
                            z6 = dt.Rows[i]["camt"].ToString();
                            z7 = dt.Rows[i]["samt"].ToString();
                            z8 = dt.Rows[i]["cess"].ToString();

                            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5, z6, z7, z8 });
                        }

                    }
                }
            }
            else
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, z2, z3, z4, z5, z6, z7, z8 });
            // Closes the services grid and ends with a new paragraph. The border flags stay true
            // and the services filter stays on the view for whatever prints next.
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
    }
}
