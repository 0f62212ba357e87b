/*
 * Writes Form GSTR-1 into an RTF document: a title block, the taxpayer's year, month, GSTIN, names
 * and turnover, the numbered supply tables, a declaration and a footer line. The constructor
 * stores the return year, period and code number and builds three summary tables once, before any
 * printing. PrintRTF then draws everything top to bottom, and the sections appear in the order it
 * calls them. Every table goes through AddTable, which receives the same shared fields by
 * reference: widths, border flags, line-removal lists and merge lists. A section must therefore
 * set or reset those fields before its own tables, or it inherits whatever the previous section
 * left in them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Excel = NativeExcel;
using RTFDoc;
using System.Web;

// for GSTR1
using GSTRJson;

namespace GstReporting
{
    public partial class ClsGSTR1_New : GSTRJson.GSTR
    {
        #region Global Variables

        private string ClintID;
        private int AssYear;
        private int Period;

        /// <summary>
        /// Layout lists handed by ref to every AddTable call. They start empty and are loaded
        /// through DefineArray just before a table is added. They keep their last contents between
        /// tables, so a table that skips a DefineArray reuses the previous table's list.
        /// </summary>
        private short[] colwidth = new short[0];
        private short[] LeftLineRemove = new short[0];
        private short[] RightLineRemove = new short[0];

        private short[] TopLineDisplay = new short[0];
        private short[] BottomLineDisplay = new short[0];
        /// <summary>
        /// Merge settings shared by every table. PrintPt4 sets both lists to 0 and MergeRowNo to 0
        /// after each row block, so the heading row that follows is built without a merge carried
        /// over from that block.
        /// </summary>
        private short[] MergeCols1 = new short[0];
        private short[] MergeCols2 = new short[0];
        private short[] RemoveTopBorder = new short[0];

        // Letter size = 8.27*11.69  inch ,A4 size =8.26*11.8
        // one inch = 72
        // for a4 paper consider excel = 8.22 inch , for pdf results 8.27 because of right space not able to 
        // draw line so, make excel paper size less than pdf paper size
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


        private string TableAlignment = "L";
        private string ColDataAlignment = "C";

        /// <summary>
        /// One helper instance serves the whole object. It loads the layout lists (DefineArray) and
        /// writes row cells (PrintInTable) into the RTF passed in by ref.
        /// </summary>
        private RTFFunctions rtfFunc = new RTFFunctions();

        private Boolean KeepRowtogether = true;

        private string MergeValue = "";

        private string CellAlignment = "";

        private string strShowShadow = "";

        private byte DosFont = 13; // dos font courier of india.

        private RTFDoc.RTF mrtf;

        private bool fontbold;
        private bool italic;
        private byte fb;

        private bool uLine;
        private bool line;

        private short pageorientation;

        private bool col136printer;
        private byte shirnk;
        //new DOS font courier comes with size 5 font
        private bool TopBorder, BottomBorder, LeftBorder, RightBorder;
        private short MergeRowNo;
        short CellLeftMargin, CellRightMargin, CellTopMargin, CellBottomMargin;
        private bool inncol;
        private byte TopBotBothBorder;
        private bool FontRotateOnMergeRow;
        private string TypeText, TypeTableText;
        private string[] Arr;
        private Boolean FontUnderline;

        /// <summary>
        /// Labels for the column-numbering row under the Table 4 headings. PrintPt4 fills z1 to
        /// z21, prints only z1 to z11, and blanks z1 to z21 again when it finishes.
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


        private DataSet dsVat = new DataSet();
        int iyear;
        string sPeriod;

        private double dval = 0;
        private double dtxval = 0;
        private double diamt = 0;
        private double dcamt = 0;
        private double dsamt = 0;
        private double dCessAmt = 0;
        private double dadamt = 0;
        private double dQty = 0;
        int iPeriod;

        string sCodeNo;

        /// <summary>
        /// Built once in the constructor from the code number, year and period. tblATA and tblATPDA
        /// are replaced by empty tables when Generate returns null, so code that reads them later
        /// can count on a table, possibly with no rows.
        /// </summary>
        System.Data.DataTable tblB2CSASummary;
        System.Data.DataTable tblATA;
        System.Data.DataTable tblATPDA;

        #endregion

        #region Constructor

        /// <summary>
        /// Passes the data set to the base class and keeps the period both as text and as an int.
        /// Convert.ToInt32 throws FormatException for a non-numeric period, so construction fails
        /// before any summary is generated. The three summaries use the same code number, year,
        /// period and 0. The two AT_ASummary calls differ only in their last argument, "AT" versus
        /// "ATPD".
        /// </summary>
        public ClsGSTR1_New(System.Data.DataSet ds, int year, string period, string codeno) : base(ds)
        {
            iyear = year;
            sPeriod = period;
            iPeriod = Convert.ToInt32(period);
            sCodeNo = codeno;

            tblB2CSASummary = new B2CSASummary(sCodeNo, iyear, iPeriod, 0).Generate();
            tblATA = new AT_ASummary(sCodeNo, iyear, iPeriod, 0, "out", "AT").Generate();
            tblATPDA = new AT_ASummary(sCodeNo, iyear, iPeriod, 0, "out", "ATPD").Generate();

            // Generate may hand back null. An empty DataTable stands in for it so these two fields
            // are never null after construction.
            if (tblATPDA == null)
            {
                tblATPDA = new System.Data.DataTable();
            }

            if (tblATA == null)
            {
                tblATA = new System.Data.DataTable();
            }
        }

        #endregion

        #region PrintRTF Main

        /// <summary>
        /// Writes the whole form into the given RTF in one pass, so nothing can be reordered
        /// without moving it in the output. The identity data comes from the first row of
        /// data.Tables[0], and the closing text comes from the dtOtherDetails table. Shared layout
        /// fields are changed and left changed as it goes.
        /// </summary>
        public void PrintRTF(RTFDoc.RTF mrtf)
        {
          
            string VatFilename = "";
            string strmsg = "";

            pageorientation = 1; // 1 is for potrait, 2 is landscape

            mrtf.Alignment("L");
            VatFilename = "GSTR1.rtf";
            mrtf.Add(ref VatFilename);

            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            mrtf.Alignment("C");
            mrtf.NewParaGraph();

            // Each font change is made on the shared fontbold and fontsize fields, then passed by
            // ref. The fields keep these values, so later code that calls FontSize without setting
            // fontsize again reuses the last size.
            fontsize = "10";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.NewParaGraph();
            strmsg = "Form GSTR-1";
            fontsize = "16";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref strmsg);

            mrtf.NewParaGraph();
            strmsg = "[See Rule…..]";
            fontsize = "11";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref strmsg);

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontsize = "16";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);
            strmsg = "Details of outward supplies of goods or services";
            mrtf.TypeText(ref strmsg);

        
            string strGSTIN = "";
            string TradeName = "", strLegalPan = "";

            // Reads row 0 of the first table. An empty table or a missing column throws here,
            // before any identity row is drawn.
            strGSTIN = data.Tables[0].Rows[0]["GSTIN"].ToString();

            char[] arrGSTIN = strGSTIN.ToCharArray();
            // PadLeft right-aligns each turnover into at least 15 characters so that indexes 0 to
            // 14 below always exist. For example, "125000" becomes nine spaces then "125000",
            // filling the last six boxes. PadLeft never shortens, so for a longer value only the
            // first 15 characters are shown.
            char[] arrAggTurnoverPY = data.Tables[0].Rows[0]["Aggr_TurnoverPY"].ToString().PadLeft(15, ' ').ToCharArray();
            char[] arrAggTurnoverCY = data.Tables[0].Rows[0]["Aggr_TurnoverAprToJune"].ToString().PadLeft(15, ' ').ToCharArray();

            strLegalPan = data.Tables[0].Rows[0]["LegalNamePAN"].ToString();
            TradeName = data.Tables[0].Rows[0]["TradeName"].ToString();

            // The state code is the first two characters of the GSTIN. A GSTIN of two characters
            // or fewer gives an empty code rather than an exception from Substring.
            if (strGSTIN.Length > 2)
            {
                SupStateCode = strGSTIN.Substring(0, 2);  
            }
            else
            {
                SupStateCode = "";
            }
            
            // The printed year moves one ahead for periods 1 to 3 and for period 24. For example,
            // year 2017 with period 2 prints 2018, while period 4 prints 2017. The resulting
            // digits are placed one per cell in the Year table.
            int iyear_new = iyear;
            if (Convert.ToInt32(sPeriod) <= 3 || Convert.ToInt32(sPeriod) == 24)
            {
                iyear_new++;
            }
            var yearcode = iyear_new.ToString().ToCharArray();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            mrtf.Alignment("L");
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // All outer borders are off for the small header tables. Part 1 switches them back on.
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;


            /*Year*/
            rtfFunc.DefineArray(ref colwidth, 12000, 14000, 14500, 15000, 15500, 16000);
            // Six cells: an empty filler up to 12000, "Year" from 12000 to 14000, and four
            // 500-wide digit boxes up to 16000. TopLineDisplay lists cells 2 to 6, counting from
            // 1, which are the label and the four boxes.
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 6);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // A year string shorter than four characters would make the indexing throw, so blank
            // digit boxes are printed instead.
            if (yearcode.Length >= 4)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", "Year", yearcode[0], yearcode[1], yearcode[2], yearcode[3]);
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", "Year", "", "", "", "");
            }
            mrtf.EndTable();



            // Three cells: empty filler, "Month", and the month name from getmonthname, ending at
            // 16000 like every layout in this method.
            rtfFunc.DefineArray(ref colwidth, 12000, 14000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "Month", getmonthname(Convert.ToInt32(sPeriod))); //payment period - monthly
            mrtf.EndTable();


           //1.

            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            // A blank spacer row that reuses the month table's three widths and its TopLineDisplay
            // of 2 and 3. Only the line-removal lists are changed, and they now cover cells 1 to
            // 3.
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            // From here the tables have full outer borders.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;

            //Part 1
            rtfFunc.DefineArray(ref LeftLineRemove, 0); // leftside remove line
            rtfFunc.DefineArray(ref RightLineRemove, 0); // rightside remove line
            rtfFunc.DefineArray(ref TopLineDisplay, 0); // top line display bold
            // Eighteen cells: serial number, sub-letter, and a wide label ending at 11500. After
            // those come fifteen 300-wide boxes, because 16000 minus 11500 is 4500, and 4500
            // divided by 300 is 15. Each box holds one character of a 15-character value.
            rtfFunc.DefineArray(ref colwidth, 500, 1000, 11500, 11800, 12100, 12400, 12700, 13000, 13300, 13600, 13900, 14200, 14500, 14800, 15100, 15400, 15700, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // A GSTIN shorter than 15 characters prints 15 empty boxes rather than failing on the
            // index. For a longer one, only the first 15 characters appear.
            if (arrGSTIN.Length >= 15)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", "1.", "", "GSTIN",
              arrGSTIN[0],
              arrGSTIN[1],
              arrGSTIN[2],
              arrGSTIN[3],
              arrGSTIN[4],
              arrGSTIN[5],
              arrGSTIN[6],
              arrGSTIN[7],
              arrGSTIN[8],
              arrGSTIN[9],
              arrGSTIN[10],
              arrGSTIN[11],
              arrGSTIN[12],
              arrGSTIN[13],
              arrGSTIN[14]
               );
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", "1.", "", "GSTIN", "", "", "", "", "", "", "", "", "", "", "", "", "", "","");

            }
          
            mrtf.EndTable();


            //2. 3

            rtfFunc.DefineArray(ref colwidth, 500, 1000, 11500, 16000);
            // Four cells: serial number, sub-letter, label up to 11500, and the value in one wide
            // cell to 16000. LeftLineRemove and RightLineRemove still hold the 0 set for Part 1.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                              ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "2.", "(a)", "Legal name of the registered person", strLegalPan);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "(b)", "Trade name, if any", TradeName);
            mrtf.EndTable();

            // Back to the 18-cell box layout so each padded turnover character lands in its own
            // 300-wide box.
            rtfFunc.DefineArray(ref colwidth, 500, 1000, 11500, 11800, 12100, 12400, 12700, 13000, 13300, 13600, 13900, 14200, 14500, 14800, 15100, 15400, 15700, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                              ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Because the value was padded on the left, its digits fill the rightmost boxes and
            // any leading boxes hold spaces.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "3.", "(a)", "Aggregate Turnover in the preceding Financial Year", arrAggTurnoverPY[0], arrAggTurnoverPY[1], arrAggTurnoverPY[2], arrAggTurnoverPY[3],
                arrAggTurnoverPY[4], arrAggTurnoverPY[5], arrAggTurnoverPY[6], arrAggTurnoverPY[7], arrAggTurnoverPY[8], arrAggTurnoverPY[9], arrAggTurnoverPY[10], arrAggTurnoverPY[11], arrAggTurnoverPY[12], arrAggTurnoverPY[13], arrAggTurnoverPY[14]);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "(b)", "Aggregate Turnover - April to June, 2017", arrAggTurnoverCY[0], arrAggTurnoverCY[1], arrAggTurnoverCY[2], arrAggTurnoverCY[3],
                arrAggTurnoverCY[4], arrAggTurnoverCY[5], arrAggTurnoverCY[6], arrAggTurnoverCY[7], arrAggTurnoverCY[8], arrAggTurnoverCY[9], arrAggTurnoverCY[10], arrAggTurnoverCY[11], arrAggTurnoverCY[12], arrAggTurnoverCY[13], arrAggTurnoverCY[14]);
            mrtf.EndTable();

            // Each section writes straight after the previous one into the same document and
            // inherits the font and layout fields it leaves behind. Their call order is therefore
            // the order of the tables in the form.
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

            // Table 14 is printed for years after 2023, and for 2023 only when the period is 1, 2
            // or 3. For example, 2023 with period 2 prints it, 2023 with period 5 does not, and
            // 2024 with any period prints it.
            bool bTable14 = false;

            if (iyear > 2023)
            {
                bTable14 = true;
            }

            if (iyear == 2023 && (iPeriod >= 1 && iPeriod <= 3))
            {
                bTable14 = true;
            }

            if (bTable14)
            {
                Printecom14(mrtf);
            }

            PrintDeclaration(mrtf);

            // The footer row has only a bottom border, which draws a rule under the code number
            // line.
            LeftBorder = RightBorder = TopBorder = false;
            BottomBorder = true;

            #region Last Line
            // The single-column 16000 layout set two lines below is the one AddTable receives.
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "BrineVik: " + sCodeNo);
            mrtf.EndTable();
            #endregion


            // Row 0 of dtOtherDetails must exist, or this check throws. An empty RetFileText adds
            // nothing after the footer. Any other value is printed in one full-width cell with a
            // bottom rule.
            if (data.Tables["dtOtherDetails"].Rows[0]["RetFileText"].ToString() != "")
            {

                mrtf.NewParaGraph();


                LeftBorder = RightBorder = TopBorder = false;
                BottomBorder = true;

                #region Last Line
                rtfFunc.DefineArray(ref LeftLineRemove, 1);
                rtfFunc.DefineArray(ref RightLineRemove, 1);
                rtfFunc.DefineArray(ref colwidth, 16000);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                                   ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                rtfFunc.PrintInTable(ref mrtf, "\\L", data.Tables["dtOtherDetails"].Rows[0]["RetFileText"].ToString());
                mrtf.EndTable();
                #endregion


            }



        }


        /// <summary>
        /// Prints Table 4 of the form. It writes a banner with the amount note, a two-level column
        /// heading, a numbering row, and then the 4A, 4B and 4C headings, each followed by the rows
        /// its funGenB2B_ method prints. It leaves the merge settings and z labels cleared, but
        /// leaves the 9-point font and full borders in place for the next section.
        /// </summary>
        private void PrintPt4(RTFDoc.RTF mrtf)
        {
         

             mrtf.NewParaGraph();

             fontbold = false;
             fontsize = "11";
             mrtf.FontSize(ref fontsize, ref fb);
             mrtf.FontBold(ref fontbold);
             
             LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            // Two borderless cells, a 500-wide margin cell and the text cell. The line-removal
            // lists name cells 1 to 3, which covers both cells here.
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The arguments after the table alignment mix cell text with per-cell codes such as
            // "\\R", "\\B" and "\\L", which PrintInTable reads ahead of the text they apply to.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(Amount in Rs. for all Tables)");
            // In RTF, \cf13 selects entry 13 of the colour table and \cf0 returns to the default
            // colour, so only the section number and title are coloured.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 4. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Taxable outward supplies made to registered persons (including UIN-holders) other than supplies covered by Table 6 \\cf0");
            mrtf.EndTable();
            mrtf.NewParaGraph();


            // The column headings and rows of Table 4 use a smaller 9-point font.
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // The first heading row is open at the bottom so it reads as one block with the
            // sub-heading row drawn beneath it.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;

            
            // Six headings: GSTIN/UIN to 1800, Invoice details 1800 to 6000, Rate to 7000, Taxable
            // value to 8400, Amount 8400 to 14000, and Place of Supply to 16000.
            rtfFunc.DefineArray(ref colwidth, 1800, 6000, 7000, 8400, 14000, 16000);
           
          
            rtfFunc.DefineArray(ref LeftLineRemove, 0);// removes side border
            rtfFunc.DefineArray(ref RightLineRemove, 0);// removes side border
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN/UIN", "Invoice details", "Rate", "Taxable value", "Amount", "Place of Supply (Name of State)");
          
            mrtf.EndTable();
           


            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;

                // The sub-heading row splits the wide headings on the same edges. Invoice details
                // becomes No., Date and Value at 3200, 4600 and 6000, each 1400 wide. Amount
                // becomes four 1400-wide tax columns ending at 9800, 11200, 12600 and 14000. Rate,
                // Taxable value and the outer columns keep their edges, so they line up with the
                // row above.
                rtfFunc.DefineArray(ref colwidth, 1800, 3200, 4600, 6000, 7000, 8400, 9800, 11200, 12600, 14000, 16000);
               //  one no. is for for gstin no. width not able not adjust
                
                rtfFunc.DefineArray(ref TopLineDisplay, 2 ,3 ,4 ,7,8,9,10);
           
            // TopLineDisplay names cells 2, 3, 4 and 7 to 10, counting from 1: No., Date, Value
            // and the four tax columns. These are exactly the cells that sit beneath a split
            // heading.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "No.", "Date", "Value", "", "", "Integrated Tax", "Central Tax", "State/ UT Tax", "Cess", "");
            mrtf.EndTable();

            // The numbering row is fully boxed. TopLineDisplay is redefined so it does not inherit
            // the sub-heading's list.
            LeftBorder  =  RightBorder  = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0); // top line display bold


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Labels run "(1)" to "(13)" in z1 to z13. Labels "(14)" to "(21)" go into z20, z21,
            // z14 to z16, z18, z19 and z17, in that order.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4="(4)"; z5="(5)"; z6="(6)"; z7="(7)"; z8="(8)"; z9="(9)"; z10="(10)"; z11="(11)"; z12="(12)"; z13="(13)";
            z20 = "(14)";
            z21 = "(15)";
            z14="(16)"; z15="(17)"; z16="(18)";  z18="(19)"; z19="(20)";
            z17="(21)";

            // Only z1 to z11 are printed, one per cell of the 11-cell layout still in colwidth.
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
            mrtf.EndTable();

            // Each sub-table title is a single full-width cell.
            rtfFunc.DefineArray(ref colwidth, 16000);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                                   ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "4A. Supplies other than those (i) attracting reverse charge and (ii) supplies made through e-commerce operator");
            mrtf.EndTable();

            // funGenB2B_4A prints the 4A rows between this title and the merge reset below.
            funGenB2B_4A(mrtf);  

            // Merge lists and MergeRowNo are cleared before the next title table. Every AddTable
            // reads these same shared fields, so an unreset merge would shape the 4B title row.
            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);

            MergeRowNo = 0;

            rtfFunc.DefineArray(ref colwidth, 16000);


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                                   ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "4B. Supplies attracting tax on reverse charge basis");
            mrtf.EndTable();

            funGenB2B_4B(mrtf);

            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
 
            MergeRowNo = 0;

            rtfFunc.DefineArray(ref colwidth, 16000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                                   ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "4C. Supplies made through e-commerce operator attracting TCS (operator wise, rate wise)");
            mrtf.EndTable();

            funGenB2B_4C(mrtf);
            
            // Blanks the numbering labels once Table 4 is complete, so later use of z1 to z21
            // starts from empty text.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
            z20=z21="";

            mrtf.NewParaGraph();

           

        }


        #region footer-inside

        /// <summary>
        /// Adds one empty full-width cell whose only border is its top edge, drawing a closing rule
        /// under whatever table precedes it. It also sets the border flags and line-removal lists
        /// for this row, and afterwards leaves TopBorder on with the side and bottom borders off.
        /// </summary>
        private void addEndRow(RTFDoc.RTF mrtf)
        {
            LeftBorder = RightBorder = BottomBorder = false;
            TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                                                               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "");
            mrtf.EndTable();

            // Sets the line-removal lists back to 0 so the next table does not keep cell 1's side
            // lines removed.
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
        }
        #endregion
        #endregion


    }
}
