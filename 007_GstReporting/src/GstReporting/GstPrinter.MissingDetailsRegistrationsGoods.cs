/*
 * Writes two parts of a form into the shared RTF document held in rtfDocument: a fixed list of
 * eleven existing registrations read from the first row of one DataTable, and goods and services
 * lists read from two DataTables and padded with blank numbered rows. Each block runs the same
 * sequence: close the open table with EndTable, refill the instance arrays Colwidth,
 * TopLineDisplay, LeftLineRemove and RightLineRemove with DefineArray, open a table with AddTable
 * (all layout fields passed by ref), write a row with PrintInTable11 and advance with MoveNextRow.
 * The layout arrays are instance fields, so whatever one block sets stays in force for the next
 * AddTable until it is redefined. Section numbers come from the caller's counter snoMain, passed
 * by ref, advanced once per section and turned into a label by GetSnoLetter. Item numbers append a
 * per-section count to that label. Neither method closes its last table; each instead starts with
 * EndTable to close whatever the previous writer left open.
 */
using System;
using System.Data;

namespace GstReporting
{
    public partial class GstPrinter
    {
        /// <summary>
        /// Emits the Existing Registration Details section: a bold heading row, a column-header
        /// row, then one row per registration type, with its number and date taken from dt.Rows[0].
        /// Only the first row of dt is read. dt must have at least one row, or dt.Rows[0] throws
        /// IndexOutOfRangeException, and every column named below must exist in it. snoMain is
        /// advanced by one, so a caller passing 2 gets 3 back and the heading is labelled
        /// GetSnoLetter(3).
        /// </summary>
        private void Print_ExistingRegistrationDetails(DataTable dt, ref int snoMain)
        {
            // Closes the table left open by the previous section before any layout array is
            // redefined for the heading.
            rtfDocument.EndTable();
            // Per-section item counter; the first registration row becomes number 1.
            var isno = 0;
            snoMain = snoMain + 1;
            var strSNo = GetSnoLetter(snoMain);
            // The heading table has three columns, and TopLineDisplay lists all three of them.
            RTFFunc.DefineArray(ref TopLineDisplay, 1, 2, 3);
            // Widths 600 + 9900 + 300 add to 10800, the same total as every other width set in
            // this file, so the heading matches the width of the tables under it.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 9900, 300));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            // The heading is written at size 9. FontSize takes the string field by ref, so
            // FontSizeRTF must hold the wanted size before each call.
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // Each heading cell takes a bold flag, an alignment code and a text: the section label
            // centred, the title left-aligned, and an empty narrow cell at the right.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", strSNo, "\\B", "\\L",
                "Existing Registration Details", "\\B", "\\C", "");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Only column 6 is listed for the column-header row; the numbers here run 1 to 6
            // against the six widths below.
            RTFFunc.DefineArray(ref TopLineDisplay, 6);

