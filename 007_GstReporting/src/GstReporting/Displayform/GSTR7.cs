/*
 * Renders a GSTR-7 return as an RTF document. The deductor's particulars come from the "Info"
 * table of the supplied DataSet, and the deduction rows come from the "tds" and "tdsa" tables.
 * PrintRTF writes the title block, the year and month grids, the GSTIN and the names, then calls
 * PrintPt for the numbered tables 3 to 8, and finally writes the verification text and the
 * signature block. Every table is drawn the same way: inherited static layout fields (column
 * positions, border flags, line lists, font size and weight) are set, AddTable opens a table with
 * them, PrintInTable writes rows, and EndTable closes it. Those fields persist from one table to
 * the next, so each block sets only what differs from the block before it, and reordering blocks
 * changes how later tables look.
 */
using System;
using System.Data;
using GSTExtLib;
using RTFDoc;

namespace GstReporting.Displayform
{
    /// <summary>
    /// Declares no fields of its own. The static methods below read and write layout state such as
    /// colwidth, the border flags, fontsize and fontbold without any instance, so that state lives
    /// in static members inherited from Displaycomman and outlasts a single call.
    /// </summary>
    public class GSTR7 : Displaycomman
    {
        
        ////////////////////////////////////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////////////////////////
        //         GSTR7                   /////////// RTF Printing                    ////
        ////////////////////////////////////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////////////////////////
        public static void PrintRTF(RTF mrtf, DataSet ds, int fyear, string period)
        {
            // PrintRTF starts here. prfonttype and aname are scratch strings passed by ref to the
            // RTF calls; each is reused for successive pieces of text and holds no lasting value.
            string prfonttype = "";
            string aname = "";

          
                // Must be set before PageSettings, which receives it by reference together with
                // the inherited margin, first-page and printer settings, none of which this method
                // changes.
                pageorientation = 1;

            // Left alignment is in force when the file name is added and the page is set up.
            // Centring starts only with the title lines below.
            mrtf.Alignment("L");
            prfonttype = "GSTR7.rtf"; mrtf.Add(ref prfonttype);
            mrtf.PageSettings(ref pageorientation, ref  LeftMargin, ref  RightMargin, ref  TopMargin, ref  BotMargin, ref  FirstPage, ref  col136printer, ref  samefontforwhole, ref  shirnk);
            // Centre alignment covers the three title lines. Each line sets bold and size before
            // TypeText because font state carries over from whatever was written last.
            mrtf.Alignment("C"); mrtf.NewParaGraph(); 
            // Sets size "10" regular before the empty paragraph, so the spacing above the title
            // does not take a size left in the shared fields from an earlier call.
            fontsize = "10"; fontbold = false; mrtf.FontBold(ref  fontbold); mrtf.FontSize(ref  fontsize, ref  fb); mrtf.NewParaGraph();
            aname = "Form GSTR-7"; fontsize = "16"; fontbold = true; mrtf.FontBold(ref  fontbold); mrtf.FontSize(ref  fontsize, ref  fb); mrtf.TypeText(ref aname); mrtf.NewParaGraph();
            // The rule reference is a smaller, non-bold line between the form name and the return
            // heading.
            aname = "[See Rule 66(1)]"; fontsize = "11"; fontbold = false; mrtf.FontBold(ref  fontbold); mrtf.FontSize(ref  fontsize, ref  fb); mrtf.TypeText(ref aname); mrtf.NewParaGraph();
            // Empty paragraphs before and after separate the heading from the title lines and from
            // the year grid.
            mrtf.NewParaGraph(); fontsize = "16"; fontbold = true; mrtf.FontSize(ref fontsize, ref fb); aname = "Return for Tax Deducted at Source"; mrtf.TypeText(ref aname); mrtf.NewParaGraph(); mrtf.NewParaGraph();
            // Returns to left-aligned size "10" regular text for the grids. Both FontSize and
            // FontBold are called, so neither setting carries over from the heading.
            mrtf.Alignment("L"); fontbold = false; fontsize = "10"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);

