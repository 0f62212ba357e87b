/*
 * Builds the Form GSTR-3 monthly return as an RTF document through an RTFDoc.RTF writer, taking
 * the amounts from a DataSet handed to the constructor. PrintRTF writes the page setup, the title
 * block and the identity tables. It then calls the printers for sections 3 to 11 under the Part-A
 * heading, sections 12 to 15 under Part-B, and finally the verification block, in a fixed order.
 * Each table is built the same way: layout fields are assigned, AddTable is called, rows go out
 * through RTFFunctions.PrintInTable, and EndTable closes the table. The data-driven sections read
 * DataSet tables by position (0 to 20 and 28) and column name, and print a blank row when nothing
 * matches. Because every layout setting lives in a shared field, a section inherits whatever the
 * previous one left unless it sets that field itself.
 */
using System;
using System.Data;

using RTFDoc;

namespace GstReporting
{
    /// <summary>
    /// One instance holds one DataSet and a large set of layout fields that every printing method
    /// overwrites before it calls AddTable. The fields are not reinitialised per run, so a second
    /// PrintRTF on the same instance starts from the values the first run left behind. For example,
    /// MergeCols1 and MergeCols2 would then be {0} instead of the empty arrays the initialisers
    /// give.
    /// </summary>
    public class ClsGSTR3_New
    {
        string ClintID;
        private System.Int32 AssYear;
        private System.Int32 Period;
        /// <summary>
        /// Every printing method takes the writer as a parameter that is also named mrtf, and that
        /// parameter hides this field inside those methods.
        /// </summary>
        private RTFDoc.RTF mrtf;
        /// <summary>
        /// These are staging variables for FontBold and FontSize. Both methods take their arguments
        /// by ref, and a ref argument must be an assignable variable, so a size such as "10" or a
        /// bold flag is written here before each call instead of being passed as a literal.
        /// </summary>
        private bool fontbold;
        private bool italic;
        /// <summary>
        /// This is the second ref argument of every FontSize call. This class never assigns it, so
        /// it holds the default 0 unless FontSize writes back through the ref.
        /// </summary>
        private byte fb;
        private bool uLine;
        private bool line;
        private string fontsize = "";
        /// <summary>
        /// The page margins are handed to PageSettings as strings, each ".5". PageSettings is
        /// called once, near the start of PrintRTF and before any text is typed.
        /// </summary>
        private string LeftMargin = ".5";
        private string RightMargin = ".5";
        private string TopMargin = ".5";
        private string BotMargin = ".5";
        private bool FirstPage = true;
        /// <summary>
        /// pageorientation, col136printer and shirnk are never assigned in this class, so
        /// PageSettings receives 0, false and 0 for them.
        /// </summary>
        private short pageorientation;
        private bool col136printer;
        /// <summary>
        /// This value goes to PageSettings by ref along with the margins and flags.
        /// </summary>
        private short samefontforwhole = 16;
        private string FontSize = "12";
        private bool FontBold = true;
        /// <summary>
        /// Row-height argument given unchanged to every AddTable call.
        /// </summary>
        private short ColumnHeight = 150;
        /// <summary>
        /// These are table and cell-data alignment codes in the same one-letter style that
        /// mrtf.Alignment takes ("L", "C"). They reach every AddTable unchanged. Alignment inside a
        /// row comes instead from the @"\L", @"\C" and @"\R" markers placed among the PrintInTable
        /// cell texts.
        /// </summary>
        private string TableAlignment = "L";
        private string ColDataAlignment = "C";
        /// <summary>
        /// Cell padding passed to AddTable: the top padding is 5, and left, right and bottom stay
        /// at their default 0.
        /// </summary>
        private short CellTopMargin = 5;
        private short CellLeftMargin;
        private short CellRightMargin;
        private short CellBottomMargin;
        /// <summary>
        /// Unlike most settings, this flag goes to AddTable by value. It is never set, so it stays
        /// false.
        /// </summary>
        private bool inncol;
        /// <summary>
        /// MergeRowNo, MergeCols1 and MergeCols2 describe merging for AddTable. Every section from
        /// 4.1 onward sets both arrays to {0} and MergeRowNo to 0 before its heading table.
        /// PrintRTF and PrintPt3 run earlier, so they pass the initial empty arrays and 0.
        /// </summary>
        private short MergeRowNo;
        private short[] MergeCols1 = new short[0];
        private short[] MergeCols2 = new short[0];
        /// <summary>
        /// TopBotBothBorder, FontRotateOnMergeRow, KeepRowtogether (true), MergeValue,
        /// CellAlignment and strShowShadow keep their initial values and are passed as they are to
        /// every AddTable.
        /// </summary>
        private byte TopBotBothBorder;
        private bool FontRotateOnMergeRow;
        private bool KeepRowtogether = true;
        private string MergeValue = "";
        private byte shirnk;
        /// <summary>
        /// This array holds the column edges for the next AddTable, and DefineArray rewrites it
        /// before almost every table. The values rise to the table's right edge: 10000 up to
        /// section 5, and 11000 from section 6 on. Each row printed into the table must carry one
        /// cell text per value. Repeated edge values keep columns lined up across stacked tables;
        /// for example, 1000, 6000, 8000, 10000 gives spans of 1000, 5000, 2000 and 2000.
        /// </summary>
        private short[] colwidth = new short[0];
        /// <summary>
        /// These are column lists for AddTable, set through DefineArray. The borderless heading
        /// tables use {1,2,3}, {1} or {1,2}, PrintPt3's first heading uses {2} and {1}, and the
        /// bordered grids use {0}. Like every layout field they persist, so a method that does not
        /// set them, such as print4_tblMainSetting, uses whatever the caller left.
        /// </summary>
        private short[] LeftLineRemove = new short[0];
        private short[] RightLineRemove = new short[0];
        /// <summary>
        /// This lists the columns of a sub-heading row that sit under a shared heading cell, for
        /// example {3,4} under "Amount of Tax" in 4.1. Each section resets it to {0} before its
        /// numbered row. The next section's first tables then use that {0} without setting it, so
        /// the reset must stay in place at the end of every section.
        /// </summary>
        private short[] TopLineDisplay = new short[0];
        private short[] BottomLineDisplay = new short[0];
        /// <summary>
        /// These are the outer borders for the next AddTable. Heading tables turn all four off. In
        /// each grid the first header row has BottomBorder off, the sub-heading row has TopBorder
        /// off, and the numbered and data rows have all four on.
        /// </summary>
        private bool TopBorder;
        private bool BottomBorder;
        private bool LeftBorder;
        private bool RightBorder;
        private string CellAlignment = "";
        private string strShowShadow = "";
        private byte DosFont = 13;
        /// <summary>
        /// Ref buffer for TypeText, used by printSingleLine and PrintDeclaration.
        /// </summary>
        string TypeText;
        string TypeTableText;
        /// <summary>
        /// PrintPt3 declares a local char[] named Arr, which hides this field inside that method.
        /// </summary>
        private string[] Arr;
        private bool FontUnderline;
        /// <summary>
        /// These are scratch cell texts shared by every section: a section fills z1 onward with the
        /// row texts, prints them, and blanks them again. The captions "(1)" to "(21)" are always
        /// assigned in the same fixed pattern. z1 to z13 carry their own numbers, but z20 and z21
        /// hold "(14)" and "(15)", z14 to z16 hold "(16)" to "(18)", z18 and z19 hold "(19)" and
        /// "(20)", and z17 holds "(21)".
        /// </summary>
        string z0, z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25;
        private short[] RemoveTopBorder = new short[0];
        // Create object of RTFFunctions File Class 
        RTFFunctions rtfFunc = new RTFFunctions();
        /// <summary>
        /// This is the source DataSet, and its tables are addressed by position. Table 0 holds
        /// turnover, 1 the zero-rated and export rows keyed by txtype, and 2 the exempt, nil and
        /// non-GST figures. Tables 3 to 18 are the rate-wise rows for sections 4.1 to 5B, 19 is
        /// section 7 by sName, 20 is section 6 by ty, and 28 is section 9 by ent_type. The empty
        /// initial DataSet is replaced by the constructor argument.
        /// </summary>
        System.Data.DataSet dsVat = new System.Data.DataSet();
        /// <summary>
        /// This stores the given DataSet as the source for every section and reads nothing yet. A
        /// null or too-short DataSet therefore only fails once PrintRTF starts reading tables, with
        /// an exception from the first access that cannot be met.
        /// </summary>
        public ClsGSTR3_New(DataSet ds)
        {
            this.dsVat = ds;
        }

        /// <summary>
        /// This writes the whole return into the given writer in one pass: page setup, title, the
        /// Year and Month boxes, GSTN and names, the Part-A heading with sections 3 to 11, the
        /// Part-B heading with sections 12 to 15, and the verification. The section methods share
        /// the field state, so their order matters. For example, PrintPt3's heading tables use the
        /// TopLineDisplay value of {0} that this method sets before the identity grid.
        /// </summary>
        public void PrintRTF(RTFDoc.RTF mrtf)
        {
            // This local is a ref buffer: it first carries the name passed to Add, and then the
            // literal texts passed to TypeText.
            string MyPictureFile;
            mrtf.Alignment("L");

            MyPictureFile = "GSTR3.rtf";

            // The name "GSTR3.rtf" is passed to Add before PageSettings and before any text is
            // typed.
            mrtf.Add(ref MyPictureFile);
            // All page arguments go by ref, which is why the margins and flags are fields rather
            // than literals.
            mrtf.PageSettings(ref pageorientation,
                    ref LeftMargin, ref RightMargin, ref TopMargin,
                    ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);


            // Sets centre alignment, size 10 and bold off before the title lines.
            mrtf.Alignment("C");
            mrtf.NewParaGraph();
            fontsize = "10";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);

