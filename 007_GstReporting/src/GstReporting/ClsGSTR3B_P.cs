/*
 * Renders a GSTR-3B return for one client, year and period as an RTF document and returns the
 * string that the builder's closeRTFWeb call yields. PrintRTF first sets the new3b flag from the
 * year and period, reads the client's legal name and GSTIN, loads the return data into the
 * dsgstr3b data set, and writes the title block. It then calls the section printers in a fixed
 * order. Each section writes a borderless title table and a bordered grid with a caption row, a
 * column-number row and one row per DataRow of its own dsgstr3b table. Every table is built by
 * passing the same layout fields by ref to AddTable, so a border, line or alignment value set for
 * one table stays in force for the next until reassigned, and the z fields serve as shared cell
 * buffers.
 */
using System;
using System.IO;
using System.Data;
using EvraNia;
using System.Web;
using System.Linq;
using RTFDoc;
using System.Security.Cryptography;
using GstReporting;

namespace GstReporting
{
    /// <summary>
    /// Holds one client's year, period and code plus all layout settings between calls. The
    /// constructor only stores its arguments and PrintRTF does every lookup and load, so the
    /// private section methods depend on the GSTIN, LegalName, new3b and dsgstr3b values that
    /// PrintRTF sets before calling them.
    /// </summary>
    public class ClsGSTR3B_P
    {
        private string ClintID;
        private int AssYear;
        private int Period;
        /// <summary>
        /// Replaced with a fresh RTF on each PrintRTF call. The section methods take the builder as
        /// a parameter of the same name, which hides this field inside them, and
        /// rtfFunc.PrintInTable receives it by ref.
        /// </summary>
        private RTF mrtf;
        private bool fontbold;
        private bool italic;
        /// <summary>
        /// Passed by ref to every FontSize call but never assigned in this class, so it holds its
        /// default 0 here.
        /// </summary>
        private byte fb;
        private bool uLine;
        /// <summary>
        /// The lists stored here rise from left to right, so each entry reads as where a column
        /// ends rather than how wide it is: in 3.1, edges 3000 and 4520 leave a second column 1520
        /// wide.
        /// </summary>
        private short[] colwidth = new short[0];//array for setting width of columns
        private bool line;
        private short pageorientation;
        private bool col136printer;
        private byte shirnk;
        private bool TopBorder;
        private bool BottomBorder;
        private bool LeftBorder;
        private bool RightBorder;
        /// <summary>
        /// These line and merge arrays are fields passed by ref to every AddTable call, so a value
        /// set for one table stays in force for all later tables until reassigned. PrintPoint1 sets
        /// them for its date boxes and clears them afterwards for that reason.
        /// </summary>
        private short[] LeftLineRemove = new short[0];
        private short[] RightLineRemove = new short[0];
        private short[] TopLineDisplay = new short[0];
        private short[] BottomLineDisplay = new short[0];
        private short[] MergeCols1 = new short[0];
        private short[] MergeCols2 = new short[0];
        /// <summary>
        /// MergeRowNo and the four cell margins are never assigned in this class, so every table is
        /// built with their default 0.
        /// </summary>
        private short MergeRowNo;
        private short CellLeftMargin;
        private short CellRightMargin;
        private short CellTopMargin;
        private short CellBottomMargin;
        /// <summary>
        /// inncol and FontRotateOnMergeRow are passed to AddTable by value and never set, so every
        /// table receives false for both.
        /// </summary>
        private bool inncol;
        private byte TopBotBothBorder;
        private short[] RemoveTopBorder = new short[0];
        private bool FontRotateOnMergeRow;
        private string TypeText;
        private string TypeTableText;
        private string[] Arr;
        private bool FontUnderline;
        /// <summary>
        /// Shared cell buffers: each section first fills them with its column numbers such as
        /// "(1)", then the matching fill method resets and overwrites them for each data row. The
        /// sections use z1 to z12 at most.
        /// </summary>
        private string z0, z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26, z27, z28, z29;
        private int iyear;
        /// <summary>
        /// Two forms of the same period: sPeriod feeds the month name in PrintPoint1, and intPeriod
        /// feeds the new3b test, the year adjustment and the data load.
        /// </summary>
        private string sPeriod;
        private int intPeriod;
        /// <summary>
        /// Optional text appended in its own one-cell table at the end of PrintRTF; null or empty
        /// skips it.
        /// </summary>
        private string _RETFILE;
        private string fontsize = "";
        /// <summary>
        /// Margins as text, handed by ref to PageSettings in PrintRTF together with
        /// pageorientation, FirstPage and the other page fields.
        /// </summary>
        private string LeftMargin = ".5";
        private string RightMargin = ".5";
        private string TopMargin = ".25";
        private string BotMargin = ".25";
        private bool FirstPage = true;
        private short samefontforwhole = 16;
        private string FontSize = "12";
        private bool FontBold = true;
        /// <summary>
        /// Defaults passed by ref to each AddTable. TableAlignment is not fixed: PrintPoint1 sets
        /// it to "R" for its date boxes and leaves it at "C" for every table after.
        /// </summary>
        private short ColumnHeight = 100;
        private string TableAlignment = "L";
        private string ColDataAlignment = "C";
        private bool KeepRowtogether = true;
        private string MergeValue = "";
        private string CellAlignment = "";
        private string strShowShadow = "";
        private byte DosFont = 13; //fb No
        /// <summary>
        /// Supplies DefineArray, which loads colwidth and the line arrays from object lists, and
        /// PrintInTable, which is called once per row with a mix of cell values and backslash
        /// tokens.
        /// </summary>
        private RTFFunctions rtfFunc = new RTFFunctions();
        /// <summary>
        /// Filled in PrintRTF. Sections read it by position: Tables[0] for 3.1, [1] for 3.2, [2]
        /// for 4, [3] for 5, [4] for 5.1 and PrintPoint6_1, [5] for PrintPoint6_1_New and
        /// PrintPoint6_2, and the table named point_3_11 for 3.1.1. A load that returns its tables
        /// in another order puts rows under the wrong headings, and a missing index throws
        /// IndexOutOfRangeException.
        /// </summary>
        private DataSet dsgstr3b = new DataSet();
        /// <summary>
        /// Set from the client row in PrintRTF; PrintPoint2 spreads GSTIN over fifteen boxes and
        /// prints LegalName beside item 2.
        /// </summary>
        private string GSTIN = string.Empty;
        private string LegalName = string.Empty;
        /// <summary>
        /// Client code from the constructor, used for both lookups in PrintRTF and printed in the
        /// declaration row.
        /// </summary>
        private string codeno = string.Empty;
        /// <summary>
        /// Last column edge for most tables, so their right sides line up; PrintPoint6_1 and
        /// PrintPoint6_2 end at 14000 and the RETFILE table at 16000.
        /// </summary>
        private int maxWidth = 10600;
        /// <summary>
        /// 1 when the period gets section 3.1.1 and the longer 3.2 heading; set only in PrintRTF,
        /// otherwise it keeps 0.
        /// </summary>
        private int new3b = 0;
        /// <summary>
        /// Formats the amount cells: every numeric column goes through cmm.FormatAmount with the
        /// arguments true and an empty string, while descriptions and place of supply print as
        /// read.
        /// </summary>
        clspcommon cmm = new clspcommon();