            // The year is moved forward for period values 1 to 3 and for 24. For example, fyear
            // 2017 with period "2" prints 2018, while period "7" keeps 2017. Convert.ToInt32
            // throws FormatException for non-numeric text, and returns 0 for null, which also
            // increments the year.
            if (System.Convert.ToInt32(period) <= 3 || System.Convert.ToInt32(period) == 24)
                fyear++;

            // The year is split into characters, one per grid cell. The indexes 0 to 3 used below
            // need at least four digits, and any fifth character would not be printed. Borders are
            // switched off for all three header grids.
            char[] iyear = fyear.ToString().ToCharArray(); bool abc = false; BottomBorder = abc; TopBorder = abc; RightBorder = abc; LeftBorder = abc;
            // Six rising positions ending at 16000, as every table in this file does, give six
            // columns: a blank cell to 12000, the "Year" label to 14000, then four digit cells 500
            // apart.
            rtfFunc.DefineArray(ref colwidth, 12000, 14000, 14500, 15000, 15500, 16000);
            // Lists columns 2 to 6, the label and the four digit cells, and leaves the blank first
            // column out.
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 6);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            // Every layout field is passed by reference. Those this file never sets, such as
            // MergeCols1, ColumnHeight or CellAlignment, keep whatever values the shared fields
            // already hold.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The values after the leading marker follow column order: the blank cell, the label,
            // then the four year characters from the array above.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "Year", iyear[0], iyear[1], iyear[2], iyear[3]);
            // Each grid is closed before the next is defined, so the year, month and spacer grids
            // are separate tables, each with its own column positions.
            mrtf.EndTable();

