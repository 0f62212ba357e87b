/*
 * Builds a FORM GST RET-1 return layout as a rich text document by calling an RTF writer through a
 * fixed sequence of headings, paragraphs and tables, and fills some cells from a DataSet. PrintRTF
 * reads registration details from the first row of the Info table. It reads amount rows from the
 * record table through Datahelper, which finds a row by its point code and formats its five amount
 * columns. Column edges, border flags, merge settings and font settings are static members
 * inherited from Displaycomman, and every AddTable call reads whatever values they hold at that
 * moment. A block that needs different geometry or borders therefore changes those members first,
 * and whatever it leaves behind applies to the next table until something changes it again. Each
 * table follows the same order: set the members, call AddTable, call PrintInTable once per row,
 * then call EndTable.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using RTFDoc;

namespace GstReporting.Displayform
{
    /// <summary>
    /// Derives from Displaycomman so that the static layout members, such as colwidth, the border
    /// flags, MergeCols1, MergeCols2, MergeRowNo, fontsize and fontbold, can be used here
    /// unqualified. The helpers getmonthQTRname and numbercomma are also used unqualified and are
    /// not defined in this class, so they come from that inheritance too.
    /// </summary>
    public class RET1 : Displaycomman
    {
        /// <summary>
        /// Writes the whole return into mrtf from top to bottom: title, year and period,
        /// registration details, then numbered sections 3 to 9. ds must hold an Info table with at
        /// least one row, and a record table that has point, txval, iamt, camt, samt and csamt
        /// columns. period must be a numeric string, because it is passed to Convert.ToInt32 before
        /// use. fyear is adjusted locally for the printed year, so the caller's value is not
        /// changed. Most amount cells in sections 4B to 8 are printed empty; only the rows that
        /// call Datahelper carry figures.
        /// </summary>
        public static void PrintRTF(RTF mrtf, DataSet ds, int fyear,String period)
        {
            // The file name is passed by reference to mrtf.Add before any page settings or text
            // are written. PageSettings and the text calls that follow operate on the document
            // that Add has set up.
            string fl = "RET1.rtf";
            string fs="";
            
            // pageorientation must be set before PageSettings, because PageSettings receives it by
            // reference together with the inherited margin and printer fields. Left alignment is
            // set here and changed to centered right after for the title block.
            pageorientation = 1; mrtf.Alignment("L");
            mrtf.Add(ref fl);
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin,
                ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            mrtf.Alignment("C");
            mrtf.NewParaGraph();
            // Sets an opening 10-point, non-bold font in a new centered paragraph before the
            // title. fontsize is a string and fontbold a bool. Both are shared members, so every
            // later font change reassigns them and then calls FontSize or FontBold again so the
            // change takes effect.
            fontsize = "10"; fontbold = false; mrtf.FontBold(ref fontbold); mrtf.FontSize(ref fontsize, ref fb);

            mrtf.NewParaGraph();
            // The form title is written in 16-point bold. The next line, which cites the rule,
            // drops back to 11-point non-bold by resetting both members and calling FontBold and
            // FontSize again.
            fs = "FORM GST RET-1";
            fontsize = "16"; fontbold = true; mrtf.FontBold(ref fontbold); mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref fs);
            mrtf.NewParaGraph();
            fs = "[See rule ---]";
            fontsize = "11"; fontbold = false; mrtf.FontBold(ref fontbold); mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref fs);

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontsize = "16"; fontbold = true; mrtf.FontSize(ref fontsize, ref fb);
            fs = "Monthly / Quarterly (Normal) Return";
            mrtf.TypeText(ref fs);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            // Alignment returns to left and the font returns to 10-point non-bold. These settings
            // stay in force for the year and period tables and the registration block that follow.
            mrtf.Alignment("L");
            fontbold = false; fontsize = "10"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);

            // Periods up to 3, and period 24, print the next calendar year instead of fyear. For
            // example, fyear 2019 with period "2" prints 2020, while period "7" prints 2019.
            // Convert.ToInt32 throws FormatException when period is not numeric, and it returns 0
            // for a null string, which takes this branch.
            if (Convert.ToInt32(period) <= 3 || Convert.ToInt32(period) == 24)
            {
                fyear++;
            }

            // Splits the year into characters so that each digit can go in its own cell. The table
            // row below indexes val[0] to val[3], so the year must have four digits.
            char[] val = fyear.ToString().ToCharArray();

            // All four outer border flags are switched off for the heading tables that follow. The
            // same flags are switched back on before the GSTIN table.
            bool f = false; BottomBorder = f; TopBorder = f; RightBorder = f; LeftBorder = f;

            // colwidth holds cumulative right edges that end at 16000, so each column's width is
            // the gap from the previous value. Here that gives a 12000-wide blank cell, a
            // 2000-wide label cell and four 500-wide digit cells, which is six columns for the six
            // text items in the row below. TopLineDisplay lists the columns 2 to 6, and the left
            // and right line lists name column 1.
            rtfFunc.DefineArray(ref colwidth, 12000, 14000, 14500,15000,15500,16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 6);
            rtfFunc.DefineArray(ref LeftLineRemove, 1); rtfFunc.DefineArray(ref RightLineRemove, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Entries that start with a backslash, such as \L and \C, are not counted as cells.
            // The remaining items, a blank, "Financial Year" and four digits, match the six
            // columns. The \C comes just before the digits.
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "", "Financial Year", "\\C", val[0], val[1], val[2], val[3] });
            mrtf.EndTable();

            // Narrows the layout to three columns: a 12000 blank, a 2000 label and a 2000 value.
            // TopLineDisplay shrinks to columns 2 and 3. The line-removal lists still name column
            // 1 from the previous table.
            rtfFunc.DefineArray(ref colwidth, 12000, 14000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3); 

            rtfFunc.DefineArray(ref LeftLineRemove, 1); rtfFunc.DefineArray(ref RightLineRemove, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The period number is converted again and passed to getmonthQTRname. The text that
            // helper returns fills the third cell.
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "", "Tax period", getmonthQTRname(Convert.ToInt32(period)) });
            mrtf.EndTable();

            // Reuses the three-column edges and adds columns 2 and 3 to the line-removal lists. It
            // then prints a row of blank cells under the period row, still with every outer border
            // flag off.
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2,3); rtfFunc.DefineArray(ref RightLineRemove, 1, 2,3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L","", "", "" });
            mrtf.EndTable();

            mrtf.NewParaGraph();




            // Reads only row 0 of the Info table. Rows.Rows[0] throws if the table has no rows.
            // The same DataRow is used again for the signatory block at the end of the method.
            DataRow dr = ds.Tables["Info"].Rows[0];
            // ToString on a DBNull GSTIN yields an empty string, which sends the code to the
            // blank-cell branch below.
            char[] val1 = dr["GSTIN"].ToString().ToCharArray();
            // All four outer borders are turned on, and the line-removal and TopLineDisplay lists
            // are cleared to 0 for the boxed GSTIN row.
            bool t = true; BottomBorder = t; TopBorder = t; RightBorder = t; LeftBorder = t;

            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            // Eighteen edges give eighteen columns. They are a 500-wide number cell, a 4500-wide
            // label cell, fifteen 500-wide cells (from 5000 to 12500) for one GSTIN character
            // each, and a final 3500-wide cell up to 16000.
            rtfFunc.DefineArray(ref colwidth, 500,5000,5500, 6000,6500,7000,7500,8000, 8500,9000,9500,10000,10500,11000,11500,12000,12500, 16000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
           

            // Only the first 15 characters are printed, one per cell, followed by an empty last
            // cell. Any characters beyond the fifteenth are not shown. For example, a 15-character
            // GSTIN fills all fifteen cells exactly.
            if (val1.Length >= 15)
            {
                rtfFunc.PrintInTable(ref mrtf,
                  new object[] { "\\L","1.", "GSTIN", "\\C", val1[0], val1[1], val1[2], val1[3], val1[4],val1[5],val1[6],val1[7],val1[8],val1[9],val1[10],val1[11],val1[12],val1[13],val1[14],"" });
                
            }
            else
            {
                // When the GSTIN is shorter than 15 characters, or empty, the row still gets 17
                // empty items after the label. That keeps the same 18-cell shape as the full row.
                rtfFunc.PrintInTable(ref mrtf,
                  new object[] { "\\L", "1.", "GSTIN", "", "", "", "", "", "", "","","","","","","","","","",""});
                
            }

            mrtf.EndTable();


             
            // A four-column layout: a 500 blank, a 500 letter column, a 4000 label and an 11000
            // value. It is reused for rows (a) to (d), which print directly from the Info row.
            rtfFunc.DefineArray(ref colwidth, 500,1000, 5000, 16000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Each value is converted with ToString. A DBNull column prints as an empty cell, and
            // the date column prints in whatever form ToString gives for its stored type under the
            // current culture.
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L","", "(a)", "Legal name of the registered person",dr["LegalName"].ToString() });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L","", "(b)", "Trade name, if any" ,dr["TradeName"].ToString()});
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L","", "(c)", "ARN", dr["AckNo"].ToString() });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L","", "(d)", "Date of ARN", dr["FilDate"].ToString() });
            mrtf.EndTable();




            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            // Section 3's heading goes into a single 16000-wide borderless table in 11-point text.
            // The line-removal lists name columns 1 to 3 even though this table has only one
            // column.
            fontbold = false; fontsize = "11"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            f = false; TopBorder = f; RightBorder = f; BottomBorder = f; LeftBorder = f;

            rtfFunc.DefineArray(ref colwidth,16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3); rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L","\\B", "3. Summary of outward supplies, inward supplies attracting reverse charge,debit / credit notes, etc. and tax liability" });
            mrtf.EndTable();

            // The amount note is assembled from three pieces. The first two are written with
            // WriteRawText, and the middle one is whatever string clspcommon.GetRupeeSign returns,
            // passed through as raw text. The last piece goes through TypeTableText, followed by
            // MoveNextRow and EndTable.
            mrtf.Alignment("LS");
            mrtf.FontBold(ref fontbold);
          

            String text = "(Amount in ";
            mrtf.WriteRawText(text);
            text = clspcommon.GetRupeeSign();
            mrtf.WriteRawText(text);
            text = "in all tables)";
            mrtf.TypeTableText(ref text);
            mrtf.MoveNextRow();
            mrtf.EndTable();

            mrtf.NewParaGraph();
            fontbold = false; fontsize = "10"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            // These are the settings for the two-row column header of table 3. MergeCols1 and
            // MergeCols2 list columns 1 to 3, and MergeRowNo is 1 for the first header row. The
            // second header row below sets MergeRowNo to 2 with the same column list.
            t = true; BottomBorder = t; TopBorder = t; RightBorder = t; LeftBorder = t;
            rtfFunc.DefineArray(ref LeftLineRemove, 0); rtfFunc.DefineArray(ref RightLineRemove, 0);
            // Four columns: Sr. No. at 500 wide, Type of supply at 4500, Value at 3000, and a
            // single 8000-wide Tax amount cell. In the next row, that Tax amount span is split
            // into four 2000-wide tax columns.
            rtfFunc.DefineArray(ref colwidth, 500,5000,8000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3);
            rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3);
            MergeRowNo = 1;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "Sr. No.", "\\B", "Type of supply", "\\B", "Value", "\\B", "Tax amount" });
            mrtf.EndTable();

            // Seven edges give seven columns. The last four, at 10000, 12000, 14000 and 16000,
            // split the earlier Tax amount cell into Integrated, Central, State/UT and Cess, each
            // 2000 wide.
            rtfFunc.DefineArray(ref colwidth, 500, 5000, 8000, 10000, 12000, 14000, 16000);
            MergeRowNo = 2;
            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3);
            rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "Sr. No.", "\\B", "Type of supply", "\\B", "Value", "\\B", "Integrated tax", "\\B", "Central tax", "\\B", "State/UT tax", "\\B", "Cess" });
            mrtf.EndTable();

            // The merge members are cleared to 0 before the column-number row. They are shared
            // members, so leaving them set would apply the header merge to every later table as
            // well.
            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "1", "\\B", "2", "\\B", "3", "\\B", "4", "\\B", "5", "\\B", "6", "\\B", "7" });
            mrtf.EndTable();

            // A single full-width cell for the subsection title. TopLineDisplay is set to column 1
            // for it.
            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "\\B", " A. Details of outward supplies" });
            mrtf.EndTable();

            // This restores the seven-column amount layout and turns all borders on for the data
            // rows of subsection A. TopLineDisplay stays at column 1 from the title table above.
            rtfFunc.DefineArray(ref colwidth, 500, 5000, 8000, 10000, 12000, 14000, 16000);
            t = true; TopBorder = t; RightBorder = t; BottomBorder = t; LeftBorder = t;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // These five strings are reused for every row in the method. Datahelper empties them
            // at the start of each call, so a point code with no matching row prints blanks rather
            // than the previous row's figures.
            string a, b, c, d, e;
            a = b = c = d = e = "";
            Datahelper(ds, "ANX-1_3A", ref a, ref b, ref c, ref d, ref e);

            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L"," 1.", "Taxable supplies made to consumers and unregistered persons (B2C) [table 3A of FORM GST ANX-1]", a, b, c, d, e });

            Datahelper(ds, "ANX-1_3B", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 2.", "Taxable supplies made to registered persons (other than those attracting reverse charge) (B2B) [table 3B of FORM GST ANX-1] ", a, b, c, d, e });

            Datahelper(ds, "ANX-1_3C", ref a, ref b, ref c, ref d, ref e);
            // Datahelper still fills all five strings here, but this row prints only value,
            // integrated tax and cess. The central and state/UT cells are printed as empty strings
            // whatever the record holds. Rows 5, 6 of section 4 and others follow the same
            // pattern.
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 3.", "Exports with payment of tax [table 3C of FORM GST ANX-1] ", a, b, "", "", e });

            Datahelper(ds, "ANX-1_3D", ref a, ref b, ref c, ref d, ref e);
            // For this row only the value is shown; every tax cell is printed empty.
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L"," 4.", "Exports without payment of tax [table 3D of FORM GST ANX-1]", a, "", "", "", "" });

            Datahelper(ds, "ANX-1_3E", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L"," 5.", "Supplies to SEZ units/developers with payment of tax [table 3E of FORM GST ANX-1]", a, b, "", "", e });

            Datahelper(ds, "ANX-1_3F", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L"," 6.", "Supplies to SEZ units / developers without payment of tax [table 3F of FORM GST ANX-1]", a, "", "", "", "" });

            Datahelper(ds, "ANX-1_3G", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L"," 7.", "Deemed exports [table 3G of FORM GST ANX-1]", a, b, c, d, e });

            // Row 8 has no point code and is always printed with empty amount cells.
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L"," 8.", "Liabilities relating to the period prior to the introduction of current return filing system and any other liability to be paid", "", "", "", "", "" });

            // The sub-total is not summed here. It is read as its own TOTAL_3A row from the record
            // table, so the printed figure is whatever that row holds, even if it differs from the
            // rows above.
            Datahelper(ds, "TOTAL_3A", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 9.", "\\B", "Sub-total (A) [sum of 1 to 8]", a, b, c, d, e });

            mrtf.EndTable();

            // The subsection B title is printed again in a single full-width cell with
            // TopLineDisplay set to column 1. The next table resets TopLineDisplay to 0 for the
            // amount rows.
            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "\\B", " B. Details of inward supplies attracting reverse charge" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 500, 5000, 8000, 10000, 12000, 14000, 16000);
            t = true; TopBorder = t; RightBorder = t; BottomBorder = t; LeftBorder = t;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Reads the ANX-1_3H row for the reverse-charge line. The same point code is read
            // again for row 5 of section 4A.
            Datahelper(ds, "ANX-1_3H", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 1.", "Inward supplies attracting reverse charge (net of debit / credit notes and advances paid, if any) [table 3H of FORM GST ANX-1]", a, b, c, d, e });

            Datahelper(ds, "ANX-1_3I", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 2.", "Import of services (net of debit / credit notes and advances paid, if any) [table 3I of FORM GST ANX-1]", a, b, "", "", e });

            // The sub-total (B) also comes from its own TOTAL_3B record rather than from adding
            // rows 1 and 2.
            Datahelper(ds, "TOTAL_3B", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 3.", "\\B", "Sub-total (B) [sum of 1 & 2] ", a, b, c, d, e });

            mrtf.EndTable();




            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "\\B", " C. Details of debit / credit notes issued, advances received / adjusted and other reduction in liabilities" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 500, 5000, 8000, 10000, 12000, 14000, 16000);
            t = true; TopBorder = t; RightBorder = t; BottomBorder = t; LeftBorder = t;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Debit notes and credit notes come from the ANX-1_DR and ANX-1_CR point codes. Rows 3
            // to 5 below have no lookup and print empty.
            Datahelper(ds, "ANX-1_DR", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 1.", "Debit notes issued (FORM GST ANX-1) (Other than those attracting reverse charge)", a, b, c, d, e });

            Datahelper(ds, "ANX-1_CR", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 2.", "Credit notes issued (FORM GST ANX-1) (Other than those attracting reverse charge)", a, b, c, d, e });


            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 3.", "Advances received (net of refund vouchers and including adjustments on account of wrong reporting of advances earlier)", "", "", "", "", "" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 4.", "Advances adjusted ", "", "", "", "", "" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 5.", "Reduction in output tax liability on account of transition from composition levy to normal levy, if any or any other reduction in liability", "", "", "", "", "" });

            // The sub-total (C) is read from TOTAL_3C. The formula in the label is not applied in
            // this method.
            Datahelper(ds, "TOTAL_3C", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 6.", "\\B", "Sub-total (C) [1-2+3-4-5]", a, b, c, d, e });

            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "\\B", " D. Details of supplies having no liability" });
            mrtf.EndTable();

            // Subsection D is drawn as three back-to-back tables with different border flags. Row
            // 1 has top, left and right on but bottom off. Rows 2 and 3 have top and bottom off,
            // with TopLineDisplay set to columns 1 to 3. Rows 4 and 5 have top on and bottom off
            // again.
            rtfFunc.DefineArray(ref colwidth, 500, 5000, 8000, 10000, 12000, 14000, 16000);
            t = true; TopBorder = t; RightBorder = t; BottomBorder = t; LeftBorder = t;
            BottomBorder = false;rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 1.", "Exempt and Nil rated supplies ", "", "", "", "", "" });
            mrtf.EndTable();
            BottomBorder = TopBorder = false;
            rtfFunc.DefineArray(ref TopLineDisplay, 1,2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 2.", "Non-GST supplies (including No Supply / Schedule III supplies)", "", "", "", "", "" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 3.", "Outward supplies attracting reverse charge (net of debit/ credit notes)", "", "", "", "", "" });
            mrtf.EndTable();

            // TopBorder is switched back on and TopLineDisplay cleared for the last piece of
            // subsection D. BottomBorder stays off.
            BottomBorder = false;
            TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 4.", "Supply of goods by a SEZ unit / developer to DTA on a Bill of Entry","", "", "","","" });
            // The sub-total row has one more item than row 4, because "\B" sits before the label.
            // Every amount cell is empty, since subsection D has no lookups.
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 5.", "\\B", "Sub-total (D) [sum of 1 to 4]", "", "", "", "","" });
            mrtf.EndTable();

            // The total row drops the 500-wide Sr. No. column: six edges starting at 5000 give one
            // label cell and five amount cells. Top and bottom borders are both turned back on.
            TopBorder = BottomBorder = true;
            rtfFunc.DefineArray(ref colwidth, 5000, 8000, 10000, 12000, 14000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The grand total E is read from the TOTAL_3E record. The A+B+C+D in the label is not
            // calculated here.
            Datahelper(ds, "TOTAL_3E", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," \\B", " E. Total value and tax liability (A+B+C+D)", a, b, c, d, e });

            mrtf.EndTable();




            

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            // Section 4 starts with the same borderless 11-point heading table as section 3. This
            // resets the border flags and line-removal lists that the last total table left on.
            fontbold = false; fontsize = "11"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            f = false; TopBorder = f; RightBorder = f; BottomBorder = f; LeftBorder = f;
            rtfFunc.DefineArray(ref colwidth,16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3); rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
              new object[] { "\\L", "\\B", "4. Summary of inward supplies for claiming input tax credit (ITC)" });
            mrtf.EndTable();





            mrtf.NewParaGraph();
            fontbold = false; fontsize = "10"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            // The header setup for table 4 repeats the one for table 3, with Description in place
            // of Type of supply and Input Tax Credit over the four tax columns. MergeRowNo again
            // goes 1, then 2, then back to 0, with columns 1 to 3 merged.
            t = true; BottomBorder = t; TopBorder = t; RightBorder = t; LeftBorder = t;
            rtfFunc.DefineArray(ref LeftLineRemove, 0); rtfFunc.DefineArray(ref RightLineRemove, 0);
            rtfFunc.DefineArray(ref colwidth, 500,5000,8000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3);
            rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3);
            MergeRowNo = 1;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "Sr. No.", "\\B", "Description", "\\B", "Value", "\\B", "Input Tax Credit (ITC)" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 500, 5000, 8000, 10000, 12000, 14000, 16000);
            MergeRowNo = 2;
            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3);
            rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "Sr. No.", "\\B", "Description", "\\B", "Value", "\\B", "Integrated tax", "\\B", "Central tax", "\\B", "State/UT tax", "\\B", "Cess" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "1", "\\B", "2", "\\B", "3", "\\B", "4", "\\B", "5", "\\B", "6", "\\B", "7" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "\\B", " A. Details of ITC based on auto-population from FORM GST ANX-1, action taken in FORM GST ANX-2 and other claims" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 500, 5000, 8000, 10000, 12000, 14000, 16000);
            t = true; TopBorder = t; RightBorder = t; BottomBorder = t; LeftBorder = t;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Rows 1 to 4 of subsection 4A have no lookup and always print empty amount cells.
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L"," 1.", "Credit on all documents which have been rejected in FORM GST ANX-2 (net of debit /credit notes) ","", "", "", "","" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 2.", "Credit on all documents which have been kept pending in FORM GST ANX-2 (net of debit /credit notes)","", "", "", "","" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 3.", "Credit on all documents which have been accepted (including deemed accepted) in FORM GST ANX-2 (net of debit/credit notes)","", "", "", "","" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 4.", "Eligible credit (after 1st July, 2017) not availed prior to the introduction of this return but admissible as per Law (transition to new return system)","", "", "", "","" });


            // Rows 5 to 8 reuse the section-3 point codes ANX-1_3H and ANX-1_3I, plus ANX-1_3J and
            // ANX-1_3K. Each call re-reads the record table, so the reverse-charge and import
            // figures match those printed in section 3B.
            Datahelper(ds, "ANX-1_3H", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                 new object[] { "\\L", " 5.", "Inward supplies attracting reverse charge (net of debit/credit notes and advances paid, if any) [table 3H of FORM GST ANX-1]", a, b, c, d, e });

            Datahelper(ds, "ANX-1_3I", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 6.", "Import of services (net of debit /credit notes and advances paid, if any and excluding services received from SEZ units) [table 3I of FORM GST ANX-1]", a, b, "", "", e });
            // Import of goods prints value, integrated tax and cess only; the central and state/UT
            // cells are forced empty. The next row, for goods from SEZ units, uses the same
            // pattern.
            Datahelper(ds, "ANX-1_3J", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 7.", "Import of goods [table 3J of FORM GST ANX-1]", a, b, "", "", e});
            Datahelper(ds, "ANX-1_3K", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 8.", "Import of goods from SEZ units /developers [table 3K of FORM GST ANX-1]", a, b, "", "", e });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 9.", "ISD Credit (net of ISD credit notes) [table 5 of FORM GST ANX-2]", "", "", "", "", "" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 10.", "Provisional input tax credit on documents not uploaded by the suppliers [net of ineligible credit]", "", "", "", "", "" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 11.", "Upward adjustment in input tax credit due to receipt of credit notes and all other adjustments and reclaims", "", "", "", "", "" });

            // The sub-total (A) comes from the TOTAL_4A record. Rows 9 to 11 above print nothing
            // but are still covered by the label's range.
            Datahelper(ds, "TOTAL_4A", ref a, ref b, ref c, ref d, ref e);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 12.", "\\B", "Sub-total (A) [sum of 3 to 11]", a,b,c,d,e });

            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "\\B", " B. Details of reversals of credit" });
            mrtf.EndTable();

            // Subsection 4B, reversals of credit, has no lookups. All six rows, including the
            // sub-total, print empty amount cells.
            rtfFunc.DefineArray(ref colwidth, 500, 5000, 8000, 10000, 12000, 14000, 16000);
            t = true; TopBorder = t; RightBorder = t; BottomBorder = t; LeftBorder = t;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 1.", "Credit on documents which have been accepted in previous returns but rejected in current tax period (net of debit/ credit notes)","", "", "", "","" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 2.", "Supplies not eligible for credit (including ISD credit) [out of net credit available in table 4A above] ","", "", "", "","" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 3.", "Reversal of credit in respect of supplies on which provisional credit has already been claimed in the previous tax periods but documents have been uploaded by the supplier in the current tax period (net of ineligible credit)", "", "", "", "", "" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 4.", "Reversal of input tax credit as per law (Rule 37, 39, 42 & 43) ","", "", "", "","" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 5.", "Other reversals including downward adjustment of ITC on account of transition from composition levy to normal levy, If any","", "", "", "","" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 6.", "\\B", "Sub-total (B) [sum of 1 to 5]","", "", "", "","" });
            mrtf.EndTable();

            // Removes the Sr. No. column so the label for row C spans from 0 to 5000. The five
            // amount cells follow, all empty.
            rtfFunc.DefineArray(ref colwidth, 5000, 8000, 10000, 12000, 14000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L", " \\B", "C. ITC available (net of reversals) (A- B)","", "", "", "","" });
            mrtf.EndTable();
            
            
            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "\\B", " D. ITC declared during first two months of the quarter (Only for quarterly return filers)" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 500, 5000, 8000, 10000, 12000, 14000, 16000);
            t = true; TopBorder = t; RightBorder = t; BottomBorder = t; LeftBorder = t;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 1.", "First month","", "", "", "","" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 2.", "Second month","", "", "", "","" });

            mrtf.EndTable();
            // The four rows after subsection D's month rows use the six-column layout without Sr.
            // No. Their label is the first text item.
            rtfFunc.DefineArray(ref colwidth, 5000, 8000, 10000, 12000, 14000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {" \\B"," Sub-total (D) [sum of 1& 2]","", "", "", "","" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {" \\B"," E. Net ITC available (C-D)", "","" ,"", "","" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," Input tax credit on capital goods (out of C)","", "", "", "","" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," Input tax credit on services (out of C)","", "", "", "","" });
            mrtf.EndTable();










            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            // Section 5's heading uses 11-point bold. Sections 3, 4, 6 and 7 use non-bold headings
            // and pass "\B" inside the row instead.
            f = false; BottomBorder = f; TopBorder = f; RightBorder = f; LeftBorder = f;
            fontbold = true; fontsize = "11"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            rtfFunc.DefineArray(ref colwidth,16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref LeftLineRemove, 1); rtfFunc.DefineArray(ref RightLineRemove, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "\\B", "5. Amount of TDS and TCS credit received in electronic cash ledger" });
            mrtf.EndTable();




            mrtf.NewParaGraph();
            fontbold = false; fontsize = "10"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            t = true; BottomBorder = t; TopBorder = t; RightBorder = t; LeftBorder = t;
            rtfFunc.DefineArray(ref LeftLineRemove, 0); rtfFunc.DefineArray(ref RightLineRemove, 0);
            // Five columns: Sr. No. 1000 wide, Type of tax 6000, then three 3000-wide tax columns.
            // There is no Cess column in this table. TopLineDisplay lists columns 1 to 6.
            rtfFunc.DefineArray(ref colwidth, 1000,7000,10000,13000,16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1,2,3,4,5,6);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The header row gives each cell its own alignment and bold entries, so Type of tax is
            // left-aligned while the other headings are centered.
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "Sr. No.", "\\L", "\\B", "Type of tax", "\\C", "\\B", "Integrated tax", "\\C", "\\B", "Central tax", "\\C", "\\B", "State /UT tax" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "1", "\\C", "\\B", "2", "\\C", "\\B", "3", "\\C", "\\B", "4", "\\C", "\\B", "5" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 1.", "TDS", "", "", "" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 2.", "TCS", "", "", "" });
            // The Total row, like the TDS and TCS rows, has no data source here and prints empty.
            rtfFunc.PrintInTable(ref mrtf,
                new object[] {"\\L"," 3.", "\\B", "Total", "", "", "" });
            mrtf.EndTable();

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontbold = false; fontsize = "11"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            f = false; TopBorder = f; RightBorder = f; BottomBorder = f; LeftBorder = f;
            rtfFunc.DefineArray(ref colwidth,16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3); rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "\\B", "6. Interest and late fee liability details" });
            mrtf.EndTable();




            mrtf.NewParaGraph();
            fontbold = false; fontsize = "10"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            t = true; BottomBorder = t; TopBorder = t; RightBorder = t; LeftBorder = t;
            rtfFunc.DefineArray(ref LeftLineRemove, 0); rtfFunc.DefineArray(ref RightLineRemove, 0);
            // The interest and late fee header spans two rows, merging columns 1 and 2 (Sr. No.
            // and Description). The first row has four columns: a 500 Sr. No. cell, a 3500
            // Description cell, an 8000-wide Interest cell and a 4000-wide Late fee cell.
            rtfFunc.DefineArray(ref colwidth, 500,4000,12000,16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref MergeCols1, 1, 2);
            rtfFunc.DefineArray(ref MergeCols2, 1, 2);
            MergeRowNo = 1;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "Sr. No.", "\\B", "Description", "\\B", "Interest", "\\B", "Late fee" });
            mrtf.EndTable();

            // The second header row splits Interest into four 2000-wide cells (Integrated,
            // Central, State/UT, Cess) and Late fee into two (Central, State/UT), giving eight
            // columns in all.
            rtfFunc.DefineArray(ref colwidth, 500, 4000,6000,8000,10000,12000,14000,16000);
            MergeRowNo = 2;
            rtfFunc.DefineArray(ref MergeCols1, 1, 2);
            rtfFunc.DefineArray(ref MergeCols2, 1, 2);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "Sr. No.", "\\B", "Description", "\\B", "Integrated tax", "\\B", "Central tax", "\\B", "State/UT tax", "\\B", "Cess","\\B", "Central tax", "\\B", "State/UT tax"  });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "1", "\\B", "2", "\\B", "3", "\\B", "4", "\\B", "5", "\\B", "6", "\\B", "7", "\\B", "8" });
            // Every row of section 6 prints six empty amount cells after its number and
            // description.
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "1.", "Interest and late fee due to late filing of return (including late reporting of invoices of previous tax periods, rejection of accepted documents by the recipient) (to be computed by the system) ", "", "", "", "", "", "" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "2.", "Interest on account of reversal of input tax credit (to be calculated by the taxpayer)", "", "", "", "", "", "" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "3.", "Interest on account of late reporting of supplies attracting reverse charge (to be calculated by the taxpayer)", "", "", "", "", "", "" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "4.", "Other interest liability (to be specified) (to be calculated by the taxpayer)","", "", "", "", "", "" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "5.", "\\B", "Total", "", "", "", "", "", "" });
            mrtf.EndTable();
            // A page break separates sections 6 and 7.
            mrtf.pagebreak();


            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontbold = false; fontsize = "11"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            f = false; TopBorder = f; RightBorder = f; BottomBorder = f; LeftBorder = f;
            rtfFunc.DefineArray(ref colwidth,16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3); rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "\\B", "7. Payment of tax" });
            mrtf.EndTable();

            mrtf.NewParaGraph();
            fontbold = false; fontsize = "10"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            t = true; BottomBorder = t; TopBorder = t; RightBorder = t; LeftBorder = t;
            rtfFunc.DefineArray(ref LeftLineRemove, 0); rtfFunc.DefineArray(ref RightLineRemove, 0);
            // Seven columns for the top header of table 7. The 4000-wide cell from 9000 to 13000
            // sits over the Adjustment and Paid through ITC groups.
            rtfFunc.DefineArray(ref colwidth, 500, 3000,5000,7000,9000,13000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref MergeCols1, 1, 2);
            rtfFunc.DefineArray(ref MergeCols2, 1, 2);
            MergeRowNo = 1;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "Sr. No.", "\\B", "Description", "\\B", "Tax payable", "\\B", "Tax already paid, if any (Only for quarterly filers)", "\\B", "Adjustment of negative liability of previous tax period","\\B", "Paid through ITC","\\B", "Paid in cash" });
            mrtf.EndTable();

            // Fifteen edges give fifteen columns: Sr. No. at 500, Description at 2500, then
            // thirteen 1000-wide cells up to 16000. These match the fifteen headings in the second
            // header row and the fifteen numbers in the row after it.
            rtfFunc.DefineArray(ref colwidth, 500, 3000, 4000, 5000, 6000, 7000, 8000, 9000,10000,11000,12000,13000,14000, 15000, 16000);
            MergeRowNo = 2;
            rtfFunc.DefineArray(ref MergeCols1, 1, 2);
            rtfFunc.DefineArray(ref MergeCols2, 1, 2);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "Sr. No.", "\\B", "Description", "\\B", "Reverse charge", "\\B", "Other than reverse charge", "\\B", "Reverse charge", "\\B", "Other than reverse charge", "\\B", "Reverse charge", "\\B", "Other than reverse charge", "\\B", "Integrated tax", "\\B", "Central tax", "\\B", "State/UT tax", "\\B", "Cess","\\B", "Tax/Cess","\\B", "Interest", "\\B", "Late Fee" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "1", "\\B", "2", "\\B", "3", "\\B", "4", "\\B", "5", "\\B", "6", "\\B", "7","\\B", "8","\\B", "9","\\B", "10","\\B", "11","\\B", "12","\\B", "13","\\B", "14","\\B", "15" });
            mrtf.EndTable();

            // Payment rows 1 to 4 are built as separate tables so that their top and bottom border
            // flags can differ. The Integrated tax row keeps TopBorder on and turns BottomBorder
            // off.
            BottomBorder = false;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 1.", "Integrated tax", "", "", "","","","","","","","","","","",""});
            mrtf.EndTable();

            TopBorder = BottomBorder = false;
            // For the Central tax row both outer flags are off, and TopLineDisplay lists a
            // specific set of columns: 1 to 4, 7 to 10 and 13 to 15. The State/UT row below clears
            // this list back to 0.
            rtfFunc.DefineArray(ref TopLineDisplay, 1,2,3,4,7,8,9,10,13,14,15);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 2.", "Central tax", "", "", "", "", "", "", "", "", "", "", "", "", "" });
            mrtf.EndTable();
            // The State/UT row turns the top border back on, keeps the bottom off, and resets
            // TopLineDisplay to 0.
            TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 3.", "State/UT tax", "", "", "", "", "", "", "", "", "", "", "", "", "" });
            mrtf.EndTable();

            BottomBorder = TopBorder = false;
            // The Cess row has both flags off again, with a different column list: 1 to 4, 7, 8
            // and 12 to 15. Top and bottom borders both come back on for the Total row that
            // follows.
            rtfFunc.DefineArray(ref TopLineDisplay, 1,2,3,4,7,8,12,13,14,15);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 4.", "Cess", "", "", "", "", "", "", "", "", "", "", "", "", "" });
            mrtf.EndTable();
            TopBorder = BottomBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 5.", "\\B", "Total", "","","","","","","","","","","","","" });
            mrtf.EndTable();

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            f = false; BottomBorder = f; TopBorder = f; RightBorder = f; LeftBorder = f;
            fontbold = true; fontsize = "11"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            rtfFunc.DefineArray(ref colwidth,16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref LeftLineRemove, 1); rtfFunc.DefineArray(ref RightLineRemove, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "\\B", "8. Refund claimed from electronic cash ledger" });
            mrtf.EndTable();

            mrtf.NewParaGraph();
            fontbold = false; fontsize = "10"; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            t = true; BottomBorder = t; TopBorder = t; RightBorder = t; LeftBorder = t;
            rtfFunc.DefineArray(ref LeftLineRemove, 0); rtfFunc.DefineArray(ref RightLineRemove, 0);
            // Eight columns for the refund table: Sr. No. 1000 wide, Description 3000, then six
            // 2000-wide amount cells ending with Total. TopLineDisplay is not reset here, so it
            // keeps the 0 set before the section 8 heading.
            rtfFunc.DefineArray(ref colwidth,1000,4000,6000,8000,10000,12000,14000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "Sr. No.", "\\L", "\\B", "Description", "\\C", "\\B", "Tax", "\\C", "\\B", "Interest", "\\C", "\\B", "Penalty", "\\C", "\\B", "Fee", "\\C", "\\B", "Other", "\\C", "\\B", "Total" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\C", "\\B", "1", "\\C", "\\B", "2", "\\C", "\\B", "3", "\\C", "\\B", "4", "\\C", "\\B", "5", "\\C", "\\B", "6", "\\C", "\\B", "7", "\\C", "\\B", "8" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 1.", "Integrated tax" ,"","","","","",""});
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 2.", "Central tax" ,"","","","","",""});
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 3.", "State/UT tax" ,"","","","","",""});
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", " 4.", "Cess" ,"","","","","",""});
            // The Total row uses an empty string where the other rows put their number. The "\B"
            // before the label adds one item, so it still fills eight cells.
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "", "\\B", "Total", "","","","","","" });
            mrtf.EndTable();

             

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            // The verification heading and its declaration are written as plain paragraphs with
            // TypeText, outside any table, in 12-point bold. Bold is turned off only afterwards,
            // so the declaration text is also bold.
            fontsize = "12"; fontbold = true; mrtf.FontSize(ref fontsize, ref fb); mrtf.FontBold(ref fontbold);
            mrtf.Alignment("L"); fs = "9. Verification"; mrtf.TypeText(ref fs);
            mrtf.NewParaGraph();
            fs = "I hereby solemnly affirm and declare that the information given herein above, in FORM GST ANX-1 and FORM GST ANX-2 is true and correct to the best of my knowledge and belief and nothing has been concealed therefrom.";
            mrtf.TypeText(ref fs);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            mrtf.NewParaGraph();
            fontbold = false; mrtf.FontBold(ref fontbold);
            // The signature block is a borderless four-column table. It has a 1000-wide label, a
            // 6500-wide value, a 3500-wide caption and a 5000-wide entry. Columns 1 to 4 are
            // listed for both line-removal members.
            LeftBorder=false; BottomBorder=false; RightBorder=false; TopBorder=false;
            rtfFunc.DefineArray(ref colwidth,1000,7500,11000,16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3,4);rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3, 4);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The signatory name, designation and place are taken from the same Info row used for
            // the registration details. If they are DBNull, they print as empty text.
            string s = dr["AuthSignatury"].ToString();
            string d1 = dr["AuthDesig"].ToString();
            string p = dr["ReturnPlace"].ToString();
            // The printed date is the machine's current local date, not a value from the DataSet.
            // The custom pattern gives a two-digit day, an abbreviated month name from the current
            // culture, and a four-digit year. The slashes become the current culture's date
            // separator.
            string dt = DateTime.Now.ToString("dd/MMM/yyyy");
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "", "\\L", "\\B", "", "\\L", "Signature", "_________" });
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "Place-", "\\L", "\\B", p, "\\L", "Name of Authorized Signatory", s });
            // The Date row has one fewer formatting entry than the two rows above it. Its text
            // items are still Date-, the date, the caption and the designation.
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "Date-", "\\B", dt, "\\L", "Designation /Status", d1 });
            mrtf.EndTable();

            mrtf.NewParaGraph();

            // Only the bottom border flag is on for the closing row. The colwidth set on the next
            // line is replaced two lines later, so the table is built with edges 1000 and 16000,
            // which is two columns.
            BottomBorder = true;TopBorder = LeftBorder = RightBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500,16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1); rtfFunc.DefineArray(ref RightLineRemove, 1);
            rtfFunc.DefineArray(ref colwidth, 1000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The final row prints the fixed label in its first cell only.
            rtfFunc.PrintInTable(ref mrtf,
                new object[] { "\\L", "BrineVik: " });
            mrtf.EndTable();
        }
        /// <summary>
        /// Looks up one summary line by its point code and returns its five amounts through the ref
        /// parameters, in this order: txval, iamt, camt, samt and csamt. PrintRTF calls it just
        /// before each data row and prints the results straight into the cells. Each call
        /// overwrites all five outputs, so they can be reused from row to row. The method returns
        /// nothing and reports no failure: an unknown code simply leaves all five empty.
        /// </summary>
        public static void Datahelper(DataSet ds, String point, ref String field1, ref String field2, ref String field3, ref String field4, ref String field5)
        {
            // Clearing first keeps the contract that every call fully replaces the outputs.
            // Without it, a code with no record would print the figures of the previous lookup.
            field1 = field2 = field3 = field4 = field5 = "";
            // The filter is a DataTable.Select expression that compares the point column with the
            // code in single quotes, for example point='ANX-1_3A'. It needs a table named record
            // with a point column in ds; otherwise the indexer or Select throws.
            DataRow[] dr = ds.Tables["record"].Select("point='" + point + "'");
            // When several rows share the same point code, only the first one returned by Select
            // is used, and the rest are ignored.
            if (dr.Length != 0)
            {
                // Each amount is turned into a string with ToString and then passed to numbercomma
                // for display. A DBNull amount therefore reaches numbercomma as an empty string.
                field1 = numbercomma(dr[0]["txval"].ToString());
                field2 = numbercomma(dr[0]["iamt"].ToString());
                field3 = numbercomma(dr[0]["camt"].ToString());
                field4 = numbercomma(dr[0]["samt"].ToString());
                field5 = numbercomma(dr[0]["csamt"].ToString());
            }
        }


    }
}
