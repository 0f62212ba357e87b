/*
 * Builds RTF reports with the RTFDoc library: an error listing and a sent-mail listing, each drawn
 * from the first table of a DataSet, plus page headers for SMS, email and error reports. Each
 * print method deletes any old file at the path and sets up the page. It then calls its header
 * builder twice, with fPage true and then false. Next it writes a body table whose column widths
 * repeat the header's heading widths, and returns what comanFunc.CloseRTFweb gives back. Borders,
 * column widths, font settings and the document itself live in class fields that every method
 * reads and overwrites, so each table must set them before AddTable. CDec, get_amtzerowithspace
 * and getPeriodQRMP_selfAss are small formatting helpers for amounts and return periods.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Data;
using System.IO;
using RTFDoc;

namespace GstReporting
{
    public partial class GstPrinter
    {
        /// <summary>
        /// Writes a header block into mrtf: a blank spacer row, today's date, a "Page No." cell
        /// with the page-number field, a title underlined by a bottom border, and bold headings for
        /// serial number, mobile, message and sending date. The block is opened with HeaderStart
        /// when fPage is true and with HeaderFirstPageStart otherwise. It is closed with HeaderEnd
        /// after the last EndTable.
        /// </summary>
        private void headerFooter_SMSReport(ref RtfDocument mrtf, bool fPage, string extra)
        {
            bool kk;
            string str = "";

            if ((fPage == true))
            {
                mrtf.HeaderStart();
            }
            else
            {
                mrtf.HeaderFirstPageStart();
            }

            // AddTable reads Colwidth and the border flags from class fields, not from arguments
            // built here, so they are set before each call.
            RTFFunc.DefineArray(ref Colwidth, new object[] { 10700 });

            #region First row

            // The border flags are shared with every other table and may be left true by an
            // earlier call, so all four are cleared before the date block.
            TopBorder = false;
            BottomBorder = false;
            LeftBorder = false;
            RightBorder = false;
            ColumnHeight = 300;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "10";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            mrtf.FontName(ref FontName);
            str = "";
            // An empty bold centred cell gives a blank spacer row above the date.
            RTFFunc.PrintInTable11(ref mrtf, "\\C", "\\B", str);
            mrtf.MoveNextRow();


            // The date comes from the clock at print time in the current culture's short format,
            // so its text depends on the machine running the report.
            str = "Date : " + DateTime.Today.ToShortDateString();

            RTFFunc.PrintInTable11(ref mrtf, "\\L", "\\B", str);
            mrtf.MoveNextRow();

            // The page-number table has two cells, 9600 and 1100 wide: the right-aligned label and
            // the centred page-number field.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new Object[] { 9600, 1100 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            mrtf.Alignment("R");

            FontSizeRTF = "10"; mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            kk = true; mrtf.FontBold(ref kk);

            str = "Page No.";
            mrtf.TypeTableText(ref str);
            mrtf.Alignment("C");
            str = "";
            // The number is an RTF field added by AddPageNo, so each printed page shows its own
            // number; str is empty so no text follows the field.
            mrtf.AddPageNo();
            mrtf.TypeTableText(ref str);
            mrtf.MoveNextRow();

            mrtf.EndTable();

            #endregion

            #region Second row
            // Colwidth is replaced by a new one-element array before it is redefined for the
            // title.
            Colwidth = new short[1];

            RTFFunc.DefineArray(ref Colwidth, new object[] { 10700 });

            TopBorder = false;
            BottomBorder = false;
            LeftBorder = false;
            RightBorder = false;
            ColumnHeight = 300;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            str = "SMS sending Report " + extra;

            RTFFunc.DefineArray(ref Colwidth, new object[] { 10700 });
            // Only the bottom border is on, so the title row is underlined; extra is appended
            // after a space, and an empty extra leaves just a trailing space.
            BottomBorder = true;
            TopBorder = false;
            LeftBorder = false;
            RightBorder = false;

            ColumnHeight = 300;

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref mrtf, "\\C", "\\B", str);
            mrtf.MoveNextRow();

            // Four heading widths, 800 + 1500 + 7000 + 1400 = 10700, the same total as the
            // single-column rows above.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new Object[] { 800, 1500, 7000, 1400 }));

            // Top and bottom borders box the heading row; these fields are still true when the
            // method returns, so a body table added afterwards must clear them itself.
            BottomBorder = TopBorder = true;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Bold is turned on for the headings and is not turned off before HeaderEnd.
            kk = true; mrtf.FontBold(ref kk);

            RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Mobile", "\\C", "Message", "\\C", "Sending Date");
            mrtf.MoveNextRow();

            mrtf.EndTable();

            #endregion

            mrtf.HeaderEnd();
        }


        /// <summary>
        /// Writes the email report header in the same layout as the SMS header, with a 1200-wide
        /// page-number cell, the title "Email sending Report" plus extra, and seven headings.
        /// print_MailReport calls it once with fPage true and once with false.
        /// </summary>
        private void headerFooter_EMAILReport(ref RtfDocument mrtf, bool fPage, string extra)
        {
            bool kk;
            string str = "";

            if ((fPage == true))
            {
                mrtf.HeaderStart();
            }
            else
            {
                mrtf.HeaderFirstPageStart();
            }



            RTFFunc.DefineArray(ref Colwidth, new object[] { 10700 });


            #region First row

            TopBorder = false;
            BottomBorder = false;
            LeftBorder = false;
            RightBorder = false;
            ColumnHeight = 300;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "10";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            mrtf.FontName(ref FontName);
            str = "";
            RTFFunc.PrintInTable11(ref mrtf, "\\C", "\\B", str);
            mrtf.MoveNextRow();


            str = "Date : " + DateTime.Today.ToShortDateString();

            RTFFunc.PrintInTable11(ref mrtf, "\\L", "\\B", str);
            mrtf.MoveNextRow();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new Object[] { 9600, 1200 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            mrtf.Alignment("R");

            FontSizeRTF = "10"; mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            kk = true; mrtf.FontBold(ref kk);

            str = "Page No.";
            mrtf.TypeTableText(ref str);
            mrtf.Alignment("C");
            str = "";
            mrtf.AddPageNo();
            mrtf.TypeTableText(ref str);
            mrtf.MoveNextRow();

            mrtf.EndTable();

            #endregion

            #region Second row
            Colwidth = new short[1];

            RTFFunc.DefineArray(ref Colwidth, new object[] { 15800 });

            TopBorder = false;
            BottomBorder = false;
            LeftBorder = false;
            RightBorder = false;
            ColumnHeight = 300;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            str = "Email sending Report " + extra;

            // The title row is a single 10800-wide column with only its bottom border drawn.
            RTFFunc.DefineArray(ref Colwidth, new object[] { 10800 });
            BottomBorder = true;
            TopBorder = false;
            LeftBorder = false;
            RightBorder = false;

            ColumnHeight = 300;

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref mrtf, "\\C", "\\B", str);
            mrtf.MoveNextRow();

            // Seven heading widths totalling 16300; print_MailReport's body table uses the same
            // list so its cells line up under these headings.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new Object[] { 600, 1000, 4000, 3500, 1400, 4300, 1500 }));

            BottomBorder = TopBorder = true;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            kk = true; mrtf.FontBold(ref kk);

            // Each pair is an alignment code and the cell text, one pair per column in
            // left-to-right order.
            RTFFunc.PrintInTable11(ref mrtf, "\\C", "SNo", "\\C", "Codeno", "\\C", "Name", "\\C", "Email", "\\C", "Date", "\\C", "Subject", "\\C", "File Attach");
            mrtf.MoveNextRow();

            mrtf.EndTable();

            #endregion

            mrtf.HeaderEnd();
        }

        /// <summary>
        /// Writes the error report header with the same structure as the other two headers, titled
        /// "Error in GSTR-1" plus extra. It has four headings: serial number, schedule, value
        /// entered and error description.
        /// </summary>
        private void headerFooter_ErrorReport(ref RtfDocument mrtf, bool fPage, string extra)
        {
            bool kk;
            string str = "";

            if ((fPage == true))
            {
                mrtf.HeaderStart();
            }
            else
            {
                mrtf.HeaderFirstPageStart();
            }



            RTFFunc.DefineArray(ref Colwidth, new object[] { 10700 });

            #region First row

            TopBorder = false;
            BottomBorder = false;
            LeftBorder = false;
            RightBorder = false;
            ColumnHeight = 300;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "10";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            mrtf.FontName(ref FontName);
            str = "";
            RTFFunc.PrintInTable11(ref mrtf, "\\C", "\\B", str);
            mrtf.MoveNextRow();

            // str is still empty here, so this row stays blank where the other headers print the
            // date.
            RTFFunc.PrintInTable11(ref mrtf, "\\L", "\\B", str);
            mrtf.MoveNextRow();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new Object[] { 9600, 1200 }));

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            mrtf.Alignment("R");

            FontSizeRTF = "10"; mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            kk = true; mrtf.FontBold(ref kk);

            str = "Page No.";
            mrtf.TypeTableText(ref str);
            mrtf.Alignment("C");
            str = "";
            mrtf.AddPageNo();
            mrtf.TypeTableText(ref str);
            mrtf.MoveNextRow();

            mrtf.EndTable();

            #endregion

            #region Second row
            Colwidth = new short[1];

            RTFFunc.DefineArray(ref Colwidth, new object[] { 10800 });

            TopBorder = false;
            BottomBorder = false;
            LeftBorder = false;
            RightBorder = false;
            ColumnHeight = 300;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            str = "Error in GSTR-1 " + extra;

            RTFFunc.DefineArray(ref Colwidth, new object[] { 10800 });
            BottomBorder = true;
            TopBorder = false;
            LeftBorder = false;
            RightBorder = false;

            ColumnHeight = 300;

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref mrtf, "\\C", "\\B", str);
            mrtf.MoveNextRow();

            // Four heading widths, 600 + 1000 + 3500 + 5700 = 10800, repeated by the body table in
            // print_ErrorReport; the last two headings are left-aligned like the body text under
            // them.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new Object[] { 600, 1000, 3500, 5700 }));

            BottomBorder = TopBorder = true;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            kk = true; mrtf.FontBold(ref kk);

            RTFFunc.PrintInTable11(ref mrtf, "\\C", "SNo", "\\C", "Schedule", "\\L", "Value Entered", "\\L", "Error Description");
            mrtf.MoveNextRow();



            mrtf.EndTable();

            #endregion

            mrtf.HeaderEnd();
        }

        /// <summary>
        /// Writes an error listing to filepath and returns the result of comanFunc.CloseRTFweb for
        /// the finished document. It prints one numbered row per row of ds.Tables[0], using the
        /// BlockName, ValueEntered and ErrorDesc columns. A table with no rows still yields the
        /// header and an empty body table.
        /// </summary>
        public string print_ErrorReport(string filepath, DataSet ds, string extrapara)
        {
            bool kk = false;
            // Any existing file at filepath is deleted before the new document is registered with
            // Add, so the output starts from an empty file.
            if (System.IO.File.Exists(filepath))
                System.IO.File.Delete(filepath);
            // rtfDocument is a class field that print_MailReport also replaces, so one GstPrinter
            // can build only one report at a time.
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 0;
            // Orientation 0, with 0.6 left and right margins and 0.4 top and bottom margins,
            // passed as strings.
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial"; rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");

            // The header is written twice, once through each header-start call, so both header
            // kinds carry the same title and column headings.
            headerFooter_ErrorReport(ref rtfDocument, true, extrapara);
            headerFooter_ErrorReport(ref rtfDocument, false, extrapara);
            


            // The header left bold on and the borders on, so bold is turned off and the size set
            // to 9 before the body rows.
            kk = false; rtfDocument.FontBold(ref kk);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new Object[] { 600, 1000, 3500, 5700 }));

            // Body rows draw no top or bottom border, unlike the boxed heading row.
            BottomBorder = TopBorder = false;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // i indexes the DataTable rows while j is the printed serial number, always i + 1, so
            // the first row is numbered 1.
            int i = 0, j = 1;
            string s2 = "", s1= "", addr1 ="", addr2="";

            s2 = s1 = addr1 = addr2 = "";

            // The inclusive bound Count - 1 visits every row; with zero rows the loop body never
            // runs.
            for (i = 0; i <= ds.Tables[0].Rows.Count - 1; i++)
            {
                s2 = j.ToString();
                // Values are turned into text with ToString, so a DBNull field prints as an empty
                // cell.
                s1 = ds.Tables[0].Rows[i]["BlockName"].ToString();

                addr1 = ds.Tables[0].Rows[i]["ValueEntered"].ToString();

                addr2 = ds.Tables[0].Rows[i]["ErrorDesc"].ToString();
                // Alignments match the headings: the serial number is centred, the other three
                // cells are left-aligned.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\C", s2, "\\L", s1, "\\L", addr1, "\\L", addr2);
                rtfDocument.MoveNextRow();
                j++;
            }

            // EndTable closes the body table before CloseRTFweb finishes the document.
            rtfDocument.EndTable();


            return comanFunc.CloseRTFweb(ref rtfDocument);
        }

        /// <summary>
        /// Builds the sent-mail listing in the same order as print_ErrorReport: delete the old
        /// file, set up the page, write the header twice, add a body table, then close. Each row of
        /// ds.Tables[0] gives a serial number plus CodeNo, name, ToMAIL, DeliveryTime, subject and
        /// an attachment flag.
        /// </summary>
        public  string print_MailReport(string filepath, DataSet ds, string extrapara)
        {
            bool kk = false;
            if (System.IO.File.Exists(filepath))
                System.IO.File.Delete(filepath);
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            // Orientation 1 here against 0 in the error report; the seven columns total 16300,
            // compared with 10800 for the error report.
            pageorientation = 1;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial"; rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");

            headerFooter_EMAILReport(ref rtfDocument, true, extrapara);
            headerFooter_EMAILReport(ref rtfDocument, false, extrapara);

           
            kk = false; rtfDocument.FontBold(ref kk);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // These widths repeat the heading widths in headerFooter_EMAILReport so each cell sits
            // under its heading.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new Object[] { 600, 1000, 4000, 3500, 1400, 4300 , 1500 }));

            BottomBorder = TopBorder = false;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            int i = 0, j = 1;
            string s2 = "", s1 = "", addr1 = "", s3="",s4="",s5="",s6="";

            // s3 to s6 are overwritten for each row before use, so only these three are reset
            // here.
            s2 = s1 = addr1 = "";

            for (i = 0; i <= ds.Tables[0].Rows.Count - 1; i++)
            {
                s2 = j.ToString();
                s1 = ds.Tables[0].Rows[i]["CodeNo"].ToString();

                addr1 = ds.Tables[0].Rows[i]["name"].ToString();
                s3 = ds.Tables[0].Rows[i]["ToMAIL"].ToString();
                s4 = ds.Tables[0].Rows[i]["DeliveryTime"].ToString();
                s5 = ds.Tables[0].Rows[i]["subject"].ToString();

                // An empty DeliveryTime, including DBNull, stays blank. Any other text is parsed
                // with Convert.ToDateTime in the current culture and cut to its date part, so text
                // that does not parse throws and ends the report.
                if (s4 != "")
                {
                    s4 = Convert.ToDateTime(s4).ToShortDateString();
                }

                s6 = ds.Tables[0].Rows[i]["AttachFile"].ToString();
                // A blank or whitespace-only value, or exactly "0", prints "No" and anything else
                // prints "Yes"; "0" with surrounding spaces gives "Yes" because the second test is
                // not trimmed.
                if (s6.Trim() == "" || s6 == "0")
                {
                    s6 = "No";
                }
                else
                {
                    s6 = "Yes";
                }



                // Serial number and attachment flag are centred and the other five cells
                // left-aligned, matching the seven headings.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\C", s2, "\\L", s1, "\\L", addr1, "\\L", s3, "\\L", s4, "\\L", s5, "\\C", s6);
                rtfDocument.MoveNextRow();
                j++;
            }

            rtfDocument.EndTable();


            return comanFunc.CloseRTFweb(ref rtfDocument);
        }


        /// <summary>
        /// Turns any object into a decimal rounded to two places. Null, DBNull, empty or unparsable
        /// text gives 0, because TryParse leaves result at zero when it fails. The value is
        /// formatted with "0.00" and parsed back, so "7" gives 7.00 and "12.346" gives 12.35; both
        /// steps use the current culture.
        /// </summary>
        public static decimal CDec(object value)
        {
            decimal result = new decimal();
            string str = value != null ? value.ToString() : null;
            if (string.IsNullOrEmpty(str))
                str = "";
            decimal.TryParse(str, out result);
     
            return Convert.ToDecimal(result.ToString("0.00"));
        }

        /// <summary>
        /// Blanks out zero amounts: "0" or "0.00", after trimming, become an empty string so zero
        /// cells print empty. Any other text, including "0.0" or "0.000", comes back unchanged with
        /// its spaces. str must not be null because Trim is called on it.
        /// </summary>
        string get_amtzerowithspace(string str)
        {
            string tempget_amtzerowithspace = str;
            if (str.Trim() == "0.00" ||  str.Trim() == "0")
            {
                tempget_amtzerowithspace = "";
            }
            return tempget_amtzerowithspace;
        }

        /// <summary>
        /// Maps a two-digit month period to the label of the first or second month of its quarter,
        /// with quarters running April to March. sFSmon 1 picks April, July, October or January,
        /// and sFSmon 2 picks May, August, November or February. Periods "01" to "03" add one to
        /// AssYear: AssYear 10, period "02" and sFSmon 2 give "February ,11". Any other sFSmon, or
        /// a period without its leading zero such as "4", returns an empty string.
        /// </summary>
        string getPeriodQRMP_selfAss(int AssYear, string period, int sFSmon)
        {
            string tempgetPeriodQRMP_selfAss = "";

            if (sFSmon == 1)
            {
                if (period == "04" || period == "05" || period == "06")//1st quarter
                {
                    tempgetPeriodQRMP_selfAss = "April ," + AssYear;
                }
                else if (period == "07" || period == "08" || period == "09")//2nd quarter
                {
                    tempgetPeriodQRMP_selfAss = "July ," + AssYear;
                }
                else if (period == "10" || period == "11" || period == "12")//3rd quarter
                {
                    tempgetPeriodQRMP_selfAss = "October ," + AssYear;
                }
                else if (period == "01" || period == "02" || period == "03")//4th quarter
                {
                    tempgetPeriodQRMP_selfAss = "January ," + Convert.ToString(AssYear + 1);
                }

            }
            else if (sFSmon == 2)
            {
                if (period == "04" || period == "05" || period == "06")//1st quarter
                {
                    tempgetPeriodQRMP_selfAss = "May ," + AssYear;
                }
                else if (period == "07" || period == "08" || period == "09")//2nd quarter
                {
                    tempgetPeriodQRMP_selfAss = "August ," + AssYear;
                }
                else if (period == "10" || period == "11" || period == "12")//3rd quarter
                {
                    tempgetPeriodQRMP_selfAss = "November ," + AssYear;
                }
                else if (period == "01" || period == "02" || period == "03")//4th quarter
                {
                    tempgetPeriodQRMP_selfAss = "February ," + Convert.ToString(AssYear + 1);
                }
            }
            return tempgetPeriodQRMP_selfAss;
        }
    }
}
