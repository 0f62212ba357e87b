/*
 * Renders the quarterly composition-levy return as an RTF document through the RTF writer handed
 * to PrintRTF. The constructor reads the code number from the dtOtherDetails table and builds two
 * summary tables from AT_ASummary.Generate4, one keyed "AT" and one keyed "ATPD", putting an empty
 * table in place of either result that comes back null. PrintRTF writes the title block and the
 * Part A header rows (year, month, GSTIN, names, turnovers), then calls PrintPt4 through PrintPt13
 * and PrintDeclaration in that order. It ends with a code-number footer and optional return-file
 * text. Every table takes its layout from shared fields that are set before AddTable, so a table
 * keeps whatever those fields last held unless they are defined again.
 */
using System;
using System.Data;
using RTFDoc;
using GSTRJson;


namespace GstReporting
{
    public partial class GSTR4 : GSTR
    {
        private string ClintID;
        private int AssYear;
        private int Period;
        RTF mrtf;

        /* General Variables*/
        private bool fontbold;
        private bool italic;
        private byte fb;
        private bool uLine;
        private bool line;
        private short pageorientation;
        private bool col136printer;
        private byte shirnk;
        private bool TopBorder;
        private bool BottomBorder;
        private bool LeftBorder;
        private bool RightBorder;
        private short MergeRowNo;

        /// <summary>
        /// Margins and the page flags below are held as fields because PageSettings takes every
        /// argument by ref.
        /// </summary>
        private string fontsize = "";
        private string LeftMargin = ".5";
        private string RightMargin = ".5";
        private string TopMargin = ".5";
        private string BotMargin = ".5";
        private bool FirstPage = true;
        private short samefontforwhole = 16;
        private string FontSize = "12";

        private bool FontBold = true;
        private short ColumnHeight = 100;
        private short CellLeftMargin;
        private short CellRightMargin;
        private short CellTopMargin;
        private short CellBottomMargin;
        private bool inncol = false;
        private byte TopBotBothBorder = 0; // 1 IN THREE WAY 0 IN BOTH TYPE
        private string TableAlignment = "L";
        private string ColDataAlignment = "C";
        /// <summary>
        /// The layout arrays start empty and are replaced through rtfFunc.DefineArray before the
        /// AddTable calls that read them; AddTable always reads their current contents.
        /// </summary>
        short[] colwidth = new short[0];
        private bool KeepRowtogether = true;
        short[] LeftLineRemove = new short[0];
        short[] RightLineRemove = new short[0];
        short[] TopLineDisplay = new short[0];
        short[] BottomLineDisplay = new short[0];
        short[] MergeCols1 = new short[0];
        short[] MergeCols2 = new short[0];
        short[] RemoveTopBorder = new short[0];
        private string MergeValue = "";

        private string CellAlignment = "";
        private bool FontRotateOnMergeRow = false;
        private string strShowShadow = "";
        private string TypeText;
        private string TypeTableText;
        private string[] Arr;
        private bool FontUnderline;

        private byte DosFont = 13;
        private RTFFunctions rtfFunc = new RTFFunctions();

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

        private int iyear;
        private string sPeriod;

        private double dval = 0;
        private double dtxval = 0;
        private double diamt = 0;
        private double dcamt = 0;
        private double dsamt = 0;
        private double dCessAmt = 0;
        private double dadamt = 0;
        private double dQty = 0;

        private double dval_rev = 0;
        private double dcamt_rev = 0;
        private double dsamt_rev = 0;


        /// <summary>
        /// Set from column "GSTIN" of the first row of table 0 each time PrintRTF runs.
        /// </summary>
        private string _GSTIN = "";

        /// <summary>
        /// Numeric form of sPeriod; the constructor parses it, so a non-numeric period throws
        /// FormatException there before any output is written.
        /// </summary>
        private int iPeriod = 0;

        /// <summary>
        /// Both tables are non-null once the constructor finishes, so code using them needs no null
        /// check, only a check for zero rows.
        /// </summary>
        private System.Data.DataTable tblATA;
        private System.Data.DataTable tblATPDA;

