/*
 * Builds a GSTR-4 rich-text report from up to six DataSets, writes it to filepath and returns the
 * result of closing the document. A centred title block comes first: a fixed heading, the party
 * text and the year caption. One bordered section per DataSet follows, each made of a header row,
 * one row per selected DataRow, and a separate one-row totals table whose wide first cell spans
 * the descriptive columns. All drawing goes through the shared rtfDocument and class members for
 * layout (Colwidth, borders, margins, alignment), which each section sets before its AddTable
 * call. The order AddTable, PrintInTable11, MoveNextRow, EndTable is kept throughout. Only B2B is
 * printed unconditionally; every other section appears only when it has rows to show.
 */
using System;
using System.IO;
using System.Data;
using RTFDoc;

namespace GstReporting
{
    public partial class GstPrinter
    {
        /// <summary>
        /// Writes the GST report as a rich-text file at filepath and returns whatever closing the
        /// document yields. Sections come in a fixed order: B2B, B2BA, CDN, CDNA, TDS, IMPG. Each
        /// section's DataSet must hold at least two tables, except TDS, which also accepts one, and
        /// IMPG, which also accepts fewer.
        /// The rows of both tables go into one printed table, and only rows whose src column is G
        /// are printed.
        /// </summary>
        public string print_GSTR4(string filepath, string cmpname, DataSet dsDataB2B, DataSet dsDataB2BA, DataSet dsDataCDN, DataSet dsDataCDNA, DataSet dsDataTDS, string sparty, string fnyearcap, DataSet dsDataIMPG)
        {
            // logi holds true and fonti holds false throughout. FontBold takes one or the other by
            // reference: logi turns bold on for the title and section captions, and fonti turns it
            // off before each table body.
            bool logi;
            bool fonti;
            logi = true;
            fonti = false;

            // Any file already at filepath is removed before the new document is built, so the
            // report never starts on top of an earlier one. If the file cannot be deleted, for
            // example because it is open elsewhere, File.Delete throws and nothing further runs.
            if (File.Exists(filepath))  File.Delete(filepath);

            // A fresh RtfDocument replaces whatever the member held from an earlier call. Every
            // later step writes to this instance, and the same instance is handed to CloseRTFweb
            // at the end.
            rtfDocument = new RtfDocument();

            // The document is tied to filepath first. Page settings, fonts and text are all
            // applied afterwards to this same document.
            rtfDocument.Add(ref filepath);
            // Margins are strings because PageSettings takes them by reference in that type. Here
            // the sides get 0.6 and the top and bottom get 0.4, in whatever unit PageSettings
            // applies.
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            // pageorientation is assigned just before PageSettings reads it. FirstPage,
            // col136printer, samefontforwhole and shirnk are passed as they already stand on the
            // class.
            pageorientation = 1;
            // Page settings are applied once for the whole report; no later section changes them.
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            // templabel holds the current section code and is appended to the caption prefix at
            // the start of each section. It starts as B2B, and each later section reassigns it
            // before typing its own caption.
            string templabel = "B2B";
            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);
            // The title block is centred and bold. Alignment goes back to left when the first
            // section caption is typed.
            rtfDocument.Alignment("C");
            rtfDocument.FontBold(ref logi);
            // The title lines come in a fixed order: the heading, two paragraph breaks, then
            // sparty and fnyearcap, each ending its own paragraph.
            string tempData = "Get GSTR-4 Report";
            rtfDocument.TypeText(ref tempData);
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            tempData = sparty;
            rtfDocument.TypeText(ref tempData);
            rtfDocument.NewParaGraph();
            tempData = fnyearcap;
            rtfDocument.TypeText(ref tempData);
            rtfDocument.NewParaGraph();
            rtfDocument.Alignment("L");
            // The title is 10 point and the first caption drops to 9. Every section sets 9 point
            // again right after its AddTable, so cell text is 9 point whatever size its caption
            // used.
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            tempData = "(Uploaded by Counter Party)-" + templabel;
            rtfDocument.TypeText(ref tempData);
            rtfDocument.NewParaGraph();

            // A blank paragraph separates the caption from the table. Bold is switched off so that
            // data cells are plain; header cells request bold one by one through the B tag.
            rtfDocument.NewParaGraph();
            TableAlignment = "C";
            rtfDocument.FontBold(ref fonti);
            // All four outer borders are set on the shared border members, which AddTable reads by
            // reference. Each later section sets them again before its own table.
            TopBorder = LeftBorder = RightBorder = BottomBorder = true;
            // Thirteen widths, one per header cell below, summing to 15900. The totals table's
            // first width, 9400, equals 500+1800+3700+1200+1000+1200, so its Total cell covers
            // S.No. through Date and the six sums fall under Invoice Value to CESS. If a width
            // changes here, the totals widths must change with it or the columns no longer line
            // up.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1800, 3700, 1200, 1000, 1200, 1000, 1000, 1000, 1000, 1000, 1000, 500));


            // AddTable opens a table using the widths now in Colwidth. Every argument except
            // inncol and FontRotateOnMergeRow is passed by reference from class members, so
            // changing one of those members affects every table in the report.
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
                               ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                               ref TopBorder, ref BottomBorder, ref LeftBorder,
                               ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                ref TableAlignment, ref ColDataAlignment,
                                    ref CellLeftMargin, ref CellRightMargin,
                                      ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Cell text size is fixed at 9 point after the table is opened, independent of the
            // caption size set before it.
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // Each header cell takes three strings: a bold tag, an alignment tag and the text.
            // Data rows pass two strings per cell, the alignment and the value. In both cases the
            // number of cells must match the thirteen widths above.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "S.No.",
                                       "\\B", "\\C", "GSTN",
                                       "\\B", "\\C", "Recipient Name",
                                       "\\B", "\\C", "State",
                                       "\\B", "\\C", "Invoice Number",
                                       "\\B", "\\C", "Date",
                                        "\\B", "\\C", "Invoice Value",
                                          "\\B", "\\C", "Taxable Value",
                                       "\\B", "\\C", "IGST",
                                       "\\B", "\\C", "CGST",
                                       "\\B", "\\C", "SGST",
                                       "\\B", "\\C", "CESS",
                                       "\\B", "\\C", "RC");

            // MoveNextRow finishes the header row. Every data row below is also followed by
            // MoveNextRow, so a row is complete only after that call.
            rtfDocument.MoveNextRow();

