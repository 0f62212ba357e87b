/*
 * Prints a checklist into the shared RTF document of each person's details that are still blank.
 * For every row of the person table it writes a heading row with a serial label. Under that
 * heading it adds one small table row for each empty field, numbered beneath the label, giving the
 * field's name and whether it must be entered or selected. All drawing goes through rtfDocument
 * and the class-level layout fields shared with the rest of GstPrinter, so every table is set up
 * by filling those fields before AddTable reads them. The caller's running serial counter is
 * passed by ref and goes up once per person printed.
 */
using System;
using System.Data;
using ImportExportLibrary;
using GSTRJson;
using GstReporting;
using RTFDoc;
using Newtonsoft.Json;
using System.Web;
using NativeExcel;
using Newtonsoft.Json.Linq;

namespace GstReporting
{
    public partial class GstPrinter
    {
        #region Missing Field's print
        /// <summary>
        /// dttblpr supplies the person rows read below; dtpropdata is only handed on in the status
        /// branch; status picks both the branch and the heading word; snoMain is the caller's
        /// running serial counter. With an empty dttblpr and a status outside the first branch,
        /// nothing is printed and snoMain is unchanged.
        /// </summary>
        private void Print_DetailsofProprietorMissingDetail(DataTable dttblpr, DataTable dtpropdata, string status, ref int snoMain)
        {
            // The comparison is an exact string match, so both the one- and two-digit spellings of
            // 1 and 3 are listed. Any other value, including null, falls to the else branch.
            if (status == "1" || status == "01" || status == "03" || status == "3")
            {
                // This branch hands all printing to the status-1 routine, so dttblpr is not read
                // here. snoMain is passed through by ref, so numbering continues from the same
                // counter.
                Print_DetailsofProprietor_status1MissingDetail(dtpropdata, ref snoMain);
            }
            else
            {
                // strserialno holds the current person's serial label, and strsrno holds the label
                // of the detail row being printed under it.
                string strserialno;
                string strsrno;
                
                // The heading word is chosen once and used for every row in dttblpr. Each choice
                // carries a trailing space. For example, status "05" gives "Partner ", status "13"
                // gives "Director ", and a value such as "2" gives "Authorised person ".
                string PartType = "";
                if (status == "12" || status == "13" || status == "14")
                {
                    PartType = "Director ";
                }
                else if (status == "5" || status == "05")
                {
                    PartType = "Partner ";
                }
                else
                {
                    PartType = "Authorised person ";
                }


                // objcommon is used only to build the column-width arrays through DArrwid.
                clspcommon objcommon = new clspcommon();
                // Counts the detail rows printed for the current person; it is reset to 0 at the
                // start of each row of dttblpr.
                int snofomprint = 0;
                // Rows are handled in table order, each producing one heading and zero or more
                // detail rows. No EndTable follows the loop, so the last table begun here is still
                // current when the method returns.
                for (int I = 0; I <= dttblpr.Rows.Count - 1; I++)
                {
                    // Closes whatever table is current so the heading starts a new one. On the
                    // first pass this is the table left by earlier printing; on later passes it is
                    // the last detail or heading table of the previous person.
                    rtfDocument.EndTable();
                    snofomprint = 0;
                    //for first
                    snoMain = snoMain + 1;
                    strserialno = GetSnoLetter(snoMain);
                    // TopLineDisplay is a shared field that AddTable reads, so it must be set
                    // before the AddTable call below.
                    RTFFunc.DefineArray(ref TopLineDisplay, 1, 2, 3);
                    // Three columns of 600, 9900 and 300 sum to 10800. This matches the
                    // five-column detail layout of 600+4000+1000+4900+300 = 10800, so headings and
                    // detail rows have the same overall width.
                    RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 9900, 300));
                    // AddTable takes every layout field by ref. Only Colwidth and TopLineDisplay
                    // are changed in this method; the other fields keep whatever values earlier
                    // code left in them.
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    // The heading row is written at size 9. FontSize must be called after
                    // FontSizeRTF is set, because it reads that field.
                    FontSizeRTF = "9";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    // The heading text joins PRnm, prMName and prLName with single spaces. A blank
                    // middle or last name still leaves its separator, and the third cell is empty.
                    RTFFunc.PrintInTable11(ref  rtfDocument, "\\B", "\\C", strserialno, "\\B", "\\L", "Detail of " + PartType + " " + dttblpr.Rows[I]["PRnm"].ToString() + " " + dttblpr.Rows[I]["prMName"].ToString() + " " + dttblpr.Rows[I]["prLName"].ToString(), "\\B", "\\C", "");
                    rtfDocument.MoveNextRow();
                    // Font size returns to 10 after the heading so the detail rows that follow use
                    // it.
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                    // Each field check works the same way: ToString turns DBNull into an empty
                    // string and Trim removes blanks, so null, empty and whitespace-only values
                    // all count as missing. The checks are independent and run in a fixed order,
                    // so a person may get none or many rows. A column name absent from dttblpr
                    // makes the indexer throw.
                    if (dttblpr.Rows[I]["PRnm"].ToString().Trim() == "")
                    {
                        // Every missing field closes the current table and opens a new one-row,
                        // five-column table. This sequence is repeated in each block, so a layout
                        // change must be made in every block to keep the rows alike.
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        // Numbers count only the rows actually printed, not fixed field positions.
                        // For example, with serial label L and only the first name and gender
                        // missing, the rows are "L 1" and "L 2".
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        // The cells are the sub-serial, the field name, the word "Enter" and an
                        // empty last cell.
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "First name", "\\C", "Enter", "", "");
                        rtfDocument.MoveNextRow();

                    }
                    // Father's first name is read from prFFName and numbered after the first-name
                    // row when both are blank.
                    if (dttblpr.Rows[I]["prFFName"].ToString().Trim() == "")
                    {
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "Father first name", "\\C", "Enter", "", "");
                        rtfDocument.MoveNextRow();
                        
                    }
                    // Date of birth is tested as text, so any non-blank value passes, whatever its
                    // format.
                    if (dttblpr.Rows[I]["prDob"].ToString().Trim() == "")
                    {
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "Date of Birth", "\\C", "Enter", "", "");
                        rtfDocument.MoveNextRow();
                    }
                    // Gender counts as missing only when it is blank after trimming; any other
                    // text passes.
                    if (dttblpr.Rows[I]["prGender"].ToString().Trim() == "")
                    {
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "Gender", "\\C", "Enter", "", "");
                        rtfDocument.MoveNextRow();
                    }
                    // The DIN row is checked for every person, whatever the heading word chosen
                    // from status.
                    if (dttblpr.Rows[I]["prDin"].ToString().Trim() == "")
                    {
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "DIN Number", "\\C", "Enter", "", "");
                        rtfDocument.MoveNextRow();
                    }
                    // PAN is read from the PRPAN column; like the others, only a blank value adds
                    // a row.
                    if (dttblpr.Rows[I]["PRPAN"].ToString().Trim() == "")
                    {
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "Pan Number", "\\C", "Enter", "", "");
                        rtfDocument.MoveNextRow();
                    }

                    // Mobile and email are checked separately, so each can add its own numbered
                    // row.
                    if (dttblpr.Rows[I]["prMobile"].ToString().Trim() == "")
                    {
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "Mobile Number", "\\C", "Enter", "", "");
                        rtfDocument.MoveNextRow();
                    }
                    if (dttblpr.Rows[I]["prEmail"].ToString().Trim() == "")
                    {
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "Email Address", "\\C", "Enter", "", "");
                        rtfDocument.MoveNextRow();
                    }
                    // The address is checked as six separate columns (PRAdd, prRoad, prArea,
                    // PRcity, PRpin, PRState), each adding its own row when blank.
                    if (dttblpr.Rows[I]["PRAdd"].ToString().Trim() == "")
                    {
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "Building/Flat Number", "\\C", "Enter", "", "");
                        rtfDocument.MoveNextRow();
                    }
                    if (dttblpr.Rows[I]["prRoad"].ToString().Trim() == "")
                    {
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "Road/Street", "\\C", "Enter", "", "");
                        rtfDocument.MoveNextRow();
                    }
                    if (dttblpr.Rows[I]["prArea"].ToString().Trim() == "")
                    {
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "Village/Area", "\\C", "Enter", "", "");
                        rtfDocument.MoveNextRow();
                    }
                    if (dttblpr.Rows[I]["PRcity"].ToString().Trim() == "")
                    {
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "City/District", "\\C", "Enter", "", "");
                        rtfDocument.MoveNextRow();
                    }

                    // The PIN code is compared only for blankness; its length and digits are not
                    // examined here.
                    if (dttblpr.Rows[I]["PRpin"].ToString().Trim() == "")
                    {
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "PIN Code", "\\C", "Enter", "", "");
                        rtfDocument.MoveNextRow();
                    }
                    if (dttblpr.Rows[I]["PRState"].ToString().Trim() == "")
                    {
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        // The State row uses "select" in its third cell instead of "Enter".
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "State/Union Territory", "\\C", "select", "", "");
                        rtfDocument.MoveNextRow();
                    }
                    // The designation row follows the address rows, so its number depends on how
                    // many address fields were blank.
                    if (dttblpr.Rows[I]["PRdesign"].ToString().Trim() == "")
                    {
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "Designation", "\\C", "Enter", "", "");
                        rtfDocument.MoveNextRow();
                    }
                    // The photo is treated as present when photoDocName is non-blank. The row
                    // label is the same for every heading word.
                    if (dttblpr.Rows[I]["photoDocName"].ToString().Trim() == "")
                    {
                        rtfDocument.EndTable();
                        RTFFunc.DefineArray(ref TopLineDisplay, 5);
                        RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                        FontSizeRTF = "10";
                        rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                        rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        snofomprint = snofomprint + 1;
                        strsrno = (strserialno + " " + snofomprint);
                        RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "Partner photo", "\\C", "Enter", "", "");
                        rtfDocument.MoveNextRow();
                    }
                    // Proof-of-appointment rows are considered only when both prAuthorised and
                    // prPrimary are exactly "1", with no trimming. A value such as "01" or " 1"
                    // skips this part.
                    if (dttblpr.Rows[I]["prAuthorised"].ToString() == "1" && dttblpr.Rows[I]["prPrimary"].ToString() == "1")
                    {

                        // The else-if allows at most one proof row. With both the type and Docname
                        // blank, only "Proof of Appointment" is printed. The attachment row
                        // appears only when the type is filled and Docname is blank.
                        if (dttblpr.Rows[I]["PRAppPrfTyp"].ToString().Trim() == "")
                        {
                            rtfDocument.EndTable();
                            RTFFunc.DefineArray(ref TopLineDisplay, 5);
                            RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                            FontSizeRTF = "10";
                            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            snofomprint = snofomprint + 1;
                            strsrno = (strserialno + " " + snofomprint);
                            RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "Proof of Appointment", "\\C", "Select", "", "");
                            rtfDocument.MoveNextRow();

                        }
                        else if (dttblpr.Rows[I]["Docname"].ToString().Trim() == "")
                        {
                            // This row uses the same five-column layout and numbering as the field
                            // rows above, continuing the current person's counter.
                            rtfDocument.EndTable();
                            RTFFunc.DefineArray(ref TopLineDisplay, 5);
                            RTFFunc.DefineArray(ref Colwidth, objcommon.DArrwid(600, 4000, 1000, 4900, 300));
                            FontSizeRTF = "10";
                            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            snofomprint = snofomprint + 1;
                            strsrno = (strserialno + " " + snofomprint);
                            // Like the type row, this uses "Select" in the third cell.
                            RTFFunc.PrintInTable11(ref  rtfDocument, "\\C", strsrno, "\\L", "Proof of Appointment attachment", "\\C", "Select", "", "");
                            rtfDocument.MoveNextRow();
                        }
                    }
                }
            }
           
        }

        #endregion Missing Field's print
    }
}
