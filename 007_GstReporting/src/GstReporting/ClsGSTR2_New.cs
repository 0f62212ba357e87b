/*
 * Renders a GSTR-2 return as an RTF document from a DataSet. PrintRTF writes the page setup and
 * title block, then calls the point printers in a fixed order, and ends with footer tables. Every
 * point printer draws through the same RTF object and the same layout fields: column widths,
 * border flags, font size and bold, and table alignment. Each printer therefore sets what it needs
 * before AddTable, and some restore values that later ones rely on, such as TableAlignment. The z
 * fields act as a shared row buffer. FunFillPoint3 groups B2B invoices by supplier GSTIN, fills
 * the buffer per invoice, hands the child line items to LineItemFillPoint3, and finally prints a
 * totals row from the amounts gathered during the run.
 */
using System;
using System.Collections.Generic;

using System.Data;
using RTFDoc;
namespace GstReporting
{
    public partial class ClsGSTR2_New : GSTRJson.GSTR
    {
        #region Exporting Variables
        /// <summary>
        /// Fields in this region are layout settings passed by reference into AddTable,
        /// PageSettings and FontSize. Because all point printers share them, a value left by one
        /// method is what the next table gets unless that method sets it again.
        /// </summary>
        string ClintID;
        int AssYear;
        int Period;
        string TypeText;
        string TypeTableText;
        /// <summary>
        /// The methods here all take their own mrtf parameter, which hides this field, so the
        /// document they write is the one passed in.
        /// </summary>
        RTFDoc.RTF mrtf;
        bool fontbold;
        bool italic;
        byte fb;
        bool uLine;
        bool line;
        string[] Arr;
        bool FontUnderline;
        short pageorientation;
        bool col136printer;
        byte shirnk;
        bool TopBorder;
        bool BottomBorder;
        bool LeftBorder;
        bool RightBorder;
        /// <summary>
        /// Column layout for the next AddTable; each table redefines it through DefineArray. The
        /// totals table in FunFillPoint3 does not redefine it and uses whatever definition is
        /// current at that point.
        /// </summary>
        short[] colwidth = new short[] { };
        short MergeRowNo;
        short[] LeftLineRemove = new short[] { };
        short[] RightLineRemove = new short[] { };
        /// <summary>
        /// Holds column indexes for the top-line option of AddTable; PrintPoint3 fills it for one
        /// header row only and then resets it.
        /// </summary>
        short[] TopLineDisplay = new short[] { };
        short[] BottomLineDisplay = new short[] { };
        short[] MergeCols1 = new short[] { };
        short[] MergeCols2 = new short[] { };
        short CellLeftMargin;
        short CellRightMargin;
        short CellTopMargin;
        short CellBottomMargin;
        bool inncol;
        byte TopBotBothBorder;
        bool FontRotateOnMergeRow;
        short[] RemoveTopBorder = new short[] { };
        string strShowShadow = "";

        string fontsize = "";
        string LeftMargin = ".5";
        string RightMargin = ".5";
        string TopMargin = ".5";
        string BotMargin = ".5";
        bool FirstPage = true;
        short samefontforwhole = 16;
        string FontSize = "12";
        bool FontBold = true;
        short ColumnHeight = 100;
        /// <summary>
        /// Left alignment is the default; PrintPoint1 switches to "R" for its header tables and
        /// puts "L" back at its end.
        /// </summary>
        string TableAlignment = "L";
        string ColDataAlignment = "C";
        bool KeepRowtogether = true;
        string MergeValue = "";
        string CellAlignment = "";
        byte DosFont = 13;
        RTFDoc.RTFFunctions rtfFunc = new RTFDoc.RTFFunctions();
        #endregion

        /// <summary>
        /// Year and period come from the constructor. PrintPoint1 parses sPeriod with
        /// Convert.ToInt32, so a non-numeric or empty period throws FormatException there.
        /// </summary>
        int iyear;
        string sPeriod;
        DataSet dsVat = new DataSet();
        /// <summary>
        /// Maps two-letter codes to labels; PrintRTF fills it on each call.
        /// </summary>
        Dictionary<string, string> d = new Dictionary<string, string>();
        /// <summary>
        /// Shared row buffer: zN holds the text for column N of the current table row. The fill
        /// routines clear these before each row so that text from an earlier row is not printed
        /// again.
        /// </summary>
        string z0;
        string z1;
        string z2;
        string z3;
        string z4;
        string z5;
        string z6;
        string z7;
        string z8;
        string z9;
        string z10;
        string z11;
        string z12;
        string z13;
        string z14;
        string z15;
        string z16;
        string z17;
        string z18;
        string z19;
        string z20;
        string z21;
        string z22;
        string z23;
        string z24;
        string z25;
        string z26;
        string z27;
        string z28;
        string z29;