            //B2B
            string datestr = "";
            // sNo is shared by both tables of a section, counting on from the first table into the
            // second. For example, with three G rows in Tables[0] and two in Tables[1], the serial
            // numbers run 1 to 5. Each later section resets it to 0.
            int sNo = 0;
            string RC = "";
            int i;
            string inum = "";
            string idt = "";
            // This is a DataTable.Select filter matching rows whose src column equals G. With
            // DataTable.CaseSensitive at its default of false, a lowercase g matches too. Rows
            // with any other src, or a null src, are left out of both the printed rows and the
            // totals.
            string src = "src='G'";
            DataTable dt1, dt2;
            // B2B reads Tables[0] and Tables[1] without checking the count. A DataSet with fewer
            // than two tables therefore throws here, before any B2B row is written.
            dt1 = dsDataB2B.Tables[0];
            dt2 = dsDataB2B.Tables[1];
            // An empty sort string returns matching rows in the table's own order, and the serial
            // numbers follow that order.
            DataRow[] rows = dt1.Select(src, "");
            // The six decimal accumulators start at zero and collect val, txval, iamt, camt, samt
            // and csamt across both tables of the section. They are printed only in the totals
            // table, after both loops have run.
            decimal totalval, totaltxval, totaligst, tacgst, tasgst, tacess;
            totaltxval = tacess = tasgst = tacgst = totaligst = totalval = 0;
            i = 0;
            // Each pass prints one selected row and adds its amounts, so printed rows and totals
            // always cover the same set of rows.
            for (i = 0; i < rows.Length; i++)
            {
                rows[i]["src"].ToString();
                // idt_str is parsed with Convert.ToDateTime under the current culture and
                // rewritten as dd/MM/yyyy. For example, a value for the fifth of April prints as
                // 05/04 followed by the four-digit year. Blank or whitespace text is left as it
                // is. Non-blank text that cannot be parsed throws FormatException and ends the
                // report.
                datestr = rows[i]["idt_str"].ToString();
                if (datestr.Trim() != "")
                {
                    datestr = Convert.ToDateTime(datestr).ToString("dd/MM/yyyy");
                }

                if (dt1.Columns.Contains("cfs"))
                {
                    rows[i]["cfs"].ToString();
                }
                if (dt1.Columns.Contains("lastflag"))
                {
                    rows[i]["lastflag"].ToString();
                }
                // The RC cell comes from getReverseChrg applied to the rchrg text when Tables[0]
                // has that column, and is blank otherwise.
                if (dt1.Columns.Contains("rchrg"))
                {
                    RC = getReverseChrg(rows[i]["rchrg"].ToString());
                }
                else
                {
                    RC = "";
                }
                // The serial number is counted before the row is printed, so the first selected
                // row shows 1.
                sNo += 1;

                // Each amount is added through CDec on the column's text. The columns val, txval,
                // iamt, camt, samt and csamt must exist, or the DataRow indexer throws
                // ArgumentException.
                totalval += CDec(rows[i]["val"].ToString());
                totaltxval += CDec(rows[i]["txval"].ToString());
                totaligst += CDec(rows[i]["iamt"].ToString());
                tacgst += CDec(rows[i]["camt"].ToString());
                tasgst += CDec(rows[i]["samt"].ToString());
                tacess += CDec(rows[i]["csamt"].ToString());

                // Amount cells print the raw column text, not the CDec value. A row holding 100.50
                // shows exactly that, and rows of 100.50 and 200 give a total of 300.50 in the
                // totals row.
                RTFFunc.PrintInTable11(ref rtfDocument,
                                       "\\C", sNo.ToString(),
                                       "\\L", rows[i]["ctin"].ToString(),
                                       "\\L", rows[i]["CName"].ToString(),
                                       "\\L", rows[i]["pos"].ToString(),
                                       "\\L", rows[i]["inum"].ToString(),
                                       "\\L", datestr,
                                       "\\R", rows[i]["val"].ToString(),
                                       "\\R", rows[i]["txval"].ToString(),
                                       "\\R", rows[i]["iamt"].ToString(),
                                       "\\R", rows[i]["camt"].ToString(),
                                       "\\R", rows[i]["samt"].ToString(),
                                       "\\R", rows[i]["csamt"].ToString(),
                                       "\\L", RC);


                rtfDocument.MoveNextRow();
            }
            // The second table goes through the same steps and continues sNo and the totals. Its
            // optional-column checks test dt1's schema, so if Tables[0] has cfs, lastflag or
            // rchrg, Tables[1] must have them too or the indexer throws.
            rows = dt2.Select(src, "");
            datestr = "";
            i = 0;
            // The loop index and datestr are reset, but RC is not. RC is assigned on every pass by
            // one branch or the other, so no value carries over between rows.
            for (i = 0; i < rows.Length; i++)
            {
                rows[i]["src"].ToString();
                datestr = rows[i]["idt_str"].ToString();
                if (datestr.Trim() != "")
                {
                    datestr = Convert.ToDateTime(datestr).ToString("dd/MM/yyyy");
                }

                if (dt1.Columns.Contains("cfs"))
                {
                    rows[i]["cfs"].ToString();
                }
                if (dt1.Columns.Contains("lastflag"))
                {
                    rows[i]["lastflag"].ToString();
                }
                if (dt1.Columns.Contains("rchrg"))
                {
                    RC = getReverseChrg(rows[i]["rchrg"].ToString());
                }
                else
                {
                    RC = "";
                }
                sNo += 1;

                totalval += CDec(rows[i]["val"].ToString());
                totaltxval += CDec(rows[i]["txval"].ToString());
                totaligst += CDec(rows[i]["iamt"].ToString());
                tacgst += CDec(rows[i]["camt"].ToString());
                tasgst += CDec(rows[i]["samt"].ToString());
                tacess += CDec(rows[i]["csamt"].ToString());

                RTFFunc.PrintInTable11(ref rtfDocument,
                                       "\\C", sNo.ToString(),
                                       "\\L", rows[i]["ctin"].ToString(),
                                       "\\L", rows[i]["CName"].ToString(),
                                       "\\L", rows[i]["pos"].ToString(),
                                       "\\L", rows[i]["inum"].ToString(),
                                       "\\L", datestr,
                                       "\\R", rows[i]["val"].ToString(),
                                       "\\R", rows[i]["txval"].ToString(),
                                       "\\R", rows[i]["iamt"].ToString(),
                                       "\\R", rows[i]["camt"].ToString(),
                                       "\\R", rows[i]["samt"].ToString(),
                                       "\\R", rows[i]["csamt"].ToString(),
                                       "\\C", RC);


                rtfDocument.MoveNextRow();
            }

