/*
 * Builds FORM GSTR-9A, the annual return for a composition taxpayer, as an RTF document written to
 * filepath, using the two tables of the DataSet passed in. Table 0 supplies the GSTIN and names.
 * Table 1 supplies the period, turnover and every amount row, looked up by mst_id or pdesc, and
 * only the first matching row is used. print_GSTR9A runs strictly top to bottom: it sets the page
 * and font, then for each part of the form it opens a table, prints rows, advances rows and ends
 * the table. Layout is carried in instance members (column widths, merge arrays, line-remove
 * arrays, border flags, margins, font size) that every AddTable call reads, so each table takes on
 * whatever was last assigned, and those values stay on the instance after the method returns. Rows
 * of parts 6, 7, 8 and 9 come from the print_GSTR9A_Point6, Point7 and Point9 helpers, and the
 * closed document is returned through comanFunc.CloseRTFweb.
 */
using System;
using RTFDoc;
using System.Data;
using System.IO;

namespace GstReporting {
    public partial class GstPrinter {
        /// <summary>
        /// Produces the whole form in one pass and returns the result of CloseRTFweb on the built
        /// document. ds must hold at least two tables, because both ds.Tables[0] and ds.Tables[1]
        /// are indexed with no check, and an index past the end throws before anything is written.
        /// AssYear is the first year of the financial year printed in row 1. Figures missing from
        /// the detail table do not stop the report; those cells are left blank.
        /// </summary>
        public string print_GSTR9A(string filepath, DataSet ds, int AssYear, string extrapara, string codeno) {
            clspcommon common = new clspcommon();
            DataTable profileTable = ds.Tables[0];
            DataTable detailTable = ds.Tables[1];
            // Kept in a local because FontBold takes its argument by ref; it is used once, for the
            // amount note above Part II.
            bool bold = true;
            // Reused for every DataTable.Select result below; each lookup overwrites it, so it
            // only ever holds the rows of the latest query.
            DataRow[] rows = null;
            // Any existing file at filepath is removed before the new document is attached to that
            // path. If the file cannot be deleted, for example because it is open elsewhere,
            // File.Delete throws and no document is started.
            if (File.Exists(filepath))
                File.Delete(filepath);
            // The document lives in the instance field rtfDocument, not a local. Every later write
            // in this method and the final CloseRTFweb call go through that field, so calls on one
            // GstPrinter must not overlap.
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);
            // Margins are kept as strings because PageSettings takes them by ref as strings.
            // FirstPage, col136printer, samefontforwhole and shirnk are not set here and go in
            // with whatever values the instance already holds.
            this.LeftMargin = "0.6";
            this.RightMargin = "0.6";
            this.TopMargin = "0.4";
            this.BotMargin = "0.4";
            this.pageorientation = 0;
            rtfDocument.PageSettings(ref this.pageorientation, ref this.LeftMargin, ref this.RightMargin, ref this.TopMargin, ref this.BotMargin, ref this.FirstPage, ref this.col136printer, ref this.samefontforwhole, ref this.shirnk);
            // Size 10 applies to the three title lines; the body drops to 9 further down, and the
            // verification block goes back to 10.
            this.FontSizeRTF = "10";
            rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            // Centres the title block; the alignment is set before the first table is opened.
            rtfDocument.Alignment("C");
            // A single column 10800 wide. Every multi-column table that follows also adds up to
            // 10800 (e.g. 800 + 4000 + 6000 in Part I), so all grids share the same outer edges as
            // this full-width block.
            RTFFunc.DefineArray(ref this.Colwidth, new object[1] {
                10800
            });
            // The title block has no borders. All four flags are assigned together because
            // AddTable reads each one separately.
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = false;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // PrintInTable11 takes a flat list in which format tokens come before each cell's
            // text. Here "\\B" and "\\C" come before the single text, giving one bold, centred
            // cell in the one-column table. Across the method, the number of text values per call
            // matches the column count of the open table.
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "FORM GSTR-9A");
            // Each printed row is followed by MoveNextRow, so the next PrintInTable11 writes a new
            // row instead of the same one.
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\C", "(See rule 80)");
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\C", "Annual Return (For Composition Taxpayer)");
            rtfDocument.MoveNextRow();
            // From here to the verification block, all tables print at size 9.
            this.FontSizeRTF = "9";
            rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
            // Two columns: an 800-wide serial column and a 10000-wide description column. The 800
            // first column is repeated in every body table, so part and row numbers stay in one
            // vertical line down the page.
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 10000));
            // Borders are switched on for all body tables and stay on until the verification block
            // turns them off.
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = true;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // Part headings use two bold, centred cells: the part label in the narrow column and
            // its title in the wide one.
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "Pt. I", "\\B", "\\C", "Basic Details");
            rtfDocument.MoveNextRow();
            // Ended straight after its one row so the three-column Basic Details table can start
            // with its own widths.
            rtfDocument.EndTable();
            // Built from AssYear alone, e.g. AssYear 2019 gives "2019-2020". No range check is
            // made on AssYear.
            string financialYear = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 4000, 6000));
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\C", "1", "\\L", "Financial Year", "\\B", "\\L", financialYear);
            rtfDocument.MoveNextRow();
            string blank = "";
            string gstin;
            string legalName;
            // The chained assignment starts all three values as empty strings, so rows 2, 3A and
            // 3B still print, with blank values, when the profile table has no rows.
            string tradeName = legalName = gstin = blank;
            // Only the first profile row is read. A DBNull field turns into an empty string
            // through ToString, so null values also print blank.
            if (profileTable.Rows.Count > 0) {
                gstin = profileTable.Rows[0]["GSTIN"].ToString();
                legalName = profileTable.Rows[0]["LegalNamePAN"].ToString();
                tradeName = profileTable.Rows[0]["TradeName"].ToString();
            }
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\C", "2", "\\L", "GSTIN", "\\B", "\\L", gstin);
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\C", "3A", "\\L", "Legal Name", "\\B", "\\L", legalName);
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\C", "3B", "\\L", "Trade Name (if any)", "\\B", "\\L", tradeName);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Same widths as the table just ended; rows 4 and 5 go in a separate table with
            // identical columns, so the grid continues unbroken.
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 4000, 6000));
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            string empty = "";
            string dateFrom;
            string dateTo;
            // Like the profile values, the period dates and the turnover text start empty so their
            // rows can always print.
            string turnoverText = dateTo = dateFrom = empty;
            // Holds the parsed turnover; it stays 0 when no mst_id 5 row exists, but then it is
            // never formatted.
            decimal turnover = 0M;
            // The filter compares mst_id as a number, with no quotes, unlike the later pdesc
            // filters. Only rows[0] is used, so any duplicate rows for the same id are ignored.
            rows = detailTable.Select("mst_id=4", "");
            if (rows.Length != 0) {
                dateFrom = rows[0]["datefrom"].ToString();
                dateTo = rows[0]["dateto"].ToString();
            }
            // The stored values are inserted exactly as ToString renders them, with no date
            // formatting applied here. With no mst_id 4 row the cell reads "From  To " with both
            // values empty.
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\C", "4", "\\L", "Period of composition scheme during the year", "\\B", "\\L", ("From " + dateFrom + " To " + dateTo));
            rtfDocument.MoveNextRow();
            // With no mst_id 5 row, turnoverText stays empty, so row 5 shows a blank cell rather
            // than a formatted zero.
            rows = detailTable.Select("mst_id=5", "");
            if (rows.Length != 0) {
                // The field goes through ToString and then CDec, and the resulting decimal is
                // handed to FormatAmount for display.
                turnover = CDec(rows[0]["trnovr"].ToString());
                turnoverText = common.FormatAmount(turnover, true, "");
            }
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\C", "5", "\\L", "Aggregate Turnover of Previous Financial Year", "\\B", "\\L", turnoverText);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // A full-width bordered single cell that carries the amount note printed above Part
            // II.
            RTFFunc.DefineArray(ref this.Colwidth, new object[1] {
                10800
            });
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = true;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // Bold is switched on before the note text so the whole note is written bold.
            rtfDocument.FontBold(ref bold);
            // Right alignment places the note against the right edge of the full-width cell.
            rtfDocument.Alignment("R");
            string amountPrefix = "(Amount in ";
            // The note is built from three pieces written in order into the same cell: the raw
            // prefix, the string returned by clspcommon.GetRupeeSign, and the suffix through
            // TypeTableText. Changing the order changes the printed sentence.
            rtfDocument.WriteRawText(amountPrefix);
            string rupeeSign = clspcommon.GetRupeeSign();
            rtfDocument.WriteRawText(rupeeSign);
            string amountSuffix = " in all tables)";
            rtfDocument.TypeTableText(ref amountSuffix);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Part and section heading tables set MergeCols1 and MergeCols2 to {1} with MergeRowNo
            // 1 before AddTable. These members are shared, so they keep these values until the
            // next reset.
            RTFFunc.DefineArray(ref this.MergeCols1, new object[1] {
                1
            });
            RTFFunc.DefineArray(ref this.MergeCols2, new object[1] {
                1
            });
            this.MergeRowNo = 1;
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 10000));
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = true;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "Pt. II", "\\B", "\\C", "Details of outward and inward supplies made during the financial year");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // MergeRowNo is raised to 2 for the two column-header rows. Both rows repeat "Pt. II"
            // in the first column, so that cell holds the same text whichever row is shown.
            this.MergeRowNo = 2;
            // Eight columns (800 + 2300 + 1500 + 1500 + 1500 + 1200 + 1000 + 1000 = 10800) for the
            // serial number, description, turnover, rate and the four tax heads.
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 2300, 1500, 1500, 1500, 1200, 1000, 1000));
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "Pt. II", "\\C", "Description", "\\C", "Turnover", "\\C", "Rate of Tax", "\\C", "Central Tax", "\\C", "State Tax / UT Tax", "\\C", "Integrated Tax", "\\C", "Cess");
            rtfDocument.MoveNextRow();
            // The second header row numbers the columns 1 to 7 after the part label, in the same
            // order as the captions above.
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "Pt. II", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6", "\\C", "7");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // The merge arrays go back to {0} and MergeRowNo to 0 before the section 6 heading and
            // rows, so the header's merge settings do not carry into them.
            RTFFunc.DefineArray(ref this.MergeCols1, new object[1] {
                0
            });
            RTFFunc.DefineArray(ref this.MergeCols2, new object[1] {
                0
            });
            this.MergeRowNo = 0;
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 10000));
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = true;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "6", "\\B", "\\C", "Details of Outward supplies made during the financial year");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // The same eight widths as the Part II header, so the 6A to 6C rows fall under the
            // Turnover, Rate and tax columns printed above.
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 2300, 1500, 1500, 1500, 1200, 1000, 1000));
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // Each helper call gets the detail table, the row code, the letter for the first cell
            // and the caption. No MoveNextRow is issued between these calls here, so moving to the
            // next row is left to the helper. The rows come out in the order of the calls.
            this.print_GSTR9A_Point6(detailTable, "6A", "A", "Taxable");
            this.print_GSTR9A_Point6(detailTable, "6B", "B", "Exempted, Nil-rated");
            this.print_GSTR9A_Point6(detailTable, "6C", "C", "Total");
            rtfDocument.EndTable();
            // The section 7 heading uses the same {1}/1 merge setup as the Part II heading.
            RTFFunc.DefineArray(ref this.MergeCols1, new object[1] {
                1
            });
            RTFFunc.DefineArray(ref this.MergeCols2, new object[1] {
                1
            });
            this.MergeRowNo = 1;
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 10000));
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = true;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "7", "\\B", "\\C", "Details of inward supplies on which tax is payable on reverse charge basis (net of debit/credit notes) for the financial year");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Two header rows again, now with seven columns (800 + 3400 + 1500 + 1500 + 1200 +
            // 1200 + 1200 = 10800); there is no Rate of Tax column here, and the freed width goes
            // to Description.
            this.MergeRowNo = 2;
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 3400, 1500, 1500, 1200, 1200, 1200));
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "7", "\\C", "Description", "\\C", "Taxable Value", "\\C", "Central Tax", "\\C", "State Tax / UT Tax", "\\C", "Integrated Tax", "\\C", "Cess");
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "7", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Reset to {0}/0 so the 7A to 7D data rows are printed without the header merge
            // settings.
            RTFFunc.DefineArray(ref this.MergeCols1, new object[1] {
                0
            });
            RTFFunc.DefineArray(ref this.MergeCols2, new object[1] {
                0
            });
            this.MergeRowNo = 0;
            // Re-declares the same seven widths as the section 7 header, so the data rows line up
            // under it.
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 3400, 1500, 1500, 1200, 1200, 1200));
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // Rows A to D use print_GSTR9A_Point7 with the codes 7A to 7D; 7D is printed last,
            // after the three rows its caption refers to.
            this.print_GSTR9A_Point7(detailTable, "7A", "A", "Inward supplies liable to reverse charge received from registered persons");
            this.print_GSTR9A_Point7(detailTable, "7B", "B", "Inward supplies liable to reverse charge received from unregistered persons");
            this.print_GSTR9A_Point7(detailTable, "7C", "C", "Import of services");
            this.print_GSTR9A_Point7(detailTable, "7D", "D", "Net Tax Payable on (A), (B) and (C) above");
            rtfDocument.EndTable();
            // The section 8 heading is added with the merge state left at {0}/0 from the section 7
            // rows; no heading merge is set here.
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 10000));
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = true;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "8", "\\B", "\\C", "Details of other inward supplies for the financial year");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Section 8 has no column-header rows of its own. It uses section 7's seven-column
            // widths, so 8A and 8B appear under the section 7 column captions printed above.
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 3400, 1500, 1500, 1200, 1200, 1200));
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // print_GSTR9A_Point7 is reused for section 8 with the codes 8A and 8B, so these rows
            // take the same shape as the section 7 rows.
            this.print_GSTR9A_Point7(detailTable, "8A", "A", "Inward supplies from registered persons (other than 7A above)");
            this.print_GSTR9A_Point7(detailTable, "8B", "B", "Import of Goods");
            rtfDocument.EndTable();
            // Reset to {0}/0 before the Part III heading, which is a single row.
            RTFFunc.DefineArray(ref this.MergeCols1, new object[1] {
                0
            });
            RTFFunc.DefineArray(ref this.MergeCols2, new object[1] {
                0
            });
            this.MergeRowNo = 0;
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 10000));
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = true;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "Pt. III", "\\B", "\\C", "Details of tax paid as declared in returns filed during the financial year");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Section 9 uses the heading merge setup, and its column captions go into this one-row
            // table.
            RTFFunc.DefineArray(ref this.MergeCols1, new object[1] {
                1
            });
            RTFFunc.DefineArray(ref this.MergeCols2, new object[1] {
                1
            });
            this.MergeRowNo = 1;
            // Nine columns (800 + 1600 + seven × 1200 = 10800) for description, CGST, SGST, IGST,
            // CESS, Interest, Fees and Penalty.
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 1600, 1200, 1200, 1200, 1200, 1200, 1200, 1200));
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "9", "\\C", "Description", "\\C", "CGST", "\\C", "SGST", "\\C", "IGST", "\\C", "CESS", "\\C", "Interest", "\\C", "Fees", "\\C", "Penalty");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // MergeRowNo becomes 2 for the next table. No DefineArray comes before this AddTable,
            // so it reuses the nine widths declared just above and lines up with the caption row.
            this.MergeRowNo = 2;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // The column-number row opens this table; the Payable and Paid rows follow in the same
            // table without ending it.
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "9", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6", "\\C", "7", "\\C", "8");
            rtfDocument.MoveNextRow();
            // print_GSTR9A_Point9 gets "9" as its second argument for both rows, where the other
            // helpers get a letter. The row code 9A or 9B and the caption tell the two rows apart.
            this.print_GSTR9A_Point9(detailTable, "9A", "9", "Payable");
            this.print_GSTR9A_Point9(detailTable, "9B", "9", "Paid");
            rtfDocument.EndTable();
            // The Part IV heading again uses the {1}/1 merge setup.
            RTFFunc.DefineArray(ref this.MergeCols1, new object[1] {
                1
            });
            RTFFunc.DefineArray(ref this.MergeCols2, new object[1] {
                1
            });
            this.MergeRowNo = 1;
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 10000));
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = true;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "Pt. IV", "\\B", "\\C", "Particulars of the transactions for the previous FY declared in returns of April to September of current FY or upto date of filing of annual return of previous FY whichever is earlier");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Two header rows for Part IV on seven columns, with Turnover in place of Taxable
            // Value and no Rate of Tax.
            this.MergeRowNo = 2;
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 3400, 1500, 1500, 1200, 1200, 1200));
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "Pt. IV", "\\C", "Description", "\\C", "Turnover", "\\C", "Central Tax", "\\C", "State Tax / UT Tax", "\\C", "Integrated Tax", "\\C", "Cess");
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "Pt. IV", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Reset to {0}/0 for rows 10 to 13. The AddTable after it reuses the widths declared
            // for the Part IV header, since Colwidth is not reassigned in between.
            RTFFunc.DefineArray(ref this.MergeCols1, new object[1] {
                0
            });
            RTFFunc.DefineArray(ref this.MergeCols2, new object[1] {
                0
            });
            this.MergeRowNo = 0;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // The filter quotes the value, so pdesc is compared as text. When a row is found,
            // trnovr, camt, samt, iamt and csamt fill the Turnover, Central, State/UT, Integrated
            // and Cess columns, each passed through CDec and FormatAmount. When none is found,
            // five empty cells are printed, so the row still has the table's seven cells.
            rows = detailTable.Select("pdesc='10'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "10", "\\C", "Supplies / tax (outward) declared through Amendments (+) (net of debit notes)", "\\R", common.FormatAmount(CDec(rows[0]["trnovr"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["iamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["csamt"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "10", "\\C", "Supplies / tax (outward) declared through Amendments (+) (net of debit notes)", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
            // Runs after either branch, so every row of rows 10 to 13 takes one table row whether
            // or not data was found.
            rtfDocument.MoveNextRow();
            // Row 11 follows the same found/blank pattern and the same five amount fields as row
            // 10.
            rows = detailTable.Select("pdesc='11'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "11", "\\C", "Inward supplies liable to reverse charge declared through Amendments (+) (net of debit notes)", "\\R", common.FormatAmount(CDec(rows[0]["trnovr"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["iamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["csamt"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "11", "\\C", "Inward supplies liable to reverse charge declared through Amendments (+) (net of debit notes)", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            // Row 12 follows the same pattern with the code '12'.
            rows = detailTable.Select("pdesc='12'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "12", "\\C", "Supplies / tax (outward) reduced through Amendments (-) (net of credit notes)", "\\R", common.FormatAmount(CDec(rows[0]["trnovr"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["iamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["csamt"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "12", "\\C", "Supplies / tax (outward) reduced through Amendments (-) (net of credit notes)", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            // Row 13 follows the same pattern with the code '13'; the table ends after it.
            rows = detailTable.Select("pdesc='13'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "13", "\\C", "Inward supplies liable to reverse charge reduced through Amendments (-) (net of credit notes)", "\\R", common.FormatAmount(CDec(rows[0]["trnovr"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["iamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["csamt"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "13", "\\C", "Inward supplies liable to reverse charge reduced through Amendments (-) (net of credit notes)", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // The section 14 heading uses the {1}/1 merge setup.
            RTFFunc.DefineArray(ref this.MergeCols1, new object[1] {
                1
            });
            RTFFunc.DefineArray(ref this.MergeCols2, new object[1] {
                1
            });
            this.MergeRowNo = 1;
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 10000));
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = true;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "14", "\\B", "\\C", "Differential tax paid on account of declaration made in 10, 11, 12 & 13 above");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Seven columns for section 14; the captions, the number row and the two data rows all
            // go into this one table, with merge row 2 still in effect.
            this.MergeRowNo = 2;
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 3400, 1500, 1500, 1200, 1200, 1200));
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = true;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "14", "\\C", "Description", "\\C", "CGST", "\\C", "SGST", "\\C", "IGST", "\\C", "CESS", "\\C", "Interest");
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "14", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6");
            rtfDocument.MoveNextRow();
            // 14A fills CGST, SGST, IGST, CESS and Interest from camt, samt, iamt, csamt and
            // interest. There is no turnover cell here, unlike rows 10 to 13. Both data rows
            // repeat "14" in the first column, and the caption tells them apart.
            rows = detailTable.Select("pdesc='14A'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "14", "\\C", "Payable", "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["iamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["csamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["interest"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "14", "\\C", "Payable", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            // 14B has the same five fields, captioned Paid; a missing row gives five blank cells.
            rows = detailTable.Select("pdesc='14B'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "14", "\\C", "Paid", "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["iamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["csamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["interest"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "14", "\\C", "Paid", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // The merge state is cleared before the single-row Part V heading.
            RTFFunc.DefineArray(ref this.MergeCols1, new object[1] {
                0
            });
            RTFFunc.DefineArray(ref this.MergeCols2, new object[1] {
                0
            });
            this.MergeRowNo = 0;
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 10000));
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = true;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "Pt. V", "\\B", "\\C", "Other Information");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // The section 15 heading uses the {1}/1 merge setup.
            RTFFunc.DefineArray(ref this.MergeCols1, new object[1] {
                1
            });
            RTFFunc.DefineArray(ref this.MergeCols2, new object[1] {
                1
            });
            this.MergeRowNo = 1;
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 10000));
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = true;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "15", "\\B", "\\C", "Particulars of Demands and Refunds");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Nine columns (800 + 2300 + 1200 + 1100 + 1200 + 1100 + 1100 + 1000 + 1000 = 10800)
            // for description, four tax heads, interest, penalty and late fee.
            this.MergeRowNo = 2;
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 2300, 1200, 1100, 1200, 1100, 1100, 1000, 1000));
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "15", "\\C", "Description", "\\C", "Central Tax", "\\C", "State Tax / UT Tax", "\\C", "Integrated Tax", "\\C", "Cess", "\\C", "Interest", "\\C", "Penalty", "\\C", "Late Fee / Others");
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "15", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6", "\\C", "7", "\\C", "8");
            rtfDocument.MoveNextRow();
            // Reset to {0}/0 so rows A to G are printed without header merging. The following
            // AddTable reuses the nine section 15 widths.
            rtfDocument.EndTable();
            RTFFunc.DefineArray(ref this.MergeCols1, new object[1] {
                0
            });
            RTFFunc.DefineArray(ref this.MergeCols2, new object[1] {
                0
            });
            this.MergeRowNo = 0;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // Each of rows A to G reads seven amounts: camt, samt, iamt, csamt, interest, penalty
            // and latefees, in column order. A missing code prints seven blank cells, so every row
            // keeps nine cells.
            rows = detailTable.Select("pdesc='15A'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "A", "\\C", "Total Refund claimed", "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["iamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["csamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["interest"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["penalty"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["latefees"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "A", "\\C", "Total Refund claimed", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            // Row B uses the code 15B and the same seven fields.
            rows = detailTable.Select("pdesc='15B'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "B", "\\C", "Total Refund sanctioned", "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["iamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["csamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["interest"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["penalty"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["latefees"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "B", "\\C", "Total Refund sanctioned", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            // Row C uses the code 15C; the lookup, the fields and the blank fallback match rows A
            // and B.
            rows = detailTable.Select("pdesc='15C'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "C", "\\C", "Total Refund Rejected", "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["iamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["csamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["interest"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["penalty"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["latefees"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "C", "\\C", "Total Refund Rejected", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            // Row D uses the code 15D with the same layout.
            rows = detailTable.Select("pdesc='15D'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "D", "\\C", "Total Refund Pending", "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["iamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["csamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["interest"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["penalty"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["latefees"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "D", "\\C", "Total Refund Pending", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            // Row E uses the code 15E. Rows F and G are captioned as parts of E, but each is still
            // read from its own pdesc code, not worked out from E.
            rows = detailTable.Select("pdesc='15E'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "E", "\\C", "Total demand of taxes", "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["iamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["csamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["interest"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["penalty"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["latefees"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "E", "\\C", "Total demand of taxes", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            // Row F is read directly from 15F; nothing here adds it up or checks it against E.
            rows = detailTable.Select("pdesc='15F'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "F", "\\C", "Total taxes paid in respect of E above", "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["iamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["csamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["interest"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["penalty"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["latefees"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "F", "\\C", "Total taxes paid in respect of E above", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            // Row G is read directly from 15G; the table ends after this row.
            rows = detailTable.Select("pdesc='15G'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "G", "\\C", "Total demands pending out of E above", "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["iamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["csamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["interest"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["penalty"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["latefees"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "G", "\\C", "Total demands pending out of E above", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // The section 16 heading uses the {1}/1 merge setup.
            RTFFunc.DefineArray(ref this.MergeCols1, new object[1] {
                1
            });
            RTFFunc.DefineArray(ref this.MergeCols2, new object[1] {
                1
            });
            this.MergeRowNo = 1;
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 10000));
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = true;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "16", "\\B", "\\C", "Details of credit reversed or availed");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            this.MergeRowNo = 2;
            // Six columns (800 + 3500 + 1500 + 2000 + 1500 + 1500 = 10800); the header rows and
            // the A/B rows share this one table.
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 3500, 1500, 2000, 1500, 1500));
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "16", "\\C", "Description", "\\C", "Central Tax", "\\C", "State Tax / UT Tax", "\\C", "Integrated Tax", "\\C", "Cess");
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "16", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5");
            rtfDocument.MoveNextRow();
            // 16A and 16B each fill four tax-head cells from camt, samt, iamt and csamt. The (-)
            // and (+) in the captions are text only; the amounts are printed as stored.
            rows = detailTable.Select("pdesc='16A'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "A", "\\C", "Credit reversed on opting in the composition scheme (-)", "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["iamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["csamt"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "A", "\\C", "Credit reversed on opting in the composition scheme (-)", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            // 16B follows the same four-field pattern and falls back to four blank cells.
            rows = detailTable.Select("pdesc='16B'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "B", "\\C", "Credit availed on opting out of the composition scheme (+)", "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["iamt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["csamt"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "B", "\\C", "Credit availed on opting out of the composition scheme (+)", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // The section 17 heading uses the {1}/1 merge setup.
            RTFFunc.DefineArray(ref this.MergeCols1, new object[1] {
                1
            });
            RTFFunc.DefineArray(ref this.MergeCols2, new object[1] {
                1
            });
            this.MergeRowNo = 1;
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 10000));
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = true;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "17", "\\B", "\\C", "Late fee payable and paid");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            this.MergeRowNo = 2;
            // Four columns (800 + 6000 + 2000 + 2000 = 10800) for the description, Payable and
            // Paid.
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(800, 6000, 2000, 2000));
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "17", "\\C", "Description", "\\C", "Payable", "\\C", "Paid");
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "17", "\\C", "1", "\\C", "2", "\\C", "3");
            rtfDocument.MoveNextRow();
            // In both 17A and 17B the Payable cell is filled from camt and the Paid cell from
            // samt; the row captions do not change which fields are read.
            rows = detailTable.Select("pdesc='17A'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "A", "\\C", "Central Tax", "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "A", "\\C", "Central Tax", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            // 17B reads the same two fields, camt and samt, from its own pdesc row.
            rows = detailTable.Select("pdesc='17B'", "");
            if (rows.Length != 0)
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "B", "\\C", "State Tax", "\\R", common.FormatAmount(CDec(rows[0]["camt"].ToString()), true, ""), "\\R", common.FormatAmount(CDec(rows[0]["samt"].ToString()), true, ""));
            else
                RTFFunc.PrintInTable11(ref this.rtfDocument, "\\B", "\\C", "B", "\\C", "State Tax", "\\R", "", "\\R", "");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // A paragraph break separates the last bordered table from the verification block.
            rtfDocument.NewParaGraph();
            // The merge state is cleared and the font goes back to size 10 for the verification
            // and signature blocks.
            RTFFunc.DefineArray(ref this.MergeCols1, new object[1] {
                0
            });
            RTFFunc.DefineArray(ref this.MergeCols2, new object[1] {
                0
            });
            this.MergeRowNo = 0;
            this.FontSizeRTF = "10";
            rtfDocument.FontSize(ref this.FontSizeRTF, ref this.FontSizeDOS);
            // A single full-width column again. LeftLineRemove and RightLineRemove are set to {1}
            // and the borders are turned off, so this block prints as plain text.
            RTFFunc.DefineArray(ref this.Colwidth, new object[1] {
                10800
            });
            RTFFunc.DefineArray(ref this.LeftLineRemove, new object[1] {
                1
            });
            RTFFunc.DefineArray(ref this.RightLineRemove, new object[1] {
                1
            });
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = false;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\L", "Verification:");
            rtfDocument.MoveNextRow();
            // The declaration goes into one cell with the "\\J" token, justified across the full
            // width.
            string declaration = "I hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my knowledge and belief and nothing has been concealed there from and in case of any reduction in output tax liability the benefit thereof has been/will be passed on to the recipient of supply.";
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\J", declaration);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Two blank paragraphs leave space before the signature line. The AddTable after them
            // reuses the single-column, borderless settings still in place.
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\R", "Signature");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Three borderless columns (1500 + 6300 + 3000 = 10800): labels on the left, values in
            // the middle, signatory details on the right. The line-remove arrays now list all
            // three columns and stay that way on the instance after the method returns.
            RTFFunc.DefineArray(ref this.Colwidth, common.DArrwid(1500, 6300, 3000));
            RTFFunc.DefineArray(ref this.LeftLineRemove, new object[3] {
                1,
                2,
                3
            });
            RTFFunc.DefineArray(ref this.RightLineRemove, new object[3] {
                1,
                2,
                3
            });
            this.LeftBorder = this.RightBorder = this.TopBorder = this.BottomBorder = false;
            rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // The place is always empty here, so the cell next to "Place" prints blank.
            string place = "";
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\L", "Place", "\\L", place, "\\L", "Name of Authorised");
            rtfDocument.MoveNextRow();
            // "Name of Authorised" and "Signatory" sit on two rows, the second in the first column
            // with empty cells beside it.
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\L", "Signatory", "\\L", "", "\\L", "");
            rtfDocument.MoveNextRow();
            // The date is formatted as two-digit day, two-digit month and four-digit year. In a
            // .NET custom format, "/" is replaced by the current culture's date separator, so the
            // separator may not be a slash.
            string today = DateTime.Today.ToString("dd/MM/yyyy");
            RTFFunc.PrintInTable11(ref this.rtfDocument, "\\L", "Date", "\\B", "\\L", today.ToString(), "\\L", "Designation / Status");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // The built document is handed by ref to CloseRTFweb, and its return value becomes
            // this method's result.
            return this.comanFunc.CloseRTFweb(ref this.rtfDocument);
        }
    }
}
