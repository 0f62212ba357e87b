/*
 * Writes the FORM GST ANX-2 statement into an RTF writer supplied by the caller. It prints centred
 * headings, a financial-year and tax-period block, and the registrant's details from the first row
 * of the DataSet's Info table. It then prints the section 3 inward-supply grid, the section 4
 * input-tax-credit summary and the section 5 ISD grid. Each table is built by setting shared
 * static layout fields (column edges, line and merge arrays, border flags), calling AddTable,
 * printing rows with rtfFunc.PrintInTable, then calling EndTable. Those fields keep their values,
 * so each block must set every setting it relies on before its AddTable.
 */
using System;
using System.Linq;
using System.Data;

namespace GstReporting.Displayform
{
    /// <summary>
    /// ANX2 adds only the static PrintRTF. The fonts, borders, margins and column arrays that
    /// PrintRTF uses unqualified are static members reached through Displaycomman, so they are
    /// shared with other users of that base and keep their values between calls.
    /// </summary>
    public class ANX2:Displaycomman 
    {
       /// <summary>
       /// Writes the whole form into mrtf in one pass and returns nothing; the caller owns mrtf and
       /// whatever becomes of its output. period must convert with Convert.ToInt32. The DataSet
       /// needs an "Info" table with a row and the columns GSTIN, LegalName, TradeName, AckNo and
       /// FilDate. If any of these is missing, the lookup throws after the headings are already
       /// written.
       /// </summary>
       static public void PrintRTF(RTFDoc.RTF mrtf, DataSet ds, int fyear, string period)
        {
                // One text buffer is reused for every heading and passed to TypeText by ref, so
                // each heading is assigned just before the call that writes it.
                string pageheding = "";
                // Passed to mrtf.Add by ref, which is why it is held in a variable rather than
                // given as a literal.
                string rptfilename = "ANX2.rtf";
                // pageorientation is shared static state handed to PageSettings by ref; assigning
                // it here keeps a value left by another report from being used for this one.
                pageorientation = 1;
                mrtf.Alignment("L");
                mrtf.Add(ref rptfilename);
                // Every margin and print flag goes to PageSettings by ref from Displaycomman's
                // statics. The callee can therefore write values back into fields that later
                // reports read.
                mrtf.PageSettings(ref pageorientation, ref Displaycomman.LeftMargin, ref Displaycomman.RightMargin, ref Displaycomman.TopMargin, ref Displaycomman.BotMargin, ref Displaycomman.FirstPage, ref Displaycomman.col136printer, ref Displaycomman.samefontforwhole, ref Displaycomman.shirnk);
                // Headings are centred; the alignment is switched back to left before the first
                // table.
                mrtf.Alignment("C");
                mrtf.NewParaGraph();
                fontsize = "10";
                fontbold=false;
                // Style changes follow one pattern: assign fontbold or fontsize, then hand it to
                // FontBold or FontSize before the text it should govern.
                mrtf.FontBold(ref fontbold);
                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.NewParaGraph();
                // Form title in the largest, bold size; the next heading drops back to 11 and not
                // bold.
                pageheding = "FORM GST ANX-2";
                fontsize = "16";
                fontbold = true;
                mrtf.FontBold(ref fontbold);
                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.TypeText(ref pageheding);
                mrtf.NewParaGraph();
                pageheding = "[See rule ---]";
                fontsize = "11";
                fontbold = false;
                mrtf.FontBold(ref fontbold);
                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.TypeText(ref pageheding);
                mrtf.NewParaGraph();
                mrtf.NewParaGraph();
                fontsize = "16";
                fontbold = true;
                mrtf.FontSize(ref fontsize, ref fb);
                pageheding = "Details of auto- drafted inward supplies";
                mrtf.TypeText(ref pageheding);
                mrtf.NewParaGraph();
                fontsize = "16";
                fontbold = false;
                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.FontBold(ref fontbold);
                pageheding = "(FORM GST ANX-1, FORM GSTR-5 & FORM GSTR-6)";
                mrtf.TypeText(ref pageheding);
                
                // Two empty paragraphs separate the headings from the year and period block.
                mrtf.NewParaGraph();
                mrtf.NewParaGraph();

                //uppper table

                mrtf.Alignment("L");
                // Body text for the year and period block is 10 and not bold.
                fontbold = false;
                fontsize = "10";
               
                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.FontBold(ref fontbold);
                // The printed year is fyear, moved on by one when period is 3 or less, or 24. For
                // example, fyear 2019 with period "2" prints 2020, and with period "7" prints
                // 2019. fyear is a value parameter, so the caller's copy is unchanged.
                // Convert.ToInt32 gives 0 for a null period, which takes the increment branch.
                // Non-numeric text throws FormatException.
                if (Convert.ToInt32(period) <= 3 || Convert.ToInt32(period) == 24)
                {
                    fyear++;
                }

                // The year is split into characters so each digit fills its own cell. Indexes 0 to
                // 3 are read directly, so a year of fewer than four digits throws
                // IndexOutOfRangeException, and digits past the fourth are not printed.
                char[] fyarray = fyear.ToString().ToCharArray();
                
                // All outer borders are off for the header block; only the lines chosen through
                // the arrays below are drawn.
                BottomBorder = false;
                TopBorder = false;
                RightBorder = false;
                LeftBorder = false;
                // colwidth values rise, so each is the right edge of a cell rather than a width.
                // Here cell 1 runs to 12000 and holds nothing, cell 2 runs from 12000 to 14000 for
                // the label, and four 500-wide cells follow for the digits.
                rtfFunc.DefineArray(ref colwidth, 12000, 14000, 14500, 15000, 15500, 16000);
                // TopLineDisplay lists cells 2 to 6, the label and the four digits, leaving the
                // empty lead cell out; the remove arrays name cell 1.
                rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 6);
                rtfFunc.DefineArray(ref LeftLineRemove, 1);
                rtfFunc.DefineArray(ref RightLineRemove, 1);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Strings starting with a backslash ("\\L", "\\C", "\\R", "\\B") take no cell of
                // their own. Counting the rest gives six values for the six edges. "\\L" and "\\C"
                // set the alignment of the cells after them, so the label is left and the digits
                // are centred.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", "Financial Year", "\\C", fyarray[0], fyarray[1], fyarray[2], fyarray[3]);
                mrtf.EndTable();