            // Six columns: item number, registration label, a 1000-wide cell that data rows fill
            // with the word Enter, registration number, date, and an empty 300-wide end column;
            // 600+4000+1000+3400+1500+300 = 10800.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 3400, 1500, 300));

            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // RightLineRemove 2,3,4 and LeftLineRemove 3,4,5 apply to the column-header table
            // only; both are set to 0 again before the data tables are added.
            RTFFunc.DefineArray(ref RightLineRemove, 2, 3, 4);
            RTFFunc.DefineArray(ref LeftLineRemove, 3, 4, 5);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            // Header cells are alignment/text pairs; the empty texts sit over the item-number
            // column and the Enter column.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "", "\\C", "Registered Under", "\\C", "", "\\C", "Reg. No.", "\\C",
                "Reg. Date", "");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // The first data row gets its own table, with TopLineDisplay listing columns 2 to 6,
            // unlike the single column 6 used for the header and for the later rows.
            RTFFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 6);
            RTFFunc.DefineArray(ref RightLineRemove, 0);
            RTFFunc.DefineArray(ref LeftLineRemove, 0);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            isno = isno + 1;
            // An item number is the section label, a space and the count, so this first row
            // carries the label followed by 1.
            var strItemSno = strSNo + " " + Convert.ToString(isno);
            // Convert.ToString returns an empty string for DBNull, so a registration with no value
            // prints as a blank cell rather than throwing.
            var strRegDetails = Convert.ToString(dt.Rows[0]["StateVatRegDetail"]);
            var strRegDate = Convert.ToString(dt.Rows[0]["StateVatRegDate"]);
            // Blank or whitespace-only dates are printed as they are. Anything else must parse as
            // a date, or Convert.ToDateTime throws FormatException and the section stops partway
            // through its table.
            if (strRegDate.Trim() != "")
            {
                // Parsing uses the current culture. The slashes in dd/MM/yyyy are replaced by that
                // culture's date separator, so the output is day, month, four-digit year,
                // separated by slashes only where the culture uses them.
                strRegDate = Convert.ToDateTime(strRegDate).ToString("dd/MM/yyyy");
            }

            // The third column always holds the literal Enter; the label, number and date columns
            // are left-aligned.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", "State VAT Registration (TIN)", "\\C", "Enter",
                "\\L", strRegDetails, "\\L", strRegDate, "");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // This table stays open for the remaining ten registration rows, which are added with
            // MoveNextRow alone and so share its TopLineDisplay of column 6.
            RTFFunc.DefineArray(ref TopLineDisplay, 6);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            // Each registration repeats the same read, date-format and print steps with its own
            // pair of columns. The count keeps rising, so CST is item 2 and the final excise row
            // is item 11.
            isno = isno + 1;
            strItemSno = strSNo + " " + Convert.ToString(isno);
            strRegDetails = Convert.ToString(dt.Rows[0]["CstRegDetail"]);
            strRegDate = Convert.ToString(dt.Rows[0]["CstRegDate"]);
            if (strRegDate.Trim() != "")
            {
                strRegDate = Convert.ToDateTime(strRegDate).ToString("dd/MM/yyyy");
            }

            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", "CST Registration No.", "\\C", "Enter", "\\L",
                strRegDetails, "\\L", strRegDate, "");
            rtfDocument.MoveNextRow();
            isno = isno + 1;
            strItemSno = strSNo + " " + Convert.ToString(isno);
            strRegDetails = Convert.ToString(dt.Rows[0]["ServiceTaxRegDetail"]);
            strRegDate = Convert.ToString(dt.Rows[0]["ServiceTaxRegDate"]);
            if (strRegDate.Trim() != "")
            {
                strRegDate = Convert.ToDateTime(strRegDate).ToString("dd/MM/yyyy");
            }
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", "Service Tax Registration", "\\C", "Enter",
                "\\L", strRegDetails, "\\L", strRegDate, "");
            rtfDocument.MoveNextRow();
            isno = isno + 1;
            strItemSno = strSNo + " " + Convert.ToString(isno);
            strRegDetails = Convert.ToString(dt.Rows[0]["CentralExciseRegDetail"]);
            strRegDate = Convert.ToString(dt.Rows[0]["CentralExciseRegDate"]);
            if (strRegDate.Trim() != "")
            {
                strRegDate = Convert.ToDateTime(strRegDate).ToString("dd/MM/yyyy");
            }
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", "Central Excise Registration", "\\C", "Enter",
                "\\L", strRegDetails, "\\L", strRegDate, "");
            rtfDocument.MoveNextRow();
            isno = isno + 1;
            strItemSno = strSNo + " " + Convert.ToString(isno);
            // DataRow lookup by name tries an exact match first and then a case-insensitive one,
            // so the mixed casing across these column pairs resolves as long as no two columns
            // differ only by case.
            strRegDetails = Convert.ToString(dt.Rows[0]["IecregDetail"]);
            strRegDate = Convert.ToString(dt.Rows[0]["IecregDate"]);
            if (strRegDate.Trim() != "")
            {
                strRegDate = Convert.ToDateTime(strRegDate).ToString("dd/MM/yyyy");
            }
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", "IEC No.(Importer Exporter Code Number)", "\\C",
                "Enter", "\\L", strRegDetails, "\\L", strRegDate, "");
            rtfDocument.MoveNextRow();
            isno = isno + 1;
            strItemSno = strSNo + " " + Convert.ToString(isno);
            strRegDetails = Convert.ToString(dt.Rows[0]["CinregDetail"]);
            strRegDate = Convert.ToString(dt.Rows[0]["CinRegDate"]);
            if (strRegDate.Trim() != "")
            {
                strRegDate = Convert.ToDateTime(strRegDate).ToString("dd/MM/yyyy");
            }
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", "Corporate (CIN) / Foreign Company Registration Number", "\\C", "Enter",
                "\\L", strRegDetails, "\\L", strRegDate, "");
            rtfDocument.MoveNextRow();
            isno = isno + 1;
            strItemSno = strSNo + " " + Convert.ToString(isno);
            strRegDetails = Convert.ToString(dt.Rows[0]["LLPregDetail"]);
            strRegDate = Convert.ToString(dt.Rows[0]["LLPRegDate"]);
            if (strRegDate.Trim() != "")
            {
                strRegDate = Convert.ToDateTime(strRegDate).ToString("dd/MM/yyyy");
            }
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", "LLP / Foreign LLP Identification Number", "\\C", "Enter",
                "\\L", strRegDetails, "\\L", strRegDate, "");
            rtfDocument.MoveNextRow();
            isno = isno + 1;
            strItemSno = strSNo + " " + Convert.ToString(isno);
            strRegDetails = Convert.ToString(dt.Rows[0]["EntryTaxregDetail"]);
            strRegDate = Convert.ToString(dt.Rows[0]["EntryTaxRegDate"]);
            if (strRegDate.Trim() != "")
            {
                strRegDate = Convert.ToDateTime(strRegDate).ToString("dd/MM/yyyy");
            }
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", "Entry Tax Registration Number", "\\C",
                "Enter", "\\L", strRegDetails, "\\L", strRegDate, "");
            rtfDocument.MoveNextRow();
            isno = isno + 1;
            strItemSno = strSNo + " " + Convert.ToString(isno);
            strRegDetails = Convert.ToString(dt.Rows[0]["ETaxregDetail"]);
            strRegDate = Convert.ToString(dt.Rows[0]["ETaxRegDate"]);
            if (strRegDate.Trim() != "")
            {
                strRegDate = Convert.ToDateTime(strRegDate).ToString("dd/MM/yyyy");
            }
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", "Entertainment Tax Registration Number", "\\C",
                "Enter", "\\L", strRegDetails, "\\L", strRegDate, "");
            rtfDocument.MoveNextRow();
            isno = isno + 1;
            strItemSno = strSNo + " " + Convert.ToString(isno);
            strRegDetails = Convert.ToString(dt.Rows[0]["HotelregDetail"]);
            strRegDate = Convert.ToString(dt.Rows[0]["HotelRegDate"]);
            if (strRegDate.Trim() != "")
            {
                strRegDate = Convert.ToDateTime(strRegDate).ToString("dd/MM/yyyy");
            }
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", "Hotel and Luxury Registration Number", "\\C",
                "Enter", "\\L", strRegDetails, "\\L", strRegDate, "");
            rtfDocument.MoveNextRow();
            isno = isno + 1;
            strItemSno = strSNo + " " + Convert.ToString(isno);
            strRegDetails = Convert.ToString(dt.Rows[0]["ExciseDetail"]);
            strRegDate = Convert.ToString(dt.Rows[0]["ExciseDate"]);
            if (strRegDate.Trim() != "")
            {
                strRegDate = Convert.ToDateTime(strRegDate).ToString("dd/MM/yyyy");
            }
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", "Registration under Duty of Excise on Medicinal & Toilet Preparation Act", "\\C",
                "Enter", "\\L", strRegDetails, "\\L", strRegDate, "");
            // The section ends with the last registration row still in an open table; the next
            // section's opening EndTable closes it.
            rtfDocument.MoveNextRow();
        }

        /// <summary>
        /// Emits two consecutive sections: Detail of Goods from dtGood and Detail of Services from
        /// dtservices, each with a bold heading, a column-header row and one numbered row per
        /// source row. Lists shorter than five rows are padded with blank numbered rows up to five.
        /// An empty goods table yields six blank rows and an empty services table five. snoMain is
        /// advanced twice, once per section: entering with 4 gives headings GetSnoLetter(5) and
        /// GetSnoLetter(6) and leaves 6 for the caller.
        /// </summary>
        private void Print_Details_of_Good_Services_suppliedMissingDetail(DataTable dtGood, DataTable dtservices,
            ref int snoMain)
        {
            // Closes whatever table the caller left open before the goods heading is laid out.
            rtfDocument.EndTable();
            var isno = 0;
            snoMain = snoMain + 1;
            var strSNo = GetSnoLetter(snoMain);
            RTFFunc.DefineArray(ref TopLineDisplay, 1, 2, 3);
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 9900, 300));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // The same three-cell bold heading layout as the registration section, at font size 9.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", strSNo, "\\B", "\\L", "Detail of Goods", "\\B", "\\C", "");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            RTFFunc.DefineArray(ref TopLineDisplay, 6);

            // These line-removal settings are in force for the goods column-header row that
            // follows.
            RTFFunc.DefineArray(ref RightLineRemove, 2, 3, 4);
            RTFFunc.DefineArray(ref LeftLineRemove, 3, 4, 5);

            // Goods body columns: item number, two 2000-wide code columns, a 1000-wide Enter
            // column, a 4900-wide description and the 300 end column, again 10800 in total.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 2000, 2000, 1000, 4900, 300));
            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            // Header text sits over columns 2, 3 and 5; columns 1, 4 and 6 are left blank.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "", "\\C", "HSN Chapter", "\\C", "HSN Item Code", "\\C", "",
                "\\C", "Description", "");
            rtfDocument.MoveNextRow();
            var i = 0;

            var strItemSno = "";

            // Two layouts: real rows followed by padding, or, when there are no rows, a fixed run
            // of blank rows.
            if (dtGood.Rows.Count > 0)
            {
                // Each goods row is its own table. EndTable followed by AddTable on every pass
                // lets the first row use a different TopLineDisplay from the rest.
                for (i = 0; i < dtGood.Rows.Count; i++)
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref RightLineRemove, 0);
                    RTFFunc.DefineArray(ref RightLineRemove, 0);
                    // Only the first row lists columns 2 to 6 in TopLineDisplay; the rows after it
                    // list just column 6.
                    if (i == 0)
                    {
                        RTFFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 6);
                    }
                    else
                    {
                        RTFFunc.DefineArray(ref TopLineDisplay, 6);
                    }
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                        ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                        ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                        ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                        ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                        ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    isno = isno + 1;
                    strItemSno = strSNo + " " + Convert.ToString(isno);
                    // Cells in order are item number, HSNcode, HSNChaptercode, Enter and HSNdesc.
                    // DataRow values go through ToString, so DBNull prints as an empty cell.
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", dtGood.Rows[i]["HSNcode"].ToString(), "\\L",
                        dtGood.Rows[i]["HSNChaptercode"].ToString(), "\\C", "Enter", "\\L",
                        dtGood.Rows[i]["HSNdesc"].ToString(), "");
                    rtfDocument.MoveNextRow();
                }
                // Pads to five rows in total. With 2 goods rows the loop runs 5 - 2 = 3 times,
                // giving items 3 to 5. With five or more rows the bound is zero or negative and
                // nothing is added.
                for (i = 0; i < (5 - dtGood.Rows.Count); i++)
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref RightLineRemove, 0);
                    RTFFunc.DefineArray(ref RightLineRemove, 0);
                    // Padding rows always use TopLineDisplay 6 and carry only the item number and
                    // Enter.
                    RTFFunc.DefineArray(ref TopLineDisplay, 6);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                        ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                        ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                        ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                        ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                        ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    isno = isno + 1;
                    strItemSno = strSNo + " " + Convert.ToString(isno);
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", "", "\\L", "", "\\C", "Enter", "\\L", "",
                        "");
                    rtfDocument.MoveNextRow();
                }
            }
            else
            {
                // With no goods rows this loop writes six blank rows, numbered 1 to 6; the first
                // lists columns 2 to 6 in TopLineDisplay.
                for (i = 0; i < 6; i++)
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref RightLineRemove, 0);
                    RTFFunc.DefineArray(ref RightLineRemove, 0);
                    if (i == 0)
                    {
                        RTFFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 6);
                    }
                    else
                    {
                        RTFFunc.DefineArray(ref TopLineDisplay, 6);
                    }
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                        ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                        ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                        ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                        ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                        ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    isno = isno + 1;
                    strItemSno = strSNo + " " + Convert.ToString(isno);
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", "", "\\L", "", "\\C", "Enter", "\\L", "",
                        "");
                    rtfDocument.MoveNextRow();
                }
            }
            // Closes the last goods table before the services heading is built.
            rtfDocument.EndTable();
            // Resetting the count makes the services items start again at 1 under their own label.
            isno = 0;
            // Second advance of the caller's counter during this call.
            snoMain = snoMain + 1;
            strSNo = GetSnoLetter(snoMain);
            RTFFunc.DefineArray(ref TopLineDisplay, 1, 2, 3);
            RTFFunc.DefineArray(ref RightLineRemove, 0);
            RTFFunc.DefineArray(ref RightLineRemove, 0);
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 9900, 300));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", strSNo, "\\B", "\\L", "Detail of Services", "\\B", "\\C", "");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref TopLineDisplay, 6);
            // The services body has five columns, so the line-removal lists shrink to columns 2,3
            // and 3,4.
            RTFFunc.DefineArray(ref RightLineRemove, 2, 3);
            RTFFunc.DefineArray(ref LeftLineRemove, 3, 4);

            // Five widths: item number, a 4000-wide service code, a 1000-wide Enter column, a
            // 4900-wide description and the 300 end column, still 10800 in total.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            // Header text sits over the code and description columns; the item-number, Enter and
            // end columns stay blank.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "", "\\C", "Service Code", "\\C", "", "\\C", "Description", "");
            rtfDocument.MoveNextRow();
            strItemSno = "";
            // Uses the same real-rows-then-padding pattern as the goods, but with five columns.
            if (dtservices.Rows.Count > 0)
            {
                for (i = 0; i < dtservices.Rows.Count; i++)
                {
                    rtfDocument.EndTable();
                    // The first services row lists columns 2 to 5; later real rows list only
                    // column 5, the last of this table's five columns.
                    if (i == 0)
                    {
                        RTFFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5);
                    }
                    else
                    {
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    }
                    RTFFunc.DefineArray(ref RightLineRemove, 0);
                    RTFFunc.DefineArray(ref RightLineRemove, 0);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                        ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                        ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                        ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                        ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                        ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    isno = isno + 1;
                    strItemSno = strSNo + " " + Convert.ToString(isno);
                    // Cells are item number, HSNcode, Enter and DescGoods, taken from the current
                    // services row.
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", dtservices.Rows[i]["HSNcode"].ToString(),
                        "\\C", "Enter", "\\L", dtservices.Rows[i]["DescGoods"].ToString(), "");
                    rtfDocument.MoveNextRow();
                }
                // Pads to five rows as the goods section does: 1 service row gives 4 blank rows,
                // numbered 2 to 5. These pass 6 to TopLineDisplay, rather than the 5 used for real
                // rows.
                for (i = 0; i < (5 - dtservices.Rows.Count); i++)
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref TopLineDisplay, 6);
                    RTFFunc.DefineArray(ref RightLineRemove, 0);
                    RTFFunc.DefineArray(ref RightLineRemove, 0);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                        ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                        ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                        ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                        ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                        ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    isno = isno + 1;
                    strItemSno = strSNo + " " + Convert.ToString(isno);
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", "", "\\C", "Enter", "\\L", "", "");
                    rtfDocument.MoveNextRow();
                }
            }
            else
            {
                // With no services rows, five blank rows are written; the first lists columns 2 to
                // 5 and the rest list column 6. As with the goods, the last table is left open for
                // the next section to close.
                for (i = 0; i < 5; i++)
                {
                    rtfDocument.EndTable();
                    if (i == 0)
                    {
                        RTFFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5);
                    }
                    else
                    {
                        RTFFunc.DefineArray(ref TopLineDisplay, 6);
                    }
                    RTFFunc.DefineArray(ref RightLineRemove, 0);
                    RTFFunc.DefineArray(ref RightLineRemove, 0);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                        ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                        ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                        ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                        ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                        ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    isno = isno + 1;
                    strItemSno = strSNo + " " + Convert.ToString(isno);
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", strItemSno, "\\L", "", "\\C", "Enter", "\\L", "", "");
                    rtfDocument.MoveNextRow();
                }
            }
        }
    }
}