            // Three columns for the month row. TopLineDisplay 2 and 3 name the label and
            // month-name cells, following the same pattern as the year grid.
            rtfFunc.DefineArray(ref colwidth, 12000, 14000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The month name is produced by getmonthname from the same period number that decided
            // the year adjustment above.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "Month", getmonthname(System.Convert.ToInt32(period)));
            mrtf.EndTable();

            // The spacer table keeps the month table's three column positions and top-line list.
            // Only the remove lists change, now naming all three columns, and its single row is
            // blank.
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            // Only the first row of "Info" is read. An empty table throws IndexOutOfRangeException
            // here, and a missing "Info" table makes the name lookup return null, which then
            // throws NullReferenceException.
            DataRow dr = ds.Tables["Info"].Rows[0];

            // Borders are turned on for the particulars grid. The GSTIN text is split into
            // characters so that each one goes into its own cell.
            char[] ch = dr["GSTIN"].ToString().ToCharArray(); bool abc1 = true; BottomBorder = abc1; TopBorder = abc1; RightBorder = abc1; LeftBorder = abc1;
            // All three line lists are reset to a lone 0, so none of the header grids' column
            // choices carry into this bordered grid.
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            // Eighteen columns: serial number to 500, sub-item to 1000, label to 11500, then
            // fifteen cells 300 wide from 11800 to 16000, one per GSTIN character.
            rtfFunc.DefineArray(ref colwidth, 500, 1000, 11500, 11800, 12100, 12400, 12700, 13000, 13300, 13600, 13900, 14200, 14500, 14800, 15100, 15400, 15700, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Exactly the first fifteen characters are printed, so longer text is cut off. Shorter
            // text leaves all fifteen cells blank rather than partly filled, which also avoids
            // indexing past the end of the array.
            if (ch.Length >= 15)
                rtfFunc.PrintInTable(ref mrtf, "\\L", "1.", "", "GSTIN", ch[0], ch[1], ch[2], ch[3], ch[4], ch[5], ch[6], ch[7], ch[8], ch[9], ch[10], ch[11], ch[12], ch[13], ch[14]);
            else
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", "1.", "", "GSTIN", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            }
            mrtf.EndTable();
            // Uses the same serial, sub-item and label positions as the GSTIN grid, with one wide
            // value column from 11500 to 16000, so items 2(a) and 2(b) line up under item 1. The
            // line lists set for the GSTIN grid are reused unchanged.
            rtfFunc.DefineArray(ref colwidth, 500, 1000, 11500, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // ToString on a DBNull field gives an empty string, so a missing name prints as a
            // blank cell. A column name absent from the table throws ArgumentException.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "2.", "(a)", "Legal name of the Deductor", dr["LegalName"].ToString());
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "(b)", "Trade name, if any", dr["TradeName"].ToString());
            mrtf.EndTable();
            
            // Tables 3 to 8 are written between the particulars and the verification. PrintPt
            // leaves size "9" regular text and all four borders on from its last table, so the
            // verification heading below sets size and bold again.
            PrintPt(mrtf, ds, fyear, period);

            // The heading and the declaration are fixed text, not read from the DataSet. The three
            // paragraph breaks after them leave space before the signature block.
            fontsize = "12"; fontbold = true; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold); mrtf.Alignment("L"); aname = "Verification"; mrtf.TypeText(ref aname); mrtf.NewParaGraph();
            fontbold = false; mrtf.FontBold(ref fontbold);
            aname = "I hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my knowledge and belief and nothing has been concealed therefrom.";
            mrtf.TypeText(ref aname); mrtf.NewParaGraph(); mrtf.NewParaGraph(); mrtf.NewParaGraph();

            // Borders are turned off and all four columns are named in the remove lists for the
            // signature block. TopLineDisplay goes back to 0, so no column gets a top line.
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            // Four columns: a caption cell to 1000, the place or date value to 7500, the signatory
            // caption to 11000, and its value to 16000.
            rtfFunc.DefineArray(ref colwidth, 1000, 7500, 11000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3, 4);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3, 4);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Read into locals so each value can be placed in the row that pairs it with its
            // caption. A DBNull field prints as blank text.
            string Sign = dr["AuthSignatury"].ToString();
            string Authdesig = dr["AuthDesig"].ToString();
            string place = dr["ReturnPlace"].ToString();
            string date = dr["ReturnDate"].ToString();
            // Marker strings such as "\\L" and "\\B" are mixed in among the cell values. This
            // first row leaves the cell after "Signature of Authorized Signatory" empty.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\L", "\\B", "", "\\L", "Signature of Authorized Signatory ", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Place:", "\\L", "\\B", place, "\\L", "Name of Authorized Signatory", Sign);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Date:", "\\B", date, "\\L", "Designation /Status", Authdesig);
            mrtf.EndTable(); mrtf.NewParaGraph();

