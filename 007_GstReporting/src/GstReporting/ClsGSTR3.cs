/*
 * Builds the Form GSTR-3 monthly return as an RTF document. PrintRTF first sets up the page,
 * writes the form heading and the taxable-person block from the first row of dtPmDtl, then calls
 * the section printers in form order, each appending to the same RTF object. Each table follows
 * one pattern: load colwidth, the border flags and the per-column line arrays, call AddTable, emit
 * rows through RTFFunctions.PrintInTable, then EndTable. Row values come from the turnover row and
 * from dtSoft_data, which is filtered through its DefaultView by detail_type and ty. Layout
 * arrays, font settings and the z scratch strings are instance fields, so a table receives
 * whatever the previous table left unless it sets them again.
 */
using System;
using System.Linq;
using RTFDoc;
using GSTRJson;
using System.Data;

namespace GstReporting
{
    public partial class ClsGSTR3
    {
        string ClintID;
        int AssYear;
        int Period;
        /// <summary>
        /// Column layout for the next AddTable call, refilled through DefineArray before each
        /// table. In every row printed here, the strings that do not start with a backslash number
        /// exactly as many as this array has entries.
        /// </summary>
        short[] colwidth = new short[0];
        /// <summary>
        /// Passed by reference to every AddTable call together with RightLineRemove. Once set, the
        /// values stay until reassigned, which is why PrintRTF empties both after the note table.
        /// </summary>
        short[] LeftLineRemove = new short[0];
        short[] RightLineRemove = new short[0];
        /// <summary>
        /// Never emptied in this code. The { 0 } set for the period table is what PrintPoint5,
        /// PrintPoint6_1 and later tables receive, since none of them redefines it.
        /// </summary>
        short[] TopLineDisplay = new short[0];
        short[] BottomLineDisplay = new short[0];
        short[] MergeCols1 = new short[0];
        short[] MergeCols2 = new short[0];
        short[] RemoveTopBorder = new short[0];
        string fontsize = "";
        /// <summary>
        /// Page margins are kept as strings because PageSettings takes them by reference.
        /// </summary>
        string LeftMargin = ".5", RightMargin = ".5", TopMargin = ".5", BotMargin = ".5";

        bool FirstPage = true;
        RTF mrtf;
        short samefontforwhole = 16;
        bool fontbold = false,italic=false;
        byte fb = 0;
        string FontSize = "12";
        bool FontBold = true, uLine = false, line = false;
        short pageorientation = 1;
        bool col136printer = false;
        byte shirnk = 0;
        short ColumnHeight = 150;
        string TableAlignment = "L", ColDataAlignment = "C";
        short CellLeftMargin = -1, CellRightMargin = -1, CellTopMargin = 5, CellBottomMargin = -1;
        bool TopBorder = false, BottomBorder = false, LeftBorder = false, RightBorder = false;
        bool KeepRowtogether = true, inncol = false;
        short MergeRowNo = -1;
        RTFFunctions rtfFunc = new RTFFunctions();
        string MergeValue = "";
        string CellAlignment = "";
        byte TopBotBothBorder = 8;
        bool FontRotateOnMergeRow = false;
        string TypeText = "", TypeTableText = "";
        string[] Arr;
        string strShowShadow = "";
        bool FontUnderline;
        byte DosFont = 13;
        DataSet dsVat = new DataSet();
        /// <summary>
        /// Scratch cell values shared by all sections. Each table clears or overwrites the ones it
        /// prints, so a blank z value becomes an empty cell.
        /// </summary>
        string z0, z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25;
        int iRCount = 0;
        GSTR3Summary objGSTR3Summary;
        /// <summary>
        /// Detail rows for the outward-supply tables. Sections select their rows by setting
        /// DefaultView.RowFilter on this shared table.
        /// </summary>
        DataTable dtSoft_data;
        /// <summary>
        /// May be null, in which case every turnover amount in item 5 prints as 0.
        /// </summary>
        DataRow drowTurnOverSoft;
        /// <summary>
        /// Receives the filtered copy in PrintPoint6_1. PrintRTF declares a local dt of its own, so
        /// it never sees this field.
        /// </summary>
        private DataTable dt;
        private DataTable dtState;
        private DataTable dtPmDtl;
        /// <summary>
        /// Only stores the references and reads nothing from them. Rows added to these tables after
        /// construction but before PrintRTF are therefore still printed. dsVat is replaced with a
        /// fresh empty DataSet.
        /// </summary>
        public ClsGSTR3(GSTR3Summary softSummary, DataTable soft_data, DataRow rowTurnOverSoft, DataTable PmDtl)
        {
            dtPmDtl = PmDtl;
            dtSoft_data = soft_data;
            drowTurnOverSoft = rowTurnOverSoft;
            dsVat = new DataSet();
            objGSTR3Summary = softSummary;
        }

