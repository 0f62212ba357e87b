/*
 * Writes the empty heading of a sales register as an RTF document. PrintRTF opens
 * SalesRegister.rtf in orientation 1 with margins of ".5" and prints a centred 16-point title
 * through printSingleLine. printSalesRegister then adds three tables that together form the column
 * heading. Every layout choice lives in instance fields passed by reference into AddTable and
 * FontSize, so each call reads the fields as they stand at that moment, and the order of
 * assignments decides the layout. No data rows are written; the output ends with a row of column
 * numbers.
 */
using System;
using RTFDoc;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using System.Data.Common;

namespace GstReporting
{
    /// <summary>
    /// Layout state belongs to the instance and is not reset between calls. TopLineDisplay ends as
    /// {0}, so a second PrintRTF on the same object passes {0} instead of an empty array to its
    /// first table.
    /// </summary>
    public class ClsSalesRegister
    {
        private string ClintID;
        private Int32 AssYear;
        private Int32 Period;
        private RTFDoc.RTF mrtf;
        private bool fontbold = false;
        private bool italic = false;
        /// <summary>
        /// fb goes by reference into every FontSize call and is never assigned in this class, so it
        /// stays 0 unless the callee changes it.
        /// </summary>
        private byte fb = 0;
        private bool uLine = false;
        private bool line = false;
        private Int16 pageorientation = 0;
        /// <summary>
        /// colwidth starts empty and is refilled through DefineArray before each AddTable. Its
        /// length matches the number of cell texts in the PrintInTable call that follows.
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
        /// <summary>
        /// These column lists are read by AddTable. Below, both an empty array and an array holding
        /// only 0 are passed.
        /// </summary>
        private Int16[] LeftLineRemove = new short[0];
        private Int16[] RightLineRemove = new short[0];
        private Int16[] TopLineDisplay = new short[0];
        private Int16[] BottomLineDisplay = new short[0];
        private Int16[] MergeCols1 = new short[0];
        private Int16[] MergeCols2 = new short[0];
        /// <summary>
        /// MergeRowNo stays -1 and MergeCols1/MergeCols2 stay empty here, so every table goes out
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
        /// z0 to z25 carry the cell texts of one PrintInTable call at a time. printSalesRegister
        /// fills them, prints them and then clears them.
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
        

        public ClsSalesRegister()
        {

        }


        /// <summary>
        /// Order matters: Add with the file name and PageSettings run before any paragraph or text,
        /// and the title is written before the tables.
        /// </summary>
        public void PrintRTF(RTFDoc.RTF mrtf)
        {
            String FileName = "";
            FileName = "SalesRegister.rtf";
            // Overwritten to 1 here, so the field's initial 0 never reaches PageSettings.
            pageorientation = 1;
            mrtf.Add(ref FileName);
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            mrtf.NewParaGraph();

            //generic headings for reports
            printSingleLine(mrtf, "C", "16", true, "Sales Register");

            printSalesRegister(mrtf);
        }

        /// <summary>
        /// Opens its own paragraph, so each call puts sText on a new line with the given alignment
        /// and size. The values are copied into fields because the RTF calls take them by
        /// reference.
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
        /// The heading is three separate tables that share column edges: a 15-cell title row, a
        /// 19-cell Rate/Tax row and a 19-cell column-number row.
        /// </summary>
        private void printSalesRegister(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            // The body is set to 9 points, not bold, once; nothing later in this method changes
            // it.
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // First row: top, left and right flags on, bottom off, so it is passed as the upper
            // half of a two-row heading.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Fifteen rising values ending at 16000, one per title by position. IGST is seventh,
            // paired with 7000 and preceded by 5500. CGST, SGST and CESS follow at 8500, 10000 and
            // 11500.
            rtfFunc.DefineArray(ref colwidth, 500, 1500, 2500, 3500, 4500, 5500, 7000, 8500, 10000, 11500, 12400, 13300, 14200, 15100, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Sr. No.", "Invoice No.", "Invoice Date", "Recipient Name", "Invoice Amount", "Invoice Amended by (Self / Counter Party)", "IGST", "CGST", "SGST", "CESS", "Period in which send in the GSTR-1", "Present Status of Action (Accepted/ Rejected/ Pending /Modified)", "Debit/ Credit note issued against the invoice", "Status of Debit/ Credit note of action of the recipient", "Period when accepted by the recipient");
            mrtf.EndTable();
            // The second row flips the flags: bottom on, top off.
            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            // Nineteen values: every first-row value is kept and 6000, 7500, 9000 and 10500 are
            // added, splitting each tax column in two. For example, the IGST span 5500 to 7000
            // becomes Rate at 5500 to 6000 and Tax at 6000 to 7000.
            rtfFunc.DefineArray(ref colwidth, 500, 1500, 2500, 3500, 4500, 5500, 6000, 7000, 7500, 8500, 9000, 10000, 10500, 11500, 12400, 13300, 14200, 15100, 16000);
            // Positions 7 to 14, counted from one, are exactly the eight Rate/Tax cells of the row
            // below. The other cells of that row are blank.
            rtfFunc.DefineArray(ref TopLineDisplay, 7, 8, 9, 10, 11, 12, 13, 14);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax", "", "", "", "", "");
            mrtf.EndTable();
            // The third row turns on all four border flags and reuses the 19 values from the
            // second row.
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // Reset to {0} so the 7 to 14 list does not carry into the column-number row.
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
            z17 = "(17)";
            z18 = "(18)";
            z19 = "(19)";
            z20 = "(20)";
            z21 = "(21)";
            // Only z1 to z19 are printed, one per value in colwidth, giving the labels (1) to
            // (19).
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19);
            mrtf.EndTable();
            // Clears the cell texts so no label stays in the fields after the heading is written.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            mrtf.NewParaGraph();
        }
    }
}
