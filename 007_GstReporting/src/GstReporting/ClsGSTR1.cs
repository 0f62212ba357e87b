/*
 * Renders the GSTR-1 statement of outward supplies as an RTF document built from a DataSet.
 * PrintRTF writes the centred heading block and taxpayer items 1 to 4, then calls the printers for
 * sections 5 to 13A and the declaration in a fixed order, all writing to the same RTF object. Each
 * section is built from a borderless title table, one to three header tables laid out with
 * rtfFunc.DefineArray, a row of column numbers, and then a funGen method. That method reads one
 * data table, usually follows a parent-to-child DataRelation, and writes one RTF row per item
 * line. All methods share the cell buffers z0 to z23 and the table settings held in fields (border
 * flags, colwidth, TopLineDisplay), so each block sets what it needs right before AddTable.
 * SupStateCode is taken from the GSTIN in PrintRTF and must be set before any funGen method runs,
 * because it decides whether a row's IGST cells or its CGST and SGST cells are filled.
 */
using System;
using System.Linq;
using System.Data;
using System.Web.Script.Serialization;
using RTFDoc;
using System.ComponentModel;
using HtmlAgilityPack;

namespace GstReporting
{
    /// <summary>
    /// Besides its own fields, the class uses data, SupStateCode, ValDate and ConvertToNum, which
    /// it reaches through GSTRRpt. From the DataSet it reads table 0 for taxpayer fields (GSTIN,
    /// LegalName, RegStateCode) and table 1 for invoices split by the nature column into b2b, b2cl,
    /// b2cs and exp. Table 11 holds their amended forms, and tables 3, 4, 6, 8, 13 and 17 feed
    /// sections 9, 11, 12, 8, 11A and 8A.
    /// </summary>
    public class ClsGSTR1 : GSTRRpt
    {
        private string ClintID = "";
        private int AssYear = 0;
        private int Period = 0;
        private RTF mrtf;
        /// <summary>
        /// Bold flag handed by reference to RTF.FontBold. The field keeps its last value between
        /// blocks, so each heading or table block assigns it and calls FontBold again before
        /// writing text.
        /// </summary>
        private bool fontbold;
        private bool italic;
        /// <summary>
        /// Passed by reference alongside fontsize in every FontSize call; this class itself never
        /// assigns it.
        /// </summary>
        private byte fb;
        private bool uLine;
        private bool line;
        /// <summary>
        /// Set to 1 at the start of PrintRTF and handed by reference to PageSettings, together with
        /// the margin strings, FirstPage, col136printer, samefontforwhole and shirnk.
        /// </summary>
        private short pageorientation;
        private bool col136printer;
        private byte shirnk;
        /// <summary>
        /// Outer border flags read by every AddTable call. As fields they keep their values from
        /// one table to the next, so every block assigns all four before AddTable. The column
        /// tables use top on and bottom off for the first header row, top off for the sub-heading
        /// rows under it, and all four on for the numbered and data table.
        /// </summary>
        private bool TopBorder;
        private bool BottomBorder;
        private bool LeftBorder;
        private bool RightBorder;
        /// <summary>
        /// MergeRowNo, the four cell margins, MergeCols1, MergeCols2, MergeValue, TopBotBothBorder,
        /// CellAlignment, strShowShadow, FontRotateOnMergeRow and inncol go to every AddTable call.
        /// No method in this class reassigns them, so every table gets their initial values.
        /// </summary>
        private short MergeRowNo;
        private short CellLeftMargin;
        private short CellRightMargin;
        private short CellTopMargin;
        private short CellBottomMargin;
        /// <summary>
        /// Cell layout for the next AddTable, refilled with rtfFunc.DefineArray before each table.
        /// The values rise from left to right, the last is 15000 or 16000, and their count equals
        /// the number of cells that the following PrintInTable calls fill. For example, 500, 6000,
        /// 15000 gives the three cells of the GSTIN row: number, label and value.
        /// </summary>
        private short[] colwidth = new short[] { };
        private string fontsize = "";
        /// <summary>
        /// Page margins as text, handed by reference to PageSettings; all four start at ".5" and
        /// nothing changes them.
        /// </summary>
        private string LeftMargin = ".5";
        private string RightMargin = ".5";
        private string TopMargin = ".5";
        private string BotMargin = ".5";
        /// <summary>
        /// FirstPage and samefontforwhole are only handed to PageSettings by reference; nothing
        /// here reads them back.
        /// </summary>
        private bool FirstPage = true;
        private short samefontforwhole = 16;
        private string FontSize = "12";
        private bool FontBold = true;
        private bool inncol;
        /// <summary>
        /// ColumnHeight, TableAlignment, ColDataAlignment and KeepRowtogether keep these initial
        /// values for the life of the object, since no method assigns them. Every table therefore
        /// gets the same height value, the same alignment codes and the same row setting.
        /// </summary>
        private short ColumnHeight = 100;
        private string TableAlignment = "L";
        private string ColDataAlignment = "C";
        /// <summary>
        /// Start as empty arrays and stay empty until PrintDeclaration fills both with cells 1 to
        /// 4. PrintDeclaration runs last in PrintRTF, so every earlier table is built with the
        /// empty arrays; a table added after it on the same instance would get the filled ones.
        /// </summary>
        private short[] LeftLineRemove = new short[] { };
        private short[] RightLineRemove = new short[] { };
        private bool KeepRowtogether = true;
        private byte TopBotBothBorder = (byte)0;
        /// <summary>
        /// Cell numbers, counted from 1, that the next AddTable receives. The sub-heading tables
        /// list exactly the cells that sit under a split heading, such as No., Date, Rate and Amt,
        /// and leave out cells that continue a heading from the row above. Each section sets it
        /// back to a single 0 before its numbered row, so the next section's title table does not
        /// receive an old list.
        /// </summary>
        private short[] TopLineDisplay = new short[] { };
        private short[] BottomLineDisplay = new short[] { };
        private string MergeValue = "";
        private short[] MergeCols1 = new short[] { };
        private short[] MergeCols2 = new short[] { };
        private bool FontRotateOnMergeRow = false;
        private string CellAlignment = "";
        private string strShowShadow = "";
        /// <summary>
        /// Holds the declaration sentence built in PrintDeclaration and handed by reference to
        /// RTF.TypeText.
        /// </summary>
        private string TypeText = "";
        private string TypeTableText = "";
        private string[] Arr = null;
        private short[] RemoveTopBorder = new short[] { };
        private bool FontUnderline;
        private byte DosFont = 13;
        /// <summary>
        /// Table helper. DefineArray refills the array passed by reference with the listed numbers.
        /// In PrintInTable, arguments starting with a backslash (\C, \L, \R, \B) are formatting
        /// codes mixed in with the text, and the other arguments become cells, one per colwidth
        /// value. So \C, \B, "5.", \B, \L, \B and a title fill two cells.
        /// </summary>
        private RTFFunctions rtfFunc = new RTFFunctions();
        private DataSet dsVat = new DataSet();
        /// <summary>
        /// Cell buffers shared by every section. A section first stores its column labels "(1)",
        /// "(2)" and so on in the order it prints them, and its funGen method then reuses the same
        /// fields for data. Because the print order is not simply z1, z2, z3, a field's number
        /// often differs from its printed column. Each numbered row's argument list must therefore
        /// match the one in its funGen method exactly. z0 is used only in sections 10 and 10A, and
        /// z22 and z23 only in 5A.
        /// </summary>
        string z0 = ""; string z1 = ""; string z2 = ""; string z3 = ""; string z4 = ""; string z5 = ""; string z6 = ""; string z7 = ""; string z8 = ""; string z9 = ""; string z10 = ""; string z11 = ""; string z12 = ""; string z13 = ""; string z14 = ""; string z15 = ""; string z16 = ""; string z17 = ""; string z18 = ""; string z19 = ""; string z20 = ""; string z21 = ""; string z22 = ""; string z23 = "";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ds">DataSet</param>
        public ClsGSTR1(DataSet ds, int year, string period) : base(ds)
        {
            // Stores the year and the period text. PrintRTF prints sPeriod as the month and iyear
            // as the year in item 4 and uses them nowhere else.
            iyear = year;
            sPeriod = period;
        }

        /// <summary>
        /// Field initialisers run before the constructor body, so these start as 0 and "" and the
        /// constructor then overwrites both.
        /// </summary>
        int iyear = 0;
        string sPeriod = "";

        /// <summary>
        /// Print Data on rtf format
        /// </summary>
        /// <param name="mrtf">RTF</param>
        public void PrintRTF(RTF mrtf)
        {
            // Builds the whole form on the RTF object passed in. path names the document for Add,
            // and path1 carries each heading line to TypeText. They are variables because those
            // methods take their text by reference, which a string literal cannot be passed to.
            string path = ""; string path1 = "";
            // Set just before PageSettings, which reads it by reference.
            pageorientation = 1;

            // Left alignment is set before Add and PageSettings; the heading block then switches
            // to centred, and the taxpayer block back to left.
            mrtf.Alignment("L");

            path = "GSTR1.rtf";
            mrtf.Add(ref path);
            // Every argument goes by reference: the four ".5" margins, FirstPage true,
            // col136printer false, samefontforwhole 16 and shirnk 0.
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            
            // Centred heading lines follow, each ended with NewParaGraph so it stands as its own
            // paragraph.
            mrtf.Alignment("C");
            mrtf.NewParaGraph();

            // First heading line at 10 points, not bold; size and weight are sent before its text.
            path1 = "Government of India/State";
            fontsize = "10";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref path1);
            mrtf.NewParaGraph();

            // No font calls come between the two lines, so this one uses the same 10-point,
            // not-bold settings as the line before.
            path1 = "Department of ---------";
            mrtf.TypeText(ref path1);
            mrtf.NewParaGraph();

            // The form title: 16 points, bold.
            path1 = "Form GSTR-1";
            fontsize = "16";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref path1);
            mrtf.NewParaGraph();


