/*
 * Writes the closing parts of a GSTR-4 style RTF return: section 12 (refund claimed from the
 * electronic cash ledger), section 13 (debit entries in the cash ledger), the verification and
 * signature block, and a lookup from period code to period name. The print methods keep their
 * layout in fields inherited from the class (font flags, border booleans, column and line-removal
 * arrays), and mrtf.AddTable reads those fields when it is called, so every setting must be
 * assigned before its AddTable. Each section is a stack of small tables whose column arrays all
 * end at 16000, so the tables line up one under another. Of these methods only the signature block
 * reads stored data, from the first row of data.Tables[0].
 */
using System.Linq;
using EvraNia.Function;
using RTFDoc;
using EvraNia;

using System.Data.SqlClient;
using GSTRJson;


namespace GstReporting
{
    public partial class GSTR4 : GSTR
    {
        #region Gst 4        

        /// <summary>
        /// Emits section 12 as a heading table followed by an empty form grid: a header row, a row
        /// of column numbers, a full-width caption row, four tax-head rows and a bank-account row,
        /// all with blank value cells; it reads no data. On return the font size is 9 and all four
        /// borders are on, and whatever prints next inherits that.
        /// </summary>
        private void PrintPt12(RTF mrtf)
        {
            mrtf.NewParaGraph();

            // Changing fontsize or fontbold has no effect until the values are passed to FontSize
            // and FontBold, which is why each block sets the fields and then calls both.
            fontbold = false;
            fontsize = "11";            
            mrtf.FontSize(ref fontsize, ref fb);            
            mrtf.FontBold(ref fontbold);

            // The heading is a borderless two-cell table: a narrow cell for the section number and
            // a wide one for the title.
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 16000);

            // The line-removal arrays are shared fields; they are set back to 0 before the
            // bordered grid below, and without that reset these values would carry into the next
            // AddTable.
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // \cf13 and \cf0 are RTF colour switches: the number and title print in colour-table
            // entry 13, and the colour returns to entry 0 so later text is not coloured.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", @"\cf13 12. \cf0 ", "\\B", "\\L", "\\B", @"\cf13  Refund claimed from Electronic cash ledger \cf0 ");
            mrtf.EndTable();



            mrtf.NewParaGraph();


            fontbold = false; ;
            fontsize = "9";
            
            mrtf.FontSize(ref fontsize, ref fb);            
            mrtf.FontBold(ref fontbold);