        /// <summary>
        /// Keeps the return's own GSTIN as read by PrintRTF.
        /// </summary>
        string _GSTIN;
        /// <summary>
        /// Running totals for the point 3 totals row. FunFillPoint3 zeroes each one it prints
        /// before summing, and dval is the only one it adds to directly.
        /// </summary>
        double dval;
        double dtxval;
        double diamt;
        double dcamt;
        double dsamt;
        double dCessAmt;
        double dadamt;
        double diamt_ITC;
        double dcamt_ITC;
        double dsamt_ITC;
        double dCessAmt_ITC;
        double dSalesReturn;
        double dNetVal;
        double dQty;

        /// <summary>
        /// Passes the data set with 2 to the GSTR base; the year and period are kept for the header
        /// printed by PrintPoint1.
        /// </summary>
        public ClsGSTR2_New(DataSet ds, int year, string period)
            : base(ds, 2)
        {
            this.iyear = year;
            this.sPeriod = period;
        }

        /// <summary>
        /// Builds the whole document into the given RTF: page setup and title, then the numbered
        /// points in form order. It ends with a bottom-ruled line holding CodeNo from
        /// dtOtherDetails and, only when RetFileText is non-empty, a second line with that text. At
        /// least one row is needed in data.Tables[0] and in dtOtherDetails, because Rows[0] on an
        /// empty table throws IndexOutOfRangeException.
        /// </summary>
        public void PrintRTF(RTF mrtf)
        {
            // The keys are added with Add, not set by index, and Add throws ArgumentException on
            // an existing key. A second PrintRTF call on the same instance therefore fails here.
            d.Add("IS", "Input Services");
            d.Add("IP", "Inputs");
            d.Add("CP", "Capital Goods");
            d.Add("NO", "Ineligible");

            // This z1 is a local that hides the z1 field, so the title text does not touch the
            // shared row buffer.
            string z = "";
            string z1 = "";
            pageorientation = 1;
            mrtf.Alignment("L");
            z = "GSTR2.rtf";
            mrtf.Add(ref z);
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            mrtf.Alignment("C");
            mrtf.NewParaGraph();

            z1 = "Government of India/State";
            fontsize = "10";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref z1);
            mrtf.NewParaGraph();

            z1 = "Department of ---------";
            mrtf.TypeText(ref z1);

            mrtf.NewParaGraph();

            z1 = "Form GSTR-2";
            fontsize = "16";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref z1);
            mrtf.NewParaGraph();