        /// <summary>
        /// Writes the whole form into the RTF object passed in; all calls use the parameter, not
        /// the mrtf field. dtPmDtl must have at least one row with GSTIN, Name, Address, Month and
        /// Year columns, otherwise the DataTable indexers throw.
        /// </summary>
        public void PrintRTF(RTF mrtf)
        {
            string FileName = "";

            string PrintDate = "";
            // Set here because PageSettings receives it by reference along with the margins.
            pageorientation = 1;
            mrtf.Alignment("L");
            FileName = "GSTR3.rtf";
            mrtf.Add(ref FileName);
            // Page layout is applied once, before the first paragraph of the heading is opened.
            mrtf.PageSettings(ref pageorientation,
                                  ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            //Top 1 line
            mrtf.Alignment("C");
            // The heading lines are centred, each in its own paragraph. Size and bold are reset
            // per line: 10 plain, 16 bold for the form title, then 11 plain.
            mrtf.NewParaGraph();
            PrintDate = "Government of India/State";
            fontsize = "10";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref PrintDate);

            mrtf.NewParaGraph();
            PrintDate = "Department of ---------";
            mrtf.TypeText(ref PrintDate);

            mrtf.NewParaGraph();
            PrintDate = "Form GSTR-3";
            fontsize = "16";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref PrintDate);

            mrtf.NewParaGraph();
            PrintDate = "[See Rule…..]";
            fontsize = "11";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref PrintDate);

            // Only the size changes for this line; bold is still false from the rule line above.
            mrtf.NewParaGraph();
            fontsize = "12";
            mrtf.FontSize(ref fontsize, ref fb);
            PrintDate = "MONTHLY RETURN";
            mrtf.TypeText(ref PrintDate);

            #region //Taxable Person Details
            string GSTIN = string.Empty, TPName = string.Empty, TPAddress = string.Empty, HalfyearOrmonth = string.Empty, RetYear = string.Empty;
            // Only row 0 is read, so any further rows are ignored, and an empty dtPmDtl throws
            // IndexOutOfRangeException here.
            GSTIN = dtPmDtl.Rows[0]["GSTIN"].ToString();
            TPName = dtPmDtl.Rows[0]["Name"].ToString();
            TPAddress = dtPmDtl.Rows[0]["Address"].ToString();
            HalfyearOrmonth = dtPmDtl.Rows[0]["Month"].ToString();
            RetYear = dtPmDtl.Rows[0]["Year"].ToString();