            // For the closing row only BottomBorder is on, so the single full-width cell gets a
            // line under it and no other borders.
            bool abcd = false; TopBorder = abcd; RightBorder = abcd; LeftBorder = abcd; BottomBorder = true;
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "BrineVik: ");
            mrtf.EndTable();
        }

        /// <summary>
        /// Writes tables 3 to 8 in form order. Only table 3 (from "tds") and table 4 (from "tdsa")
        /// are filled with data. Tables 5 to 8 get headings, numbered columns and labelled rows
        /// with empty value cells. Each section follows the same steps: a two-column heading table
        /// at size "11", header rows at size "9", then the body. The body goes inside one open
        /// table, so data rows share the numbered row's columns and borders.
        /// </summary>
        protected static void PrintPt(RTF mrtf, DataSet ds, int fyear, string period)
        {

            // Section headings use size "11" regular. The heading text switches to bold through
            // markers passed among the cell values.
            mrtf.NewParaGraph(); fontbold = false; fontsize = "11"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            bool abcd = false;
            TopBorder = abcd; RightBorder = abcd; BottomBorder = abcd; LeftBorder = abcd;
            // Two columns, a narrow one to 500 and the rest to 16000. The same layout and remove
            // lists are set again for the heading of every section from 3 to 8.
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // In the heading text, \\cf13 selects entry 13 of the document's colour table and
            // \\cf0 returns to the default colour, so only the number and the title are coloured.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 3. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Details of the tax deducted at source\\cf0");
            // The second row puts the unit note right-aligned in the wide column, once for all the
            // tables that follow.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(Amount in Rs. for all Tables)");
            mrtf.EndTable();


            // Column headings and data rows use size "9" regular.
            mrtf.NewParaGraph(); fontbold = false; fontsize = "9"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            bool q1 = true;
            // The first header row has no bottom border and the second row below has no top
            // border, so the two read as one header block.
            TopBorder = q1; RightBorder = q1; LeftBorder = q1; BottomBorder = false;
            // Three columns: deductee GSTIN to 5000, amount paid to 10000, and tax deducted to
            // 16000.
            rtfFunc.DefineArray(ref colwidth, 5000, 10000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN of deductee", "Amount paid to deductee on which tax is deducted", "Amount of tax deducted at source");
            mrtf.EndTable();
            bool q12 = true;
            BottomBorder = q12; RightBorder = q12; LeftBorder = q12; TopBorder = false;
            // Keeps the first two positions but splits the tax column, 10000 to 16000, at 12000
            // and 14000 into three cells. TopLineDisplay 3, 4 and 5 draws a line above just those
            // cells under "Amount of tax deducted at source", while columns 1 and 2 continue the
            // headings above them.
            rtfFunc.DefineArray(ref colwidth, 5000,10000, 12000,14000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C","", "", "Integrated Tax", "Central Tax", "State/UT Tax");
            mrtf.EndTable();

            bool q13 = true;
            TopBorder = q13; BottomBorder = q13; RightBorder = q13; LeftBorder = q13;
            // Reset to 0 so the numbered row and the data rows, which keep the five-column layout,
            // get full borders without the sub-header's column-specific top lines.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Column numbers 1 to 5 print once. The data rows are then added to this same open
            // table before EndTable.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "1","2","3","4","5");

            // Writes one row per "tds" record, in table order. An empty table leaves just the
            // numbering row. The field objects are passed as stored, not converted to strings
            // here.
            foreach (DataRow dr in ds.Tables["tds"].Rows)
            {
                // Field order must match the five columns: deductee GSTIN, amount paid, then
                // integrated, central and state/UT tax.
                rtfFunc.PrintInTable(ref mrtf, "\\C", dr["gstin_ded"], dr["amt_ded"], dr["iamt"], dr["camt"], dr["samt"]);
            }
            mrtf.EndTable();

            // The section 4 heading repeats the section 3 heading's font, borders and two-column
            // layout.
            mrtf.NewParaGraph(); fontbold = false; fontsize = "11"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            bool q112 = false;
            TopBorder = q112; RightBorder = q112; BottomBorder = q112; LeftBorder = q112;
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 4. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Amendments to details of tax deducted at source in respect of any earlier tax period\\cf0");
            mrtf.EndTable();


            mrtf.NewParaGraph(); fontbold = false; fontsize = "9"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            bool q14 = true;
            TopBorder = q14; RightBorder = q14; LeftBorder = q14; BottomBorder = false;
            // Two heading spans: original details to 6200 and revised details to 16000. Each span
            // covers three columns of the next row, which has positions 1000, 3200 and 6200 on the
            // left and 8200, 11200 and 16000 on the right.
            rtfFunc.DefineArray(ref colwidth, 6200, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // As in section 3, this row keeps its bottom border off and the next row keeps its top
            // border off, so both read as one heading.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Original details", "Revised details");
            mrtf.EndTable();
            // Six columns. Month, original GSTIN and original amount end at 6200; revised GSTIN,
            // revised amount and tax deducted end at 16000.
            rtfFunc.DefineArray(ref colwidth, 1000,3200, 6200, 8200, 11200, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Month", "GSTIN of deductee", "Amount paid to deductee on which tax is deducted", "GSTIN of deductee", "Amount paid to deductee on which tax is deducted", "Amount of tax deducted at source");
            mrtf.EndTable();
            bool q141 = true;
            BottomBorder = q141; RightBorder = q141; LeftBorder = q141; TopBorder = false;
            // Splits the tax column, 11200 to 16000, at 12800 and 14400 into the three tax heads.
            // TopLineDisplay 6, 7 and 8 draws lines only over those cells.
            rtfFunc.DefineArray(ref colwidth, 1000, 3200, 6200, 8200, 11200, 12800, 14400, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 6, 7, 8);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "Integrated Tax", "Central Tax", "State/UT Tax");
            mrtf.EndTable();

            bool q142 = true;
            TopBorder = q142; BottomBorder = q142; RightBorder = q142; LeftBorder = q142;
            // Reset so the numbering row 1 to 8 and the amendment rows get plain full borders.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "1", "2", "3", "4", "5", "6", "7", "8");

            // Writes one row per "tdsa" record. The first cell is the stored month text passed
            // through getOrgMonth; the other seven fields are passed as stored, in order: original
            // GSTIN and amount, revised GSTIN and amount, then the three tax heads.
            foreach (DataRow dr in ds.Tables["tdsa"].Rows)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", getOrgMonth(dr["omonth"].ToString()), dr["ogstin_ded"], dr["oamt_ded"], dr["gstin_ded"], dr["amt_ded"], dr["iamt"], dr["camt"], dr["samt"]);
            }
            mrtf.EndTable(); mrtf.EndTable(); mrtf.NewParaGraph();
            
            // Sections 5 to 8 repeat the section 3 heading pattern. Nothing from the DataSet is
            // read from here on.
            mrtf.NewParaGraph(); fontbold = false; fontsize = "11"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            bool q143 = false;
            TopBorder = q143; RightBorder = q143; BottomBorder = q143; LeftBorder = q143;
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 5. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Tax deduction at source and paid\\cf0");
            mrtf.EndTable();


            mrtf.NewParaGraph(); fontbold = false; fontsize = "9"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            bool q144 = true;
            TopBorder = q144; RightBorder = q144; LeftBorder = q144; BottomBorder = false;
            // Description to 4000, tax deducted to 10000, amount paid to 16000. There is only one
            // header row, so the numbered row that follows has full borders.
            rtfFunc.DefineArray(ref colwidth, 4000, 10000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Description", "Amount of tax deducted", "Amount paid");
            mrtf.EndTable();
            bool q145 = true;
            TopBorder = q145; BottomBorder = q145; RightBorder = q145; LeftBorder = q145;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "1", "2", "3");
            // Rows for the three tax heads, with blank amount cells.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(a) Integrated Tax", "", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(b) Central Tax", "", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(c) State/UT Tax", "", "");
            mrtf.EndTable();


            mrtf.NewParaGraph(); fontbold = false; fontsize = "11"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            bool q146 = false;
            TopBorder = q146; RightBorder = q146; BottomBorder = q146; LeftBorder = q146;
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Section 6 covers interest and late fee, set out in two labelled blocks below its
            // header.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 6. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Interest, late Fee payable and paid\\cf0");
            mrtf.EndTable();


            mrtf.NewParaGraph(); fontbold = false; fontsize = "9"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            bool q147 = true;
            TopBorder = q147; RightBorder = q147; LeftBorder = q147; BottomBorder = false;
            // Description to 6000, payable to 11000, paid to 16000. The same three positions are
            // reused for the interest rows and the late-fee rows, so they line up under these
            // headings.
            rtfFunc.DefineArray(ref colwidth, 6000, 11000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Description", "Amount payable", "Amount paid");
            mrtf.EndTable();
            bool q148 = true;
            TopBorder = q148; BottomBorder = q148; RightBorder = q148; LeftBorder = q148;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "1", "2", "3");
            mrtf.EndTable();
            // A single full-width row holds the "(I)" sub-heading between the numbered row and its
            // tax-head rows. All borders are still on from the numbered row.
            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "(I) Interest on account of TDS in respect of");
            mrtf.EndTable();
            bool q149 = true;
            // BottomBorder is turned off here and not turned on again in this section, so the
            // interest rows, the "(II)" row and the late-fee rows all use this setting.
            TopBorder = q149; RightBorder = q149; LeftBorder = q149; BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 6000, 11000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(a) Integrated tax", "", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(b) Central Tax", "", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(c) State/UT Tax", "", "");
            mrtf.EndTable();
            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "(II) Late fee");
            mrtf.EndTable();
            rtfFunc.DefineArray(ref colwidth, 6000, 11000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Late fee rows cover only central and state/UT tax, two rows against three for
            // interest.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(a) Central tax", "", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(b) State / UT tax", "", "");
            mrtf.EndTable();

            mrtf.NewParaGraph(); fontbold = false; fontsize = "11"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            bool q1410 = false;
            TopBorder = q1410; RightBorder = q1410; BottomBorder = q1410; LeftBorder = q1410;
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The section 7 heading uses the same layout as the earlier headings.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 7. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Refund claimed from electronic cash ledger\\cf0");
            mrtf.EndTable();


            mrtf.NewParaGraph(); fontbold = false; fontsize = "9"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            bool q1411 = true;
            TopBorder = q1411; BottomBorder = q1411; RightBorder = q1411; LeftBorder = q1411;
            // Seven columns: description to 4000, then tax, interest, penalty, fee and other, each
            // 1600 wide up to 12000, then debit entry numbers to 16000. The header, numbering and
            // tax-head rows share one fully bordered table.
            rtfFunc.DefineArray(ref colwidth, 4000, 5600, 7200, 8800, 10400, 12000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Description", "Tax", "Interest", "Penalty", "Fee", "Other", "Debit Entry Nos.");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "1","2","3","4","5","6","7");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(a) Integrated Tax", "", "", "", "", "", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(b) Central Tax", "", "", "", "", "", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(c) State/UT Tax", "", "", "", "", "", "");
            mrtf.EndTable();
            bool q1412 = true;
            TopBorder = q1412; BottomBorder = q1412; RightBorder = q1412; LeftBorder = q1412;
            rtfFunc.DefineArray(ref colwidth, 7200, 8800, 10400, 1200, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // A separate table holds the bank account row: the caption in the first cell and four
            // blank cells after it, five values for the five positions defined above.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Bank Account Details (Drop Down)","","","","");
            mrtf.EndTable();

            mrtf.NewParaGraph(); fontbold = false; fontsize = "11"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            bool q1413 = false;
            TopBorder = q1413; RightBorder = q1413; BottomBorder = q1413; LeftBorder = q1413;
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The section 8 heading is the last one and uses the same colour markers and layout as
            // the others.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 8. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Debit entries in electronic cash ledger for TDS/interest payment [to be populated after payment of tax and submissions of return]\\cf0");
            mrtf.EndTable();


            mrtf.NewParaGraph(); fontbold = false; fontsize = "9"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            bool q14121 = true;
            TopBorder = q14121; RightBorder = q14121; LeftBorder = q14121; BottomBorder = false;
            // Description to 3500, tax paid in cash to 8000, interest to 11500, late fee to 16000.
            rtfFunc.DefineArray(ref colwidth, 3500, 8000, 11500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Description", "Tax paid in cash", "Interest", "Late fee");
            mrtf.EndTable();
            bool q14122 = true;
            TopBorder = q14122; BottomBorder = q14122; RightBorder = q14122; LeftBorder = q14122;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "1", "2", "3", "4");
            // The same three tax-head rows with blank cells end the form body. PrintRTF continues
            // with the verification after this method returns.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(a) Integrated Tax", "", "", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(b) Central Tax", "", "", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(c) State/UT Tax", "", "", "");
            mrtf.EndTable();

        }

    }
}