        private System.Data.DataSet dsVat = new System.Data.DataSet();
        /// <summary>
        /// Stores the year and period, then builds both summary tables with the same code number,
        /// year and period; the two calls differ only in their last argument.
        /// </summary>
        public GSTR4(DataSet ds, int year, string period) : base(ds, 4)
        {

            iyear = year;
            sPeriod = period;
            iPeriod = Convert.ToInt32(period);
            // Needs the dtOtherDetails table with at least one row; the first row's CodeNo feeds
            // both summary calls.
            string CodeNo = data.Tables["dtOtherDetails"].Rows[0]["CodeNo"].ToString();

            tblATA = new GSTRJson.AT_ASummary(CodeNo, year, iPeriod, 0, "in", "AT").Generate4();
            tblATPDA = new GSTRJson.AT_ASummary(CodeNo, year, iPeriod, 0, "in", "ATPD").Generate4();

            // Generate4 may return null, and an empty DataTable takes its place so that later
            // reads get zero rows instead of a NullReferenceException.
            if (tblATPDA == null)
            {
                tblATPDA = new System.Data.DataTable();
            }
            if (tblATA == null)
            {
                tblATA = new System.Data.DataTable();


            }


        }

        
        /// <summary>
        /// Builds the whole document in one pass. Each table goes AddTable, then PrintInTable rows,
        /// then EndTable, and the layout fields must be set before AddTable because it reads them
        /// at that point. In every call shown, the row array holds "\\L" followed by exactly one
        /// value per colwidth entry. For example, the year table has six widths and six values: "",
        /// "Year" and four year digits.
        /// </summary>
        public void PrintRTF(RTF mrtf)
        {
            string Value = "";
            string word = "";
            pageorientation = 1;
            mrtf.Alignment("L"); 
            Value = "GSTR4.rtf";
            mrtf.Add(ref Value);
            // The margin fields ".5" and the orientation set just above go to the writer before
            // any body text.
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            
            mrtf.Alignment("C");
            mrtf.NewParaGraph();

            fontsize = "10";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.NewParaGraph();
            word = "Form GSTR-4";
            fontsize = "16";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref word);
            mrtf.NewParaGraph();
            word = "[See Rule…..]";
            fontsize = "11";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref word);
            mrtf.NewParaGraph();

            mrtf.Alignment("C");
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
         
