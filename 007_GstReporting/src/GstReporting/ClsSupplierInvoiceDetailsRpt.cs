/*
 * Writes the empty heading of a per-supplier invoice report as an RTF document. PrintRTF opens
 * SupplierInvoiceDetails.rtf in orientation 1 and prints a centred 16-point title through
 * printSingleLine. printSalesRegister then adds the tables: two heading rows whose texts continue
 * one another, a row of column numbers, a two-cell dealer line at 12 points and a blank 16-cell
 * row at 9 points. Every layout choice lives in instance fields passed by reference into AddTable
 * and FontSize, so each call reads the fields as they stand and the order of assignments sets the
 * result.
 */
using System;
using RTFDoc;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using System.Data.Common;

namespace GstReporting
{
    /// <summary>
    /// Layout state belongs to the instance and is not reset. TopLineDisplay ends as {0}, so a
    /// second PrintRTF on the same object passes {0} instead of an empty array to its first table.
    /// </summary>
    public class ClsSupplierInvoiceDetailsRpt
    {
        private string ClintID;
        private Int32 AssYear;
        private Int32 Period;
        private RTFDoc.RTF mrtf;
        private bool fontbold = false;
        private bool italic = false;
        /// <summary>
        /// Passed by reference to every FontSize call and never assigned in this class.
        /// </summary>
        private byte fb = 0;
        private bool uLine = false;
        private bool line = false;
        private Int16 pageorientation = 0;
        /// <summary>
        /// Refilled through DefineArray before each AddTable; its length matches the number of
        /// texts in the PrintInTable call that follows.
        /// </summary>
        private Int16[] colwidth = new short[0];
        private bool col136printer = false;
        private byte shirnk = 15;
        private String fontsize = "";
        private string LeftMargin = ".5";
        private string RightMargin = ".5";
        private string TopMargin = ".5";
        private string BotMargin = ".5";
        private bool FirstPage = true;
        private Int16 samefontforwhole = 16;
        private string FontSize = "12";
        private bool FontBold = true;
        private Int16 ColumnHeight = 150;
        private bool TopBorder = false;
        private bool BottomBorder = false;
        private bool LeftBorder = false;
        private bool RightBorder = false;
        private Int16[] LeftLineRemove = new short[0];
        private Int16[] RightLineRemove = new short[0];
        private Int16[] TopLineDisplay = new short[0];
        private Int16[] BottomLineDisplay = new short[0];
        private Int16[] MergeCols1 = new short[0];
        private Int16[] MergeCols2 = new short[0];
        /// <summary>
        /// MergeRowNo stays -1 and MergeCols1/MergeCols2 stay empty, so every table here goes out
        /// with the same merge settings.
        /// </summary>
        private Int16 MergeRowNo = -1;
        private string TableAlignment = "L";
        private string ColDataAlignment = "C";
        private Int16 CellLeftMargin = 0;
        private Int16 CellRightMargin = 0;
        private Int16 CellTopMargin = 5;
        private Int16 CellBottomMargin = 5;
        private bool KeepRowtogether = true;
        private string MergeValue = "";
        private bool inncol = false;
        private byte TopBotBothBorder = 0;
        private string CellAlignment = "";
        private Int16[] RemoveTopBorder = new Int16[0];
        private bool FontRotateOnMergeRow = false;
        private string strShowShadow = "";
        private string TypeText;
        private string TypeTableText;
        private byte DosFont = 13;
        private string[] Arr;
        private RTFFunctions rtfFunc = new RTFFunctions();
        private bool FontUnderline = false;
        /// <summary>
        /// Cell texts for one PrintInTable call at a time. printSalesRegister fills them, prints
        /// them and clears them.
        /// </summary>
        private string z0;
        private string z1;
        private string z2;
        private string z3;
        private string z4;
        private string z5;
        private string z6;
        private string z7;
        private string z8;
        private string z9;
        private string z10;
        private string z11;
        private string z12;
        private string z13;
        private string z14;
        private string z15;
        private string z16;
        private string z17;
        private string z18;
        private string z19;
        private string z20;
        private string z21;
        private string z22;
        private string z23;
        private string z24;
        private string z25;


        public ClsSupplierInvoiceDetailsRpt()
        {

        }


