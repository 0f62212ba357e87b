/*
 * Renders a monthly self-assessed tax payment form as RTF from a DataSet. Output goes through the
 * passed RTF document object in one fixed top-to-bottom sequence: page and font setup, year and
 * month boxes, a GSTIN row with one cell per character, registrant details, a liability and credit
 * summary read from the "record" table, a payment table filled with dashes, and a verification and
 * signature block. Every table is described by static layout fields that are not declared in this
 * file, and AddTable reads them by ref. A value set for one table carries into the next unless it
 * is reassigned, so the order of the assignments matters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ICSharpCode.SharpZipLib.Zip;
using HtmlAgilityPack;
using System.Xml.XPath;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Data.OleDb;

namespace GstReporting.Displayform
{
    /// <summary>
    /// Holds only the static PrintRTF method. The margin, border, width and font fields it uses are
    /// not declared in this file. Because a static method can reach them without qualification,
    /// they are static, and their state is shared by every call.
    /// </summary>
    public class PMT08 : Displaycomman
    {
        /// <summary>
        /// Appends the whole form to mrtf and returns nothing. ds must hold an "Info" table, whose
        /// row 0 supplies the GSTIN, the names, the ARN, the dates and the signatory. It must also
        /// hold a "record" table keyed by an id column. period must be a numeric string, because
        /// Convert.ToInt32 throws FormatException on any other text. The static layout fields are
        /// left in whatever state the last table set.
        /// </summary>
        public static void PrintRTF(RTFDoc.RTF mrtf, DataSet ds, int fyear, string period)
        {
            // Add, TypeText and the other writer calls take their string by ref, so every literal
            // is first stored in a local variable. tempprintstring is reused this way for each
            // piece of free text in the method.
            string reportFILE = "PMT08.rtf";
            string tempprintstring = "";
            // Orientation is the only page setting reset here. The margins and the other values
            // passed to PageSettings keep whatever the static fields already hold, including
            // values left by an earlier report.
            pageorientation = Orientation.Potrait;
            mrtf.Alignment("L");
            mrtf.Add(ref reportFILE);
            mrtf.PageSettings(
                ref pageorientation,
                ref LeftMargin,
                ref RightMargin,
                ref TopMargin,
                ref BotMargin,
                ref FirstPage,
                ref col136printer,
                ref samefontforwhole,
                ref shirnk
                );
            mrtf.Alignment("C");
            mrtf.NewParaGraph();

            // The first paragraph is opened before the font reset, so the font change applies from
            // the next paragraph onward.
            fontsize = "10";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);

            mrtf.NewParaGraph();
            // The form title is written at 16 point bold and centred. The next block drops back to
            // 11 point regular for the rule reference.
            tempprintstring = "Form GST PMT - 08";

            fontsize = "16";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref tempprintstring);

            mrtf.NewParaGraph();
            tempprintstring = "[See rule ---]";

            fontsize = "11";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref tempprintstring);

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            fontsize = "16";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);

            tempprintstring = "Payment of self-assessed tax";
            mrtf.TypeText(ref tempprintstring);

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            // Switches to left-aligned 10 point regular text for the tables that follow. Table
            // cells inherit this font unless a later FontSize or FontBold call changes it.
            mrtf.Alignment("L");
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // Periods 1 to 3 and period 24 move the printed year forward by one. For example,
            // fyear 2023 with period "2" prints 2024, period "24" also prints 2024, and period "4"
            // prints 2023. The string is parsed separately on each side of the condition.
            if (Convert.ToInt32(period) <= 3 || Convert.ToInt32(period) == 24)
            {
                fyear = fyear + 1;
            }
            // Only the characters at indexes 0 to 3 are printed. A year with fewer than four
            // digits makes the indexing throw IndexOutOfRangeException, and a longer year shows
            // just its first four characters.
            char[] tdigit = fyear.ToString().ToCharArray();
            
            // The header tables are drawn with all four outer borders turned off. Only the line
            // lists set below, and the widths, change what AddTable draws for these rows.
            BottomBorder = RightBorder = TopBorder = LeftBorder = false;
            // Six widths, rising to 16000. Every table in this method ends its width list at
            // 16000.
            rtfFunc.DefineArray(ref colwidth, new object[] { 12000, 14000, 14500, 15000, 15500, 16000 });
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 2, 3, 4, 5, 6 });
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 1 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 1 });
            mrtf.AddTable(
            ref colwidth,
            ref LeftLineRemove,
            ref RightLineRemove,
            ref TopLineDisplay,
            ref MergeCols1,
            ref MergeCols2,
            ref TopBorder,
            ref BottomBorder,
            ref LeftBorder,
            ref RightBorder,
            ref ColumnHeight,
            ref MergeRowNo,
            ref TableAlignment,
            ref ColDataAlignment,
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether,
            inncol,
            ref MergeValue,
            ref TopBotBothBorder,
            ref CellAlignment,
            FontRotateOnMergeRow,
            ref strShowShadow);

            // The backslash strings are not counted as cells. The values "", "Financial Year" and
            // the four year characters make six cells for the six widths. The digits are chars
            // boxed into the object array, not strings.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "", "Financial Year", "\\C", tdigit[0], tdigit[1], tdigit[2], tdigit[3] });
            mrtf.EndTable();

            // Three widths for the month row: a blank cell, the "Month" label and the month text.
            rtfFunc.DefineArray(ref colwidth, new object[] { 12000, 14000, 16000 });
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 2, 3 });
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 1 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 1 });
            mrtf.AddTable(
            ref colwidth,
            ref LeftLineRemove,
            ref RightLineRemove,
            ref TopLineDisplay,
            ref MergeCols1,
            ref MergeCols2,
            ref TopBorder,
            ref BottomBorder,
             ref LeftBorder,
            ref RightBorder,
            ref ColumnHeight,
            ref MergeRowNo,
            ref TableAlignment,
            ref ColDataAlignment,
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether,
            inncol,
            ref MergeValue,
            ref TopBotBothBorder,
            ref CellAlignment,
            FontRotateOnMergeRow,
            ref strShowShadow);

            // period is parsed again here. getmonthname receives the same integer that the year
            // check used.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "", "Month", getmonthname(Convert.ToInt32(period)) });
            mrtf.EndTable();

            // Only the remove lists change for this table. The widths 12000, 14000 and 16000, the
            // TopLineDisplay list of 2 and 3, and the disabled borders all carry over from the
            // month table, and the table gets a row of three empty cells.
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2, 3 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2, 3 });
            mrtf.AddTable(
            ref colwidth,
            ref LeftLineRemove,
            ref RightLineRemove,
            ref TopLineDisplay,
            ref MergeCols1,
            ref MergeCols2,
            ref TopBorder,
            ref BottomBorder,
             ref LeftBorder,
            ref RightBorder,
            ref ColumnHeight,
            ref MergeRowNo,
            ref TableAlignment,
            ref ColDataAlignment,
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether,
            inncol,
            ref MergeValue,
            ref TopBotBothBorder,
            ref CellAlignment,
            FontRotateOnMergeRow,
            ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "", "", "" });
            mrtf.EndTable();

            mrtf.NewParaGraph();

            // Tables["Info"] returns null when no table has that name, and Rows[0] throws when the
            // table is empty. Either case stops the report here. The same row is read again for
            // the signature block near the end.
            DataRow dr = ds.Tables["Info"].Rows[0];

            // A DBNull GSTIN becomes an empty string through ToString, which sends it down the
            // blank branch below.
            char[] digit = dr["GSTIN"].ToString().ToCharArray();
            // Borders are turned on and the remove lists are set to 0. TopLineDisplay is set to 0
            // as well, and those three settings carry over to the detail table that follows.
            BottomBorder = RightBorder = TopBorder = LeftBorder = true;
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 0});
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 0});
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 0 });
            // Eighteen widths: a serial number cell, the "GSTIN" label, fifteen character boxes
            // and one trailing cell up to 16000.
            rtfFunc.DefineArray(ref colwidth, new object[] { 500,3000,3500,4000,4500,5000,5500 ,6000,6500,7000,7500,8000,8500,9000,9500,10000,10500,16000});
            mrtf.AddTable(
            ref colwidth,
            ref LeftLineRemove,
            ref RightLineRemove,
            ref TopLineDisplay,
            ref MergeCols1,
            ref MergeCols2,
            ref TopBorder,
            ref BottomBorder,
             ref LeftBorder,
            ref RightBorder,
            ref ColumnHeight,
            ref MergeRowNo,
            ref TableAlignment,
            ref ColDataAlignment,
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether,
            inncol,
            ref MergeValue,
            ref TopBotBothBorder,
            ref CellAlignment,
            FontRotateOnMergeRow,
            ref strShowShadow);

            // Only the first 15 characters are printed, so a longer value is cut off. A value of
            // 14 characters or fewer prints 16 empty cells instead. Both branches give 18 cells,
            // so the row always fills all 18 widths.
            if (digit.Length >= 15)
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "1.", "GSTIN", "\\C", digit[0], digit[1], digit[2], digit[3], digit[4], digit[5], digit[6], digit[7], digit[8], digit[9], digit[10], digit[11], digit[12], digit[13], digit[14], "" });
            else
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "1.", "GSTIN", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" });
            mrtf.EndTable();

            // Four widths for the lettered detail rows. The borders, remove lists and
            // TopLineDisplay are still the values set for the GSTIN table.
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 1000, 3000,16000});

            mrtf.AddTable(
            ref colwidth,
            ref LeftLineRemove,
            ref RightLineRemove,
            ref TopLineDisplay,
            ref MergeCols1,
            ref MergeCols2,
            ref TopBorder,
            ref BottomBorder,
             ref LeftBorder,
            ref RightBorder,
            ref ColumnHeight,
            ref MergeRowNo,
            ref TableAlignment,
            ref ColDataAlignment,
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether,
            inncol,
            ref MergeValue,
            ref TopBotBothBorder,
            ref CellAlignment,
            FontRotateOnMergeRow,
            ref strShowShadow);

            // Each value is printed with ToString and no formatting. A DBNull field shows as
            // empty, and a DateTime in FilDate prints in the default format of the current
            // culture.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "2.", "(a)", "Legal name", dr["LegalName"].ToString() });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "", "(b)", "Trade name", dr["TradeName"].ToString() });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "", "(c)", "ARN", dr["AckNo"].ToString() });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "", "(d)", "Date of filing", dr["FilDate"].ToString() });
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // The section heading table has one column and no borders. TopLineDisplay still holds
            // the 0 set before the GSTIN table.
            TopBorder = RightBorder = BottomBorder = LeftBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] {16000});
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2, 3 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2, 3 });

            mrtf.AddTable(
            ref colwidth,
            ref LeftLineRemove,
            ref RightLineRemove,
            ref TopLineDisplay,
            ref MergeCols1,
            ref MergeCols2,
            ref TopBorder,
            ref BottomBorder,
            ref LeftBorder,
            ref RightBorder,
            ref ColumnHeight,
            ref MergeRowNo,
            ref TableAlignment,
            ref ColDataAlignment,
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether,
            inncol,
            ref MergeValue,
            ref TopBotBothBorder,
            ref CellAlignment,
            FontRotateOnMergeRow,
            ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "\\B", "3. Summary of self-assessed liability and input tax credit (ITC) availed" });
            mrtf.EndTable();

            mrtf.Alignment("C");

            mrtf.FontBold(ref fontbold);
            // The amount note is written in three steps: raw text, the sign returned by
            // clspcommon.GetRupeeSign written raw, then the closing words through TypeTableText.
            // MoveNextRow and EndTable are called after these writes.
            string tempstr = "(Amount in ";
            mrtf.WriteRawText(tempstr);
            tempstr = clspcommon.GetRupeeSign();
            mrtf.WriteRawText(tempstr);
            tempstr = "in all tables)";
            mrtf.TypeTableText(ref tempstr);
            mrtf.MoveNextRow();
            mrtf.EndTable();

            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            BottomBorder = RightBorder = TopBorder = LeftBorder = true;
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] {0 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            // Six widths: Sr.No., Description and the four tax heads. TopLineDisplay lists every
            // column from 1 to 6.
            rtfFunc.DefineArray(ref colwidth, new object[] { 500,6000,8500,11000,13500,16000});
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 1,2,3,4,5,6 });

            mrtf.AddTable(
            ref colwidth,
            ref LeftLineRemove,
            ref RightLineRemove,
            ref TopLineDisplay,
            ref MergeCols1,
            ref MergeCols2,
            ref TopBorder,
            ref BottomBorder,
            ref LeftBorder,
            ref RightBorder,
            ref ColumnHeight,
            ref MergeRowNo,
            ref TableAlignment,
            ref ColDataAlignment,
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether,
            inncol,
            ref MergeValue,
            ref TopBotBothBorder,
            ref CellAlignment,
            FontRotateOnMergeRow,
            ref strShowShadow);

            // The first row holds the six headings. The second row numbers the columns 1 to 6, and
            // its count must match the widths.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "\\B", "Sr.No.","\\C","\\B","Description","\\L","\\B","Integrated Tax","\\B","Central Tax", "\\B", "State/UT Tax", "\\B", "Cess"});
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B","1","\\B","2","\\B","3","\\B","4","\\B","5","\\B","6"});

            // The filter string becomes "id=1". Only the first matching row is printed, so any
            // duplicate ids are ignored, and when no row matches, the row prints 0.00 in all four
            // tax columns. Select throws if the record table has no id column.
            DataRow[] drall = ds.Tables["record"].Select("id=" + 1);
            if (drall.Length != 0)
            {
                // The four amounts go to numbercomma as strings. A DBNull amount reaches it as an
                // empty string.
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "1.", "\\L", "Liability to pay tax (other than reverse charge)", "\\R", numbercomma(drall[0]["iamt"].ToString()), "\\R", numbercomma(drall[0]["camt"].ToString()), "\\R", numbercomma(drall[0]["samt"].ToString()), "\\R", numbercomma(drall[0]["csamt"].ToString()) });
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "1.", "\\L", "Liability to pay tax (other than reverse charge)", "\\R", "0.00","\\R", "0.00", "\\R", "0.00", "\\R", "0.00"});
            }

            // Row 2 follows the same pattern as row 1, with the filter "id=2". Row 3 below uses
            // "id=3", and each row falls back to 0.00 when its id is missing.
            drall = ds.Tables["record"].Select("id=" + 2);
            if (drall.Length != 0)
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "2.", "\\L", "Liability to pay tax (reverse charge)", "\\R", numbercomma(drall[0]["iamt"].ToString()), "\\R", numbercomma(drall[0]["camt"].ToString()), "\\R", numbercomma(drall[0]["samt"].ToString()), "\\R", numbercomma(drall[0]["csamt"].ToString()) });
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "2.", "\\L", "Liability to pay tax (reverse charge)", "\\R", "0.00", "\\R", "0.00", "\\R", "0.00", "\\R", "0.00"});
            }

            drall = ds.Tables["record"].Select("id=" + 3);
            if (drall.Length != 0)
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "3.", "\\L", "Input tax credit availed", "\\R", numbercomma(drall[0]["iamt"].ToString()), "\\R", numbercomma(drall[0]["camt"].ToString()), "\\R", numbercomma(drall[0]["samt"].ToString()), "\\R", numbercomma(drall[0]["csamt"].ToString()) });
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "3.", "\\L", "Input tax credit availed", "\\R", "0.00", "\\R", "0.00", "\\R", "0.00", "\\R", "0.00"});
            }
            mrtf.EndTable();

            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // The section 4 heading is another borderless one-column table at 11 point. The font
            // drops to 9 point again before the payment grid.
            TopBorder = RightBorder = BottomBorder = LeftBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { 16000 });
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2, 3 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2, 3 });

            mrtf.AddTable(
            ref colwidth,
            ref LeftLineRemove,
            ref RightLineRemove,
            ref TopLineDisplay,
            ref MergeCols1,
            ref MergeCols2,
            ref TopBorder,
            ref BottomBorder,
            ref LeftBorder,
            ref RightBorder,
            ref ColumnHeight,
            ref MergeRowNo,
            ref TableAlignment,
            ref ColDataAlignment,
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether,
            inncol,
            ref MergeValue,
            ref TopBotBothBorder,
            ref CellAlignment,
            FontRotateOnMergeRow,
            ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "\\B", "4. Payment of tax" });
            mrtf.EndTable();

            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            BottomBorder = RightBorder = TopBorder = LeftBorder = true;
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            // Seven widths for the upper header. Its boundaries at 2000, 4000, 6000, 8000 and
            // 12000 all reappear in the sub-table below, so the group headings sit over their
            // sub-columns.
            rtfFunc.DefineArray(ref colwidth, new object[] { 500,2000,4000,6000,8000,12000,16000});
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 1, 2, 3,4,5,6,7 });

            mrtf.AddTable(
            ref colwidth,
            ref LeftLineRemove,
            ref RightLineRemove,
            ref TopLineDisplay,
            ref MergeCols1,
            ref MergeCols2,
            ref TopBorder,
            ref BottomBorder,
            ref LeftBorder,
            ref RightBorder,
            ref ColumnHeight,
            ref MergeRowNo,
            ref TableAlignment,
            ref ColDataAlignment,
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether,
            inncol,
            ref MergeValue,
            ref TopBotBothBorder,
            ref CellAlignment,
            FontRotateOnMergeRow,
            ref strShowShadow);

            // The header row is closed in its own table, and the body uses a 15-column table. For
            // example, "Tax payable" spans 2000 to 4000, which covers the sub-columns ending at
            // 3000 and 4000. "Paid in cash" spans 12000 to 16000, which covers three sub-columns.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "\\B", "Sr.No.", "\\C", "\\B", "Description", "\\L", "\\B", "Tax payable", "\\B", "Tax already paid, if any", "\\B", "Adjustment of negative liability of previous tax period", "\\B", "Paid through ITC", "\\B", "Paid in cash" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 11000, 12000,13000,14000, 16000 });
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 1, 2, 3, 4, 5, 6, 7 });

            mrtf.AddTable(
            ref colwidth,
            ref LeftLineRemove,
            ref RightLineRemove,
            ref TopLineDisplay,
            ref MergeCols1,
            ref MergeCols2,
            ref TopBorder,
            ref BottomBorder,
            ref LeftBorder,
            ref RightBorder,
            ref ColumnHeight,
            ref MergeRowNo,
            ref TableAlignment,
            ref ColDataAlignment,
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether,
            inncol,
            ref MergeValue,
            ref TopBotBothBorder,
            ref CellAlignment,
            FontRotateOnMergeRow,
            ref strShowShadow);

            // The 15 cells are two blanks under Sr.No. and Description, then a reverse-charge and
            // other pair for each of the first three groups. After those come four tax heads for
            // ITC and three cash heads.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "","","\\B", "Reverse charge","\\B","Other than reverse charge","\\B", "Reverse charge", "\\B", "Other than reverse charge", "\\B", "Reverse charge", "\\B", "Other than reverse charge", "\\B", "Integrated tax", "\\B", "Central tax", "\\B", "State/UT tax", "\\B", "Cess", "\\B", "Tax/Cess", "\\B", "Interest", "\\B", "Late Fee"});
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "1", "\\B", "2", "\\B", "3", "\\B", "4", "\\B", "5", "\\B", "6", "\\B", "7", "\\B", "8", "\\B", "9", "\\B", "10", "\\B", "11", "\\B", "12", "\\B", "13", "\\B", "14", "\\B", "15" });

            // Every value cell in rows 1 to 5 is a dash. No value from ds is used in section 4.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "1.", "\\L", "Integrated tax", "\\C" ,"-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "2.", "\\L", "Central tax", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "3.", "\\L", "State/UT tax", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "4.", "\\L", "Cess", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-" });
            // The Total row has the same 15 cells, with an extra marker placed before the label.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "5.", "\\L", "\\B", "Total", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-", "\\C", "-" });
            mrtf.EndTable();

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            fontsize = "12";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            mrtf.Alignment("L");

            // The verification heading is 12 point bold and left aligned. The declaration text
            // that follows is set in 9 point regular.
            tempprintstring = "5.Verification";
            mrtf.TypeText(ref tempprintstring);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            tempprintstring = "I hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my knowledge and belief and nothing has been concealed therefrom.";
            mrtf.TypeText(ref tempprintstring);

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            fontbold = false;
            mrtf.FontBold(ref fontbold);

            LeftBorder = RightBorder = BottomBorder = TopBorder = false;
            // The signature block is a borderless four-column table with TopLineDisplay cleared to
            // 0. The labels sit in the outer cells and the values in the cells beside or below
            // them.
            rtfFunc.DefineArray(ref colwidth, new object[] {1000,7500,11000,16000});
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2, 3,4 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2, 3,4 });
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] {0 });


            mrtf.AddTable(
            ref colwidth,
            ref LeftLineRemove,
            ref RightLineRemove,
            ref TopLineDisplay,
            ref MergeCols1,
            ref MergeCols2,
            ref TopBorder,
            ref BottomBorder,
            ref LeftBorder,
            ref RightBorder,
            ref ColumnHeight,
            ref MergeRowNo,
            ref TableAlignment,
            ref ColDataAlignment,
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether,
            inncol,
            ref MergeValue,
            ref TopBotBothBorder,
            ref CellAlignment,
            FontRotateOnMergeRow,
            ref strShowShadow);

            // All four values come from the same Info row read earlier. A DBNull field becomes an
            // empty string.
            string sign = dr["AuthSignatury"].ToString();
            string desg = dr["AuthDesig"].ToString();
            string place = dr["ReturnPlace"].ToString();
            string date = dr["ReturnDate"].ToString();
            
            // The six rows alternate between labels and values. Each right-hand label, such as
            // "Signature", "Name of Authorized Signatory" or "Designation /Status", has its value
            // in the row beneath it. Place and Date show their values in the second cell of the
            // label rows, and every row has four cells.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "\\B", "", "", "", "\\R", "\\B", "Signature" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "", "", "", "\\R","" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "\\B", "Place:",place,"", "\\R", "\\B", "Name of Authorized Signatory" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "", "", "", "\\R", sign });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "\\B", "Date:", date, "", "\\R", "\\B", "Designation /Status" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "", "\\L", "", "", "\\R", desg });
            mrtf.EndTable();
            mrtf.NewParaGraph();
            // The closing table keeps only a bottom border. colwidth is assigned twice, so
            // AddTable receives the single width 16000 from the later assignment.
            TopBorder = RightBorder = LeftBorder = false;
            BottomBorder = true;
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 16000 });
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 1 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 1 });
            rtfFunc.DefineArray(ref colwidth, new object[] { 16000 });
            mrtf.AddTable(
                ref colwidth,
                ref LeftLineRemove,
                ref RightLineRemove,
                ref TopLineDisplay,
                ref MergeCols1,
                ref MergeCols2,
                ref TopBorder,
                ref BottomBorder,
                ref LeftBorder,
                ref RightBorder,
                ref ColumnHeight,
                ref MergeRowNo,
                ref TableAlignment,
                ref ColDataAlignment,
                ref CellLeftMargin,
                ref CellRightMargin,
                ref CellTopMargin,
                ref CellBottomMargin,
                ref KeepRowtogether,
                inncol,
                ref MergeValue,
                ref TopBotBothBorder,
                ref CellAlignment,
                FontRotateOnMergeRow,
                ref strShowShadow);
            // Prints a single left-aligned cell in the bordered one-column table. EndTable then
            // closes the last table, which ends the document content.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L","BrineVik: "});
            mrtf.EndTable();
        }
    }
}