            mrtf.NewParaGraph();
            mrtf.Alignment("L");
            PrintDate = "TAXABLE PERSON DETAILS";
            mrtf.TypeText(ref PrintDate);
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // All four flags are false, so the table for items 1 and 2 is built with every border
            // flag off.
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;
            // Three columns hold serial number, label and value. In the GSTIN row, for example,
            // the backslash entries are skipped and the strings 1., GSTIN: and the GSTIN value
            // remain, one per column.
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 6000, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
            ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "1.", "\\L", "\\B", "GSTIN:", "\\L", GSTIN });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "2.", "\\L", "\\B", "Name of the Taxable Person:", "\\L", TPName });
            mrtf.EndTable();

            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // Flags are cleared first and then LeftBorder and RightBorder are turned back on, so
            // only the side flags are true for the address table.
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;
            LeftBorder = true; RightBorder = true;
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 6000, 15000 });
            // These per-column lists apply to the address table. They carry unchanged into the
            // note table until it redefines them.
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 3 });
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 1 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
            ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // TPAddress is printed exactly as read from dtPmDtl, with no trimming or length check.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "3.", "\\L", "\\B", "Address:", TPAddress });
            mrtf.EndTable();

            fontbold = false;
            // The note about auto-populated items uses a smaller 8-point size and the same
            // three-column layout.
            fontsize = "8";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 6000, 15000});
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 3 });
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2, 3 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2, 3 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The first and third cells are empty strings, which keeps three text entries for
            // three columns while the note sits in the middle column.
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "", "\\L", "(S. No. 1, 2 and 3 will be auto-populated on logging)", "" });
            mrtf.EndTable();

            // Emptied so the period table and every later section start with no removed lines.
            // Without this they would inherit the all-column lists of the note table.
            LeftLineRemove = new short[0];
            RightLineRemove = new short[0];

            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;
            // Six columns for the period row: serial, Period label, Month label, month value, Year
            // label and year value. The row below supplies exactly these six strings.
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 1500, 2500, 4000, 5000, 15000 });
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 0 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
            ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "4.", "\\L", "\\B", "Period:", "\\L", "\\B", "Month:", "\\L", HalfyearOrmonth, "\\L", "\\B", "Year", "\\L", RetYear });
            mrtf.EndTable();

            mrtf.NewParaGraph();
            #endregion

            #region  //For Table Details
            // Fresh empty table handed to every section printer as tbl. The printers that filter
            // data assign the dt field instead.
            DataTable dt = new DataTable();
            // The calls append to the same RTF in sequence, so this order is the order of the
            // sections in the output. It runs Part A turnover, then items 6.1 to 6.7, 7.1 to 7.7,
            // 8, 9A, 9B, 10, 11, 12 and the declaration.
            PrintPoint5(mrtf, dt);
            PrintPoint6_1(mrtf, dt);
            PrintPoint6_2(mrtf, dt);
            PrintPoint6_3(mrtf, dt);
            PrintPoint6_4(mrtf, dt);
            PrintPoint6_5(mrtf, dt);
            PrintPoint6_6(mrtf, dt);
            PrintPoint6_7(mrtf, dt);

            PrintPoint7_1(mrtf, dt);
            PrintPoint7_2(mrtf, dt);
            PrintPoint7_3(mrtf, dt);
            PrintPoint7_4(mrtf, dt);
            PrintPoint7_5(mrtf, dt);
            PrintPoint7_6(mrtf, dt);
            PrintPoint7_7(mrtf, dt);

            PrintPoint8(mrtf, dt);
            PrintPoint9A(mrtf, dt);
            PrintPoint9B(mrtf, dt);
            PrintPoint10(mrtf, dt);

            PrintPoint11(mrtf, dt);
            PrintPoint12(mrtf, dt);
            PrintDeclaration(mrtf, dt);
            #endregion
        }

        //Part-A
        private void PrintPoint5(RTF mrtf, DataTable tbl)
        {
            // Prints the Part A heading and item 5. The turnover amounts shown are read from
            // drowTurnOverSoft.
            var val = objGSTR3Summary.tod;

            #region //Print Turnover Details (Table Header)
            mrtf.NewParaGraph();
            fontsize = "12";
            mrtf.FontSize(ref fontsize, ref fb);
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.Alignment("C");
            // Part A heading, centred in 12-point bold. Alignment goes back to left before the
            // item 5 title table.
            TypeText = "Part A";
            mrtf.TypeText(ref TypeText);

            mrtf.NewParaGraph();
            mrtf.Alignment("L");
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;
            // Two-column borderless table. The title row passes 5. and TURNOVER DETAILS, and the
            // next row passes an empty cell and the currency note.
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 12000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
            ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "5.", "\\B", "\\L", "\\B", "TURNOVER DETAILS" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "", "\\R", "(figures in Rs)" });
            mrtf.EndTable();
            #endregion

            #region //Print Turnover Details (Table)

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // All four flags are true for the amounts table. They remain true for every table in
            // PrintPoint6_1 after its heading table, because that method sets them false then true
            // again.
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = true;
            // Three columns: letter, description, and amount, with \R placed before the amount
            // entry in each row.
            rtfFunc.DefineArray(ref colwidth, new object[] { 700, 10000, 12000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
            ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // With a row present, the column's ToString is printed unformatted; a DBNull value
            // prints as an empty cell, not 0.
            z1 = "A."; z2 = "Taxable Turnover"; z3 = drowTurnOverSoft == null ? "0" : drowTurnOverSoft["gr_to"].ToString();
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, z2, "\\R", z3 });

            z1 = "B."; z2 = "Export Turnover"; z3 = drowTurnOverSoft == null ? "0" : drowTurnOverSoft["exp_to"].ToString();
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, z2, "\\R", z3 });

            z1 = "C."; z2 = "Nil rated and Exempted Turnover"; z3 = drowTurnOverSoft == null ? "0" : drowTurnOverSoft["nil_to"].ToString();
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, z2, "\\R", z3 });

            z1 = "D."; z2 = "Non GST Turnover"; z3 = drowTurnOverSoft == null ? "0" : drowTurnOverSoft["non_to"].ToString();
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, z2, "\\R", z3 });

            // The total is read from net_to as stored; it is not summed here from rows A to D.
            z1 = "E."; z2 = "Total Turnover [A to D]"; z3 = drowTurnOverSoft == null ? "0" : drowTurnOverSoft["net_to"].ToString();
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", z1, z2, "\\R", z3 });

            mrtf.EndTable();
            #endregion
            mrtf.NewParaGraph();
        }

        //Point-6.1
        private void PrintPoint6_1(RTF mrtf, DataTable tbl)
        {
            #region //Print Main Heading (P6.1)
            // Prints the item 6 heading and item 6.1. These are followed by a Goods block and a
            // Services block, each listing dtSoft_data rows with detail_type osup.inter.inter_det
            // and ty G or S.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;
            // Three columns so the 6.1 title and its auto-populated note sit side by side, with
            // the currency note on its own row.
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 12000, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
            ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "6.", "\\B", "\\L", "\\B", "Outward Supplies","" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "\\B", "6.1", "\\B", "\\L", "\\B", "Inter-state supplies to Registered Taxable Persons", "(Auto populated from GSTR-1)" });
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "", "", "\\R", "(figures in Rs)" });
            mrtf.EndTable();
            #endregion

            #region //Print Table Header (P6.1)
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true; RightBorder = true; TopBorder = true; BottomBorder = true;
            // Five columns for state code, rate, value, IGST and CESS. The header row, the
            // numbering row and every data row supply five strings each.
            rtfFunc.DefineArray(ref colwidth, new object[] { 700, 6000, 9000, 12000, 15000});
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
            ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", "State Code", "Rate of Tax" + Environment.NewLine + "(Rate wise-Including Nil, exempt and Non GST)", "Value", "IGST", "CESS" });
            // z1 to z17 get column numbers, but only z1 to z5 are printed, giving the (1) to (5)
            // numbering row.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)"; z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)";
            z10 = "(10)"; z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)"; z16 = "(16)"; z17 = "(17)";
            z18 = z19 = z20 = z21 = "";
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5 });
            mrtf.EndTable();
            #endregion

            #region //Goods
            // A single full-width column holds the Goods label. The border flags are still all
            // true from the header table.
            rtfFunc.DefineArray(ref colwidth, new object[] { 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
            ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            z1 = "Goods";
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "\\B", z1 });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, new object[] { 700, 6000, 9000, 12000, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
            ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Clearing the values here means the no-rows case below prints a row of five empty
            // cells.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            // This dt is the field, not the local table that PrintRTF passed in as tbl.
            dt = null;

            //detail_type='osup.inter.inter_det' and ty='G'
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.inter.inter_det' and ty='G'";
            // RowFilter changes the shared DefaultView of dtSoft_data, and ToTable copies only the
            // matching rows into a new table. The filter stays on the view after this method
            // returns.
            dt = dtSoft_data.DefaultView.ToTable();
            // When nothing matches, one blank row is still printed, so the Goods block always
            // shows at least one line under its label.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each matching row becomes one printed row in view order. For example, three
                    // goods rows for different states give three table rows, with values printed
                    // via ToString and no formatting.
                    z1 = dt.Rows[i]["state_cd"].ToString();
                    z2 = dt.Rows[i]["tx_r"].ToString();
                    z3 = dt.Rows[i]["txval"].ToString();
                    z4 = dt.Rows[i]["iamt"].ToString();
                    z5 = dt.Rows[i]["cess"].ToString();
                    rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5 });
                }
            }
            else
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5 });
            // Closes the Goods rows before the Services label table is opened with its own
            // single-column layout.
            mrtf.EndTable();

            #endregion

            #region //Services
            // Same label-then-rows pattern as Goods, reusing the same border flags and the
            // five-column layout.
            rtfFunc.DefineArray(ref colwidth, new object[] { 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
            ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            z1 = "Services";
            rtfFunc.PrintInTable(ref mrtf, new object[] { "\\L", "\\B", z1 });
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, new object[] { 700, 6000, 9000, 12000, 15000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
            ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
            ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
            ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Cleared again, so leftover Goods values never appear in the blank Services row.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            dt = null;

            //detail_type='osup.inter.inter_det' and ty='S'
            dtSoft_data.DefaultView.RowFilter = "detail_type='osup.inter.inter_det' and ty='S'";
            // The filter is replaced with ty='S'. This filter is the one left on
            // dtSoft_data.DefaultView when the method ends.
            dt = dtSoft_data.DefaultView.ToTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    z1 = dt.Rows[i]["state_cd"].ToString();
                    z2 = dt.Rows[i]["tx_r"].ToString();
                    z3 = dt.Rows[i]["txval"].ToString();
                    z4 = dt.Rows[i]["iamt"].ToString();
                    z5 = dt.Rows[i]["cess"].ToString();
                    // Same five columns as the Goods rows. An empty result prints a single row of
                    // empty cells below.
                    rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5 });
                }
            }
            else
                rtfFunc.PrintInTable(ref mrtf, new object[] { "\\C", z1, z2, z3, z4, z5 });
            mrtf.EndTable();
            #endregion


            // Ends the 6.1 section with an empty paragraph, matching the paragraph that closes
            // item 5.
            mrtf.NewParaGraph();
        }
    }
}