            z1 = "[See Rule…..]";
            fontsize = "11";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref z1);
            mrtf.NewParaGraph();

            fontsize = "14";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            z1 = "Details of inward supplies of goods or services";
            mrtf.TypeText(ref z1);
            // Only the field is reset here and FontBold is not called again, so the document stays
            // bold until PrintPoint1 sends false.
            fontbold = false;

            // All values come from the first row of table 0; a DBNull value turns into an empty
            // string through ToString.
            string GSTIN = ""; GSTIN = _GSTIN = (data.Tables[0].Rows[0]["GSTIN"].ToString());
            string YearPeriod = sPeriod;
            string Year = iyear.ToString();
            string LegalNamePAN = data.Tables[0].Rows[0]["LegalNamePAN"].ToString();
            string TradeName = data.Tables[0].Rows[0]["TradeName"].ToString();

            // The state code is the first two characters, and only a GSTIN longer than 2
            // characters yields one. A 15-character value starting with 27 gives "27", while a
            // value of exactly two characters leaves the code empty.
            if (GSTIN.Length > 2)
            {
                SupStateCode = GSTIN.Substring(0, 2);
            }
            else
            {
                SupStateCode = "";
            }
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            // The same DataTable instance goes to every point printer in turn.
            DataTable tbl = new DataTable();
            //point1 topleft
            PrintPoint1(mrtf, tbl);
            // The printers run in form order, and each leaves font, border and width fields
            // behind. Reordering them changes how the following tables are laid out.
            PrintPoint2(mrtf, tbl);
            //point3 rollover table
            PrintPoint3(mrtf, tbl);
            //point4 rollover table
            PrintPoint4(mrtf, tbl);
            //point5 rollover table
            PrintPoint5(mrtf, tbl);

            //point6 rollover table
            PrintPoint6(mrtf, tbl);

            //point7 rollover table
            PrintPoint7(mrtf, tbl);

            //point8 rollover table
            PrintPoint8(mrtf, tbl);

            //point9 rollover table
            PrintPoint9(mrtf, tbl);

            //point10 rollover table
            PrintPoint10(mrtf, tbl);

            //point11 rollover table
            PrintPoint11(mrtf, tbl);

            //point12 rollover table
            PrintPoint12(mrtf, tbl);
            //point13 rollover table

            PrintPoint13(mrtf, tbl);

            //point 14
            PrintDeclaration(mrtf, tbl);

            // The footer has only a bottom border. DefineArray is called twice on colwidth, and
            // the call with 16000 alone comes last before AddTable.
            LeftBorder = RightBorder = TopBorder = false;
            BottomBorder = true;
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The CodeNo value is appended after the fixed label, so a DBNull value prints the
            // label alone.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "BrineVik: " + data.Tables["dtOtherDetails"].Rows[0]["CodeNo"].ToString());
            mrtf.EndTable();

            // The border flags and arrays are set again before this second table instead of
            // relying on the footer's settings.
            if (data.Tables["dtOtherDetails"].Rows[0]["RetFileText"].ToString() != "")
            {
                mrtf.NewParaGraph();
                LeftBorder = RightBorder = TopBorder = false;
                BottomBorder = true;
                rtfFunc.DefineArray(ref LeftLineRemove, 1);
                rtfFunc.DefineArray(ref RightLineRemove, 1);
                rtfFunc.DefineArray(ref colwidth, 16000);
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                rtfFunc.PrintInTable(ref mrtf, "\\L", data.Tables["dtOtherDetails"].Rows[0]["RetFileText"].ToString());
                mrtf.EndTable();
            }
        }

        /// <summary>
        /// Prints the period header right-aligned: a Year row with a label and four digit cells,
        /// then a Month row with the month name. For example, iyear 2017 with sPeriod "2" prints 2
        /// 0 1 8 and February, while sPeriod "7" prints 2 0 1 7 and July.
        /// </summary>
        private void PrintPoint1(RTFDoc.RTF mrtf, DataTable tbl)
        {
            string YearPeriod = "";
            // The fixed year only serves to name the month. A period outside 1 to 12, such as 24,
            // is printed as given.
            int iMonth = Convert.ToInt32(this.sPeriod);
            // "MMMM" formats with the current culture, so the month name follows the thread's
            // culture setting.
            YearPeriod = (iMonth >= 1 && iMonth <= 12) ? new DateTime(2017, iMonth, 1).ToString("MMMM") : this.sPeriod;
            TableAlignment = "R";
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfFunc.DefineArray(ref colwidth, 2000, 2500, 3000, 3500, 4000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // A year with fewer than four digits leaves the digit cells blank. A longer one prints
            // only its first four digits, since only indexes 0 to 3 are read.
            if (iyear.ToString().Length >= 4)
            {
                int iYear = iyear;
                //iYear if month is <=03
                if (Convert.ToInt32(sPeriod) <= 3 || Convert.ToInt32(sPeriod) == 24)
                {
                    // Any period of 3 or below, including 0, and the period 24 move the printed
                    // year one ahead. With iyear 2017, period 3 prints 2018 and period 4 prints
                    // 2017.
                    iYear += 1;
                }
                rtfFunc.PrintInTable(ref mrtf, "\\C", "Year", iYear.ToString()[0].ToString(), iYear.ToString()[1].ToString(), iYear.ToString()[2].ToString(), iYear.ToString()[3].ToString());
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", "Year", "", "", "", "");
            }
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 2000, 4000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Month", YearPeriod);
            mrtf.EndTable();

            mrtf.EndTable();
            mrtf.NewParaGraph();
            // Restores the left alignment that the later points are laid out with.
            TableAlignment = "L";
        }

        /// <summary>
        /// Prints items 1 and 2: the GSTIN spread one character per cell, then rows for the legal
        /// name and the trade name. The character cells are filled only for a GSTIN of exactly 15
        /// characters. Any other length, including empty, prints blank cells instead, so the
        /// per-character index reads cannot go out of range.
        /// </summary>
        private void PrintPoint2(RTF mrtf, DataTable tbl)
        {
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            // Seventeen widths: the serial number, the label, and fifteen more columns, one for
            // each GSTIN character.
            rtfFunc.DefineArray(ref colwidth, 1000, 8000, 8500, 9000, 9500,
               10000, 10500, 11000, 11500, 12000, 12500, 13000, 13500, 14000, 14500,
               15000, 15500);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            if (data.Tables[0].Rows[0]["GSTIN"].ToString().Length == 15)
            {
                string GSTIN = data.Tables[0].Rows[0]["GSTIN"].ToString();
                rtfFunc.PrintInTable(ref mrtf, "\\L", "1.", "GSTIN", "\\C", GSTIN[0].ToString(), GSTIN[1].ToString(), GSTIN[2].ToString(), GSTIN[3].ToString(), GSTIN[4].ToString(), GSTIN[5].ToString(), GSTIN[6].ToString(), GSTIN[7].ToString(), GSTIN[8].ToString(), GSTIN[9].ToString(), GSTIN[10].ToString(), GSTIN[11].ToString(), GSTIN[12].ToString(), GSTIN[13].ToString(), GSTIN[14].ToString());
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", "1.", "GSTIN", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            }
            mrtf.EndTable();

            // Both names come from the first row of table 0; DBNull prints as an empty cell.
            string LegalNamePAN = data.Tables[0].Rows[0]["LegalNamePAN"].ToString();
            string TradeName = data.Tables[0].Rows[0]["TradeName"].ToString();

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 8000, 15500);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "2.", "(a)", "Legal name of the registered person", LegalNamePAN);
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 8000, 15500);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "(b)", "Trade name, if any", TradeName);
            mrtf.EndTable();

            mrtf.EndTable();
            mrtf.NewParaGraph(); ;
        }

        /// <summary>
        /// Prints point 3 in order: an unbordered heading, a header row of eight titles, a
        /// sub-header of sixteen columns and a numbering row from (1) to (16). FunFillPoint3's rows
        /// then go into the same open table, and EndTable closes it only after that.
        /// </summary>
        private void PrintPoint3(RTFDoc.RTF mrtf, DataTable tbl)
        {
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // \cf13 and \cf0 are RTF colour switches: the serial and title use colour-table entry
            // 13 and then return to entry 0.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 3. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Inward supplies received from a registered person other than the supplies attracting reverse charge \\cf0 ");

            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(Amount in Rs. for all Tables)");
            mrtf.EndTable();
            mrtf.NewParaGraph(); ;

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Every value here also appears in the sixteen-column list below. That places Invoice
            // Details over columns 2 to 4, Amount of Tax over 7 to 10, and Amount of ITC over 13
            // to 16.
            rtfFunc.DefineArray(ref colwidth, 1000, 4000, 4800, 5800, 9800, 10800, 11800, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN of Supplier",
            "Invoice Details",
            "Rate",

            "Taxable Value",
            "Amount of Tax",
            "Place of supply ",
            "Whether input or input service/ Capital goods ",
            "Amount of ITC available");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // The listed indexes are exactly the sub-columns under the three grouped titles: 2 to
            // 4, 7 to 10 and 13 to 16.
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 7, 8, 9, 10, 13, 14, 15, 16);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 4800, 5800, 6800, 7800, 8800, 9800, 10800, 11800, 12900, 14000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C",
                       "", //GSTIN
                       "No",
                       "Date",
                       "Value",
                       "",//rate
                       "", //Taxable Value
                       "Integrated tax",
                       "Central Tax",
                       "State/UT Tax",
                       "CESS",

                       "(Name of State)",
                       "(inclplant and machinery)/ Ineligible for ITC", "Integrated tax",
                       "Central Tax",
                       "State/UT Tax",
                       "CESS"
            );
            mrtf.EndTable();
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // Reset so the numbering row, the data rows and later tables do not carry the
            // sub-header setting.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            // This table stays open after the numbering row; FunFillPoint3 adds its rows to it,
            // and PrintPoint3 ends it afterwards.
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
            rtfFunc.PrintInTable(ref mrtf, "\\C",
            z1,
            z2,
            z3,
            z4,
            z5,
            z6,
            z7,
            z8,
            z9,
            z10,
            z11,
            z12,
            z13,
            z14,
            z15,
            z16
            );
            // Clears the buffer so the column numbers cannot reappear in the first data row.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

            FunFillPoint3(mrtf);
            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints the B2B rows of point 3 from TblB2B, one pass per distinct supplier GSTIN (ctin),
        /// followed by a totals row. If TblB2B has no rows, it prints one blank row and returns
        /// without a totals row. A supplier whose ctin is empty or not 15 characters long is
        /// skipped entirely.
        /// </summary>
        private void FunFillPoint3(RTFDoc.RTF mrtf)
        {
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt =
            diamt_ITC = dcamt_ITC = dsamt_ITC = dCessAmt_ITC = 0;
            // The table's DefaultView is reused and its RowFilter is changed in place, so the
            // filter is cleared first. The filter set for the last supplier is still on the view
            // when the method returns.
            DataView dv = data.Tables["TblB2B"].DefaultView;
            dv.RowFilter = "";
            // ToTable with distinct set to true yields one row per distinct ctin, and each of
            // those rows drives one supplier pass.
            DataTable tb = dv.ToTable(true, new string[] { "ctin" });
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";
            if (tb.Rows.Count <= 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C",
                   z1,
                   z2,
                   z3,
                   z4,
                   z5,
                   z6,
                   z7,
                   z8,
                   z9,
                   z10,
                   z11,
                   z12,
                   z13,
                   z14,
                   z15,
                   z16
                   );
                return;
            }
            foreach (DataRow dr in tb.Rows)
            {
                if (!string.IsNullOrEmpty(dr["ctin"].ToString()) && (dr["ctin"].ToString().Length == 15))
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";
                    z1 = dr["ctin"].ToString();
                    // Single quotes are doubled because they delimit the literal in a DataView
                    // filter expression.
                    dv.RowFilter = string.Format("ctin = '{0}'", dr["ctin"].ToString().Replace("'", "''"));
                    // When the filter finds no invoices, the supplier row is printed with only the
                    // GSTIN filled.
                    if (dv.Count == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1,
                        z2,
                        "\\C", z3,
                        "\\R", z4,
                        z5,
                        z6,
                        z7,
                        z8,
                        z9,
                        z10,
                        "\\L", z11,
                        z12,
                        "\\R",
                        z13,
                       z14,
                        z15,
                        z16
                       );
                    }

                    for (int i = 0; i < dv.Count; i++)
                    {
                        // z1 keeps the supplier GSTIN across that supplier's invoices, while z2 to
                        // z16 are cleared for each invoice.
                        z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";
                        DataRowView drv = dv[i];
                        // Each invoice's state_cd replaces SupStateCode, overwriting the value
                        // PrintRTF derived from the return's own GSTIN.
                        SupStateCode = drv["state_cd"].ToString().Trim();

                        // An empty inum falls back to the reference column.
                        z2 = (drv["inum"].ToString() != "") ? drv["inum"].ToString() : drv["reference"].ToString();
                        z3 = ValDate(drv["idt"]);
                        z4 = ConvertToNum(drv["val"]).ToString();
                        z11 = drv["strpos"].ToString();
                        // Both tests compare trimmed, lower-cased text. Only rows with rchrg "n"
                        // and a ctype other than "sez" add to dval and print line items; other
                        // invoices print nothing here.
                        if (drv["rchrg"].ToString().Trim().ToLower() == "n" && drv["ctype"].ToString().Trim().ToLower() != "sez")
                        {
                            // z4 is the text of ConvertToNum's result, which is parsed back here,
                            // and an empty string counts as 0. For example, val 1500.5 gives z4
                            // "1500.5" and adds 1500.5 to dval.
                            dval += Convert.ToDouble((z4 == "") ? "0" : z4);
                            // The line items are the child rows reached through the RelB2B
                            // relation of the data set.
                            DataRow[] drLine = drv.Row.GetChildRows("RelB2B");
                            LineItemFillPoint3(mrtf, drLine, "b2b");
                        }
                    }
                }
            }
            // The totals row is printed only if some total is nonzero. dval is summed above, and
            // this method otherwise only zeroes the other totals, so they can change only inside
            // calls made from the loop.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0)
            {
                // Opens a separate table for the totals row with the current colwidth and closes
                // it below, apart from the table PrintPoint3 ends.
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z6 = (dtxval).ToString("0.00");
                z7 = (diamt).ToString("0.00");
                z8 = (dcamt).ToString("0.00");
                z9 = (dsamt).ToString("0.00");
                z10 = (dCessAmt).ToString("0.00");
                //Eligible ITC
                z13 = (diamt_ITC).ToString("0.00");
                z14 = (dcamt_ITC).ToString("0.00");
                z15 = (dsamt_ITC).ToString("0.00");
                z16 = (dCessAmt_ITC).ToString("0.00");
                // Amounts print with two decimals, so a dval of 1500.5 shows as 1500.50.
                z4 = (dval).ToString("0.00");
                // Unlike the rows above, no alignment token comes before z1. \R follows z3, and \B
                // precedes each printed amount.
                rtfFunc.PrintInTable(ref mrtf,
                    z1,
                   z2,
                   z3,
                   "\\R",
                   "\\B",
                   z4,
                   z5,
                   "\\B",
                   z6,
                   "\\B",
                   z7,
                   "\\B",
                   z8,
                   "\\B",
                   z9,
                   "\\B",
                   z10,
                   z11,
                   z12,
                   "\\B",
                   z13,
                   "\\B",
                   z14,
                   "\\B",
                   z15,
                   "\\B",
                   z16
                   );
                mrtf.EndTable();
            }
        }
    }
}