        /// <summary>
        /// Stores the arguments only; no data is read until PrintRTF. The period is kept both as
        /// text and as an int.
        /// </summary>
        public ClsGSTR3B_P(int year, int period, string codeNo)
        {
            iyear = year;
            sPeriod = period.ToString();
            intPeriod = period;
            codeno = codeNo;
        }

        /// <summary>
        /// Text for the closing one-cell table added at the end of PrintRTF; it must be set before
        /// PrintRTF runs to appear.
        /// </summary>
        public string RETFILE
        {
            get
            {
                return this._RETFILE;
            }
            set
            {
                this._RETFILE = value;
            }
        }
        /// <summary>
        /// Builds the whole document on each call and returns the string from closeRTFWeb. Sections
        /// are appended in the order they are called, so the call sequence below is the page order;
        /// any exception from the lookup, the load or the builder is rethrown to the caller.
        /// </summary>
        public string PrintRTF()
        {
            try
            {
                // new3b worked through: any year above 2022 gives 1; in 2022 periods 1 to 3 and 7
                // to 12 give 1, while periods 4 to 6 keep 0, as does any earlier year. For example
                // year 2022 with period 5 leaves 0, so 3.1.1 is skipped and 3.2 gets its shorter
                // heading.
                if (iyear > 2022)
                {
                    new3b = 1;
                }
                if (iyear == 2022 && (intPeriod >= 7 && intPeriod <= 12))
                {
                    new3b = 1;
                }
                if (iyear == 2022 && (intPeriod >= 1 && intPeriod <= 3))
                {
                    new3b = 1;
                }
                mrtf = new RTF();
                // Reads the client row for codeno; its businessnm, name and GSTIN columns feed the
                // header sections.
                DataRow tblClient = new Coffice().GetClientDetailDro("Name", codeno, 0);
                string busday = Convert.ToString(tblClient["businessnm"]);

                // Uses the business name when present and falls back to name. Convert.ToString
                // turns a DBNull business name into an empty string, so a null column also takes
                // the fallback.
                LegalName = Convert.ToString(string.IsNullOrEmpty(busday) ? tblClient["name"] : tblClient["businessnm"]);
                GSTIN = Convert.ToString(tblClient["GSTIN"]);

                // Loads all section tables at once; every fill method later copies its table out
                // of this data set by index or by name.
                dsgstr3b = new ClsServCommon().GetGstr_3B_List_DataEx_XLSM(iyear, Convert.ToInt32(intPeriod), codeno, "xlsx");

                string FileName = "";
                string filepath = "";
                // Alignment is set to "C" before the file is added and again before the title
                // lines are typed.
                mrtf.Alignment("C");
                // . Add RTF File
                FileName = "GSTR3B.rtf";
                // FileName is passed by ref, so it must be a variable rather than a literal; the
                // same holds for every ref string argument below.
                mrtf.Add(ref FileName);
                // . Page Setting
                mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage,
                    ref col136printer, ref samefontforwhole, ref shirnk);

                mrtf.Alignment("C");
                mrtf.NewParaGraph();
                // filepath serves only as a text buffer for TypeText, which takes its string by
                // ref. Each title line sets bold first and size second before it is typed: size 10
                // plain for the first two lines, size 16 bold for the form name, then size 11
                // plain for the rule reference.
                filepath = "Government of India/State";
                fontsize = "10";
                fontbold = false;
                mrtf.FontBold(ref fontbold);
                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.TypeText(ref filepath);
                mrtf.NewParaGraph();
                filepath = "Department of ---------";
                mrtf.TypeText(ref filepath);
                mrtf.NewParaGraph();
                filepath = "Form GSTR-3B";
                fontsize = "16";
                fontbold = true;
                mrtf.FontBold(ref fontbold);
                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.TypeText(ref filepath);
                mrtf.NewParaGraph();
                filepath = "[See Rule 61(5)]";
                fontsize = "11";
                fontbold = false;
                mrtf.FontBold(ref fontbold);
                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.TypeText(ref filepath);
                fontbold = false;
                // Three empty paragraphs separate the title block from the first table.
                mrtf.NewParaGraph();
                mrtf.NewParaGraph();
                mrtf.NewParaGraph();
                // None of the section methods reads tbl; their rows come from dsgstr3b.
                DataTable tbl = new DataTable();
                // PrintPoint1 must come first: it leaves TableAlignment at "C" and clears the line
                // arrays that every later table would otherwise inherit.
                PrintPoint1(mrtf, tbl);
                PrintPoint2(mrtf, tbl);
                PrintPoint3_1(mrtf, tbl);
                // Section 3.1.1 appears only when new3b is 1; PrintPoint3_2 checks the same flag
                // to choose its heading.
                if (new3b == 1)
                {
                    PrintPoint3_1_1(mrtf, tbl);
                }
                PrintPoint3_2(mrtf, tbl);
                PrintPoint4(mrtf, tbl);
                PrintPoint5(mrtf, tbl);
                PrintPoint5_1(mrtf, tbl);
                // Payment of tax uses the twelve-column layout of PrintPoint6_1_New, fed from
                // Tables[5].
                PrintPoint6_1_New(mrtf);
                PrintDeclaration(mrtf, tbl);

                // RETFILE adds a final one-cell table with only a bottom border. The borders are
                // reassigned here because PrintDeclaration leaves BottomBorder set, and
                // LeftLineRemove and RightLineRemove name column 1 for this table.
                if (_RETFILE != null && _RETFILE.ToString() != "")
                {
                    mrtf.NewParaGraph();
                    LeftBorder = RightBorder = TopBorder = false;
                    BottomBorder = true;
                    rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 1 });
                    rtfFunc.DefineArray(ref RightLineRemove, new object[] { 1 });
                    // A single edge of 16000, wider than maxWidth, so this table reaches past the
                    // right edge of the form grids.
                    rtfFunc.DefineArray(ref colwidth, new object[] { (int)(16000) });
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", _RETFILE.ToString() });
                    mrtf.EndTable();
                }