                //lower table2
                rtfFunc.DefineArray(ref colwidth, 12000, 14000, 16000);
                // Same pattern with three edges for the tax period: an empty lead cell, the label,
                // and one 2000-wide cell for the period name.
                rtfFunc.DefineArray(ref TopLineDisplay, 2, 3);
                rtfFunc.DefineArray(ref LeftLineRemove, 1);
                rtfFunc.DefineArray(ref RightLineRemove, 1);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // getmonthQTRname turns the numeric period into the text printed in the last cell;
                // period is converted a second time here.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", "Tax period", getmonthQTRname(Convert.ToInt32(period)));
                mrtf.EndTable();

                // A further row with the same three edges, with lines removed on cells 1 to 3,
                // prints three empty cells below the period.
                rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
                rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "");
                mrtf.EndTable();


                // Paragraph break before the registrant block so it does not join the table above.
                mrtf.NewParaGraph();




                // Only Rows[0] is read. If there is no "Info" table, Tables["Info"] gives null and
                // the row access throws. An empty table makes Rows[0] throw.
                DataRow drinfo = ds.Tables["Info"].Rows[0];
                // A DBNull GSTIN becomes an empty string through ToString, which falls into the
                // blank branch below.
                char[] gstn = drinfo["GSTIN"].ToString().ToCharArray();