            // The caption table has no bottom border because the numbered-column table printed
            // right after it has a top border, and both use the same column array.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Seven entries, one for each of the seven captions printed on the next call.
            rtfFunc.DefineArray(ref colwidth, 4000, 6000, 8000, 10000, 12000, 14000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Description", "Tax", "Interest", "Penalty", "Fee", "Other", "Debit Entry Nos.");
            mrtf.EndTable();

            // Only the border flags change before this AddTable, so colwidth and the line-removal
            // arrays still match the caption table above.
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Column-number labels. Only z1 to z7 are printed in this section; z20 and z21 hold
            // (14) and (15), and z14 to z19 and z17 hold (16) to (21) in the order assigned here.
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
            z20 = "(14)";
            z21 = "(15)";
            z14 = "(16)";
            z15 = "(17)";
            z16 = "(18)";
            z18 = "(19)";
            z19 = "(20)";
            z17 = "(21)";


            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
            mrtf.EndTable();

            // One 16000 column, so the caption spans the whole width of the grid.
            rtfFunc.DefineArray(ref colwidth, 16000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\L", "Interest on account of");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 4000, 6000, 8000, 10000, 12000, 14000, 16000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Each tax head prints its label, then the \\R marker, then blank value cells to be
            // filled in on the printed form.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(a) Integrated tax", "\\R","","","","","","");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(b) Central Tax", "\\R", "", "", "", "", "", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(c) State/UT Tax", "\\R", "", "", "", "", "", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(d) Cess", "\\R", "", "", "", "", "", "");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 8000, 10000, 12000, 14000, 16000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\L", "Bank Account Details (Drop Down)", "\\R", "", "", "");            
            mrtf.EndTable();


            // Clears every z label so that later code reading these shared fields gets empty
            // strings and not this section's column numbers.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            mrtf.NewParaGraph();
        }

        //13 : DEBIT ENTRIES IN CASH LEDGER FOR TAX / INTEREST PAYMENT
        //[to be populated after payment of tax and submissions of return]

        private void PrintPt13(RTF mrtf)
        {
            // Section 13 follows the same order of field settings as PrintPt12: a heading table, a
            // caption row without a bottom border, then one bordered table that holds the column
            // numbers and four tax-head rows with blank Tax paid in cash, Interest and Late fee
            // cells.
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";            
            mrtf.FontSize(ref fontsize, ref fb);            
            mrtf.FontBold(ref fontbold);

            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 16000);

            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", @"\cf13 13. \cf0 ", "\\B", "\\L", "\\B", @"\cf13  Debit entries in cash ledger for tax /interest payment [to be populated after payment of tax and submissions of return] \cf0 ");
            mrtf.EndTable();

            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";            
            mrtf.FontSize(ref fontsize, ref fb);            
            mrtf.FontBold(ref fontbold);

            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Four entries for Description, Tax paid in cash, Interest and Late fee; the bordered
            // table below reuses this array unchanged.
            rtfFunc.DefineArray(ref colwidth, 7000, 10000, 13000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Description", "Tax paid in cash", "Interest", "Late fee");
            mrtf.EndTable();

            // Only the borders change before this AddTable, so the numbered and tax-head rows
            // share the caption row's columns.
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Labels (1) to (21) are set as in PrintPt12, but only z1 to z4 are printed, one per
            // column.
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
            z20 = "(14)";
            z21 = "(15)";
            z14 = "(16)";
            z15 = "(17)";
            z16 = "(18)";
            z18 = "(19)";
            z19 = "(20)";
            z17 = "(21)";
            
            
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(a) Integrated tax", "\\R", "", "", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(b) Central Tax", "\\R", "", "", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(c) State/UT Tax", "\\R", "", "", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "(d) Cess", "\\R", "", "", "");
            mrtf.EndTable();


            
            
            // Reset so the shared labels do not carry into later sections.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";


            mrtf.NewParaGraph();
            
        }

        /// <summary>
        /// Prints the Verification heading and declaration in 12-point bold, leaves space with
        /// three empty paragraphs, then writes a borderless four-column signature table. It reads
        /// the first row of data.Tables[0] and throws if that table has no rows. Left alignment set
        /// here is not reset afterwards.
        /// </summary>
        private void PrintDeclaration(RTF mrtf)
        {
            fontsize = "12";
            fontbold = true;

            mrtf.FontSize(ref fontsize, ref fb);            
            mrtf.FontBold(ref fontbold);
            mrtf.Alignment("L");
            TypeText = "Verification";
            mrtf.TypeText(ref TypeText);            
            mrtf.NewParaGraph();
            TypeText = "I hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my knowledge and belief and nothing has been concealed therefrom";
            mrtf.TypeText(ref TypeText);
            
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            // Bold is switched off for the table, but the 12-point size carries over.
            fontbold = false;
            mrtf.FontBold(ref fontbold);

            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            // Four columns ending at 16000: the left pair holds the Place and Date labels and
            // values, the right pair the signatory labels and values.
            rtfFunc.DefineArray(ref colwidth, 1000, 7500, 11000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3, 4);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3, 4);
            // TopLineDisplay is a shared field that nothing here resets, so it stays 0 for any
            // later AddTable call on this object.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            string AuthSignatury, AuthDesig, Place, dt;
            // A DBNull column converts to an empty string, so a missing or blank name or
            // designation prints as a dotted line to be written in; Place and Date print as empty
            // cells because their fallback is also empty.
            AuthSignatury = data.Tables[0].Rows[0]["AuthSignatury"].ToString() == "" ? "………………………………" : data.Tables[0].Rows[0]["AuthSignatury"].ToString();
            AuthDesig = data.Tables[0].Rows[0]["AuthDesig"].ToString() == "" ? "………………………………" : data.Tables[0].Rows[0]["AuthDesig"].ToString();
            Place = data.Tables[0].Rows[0]["ReturnPlace"].ToString() == "" ? "" : data.Tables[0].Rows[0]["ReturnPlace"].ToString();
            dt = data.Tables[0].Rows[0]["ReturnDate"].ToString() == "" ? "" : data.Tables[0].Rows[0]["ReturnDate"].ToString();

            // The first row has an empty first cell and a dotted line in place of the signature.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\L", "\\B", "", "\\L", "Signature of Authorized Signatory ", "……………………………");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Place:", "\\L", "\\B", Place, "\\L", "Name of Authorized Signatory", AuthSignatury);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Date:", "\\B", dt, "\\L", "Designation /Status", AuthDesig);
            mrtf.EndTable();

            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Turns a period code into a label: 1 to 12 give full month names, 21 to 24 give quarters
        /// counted from April (21 is Apr-Jun, 24 is Jan-Mar), and any other value, 0 or 13 for
        /// example, returns an empty string. The switch compares the number's decimal text, so 22
        /// becomes "22", matches that case and returns Jul-Sep.
        /// </summary>
        private string getmonthname(int iperiod)
        {
            string Month = "";



            switch (iperiod.ToString())
            {
                case "1":
                    Month = "January";
                    break;
                case "2":
                    Month = "February";
                    break;
                case "3":
                    Month = "March";
                    break;
                case "4":
                    Month = "April";
                    break;
                case "5":
                    Month = "May";
                    break;
                case "6":
                    Month = "June";
                    break;
                case "7":
                    Month = "July";
                    break;
                case "8":
                    Month = "August";
                    break;
                case "9":
                    Month = "September";
                    break;
                case "10":
                    Month = "October";
                    break;
                case "11":
                    Month = "November";
                    break;
                case "12":
                    Month = "December";
                    break;
                //quaterly
                case "21":
                    Month = "Apr-Jun";
                    break;
                case "22":
                    Month = "Jul-Sep";
                    break;
                case "23":
                    Month = "Oct-Dec";
                    break;
                case "24":
                    Month = "Jan-Mar";
                    break;
            }

            return (Month);
        }


        #endregion
    }
}