            // The detail table is closed and a separate one-row table is opened for totals,
            // because the totals row uses different column widths.
            rtfDocument.EndTable();
            // Eight widths summing to 15900, the same total as the detail table: 9400 for the
            // label, six cells of 1000 and one of 500. These match the detail columns from Invoice
            // Value through RC.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(9400, 1000, 1000, 1000, 1000, 1000, 1000, 500));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
                               ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                               ref TopBorder, ref BottomBorder, ref LeftBorder,
                               ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                ref TableAlignment, ref ColDataAlignment,
                                    ref CellLeftMargin, ref CellRightMargin,
                                      ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The totals row prints Total and then the six sums through decimal.ToString under the
            // current culture; the trailing empty string fills the cell under RC. B2B has no row
            // check, so with no G rows it still prints its header and a row of zeros.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\R", "Total",
                                       "\\B", "\\R", totalval.ToString(),
                                       "\\B", "\\R", totaltxval.ToString(),
                                       "\\B", "\\R", totaligst.ToString(),
                                       "\\R", "\\B", tacgst.ToString(),
                                       "\\B", "\\R", tasgst.ToString(),
                                       "\\B", "\\R", tacess.ToString(),
                                      "");
            rtfDocument.MoveNextRow();

            // Two paragraph breaks after the totals table separate it from the next caption.
            rtfDocument.EndTable();
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();

            //B2BA
            src = "src='G'";
            // Like B2B, B2BA reads two tables without a count check. Rows from Tables[0] are
            // selected once and reused by the first loop; Tables[1] is selected twice, once for
            // the test and once for its loop.
            dt1 = dsDataB2BA.Tables[0];
            dt2 = dsDataB2BA.Tables[1];

            rows = dt1.Select(src, "");
            // When neither table has a G row, the whole B2BA section is skipped, caption included,
            // and the report goes straight on to CDN.
            if (rows.Length != 0 || dt2.Select(src, "").Length != 0)
            {

                // The caption settings are applied in full again because the shared document was
                // left with bold off after the previous table.
                templabel = "B2BA";
                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                FontName = "Arial";
                rtfDocument.FontName(ref FontName);
                rtfDocument.Alignment("L");
                rtfDocument.FontBold(ref logi);
                tempData = "(Uploaded by Counter Party)-" + templabel;
                rtfDocument.TypeText(ref tempData);
                rtfDocument.NewParaGraph();

                rtfDocument.NewParaGraph();
                TableAlignment = "C";
                rtfDocument.FontBold(ref fonti);
                TopBorder = LeftBorder = RightBorder = BottomBorder = true;

                // These are the same thirteen widths as B2B, so the two sections line up on the
                // page.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1800, 3700, 1200, 1000, 1200, 1000, 1000, 1000, 1000, 1000, 1000, 500));


                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
                                   ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                                   ref TopBorder, ref BottomBorder, ref LeftBorder,
                                   ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                    ref TableAlignment, ref ColDataAlignment,
                                        ref CellLeftMargin, ref CellRightMargin,
                                          ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "S.No.",
                                       "\\B", "\\C", "GSTN",
                                       "\\B", "\\C", "Recipient Name",
                                       "\\B", "\\C", "State",
                                       "\\B", "\\C", "Invoice Number",
                                       "\\B", "\\C", "Date",
                                        "\\B", "\\C", "Invoice Value",
                                          "\\B", "\\C", "Taxable Value",
                                       "\\B", "\\C", "IGST",
                                       "\\B", "\\C", "CGST",
                                       "\\B", "\\C", "SGST",
                                       "\\B", "\\C", "CESS",
                                       "\\B", "\\C", "RC");


                rtfDocument.MoveNextRow();


                //B2BA
                datestr = "";
                // Serial numbers and totals restart here. Without these resets, B2BA would
                // continue B2B's numbering and sums.
                sNo = 0;

                totalval = totaltxval = totaligst = tacgst = tasgst = tacess = 0;
                i = 0;
                // The rows read here must hold updby as well as the B2B columns; the indexer
                // throws if any named column is missing.
                for (i = 0; i < rows.Length; i++)
                {
                    rows[i]["updby"].ToString();
                    datestr = rows[i]["idt_str"].ToString();
                    if (datestr.Trim() != "")
                    {
                        datestr = Convert.ToDateTime(datestr).ToString("dd/MM/yyyy");
                    }

                    if (dt1.Columns.Contains("cfs"))
                    {
                        rows[i]["cfs"].ToString();
                    }
                    if (dt1.Columns.Contains("lastflag"))
                    {
                        rows[i]["lastflag"].ToString();
                    }
                    if (dt1.Columns.Contains("rchrg"))
                    {
                        RC = getReverseChrg(rows[i]["rchrg"].ToString());
                    }
                    else
                    {
                        RC = "";
                    }
                    sNo += 1;

                    totalval += CDec(rows[i]["val"].ToString());
                    totaltxval += CDec(rows[i]["txval"].ToString());
                    totaligst += CDec(rows[i]["iamt"].ToString());
                    tacgst += CDec(rows[i]["camt"].ToString());
                    tasgst += CDec(rows[i]["samt"].ToString());
                    tacess += CDec(rows[i]["csamt"].ToString());

                    RTFFunc.PrintInTable11(ref rtfDocument,
                                           "\\C", sNo.ToString(),
                                           "\\L", rows[i]["ctin"].ToString(),
                                           "\\L", rows[i]["CName"].ToString(),
                                           "\\L", rows[i]["pos"].ToString(),
                                           "\\L", rows[i]["inum"].ToString(),
                                           "\\L", datestr,
                                           "\\R", rows[i]["val"].ToString(),
                                           "\\R", rows[i]["txval"].ToString(),
                                           "\\R", rows[i]["iamt"].ToString(),
                                           "\\R", rows[i]["camt"].ToString(),
                                           "\\R", rows[i]["samt"].ToString(),
                                           "\\R", rows[i]["csamt"].ToString(),
                                           "\\C", RC);

                    rtfDocument.MoveNextRow();
                }
                // The second B2BA table continues the numbering and sums. As in B2B, its optional
                // columns are tested against Tables[0]'s schema.
                rows = dt2.Select(src, "");
                datestr = "";
                i = 0;
                for (i = 0; i < rows.Length; i++)
                {
                    rows[i]["src"].ToString();
                    datestr = rows[i]["idt_str"].ToString();
                    if (datestr.Trim() != "")
                    {
                        datestr = Convert.ToDateTime(datestr).ToString("dd/MM/yyyy");
                    }

                    if (dt1.Columns.Contains("cfs"))
                    {
                        rows[i]["cfs"].ToString();
                    }
                    if (dt1.Columns.Contains("lastflag"))
                    {
                        rows[i]["lastflag"].ToString();
                    }
                    if (dt1.Columns.Contains("rchrg"))
                    {
                        RC = getReverseChrg(rows[i]["rchrg"].ToString());
                    }
                    else
                    {
                        RC = "";
                    }
                    sNo += 1;

                    totalval += CDec(rows[i]["val"].ToString());
                    totaltxval += CDec(rows[i]["txval"].ToString());
                    totaligst += CDec(rows[i]["iamt"].ToString());
                    tacgst += CDec(rows[i]["camt"].ToString());
                    tasgst += CDec(rows[i]["samt"].ToString());
                    tacess += CDec(rows[i]["csamt"].ToString());

                    RTFFunc.PrintInTable11(ref rtfDocument,
                                           "\\C", sNo.ToString(),
                                           "\\L", rows[i]["ctin"].ToString(),
                                           "\\L", rows[i]["CName"].ToString(),
                                           "\\L", rows[i]["pos"].ToString(),
                                           "\\L", rows[i]["inum"].ToString(),
                                           "\\L", datestr,
                                           "\\R", rows[i]["val"].ToString(),
                                           "\\R", rows[i]["txval"].ToString(),
                                           "\\R", rows[i]["iamt"].ToString(),
                                           "\\R", rows[i]["camt"].ToString(),
                                           "\\R", rows[i]["samt"].ToString(),
                                           "\\R", rows[i]["csamt"].ToString(),
                                           "\\L", RC);


                    rtfDocument.MoveNextRow();
                }

                rtfDocument.EndTable();
                // The totals widths repeat B2B's: a 9400 label cell spans the six descriptive
                // columns.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(9400, 1000, 1000, 1000, 1000, 1000, 1000, 500));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
                                   ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                                   ref TopBorder, ref BottomBorder, ref LeftBorder,
                                   ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                    ref TableAlignment, ref ColDataAlignment,
                                        ref CellLeftMargin, ref CellRightMargin,
                                          ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\R", "Total",
                                           "\\B", "\\R", totalval.ToString(),
                                           "\\B", "\\R", totaltxval.ToString(),
                                           "\\B", "\\R", totaligst.ToString(),
                                           "\\R", "\\B", tacgst.ToString(),
                                           "\\B", "\\R", tasgst.ToString(),
                                           "\\B", "\\R", tacess.ToString(), "");
                rtfDocument.MoveNextRow();

                rtfDocument.EndTable();
                rtfDocument.NewParaGraph();
                rtfDocument.NewParaGraph();
            }

            //-------------------------------------------CDN
            src = "SRC = 'G'";
            dt1 = dsDataCDN.Tables[0];
            dt2 = dsDataCDN.Tables[1];

            // CDN is printed only when either table holds a G row. Tables[0] is selected again
            // later for its loop.
            if (dt1.Select(src, "").Length != 0 || dt2.Select(src, "").Length != 0)
            {
                templabel = "CDN";
                // The CDN caption uses 10 point, where B2BA and TDS use 9; cell text drops back to
                // 9 after AddTable.
                FontSizeRTF = "10";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                FontName = "Arial";
                rtfDocument.FontName(ref FontName);
                rtfDocument.Alignment("L");
                rtfDocument.FontBold(ref logi);
                tempData = "(Uploaded by Counter Party)-" + templabel;
                rtfDocument.TypeText(ref tempData);
                rtfDocument.NewParaGraph();

                rtfDocument.NewParaGraph();

                TableAlignment = "C";
                rtfDocument.FontBold(ref fonti);
                TopBorder = LeftBorder = RightBorder = BottomBorder = true;


                // Seventeen widths for seventeen header cells, summing to 15900. The totals
                // table's first width, 7400, equals 500+1700+1500+1000+1200+500+1000, covering Sr
                // through Reason, so the first sum lands under Value.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1700, 1500, 1000, 1200, 500, 1000, 1000, 1000, 1000, 1000, 800, 800, 800, 800, 800, 500));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
                               ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                               ref TopBorder, ref BottomBorder, ref LeftBorder,
                               ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                ref TableAlignment, ref ColDataAlignment,
                                    ref CellLeftMargin, ref CellRightMargin,
                                      ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Sr",
                                        "\\B", "\\C", "GSTIN",
                                         "\\B", "\\C", "Recipient Name",
                                         "\\B", "\\C", "Note Number",
                                         "\\B", "\\C", "Date",
                                         "\\B", "\\C", "Note Type",
                                         "\\B", "\\C", "Reason",
                                         "\\B", "\\C", "Value",
                                          "\\B", "\\C", "Invoice Number",
                                          "\\B", "\\C", "Invoice Date",
                                           "\\B", "\\C", "Taxable Value",
                                          "\\B", "\\C", "IGST",
                                          "\\B", "\\C", "CGST",
                                          "\\B", "\\C", "SGST",
                                          "\\B", "\\C", "CESS",
                                          "\\B", "\\C", "Action",
                                          "\\B", "\\C", "RC");
                rtfDocument.MoveNextRow();

                // Numbering and the six sums restart for CDN and run across both of its tables.
                sNo = 0;
                datestr = "";

                rows = dt1.Select(src, "");
                inum = "";
                idt = "";
                totaltxval = tacess = tasgst = tacgst = totaligst = totalval = 0;
                i = 0;
                for (i = 0; i < rows.Length; i++)
                {
                    // The original invoice date comes from idt, which CDN reads without a column
                    // check, so both tables must have it. After reformatting, a date that prints
                    // as 01/01/1900 is shown blank.
                    idt = rows[i]["idt"].ToString();
                    if (idt.Trim() != "")
                    {
                        idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                    }
                    if (idt == "01/01/1900") idt = "";

                    rows[i]["updby"].ToString();
                    // The note date comes from nt_dtstr and follows the same rule: blank stays
                    // blank, anything else is parsed and printed as dd/MM/yyyy, and unparseable
                    // text throws.
                    datestr = rows[i]["nt_dtstr"].ToString();
                    if (datestr.Trim() != "")
                    {
                        datestr = Convert.ToDateTime(datestr).ToString("dd/MM/yyyy");
                    }

                    sNo += 1;
                    if (dt1.Columns.Contains("rchrg"))
                    {
                        RC = getReverseChrg(rows[i]["rchrg"].ToString());
                    }
                    else
                    {
                        RC = "";
                    }

                    // inum is cleared for each row and then filled from the inum column if
                    // Tables[0] has it, otherwise from ont_num, otherwise left blank. Both loops
                    // decide this from Tables[0]'s schema.
                    inum = "";
                    if (dt1.Columns.Contains("inum"))
                    {
                        inum = rows[i]["inum"].ToString();
                    }
                    else if (dt1.Columns.Contains("ont_num"))
                    {
                        inum = rows[i]["ont_num"].ToString();
                    }

                    totalval += CDec(rows[i]["val"].ToString());
                    totaltxval += CDec(rows[i]["txval"].ToString());
                    totaligst += CDec(rows[i]["iamt"].ToString());
                    tacgst += CDec(rows[i]["camt"].ToString());
                    tasgst += CDec(rows[i]["samt"].ToString());
                    tacess += CDec(rows[i]["csamt"].ToString());

                    // The cells follow header order. Amounts print as raw text, the Action cell
                    // shows ActionToFile, and RC comes last.
                    RTFFunc.PrintInTable11(ref rtfDocument,
                                        "\\C", sNo.ToString(),
                                        "\\L", rows[i]["ctin"].ToString(),
                                       "\\L", rows[i]["CName"].ToString(),
                                       "\\L", rows[i]["nt_num"].ToString(),
                                       "\\L", datestr,
                                       "\\L", rows[i]["ntty"].ToString(),
                                       "\\L", rows[i]["rsn"].ToString(),
                                       "\\R", rows[i]["val"].ToString(),
                                       "\\L", inum,
                                       "\\L", idt,
                                         "\\R", rows[i]["txval"].ToString(),
                                       "\\R", rows[i]["iamt"].ToString(),
                                       "\\R", rows[i]["camt"].ToString(),
                                       "\\R", rows[i]["samt"].ToString(),
                                       "\\R", rows[i]["csamt"].ToString(),
                                       "\\L", rows[i]["ActionToFile"].ToString(),
                                       "\\L", RC);

                    rtfDocument.MoveNextRow();

                }

                // The second CDN table continues sNo and the totals. It needs idt, nt_dtstr,
                // nt_num, ntty, rsn, ActionToFile and the amount columns, plus any optional column
                // that Tables[0] has.
                rows = dt2.Select(src, "");
                inum = "";
                idt = "";
                for (i = 0; i < rows.Length; i++)
                {
                    idt = rows[i]["idt"].ToString();
                    if (idt.Trim() != "")
                    {
                        idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                    }
                    if (idt == "01/01/1900") idt = "";

                    rows[i]["updby"].ToString();
                    datestr = rows[i]["nt_dtstr"].ToString();
                    if (datestr.Trim() != "")
                    {
                        datestr = Convert.ToDateTime(datestr).ToString("dd/MM/yyyy");
                    }

                    sNo += 1;
                    if (dt1.Columns.Contains("rchrg"))
                    {
                        RC = getReverseChrg(rows[i]["rchrg"].ToString());
                    }
                    else
                    {
                        RC = "";
                    }

                    inum = "";
                    if (dt1.Columns.Contains("inum"))
                    {
                        inum = rows[i]["inum"].ToString();
                    }
                    else if (dt1.Columns.Contains("ont_num"))
                    {
                        inum = rows[i]["ont_num"].ToString();
                    }

                    totalval += CDec(rows[i]["val"].ToString());
                    totaltxval += CDec(rows[i]["txval"].ToString());
                    totaligst += CDec(rows[i]["iamt"].ToString());
                    tacgst += CDec(rows[i]["camt"].ToString());
                    tasgst += CDec(rows[i]["samt"].ToString());
                    tacess += CDec(rows[i]["csamt"].ToString());

                    RTFFunc.PrintInTable11(ref rtfDocument,
                                      "\\C", sNo.ToString(),
                                      "\\L", rows[i]["ctin"].ToString(),
                                     "\\L", rows[i]["CName"].ToString(),
                                     "\\L", rows[i]["nt_num"].ToString(),
                                     "\\L", datestr,
                                     "\\L", rows[i]["ntty"].ToString(),
                                     "\\L", rows[i]["rsn"].ToString(),
                                     "\\R", rows[i]["val"].ToString(),
                                     "\\L", inum,
                                     "\\L", idt,
                                       "\\R", rows[i]["txval"].ToString(),
                                     "\\R", rows[i]["iamt"].ToString(),
                                     "\\R", rows[i]["camt"].ToString(),
                                     "\\R", rows[i]["samt"].ToString(),
                                     "\\R", rows[i]["csamt"].ToString(),
                                     "\\L", rows[i]["ActionToFile"].ToString(),
                                     "\\L", RC);

                    rtfDocument.MoveNextRow();
                }

                rtfDocument.EndTable();
                // Eleven totals widths summing to 15900: 7400, four of 1000, five of 800 and one
                // of 500. These match the detail columns from Value onward.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(7400, 1000, 1000, 1000, 1000, 800, 800, 800, 800, 800, 500));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
                               ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                               ref TopBorder, ref BottomBorder, ref LeftBorder,
                               ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                ref TableAlignment, ref ColDataAlignment,
                                    ref CellLeftMargin, ref CellRightMargin,
                                      ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // The cells in order are: Total, the value sum, two blanks under Invoice Number
                // and Invoice Date, the taxable, IGST, CGST, SGST and cess sums, and two empty
                // strings under Action and RC.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\R", "Total",
                                           "\\B", "\\R", totalval.ToString(),
                                           "\\L", "",
                                           "\\L", "",
                                           "\\B", "\\R", totaltxval.ToString(),
                                          "\\B", "\\R", totaligst.ToString(),
                                           "\\B", "\\R", tacgst.ToString(),
                                           "\\B", "\\R", tasgst.ToString(),
                                           "\\B", "\\R", tacess.ToString(), "", "");
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                rtfDocument.NewParaGraph();
                rtfDocument.NewParaGraph();
            }


            //-------------------------------------------CDNA
            src = "SRC = 'G'";
            // CDNA reads two tables without a count check, like CDN.
            dt1 = dsDataCDNA.Tables[0];
            dt2 = dsDataCDNA.Tables[1];

            // As with CDN, printed when either table has a G row.
            if (dt1.Select(src, "").Length != 0 || dt2.Select(src, "").Length != 0)
            {
                templabel = "CDNA";
                FontSizeRTF = "10";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                FontName = "Arial";
                rtfDocument.FontName(ref FontName);
                rtfDocument.Alignment("L");
                rtfDocument.FontBold(ref logi);
                tempData = "(Uploaded by Counter Party)-" + templabel;
                rtfDocument.TypeText(ref tempData);
                rtfDocument.NewParaGraph();

                rtfDocument.NewParaGraph();
                TableAlignment = "C";
                rtfDocument.FontBold(ref fonti);
                TopBorder = LeftBorder = RightBorder = BottomBorder = true;


                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1700, 1500, 1000, 1200, 500, 1000, 1000, 1000, 1000, 1000, 800, 800, 800, 800, 800, 500));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
                               ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                               ref TopBorder, ref BottomBorder, ref LeftBorder,
                               ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                ref TableAlignment, ref ColDataAlignment,
                                    ref CellLeftMargin, ref CellRightMargin,
                                      ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Sr",
                                        "\\B", "\\C", "GSTIN",
                                         "\\B", "\\C", "Recipient Name",
                                         "\\B", "\\C", "Note Number",
                                         "\\B", "\\C", "Date",
                                         "\\B", "\\C", "Note Type",
                                         "\\B", "\\C", "Reason",
                                         "\\B", "\\C", "Value",
                                          "\\B", "\\C", "Invoice Number",
                                          "\\B", "\\C", "Invoice Date",
                                            "\\B", "\\C", "Taxable Value",
                                          "\\B", "\\C", "IGST",
                                          "\\B", "\\C", "CGST",
                                          "\\B", "\\C", "SGST",
                                          "\\B", "\\C", "CESS",
                                          "\\B", "\\C", "Action",
                                          "\\B", "\\C", "RC");
                rtfDocument.MoveNextRow();


                sNo = 0;
                datestr = "";

                src = "SRC = 'G'";
                dt1 = dsDataCDNA.Tables[0];
                dt2 = dsDataCDNA.Tables[1];

                rows = dt1.Select(src, "");
                idt = "";
                totaltxval = tacess = tasgst = tacgst = totaligst = totalval = 0;
                i = 0;
                // CDNA restarts its numbering and sums and, unlike CDN, tolerates either of two
                // column names for the original date.
                for (i = 0; i < rows.Length; i++)
                {
                    // The original date is taken from idt if Tables[0] has it, otherwise from
                    // ont_dt, otherwise left blank. The 01/01/1900 blanking applies whichever
                    // source was used.
                    idt = "";
                    if (dt1.Columns.Contains("idt"))
                    {
                        idt = rows[i]["idt"].ToString();
                    }
                    else if (dt1.Columns.Contains("ont_dt"))
                    {
                        idt = rows[i]["ont_dt"].ToString();
                    }
                    if (idt.Trim() != "")
                    {
                        idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                    }
                    if (idt == "01/01/1900") idt = "";

                    rows[i]["updby"].ToString();
                    datestr = rows[i]["nt_dtstr"].ToString();
                    if (datestr.Trim() != "")
                    {
                        datestr = Convert.ToDateTime(datestr).ToString("dd/MM/yyyy");
                    }

                    sNo += 1;
                    inum = "";

                    // The invoice reference follows the CDN rule: inum if present, then ont_num,
                    // then blank.
                    if (dt1.Columns.Contains("inum"))
                    {
                        inum = rows[i]["inum"].ToString();
                    }
                    else if (dt1.Columns.Contains("ont_num"))
                    {
                        inum = rows[i]["ont_num"].ToString();
                    }
                    if (dt1.Columns.Contains("rchrg"))
                    {
                        RC = getReverseChrg(rows[i]["rchrg"].ToString());
                    }
                    else
                    {
                        RC = "";
                    }

                    totalval += CDec(rows[i]["val"].ToString());
                    totaltxval += CDec(rows[i]["txval"].ToString());
                    totaligst += CDec(rows[i]["iamt"].ToString());
                    tacgst += CDec(rows[i]["camt"].ToString());
                    tasgst += CDec(rows[i]["samt"].ToString());
                    tacess += CDec(rows[i]["csamt"].ToString());

                    RTFFunc.PrintInTable11(ref rtfDocument,
                                        "\\C", sNo.ToString(),
                                        "\\L", rows[i]["ctin"].ToString(),
                                       "\\L", rows[i]["CName"].ToString(),
                                       "\\L", rows[i]["nt_num"].ToString(),
                                       "\\L", datestr,
                                       "\\L", rows[i]["ntty"].ToString(),
                                       "\\L", rows[i]["rsn"].ToString(),
                                       "\\R", rows[i]["val"].ToString(),
                                       "\\L", inum,
                                       "\\L", idt,
                                             "\\R", rows[i]["txval"].ToString(),
                                       "\\R", rows[i]["iamt"].ToString(),
                                       "\\R", rows[i]["camt"].ToString(),
                                       "\\R", rows[i]["samt"].ToString(),
                                       "\\R", rows[i]["csamt"].ToString(),
                                       "\\L", rows[i]["ActionToFile"].ToString(),
                                       "\\L", RC);

                    rtfDocument.MoveNextRow();

                }

                rows = dt2.Select(src, "");
                idt = "";
                // The second CDNA table continues the numbering and sums. Its date and reference
                // columns are chosen by Tables[0]'s schema.
                for (i = 0; i < rows.Length; i++)
                {
                    idt = "";
                    if (dt1.Columns.Contains("idt"))
                    {
                        idt = rows[i]["idt"].ToString();
                    }
                    else if (dt1.Columns.Contains("ont_dt"))
                    {
                        idt = rows[i]["ont_dt"].ToString();
                    }
                    if (idt.Trim() != "")
                    {
                        idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                    }
                    if (idt == "01/01/1900") idt = "";

                    rows[i]["updby"].ToString();
                    datestr = rows[i]["nt_dtstr"].ToString();
                    if (datestr.Trim() != "")
                    {
                        datestr = Convert.ToDateTime(datestr).ToString("dd/MM/yyyy");
                    }

                    sNo += 1;
                    inum = "";

                    if (dt1.Columns.Contains("inum"))
                    {
                        inum = rows[i]["inum"].ToString();
                    }
                    else if (dt1.Columns.Contains("ont_num"))
                    {
                        inum = rows[i]["ont_num"].ToString();
                    }
                    if (dt1.Columns.Contains("rchrg"))
                    {
                        RC = getReverseChrg(rows[i]["rchrg"].ToString());
                    }
                    else
                    {
                        RC = "";
                    }

                    totalval += CDec(rows[i]["val"].ToString());
                    totaltxval += CDec(rows[i]["txval"].ToString());
                    totaligst += CDec(rows[i]["iamt"].ToString());
                    tacgst += CDec(rows[i]["camt"].ToString());
                    tasgst += CDec(rows[i]["samt"].ToString());
                    tacess += CDec(rows[i]["csamt"].ToString());

                    RTFFunc.PrintInTable11(ref rtfDocument,
                                      "\\C", sNo.ToString(),
                                      "\\L", rows[i]["ctin"].ToString(),
                                     "\\L", rows[i]["CName"].ToString(),
                                     "\\L", rows[i]["nt_num"].ToString(),
                                     "\\L", datestr,
                                     "\\L", rows[i]["ntty"].ToString(),
                                     "\\L", rows[i]["rsn"].ToString(),
                                     "\\R", rows[i]["val"].ToString(),
                                     "\\L", inum,
                                     "\\L", idt,
                                           "\\R", rows[i]["txval"].ToString(),
                                     "\\R", rows[i]["iamt"].ToString(),
                                     "\\R", rows[i]["camt"].ToString(),
                                     "\\R", rows[i]["samt"].ToString(),
                                     "\\R", rows[i]["csamt"].ToString(),
                                     "\\L", rows[i]["ActionToFile"].ToString(),
                                     "\\L", RC);

                    rtfDocument.MoveNextRow();
                }

                rtfDocument.EndTable();
                // These totals widths repeat CDN's, so the CDNA totals line up under Value through
                // RC.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(7400, 1000, 1000, 1000, 1000, 800, 800, 800, 800, 800, 500));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
                               ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                               ref TopBorder, ref BottomBorder, ref LeftBorder,
                               ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                ref TableAlignment, ref ColDataAlignment,
                                    ref CellLeftMargin, ref CellRightMargin,
                                      ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // The cells match CDN's totals row: Total, the value sum, two blank cells, the
                // five tax and taxable sums, and two empty trailing cells.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\R", "Total",
                                           "\\B", "\\R", totalval.ToString(),
                                           "\\R", "",
                                           "\\R", "",
                                           "\\B", "\\R", totaltxval.ToString(),
                                          "\\B", "\\R", totaligst.ToString(),
                                           "\\B", "\\R", tacgst.ToString(),
                                           "\\B", "\\R", tasgst.ToString(),
                                           "\\B", "\\R", tacess.ToString(), ""
                                           , "");
                rtfDocument.MoveNextRow();
                rtfDocument.NewParaGraph();
                rtfDocument.NewParaGraph();
                rtfDocument.EndTable();
            }

            //----------------------TDS
            src = "src='G'";
            // TDS accepts a single table: Tables[1] is used only when present, and a null dt2
            // means there is no second table in both the row test and the second loop. Tables[0]
            // is still required.
            dt1 = dsDataTDS.Tables[0];
            dt2 = dsDataTDS.Tables.Count > 1 ? dsDataTDS.Tables[1] : null;
            rows = dt1.Select(src, "");
            if (rows.Length != 0 || (dt2 != null && dt2.Select(src, "").Length != 0))
            {

                templabel = "TDS";
                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                FontName = "Arial";
                rtfDocument.FontName(ref FontName);
                rtfDocument.Alignment("L");
                rtfDocument.FontBold(ref logi);
                tempData = "(Uploaded by Counter Party)-" + templabel;
                rtfDocument.TypeText(ref tempData);
                rtfDocument.NewParaGraph();

                rtfDocument.NewParaGraph();
                TableAlignment = "C";
                rtfDocument.FontBold(ref fonti);
                TopBorder = LeftBorder = RightBorder = BottomBorder = true;
                // Eight widths for eight header cells, summing to 15000, narrower than the 15900
                // sections. The totals table's 8000 first cell equals 500+2000+5500, spanning
                // S.No., GSTN and Deductor Name, so the sums fall under Amount, IGST, CGST and
                // SGST.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 2000, 5500, 1500, 1500, 1500, 1500, 1000));


                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
                                   ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                                   ref TopBorder, ref BottomBorder, ref LeftBorder,
                                   ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                    ref TableAlignment, ref ColDataAlignment,
                                        ref CellLeftMargin, ref CellRightMargin,
                                          ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "S.No.", "\\B", "\\C", "GSTN", "\\B", "\\C", "Deductor Name", "\\B", "\\C", "Amount", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "action");

                rtfDocument.MoveNextRow();

                datestr = "";
                sNo = 0;

                // The shared accumulators take other meanings here: totalval sums amt_ded,
                // totaltxval sums iamt, totaligst sums camt and tacgst sums samt, while tasgst and
                // tacess stay at zero. The totals row prints them in that order.
                totalval = totaltxval = totaligst = tacgst = tasgst = tacess = 0;
                i = 0;
                // TDS rows need gstin_deductor, deductorName, amt_ded, iamt, camt and samt, and
                // get no date handling.
                for (i = 0; i < rows.Length; i++)
                {

                    sNo += 1;

                    totalval += CDec(rows[i]["amt_ded"].ToString());
                    totaltxval += CDec(rows[i]["iamt"].ToString());
                    totaligst += CDec(rows[i]["camt"].ToString());
                    tacgst += CDec(rows[i]["samt"].ToString());

                    // Each row prints the serial number, deductor GSTIN, deductor name and the
                    // four amounts as raw text. An empty string fills the action column.
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", sNo.ToString(), "\\L", rows[i]["gstin_deductor"].ToString(), "\\L", rows[i]["deductorName"].ToString(), "\\R", rows[i]["amt_ded"].ToString(),
                                       "\\R", rows[i]["iamt"].ToString(), "\\R", rows[i]["camt"].ToString(), "\\R", rows[i]["samt"].ToString(), "");





                    rtfDocument.MoveNextRow();
                }
                // With no second table, an empty array makes the next loop run zero times, so the
                // numbering and totals come only from Tables[0].
                rows = dt2 != null ? dt2.Select(src, "") : new DataRow[0];
                datestr = "";
                i = 0;
                // Rows from the second table continue the serial numbers and the four sums.
                for (i = 0; i < rows.Length; i++)
                {

                    sNo += 1;

                    totalval += CDec(rows[i]["amt_ded"].ToString());
                    totaltxval += CDec(rows[i]["iamt"].ToString());
                    totaligst += CDec(rows[i]["camt"].ToString());
                    tacgst += CDec(rows[i]["samt"].ToString());

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", sNo.ToString(), "\\L", rows[i]["gstin_deductor"].ToString(), "\\L", rows[i]["deductorName"].ToString(), "\\R", rows[i]["amt_ded"].ToString(),
                                       "\\R", rows[i]["iamt"].ToString(), "\\R", rows[i]["camt"].ToString(), "\\R", rows[i]["samt"].ToString(), "");


                    rtfDocument.MoveNextRow();
                }

                rtfDocument.EndTable();
                // Six totals widths summing to 15000: 8000, four of 1500 and one of 1000 under
                // action.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(8000, 1500, 1500, 1500, 1500, 1000));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
                                   ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                                   ref TopBorder, ref BottomBorder, ref LeftBorder,
                                   ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                    ref TableAlignment, ref ColDataAlignment,
                                        ref CellLeftMargin, ref CellRightMargin,
                                          ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // The totals row prints the label, then the amt_ded, iamt, camt and samt sums,
                // then an empty trailing cell. No paragraph breaks follow this section, so an IMPG
                // caption comes straight after the table.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\R", "Total", "\\B", "\\R", totalval.ToString(),
                                           "\\B", "\\R", totaltxval.ToString(), "\\B", "\\R", totaligst.ToString(), "\\R", "\\B", tacgst.ToString(), "");

                rtfDocument.MoveNextRow();

                rtfDocument.EndTable();
            }

            //IMPG
            src = "src='G'";
            // IMPG is the only section that accepts a DataSet with no tables. dt1 and dt2 start
            // null, and each table is read only when the count allows.
            dt1 = null; dt2 = null;
            if (dsDataIMPG.Tables.Count > 0) { dt1 = dsDataIMPG.Tables[0]; rows = dt1.Select(src, ""); }
            if (dsDataIMPG.Tables.Count > 1) dt2 = dsDataIMPG.Tables[1];

            // rows is reassigned only when a first table exists. This count test keeps the TDS
            // rows left over from before from being printed as IMPG.
            if (dsDataIMPG.Tables.Count > 0)
            {
                // IMPG is printed when either table has a G row. Otherwise nothing is written for
                // it and the method goes straight to closing the document.
                if (rows.Length != 0 || (dt2 != null && dt2.Select(src, "").Length != 0))
                {

                    templabel = "IMPG";
                    FontSizeRTF = "9";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    FontName = "Arial";
                    rtfDocument.FontName(ref FontName);
                    rtfDocument.Alignment("L");
                    rtfDocument.FontBold(ref logi);
                    tempData = "(Uploaded by Counter Party)-" + templabel;
                    rtfDocument.TypeText(ref tempData);
                    rtfDocument.NewParaGraph();

                    rtfDocument.NewParaGraph();
                    TableAlignment = "C";
                    rtfDocument.FontBold(ref fonti);
                    TopBorder = LeftBorder = RightBorder = BottomBorder = true;
                    // Eleven widths for eleven headers, summing to 15000. The totals table's 5000
                    // first cell equals 500 plus three cells of 1500, covering S.No. through Port
                    // Code.
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1500, 1500, 1500, 1500, 1500, 1500, 1500, 1500, 1500, 1000));


                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
                                       ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                                       ref TopBorder, ref BottomBorder, ref LeftBorder,
                                       ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                        ref TableAlignment, ref ColDataAlignment,
                                            ref CellLeftMargin, ref CellRightMargin,
                                              ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    FontSizeRTF = "9";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "S.No.",
                                           "\\B", "\\C", "Invoice Number",
                                           "\\B", "\\C", "Invoice Date",
                                           "\\B", "\\C", "Port Code",
                                            "\\B", "\\C", "Value",
                                          "\\B", "\\C", "Shipping Bill Number",
                                           "\\B", "\\C", "Shipping Bill Date",
                                          "\\B", "\\C", "Taxable Value",
                                          "\\B", "\\C", "IGST",
                                          "\\B", "\\C", "Cess",
                                          "\\B", "\\C", "ActionToFile");

                    rtfDocument.MoveNextRow();

                    datestr = "";
                    sNo = 0;
                    // sbDatestr holds each row's shipping bill date and portstr its port code.
                    // portstr is cleared on every pass, so a row without a port code prints blank.
                    string sbDatestr = "";
                    string portstr = "";

                    // All six accumulators are reset, although only three of them are added to in
                    // this section.
                    totalval = totaltxval = totaligst = tacgst = tasgst = tacess = 0;
                    i = 0;
                    for (i = 0; i < rows.Length; i++)
                    {
                        rows[i]["src"].ToString();
                        datestr = rows[i]["idt_str"].ToString();
                        if (datestr.Trim() != "")
                        {
                            datestr = Convert.ToDateTime(datestr).ToString("dd/MM/yyyy");
                        }
                        // The shipping bill date from sbdt_str is handled like the invoice date:
                        // blank stays blank, otherwise it is parsed and printed as dd/MM/yyyy, and
                        // unparseable text throws.
                        sbDatestr = rows[i]["sbdt_str"].ToString();
                        if (sbDatestr.Trim() != "")
                        {
                            sbDatestr = Convert.ToDateTime(sbDatestr).ToString("dd/MM/yyyy");
                        }
                        // Rows whose src, trimmed and upper-cased, is S keep the previous number.
                        // Every row here came through the G filter, so each selected row gets the
                        // next number.
                        if (rows[i]["src"].ToString().ToUpper().Trim() != "S")
                        {
                            sNo += 1;
                        }
                        portstr = "";
                        // The port code is optional and is read from portcd only when Tables[0]
                        // has that column; the second loop tests Tables[0] as well.
                        if (dt1.Columns.Contains("portcd"))
                        {
                            portstr = rows[i]["portcd"].ToString();
                        }

                        // Only val, txval and iamt are summed. The Cess cell prints empty for
                        // every row, and tacgst keeps the zero it was reset to.
                        totalval += CDec(rows[i]["val"].ToString());
                        totaltxval += CDec(rows[i]["txval"].ToString());
                        totaligst += CDec(rows[i]["iamt"].ToString());

                        RTFFunc.PrintInTable11(ref rtfDocument,
                                               "\\C", sNo.ToString(),
                                               "\\L", rows[i]["inum"].ToString(),
                                               "\\L", datestr,
                                               "\\L", portstr,
                                               "\\R", rows[i]["val"].ToString(),
                                               "\\L", rows[i]["sbnum"].ToString(),
                                               "\\L", sbDatestr,
                                               "\\R", rows[i]["txval"].ToString(),
                                               "\\R", rows[i]["iamt"].ToString(),
                                               "\\R", "",
                                               "\\L", rows[i]["ActionToFile"].ToString());


                        rtfDocument.MoveNextRow();
                    }
                    // A missing second table gives an empty array, as in TDS, so only Tables[0]
                    // rows are counted.
                    rows = dt2 != null ? dt2.Select(src, "") : new DataRow[0];
                    datestr = "";
                    portstr = "";
                    sbDatestr = "";
                    i = 0;
                    // Second-table rows continue the numbering and the three sums, and need the
                    // same columns as the first table, apart from portcd.
                    for (i = 0; i < rows.Length; i++)
                    {
                        rows[i]["src"].ToString();
                        datestr = rows[i]["idt_str"].ToString();
                        if (datestr.Trim() != "")
                        {
                            datestr = Convert.ToDateTime(datestr).ToString("dd/MM/yyyy");
                        }
                        sbDatestr = rows[i]["sbdt_str"].ToString();
                        if (sbDatestr.Trim() != "")
                        {
                            sbDatestr = Convert.ToDateTime(sbDatestr).ToString("dd/MM/yyyy");
                        }
                        if (rows[i]["src"].ToString().ToUpper().Trim() != "S")
                        {
                            sNo += 1;
                        }
                        portstr = "";
                        if (dt1.Columns.Contains("portcd"))
                        {
                            portstr = rows[i]["portcd"].ToString();
                        }

                        totalval += CDec(rows[i]["val"].ToString());
                        totaltxval += CDec(rows[i]["txval"].ToString());
                        totaligst += CDec(rows[i]["iamt"].ToString());

                        RTFFunc.PrintInTable11(ref rtfDocument,
                                               "\\C", sNo.ToString(),
                                               "\\L", rows[i]["inum"].ToString(),
                                               "\\L", datestr,
                                               "\\L", portstr,
                                               "\\R", rows[i]["val"].ToString(),
                                               "\\L", rows[i]["sbnum"].ToString(),
                                               "\\L", sbDatestr,
                                               "\\R", rows[i]["txval"].ToString(),
                                               "\\R", rows[i]["iamt"].ToString(),
                                               "\\R", "",
                                               "\\L", rows[i]["ActionToFile"].ToString());


                        rtfDocument.MoveNextRow();
                    }

                    rtfDocument.EndTable();
                    // Eight totals widths summing to 15000: 5000, six of 1500 and one of 1000
                    // under ActionToFile.
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(5000, 1500, 1500, 1500, 1500, 1500, 1500, 1000));
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
                                       ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                                       ref TopBorder, ref BottomBorder, ref LeftBorder,
                                       ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                        ref TableAlignment, ref ColDataAlignment,
                                            ref CellLeftMargin, ref CellRightMargin,
                                              ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\R", "Total",
                                               "\\B", "\\R", totalval.ToString(), "", "",
                                               "\\B", "\\R", totaltxval.ToString(),
                                               "\\B", "\\R", totaligst.ToString(), "\\R", "\\B", tacgst.ToString(), "");
                    rtfDocument.MoveNextRow();

                    rtfDocument.EndTable();
                }
            }
            // CloseRTFweb receives rtfDocument by reference and its result is the method's return
            // value. An exception raised earlier, such as a missing table or column or an
            // unparseable date, leaves the method before this point.
            return comanFunc.CloseRTFweb(ref rtfDocument);



        }
    }
}
