/*
 * Builds rich-text reports and writes each one to a file under the web application's WordReports
 * folder, returning whatever CloseRTFweb yields. print_GSTAPL_1 creates the document and lays out
 * items 1 to 13 itself. It then calls print_Point14, print_Point15, print_Point15B, print_Point15C
 * and print_Verification in that order, and that order is the order of the sections in the output.
 * print_GSTAPL_1Annexure and PrintXLError are shorter standalone runs. Every table goes through
 * the shared mrtf document and through layout fields that each AddTable call reads by reference,
 * so a setting left by one table carries into the next until it is redefined. Cell text comes from
 * ds.Tables[0] rows picked by their id column.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EvraNia.CommFunctions;
using RTFDoc;
using EvraNia;
using System.IO;
using System.Drawing;
using System.Web;
using HtmlAgilityPack;
using Newtonsoft.Json;


namespace GstReporting
{
    /// <summary>
    /// Holds one document under construction in mrtf, plus the table-layout state that every
    /// AddTable call reads. Nothing resets the layout fields at the start of a public method. A
    /// second call on the same object therefore starts with the line, border and merge arrays the
    /// previous call left behind. A fresh object starts with one-element arrays holding 0.
    /// </summary>
    public class GSTAPL_1
    {
        /// <summary>
        /// Supplies DefineArray, which refills the short[] layout fields from object arrays, and
        /// the PrintInTable/PrintInTable11 calls. Those calls take mrtf by reference together with
        /// one row's sequence of backslash markers and cell values.
        /// </summary>
        private RTFFunctions RTFFunc = new RTFFunctions();
        /// <summary>
        /// Page margins are kept as strings because PageSettings takes them by reference in that
        /// form. Each public method assigns all four again before calling PageSettings.
        /// </summary>
        private string LeftMargin = "0.6", RightMargin = "0.6", TopMargin = "0.6", BotMargin = "0.6";
        /// <summary>
        /// Passed by reference to every PageSettings call and never assigned in this class.
        /// </summary>
        private bool FirstPage = true;
        /// <summary>
        /// Set to 0 immediately before each PageSettings call in all three public methods.
        /// </summary>
        private short pageorientation;
        private short samefontforwhole = 12;
        /// <summary>
        /// Given with FontSizeRTF to every FontSize call and never changed here. Only FontSizeRTF
        /// varies between the title block and the body.
        /// </summary>
        private byte FontSizeDOS = 12;
        private bool col136printer = false;
        private byte shirnk = 0;
        /// <summary>
        /// Set to "10" for the title block and "9" for everything after it. The helper methods
        /// never change it, so the sections they add inherit size 9.
        /// </summary>
        private string FontSizeRTF;
        /// <summary>
        /// Assigned twice per public method: first the name given before PageSettings, then "Arial"
        /// after it.
        /// </summary>
        private string FontName;
        /// <summary>
        /// Never reassigned, so every AddTable in this class receives "C" and "T" for these two
        /// arguments.
        /// </summary>
        private string TableAlignment = "C", ColDataAlignment = "T";
        /// <summary>
        /// Reset before most tables. Only the left and right flags are set true for the grids in
        /// items 9(iv), 14 and 15(a). All four are set true for the 15(b) and 15(c) grids and for
        /// the error list.
        /// </summary>
        private bool TopBorder = false, BottomBorder = false, LeftBorder = false, RightBorder = false;
        /// <summary>
        /// Never reassigned, so AddTable always receives true here.
        /// </summary>
        private bool KeepRowtogether = true;
        /// <summary>
        /// Never assigned, so it stays at the default 0 for every table.
        /// </summary>
        private short ColumnHeight;
        /// <summary>
        /// Stays 0 for ordinary tables. print_Point15B and print_Point15C set 1 for the first table
        /// of a pair and 2 for the second, with the same MergeCols lists, then return it to 0.
        /// </summary>
        private short MergeRowNo;
        /// <summary>
        /// None of these cell margins is ever assigned, so every table gets 0 for all four.
        /// </summary>
        private short CellLeftMargin, CellRightMargin, CellTopMargin, CellBottomMargin;
        private string MergeValue = "";
        private bool inncol = false;
        private string CellAlignment = "";
        private byte TopBotBothBorder = 0;
        private string strShowShadow = "";
        private bool FontRotateOnMergeRow = false;
        /// <summary>
        /// Each array starts as one element holding 0 and is replaced wholesale by
        /// RTFFunc.DefineArray. Apart from Colwidth, the column indexes listed here are the main
        /// thing that differs between otherwise identical AddTable calls. The indexes in the shown
        /// code count from 1, and 0 stands alone as the "none listed" value.
        /// </summary>
        private short[] Colwidth = new short[1], LeftLineRemove = new short[1], RightLineRemove = new short[1], TopLineDisplay = new short[1], MergeCols1 = new short[1], MergeCols2 = new short[1];
        private EvraNia.Function.GF Func = null;
        /// <summary>
        /// Null until a public method assigns a new RTF. The private print_ methods use it without
        /// checking, so they work only after a public method has created it; called first, they
        /// throw NullReferenceException.
        /// </summary>
        private RTFDoc.RTF mrtf;
        /// <summary>
        /// Its CloseRTFweb call ends every public method and produces the string those methods
        /// return.
        /// </summary>
        private clspcommon comanFunc = new clspcommon();
        private EvraNia.CommFunctions.frontEndFunctions fns = new EvraNia.CommFunctions.frontEndFunctions();

        /// <summary>
        /// Writes the annexure. It contains the two title lines, item 9 with parts (i), (ii) and
        /// (V), items 10 to 13, and item 16 with the follow-up rows. The values come from ids 12,
        /// 13, 42, 43 to 46, 318, 320 and 321 of ds.Tables[0]. It writes to the same file name as
        /// print_GSTAPL_1, so whichever of the two runs last leaves its document in that file.
        /// </summary>
        public string print_GSTAPL_1Annexure(DataSet ds)
        {
            mrtf = new RTFDoc.RTF();
            FontName = "Times New Roman";
            // HttpContext.Current is null outside a web request, so this line throws
            // NullReferenceException there. MapPath turns the app-relative path into a physical
            // path under the site root.
            string FilePath = HttpContext.Current.Server.MapPath("~/BrineVik/WordReports/GSTAPL_01.rtf");
            // The old file is removed before Add so that the new document starts from an empty
            // file. File.Delete throws IOException if another process still has the file open.
            if (File.Exists(FilePath))
            { File.Delete(FilePath); }
            // The document is bound to FilePath here, before any font or page setting, and every
            // later call on mrtf writes into it.
            mrtf.Add(ref FilePath);
            mrtf.FontName(ref FontName);
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 0;
            // All settings go by reference: portrait value 0, side margins "0.6", top and bottom
            // "0.4", plus the fixed field values.
            mrtf.PageSettings(ref this.pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            FontSizeRTF = "10";
            // Size "10" covers only the two title lines. It is lowered to "9" before the body.
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            // Replaces the Times New Roman name given before PageSettings, so the text written
            // from here on uses Arial.
            mrtf.FontName(ref FontName);
            //----------------------- 1st body
            mrtf.Alignment("C");
            // A single full-width column of 10800 goes straight to DefineArray. The multi-column
            // layouts below pass through DArrwid first, and several of them add up to the same
            // 10800, for example 400+3000+7400.
            RTFFunc.DefineArray(ref Colwidth, new object[] { 10800 });
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            // This 25-argument call is repeated for every table in the class. Only the fields
            // changed just before it make one table differ from another, so a setting that is not
            // redefined carries over. Each AddTable is closed later by EndTable.
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // In every cell sequence one or more backslash markers come before a value. Here two
            // markers precede the single title text.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\B", "\\C", "Annexure to FORM GST APL-01" });
            // Each PrintInTable11 call in this class is followed by MoveNextRow, so the two title
            // strings become two rows of the same one-column table.
            mrtf.MoveNextRow();
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\B", "\\C", "Appeal to Appellate Authority" });
            mrtf.MoveNextRow();
            mrtf.EndTable();

            // Two empty paragraphs separate the title table from the numbered items.
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
             
            FontSizeRTF = "9";
            // Size 9 stays in force for the rest of the document, because none of the helpers
            // calls FontSize.
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            // The three widths hold the item number, the label and the value: 400+3000+7400 =
            // 10800. In each row the entries that are not backslash markers match these widths in
            // count.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 3000, 7400 }));            
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Item 9 has no value of its own. The trailing "" fills the third cell, so the row
            // still has three cells for three widths.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "9.", "\\L", "Details of the case under dispute -", "" });
            mrtf.MoveNextRow();
            mrtf.EndTable();

            string STRx = "";

            // Four columns hold an empty indent, the sub-number, the label and the value:
            // 400+400+4000+6000 = 10800.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 400, 4000, 6000 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            DataRow[] dr;

            // DataTable.Select filters on the id column and returns an empty array when nothing
            // matches. Only dr[0] is read, so later rows with the same id are ignored. ds must
            // hold at least one table, and that table needs id and ElementData columns.
            dr = ds.Tables[0].Select("id=12");
            if (dr.Length != 0)
            {
                // A DBNull ElementData turns into "" through ToString, so a stored null prints as
                // an empty cell.
                STRx = dr[0]["ElementData"].ToString();
            }

            // The leading "" is the empty indent cell, giving four cells for the four widths
            // defined above.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\C", "(i)", "\\L", "Brief issue of the case under dispute -", "\\L", "\\B", STRx });
            mrtf.MoveNextRow();

            dr = ds.Tables[0].Select("id=13");
            if (dr.Length != 0)
            {
                STRx = dr[0]["ElementData"].ToString();
            }

            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\C", "(ii)", "\\L", "Description and classification of goods/ services in dispute-", "\\L", "\\B", STRx });
            mrtf.MoveNextRow();

            dr = ds.Tables[0].Select("id=42");
            if (dr.Length != 0)
            {
                STRx = dr[0]["ElementData"].ToString();
            }

            // After (ii) this layout goes straight to (V), using id 42. Parts (iii) and (iv) are
            // printed only by print_GSTAPL_1.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\C", "(V)", "\\L", "Market value of seized goods", "\\L", "\\B", STRx });
            mrtf.MoveNextRow();

            mrtf.EndTable();


            LeftBorder = RightBorder = TopBorder = BottomBorder=false;
            // Items 10 to 13 return to the three-column layout of item 9's heading. The borders
            // are cleared again first.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 3000, 7400 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // STR is set to "" before each of items 10 to 13, so an id with no row prints an empty
            // value cell.
            string STR = ""; 

            dr = ds.Tables[0].Select("id=43");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            // Items 10 to 13 read the consecutive ids 43, 44, 45 and 46, one per row.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "10.", "\\L", "Whether the appellant wishes to be heard in person –", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            STR = "";
            dr = ds.Tables[0].Select("id=44");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "11.", "\\L", "Statement of facts:-", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            STR = "";
            dr = ds.Tables[0].Select("id=45");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "12.", "\\L", "Grounds of appeal:-", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            STR = "";
            dr = ds.Tables[0].Select("id=46");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "13.", "\\L", "Prayer:-", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            // Before item 16, every column of the three-column layout is listed in both
            // line-remove arrays, and TopLineDisplay holds only 0. These values stay in the fields
            // after the method returns.
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 0 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2, 3 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2, 3 });
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 3000, 7400 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            STR = "";
            dr = ds.Tables[0].Select("id=318");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            // Item 16 reads id 318. Its follow-up rows (a) and (b) read ids 320 and 321.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "16.", "\\L", "Whether appeal is being filed after the prescribed period", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            // This heading row carries no value. The trailing "" keeps three cells.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "17.", "\\L", "If ‘Yes’ in item 17 –","" });
            mrtf.MoveNextRow();

            STR = "";
            dr = ds.Tables[0].Select("id=320");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            // The rows for (a) and (b) leave the number cell empty, so only the item-17 row
            // carries a number.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "", "\\L", "(a) Period of delay –", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            STR = "";
            dr = ds.Tables[0].Select("id=321");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "", "\\L", "(b) Reasons for delay -", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            

            // mrtf goes by reference to CloseRTFweb and its string is returned directly. The mrtf
            // field keeps pointing at this document until the next public call replaces it.
            return comanFunc.CloseRTFweb(ref mrtf);
        }

        /// <summary>
        /// Builds the full form in section order. It writes items 1 to 13 inline, calls
        /// print_Point14 through print_Point15C for items 14 and 15, writes items 16 and 17, and
        /// finally calls print_Verification. All of it lands in the same GSTAPL_01.rtf file that
        /// the annexure uses.
        /// </summary>
        public string print_GSTAPL_1(DataSet ds, int AssYear, string extrapara, string codeno)
        {

            

            mrtf = new RTFDoc.RTF();
            FontName = "Times New Roman";
            // This is the same fixed path as the annexure, deleted and re-created in the same way
            // before anything is written.
            string FilePath = HttpContext.Current.Server.MapPath("~/BrineVik/WordReports/GSTAPL_01.rtf");
            if (File.Exists(FilePath))
            { File.Delete(FilePath); }
            mrtf.Add(ref FilePath);
            mrtf.FontName(ref FontName);
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 0;
            // Margins and orientation match the annexure exactly: side margins 0.6, top and bottom
            // 0.4, orientation 0.
            mrtf.PageSettings(ref this.pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            FontSizeRTF = "10";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            mrtf.FontName(ref FontName);
            //----------------------- 1st body
            mrtf.Alignment("C");
            RTFFunc.DefineArray(ref Colwidth, new object[] { 10800 });
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            // The title block is a borderless one-column table of 10800, the same as in the
            // annexure.
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\B", "\\C", "FORM GST APL-1" });
            mrtf.MoveNextRow();
            // This row has one marker and one text, unlike the bold title rows that carry two
            // markers.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "[See rule 108(1)]" });
            mrtf.MoveNextRow();
            // A single empty value produces a blank row between the rule reference and the
            // heading.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { ""});
            mrtf.MoveNextRow();
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\B", "\\C", "Appeal to Appellate Authority" });
            mrtf.MoveNextRow();
            mrtf.EndTable();

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
             
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            // Items 1 to 4 use the number, label and value layout: 400+3000+7400.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 3000, 7400 }));            
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            string STR = "";

            DataRow[] dr;
            // Items 1 to 4 read ids 1 to 4 in order, and each fills the value cell of its row.
            dr = ds.Tables[0].Select("id=1");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "1.", "\\L", "GSTIN/ Temporary ID/UIN–", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            dr = ds.Tables[0].Select("id=2");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "2.", "\\L", "Legal name of the appellant -", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            dr = ds.Tables[0].Select("id=3");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "3.", "\\L", "Trade name, if any –", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            dr = ds.Tables[0].Select("id=4");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "4.", "\\L", "Address -", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            // Item 5 needs two label and value pairs on one row: 400+1000+2000+1200+6200 = 10800.
            // Its cells are the number, "Order no.", the number value, "Order date" and the date
            // value.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400,1000,2000,1200, 6200 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // A second row array lets the values for ids 5 and 6 both be held before the single
            // item-5 row is printed.
            DataRow [] dr1;
             dr = ds.Tables[0].Select("id=5");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            string STR1 = "";
            dr1 = ds.Tables[0].Select("id=6");
            if (dr1.Length != 0)
            { STR1 = dr1[0]["ElementData"].ToString(); }
            // STR from id 5 goes under "Order no." and STR1 from id 6 under "Order date", giving
            // five cells for five widths.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "5.", "\\L", "Order no. -", "\\L", "\\B", STR, "\\L", "Order date -", "\\L", "\\B", STR1 });
            mrtf.MoveNextRow();

            mrtf.EndTable();
            //---------------
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 3000, 7400 }));
            // Items 6 to 9 go back to the three-column layout and read ids 8, 9 and 10.
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            dr = ds.Tables[0].Select("id=8");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "6.", "\\L", "Designation and address of the officer passing the order appealed against -", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            dr = ds.Tables[0].Select("id=9");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "7.", "\\L", "Date of communication of the order appealed against -", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            dr = ds.Tables[0].Select("id=10");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "8.", "\\L", "Name of the authorised representative -", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            // The heading for item 9 has no value, so "" fills the third cell.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "9.", "\\L", "Details of the case under dispute -", "" });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 400,4000, 6000}));
            // Parts (i) to (iv) of item 9 use the indented four-column layout: 400+400+4000+6000.
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Parts (i), (ii) and (iii) read ids 12, 13 and 14.
            dr = ds.Tables[0].Select("id=12");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\C", "(i)", "\\L", "Brief issue of the case under dispute -", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            dr = ds.Tables[0].Select("id=13");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\C", "(ii)", "\\L", "Description and classification of goods/ services in dispute-", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            dr = ds.Tables[0].Select("id=14");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\C", "(iii)", "\\L", "Period of dispute-", "\\L", "\\B", STR });
            mrtf.MoveNextRow();
            // Part (iv) has no value; its amounts follow in the six-column grid below.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\C", "(iv)", "\\L", "Amount under dispute:", "" });
            mrtf.MoveNextRow();

            mrtf.EndTable();

             
            // Six widths hold a blank lead column, the description and four tax columns:
            // 800+4000+4×1500 = 10800.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 800,4000, 1500,1500,1500, 1500 }));
            // Only the left and right borders are on for this grid.
            LeftBorder = RightBorder = true;
            TopBorder = BottomBorder = false;
            // TopLineDisplay lists every column except 1, the blank lead column, and
            // LeftLineRemove lists column 1.
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] {2,3,4,5,6 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // All the value strings start empty. STR1 keeps "" and is used only as the reset value
            // below.
            STR="";
            STR1 = "";
            string STR2 = STR1;
            string STR3 = STR1;
            string STR4 = STR1;
            string STR5 = STR1;
            string STR6 = STR1;
            // The header order is Central tax, State/UT tax, Integrated tax, Cess. The four value
            // strings in each row follow that same order.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\C", "Description", "\\C", "Central tax", "\\C", "State/ UT tax", "\\C", "Integrated tax", "\\C", "Cess" });
            mrtf.MoveNextRow();

            // Every slot is cleared before the row's lookups, so a missing id prints empty instead
            // of repeating the previous row's value.
            STR6 = STR1;
            STR5 = STR1;
            STR4 = STR1;
            STR3 = STR1;
            STR2 = STR1;
            STR = "";
            // Row a) reads ids 18 to 21 into STR, STR3, STR4 and STR5, that is Central, State/UT,
            // Integrated and Cess. Each later row starts 5 ids higher: 23, 28, 33 and 38.
            dr = ds.Tables[0].Select("id=18");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }

            dr = ds.Tables[0].Select("id=19");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }

            dr = ds.Tables[0].Select("id=20");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }

            dr = ds.Tables[0].Select("id=21");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            

            // The cells are the empty lead, the label and four amounts. Each amount is preceded by
            // two markers.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "a) Tax/ Cess", "\\B", "\\R", STR, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5 });
            mrtf.MoveNextRow();

            STR6 = STR1;
            STR5 = STR1;
            STR4 = STR1;
            STR3 = STR1;
            STR2 = STR1;
            STR = "";
            // Row b) reads ids 23 to 26 in the same column order.
            dr = ds.Tables[0].Select("id=23");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }

            dr = ds.Tables[0].Select("id=24");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }

            dr = ds.Tables[0].Select("id=25");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }

            dr = ds.Tables[0].Select("id=26");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "b) Interest", "\\B", "\\R", STR, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5 });
            mrtf.MoveNextRow();

            STR6 = STR1;
            STR5 = STR1;
            STR4 = STR1;
            STR3 = STR1;
            STR2 = STR1;
            STR = "";
            // Row c) reads ids 28 to 31.
            dr = ds.Tables[0].Select("id=28");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }

            dr = ds.Tables[0].Select("id=29");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }

            dr = ds.Tables[0].Select("id=30");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }

            dr = ds.Tables[0].Select("id=31");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "c) Penalty", "\\B", "\\R", STR, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5 });
            mrtf.MoveNextRow();

            
            STR6 = STR1;
            STR5 = STR1;
            STR4 = STR1;
            STR3 = STR1;
            STR2 = STR1;
            STR = "";
            // Row d) reads ids 33 to 36.
            dr = ds.Tables[0].Select("id=33");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }

            dr = ds.Tables[0].Select("id=34");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }

            dr = ds.Tables[0].Select("id=35");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }

            dr = ds.Tables[0].Select("id=36");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "d) Fees", "\\B", "\\R", STR, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5 });
            mrtf.MoveNextRow();

            STR6 = STR1;
            STR5 = STR1;
            STR4 = STR1;
            STR3 = STR1;
            STR2 = STR1;
            STR = "";
            // Row e) reads ids 38 to 41. Id 37 lies between the d) and e) groups and is not read.
            dr = ds.Tables[0].Select("id=38");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }

            dr = ds.Tables[0].Select("id=39");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }

            dr = ds.Tables[0].Select("id=40");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }

            dr = ds.Tables[0].Select("id=41");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            
            // Same six cells as the rows above. Only the marker order before the first amount
            // differs.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "e) Other charges", "\\R", "\\B", STR, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5 });
            mrtf.MoveNextRow();


            mrtf.EndTable();
            //--------------------------------
            LeftBorder = RightBorder = true;
            TopBorder = BottomBorder = false;
            // An empty one-row table follows the grid. It reuses the six widths still in Colwidth,
            // lists columns 1 to 6 in both line-remove arrays and lists columns 2 to 6 in
            // TopLineDisplay.
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 2, 3, 4, 5, 6 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2, 3, 4, 5, 6 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2, 3, 4, 5, 6 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Six empty values, one for each width still in Colwidth.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "", "", "", "", "" });
            mrtf.MoveNextRow();
            mrtf.EndTable();
            //--------------------------------
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            // Only TopLineDisplay and Colwidth are redefined for part (V), so the line-remove
            // arrays keep the 1 to 6 lists set just above.
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 0 });
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 400, 4000, 6000 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            // Part (V), the market value, comes from id 42, the same as in the annexure.
            dr = ds.Tables[0].Select("id=42");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\C", "(V)", "\\L", "Market value of seized goods", "\\L", "\\B", STR });
            mrtf.MoveNextRow();


            mrtf.EndTable();

            
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 3000, 7400 }));
            // Items 10 to 13 read ids 43 to 46 exactly as the annexure does, with STR cleared
            // before each lookup.
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            STR = "";
            dr = ds.Tables[0].Select("id=43");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "10.", "\\L", "Whether the appellant wishes to be heard in person –", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            STR = "";
            dr = ds.Tables[0].Select("id=44");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "11.", "\\L", "Statement of facts:-", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            STR = "";
            dr = ds.Tables[0].Select("id=45");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "12.", "\\L", "Grounds of appeal:-", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            STR = "";
            dr = ds.Tables[0].Select("id=46");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "13.", "\\L", "Prayer:-", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            // This closes the items 10 to 13 table before the helpers run. Each helper opens and
            // closes its own tables and returns with none left open.
            mrtf.EndTable();

            //----------------------- Point-14 to print
            print_Point14(ds);

            // By the time print_Point15 runs, print_Point14 has already appended item 14 and left
            // Left/RightLineRemove listing columns 1 to 9, which print_Point15 replaces at its
            // start.
            print_Point15(ds);

            // print_Point15B sets its own merge lists and MergeRowNo and finishes with MergeRowNo
            // 2 and MergeCols listing 1 to 3.
            print_Point15B(ds);

            // print_Point15C resets MergeCols to 0 and MergeRowNo to 0 before its data rows, so
            // the tables below get no merge settings.
            print_Point15C(ds);
            //------------------
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            // Items 16 and 17 repeat the annexure layout: TopLineDisplay 0 and columns 1 to 3
            // listed in both line-remove arrays.
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 0 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2, 3 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2, 3 });
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 3000, 7400 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            STR = "";
            dr = ds.Tables[0].Select("id=318");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            // Ids 318, 320 and 321 fill items 16, 17(a) and 17(b), as in the annexure.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "16.", "\\L", "Whether appeal is being filed after the prescribed period", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "17.", "\\L", "If ‘Yes’ in item 17 –", "" });
            mrtf.MoveNextRow();

            STR = "";
            dr = ds.Tables[0].Select("id=320");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "", "\\L", "(a) Period of delay –", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            STR = "";
            dr = ds.Tables[0].Select("id=321");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "", "\\L", "(b) Reasons for delay -", "\\L", "\\B", STR });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            //--------- Verification
            mrtf.NewParaGraph();
            // Two empty paragraphs come before the verification block. Font size 9 still applies
            // to it.
            mrtf.NewParaGraph();
            print_Verification(ds);
            // Returns the CloseRTFweb string for the finished form after the verification tables
            // are written.
            return comanFunc.CloseRTFweb(ref mrtf);
        }

        /// <summary>
        /// Appends the declaration block. It contains a centred heading, the affirmation sentence
        /// with the name from id 326, then Place from id 328 and Date from id 329. It changes only
        /// the borders and Colwidth, so the line arrays set before items 16 and 17 still apply
        /// here.
        /// </summary>
        private void print_Verification(DataSet ds)
        {

            DataRow[] dr;
            string STR = "";
            // Id 326 is read first because its text goes into the middle of the affirmation
            // sentence below.
            dr = ds.Tables[0].Select("id=326");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            BottomBorder = LeftBorder = RightBorder = TopBorder = false;
            RTFFunc.DefineArray(ref Colwidth, new object[] { 10800 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Unlike the PrintInTable11 calls elsewhere, these PrintInTable calls are not followed
            // by MoveNextRow. Each of these tables carries one row.
            RTFFunc.PrintInTable(ref mrtf, new object[] { "\\B", "\\C", "Verification" });
            mrtf.EndTable();
            mrtf.NewParaGraph();

            RTFFunc.DefineArray(ref Colwidth, new object[] { 10800 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The name sits between "I " and " hereby". When id 326 is absent, STR stays "" and
            // the text reads "I  hereby" with two spaces.
            RTFFunc.PrintInTable(ref mrtf, new object[] { "\\J", "I " + STR + " hereby solemnly affirm and declare that the information given hereinabove is true and correct to the best of my knowledge and belief and nothing has been concealed therefrom." });
            mrtf.EndTable();
            mrtf.NewParaGraph();

            STR = "";
            dr = ds.Tables[0].Select("id=328");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }

            // The Place and Date rows use a label column and a value column: 2000+9000 = 11000.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 2000,9000 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable(ref mrtf, new object[] { "\\L", "Place:", "\\L","\\B", STR });

            STR = "";
            dr = ds.Tables[0].Select("id=329");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            // The Date row gets its own AddTable with the same 2000 and 9000 widths, and the
            // single EndTable below follows it.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 2000, 9000 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable(ref mrtf, new object[] { "\\L", "Date:", "\\L", "\\B", STR });

            mrtf.EndTable();
        }

        /// <summary>
        /// Appends part 15(c). It writes a caption table, two header tables with paired merge
        /// settings, four data rows and an empty trailing row. The four data rows are Interest,
        /// Penalty, Late fee and Others, and they read nine ids each: 279 to 287, 289 to 297, 299
        /// to 307 and 309 to 317, so one id is skipped between groups.
        /// </summary>
        private void print_Point15C(DataSet ds)
        {
            // A paragraph break separates 15(c) from the last table of 15(b).
            mrtf.NewParaGraph();

            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1,2 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 1,2 });
            // MergeCols1 and MergeCols2 are reset to 0 and MergeRowNo to 0, so the caption table
            // gets none of the merge lists 15(b) left behind.
            RTFFunc.DefineArray(ref MergeCols1, new object[] { 0 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 0 });
            MergeRowNo = 0;
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            // A narrow lead column and one wide text column: 400+10500 = 10900.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 10500 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The number cell is empty because 15(c) continues item 15.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "", "\\L", "(c) Interest, penalty, late fee and any other amount payable and paid"});
            mrtf.MoveNextRow();

            mrtf.EndTable();

            mrtf.NewParaGraph();

            // All four borders are on for the header and data tables of 15(c).
            LeftBorder = RightBorder = TopBorder = BottomBorder = true; 

            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 0});
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] {0 });
            // In the first header row, columns 1, 2 and 4 are Sr. No., Description and Debit entry
            // no. The second header table lists 1, 2 and 7 instead, which are the same three
            // headings in that row's own column numbering.
            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1,2,4 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1,2,4 });
            // MergeRowNo 1 marks this as the first of the two header tables. The next one uses 2
            // with the matching column list.
            MergeRowNo = 1;
            // Widths 400+1400+4100+1000+4000 = 10900. 4100 equals 1100+3×1000, which spans columns
            // 3 to 6 of the next table, and 4000 equals 4×1000, which spans columns 8 to 11.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 1400,4100,1000,4000}));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Five headings fill the five widths. "Amount payable" and "Amount paid" sit over the
            // four tax columns that the second header spells out.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "Sr. No.", "\\C", "Description", "\\C", "Amount payable", "\\C", "Debit entry no.", "\\C", "Amount paid" });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1, 2,7 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1, 2,7 });
            MergeRowNo = 2;
            // Eleven widths: 400+1400+1100+8×1000 = 10900. Columns 3 to 6 and 8 to 11 are the tax
            // heads under "Amount payable" and "Amount paid".
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 1400, 1100,1000,1000,1000,1000,1000,1000,1000,1000}));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Eleven headings. "Debit entry no." is column 7 here, matching the 7 in MergeCols.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "Sr. No.", "\\C", "Description", "\\C", "Integrated tax", "\\C", "Central tax", "\\C", "State/UT tax", "\\C", "CESS", "\\C", "Debit entry no.", "\\C", "Integrated tax", "\\C", "Central tax", "\\C", "State/UT tax", "\\C", "CESS" });
            mrtf.MoveNextRow();
            mrtf.EndTable();


            // The data rows carry no merge settings. The same eleven widths are defined again for
            // their table.
            RTFFunc.DefineArray(ref MergeCols1, new object[] {0});
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 0 });
            MergeRowNo = 0;
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 1400, 1100, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Nine value slots hold the row's amounts in the order Integrated, Central, State/UT
            // and Cess payable, the debit entry, then Integrated, Central, State/UT and Cess paid.
            string STRx = "";
            string STR9 = STRx;
            string STR8 = STRx;
            string STR7 = STRx;
            string STR6 = STRx;
            string STR5 = STRx;
            string STR4 = STRx;
            string STR3 = STRx;
            string STR2 = STRx;
            string STR = STRx;
            DataRow[] dr;
            // Row 1 reads ids 279 to 287 into STR, STR2, …, STR9 in column order.
            dr = ds.Tables[0].Select("id=279");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=280");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=281");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=282");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=283");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=284");
            if (dr.Length != 0)
            { STR6 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=285");
            if (dr.Length != 0)
            { STR7 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=286");
            if (dr.Length != 0)
            { STR8 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=287");
            if (dr.Length != 0)
            { STR9 = dr[0]["ElementData"].ToString(); }

            // Eleven cells: serial, label and nine values. Only the first two values are preceded
            // by "\\L"; the other seven get "\\R".
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "1.", "\\C", "Interest", "\\B","\\L", STR, "\\B","\\L", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR6, "\\B", "\\R", STR7, "\\B", "\\R", STR8, "\\B", "\\R", STR9 });
            mrtf.MoveNextRow();

            // All nine slots are cleared before the next row, so an absent id prints empty.
            STR9 = STRx;
            STR8 = STRx;
            STR7 = STRx;
            STR6 = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            STR = STRx;
            // Row 2 reads ids 289 to 297.
            dr = ds.Tables[0].Select("id=289");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=290");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=291");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=292");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=293");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=294");
            if (dr.Length != 0)
            { STR6 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=295");
            if (dr.Length != 0)
            { STR7 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=296");
            if (dr.Length != 0)
            { STR8 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=297");
            if (dr.Length != 0)
            { STR9 = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "2.", "\\C", "Penalty", "\\B","\\L", STR, "\\B","\\L", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR6, "\\B", "\\R", STR7, "\\B", "\\R", STR8, "\\B", "\\R", STR9 });
            mrtf.MoveNextRow();

            STR9 = STRx;
            STR8 = STRx;
            STR7 = STRx;
            STR6 = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            STR = STRx;
            // Row 3 reads ids 299 to 307.
            dr = ds.Tables[0].Select("id=299");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=300");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=301");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=302");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=303");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=304");
            if (dr.Length != 0)
            { STR6 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=305");
            if (dr.Length != 0)
            { STR7 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=306");
            if (dr.Length != 0)
            { STR8 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=307");
            if (dr.Length != 0)
            { STR9 = dr[0]["ElementData"].ToString(); }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "3.", "\\C", "Late fee", "\\B","\\L", STR, "\\B", "\\L", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR6, "\\B", "\\R", STR7, "\\B", "\\R", STR8, "\\B", "\\R", STR9 });
            mrtf.MoveNextRow();

            STR9 = STRx;
            STR8 = STRx;
            STR7 = STRx;
            STR6 = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            STR = STRx;
            // Row 4 reads ids 309 to 317.
            dr = ds.Tables[0].Select("id=309");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=310");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=311");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=312");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=313");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=314");
            if (dr.Length != 0)
            { STR6 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=315");
            if (dr.Length != 0)
            { STR7 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=316");
            if (dr.Length != 0)
            { STR8 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=317");
            if (dr.Length != 0)
            { STR9 = dr[0]["ElementData"].ToString(); }
            // Environment.NewLine puts the platform's line-break sequence between "Others" and
            // "(specify)" inside the label text.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "4.", "\\C", "Others" + Environment.NewLine + "(specify)", "\\B","\\L", STR, "\\B", "\\L", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR6, "\\B", "\\R", STR7, "\\B", "\\R", STR8, "\\B", "\\R", STR9 });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            // The trailing empty row turns every border flag off, lists columns 2 to 11 in
            // TopLineDisplay and lists columns 1 to 11 in both line-remove arrays. Colwidth still
            // holds the eleven data widths.
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 2,3,4,5,6,7,8,9,10,11 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1,2,3,4,5,6,7,8,9,10,11 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 1,2,3,4,5,6,7,8,9,10,11 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Eleven empty values, one for each width still in Colwidth.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "", "","", "", "","", "","", "", "" });
            mrtf.MoveNextRow();
            mrtf.EndTable();

            
        }
        /// <summary>
        /// Appends part 15(b). It writes a caption, two header tables, a numbering row 1 to 9, then
        /// four pairs of data tables. Each pair reads seven ids for its first row and seven more
        /// for its second: 208 to 214 and 216 to 222, 228 to 234 and 236 to 242, 244 to 250 and 252
        /// to 258, 260 to 266 and 268 to 274. The first value of each pair goes through
        /// clsgstprint.CDec into T, which both rows of the pair print.
        /// </summary>
        private void print_Point15B(DataSet ds)
        {

            // MergeCols and MergeRowNo are not set before this caption table, so it receives
            // whatever values the earlier code left in them.
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2 });
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            // Caption widths 400+10400 = 10800.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 10400 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "", "\\L", "(b) Details of payment of admitted amount and pre-deposit (pre-deposit 10% of the disputed tax and cess)" });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            mrtf.NewParaGraph();

            // All four borders are on from the headers through the last data pair.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true; 

            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            // Columns 1 to 5 of both header rows are Sr. No., Description, Tax payable, Paid
            // through Cash/Credit Ledger and Debit entry no.
            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1,2,3,4,5 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1,2,3,4,5 });
            MergeRowNo = 1;
            // Widths 300+1700+1300+1500+1300+4800 = 10900. The 4800 column "Amount of tax paid"
            // equals the 4×1200 of the four tax columns in the next table.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 300, 1700,1300,1500,1300,4800}));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "Sr. No.", "\\C", "Description", "\\C", "Tax payable", "\\C", "Paid through Cash/ Credit Ledger", "\\C", "Debit entry no.", "\\C", "Amount of tax paid"});
            mrtf.MoveNextRow();
            mrtf.EndTable();

            MergeRowNo = 2;
            // Nine widths: the five shared columns, then four of 1200 each, again 10900 in total.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 300, 1700, 1300,1500,1300,1200,1200,1200,1200}));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // This row repeats the first five headings and splits the paid amount into Central,
            // State/UT, Integrated and CESS, each with a line break inside the heading text.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "Sr. No.", "\\C", "Description", "\\C", "Tax payable", "\\C", "Paid through Cash/ Credit Ledger", "\\C", "Debit entry no.", "\\C", "Central"+Environment.NewLine+"tax","\\C", "State/UT" + Environment.NewLine + "tax", "\\C", "Integrated" + Environment.NewLine + "tax","\\C", "CESS" });
            mrtf.MoveNextRow();
            mrtf.EndTable();

            // The numbering row clears the merge settings and reuses the nine widths still in
            // Colwidth.
            MergeRowNo = 0;
            RTFFunc.DefineArray(ref MergeCols1, new object[] { 0 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 0 });
            
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Nine column numbers, one per width.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6","\\C", "7", "\\C", "8", "\\C", "9" });
            mrtf.MoveNextRow();

            // T holds the "Tax payable" amount of the current pair. Only this first value of each
            // group goes through CDec; the others stay as text.
            decimal T;
            T = 0;
            string STRx = "";
            string STR = STRx;
            string STR2 = STRx;
            string STR3 = STRx;
            string STR4 = STRx;
            string STR5 = STRx;
            string STR6 = STRx;
            DataRow[] dr;
            // The first pair reads ids 208 to 214. 208 is converted into T, and 209 to 213 go to
            // STR2 to STR6.
            dr = ds.Tables[0].Select("id=208");
            if (dr.Length != 0)
            { T = clsgstprint.CDec(dr[0]["ElementData"].ToString()); }
            dr = ds.Tables[0].Select("id=209");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=210");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=211");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=212");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=213");
            if (dr.Length != 0)
            { STR6 = dr[0]["ElementData"].ToString(); }
            // STR is cleared right before id 214, so the last column stays empty when 214 is
            // absent.
            dr = ds.Tables[0].Select("id=214");
            STR = STRx;
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            // The values are read before any table is opened. This EndTable closes the numbering
            // table, and only then does the pair's first table start.
            mrtf.EndTable();
            // MergeRowNo 1 with columns 1, 2 and 3 covers the serial, description and tax-payable
            // cells, the three cells this pair's two rows repeat.
            MergeRowNo = 1;
            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1,2,3 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1,2,3 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // T prints with format "####0.00": 1500 becomes "1500.00", and when id 208 is absent T
            // stays 0 and prints "0.00". No group separator is added, and the decimal point
            // follows the current culture.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "1", "\\L", "Integrated tax", "\\B", "\\R", T.ToString("####0.00"),"\\B", "\\L", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR6, "\\B", "\\R", STR });
            mrtf.MoveNextRow();
            // The text slots are cleared for the second row, but T is not, so that row prints the
            // same tax-payable figure in the column listed in MergeCols.
            STR6 = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            STR = STRx;
            // The second row of the pair reads ids 216 to 222 into the same slots. The value for
            // 216 is replaced when 222 is read.
            dr = ds.Tables[0].Select("id=216");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=217");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=218");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=219");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=220");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=221");
            if (dr.Length != 0)
            { STR6 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=222");
            STR = STRx;
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            mrtf.EndTable();
            // MergeRowNo 2 with the unchanged column list 1 to 3 marks the second table of the
            // pair.
            MergeRowNo = 2;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The serial, label and T are the same as in the first row. Only STR2 to STR6 and STR
            // differ.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "1", "\\L", "Integrated tax", "\\B", "\\R", T.ToString("####0.00"),"\\B", "\\L", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR6, "\\B", "\\R", STR });
            mrtf.MoveNextRow();

            mrtf.EndTable();
            // T is cleared before the second pair, so a missing id 228 prints "0.00" and not the
            // previous pair's amount.
            T = 0;
             STR = STRx;
            STR6 = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;


            // The second pair reads ids 228 to 234 for its first row and 236 to 242 for its
            // second.
            dr = ds.Tables[0].Select("id=228");
            if (dr.Length != 0)
            { T = clsgstprint.CDec(dr[0]["ElementData"].ToString()); }
            dr = ds.Tables[0].Select("id=229");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=230");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=231");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=232");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=233");
            if (dr.Length != 0)
            { STR6 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=234");
            STR = STRx;
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            // The same close, set MergeRowNo 1, redefine merge columns and open sequence starts
            // each pair.
            mrtf.EndTable();
            MergeRowNo = 1;
            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1,2,3 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1,2,3 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The serial number 2 and its label open this pair's first row, with T formatted as
            // before.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "2", "\\L", "Central tax", "\\B", "\\R", T.ToString("####0.00"),"\\B", "\\L", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR6, "\\B", "\\R", STR });
            mrtf.MoveNextRow();
            STR = STRx;
            STR6 = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            dr = ds.Tables[0].Select("id=236");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=237");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=238");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=239");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=240");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=241");
            if (dr.Length != 0)
            { STR6 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=242");
            STR = STRx;
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            mrtf.EndTable();
            // The second table of the pair, with MergeRowNo 2.
            MergeRowNo = 2;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "2", "\\L", "Central tax", "\\B", "\\R", T.ToString("####0.00"), "\\B", "\\L", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR6, "\\B", "\\R", STR });
            mrtf.MoveNextRow();
            mrtf.EndTable();

            // T and the text slots are cleared before the third pair.
            T = 0;
            STR = STRx;
            STR6 = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;



            // The third pair reads ids 244 to 250, then 252 to 258.
            dr = ds.Tables[0].Select("id=244");
            if (dr.Length != 0)
            { T = clsgstprint.CDec(dr[0]["ElementData"].ToString()); }
            dr = ds.Tables[0].Select("id=245");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=246");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=247");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=248");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=249");
            if (dr.Length != 0)
            { STR6 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=250");
            STR = STRx;
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            mrtf.EndTable();
            MergeRowNo = 1;
            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1,2,3 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1,2,3 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The first row of the third pair is labelled serial 3, "State/UT tax".
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "3", "\\L", "State/UT tax", "\\B", "\\R", T.ToString("####0.00"),"\\B", "\\L", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR6, "\\B", "\\R", STR });
            mrtf.MoveNextRow();
            STR = STRx;
            STR6 = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            dr = ds.Tables[0].Select("id=252");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=253");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=254");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=255");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=256");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=257");
            if (dr.Length != 0)
            { STR6 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=258");
            STR = STRx;
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            mrtf.EndTable();
            MergeRowNo = 2;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The second row of the third pair repeats serial 3 and T but uses the label "CESS".
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "3", "\\L", "CESS", "\\B", "\\R", T.ToString("####0.00"),"\\B", "\\L", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR6, "\\B", "\\R", STR });
            mrtf.MoveNextRow();
            mrtf.EndTable();

            // T is cleared again before the fourth pair.
            T = 0;
             STR = STRx;
            STR6 = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;


            // The fourth pair reads ids 260 to 266, then 268 to 274.
            dr = ds.Tables[0].Select("id=260");
            if (dr.Length != 0)
            { T = clsgstprint.CDec(dr[0]["ElementData"].ToString()); }
            dr = ds.Tables[0].Select("id=261");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=262");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=263");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=264");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=265");
            if (dr.Length != 0)
            { STR6 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=266");
            STR = STRx;
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            mrtf.EndTable();
            MergeRowNo = 1;
            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1,2,3 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1,2,3 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The first row of the fourth pair is labelled serial 4, "CESS".
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "4", "\\L", "CESS", "\\B", "\\R", T.ToString("####0.00"),"\\B", "\\L", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR6, "\\B", "\\R", STR });
            mrtf.MoveNextRow();
            STR = STRx;
            STR6 = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            dr = ds.Tables[0].Select("id=268");
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=269");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=270");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=271");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=272");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=273");
            if (dr.Length != 0)
            { STR6 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=274");
            STR = STRx;
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString(); }
            mrtf.EndTable();
            MergeRowNo = 2;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The second row of the fourth pair repeats serial 4 and T with the label "State/UT
            // tax". The method ends with MergeRowNo 2 and MergeCols listing 1 to 3.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "4", "\\L", "State/UT tax", "\\B", "\\R", T.ToString("####0.00"), "\\B", "\\L", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR6, "\\B", "\\R", STR });
            mrtf.MoveNextRow();

            mrtf.EndTable();



        }
        /// <summary>
        /// Appends the start of item 15: the heading, part (a), a header row, five rows of admitted
        /// amounts (ids 164 to 192 in groups of five), one pre-deposit row (ids 200 to 204) and an
        /// empty trailing row. T adds up the fifth value of all six rows and is printed only in the
        /// last column of the pre-deposit row.
        /// </summary>
        private void print_Point15(DataSet ds)
        {

            // The two caption rows share one table with TopLineDisplay 0 and columns 1 and 2
            // listed in both line-remove arrays.
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2 });
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 10400 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "15.", "\\L", "Details of payment of admitted amount and pre-deposit:-" });
            mrtf.MoveNextRow();
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "", "\\L", "(a) Details of payment required" });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            // Seven widths: 400+3100+4×1200+2600 = 10900. The 3100 "Particulars" heading spans the
            // 1600+1500 of the next layout, and the 2600 "Total amount" spans its last 1200+1400.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 3100, 1200, 1200, 1200, 1200, 2600 }));
            LeftBorder = RightBorder = true;
            TopBorder = BottomBorder = false;
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 2, 3, 4, 5, 6, 7 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1 });
            // RightLineRemove is cleared to 0 here and not redefined again until the trailing row,
            // so every grid table in this method gets 0.
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The seven headings line up with the seven widths defined above.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "Particulars", "\\C", "Central tax", "\\C", "State/ UT tax", "\\C", "Integrated tax", "\\C", "Cess", "\\C", "Total amount" });
            mrtf.MoveNextRow();
            mrtf.EndTable();

            // Nine widths: lead, row group, sub-label, the four tax heads, a per-row total and the
            // running total.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 1600,1500, 1200, 1200, 1200, 1200,1200,1400 }));

            LeftBorder = RightBorder = true;
            TopBorder = BottomBorder = false;
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 2, 3, 4, 5, 6, 7,8,9 });
            // The trailing comma inside the initializer is allowed in C#, so this is a one-element
            // list holding 1.
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1, });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Declared once and never reset in this method. It adds up the per-row totals of
            // admitted amounts and pre-deposit together.
            decimal T;
            T = 0;
             string STRx = "";
            string STR = STRx;
            string STR2 = STRx;
            string STR3 = STRx;
            string STR4 = STRx;
            string STR5 = STRx;
            DataRow[] dr;
            // The "Tax/Cess" row reads ids 164 to 167 into STR2 to STR5 (Central, State/UT,
            // Integrated, Cess) and 168 into STR.
            dr = ds.Tables[0].Select("id=164");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=165");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=166");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=167");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=168");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                // Only the fifth value of each row, the one printed under "Total amount", is added
                // to T. For example, if id 168 holds 500 and id 204 holds 50 and the other
                // fifth-value ids are absent, T ends at 550 and prints "550.00".
                T += clsgstprint.CDec(STR);
            }
            // The last cell stays empty on this row. The running total appears only once, on the
            // pre-deposit row.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "a) Admitted amount", "\\L", "Tax/ Cess", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            // For the rows under the first one, TopLineDisplay drops columns 2 and 9. Those are
            // the group-label and running-total cells, which these rows leave empty.
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 3, 4, 5, 6, 7, 8 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            STRx = "";
            STR = STRx;
            STR2 = STRx;
            STR3 = STRx;
            STR4 = STRx;
            STR5 = STRx;
            // The Interest row reads ids 170 to 174. Each later row starts 6 higher: 176, 182,
            // 188.
            dr = ds.Tables[0].Select("id=170");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=171");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=172");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=173");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=174");
            STR = STRx;
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            // The group-label cell is "" because this row continues the admitted-amount group.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "Interest", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();

            STR = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            dr = ds.Tables[0].Select("id=176");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=177");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=178");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=179");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=180");
            STR = STRx;
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            // Penalty, from ids 176 to 180.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "Penalty", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();

            STR = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            dr = ds.Tables[0].Select("id=182");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=183");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=184");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=185");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=186");
            STR = STRx;
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            // Fees, from ids 182 to 186.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "Fees", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();
            STR = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            dr = ds.Tables[0].Select("id=188");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=189");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=190");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=191");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=192");
            STR = STRx;
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            // Other charges, from ids 188 to 192.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "Other charges", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            // The pre-deposit row starts a new group, so TopLineDisplay lists columns 2 to 9
            // again.
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 2, 3, 4, 5, 6, 7, 8, 9 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            STRx = "";
            STR = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            // The pre-deposit row reads ids 200 to 204. Ids 193 to 199 are not read.
            dr = ds.Tables[0].Select("id=200");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=201");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=202");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=203");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=204");
            STR = STRx;
            if (dr.Length != 0)
            { STR = dr[0]["ElementData"].ToString();
                // id 204 is the last addition to T in this method.
                T += clsgstprint.CDec(STR);
            }
            
            // T appears here in the ninth cell, formatted "####0.00". It includes the five
            // admitted-amount totals as well as this row's own total.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "b) Pre-deposit (10% of disputed tax", "\\L", "Tax/ Cess", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", T.ToString("####0.00") });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 2, 3, 4, 5, 6, 7, 8, 9 });
            // The trailing empty row lists columns 1 to 9 in both line-remove arrays and columns 2
            // to 9 in TopLineDisplay, reusing the nine widths.
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1,2,3,4,5,6,7,8,9 });
            RTFFunc.DefineArray(ref RightLineRemove , new object[] { 1,2,3,4,5,6,7,8,9 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "", "", "", "", "", "", "", "" });
            mrtf.MoveNextRow();
            mrtf.EndTable();

        }
        /// <summary>
        /// Appends item 14 as three blocks of five rows each: demand created (A) from ids 51 to 79,
        /// admitted (B) from ids 88 to 116, and disputed (C) from ids 125 to 153. The five rows are
        /// Tax/Cess, Interest, Penalty, Fees and Other charges. Each row reads five consecutive
        /// ids, and the next row starts two above the last one read, for example 55 then 57. T adds
        /// up the fifth values of one block, prints on that block's last row, and restarts at 0 for
        /// the next block.
        /// </summary>
        private void print_Point14(DataSet ds)
        {

            // Only the borders and Colwidth are set for the caption. The line arrays still hold
            // what the part-(V) table inherited: TopLineDisplay 0 and columns 1 to 6 listed in
            // both line-remove arrays.
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 10400 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", "14.", "\\L", "Amount of demand created, admitted and disputed" });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            // This is the same seven-column header layout that print_Point15 uses:
            // 400+3100+4×1200+2600 = 10900.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 3100, 1200, 1200, 1200, 1200, 2600 }));
            LeftBorder = RightBorder = true;
            TopBorder = BottomBorder = false;
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 2, 3, 4, 5, 6, 7 });
            // LeftLineRemove is redefined, but RightLineRemove is not, so the grid tables of item
            // 14 keep the 1 to 6 list set before part (V).
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "Particulars", "\\C", "Central tax", "\\C", "State/ UT tax", "\\C", "Integrated tax", "\\C", "Cess", "\\C", "Total amount" });
            mrtf.MoveNextRow();
            mrtf.EndTable();

            // Nine widths, as in print_Point15: 1600+1500 under "Particulars" and 1200+1400 under
            // "Total amount".
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 400, 1600,1500, 1200, 1200, 1200, 1200,1200,1400 }));

            LeftBorder = RightBorder = true;
            TopBorder = BottomBorder = false;
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 2, 3, 4, 5, 6, 7,8,9 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1, });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            
            // T is reset to 0 at the start of each of the three blocks below.
            decimal T;
            T = 0;
             string STRx = "";
            string STR = STRx;
            string STR2 = STRx;
            string STR3 = STRx;
            string STR4 = STRx;
            string STR5 = STRx;
            DataRow[] dr;
            // Row a) of block A reads ids 51 to 54 into the four tax columns and 55 into STR, the
            // per-row total.
            dr = ds.Tables[0].Select("id=51");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=52");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=53");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=54");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=55");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                // Only the per-row total is added. The four tax-column values are printed as text
                // and never summed.
                T += clsgstprint.CDec(STR);
            }
            // The block label "Amount of demand created (A)" sits in the group cell of the first
            // row only. The running-total cell stays "" until row e).
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "Amount of demand created (A)", "\\L", "a) Tax/ Cess", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            // Rows b) to e) leave out columns 2 and 9 in TopLineDisplay, matching the "" group
            // cell and, until the last row, the empty total cell.
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 3, 4, 5, 6, 7, 8 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            STRx = "";
            STR = STRx;
            STR2 = STRx;
            STR3 = STRx;
            STR4 = STRx;
            STR5 = STRx;
            // Row b), Interest, reads ids 57 to 61.
            dr = ds.Tables[0].Select("id=57");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=58");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=59");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=60");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=61");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "b) Interest", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();

            STR = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            // Row c), Penalty, reads ids 63 to 67.
            dr = ds.Tables[0].Select("id=63");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=64");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=65");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=66");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=67");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "c) Penalty", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();

            STR = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            // Row d), Fees, reads ids 69 to 73.
            dr = ds.Tables[0].Select("id=69");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=70");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=71");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=72");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=73");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "d) Fees", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();
            STR = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            // Row e), Other charges, reads ids 75 to 79.
            dr = ds.Tables[0].Select("id=75");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=76");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=77");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=78");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=79");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            // T prints here, in the last cell. For example, totals of 100, 10 and 5 in rows a), b)
            // and c), with d) and e) absent, give T = 115 and the text "115.00".
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "e) Other charges", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", T.ToString("####0.00") });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            // Block B opens a new table with TopLineDisplay 2 to 9, like the first row of block A.
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 2, 3, 4, 5, 6, 7, 8, 9 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Clearing T keeps block A's sum out of block B's total.
            T = 0;
            STRx = "";
            STR = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            // Block B reads ids 88 to 92 for its Tax/Cess row. Ids 80 to 87 are not read.
            dr = ds.Tables[0].Select("id=88");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=89");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=90");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=91");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=92");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            // The label "Amount of demand admitted (B)" opens the block in the group cell.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "Amount of demand admitted (B)", "\\L", "a) Tax/ Cess", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 3, 4, 5, 6, 7, 8 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            STRx = "";
            STR = STRx;
            STR2 = STRx;
            STR3 = STRx;
            STR4 = STRx;
            STR5 = STRx;
            // Rows b) to e) of block B read ids 94 to 98, 100 to 104, 106 to 110 and 112 to 116.
            dr = ds.Tables[0].Select("id=94");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=95");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=96");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=97");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=98");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "b) Interest", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();

            STR = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            dr = ds.Tables[0].Select("id=100");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=101");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=102");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=103");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=104");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "c) Penalty", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();
            STR = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            dr = ds.Tables[0].Select("id=106");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=107");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=108");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=109");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=110");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "d) Fees", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();
            STR = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            dr = ds.Tables[0].Select("id=112");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=113");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=114");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=115");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=116");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            // Block B's total is printed on its Other charges row.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "e) Other charges", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", T.ToString("####0.00") });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 2, 3, 4, 5, 6, 7, 8, 9 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // T is cleared again before block C.
            T = 0;
             STRx = "";
            STR = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            // Block C starts at id 125. Ids 117 to 124 are not read.
            dr = ds.Tables[0].Select("id=125");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=126");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=127");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=128");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=129");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            // The label "Amount of demand disputed (C)" opens the final block.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "Amount of demand disputed (C)", "\\L", "a) Tax/ Cess", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 3, 4, 5, 6, 7, 8 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            STRx = "";
            STR = STRx;
            STR2 = STRx;
            STR3 = STRx;
            STR4 = STRx;
            STR5 = STRx;
            // Rows b) to e) of block C read ids 131 to 135, 137 to 141, 143 to 147 and 149 to 153.
            dr = ds.Tables[0].Select("id=131");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=132");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=133");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=134");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=135");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "b) Interest", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();

            STR = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            dr = ds.Tables[0].Select("id=137");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=138");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=139");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=140");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=141");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "c) Penalty", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();
            STR = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            dr = ds.Tables[0].Select("id=143");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=144");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=145");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=146");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=147");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "d) Fees", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", "" });
            mrtf.MoveNextRow();
            STR = STRx;
            STR5 = STRx;
            STR4 = STRx;
            STR3 = STRx;
            STR2 = STRx;
            dr = ds.Tables[0].Select("id=149");
            if (dr.Length != 0)
            { STR2 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=150");
            if (dr.Length != 0)
            { STR3 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=151");
            if (dr.Length != 0)
            { STR4 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=152");
            if (dr.Length != 0)
            { STR5 = dr[0]["ElementData"].ToString(); }
            dr = ds.Tables[0].Select("id=153");
            STR = STRx;
            if (dr.Length != 0)
            {
                STR = dr[0]["ElementData"].ToString();
                T += clsgstprint.CDec(STR);
            }
            // Block C's total prints here, on the last data row of item 14.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "\\L", "", "\\L", "e) Other charges", "\\B", "\\R", STR2, "\\B", "\\R", STR3, "\\B", "\\R", STR4, "\\B", "\\R", STR5, "\\B", "\\R", STR, "\\B", "\\R", T.ToString("####0.00") });
            mrtf.MoveNextRow();

            mrtf.EndTable();

            // The trailing empty row lists columns 1 to 9 in both line-remove arrays.
            // print_Point15 replaces these lists at its start.
            RTFFunc.DefineArray(ref TopLineDisplay, new object[] { 2, 3, 4, 5, 6, 7, 8, 9 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "", "", "", "", "", "", "", "", "" });
            mrtf.MoveNextRow();
            mrtf.EndTable();
        }

        /// <summary>
        /// Writes a list of spreadsheet-import errors for one client. It prints a heading with the
        /// form name and period, the client's business name and GSTIN, then one numbered row for
        /// each row of dtbl. The layout has five columns when dtbl has more than four columns, and
        /// four columns otherwise.
        /// </summary>
        public string PrintXLError(DataTable dtbl, int AssYear, string FrmNo, string codeno, string prdName)
        {
            mrtf = new RTFDoc.RTF();
            FontName = "Times New Roman";
            // The file name joins codeno, AssYear and FrmNo with underscores. For example, "A1", 7
            // and "X" give XLError_A1_7_X.rtf. A second run with the same three values replaces
            // the earlier file.
            string FilePath = HttpContext.Current.Server.MapPath("~/BrineVik/WordReports/XLError_" + codeno+ "_" + AssYear+"_"+ FrmNo + ".rtf");
            if (File.Exists(FilePath))
            { File.Delete(FilePath); }
            mrtf.Add(ref FilePath);
            mrtf.FontName(ref FontName);
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 0;
            mrtf.PageSettings(ref this.pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            FontSizeRTF = "10";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            mrtf.FontName(ref FontName);
            //----------------------- 1st body
            mrtf.Alignment("C");
            RTFFunc.DefineArray(ref Colwidth, new object[] { 10800 });
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The returned row must have businessnm and GSTIN columns. Indexing a missing column
            // name throws ArgumentException, and a null row would throw NullReferenceException on
            // the next line.
            DataRow dtrw = new EvraNia.Coffice().GetClientDetailDro("Name", codeno,0);

            // Only the business name is trimmed. The GSTIN is placed inside the parentheses as
            // stored.
            string cName = dtrw["businessnm"].ToString().Trim()+" ("+ dtrw["GSTIN"].ToString() + ")";
            // The parentheses make AssYear + 1 an integer sum. With AssYear 7 the text ends "7-8",
            // whereas without them the string concatenation would produce "7-71".
            prdName = prdName + "/" + AssYear + "-" + (AssYear + 1);
            // Form names containing "GSTR-" get the period text built above. Any other form gets a
            // financial-year range built from AssYear alone, and prdName is then not printed.
            if (FrmNo.Contains("GSTR-"))
            { RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\B", "\\C", "Error in Excel Import of " + FrmNo+ " in Period "+ prdName }); }
            else
            {RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\B", "\\C", "Error in Excel Import of " + FrmNo + " in F.Y. "+ AssYear+"-"+(AssYear+1) }); }
            mrtf.MoveNextRow();
            // A single empty value leaves a blank row between the heading and the client name.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "" });
            mrtf.MoveNextRow();
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\B", "\\C", cName });
            mrtf.MoveNextRow();
            mrtf.EndTable();

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // Unlike the form tables, the error list turns on all four borders.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // More than four columns in dtbl selects the wider layout with "Column Name" and "Row
            // No.", with widths 500+1500+6500+1500+1000 = 11000. Otherwise the widths are
            // 500+1200+7500+1000 = 10200 under "Invoice No./Pos".
            if (dtbl.Columns.Count > 4) {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 1500, 6500,1500, 1000 }));
            }
            else
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 1200, 7500,1000}));
            }
                mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            if (dtbl.Columns.Count > 4)
            {
                // One leading "\\C" is followed by a "\\B" before each heading, five in all.
                RTFFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "S.No.", "\\B", "Sheet Name", "\\B", "Error Description", "\\B", "Column Name", "\\B", "Row No." });
            }
            else
            {
                RTFFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "S.No.", "\\B", "Sheet Name", "\\B", "Error Description", "\\B", "Invoice No./Pos"});
            }
                

            // The serial number counts printed rows from 1. The data in dr[0] is never printed;
            // its place is taken by SRNO.
            int SRNO = 1;
            foreach (DataRow dr in dtbl.Rows) {
                if (dtbl.Columns.Count > 4)
                {
                    // Columns 1 to 4 of each row are printed after the serial number, each turned
                    // to text with ToString, so DBNull prints empty.
                    RTFFunc.PrintInTable(ref mrtf, new object[] { "\\L", SRNO.ToString(), dr[1].ToString(), dr[2].ToString(), dr[3].ToString(), dr[4].ToString() });
                }
                else
                {
                    // With exactly four columns, dr[1] to dr[3] are printed. dtbl needs at least
                    // four columns, or dr[3] throws IndexOutOfRangeException. An empty dtbl leaves
                    // only the heading row.
                    RTFFunc.PrintInTable(ref mrtf, new object[] { "\\L", SRNO.ToString(), dr[1].ToString(), dr[2].ToString(), dr[3].ToString() });
                }

                
                SRNO++;
            }
            // A single EndTable closes the heading row and every error row together, since they
            // all went into one table.
            mrtf.EndTable();

           // Returns the CloseRTFweb string for this per-client error file.
           return comanFunc.CloseRTFweb(ref mrtf);
        }
    }
}
