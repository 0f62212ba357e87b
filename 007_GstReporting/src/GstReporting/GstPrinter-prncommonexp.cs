/*
 * Renders the proprietor, partner, director or authorised-person section of a GST report into the
 * shared rtfDocument as a run of small RTF tables, one group of tables per data row.
 * Print_DetailsofProprietor reads the status code and either hands off entirely to
 * Print_DetailsofProprietor_status1, which reads dtpropdata, or walks dttblpr itself. Both methods
 * draw the same blocks in the same order: an optional numbered heading, name, father/husband name,
 * date of birth and gender, contact numbers, identity information and residential address. Every
 * table is built by assigning the partial class's shared layout fields (widths, merge arrays,
 * borders, MergeRowNo) and then calling AddTable, which receives them all by ref. That is why each
 * block assigns what it needs before its AddTable call.
 */
using System;
using System.Data;
using EvraNia.Function;


namespace GstReporting
{
    public
        partial class GstPrinter
    {
        /// <summary>
        /// The status string picks both the data source and the heading word, and matching is exact
        /// string comparison. For example, "1" and "01" both go to the other method, while " 1"
        /// with a space falls through to "Authorised person". Rows must carry every column named
        /// below; a missing column makes the DataRow indexer throw partway through the output.
        /// </summary>
        private void Print_DetailsofProprietor(DataTable dttblpr,DataTable dtpropdata, string status)
        {
            // Sole-proprietor statuses are printed from dtpropdata with that table's own column
            // names. The return means dttblpr is never read on this path.
            if (status == "1" || status == "01")
            {
                Print_DetailsofProprietor_status1(dtpropdata);
                return;
            }
            string s;
            // Statuses "12", "13" and "14" label each person "Director". "5" or "05" labels them
            // "Partner". Any other value, including empty, falls to "Authorised person". The
            // trailing space in each label leaves room for the number appended below.
            if (status == "12" || status == "13" || status == "14")
            {
                s = "Director ";
            }
            else if (status == "5" || status == "05")
            {
                s = "Partner ";
            }
            else
            {
                s = "Authorised person ";
            }
            // Each row of dttblpr produces one full block of tables. An empty table prints nothing
            // for this section.
            for (int i = 0; i < dttblpr.Rows.Count; i++)
            {
                // A numbered heading is printed only when there is more than one person. For
                // example, three rows with status "5" give "Partner 1", "Partner 2" and "Partner
                // 3", while a single row gets no heading. The heading is a single-column table
                // that is closed right after its one row, so the next table starts fresh.
                if (dttblpr.Rows.Count > 1)
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref MergeCols1, 0);
                    RTFFunc.DefineArray(ref MergeCols2, 0);
                    MergeRowNo = 0;
                    RTFFunc.DefineArray(ref LeftLineRemove, 0);
                    RTFFunc.DefineArray(ref RightLineRemove, 0);
                    TopBorder = LeftBorder = RightBorder = BottomBorder = true;
                    RTFFunc.DefineArray(ref Colwidth, 10800);
                    rtfDocument.AddTable(ref Colwidth,ref LeftLineRemove,ref RightLineRemove,ref TopLineDisplay,ref MergeCols1,ref MergeCols2,ref TopBorder,ref BottomBorder,ref LeftBorder,ref RightBorder,ref ColumnHeight,ref MergeRowNo,ref TableAlignment,ref ColDataAlignment,ref CellLeftMargin,ref CellRightMargin,ref CellTopMargin,ref CellBottomMargin,ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
                    RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "\\B", "\\L", s + Convert.ToString(i+1)});
                    rtfDocument.MoveNextRow();
                    rtfDocument.EndTable();
                }
                // The loop resets the merge arrays, MergeRowNo, line-removal arrays, borders and
                // widths before the name table. These are shared fields that the previous
                // iteration's last table, or earlier code in the class, may have left in another
                // state.
                RTFFunc.DefineArray(ref MergeCols1, 5);
                RTFFunc.DefineArray(ref MergeCols2, 5);
                MergeRowNo = 1;
                RTFFunc.DefineArray(ref LeftLineRemove, 0);
                RTFFunc.DefineArray(ref RightLineRemove, 0);
                TopBorder = LeftBorder = RightBorder = BottomBorder = true;
                // Five columns: a label column and three name parts, plus a spare. Their widths
                // 2500+2000+2000+2000+2300 add up to 10800, the same total as the single-column
                // tables, so the blocks line up edge to edge.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2500, 2000, 2000, 2000, 2300));
                rtfDocument.AddTable(ref Colwidth,ref LeftLineRemove,ref RightLineRemove,ref TopLineDisplay,ref MergeCols1,ref MergeCols2,ref TopBorder,ref BottomBorder,ref LeftBorder,ref RightBorder,ref ColumnHeight,ref MergeRowNo,ref TableAlignment,ref ColDataAlignment,ref CellLeftMargin,ref CellRightMargin,ref CellTopMargin,ref CellBottomMargin,ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
                // When the first-name column is blank, the first space-separated word of PRnm is
                // used. For example, a PRnm of "A B C" gives "A". Split on an empty string yields
                // one empty element, so index 0 is always present.
                string strTemp = dttblpr.Rows[i]["prfName"].ToString();
                if (strTemp.Trim() == "") strTemp = dttblpr.Rows[i]["PRnm"].ToString().Split(' ')[0];
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "\\L", "Name", "\\B", "\\L", strTemp, "\\B", "\\L", dttblpr.Rows[i]["prMName"].ToString(), "\\B", "\\L", dttblpr.Rows[i]["prLName"].ToString(), "\\L", ""});
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                // The father/husband table is a new table with MergeRowNo set to 2 and the same
                // merge arrays and widths as the name table. It is followed by three empty
                // five-cell rows before the birth-date row.
                MergeRowNo = 2;
                rtfDocument.AddTable(ref Colwidth,ref LeftLineRemove,ref RightLineRemove,ref TopLineDisplay,ref MergeCols1,ref MergeCols2,ref TopBorder,ref BottomBorder,ref LeftBorder,ref RightBorder,ref ColumnHeight,ref MergeRowNo,ref TableAlignment,ref ColDataAlignment,ref CellLeftMargin,ref CellRightMargin,ref CellTopMargin,ref CellBottomMargin,ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "\\L", "Name of Father/Husband", "\\B", "\\L", dttblpr.Rows[i]["prFFName"].ToString(), "\\B", "\\L", dttblpr.Rows[i]["prFMName"].ToString(), "\\B", "\\L", dttblpr.Rows[i]["prFLName"].ToString(), "\\L", ""});
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "", "", "", "", ""});
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "", "", "", "", ""});
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "", "", "", "", ""});
                rtfDocument.MoveNextRow();
                // A non-empty value is parsed with Convert.ToDateTime under the current culture
                // and throws if it cannot be parsed. In the "dd/MM/yyyy" format the "/" is
                // replaced by the culture's date separator. A blank value is printed blank.
                string strdob = dttblpr.Rows[i]["prdob"].ToString();
                if (strdob.Trim() != "") strdob = Convert.ToDateTime(strdob).ToString("dd/MM/yyyy");
                // Gender defaults to "Male". Only the exact codes "2" and "3" change it, so blank
                // or any other code also prints "Male".
                string strgender = "Male";
                if (dttblpr.Rows[i]["prgender"].ToString() == "2") strgender = "female";
                if (dttblpr.Rows[i]["prgender"].ToString() == "3") strgender = "Other";
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "\\L", "Date of Birth", "\\B", "\\L", strdob, "\\L", "Gender", "\\B", "\\L", strgender, "\\L", ""});
                rtfDocument.MoveNextRow();
                // Both merge arrays are zeroed and MergeRowNo is set to 0 before the contact
                // table, so that table gets no merged cells. Colwidth is not redefined here, so
                // the contact rows reuse the five-column widths from the name tables.
                RTFFunc.DefineArray(ref MergeCols1, 0);
                RTFFunc.DefineArray(ref MergeCols2, 0);
                rtfDocument.EndTable();
                MergeRowNo = 0;
                rtfDocument.AddTable(ref Colwidth,ref LeftLineRemove,ref RightLineRemove,ref TopLineDisplay,ref MergeCols1,ref MergeCols2,ref TopBorder,ref BottomBorder,ref LeftBorder,ref RightBorder,ref ColumnHeight,ref MergeRowNo,ref TableAlignment,ref ColDataAlignment,ref CellLeftMargin,ref CellRightMargin,ref CellTopMargin,ref CellBottomMargin,ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "\\L", "Mobile Number", "\\B", "\\L", dttblpr.Rows[i]["prMobile"].ToString(), "\\L", "Email Address", "\\B", "\\L", dttblpr.Rows[i]["prEmail"].ToString(), "\\L", ""});
                rtfDocument.MoveNextRow();
                // The telephone row pads the unused label and value cells with empty strings. It
                // keeps the same cell layout as the mobile/email row above.
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "\\L", "Telephone Number", "\\B", "\\L", dttblpr.Rows[i]["prPhone"].ToString(), "\\L", "", "\\L", "", "\\L", ""});
                rtfDocument.MoveNextRow();
                // Colwidth switches to a single 10800-wide column for the "Identity Information"
                // caption row before the next AddTable.
                RTFFunc.DefineArray(ref Colwidth, 10800);
                rtfDocument.AddTable(ref Colwidth,ref LeftLineRemove,ref RightLineRemove,ref TopLineDisplay,ref MergeCols1,ref MergeCols2,ref TopBorder,ref BottomBorder,ref LeftBorder,ref RightBorder,ref ColumnHeight,ref MergeRowNo,ref TableAlignment,ref ColDataAlignment,ref CellLeftMargin,ref CellRightMargin,ref CellTopMargin,ref CellBottomMargin,ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "\\L", "Identity Information" });
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                RTFFunc.DefineArray(ref LeftLineRemove, 0);
                RTFFunc.DefineArray(ref RightLineRemove, 0);
                TopBorder = LeftBorder = RightBorder = BottomBorder = true;
                // Four identity columns: 2500+2500+2500+3300 also total 10800. Line-removal arrays
                // and borders are set again, so this table does not depend on the caption table's
                // state.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2500, 2500, 2500, 3300));
                rtfDocument.AddTable(ref Colwidth,ref LeftLineRemove,ref RightLineRemove,ref TopLineDisplay,ref MergeCols1,ref MergeCols2,ref TopBorder,ref BottomBorder,ref LeftBorder,ref RightBorder,ref ColumnHeight,ref MergeRowNo,ref TableAlignment,ref ColDataAlignment,ref CellLeftMargin,ref CellRightMargin,ref CellTopMargin,ref CellBottomMargin,ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "\\L", "Designation", "\\B", "\\L", dttblpr.Rows[i]["prDesign"].ToString(), "\\L", "Director Identification Number", "\\L", "\\B", dttblpr.Rows[i]["prdin"].ToString()});
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "\\L", "PAN", "\\B", "\\L", dttblpr.Rows[i]["prPan"].ToString(), "\\L", "Aadhaar Number", "\\L", "\\B", dttblpr.Rows[i]["prAadhar"].ToString()});
                rtfDocument.MoveNextRow();
                // Citizenship prints "No" only when the trimmed, upper-cased value is "N". Blank,
                // "Y" or anything else prints "Yes", so a lowercase "n" with spaces still gives
                // "No".
                string strindian = dttblpr.Rows[i]["prcitizen"].ToString().Trim().ToUpper() == "N" ? "No" : "Yes";
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "\\L", "Are you a citizen of India?", "\\B", "\\L", strindian, "\\L", "Passport Number", "\\L", "\\B", dttblpr.Rows[i]["prPassport"].ToString()});
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                // Another single full-width caption row, this time for the address block. It is
                // closed immediately so the four-column address table can open with its own
                // widths.
                RTFFunc.DefineArray(ref Colwidth, 10800);
                rtfDocument.AddTable(ref Colwidth,ref LeftLineRemove,ref RightLineRemove,ref TopLineDisplay,ref MergeCols1,ref MergeCols2,ref TopBorder,ref BottomBorder,ref LeftBorder,ref RightBorder,ref ColumnHeight,ref MergeRowNo,ref TableAlignment,ref ColDataAlignment,ref CellLeftMargin,ref CellRightMargin,ref CellTopMargin,ref CellBottomMargin,ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "\\L", "Residential Address" });
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                // Address table widths alternate label and value (2000, 3400, 2000, 3400), again
                // totalling 10800. The other layout fields keep the values assigned earlier in
                // this iteration.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2000, 3400, 2000, 3400));
                rtfDocument.AddTable(ref Colwidth,ref LeftLineRemove,ref RightLineRemove,ref TopLineDisplay,ref MergeCols1,ref MergeCols2,ref TopBorder,ref BottomBorder,ref LeftBorder,ref RightBorder,ref ColumnHeight,ref MergeRowNo,ref TableAlignment,ref ColDataAlignment,ref CellLeftMargin,ref CellRightMargin,ref CellTopMargin,ref CellBottomMargin,ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "\\L", "Building No/Flat No", "\\B", "\\L", dttblpr.Rows[i]["prAdd"].ToString(), "\\L", "Floor No", "\\B", "\\L", dttblpr.Rows[i]["prFloor"].ToString()});
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "\\L", "Name of the Premises/Building", "\\B", "\\L", dttblpr.Rows[i]["prBuldName"].ToString(), "\\L", "Road/Street", "\\B", "\\L", dttblpr.Rows[i]["prRoad"].ToString() });
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "\\L", "Locality/Village", "\\B", "\\L", dttblpr.Rows[i]["prArea"].ToString(), "\\L", "City / District", "\\B", "\\L", dttblpr.Rows[i]["prCity"].ToString() });
                rtfDocument.MoveNextRow();
                // The state column holds a numeric code that is converted with Convert.ToInt16 and
                // passed to GetStateNameByCode. A non-numeric value, or one outside the Int16
                // range, throws. A blank code skips the lookup and prints an empty State cell.
                string strstate = "";
                if (dttblpr.Rows[i]["prState"].ToString().Trim() != "")
                    strstate = new EvraNia.Function.Function().GetStateNameByCode(Convert.ToInt16(dttblpr.Rows[i]["prState"].ToString()));
                RTFFunc.PrintInTable11(ref rtfDocument,new object[] { "\\L", "State", "\\B", "\\L", strstate, "\\L", "PIN Code", "\\B", "\\L", dttblpr.Rows[i]["prPin"].ToString()});
                rtfDocument.MoveNextRow();
                // Closing the address table ends this person's block. The next iteration opens its
                // own tables from freshly assigned fields.
                rtfDocument.EndTable();
            }
        }

        /// <summary>
        /// Same block layout as the multi-person path, but read from dtpropdata using its own
        /// column names. The status is not consulted here: every heading says "Proprietor" and the
        /// designation cell is fixed to "Proprietor".
        /// </summary>
        private void Print_DetailsofProprietor_status1(DataTable dtpropdata)
        {
            
            // One block per row of dtpropdata. With zero rows the section prints nothing, and the
            // caller has already returned without touching dttblpr.
            for (int i = 0; i < dtpropdata.Rows.Count; i++)
            {
                // As in the other method, the "Proprietor n" heading appears only when there are
                // two or more rows. For example, two rows give "Proprietor 1" and "Proprietor 2".
                if (dtpropdata.Rows.Count > 1)
                {
                    rtfDocument.EndTable();
                    RTFFunc.DefineArray(ref MergeCols1, 0);
                    RTFFunc.DefineArray(ref MergeCols2, 0);
                    MergeRowNo = 0;
                    RTFFunc.DefineArray(ref LeftLineRemove, 0);
                    RTFFunc.DefineArray(ref RightLineRemove, 0);
                    TopBorder = LeftBorder = RightBorder = BottomBorder = true;
                    RTFFunc.DefineArray(ref Colwidth, 10800);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "\\B", "\\L", "Proprietor " + Convert.ToString(i + 1) });
                    rtfDocument.MoveNextRow();
                    rtfDocument.EndTable();
                }
                // Layout fields are reassigned at the top of each iteration for the same reason as
                // in the other method: AddTable reads them by ref, and they carry over from
                // whatever ran before.
                RTFFunc.DefineArray(ref MergeCols1, 5);
                RTFFunc.DefineArray(ref MergeCols2, 5);
                MergeRowNo = 1;
                RTFFunc.DefineArray(ref LeftLineRemove, 0);
                RTFFunc.DefineArray(ref RightLineRemove, 0);
                TopBorder = LeftBorder = RightBorder = BottomBorder = true;
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2500, 2000, 2000, 2000, 2300));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Name parts come straight from Firstname, MidName and LastName, with no fallback
                // when the first name is blank.
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "\\L", "Name", "\\B", "\\L", dtpropdata.Rows[i]["Firstname"].ToString(), "\\B", "\\L", dtpropdata.Rows[i]["MidName"].ToString(), "\\B", "\\L", dtpropdata.Rows[i]["LastName"].ToString(), "\\L", "" });
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                MergeRowNo = 2;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "\\L", "Name of Father/Husband", "\\B", "\\L", dtpropdata.Rows[i]["ffrname"].ToString(), "\\B", "\\L", dtpropdata.Rows[i]["fmdname"].ToString(), "\\B", "\\L", dtpropdata.Rows[i]["fltname"].ToString(), "\\L", "" });
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "", "", "", "", "" });
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "", "", "", "", "" });
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "", "", "", "", "" });
                rtfDocument.MoveNextRow();
                // The birth column gets the same treatment: a non-blank value is parsed with the
                // current culture and formatted as day/month/year, and a value that cannot be
                // parsed throws.
                string strdob = dtpropdata.Rows[i]["birth"].ToString();
                if (strdob.Trim() != "") strdob = Convert.ToDateTime(strdob).ToString("dd/MM/yyyy");
                // Gender here is a letter code: a trimmed, case-insensitive "F" prints "female".
                // Every other value, including blank, prints "Male".
                string strgender = "Male";
                if (dtpropdata.Rows[i]["sex"].ToString().Trim().ToUpper() == "F") strgender = "female";
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "\\L", "Date of Birth", "\\B", "\\L", strdob, "\\L", "Gender", "\\B", "\\L", strgender, "\\L", "" });
                rtfDocument.MoveNextRow();
                // Merge arrays are cleared and MergeRowNo reset to 0 before the contact table,
                // which reuses the five-column widths still held in Colwidth.
                RTFFunc.DefineArray(ref MergeCols1, 0);
                RTFFunc.DefineArray(ref MergeCols2, 0);
                rtfDocument.EndTable();
                MergeRowNo = 0;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "\\L", "Mobile Number", "\\B", "\\L", dtpropdata.Rows[i]["Mobile"].ToString(), "\\L", "Email Address", "\\B", "\\L", dtpropdata.Rows[i]["email"].ToString(), "\\L", "" });
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "\\L", "Telephone Number", "\\B", "\\L", dtpropdata.Rows[i]["Phone"].ToString(), "\\L", "", "\\L", "", "\\L", "" });
                rtfDocument.MoveNextRow();
                RTFFunc.DefineArray(ref Colwidth, 10800);
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "\\L", "Identity Information" });
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                RTFFunc.DefineArray(ref LeftLineRemove, 0);
                RTFFunc.DefineArray(ref RightLineRemove, 0);
                TopBorder = LeftBorder = RightBorder = BottomBorder = true;
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2500, 2500, 2500, 3300));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // The designation cell is the literal "Proprietor", not a column value. The DIN is
                // read from the din column.
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "\\L", "Designation", "\\B", "\\L","Proprietor" , "\\L", "Director Identification Number", "\\L", "\\B", dtpropdata.Rows[i]["din"].ToString() });
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "\\L", "PAN", "\\B", "\\L", dtpropdata.Rows[i]["PanNo"].ToString(), "\\L", "Aadhaar Number", "\\L", "\\B", dtpropdata.Rows[i]["AadharNo"].ToString() });
                rtfDocument.MoveNextRow();
                // The citizenship cell is printed empty, because this path reads no citizenship
                // column.
                string strindian = "";
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "\\L", "Are you a citizen of India?", "\\B", "\\L", strindian, "\\L", "Passport Number", "\\L", "\\B", dtpropdata.Rows[i]["passportno"].ToString() });
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                RTFFunc.DefineArray(ref Colwidth, 10800);
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "\\L", "Residential Address" });
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2000, 3400, 2000, 3400));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // On this path flatno fills "Building No/Flat No" and houseno fills "Floor No".
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "\\L", "Building No/Flat No", "\\B", "\\L", dtpropdata.Rows[i]["flatno"].ToString(), "\\L", "Floor No", "\\B", "\\L", dtpropdata.Rows[i]["houseno"].ToString() });
                rtfDocument.MoveNextRow();
                // BuildingNo fills the premises-name cell and street fills Road/Street, keeping
                // the two-label-pairs-per-row layout of the other method.
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "\\L", "Name of the Premises/Building", "\\B", "\\L", dtpropdata.Rows[i]["BuildingNo"].ToString(), "\\L", "Road/Street", "\\B", "\\L", dtpropdata.Rows[i]["street"].ToString() });

                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "\\L", "Locality/Village", "\\B", "\\L", dtpropdata.Rows[i]["area"].ToString(), "\\L", "City / District", "\\B", "\\L", dtpropdata.Rows[i]["city"].ToString() });
                rtfDocument.MoveNextRow();
                // The State column is printed as stored, without the code-to-name lookup used in
                // the other method. So whatever text or code the row holds appears as is.
                RTFFunc.PrintInTable11(ref rtfDocument, new object[] { "\\L", "State", "\\B", "\\L", dtpropdata.Rows[i]["State"].ToString(), "\\L", "PIN Code", "\\B", "\\L", dtpropdata.Rows[i]["Pin"].ToString() });
                rtfDocument.MoveNextRow();
                // Closing the address table finishes this proprietor's block before the loop moves
                // on or the method returns.
                rtfDocument.EndTable();
            }
        }
    }
}