            mrtf.NewParaGraph();
            // The title "Form GSTR-3" is typed at size 16 in bold.
            MyPictureFile = "Form GSTR-3";
            fontsize = "16";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref MyPictureFile);
            mrtf.NewParaGraph();
            // The rule reference is printed as literal placeholder text at size 11, not bold.
            MyPictureFile = "[See Rule…..]";
            fontsize = "11";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref MyPictureFile);

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            // After two paragraph breaks, the "Monthly return" line is typed at size 16.
            fontsize = "16";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);
            MyPictureFile = "Monthly return";
            mrtf.TypeText(ref MyPictureFile);

            #region Year and month

            // The year, month, legal name and trade name are set to empty strings here and nothing
            // in the DataSet feeds them, so those identity cells print blank.
            string txtMonth;
            string txtYear;
            string txtLegalName, txtTradeName;

            txtMonth = ""; txtYear = ""; txtLegalName = ""; txtTradeName = "";

            #endregion
            // Returns to left alignment, size 10 and no bold for the identity tables that follow.
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            mrtf.Alignment("L");
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // ddl Year
            LeftBorder = false;
            // All four outer borders are off for the Year, Month and spacer tables; any lines they
            // show come from the column lists set next.
            RightBorder = false;
            TopBorder = false;
            BottomBorder = false;

            // There are six columns. A blank lead runs from 0 to 7000, "Year" spans 7000–8800
            // (1800 wide), and four cells of 300 each follow, ending at 9100, 9400, 9700 and
            // 10000.
            rtfFunc.DefineArray(ref colwidth, (int)7000, (int)8800, (int)9100, (int)9400, (int)9700, (int)10000);
            // TopLineDisplay {2..6} covers the label, the value and the narrow cells.
            // LeftLineRemove and RightLineRemove {1} name the blank lead column.
            rtfFunc.DefineArray(ref TopLineDisplay, (int)2, (int)3, (int)4, (int)5, (int)6);
            rtfFunc.DefineArray(ref LeftLineRemove, (int)1);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1);

            // Every AddTable in this class passes the same list of layout fields, and only their
            // current values differ. That is why each table is preceded by assignments to exactly
            // the fields it needs changed.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The row has six cell texts for six columns: the blank lead, "Year", the year text
            // (empty here) and three blank cells. The leading @"\L" is a marker, not a cell, so
            // the cell count still matches the six column edges.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "", "Year", txtYear, "", "", "" });
            // The Month row needs fewer columns, so the Year table is closed here and a new one is
            // opened.
            mrtf.EndTable();

            // There are three columns: 0–7000, 7000–8800 and 8800–10000. Edges 7000 and 8800 match
            // the Year table, so "Month" sits directly under "Year".
            rtfFunc.DefineArray(ref colwidth, (int)7000, (int)8800, (int)10000);
            rtfFunc.DefineArray(ref TopLineDisplay, (int)2, (int)3);
            rtfFunc.DefineArray(ref LeftLineRemove, (int)1);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Three texts for three columns: the blank lead, "Month" and the month text.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "", "Month", txtMonth });
            mrtf.EndTable();

            // The columns and TopLineDisplay {2,3} stay the same as the Month table, and side
            // lines are removed on all three columns for the empty spacer row printed below.
            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The spacer row has three empty cells, matching the three column edges still in
            // colwidth.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "", "", "" });
            mrtf.EndTable();




            mrtf.NewParaGraph();

            // From here on the tables are fully bordered, and {0} clears the column lists used for
            // the borderless tables above.
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = true;

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);
            rtfFunc.DefineArray(ref TopLineDisplay, (int)0);

            // There are 18 columns for item 1. A 500-wide serial cell, a 500-wide blank cell and a
            // label cell up to 5500 come first, then fifteen cells of 300 each from 5800 to 10000
            // ((10000-5800)/300 + 1 = 15).
            rtfFunc.DefineArray(ref colwidth, (int)500, (int)1000, (int)5500, (int)5800, (int)6100, (int)6400, (int)6700, (int)7000, (int)7300, (int)7600, (int)7900, (int)8200, (int)8500, (int)8800, (int)9100, (int)9400, (int)9700, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                            ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            // The row has eighteen texts: "1.", a blank, "GSTN" and fifteen blank cells, giving 3
            // + 15 = 18 and matching the column count. The GSTIN cells are not filled from the
            // DataSet.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "1.", "", "GSTN", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" });
            mrtf.EndTable();


            // There are four columns for item 2: serial 0–500, sub-letter 500–1000, label
            // 1000–5500 and value 5500–10000.
            rtfFunc.DefineArray(ref colwidth, (int)500, (int)1000, (int)5500, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                            ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "2.", "(a)", "Legal name of the registered person", txtLegalName });

            // This second row goes into the same table as (a), with a blank serial cell under
            // "2.".
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "", "(b)", "Trade name, if any", txtTradeName });
            mrtf.EndTable();


            mrtf.NewParaGraph();
            // The Part-A heading is centred at size 16 through printSingleLine.
            printSingleLine(mrtf, "C", "16", true, "Part-A (To be auto populated)");

            mrtf.NewParaGraph();
            // The amount note is centred at size 14.
            printSingleLine(mrtf, "C", "14", false, "(Amount in Rs. for all Tables)");

            // The section printers run in form order. Each one starts with its own paragraph break
            // and ends with the z fields blanked and a trailing paragraph break.
            PrintPt3(mrtf);
            PrintPt4_1(mrtf);
            PrintPt4_2(mrtf);
            PrintPt4_3(mrtf);
            PrintPt5_A(mrtf);
            PrintPt5_B(mrtf);
            PrintPt6(mrtf);
            PrintPt7(mrtf);
            PrintPt8(mrtf);
            PrintPt9(mrtf);
            PrintPt10(mrtf);
            PrintPt11(mrtf);

            mrtf.NewParaGraph();
            // The Part-B heading is printed between section 11 and section 12.
            printSingleLine(mrtf, "C", "16", true, "Part-B");
            PrintPt12(mrtf);
            PrintPt13(mrtf);
            PrintPt14(mrtf);
            PrintPt15(mrtf);
            // The verification block comes last and starts right after PrintPt15's closing
            // paragraph break.
            PrintDeclaration(mrtf);
        }

        /// <summary>
        /// Starts a new paragraph, applies sAlignment and sFontSize, and types sText through the
        /// TypeText field, which serves as the ref buffer. The caller's font settings change as a
        /// side effect, because fontsize and fontbold are shared fields and keep the values
        /// assigned here.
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
        /// Prints section 3, the turnover table, followed by its Total row. Row (i) comes from the
        /// first row of Tables[0], rows (ii) to (iv) from the first Tables[1] row whose txtype
        /// matches, and rows (v) to (vii) from the first row of Tables[2]. Each amount is spread
        /// one character per cell across 13 narrow cells, and its parsed value is added to
        /// outTaxable for the Total.
        /// </summary>
        private void PrintPt3(RTFDoc.RTF mrtf)
        {
            // The section opens with a paragraph break and size 10 without bold, which is the font
            // its heading table uses.
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // The heading table has borders on the left, right and top, with the bottom off, and
            // two columns: 0–500 for the number and 500–10000 for the title.
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, (int)500, (int)10000);

            // LeftLineRemove {2} and RightLineRemove {1} name the inner edges of the two heading
            // cells. TopLineDisplay is still {0} from PrintRTF.
            rtfFunc.DefineArray(ref LeftLineRemove, (int)2);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The @"\B" and alignment entries are markers, so only "3." and "Turnover" count as
            // cells, one for each of the two columns.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "3.", @"\B", @"\L", @"\B", "Turnover" });


            mrtf.EndTable();

            // The grid is printed at size 9, and FontBold is re-applied with fontbold still false.
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;

            // There are three header columns: Sr. No. 0–1000, Type of Turnover 1000–6100 and
            // Amount 6100–10000.
            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)6100, (int)10000);

            // {0} clears the heading table's side-line lists so the grid gets its ordinary side
            // lines.
            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "Sr. No.", "Type of Turnover", "Amount" });
            

            // The standard caption pattern; this row prints only z1 to z3.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            // The captions (1), (2) and (3) sit under the three header cells.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3 });
            mrtf.EndTable();
            // All four borders are on for the amount rows, whereas the header row above was
            // printed with BottomBorder off.
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            // There are fifteen columns. 1000 and 6100 repeat the header edges, and thirteen cells
            // of 300 from 6400 to 10000 hold one amount character each, all under the "Amount"
            // heading.
            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)6100, (int)6400, (int)6700, (int)7000, (int)7300,
                        (int)7600, (int)7900, (int)8200, (int)8500, (int)8800, (int)9100, (int)9400, (int)9700, (int)10000);
            // TopLineDisplay returns to {0}. PrintPt4_1's heading tables run with this value
            // because they do not set it themselves.
            rtfFunc.DefineArray(ref TopLineDisplay, (int)0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "";
            z2 = "";
            z3 = "";
            z4 = "";
            z5 = "";
            z6 = "";
            z7 = "";
            z8 = "";
            z9 = "";
            z10 = "";
            z11 = "";
            z12 = "";
            z13 = "";
            z20 = "";
            z21 = "";
            z14 = "";
            z15 = "";
            z16 = "";
            z18 = "";
            z19 = "";
            z17 = "";
            // Row (i) pads the stored text to 13 characters with PadLeft and splits it into
            // characters for the 13 cells. For example, "12500.50" has 8 characters, so 5 spaces
            // come first and the final digit lands in cell 13. PadLeft never shortens text, so a
            // longer value yields more than 13 characters, of which only Arr[0] to Arr[12] are
            // printed. Tables[0] must exist and have a row, otherwise indexing throws.
            char[] Arr = dsVat.Tables[0].Rows[0]["txval"].ToString().PadLeft(13, ' ').ToCharArray();
            double outTaxable = Convert.ToDouble(dsVat.Tables[0].Rows[0]["txval"].ToString() == "" ? "0.00" : dsVat.Tables[0].Rows[0]["txval"].ToString());

            // z1 is the serial, centred by @"\C", and z2 is the description, left-aligned by
            // @"\L". Then @"\R" precedes the 13 single characters, so the row has 2 + 13 = 15
            // cells.
            z1 = "(i)"; z2 = "Taxable [other than zero rated]";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, @"\L", z2, @"\R", Arr[0], Arr[1], Arr[2], Arr[3], Arr[4], Arr[5], Arr[6], Arr[7], Arr[8], Arr[9], Arr[10], Arr[11], Arr[12] });
                        


            // Arr2 is reused for every following row, and each branch below assigns it before the
            // row is printed.
            char[] Arr2 = new char[0];
            // Select returns every Tables[1] row whose txtype equals the code, and only drs[0] is
            // used, so any further rows with the same code are ignored. Tables[1] must exist for
            // Select to run.
            DataRow[] drs = dsVat.Tables[1].Select("txtype='zrsp_to'");
            if (drs.Length > 0)
            {
                Arr2 = drs[0]["txval"].ToString().PadLeft(13, ' ').ToCharArray();
                // The untrimmed text fills the cells, while the trimmed text is parsed and added
                // to outTaxable.
                outTaxable = outTaxable + Convert.ToDouble(drs[0]["txval"].ToString().Trim() == "" ? "0.00" : drs[0]["txval"].ToString().Trim());
            }
            else
            {
                // When no row matches, 13 spaces produce a blank row and the total is unchanged.
                Arr2 = "".PadLeft(13, ' ').ToCharArray();
            }
            z1 = "(ii)"; z2 = "Zero rated supply on payment of Tax";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, @"\L", z2, @"\R", Arr2[0], Arr2[1], Arr2[2], Arr2[3], Arr2[4], Arr2[5], Arr2[6], Arr2[7], Arr2[8], Arr2[9], Arr2[10], Arr2[11], Arr2[12] });
            

            // Row (iii) repeats the lookup with txtype 'zrswp_to'.
            drs = dsVat.Tables[1].Select("txtype='zrswp_to'");
            if (drs.Length > 0)
            {
                Arr2 = drs[0]["txval"].ToString().PadLeft(13, ' ').ToCharArray();
                outTaxable = outTaxable + Convert.ToDouble(drs[0]["txval"].ToString().Trim() == "" ? "0.00" : drs[0]["txval"].ToString().Trim());
            }
            else
            {
                Arr2 = "".PadLeft(13, ' ').ToCharArray();
            }
            z1 = "(iii)"; z2 = "Zero rated supply without payment of Tax";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, @"\L", z2, @"\R", Arr2[0], Arr2[1], Arr2[2], Arr2[3], Arr2[4], Arr2[5], Arr2[6], Arr2[7], Arr2[8], Arr2[9], Arr2[10], Arr2[11], Arr2[12] });
            

            // Row (iv), deemed exports, looks up txtype 'exp_to'.
            drs = dsVat.Tables[1].Select("txtype='exp_to'");
            if (drs.Length > 0)
            {
                Arr2 = drs[0]["txval"].ToString().PadLeft(13, ' ').ToCharArray();
                outTaxable = outTaxable + Convert.ToDouble(drs[0]["txval"].ToString().Trim() == "" ? "0.00" : drs[0]["txval"].ToString().Trim());
            }
            else
            {
                Arr2 = "".PadLeft(13, ' ').ToCharArray();
            }
            z1 = "(iv)"; z2 = "Deemed exports";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, @"\L", z2, @"\R", Arr2[0], Arr2[1], Arr2[2], Arr2[3], Arr2[4], Arr2[5], Arr2[6], Arr2[7], Arr2[8], Arr2[9], Arr2[10], Arr2[11], Arr2[12] });
            

            // Rows (v) to (vii) read three columns from the first row of Tables[2]: exmptd_to,
            // nil_to and non_to. When that table has no row, each of the three rows prints blank
            // and adds nothing to the total.
            if (dsVat.Tables.Count > 1 && dsVat.Tables[2].Rows.Count > 0)
            {
                Arr2 = dsVat.Tables[2].Rows[0]["exmptd_to"].ToString().PadLeft(13, ' ').ToCharArray();
                outTaxable = outTaxable + Convert.ToDouble(dsVat.Tables[2].Rows[0]["exmptd_to"].ToString().Trim()==""?"0.00":dsVat.Tables[2].Rows[0]["exmptd_to"].ToString().Trim());
            }
            else
            {
                Arr2 = "".PadLeft(13, ' ').ToCharArray();
            }

            z1 = "(v)"; z2 = "Exempted";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, @"\L", z2, @"\R", Arr2[0], Arr2[1], Arr2[2], Arr2[3], Arr2[4], Arr2[5], Arr2[6], Arr2[7], Arr2[8], Arr2[9], Arr2[10], Arr2[11], Arr2[12] });
            

            if (dsVat.Tables.Count > 1 && dsVat.Tables[2].Rows.Count > 0)
            {
                Arr2 = dsVat.Tables[2].Rows[0]["nil_to"].ToString().PadLeft(13, ' ').ToCharArray();
                outTaxable = outTaxable + Convert.ToDouble(dsVat.Tables[2].Rows[0]["nil_to"].ToString().Trim() == "" ? "0.00" : dsVat.Tables[2].Rows[0]["nil_to"].ToString().Trim());
            }
            else
            {
                Arr2 = "".PadLeft(13, ' ').ToCharArray();
            }
            z1 = "(vi)"; z2 = "Nil Rated";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, @"\L", z2, @"\R", Arr2[0], Arr2[1], Arr2[2], Arr2[3], Arr2[4], Arr2[5], Arr2[6], Arr2[7], Arr2[8], Arr2[9], Arr2[10], Arr2[11], Arr2[12] });
            

            if (dsVat.Tables.Count > 1 && dsVat.Tables[2].Rows.Count > 0)
            {
                Arr2 = dsVat.Tables[2].Rows[0]["non_to"].ToString().PadLeft(13, ' ').ToCharArray();
                outTaxable = outTaxable + Convert.ToDouble(dsVat.Tables[2].Rows[0]["non_to"].ToString().Trim() == "" ? "0.00" : dsVat.Tables[2].Rows[0]["non_to"].ToString().Trim());
            }
            else
            {
                Arr2 = "".PadLeft(13, ' ').ToCharArray();
            }
            z1 = "(vii)"; z2 = "Non-GST supply";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, @"\L", z2, @"\R", Arr2[0], Arr2[1], Arr2[2], Arr2[3], Arr2[4], Arr2[5], Arr2[6], Arr2[7], Arr2[8], Arr2[9], Arr2[10], Arr2[11], Arr2[12] });


            // The Total is printed only when the sum is non-zero. Amounts that cancel out, such as
            // 100 and -100, therefore leave the Total cells blank.
            if (outTaxable != 0.00)
            {
                // "F" formats with the current culture's default number of decimals, two in common
                // cultures. For example, 1000 + 200 + 50 = 1250 becomes "1250.00", which is padded
                // with 6 spaces to 13 characters. The row cells show the stored text, so a row
                // holding "1000" still prints as "1000".
                Arr2 = outTaxable.ToString("F").PadLeft(13, ' ').ToCharArray();

            }
            else
            {
                Arr2 = "".PadLeft(13, ' ').ToCharArray();
            }
            // The Total row has a blank serial cell.
            z1 = ""; z2 = "Total";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, @"\L", z2, @"\R", Arr2[0], Arr2[1], Arr2[2], Arr2[3], Arr2[4], Arr2[5], Arr2[6], Arr2[7], Arr2[8], Arr2[9], Arr2[10], Arr2[11], Arr2[12] });
            
            mrtf.EndTable();
            // Blanks the shared z fields so the next section starts with empty cells; each
            // numbered section ends with this same reset.
            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }


        /// <summary>
        /// Prints section 4.1, inter-State outward supplies: the headings, the rate/value/tax grid
        /// header, and four blocks A to D. Blocks A, B and C print every row of Tables[3], [4] and
        /// [5] (rate, taxable value, integrated tax and cess), with B leaving the rate cell blank.
        /// Each of them falls back to one blank row when its table has no rows. Block D is
        /// delegated to print4_1_d, which groups Tables[6] by e-commerce operator.
        /// </summary>
        private void PrintPt4_1(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The heading tables for "4." and "4.1" have no outer borders.
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            // Column edges 200 and 10000 give a narrow cell for "4." and the title across the
            // rest.
            rtfFunc.DefineArray(ref colwidth, (int)200, (int)10000);

            // Side lines are removed on columns 1 to 3 and the merge settings are reset. Every
            // later section applies this same preset to its heading tables.
            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // This is the "4." heading. The next AddTable widens the number cell to 400 for "4.1".
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "4.", @"\B", @"\L", @"\B", "Outward supplies" });

            rtfFunc.DefineArray(ref colwidth, (int)400, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "4.1", @"\B", @"\L", @"\B", "Inter-State supplies (Net Supply for the month)" });

            mrtf.EndTable();


            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // The grid's first header row has borders on three sides, with BottomBorder off.
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;

            // There are three header columns: Rate 0–1000, Taxable Value 1000–6000 and Amount of
            // Tax 6000–10000.
            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)6000, (int)10000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "Rate", "Taxable Value", "Amount of Tax" });
            mrtf.EndTable();
            // The sub-heading row keeps the side and bottom borders but turns TopBorder off.
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            // The span 6000–10000 is split at 8000 into Integrated Tax and Cess, while the first
            // two edges repeat the header above.
            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)6000, (int)8000, (int)10000);
            // TopLineDisplay {3,4} names the two columns that sit under the "Amount of Tax" cell.
            rtfFunc.DefineArray(ref TopLineDisplay, (int)3, (int)4);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The two empty first cells sit under Rate and Taxable Value.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "Integrated Tax", "Cess" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            // All four borders are on again and TopLineDisplay returns to {0} for the numbered row
            // and the data blocks.
            rtfFunc.DefineArray(ref TopLineDisplay, (int)0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            // The captions (1) to (4) go one under each of the four columns.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4 });
            mrtf.EndTable();

            // Each block caption is printed in its own full-width single-column table, so it can
            // run across all four data columns.
            rtfFunc.DefineArray(ref colwidth, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "A. Taxable supplies (other than reverse charge and zero rated supply) [Tax Rate Wise]" });
            mrtf.EndTable();

            // The data table reuses the header's four column edges so values line up under their
            // headings.
            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)6000, (int)8000, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Block A prints every row of Tables[3] in stored order, right-aligned. Each value
            // passes through ToString, so numbers appear in their default string form and DBNull
            // prints empty.
            if (dsVat.Tables.Count > 2 && dsVat.Tables[3].Rows.Count > 0)
            {
                for (int j = 0; j < dsVat.Tables[3].Rows.Count; j++)
                {
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R",
                        dsVat.Tables[3].Rows[j]["tx_r"].ToString(),
                        dsVat.Tables[3].Rows[j]["txval"].ToString(),
                        dsVat.Tables[3].Rows[j]["iamt"].ToString(),
                        dsVat.Tables[3].Rows[j]["cess"].ToString()
                    });
                }
            }
            else
            {
                // When there are no rows, one blank four-cell row keeps the block visible in the
                // form.
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "" });
            }
           
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "B. Supplies attracting reverse charge-Tax payable by recipient of supply" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)6000, (int)8000, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Block B takes Tables[4]. Its rate cell is always printed empty, and the same
            // blank-row fallback applies.
            if (dsVat.Tables.Count > 3 && dsVat.Tables[4].Rows.Count > 0)
            {
                for (int j = 0; j < dsVat.Tables[4].Rows.Count; j++)
                {
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R",
                        "",
                        dsVat.Tables[4].Rows[j]["txval"].ToString(),
                        dsVat.Tables[4].Rows[j]["iamt"].ToString(),
                        dsVat.Tables[4].Rows[j]["cess"].ToString()
                    });
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "" });
            }
          
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "C. Zero rated supply made with payment of Integrated Tax" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)6000, (int)8000, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Block C takes Tables[5] with the same four fields as block A.
            if (dsVat.Tables.Count > 4 && dsVat.Tables[5].Rows.Count > 0)
            {
                for (int j = 0; j < dsVat.Tables[5].Rows.Count; j++)
                {
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R",
                        dsVat.Tables[5].Rows[j]["tx_r"].ToString(),
                        dsVat.Tables[5].Rows[j]["txval"].ToString(),
                        dsVat.Tables[5].Rows[j]["iamt"].ToString(),
                        dsVat.Tables[5].Rows[j]["cess"].ToString()
                    });
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "" });
            }
         
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, (int)10000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "D. Out of the supplies mentioned at A, the value of supplies made though an e-commerce operator attracting TCS-[Rate wise]" });
            mrtf.EndTable();


            // For each operator, print4_1_d opens a table, writes that operator's rows and does
            // not end it, so this EndTable closes the last operator's table.
            print4_1_d(mrtf);
            mrtf.EndTable();
            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints one bordered two-column row with the label and the operator's GSTIN, and closes
        /// its table at once. Edge 6000 matches the second edge of the 4.1 grid, so the label
        /// covers the Rate and Taxable Value columns and the GSTIN covers both tax columns.
        /// </summary>
        private void print4_tblGstinSetting(RTFDoc.RTF mrtf, string ecomGstin)
        {
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;

            rtfFunc.DefineArray(ref colwidth, (Int32)6000, (Int32)10000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
           
            // The @"\B" and @"\L" markers precede the label. The GSTIN, which is empty for the
            // no-operator case, fills the second cell.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\B", @"\L", "GSTIN of e-commerce operator", ecomGstin});
            mrtf.EndTable();
        }

        /// <summary>
        /// Opens the four-column table for one operator's rows and leaves it open; the caller
        /// prints into it and ends it. Side-line lists and TopLineDisplay are not set here, so they
        /// keep the values PrintPt4_1 left: {0} for all three.
        /// </summary>
        private void print4_tblMainSetting(RTFDoc.RTF mrtf)
        {

            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = true;

            // These are the same four column edges as the 4.1 data grid, so operator rows line up
            // under Rate, Taxable Value, Integrated Tax and Cess.
            rtfFunc.DefineArray(ref colwidth, (Int32)1000, (Int32)6000, (Int32)8000, (Int32)10000);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          
        }

        /// <summary>
        /// Prints block 4.1 D from Tables[6], grouped by etin. For each distinct non-empty etin it
        /// prints a GSTIN row, opens a table and writes one rate row per matching record. When no
        /// record has an etin, it prints a blank GSTIN row and one blank data row and closes that
        /// table itself. Tables[6] must exist, otherwise the indexer throws before anything is
        /// printed.
        /// </summary>
        private void print4_1_d(RTFDoc.RTF mrtf)
        {
            // DefaultView is the table's single shared view, so the RowFilter values set here stay
            // on Tables[6].DefaultView after this method returns.
            DataView dv = dsVat.Tables[6].DefaultView;
            // isnull(etin,'') maps null to '', so the filter drops records with a null etin as
            // well as those with an empty one.
            dv.RowFilter = "isnull(etin,'')<>''";
            // ToTable(true, "etin") returns one row per distinct etin, in the order each value
            // first appears in the view. For example, records with etins A, B, A give two groups,
            // A and B, with both A records printed together.
            DataTable dt = dv.ToTable(true, "etin");
            // When there are no operators at all, one blank block is printed, its table is ended
            // here, and the method returns early, before the loop.
            if (dt.Rows.Count <= 0)
            {
                print4_tblGstinSetting(mrtf, "");
                print4_tblMainSetting(mrtf);
                z1 = ""; z2 = ""; z3 = "";
                z4 = ""; z5 = ""; z6 = "";
                z7 = ""; z8 = ""; z9 = "";
                z10 = ""; z11 = ""; z12 = "";
                z13 = ""; z20 = ""; z21 = "";
                z14 = ""; z15 = ""; z16 = "";
                z18 = ""; z19 = ""; z17 = "";
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4});
                mrtf.EndTable();

                return;
            }
            // One pass per operator; every pass blanks the z fields before it re-filters the view.
            foreach (DataRow dr in dt.Rows)
            {
                // Re-checks that the distinct value is non-empty before it is used as a filter
                // key.
                if (!string.IsNullOrEmpty(dr["etin"].ToString()))
                {
                    z1 = ""; z2 = ""; z3 = "";
                    z4 = ""; z5 = ""; z6 = "";
                    z7 = ""; z8 = ""; z9 = "";
                    z10 = ""; z11 = ""; z12 = "";
                    z13 = ""; z20 = ""; z21 = "";
                    z14 = ""; z15 = ""; z16 = "";
                    z18 = ""; z19 = ""; z17 = "";
                    // The view is re-filtered to one operator. Single quotes are doubled so the
                    // etin stays a literal inside the filter expression; for example, O'K becomes
                    // 'O''K'.
                    dv.RowFilter = string.Format("isnull(etin,'') = '{0}'", dr["etin"].ToString().Replace("'", "''"));
                    // If the filter matches nothing, a blank block is printed and ended so that
                    // the operator still appears.
                    if (dv.Count == 0)
                    {
                        print4_tblGstinSetting(mrtf, "");
                        print4_tblMainSetting(mrtf);
                        rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4 });
                        mrtf.EndTable();
                    }
                    // Rows come in view order, and all of them go into the single table opened on
                    // the first pass.
                    for (int i = 0; i < dv.Count; i++)
                    {
                        // z1 is not blanked here because the body assigns z1 to z4 before every
                        // print.
                        z2 = ""; z3 = "";
                        z4 = ""; z5 = ""; z6 = "";
                        z7 = ""; z8 = ""; z9 = "";
                        z10 = ""; z11 = ""; z12 = "";
                        z13 = ""; z20 = ""; z21 = "";
                        z14 = ""; z15 = ""; z16 = "";
                        z18 = ""; z19 = ""; z17 = "";

                        DataRowView drv = dv[i];
                        // Only the first row of an operator prints the GSTIN row and opens the
                        // four-column table, so later rows for the same operator join that table.
                        if (i == 0)
                        {
                            string gstin = drv["etin"].ToString();
                            print4_tblGstinSetting(mrtf, gstin);
                            print4_tblMainSetting(mrtf);
                        }
                        // "tx_R" differs in case from "tx_r" used elsewhere. DataColumnCollection
                        // lookup falls back to a case-insensitive match when there is no exact
                        // one, so both resolve to the same column as long as no second column
                        // differs only by case.
                        z1 = drv["tx_R"].ToString();
                        z2 = drv["txval"].ToString();
                        z3 = drv["iamt"].ToString();
                        z4 = drv["cess"].ToString();

                        // The row stays in the open table. The next operator opens a new table
                        // after its GSTIN row, and the caller's EndTable closes the last one.
                        rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R", z1, z2, z3, z4 });
                    }
                }
            }
        }

        /// <summary>
        /// Prints section 4.2, intra-State outward supplies, which has the same structure as 4.1
        /// but with five columns: Rate, Taxable Value, Central Tax, State/UT Tax and Cess. Block A
        /// reads Tables[7] and block B reads Tables[8] with the rate left blank, each with a
        /// blank-row fallback. Block C is delegated to print4_2_c, which groups Tables[9] by
        /// operator.
        /// </summary>
        private void PrintPt4_2(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            // Only the "4.2" heading is printed here, in a single table with a 400-wide number
            // cell.
            rtfFunc.DefineArray(ref colwidth, (int)400, (int)10000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "4.2", @"\B", @"\L", @"\B", "Intra-State supplies (Net supply for the month)" });

            mrtf.EndTable();


            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;

            // There are three header columns: Rate 0–1000, Taxable Value 1000–5500 and Amount of
            // Tax 5500–10000.
            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)5500, (int)10000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "Rate", "Taxable Value", "Amount of Tax" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            // The tax span 5500–10000 is cut at 7000 and 8500 into three cells of 1500 each, for
            // Central, State/UT and Cess.
            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)5500, (int)7000, (int)8500, (int)10000);
            // TopLineDisplay {3,4,5} covers the three columns under "Amount of Tax".
            rtfFunc.DefineArray(ref TopLineDisplay, (int)3, (int)4, (int)5);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "Central Tax", "State /UT Tax", "Cess" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            rtfFunc.DefineArray(ref TopLineDisplay, (int)0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            // The captions (1) to (5) go one under each column.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, z5 });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "A. Taxable supplies (other than reverse charge) [Tax Rate wise]" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)5500, (int)7000, (int)8500, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Block A prints every row of Tables[7] (tx_r, txval, camt, samt, cess), right-aligned
            // and as stored.
            if (dsVat.Tables.Count > 6 && dsVat.Tables[7].Rows.Count > 0)
            {
                for (int j = 0; j < dsVat.Tables[7].Rows.Count; j++)
                {
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R",
                        dsVat.Tables[7].Rows[j]["tx_r"].ToString(),
                        dsVat.Tables[7].Rows[j]["txval"].ToString(),
                        dsVat.Tables[7].Rows[j]["camt"].ToString(),
                        dsVat.Tables[7].Rows[j]["samt"].ToString(),
                        dsVat.Tables[7].Rows[j]["cess"].ToString()
                    });
                }
            }
            else
            {
                // A blank row with five cells keeps the block visible when Tables[7] has no rows.
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "", "" });
            }
            
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "B. Supplies attracting reverse charge- Tax payable by the recipient of supply" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)5500, (int)7000, (int)8500, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Block B takes Tables[8] and prints an empty rate cell followed by the four amounts.
            if (dsVat.Tables.Count > 7 && dsVat.Tables[8].Rows.Count > 0)
            {
                for (int j = 0; j < dsVat.Tables[8].Rows.Count; j++)
                {
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R",
                        "",
                        dsVat.Tables[8].Rows[j]["txval"].ToString(),
                        dsVat.Tables[8].Rows[j]["camt"].ToString(),
                        dsVat.Tables[8].Rows[j]["samt"].ToString(),
                        dsVat.Tables[8].Rows[j]["cess"].ToString()
                    });
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "", "" });
            }
          
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "C. Out of the supplies mentioned at A, the value of supplies made though an e-commerce operator attracting TCS [Rate wise]" });
            mrtf.EndTable();

            // print4_2_c leaves the last operator's table open, and this EndTable closes it.
            print4_2_c(mrtf);
            mrtf.EndTable();

            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// This is the 4.2 version of the GSTIN row. Edge 5500 matches the 4.2 grid, so the label
        /// covers Rate and Taxable Value and the GSTIN covers the three tax columns.
        /// </summary>
        private void print4_2_c_tblGstinSetting(RTFDoc.RTF mrtf, string ecomGstin)
        {
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;

            rtfFunc.DefineArray(ref colwidth, (int)5500, (int)10000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\B", @"\L", "GSTIN of e-commerce operator", ecomGstin });
            mrtf.EndTable();
        }

        /// <summary>
        /// Opens the five-column table for one operator's intra-State rows, leaves it open for the
        /// caller, and resets the merge settings.
        /// </summary>
        private void print4_2_c_tblMainSetting(RTFDoc.RTF mrtf)
        {

            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = true;

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)5500, (int)7000, (int)8500, (int)10000);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
        }

        /// <summary>
        /// Prints block 4.2 C from Tables[9]. It follows print4_1_d step for step but writes five
        /// cells per row: rate, taxable value, central tax, state/UT tax and cess. As there, the
        /// filter left on Tables[9].DefaultView remains after the method returns, and Tables[9]
        /// must exist.
        /// </summary>
        private void print4_2_c(RTFDoc.RTF mrtf)
        {
            DataView dv = dsVat.Tables[9].DefaultView;
            dv.RowFilter = "isnull(etin,'')<>''";
            DataTable dt = dv.ToTable(true, "etin");
            // When no record has an etin, a blank GSTIN row and a blank five-cell row are printed
            // in a table that is closed here, and the method returns early.
            if (dt.Rows.Count <= 0)
            {
                print4_2_c_tblGstinSetting(mrtf, "");
                print4_2_c_tblMainSetting(mrtf);
                z1 = ""; z2 = ""; z3 = "";
                z4 = ""; z5 = ""; z6 = "";
                z7 = ""; z8 = ""; z9 = "";
                z10 = ""; z11 = ""; z12 = "";
                z13 = ""; z20 = ""; z21 = "";
                z14 = ""; z15 = ""; z16 = "";
                z18 = ""; z19 = ""; z17 = "";
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, z5 });
                mrtf.EndTable();

                return;
            }
            foreach (DataRow dr in dt.Rows)
            {
                if (!string.IsNullOrEmpty(dr["etin"].ToString()))
                {
                    z1 = ""; z2 = ""; z3 = "";
                    z4 = ""; z5 = ""; z6 = "";
                    z7 = ""; z8 = ""; z9 = "";
                    z10 = ""; z11 = ""; z12 = "";
                    z13 = ""; z20 = ""; z21 = "";
                    z14 = ""; z15 = ""; z16 = "";
                    z18 = ""; z19 = ""; z17 = "";
                    // The view is re-filtered to one operator, with single quotes doubled so the
                    // etin is taken literally by the filter parser.
                    dv.RowFilter = string.Format("isnull(etin,'') = '{0}'", dr["etin"].ToString().Replace("'", "''"));
                    if (dv.Count == 0)
                    {
                        print4_2_c_tblGstinSetting(mrtf, "");
                        print4_2_c_tblMainSetting(mrtf);
                        // z1 to z5 are all empty from the reset above, so this block prints five
                        // blank cells.
                        rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4 ,z5});
                        mrtf.EndTable();
                    }
                    for (int i = 0; i < dv.Count; i++)
                    {
                        z2 = ""; z3 = "";
                        z4 = ""; z5 = ""; z6 = "";
                        z7 = ""; z8 = ""; z9 = "";
                        z10 = ""; z11 = ""; z12 = "";
                        z13 = ""; z20 = ""; z21 = "";
                        z14 = ""; z15 = ""; z16 = "";
                        z18 = ""; z19 = ""; z17 = "";

                        DataRowView drv = dv[i];
                        // The first record of each operator opens its GSTIN row and table, and the
                        // remaining records print into that table.
                        if (i == 0)
                        {
                            string gstin = drv["etin"].ToString();
                            print4_2_c_tblGstinSetting(mrtf, gstin);
                            print4_2_c_tblMainSetting(mrtf);
                        }
                        // "tx_R" resolves to the tx_r column through DataColumnCollection's
                        // case-insensitive fallback.
                        z1 = drv["tx_R"].ToString();
                        z2 = drv["txval"].ToString();
                        z3 = drv["camt"].ToString();
                        z4 = drv["samt"].ToString();
                        z5 = drv["cess"].ToString();

                        rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R", z1, z2, z3, z4, z5 });
                    }
                }
            }
        }

        /// <summary>
        /// Prints section 4.3, the tax effect of amendments to outward supplies, in a six-column
        /// grid: Rate, Net differential value, Integrated, Central, State/UT and Cess. The
        /// inter-State blocks read Tables[10], [11] and [12] and fill integrated tax and cess,
        /// leaving central and state blank. The intra-State blocks read Tables[13] and [14] and
        /// fill central and state tax, leaving integrated blank. Each block falls back to one blank
        /// row.
        /// </summary>
        private void PrintPt4_3(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, (int)400, (int)10000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "4.3", @"\B", @"\L", @"\B", "Tax effect of amendments made in respect of outward supplies" });
            mrtf.EndTable();

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;

            // There are three header columns: Rate 0–1000, Net differential value 1000–4000 and
            // Amount of Tax 4000–10000.
            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)4000, (int)10000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "Rate", "Net differential value", "Amount of Tax" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            // The span 4000–10000 is split at 5500, 7000 and 8500 into four tax cells of 1500
            // each.
            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)4000, (int)5500, (int)7000, (int)8500, (int)10000);
            // TopLineDisplay {3,4,5,6} covers the four tax columns under "Amount of Tax".
            rtfFunc.DefineArray(ref TopLineDisplay, (int)3, (int)4, (int)5, (int)6);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "Integrated Tax", "Central Tax", "State /UT Tax", "Cess" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            rtfFunc.DefineArray(ref TopLineDisplay, (int)0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            // The captions (1) to (6) go one under each column.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, z5, z6 });
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, (int)10000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The "(I)" group caption and the "A" block caption are printed as two rows of one
            // full-width table.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "(I) Inter-State supplies" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "A Taxable supplies (other than reverse charge and Zero Rated supply made with payment of Integrated Tax) [Rate wise]" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)4000, (int)5500, (int)7000, (int)8500, (int)10000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Block (I) A prints Tables[10] rows with integrated tax and cess. The two empty
            // strings hold the Central and State/UT columns so the cess lands in column 6.
            if (dsVat.Tables.Count > 9 && dsVat.Tables[10].Rows.Count > 0)
            {
                for (int j = 0; j < dsVat.Tables[10].Rows.Count; j++)
                {
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R",
                        dsVat.Tables[10].Rows[j]["tx_r"].ToString(),
                        dsVat.Tables[10].Rows[j]["txval"].ToString(),
                        dsVat.Tables[10].Rows[j]["iamt"].ToString(),
                        "",
                        "",
                        dsVat.Tables[10].Rows[j]["cess"].ToString()
                    });
                }
            }
            else
            {
                // The blank fallback row has six cells, one per column.
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "", "", "" });
            }
          
            mrtf.EndTable();
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)10000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "B Zero rated supply made with payment of Integrated Tax [Rate wise]" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)4000, (int)5500, (int)7000, (int)8500, (int)10000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Block (I) B, zero-rated supplies with integrated tax, reads Tables[11] in the same
            // layout.
            if (dsVat.Tables.Count > 10 && dsVat.Tables[11].Rows.Count > 0)
            {
                for (int j = 0; j < dsVat.Tables[11].Rows.Count; j++)
                {
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R",
                        dsVat.Tables[11].Rows[j]["tx_r"].ToString(),
                        dsVat.Tables[11].Rows[j]["txval"].ToString(),
                        dsVat.Tables[11].Rows[j]["iamt"].ToString(),
                        "",
                        "",
                        dsVat.Tables[11].Rows[j]["cess"].ToString()
                    });
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "", "", "" });
            }
          
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)10000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "C Out of the Supplies mentioned at A, the value of supplies made though an e-commerce operator attracting TCS" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)4000, (int)5500, (int)7000, (int)8500, (int)10000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Block (I) C, the e-commerce subset, reads Tables[12] in the same layout.
            if (dsVat.Tables.Count > 11 && dsVat.Tables[12].Rows.Count > 0)
            {
                for (int j = 0; j < dsVat.Tables[12].Rows.Count; j++)
                {
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R",
                        dsVat.Tables[12].Rows[j]["tx_r"].ToString(),
                        dsVat.Tables[12].Rows[j]["txval"].ToString(),
                        dsVat.Tables[12].Rows[j]["iamt"].ToString(),
                        "",
                        "",
                        dsVat.Tables[12].Rows[j]["cess"].ToString()
                    });
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "", "", "" });
            }
         
            mrtf.EndTable();
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)10000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // "(II)" and its "A" caption share one full-width table.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "(II) Intra-state supplies" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "A Taxable supplies (other than reverse charge) [Rate wise]" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)4000, (int)5500, (int)7000, (int)8500, (int)10000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Block (II) A prints Tables[13] rows with the Integrated Tax cell empty and camt and
            // samt in the Central and State/UT columns.
            if (dsVat.Tables.Count > 12 && dsVat.Tables[13].Rows.Count > 0)
            {
                for (int j = 0; j < dsVat.Tables[13].Rows.Count; j++)
                {
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R",
                        dsVat.Tables[13].Rows[j]["tx_r"].ToString(),
                        dsVat.Tables[13].Rows[j]["txval"].ToString(),
                        "",
                        dsVat.Tables[13].Rows[j]["camt"].ToString(),
                        dsVat.Tables[13].Rows[j]["samt"].ToString(),
                        dsVat.Tables[13].Rows[j]["cess"].ToString()
                    });
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "", "", "" });
            }
          
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)10000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "B Out of the supplies mentioned at A, the value of supplies made though an e-commerce operator attracting TCS" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)4000, (int)5500, (int)7000, (int)8500, (int)10000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Block (II) B reads Tables[14] in the intra-State layout.
            if (dsVat.Tables.Count > 13 && dsVat.Tables[14].Rows.Count > 0)
            {
                for (int j = 0; j < dsVat.Tables[14].Rows.Count; j++)
                {
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R",
                        dsVat.Tables[14].Rows[j]["tx_r"].ToString(),
                        dsVat.Tables[14].Rows[j]["txval"].ToString(),
                        "",
                        dsVat.Tables[14].Rows[j]["camt"].ToString(),
                        dsVat.Tables[14].Rows[j]["samt"].ToString(),
                        dsVat.Tables[14].Rows[j]["cess"].ToString()
                    });
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "", "", "" });
            }
          
            mrtf.EndTable();

            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints the "5." heading and section 5A, inward supplies taxed on reverse charge, in the
        /// same six-column grid as 4.3: Rate of tax, Taxable Value, Integrated, Central, State/UT
        /// and Cess. Inter-State rows come from Tables[15] with integrated tax, and intra-State
        /// rows come from Tables[16] with central and state tax. Each falls back to a blank row
        /// when its table is empty.
        /// </summary>
        private void PrintPt5_A(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            // A 200-wide number cell is used for "5."; the "5A." line that follows uses 400.
            rtfFunc.DefineArray(ref colwidth, (int)200, (int)10000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // This is the "5." heading row. "5A." follows in a second AddTable with a wider number
            // cell, as in 4.1.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "5.", @"\B", @"\L", @"\B", "Inward supplies attracting reverse charge including import of services (Net of advance adjustments)" });

            rtfFunc.DefineArray(ref colwidth, (int)400, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "5A.", @"\B", @"\L", @"\B", "Inward supplies on which tax is payable on reverse charge basis" });

            mrtf.EndTable();


            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;

            // There are three header columns: Rate of tax 0–1000, Taxable Value 1000–4000 and
            // Amount of Tax 4000–10000.
            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)4000, (int)10000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "Rate of tax", "Taxable Value", "Amount of Tax" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)4000, (int)5500, (int)7000, (int)8500, (int)10000);
            // TopLineDisplay {3,4,5,6} names the four tax columns under "Amount of Tax".
            rtfFunc.DefineArray(ref TopLineDisplay, (int)3, (int)4, (int)5, (int)6);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "Integrated Tax", "Central Tax", "State/UT tax", "Cess" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            rtfFunc.DefineArray(ref TopLineDisplay, (int)0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            // The captions (1) to (6) go one under each column.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, z5, z6 });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "(I) Inter-State inward supplies [Rate Wise]" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)4000, (int)5500, (int)7000, (int)8500, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Inter-State reverse-charge rows come from Tables[15], with integrated tax and cess
            // only.
            if (dsVat.Tables.Count > 14 && dsVat.Tables[15].Rows.Count > 0)
            {
                for (int j = 0; j < dsVat.Tables[15].Rows.Count; j++)
                {
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R",
                        dsVat.Tables[15].Rows[j]["tx_r"].ToString(),
                        dsVat.Tables[15].Rows[j]["txval"].ToString(),
                        dsVat.Tables[15].Rows[j]["iamt"].ToString(),
                        "",
                        "",
                        dsVat.Tables[15].Rows[j]["cess"].ToString()
                    });
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "", "", "" });
            }
          
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "(II) Intra-State inward supplies [Rate Wise]" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)4000, (int)5500, (int)7000, (int)8500, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Intra-State reverse-charge rows come from Tables[16], with the Integrated cell
            // empty.
            if (dsVat.Tables.Count > 15 && dsVat.Tables[16].Rows.Count > 0)
            {
                for (int j = 0; j < dsVat.Tables[16].Rows.Count; j++)
                {
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R",
                        dsVat.Tables[16].Rows[j]["tx_r"].ToString(),
                        dsVat.Tables[16].Rows[j]["txval"].ToString(),
                        "",
                        dsVat.Tables[16].Rows[j]["camt"].ToString(),
                        dsVat.Tables[16].Rows[j]["samt"].ToString(),
                        dsVat.Tables[16].Rows[j]["cess"].ToString()
                    });
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "", "", "" });
            }
          
            mrtf.EndTable();

            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints section 5B, the tax effect of amendments on reverse-charge supplies, using the
        /// same grid as 5A but headed "Differential Taxable Value". Inter-State rows come from
        /// Tables[17] and intra-State rows from Tables[18], in the same cell layout as 5A.
        /// </summary>
        private void PrintPt5_B(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, (int)400, (int)10000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "5B.", @"\B", @"\L", @"\B", "Tax effect of amendments in respect of supplies attracting reverse charge" });

            mrtf.EndTable();


            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)4000, (int)10000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The header is the same as 5A except that the value column is titled as a
            // differential value.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "Rate of tax", "Differential Taxable Value", "Amount of Tax" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)4000, (int)5500, (int)7000, (int)8500, (int)10000);
            rtfFunc.DefineArray(ref TopLineDisplay, (int)3, (int)4, (int)5, (int)6);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "Integrated Tax", "Central Tax", "State/UT tax", "Cess" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            rtfFunc.DefineArray(ref TopLineDisplay, (int)0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, z5, z6 });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "(I) Inter-State inward supplies [Rate Wise]" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)4000, (int)5500, (int)7000, (int)8500, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Inter-State amendment rows come from Tables[17]: rate, value, integrated tax, two
            // empty cells, then cess.
            if (dsVat.Tables.Count > 16 && dsVat.Tables[17].Rows.Count > 0)
            {
                for (int j = 0; j < dsVat.Tables[17].Rows.Count; j++)
                {
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R",
                        dsVat.Tables[17].Rows[j]["tx_r"].ToString(),
                        dsVat.Tables[17].Rows[j]["txval"].ToString(),
                        dsVat.Tables[17].Rows[j]["iamt"].ToString(),
                        "",
                        "",
                        dsVat.Tables[17].Rows[j]["cess"].ToString()
                    });
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "", "", "" });
            }
           
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "(II) Intra-State inward supplies [Rate Wise]" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)1000, (int)4000, (int)5500, (int)7000, (int)8500, (int)10000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Intra-State amendment rows come from Tables[18]: rate, value, an empty integrated
            // cell, then central, state and cess.
            if (dsVat.Tables.Count > 17 && dsVat.Tables[18].Rows.Count > 0)
            {
                for (int j = 0; j < dsVat.Tables[18].Rows.Count; j++)
                {
                    rtfFunc.PrintInTable(ref mrtf, new object[] { @"\R",
                        dsVat.Tables[18].Rows[j]["tx_r"].ToString(),
                        dsVat.Tables[18].Rows[j]["txval"].ToString(),
                        "",
                        dsVat.Tables[18].Rows[j]["camt"].ToString(),
                        dsVat.Tables[18].Rows[j]["samt"].ToString(),
                        dsVat.Tables[18].Rows[j]["cess"].ToString()
                    });
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "", "", "" });
            }
          
            mrtf.EndTable();

            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints section 6, input tax credit, as a ten-column grid: Rate, Taxable Value, four tax
        /// columns and four ITC columns. The current-period rows (a) Inputs, (b) Input services and
        /// (c) Capital goods take their values from the first Tables[20] row whose ty is 'GI', 'S'
        /// or 'CG' respectively. The amendment rows below are printed blank.
        /// </summary>
        private void PrintPt6(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            // From section 6 on, tables end at 11000 instead of 10000.
            rtfFunc.DefineArray(ref colwidth, (int)200, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "6.", @"\B", @"\L", @"\B", "Input tax credit" });

            // The second heading has three columns: a 400-wide empty number cell, then the heading
            // text split at 7250 into the main phrase and the bracketed note.
            rtfFunc.DefineArray(ref colwidth, (int)400, (int)7250, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Only "" (the number cell), the heading phrase and the bracketed note are cells, one
            // for each of the three columns; the @"\B" and @"\L" entries are markers.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "", @"\B", @"\L", @"\B", "ITC on inward taxable supplies, including imports and ITC received from ISD", @"\L", " [Net of debit notes/credit notes]" });

            mrtf.EndTable();


            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;

            // There are four header columns: Rate 0–2000, Taxable Value 2000–3000, Amount of Tax
            // 3000–7000 and Amount of ITC 7000–11000.
            rtfFunc.DefineArray(ref colwidth, (int)2000, (int)3000, (int)7000, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "Rate", "Taxable Value", "Amount of Tax", "Amount of ITC" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            // There are ten sub-columns. Four cells of 1000 between 3000 and 7000 sit under Amount
            // of Tax, and four between 7000 and 11000 sit under Amount of ITC.
            rtfFunc.DefineArray(ref colwidth, (int)2000, (int)3000, (int)4000, (int)5000, (int)6000, (int)7000, (int)8000, (int)9000, (int)10000, (int)11000);
            // TopLineDisplay {3..10} covers the eight cells under the two shared headings.
            rtfFunc.DefineArray(ref TopLineDisplay, (int)3, (int)4, (int)5, (int)6, (int)7, (int)8, (int)9, (int)10);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The four tax names repeat once for tax and once for ITC.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "Integrated Tax", "Central Tax", "State/ UT Tax", "CESS", "Integrated Tax", "Central Tax", "State/ UT Tax", "CESS" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            rtfFunc.DefineArray(ref TopLineDisplay, (int)0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            // The captions (1) to (10) use z1 to z10, which are also the highest z fields any
            // section prints.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10 });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "(I) On account of supplies received and debit notes/credit notes received during the current tax period" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)2000, (int)3000, (int)4000, (int)5000, (int)6000, (int)7000, (int)8000, (int)9000, (int)10000, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The row label goes in the first column, under the Rate heading, and the amounts fill
            // the other nine cells.
            z1 = "(a) Inputs";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            // The amounts come from the first Tables[20] row with ty 'GI'. When there are no rows
            // or no match, z2 to z10 stay blank from the line above.
            if (dsVat.Tables.Count > 19)
            {
                if (dsVat.Tables[20].Rows.Count > 0)
                {
                    DataRow[] drs = dsVat.Tables[20].Select("ty='GI'");
                    if (drs.Length > 0)
                    {
                        // txval, iamt, camt, samt and cessamt fill the taxable value and the four
                        // tax columns, and igstavbl, cgstavbl, sgstavbl and cessavbl fill the four
                        // ITC columns.
                        z2 = drs[0]["txval"].ToString();
                        z3 = drs[0]["iamt"].ToString();
                        z4 = drs[0]["camt"].ToString();
                        z5 = drs[0]["samt"].ToString();
                        z6 = drs[0]["cessamt"].ToString();
                        z7 = drs[0]["igstavbl"].ToString();
                        z8 = drs[0]["cgstavbl"].ToString();
                        z9 = drs[0]["sgstavbl"].ToString();
                        z10 = drs[0]["cessavbl"].ToString();
                    }
                }
            }
            
            // "\\R" is the same two characters as @"\R" and right-aligns the nine amounts. Ten
            // cells for ten columns.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7, z8, z9, z10 });

            z1 = "(b) Input services";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            if (dsVat.Tables.Count > 19)
            {
                if (dsVat.Tables[20].Rows.Count > 0)
                {
                    // Input services use ty 'S' with the same column mapping.
                    DataRow[] drs = dsVat.Tables[20].Select("ty='S'");
                    if (drs.Length > 0)
                    {
                        z2 = drs[0]["txval"].ToString();
                        z3 = drs[0]["iamt"].ToString();
                        z4 = drs[0]["camt"].ToString();
                        z5 = drs[0]["samt"].ToString();
                        z6 = drs[0]["cessamt"].ToString();
                        z7 = drs[0]["igstavbl"].ToString();
                        z8 = drs[0]["cgstavbl"].ToString();
                        z9 = drs[0]["sgstavbl"].ToString();
                        z10 = drs[0]["cessavbl"].ToString();
                    }
                }
            }
            
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7, z8, z9, z10 });

            z1 = "(c) Capital goods";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            if (dsVat.Tables.Count > 19)
            {
                if (dsVat.Tables[20].Rows.Count > 0)
                {
                    // Capital goods use ty 'CG' with the same column mapping.
                    DataRow[] drs = dsVat.Tables[20].Select("ty='CG'");
                    if (drs.Length > 0)
                    {
                        z2 = drs[0]["txval"].ToString();
                        z3 = drs[0]["iamt"].ToString();
                        z4 = drs[0]["camt"].ToString();
                        z5 = drs[0]["samt"].ToString();
                        z6 = drs[0]["cessamt"].ToString();
                        z7 = drs[0]["igstavbl"].ToString();
                        z8 = drs[0]["cgstavbl"].ToString();
                        z9 = drs[0]["sgstavbl"].ToString();
                        z10 = drs[0]["cessavbl"].ToString();
                    }
                }
            }
           
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7, z8, z9, z10 });
            mrtf.EndTable();



            rtfFunc.DefineArray(ref colwidth, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            // The amendment rows for earlier periods are in a new full-width caption table
            // followed by the same ten columns.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "(II) On account of amendments made (of the details furnished in earlier tax periods)" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)2000, (int)3000, (int)4000, (int)5000, (int)6000, (int)7000, (int)8000, (int)9000, (int)10000, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The three amendment rows print labels only, because every amount field is blanked
            // just before each print.
            z1 = "(a) Inputs";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7, z8, z9, z10 });
            z1 = "(b) Input services";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7, z8, z9, z10 });

            z1 = "(c) Capital goods";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7, z8, z9, z10 });
            mrtf.EndTable();

            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Fills z4 to z7 with iamt, camt, samt and cess from the first Tables[19] row whose sName
        /// equals selectCondition, then prints the seven-cell row z1 to z7. The caller sets z1 to
        /// z3 and blanks z4 to z7 beforehand, so when there are no rows or no match the amounts
        /// print blank. selectCondition is placed inside quotes in the filter as given, so it must
        /// not contain a single quote; every caller here passes a fixed lowercase code.
        /// </summary>
        private void printPt7_sub(RTFDoc.RTF mrtf,string selectCondition)
        {
            if (dsVat.Tables.Count > 18)
            {
                if (dsVat.Tables[19].Rows.Count > 0)
                {
                    // isnull(sName,'') turns a null sName into '', so a null name never equals one
                    // of the codes passed in.
                    DataRow[] drs = dsVat.Tables[19].Select("isnull(sName,'')='" + selectCondition + "'");
                    if (drs.Length > 0)
                    {
                        z4 = drs[0]["iamt"].ToString();
                        z5 = drs[0]["camt"].ToString();
                        z6 = drs[0]["samt"].ToString();
                        z7 = drs[0]["cess"].ToString();
                    }
                }
            }
            
            // The serial is centred, the description is left-aligned, Add/Reduce is centred, and
            // the four amounts are right-aligned, giving seven cells for the seven columns.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, @"\L", z2, "\\C", z3, @"\R", z4, z5, z6, z7 });
        }
        
        /// <summary>
        /// Prints section 7, additions to and reductions of output tax, as seven rows (a) to (g)
        /// with fixed descriptions and an Add or Reduce note. printPt7_sub fills each row's four
        /// amounts from Tables[19] using its own code: itc_clm, tax_liab, rclm_idn, rclm_cn,
        /// neg_tax_liab, adv_tx or itc_rvl.
        /// </summary>
        private void PrintPt7(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, (int)200, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "7.", @"\B", @"\L", @"\B", "Addition and reduction of amount in output tax for mismatch and other reasons" });
            mrtf.EndTable();


            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;

            // There are three header columns: Description 0–5000, Add to or reduce from output
            // liability 5000–7000 and Amount 7000–11000.
            rtfFunc.DefineArray(ref colwidth, (int)5000, (int)7000, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "Description", "Add to or reduce from output liability", "Amount" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            // Amount (7000–11000) is split into four cells of 1000 for Integrated, Central,
            // State/UT and Cess.
            rtfFunc.DefineArray(ref colwidth, (int)5000, (int)7000, (int)8000, (int)9000, (int)10000, (int)11000);
            // TopLineDisplay {3..6} names the four amount columns under "Amount".
            rtfFunc.DefineArray(ref TopLineDisplay, (int)3, (int)4, (int)5, (int)6);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "Integrated Tax", "Central Tax", "State/ UT Tax", "CESS"});
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            rtfFunc.DefineArray(ref TopLineDisplay, (int)0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            // The captions (1) to (6) go one under each column of the sub-heading row.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, z5, z6 });
            mrtf.EndTable();


            // The data table adds a 500-wide serial column by splitting Description at 500, so
            // each row has seven cells.
            rtfFunc.DefineArray(ref colwidth, (int)500, (int)5000, (int)7000, (int)8000, (int)9000, (int)10000, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Each row sets z1 to z3, blanks the amounts and then calls printPt7_sub with its
            // code, so no row can show amounts left over from the previous one.
            z1 = "(a)";
            z2 = "ITC claimed on mismatched/duplication of invoices/debit notes";
            z3 = "Add";
            z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z14 = ""; z15 = ""; z16 = ""; z17 = ""; z18 = ""; z19 = ""; z20 = ""; z21 = "";
            printPt7_sub(mrtf,"itc_clm");
           


            z1 = "(b)"; z2 = "Tax liability on mismatched credit notes";
            z3 = "Add"; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            printPt7_sub(mrtf, "tax_liab");

            z1 = "(c)"; z2 = "Reclaim on rectification of mismatched invoices/Debit Notes";
            z3 = "Reduce"; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            printPt7_sub(mrtf, "rclm_idn");

            z1 = "(d)"; z2 = "Reclaim on rectification of mismatch credit note";
            z3 = "Reduce"; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            printPt7_sub(mrtf, "rclm_cn");

            z1 = "(e)"; z2 = "Negative tax liability from previous tax periods";
            z3 = "Reduce"; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            printPt7_sub(mrtf, "neg_tax_liab");

            z1 = "(f)"; z2 = "Tax paid on advance in earlier tax periods and adjusted with tax on supplies made in current tax period";
            z3 = "Reduce"; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            printPt7_sub(mrtf, "adv_tx");

            // Row (g) has the note "Add/Reduce" because it can move in either direction; its
            // amounts come from the itc_rvl row.
            z1 = "(g)"; z2 = "Input Tax credit reversal/reclaim";
            z3 = "Add/Reduce"; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            printPt7_sub(mrtf, "itc_rvl");

            // All seven rows share the table opened above, and this closes it.
            mrtf.EndTable();

            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints section 8, total tax liability, as an empty template: header rows, column numbers
        /// and blank rows for 8A and 8B, and caption-plus-blank rows for 8C and 8D. No DataSet
        /// values are read here.
        /// </summary>
        private void PrintPt8(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, (int)200, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] {@"\C", @"\B", "8.", @"\B", @"\L", @"\B", "Total tax liability" });
            mrtf.EndTable();


            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;

            // There are three header columns: Rate of Tax 0–500, Taxable value 500–7000 and Amount
            // of tax 7000–11000.
            rtfFunc.DefineArray(ref colwidth, (int)500, (int)7000, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "Rate of Tax", "Taxable value", "Amount of tax" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            // Amount of tax is split into four cells of 1000 each, and TopLineDisplay {3..6} names
            // them.
            rtfFunc.DefineArray(ref colwidth, (int)500, (int)7000, (int)8000, (int)9000, (int)10000, (int)11000);
            rtfFunc.DefineArray(ref TopLineDisplay, (int)3, (int)4, (int)5, (int)6);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "Integrated Tax", "Central Tax", "State/ UT Tax", "CESS" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            rtfFunc.DefineArray(ref TopLineDisplay, (int)0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            // The captions (1) to (6) go one under each column.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, z5, z6 });
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "8A. On outward supplies" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)500, (int)7000, (int)8000, (int)9000, (int)10000, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The blank 8A row has six empty cells for the six columns.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "", "", "", "", "", "" });
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "8B. On inward supplies attracting reverse charge" });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)500, (int)7000, (int)8000, (int)9000, (int)10000, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "", "", "", "", "", "" });
            mrtf.EndTable();


            // For 8C and 8D, the caption fills 0–7000 (the Rate and Taxable value span) and four
            // blank amount cells follow.
            rtfFunc.DefineArray(ref colwidth, (int)7000, (int)8000, (int)9000, (int)10000, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Five texts for five columns: the caption and four empty amounts.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "8C. On account of Input Tax Credit Reversal/reclaim", "", "", "", "" });
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, (int)7000, (int)8000, (int)9000, (int)10000, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "8D. On account of mismatch/ rectification /other reasons", "", "", "", "" });
            mrtf.EndTable();

            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Fills z3 to z5 with iamt, camt and samt from the first Tables[28] row whose ent_type
        /// equals selectCondition, then prints the five-cell row. The caller blanks z3 to z5 first,
        /// so when there are no rows or no match the amounts print blank. selectCondition goes into
        /// the quoted filter as given; the callers pass "tds" and "tcs".
        /// </summary>
        private void printPt9_sub(RTFDoc.RTF mrtf, string selectCondition)
        {
            if (dsVat.Tables.Count > 27)
            {
                if (dsVat.Tables[28].Rows.Count > 0)
                {
                    DataRow[] drs = dsVat.Tables[28].Select("isnull(ent_type,'')='" + selectCondition + "'");
                    if (drs.Length > 0)
                    {
                        z3 = drs[0]["iamt"].ToString();
                        z4 = drs[0]["camt"].ToString();
                        z5 = drs[0]["samt"].ToString();

                    }
                }

            }
           
            // The serial and label are centred, and the three amounts after "\\R" are
            // right-aligned.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, "\\R", z3, z4, z5 });
        }
        /// <summary>
        /// Prints section 9, credit of TDS and TCS, as two rows with integrated, central and
        /// state/UT amounts. Those amounts come from the Tables[28] rows with ent_type "tds" and
        /// "tcs".
        /// </summary>
        private void PrintPt9(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, (int)200, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "9.", @"\B", @"\L", @"\B", "Credit of TDS and TCS" });
            mrtf.EndTable();


            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;

            // There are two header columns: a blank description cell from 0 to 5000 and "Amount"
            // from 5000 to 11000.
            rtfFunc.DefineArray(ref colwidth, (int)5000, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "Amount" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            // Amount is split into three cells of 2000 each, and TopLineDisplay {2,3,4} names
            // them.
            rtfFunc.DefineArray(ref colwidth, (int)5000, (int)7000, (int)9000, (int)11000);
            rtfFunc.DefineArray(ref TopLineDisplay, (int)2, (int)3, (int)4);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "Integrated Tax", "Central Tax", "State/ UT Tax" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            rtfFunc.DefineArray(ref TopLineDisplay, (int)0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            // Four captions for the four sub-heading columns.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4 });
            mrtf.EndTable();


            // The data table splits the description at 500 to add a serial column, giving five
            // cells.
            rtfFunc.DefineArray(ref colwidth, (int)500, (int)5000, (int)7000, (int)9000, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = "(a)";
            z2 = "TDS";
            // The chained assignment blanks z3, z4 and z5 before the lookup.
            z3 = z4 = z5 = "";
            printPt9_sub(mrtf, "tds");

            // The TDS row gets its own table, and the TCS row opens an identical one below it.
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)500, (int)5000, (int)7000, (int)9000, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = "(b)";
            z2 = "TCS";
            z3 = z4 = z5 = "";
            printPt9_sub(mrtf, "tcs");
           
            mrtf.EndTable();

            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints section 10, interest liability, as an empty template. It has one bordered
        /// nine-column table with the header, column numbers and four blank rows for Integrated,
        /// Central, State/UT and Cess.
        /// </summary>
        private void PrintPt10(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            // The number cell for section 10 onward is 250 wide.
            rtfFunc.DefineArray(ref colwidth, (int)250, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The dotted date placeholder in the heading is printed literally.
            rtfFunc.PrintInTable(ref mrtf, new object[] {@"\C", @"\B", "10.", @"\B", @"\L", @"\B", "Interest liability (Interest as on ...............)" });
            mrtf.EndTable();


            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = true;

            // There are nine columns: the "On account of" label from 0 to 3000, then eight cells
            // of 1000 each.
            rtfFunc.DefineArray(ref colwidth, (int)3000, (int)4000, (int)5000, (int)6000, (int)7000, (int)8000, (int)9000, (int)10000, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The header and every row of this section sit in one table with all borders on, so
            // this section has no separate sub-heading table.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "On account of", "Output liability on mismatch", "ITC claimed on mismatched invoice", "On account of other ITC reversal", "Undue excess claims or excess reduction [refer sec 50(3)]", "Credit of interest on rectification of mismatch", "Interest liability carry forward", "Delay in payment of tax", "Total interest liability" });
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, z5, z6, z7, z8, z9 });
            // Each tax row has a left-aligned label and eight empty right-aligned cells.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "(a) Integrated Tax", "\\R", "", "", "", "", "", "", "", "" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "(b) Central Tax", "\\R", "", "", "", "", "", "", "", "" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "(c) State/UT Tax", "\\R", "", "", "", "", "", "", "", "" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "(d) Cess", "\\R", "", "", "", "", "", "", "", "" });
            mrtf.EndTable();
            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints section 11, the late fee, as an empty template: a three-column table with a
        /// header, column numbers and one blank Late Fee row.
        /// </summary>
        private void PrintPt11(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, (int)250, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "11.", @"\B", @"\L", @"\B", "Late Fee" });
            mrtf.EndTable();


            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = true;

            // There are three columns: On account of 0–3500, Central Tax 3500–7000 and State/UT
            // tax 7000–11000.
            rtfFunc.DefineArray(ref colwidth, (int)3500, (int)7000, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "On account of", "Central Tax", "State/UT tax" });
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3 });

            // The Late Fee label is followed by two empty amount cells.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "Late Fee", "\\R", "", "" });

            mrtf.EndTable();
            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints section 12, tax payable and paid, as an empty template. It has a two-level
        /// header, column numbers (1) to (8) and blank rows for the four tax heads.
        /// </summary>
        private void PrintPt12(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, (int)250, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "12.", @"\B", @"\L", @"\B", "Tax payable and paid" });
            mrtf.EndTable();


            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = true;

            // There are five header columns: Description 0–1400, Tax payable 1400–2600, Paid in
            // cash 2600–4000, Paid through ITC 4000–9600 and Tax Paid 9600–11000.
            rtfFunc.DefineArray(ref colwidth, (int)1400, (int)2600, (int)4000, (int)9600, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "Description", "Tax payable", "Paid in cash", "Paid through ITC", "Tax Paid" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            // Paid through ITC is split into four cells of 1400 each, ending at 5400, 6800, 8200
            // and 9600.
            rtfFunc.DefineArray(ref colwidth, (int)1400, (int)2600, (int)4000, (int)5400, (int)6800, (int)8200, (int)9600, (int)11000);
            // TopLineDisplay {4..7} names the four cells under "Paid through ITC".
            rtfFunc.DefineArray(ref TopLineDisplay, (int)4, (int)5, (int)6, (int)7);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The three empty cells sit under Description, Tax payable and Paid in cash, and the
            // last one sits under Tax Paid.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "", "Integrated Tax", "Central Tax", "State/ UT Tax", "CESS", "" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            rtfFunc.DefineArray(ref TopLineDisplay, (int)0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            // The captions (1) to (8) go one under each of the eight columns.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, z5, z6, z7, z8 });
            // Every amount field is blanked before each print, so each tax-head row prints its
            // label and seven empty cells.
            z1 = "(a) Integrated Tax";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7, z8 });
            z1 = "(b) Central Tax";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7, z8 });
            z1 = "(c) State/UT Tax";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7, z8 });
            z1 = "(d) Cess";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7, z8 });
            mrtf.EndTable();
            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints section 13, interest and late fee payable and paid, as an empty template. A
        /// three-column grid alternates with full-width caption rows: interest rows for four tax
        /// heads, then late-fee rows for central and state/UT tax.
        /// </summary>
        private void PrintPt13(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, (int)250, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "13.", @"\B", @"\L", @"\B", "Interest, Late Fee and any other amount (other than tax) payable and paid" });
            mrtf.EndTable();


            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = true;


            // There are three columns: Description 0–6000, Amount payable 6000–8500 and Amount
            // Paid 8500–11000.
            rtfFunc.DefineArray(ref colwidth, (int)6000, (int)8500, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "Description", "Amount payable", "Amount Paid" });
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3 });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The group caption is printed alone in a one-column table so it spans the grid.
            z1 = "(I) Interest on account of";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1 });
            mrtf.EndTable();

            // The grid's three columns are restored for the four interest rows.
            rtfFunc.DefineArray(ref colwidth, (int)6000, (int)8500, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = "(a) Integrated Tax";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3 });
            z1 = "(b) Central Tax";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3 });
            z1 = "(c) State/UT Tax";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3 });
            z1 = "(d) Cess";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3 });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The "Late fee" caption gets its own full-width table, like the interest caption
            // above.
            z1 = "Late fee";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1 });
            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, (int)6000, (int)8500, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Late fee rows cover only central and state/UT tax.
            z1 = "(a) Central tax";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3 });
            z1 = "(b) State/UT tax";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3 });
            mrtf.EndTable();

            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints section 14, refund claimed from the electronic cash ledger, as an empty template.
        /// It has a seven-column grid with blank rows for the four tax heads, followed by a
        /// bank-details row.
        /// </summary>
        private void PrintPt14(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, (int)250, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "14.", @"\B", @"\L", @"\B", "Refund claimed from Electronic cash ledger" });
            mrtf.EndTable();


            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = true;


            // There are seven columns: Description 0–1400, then six cells of 1600 each for Tax,
            // Interest, Penalty, Fee, Other and Debit Entry Nos.
            rtfFunc.DefineArray(ref colwidth, (int)1400, (int)3000, (int)4600, (int)6200, (int)7800, (int)9400, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "Description", "Tax", "Interest", "Penalty", "Fee", "Other", "Debit Entry Nos." });
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            // The captions (1) to (7) go one under each column.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, z5, z6, z7 });
            z1 = "(a) Integrated Tax";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7 });
            z1 = "(b) Central Tax";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7 });
            z1 = "(c) State/UT Tax";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7 });
            z1 = "(d) Cess";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7 });
            mrtf.EndTable();

            // The bank row keeps the last three edges of the grid, so its label spans the first
            // four columns (0–6200) and three empty cells follow.
            rtfFunc.DefineArray(ref colwidth, (int)6200, (int)7800, (int)9400, (int)11000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "Bank Account Details (Drop Down)";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4 });
            mrtf.EndTable();
            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints section 15, debit entries in the cash and credit ledgers, as an empty template.
        /// It has a two-row heading, a two-level header and blank rows for the four tax heads.
        /// </summary>
        private void PrintPt15(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            // The heading has three columns: a 250-wide number, the title up to 6330, and the
            // bracketed note up to 11000.
            rtfFunc.DefineArray(ref colwidth, (int)250, (int)6330, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2, (int)3);
            rtfFunc.DefineArray(ref MergeCols1, (int)0);
            rtfFunc.DefineArray(ref MergeCols2, (int)0);
            MergeRowNo = 0;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The bracketed note runs past the first row, so its last word continues in the second
            // row.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "15.", @"\B", @"\L", "Debit entries in electronic cash/Credit ledger for tax/interest payment", "[to be populated after payment of tax and submissions of" });
            // The second row has three cells: an empty number cell, the closing word "return]",
            // and an empty cell.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "", @"\L", "return]", "" });
            mrtf.EndTable();


            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = true;


            // There are five header columns: Description 0–1400, Tax paid in cash 1400–2600, Tax
            // paid through ITC 2600–8200, Interest 8200–9600 and Late fee 9600–11000.
            rtfFunc.DefineArray(ref colwidth, (int)1400, (int)2600, (int)8200, (int)9600, (int)11000);

            rtfFunc.DefineArray(ref LeftLineRemove, (int)0);
            rtfFunc.DefineArray(ref RightLineRemove, (int)0);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                            ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "Description", "Tax paid in cash", "Tax paid through ITC", "Interest", "Late fee" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            // Tax paid through ITC is split into four cells of 1400, ending at 4000, 5400, 6800
            // and 8200.
            rtfFunc.DefineArray(ref colwidth, (int)1400, (int)2600, (int)4000, (int)5400, (int)6800, (int)8200, (int)9600, (int)11000);
            // TopLineDisplay {3..6} names the four cells under "Tax paid through ITC".
            rtfFunc.DefineArray(ref TopLineDisplay, (int)3, (int)4, (int)5, (int)6);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The first two and last two cells are empty under Description, Tax paid in cash,
            // Interest and Late fee.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", "", "", "Integrated Tax", "Central Tax", "State/ UT Tax", "CESS", "", "" });
            mrtf.EndTable();
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            rtfFunc.DefineArray(ref TopLineDisplay, (int)0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)";
            z4 = "(4)"; z5 = "(5)"; z6 = "(6)";
            z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)";
            z13 = "(13)"; z20 = "(14)"; z21 = "(15)";
            z14 = "(16)"; z15 = "(17)"; z16 = "(18)";
            z18 = "(19)"; z19 = "(20)"; z17 = "(21)";

            // The captions (1) to (8) go one under each of the eight columns.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\C", z1, z2, z3, z4, z5, z6, z7, z8 });
            z1 = "(a) Integrated Tax";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7, z8 });
            z1 = "(b) Central Tax";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7, z8 });
            z1 = "(c) State/UT Tax";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7, z8 });
            z1 = "(d) Cess";
            z2 = ""; z3 = ""; z4 = ""; z5 = ""; z6 = ""; z7 = ""; z8 = ""; z9 = ""; z10 = ""; z11 = ""; z12 = ""; z13 = ""; z20 = ""; z21 = ""; z14 = ""; z15 = ""; z16 = ""; z18 = ""; z19 = ""; z17 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", z1, "\\R", z2, z3, z4, z5, z6, z7, z8 });
            mrtf.EndTable();
            z1 = ""; z2 = ""; z3 = "";
            z4 = ""; z5 = ""; z6 = "";
            z7 = ""; z8 = ""; z9 = "";
            z10 = ""; z11 = ""; z12 = "";
            z13 = ""; z20 = ""; z21 = "";
            z14 = ""; z15 = ""; z16 = "";
            z18 = ""; z19 = ""; z17 = "";
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Prints the verification text and the signature block. It has no opening paragraph break
        /// of its own, so "Verification" follows the break PrintPt15 ends with. The signature block
        /// is a borderless two-column table with place and date on the left and signatory labels on
        /// the right.
        /// </summary>
        private void PrintDeclaration(RTFDoc.RTF mrtf)
        {
            // Size 11 and bold for the "Verification" heading and the declaration sentence.
            fontsize = "11";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            mrtf.Alignment("L");
            TypeText = "Verification";
            mrtf.TypeText(ref TypeText);

            mrtf.NewParaGraph();

            // The declaration sentence is typed as one literal.
            TypeText = "I hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my knowledge and belief and nothing has been concealed therefrom.";
            mrtf.TypeText(ref TypeText);
            mrtf.NewParaGraph();

            // Two extra paragraph breaks leave space before the signature block.
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            // Bold is turned off before the table, and the signatory labels get bold back through
            // the @"\B" markers in each row.
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            // There are two columns: 0–4000 for place and date and 4000–11000 for the signatory
            // lines.
            rtfFunc.DefineArray(ref colwidth, (int)4000, (int)11000);

            // Side lines are removed on both columns, and all outer borders are already off.
            rtfFunc.DefineArray(ref LeftLineRemove, (int)1, (int)2);
            rtfFunc.DefineArray(ref RightLineRemove, (int)1, (int)2);
            // TopLineDisplay is reset to {0}, and the merge settings keep the {0} values PrintPt15
            // set.
            rtfFunc.DefineArray(ref TopLineDisplay, (int)0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The left cell is empty and the right cell holds the signature line; the markers are
            // not counted as cells.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "", @"\L", @"\B", "Signatures of Authorized Signatory ……………………………" });
            // A blank two-cell row separates the signature line from the name line.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "", "" });
            // Place goes on the left and the signatory's name line on the right.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "Place ……………", @"\L", @"\B", "Name of Authorized Signatory ….……………………" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "", "" });
            // Date goes on the left and the designation line on the right.
            rtfFunc.PrintInTable(ref mrtf, new object[] { @"\L", "Date …………….", @"\L", @"\B", "Designation /Status……………………………………" });
            mrtf.EndTable();
            // A final paragraph break closes the document body after the table.
            mrtf.NewParaGraph();
        }
    }
}
