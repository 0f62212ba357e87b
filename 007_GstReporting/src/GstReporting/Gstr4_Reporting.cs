using System;
using RTFDoc;
using ICSharpCode.SharpZipLib.Zip;
using System.Data.SqlClient;

namespace GstReporting
{
    public partial class GSTR4 : GSTRJson.GSTR
    {
        /// <summary>
        /// Prints RTF file of GSTR4 Print
        /// </summary>
        /// <param name="mrtf">RTF file to be printed</param>
        public void PrintRTFAfter2019(RTFDoc.RTF mrtf)
        {
            // Writes the whole return into mrtf. The order is the title, the year, month and GSTIN
            // grids, the legal and trade names, parts 4 to 9, the signatory block, the footer code
            // number and optional return text. The output needs a first data row holding GSTIN,
            // LegalNamePAN, TradeName and the signatory columns.
            string sLegalName = "";
            // The page settings below take the orientation and margins by reference, so they are
            // set before any content is added.
            pageorientation = 1;
            mrtf.Alignment("L");
            string FileName;
            FileName = "GSTR4.rtf";
            mrtf.Add(ref FileName);
            // Page layout must be applied before the first paragraph, or the leading content is
            // laid out with the previous settings.
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            mrtf.Alignment("C");
            mrtf.NewParaGraph();
            fontsize = "10";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.NewParaGraph();
            sLegalName = "Quarterly Details for registered person opting for composition levy";
            fontsize = "16";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref sLegalName);
            string TradeName = "", FY = "";
            string LegalName = "";
            string GSTIN = "";
            // Row 0 of the first table must exist, or this throws. _GSTIN keeps the value for use
            // outside this method.
            _GSTIN = GSTIN = data.Tables[0].Rows[0]["GSTIN"].ToString();

            //Create array of structure for GSTIN
            char[] givengstin = GSTIN.ToCharArray();

            LegalName = data.Tables[0].Rows[0]["LegalNamePAN"].ToString();
            TradeName = data.Tables[0].Rows[0]["TradeName"].ToString();

            int year = iyear;
            // Periods 1 to 3 and period 24 print the following year: iyear 2023 with sPeriod "2"
            // shows 2024. Convert.ToInt32 throws if sPeriod is empty or not numeric, and the Month
            // row below parses it again.
            if (Convert.ToInt32(sPeriod) <= 3 || Convert.ToInt32(sPeriod) == 24)
                year++;
            FY = year.ToString();
            char[] givenyear = FY.ToCharArray();

            SupStateCode = string.Empty;
            // The state code is the first two characters of the GSTIN. A GSTIN of exactly two
            // characters or fewer leaves it empty, because the test is strictly greater than 2.
            if (GSTIN.Length > 2)
                SupStateCode = GSTIN.Substring(0, 2);
            else
                SupStateCode = "";

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            mrtf.Alignment("L");
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The year, month and spacer tables are drawn without outer borders. Only the lines
            // chosen in TopLineDisplay appear.
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            ///<summary>
            ///DefineArray defines the number of columns and 
            ///the their respective width in column array
            ///</summary>
            rtfFunc.DefineArray(ref colwidth, 12000, 14000, 14500, 15000, 15500, 16000);

