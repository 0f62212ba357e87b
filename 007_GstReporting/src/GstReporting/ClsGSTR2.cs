/*
 * Builds an RTF layout of the inward-supplies return headed "Form GSTR-2" from the DataSet held by
 * the GSTR base class. PrintRTF sets up the page and title block, prints the GSTIN and period
 * tables, then calls the section printers in a fixed order and ends with the declaration. A
 * typical section prints a title table, stacked header tables and a numbered row, and leaves that
 * last table open so a Fill method can append rows from a named DataTable and its related item
 * rows. The z1-z29 cells and the border, width and TopLineDisplay fields are instance state shared
 * by every step.
 */
using System;
using RTFDoc;
using System.Linq;
using System.Data;
using GSTRJson;

namespace GstReporting
{
    /// <summary>
    /// Report writer for one return. It uses the inherited data set, ConvertToNum, ValDate and
    /// SupStateCode from GSTR. All output goes through the RTF object handed to PrintRTF and
    /// through rtfFunc. Every table is described by first setting instance fields and then passing
    /// them all by ref to AddTable, so the order of assignments before each AddTable call matters.
    /// </summary>
    public class ClsGSTR2 : GSTR
    {
        #region Declare
        string ClintID;
        int AssYear;
        int Period;

        RTFDoc.RTF mrtf;
        /// <summary>
        /// Working bold flag. Each block assigns it and then passes it by ref to FontBold. The RTF
        /// object keeps the last bold setting until the next call, so a TypeText with no FontBold
        /// before it inherits whatever the previous block chose.
        /// </summary>
        bool fontbold = false;
        bool italic = false;
        /// <summary>
        /// Never assigned in this class, so it reaches FontSize by ref with the byte default 0
        /// unless FontSize writes a value back through the reference.
        /// </summary>
        byte fb;
        bool uLine = false;
        bool line = false;
        string FontSize = "12";
        bool FontBold = true;
        short MergeRowNo = 0;
        /// <summary>
        /// Column layout for the next AddTable, rebuilt by DefineArray before each table. The
        /// values rise from left to right, and there is one entry per cell. For example, the three
        /// values 500, 6000 and 15000 go with the three cells "1.", "GSTIN:" and the GSTIN value.
        /// </summary>
        short[] colwidth = new short[] { };

        /// <summary>
        /// Both lists stay empty until PrintDeclaration fills them with 1-4. Nothing clears them
        /// afterwards, so any table added later through the same instance receives those values as
        /// well.
        /// </summary>
        short[] LeftLineRemove = new short[] { };
        short[] RightLineRemove = new short[] { };
        /// <summary>
        /// Counted from 1. In each header table the listed positions are exactly the cells that
        /// carry sub-labels such as IGST/CGST or Rate/Amt, and the other cells are left out. It is
        /// instance state: a section that adds a further table without calling DefineArray on it
        /// passes the previous list again.
        /// </summary>
        short[] TopLineDisplay = new short[] { };
        short[] BottomLineDisplay = new short[] { };
        short[] MergeCols1 = new short[] { };
        short[] MergeCols2 = new short[] { };
        short[] RemoveTopBorder = new short[] { };
        /// <summary>
        /// None of the four cell margins is assigned anywhere in this class, so every AddTable call
        /// receives 0 for each of them.
        /// </summary>
        short CellLeftMargin;
        short CellRightMargin;
        short CellTopMargin;
        short CellBottomMargin;
        /// <summary>
        /// Set to 1 in PrintRTF just before PageSettings. It is passed by ref, so the call sees
        /// that value.
        /// </summary>
        short pageorientation;
        bool col136printer = false;
        byte shirnk;
        /// <summary>
        /// One row height, 100, is used for every table in the document. No section changes it.
        /// </summary>
        short ColumnHeight = 100;
        short samefontforwhole = 16;
        bool inncol = false;
        bool FirstPage = true;
        byte TopBotBothBorder;
        /// <summary>
        /// Both alignments are shared by every AddTable call. Per-cell alignment is given
        /// separately through the tokens passed to PrintInTable.
        /// </summary>
        string TableAlignment = "L";
        string ColDataAlignment = "C";
        bool KeepRowtogether = true;
        bool FontRotateOnMergeRow = false;
        string MergeValue = "";
        string CellAlignment = "";
        string fontsize = "";
        /// <summary>
        /// The sections use these flags in a fixed pattern. Title tables switch all four off. A
        /// first header table has top, left and right on and bottom off. Middle header tables
        /// usually keep only left and right. The numbered-row table has all four on, and the data
        /// rows are appended to that same table.
        /// </summary>
        bool TopBorder;
        bool BottomBorder;
        bool LeftBorder;
        bool RightBorder;
        /// <summary>
        /// Assigned only in PrintDeclaration, where it carries the declaration paragraph to
        /// TypeText.
        /// </summary>
        string TypeText;
        string TypeTableText;
        string strShowShadow = "";

        byte DosFont = 13;
        /// <summary>
        /// The page margins are kept as strings because PageSettings takes them by ref. All four
        /// are ".5".
        /// </summary>
        string LeftMargin = ".5";
        string RightMargin = ".5";
        string TopMargin = ".5";
        string BotMargin = ".5";
        string[] Arr;
        bool FontUnderline = false;
        DataSet dsVat = new DataSet();
        /// <summary>
        /// Helper used for every DefineArray and PrintInTable call. It is created once per instance
        /// and shared by all sections.
        /// </summary>
        RTFFunctions rtfFunc = new RTFFunctions();

        /// <summary>
        /// z0-z29 form one shared row buffer. A section first fills them with "(1)", "(2)" and so
        /// on for its numbered row. A Fill method then writes the invoice-level cells, and a
        /// LineItemFill method clears and rewrites only the item-level cells. As a result,
        /// invoice-level cells repeat on every item row of the same invoice.
        /// </summary>
        string z0 = "";
        string z1 = "";
        string z2 = "";
        string z3 = "";
        string z4 = "";
        string z5 = "";
        string z6 = "";
        string z7 = "";
        string z8 = "";
        string z9 = "";
        string z10 = "";
        string z11 = "";
        string z12 = "";
        string z13 = "";
        string z14 = "";
        string z15 = "";
        string z16 = "";
        string z17 = "";
        string z18 = "";
        string z19 = "";
        string z20 = "";
        string z21 = "";
        string z22 = "";
        string z23 = "";
        string z24 = "";
        string z25 = "";
        string z26 = "";
        string z27 = "";
        string z28 = "";
        string z29 = "";
        /// <summary>
        /// Year and period given to the constructor. PrintRTF prints them in the "3. Period" row as
        /// Year and Month.
        /// </summary>
        int iyear;
        string sPeriod;
        #endregion

        /// <summary>
        /// Hands the data set and the value 2 to GSTR and keeps year and period for the heading.
        /// The data set must contain table 0 with a GSTIN column, every Tbl* table read below, and
        /// the relations named in the GetChildRows calls. Otherwise PrintRTF throws partway through
        /// the document.
        /// </summary>
        public ClsGSTR2(DataSet ds, int year, string period)
            : base(ds, 2)
        {
            iyear = year;
            sPeriod = period;
        }