            // Back to 11 points and not bold for the rule reference line.
            path1 = "[See Rule…..]";
            fontsize = "11";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref path1);
            mrtf.NewParaGraph();


            // Only the size changes here, to 12; bold stays off from the line before.
            fontsize = "12";
            mrtf.FontSize(ref fontsize, ref fb);
            path1 = "DETAILS OF OUTWARD SUPPLIES";
            mrtf.TypeText(ref path1);

            // sPA is not filled anywhere in this method, so item 3 prints its label with an empty
            // value cell.
            string sGSTIN = "", sLegalNameOfTaxPayer = "", sPeriodMonth = "", sPeriodYear = ""; string sPA = "";

            // Taxpayer fields come from the first row of table 0. Rows[0] throws
            // IndexOutOfRangeException when table 0 has no rows, and a missing GSTIN or LegalName
            // column throws ArgumentException.
            sGSTIN = data.Tables[0].Rows[0]["GSTIN"].ToString();
            sLegalNameOfTaxPayer = data.Tables[0].Rows[0]["LegalName"].ToString();
            // Item 4 prints the period text as the month and the constructor's year as the year,
            // both exactly as given.
            sPeriodMonth = sPeriod;
            sPeriodYear = iyear.ToString();


            // SupStateCode is the first two characters of the GSTIN: a 15-character GSTIN
            // beginning 27 gives 27, and a GSTIN of two characters or fewer leaves it empty. Every
            // funGen method compares a place of supply against it to choose IGST or CGST and SGST,
            // so this must run before the sections.
            if (sGSTIN.Length > 2) { SupStateCode = sGSTIN.Substring(0, 2); } else { SupStateCode = ""; }  
            mrtf.NewParaGraph();

            // Taxpayer items 1 to 4 are left aligned at 10 points, not bold, in tables with all
            // four outer borders off.
            mrtf.Alignment("L");
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            // Three cells per row: item number, label and value. Items 1 and 2 share this table,
            // with one PrintInTable call per row.
            rtfFunc.DefineArray(ref colwidth, 500, 6000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "1.", "\\L", "\\B", "GSTIN:", "\\L", sGSTIN);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "2.", "\\L", "\\B", "Name of the Taxable Person:", "\\L", sLegalNameOfTaxPayer);
            mrtf.EndTable();


            // An 8-point, two-cell table puts the note under items 1 and 2. Its empty first cell
            // uses the same 500 position as the number cell above, so the note starts where the
            // labels start.
            fontbold = false;
            fontsize = "8";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\L", "(S. No. 1 and 2 will be auto-populated on logging)");
            mrtf.EndTable();


            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            // Item 3 reuses the three-cell layout of items 1 and 2; the border flags are assigned
            // again before the table.
            rtfFunc.DefineArray(ref colwidth, 500, 6000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "3.", "\\L", "\\B", "Aggregate Turnover of the Taxable Person in the previous FY", "\\L", sPA);
            mrtf.EndTable();


            fontbold = false;
            fontsize = "8";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // Second 8-point note, under item 3, in the same two-cell layout as the first.
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\L", "(To be submitted only in first year. To be auto populated in subsequent year)");
            mrtf.EndTable();


            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            // Six cells for item 4: number, "Period:", "Month:", the month, "Year" and the year,
            // one per value in this array.
            rtfFunc.DefineArray(ref colwidth, 500, 1500, 2500, 4000, 5000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "4.", "\\L", "\\B", "Period:", "\\L", "\\B", "Month:", "\\L", sPeriodMonth, "\\L", "\\B", "Year", "\\L", sPeriodYear);
            mrtf.EndTable();
            // A paragraph break separates the taxpayer block from section 5.
            mrtf.NewParaGraph();

            // One empty DataTable is handed to every section printer; the rows they print are read
            // from data instead.
            DataTable tblB2B = new DataTable();
            // Sections are written in call order, which is the order they take in the document.
            PrintPoint5(mrtf, tblB2B);

            PrintPoint5A(mrtf, tblB2B);

            PrintPoint6(mrtf, tblB2B);

            PrintPoint6A(mrtf, tblB2B);

            PrintPoint7(mrtf, tblB2B);

            PrintPoint7A(mrtf, tblB2B);

            PrintPoint8(mrtf, tblB2B);

            PrintPoint8A(mrtf, tblB2B);

            PrintPoint9(mrtf, tblB2B);

            PrintPoint10(mrtf, tblB2B);

            PrintPoint10A(mrtf, tblB2B);

            PrintPoint11(mrtf, tblB2B);

            PrintPoint11A(mrtf, tblB2B);

            PrintPoint12(mrtf, tblB2B);

            PrintPoint13(mrtf, tblB2B);

            PrintPoint13A(mrtf, tblB2B);

            // The declaration comes last. It fills LeftLineRemove and RightLineRemove, and any
            // table added after it would keep those values.
            PrintDeclaration(mrtf, tblB2B);
        }

        private void PrintPoint5(RTF mrtf, DataTable tbl)
        {
            // Section 5, B2B invoices, follows this sequence: a borderless two-row title table,
            // two header tables, then one table holding the numbered row and the data. Each table
            // is closed with EndTable before the next starts.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            // Title table: a 500 number cell and a title cell. Sections 5 to 13A all use these
            // same two positions for their titles.
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "5.", "\\B", "\\L", "\\B", "Taxable outward supplies to a registered person");
            // Second title row: an empty number cell and the "(figures in Rs)" note.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            // Column tables drop to 9 points for the rest of the section.
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // First header row: top, left and right on, bottom off; the row below has top off, so
            // neither flag asks for a line between them.
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Eleven heading cells. Each of these positions also appears among the 21 of the next
            // row, so Invoice spans No., Date, Value, Goods / Services, HSN / SAC and Taxable
            // value, and each tax heading spans a Rate and an Amt cell.
            rtfFunc.DefineArray(ref colwidth, 1000, 7000, 8000, 9000, 10000, 11000, 11750, 12500, 13250, 15250, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN/UIN", "Invoice", "IGST", "CGST", "SGST", "CESS", "POS (only if different from the location of recipient)", "Indicate if supply attracts reverse charge ", "Tax on this Invoice is paid under provisional assessment", "Order", "GSTIN of ecommerce operator (if applicable)");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = false;
            // Top lines go on cells 2 to 15 (invoice details and the four Rate/Amt pairs) and 19
            // and 20 (order No. and Date). Cells 1, 16 to 18 and 21 continue GSTIN/UIN, POS,
            // reverse charge, provisional assessment and e-commerce GSTIN from the row above.
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 19, 20);
            // 21 cells. The numbered row and the data rows reuse this array as is, since colwidth
            // is not redefined before them.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 7500, 8000, 8500, 9000, 9500, 10000, 10500, 11000, 11750, 12500, 13250, 14250, 15250, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "No.", "Date", "Value", "Goods / Services", "HSN / SAC", "Taxable value", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "", "", "", "No.", "Date", "");
            mrtf.EndTable();

            // The numbered row and the data share one table with all four borders on;
            // TopLineDisplay goes back to 0 first.
            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Labels follow print order, not field order. z20 and z21 carry (14) and (15) for the
            // cess pair, z14 to z16 carry (16) to (18), z18 and z19 carry (19) and (20), and z17
            // carries (21). funGenB2B puts cess rate and amount, place of supply, reverse charge,
            // provisional assessment, order number and date, and e-commerce GSTIN in the same
            // fields.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z20 = "(14)"; z21 = "(15)"; z14 = "(16)"; z15 = "(17)"; z16 = "(18)"; z18 = "(19)"; z19 = "(20)"; z17 = "(21)";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z20, z21, z14, z15, z16, z18, z19, z17);
            // Clears the labels so no stale text reaches funGenB2B, which also clears every buffer
            // per recipient.
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            // Data rows go into the table still open from the numbered row, so this call must come
            // before EndTable.
            funGenB2B(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint5A(RTF mrtf, DataTable tbl)
        {
            // Section 5A, amended B2B invoices from table 11, uses section 5's sequence of title,
            // header, numbered and data tables, with 23 final columns.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "5A.", "\\B", "\\L", "\\B", "Amendments to details of Outward Supplies to a registered person of earlier tax periods");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Twelve heading cells: Original Invoice, GSTIN/UIN and Revised /Original Invoice,
            // then the four tax headings, POS, reverse charge, provisional assessment, Order and
            // e-commerce GSTIN.
            rtfFunc.DefineArray(ref colwidth, 1100, 1900, 7900, 8900, 9900, 10900, 11900, 12650, 13400, 14150, 15250, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Original Invoice", "GSTIN/UIN", "Revised /Original Invoice", "IGST", "CGST", "SGST", "CESS", "POS (only if different from the location of recipient)", "Indicate if supply attracts reverse charge $", "Tax on this Invoice is paid under provisional assessment", "Order", "GSTIN of ecommerce operator (if applicable)");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = false;
            // Top lines go on cells 1 and 2 (original No. and Date), 4 to 9 (revised No., Date,
            // Value, Goods / Services, HSN / SAC, Taxable value), 10 to 17 (four Rate/Amt pairs)
            // and 21 and 22 (order). Cell 3 continues GSTIN/UIN.
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 21, 22);
            // 23 cells; cell 3, the recipient GSTIN, sits between the original and the revised
            // invoice cells.
            rtfFunc.DefineArray(ref colwidth, 550, 1100, 1900, 2900, 3900, 4900, 5900, 6900, 7900, 8400, 8900, 9400, 9900, 10400, 10900, 11400, 11900, 12650, 13400, 14150, 14700, 15250, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "No.", "Date", "", "No.", "Date", "Value", "Goods / Services", "HSN / SAC", "Taxable value", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "", "", "", "No.", "Date", "");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // (16) and (17) go to z22 and z23 for cess, and (18) to (20) go to z16, z17 and z18
            // for place of supply, reverse charge and provisional assessment. (21) and (22) go to
            // z20 and z21 for the order, and (23) goes to z19 for the e-commerce GSTIN; funGenB2BA
            // prints the same order.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)"; z22 = "(16)"; z23 = "(17)"; z16 = "(18)"; z17 = "(19)"; z18 = "(20)"; z20 = "(21)"; z21 = "(22)"; z19 = "(23)";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z22, z23, z16, z17, z18, z20, z21, z19);
            // All 23 buffers are cleared, including z22 and z23, which only this section and
            // funGenB2BA use.
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = ""; z22 = ""; z23 = "";
            // Amended rows are written into the open numbered-row table before EndTable.
            funGenB2BA(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint6(RTF mrtf, DataTable tbl)
        {
            // Section 6, B2C large invoices. Rows come from table 1 with nature b2cl, grouped by
            // state code; the 2.5 lakh figure appears only in the title text, and no value test is
            // applied to the rows.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "6.", "\\B", "\\L", "\\B", "Taxable outward supplies to a consumer where Place of Supply (State Code) is other than the State where supplier is located (Inter-state supplies) and Invoice value is more than Rs 2.5 lakh");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Nine heading cells. Invoice spans six cells of the next row and IGST and CESS two
            // each; this section has no CGST or SGST columns.
            rtfFunc.DefineArray(ref colwidth, 1000, 3000,  9000, 10500, 12000, 13000, 14000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Recipient’s State code", "Name of the recipient", "Invoice", "IGST", "CESS", "POS (only if different from the location of recipient)", "Tax on this Invoice is paid under provisional assessment","Order","GSTIN of ecommerce operator (if applicable)");
            mrtf.EndTable();


            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = false;
            // Top lines go on cells 3 to 8 (invoice No. through Taxable value), 9 to 12 (IGST and
            // CESS Rate/Amt) and 15 and 16 (order No. and Date). Cells 1 and 2 continue state code
            // and recipient name.
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 15, 16 );
            // 17 cells, reused by the numbered row and the data rows.
            rtfFunc.DefineArray(ref colwidth, 1000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 9750, 10500, 11250, 12000, 13000, 14000, 14500, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "No.", "Date", "Value", "Goods / Services", "HSN / SAC", "Taxable value", "Rate", "Amt", "Rate", "Amt", "", "", "No.", "Date", "");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // (11) and (12) go to z13 and z14, the cess pair, and (13) and (14) go to z11 and z12,
            // place of supply and provisional assessment. funGenB2CL fills those fields the same
            // way.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z13 = "(11)"; z14 = "(12)"; z11 = "(13)"; z12 = "(14)"; z15 = "(15)"; z16 = "(16)"; z17 = "(17)";
            z18 = ""; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z13, z14, z11, z12, z15, z16, z17);
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            // B2C large rows are added to the open table before EndTable.
            funGenB2CL(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint6A(RTF mrtf, DataTable tbl)
        {
            // Section 6A, amended B2C large invoices from table 11. It has 18 final columns:
            // original invoice, state code, name, revised invoice, IGST, CESS, place of supply,
            // provisional assessment, order and e-commerce GSTIN.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "6A.", "\\B", "\\L", "\\B", "Amendment to taxable outward supplies to a consumer of earlier tax periods where Place of Supply (State Code) is other than the State where supplier is located (Inter-state supplies) and Invoice value is more than Rs 2.5 lakh");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 1500, 2500, 4500, 9500, 12000, 13500, 15000);
            rtfFunc.DefineArray(ref colwidth, 1500, 2500, 4500, 9500, 10750, 12000, 13000, 14000, 15000, 16000);
            // AddTable receives the second of the two arrays just assigned: ten positions for the
            // ten headings.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Original Invoice", "Recipient’s State code", "Name of the recipient", "Revised Invoice", "IGST", "CESS", "POS (only if different from the location of recipient)", "Tax on this Invoice is paid under provisional assessment", "Order", "GSTIN of ecommerce operator (if applicable)");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = false;
            // Top lines go on cells 1 and 2 (original No. and Date), 5 to 9 (revised No., Date,
            // Goods / Services, HSN / SAC, Taxable value), 10 to 13 (IGST and CESS Rate/Amt) and
            // 16 and 17 (order). Cells 3 and 4 continue state code and name.
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 5, 6, 7, 8, 9, 10, 11, 12, 13, 16, 17);
            rtfFunc.DefineArray(ref colwidth, 600, 1500, 2500, 4500, 5500, 6500, 7500, 8500, 9500, 10125, 10750, 11375, 12000, 13000, 14000, 14500, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "No.", "Date", "", "", "No.", "Date", "Goods / Services", "HSN / SAC", "Taxable value", "Rate", "Amt", "Rate", "Amt", "", "", "No.", "Date", "");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // (12) and (13) go to z14 and z15 for cess, and (14) and (15) go to z12 and z13 for
            // place of supply and provisional assessment; funGenB2CLA prints the same order.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z14 = "(12)"; z15 = "(13)"; z12 = "(14)"; z13 = "(15)"; z16 = "(16)"; z17 = "(17)"; z18 = "(18)";
            z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z14, z15, z12, z13, z16, z17, z18);
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            // Amended B2C large rows are added to the open table before EndTable.
            funGenB2CLA(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint7(RTF mrtf, DataTable tbl)
        {
            // Section 7, B2C small supplies: one row per item line of each b2cs record in table 1,
            // with no invoice number or recipient columns.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "7.", "\\B", "\\L", "\\B", "Taxable outward supplies to consumer (Other than 6 above)");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Eleven heading cells: Goods / Services, HSN / SAC, state code and aggregate taxable
            // value, then IGST, CGST, SGST and CESS, each spanning a Rate and an Amt cell below.
            // Provisional assessment, Order and e-commerce GSTIN follow.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 6000, 8000, 10000, 12000, 13000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Goods / Services", "HSN / SAC", "State code (Place of Supply)", "Aggregate Taxable Value", "IGST", "CGST", "SGST", "CESS", "Tax on this supply is paid under provisional assessment", "Order", "GSTIN of ecommerce operator (if applicable)");
            mrtf.EndTable();


            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = false;
            // Top lines go on cells 5 to 12 (the four Rate/Amt pairs) and 14 and 15 (order No. and
            // Date). Cells 1 to 4, 13 and 16 continue their headings.
            rtfFunc.DefineArray(ref TopLineDisplay, 5, 6, 7, 8, 9, 10, 11, 12, 14, 15 );
            // Sixteen evenly spaced positions, 1000 apart.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "", "No.", "Date", "");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // (11) and (12) go to z12 and z13, the cess pair, and (13) goes to z11, provisional
            // assessment; z17 is set empty and is not among the printed fields.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z12 = "(11)"; z13 = "(12)"; z11 = "(13)"; z14 = "(14)"; z15 = "(15)"; z16 = "(16)"; z17 = "";
            z18 = ""; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z12, z13, z11, z14, z15, z16);
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            // B2C small rows are added to the open table before EndTable.
            funGenB2CS(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint7A(RTF mrtf, DataTable tbl)
        {
            // Section 7A, amended B2C small supplies from table 11: original details, revised
            // details and the section 7 tax columns, 20 columns in all.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "7A.", "\\B", "\\L", "\\B", "Amendment to Taxable outward supplies to consumer of earlier tax periods (original supplies covered under 7 above in earlier tax period (s))");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Ten heading cells. Original Details spans four cells of the next row (month, goods
            // and services, HSN / SAC, state code) and Revised Details spans three. Aggregate
            // value, four tax headings, provisional assessment, Order and e-commerce GSTIN follow.
            rtfFunc.DefineArray(ref colwidth, 4000, 7000, 8000, 9200, 10400, 11600, 12800, 13800, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Original Details", "Revised Details", "Aggregate Taxable Value", "IGST", "CGST", "SGST", "CESS", "Tax on this supply is paid under provisional assessment", "Order", "GSTIN of ecommerce operator (if applicable)");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = false;
            // Top lines go on cells 1 to 7 (both detail groups), 9 to 16 (tax Rate/Amt pairs) and
            // 18 and 19 (order). Cell 8 continues the aggregate value.
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7,  9, 10, 11, 12, 13, 14, 15, 16, 18, 19 );
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 8600, 9200, 9800, 10400, 11000, 11600, 12200, 12800, 13800, 14400, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Month (Tax Period)", "Goods and Services", "HSN / SAC", "State code", "Goods / Services", "HSN / SAC", "State code (Place of Supply (State Code))", "", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "", "No.", "Date", "");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // (15) and (16) go to z16 and z17, the cess pair, and (17) goes to z15, provisional
            // assessment; funGenB2CSA prints in this order.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z16 = "(15)"; z17 = "(16)"; z15 = "(17)"; z18 = "(18)"; z19 = "(19)"; z20 = "(20)"; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z16, z17, z15, z18, z19, z20);
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            // Amended B2C small rows are added to the open table before EndTable.
            funGenB2CSA(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint8(RTF mrtf, DataTable tbl)
        {
            // Section 8, credit and debit notes from table 8, grouped by recipient GSTIN. It has
            // three header rows because the differential tax heading splits twice: into IGST,
            // CGST, SGST and CESS, then into Rate and Amt.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "8.", "\\B", "\\L", "\\B", "Details of Credit/Debit Notes");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();
        
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Nine heading cells; Differential Tax covers the whole stretch that the next two rows
            // split.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3500, 5000, 6500, 8000, 14000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN / UIN / Name of recipient", "Type of note (Debit/Credit)", "Debit Note/credit note", "Reason Code for issuing Debit/Credit Note", "Original Invoice", "Differential Value (Plus or Minus)", "Differential Tax", "Indicate if supply attracts reverse charge", "GSTIN of ecommerce operator (if applicable)");
            mrtf.EndTable();

            // Both top and bottom flags are off for this middle row, which sits between two header
            // rows.
            LeftBorder = true; RightBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 3 and 4 (note No. and Date), 6 and 7 (original invoice No. and
            // Date) and 9 to 12 (IGST, CGST, SGST, CESS). Cell 5 continues the reason code and
            // cell 8 the differential value.
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 6, 7, 9, 10, 11, 12);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 2750, 3500, 5000, 5750, 6500, 8000, 9500, 11000, 12500, 14000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "No.", "Date", "", "No.", "Date", "", "IGST", "CGST", "SGST", "CESS", "", "");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = false;
            // Top lines go on cells 9 to 16 only, the Rate and Amt cells under the four taxes.
            rtfFunc.DefineArray(ref TopLineDisplay, 9, 10, 11, 12, 13, 14, 15, 16  );
            // 18 cells. The first eight positions repeat the middle row's first eight, so the
            // non-tax columns stay aligned through all three rows.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 2750, 3500, 5000, 5750, 6500, 8000, 8750, 9500, 10250, 11000, 11750, 12500, 13250, 14000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", "", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "", "");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // (5) goes to z15 for the reason code, (6) to (14) go to z5 through z13, and (15) and
            // (16) go to z16 and z17 for cess. (17) goes to z14 for reverse charge and (18) to z18
            // for the e-commerce GSTIN; funGenCDNR fills the same fields.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z15 = "(5)"; z5 = "(6)"; z6 = "(7)"; z7 = "(8)"; z8 = "(9)"; z9 = "(10)"; z10 = "(11)"; z11 = "(12)"; z12 = "(13)"; z13 = "(14)"; z16 = "(15)"; z17 = "(16)"; z14 = "(17)"; z18 = "(18)";
            z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z15, z5, z6, z7, z8, z9, z10, z11, z12, z13, z16, z17, z14, z18);
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            // Note rows are added to the open table before EndTable.
            funGenCDNR(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        private void PrintPoint8A(RTF mrtf, DataTable tbl)
        {
            // Section 8A, amended credit and debit notes from table 17, in 20 columns: recipient,
            // note type, reason, original note, revised note, original invoice, differential
            // value, four taxes as Rate/Amt pairs, reverse charge and e-commerce GSTIN.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "8A.", "\\B", "\\L", "\\B", "Amendment to Details of Credit/Debit Notes of earlier tax periods");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Ten heading cells, again with one Differential Tax heading that the next two rows
            // split.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4500, 6000, 7500, 8500, 14500, 15250, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN / UIN / Name of recipient", "Type of note (Debit/Credit)", "Reason Code for issuing Debit/Credit Note", "Original", "Revised", "Original Invoice details", "Differential Value (Plus or Minus)", "Differential Tax", "Indicate if supply attracts reverse charge", "GSTIN of ecommerce operator (if applicable)");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 4 to 9 (No./Date pairs for original note, revised note and
            // original invoice) and 11 to 14 (the four taxes). Cell 10 continues the differential
            // value.
            rtfFunc.DefineArray(ref TopLineDisplay, 4, 5, 6, 7, 8, 9, 11, 12, 13, 14  );
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 3750, 4500, 5250, 6000, 6750, 7500, 8500, 10000, 11500, 13000, 14500, 15250, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "No.", "Date", "No.", "Date", "No.", "Date", "", "IGST", "CGST", "SGST", "CESS", "", "");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = false;
            // Top lines go on cells 11 to 18, the Rate and Amt cells; the first ten positions
            // match the middle row.
            rtfFunc.DefineArray(ref TopLineDisplay, 11, 12, 13, 14, 15, 16, 17, 18);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 3750, 4500, 5250, 6000, 6750, 7500, 8500, 9250, 10000, 10750, 11500, 12250, 13000, 13750, 14500, 15250, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", "", "", "", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "", "");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // (3) goes to z17, so the reason code prints third. z3 to z15 carry (4) to (16), z18
            // and z19 the cess pair (17) and (18), z16 reverse charge (19), and z20 the e-commerce
            // GSTIN (20).
            z1 = "(1)"; z2 = "(2)"; z17 = "(3)"; z3 = "(4)"; z4 = "(5)"; z5 = "(6)"; z6 = "(7)"; z7 = "(8)"; z8 = "(9)"; z9 = "(10)"; z10 = "(11)"; z11 = "(12)"; z12 = "(13)"; z13 = "(14)"; z14 = "(15)"; z15 = "(16)"; z18 = "(17)"; z19 = "(18)"; z16 = "(19)"; z20 = "(20)";
            z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z17, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z18, z19, z16, z20);
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            // Amended note rows are added to the open table before EndTable.
            funGenCDNRA(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint9(RTF mrtf, DataTable tbl)
        {
            // Section 9, nil rated, exempted and non-GST supplies from table 3, printed as one
            // five-column table.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "9.", "\\B", "\\L", "\\B", "Nil rated, Exempted and Non GST outward supplies");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // All four borders are on from the start. With no split headings, the header, numbered
            // and data rows go into a single table.
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = true;
            rtfFunc.DefineArray(ref colwidth, 3000, 6000, 9000, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Three heading cells contain Environment.NewLine, which puts "(Amount)" after a line
            // break inside the heading text.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "Goods/Services", "Nil Rated" + System.Environment.NewLine + "(Amount)", "Exempted" + System.Environment.NewLine + "(Amount)", "Non GST supplies" + System.Environment.NewLine + "(Amount)");
            // Only z1 to z5 are printed in this section; the other fields are just set empty.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5);
            // funGenNIL adds its rows to this same table before EndTable.
            funGenNIL(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        private void PrintPoint10(RTF mrtf, DataTable tbl)
        {
            // Section 10, exports from table 1 with nature exp, grouped by export type. The first
            // column holds a text description of the type.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "10.", "\\B", "\\L", "\\B", "Supplies Exported (including deemed exports)");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Ten heading cells: Description, Invoice, shipping bill, port code, four tax
            // headings, provisional assessment and Order; this section has no e-commerce GSTIN
            // column.
            rtfFunc.DefineArray(ref colwidth, 1500, 7500, 9100, 9900, 10900, 11900, 12900, 13900, 14900, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Description", "Invoice", "Shipping bill / bill of export", "Port Code", "IGST", "CGST", "SGST", "CESS", "Tax on this Invoice is paid under provisional assessment", "Order");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 2 to 9 (invoice No., Date, Value, Goods / Services, HSN / SAC,
            // Taxable value, shipping bill No. and Date), 11 to 18 (tax Rate/Amt) and 20 and 21
            // (order). Cells 1, 10 and 19 continue description, port code and provisional
            // assessment.
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12, 13, 14, 15, 16, 17, 18, 20, 21);
            rtfFunc.DefineArray(ref colwidth, 1500, 2500, 3500, 4500, 5500, 6500, 7500, 8100, 9100, 9900, 10400, 10900, 11400, 11900, 12400, 12900, 13400, 13900, 14900, 15400, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "No.", "Date", "Value", "Goods / Services", "HSN / SAC", "Taxable value", "No.", "Date", "", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "", "No.", "Date");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // z0 stays empty, so the description column carries no number. (1) to (8) go to z1 to
            // z8, (9) to z16 for port code, (10) to (15) to z9 to z14, and (16) and (17) to z17
            // and z18 for cess. (18) goes to z15 for provisional assessment, and (19) and (20) to
            // z19 and z20 for the order.
            z0 = "";  z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z16 = "(9)"; z9 = "(10)"; z10 = "(11)"; z11 = "(12)"; z12 = "(13)"; z13 = "(14)"; z14 = "(15)"; z17 = "(16)"; z18 = "(17)"; z15 = "(18)"; z19 = "(19)"; z20 = "(20)";
            z21 = "";
            // The labels are not cleared after this row; funGenEXP clears every buffer it prints
            // at the start of each export-type group.
            rtfFunc.PrintInTable(ref mrtf, "\\C", z0, z1, z2, z3, z4, z5, z6, z7, z8, z16, z9, z10, z11, z12, z13, z14, z17, z18, z15, z19, z20);
            // Export rows are added to the open table before EndTable.
            funGenEXP(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        private void PrintPoint10A(RTF mrtf, DataTable tbl)
        {
            // Section 10A, amended exports from table 11, grouped by export type as in section 10,
            // with original and revised invoice columns, 22 in all.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "10A.", "\\B", "\\L", "\\B", "Amendment to Supplies Exported (including deemed exports)");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Eleven heading cells: Description, Original Invoice, Revised Invoice, shipping bill,
            // port code, four taxes, provisional assessment and Order.
            rtfFunc.DefineArray(ref colwidth, 1000, 2600, 7500, 9100, 9900, 10900, 11900, 12900, 13900, 14900, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Description", "Original Invoice", "Revised Invoice", "Shipping bill / bill of export", "Port Code", "IGST", "CGST", "SGST", "CESS", "Tax on this Invoice is paid under provisional assessment", "Order");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 2 to 10 (original No. and Date, revised No. and Date, Goods /
            // Services, HSN / SAC, Taxable value, shipping bill No. and Date), 12 to 19 (tax
            // Rate/Amt) and 21 and 22 (order). Cells 1, 11 and 20 continue their headings.
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 13, 14, 15, 16, 17, 18, 19, 21, 22);
            rtfFunc.DefineArray(ref colwidth, 1000, 1600, 2600, 3600, 4600, 5600, 6600, 7500, 8100, 9100, 9900, 10400, 10900, 11400, 11900, 12400, 12900, 13400, 13900, 14900, 15400, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "No.", "Date", "No.", "Date", "Goods / Services", "HSN / SAC", "Taxable value", "No.", "Date", "", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "", "No.", "Date");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // (10) goes to z17 for the port code and (11) to (16) to z10 to z15. (17) and (18) go
            // to z18 and z19 for cess, (19) to z16 for provisional assessment, and (20) and (21)
            // to z20 and z21; z0 again stays empty.
            z0 = "";  z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z17 = "(10)"; z10 = "(11)"; z11 = "(12)"; z12 = "(13)"; z13 = "(14)"; z14 = "(15)"; z15 = "(16)"; z18 = "(17)"; z19 = "(18)"; z16 = "(19)"; z20 = "(20)";
            z21 = "(21)";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z0, z1, z2, z3, z4, z5, z6, z7, z8, z9, z17, z10, z11, z12, z13, z14, z15, z18, z19, z16, z20, z21);
            // Amended export rows are added to the open table before EndTable.
            funGenEXPA(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        private void PrintPoint11(RTF mrtf, DataTable tbl)
        {
            // Section 11, advances and supplies without invoice, from table 4. The TAX heading
            // splits twice: into the four taxes, then into Rate and Tax.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "11.", "\\B", "\\L", "\\B", "Tax liability arising on account of Time of Supply without issuance of Invoice in the same period.");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Eight heading cells; the last, TAX, spans the four tax columns of the next row.
            rtfFunc.DefineArray(ref colwidth, 1500, 2500, 3500, 4500, 5500, 6500, 8000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN/UIN/Name of customer", "State Code", "Document No.", "Date", "Goods/Services", "HSN/SAC of supply", "Amount of advance received/ Value of Supply provided without raising a bill", "TAX");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 8 to 11, the four tax names under TAX.
            rtfFunc.DefineArray(ref TopLineDisplay, 8, 9, 10, 11);
            rtfFunc.DefineArray(ref colwidth, 1500, 2500, 3500, 4500, 5500, 6500, 8000, 10000, 12000, 14000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", "IGST", "CGST", "SGST", "CESS");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 8 to 15, a Rate and a Tax cell under each tax; the first seven
            // positions repeat those of the rows above.
            rtfFunc.DefineArray(ref TopLineDisplay, 8, 9, 10, 11, 12, 13, 14, 15 );
          rtfFunc.DefineArray(ref colwidth, 1500, 2500, 3500, 4500, 5500, 6500, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Labels run straight from z1 to z15, matching the print order of funGenAT.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)"; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15);
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            // Advance rows are added to the open table before EndTable.
            funGenAT(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint11A(RTF mrtf, DataTable tbl)
        {
            // Section 11A, amended advances from table 13, in 18 columns. Original customer,
            // document and date come first, then revised customer, state, document and date, goods
            // or services, HSN / SAC, the amount, and four taxes as Rate/Tax pairs.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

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
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Four heading cells: Original Details, Revised Details, the amount and TAX.
            rtfFunc.DefineArray(ref colwidth, 3000, 9000, 10200, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Original Details", "Revised Details", "Amount of advance received/Value of Supply provided without raising a bil", "TAX");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 1 to 9 (three original and six revised detail cells) and 11 to
            // 14 (the four taxes). Cell 10 continues the amount.
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12, 13, 14);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10200, 11650, 13100, 14550, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN/UIN/Name of customer", "Document Number", "Date", "GSTIN/UIN/Name of customer", "State Code", "Document Number", "Date", "Goods / Services", "HSN / SAC of supply to be made", "", "IGST", "CGST", "SGST", "CESS");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 11 to 18, the Rate and Tax cells.
            rtfFunc.DefineArray(ref TopLineDisplay, 11, 12, 13, 14, 15, 16, 17, 18);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10200, 10925, 11650, 12375, 13100, 13825, 14550, 15275, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", "", "", "", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Straight labels z1 to z18, matching funGenATA's print order.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)"; z16 = "(16)"; z17 = "(17)"; z18 = "(18)"; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18);
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            // Amended advance rows are added to the open table before EndTable.
            funGenATA(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint12(RTF mrtf, DataTable tbl)
        {
            // Section 12, tax already paid on invoices of this period, from table 6.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "12.", "\\B", "\\L", "\\B", "Tax already paid (on advance receipt/ on account of time of supply) on invoices issued in the current period");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Five heading cells: invoice type, counter party, Invoice and Supplier Document (each
            // split into No. and Date below), and the tax-paid heading.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 4000, 6000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Invoice Type", "Counter Party GSTIN / Name", "Invoice", "Supplier Document", "TAX Paid on receipt of advance/on account of time of supply");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 3 to 6 (two No./Date pairs) and 7 to 10 (IGST, CGST, SGST,
            // CESS).
            rtfFunc.DefineArray(ref TopLineDisplay, 3, 4, 5, 6, 7, 8, 9, 10);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 8500, 11000, 13500, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "No.", "Date", "No.", "Date", "IGST", "CGST", "SGST", "CESS");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 7 to 14, the Rate and Tax cells.
            rtfFunc.DefineArray(ref TopLineDisplay, 7, 8, 9, 10, 11, 12, 13, 14);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7250, 8500, 9750, 11000, 12250, 13500, 14750, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Straight labels z1 to z14, in the order funGenAtpd prints.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14);
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            // Rows from table 6 are added to the open table before EndTable.
            funGenAtpd(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint13(RTF mrtf, DataTable tbl)
        {
            // Section 13, notes to unregistered persons: title, three header rows and a numbered
            // row of 15 columns.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "13.", "\\B", "\\L", "\\B", "Details of Credit/Debit Notes to Un-Registered Tax Payers");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Eight heading cells; Differential Tax spans the four tax columns of the next row.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 6000, 7000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Month of Credit/ Debit", "Name of Recipient", "State", "Credit/debit note type", "Reason Code for issuing Debit/Credit Note", "Differential Value for which Dr./ Cr. note is issued", "Differential Tax", "GSTIN of ecommerce operator (if applicable)");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 7 to 10, the tax names. Cell 11 continues the e-commerce GSTIN
            // and cells 1 to 6 their headings.
            rtfFunc.DefineArray(ref TopLineDisplay, 7, 8, 9, 10);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 6000, 7000, 9000, 11000, 13000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "IGST", "CGST", "SGST", "CESS", "");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 7 to 14, the Rate and Amt cells.
            rtfFunc.DefineArray(ref TopLineDisplay, 7, 8, 9, 10, 11, 12, 13, 14 );
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Straight labels z1 to z15.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)"; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15);
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint13A(RTF mrtf, DataTable tbl)
        {
            // Section 13A, amended notes to unregistered persons, with 17 columns. Original month
            // and original recipient come before the columns of section 13.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "13A.", "\\B", "\\L", "\\B", "Amendment to Details of Credit/Debit Notes to Un-Registered Tax Payers");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Ten heading cells; Differential Tax again spans the tax columns below.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 8000, 9000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Original month of Credit/ Debit", "Original Name of Recipient", "Month of Credit/ Debit", "Name of Recipient", "State", "Credit/debit note type", "Reason Code for issuing Debit/Credit Note", "Differential Value for which Dr./ Cr. note is issued", "Differential Tax", "GSTIN of ecommerce operator (if applicable)");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 9 to 12, the four tax names.
            rtfFunc.DefineArray(ref TopLineDisplay, 9, 10, 11, 12);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000,8000, 9000,  10500,  12000,  13500, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "",  "","", "", "", "",  "",  "", "IGST", "CGST", "SGST", "CESS", "");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = false;
            // Top lines go on cells 9 to 16, the Rate and Amt cells.
            rtfFunc.DefineArray(ref TopLineDisplay, 9, 10, 11, 12, 13, 14, 15, 16 );
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000,8000, 9000,  9750,  10500,  11250, 12000, 12750, 13500, 14250, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "",  "", "", "",  "",  "", "",  "",  "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "Rate", "Amt", "");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Straight labels z1 to z17.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)"; z16 = "(16)"; z17 = "(17)"; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17);
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint13_part1(RTF mrtf, DataTable tbl)
        {
            // E-commerce supplies, part 1. The number cell is 700 wide here instead of 500 and
            // holds both the section number and the "Part 1-" label.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 700, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Four rows in one title table: section title, an empty row, the part title and the
            // figures note.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B",  "13.", "\\B", "\\L", "\\B", "Supplies made through e-commerce portals of other companies");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "Part 1-", "\\B", "\\L", "\\B", "Supplies made through e-commerce portals of other companies to Registered Taxable Persons");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Twelve heading cells. IGST, SGST and CGST each span a Rate and Amt pair below, and
            // this table lists SGST before CGST.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 10000, 12000, 14000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C",  "Invoice No.",  "Date",  "Merchant ID issued by ecommerce operator",  "GSTIN of ecommerce portal",  "Gross Value of supplies",  "Taxable value",  "Goods(G)/Services (S)",  "HSN/SAC",  "IGST",  "SGST",  "CGST",  "Place of Supply (State Code)");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 9 to 14, the three Rate/Amt pairs.
            rtfFunc.DefineArray(ref TopLineDisplay, 9, 10, 11, 12, 13, 14);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "",  "",  "Rate", "Amt.", "Rate", "Amt.",  "Rate", "Amt.", "");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Numbered row of 15 cells.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)"; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15);
            // Clearing and printing again gives one row of empty, left-aligned cells under the
            // numbers.
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint13_part2(RTF mrtf, DataTable tbl)
        {
            // E-commerce supplies, part 2, to unregistered persons, in eleven columns.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 700, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "Part 2-", "\\B", "\\L", "\\B", "Supplies made through e-commerce portals of other companies to Unregistered Persons");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Eight heading cells; IGST, CGST and SGST each span a Rate and Amt pair below.
            rtfFunc.DefineArray(ref colwidth, 500, 2500, 4500, 6500, 8500, 10600, 12700, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C",  "Sr No.", "Merchant ID issued by ecommerce operator",   "GSTIN of ecommerce portal",  "Place of Supply (State Code)",  "Taxable value", "IGST", "CGST", "SGST"); 
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 6 to 11, the Rate and Amt cells.
            rtfFunc.DefineArray(ref TopLineDisplay, 6, 7, 8, 9, 10, 11);
            rtfFunc.DefineArray(ref colwidth, 500, 2500, 4500, 6500, 8500, 9500, 10600, 11600, 12700, 13700, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "",  "",  "",  "",  "Rate", "Amt.", "Rate", "Amt.", "Rate", "Amt.");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Numbered row of 11 cells, followed by one empty row as in part 1.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint13_part2A(RTF mrtf, DataTable tbl)
        {
            // Part 2A, amended part 2 supplies. The title table has a 900 number cell and no
            // figures row.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 900, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "Part- 2A", "\\B", "\\L", "\\B", "Amendment to Supplies made through e-commerce portals of other companies to Unregistered Taxable Persons");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = false;
            // Nine heading cells: Sr No., Original Details, Revised Details, merchant ID, portal
            // GSTIN, taxable value and the three taxes.
            rtfFunc.DefineArray(ref colwidth, 500, 3000, 5500, 7500, 8500, 10000, 11650, 13300, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Sr No.", "Original Details", "Revised Details", "Merchant ID issued by ecommerce operator", "GSTIN of ecommerce portal", "Taxable value", "IGST", "CGST", "SGST");
            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = false; TopBorder = false;
            // Top lines go on cells 2 to 5 (tax period and place of supply, original and revised)
            // and 9 to 14 (Rate/Amt for IGST, CGST, SGST).
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 9, 10, 11, 12, 13, 14);
            rtfFunc.DefineArray(ref colwidth, 500, 1500, 3000, 4000, 5500, 7500, 8500, 10000, 10600, 11650, 12250, 13300, 13900, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "Tax period of supplies",  "Place of Supply (State Code)",  "Tax period of supplies",  "Place of Supply (State Code)", "", "", "",  "Rate", "Amt", "Rate", "Amt", "Rate", "Amt");

            mrtf.EndTable();

            LeftBorder = true; RightBorder = true; BottomBorder = true; TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)"; z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)"; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            // Fourteen labels, (1) to (14), one for each of the 14 cells.
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14);
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint14(RTF mrtf, DataTable tbl)
        {
            // Section 14, invoice series issued in the period: seven columns, with a header, a
            // numbered row and one empty row in a single bordered table.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "14.", "\\B", "\\L", "\\B", "Invoices issued during the tax period including invoices issued in case of inward supplies received from unregistered persons liable for reverse charge");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // All four borders are on; with no split headings, every row shares this table.
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = true;
            rtfFunc.DefineArray(ref colwidth, 1000, 4000,  6000, 8000, 10000, 12000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "S.No.", "Series number of invoices", "From", "To", "Total number of invoices", "Number of cancelled invoices", "Net Number of invoices issued");

            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            // Labels (1) to (7), then one row of empty cells after the buffers are cleared.
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
            z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintDeclaration(RTF mrtf, DataTable tbl)
        {
            // Underline text used when table 0's LegalName is empty; a non-empty LegalName
            // replaces it.
            string sName = "______________________";

            // Like PrintRTF, this reads Rows[0] of table 0 and throws if that table has no rows.
            if (data.Tables[0].Rows[0]["LegalName"].ToString() != "")
                sName = data.Tables[0].Rows[0]["LegalName"].ToString();

            // Place, date and the name above the signature stay empty, so those cells print blank.
            string DTWS = "";
            string PLWS = "";
            string ForWhom = "";

            // The declaration sentence is bold, 10 points and left aligned, followed by two
            // paragraph breaks before the signature table.
            fontsize = "10";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            mrtf.Alignment("L");
            // With LegalName X the sentence reads "I X hereby declare ..."; with an empty
            // LegalName it reads "I ______________________ hereby declare ...".
            TypeText = "I " + sName + " hereby declare that the information given in this statement is true, correct and complete in every respect. I further declare that I have the legal authority to submit this statement.";
            mrtf.TypeText(ref TypeText);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
           

            // Bold goes off again, and the signature table uses the 10-point size still set.
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            // Outer borders are off. Four cells per row: caption, value, an empty middle cell and
            // the right-hand text.
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 1000, 9000, 10500, 15000);
            // Cells 1 to 4 are listed in both arrays, which the signature table receives by
            // reference; they stay filled for any later AddTable on this instance.
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3, 4);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3, 4);
            // TopLineDisplay is set to 0 here as well.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // First row: "Place :", the empty place value, an empty middle cell and the empty
            // name.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Place :", "\\L", "\\B", PLWS, "", "\\L", "\\B", ForWhom);
            // A row of four empty cells between the place and date rows.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\L", "", "", "\\C", "");
            // Last row: "Date :", the empty date value, an empty cell, and the signature caption
            // in the right-hand cell.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Date :", "\\B", DTWS, "\\R", "", "\\C", "(Signature of Authorized Person)");

            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void funGenB2B(RTF mrtf)
        {
            // Starts from table 1's DefaultView, which is shared. Setting RowFilter here changes
            // that view for later users too, so each funGen method sets its own filter before
            // reading.
            DataView dv = data.Tables[1].DefaultView;
            // ISNULL maps a null nature to an empty string, so rows without a nature never match
            // b2b.
            dv.RowFilter = "isnull(nature,'')='b2b'";
            // Distinct ctin values among the b2b rows. The loop below runs once per recipient
            // GSTIN, so invoices print grouped by recipient.
            DataTable dtcol = dv.ToTable(true,"ctin");

            if (dtcol.Rows.Count > 0)
            {
                foreach (DataRow ctindr in dtcol.Rows)
                {
                    // Empty ctin values are skipped; a DBNull ctin also gives an empty string from
                    // ToString().
                    if (!string.IsNullOrEmpty(ctindr["ctin"].ToString()))
                    {
                        // New recipient: all buffers are cleared. z1 then holds the GSTIN for
                        // every row of this recipient, because the inner loops never clear it.
                        z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                        z1 = ctindr["ctin"].ToString();

                        // Single quotes are doubled to keep the value a valid RowFilter literal; a
                        // GSTIN A'B becomes 'A''B'.
                        dv.RowFilter = string.Format("ctin = '{0}'", ctindr["ctin"].ToString().Replace("'", "''"));

                        // If the filter matches nothing, a row with only the GSTIN is printed, so
                        // the recipient still appears.
                        if (dv.Count == 0)
                        {
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z20, z21, z14, z15, z16, z18, z19, z17);
                        }

                        // One pass per invoice of this recipient. Invoice-level cells are cleared
                        // first, and the item loop then adds the goods and tax cells.
                        for (int i = 0; i < dv.Count; i++)
                        {
                            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                            DataRowView dr = dv[i];
                            // Place of supply is the trimmed pos, or the trimmed state_cd when pos
                            // is empty. For example, pos "" and state_cd "29" give Pos "29".
                            string Pos = dr["pos"].ToString().Trim();
                            if (dr["pos"] == null || dr["pos"].ToString().Trim() == "")
                                Pos = dr["state_cd"].ToString().Trim();

                            // The e-commerce GSTIN goes to column 21 and stays on every item row
                            // of this invoice.
                            if (!string.IsNullOrEmpty(dr["etin"].ToString()))
                            {
                                z17 = dr["etin"].ToString();
                            }

                            // Invoice number, date and value fill columns 2 to 4, with the date
                            // passed through ValDate.
                            z2 = dr["inum"].ToString(); 
                            z3 = ValDate(dr["idt"]); 
                            z4 = dr["val"].ToString(); 
                            z14 = Pos; 
                            // Reverse charge becomes Yes or No through funRetYesNo (column 17), as
                            // does provisional assessment (column 18).
                            z15 = funRetYesNo(dr["rchrg"].ToString());

                            z16 = funRetYesNo(dr["pro_ass"].ToString());
                            // Order number and date (columns 19 and 20) are filled only when
                            // pro_ass is exactly "Y" after trimming.
                            if (dr["pro_ass"].ToString().Trim() == "Y")
                            {
                                z18 = dr["pro_ass_no"].ToString();
                                z19 = ValDate(dr["pro_ass_dt"]);
                            }

                            // Item lines of the invoice through the RelInvId relation;
                            // GetChildRows throws ArgumentException if the DataSet has no relation
                            // by that name.
                            DataRow[] drsgst = dr.Row.GetChildRows("RelInvId");
                            string tableName = "b2b";
                            // An invoice without item lines still gets one row, with the goods,
                            // tax and cess cells empty.
                            if (drsgst.Length == 0)
                            {
                                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z20, z21, z14, z15, z16, z18, z19, z17);
                            }

                            for (int j = 0; j < drsgst.Length; j++)
                            {
                                // Only item-level cells are cleared; z1 to z4 and z14 to z19
                                // repeat on every item row of the invoice.
                                z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = "";
                                DataRow drchild = drsgst[j];

                                // tableName is fixed at b2b, and both branches map ty the same
                                // way: G gives Goods, S gives Services, and any other value leaves
                                // the cell empty.
                                if (tableName == "exp" || tableName == "at")
                                {
                                    if (drchild["ty"].ToString() == "G") 
                                        z5 = "Goods"; 
                                    else if (drchild["ty"].ToString() == "S") 
                                        z5 = "Services";
                                }
                                else
                                {
                                    if (drchild["ty"].ToString() == "G") 
                                        z5 = "Goods"; 
                                    else if (drchild["ty"].ToString() == "S") 
                                        z5 = "Services";
                                }

                                // HSN/SAC and taxable value fill columns 6 and 7; the value goes
                                // through ConvertToNum before being printed.
                                z6 = drchild["hsn_sc"].ToString(); 
                                z7 = ConvertToNum(drchild["txval"]).ToString();

                                // When Pos differs from SupStateCode, the IGST rate and amount
                                // fill columns 8 and 9. For example, SupStateCode "27" with Pos
                                // "29" fills IGST and leaves CGST and SGST empty, while Pos "27"
                                // does the reverse.
                                if (Pos.Trim() != SupStateCode.Trim())
                                {
                                    z8 = ConvertToNum(drchild["irt"]).ToString();
                                    z9 = ConvertToNum(drchild["iamt"]).ToString();
                                }

                                // With tableName b2b this depends only on Pos matching
                                // SupStateCode, both trimmed as in the IGST test, so exactly one
                                // of the two tax blocks is filled.
                                if (tableName == "b2b" || tableName == "exp" || tableName == "at")
                                {
                                    if (Pos.Trim() == SupStateCode.Trim())
                                    {
                                        z10 = ConvertToNum(drchild["crt"]).ToString();
                                        z11 = ConvertToNum(drchild["camt"]).ToString();
                                        z12 = ConvertToNum(drchild["srt"]).ToString();
                                        z13 = ConvertToNum(drchild["samt"]).ToString();
                                    }                                    
                                }

                                // The cess pair (columns 14 and 15) is filled only when CessAmt
                                // converts to more than zero; a zero or negative amount leaves
                                // both cells blank.
                                if (ConvertToNum(drchild["CessAmt"]) > 0)
                                {
                                    z20 = ConvertToNum(drchild["CessRate"].ToString()).ToString();
                                    z21 = ConvertToNum(drchild["CessAmt"]).ToString();
                                }

                                // Same argument order as the numbered row in PrintPoint5; changing
                                // one without the other shifts the columns.
                                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z20, z21, z14, z15, z16, z18, z19, z17);
                            }
                        }                        
                    }
                }                
            }            
        }

        private void funGenB2BA(RTF mrtf)
        {
            // Amended invoices come from table 11's shared DefaultView, filtered to nature b2b as
            // in funGenB2B.
            DataView dv = data.Tables[11].DefaultView;
            dv.RowFilter = "isnull(nature,'')='b2b'";
            // Distinct recipient GSTINs among the amended b2b rows, one group each.
            DataTable dtcol = dv.ToTable(true, "ctin");

            if (dtcol.Rows.Count > 0)
            {
                foreach (DataRow ctindr in dtcol.Rows)
                {
                    if (!string.IsNullOrEmpty(ctindr["ctin"].ToString()))
                    {
                        z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = ""; z22 = ""; z23 = "";
                        // The recipient GSTIN goes to z3, the third column, between the original
                        // and revised invoice cells.
                        z3 = ctindr["ctin"].ToString();

                        // Quotes in the GSTIN are doubled for the filter literal.
                        dv.RowFilter = string.Format("ctin = '{0}'", ctindr["ctin"].ToString().Replace("'", "''"));

                        // If nothing matches, a row with only the GSTIN in column 3 is printed.
                        if (dv.Count == 0)
                        {
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z22, z23, z16, z17, z18, z20, z21, z19);
                        }

                        for (int i = 0; i < dv.Count; i++)
                        {
                            // Clears every buffer except z3, so the GSTIN repeats on each invoice
                            // row of the group.
                            z1 = ""; z2 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = ""; z22 = ""; z23 = "";
                            DataRowView dr = dv[i];

                            // The e-commerce GSTIN goes to z19, the last column (23).
                            if (!string.IsNullOrEmpty(dr["etin"].ToString()))
                            {
                                z19 = dr["etin"].ToString();
                            }

                            // Revised invoice number, date and value fill columns 4 to 6; the
                            // value passes through ConvertToNum here.
                            z4 = dr["inum"].ToString();
                            z5 = ValDate(dr["idt"]);
                            z6 = ConvertToNum(dr["val"]).ToString();
                            z16 = dr["pos"].ToString();
                            // Reverse charge as Yes or No goes to column 19.
                            z17 = funRetYesNo(dr["rchrg"].ToString());
                            // Original invoice number and date fill columns 1 and 2.
                            z1 = dr["orginum"].ToString();
                            z2 = ValDate(dr["orgidt"]);
                            // Provisional assessment goes to column 20, and when it is "Y" after
                            // trimming, the order number and date go to columns 21 and 22.
                            z18 = funRetYesNo(dr["pro_ass"].ToString());
                            if (dr["pro_ass"].ToString().Trim() == "Y")
                            {
                                z20 = dr["pro_ass_no"].ToString();
                                z21 = ValDate(dr["pro_ass_dt"]);
                            }

                            // Item lines through the RelInvIdA relation, which must exist in the
                            // DataSet.
                            DataRow[] drsgst = dr.Row.GetChildRows("RelInvIdA");
                            string tableName = "b2b";
                            // Pos is the stored pos, with no state_cd fallback. For example, "29"
                            // against SupStateCode "27" selects IGST.
                            string Pos = dr["pos"].ToString();
                            // An amended invoice without item lines still prints one row, with the
                            // goods, tax and cess cells empty.
                            if (drsgst.Length == 0)
                            {
                                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z22, z23, z16, z17, z18, z20, z21, z19);
                            }

                            for (int j = 0; j < drsgst.Length; j++)
                            {
                                // Clears columns 7 to 17 (item, taxes, cess) for each item line;
                                // original and revised invoice fields repeat.
                                z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z22 = ""; z23 = "";
                                DataRow drchild = drsgst[j];

                                // Both branches map ty identically: G to Goods, S to Services,
                                // anything else to an empty cell.
                                if (tableName == "exp" || tableName == "at")
                                {
                                    if (drchild["ty"].ToString() == "G")
                                        z7 = "Goods";
                                    else if (drchild["ty"].ToString() == "S")
                                        z7 = "Services";
                                }
                                else
                                {
                                    if (drchild["ty"].ToString() == "G")
                                        z7 = "Goods";
                                    else if (drchild["ty"].ToString() == "S")
                                        z7 = "Services";
                                }

                                z8 = drchild["hsn_sc"].ToString();
                                z9 = ConvertToNum(drchild["txval"]).ToString();

                                // IGST rate and amount (columns 10 and 11) are filled when Pos
                                // differs from the trimmed SupStateCode.
                                if (Pos != SupStateCode.Trim())
                                {
                                    z10 = ConvertToNum(drchild["irt"]).ToString();
                                    z11 = ConvertToNum(drchild["iamt"]).ToString();
                                }

                                if (tableName == "b2b" || tableName == "exp" || tableName == "at")
                                {
                                    // CGST and SGST (columns 12 to 15) are filled when the trimmed
                                    // Pos equals SupStateCode.
                                    if (Pos.Trim() == SupStateCode.Trim())
                                    {
                                        z12 = ConvertToNum(drchild["crt"]).ToString();
                                        z13 = ConvertToNum(drchild["camt"]).ToString();
                                        z14 = ConvertToNum(drchild["srt"]).ToString();
                                        z15 = ConvertToNum(drchild["samt"]).ToString();
                                    }
                                }

                                // Cess rate and amount go to z22 and z23 (columns 16 and 17) only
                                // when CessAmt is above zero.
                                if (ConvertToNum(drchild["CessAmt"]) > 0)
                                {
                                    z22 = ConvertToNum(drchild["CessRate"].ToString()).ToString();
                                    z23 = ConvertToNum(drchild["CessAmt"]).ToString();
                                }

                                // Same order as the numbered row of PrintPoint5A.
                                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z22, z23, z16, z17, z18, z20, z21, z19);
                            }
                        }
                    }
                }
            }
        }

        private void funGenB2CL(RTF mrtf)
        {
            // B2C large invoices come from table 1's shared DefaultView.
            DataView dv = data.Tables[1].DefaultView;
            string RegPosStateCode = data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            dv.RowFilter = "isnull(nature,'')='b2cl'";
            // Distinct state codes among the b2cl rows; invoices print grouped by state.
            DataTable dtcol = dv.ToTable(true, "state_cd");

            if (dtcol.Rows.Count > 0)
            {
                foreach (DataRow ctindr in dtcol.Rows)
                {
                    // All buffers are cleared per state; z1 then keeps the state code for every
                    // row of the group.
                    z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                    z1 = ctindr["state_cd"].ToString();

                    // The filter repeats the b2cl condition together with the state code, so only
                    // b2cl invoices of that state are listed; quotes in the value are doubled.
                    dv.RowFilter = string.Format("isnull(nature,'')='b2cl' and state_cd = '{0}'", ctindr["state_cd"].ToString().Replace("'", "''"));

                    // Runs when no row matches, for example when the state code is DBNull: its
                    // ToString() is empty, and an = '' filter does not match a null column. The
                    // row printed then holds only the empty state cell.
                    if (dv.Count == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z13, z14, z11, z12, z15, z16, z17);
                    }

                    for (int i = 0; i < dv.Count; i++)
                    {
                        // Clears everything but z1 for each invoice.
                        z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                        DataRowView dr = dv[i];

                        // The e-commerce GSTIN goes to z17, column 17, and repeats on every item
                        // row of the invoice.
                        if (!string.IsNullOrEmpty(dr["etin"].ToString()))
                        {
                            z17 = dr["etin"].ToString();
                        }

                        // Recipient name, invoice number, date and value fill columns 2 to 5.
                        z2 = dr["cname"].ToString();
                        z3 = dr["inum"].ToString();
                        z4 = ValDate(dr["idt"]);
                        z5 = dr["val"].ToString();
                        // Place of supply goes to z11, which prints in column 13.
                        z11 = dr["pos"].ToString();

                        // Provisional assessment as Yes or No goes to z12 (column 14). Only an
                        // exact "Y" after trimming adds the order number and date in columns 15
                        // and 16.
                        z12 = funRetYesNo(dr["pro_ass"].ToString());
                        if (dr["pro_ass"].ToString().Trim() == "Y")
                        {
                            z15 = dr["pro_ass_no"].ToString();
                            z16 = ValDate(dr["pro_ass_dt"]);
                        }


                        // Item lines through RelInvId, the same relation section 5 uses on table
                        // 1.
                        DataRow[] drsgst = dr.Row.GetChildRows("RelInvId");
                        string tableName = "b2cl";
                        // Pos is pos as stored, untrimmed. Section 6 has no CGST or SGST columns,
                        // so the comparison below only decides whether the IGST cells are filled.
                        string Pos = dr["pos"].ToString();
                        // An invoice without item lines prints one row with empty item and tax
                        // cells.
                        if (drsgst.Length == 0)
                        {
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z13, z14, z11, z12, z15, z16, z17);
                        }

                        for (int j = 0; j < drsgst.Length; j++)
                        {
                            // Clears the item cells: type, HSN/SAC, taxable value, IGST pair and
                            // cess pair.
                            z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z13 = ""; z14 = "";
                            DataRow drchild = drsgst[j];

                            if (tableName == "exp" || tableName == "at")
                            {
                                if (drchild["ty"].ToString() == "G")
                                    z6 = "Goods";
                                else if (drchild["ty"].ToString() == "S")
                                    z6 = "Services";
                            }
                            else
                            {
                                if (drchild["ty"].ToString() == "G")
                                    z6 = "Goods";
                                else if (drchild["ty"].ToString() == "S")
                                    z6 = "Services";
                            }

                            z7 = drchild["hsn_sc"].ToString();
                            z8 = ConvertToNum(drchild["txval"]).ToString();

                            // Example: Pos "29" against SupStateCode "27" fills IGST, while Pos
                            // "27" leaves the IGST cells blank.
                            if (Pos != SupStateCode.Trim())
                            {
                                z9 = ConvertToNum(drchild["irt"]).ToString();
                                z10 = ConvertToNum(drchild["iamt"]).ToString();
                            }

                            // The cess pair goes to z13 and z14, columns 11 and 12, only when
                            // CessAmt is above zero.
                            if (ConvertToNum(drchild["CessAmt"]) > 0)
                            {
                                z13 = ConvertToNum(drchild["CessRate"].ToString()).ToString();
                                z14 = ConvertToNum(drchild["CessAmt"]).ToString();
                            }

                            // Same order as the numbered row in PrintPoint6.
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z13, z14, z11, z12, z15, z16, z17);
                        }
                    }
                }
            }
        }

        private void funGenB2CLA(RTF mrtf)
        {
            // Amended B2C large invoices come from table 11's DefaultView.
            DataView dv = data.Tables[11].DefaultView;
            string RegPosStateCode = data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            dv.RowFilter = "isnull(nature,'')='b2cl'";
            // Distinct state codes among the amended b2cl rows, one group each.
            DataTable dtcol = dv.ToTable(true, "state_cd");

            if (dtcol.Rows.Count > 0)
            {
                foreach (DataRow ctindr in dtcol.Rows)
                {
                    z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                    // The state code goes to z3, column 3, after the original invoice number and
                    // date.
                    z3 = ctindr["state_cd"].ToString();
                    // Filter on nature b2cl and the state code, quotes doubled.
                    dv.RowFilter = string.Format("isnull(nature,'')='b2cl' and state_cd = '{0}'", ctindr["state_cd"].ToString().Replace("'", "''"));

                    // With no match, for example a DBNull state code, a row holding only z3 is
                    // printed.
                    if (dv.Count == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z14, z15, z12, z13, z16, z17, z18);
                    }

                    for (int i = 0; i < dv.Count; i++)
                    {
                        // Clears every buffer except z3, so the state code repeats on each row of
                        // the group.
                        z1 = ""; z2 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                        DataRowView dr = dv[i];

                        // The e-commerce GSTIN goes to z18, the last column.
                        if (!string.IsNullOrEmpty(dr["etin"].ToString()))
                        {
                            z18 = dr["etin"].ToString();
                        }

                        // Name, revised invoice number and date fill columns 4 to 6.
                        z4 = dr["cname"].ToString();
                        z5 = dr["inum"].ToString();
                        z6 = ValDate(dr["idt"]);
                        // Place of supply goes to z12 (column 14), provisional assessment to z13
                        // (column 15), and on "Y" the order goes to columns 16 and 17.
                        z12 = dr["pos"].ToString();

                        z13 = funRetYesNo(dr["pro_ass"].ToString());
                        if (dr["pro_ass"].ToString().Trim() == "Y")
                        {
                            z16 = dr["pro_ass_no"].ToString();
                            z17 = ValDate(dr["pro_ass_dt"]);
                        }

                        // Original invoice number and date fill columns 1 and 2.
                        z1 = dr["orginum"].ToString();
                        z2 = dr["orgidt"].ToString();

                        // Item lines through RelInvIdA, as for amended B2B invoices.
                        DataRow[] drsgst = dr.Row.GetChildRows("RelInvIdA");
                        string tableName = "b2cl";
                        // Pos as stored, used only for the IGST decision.
                        string Pos = dr["pos"].ToString();
                        // No item lines: one row with the invoice fields and empty item cells.
                        if (drsgst.Length == 0)
                        {
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z14, z15, z12, z13, z16, z17, z18);
                        }

                        for (int j = 0; j < drsgst.Length; j++)
                        {
                            // Item and tax cells (columns 7 to 13) are cleared for each item line.
                            z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z14 = ""; z15 = "";
                            DataRow drchild = drsgst[j];

                            if (tableName == "exp" || tableName == "at")
                            {
                                if (drchild["ty"].ToString() == "G")
                                    z7 = "Goods";
                                else if (drchild["ty"].ToString() == "S")
                                    z7 = "Services";
                            }
                            else
                            {
                                if (drchild["ty"].ToString() == "G")
                                    z7 = "Goods";
                                else if (drchild["ty"].ToString() == "S")
                                    z7 = "Services";
                            }

                            z8 = drchild["hsn_sc"].ToString();
                            z9 = ConvertToNum(drchild["txval"]).ToString();

                            // IGST (columns 10 and 11) is filled when Pos differs from the trimmed
                            // SupStateCode.
                            if (Pos != SupStateCode.Trim())
                            {
                                z10 = ConvertToNum(drchild["irt"]).ToString();
                                z11 = ConvertToNum(drchild["iamt"]).ToString();
                            }

                            // Cess goes to z14 and z15, columns 12 and 13, only when CessAmt is
                            // above zero.
                            if (ConvertToNum(drchild["CessAmt"]) > 0)
                            {
                                z14 = ConvertToNum(drchild["CessRate"].ToString()).ToString();
                                z15 = ConvertToNum(drchild["CessAmt"]).ToString();
                            }

                            // Same order as the numbered row in PrintPoint6A.
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z14, z15, z12, z13, z16, z17, z18);

                        }
                    }
                }
            }
        }

        private void funGenB2CS(RTF mrtf)
        {
            // B2C small records come from table 1's shared DefaultView.
            DataView dv = data.Tables[1].DefaultView;
            string RegPosStateCode = data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            // Every b2cs row is read in view order without grouping.
            dv.RowFilter = "isnull(nature,'')='b2cs'";

            // With no b2cs rows the section keeps only its header and numbered rows.
            if (dv.Count > 0)
            {
                for (int i = 0; i < dv.Count; i++)
                {
                    z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                    DataRowView dr = dv[i];

                    // Each item line under RelInvId becomes one printed row; a record without item
                    // lines prints nothing.
                    DataRow[] drsgst = dr.Row.GetChildRows("RelInvId");

                    for (int j = 0; j < drsgst.Length; j++)
                    {
                        // All buffers are cleared per item line, and the record fields are copied
                        // again each time.
                        z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                        DataRow drchild = drsgst[j];

                        // The e-commerce GSTIN goes to column 16.
                        if (dr["etin"].ToString() != "")
                        {
                            z16 = dr["etin"].ToString();
                        }

                        // The record's state code fills column 3 and decides the tax block below.
                        z3 = dr["state_cd"].ToString();

                        // ty G gives Goods and S gives Services; other values leave column 1
                        // empty.
                        if (drchild["ty"].ToString() == "G")
                            z1 = "Goods";
                        else if (drchild["ty"].ToString() == "S")
                            z1 = "Services";

                        // HSN/SAC and taxable value fill columns 2 and 4.
                        z2 = drchild["hsn_sc"].ToString();
                        z4 = ConvertToNum(drchild["txval"]).ToString();

                        // Untrimmed state_cd against the trimmed SupStateCode. For example, with
                        // SupStateCode "27", state "29" fills IGST (columns 5 and 6) and state
                        // "27" fills CGST and SGST (columns 7 to 10).
                        if (dr["state_cd"].ToString() != SupStateCode.Trim())
                        {
                            z5 = ConvertToNum(drchild["irt"]).ToString();
                            z6 = ConvertToNum(drchild["iamt"]).ToString();
                        }

                        if (dr["state_cd"].ToString() == SupStateCode.Trim())
                        {
                            z7 = ConvertToNum(drchild["crt"]).ToString();
                            z8 = ConvertToNum(drchild["camt"]).ToString();
                            z9 = ConvertToNum(drchild["srt"]).ToString();
                            z10 = ConvertToNum(drchild["samt"]).ToString();
                        }

                        // Cess goes to z12 and z13, columns 11 and 12, only when CessAmt is above
                        // zero.
                        if (ConvertToNum(drchild["CessAmt"]) > 0)
                        {
                            z12 = ConvertToNum(drchild["CessRate"]).ToString();
                            z13 = ConvertToNum(drchild["CessAmt"]).ToString();
                        }


                        // Provisional assessment goes to column 13, and the order number and date
                        // go to columns 14 and 15 only when pro_ass is exactly "Y", with no
                        // trimming here.
                        z11 = funRetYesNo(dr["pro_ass"].ToString());
                        if (dr["pro_ass"].ToString() == "Y")
                        {
                            z14 = dr["pro_ass_no"].ToString();
                            z15 = ValDate(dr["pro_ass_dt"]);
                        }

                        // Same order as the numbered row in PrintPoint7.
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z12, z13, z11, z14, z15, z16);

                    }
                }
            }
        }

        /// <summary>
        /// Section 7A reads the b2cs rows of table 11 and follows the "RelInvIdA" relation. Original
        /// details columns 1 to 4 are never filled.
        /// </summary>
        private void funGenB2CSA(RTF mrtf)
        {
            // Amended B2C small records come from table 11's DefaultView.
            DataView dv = data.Tables[11].DefaultView;
            string RegPosStateCode = data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            // All b2cs rows, in view order, without grouping.
            dv.RowFilter = "isnull(nature,'')='b2cs'";

            if (dv.Count > 0)
            {
                for (int i = 0; i < dv.Count; i++)
                {
                    z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                    DataRowView dr = dv[i];

                    // Each item line under RelInvIdA becomes one row; a record without item lines
                    // prints nothing.
                    DataRow[] drsgst = dr.Row.GetChildRows("RelInvIdA");

                    for (int j = 0; j < drsgst.Length; j++)
                    {
                        // Every buffer is cleared per item line.
                        z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                        DataRow drchild = drsgst[j];

                        // The e-commerce GSTIN goes to z20, the last column.
                        if (dr["etin"].ToString() != "")
                        {
                            z20 = dr["etin"].ToString();
                        }

                        // The revised state code goes to column 7 and also selects the tax block.
                        z7 = dr["state_cd"].ToString();

                        // Revised goods or services and HSN/SAC fill columns 5 and 6.
                        if (drchild["ty"].ToString() == "G")
                            z5 = "Goods";
                        else if (drchild["ty"].ToString() == "S")
                            z5 = "Services";

                        z6 = drchild["hsn_sc"].ToString();
                        // Taxable value fills column 8.
                        z8 = ConvertToNum(drchild["txval"]).ToString();

                        // Example: with SupStateCode "27", state "29" fills IGST in columns 9 and
                        // 10, and state "27" fills CGST and SGST in columns 11 to 14.
                        if (dr["state_cd"].ToString() != SupStateCode.Trim())
                        {
                            z9 = ConvertToNum(drchild["irt"]).ToString();
                            z10 = ConvertToNum(drchild["iamt"]).ToString();
                        }

                        if (dr["state_cd"].ToString() == SupStateCode.Trim())
                        {
                            z11 = ConvertToNum(drchild["crt"]).ToString();
                            z12 = ConvertToNum(drchild["camt"]).ToString();
                            z13 = ConvertToNum(drchild["srt"]).ToString();
                            z14 = ConvertToNum(drchild["samt"]).ToString();
                        }

                        // Cess goes to z16 and z17, columns 15 and 16, when CessAmt is above zero.
                        if (ConvertToNum(drchild["CessAmt"]) > 0)
                        {
                            z16 = ConvertToNum(drchild["CessRate"]).ToString();
                            z17 = ConvertToNum(drchild["CessAmt"]).ToString();
                        }


                        // Provisional assessment goes to column 17, and on an exact "Y" the order
                        // goes to columns 18 and 19.
                        z15 = funRetYesNo(dr["pro_ass"].ToString());
                        if (dr["pro_ass"].ToString() == "Y")
                        {
                            z18 = dr["pro_ass_no"].ToString();
                            z19 = ValDate(dr["pro_ass_dt"]);
                        }

                        // Same order as the numbered row in PrintPoint7A.
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z16, z17, z15, z18, z19, z20);

                    }
                }
            }
        }

        private void funGenCDNR(RTF mrtf)
        {
            // Credit and debit notes come from table 8.
            DataTable dt = data.Tables[8];

            if (dt.Rows.Count > 0)
            {
                DataView dvDate = dt.DefaultView;
                // The DefaultView is shared and keeps the filter from its last use, including the
                // per-GSTIN filter this method leaves set. Clearing it first makes the distinct
                // list cover all of table 8.
                dvDate.RowFilter = "";
                // Distinct recipient GSTINs (cgstin), one group each.
                DataTable dtcol = dvDate.ToTable(true,"cgstin");

                foreach (DataRow ctindr in dtcol.Rows)
                {
                    z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                    // z1 keeps the GSTIN for every row of the group.
                    z1 = ctindr["cgstin"].ToString();

                    // Quotes in the GSTIN are doubled for the filter literal.
                    dvDate.RowFilter = string.Format("cgstin = '{0}'", ctindr["cgstin"].ToString().Replace("'", "''"));

                    // Runs when no note matches, for example a DBNull cgstin, whose ToString() is
                    // empty and which an = '' filter does not match. The row printed then holds
                    // only z1.
                    if (dvDate.Count == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z15, z5, z6, z7, z8, z9, z10, z11, z12, z13, z16, z17, z14, z18);
                    }

                    // For each note, each child row under RelInvIdcdnr becomes one printed row; a
                    // note with no child rows prints nothing.
                    for (int i = 0; i < dvDate.Count; i++)
                    {
                        DataRowView dt1 = dvDate[i];
                        DataRow[] drsgstt1 = dt1.Row.GetChildRows("RelInvIdcdnr");
                        for (int j = 0; j < drsgstt1.Length; j++)
                        {
                            // Everything but z1 is cleared per child row.
                            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                            DataRow drchild = drsgstt1[j];

                            // Note type, number and date fill columns 2 to 4, and the reason code
                            // (z15) fills column 5.
                            z2 = dt1["ntty"].ToString(); 
                            z3 = dt1["nt_num"].ToString(); 
                            z4 = ValDate(dt1["nt_dt"]); 
                            z15 = dt1["rsn"].ToString(); 
                            // The original invoice number and date come from the child row,
                            // columns 6 and 7.
                            z5 = drchild["inum"].ToString(); 
                            z6 = ValDate(drchild["idt"]); 
                            // Reverse charge as Yes or No goes to column 17; the differential
                            // value, from the note itself, goes to column 8.
                            z14 = funRetYesNo(dt1["rchrg"].ToString());  
                            z7 = ConvertToNum(dt1["val"]).ToString(); 

                            // The note's trimmed pos against SupStateCode selects IGST (columns 9
                            // and 10) or CGST and SGST (columns 11 to 14), never both.
                            if (dt1["pos"].ToString().Trim() != SupStateCode.Trim())
                            {
                                z8 = ConvertToNum(drchild["irt"]).ToString();
                                z9 = ConvertToNum(drchild["iamt"]).ToString();
                            }

                            if (dt1["pos"].ToString().Trim() == SupStateCode.Trim())
                            {
                                z10 = ConvertToNum(drchild["crt"]).ToString();
                                z11 = ConvertToNum(drchild["camt"]).ToString();
                                z12 = ConvertToNum(drchild["srt"]).ToString();
                                z13 = ConvertToNum(drchild["samt"]).ToString();
                            }

                            // Cess rate and amount come from csrt and csamt and are written on
                            // every row, with no greater-than-zero test, so zero cess values are
                            // printed too.
                            z16 = ConvertToNum(drchild["csrt"]).ToString();                            
                            z17 = ConvertToNum(drchild["csamt"]).ToString();

                            // The e-commerce GSTIN goes to the last column.
                            if (!string.IsNullOrEmpty(dt1["etin"].ToString()))
                            {
                                z18 = dt1["etin"].ToString();
                            }

                            // Same order as the numbered row in PrintPoint8.
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z15, z5, z6, z7, z8, z9, z10, z11, z12, z13, z16, z17, z14, z18);
                        }
                    }

                }                    
            }
        }

        private void funGenCDNRA(RTF mrtf)
        {
            // Amended notes come from table 17.
            DataTable dt = data.Tables[17];

            if (dt.Rows.Count > 0)
            {
                DataView dvDate = dt.DefaultView;
                // Clears the shared view's filter so the distinct list covers all of table 17.
                dvDate.RowFilter = "";
                DataTable dtcol = dvDate.ToTable(true, "cgstin");

                foreach (DataRow ctindr in dtcol.Rows)
                {
                    z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                    // The GSTIN is kept in z1 for each row of the group.
                    z1 = ctindr["cgstin"].ToString();

                    // Per-GSTIN filter with quotes doubled.
                    dvDate.RowFilter = string.Format("cgstin = '{0}'", ctindr["cgstin"].ToString().Replace("'", "''"));

                    if (dvDate.Count == 0)
                    {
                        // No match (for example a DBNull cgstin) prints a row holding only z1.
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z17, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z18, z19, z16, z20);
                    }

                    for (int i = 0; i < dvDate.Count; i++)
                    {
                        DataRowView dt1 = dvDate[i];
                        // One printed row per child row under RelInvIdcdnrA; notes without child
                        // rows print nothing.
                        DataRow[] drsgstt1 = dt1.Row.GetChildRows("RelInvIdcdnrA");
                        for (int j = 0; j < drsgstt1.Length; j++)
                        {
                            // Everything but z1 is cleared per child row.
                            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                            DataRow drchild = drsgstt1[j];

                            z2 = dt1["ntty"].ToString();
                            // z17 holds the reason code, printed in column 3.
                            z17 = dt1["rsn"].ToString();
                            // The original note number and date fill columns 4 and 5, the revised
                            // note columns 6 and 7.
                            z3 = dt1["org_nt_num"].ToString();
                            z4 = ValDate(dt1["org_nt_dt"]);
                            z5 = dt1["nt_num"].ToString();
                            z6 = ValDate(dt1["nt_dt"]);
                            // The original invoice number and date come from the child row,
                            // columns 8 and 9.
                            z7 = drchild["inum"].ToString();
                            z8 = ValDate(drchild["idt"]);
                            // Reverse charge goes to column 19 and the differential value to
                            // column 10.
                            z16 = funRetYesNo(dt1["rchrg"].ToString());
                            z9 = ConvertToNum(dt1["val"]).ToString();

                            // The trimmed pos selects IGST (columns 11 and 12) or CGST and SGST
                            // (columns 13 to 16).
                            if (dt1["pos"].ToString().Trim() != SupStateCode.Trim())
                            {
                                z10 = ConvertToNum(drchild["irt"]).ToString();
                                z11 = ConvertToNum(drchild["iamt"]).ToString();
                            }

                            if (dt1["pos"].ToString().Trim() == SupStateCode.Trim())
                            {
                                z12 = ConvertToNum(drchild["crt"]).ToString();
                                z13 = ConvertToNum(drchild["camt"]).ToString();
                                z14 = ConvertToNum(drchild["srt"]).ToString();
                                z15 = ConvertToNum(drchild["samt"]).ToString();
                            }

                            // Here cess uses CessRate and CessAmt, in columns 17 and 18, and is
                            // printed only when CessAmt is above zero.
                            if (ConvertToNum(drchild["CessAmt"]) > 0)
                            {
                                z18 = ConvertToNum(drchild["CessRate"]).ToString();
                                z19 = ConvertToNum(drchild["CessAmt"]).ToString();
                            }

                            // The e-commerce GSTIN goes to z20, the last column.
                            if (!string.IsNullOrEmpty(dt1["etin"].ToString()))
                            {
                                z20 = dt1["etin"].ToString();
                            }

                            // Same order as the numbered row in PrintPoint8A.
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z17, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z18, z19, z16, z20);
                        }
                    }

                }
            }
        }

        private void funGenNIL(RTF mrtf)
        {
            // Nil, exempted and non-GST totals come from table 3.
            DataTable dt = data.Tables[3];

            if (dt.Rows.Count > 0)
            {
                DataView dvDate = dt.DefaultView;
                // Walks table 3's default view with no filter set. No method in this class filters
                // table 3, so every row is listed in view order.
                for (int i = 0; i < dvDate.Count; i++)
                {
                    // Column 2 reads "Goods" on every row; z1 and z3 to z5 are cleared for each
                    // row.
                    z2 = "Goods";
                    z1 = ""; z3 = ""; z4 = ""; z5 = ""; 

                    DataRowView dv = dvDate[i];

                    // Supply type codes map to labels: INTRB2B and INTRB2C are inter-state to a
                    // registered person or a consumer, and INTRAB2B and INTRAB2C the intra-state
                    // forms. Any other code leaves column 1 empty.
                    if (dv["sply_ty"].ToString() == "INTRB2B")
                    {
                        z1 = "Interstate supplies to registered person";
                    }
                    else if (dv["sply_ty"].ToString() == "INTRB2C")
                    {
                        z1 = "Interstate supplies to consumer";
                    }
                    else if (dv["sply_ty"].ToString() == "INTRAB2B")
                    {
                        z1 = "Intrastate supplies to registered person";
                    }
                    else if (dv["sply_ty"].ToString() == "INTRAB2C")
                    {
                        z1 = "Intrastate supplies to consumer";
                    }

                    // Nil-rated, exempted and non-GST amounts fill columns 3, 4 and 5 after
                    // ConvertToNum.
                    z4 = Convert.ToString(ConvertToNum(dv["expt_amt"]));
                    z3 = Convert.ToString(ConvertToNum(dv["nil_amt"]));
                    z5 = Convert.ToString(ConvertToNum(dv["ngsup_amt"]));
                    // Rows are left aligned, unlike the centred numbered row above them.
                    rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5);
                }
            }
        }

        private void funGenEXP(RTF mrtf)
        {
            // Exports come from table 1's shared DefaultView.
            DataView dv = data.Tables[1].DefaultView;

            dv.RowFilter = "isnull(nature,'')='exp'";
            // Distinct export types among the exp rows; each type forms one group with its own
            // description.
            DataTable dtcol = dv.ToTable(true, "ex_tp");

            if (dtcol.Rows.Count > 0)
            {
                foreach (DataRow dr in dtcol.Rows)
                {
                    // All buffers, z0 included, are cleared per export type.
                    z0 = ""; z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";

                    // Export type to description: 01 gives "With payment of GST", 02 "Without
                    // payment of GST", and any other value, including an empty one, the deemed
                    // exports text. z0 is not cleared in the loops below, so every row of the
                    // group repeats it.
                    if (dr["ex_tp"].ToString().Trim() == "01")
                        z0 = "With payment of GST";
                    else if (dr["ex_tp"].ToString().Trim() == "02")
                        z0 = "Without payment of GST";
                    else
                        z0 = "Deemed Exports with payment of duty";

                    // Keeps the exp condition while narrowing to one export type; quotes in the
                    // value are doubled.
                    dv.RowFilter = string.Format("isnull(nature,'')='exp' and ex_tp = '{0}'", dr["ex_tp"].ToString().Replace("'", "''"));

                    // Reached for example when ex_tp is DBNull, since an = '' filter does not
                    // match null; a row with only the description is then printed.
                    if (dv.Count == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z0, z1, z2, z3, z4, z5, z6, z7, z8, z16, z9, z10, z11, z12, z13, z14, z17, z18, z15, z19, z20);
                    }

                    for (int i = 0; i < dv.Count; i++)
                    {
                        // Everything but z0 is cleared for each invoice.
                        z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                        DataRowView dv1 = dv[i];
                        
                        // Invoice number, date and value fill columns 2 to 4, and the shipping
                        // bill number and date fill columns 8 and 9.
                        z1 = dv1["inum"].ToString();
                        z2 = ValDate(dv1["idt"]);
                        z3 = ConvertToNum(dv1["val"]).ToString();
                        z7 = dv1["sbnum"].ToString();
                        z8 = ValDate(dv1["sbdt"]);


                        // Provisional assessment goes to z15 (column 19), and the order goes to
                        // columns 20 and 21 on an exact "Y".
                        z15 = funRetYesNo(dv1["pro_ass"].ToString());
                        if (dv1["pro_ass"].ToString() == "Y")
                        {
                            z19 = dv1["pro_ass_no"].ToString();
                            z20 = ValDate(dv1["pro_ass_dt"]);
                        }
                        

                        // Item lines through RelInvId.
                        DataRow[] drsgst = dv1.Row.GetChildRows("RelInvId");
                        string tableName = "exp";
                        // Pos is empty, so the IGST test passes whenever SupStateCode is not
                        // empty, and the CGST/SGST test only when it is. For a normal 15-character
                        // GSTIN, export rows get IGST cells and blank CGST and SGST.
                        string Pos = "";

                        // An export invoice without item lines prints one row with empty item and
                        // tax cells.
                        if (drsgst.Length == 0)
                        {
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z0, z1, z2, z3, z4, z5, z6, z7, z8, z16, z9, z10, z11, z12, z13, z14, z17, z18, z15, z19, z20);
                        }

                        for (int j = 0; j < drsgst.Length; j++)
                        {
                            // Item-level cells are cleared. Description, invoice, shipping bill,
                            // provisional assessment and order fields stay for each item row.
                            z4 = ""; z5 = ""; z6 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z17 = ""; z18 = "";
                            DataRow drchild = drsgst[j];

                            // Goods or services, from ty G or S, goes to column 5.
                            if (tableName == "exp" || tableName == "at")
                            {
                                if (drchild["ty"].ToString() == "G")
                                    z4 = "Goods";
                                else if (drchild["ty"].ToString() == "S")
                                    z4 = "Services";
                            }
                            else
                            {
                                if (drchild["ty"].ToString() == "G")
                                    z4 = "Goods";
                                else if (drchild["ty"].ToString() == "S")
                                    z4 = "Services";
                            }

                            // HSN/SAC and taxable value fill columns 6 and 7.
                            z5 = drchild["hsn_sc"].ToString();
                            z6 = ConvertToNum(drchild["txval"]).ToString();

                            // Example: SupStateCode "27" against the empty Pos fills IGST in
                            // columns 11 and 12.
                            if (Pos.Trim() != SupStateCode.Trim())
                            {
                                z9 = ConvertToNum(drchild["irt"]).ToString();
                                z10 = ConvertToNum(drchild["iamt"]).ToString();
                            }

                            if (tableName == "b2b" || tableName == "exp" || tableName == "at")
                            {
                                if (Pos.Trim() == SupStateCode.Trim())
                                {
                                    z11 = ConvertToNum(drchild["crt"]).ToString();
                                    z12 = ConvertToNum(drchild["camt"]).ToString();
                                    z13 = ConvertToNum(drchild["srt"]).ToString();
                                    z14 = ConvertToNum(drchild["samt"]).ToString();
                                }
                            }

                            // Cess goes to z17 and z18, columns 17 and 18, only when CessAmt is
                            // above zero.
                            if (ConvertToNum(drchild["CessAmt"]) > 0)
                            {
                                z17 = ConvertToNum(drchild["CessRate"].ToString()).ToString();
                                z18 = ConvertToNum(drchild["CessAmt"]).ToString();
                            }

                            // Same order as the numbered row in PrintPoint10.
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z0, z1, z2, z3, z4, z5, z6, z7, z8, z16, z9, z10, z11, z12, z13, z14, z17, z18, z15, z19, z20);
                        }
                    }
                }
            }
        }

        private void funGenEXPA(RTF mrtf)
        {
            // Amended exports come from table 11's DefaultView.
            DataView dv = data.Tables[11].DefaultView;

            dv.RowFilter = "isnull(nature,'')='exp'";
            // Distinct export types among the amended exp rows.
            DataTable dtcol = dv.ToTable(true, "ex_tp");

            if (dtcol.Rows.Count > 0)
            {
                foreach (DataRow dr in dtcol.Rows)
                {
                    // All buffers are cleared per export type before the description is chosen.
                    z0 = ""; z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";

                    // Same mapping as funGenEXP: 01 and 02 have their own texts, and every other
                    // value gives the deemed exports text.
                    if (dr["ex_tp"].ToString().Trim() == "01")
                        z0 = "With payment of GST";
                    else if (dr["ex_tp"].ToString().Trim() == "02")
                        z0 = "Without payment of GST";
                    else
                        z0 = "Deemed Exports with payment of duty";

                    // Filter on exp and the export type, quotes doubled.
                    dv.RowFilter = string.Format("isnull(nature,'')='exp' and ex_tp = '{0}'", dr["ex_tp"].ToString().Replace("'", "''"));

                    // No match, for example a DBNull ex_tp, prints a row with only the
                    // description.
                    if (dv.Count == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z0, z1, z2, z3, z4, z5, z6, z7, z8, z9, z17, z10, z11, z12, z13, z14, z15, z18, z19, z16, z20, z21);
                    }

                    for (int i = 0; i < dv.Count; i++)
                    {
                        // Everything but z0 is cleared per invoice.
                        z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                        DataRowView dv1 = dv[i];
                        // Revised invoice number and date fill columns 4 and 5, and the shipping
                        // bill columns 9 and 10.
                        z3 = dv1["inum"].ToString();
                        z4 = ValDate(dv1["idt"]);                        
                        z8 = dv1["sbnum"].ToString();
                        z9 = ValDate(dv1["sbdt"]);

                        // Provisional assessment goes to column 20, and the order goes to columns
                        // 21 and 22 on an exact "Y".
                        z16 = funRetYesNo(dv1["pro_ass"].ToString());
                        if (dv1["pro_ass"].ToString() == "Y")
                        {
                            z20 = dv1["pro_ass_no"].ToString();
                            z21 = ValDate(dv1["pro_ass_dt"]);
                        }
                        

                        // Original invoice number and date fill columns 2 and 3.
                        z1 = dv1["orginum"].ToString();
                        z2 = ValDate(dv1["orgidt"]);

                        // Item lines through RelInvIdA.
                        DataRow[] drsgst = dv1.Row.GetChildRows("RelInvIdA");
                        string tableName = "exp";
                        // Empty Pos: with a non-empty SupStateCode, only the IGST cells (columns
                        // 12 and 13) are filled.
                        string Pos = "";

                        // An amended export without item lines prints one row with empty item and
                        // tax cells.
                        if (drsgst.Length == 0)
                        {
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z0, z1, z2, z3, z4, z5, z6, z7, z8, z9, z17, z10, z11, z12, z13, z14, z15, z18, z19, z16, z20, z21);
                        }

                        for (int j = 0; j < drsgst.Length; j++)
                        {
                            // Item and tax cells are cleared for each item line.
                            z5 = ""; z6 = ""; z7 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z18 = ""; z19 = "";
                            DataRow drchild = drsgst[j];

                            if (tableName == "exp" || tableName == "at")
                            {
                                if (drchild["ty"].ToString() == "G")
                                    z5 = "Goods";
                                else if (drchild["ty"].ToString() == "S")
                                    z5 = "Services";
                            }
                            else
                            {
                                if (drchild["ty"].ToString() == "G")
                                    z5 = "Goods";
                                else if (drchild["ty"].ToString() == "S")
                                    z5 = "Services";
                            }

                            // HSN/SAC and taxable value fill columns 7 and 8, and the goods or
                            // services text above fills column 6.
                            z6 = drchild["hsn_sc"].ToString();
                            z7 = ConvertToNum(drchild["txval"]).ToString();

                            if (Pos.Trim() != SupStateCode.Trim())
                            {
                                z10 = ConvertToNum(drchild["irt"]).ToString();
                                z11 = ConvertToNum(drchild["iamt"]).ToString();
                            }

                            if (tableName == "b2b" || tableName == "exp" || tableName == "at")
                            {
                                if (Pos.Trim() == SupStateCode.Trim())
                                {
                                    z12 = ConvertToNum(drchild["crt"]).ToString();
                                    z13 = ConvertToNum(drchild["camt"]).ToString();
                                    z14 = ConvertToNum(drchild["srt"]).ToString();
                                    z15 = ConvertToNum(drchild["samt"]).ToString();
                                }                     
                            }

                            // Cess goes to columns 18 and 19 when CessAmt is above zero.
                            if (ConvertToNum(drchild["CessAmt"]) > 0)
                            {
                                z18 = ConvertToNum(drchild["CessRate"].ToString()).ToString();
                                z19 = ConvertToNum(drchild["CessAmt"]).ToString();
                            }

                            // Same order as the numbered row in PrintPoint10A.
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z0, z1, z2, z3, z4, z5, z6, z7, z8, z9, z17, z10, z11, z12, z13, z14, z15, z18, z19, z16, z20, z21);
                        }
                    }
                }
            }
        }

        private void funGenAT(RTF mrtf)
        {
            // Advance records come from table 4.
            DataTable dt = data.Tables[4];
            if (dt.Rows.Count > 0)
            {
                // Table 4's default view is read with no filter set; no method in this class
                // filters it.
                DataView dv = dt.DefaultView;

                for (int i = 0; i < dv.Count; i++)
                {
                    z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                    DataRowView dr = dv[i];

                    // Customer GSTIN, state code, document number and date fill columns 1 to 4 and
                    // repeat on every item row.
                    z1 = dr["ctin"].ToString();                    
                    z2 = dr["supst_cd"].ToString();
                    z3 = dr["doc_num"].ToString();                    
                    z4 = ValDate(dr["doc_dt"]);

                    // Item lines through RelInvIdAt.
                    DataRow[] drsgst = dr.Row.GetChildRows("RelInvIdAt");
                    string tableName = "at";
                    // The supplier state code acts as place of supply for the tax decision below.
                    string Pos = dr["supst_cd"].ToString();

                    // A record without item lines prints z1 to z13 left aligned, with only the
                    // four document cells filled.
                    if (drsgst.Length == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13);
                    }

                    for (int j = 0; j < drsgst.Length; j++)
                    {
                        // Item, tax and cess cells are cleared per item line.
                        z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = "";
                        DataRow drchild = drsgst[j];

                        if (tableName == "exp" || tableName == "at")
                        {
                            if (drchild["ty"].ToString() == "G")
                                z5 = "Goods";
                            else if (drchild["ty"].ToString() == "S")
                                z5 = "Services";
                        }
                        else
                        {
                            if (drchild["ty"].ToString() == "G")
                                z5 = "Goods";
                            else if (drchild["ty"].ToString() == "S")
                                z5 = "Services";
                        }

                        // HSN/SAC and the amount, taken from txval, fill columns 6 and 7.
                        z6 = drchild["hsn_sc"].ToString();
                        z7 = ConvertToNum(drchild["txval"]).ToString();

                        // Example: state code "29" against SupStateCode "27" fills IGST in columns
                        // 8 and 9, while "27" fills CGST and SGST in columns 10 to 13.
                        if (Pos.Trim() != SupStateCode.Trim())
                        {
                            z8 = ConvertToNum(drchild["irt"]).ToString();
                            z9 = ConvertToNum(drchild["iamt"]).ToString();
                        }

                        if (tableName == "b2b" || tableName == "exp" || tableName == "at")
                        {
                            if (Pos.Trim() == SupStateCode.Trim())
                            {
                                z10 = ConvertToNum(drchild["crt"]).ToString();
                                z11 = ConvertToNum(drchild["camt"]).ToString();
                                z12 = ConvertToNum(drchild["srt"]).ToString();
                                z13 = ConvertToNum(drchild["samt"]).ToString();
                            }    
                        }

                        // Cess goes to columns 14 and 15 when CessAmt is above zero.
                        if (ConvertToNum(drchild["CessAmt"]) > 0)
                        {
                            z14 = ConvertToNum(drchild["CessRate"].ToString()).ToString();
                            z15 = ConvertToNum(drchild["CessAmt"]).ToString();
                        }

                        // Fifteen cells, straight z1 to z15, as numbered in PrintPoint11.
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15);

                    }
                }
            }            
        }

        private void funGenATA(RTF mrtf)
        {
            // Amended advances come from table 13, read through its unfiltered default view.
            DataTable dt = data.Tables[13];
            DataView dv = dt.DefaultView;

            // An empty table 13 leaves the section with its header and numbered rows only.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dv.Count; i++)
                {
                    z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
                    DataRowView dr = dv[i];

                    // The customer GSTIN fills both column 1 (original) and column 4 (revised);
                    // the original document number and date go to columns 2 and 3.
                    z1 = dr["ctin"].ToString();
                    z2 = dr["org_doc_num"].ToString();
                    z3 = ValDate(dr["org_doc_dt"]);
                    z4 = dr["ctin"].ToString();
                    // Revised state code, document number and date fill columns 5 to 7.
                    z5 = dr["supst_cd"].ToString();
                    z6 = dr["doc_num"].ToString();
                    z7 = ValDate(dr["doc_dt"]);

                    // Item lines through RelInvIdAtpda.
                    DataRow[] drsgst = dr.Row.GetChildRows("RelInvIdAtpda");
                    string tableName = "at";
                    // The state code decides IGST versus CGST and SGST.
                    string Pos = dr["supst_cd"].ToString();

                    // No item lines: one row with the document fields and empty item cells.
                    if (drsgst.Length == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18);
                    }

                    for (int j = 0; j < drsgst.Length; j++)
                    {
                        // Columns 8 to 18 are cleared per item line.
                        z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = "";
                        DataRow drchild = drsgst[j];

                        if (tableName == "exp" || tableName == "at")
                        {
                            if (drchild["ty"].ToString() == "G")
                                z8 = "Goods";
                            else if (drchild["ty"].ToString() == "S")
                                z8 = "Services";
                        }
                        else
                        {
                            if (drchild["ty"].ToString() == "G")
                                z8 = "Goods";
                            else if (drchild["ty"].ToString() == "S")
                                z8 = "Services";
                        }

                        // HSN/SAC and the amount from txval fill columns 9 and 10.
                        z9 = drchild["hsn_sc"].ToString();
                        z10 = ConvertToNum(drchild["txval"]).ToString();

                        // Example: state "29" against "27" fills IGST in columns 11 and 12; state
                        // "27" fills CGST and SGST in columns 13 to 16.
                        if (Pos.Trim() != SupStateCode.Trim())
                        {
                            z11 = ConvertToNum(drchild["irt"]).ToString();
                            z12 = ConvertToNum(drchild["iamt"]).ToString();
                        }

                        if (tableName == "b2b" || tableName == "exp" || tableName == "at")
                        {
                            if (Pos.Trim() == SupStateCode.Trim())
                            {
                                z13 = ConvertToNum(drchild["crt"]).ToString();
                                z14 = ConvertToNum(drchild["camt"]).ToString();
                                z15 = ConvertToNum(drchild["srt"]).ToString();
                                z16 = ConvertToNum(drchild["samt"]).ToString();
                            }    
                        }

                        // Cess goes to columns 17 and 18 when CessAmt is above zero.
                        if (ConvertToNum(drchild["CessAmt"]) > 0)
                        {
                            z17 = ConvertToNum(drchild["CessRate"].ToString()).ToString();
                            z18 = ConvertToNum(drchild["CessAmt"]).ToString();
                        }

                        // Eighteen cells in straight order, matching PrintPoint11A.
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18);
                    }                    
                }
            }
        }

        private void funGenAtpd(RTF mrtf)
        {
            // Records of tax already paid come from table 6, read through its unfiltered default
            // view.
            DataTable dt = data.Tables[6];
            if (dt.Rows.Count > 0)
            {
                DataView dv = dt.DefaultView;

                for (int i = 0; i < dv.Count; i++)
                {                    
                    DataRowView dr = dv[i];

                    // Item lines through RelInvIdAtpd.
                    DataRow[] drsgst = dr.Row.GetChildRows("RelInvIdAtpd");

                    // Only item lines produce rows; a record with no child rows prints nothing.
                    for (int j = 0; j < drsgst.Length; j++)
                    {
                        // Clears z1 to z14, the only fields printed here.
                        z1 = ""; z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = "";
                        DataRow drchild = drsgst[j];

                        // Document fields repeat on each item row: z1 type, z2 counter-party
                        // GSTIN, z3 and z4 invoice number and date, z5 and z6 supplier document
                        // number and date.
                        z2 = dr["ctin"].ToString();
                        z1 = dr["typ"].ToString();
                        z4 = ValDate(dr["idt"]);
                        z3 = dr["inum"].ToString();
                        z5 = dr["doc_num"].ToString();
                        z6 = ValDate(dr["doc_dt"]);

                        //inter
                        if (dr["supst_cd"].ToString().Trim() != SupStateCode.Trim())
                        {
                            // The if/else fills exactly one tax block: IGST in columns 7 and 8
                            // when the trimmed supst_cd differs from SupStateCode, otherwise CGST
                            // and SGST in columns 9 to 12. For example, "29" against "27" gives
                            // IGST, and "27" gives CGST and SGST.
                            z7 = ConvertToNum(drchild["irt"]).ToString(); 
                            z8 = ConvertToNum(drchild["iamt"]).ToString();
                        }
                        else
                        {
                            z9 = ConvertToNum(drchild["crt"]).ToString(); 
                            z10 = ConvertToNum(drchild["camt"]).ToString(); 
                            z11 = ConvertToNum(drchild["srt"]).ToString(); 
                            z12 = ConvertToNum(drchild["samt"]).ToString(); 
                        }

                        // Cess goes to columns 13 and 14 when CessAmt is above zero.
                        if (ConvertToNum(drchild["CessAmt"]) > 0)
                        {
                            z13 = ConvertToNum(drchild["CessRate"]).ToString();
                            z14 = ConvertToNum(drchild["CessAmt"]).ToString();
                        }

                        // Fourteen cells in straight order, matching PrintPoint12.
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14);
                    }
                }
            }
        }

        /// <summary>
        /// Turns a Y or N flag into Yes or No, comparing in upper case, so "y" gives "Yes" and "n"
        /// gives "No". Anything else, such as "" or " Y" with a space, is returned unchanged.
        /// Callers pass ToString() results, which give an empty string for DBNull.
        /// </summary>
        private string funRetYesNo(string sYN)
        {
            switch (sYN.ToUpper())
            {
                case "Y": sYN = "Yes"; break;
                case "N": sYN = "No"; break;
            }

            // Returns the parameter itself, replaced only in the two matching cases.
            return sYN;
            
        }

    }
}