        /// <summary>
        /// Add and PageSettings run before any paragraph, and the title is written before the
        /// tables.
        /// </summary>
        public void PrintRTF(RTFDoc.RTF mrtf)
        {
            String FileName = "";
            FileName = "SupplierInvoiceDetails.rtf";
            pageorientation = 1;
            mrtf.Add(ref FileName);
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            mrtf.NewParaGraph();

            //generic heading for reports
            printSingleLine(mrtf, "C", "16", true, "Detail report of every supplier about every invoice");

            printSalesRegister(mrtf);
        }

        /// <summary>
        /// Opens its own paragraph, so each call puts sText on a new line. The values are copied
        /// into fields because the RTF calls take them by reference.
        /// </summary>
        private void printSingleLine(RTFDoc.RTF mrtf, string sAlignment, string sFontSize, bool bfontBold, string sText)
        {
            mrtf.NewParaGraph();
            mrtf.Alignment(sAlignment);
            fontsize = sFontSize;
            fontbold = bfontBold;
            mrtf.FontSize(ref fontsize, ref fb);
            TypeText = sText;
            mrtf.TypeText(ref TypeText);
        }


        /// <summary>
        /// Builds the supplier invoice heading, not a sales register. The tables follow in order
        /// and share the right edge 16000.
        /// </summary>
        private void printSalesRegister(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            // Sets 9 points, not bold, for the heading rows; the dealer line further down changes
            // the size and then restores it.
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // First row: top, left and right flags on, bottom off.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Fifteen values, one per title by position. The eleventh, Debit / Credit Note, runs
            // from 10000 to 12000, twice the width of its neighbours.
            rtfFunc.DefineArray(ref colwidth, 800, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 12000, 13000, 14000, 15000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Several titles end mid-phrase with a trailing space; the rest of the phrase is
            // printed in the same column of the next row. For example, "Period in which " sits
            // above "send in the GSTR-2".
            rtfFunc.PrintInTable(ref mrtf, "\\C", "S.No", "Supplier Name", "Invoice No.", "Invoice Date", "Invoice Amount", "Input Tax", "Period in which ", "Whether uploded by the ", "Invoice Amended by ", "If uploded by the ", "Debit / Credit Note Issued Against the Invoice", "Period when invocie ", "Whether Whole Credit ", "Pending Credit", "Whether any action is ");
            mrtf.EndTable();
            // Second row: bottom on, top off.
            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            // Sixteen values: the first-row values plus 11000, which splits the 10000 to 12000
            // cell into No. and Amount. From there on this row has one more cell than the first,
            // so every later text moves one position right.
            rtfFunc.DefineArray(ref colwidth, 800, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 15000, 16000);
            // Positions 11 and 12, counted from one, are the No. and Amount cells.
            rtfFunc.DefineArray(ref TopLineDisplay, 11, 12);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Because of that shift, "Received (YES / NO)" at position 14 lies under "Whether
            // Whole Credit " at 13. The blank at 15 lies under "Pending Credit", and the last text
            // lies under "Whether any action is ".
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "send in the GSTR-2", "supplier or self uploded", "(Self / Counter Party)", "supplier, action taken", "No.", "Amount", "accepted by us", "Received (YES / NO)", "", "pending to avail credit etc");
            mrtf.EndTable();
            // All four border flags on; the 16 values from the second row are reused.
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // Reset so the 11 and 12 list does not reach the column-number row.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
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
            // z1 to z16, one per value in colwidth, print (1) to (16).
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            mrtf.EndTable();

            // The dealer line is written at 12 points; the size goes back to 9 after it.
            fontsize = "12";
            mrtf.FontSize(ref fontsize, ref fb);

            // Only two values, 1100 and 16000: a narrow label cell and a wide cell ending at the
            // same right edge as the tables above.
            rtfFunc.DefineArray(ref colwidth, 1100, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            // LeftLineRemove and RightLineRemove now hold 2 and 1 instead of 0. The border flags
            // are still all on from the column-number row.
            rtfFunc.DefineArray(ref LeftLineRemove, 2);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Two leading codes come before the texts here, where other rows pass one. The two
            // texts that follow match the two values in colwidth.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "Dealer Id:", "abc (GSTIN: 124578)");
            mrtf.EndTable();

            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);

            // Restores the 16 values and sets all three line lists back to {0}, undoing the
            // dealer-line settings so the next row is laid out like the column-number row.
            rtfFunc.DefineArray(ref colwidth, 800, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 15000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Clears z1 to z21. The next call prints 16 of them, giving an empty 16-cell row under
            // the dealer line.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
    }
}
