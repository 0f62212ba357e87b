/*
 * Builds a printable GSTR-4 annual return as an RTF document from a DataSet. It writes, in order,
 * a fixed title block, a year box, a taxpayer and turnover table, the inward-supply tables 4A to
 * 4D, the rate-wise table 6, a verification text, a signature block and a closing ruled line.
 * Layout state such as fonts, column arrays, borders and margins lives in static members inherited
 * from Displaycomman, so each section resets most of the members it needs before calling the font
 * methods or mrtf.AddTable. Data comes from three tables: "Info" for the taxpayer and signatory,
 * "AnnualGSTR9" for the preceding-year turnover, and "AnnualGSTR9Details" for line items, which
 * are picked by mst_id and RowSrNo.
 */
using System;
using System.Data;
using RTFDoc;

namespace GstReporting.Displayform
{
    /// <summary>
    /// Holds only the static PrintRTF. The unqualified layout names it assigns and passes by ref,
    /// such as pageorientation, fontsize, fontbold, colwidth and the border flags, are inherited
    /// members. Because a static method uses them, they are static fields shared by every caller.
    /// </summary>
    public class GSTR4X : Displaycomman
    {
        /// <summary>
        /// Writes the whole report into mrtf in one pass, with fyear as the starting year of the
        /// financial year. ds must hold the tables "Info", "AnnualGSTR9" and "AnnualGSTR9Details"
        /// with the columns read below. A missing table makes ds.Tables return null, so Select or
        /// Rows throws; a missing column makes the row indexer throw.
        /// </summary>
        public static void PrintRTF(RTF mrtf, DataSet ds, int fyear)
        {
            string Rtfname, txtstr;
            // Orientation is the only page setting chosen here; the margins, first-page, printer,
            // font and shrink values are passed through from whatever the inherited fields already
            // hold.
            pageorientation = 1;
            Rtfname = "GSTR4X.rtf";
            txtstr = "";
            // Left alignment is in force when the document is started under the name GSTR4X.rtf
            // and its page settings are applied; Alignment("C") then switches to centred text for
            // the title block.
            mrtf.Alignment("L");
            mrtf.Add(ref Rtfname);
            mrtf.PageSettings(ref pageorientation, ref LeftMargin,
                              ref RightMargin, ref TopMargin, ref BotMargin,
                              ref FirstPage, ref col136printer, ref samefontforwhole,
                              ref shirnk);
            mrtf.Alignment("C");
            /*******Fixed Title********/
            mrtf.NewParaGraph();
            // An empty 10 point regular paragraph comes before the form name, separating the title
            // from the top of the page.
            fontsize = "10";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.NewParaGraph();
            // Each title line sets its own size and weight just before TypeText: the form name at
            // 16 point bold and the rule reference at 11 point regular, each followed by a
            // paragraph break.
            txtstr = "FORM GSTR-4";
            fontsize = "16";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref txtstr);
            mrtf.NewParaGraph();
            txtstr = "[See rule 62]";
            fontsize = "11";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref txtstr);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            // The long return title is typed at 16 point, and two paragraph breaks follow it
            // before the body starts.
            fontsize = "16";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);
            txtstr = "Return for financial year of registered person who has opted for Composition levy or availing benefit of notification No. 02/2019- Central Tax (Rate)";
            mrtf.TypeText(ref txtstr);
            mrtf.NewParaGraph();

            mrtf.NewParaGraph();
            /*******Fixed Title********/
            mrtf.Alignment("L");
            // Body text returns to left-aligned 10 point regular before the first table is drawn.
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // The year label joins the start year with the last two digits of the next year. For
            // fyear 2023 this gives "2023" + "-" + "2024".Substring(2, 2) = "2023-24". fyear + 1
            // must have at least four characters, or Substring throws ArgumentOutOfRangeException.
            string yr = (fyear.ToString() + "-" + Convert.ToString(fyear + 1).Substring(2, 2));
            /**Top**/
            BottomBorder = TopBorder = RightBorder = LeftBorder = false;

            // Every colwidth array in this method rises to the same final value of 15500, which
            // keeps the right edge of each table aligned with the others.
            rtfFunc.DefineArray(ref colwidth, 13000, 14000, 15500);
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                          ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                          ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                          ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                          ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment
                          , FontRotateOnMergeRow, ref strShowShadow);
            // PrintInTable takes a mix of formatting codes ("\\L", "\\C", "\\R", "\\B") and cell
            // texts. Counting only the texts, each row supplies one value per column: here an
            // empty cell, "Year" and the formatted year.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "Year", "\\C", yr);

            // A second three-column table, with left and right lines removed on columns 1 to 3,
            // adds an empty row under the year line. One EndTable follows both AddTable calls.
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                          ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                          ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                          ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                          ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment
                          , FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "");
            mrtf.EndTable();
            // Preceding-year turnover is read from the first AnnualGSTR9 row with mst_id 3 and
            // RowSrNo 2. When no row matches, trnvr falls back to "0" instead of the indexer
            // failing.
            DataRow[] drarr = ds.Tables["AnnualGSTR9"].Select("mst_id=3 and RowSrNo=2");
            string trnvr = drarr.Length == 0 ? "0" : drarr[0]["trnovr"].ToString();
            // Only the first Info row is used, both for the taxpayer table and later for the
            // signature block. An empty Info table makes Rows[0] throw IndexOutOfRangeException.
            DataRow drow = ds.Tables["Info"].Rows[0];
            /**Top**/
            BottomBorder = TopBorder = RightBorder = LeftBorder = true;
            // Taxpayer details go in a fully bordered four-column grid of serial number, sub-item
            // letter, label and value. TopLineDisplay is not redefined here, so it keeps the 2 and
            // 3 set for the year box.
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            rtfFunc.DefineArray(ref colwidth, 500, 1000, 8000, 15500);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                          ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                          ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                          ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                          ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment
                          , FontRotateOnMergeRow, ref strShowShadow);
            // Row 1 places the GSTIN directly in the value column and leaves the letter and label
            // cells empty.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "1.", "", "", "\\L", drow["GSTIN"].ToString());
            rtfFunc.PrintInTable(ref mrtf, "\\C", "2.", "\\C", "(a)", "\\L", "Legal name of the registered person", drow["LegalName"].ToString());
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\C", "(b)", "\\L", "Trade name", drow["TradeName"].ToString());
            // Only the turnover value is right-aligned and passed through numbercomma. The other
            // values are printed as the DataRow's ToString gives them, so FilDate appears in
            // whatever string form the column holds.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "3", "\\C", "(a)", "\\L", "Aggregate turnover in the preceding Financial Year", "\\R", numbercomma(trnvr));
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\C", "(b)", "\\L", "ARN", drow["AckNo"].ToString());
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\C", "(c)", "\\L", "Date of ARN", drow["FilDate"].ToString());
            mrtf.EndTable();

            // Sno is the serial number printed in the first column of each line-item table. It is
            // reset to 1 before every table, so numbering restarts in each section.
            int Sno = 1;
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The currency note is written as two raw pieces on one line: the sentence, then the
            // symbol returned by clspcommon.GetRupeeSign, with no paragraph break between them.
            string txt4 = "Note: All amounts displayed in the tables are in ";
            mrtf.WriteRawText(txt4);
            txt4 = clspcommon.GetRupeeSign();
            mrtf.WriteRawText(txt4);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // Each section heading is a single borderless table, 15500 wide, with one bold text
            // cell at 11 point. The line-item table that follows drops to 9 point regular.
            TopBorder = RightBorder = BottomBorder = LeftBorder = false;
            rtfFunc.DefineArray(ref colwidth, 15500);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                          ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                          ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                          ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                          ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment
                          , FontRotateOnMergeRow, ref strShowShadow);
            // The "\\B" code before the heading text makes the one cell bold.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "4A - Inward supplies received from a registered supplier (other than supplies attracting reverse charge)");
            mrtf.EndTable();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            /**Top**/
            BottomBorder = TopBorder = RightBorder = LeftBorder = true;
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            // Table 4A has nine bordered columns: serial, ctin, posname, rate, taxable value and
            // the four tax amounts. The nine TopLineDisplay entries match the nine columns.
            rtfFunc.DefineArray(ref colwidth, 500, 2500, 5000, 6000, 8000, 10000, 12000, 14000, 15500);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                          ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                          ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                          ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                          ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment
                          , FontRotateOnMergeRow, ref strShowShadow);
            // Header labels run in the same order as the data cells below; the header row itself
            // gets no serial number.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "Sr.No.", "\\C", "\\B", "GSTIN", "POS", "Tax Rate", "\\C", "\\B", "Taxable value", "\\L", "\\B", "Integrated Tax", "\\B", "Central Tax", "\\B", "State/UT Tax", "\\B", "Cess");
            // 4A lines are the AnnualGSTR9Details rows with mst_id 4 and RowSrNo 1. 4B, 4C and 4D
            // use RowSrNo 2, 3 and 4, and table 6 uses mst_id 6 with RowSrNo 1. When no rows
            // match, the table prints only its header.
            DataRow[] dr4 = ds.Tables["AnnualGSTR9Details"].Select("mst_id=4 and RowSrNo=1");
            Sno = 1;
            foreach (DataRow row in dr4)
            {
                // The serial, ctin and posname cells are centred. From "\\R" onward, every numeric
                // field, including the rate, passes through numbercomma and is right-aligned.
                rtfFunc.PrintInTable(ref mrtf,
                                        "\\C", Sno.ToString(),
                                        row["ctin"].ToString(),
                                        row["posname"].ToString(),
                                        "\\R", numbercomma(row["rt"].ToString()), numbercomma(row["txval"].ToString()), numbercomma(row["iamt"].ToString()), numbercomma(row["camt"].ToString()), numbercomma(row["samt"].ToString()), numbercomma(row["csamt"].ToString())
                            );
                Sno = Sno + 1;
            }
            // EndTable closes the 4A grid. Two paragraph breaks then separate it from the next
            // heading, which restores 11 point.
            mrtf.EndTable();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            TopBorder = RightBorder = BottomBorder = LeftBorder = false;
            rtfFunc.DefineArray(ref colwidth, 15500);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                          ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                          ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                          ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                          ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment
                          , FontRotateOnMergeRow, ref strShowShadow);
            // 4B repeats 4A's column widths and fields; only the RowSrNo filter differs.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "4B - Inward supplies received from a registered supplier (supplies attracting reverse charge)");
            mrtf.EndTable();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            /**Top**/
            BottomBorder = TopBorder = RightBorder = LeftBorder = true;
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            rtfFunc.DefineArray(ref colwidth, 500, 2500, 5000, 6000, 8000, 10000, 12000, 14000, 15500);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                          ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                          ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                          ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                          ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment
                          , FontRotateOnMergeRow, ref strShowShadow);
            // Unlike 4A's header, this one places a centring code before the GSTIN, POS and Tax
            // Rate labels as well.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "Sr.No.", "\\C", "\\B", "GSTIN", "\\C", "\\B", "POS", "\\C", "\\B", "Tax Rate", "\\C", "\\B", "Taxable value", "\\L", "\\B", "Integrated Tax", "\\B", "Central Tax", "\\B", "State/UT Tax", "\\B", "Cess");
            DataRow[] dr5 = ds.Tables["AnnualGSTR9Details"].Select("mst_id=4 and RowSrNo=2");
            Sno = 1;
            foreach (DataRow row in dr5)
            {
                rtfFunc.PrintInTable(ref mrtf,
                                        "\\C", Sno.ToString(),
                                        row["ctin"].ToString(),
                                        row["posname"].ToString(),
                                        "\\R", numbercomma(row["rt"].ToString()), numbercomma(row["txval"].ToString()), numbercomma(row["iamt"].ToString()), numbercomma(row["camt"].ToString()), numbercomma(row["samt"].ToString()), numbercomma(row["csamt"].ToString())
                            );
                Sno = Sno + 1;
            }
            mrtf.EndTable();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            TopBorder = RightBorder = BottomBorder = LeftBorder = false;
            rtfFunc.DefineArray(ref colwidth, 15500);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                          ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                          ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                          ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                          ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment
                          , FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "4C - Inward supplies received from an unregistered supplier");
            mrtf.EndTable();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            /**Top**/
            BottomBorder = TopBorder = RightBorder = LeftBorder = true;
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            // 4C widens to ten columns, replacing the supplier GSTIN with the rchrg value and the
            // supplier pan.
            rtfFunc.DefineArray(ref colwidth, 500, 2000, 3500, 6000, 7000, 9500, 11000, 12500, 14000, 15500);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                          ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                          ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                          ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                          ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment
                          , FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "Sr.No.", "\\C", "\\B", "Rev.Chrg", "\\C", "\\B", "PAN", "\\C", "\\B", "POS", "\\C", "\\B", "Tax Rate", "\\C", "\\B", "Taxable value", "\\C", "\\B", "Integrated Tax", "\\B", "Central Tax", "\\B", "State/UT Tax", "\\B", "Cess");
            DataRow[] dr6 = ds.Tables["AnnualGSTR9Details"].Select("mst_id=4 and RowSrNo=3");
            Sno = 1;
            foreach (DataRow row in dr6)
            {
                // Cell order must follow the ten header labels: Sno, rchrg, pan and posname, then
                // the six numeric fields. A mismatch shifts values under the wrong headings.
                rtfFunc.PrintInTable(ref mrtf,
                                        "\\C", Sno.ToString(),
                                        row["rchrg"].ToString(),
                                        row["pan"].ToString(),
                                        row["posname"].ToString(),
                                        "\\R", numbercomma(row["rt"].ToString()), numbercomma(row["txval"].ToString()), numbercomma(row["iamt"].ToString()), numbercomma(row["camt"].ToString()), numbercomma(row["samt"].ToString()), numbercomma(row["csamt"].ToString())
                            );
                Sno = Sno + 1;
            }
            mrtf.EndTable();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            TopBorder = RightBorder = BottomBorder = LeftBorder = false;
            rtfFunc.DefineArray(ref colwidth, 15500);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                          ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                          ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                          ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                          ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment
                          , FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "4D - Import of service");
            mrtf.EndTable();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            /**Top**/
            BottomBorder = TopBorder = RightBorder = LeftBorder = true;
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            // 4D has five columns and carries integrated tax only, so its rows read no camt, samt
            // or csamt fields.
            rtfFunc.DefineArray(ref colwidth, 500, 4000, 7000, 11000, 15500);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                          ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                          ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                          ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                          ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment
                          , FontRotateOnMergeRow, ref strShowShadow);
            // Every header label in this table is centred and bold.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "Sr.No.", "\\C", "\\B", "POS", "\\C", "\\B", "Tax Rate", "\\C", "\\B", "Taxable value", "\\C", "\\B", "Integrated Tax");
            DataRow[] dr7 = ds.Tables["AnnualGSTR9Details"].Select("mst_id=4 and RowSrNo=4");
            Sno = 1;
            foreach (DataRow row in dr7)
            {
                rtfFunc.PrintInTable(ref mrtf,
                                        "\\C", Sno.ToString(),
                                        row["posname"].ToString(),
                                        "\\R", numbercomma(row["rt"].ToString()), numbercomma(row["txval"].ToString()), numbercomma(row["iamt"].ToString())
                            );
                Sno = Sno + 1;
            }
            mrtf.EndTable();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            TopBorder = RightBorder = BottomBorder = LeftBorder = false;
            rtfFunc.DefineArray(ref colwidth, 15500);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                          ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                          ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                          ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                          ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment
                          , FontRotateOnMergeRow, ref strShowShadow);
            // Table 6 uses the same one-cell heading layout as the 4A to 4D headings.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "6. Tax rate wise details of outward supplies / inward supplies attracting reverse charge during the year (Net of advances, credit and debit notes and any other adjustment due to amendments etc.)");
            mrtf.EndTable();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            /**Top**/
            BottomBorder = TopBorder = RightBorder = LeftBorder = true;
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            // Table 6 drops the supplier and place columns, leaving seven: serial, rate, taxable
            // value and the four tax amounts.
            rtfFunc.DefineArray(ref colwidth, 500, 2000, 7000, 10000, 12000, 14000, 15500);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                          ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                          ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                          ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                          ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment
                          , FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "Sr.No.", "\\C", "\\B", "Tax Rate", "\\C", "\\B", "Taxable value", "\\L", "\\B", "Integrated Tax", "\\B", "Central Tax", "\\B", "State/UT Tax", "\\B", "Cess");
            DataRow[] dr8 = ds.Tables["AnnualGSTR9Details"].Select("mst_id=6 and RowSrNo=1");
            Sno = 1;
            foreach (DataRow row in dr8)
            {
                // Only the rt, txval, iamt, camt, samt and csamt fields are read for these rows.
                rtfFunc.PrintInTable(ref mrtf,
                                        "\\C", Sno.ToString(),
                                        "\\R", numbercomma(row["rt"].ToString()), numbercomma(row["txval"].ToString()), numbercomma(row["iamt"].ToString()), numbercomma(row["camt"].ToString()), numbercomma(row["samt"].ToString()), numbercomma(row["csamt"].ToString())
                            );
                Sno = Sno + 1;
            }
            mrtf.EndTable();
            // Four empty paragraphs separate the last table from the verification text.
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontsize = "12";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            mrtf.Alignment("L");
            // The verification heading is set at 12 point bold and left-aligned, and the
            // declaration below it drops to 9 point regular.
            txtstr = "5.Verification";
            mrtf.TypeText(ref txtstr);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            txtstr = "I hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my knowledge and belief and nothing has been concealed therefrom.";
            mrtf.TypeText(ref txtstr);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            // The signature block is a four-column table with outer borders off, side lines
            // removed on all four columns and TopLineDisplay cleared, so no grid is drawn around
            // the signatory details.
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 1000, 7500, 11000, 15500);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3, 4);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3, 4);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                          ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                          ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                          ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                          ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment
                          , FontRotateOnMergeRow, ref strShowShadow);


            // Signatory name, designation, place and date come from the same first Info row as the
            // taxpayer details, and are printed as stored strings.
            string authsigature, authdesig, place, date;
            authsigature = drow["AuthSignatury"].ToString();
            authdesig = drow["AuthDesig"].ToString();
            place = drow["ReturnPlace"].ToString();
            date = drow["ReturnDate"].ToString();

            // Rows alternate between a bold label line and a value line. The right column carries
            // Signature, Name of Authorized Signatory and Designation /Status, each followed by
            // its value, while Place and Date sit with their values in the first two columns of
            // the label rows.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "", "", "", "\\R", "\\B", "Signature");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "\\R", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "Place:", place, "", "\\R", "\\B", "Name of Authorized Signatory");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "", "\\R", authsigature);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "Date:", date, "", "\\R", "\\B", "Designation /Status");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\L", "", "", "\\R", authdesig);

            mrtf.EndTable();

            mrtf.NewParaGraph();

            // The closing table has only the bottom border enabled. After the second DefineArray
            // call, colwidth holds a single 15500 column, and TopLineDisplay keeps the 0 set for
            // the signature block.
            TopBorder = RightBorder = LeftBorder = false;
            BottomBorder = true;
            rtfFunc.DefineArray(ref colwidth, 500, 15500);
            rtfFunc.DefineArray(ref LeftLineRemove, 1);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            rtfFunc.DefineArray(ref colwidth, 15500);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                          ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                          ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                          ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                          ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment
                          , FontRotateOnMergeRow, ref strShowShadow);
            // Its one cell prints the fixed text shown, left-aligned. EndTable then closes this
            // last table, and nothing more is written to mrtf.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "BrineVik: ");
            mrtf.EndTable();
        }
    }
}