            fontsize = "16";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);
            word = "Quarterly return for registered person opting for composition levy";
            mrtf.TypeText(ref word);
            string strYear = "", strMonth = "", strLegalName = "", strTradeName = "", strSupplierGSTIN="";

            _GSTIN = data.Tables[0].Rows[0]["GSTIN"].ToString();
            char[] dupGS = _GSTIN.ToCharArray();
            // PadLeft(15) right-aligns the turnover in 15 characters, so "125000" becomes nine
            // spaces followed by "125000" and each character fills its own cell.
            char[] dupAggr_TurnoverPY = data.Tables[0].Rows[0]["Aggr_TurnoverPY"].ToString().PadLeft(15, ' ').ToCharArray();
            char[] dupAggr_TurnoverAprToJune = data.Tables[0].Rows[0]["Aggr_TurnoverAprToJune"].ToString().PadLeft(15, ' ').ToCharArray();
            // PadLeft does not shorten a longer string, so Resize to 15 cuts off everything after
            // the first 15 characters and guarantees that indexes 0 to 14 used below exist.
            System.Array.Resize(ref dupAggr_TurnoverAprToJune, 15);
            System.Array.Resize(ref dupAggr_TurnoverPY, 15);
            strLegalName = data.Tables[0].Rows[0]["LegalNamePAN"].ToString();
            strTradeName = data.Tables[0].Rows[0]["TradeName"].ToString();
            strMonth = sPeriod;
            int intYear = iyear;
            // Periods 1 to 3 and period 24 print the following year; for example, year 2017 with
            // period 2 prints 2018, and period 5 keeps 2017.
            if (Convert.ToInt32(sPeriod) <= 3 || Convert.ToInt32(sPeriod) == 24)
            {
                intYear += 1;
            }
            strYear = intYear.ToString();
            char[] dupYear = strYear.ToCharArray();
            SupStateCode = string.Empty;

            // A GSTIN of two characters or fewer leaves SupStateCode empty, because Substring
            // needs the source to be at least as long as the requested length.
            if (_GSTIN.Length > 2)
            {
                SupStateCode = _GSTIN.Substring(0, 2);
            }
            else
            {
                SupStateCode = "";
            }

            
           
            //Part A-General Details
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
  
            mrtf.Alignment("L");
            fontbold = false;

            fontsize = "10";
          
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The header tables are drawn with no outer borders; only the lines named in
            // TopLineDisplay and the removal arrays differ between them.
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
           
           
            rtfFunc.DefineArray(ref colwidth , new object[]{12000, 14000, 14500, 15000, 15500,16000});
            rtfFunc.DefineArray(ref TopLineDisplay, new object[]{2, 3, 4, 5,6});
           
            rtfFunc.DefineArray(ref LeftLineRemove, new object[]{1});
            rtfFunc.DefineArray(ref RightLineRemove, new object[]{1});
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Only the first four characters of the year are printed, one per cell; a shorter year
            // string gives four blank cells rather than an index error.
            if (dupYear.Length >= 4)
            {
                rtfFunc.PrintInTable(ref mrtf, new  object[] {"\\L", "", "Year", dupYear[0], dupYear[1], dupYear[2], dupYear[3]});
                
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new  object[] {"\\L", "", "Year", "", "","", ""});
                   

            }


            mrtf.EndTable();

            //Row Month...
            rtfFunc.DefineArray(ref colwidth , new object[] {12000, 14000, 16000});
            // The month table keeps the border flags set above and redefines only its widths and
            // line arrays.
            rtfFunc.DefineArray(ref TopLineDisplay, new object[]{2, 3});

            rtfFunc.DefineArray(ref LeftLineRemove, new object[]{1});
            rtfFunc.DefineArray(ref RightLineRemove, new object[]{1});
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // getmonthname receives the numeric period, so a non-numeric sPeriod would already
            // have thrown in the constructor.
            rtfFunc.PrintInTable(ref mrtf, new object[]{"\\L", "", "Month", getmonthname(Convert.ToInt32(sPeriod))});
            mrtf.EndTable();

            // This blank spacer row reuses the month table's three widths and TopLineDisplay and
            // changes only the line-removal arrays, to {1,2,3}.
            rtfFunc.DefineArray(ref LeftLineRemove , new object[]{1,2,3});
            rtfFunc.DefineArray(ref RightLineRemove, new object[]{1,2,3});
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[]{"\\L", "", "", ""});
            
            mrtf.EndTable();

            mrtf.NewParaGraph();
        
            // From here on the tables are fully bordered, and the arrays are set to {0} so that
            // the settings left by the header tables do not carry over.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfFunc.DefineArray(ref LeftLineRemove, new object[]{0});
            rtfFunc.DefineArray(ref RightLineRemove, new object[]{0});
            rtfFunc.DefineArray(ref TopLineDisplay, new object[]{0});

            // There are 18 widths: three label columns plus 15 character cells, which match the
            // 15-character GSTIN and the padded turnover strings.
            rtfFunc.DefineArray(ref colwidth , new object[] {500, 1000, 11500, 11800, 12100, 12400, 12700, 13000, 13300, 13600, 13900, 14200, 14500, 14800, 15100, 15400, 15700, 16000});
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // A GSTIN with fewer than 15 characters prints as blank cells; a longer one prints
            // only its first 15 characters.
            if (dupGS.Length >= 15)
            {
                rtfFunc.PrintInTable(ref mrtf, new object[]{"\\L", "1.", "", "GSTIN", dupGS[0], dupGS[1], dupGS[2], dupGS[3], dupGS[4], dupGS[5], dupGS[6], dupGS[7], dupGS[8], dupGS[9], dupGS[10], dupGS[11], dupGS[12], dupGS[13], dupGS[14]});

            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new object[]{"\\L", "1.", "", "GSTIN", "", "","", "", "", "", "", "", "", "", "", "", "", "", ""});


            }

            mrtf.EndTable();
            // Four columns, for number, sub-label, caption and free text, so each name fills one
            // cell.
            rtfFunc.DefineArray(ref colwidth, new object[]{500, 1000, 11500, 16000});

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new object[]{"\\L", "2.", "(a)", "Legal name of the registered person", strLegalName});
            rtfFunc.PrintInTable(ref mrtf, new object[]{"\\L", "", "(b)", "Trade name, if any", strTradeName});
            mrtf.EndTable();

            // Same 18-column layout as the GSTIN table, so the turnover digits line up under the
            // GSTIN characters.
            rtfFunc.DefineArray(ref colwidth , new object[] {500, 1000, 11500, 11800, 12100, 12400, 12700, 13000, 13300, 13600, 13900, 14200, 14500, 14800, 15100, 15400, 15700, 16000});
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new object[]{"\\L", "3.", "(a)", "Aggregate Turnover in the preceding Financial Year", dupAggr_TurnoverPY[0], dupAggr_TurnoverPY[1], dupAggr_TurnoverPY[2], dupAggr_TurnoverPY[3], dupAggr_TurnoverPY[4], dupAggr_TurnoverPY[5], dupAggr_TurnoverPY[6], dupAggr_TurnoverPY[7], dupAggr_TurnoverPY[8], dupAggr_TurnoverPY[9], dupAggr_TurnoverPY[10], dupAggr_TurnoverPY[11], dupAggr_TurnoverPY[12], dupAggr_TurnoverPY[13], dupAggr_TurnoverPY[14]});
            rtfFunc.PrintInTable(ref mrtf, new object[]{"\\L", "", "(b)", "Aggregate Turnover - April to June, 2017", dupAggr_TurnoverAprToJune[0], dupAggr_TurnoverAprToJune[1], dupAggr_TurnoverAprToJune[2], dupAggr_TurnoverAprToJune[3], dupAggr_TurnoverAprToJune[4], dupAggr_TurnoverAprToJune[5], dupAggr_TurnoverAprToJune[6], dupAggr_TurnoverAprToJune[7], dupAggr_TurnoverAprToJune[8], dupAggr_TurnoverAprToJune[9], dupAggr_TurnoverAprToJune[10], dupAggr_TurnoverAprToJune[11], dupAggr_TurnoverAprToJune[12], dupAggr_TurnoverAprToJune[13], dupAggr_TurnoverAprToJune[14]});
            
            mrtf.EndTable();
            // The part printers run in form order against the same writer and layout fields, so
            // each one inherits whatever layout the previous one left.
            PrintPt4(mrtf);
            PrintPt5(mrtf);
            PrintPt6(mrtf);
            PrintPt7(mrtf);
            PrintPt8(mrtf);
            PrintPt9(mrtf);
            PrintPt10(mrtf);
            PrintPt11(mrtf);
            PrintPt12(mrtf);
            PrintPt13(mrtf);
            PrintDeclaration(mrtf);
            // After the declaration, the footer uses only a bottom border.
            LeftBorder = RightBorder = TopBorder = false;
            BottomBorder =true;

           
            
            
            rtfFunc.DefineArray(ref colwidth , new object[] {500, 16000});
            rtfFunc.DefineArray(ref LeftLineRemove, new object[]{1});
            rtfFunc.DefineArray(ref RightLineRemove, new object[]{1});

            // One full-width column for the footer line; the row passes a single value after
            // "\\L".
            rtfFunc.DefineArray(ref colwidth , new object[] {16000});
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                rtfFunc.PrintInTable(ref mrtf, new object[]{"\\L", "BrineVik: " + data.Tables["dtOtherDetails"].Rows[0]["CodeNo"].ToString()});
 
            mrtf.EndTable();
            // The block is printed only when RetFileText is non-empty; a DBNull value also
            // converts to an empty string and is skipped.
            if (data.Tables["dtOtherDetails"].Rows[0]["RetFileText"].ToString() != "")
            {
                // A blank paragraph separates this table from the footer table above it.
                mrtf.NewParaGraph();
                LeftBorder = RightBorder = TopBorder = false;
                BottomBorder = true;
            
                rtfFunc.DefineArray(ref LeftLineRemove, new object[]{1});
                rtfFunc.DefineArray(ref RightLineRemove, new object[]{1});

                rtfFunc.DefineArray(ref colwidth , new object[] {16000});
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // The whole return-file text goes into the single full-width cell.
                rtfFunc.PrintInTable(ref mrtf, new object[]{"\\L", data.Tables["dtOtherDetails"].Rows[0]["RetFileText"].ToString()});

                mrtf.EndTable();
            }
        }
    }
}
