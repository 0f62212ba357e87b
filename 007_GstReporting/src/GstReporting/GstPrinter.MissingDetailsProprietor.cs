/*
 * For each proprietor row in a DataTable, writes a numbered heading row into the shared RTF
 * document. It then writes one row for every blank personal or address field, naming the field and
 * whether it must be entered or selected. All output goes through the partial class's shared
 * fields: rtfDocument, the layout arrays passed to AddTable, and FontSizeRTF/FontSizeDOS. Each
 * section follows the same order: end the current table, define its column layout, add the new
 * table, set the font, print the row, then move to the next row. The caller's running serial
 * number is passed by ref, so numbering continues across sections.
 */
using System;
using System.Data; using System.Data.SqlClient; using System.Data.OleDb;
using RTFDoc;
using Excel;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace GstReporting
{
    public partial class GstPrinter
    {
        #region 

        /// <summary>
        /// Runs one loop iteration per row of dtpropdata. Every row must have the columns
        /// Firstname, MidName, lastname, propImage, ffrname, fmdname, fltname, birth, sex, PanNo,
        /// rstatu, mobile, email, flatno, street, area, city, pin and state, because the DataRow
        /// string indexer throws ArgumentException for an unknown column name. Values are compared
        /// through ToString().Trim(), and DBNull.ToString() gives an empty string, so a null cell
        /// counts as missing just like blank text. With an empty table the loop never runs, nothing
        /// is written and snoMain is unchanged.
        /// </summary>
        private void Print_DetailsofProprietor_status1MissingDetail(System.Data.DataTable dtpropdata, ref int snoMain)
        {
            // k numbers the missing-field rows of the current proprietor only and is reset to zero
            // for every row; l is the row index.
            int k = 0;
            int l = 0;
            // snostr holds the label for the current proprietor, and counter holds the label for
            // each missing-field row built from it.
            string snostr = "";
            string counter = "";

            l = 0;
            for (; l < dtpropdata.Rows.Count; l++)
            {
                // Closes whatever table the caller or the previous proprietor's last row left
                // open, so the heading starts its own three-column table.
                rtfDocument.EndTable();
                k = 0;
                // snoMain is increased before the label is made, so the first proprietor gets the
                // caller's value plus one. For example, if snoMain is 3 on entry and there are two
                // rows, labels are taken for 4 and 5 and the caller sees 5 afterwards.
                snoMain = snoMain + 1;
                snostr = GetSnoLetter(snoMain);

                // Sets the TopLineDisplay values for the three-column heading table; these must be
                // defined before AddTable reads them.
                RTFFunc.DefineArray(ref TopLineDisplay, 1, 2, 3);
                // Heading widths 600 + 9900 + 300 add up to 10800. The five-column detail widths
                // further down (600 + 4000 + 1000 + 4900 + 300) also add up to 10800, so heading
                // and detail tables span the same total width.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 9900, 300));
                // AddTable takes its layout from many class-level fields. Values left in them by
                // other methods of the class shape this table too; only TopLineDisplay and
                // Colwidth are reset here.
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // The heading row is printed at size 9, so the size is applied before
                // PrintInTable11 writes the cells.
                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                // Puts the serial label in the first cell and the proprietor's three name parts,
                // joined by single spaces, in the middle cell, leaving the narrow last cell empty.
                // If all parts are blank, the heading still prints with only the trailing spaces
                // after the fixed text.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", snostr, "\\B", "\\L", "Detail of Proprietor " + dtpropdata.Rows[l]["Firstname"].ToString() + " " + dtpropdata.Rows[l]["MidName"].ToString() + " " + dtpropdata.Rows[l]["lastname"].ToString(), "\\B", "\\C", "");
                rtfDocument.MoveNextRow();
                // Restores size 10 after the heading, so the missing-field rows below use the
                // larger font even when no detail table resets it.
                FontSizeRTF = "10";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                // The name parts are joined with no separator and then trimmed, so the name counts
                // as missing only when all three are empty or whitespace. For example, Firstname "
                // " with the other two empty gives " ", which trims to "" and adds the "Person
                // Name" row.
                if ((dtpropdata.Rows[l]["Firstname"].ToString() + dtpropdata.Rows[l]["MidName"].ToString() + dtpropdata.Rows[l]["lastname"].ToString()).Trim() == "")
                {
                    // Every missing-field block repeats the same sequence: end the table, define a
                    // five-column layout, set size 10, add the table, advance k, print, move to
                    // the next row. Each missing field therefore gets its own one-row table rather
                    // than sharing one.
                    rtfDocument.EndTable();
                    // Sets the TopLineDisplay values for the five-column detail layout that the
                    // following AddTable uses.
                    RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    // k is increased only when a field is missing, so the numbers stay contiguous
                    // whatever fields are present. If the name is present but the photo and father
                    // name are missing, the photo row gets "S 1" and the father-name row "S 2",
                    // where S is snostr.
                    k = k + 1;
                    counter = snostr + " " + k.ToString();
                    // Fills the five columns as counter, field label, the word "Enter", and two
                    // empty cells, matching the widths set on the line above.
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", counter, "\\L", "Person Name", "\\C", "Enter", "", "");
                    rtfDocument.MoveNextRow();
                }
                // The photo is tested through ToString, so only a null or blank-text value counts
                // as missing. Any other stored value, whatever its type, turns into non-empty text
                // and is treated as present.
                if (dtpropdata.Rows[l]["propImage"].ToString().Trim() == "")
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    k = k + 1;
                    counter = snostr + " " + k.ToString();
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", counter, "\\L", "Proprieter photo", "\\C", "Enter", "", "");
                    rtfDocument.MoveNextRow();
                }
                // Father's name uses the same rule as the proprietor's name: the three parts are
                // joined without separators, and only an all-blank result adds the row.
                if ((dtpropdata.Rows[l]["ffrname"].ToString() + dtpropdata.Rows[l]["fmdname"].ToString() + dtpropdata.Rows[l]["fltname"].ToString()).Trim() == "")
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    k = k + 1;
                    counter = snostr + " " + k.ToString();
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", counter, "\\L", "Father Name", "\\C", "Enter", "", "");
                    rtfDocument.MoveNextRow();
                }
                // A date held as a typed value converts to non-empty text, so this row appears
                // only when the birth cell is null or blank text.
                if (dtpropdata.Rows[l]["birth"].ToString().Trim() == "")
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    k = k + 1;
                    counter = snostr + " " + k.ToString();
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", counter, "\\L", "Date of Birth", "\\C", "Enter", "", "");
                    rtfDocument.MoveNextRow();
                }
                // Gender counts as missing only when its text is empty after trimming.
                if (dtpropdata.Rows[l]["sex"].ToString().Trim().Trim() == "")
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    k = k + 1;
                    counter = snostr + " " + k.ToString();
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", counter, "\\L", "Gender", "\\C", "Enter", "", "");
                    rtfDocument.MoveNextRow();
                }
                // The PAN value is only checked for emptiness; its format is not examined here.
                if (dtpropdata.Rows[l]["PanNo"].ToString().Trim() == "")
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    k = k + 1;
                    counter = snostr + " " + k.ToString();
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", counter, "\\L", "PAN", "\\C", "Enter", "", "");
                    rtfDocument.MoveNextRow();
                }
                // Citizenship is the only field in this method whose row asks to "Select" rather
                // than "Enter".
                if (dtpropdata.Rows[l]["rstatu"].ToString().Trim().Trim() == "")
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    k = k + 1;
                    counter = snostr + " " + k.ToString();
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", counter, "\\L", "Citizen ship", "\\C", "Select", "", "");
                    rtfDocument.MoveNextRow();
                }
                // If the mobile column holds a number, a stored zero prints as "0" and does not
                // count as missing; only null or blank text does.
                if (dtpropdata.Rows[l]["mobile"].ToString().Trim() == "")
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    k = k + 1;
                    counter = snostr + " " + k.ToString();
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", counter, "\\L", "Mobile Number", "\\C", "Enter", "", "");
                    rtfDocument.MoveNextRow();
                }
                // The label text "Email Address " keeps its trailing space when printed into the
                // second cell.
                if (dtpropdata.Rows[l]["email"].ToString().Trim() == "")
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    k = k + 1;
                    counter = snostr + " " + k.ToString();
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", counter, "\\L", "Email Address ", "\\C", "Enter", "", "");
                    rtfDocument.MoveNextRow();
                }
                // The address checks from here to the end follow the order of an address, from
                // building/flat number down to state. Their rows are numbered after any
                // personal-detail rows already counted in k.
                if (dtpropdata.Rows[l]["flatno"].ToString().Trim() == "")
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    k = k + 1;
                    counter = snostr + " " + k.ToString();
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", counter, "\\L", "Building/Flat No.", "\\C", "Enter", "", "");
                    rtfDocument.MoveNextRow();
                }
                // Street is treated as missing only when its trimmed text is empty, like the other
                // address parts.
                if (dtpropdata.Rows[l]["street"].ToString().Trim() == "")
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    k = k + 1;
                    counter = snostr + " " + k.ToString();
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", counter, "\\L", "Road/Street", "\\C", "Enter", "", "");
                    rtfDocument.MoveNextRow();
                }
                // A village/area row is added under the same blank-text rule.
                if (dtpropdata.Rows[l]["area"].ToString().Trim() == "")
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    k = k + 1;
                    counter = snostr + " " + k.ToString();
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", counter, "\\L", "Village/Area", "\\C", "Enter", "", "");
                    rtfDocument.MoveNextRow();
                }
                // The city/district check depends only on the city column.
                if (dtpropdata.Rows[l]["city"].ToString().Trim() == "")
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    k = k + 1;
                    counter = snostr + " " + k.ToString();
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", counter, "\\L", "City/District", "\\C", "Enter", "", "");
                    rtfDocument.MoveNextRow();
                }
                // As with the mobile number, a numeric PIN of zero converts to "0" and is not
                // reported as missing.
                if (dtpropdata.Rows[l]["pin"].ToString().Trim() == "")
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    k = k + 1;
                    counter = snostr + " " + k.ToString();
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", counter, "\\L", "PIN Code", "\\C", "Enter", "", "");
                    rtfDocument.MoveNextRow();
                }
                // State is the last check. No EndTable follows it in the loop, so the method
                // returns with the last table written still open. That is either the heading table
                // or the last missing-field table, depending on the final row.
                if (dtpropdata.Rows[l]["state"].ToString().Trim() == "")
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref TopLineDisplay, 5);
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 4000, 1000, 4900, 300));
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    k = k + 1;
                    counter = snostr + " " + k.ToString();
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", counter, "\\L", "State/Union Territory ", "\\C", "Enter", "", "");
                    rtfDocument.MoveNextRow();
                }
            }
        }
        #endregion
    }
}