                // Arguments for closing the document: zero for isACK and pageNo, no header or
                // footer, onetime true. The returned string is this method's result.
                byte isACK = 0;
                byte pageNo = 0;
                bool headerfooter = false;
                bool onetime = true;
                return mrtf.closeRTFWeb(ref isACK, ref pageNo, ref headerfooter, ref onetime);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// this function prints first header for heading and name of header
        /// </summary>
        /// <param name="mrtf"></param>
        private void PrintPoint1(RTF mrtf, DataTable tbl)
        {
            // Prints three small tables aligned right: the year in four digit boxes, the month
            // name, then a row with every line removed.
            string MonthYear = "";


            // The year 2017 only completes the date so that the month name can be read; period 4
            // gives "April" under the current culture. A period outside 1 to 12 makes the DateTime
            // constructor throw ArgumentOutOfRangeException.
            DateTime date = new DateTime(2017, Convert.ToInt32(sPeriod), 1);
            MonthYear = date.ToString("MMMM");
            // Set to "R" for these date boxes only; it is put back to "C" at the end of this
            // method.
            TableAlignment = "R";
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            //for printing different header
            LeftBorder = RightBorder = BottomBorder = TopBorder = false;
            // Year table: six columns from edge 1000 to 2500 in steps of 300, holding a label,
            // four narrow digit boxes and an end column. TopLineDisplay lists the first five
            // columns and both line-removal arrays name column 6.
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 1, 2, 3, 4, 5 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 6 });
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 6 });
            rtfFunc.DefineArray(ref colwidth, new object[] { (int)(1000), (int)(1300), (int)(1600), (int)(1900), (int)(2200), (int)(2500) });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Only a year of at least four digits is split into boxes; a shorter value prints the
            // label with empty boxes.
            if (iyear.ToString().Length >= 4)
            {
                int yrs = iyear;
                // For periods 1 to 3 the printed year is one more than iyear: year 2023 with
                // period 2 prints the digits 2, 0, 2, 4.
                if (intPeriod == 1 || intPeriod == 2 || intPeriod == 3)
                    yrs += 1;
                // Each digit is a char taken from the year string and placed in its own cell, left
                // to right.
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "Year", yrs.ToString()[0], yrs.ToString()[1], yrs.ToString()[2], yrs.ToString()[3], "" });
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "Year", "", "", "", "", "" });
            }
            mrtf.EndTable();

            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            // Month table: label up to 1000, month name up to 2200, then a last column up to 2500.
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 1, 2 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 3 });
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 3 });
            rtfFunc.DefineArray(ref colwidth, new object[] { (int)(1000), (int)(2200), (int)(2500) });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "Month", MonthYear, "" });
            mrtf.EndTable();

            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            // Same three edges with every column listed in both removal arrays and an empty row,
            // giving a blank band under the month.
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 1, 2 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2, 3 });
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2, 3 });
            rtfFunc.DefineArray(ref colwidth, new object[] { (int)(1000), (int)(2200), (int)(2500) });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "", "", "" });
            mrtf.EndTable();
            // Reset so that no later table inherits the date-box lines: TopLineDisplay becomes a
            // one-entry list holding 0 and both removal arrays become empty.
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 0 });
            RightLineRemove = new short[0];
            LeftLineRemove = new short[0];

            mrtf.NewParaGraph();
            // Every table after this point is centred, since PrintRTF calls all other sections
            // later.
            TableAlignment = "C";
        }
        /// <summary>
        /// this function prints second header for GSTIn number
        /// </summary>
        /// <param name="mrtf"></param>
        private void PrintPoint2(RTF mrtf, DataTable tbl)
        {
            // Prints item 1 with the GSTIN in boxes and item 2 with the legal name, both at size 9
            // in fully bordered tables.
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            //for printing different header
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // Seventeen edges: 400 for the item number, 2500 for the label, then fifteen boxes 540
            // apart from 3040 to maxWidth, since 2500 + 15 × 540 = 10600.
            rtfFunc.DefineArray(ref colwidth, new object[] {
                Convert.ToInt32(400) // No
                ,Convert.ToInt32(2500)  // GSTN
                ,Convert.ToInt32(3040)  // G-
                ,Convert.ToInt32(3580)  // S-
                ,Convert.ToInt32(4120)  // T-
                ,Convert.ToInt32(4660)  // I-
                ,Convert.ToInt32(5200)  // N-
                ,Convert.ToInt32(5740)  // U-
                ,Convert.ToInt32(6280)  // M-
                ,Convert.ToInt32(6820)  // B-
                ,Convert.ToInt32(7360)  // E-
                ,Convert.ToInt32(7900)  // R-
                ,Convert.ToInt32(8440)  // 1-
                ,Convert.ToInt32(8980)  // 2-
                ,Convert.ToInt32(9520)  // 3-
                ,Convert.ToInt32(10060)  // 4-
                , maxWidth // 5-
            });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Only a 15-character GSTIN is split, one character per box; any other length,
            // including empty when the client row had none, prints empty boxes.
            if (GSTIN.Length == 15)
            {
                string lstrg1 = GSTIN;
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "1.", "\\L", "GSTIN", "\\C", lstrg1[0], lstrg1[1], lstrg1[2], lstrg1[3], lstrg1[4], lstrg1[5], lstrg1[6], lstrg1[7], lstrg1[8], lstrg1[9], lstrg1[10], lstrg1[11], lstrg1[12], lstrg1[13], lstrg1[14] });
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "1.", "\\L", "GSTIN", "\\C", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" });
            }
            mrtf.EndTable();

            // TopBorder is off for item 2, which sits directly under the GSTIN table; the name
            // cell stretches from 2500 to maxWidth.
            LeftBorder = RightBorder = BottomBorder = true; TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { Convert.ToInt32(400), Convert.ToInt32(2500), maxWidth });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "2.", "\\L", "Legal name of the registered person", LegalName });
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        private void PrintPoint3_1(RTF mrtf, DataTable tbl)
        {
            ////----For 3.1-----
            fontbold = false;
            // Section title: a borderless two-column row at size 10, the number in the first 400
            // and the text across to maxWidth. The backslash tokens in the row are not cells: only
            // "3.1" and the text fill the two columns.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            //for printing different header
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { Convert.ToInt32(400), maxWidth });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "3.1", "\\B", "\\L", "\\B", "Details of Outward Supplies and inward supplies liable to reverse charge" });
            mrtf.EndTable();
            //------------------

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // Six columns: description up to 3000, then five amount columns 1520 wide (3000 + 5 ×
            // 1520 = 10600), matching the six captions below.
            rtfFunc.DefineArray(ref colwidth, new object[] {
                Convert.ToInt32(3000)  // 1
                ,Convert.ToInt32(4520)  // 2
                ,Convert.ToInt32(6040)  // 3
                ,Convert.ToInt32(7560)  // 4
                ,Convert.ToInt32(9080)  // 5
                ,maxWidth // 6
            });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                , "Nature of Supplies"
                , "Total Taxable value"
                , "IGST"
                , "CGST"
                , "SGST/UT Tax"
                , "Cess"});

            // Column-number row; the z fields are reused here as plain strings before the fill
            // method clears them.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                ,z1
                ,z2
                ,z3
                ,z4
                ,z5
                ,z6
            });

            // The data rows must be written before EndTable so they join this grid under the
            // captions.
            FunFillPoint3_1(mrtf);

            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Writes one grid row per row of Tables[0]: the description left-aligned and five amounts
        /// after a single right-alignment token. An empty table leaves only the caption and number
        /// rows.
        /// </summary>
        private void FunFillPoint3_1(RTF mrtf)
        {
            //----For 3.1 FILL-----
            DataTable dt = dsgstr3b.Tables[0].Copy();
            // Buffers are cleared first, so no text from the number row can reach a data row.
            z1 = z2 = z3 = z4 = z5 = z6 = "";
            foreach (DataRow dr in dt.Rows)
            {
                z1 = Convert.ToString(dr["descrip"]);
                // Each amount column passes through cmm.FormatAmount as text; Convert.ToString
                // gives an empty string for DBNull.
                z2 = cmm.FormatAmount(Convert.ToString(dr["tot_txval"]), true, "");
                z3 = cmm.FormatAmount(Convert.ToString(dr["igst"]), true, "");
                z4 = cmm.FormatAmount(Convert.ToString(dr["cgst"]), true, "");
                z5 = cmm.FormatAmount(Convert.ToString(dr["sgst"]), true, "");
                z6 = cmm.FormatAmount(Convert.ToString(dr["cess"]), true, "");

                rtfFunc.PrintInTable(ref mrtf, new object[] {
                    "\\L", z1
                    , "\\R"
                    , z2
                    , z3
                    , z4
                    , z5
                    , z6
                });
            }
        }
        private void PrintPoint3_1_1(RTF mrtf, DataTable tbl)
        {
            ////----For 3.1.1-----
            fontbold = false;
            // Same layout as 3.1: borderless title row, then the six-column grid with caption and
            // number rows, filled from the table named point_3_11.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            //for printing different header
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { Convert.ToInt32(400), maxWidth });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "3.1.1", "\\B", "\\L", "\\B", "Details of Supplies notified under section 9(5) of the CGST Act, 2017 and corresponding provisions in IGST/UTGST/SGST Acts" });
            mrtf.EndTable();
            //------------------

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // Edges repeat those of 3.1 so both grids have identical columns.
            rtfFunc.DefineArray(ref colwidth, new object[] {
                Convert.ToInt32(3000)  // 1
                ,Convert.ToInt32(4520)  // 2
                ,Convert.ToInt32(6040)  // 3
                ,Convert.ToInt32(7560)  // 4
                ,Convert.ToInt32(9080)  // 5
                ,maxWidth // 6
            });

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                , "Nature of Supplies"
                , "Total Taxable value"
                , "IGST"
                , "CGST"
                , "SGST/UT Tax"
                , "Cess"});

            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                ,z1
                ,z2
                ,z3
                ,z4
                ,z5
                ,z6
            });

            // Rows must be added before EndTable, as in 3.1.
            FunFillPoint3_1_1(mrtf);

            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Reads its table by name rather than position. If the data set has no table with that
        /// name, the indexer returns null and Copy throws NullReferenceException.
        /// </summary>
        private void FunFillPoint3_1_1(RTF mrtf)
        {
            //----For 3.1.1 FILL-----
            DataTable dt = dsgstr3b.Tables["point_3_11"].Copy();
            // Same columns, buffers and formatting as FunFillPoint3_1.
            z1 = z2 = z3 = z4 = z5 = z6 = "";
            foreach (DataRow dr in dt.Rows)
            {
                z1 = Convert.ToString(dr["descrip"]);
                z2 = cmm.FormatAmount(Convert.ToString(dr["tot_txval"]), true, "");
                z3 = cmm.FormatAmount(Convert.ToString(dr["igst"]), true, "");
                z4 = cmm.FormatAmount(Convert.ToString(dr["cgst"]), true, "");
                z5 = cmm.FormatAmount(Convert.ToString(dr["sgst"]), true, "");
                z6 = cmm.FormatAmount(Convert.ToString(dr["cess"]), true, "");
                rtfFunc.PrintInTable(ref mrtf, new object[] {
                    "\\L", z1
                    , "\\R"
                    , z2
                    , z3
                    , z4
                    , z5
                    , z6
                });
            }
        }

        private void PrintPoint3_2(RTF mrtf, DataTable tbl)
        {
            ////----For 3.2-----
            fontbold = false;
            // Title row as in the other sections; its wording depends on new3b because 3.1.1 is
            // printed only when the flag is 1.
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            //for printing different header
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { Convert.ToInt32(400), maxWidth });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            if (new3b == 1)
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "3.2", "\\B", "\\L", "\\B", "Of the supplies shown in 3.1 (a) and 3.1.1 (i) above, details of inter-state supplies made to unregistered persons, composition taxable persons and UIN holders" });
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "3.2", "\\B", "\\L", "\\B", "Of the supplies shown in 3.1 (a) above, details of inter-state supplies made to unregistered persons, composition taxable persons and UIN holders" });
            }
            mrtf.EndTable();
            //------------------

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // Four columns: description to 4000, place of supply to 6600, taxable value to 8600
            // and IGST to 10600, giving widths of 4000, 2600, 2000 and 2000.
            rtfFunc.DefineArray(ref colwidth, new object[] {
                Convert.ToInt32(4000)  // 1
                ,Convert.ToInt32(6600)  // 2
                ,Convert.ToInt32(8600)  // 3
                ,maxWidth // 4
                });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The first caption is empty, so the description column has no heading here.
            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                , ""
                , "Place of Supply(State/UT)"
                , "Total Taxable Value"
                , "Amount of IGST"});

            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)";
            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                , z1
                , z2
                , z3
                , z4
            });

            FunFillPoint3_2(mrtf);

            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Writes one row per row of Tables[1] with four cells.
        /// </summary>
        private void FunFillPoint3_2(RTF mrtf)
        {
            //----For 3.2 FILL-----
            DataTable dt = dsgstr3b.Tables[1].Copy();
            z1 = z2 = z3 = z4 = "";
            foreach (DataRow dr in dt.Rows)
            {
                z1 = Convert.ToString(dr["descrip"]);
                // Place of supply is printed as read, not formatted, and stays left-aligned
                // because the right-alignment token comes after it.
                z2 = Convert.ToString(dr["pos"]);
                z3 = cmm.FormatAmount(Convert.ToString(dr["tot_txval"]), true, "");
                z4 = cmm.FormatAmount(Convert.ToString(dr["igst"]), true, "");
                rtfFunc.PrintInTable(ref mrtf, new object[] {
                    "\\L", z1
                    , z2
                    , "\\R"
                    , z3
                    , z4 });
            }
        }

        private void PrintPoint4(RTF mrtf, DataTable tbl)
        {
            ////----For 4-----
            fontbold = false;
            // Eligible ITC: a title row, then a five-column grid filled from Tables[2].
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            //for printing different header
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { Convert.ToInt32(400), maxWidth });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "4.", "\\B", "\\L", "\\B", "Eligiable ITC" });
            mrtf.EndTable();
            //------------------

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // Details up to 3500, then four tax columns 1775 wide: 3500 + 4 × 1775 = 10600.
            rtfFunc.DefineArray(ref colwidth, new object[] {
                Convert.ToInt32(3500)  // 1
                ,Convert.ToInt32(5275)  // 2
                ,Convert.ToInt32(7050)  // 3
                ,Convert.ToInt32(8825)  // 4
                ,maxWidth
            });

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                , "Details"
                , "IGST"
                , "CGST"
                , "SGST/UT Tax"
                , "Cess"});

            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)";
            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                ,z1
                ,z2
                ,z3
                ,z4
                ,z5
            });

            FunFillPoint4(mrtf);

            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Chooses a style per row from two marker columns: id "-1" marks a heading row, mst_id
        /// "3B4_C" a bold row with amounts, and any other row is indented with amounts.
        /// </summary>
        private void FunFillPoint4(RTF mrtf)
        {
            //----For 4 FILL-----
            DataTable dt = dsgstr3b.Tables[2].Copy();
            z1 = z2 = z3 = z4 = "";
            foreach (DataRow dr in dt.Rows)
            {
                z1 = Convert.ToString(dr["descrip"]);
                z2 = cmm.FormatAmount(Convert.ToString(dr["igst"]), true, "");
                z3 = cmm.FormatAmount(Convert.ToString(dr["cgst"]), true, "");
                z4 = cmm.FormatAmount(Convert.ToString(dr["sgst"]), true, "");
                z5 = cmm.FormatAmount(Convert.ToString(dr["cess"]), true, "");
                // Both markers are compared as text after Convert.ToString, so a numeric -1 in id
                // matches the string "-1".
                string Mstid = Convert.ToString(dr["mst_id"]);
                // Heading row: bold description and four empty amount cells; its amounts are
                // formatted above but not printed.
                if (Convert.ToString(dr["id"]) == "-1")
                {
                    rtfFunc.PrintInTable(ref mrtf, new object[] {
                        "\\L", "\\B", z1
                        , "\\R"
                        , ""
                        , ""
                        , ""
                        , ""
                    });
                }
                else if (Mstid == "3B4_C")
                {
                    // 3B4_C rows print the description and every amount in bold, each amount
                    // preceded by its own bold token.
                    rtfFunc.PrintInTable(ref mrtf, new object[] {
                        "\\L", "\\B", z1
                        , "\\R", "\\B"
                        , z2
                        , "\\B"
                        , z3
                        ,"\\B"
                        , z4
                        ,"\\B"
                        ,z5
                    });
                }
                else
                {
                    // Remaining rows are indented by two leading spaces in the description cell.
                    rtfFunc.PrintInTable(ref mrtf, new object[] {
                        "\\L", "  "+z1
                        , "\\R"
                        , z2
                        , z3
                        , z4
                        ,z5
                    });
                }

            }
        }
        private void PrintPoint5(RTF mrtf, DataTable tbl)
        {
            ////----For 5-----
            fontbold = false;
            // Exempt, nil-rated and non-GST supplies: a title row, then a three-column grid filled
            // from Tables[3].
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            //for printing different header
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { Convert.ToInt32(400), maxWidth });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "5.", "\\B", "\\L", "\\B", "Values of exempt, nil-rated and non-GST inward supplies" });
            mrtf.EndTable();
            //------------------

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // Edges 5600, 8100 and maxWidth give one 5600-wide description column and two
            // 2500-wide value columns.
            rtfFunc.DefineArray(ref colwidth, new object[] {
                Convert.ToInt32(5600)  // 1
                ,Convert.ToInt32(8100)  // 2
                ,Convert.ToInt32(maxWidth)  // 3
            });

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                , "Nature of supplies"
                , "Inter-State supplies"
                , "Intra-State supplies"});

            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                ,z1
                ,z2
                ,z3
            });

            FunFillPoint5(mrtf);

            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// inter_s_sup goes under Inter-State and intra_s_sup under Intra-State, matching the
        /// caption order.
        /// </summary>
        private void FunFillPoint5(RTF mrtf)
        {
            //----For 5 FILL-----
            DataTable dt = dsgstr3b.Tables[3].Copy();
            z1 = z2 = z3 = "";
            foreach (DataRow dr in dt.Rows)
            {
                z1 = Convert.ToString(dr["descrip"]);
                z2 = cmm.FormatAmount(Convert.ToString(dr["inter_s_sup"]), true, "");
                z3 = cmm.FormatAmount(Convert.ToString(dr["intra_s_sup"]), true, "");

                rtfFunc.PrintInTable(ref mrtf, new object[] {
                    "\\L", z1
                    , "\\R"
                    , z2
                    , z3
                    });
            }
        }

        private void PrintPoint5_1(RTF mrtf, DataTable tbl)
        {
            ////----For 5.1-----
            fontbold = false;
            // Interest and late fee: a title row, a two-column band, then the five-column grid
            // filled from Tables[4].
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            //for printing different header
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { Convert.ToInt32(400), maxWidth });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "5.1", "\\B", "\\L", "\\B", "Interest & Late Fee Payable" });
            mrtf.EndTable();
            //------------------

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // Band table: the empty first cell ends at 2000, the same edge as the Description
            // column below, so "Paid through Cash" spans the four tax columns from 2000 to 10600.
            rtfFunc.DefineArray(ref colwidth, new object[] {
                Convert.ToInt32(2000)  // 1
                ,maxWidth  // 2
            });

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C", ""
                , "Paid through Cash"
            });

            // The band is closed before the grid is opened with its own edges.
            mrtf.EndTable();
            //for printing different header
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // Four tax columns 2150 wide after the 2000 description: 2000 + 4 × 2150 = 10600.
            rtfFunc.DefineArray(ref colwidth, new object[] {
                Convert.ToInt32(2000)  // 1
                ,Convert.ToInt32(4150)  // 2
                ,Convert.ToInt32(6300)  // 3
                ,Convert.ToInt32(8450)  // 4
                ,maxWidth // 5
            });

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                , "Description"
                , "IGST"
                , "CGST"
                , "SGST/UT Tax"
                , "Cess"});

            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)";
            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                , z1
                , z2
                , z3
                , z4
                , z5
            });

            FunFillPoint5_1(mrtf);

            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Writes one row per row of Tables[4], the same table that FunFillPoint6_1 reads.
        /// </summary>
        private void FunFillPoint5_1(RTF mrtf)
        {
            //----For 5.1 FILL-----
            DataTable dt = dsgstr3b.Tables[4].Copy();
            z1 = z2 = z3 = z4 = z5 = "";
            foreach (DataRow dr in dt.Rows)
            {
                z1 = Convert.ToString(dr["descrip"]);
                z2 = cmm.FormatAmount(Convert.ToString(dr["igst"]), true, "");
                z3 = cmm.FormatAmount(Convert.ToString(dr["cgst"]), true, "");
                z4 = cmm.FormatAmount(Convert.ToString(dr["sgst"]), true, "");
                z5 = cmm.FormatAmount(Convert.ToString(dr["cess"]), true, "");

                rtfFunc.PrintInTable(ref mrtf, new object[] {
                                "\\L", z1
                                , "\\R"
                                , z2
                                , z3
                                , z4
                                ,z5
                            });
            }
        }

        /// <summary>
        /// Builds a payment grid from three stacked tables up to edge 14000: a caption row, a
        /// sub-caption row that splits the ITC column, and the numbered grid with its data rows.
        /// </summary>
        private void PrintPoint6_1(RTF mrtf, DataTable tbl)
        {
            ////----For 6-----
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            //for printing different header
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            // Title row with a 500 number column and edge 14000 instead of maxWidth.
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 14000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "6.1", "\\B", "\\L", "\\B", "Payment of tax" });
            mrtf.EndTable();
            //------------------

            mrtf.NewParaGraph();
            // BottomBorder is off for the caption table and TopBorder off for the next one, so no
            // border is set between the two header rows.
            LeftBorder = RightBorder = TopBorder = true; BottomBorder = false;
            // Seven edges; the third column, 4000 to 8000, holds "Paid through ITC" and matches
            // the four sub-columns 4000–5000, 5000–6000, 6000–7000 and 7000–8000 of the next
            // tables.
            rtfFunc.DefineArray(ref colwidth, new object[] {
                 2500
                ,4000
                ,8000
                ,9500
                ,11000
                ,12500
                ,14000
            });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                , "Description"
                , "Tax Payable"
                , "Paid through ITC"
                , "Tax paid TDS/TCS"
                , "Tax/Cess Paid in cash"
                , "Interest"
                , "Late Fee" });

            mrtf.EndTable();

            //for printing different header
            LeftBorder = RightBorder = BottomBorder = true; TopBorder = false;

            // Columns 3 to 6 are the four ITC sub-columns. TopLineDisplay is not reset in this
            // method, so it still holds 3, 4, 5 and 6 for the numbered grid and any table after
            // it.
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 3, 4, 5, 6 });
            rtfFunc.DefineArray(ref colwidth, new object[] {
                 2500
                ,4000
                ,5000
                ,6000
                ,7000
                ,8000
                ,9500
                ,11000
                ,12500
                ,14000
            });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Ten cells: empty under Description and Tax Payable, the four tax names under the ITC
            // split, and empty cells under the last four captions.
            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                ,""
                ,""
                ,"IGST"
                ,"CGST"
                ,"SGST/UT Tax"
                ,"Cess"
                ,""
                ,""
                ,""
                ,""
            });

            mrtf.EndTable();

            //for printing different header
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // Same ten edges with all outer borders on, for the number row and the data rows.
            rtfFunc.DefineArray(ref colwidth, new object[] {
                 2500
                ,4000
                ,5000
                ,6000
                ,7000
                ,8000
                ,9500
                ,11000
                ,12500
                ,14000
            });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)";
            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                ,z1
                ,z2
                ,z3
                ,z4
                ,z5
                ,z6
                ,z7
                ,z8
                ,z9
                ,z10
            });

            FunFillPoint6_1(mrtf);

            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Writes one row per row of Tables[4] with ten cells; the nine value columns, from tx_pay
        /// to lat_fee, all go through cmm.FormatAmount.
        /// </summary>
        private void FunFillPoint6_1(RTF mrtf)
        {
            //----For 6.1 FILL-----
            DataTable dt = dsgstr3b.Tables[4].Copy();
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = "";
            foreach (DataRow dr in dt.Rows)
            {
                z1 = Convert.ToString(dr["descrip"]);
                z2 = cmm.FormatAmount(Convert.ToString(dr["tx_pay"]), true, "");
                z3 = cmm.FormatAmount(Convert.ToString(dr["igst"]), true, "");
                z4 = cmm.FormatAmount(Convert.ToString(dr["cgst"]), true, "");
                z5 = cmm.FormatAmount(Convert.ToString(dr["sgst"]), true, "");
                z6 = cmm.FormatAmount(Convert.ToString(dr["cess"]), true, "");
                z7 = cmm.FormatAmount(Convert.ToString(dr["tx_pd"]), true, "");
                z8 = cmm.FormatAmount(Convert.ToString(dr["tx_cs_pd_csh"]), true, "");
                z9 = cmm.FormatAmount(Convert.ToString(dr["intrst"]), true, "");
                z10 = cmm.FormatAmount(Convert.ToString(dr["lat_fee"]), true, "");

                rtfFunc.PrintInTable(ref mrtf, new object[] {
                    "\\L", z1
                    , "\\R"
                    , z2
                    , z3
                    , z4
                    ,z5
                    ,z6
                    ,z7
                    ,z8
                    ,z9
                    ,z10
                });
            }
        }

        /// <summary>
        /// Payment of tax in one bordered table built from two AddTable calls: a seven-column
        /// caption row, then twelve-column caption, number and data rows.
        /// </summary>
        private void PrintPoint6_1_New(RTF mrtf)
        {
            ////----For 6-----
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            //for printing different header
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, maxWidth });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "6.1", "\\B", "\\L", "\\B", "Payment of Tax" });
            mrtf.EndTable();
            //------------------

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // First-row edges. Cell 3 runs from 2100 to 5500 and sits over the four ITC columns of
            // the next edge list (2100–3000, 3000–3900, 3900–4800, 4800–5500); the last cell, 8200
            // to maxWidth, sits over Tax, Interest and Late Fee.
            rtfFunc.DefineArray(ref colwidth, new object[] {
                1100
                ,2100
                ,5500
                ,6400
                ,7300
                ,8200
                ,maxWidth
            });

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Several captions continue on the next row: "Tax Payable Other-" above "than Reverse
            // Charge", "Balance Payable" above "in Cash", "Tax Payable on" above "Reverse Charge",
            // and "Total Tax" above "Payable in Cash".
            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                , ""
                , "Tax Payable Other-"
                , "Paid Through ITC"
                , "Balance Payable"
                , "Tax Payable on"
                , "Total Tax"
                , "Paid in Cash"
            });

            // Twelve edges; 5500, 6400, 7300 and 8200 repeat from the first row so the single-cell
            // captions line up with the columns below. The second AddTable follows without an
            // EndTable, and one EndTable closes the section.
            rtfFunc.DefineArray(ref colwidth, new object[] {
                1100
                ,2100
                ,3000
                ,3900
                ,4800
                ,5500
                ,6400
                ,7300
                ,8200
                ,9000
                ,9800
                ,maxWidth
            });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                , "Description"
                , "than Reverse Charge"
                , "IGST"
                , "CGST"
                , "SGST/UT Tax"
                , "Cess"
                , "in Cash"
                , "Reverse Charge"
                , "Payable in Cash"
                , "Tax"
                , "Interest"
                , "Late Fee"
            });

            // The number row is written as literals, so z1 to z12 keep whatever was last assigned
            // until the loop below overwrites them.
            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                , "(1)", "(2)", "(3)", "(4)", "(5)", "(6)", "(7)", "(8)", "(9)", "(10)", "(11)", "(12)"
            });

            // Data rows come from Tables[5]; each row assigns all twelve buffers before printing,
            // so nothing carries from one row to the next.
            DataTable dt = dsgstr3b.Tables[5].Copy();
            foreach (DataRow dr in dt.Rows)
            {
                z1 = Convert.ToString(dr["descrip"]);
                // tx_pay_nrc through pd_csh_ltfee fill the eleven value columns in caption order.
                z2 = cmm.FormatAmount(Convert.ToString(dr["tx_pay_nrc"]), true, "");
                z3 = cmm.FormatAmount(Convert.ToString(dr["pd_itc_igst"]), true, "");
                z4 = cmm.FormatAmount(Convert.ToString(dr["pd_itc_cgst"]), true, "");
                z5 = cmm.FormatAmount(Convert.ToString(dr["pd_itc_sgst"]), true, "");
                z6 = cmm.FormatAmount(Convert.ToString(dr["pd_itc_cess"]), true, "");
                z7 = cmm.FormatAmount(Convert.ToString(dr["bal_py_csh"]), true, "");
                z8 = cmm.FormatAmount(Convert.ToString(dr["tx_pay_rc"]), true, "");
                z9 = cmm.FormatAmount(Convert.ToString(dr["tot_tx_pay_csh"]), true, "");
                z10 = cmm.FormatAmount(Convert.ToString(dr["pd_csh_tx"]), true, "");
                z11 = cmm.FormatAmount(Convert.ToString(dr["pd_csh_intrst"]), true, "");
                z12 = cmm.FormatAmount(Convert.ToString(dr["pd_csh_ltfee"]), true, "");

                rtfFunc.PrintInTable(ref mrtf, new object[] {
                    "\\L", z1
                    , "\\R"
                    , z2
                    , z3
                    , z4
                    ,z5
                    ,z6
                    ,z7
                    ,z8
                    ,z9
                    ,z10
                    ,z11
                    ,z12
                });
            }

            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        private void PrintPoint6_2(RTF mrtf, DataTable tbl)
        {
            ////----For 6.2-----
            fontbold = false;
            // TDS/TCS credit: a title row with edge 14000, then a four-column grid filled from
            // Tables[5].
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            //for printing different header
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 14000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "6.2", "\\B", "\\L", "\\B", "TDS/TCS Credit" });
            mrtf.EndTable();
            //------------------

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // Description up to 4000, then two 3000-wide columns to 10000 and a last column 4000
            // wide to 14000.
            rtfFunc.DefineArray(ref colwidth, new object[] {
                Convert.ToInt32(4000)  // 1
                ,Convert.ToInt32(7000)  // 2
                ,Convert.ToInt32(10000)  // 3
                ,Convert.ToInt32(14000)  // 4
            });

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                , "Details"
                , "IGST"
                , "CGST"
                , "SGST/UT Tax"
                });

            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)";
            rtfFunc.PrintInTable(ref mrtf, new object[] {
                "\\C"
                , z1
                , z2
                , z3
                , z4
            });

            FunFillPoint6_2(mrtf);

            mrtf.EndTable();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Reads the same Tables[5] as PrintPoint6_1_New but only its descrip, igst, cgst and sgst
        /// columns.
        /// </summary>
        private void FunFillPoint6_2(RTF mrtf)
        {
            //----For 6.2 FILL-----
            DataTable dt = dsgstr3b.Tables[5].Copy();
            z1 = z2 = z3 = z4 = "";
            foreach (DataRow dr in dt.Rows)
            {
                z1 = Convert.ToString(dr["descrip"]);
                z2 = cmm.FormatAmount(Convert.ToString(dr["igst"]), true, "");
                z3 = cmm.FormatAmount(Convert.ToString(dr["cgst"]), true, "");
                z4 = cmm.FormatAmount(Convert.ToString(dr["sgst"]), true, "");

                rtfFunc.PrintInTable(ref mrtf, new object[] {
                    "\\L", z1
                    , "\\R"
                    , z2
                    , z3
                    , z4
                    });
            }
        }

        /// <summary>
        /// Ends the form with a verification heading, the declaration text and a row with the
        /// client code, all in borderless tables except for the code row.
        /// </summary>
        private void PrintDeclaration(RTF mrtf, DataTable tbl)
        {
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            //for printing different header
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            // One column up to maxWidth, the same right edge as the section grids.
            rtfFunc.DefineArray(ref colwidth, new object[] { maxWidth });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "Verification (by authorised signatory)" });
            mrtf.EndTable();
            //------------------

            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { maxWidth });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "I hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my knowledge and belief and nothing has been concealed there from." });
            mrtf.EndTable();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            // Only the bottom border is turned on for the code row; it is still true when this
            // method returns, and the RETFILE block in PrintRTF sets all four borders itself.
            BottomBorder = true;
            rtfFunc.DefineArray(ref colwidth, new object[] { 2000, maxWidth });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Label up to 2000, then the client code in bold from 2000 to maxWidth.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "BrineVik(Code No.) :", "\\L", "\\B", codeno });
            mrtf.EndTable();

            mrtf.NewParaGraph();
        }
    }
}