                // Borders return for the boxed registrant tables. The three line arrays are reset
                // to the single value 0, which matches no cell number, so the header block's
                // choices no longer apply.
                BottomBorder = true;
                TopBorder = true;
                RightBorder = true;
                LeftBorder = true;
                rtfFunc.DefineArray(ref LeftLineRemove, 0);
                rtfFunc.DefineArray(ref RightLineRemove, 0);
                rtfFunc.DefineArray(ref TopLineDisplay, 0);
                
                // 18 edges: the item number to 500, the label to 5000, fifteen 500-wide cells from
                // 5500 to 12500 for the GSTIN characters, and a last cell to 16000.
                rtfFunc.DefineArray(ref colwidth, 500, 5000, 5500, 6000, 6500, 7000, 7500, 8000, 8500, 9000, 9500, 10000, 10500, 11000, 11500, 12000, 12500, 16000);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


                // Only a GSTIN of at least 15 characters is spread one character per cell, and
                // characters past the fifteenth are not printed. A shorter value prints the row
                // with the character cells empty.
                if (gstn.Length >= 15)
                {
                    // The trailing empty string fills the eighteenth cell, keeping one value per
                    // edge.
                    rtfFunc.PrintInTable(ref mrtf, "\\L", "1.", "GSTIN","\\C", gstn[0], gstn[1], gstn[2], gstn[3], gstn[4], gstn[5], gstn[6], gstn[7], gstn[8], gstn[9], gstn[10], gstn[11], gstn[12], gstn[13], gstn[14], "");
                }
                else
                {
                    rtfFunc.PrintInTable(ref mrtf, "\\L", "1.", "GSTIN", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                }
                mrtf.EndTable();

                // Four edges: item number, letter, label, and a value cell to 16000; each row of
                // item 2 below prints exactly four values.
                rtfFunc.DefineArray(ref colwidth, 500, 1000, 5000, 16000);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                // Values are printed through ToString. A DBNull prints as empty text, and a
                // DateTime FilDate column would print in the current culture's format.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "2.", "(a)", "Legal name of the registered person",drinfo["LegalName"].ToString());
                rtfFunc.PrintInTable(ref mrtf, "\\L","", "(b)", "Trade name, if any", drinfo["TradeName"].ToString());
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", "(c)", "ARN", drinfo["AckNo"].ToString());
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", "(d)", "Date of filing", drinfo["FilDate"].ToString());
                mrtf.EndTable();

                // The section titles that follow use size 11, not bold.
                mrtf.NewParaGraph();
                fontbold = false;
                fontsize="11";
                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.FontBold(ref fontbold);

              
               
                // Borders are off, so the section 3 title prints as plain text across the page
                // width.
                TopBorder = false;
                RightBorder = false;
                BottomBorder = false;
                LeftBorder = false;

                rtfFunc.DefineArray(ref colwidth, 16000);
                rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
                rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // A single cell spanning to 16000 carries the whole section 3 title in bold.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3. Inward supplies received from a registered person (other than the supplies attracting reverse charge), imports and supplies received from SEZ units / developers on Bill of Entry");
                mrtf.EndTable();

                mrtf.Alignment("C");

                mrtf.FontBold(ref fontbold);
                
                // The amount note is written in three pieces so the rupee sign from
                // clspcommon.GetRupeeSign goes in through WriteRawText between the two plain
                // parts.
                mrtf.WriteRawText("(Amount in ");
                mrtf.WriteRawText(clspcommon.GetRupeeSign());
                pageheding = "in all tables)";
                mrtf.TypeTableText(ref pageheding);
                mrtf.MoveNextRow();

                mrtf.EndTable();
                mrtf.NewParaGraph();
                fontbold = false;
                // The grid text is set to 9, smaller than the titles, before the section 3 grids.
                fontsize = "9";
                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.FontBold(ref fontbold);

                // Borders back on and line arrays reset to 0 for the fully boxed section 3 grid.
                BottomBorder = true;
                TopBorder = true;
                RightBorder = true;
                LeftBorder = true;
                rtfFunc.DefineArray(ref LeftLineRemove, 0);
                rtfFunc.DefineArray(ref RightLineRemove, 0);
                // First header row of section 3: ten edges, one per heading. Cell 5 (Document
                // details) runs from 3556 to 8890, and cell 9 (Amount of tax) runs from 11557 to
                // 15113.
                rtfFunc.DefineArray(ref colwidth, 889, 1778, 2667, 3556, 8890, 9779, 10668, 11557, 15113, 16000);
                rtfFunc.DefineArray(ref TopLineDisplay, 0);
                // On header row 1, columns 1 to 4, 6 to 8 and 10 are marked for merging. Columns 5
                // and 9 are left out because they sit above sub-headings in the next row.
                rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 6, 7, 8, 10);
                rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 6, 7, 8, 10);
                MergeRowNo = 1;
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Ten values for ten edges; the "*" and "**" markers in the headings refer to the
                // footnotes printed after the grids.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "GSTIN of Supplier, if applicable","\\B", "Trade Name", "\\B", "Table of FORM GST ANX-1 (3B, 3E, 3F and", "\\B", "Place of supply (Name of State/UT)", "\\C", "\\B", "Document details", "\\L", "\\B", "HSN code", "\\B", "Tax rate(%)", "\\B", "Taxable value", "\\C", "\\B", "Amount of tax", "\\L", "\\B", "Action**(A/R/P)");
                mrtf.EndTable();

                // 18 edges of about 889 each. The second row splits 3556 to 8890 at 4445, 5334,
                // 6223, 7112, 8001 and 8890 into the six document fields. It splits 11557 to 15113
                // at 12446, 13335, 14224 and 15113 into the four tax heads.
                rtfFunc.DefineArray(ref colwidth, 889, 1778, 2667, 3556, 4445, 5334, 6223, 7112, 8001, 8890, 9779, 10668, 11557, 12446, 13335, 14224, 15113, 16000);
                MergeRowNo = 2;
                // With MergeRowNo 2, second-row cells 1 to 4, 11 to 13 and 18 pair with first-row
                // cells 1 to 4, 6 to 8 and 10. For example, first-row cell 6 and second-row cell
                // 11 both run from 8890 to 9779.
                rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 11, 12, 13, 18);
                rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 11, 12, 13, 18);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // The merged positions repeat the first row's headings so the row still holds 18
                // values, one per edge.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "GSTIN of Supplier, if applicable", "\\B", "Trade Name", "\\B", "Table of FORM GST ANX-1 (3B, 3E, 3F and", "\\B", "Place of supply (Name of State/UT)", "\\B", "Type","\\B","No.","\\B","Date","\\B","Value","\\B","Date of uploading","\\B","Return status* (F/NF)","\\L", "\\B", "HSN code", "\\B", "Tax rate(%)", "\\B", "Taxable value", "\\B", "Integrated tax", "\\B", "Central tax", "\\B", "State/UT tax", "\\B", "Cess", "\\L", "\\B", "Action**(A/R/P)");
                mrtf.EndTable();

              
                // Merge lists and MergeRowNo are cleared before the numbering row; being static,
                // they would otherwise carry their merge settings into every later table.
                rtfFunc.DefineArray(ref MergeCols1, 0);
                rtfFunc.DefineArray(ref MergeCols2, 0);
                MergeRowNo = 0;
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // One column number per edge, 1 to 18, centred and bold.
                rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "1", "\\B", "2", "\\B", "3", "\\B", "4", "\\B", "5", "\\B", "6", "\\B", "7", "\\B", "8", "\\B", "9", "\\B", "10", "\\B", "11", "\\B", "12", "\\B", "13", "\\B", "14", "\\B", "15", "\\B", "16", "\\B", "17", "\\B", "18");
                mrtf.EndTable();
                // Each subsection title is a single cell spanning the full width, with
                // TopLineDisplay set to 1.
                rtfFunc.DefineArray(ref colwidth, 16000);
                rtfFunc.DefineArray(ref TopLineDisplay, 1);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3A. Supplies received from registered persons including services received from SEZ units (other than those attracting reverse charge)");
                mrtf.EndTable();
                rtfFunc.DefineArray(ref colwidth, 889, 1778, 2667, 3556, 4445, 5334, 6223, 7112, 8001, 8890, 9779, 10668, 11557, 12446, 13335, 14224, 15113, 16000);
                // Borders stay on for the empty entry rows that follow.
                TopBorder = true;
                RightBorder = true;
                BottomBorder = true;
                LeftBorder = true;
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Two rows of 18 empty cells; nothing from the DataSet fills the section 3 grids.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                mrtf.EndTable();
                // The same single-cell title pattern repeats for 3B, then an 18-edge block of two
                // empty rows.
                rtfFunc.DefineArray(ref colwidth, 16000);
                rtfFunc.DefineArray(ref TopLineDisplay, 1);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3B. Import of goods from SEZ units / developers on Bill of Entry");
                mrtf.EndTable();
                // colwidth must be redefined to the 18 edges here because the title above left it
                // as a single 16000 edge.
                rtfFunc.DefineArray(ref colwidth, 889, 1778, 2667, 3556, 4445, 5334, 6223, 7112, 8001, 8890, 9779, 10668, 11557, 12446, 13335, 14224, 15113, 16000);
                rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0, 11, 12, 13, 14, 15, 16, 17, 18);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                mrtf.EndTable();
                // The title and empty-row pattern repeats once more for 3C.
                rtfFunc.DefineArray(ref colwidth, 16000);
                rtfFunc.DefineArray(ref TopLineDisplay, 1);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "3C. Import of goods from overseas on Bill of Entry");
                mrtf.EndTable();
                rtfFunc.DefineArray(ref colwidth, 889, 1778, 2667, 3556, 4445, 5334, 6223, 7112, 8001, 8890, 9779, 10668, 11557, 12446, 13335, 14224, 15113, 16000);
                rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0, 11, 12, 13, 14, 15, 16, 17, 18);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Two empty 18-cell rows for 3C, printed the same way as those under 3A and 3B.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                mrtf.EndTable();


                // Footnotes expand the single-letter codes used in the Return status and Action
                // headings of the grid above.
                mrtf.NewParaGraph();
                fontbold = false;
                mrtf.FontSize(ref fontsize, ref fb);
                pageheding = "* 'F' stands for return filed and 'NF' stands for return not filed.";
                mrtf.TypeText(ref pageheding);
                mrtf.NewParaGraph();
                fontbold = false;
                mrtf.FontSize(ref fontsize, ref fb);
                pageheding = "** 'A' stands for Accepted, 'R' stands for rejected and 'P' stands for pending.";
                mrtf.TypeText(ref pageheding);
                mrtf.NewParaGraph();
                mrtf.NewParaGraph();
                // Three paragraph breaks put space between the footnotes and section 4.
                mrtf.NewParaGraph();

                // Borders off and bold 11 for the section 4 title, following the same pattern as
                // the section 3 title.
                BottomBorder = false;
                TopBorder = false;
                RightBorder = false;
                LeftBorder = false;
                fontbold = true;
                fontsize = "11";

                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.FontBold(ref fontbold);

                // Single full-width cell for the title, with lines removed on cell 1 and
                // TopLineDisplay reset to 0.
                rtfFunc.DefineArray(ref colwidth, 16000);
                rtfFunc.DefineArray(ref TopLineDisplay, 0);
                rtfFunc.DefineArray(ref LeftLineRemove, 1);
                rtfFunc.DefineArray(ref RightLineRemove, 1);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "4. Summary of the input tax credit");
                mrtf.EndTable();

                mrtf.NewParaGraph();
                // Section 4 table text is set back to 9, not bold.
                fontbold = false;
                fontsize = "9";
                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.FontBold(ref fontbold);

                //table5
                BottomBorder = true;
                // Section 4 first header row: four edges, with columns 1 to 3 merged on row 1. The
                // last cell, 8000 to 16000, spans the four tax-head columns of the next row.
                TopBorder = true;
                RightBorder = true;
                LeftBorder = true;
                rtfFunc.DefineArray(ref LeftLineRemove, 0);
                rtfFunc.DefineArray(ref RightLineRemove, 0);
                rtfFunc.DefineArray(ref colwidth, 500, 6000, 8000,16000);
                rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3);
                rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3);
                MergeRowNo = 1;
                rtfFunc.DefineArray(ref TopLineDisplay, 1,2,3,4,5,6);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "Sr.No.", "\\L", "\\B", "Description", "\\C", "\\B", "Value", "\\C", "\\B", "Amount of input tax credit involved");
                mrtf.EndTable();

         
                // Seven edges whose first three (500, 6000, 8000) match the row above, so merged
                // cells 1 to 3 line up. The last heading is split at 10000, 12000, 14000 and
                // 16000.
                rtfFunc.DefineArray(ref colwidth, 500, 6000, 8000,10000,12000,14000,16000);
                rtfFunc.DefineArray(ref TopLineDisplay, 4, 5,6);
                rtfFunc.DefineArray(ref LeftLineRemove, 0);
                rtfFunc.DefineArray(ref RightLineRemove, 0);
                rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3);
                rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3);
                MergeRowNo = 2;
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Three empty values sit under the merged first-row cells, followed by the four
                // tax heads, for seven cells in all.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "", "", "", "\\L", "\\B", "Integrated Tax", "\\B", "Central Tax", "\\B", "State/UT Tax", "\\B", "Cess");
                mrtf.EndTable();

                // Line and merge settings are reset so the numbering and data rows below are plain
                // boxed cells.
                rtfFunc.DefineArray(ref TopLineDisplay, 0);
                rtfFunc.DefineArray(ref LeftLineRemove, 0);
                rtfFunc.DefineArray(ref RightLineRemove, 0);
                rtfFunc.DefineArray(ref MergeCols1, 0);
                rtfFunc.DefineArray(ref MergeCols2, 0);
                MergeRowNo = 0;
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Column numbers 1 to 7, one per edge.
                rtfFunc.PrintInTable(ref mrtf, "\\C","\\B", "1", "\\B", "2", "\\B", "3", "\\B", "4", "\\B", "5", "\\B", "6", "\\B", "7");
                // Each summary row is the item number, the description, then five fixed "0.00"
                // values for Value and the four tax heads. The amounts are literal text and are
                // not computed from the DataSet.
                rtfFunc.PrintInTable(ref mrtf, "\\C","1.", "\\L","Credit on all documents which have been rejected (net of debit /credit notes)", "\\R","0.00", "\\R", "0.00", "\\R", "0.00", "\\R", "0.00", "\\R", "0.00");
                rtfFunc.PrintInTable(ref mrtf, "\\C", "2.", "\\L", "Credit on all documents which have been kept pending (net of debit /credit notes)", "\\R", "0.00", "\\R", "0.00", "\\R", "0.00", "\\R", "0.00", "\\R", "0.00");
                rtfFunc.PrintInTable(ref mrtf, "\\C", "3.", "\\L", "Credit on all documents which have been accepted (including deemed accepted) (net of debit/credit notes)", "\\R", "0.00", "\\R", "0.00", "\\R", "0.00", "\\R", "0.00", "\\R", "0.00");
                mrtf.EndTable();

                // Borders off again for the section 5 title.
                TopBorder = false;
                RightBorder = false;
                BottomBorder = false;
                LeftBorder = false;

                mrtf.NewParaGraph();
                fontbold = true;
                fontsize = "11";
                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.FontBold(ref fontbold);

                // Single full-width title cell with lines removed on cells 1 to 3.
                rtfFunc.DefineArray(ref colwidth, 16000);
                rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
                rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "5. ISD credits received (eligible credit only)");
                mrtf.EndTable();

                mrtf.NewParaGraph();
                // Section 5 table text is set back to 9, not bold.
                fontbold = false;
                fontsize = "9";
                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.FontBold(ref fontbold);


                //table6
                BottomBorder = true;
                // Borders on and line arrays reset to 0 for the ISD grid.
                TopBorder = true;
                RightBorder = true;
                LeftBorder = true;
                rtfFunc.DefineArray(ref LeftLineRemove, 0);
                rtfFunc.DefineArray(ref RightLineRemove, 0);
                // Three header edges. Only column 1 (GSTIN of ISD, 0 to 2000) is merged. The
                // document heading (2000 to 8000) and the credit heading (8000 to 16000) span
                // sub-columns in the next row.
                rtfFunc.DefineArray(ref colwidth, 2000, 8000, 16000);
                rtfFunc.DefineArray(ref MergeCols1, 1);
                rtfFunc.DefineArray(ref MergeCols2, 1);
                MergeRowNo = 1;

                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "GSTIN of ISD", "\\C", "\\B", "ISD document details","\\C", "\\B", "Amount of input tax credit involved");
                mrtf.EndTable();

                
                // Eight edges: 4000, 6000 and 8000 split the document heading into Type, No. and
                // Date, and 10000 to 16000 split the credit heading into the four tax heads. Cell
                // 1 keeps the edge 2000, matching the merged first-row cell.
                rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000,8000,10000,12000,14000,16000);
                rtfFunc.DefineArray(ref MergeCols1, 1);
                rtfFunc.DefineArray(ref MergeCols2, 1);
                MergeRowNo = 2;
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // An empty first value sits under the merged GSTIN heading, making eight values
                // for eight edges.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "", "\\C", "\\B", "Type", "\\C", "\\B", "No.", "\\C", "\\B", "Date", "\\L", "\\B", "Integrated Tax", "\\B", "Central Tax", "\\B", "State/UT Tax", "\\B", "Cess");
                mrtf.EndTable();

               
                // Reset before the numbering row so no merge or line selection carries over.
                rtfFunc.DefineArray(ref TopLineDisplay, 0);
                rtfFunc.DefineArray(ref LeftLineRemove, 0);
                rtfFunc.DefineArray(ref RightLineRemove, 0);
                rtfFunc.DefineArray(ref MergeCols1, 0);
                rtfFunc.DefineArray(ref MergeCols2, 0);
                MergeRowNo = 0;
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Column numbers 1 to 8, followed by two empty entry rows of eight cells.
                rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "1", "\\B", "2", "\\B", "3", "\\B", "4", "\\B", "5", "\\B", "6", "\\B", "7", "\\B", "8");
                rtfFunc.PrintInTable(ref mrtf, "\\L","", "", "", "", "", "", "", "");
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "", "", "", "", "");
                mrtf.EndTable();

                // Three paragraph breaks before the closing row.
                mrtf.NewParaGraph();
                mrtf.NewParaGraph();
                 mrtf.NewParaGraph();

                // Only BottomBorder is on for the closing single-cell row.
                TopBorder = false;
                RightBorder = false;
                LeftBorder = false;
                BottomBorder = true;
                //table7
                    rtfFunc.DefineArray(ref colwidth, 500, 16000);
                    rtfFunc.DefineArray(ref LeftLineRemove, 1);
                    rtfFunc.DefineArray(ref RightLineRemove, 1);
                // colwidth ends as one edge at 16000, which is the value AddTable reads for this
                // row.
                rtfFunc.DefineArray(ref colwidth, 16000);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Prints the fixed closing label in one left-aligned cell spanning the width, then
                // closes the last table.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "BrineVik: ");
                mrtf.EndTable();

        }

    }
}