        //it print rtf files
        public void PrintRTF(RTFDoc.RTF mrtf)
        {
            string s = "";
            string Line = "";
            // pageorientation is passed by ref to PageSettings, so it has to be set first. The
            // same applies to the margin strings and flags.
            pageorientation = 1;
            mrtf.Alignment("L");
            // The file name string goes to Add by ref before PageSettings, so the page settings
            // are applied after the document has been started.
            s = "GSTR2.rtf";
            mrtf.Add(ref s);
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin,
                          ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            mrtf.Alignment("C");
            mrtf.NewParaGraph();
            // The title block changes font in steps. It uses 10pt non-bold for the two authority
            // lines, 16pt bold for the form name and 11pt non-bold for the rule line. The
            // "Department of" line sets no font of its own and inherits the 10pt non-bold chosen
            // here.
            Line = "Government of India/State";
            fontsize = "10";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref Line);
            mrtf.NewParaGraph();
            Line = "Department of ---------";
            mrtf.TypeText(ref Line);
            mrtf.NewParaGraph();
            Line = "Form GSTR-2";
            fontsize = "16";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref Line);
            mrtf.NewParaGraph();
            Line = "[See Rule…..]";
            fontsize = "11";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref Line);
            mrtf.NewParaGraph();
            // Only the size changes here. Bold is still false from the rule line, so the heading
            // "DETAILS OF INWARD SUPPLIES/PURCHASES RECEIVED" prints at 12pt non-bold.
            fontsize = "12";
            mrtf.FontSize(ref fontsize, ref fb);
            Line = "DETAILS OF INWARD SUPPLIES/PURCHASES RECEIVED";
            mrtf.TypeText(ref Line);
            string gstin = "";
            string l, m;
            string p3 = "";

            m = l = gstin = "";
            // Reads the GSTIN from the first row of the first table. An empty table or a missing
            // GSTIN column throws here, before any table has been written.
            gstin = data.Tables[0].Rows[0]["GSTIN"].ToString();
            l = sPeriod;
            m = iyear.ToString();

            // Keeps the first two characters as SupStateCode when the GSTIN is longer than two
            // characters. For example, "29ABC" gives "29". A GSTIN of exactly two characters, an
            // empty value or DBNull all give "".
            if (gstin.Length > 2)
            {
                SupStateCode = gstin.Substring(0, 2);

            }
            else
            {
                SupStateCode = "";
            }

            //start with table gstin with supplier name
            mrtf.NewParaGraph();
            mrtf.Alignment("L");
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The identity table is borderless. All four flags are cleared even though a later
            // section may have changed them, because they are fields and not locals.
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 6000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // If only the arguments that are not backslash tokens are counted, each row supplies
            // one string per width. Here "1.", "GSTIN:" and the GSTIN itself match the three
            // widths 500, 6000 and 15000.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "1.", "\\L", "\\B", "GSTIN:", "\\L", gstin);
            // p3 is never assigned after its declaration, so the "Name of the Taxable Person" cell
            // prints empty.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "2.", "\\L", "\\B", "Name of the Taxable Person:", "\\L", p3);
            mrtf.EndTable();


            fontbold = false;
            fontsize = "8";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The two widths go with the two plain strings, the empty first cell and the note in
            // parentheses, at 8pt.
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\L", "(S. No. 1 and 2 will be auto-populated on logging)");
            mrtf.EndTable();

            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            // Six widths for six cells: "3.", "Period:", "Month:", the month (l = sPeriod), "Year"
            // and the year (m = iyear as text).
            rtfFunc.DefineArray(ref colwidth, 500, 1500, 2500, 4000, 5000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "3.", "\\L", "\\B", "Period:", "\\L", "\\B", "Month:", "\\L", l, "\\L", "\\B", "Year", "\\L", m);
            mrtf.EndTable();
            mrtf.NewParaGraph();
            // Every section receives this same new, empty DataTable. The rows printed below come
            // from the base data set.
            DataTable tab = new DataTable();
            // The order of these calls is the order in which sections appear in the document. Each
            // call ends with EndTable and NewParaGraph, so the next section starts in a fresh
            // paragraph with no table open.
            PrintPoint4(mrtf, tab);
            PrintPoint4A(mrtf, tab);
            PrintPoint5(mrtf, tab);
            PrintPoint5A(mrtf, tab);
            PrintPoint6(mrtf, tab);
            PrintPoint6A(mrtf, tab);
            PrintPoint7(mrtf, tab);
            PrintPoint7A(mrtf, tab);
            PrintPoint8(mrtf, tab);
            PrintPoint9(mrtf, tab);
            PrintPoint10_1(mrtf, tab);
            PrintPoint10_2(mrtf, tab);
            PrintPoint11(mrtf, tab);
            PrintPoint12(mrtf, tab);
            PrintPoint12A(mrtf, tab);
            PrintPoint13(mrtf, tab);
            PrintPoint14(mrtf, tab);
            PrintPoint14A(mrtf, tab);
            PrintDeclaration(mrtf, tab);




        }

        //point 4
        private void PrintPoint4(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table point 4

            fontbold = false;
            // Section 4 prints a two-row borderless title table, three header tables of 11, 17 and
            // 26 cells, and a fully bordered numbered row. That last table is still open when
            // FunFillB2B appends one row per supplier invoice item.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The title row shows "4." and the section text in two cells. The second row
            // right-aligns "(figures in Rs)" in the second cell.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "4.", "\\B", "\\L", "\\B", "From Registered Taxable Persons including supplies received from unregistered person in case of reverse charge");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // This is the first header table: top, left and right on, bottom off. The next table
            // turns top off, so the two header tables stack with no top or bottom flag set where
            // they meet.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // There are eleven widths for the eleven column headings. The invoice heading covers
            // 1000-6000 and the four tax headings each cover 1100 (6000-7100 … 9300-10400). The
            // last two headings cover 12000-14000 and 14000-16000.
            rtfFunc.DefineArray(ref colwidth, 1000, 6000, 7100, 8200, 9300, 10400, 10950, 11450, 12000, 14000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN/Name of unregistered supplier", "Invoice", "IGST", "CGST", "SGST", "CESS", "Reverse Charge", "POS (only if different", "Eligibility of ITC as inputs/capital", "Total Tax available as ITC $", "ITC available this month $");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // Positions 10-17 are the eight cells of the next row that hold IGST, CGST, SGST, CESS
            // twice, under the two ITC headings.
            rtfFunc.DefineArray(ref TopLineDisplay, 10, 11, 12, 13, 14, 15, 16, 17);
            // The first nine values repeat the eleven-cell table. The last two columns are each
            // cut into four 500-wide cells: 12000-14000 and 14000-16000.
            rtfFunc.DefineArray(ref colwidth, 1000, 6000, 7100, 8200, 9300, 10400, 10950, 11450, 12000, 12500, 13000, 13500, 14000, 14500, 15000, 15500, 16000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", " from the location of recipient)", " goods/input services/none", "IGST", "CGST", "SGST", "CESS", "IGST", "CGST", "SGST", "CESS");
            mrtf.EndTable();



            // The 22 positions are the sub-label cells of the next row: 2-15 for No. through the
            // cess Amt, and 19-26 for the eight ITC Amt cells. Cell 1 (supplier) and cells 16-18
            // (reverse charge, POS, eligibility) are left out.
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 19, 20, 21, 22, 23, 24, 25, 26);
            // There are 26 widths. The invoice span 1000-6000 is cut into six steps of about 833
            // (1833, 2666 … 6000) for No., Date, Value, Goods/Services, HSN/SAC and Taxable value.
            // The tax span 6000-10400 is cut into eight 550 steps for four Rate/Amt pairs.
            rtfFunc.DefineArray(ref colwidth, 1000, 1833, 2666, 3499, 4332, 5165, 6000, 6550, 7100, 7650, 8200, 8750, 9300, 9850, 10400, 10950, 11450, 12000, 12500, 13000, 13500, 14000, 14500, 15000, 15500, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "No.", "Date", "Value", "Goods / Services", "HSN / SAC", "Taxable value", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "", "", "", "Amt", "Amt", "Amt", "Amt", "Amt", "Amt", "Amt", "Amt");
            mrtf.EndTable();

            // The numbered-row table turns all borders on and reduces TopLineDisplay to a lone 0,
            // which is none of the 1-based positions used above. It keeps the 26 widths from the
            // previous table.
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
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
            z22 = "(22)";
            z23 = "(23)";
            z24 = "(24)";
            z25 = "(25)";
            z26 = "(26)";
            // The 26 labels "(1)" … "(26)" go into the 26 cells, one per width.
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26);
            // Clearing the buffer here keeps the "(n)" labels out of any row printed later,
            // including rows FunFillB2B prints before it assigns a cell.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = z22 = z23 = z24 = z25 = z26 = "";

            // Data rows are added to the numbered-row table that is still open. The EndTable after
            // this call closes them together.
            FunFillB2B(mrtf);

            // End with table of point 4
            mrtf.EndTable();
            mrtf.NewParaGraph();

        }
        /// <summary>
        /// Prints table-4 data rows by supplier. It takes each distinct non-empty ctin in TblB2B,
        /// filters the table's DefaultView to that ctin and prints the items of each invoice
        /// through LineItemFillB2B. The 26 cells match the numbered row.
        /// </summary>
        private void FunFillB2B(RTFDoc.RTF mrtf)
        {

            DataView dv = data.Tables["TblB2B"].DefaultView;

            // Builds a one-column table of distinct ctin values from the view. For example,
            // invoices with ctin A, A and B give two rows, A and B, so each supplier is visited
            // once.
            System.Data.DataTable distinctValues = dv.ToTable(true, "ctin");

            // With no distinct values, nothing is printed and the section ends with only its
            // numbered row.
            if (distinctValues.Rows.Count > 0)
            {
                foreach (DataRow row1 in distinctValues.Rows)
                {
                    // DBNull converts to "", so invoices with a null or empty ctin are never
                    // printed by this loop.
                    if (!string.IsNullOrEmpty(row1["ctin"].ToString()))
                    {
                        z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = z22 = z23 = z24 = z25 = z26 = "";

                        z1 = row1["ctin"].ToString();

                        // Single quotes are doubled for the DataView filter syntax, so a value
                        // such as O'Neil becomes 'O''Neil'. The filter is left set on the table's
                        // DefaultView when the method returns.
                        dv.RowFilter = string.Format("ctin = '{0}'", row1["ctin"].ToString().Replace("'", "''"));

                        // If the filter matches nothing, one row is printed that carries only the
                        // supplier cell.
                        if (dv.Count == 0)
                        {
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26);


                        }
                        for (int k = 0; k < dv.Count; k++)
                        {
                            // Clears every cell except z1 so that the supplier GSTIN repeats on
                            // every row of this supplier.
                            z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = z22 = z23 = z24 = z25 = z26 = "";
                            DataRowView row = dv[k];

                            // These are invoice-level cells: z2 invoice reference, z3 date through
                            // ValDate and z4 value through ConvertToNum. z16 and z17 hold reverse
                            // charge and POS, in the order of header cells 16 and 17.
                            // LineItemFillB2B never clears these cells.
                            z2 = row["reference"].ToString();
                            z3 = ValDate(row["idt"]);
                            
                            z4 = ConvertToNum(row["val"]).ToString();
                            z17 = row["pos"].ToString();
                            z16 = row["rchrg"].ToString();

                            // Fetches the invoice's item rows through the DataRelation "RelB2B".
                            // GetChildRows throws if no relation with that name exists in the data
                            // set.
                            DataRow[] dritems = row.Row.GetChildRows("RelB2B");
                            LineItemFillB2B(mrtf, dritems, "b2b");

                        }


                    }
                }
            }


        }

        /// <summary>
        /// Prints one row per item of a single invoice. It overwrites only the item cells (z5-z15,
        /// z18-z26) and keeps the supplier and invoice cells already in the buffer. The InvType
        /// checks select which cells are filled, and for "b2b" every check passes.
        /// </summary>
        private void LineItemFillB2B(RTFDoc.RTF mrtf, DataRow[] dritems, string InvType)
        {
            // An invoice with no items still gets one row. The caller has already cleared z2-z26
            // before setting the invoice cells, so all item cells in that row are empty.
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26);
            }
            for (int i = 0; i < dritems.Length; i++)
            {
                DataRow mdr = dritems[i];
                // z16 and z17 are missing from this reset on purpose. They hold invoice-level
                // reverse charge and POS, which must stay on every item row.
                z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z18 = z19 = z20 = z21 = z22 = z23 = z24 = z25 = z26 = "";

                // The non-short-circuit & gives the same result as && here, because both sides are
                // plain string comparisons with no side effects.
                if (InvType != "exp" & InvType != "at")
                {
                    // Only an exact, case-sensitive "G" or "S" is translated. Any other ty value
                    // leaves the Goods/Services cell empty.
                    if (mdr["ty"].ToString() == "G")
                    { z5 = "Goods"; }
                    else if (mdr["ty"].ToString() == "S")
                    { z5 = "Services"; }

                    // The HSN/SAC code is printed as stored, with no conversion.
                    z6 = mdr["hsn_sc"].ToString();
                    if (InvType != "at")
                    {
                        z7 = ConvertToNum(mdr["txval"]).ToString();
                    }
                    z8 = ConvertToNum(mdr["irt"]).ToString();
                    z9 = ConvertToNum(mdr["iamt"]).ToString();

                    // All three tax types share this table. CGST and SGST rates and amounts are
                    // filled for "b2b", "exp" and "at", and left empty for any other InvType.
                    if (InvType == "b2b" || InvType == "exp" || InvType == "at")
                    {
                        z10 = ConvertToNum(mdr["crt"]).ToString();
                        z11 = ConvertToNum(mdr["camt"]).ToString();
                        z12 = ConvertToNum(mdr["srt"]).ToString();
                        z13 = ConvertToNum(mdr["samt"]).ToString();
                    }

                    // CessRate and CessAmt are read only when the item table has them; otherwise
                    // the cess cells stay empty.
                    if (mdr.Table.Columns.Contains("CessRate"))
                    {
                        z14 = ConvertToNum(mdr["CessRate"]).ToString();
                        z15 = ConvertToNum(mdr["CessAmt"]).ToString();
                    }
                    // Maps the eligibility text exactly: "INPUT" gives "ip", "CAPITAL" gives "cp",
                    // and anything else (including empty, DBNull or different casing) gives "no".
                    var eligibility = mdr["eligibilitytype"].ToString() == "INPUT" ? "ip" : mdr["eligibilitytype"].ToString() == "CAPITAL" ? "cp" : "no";
                    z18 = eligibility;

                    // Cells 19-22 hold the tax available as ITC and cells 23-26 the ITC used, in
                    // IGST, CGST, SGST, CESS order. This follows the two four-column groups of the
                    // header.
                    z19 = ConvertToNum(mdr["igstavbl"]).ToString();
                    z20 = ConvertToNum(mdr["cgstavbl"]).ToString();
                    z21 = ConvertToNum(mdr["sgstavbl"]).ToString();
                    z22 = ConvertToNum(mdr["cessavbl"]).ToString();
                    z23 = ConvertToNum(mdr["igstused"]).ToString();
                    z24 = ConvertToNum(mdr["cgstused"]).ToString();
                    z25 = ConvertToNum(mdr["sgstused"]).ToString();
                    z26 = ConvertToNum(mdr["cessused"]).ToString();

                }
                // Prints one row per item, so an invoice with three items gives three rows that
                // share z1-z4, z16 and z17.
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26);

            }
        }

        //point 4A
        private void PrintPoint4A(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table point 4A

            fontbold = false;
            // Section 4A has the same shape as section 4, but its last header and data rows have
            // 29 cells. The extra cells are for the original invoice number and date and for the
            // revised GSTIN. FunFillB2ba writes the data rows.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "4A.", "\\B", "\\L", "\\B", "Amendments to details of inward supplies received in earlier tax periods");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            //heder label 1
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Same eleven widths and heading positions as table 4, with "Original Invoice" and
            // "Revised Details" taking the first two cells.
            rtfFunc.DefineArray(ref colwidth, 1000, 6000, 7100, 8200, 9300, 10400, 10950, 11450, 12000, 14000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Original Invoice", "Revised Details", "IGST", "CGST", "SGST", "CESS", "Reverse Charge", "POS (only if different", "Eligibility of ITC as inputs/capital", "Total Tax available as ITC $", "ITC available this month $");
            mrtf.EndTable();


            //heder label 2
            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // As in table 4, positions 10-17 mark the eight IGST/CGST/SGST/CESS sub-label cells.
            rtfFunc.DefineArray(ref TopLineDisplay, 10, 11, 12, 13, 14, 15, 16, 17);
            rtfFunc.DefineArray(ref colwidth, 1000, 6000, 7100, 8200, 9300, 10400, 10950, 11450, 12000, 12500, 13000, 13500, 14000, 14500, 15000, 15500, 16000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", " from the location of recipient)", " goods/input services/none", "IGST", "CGST", "SGST", "CESS", "IGST", "CGST", "SGST", "CESS");
            mrtf.EndTable();


            //heder label 3
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 22, 23, 24, 25, 26, 27, 28, 29);
            // There are 29 widths. 0-1000 is cut into 400, 600 and 1000 for the original GSTIN,
            // No. and Date. 1000-6000 is cut into seven steps of about 714 for the revised cells.
            // 6000-10400 alternates 400 and 700 for the four Rate/Amt pairs. TopLineDisplay 1-18
            // and 22-29 leaves out only cells 19-21.
            rtfFunc.DefineArray(ref colwidth, 400, 600, 1000, 1714, 2428, 3142, 3856, 4570, 5284, 6000, 6400, 7100, 7500, 8200, 8600, 9300, 9700, 10400, 10950, 11450, 12000, 12500, 13000, 13500, 14000, 14500, 15000, 15500, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN of unregistered supplier", "No.", "Date", "GSTIN of supplier", "No.", "Date", "Value", "Goods / Services", "HSN / SAC", "Taxable value", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "", "", "", "Amt", "Amt", "Amt", "Amt", "Amt", "Amt", "Amt", "Amt");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            // The numbered-row table keeps the 29 widths and stays open for FunFillB2ba.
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
            z22 = "(22)";
            z23 = "(23)";
            z24 = "(24)";
            z25 = "(25)";
            z26 = "(26)";
            z27 = "(27)";
            z28 = "(28)";
            z29 = "(29)";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26, z27, z28, z29);
            // FunFillB2ba writes its rows into the numbered-row table, which is closed after it returns.

            FunFillB2ba(mrtf);

            // End with table of point 4A
            mrtf.EndTable();
            mrtf.NewParaGraph();

        }
        /// <summary>
        /// Prints table-4A rows, grouping Tblb2ba by distinct non-empty ctin in the same way as
        /// FunFillB2B. The difference is that invoice-level cells sit three places further right to
        /// make room for the original invoice number and date.
        /// </summary>
        private void FunFillB2ba(RTFDoc.RTF mrtf)
        {

            DataView dv = data.Tables["Tblb2ba"].DefaultView;

            // There is no row-count check here. With an empty table, the foreach body never runs
            // and no data rows are printed.
            System.Data.DataTable distinctValues = dv.ToTable(true, "ctin");

            foreach (DataRow row1 in distinctValues.Rows)
            {
                if (!string.IsNullOrEmpty(row1["ctin"].ToString()))
                {

                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = z22 = z23 = z24 = z25 = z26 = z27 = z28 = z29 = "";

                    z1 = row1["ctin"].ToString();

                    // The same quote doubling as in table 4. This filter also stays on Tblb2ba's
                    // DefaultView afterwards.
                    dv.RowFilter = string.Format("ctin = '{0}'", row1["ctin"].ToString().Replace("'", "''"));

                    if (dv.Count == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26, z27, z28, z29);


                    }
                    for (int k = 0; k < dv.Count; k++)
                    {
                        z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = z22 = z23 = z24 = z25 = z26 = z27 = z28 = z29 = "";
                        DataRowView row = dv[k];

                        // z2 and z3 hold the original invoice number and date. Only the date goes
                        // through ValDate.
                        z2 = row["orginum"].ToString();
                        z3 = ValDate(row["orgidt"]);
                        // The revised-GSTIN cell is always printed empty. The supplier GSTIN
                        // appears only in z1.
                        z4 = "";
                        z5 = row["reference"].ToString();
                        // The revised date and the value are printed as their raw ToString text.
                        // The original date, by contrast, goes through ValDate, and table 4 passes
                        // its value through ConvertToNum.
                        z6 = row["idt"].ToString();

                        z7 = row["val"].ToString();


                        // z19 holds reverse charge and z20 holds POS, matching header cells 19 and
                        // 20. LineItemFillB2Ba leaves both untouched.
                        z20 = row["pos"].ToString();
                        z19 = row["rchrg"].ToString();

                        // The relation name is "Relb2ba", and the kind passed is "b2b", so every
                        // item branch in LineItemFillB2Ba is taken.
                        DataRow[] dritems = row.Row.GetChildRows("Relb2ba");
                        LineItemFillB2Ba(mrtf, dritems, "b2b");

                    }
                }
            }

        }

        /// <summary>
        /// Mirrors LineItemFillB2B with every item cell shifted three places right. For example,
        /// irt goes to z11 here instead of z8, and the ITC cells run z22-z29 instead of z19-z26.
        /// </summary>
        private void LineItemFillB2Ba(RTFDoc.RTF mrtf, DataRow[] dritems, string InvType)
        {
            // An invoice with no items gets one row holding only z1-z7, z19 and z20.
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26, z27, z28, z29);
            }
            for (int i = 0; i < dritems.Length; i++)
            {
                DataRow mdr = dritems[i];
                // Clears the item cells z8-z18 and z21-z29 and keeps z1-z7, z19 and z20, so every
                // item row repeats the invoice details.
                z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z21 = z22 = z23 = z24 = z25 = z26 = z27 = z28 = z29 = "";

                if (InvType != "exp" & InvType != "at")
                {
                    if (mdr["ty"].ToString() == "G")
                    { z8 = "Goods"; }
                    else if (mdr["ty"].ToString() == "S")
                    { z8 = "Services"; }

                    z9 = mdr["hsn_sc"].ToString();
                    if (InvType != "at")
                    {
                        z10 = ConvertToNum(mdr["txval"]).ToString();
                    }
                    z11 = ConvertToNum(mdr["irt"]).ToString();
                    z12 = ConvertToNum(mdr["iamt"]).ToString();

                    if (InvType == "b2b" || InvType == "exp" || InvType == "at")
                    {
                        z13 = ConvertToNum(mdr["crt"]).ToString();
                        z14 = ConvertToNum(mdr["camt"]).ToString();
                        z15 = ConvertToNum(mdr["srt"]).ToString();
                        z16 = ConvertToNum(mdr["samt"]).ToString();
                    }

                    if (mdr.Table.Columns.Contains("CessRate"))
                    {
                        z17 = ConvertToNum(mdr["CessRate"]).ToString();
                        z18 = ConvertToNum(mdr["CessAmt"]).ToString();
                    }
                    // Same exact-match mapping as in table 4: INPUT gives "ip", CAPITAL gives
                    // "cp", and anything else gives "no".
                    var eligibility = mdr["eligibilitytype"].ToString() == "INPUT" ? "ip" : mdr["eligibilitytype"].ToString() == "CAPITAL" ? "cp" : "no";
                    z21 = eligibility;

                    z22 = ConvertToNum(mdr["igstavbl"]).ToString();
                    z23 = ConvertToNum(mdr["cgstavbl"]).ToString();
                    z24 = ConvertToNum(mdr["sgstavbl"]).ToString();
                    z25 = ConvertToNum(mdr["cessavbl"]).ToString();
                    z26 = ConvertToNum(mdr["igstused"]).ToString();
                    z27 = ConvertToNum(mdr["cgstused"]).ToString();
                    z28 = ConvertToNum(mdr["sgstused"]).ToString();
                    z29 = ConvertToNum(mdr["cessused"]).ToString();

                }
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26, z27, z28, z29);

            }
        }

        //point 5
        private void PrintPoint5(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table point 5
            fontbold = false;
            // Section 5 covers imported goods. It prints a 6-cell heading table, an 8-cell
            // sub-heading table, a 14-cell label table and a 14-cell numbered row. Only IGST and
            // cess columns appear, and FunFillImp_g supplies the data rows.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "5.", "\\B", "\\L", "\\B", "Goods /Capital goods received from Overseas (Import of goods)");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Six widths for bill of entry (0-6000), IGST, CESS, eligibility, total IGST as ITC
            // and ITC this month.
            rtfFunc.DefineArray(ref colwidth, 6000, 8000, 10000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Bill of entry/ Import report", "IGST", "CESS", "Eligibility of ITC as nputs/capital goods/none", "Total IGST available as ITC", "ITC available this month");
            mrtf.EndTable();

            // Unlike table 4, this middle header turns the bottom flag on and the top flag off.
            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            // Positions 5-8 are the IGST, CESS, IGST and CESS cells under the last two headings.
            // The eligibility span 10000-11000 stays a single cell.
            rtfFunc.DefineArray(ref TopLineDisplay, 5, 6, 7, 8);
            rtfFunc.DefineArray(ref colwidth, 6000, 8000, 10000, 11000, 12000, 13000, 14000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "IGST", "CESS", "IGST", "CESS");
            mrtf.EndTable();


            // TopLineDisplay is not redefined before this table, so the 5-8 list from the previous
            // table is passed to AddTable again.
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // Fourteen widths. 0-6000 is cut into No., Date, Value, HSN and Taxable value.
            // 6000-10000 becomes two Rate/Amt pairs, 11000 closes the eligibility cell, and
            // 11000-15000 is four 1000-wide Amt cells.
            rtfFunc.DefineArray(ref colwidth, 800, 1600, 3200, 5000, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "No.", "Date", "Value", "HSN", "Taxable value", "Rate", "Amt", "Rate", "Amt", "", "Amt", "Amt", "Amt", "Amt");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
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
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = "";


            // The imported-goods rows go into the open numbered-row table, which the EndTable
            // below closes.
            FunFillImp_g(mrtf);

            // End with table of point 5
            mrtf.EndTable();
            mrtf.NewParaGraph();

        }
        /// <summary>
        /// Prints one block per bill of entry in Tblimp_g, in the view's order with no grouping.
        /// Each block holds the item rows reached through "Relimp_g".
        /// </summary>
        private void FunFillImp_g(RTFDoc.RTF mrtf)
        {
            
            DataView dv = data.Tables["Tblimp_g"].DefaultView;

            for (int j = 0; j < dv.Count; j++)
            {
                DataRowView row = dv[j];

                // Clears all 14 cells per bill, so nothing from the previous bill or the numbered
                // row survives.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = "";

                // z1-z3 are bill-level: the bill number as stored, the date through ValDate and
                // the value through ConvertToNum.
                z1 = row["inum"].ToString();


                z2 = ValDate(row["idt"]).ToString();

                z3 = ConvertToNum(row["val"]).ToString();




                DataRow[] dritems = row.Row.GetChildRows("Relimp_g");
                LineItemFillImp_g(mrtf, dritems, "imp_g");

            }

        }

        /// <summary>
        /// Fills cells 4-14 for each item of one bill. There is no goods/services cell and there
        /// are no CGST/SGST cells, only HSN, taxable value, IGST, cess, eligibility and the
        /// IGST/cess ITC amounts.
        /// </summary>
        private void LineItemFillImp_g(RTFDoc.RTF mrtf, DataRow[] dritems, string InvType)
        {
            // A bill without items still prints one row with only the bill number, date and value.
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14);
            }
            for (int i = 0; i < dritems.Length; i++)
            {
                DataRow mdr = dritems[i];
                // Cells 1-3 are not cleared here, so each item row repeats the bill details.
                z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = "";


                // For "imp_g" both checks pass, so every item cell below is filled.
                if (InvType != "exp" & InvType != "at")
                {
                    z4 = mdr["hsn_sc"].ToString();
                    if (InvType != "at")
                    {
                        z5 = ConvertToNum(mdr["txval"]).ToString();
                    }
                    z6 = ConvertToNum(mdr["irt"]).ToString();
                    z7 = ConvertToNum(mdr["iamt"]).ToString();


                    // The cess cells are filled only when the item table has a CessRate column.
                    // Otherwise cells 8 and 9 stay empty.
                    if (mdr.Table.Columns.Contains("CessRate"))
                    {
                        z8 = ConvertToNum(mdr["CessRate"]).ToString();
                        z9 = ConvertToNum(mdr["CessAmt"]).ToString();
                    }
                    var eligibility = mdr["eligibilitytype"].ToString() == "INPUT" ? "ip" : mdr["eligibilitytype"].ToString() == "CAPITAL" ? "cp" : "no";
                    z10 = eligibility;
                    // z11 and z12 hold the IGST and cess available as ITC. z13 and z14 hold the
                    // IGST and cess used this month, matching the four Amt cells of the header.
                    z11 = ConvertToNum(mdr["igstavbl"]).ToString();
                    z12 = ConvertToNum(mdr["cessavbl"]).ToString();

                    z13 = ConvertToNum(mdr["igstused"]).ToString();
                    z14 = ConvertToNum(mdr["cessused"]).ToString();

                }
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14);

            }

        }
        //point 5A
        private void PrintPoint5A(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table point 5A
            fontbold = false;
            // Section 5A amends imported goods. It has the same layout as section 5, with two
            // extra cells at the front for the original bill number and date, giving 16 cells.
            // FunFillImp_gA supplies the rows.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "5A.", "\\B", "\\L", "\\B", "Amendments in Goods /Capital goods received from Overseas (Import of goods) of earlier tax periods");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Seven widths. The original bill spans 0-1800 and the revised details span 1800-8200,
            // followed by IGST, CESS, eligibility and the two ITC headings.
            rtfFunc.DefineArray(ref colwidth, 1800, 8200, 9800, 11400, 12400, 13700, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Original Bill of Entry/ Import Report", "Revised Details of Bill of entry/ Import report", "IGST", "CESS", "Eligibility of ITC as nputs/capital goods/none", "Total IGST available as ITC", "ITC available this month");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            // Positions 6-9 are the IGST, CESS, IGST and CESS sub-label cells of this nine-cell
            // row.
            rtfFunc.DefineArray(ref TopLineDisplay, 6, 7, 8, 9);
            rtfFunc.DefineArray(ref colwidth, 1800, 8200, 9800, 11400, 12400, 13050, 13700, 14350, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "IGST", "CESS", "IGST", "CESS");
            mrtf.EndTable();


            // This table also receives TopLineDisplay 6-9 from the table before, because the list
            // is not redefined. It uses sixteen widths, with 0-1800 split into the original No.
            // and Date.
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, 900, 1800, 3000, 4200, 5200, 7000, 8200, 9000, 9800, 10600, 11400, 12400, 13050, 13700, 14350, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "No.", "Date", "No.", "Date", "Value", "HSN", "Taxable value", "Rate", "Amt", "Rate", "Amt", "", "Amt", "Amt", "Amt", "Amt");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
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
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";


            // The data rows are appended to the open numbered-row table.
            FunFillImp_gA(mrtf);

            // End with table of point 5A
            mrtf.EndTable();
            mrtf.NewParaGraph();

        }
        /// <summary>
        /// Prints one block per amended bill in Tblimp_ga in view order. z1-z5 hold the original
        /// number and date, then the revised number, date and value, followed by the items from
        /// "Relimp_ga".
        /// </summary>
        private void FunFillImp_gA(RTFDoc.RTF mrtf)
        {
            
            DataView dv = data.Tables["Tblimp_ga"].DefaultView;

            for (int j = 0; j < dv.Count; j++)
            {
                DataRowView row = dv[j];
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

                // The original bill number is printed as stored.
                z1 = row["orginum"].ToString();

                // Both dates go through ValDate, and the value goes through ConvertToNum.
                z2 = ValDate(row["orgidt"]).ToString();

                z3 = row["inum"].ToString();

                z4 = ValDate(row["idt"]).ToString();


                z5 = ConvertToNum(row["val"]).ToString();

                DataRow[] dritems = row.Row.GetChildRows("Relimp_ga");
                LineItemFillImp_gA(mrtf, dritems, "imp_ga");

            }

        }

        /// <summary>
        /// Same item logic as LineItemFillImp_g, with each cell two places further right. For
        /// example, HSN lands in z6 and IGST used in z15.
        /// </summary>
        private void LineItemFillImp_gA(RTFDoc.RTF mrtf, DataRow[] dritems, string InvType)
        {
            // With no items, one row is printed that carries only the five bill cells.
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            }
            for (int i = 0; i < dritems.Length; i++)
            {
                DataRow mdr = dritems[i];
                // Only cells 6-16 are cleared, so the original and revised bill details repeat on
                // every item row.
                z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";


                if (InvType != "exp" & InvType != "at")
                {
                    z6 = mdr["hsn_sc"].ToString();
                    if (InvType != "at")
                    {
                        z7 = ConvertToNum(mdr["txval"]).ToString();
                    }
                    z8 = ConvertToNum(mdr["irt"]).ToString();
                    z9 = ConvertToNum(mdr["iamt"]).ToString();


                    if (mdr.Table.Columns.Contains("CessRate"))
                    {
                        z10 = ConvertToNum(mdr["CessRate"]).ToString();
                        z11 = ConvertToNum(mdr["CessAmt"]).ToString();
                    }
                    // Eligibility uses the same exact-match mapping to ip/cp/no as the other
                    // tables.
                    var eligibility = mdr["eligibilitytype"].ToString() == "INPUT" ? "ip" : mdr["eligibilitytype"].ToString() == "CAPITAL" ? "cp" : "no";
                    z12 = eligibility;
                    z13 = ConvertToNum(mdr["igstavbl"]).ToString();
                    z14 = ConvertToNum(mdr["cessavbl"]).ToString();

                    z15 = ConvertToNum(mdr["igstused"]).ToString();
                    z16 = ConvertToNum(mdr["cessused"]).ToString();

                }
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);

            }

        }

        //point 6
        private void PrintPoint6(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table 
            fontbold = false;
            // Section 6 covers imported services. It uses four header tables (5, 6, 8 and 14
            // cells) before the 14-cell numbered row. The layout matches section 5, with SAC in
            // place of HSN, and FunFillImp_s fills the rows.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "6.", "\\B", "\\L", "\\B", "Services received from a supplier located outside India (Import of services)");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 6500, 8500, 10500, 11200, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Invoice", "IGST", "CESS", "Eligibility of ITC as nputs/capital goods/none", "ITC Admissibility");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            TopBorder = BottomBorder = false;
            // In this six-cell row, positions 5 and 6 are the two admissibility sub-headings under
            // "ITC Admissibility".
            rtfFunc.DefineArray(ref TopLineDisplay, 5, 6);
            rtfFunc.DefineArray(ref colwidth, 6500, 8500, 10500, 11200, 13100, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "Total ITC Admissible as input services/none", "ITC admissible this month");
            mrtf.EndTable();


            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            // Positions 5-8 are the IGST, CESS, IGST and CESS cells under the two admissibility
            // sub-headings.
            rtfFunc.DefineArray(ref TopLineDisplay, 5, 6, 7, 8);
            rtfFunc.DefineArray(ref colwidth, 6500, 8500, 10500, 11200, 12150, 13100, 14050, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "IGST", "CESS", "IGST", "CESS");
            mrtf.EndTable();


            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // This table receives the 5-8 list again. There are fourteen widths: 0-6500 is cut
            // into No., Date, Value, SAC and Taxable value, and 6500-10500 becomes two Rate/Amt
            // pairs.
            rtfFunc.DefineArray(ref colwidth, 1200, 2400, 3600, 5000, 6500, 7500, 8500, 9500, 10500, 11200, 12150, 13100, 14050, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "No.", "Date", "Value", "SAC", "Taxable value", "Rate", "Amt", "Rate", "Amt", "", "Amt", "Amt", "Amt", "Amt");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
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
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = "";


            // Service rows go into the open numbered-row table.
            FunFillImp_s(mrtf);

            // End with table 
            mrtf.EndTable();
            mrtf.NewParaGraph();

        }
        /// <summary>
        /// Same flow as FunFillImp_g, but over Tblimp_s and the relation "Relimp_s". Each invoice
        /// prints one row per item, or one bare row when it has no items.
        /// </summary>
        private void FunFillImp_s(RTFDoc.RTF mrtf)
        {
            
            DataView dv = data.Tables["Tblimp_s"].DefaultView;

            for (int j = 0; j < dv.Count; j++)
            {
                DataRowView row = dv[j];

                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = "";

                // z1-z3 hold the invoice number, the date through ValDate and the value through
                // ConvertToNum. They repeat on every item row.
                z1 = row["inum"].ToString();


                z2 = ValDate(row["idt"]).ToString();

                z3 = ConvertToNum(row["val"]).ToString();




                DataRow[] dritems = row.Row.GetChildRows("Relimp_s");
                LineItemFillImp_s(mrtf, dritems, "imp_s");

            }

        }

        /// <summary>
        /// Fills cells 4-14 for each service item with the same column meanings as
        /// LineItemFillImp_g. For "imp_s" both InvType checks pass.
        /// </summary>
        private void LineItemFillImp_s(RTFDoc.RTF mrtf, DataRow[] dritems, string InvType)
        {
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14);
            }
            for (int i = 0; i < dritems.Length; i++)
            {
                DataRow mdr = dritems[i];
                // Leaves z1-z3 alone so the invoice details repeat on each item row.
                z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = "";


                if (InvType != "exp" & InvType != "at")
                {

                    z4 = mdr["hsn_sc"].ToString();
                    if (InvType != "at")
                    {
                        z5 = ConvertToNum(mdr["txval"]).ToString();
                    }
                    z6 = ConvertToNum(mdr["irt"]).ToString();
                    z7 = ConvertToNum(mdr["iamt"]).ToString();




                    // The cess rate and amount are read only when the item table has a CessRate
                    // column.
                    if (mdr.Table.Columns.Contains("CessRate"))
                    {
                        z8 = ConvertToNum(mdr["CessRate"]).ToString();
                        z9 = ConvertToNum(mdr["CessAmt"]).ToString();
                    }
                    var eligibility = mdr["eligibilitytype"].ToString() == "INPUT" ? "ip" : mdr["eligibilitytype"].ToString() == "CAPITAL" ? "cp" : "no";
                    z10 = eligibility;
                    z11 = ConvertToNum(mdr["igstavbl"]).ToString();
                    z12 = ConvertToNum(mdr["cessavbl"]).ToString();

                    z13 = ConvertToNum(mdr["igstused"]).ToString();
                    z14 = ConvertToNum(mdr["cessused"]).ToString();

                }
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14);

            }

        }
        //point 6A
        private void PrintPoint6A(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table point 6A
            fontbold = false;
            // Section 6A amends imported services. It has the section 6 layout plus two leading
            // cells for the original invoice, 16 cells in all. FunFillImp_sA fills the rows.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "6A.", "\\B", "\\L", "\\B", "Amendments in Services received from a supplier located outside India (Import of services) of earlier tax periods");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Six widths: original invoice 0-1600 and revised details 1600-7000, then IGST, CESS,
            // eligibility and admissibility.
            rtfFunc.DefineArray(ref colwidth, 1600, 7000, 8500, 10000, 11000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Original Invoice", "Revised details of Invoice", "IGST", "CESS", "Eligibility of ITC as nputs/capital goods/none", "ITC Admissibility");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // Positions 6 and 7 are the two admissibility sub-headings of this seven-cell row.
            rtfFunc.DefineArray(ref TopLineDisplay, 6, 7);
            rtfFunc.DefineArray(ref colwidth, 1600, 7000, 8500, 10000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "Total ITC Admissible as input services/none", "ITC admissible this month");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // This table receives the 6-7 list from above. It has sixteen widths, and its last
            // four labels are IGST, CESS, IGST and CESS.
            rtfFunc.DefineArray(ref colwidth, 800, 1600, 2500, 3200, 4200, 5800, 7000, 7750, 8500, 9250, 10000, 11000, 12000, 13000, 14000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "No.", "Date", "No.", "Date", "Value", "SAC", "Taxable value", "Rate", "Amt", "Rate", "Amt", "", "IGST", "CESS", "IGST", "CESS");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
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
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

            // The amended service rows go into the open numbered-row table.
            FunFillImp_sA(mrtf);

            // End with table point 6A
            mrtf.EndTable();
            mrtf.NewParaGraph();

        }
        /// <summary>
        /// Prints one block per row of Tblimp_sa in view order. Unlike the goods amendment, it
        /// fills only the revised number, date and value, and leaves the two original-invoice cells
        /// empty.
        /// </summary>
        private void FunFillImp_sA(RTFDoc.RTF mrtf)
        {
            
            DataView dv = data.Tables["Tblimp_sa"].DefaultView;

            for (int j = 0; j < dv.Count; j++)
            {
                DataRowView row = dv[j];
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";
                // Both original-invoice cells print empty on every row, because no value is read
                // for them.
                z1 = "";
                z2 = "";
                // The revised invoice number goes in as stored, the date through ValDate and the
                // value through ConvertToNum.
                z3 = row["inum"].ToString();

                z4 = ValDate(row["idt"]).ToString();


                z5 = ConvertToNum(row["val"]).ToString();

                DataRow[] dritems = row.Row.GetChildRows("Relimp_sa");
                LineItemFillImp_sA(mrtf, dritems, "imp_sa");

            }

        }

        /// <summary>
        /// Same item logic as LineItemFillImp_s, shifted two cells right so it lines up with the
        /// 16-cell layout of section 6A.
        /// </summary>
        private void LineItemFillImp_sA(RTFDoc.RTF mrtf, DataRow[] dritems, string InvType)
        {
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            }
            for (int i = 0; i < dritems.Length; i++)
            {
                DataRow mdr = dritems[i];
                // Cells 1-5 are not cleared, so the invoice details repeat on every item row.
                z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";


                if (InvType != "exp" & InvType != "at")
                {

                    z6 = mdr["hsn_sc"].ToString();
                    if (InvType != "at")
                    {
                        z7 = ConvertToNum(mdr["txval"]).ToString();
                    }
                    z8 = ConvertToNum(mdr["irt"]).ToString();
                    z9 = ConvertToNum(mdr["iamt"]).ToString();




                    if (mdr.Table.Columns.Contains("CessRate"))
                    {
                        z10 = ConvertToNum(mdr["CessRate"]).ToString();
                        z11 = ConvertToNum(mdr["CessAmt"]).ToString();
                    }
                    var eligibility = mdr["eligibilitytype"].ToString() == "INPUT" ? "ip" : mdr["eligibilitytype"].ToString() == "CAPITAL" ? "cp" : "no";
                    z12 = eligibility;
                    z13 = ConvertToNum(mdr["igstavbl"]).ToString();
                    z14 = ConvertToNum(mdr["cessavbl"]).ToString();

                    z15 = ConvertToNum(mdr["igstused"]).ToString();
                    z16 = ConvertToNum(mdr["cessused"]).ToString();

                }
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);

            }

        }

        //point 7
        private void PrintPoint7(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table point 7 
            fontbold = false;
            // Section 7 covers debit and credit notes. It prints header tables of 10, 21 and 25
            // cells and a 25-cell numbered row. FunFillCDN then prints one row per note item,
            // grouped by cgstin.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "7.", "\\B", "\\L", "\\B", "Details of Credit/Debit Notes");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Ten headings. The debit/credit note heading covers 1700-3500 and the original
            // invoice heading 3500-5300. Differential tax covers 6200-9600, and the two ITC
            // headings cover 11000-13500 and 13500-16000.
            rtfFunc.DefineArray(ref colwidth, 800, 1700, 3500, 5300, 6200, 9600, 10500, 11000, 13500, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN", "Type of note(Debit/Credit)", "Debit Note/credit note", "Original Invoice", "Differential Value (Plus or Minus)", "Differential Tax", "Eligibility for ITC", "Reverse Charge", "Total Tax available as ITC", "ITC available this month");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // These positions mark the No./Date cells of the note and of the invoice (3-6), the
            // four tax heads of the differential tax (8-11) and the eight ITC tax heads (14-21).
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5, 6, 8, 9, 10, 11, 14, 15, 16, 17, 18, 19, 20, 21);
            rtfFunc.DefineArray(ref colwidth, 800, 1700, 2500, 3500, 4300, 5300, 6200, 7050, 7900, 8750, 9600, 10500, 11000, 11625, 12250, 12875, 13500, 14125, 14750, 15375, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "No.", "Date", "No.", "Date", "", "IGST", "CGST", "SGST", "CESS", "(select from dropdown as in Table5 above)", "", "IGST", "CGST", "SGST", "CESS", "IGST", "CGST", "SGST", "CESS");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            rtfFunc.DefineArray(ref TopLineDisplay, 8, 9, 10, 11, 12, 13, 14, 15, 18, 19, 20, 21, 22, 23, 24, 25);
            // The 25 widths keep the 21-cell layout but cut each 850-wide tax head between 6200
            // and 9600 into two 425-wide cells, for eight Rate/Amt cells.
            rtfFunc.DefineArray(ref colwidth, 800, 1700, 2500, 3500, 4300, 5300, 6200, 6625, 7050, 7475, 7900, 8325, 8750, 9175, 9600, 10500, 11000, 11625, 12250, 12875, 13500, 14125, 14750, 15375, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "", "", "Amt", "Amt", "Amt", "Amt", "Amt", "Amt", "Amt", "Amt");
            mrtf.EndTable();


            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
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
            z22 = "(22)";
            z23 = "(23)";
            z24 = "(24)";
            z25 = "(25)";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25);
            // As in tables 4-6, FunFillCDN's rows go into the numbered row's table, which the
            // EndTable that follows the fill call closes.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 =
            z11 = z12 = z13 = z14 = z15 = z16 =
            z17 = z18 = z19 = z20 = z21 = z22 =
            z23 = z24 = z25 = "";

            // Note rows go into the open numbered-row table. The EndTable below closes them with
            // it.
            FunFillCDN(mrtf);
            // End with table 
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Groups Tblcdn by distinct non-empty cgstin. For each note it prints one row per item
        /// reached through "Relcdn". A note without items prints no row at all.
        /// </summary>
        private void FunFillCDN(RTFDoc.RTF mrtf)
        {
            
            DataView dv = data.Tables["Tblcdn"].DefaultView;
            // Distinct cgstin values drive the grouping, so each counterparty GSTIN is visited
            // once, however many notes it has.
            DataTable distinctValues = dv.ToTable(true, "cgstin");
            foreach (DataRow row1 in distinctValues.Rows)
            {
                if (!string.IsNullOrEmpty(row1["cgstin"].ToString()))
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 =
            z11 = z12 = z13 = z14 = z15 = z16 =
            z17 = z18 = z19 = z20 = z21 = z22 =
            z23 = z24 = z25 = "";
                    z1 = row1["cgstin"].ToString();
                    // Quotes are doubled for the filter syntax, and the filter remains on Tblcdn's
                    // DefaultView afterwards.
                    dv.RowFilter = string.Format("cgstin = '{0}'", row1["cgstin"].ToString().Replace("'", "''"));
                    for (int j = 0; j < dv.Count; j++)
                    {
                        DataRowView row = dv[j];

                        // The item rows supply the original invoice number and date as well as the
                        // tax figures, so without items nothing from the note itself appears.
                        DataRow[] dritems = row.Row.GetChildRows("Relcdn");
                        z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 =
                   z11 = z12 = z13 = z14 = z15 = z16 =
                   z17 = z18 = z19 = z20 = z21 = z22 =
                   z23 = z24 = z25 = "";
                        foreach (DataRow mdr in dritems)
                        {
                            z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 =
                    z11 = z12 = z13 = z14 = z15 = z16 =
                    z17 = z18 = z19 = z20 = z21 = z22 =
                    z23 = z24 = z25 = "";
                            // Note-level fields are read again from the note row on every item.
                            // These are the type, number, date (through ValDate), reverse charge
                            // and differential value.
                            z2 = row["ntty"].ToString();
                            z3 = row["nt_num"].ToString();
                            z4 = ValDate(row["nt_dt"]);
                            // The original invoice number and date come from the item row, and the
                            // date is printed as stored.
                            z5 = mdr["inum"].ToString();
                            z6 = mdr["idt"].ToString();
                            z17 = row["rchrg"].ToString();
                            // The differential value is printed as a number.
                            z7 = ConvertToNum(row["val"]).ToString();
                            z8 = ConvertToNum(mdr["irt"]).ToString();
                            z9 = ConvertToNum(mdr["iamt"]).ToString();
                            z10 = ConvertToNum(mdr["crt"]).ToString();
                            z11 = ConvertToNum(mdr["camt"]).ToString();
                            z12 = ConvertToNum(mdr["srt"]).ToString();
                            z13 = ConvertToNum(mdr["samt"]).ToString();
                            // This table reads the cess columns csrt and csamt directly, with no
                            // column-existence check, so the item table must contain them.
                            z14 = ConvertToNum(mdr["csrt"]).ToString();
                            z15 = ConvertToNum(mdr["csamt"]).ToString();
                            // Eligibility maps INPUT to "ip", CAPITAL to "cp", and anything else
                            // to "no". Cell 16 lies under "Eligibility for ITC", which comes
                            // before reverse charge.
                            var eligibility = mdr["eligibilitytype"].ToString() == "INPUT" ? "ip" : mdr["eligibilitytype"].ToString() == "CAPITAL" ? "cp" : "no";
                            z16 = eligibility;

                            z18 = ConvertToNum(mdr["igstavbl"]).ToString();
                            z19 = ConvertToNum(mdr["cgstavbl"]).ToString();
                            z20 = ConvertToNum(mdr["sgstavbl"]).ToString();
                            z21 = ConvertToNum(mdr["cessavbl"]).ToString();

                            z22 = ConvertToNum(mdr["igstused"]).ToString();
                            z23 = ConvertToNum(mdr["cgstused"]).ToString();
                            z24 = ConvertToNum(mdr["sgstused"]).ToString();
                            z25 = ConvertToNum(mdr["cessused"]).ToString();


                            // Unlike the other data rows, these rows start with the token "\\L"
                            // instead of "\\C".
                            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25);

                        }
                    }
                }
            }
        }
        //point 7A
        private void PrintPoint7A(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table 
            fontbold = false;
            // Section 7A amends notes. It prints header tables of 9, 22 and 26 cells, followed by
            // a 26-cell numbered row. FunFillCDNA fills the rows, grouped by cgstin.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "7A.", "\\B", "\\L", "\\B", "Amendment to Details of Credit/Debit Notes of earlier tax periods");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Nine headings. The original note covers 0-2500 and the revised note 2500-5200,
            // followed by type, differential value, differential tax (7000-9900), eligibility,
            // reverse charge and the two ITC groups.
            rtfFunc.DefineArray(ref colwidth, 2500, 5200, 6100, 7000, 9900, 10500, 11000, 13500, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Original Debit Note/ credit note", "Revised Details of original Debit Note/ credit note", "Type of note (Debit/Credit)", "Differential Value (Plus or Minus)", "Differential Tax", "Eligibility for ITC", "Reverse Charge", "Total Tax available as ITC", "ITC available this month");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // These positions are the GSTIN/No./Date cells of both notes (1-6), the four tax heads
            // (9-12) and the eight ITC heads (15-22).
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 9, 10, 11, 12, 15, 16, 17, 18, 19, 20, 21, 22);
            rtfFunc.DefineArray(ref colwidth, 900, 1500, 2500, 3500, 4200, 5200, 6100, 7000, 7725, 8450, 9175, 9900, 10500, 11000, 11625, 12250, 12875, 13550, 14125, 14750, 15375, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN", "No.", "Date", "GSTIN", "No.", "Date", "", "", "IGST", "CGST", "SGST", "CESS", "(select from dropdown as in Table5 above)", "", "IGST", "CGST", "SGST", "CESS", "IGST", "CGST", "SGST", "CESS");
            mrtf.EndTable();


            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            rtfFunc.DefineArray(ref TopLineDisplay, 9, 10, 11, 12, 13, 14, 15, 16, 19, 20, 21, 22, 23, 24, 25, 26);
            // There are 26 widths. Each tax head between 7000 and 9900 is split into Rate and Amt,
            // at widths of 250 and 475.
            rtfFunc.DefineArray(ref colwidth, 900, 1500, 2500, 3500, 4200, 5200, 6100, 7000, 7250, 7725, 7975, 8450, 8700, 9175, 9425, 9900, 10500, 11000, 11625, 12250, 12875, 13550, 14125, 14750, 15375, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", "", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "", "", "Amt", "Amt", "Amt", "Amt", "Amt", "Amt", "Amt", "Amt");
            mrtf.EndTable();


            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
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
            z22 = "(22)";
            z23 = "(23)";
            z24 = "(24)";
            z25 = "(25)";
            z26 = "(26)";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26);
            // As in table 7, the data rows go into the numbered-row table.

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 =
            z10 = z11 = z12 = z13 = z14 = z15 = z16 =
            z17 = z18 = z19 = z20 = z21 = z22 = z23 = z24 = z25 = z26 = "";

            // The amended-note rows go into the open numbered-row table.
            FunFillCDNA(mrtf);

            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Groups Tblcdna by distinct non-empty cgstin and prints one row per item from "Relcdna".
        /// Original and revised note details come from the note row and tax figures from the item
        /// row.
        /// </summary>
        private void FunFillCDNA(RTFDoc.RTF mrtf)
        {
            
            DataView dv = data.Tables["Tblcdna"].DefaultView;

            DataTable distinctValues = dv.ToTable(true, "cgstin");
            foreach (DataRow row1 in distinctValues.Rows)
            {
                if (!string.IsNullOrEmpty(row1["cgstin"].ToString()))
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 =
                     z10 = z11 = z12 = z13 = z14 = z15 = z16 =
                     z17 = z18 = z19 = z20 = z21 = z22 =
                     z23 = z24 = z25 = z26 = "";


                    // z1 (original GSTIN) and z4 (revised GSTIN) both receive the same cgstin, so
                    // the two GSTIN cells always match.
                    z1 = row1["cgstin"].ToString();
                    z4 = row1["cgstin"].ToString();

                    dv.RowFilter = string.Format("cgstin = '{0}'", row1["cgstin"].ToString().Replace("'", "''"));
                    for (int j = 0; j < dv.Count; j++)
                    {
                        DataRowView row = dv[j];

                        DataRow[] dritems = row.Row.GetChildRows("Relcdna");

                        // Clears every cell except the two GSTIN cells before each note.
                        z2 = z3 = z5 = z6 = z7 = z8 = z9 =
                    z10 = z11 = z12 = z13 = z14 = z15 = z16 =
                    z17 = z18 = z19 = z20 = z21 = z22 =
                    z23 = z24 = z25 = z26 = "";


                        foreach (DataRow mdr in dritems)
                        {
                            z2 = z3 = z5 = z6 = z7 = z8 = z9 =
                      z10 = z11 = z12 = z13 = z14 = z15 = z16 =
                      z17 = z18 = z19 = z20 = z21 = z22 =
                      z23 = z24 = z25 = z26 = "";

                            // z7 is the note type. z2 and z3 are the original note number and
                            // date, with the date as stored. z5 and z6 are the new number and
                            // date, with the date through ValDate.
                            z7 = row["ntty"].ToString();
                            z2 = row["org_nt_num"].ToString();
                            z3 = row["org_nt_dt"].ToString();
                            z5 = row["nt_num"].ToString();
                            z6 = ValDate(row["nt_dt"]);
                            z18 = row["rchrg"].ToString();
                            // The differential value uses ConvertToNum, and the cess figures come
                            // from csrt/csamt, as in table 7.
                            z8 = ConvertToNum(row["val"]).ToString();
                            z9 = ConvertToNum(mdr["irt"]).ToString();
                            z10 = ConvertToNum(mdr["iamt"]).ToString();
                            z11 = ConvertToNum(mdr["crt"]).ToString();
                            z12 = ConvertToNum(mdr["camt"]).ToString();
                            z13 = ConvertToNum(mdr["srt"]).ToString();
                            z14 = ConvertToNum(mdr["samt"]).ToString();
                            z15 = ConvertToNum(mdr["csrt"]).ToString();
                            z16 = ConvertToNum(mdr["csamt"]).ToString();
                            var eligibility = mdr["eligibilitytype"].ToString() == "INPUT" ? "ip" : mdr["eligibilitytype"].ToString() == "CAPITAL" ? "cp" : "no";
                            z17 = eligibility;

                            z19 = ConvertToNum(mdr["igstavbl"]).ToString();
                            z20 = ConvertToNum(mdr["cgstavbl"]).ToString();
                            z21 = ConvertToNum(mdr["sgstavbl"]).ToString();
                            z22 = ConvertToNum(mdr["cessavbl"]).ToString();

                            z23 = ConvertToNum(mdr["igstused"]).ToString();
                            z24 = ConvertToNum(mdr["cgstused"]).ToString();
                            z25 = ConvertToNum(mdr["sgstused"]).ToString();
                            z26 = ConvertToNum(mdr["cessused"]).ToString();

                            // Like table 7, these rows start with "\\L".
                            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26);

                        }
                    }
                }
            }
        }

        //point 8
        private void PrintPoint8(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table 
            fontbold = false;
            // Section 8 covers composition, unregistered, exempt, nil-rated and non-GST supplies.
            // It uses two header tables (4 and 8 cells) and an 8-cell numbered row, and
            // FunFillNil_Supplies fills the rows.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "8.", "\\B", "\\L", "\\B", "Supplies received from composition taxable person/unregistered person & other exempt/nil/non GST supplies");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Four widths. The last cell, 5000-15000, spans the five supply-category columns of
            // the next table.
            rtfFunc.DefineArray(ref colwidth, 1000, 3000, 5000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "Value of supplies received from");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // Positions 4-8 are the five category cells under "Value of supplies received from".
            rtfFunc.DefineArray(ref TopLineDisplay, 4, 5, 6, 7, 8);
            rtfFunc.DefineArray(ref colwidth, 1000, 3000, 5000, 7000, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Description", "HSN Code/SAC code", "goods/input services/none", "Compounding Taxable person", "Unregistered Taxable person not included in Table 4 above", "Any exempt supply not included in Table 4 above", "Any nil rated supply not included in Table 4 above", "Non GST Supply");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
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
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = "";

            // Nil-supply rows go into the open numbered-row table.
            FunFillNil_Supplies(mrtf);
            // End with table 
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Rows are grouped by the nature column, and empty natures are not skipped. One row is
        /// printed for each matching row of a nature.
        /// </summary>
        private void FunFillNil_Supplies(RTFDoc.RTF mrtf)
        {
            
            // The rows are read from Tblnil_supplies through its DefaultView.
            DataView dv = data.Tables["Tblnil_supplies"].DefaultView;
            DataTable distinctValues = dv.ToTable(true, "nature");
            foreach (DataRow row1 in distinctValues.Rows)
            {
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = "";
                    z1 = row1["nature"].ToString();
                    // Quotes in the nature value are doubled, and the filter stays on the view
                    // when the method ends.
                    dv.RowFilter = string.Format("nature = '{0}'", row1["nature"].ToString().Replace("'", "''"));
                    for (int j = 0; j < dv.Count; j++)
                    {
                        DataRowView row = dv[j];
                        z2 = z3 = z4 = z5 = z6 = z7 = z8 = "";
                        // The HSN/SAC code comes from the hsn_sac column as stored. It goes into
                        // the second cell, below "HSN Code/SAC code".
                        z2 = row["hsn_sac"].ToString();

                        // sType is trimmed before the exact "G"/"S" comparison. A padded value
                        // such as "G " still gives "Goods", and any other value leaves the cell
                        // empty.
                        if (row["sType"].ToString().Trim() == "G")
                        { z3 = "Goods"; }
                        else if (row["sType"].ToString().Trim() == "S")
                        { z3 = "Services"; }


                        // Each category cell combines a base column with its _mn counterpart using
                        // + on the two ConvertToNum results before turning the result into text.
                        z4 = (ConvertToNum(row["cmp_amt"]) + ConvertToNum(row["cmp_amt_mn"])).ToString();

                        z5 = (ConvertToNum(row["unreg_amt"]) + ConvertToNum(row["unreg_amt_mn"])).ToString();

                        // Cell 6 gets exempt amounts, cell 7 nil-rated amounts and cell 8 non-GST
                        // amounts, in the order written here.
                        z6 = (ConvertToNum(row["exmpt_amt"]) + ConvertToNum(row["exmpt_amt_mn"])).ToString();

                        z7 = (ConvertToNum(row["nilrate_amt"]) + ConvertToNum(row["nilrate_amt_mn"])).ToString();

                        z8 = (ConvertToNum(row["nongst_amt"]) + ConvertToNum(row["nongst_amt_mn"])).ToString();

                        // One row is printed per matching nil-supply row. The nature in z1 repeats
                        // on each row of the same group.
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8);
                    }
                }
            }
        }

        //point 9
        private void PrintPoint9(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table point 9
            fontbold = false;
            // Section 9 covers ISD credit. It prints a fixed layout with no data source: two
            // header tables, a numbered row and two labelled rows whose seven remaining cells are
            // empty.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "9.", "\\B", "\\L", "\\B", "ISD credit received");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Five headings. The invoice/document heading spans 4000-7000 and ISD credit spans
            // 10000-15000.
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 7000, 10000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "GSTIN_ISD", "Invoice/Document details", "SAC", "ISD Credit");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            TopBorder = BottomBorder = false;
            // Positions 3-4 are No. and Date, and 6-8 are the three ISD credit heads.
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 6, 7, 8);
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 5500, 7000, 10000, 11666, 13332, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "No.", "Date", "", "IGST", "CGST", "SGST");
            mrtf.EndTable();


            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 5500, 7000, 10000, 11666, 13332, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)";
            z2 = "(2)";
            z3 = "(3)";
            z4 = "(4)";
            z5 = "(5)";
            z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // The numbered row is written from literal strings. The first and fifth cells are
            // empty, and the remaining six are numbered (1)-(6).
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "(1)", "(2)", "(3)", "", "(4)", "(5)", "(6)");
            z1 = "Auto populated";
            z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8);
            // The line break is embedded inside the cell text, so the second label appears on two
            // lines within one cell.
            z1 = "Not auto populated" + System.Environment.NewLine + "(claimed)";
            z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8);
            mrtf.EndTable();

            mrtf.NewParaGraph();
        }

        //point 10_1
        private void PrintPoint10_1(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table 
            fontbold = false;
            // Section 10(1) covers TDS credit. It has a 7-cell heading table, a 12-cell
            // sub-heading table, a 12-cell numbered row and two empty rows. No data table is read.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "10(1)", "\\B", "\\L", "\\B", "TDS Credit received");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 1500, 6000, 7500, 9000, 11000, 13000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN of deductor", "Invoice/Document", "Date of Payment made to the deductee", "Value on which TDS has been deducted", "TDS_IGST", "TDS_CGST", "TDS_SGST");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // Positions 2-4 are the invoice No., Date and Value cells, and 7-12 are the three
            // Rate/Amt pairs.
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 7, 8, 9, 10, 11, 12);
            // Twelve widths. The invoice span 1500-6000 is cut into No., Date and Value, and each
            // TDS head is cut into Rate and Amt.
            rtfFunc.DefineArray(ref colwidth, 1500, 2600, 3600, 6000, 7500, 9000, 9900, 11000, 11900, 13000, 13900, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "No.", "Date", "Value", "", "", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt");
            mrtf.EndTable();


            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z0 = "";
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
            z16 = z17 = z18 = z19 = z20 = z21 = "";
            // Only z1-z12 are passed, one for each of the twelve widths.
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // Both blank rows reuse the cleared buffer, so each gives twelve empty cells.
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12);
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        //point 10_2
        private void PrintPoint10_2(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table 
            fontbold = false;
            // Section 10(2) covers TCS credit. It has the same structure as 10(1), with a 10-cell
            // layout and two empty rows after the numbered row.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "10(2)", "\\B", "\\L", "\\B", "TCS Credit received");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 1500, 3500, 5500, 7500, 10000, 12500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN of E-commerce portal", "Merchant ID allocated by e-commerce portal", "Gross Value of Supplies", "Taxable Value on which TCS has been deducted", "TCS_IGST", "TCS_CGST", "TCS_SGST");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // Positions 5-10 are the Rate/Amt cells of the three TCS heads.
            rtfFunc.DefineArray(ref TopLineDisplay, 5, 6, 7, 8, 9, 10);
            rtfFunc.DefineArray(ref colwidth, 1500, 3500, 5500, 7500, 8600, 10000, 11100, 12500, 13600, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt");
            mrtf.EndTable();


            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z0 = "";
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
            z16 = z17 = z18 = z19 = z20 = z21 = "";
            // Ten labels go into the ten widths. The later buffer values are not passed.
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10);
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        //point 11
        private void PrintPoint11(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table 
            fontbold = false;
            // Section 11 covers ITC on invoices where partial credit was taken earlier. Three
            // header tables lead to a 12-cell numbered row, and FunFillItc_Rcd fills the data
            // rows.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "11.", "\\B", "\\L", "\\B", "ITC Received on an invoice on which partial credit availed earlier");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 4000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Supplier tin", "Document Type", "Original invoice/ doc.", "ITC availed");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // Positions 4-7 are the IGST, CGST, SGST and CESS cells under "ITC availed".
            rtfFunc.DefineArray(ref TopLineDisplay, 4, 5, 6, 7);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 4000, 6750, 9500, 12250, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "IGST", "CGST", "SGST", "CESS");
            mrtf.EndTable();

            // The second assignment turns bottom off again, so this table ends up with only left
            // and right on.
            LeftBorder = RightBorder = BottomBorder = true;
            BottomBorder = TopBorder = false;
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12);
            // Twelve widths. The original invoice span 2000-4000 is cut into No. and Date, and
            // each tax head is cut into "Earlier" and "This month".
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5375, 6750, 8125, 9500, 10875, 12250, 13625, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "No", "Date", "Earlier", "This month", "Earlier", "This month", "Earlier", "This month", "Earlier", "This month");
            mrtf.EndTable();


            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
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
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = "";

            // The partial-credit rows go into the open numbered-row table.
            FunFillItc_Rcd(mrtf);

            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// For each row of Tblitc_rcd, prints one row per child reached through "Relitc_rcd". A
        /// parent row without children prints nothing.
        /// </summary>
        private void FunFillItc_Rcd(RTFDoc.RTF mrtf)
        {
            
            DataView dv = data.Tables["Tblitc_rcd"].DefaultView;
            for (int j = 0; j < dv.Count; j++)
            {
                DataRowView row = dv[j];
                
                    DataRow[] drList = row.Row.GetChildRows("Relitc_rcd");

                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = "";
                    foreach (DataRow dr in drList)
                    {
                        z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = "";
                        // z1 is the supplier tin from the parent row, and the document type,
                        // number and date come from the child row.
                        z1 = row["stin"].ToString();
                        z2 = dr["doc_typ"].ToString();
                        z3 = dr["inv_num"].ToString();
                        z4 = dr["inv_dt"].ToString();
                        // Every amount is printed as its raw ToString text, without ConvertToNum.
                        // In each tax head, the earlier amount is followed by its "itc_"
                        // this-month counterpart.
                        z5 = dr["iamt"].ToString();
                        z6 = dr["itc_iamt"].ToString();
                        z7 = dr["camt"].ToString();
                        z8 = dr["itc_camt"].ToString();
                        z9 = dr["samt"].ToString();
                        z10 = dr["itc_samt"].ToString();
                        z11 = dr["cessamt"].ToString();
                        z12 = dr["itc_cessamt"].ToString();
                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12);
                    }
                
            }
        }

        //point 11A
        private void PrintPoint11A(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table 
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "11A.", "\\B", "\\L", "\\B", "Amendment to Tax liability arising on account of Time of Supply without issuance of Invoice in the same tax period.");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 3000, 9000, 10200, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Original Details", "Revised Details", "Amount of advance received/Value of Supply provided without raising a bil", "TAX");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12, 13);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10200, 11800, 13400, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN/UIN/Name of customer", "Document Number", "Date", "GSTIN/UIN/Name of customer", "State Code", "Document Number", "Date", "Goods / Services", "HSN / SAC of supply to be made", "", "IGST", "CGST", "SGST");
            mrtf.EndTable();


            LeftBorder = RightBorder = BottomBorder = true;
            BottomBorder = TopBorder = false;
            rtfFunc.DefineArray(ref TopLineDisplay, 11, 12, 13, 14, 15, 16);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10200, 10800, 11800, 12400, 13400, 14000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", "", "", "", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax");
            mrtf.EndTable();


            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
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
            z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        //point 12
        private void PrintPoint12(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table 
            fontbold = false;
            // Section 12 covers reverse-charge liability without an invoice. Three header tables
            // lead to a 15-cell numbered row, and FunFillTxi fills the data rows.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "12.", "\\B", "\\L", "\\B", "Tax liability under Reverse Charge arising on account of time of Supply without receipt of Invoice");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 1500, 2400, 3900, 4900, 6400, 7900, 9200, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN/Name of unregistered supplier", "State Code", "Document No.", "Document Date", "Goods/Services", "HSN/SAC of supply", "Taxable Value", "TAX");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // Positions 8-11 are the IGST, CGST, SGST and CESS cells under "TAX".
            rtfFunc.DefineArray(ref TopLineDisplay, 8, 9, 10, 11);
            rtfFunc.DefineArray(ref colwidth, 1500, 2400, 3900, 4900, 6400, 7900, 9200, 10650, 12100, 13550, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", "IGST", "CGST", "SGST", "CESS");
            mrtf.EndTable();


            // Left, right and bottom are on and top is off for the Rate/Amt row.
            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref TopLineDisplay, 8, 9, 10, 11, 12, 13, 14, 15);
            // Fifteen widths. The TAX span 9200-15000 is cut into eight 725-wide Rate/Amt cells.
            rtfFunc.DefineArray(ref colwidth, 1500, 2400, 3900, 4900, 6400, 7900, 9200, 9925, 10650, 11375, 12100, 12825, 13550, 14275, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt");
            mrtf.EndTable();


            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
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
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = "";

            // The rows are appended to the open numbered-row table.
            FunFillTxi(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();

        }

        /// <summary>
        /// Walks every row of Tbltxi's DefaultView. It sets the four document cells and hands the
        /// children from "Rel_Swoi" to LineItemFillTxi.
        /// </summary>
        private void FunFillTxi(RTFDoc.RTF mrtf)
        {

            // There is no grouping or filter here. Rows print in the view's current order.
            foreach (DataRowView row in data.Tables["Tbltxi"].DefaultView)
            {
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 =
                z11 = z12 = z13 = z14 = z15 = "";


                    // GSTIN, supplier state code, document number and date are printed as stored.
                    z1 = row["ctin"].ToString();
                    z2 = row["supst_cd"].ToString();
                    z3 = row["doc_num"].ToString();
                    z4 = row["doc_dt"].ToString();
                    DataRow[] drList = row.Row.GetChildRows("Rel_Swoi");

                    LineItemFillTxi(mrtf, drList, "txi");
                }
            }
        }
        /// <summary>
        /// Fills cells 5-15 for each item of one document. For "txi" both InvType checks pass.
        /// </summary>
        private void LineItemFillTxi(RTFDoc.RTF mrtf, DataRow[] dritems, string InvType)
        {
            // A document with no items gives one row containing only the four document cells,
            // because FunFillTxi cleared the rest.
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15);
            }
            for (int i = 0; i < dritems.Length; i++)
            {
                DataRow mdr = dritems[i];
                // z1-z4 are not cleared here, so every item row repeats the document details.
                z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = "";

                if (InvType != "exp" & InvType != "at")
                {
                    if (mdr["ty"].ToString() == "G")
                    { z5 = "Goods"; }
                    else if (mdr["ty"].ToString() == "S")
                    { z5 = "Services"; }

                    z6 = mdr["hsn_sc"].ToString();
                    if (InvType != "at")
                    {
                        z7 = ConvertToNum(mdr["txval"]).ToString();
                    }
                    z8 = ConvertToNum(mdr["irt"]).ToString();
                    z9 = ConvertToNum(mdr["iamt"]).ToString();



                    {
                        // This block has no condition, so CGST and SGST are filled for every
                        // InvType that reaches it.
                        z10 = ConvertToNum(mdr["crt"]).ToString();
                        z11 = ConvertToNum(mdr["camt"]).ToString();
                        z12 = ConvertToNum(mdr["srt"]).ToString();
                        z13 = ConvertToNum(mdr["samt"]).ToString();
                    }

                    // Cess is filled only when the item table has a CessRate column.
                    if (mdr.Table.Columns.Contains("CessRate"))
                    {
                        z14 = ConvertToNum(mdr["CessRate"]).ToString();
                        z15 = ConvertToNum(mdr["CessAmt"]).ToString();
                    }

                }
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15);

            }
        }

        //point 12A
        private void PrintPoint12A(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table 
            fontbold = false;
            // Section 12A amends section 12. Seven document cells (original GSTIN, number and
            // date, then revised GSTIN, state code, number and date) come before the item cells,
            // 18 in all. FunFillTxiA fills the rows.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "12A.", "\\B", "\\L", "\\B", "Amendment in Tax liability under Reverse Charge arising on account of time of Supply without receipt of Invoice");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 3000, 9000, 10200, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Original Details", "Revised Details", "Taxable Value", "TAX");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // Positions 1-9 are the original and revised document cells, goods/services and HSN.
            // Positions 11-14 are the four tax heads. Cell 10, under "Taxable Value", is left out.
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12, 13, 14);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10200, 11400, 12600, 13800, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN/Name of customer", "Document No.", "Date", "GSTIN/Name of customer", "State Code", "Document No.", "Date", "Goods / Services", "HSN / SAC of supply to be made", "", "IGST", "CGST", "SGST", "CESS");
            mrtf.EndTable();


            // As in section 12, the final flags leave only left and right on for the Rate/Tax row.
            LeftBorder = RightBorder = BottomBorder = true;
            BottomBorder = TopBorder = false;
            rtfFunc.DefineArray(ref TopLineDisplay, 11, 12, 13, 14, 15, 16, 17, 18);
            // Eighteen widths. The tax span 10200-15000 is cut into eight 600-wide Rate/Tax cells.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10200, 10800, 11400, 12000, 12600, 13200, 13800, 14400, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", "", "", "", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax");
            mrtf.EndTable();


            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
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
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = "";

            // The amended rows are appended to the open numbered-row table.
            FunFillTxiA(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Walks every row of Tblatxi's DefaultView. It sets the seven document cells and passes
        /// the children from "Rel_SwoiA" to LineItemFillTxiA.
        /// </summary>
        private void FunFillTxiA(RTFDoc.RTF mrtf)
        {

            foreach (DataRowView row in data.Tables["Tblatxi"].DefaultView)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 =
         z11 = z12 = z13 = z14 = z15 = z16 =
         z17 = z18 = "";

                // Every document field is printed as stored, with no date or number conversion.
                z1 = row["org_ctin"].ToString();
                z2 = row["org_doc_num"].ToString();
                z3 = row["org_doc_dt"].ToString();
                z4 = row["ctin"].ToString();
                z5 = row["supst_cd"].ToString();
                z6 = row["doc_num"].ToString();
                z7 = row["doc_dt"].ToString();
                DataRow[] drList = row.Row.GetChildRows("Rel_SwoiA");

                LineItemFillTxiA(mrtf, drList, "atxi");
            }
        }
        /// <summary>
        /// Same item logic as LineItemFillTxi, shifted three cells right. For example,
        /// goods/services is z8 and cess amount z18. For "atxi" every check passes.
        /// </summary>
        private void LineItemFillTxiA(RTFDoc.RTF mrtf, DataRow[] dritems, string InvType)
        {
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18);
            }
            for (int i = 0; i < dritems.Length; i++)
            {
                DataRow mdr = dritems[i];
                // z1-z7 are kept, so each item row repeats the original and revised document
                // details.
                z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = "";

                if (InvType != "exp" & InvType != "at")
                {
                    if (mdr["ty"].ToString() == "G")
                    { z8 = "Goods"; }
                    else if (mdr["ty"].ToString() == "S")
                    { z8 = "Services"; }

                    z9 = mdr["hsn_sc"].ToString();
                    if (InvType != "at")
                    {
                        z10 = ConvertToNum(mdr["txval"]).ToString();
                    }
                    z11 = ConvertToNum(mdr["irt"]).ToString();
                    z12 = ConvertToNum(mdr["iamt"]).ToString();

                    {
                        // This block is unconditional, as in LineItemFillTxi.
                        z13 = ConvertToNum(mdr["crt"]).ToString();
                        z14 = ConvertToNum(mdr["camt"]).ToString();
                        z15 = ConvertToNum(mdr["srt"]).ToString();
                        z16 = ConvertToNum(mdr["samt"]).ToString();
                    }

                    if (mdr.Table.Columns.Contains("CessRate"))
                    {
                        z17 = ConvertToNum(mdr["CessRate"]).ToString();
                        z18 = ConvertToNum(mdr["CessAmt"]).ToString();
                    }

                }
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18);

            }
        }


        //point 13
        private void PrintPoint13(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table 
            fontbold = false;
            // Section 13 covers tax already paid under reverse charge. It prints three header
            // tables and an 11-cell numbered row, and FunFillTxPd fills the data rows.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "13.", "\\B", "\\L", "\\B", "Tax already paid under Reverse Charge in earlier tax periods on account of time of supply for which invoices issued in the current period");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 1400, 2500, 5000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The line break inside the third label splits it over two lines within one cell.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Invoice No.", "Invoice Date", "Transaction id" + System.Environment.NewLine + "(A number assigned by the system when tax was paid)", "TAX Paid on time of supply");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // Positions 4-7 are the IGST, CGST, SGST and CESS cells under "TAX Paid on time of
            // supply".
            rtfFunc.DefineArray(ref TopLineDisplay, 4, 5, 6, 7);
            rtfFunc.DefineArray(ref colwidth, 1400, 2500, 5000, 7500, 10000, 12500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "IGST", "CGST", "SGST", "CESS");
            mrtf.EndTable();


            LeftBorder = RightBorder = BottomBorder = true;
            BottomBorder = TopBorder = false;
            rtfFunc.DefineArray(ref TopLineDisplay, 4, 5, 6, 7, 8, 9, 10, 11);
            // Eleven widths. The tax span 5000-15000 is cut into eight 1250-wide Rate/Tax cells.
            rtfFunc.DefineArray(ref colwidth, 1400, 2500, 5000, 6250, 7500, 8750, 10000, 11250, 12500, 13750, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax");
            mrtf.EndTable();


            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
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
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";

            // Paid-tax rows go into the open numbered-row table.
            FunFillTxPd(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// For each row of Tbltxpd, prints one row per child reached through "Rel_SIIE". A parent
        /// without children prints nothing.
        /// </summary>
        private void FunFillTxPd(RTFDoc.RTF mrtf)
        {
            
            foreach(DataRowView row in data.Tables["Tbltxpd"].DefaultView)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 =
          z11 = "";
                z1 = row["inum"].ToString();
                z2 = row["idt"].ToString();
                z3 = row["doc_num"].ToString();
                // The IGST rate comes from the parent row, while the IGST amount (z5) and every
                // other rate and amount come from the child row.
                z4 = row["irt"].ToString();
                foreach (DataRow dr in row.Row.GetChildRows("Rel_SIIE"))
                {
                    z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";
                    z5 = dr["iamt"].ToString();
                    z6 = dr["crt"].ToString();
                    z7 = dr["camt"].ToString();
                    z8 = dr["srt"].ToString();
                    z9 = dr["samt"].ToString();
                    // These lower-case cessrate and cessamt columns are read without a column
                    // check and printed as stored.
                    z10 = dr["cessrate"].ToString();
                    z11 = dr["cessamt"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
                }
            }
        }

        //point 14
        private void PrintPoint14(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table 
            fontbold = false;
            // Section 14 covers ITC reversal. It prints a title table without the "(figures in
            // Rs)" row, two header tables, a 5-cell numbered row and one empty row. No data table
            // is read.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "14.", "\\B", "\\L", "\\B", "ITC Reversal");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 1000, 5000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "S.No.", "", "ITC Reversal");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            TopBorder = BottomBorder = false;
            // Positions 3-5 are the IGST, CGST and SGST cells under "ITC Reversal".
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5);
            rtfFunc.DefineArray(ref colwidth, 1000, 5000, 8333, 11666, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "Description", "IGST", "CGST", "SGST");
            mrtf.EndTable();


            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 1000, 5000, 8333, 11666, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)";
            z2 = "(2)";
            z3 = "(3)";
            z4 = "(4)";
            z5 = "(5)";
            z6 = "(6)";
            z7 = "(7)";
            z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // Five labels are printed for the five widths, even though z6 and z7 hold "(6)" and
            // "(7)".
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // One empty five-cell row follows for entries.
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        //point 14A
        private void PrintPoint14A(RTFDoc.RTF mrtf, DataTable tbl)
        {
            //start with table 
            fontbold = false;
            // Section 14A amends the ITC reversal. Each tax head is cut into Amount and Interest,
            // giving a 9-cell numbered row and one empty row. No data table is read.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "14A.", "\\B", "\\L", "\\B", "Amendment to ITC Reversal");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 1000, 3000, 5000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "S.No.", "Tax period", "", "ITC Reversal");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            TopBorder = BottomBorder = false;
            // Positions 4-6 are the IGST, CGST and SGST cells under "ITC Reversal".
            rtfFunc.DefineArray(ref TopLineDisplay, 4, 5, 6);
            rtfFunc.DefineArray(ref colwidth, 1000, 3000, 5000, 8333, 11666, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "Description", "IGST", "CGST", "SGST");
            mrtf.EndTable();

            //line3
            rtfFunc.DefineArray(ref TopLineDisplay, 4, 5, 6, 7, 8, 9);
            // The border flags are not reset for this table, so it keeps left and right on and top
            // and bottom off from the table above.
            rtfFunc.DefineArray(ref colwidth, 1000, 3000, 5000, 6600, 8333, 9333, 11666, 13266, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "Amount", "Interest", "Amount", "Interest", "Amount", "Interest");
            mrtf.EndTable();

            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref colwidth, 1000, 3000, 5000, 6600, 8333, 9333, 11666, 13266, 15000);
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
            z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // Nine labels are printed for the nine widths.
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        //point Declaration
        private void PrintDeclaration(RTFDoc.RTF mrtf, DataTable tbl)
        {
            // Prints the closing declaration in bold, then a borderless three-row table for place,
            // date and signature. The blank after "I" is a run of underscores.
            string Line = "______________________";
            string Place = "";
            string T2 = "";
            string T3 = "";

            fontsize = "10";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            mrtf.Alignment("L");
            // The declaration is a single TypeText call, so it forms one left-aligned bold
            // paragraph.
            TypeText = "I" + Line + "hereby declare that the information given " +
            "in this statement is true, correct and complete in every respect. I further declare " +
            "that I have the legal authority to submit this statement.";
            mrtf.TypeText(ref TypeText);

            // The two paragraph breaks leave an empty line between the declaration and the
            // signature table.
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            // Four widths: a label cell (0-1000), a value cell (1000-9000), a spacer (9000-10500)
            // and a signature cell (10500-15000).
            rtfFunc.DefineArray(ref colwidth, 1000, 9000, 10500, 15000);
            // The remove lists name all four columns, 1-4. These values remain on the instance
            // after this method.
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3, 4);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3, 4);
            // A lone 0 in TopLineDisplay matches none of the four 1-based columns.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Place and T2 are empty strings, so the value cells in this row print blank.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Place :", "\\L", "\\B", Place, "", "\\L", "\\B", T2);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\L", "", "", "\\C", "");
            // The date value T3 is empty. The signature caption sits in the fourth cell.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Date :", "\\B", T3, "\\R", "", "\\C", "(Signature of Authorized Person)");
            mrtf.EndTable();

            mrtf.NewParaGraph();

        }
    }
}