            ///<summary>
            ///DefineArray defines the lines to be displayed for 
            ///number of columns in TopLineDisplay array
            ///</summary>
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 5, 6);

            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            ///<summary>
            ///AddTable adds the first table after specifed row
            ///plus all the attributes needed to design the table
            ///</summary>
            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);//FY

            // The year grid has six columns: a blank, the "Year" label, then four one-digit cells.
            // A year string shorter than four characters prints blank digit cells instead of
            // indexing past its end.
            if (givenyear.Length >= 4)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", "Year", givenyear[0], givenyear[1], givenyear[2], givenyear[3]);
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", "Year", "", "", "", "");
            }
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 12000, 14000, 16000);

            ///<summary>
            ///DefineArray defines the lines to be displayed for 
            ///number of columns in TopLineDisplay array
            ///</summary>
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            ///<summary>
            ///AddTable adds the first table after specifed row
            ///plus all the attributes needed to design the table
            ///</summary>
            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            ///<summary>
            ///PrintInTable prints the specified string in a particular column
            /// 
            ///"\\C" prints the string in center of the table
            ///</summary>
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "Month", getmonthname(Convert.ToInt32(sPeriod)));
            mrtf.EndTable();

            // Reuses the three-column widths from the Month table and removes every side line, so
            // this prints an empty spacer row with no visible grid.
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            ///<summary>
            ///AddTable adds the first table after specifed row
            ///plus all the attributes needed to design the table
            ///</summary>
            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            /// <summary>
            /// PrintInTable prints the specified string in a particular column
            /// </summary>
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            // The GSTIN and name grids are fully boxed. The line arrays are reset to 0 so that no
            // settings from the borderless header tables carry over.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);

            // Column right edges are cumulative. The first three columns hold the serial number,
            // the sub-number and the "GSTIN" label. The remaining 4500 units, from 11500 to 16000,
            // are split into 15 cells of 300 each, one per GSTIN character, so this list must keep
            // 18 entries to match the 18 values printed below.
            rtfFunc.DefineArray(ref colwidth, 500, 1000, 11500,
                11800, 12100, 12400, 12700, 13000,
                13300, 13600, 13900, 14200, 14500, 14800, 15100,
                15400, 15700, 16000);
            ///<summary>
            ///AddTable adds the first table after specifed row
            ///plus all the attributes needed to design the table
            ///</summary>
            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // A GSTIN shorter than 15 characters prints an empty grid, with no partial characters.
            // Characters past the fifteenth are never printed.
            if (givengstin.Length >= 15)
            {
                rtfFunc.PrintInTable(ref mrtf, //Prints
                "\\L",
                 "1.",
                 "",
                 "GSTIN",
                 givengstin[0], //      |          |           |           |               0
                 givengstin[1], //      |          |           |           |               1
                 givengstin[2], //  Sr. | (i).     |  GSTIN    |                           2
                 givengstin[3], //  No  |          |           |                           3
                 givengstin[4], //      |          |           |                           4
                 givengstin[5], //      |          |           |                           5
                 givengstin[6], //      |          |           |                           6
                 givengstin[7], //      |          |           |                           7
                 givengstin[8], //      |          |           |                           8
                 givengstin[9], //      |          |           |                           9
                 givengstin[10], //      |          |           |                           10
                 givengstin[11], //      |          |           |                           11
                 givengstin[12], //      |          |           |                           12
                 givengstin[13], //      |          |           |                           13
                 givengstin[14]); //      |          |           |                           14
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf,
                "\\L", "1.", "", "GSTIN", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            }
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 500, 1000, 11500, 16000);
            mrtf.AddTable(ref colwidth, //Column Width
             ref LeftLineRemove, //left column boundry line will be removed
             ref RightLineRemove, //right column boundry line will be removed
             ref TopLineDisplay, //top line will be display
             ref MergeCols1, //columns1 will be merged
             ref MergeCols2, //columns2 will be merged
             ref TopBorder,//topborder
             ref BottomBorder,//bottomborder 
             ref LeftBorder,//left boreder
             ref RightBorder,//right border
             ref ColumnHeight, //column height
             ref MergeRowNo, //Merge row number
             ref TableAlignment, //table alignment 
             ref ColDataAlignment, // alignment of columns
             ref CellLeftMargin,
             ref CellRightMargin,
             ref CellTopMargin,
             ref CellBottomMargin,
             ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
             ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            ///<summary>
            ///PrintInTable prints the specified string in a particular column
            /// 
            ///"\\C" prints the string in center of the table
            ///</summary>
            rtfFunc.PrintInTable(ref mrtf, "\\L", "2.", "(a)", "Legal name of the registered person", LegalName);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "(b)", "Trade name, if any", TradeName);
            mrtf.EndTable();
            ///<summary>
            ///PrintInTable prints the specified string in a particular column
            /// 
            ///"\\C" prints the string in center of the table
            ///</summary>
            rtfFunc.DefineArray(ref colwidth, 500, 1000, 11500, 11800, 12100, 12400, 12700, 13000, 13300, 13600,
                       13900, 14200, 14500, 14800, 15100, 15400, 15700, 16000);
            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // A blank 18-cell row with the same widths as the GSTIN grid. The number of values
            // must equal the number of columns.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");

            mrtf.EndTable();



            // Parts 4 to 9 are printed in form order between the header block and the signatory
            // block. Each part sets its own font and borders, so the signatory block resets them
            // afterwards.
            PrintPt4(mrtf);
            PrintPt5(mrtf);
            PrintPt6(mrtf);
            PrintPt7(mrtf);
            PrintPt8(mrtf);
            PrintPt9(mrtf);

            // The font and borders are set again here because the part printers leave the shared
            // formatting fields in whatever state they last used.
            fontsize = "12";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            mrtf.Alignment("L");

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            fontbold = false;
            mrtf.FontBold(ref fontbold);
            // The signatory block is printed with no borders and with every side line removed in
            // the four columns, so it reads as plain aligned text.
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;
            ///<summary>
            ///DefineArray defines the number of columns and 
            ///the their respective width in column array
            ///</summary>
            rtfFunc.DefineArray(ref colwidth, 1000, 7500, 11000, 16000);
            ///<summary>
            ///DefineArray defines the lines to be displayed for 
            ///number of columns in TopLineDisplay array
            ///</summary>
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3, 4);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3, 4);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            ///<summary>
            ///AddTable adds the first table after specifed row
            ///plus all the attributes needed to design the table
            ///</summary>
            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            string strAuthSignatureName, strAthDegn, strDate, strPlace;

            // An empty signatory name or designation is replaced by a dotted line to be filled in
            // by hand. Place and date stay blank when empty.
            strAuthSignatureName = data.Tables[0].Rows[0]["AuthSignatury"].ToString() == "" ? "………………………………" : data.Tables[0].Rows[0]["AuthSignatury"].ToString();
            strAthDegn = data.Tables[0].Rows[0]["AuthDesig"].ToString() == "" ? "………………………………" : data.Tables[0].Rows[0]["AuthDesig"].ToString();
            strPlace = data.Tables[0].Rows[0]["ReturnPlace"].ToString() == "" ? "" : data.Tables[0].Rows[0]["ReturnPlace"].ToString();
            strDate = data.Tables[0].Rows[0]["ReturnDate"].ToString() == "" ? "" : data.Tables[0].Rows[0]["ReturnDate"].ToString();

            // The "\\L" and "\\B" values are formatting markers taken by PrintInTable, not cell
            // text. Because of them, each row passes more values than there are columns.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\L", "\\B", "", "\\L", "Signature of Authorized Signatory ", "……………………………");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Place:", "\\L", "\\B", strPlace, "\\L", "Name of Authorized Signatory", strAuthSignatureName);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Date:", "\\B", strDate, "\\L", "Designation /Status", strAthDegn);

            mrtf.EndTable();

            mrtf.NewParaGraph();

            // Only a bottom border is drawn, which puts a rule under the footer line.
            LeftBorder = RightBorder = TopBorder = false; BottomBorder = true;

            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);

            // This single 16000-wide column replaces the two-column list defined just above, so
            // the footer prints as one full-width cell.
            rtfFunc.DefineArray(ref colwidth, 16000);

            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            ///<summary>
            ///PrintInTable prints the specified string in a particular column
            /// 
            ///"\\C" prints the string in center of the table
            ///</summary>

            rtfFunc.PrintInTable(ref mrtf, "\\L", "BrineVik: " + data.Tables["dtOtherDetails"].Rows[0]["CodeNo"].ToString());

            mrtf.EndTable();

            // The extra text block is printed only when RetFileText is non-empty. Otherwise the
            // document ends with the code number line.
            if (data.Tables["dtOtherDetails"].Rows[0]["RetFileText"].ToString() != "")
            {
                mrtf.NewParaGraph();

                LeftBorder = RightBorder = TopBorder = false; BottomBorder = true;
                rtfFunc.DefineArray(ref LeftLineRemove, 1);
                rtfFunc.DefineArray(ref RightLineRemove, 1);

                rtfFunc.DefineArray(ref colwidth, 16000);

                mrtf.AddTable(ref colwidth, //Column Width
                ref LeftLineRemove, //left column boundry line will be removed
                ref RightLineRemove, //right column boundry line will be removed
                ref TopLineDisplay, //top line will be display
                ref MergeCols1, //columns1 will be merged
                ref MergeCols2, //columns2 will be merged
                ref TopBorder,//topborder
                ref BottomBorder,//bottomborder 
                ref LeftBorder,//left boreder
                ref RightBorder,//right border
                ref ColumnHeight, //column height
                ref MergeRowNo, //Merge row number
                ref TableAlignment, //table alignment 
                ref ColDataAlignment, // alignment of columns
                ref CellLeftMargin,
                ref CellRightMargin,
                ref CellTopMargin,
                ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                rtfFunc.PrintInTable(ref mrtf, "\\L", data.Tables["dtOtherDetails"].Rows[0]["RetFileText"].ToString());

                mrtf.EndTable();

            }
        }

        /// <summary>
        /// Prints part 4 of the return. The steps are the section heading, a two-row column
        /// caption, the numbered column row, then headings 4A to 4D, each followed by its filled
        /// rows. Every table uses the shared layout fields, so each step sets the borders, widths
        /// and line arrays it depends on before calling AddTable.
        /// </summary>
        private void PrintPt4(RTFDoc.RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);

            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // \\cf13 and \\cf0 are RTF control words. They switch the heading text to colour 13 of
            // the colour table and back to the default colour.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 4. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Inward supplies including supplies on which tax is to be paid on reverse charge \\cf0");

            mrtf.EndTable();

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The caption row has no bottom border, so it joins the sub-caption row below it into
            // one header block.
            LeftBorder = RightBorder = TopBorder = true; BottomBorder = false;

            // A six-column caption row. Its right edges (6000 and 14000) must match the edges of
            // the 11-column layout below, so the sub-columns fall exactly under their captions.
            rtfFunc.DefineArray(ref colwidth, 1800, 6000, 7000, 8400, 14000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);

            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN of supplier", "Invoice details", "Rate", "Taxable value", "Amount of Tax", "Place of Supply (Name of State)");

            mrtf.EndTable();
            // The sub-caption row has no top border. The only lines above it are the
            // TopLineDisplay ones that separate the sub-columns.
            LeftBorder = RightBorder = BottomBorder = true; TopBorder = false;

            // These right edges line up with the header row above. 1800 to 6000 splits into the
            // No., Date and Value cells under "Invoice details", and 8400 to 14000 splits into the
            // four tax cells under "Amount of Tax". Changing either list without the other
            // misaligns the caption columns.
            rtfFunc.DefineArray(ref colwidth, 1800, 3200, 4600, 6000, 7000, 8400, 9800, 11200, 12600, 14000, 16000);
            // Top lines are drawn only over the sub-columns that sit under a shared caption:
            // columns 2 to 4 (invoice No., Date and Value) and 7 to 10 (the four tax kinds).
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 7, 8, 9, 10);

            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C",
                "",
                "No.",
                "Date",
                "Value",
                "",
                "",
                "Integrated Tax",
                "Central Tax",
                "State/ UT Tax",
                "Cess",
            "");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // Cleared so that this table and the tables after it do not inherit the sub-caption
            // top lines.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);

            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The column number captions are kept in shared fields. Only (1) to (11) are printed
            // in this part; the rest are available to other callers that use these fields.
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

            // Eleven numbered captions, one per column of the 11-column layout.
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 16000);

            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Each subsection heading is a single full-width cell, followed by an 11-column table
            // that FunFillPoint4A and the other fill methods populate.
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "4A. Inward supplies received from a registered supplier (other than supplies attracting reverse charge)");
            mrtf.EndTable();

            // Open bottom border, so the data rows that follow continue the box drawn under the
            // heading.
            LeftBorder = RightBorder = TopBorder = true; BottomBorder = false;

            rtfFunc.DefineArray(ref colwidth, 1800, 3200, 4600, 6000, 7000, 8400, 9800, 11200, 12600, 14000, 16000);

            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FunFillPoint4A(mrtf);
            mrtf.EndTable();

            // Merge settings are cleared before the full-width heading so that merges set on the
            // shared fields during the rows above are not applied to it.
            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;
            rtfFunc.DefineArray(ref colwidth, 16000);

            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "4B. Inward supplies received from a registered supplier (attracting reverse charge)");
            mrtf.EndTable();

            LeftBorder = RightBorder = TopBorder = true; BottomBorder = false;

            rtfFunc.DefineArray(ref colwidth, 1800, 3200, 4600, 6000, 7000, 8400, 9800, 11200, 12600, 14000, 16000);

            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FunFillPoint4B(mrtf);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "4C. Inward supplies received from an unregistered supplier");
            mrtf.EndTable();


            LeftBorder = RightBorder = TopBorder = true; BottomBorder = false;

            rtfFunc.DefineArray(ref colwidth, 1800, 3200, 4600, 6000, 7000, 8400, 9800, 11200, 12600, 14000, 16000);

            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FunFillPoint4C(mrtf);
            mrtf.EndTable();
            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "4D. Import of service");
            mrtf.EndTable();


            // The last subsection is fully boxed, which closes the part 4 grid.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfFunc.DefineArray(ref colwidth, 1800, 3200, 4600, 6000, 7000, 8400, 9800, 11200, 12600, 14000, 16000);

            mrtf.AddTable(ref colwidth, //Column Width
            ref LeftLineRemove, //left column boundry line will be removed
            ref RightLineRemove, //right column boundry line will be removed
            ref TopLineDisplay, //top line will be display
            ref MergeCols1, //columns1 will be merged
            ref MergeCols2, //columns2 will be merged
            ref TopBorder,//topborder
            ref BottomBorder,//bottomborder 
            ref LeftBorder,//left boreder
            ref RightBorder,//right border
            ref ColumnHeight, //column height
            ref MergeRowNo, //Merge row number
            ref TableAlignment, //table alignment 
            ref ColDataAlignment, // alignment of columns
            ref CellLeftMargin,
            ref CellRightMargin,
            ref CellTopMargin,
            ref CellBottomMargin,
            ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FunFillPoint4D(mrtf);
            mrtf.EndTable();
            // The caption fields are cleared after part 4 so that later parts do not print stale
            // "(n)" captions by accident.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            mrtf.NewParaGraph();
        }
    }
}
