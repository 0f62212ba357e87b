/*
 * Renders GST return sections into a shared RtfDocument, each as a bold title followed by a
 * bordered table. Every method reads table 0 of its DataSet filtered to rows whose src is 'G',
 * then appends rows from tables 1 and 2 when present, dropping the filter for a table that lacks a
 * src column. Serial numbers run on across the tables, so the section reads as one list. Layout
 * settings such as FontSizeRTF, FontName, Colwidth, TableAlignment and the border flags are class
 * fields, so each method sets what it needs before AddTable and leaves those values for later
 * callers. EXP adds a one-row totals table.
 */
using System;
using System.Data;
using System.Linq;
using RTFDoc;

namespace GstReporting
{
    public partial class GstPrinter
    {
        /// <summary>
        /// Builds the nine-column B2CSA table. Table 0 must have a src column because its filter is
        /// never relaxed, and DataTable.Select throws when a filter names an unknown column. Every
        /// table read here must also supply posstr, txval, rate, iamt, camt, samt, csamt and
        /// originalInvoicePeriodStr, since those are indexed without a check. The last value goes
        /// through setOriginalInvoicePeriodStr before printing.
        /// </summary>
        private void print_GSTR1A_B2CSA(ref RtfDocument mrtf, DataSet dsDataB2CSA)
        {

            // FontBold takes its flag by ref, so the flags must be variables rather than literals;
            // true makes the title bold and false turns bold off before the table.
            bool blnFontStyle = true;
            bool gBoldOff = false;
            int s = 0;
            int i = 0;
            string filter = ""; DataRow[] dr;
            filter = "src = 'G' ";
            // Rows are selected before anything is written, so a table 0 without src fails before
            // the section title reaches the document.
            dr = dsDataB2CSA.Tables[0].Select(filter);
            DataTable dt1 = null;
            string str2 = ""; string strPrintTitle = "";
            strPrintTitle = "B2CSA";
            // FontSizeRTF and FontName are class fields passed by ref, set here so the section
            // does not inherit values left by whatever printed before it.
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            mrtf.FontName(ref FontName);
            mrtf.Alignment("L");
            mrtf.FontBold(ref blnFontStyle);
            str2 = strPrintTitle;
            mrtf.TypeText(ref str2);
            mrtf.NewParaGraph();

            // A second paragraph break separates the title from the table.
            mrtf.NewParaGraph();
            TableAlignment = "L";
            // Bold is turned off before the table opens, so data rows print in normal weight;
            // header cells carry their own "\\B" marker, which data rows omit.
            mrtf.FontBold(ref gBoldOff);
            TopBorder = LeftBorder = RightBorder = BottomBorder = true;
            // Nine widths match the nine cells each row below supplies, so adding or removing a
            // column means changing both the widths and every PrintInTable11 call.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 2000, 1500, 1500, 1500, 1500, 1500, 1500));//icoumn width
            // AddTable receives the layout fields by ref; this method sets only Colwidth,
            // TableAlignment and the border flags, and every other setting keeps whatever value
            // the class already holds.
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "S.No.", "\\B", "\\C", "State", "\\B", "\\C", "Taxable Value",
            "\\B", "\\C", "Rate", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "Cess", "\\B", "\\C", "Original Period");
            mrtf.MoveNextRow();

            // s is the serial in the first column and is never reset between tables. For example,
            // three 'G' rows in table 0 and two rows in table 1 print serials 1 to 5.
            s = 0;
            for (i = 0; i < dr.Length; i++)
            {
                s = s + 1;
                RTFFunc.PrintInTable11(ref mrtf, "\\C", s.ToString(),
                  "\\L", dr[i]["posstr"].ToString(), "\\R", dr[i]["txval"].ToString(), "\\R", dr[i]["rate"].ToString(), "\\R", dr[i]["iamt"].ToString(), "\\R", dr[i]["camt"].ToString(), "\\R", dr[i]["samt"].ToString(), "\\R", dr[i]["csamt"].ToString(),
                  "\\L", setOriginalInvoicePeriodStr(dr[i]["originalInvoicePeriodStr"].ToString())
                  );
                mrtf.MoveNextRow();
            }
            // Tables 1 and 2 are optional; with a single table, only the filtered rows of table 0
            // appear.
            if (dsDataB2CSA.Tables.Count > 1)
            {
                // The filter is restored first because the previous block may have cleared it; an
                // empty filter makes Select return every row of a table without src.
                dt1 = dsDataB2CSA.Tables[1]; filter = "src = 'G' "; if (!dsDataB2CSA.Tables[1].Columns.Contains("src")) { filter = ""; }
                dr = dt1.Select(filter);
                for (i = 0; i < dr.Length; i++)
                {
                    s = s + 1;
                    RTFFunc.PrintInTable11(ref mrtf, "\\C", s.ToString(),
                      "\\L", dr[i]["posstr"].ToString(), "\\R", dr[i]["txval"].ToString(), "\\R", dr[i]["rate"].ToString(), "\\R", dr[i]["iamt"].ToString(), "\\R", dr[i]["camt"].ToString(), "\\R", dr[i]["samt"].ToString(), "\\R", dr[i]["csamt"].ToString(),
                      "\\L", setOriginalInvoicePeriodStr(dr[i]["originalInvoicePeriodStr"].ToString())
                      );
                    mrtf.MoveNextRow();
                }
            }
            // Same as the table 1 block, continuing the serial from wherever it stopped.
            if (dsDataB2CSA.Tables.Count > 2)
            {
                dt1 = dsDataB2CSA.Tables[2]; filter = "src = 'G' "; if (!dsDataB2CSA.Tables[2].Columns.Contains("src")) { filter = ""; }
                dr = dt1.Select(filter);
                for (i = 0; i < dr.Length; i++)
                {
                    s = s + 1;
                    RTFFunc.PrintInTable11(ref mrtf, "\\C", s.ToString(),
                      "\\L", dr[i]["posstr"].ToString(), "\\R", dr[i]["txval"].ToString(), "\\R", dr[i]["rate"].ToString(), "\\R", dr[i]["iamt"].ToString(), "\\R", dr[i]["camt"].ToString(), "\\R", dr[i]["samt"].ToString(), "\\R", dr[i]["csamt"].ToString(),
                      "\\L", setOriginalInvoicePeriodStr(dr[i]["originalInvoicePeriodStr"].ToString())
                      );
                    mrtf.MoveNextRow();
                }
            }
            // Closing the table and adding two paragraph breaks leaves space before the next
            // section.
            mrtf.EndTable();
            mrtf.NewParaGraph();

            mrtf.NewParaGraph();
        }

        #region print GSTR1A_NIL
        /// <summary>
        /// Builds the five-column NIL table from sply_ty, nil_amt, expt_amt and ngsup_amt,
        /// gathering rows from up to three tables exactly as the B2CSA method does.
        /// </summary>
        private void print_GSTR1A_NIL(ref RtfDocument mrtf, DataSet dsDataNIL)
        {
            bool blnFontStyle = true;
            bool gBoldOff = false;
            int s = 0;
            int i = 0;
            string filter = ""; DataRow[] dr;
            filter = "src = 'G' ";
            dr = dsDataNIL.Tables[0].Select(filter);
            DataTable dt1 = null;
            string str2 = ""; string strPrintTitle = "";
            strPrintTitle = "NIL";
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            mrtf.FontName(ref FontName);
            mrtf.Alignment("L");
            mrtf.FontBold(ref blnFontStyle);
            str2 = strPrintTitle;
            mrtf.TypeText(ref str2);
            mrtf.NewParaGraph();

            mrtf.NewParaGraph();
            TableAlignment = "L";
            mrtf.FontBold(ref gBoldOff);
            TopBorder = LeftBorder = RightBorder = BottomBorder = true;

            // Five widths for the five cells of each row; the 500-wide first column holds the
            // serial, as in the other sections.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 2000, 2000, 2000, 2000));//icoumn width
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "S.No.", "\\B", "\\C", "Supply type", "\\B", "\\C", "Nil Amount",
                "\\B", "\\C", "Export Amount", "\\B", "\\C", "Non GST Amount");
            mrtf.MoveNextRow();

            s = 0;
            for (i = 0; i < dr.Length; i++)
            {
                s = s + 1;
                // Values print as their ToString text with no number formatting, so a decimal
                // stored as 1500.50 shows as 1500.50 and a DBNull shows as an empty cell.
                RTFFunc.PrintInTable11(ref mrtf, "\\C", s.ToString(),
                  "\\L", dr[i]["sply_ty"].ToString(), "\\R", dr[i]["nil_amt"].ToString(), "\\R", dr[i]["expt_amt"].ToString(), "\\R", dr[i]["ngsup_amt"].ToString()
                  );
                mrtf.MoveNextRow();
            }
            // Rows from table 1 join the same table and keep counting from the current s.
            if (dsDataNIL.Tables.Count > 1)
            {
                dt1 = dsDataNIL.Tables[1]; filter = "src = 'G' "; if (!dsDataNIL.Tables[1].Columns.Contains("src")) { filter = ""; }
                dr = dt1.Select(filter);
                for (i = 0; i < dr.Length; i++)
                {
                    s = s + 1;
                    RTFFunc.PrintInTable11(ref mrtf, "\\C", s.ToString(),
                      "\\L", dr[i]["sply_ty"].ToString(), "\\R", dr[i]["nil_amt"].ToString(), "\\R", dr[i]["expt_amt"].ToString(), "\\R", dr[i]["ngsup_amt"].ToString()
                      );
                    mrtf.MoveNextRow();
                }
            }
            // Table 2 rows are appended last, after any from table 1.
            if (dsDataNIL.Tables.Count > 2)
            {
                dt1 = dsDataNIL.Tables[2]; filter = "src = 'G' "; if (!dsDataNIL.Tables[2].Columns.Contains("src")) { filter = ""; }
                dr = dt1.Select(filter);
                for (i = 0; i < dr.Length; i++)
                {
                    s = s + 1;
                    RTFFunc.PrintInTable11(ref mrtf, "\\C", s.ToString(),
                      "\\L", dr[i]["sply_ty"].ToString(), "\\R", dr[i]["nil_amt"].ToString(), "\\R", dr[i]["expt_amt"].ToString(), "\\R", dr[i]["ngsup_amt"].ToString()
                      );
                    mrtf.MoveNextRow();
                }
            }
            mrtf.EndTable();
            mrtf.NewParaGraph();

            mrtf.NewParaGraph();
        }
        #endregion


        #region print GSTR1A_DOC_ISSUE
        /// <summary>
        /// Builds the nine-column DOC_ISSUE table: serial, a source label derived from src,
        /// document nature, serial range and counts. The final Action cell is always printed empty.
        /// </summary>
        private void print_GSTR1A_DOC_ISSUE(ref RtfDocument mrtf, DataSet dsDataDOC_ISSUE)
        {

            bool blnFontStyle = true;
            bool gBoldOff = false;
            int s = 0;
            int i = 0;
            string filter = ""; DataRow[] dr;
            filter = "src = 'G' ";
            // dt1 keeps table 0 so the loop can check dt1.Columns for src; each later block
            // reassigns dt1 to the table it is reading.
            DataTable dt1 = dsDataDOC_ISSUE.Tables[0];
            dr = dt1.Select(filter);
            string str2 = ""; string strPrintTitle = "";
            strPrintTitle = "DOC_ISSUE";
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            mrtf.FontName(ref FontName);
            mrtf.Alignment("L");
            mrtf.FontBold(ref blnFontStyle);
            str2 = strPrintTitle;
            mrtf.TypeText(ref str2);
            mrtf.NewParaGraph();

            mrtf.NewParaGraph();
            TableAlignment = "L";
            mrtf.FontBold(ref gBoldOff);
            TopBorder = LeftBorder = RightBorder = BottomBorder = true;
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 2000, 2000, 1500, 1500, 1500, 1000, 2000, 1000));//icoumn width
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "S.No.", "\\B", "\\C", "as per", "\\B", "\\C", "Nature of Document",
            "\\B", "\\C", "Sr From", "\\B", "\\C", "Sr To", "\\B", "\\C", "Total No", "\\B", "\\C", "Cancelled", "\\B", "\\C", "Net Issued", "\\B", "\\C", "Action");
            mrtf.MoveNextRow();

            s = 0;
            // str1 holds the raw src value and strsrc the label printed in the "as per" column.
            string str1 = ""; string strsrc = "";

            for (i = 0; i < dr.Length; i++)
            {

                // str1 is cleared for each row so a value from an earlier row cannot carry over
                // when the table has no src column.
                str1 = "";
                if (dt1.Columns.Contains("src")) { str1 = dr[i]["src"].ToString(); }
                // The code is trimmed and upper-cased before matching, so " g" and "G" both give
                // GSTN and "s" gives Software; any other value, including an empty one, leaves the
                // cell blank.
                strsrc = ""; if (str1.Trim().ToUpper() == "G") { strsrc = "GSTN"; }; if (str1.Trim().ToUpper() == "S") { strsrc = "Software"; };

                s = s + 1;
                // All values here are printed with the "\\L" marker, including the counts, unlike
                // the amount columns of the other sections.
                RTFFunc.PrintInTable11(ref mrtf,
                    "\\C", s.ToString(),
                    "\\L", strsrc,
                    "\\L", dr[i]["naturofdocNM"].ToString(), "\\L", dr[i]["srfrom"].ToString(), "\\L", dr[i]["srto"].ToString(), "\\L", dr[i]["totno"].ToString(), "\\L", dr[i]["cancelled"].ToString(), "\\L", dr[i]["netissued"].ToString(),
                    "\\L", ""
                  );
                mrtf.MoveNextRow();
            }
            if (dsDataDOC_ISSUE.Tables.Count > 1)
            {
                // The filter is restored and then cleared only if this table lacks src, mirroring
                // the other sections.
                dt1 = dsDataDOC_ISSUE.Tables[1]; filter = "src = 'G' "; if (!dsDataDOC_ISSUE.Tables[1].Columns.Contains("src")) { filter = ""; }
                dr = dt1.Select(filter);
                for (i = 0; i < dr.Length; i++)
                {

                    // Same per-row reset as the table 0 loop, tested against dt1, which now points
                    // at table 1.
                    str1 = "";
                    if (dt1.Columns.Contains("src")) { str1 = dr[i]["src"].ToString(); }
                    strsrc = ""; if (str1.Trim().ToUpper() == "G") { strsrc = "GSTN"; }; if (str1.Trim().ToUpper() == "S") { strsrc = "Software"; };

                    s = s + 1;
                    RTFFunc.PrintInTable11(ref mrtf,
                        "\\C", s.ToString(), "\\L", strsrc,
                        "\\L", dr[i]["naturofdocNM"].ToString(), "\\L", dr[i]["srfrom"].ToString(), "\\L", dr[i]["srto"].ToString(), "\\L", dr[i]["totno"].ToString(), "\\L", dr[i]["cancelled"].ToString(), "\\L", dr[i]["netissued"].ToString(),
                        "\\L", ""
                      );
                    mrtf.MoveNextRow();
                }
            }
            if (dsDataDOC_ISSUE.Tables.Count > 2)
            {
                // Table 2 follows the same rules, and its rows are numbered after those of tables
                // 0 and 1.
                dt1 = dsDataDOC_ISSUE.Tables[2]; filter = "src = 'G' "; if (!dsDataDOC_ISSUE.Tables[2].Columns.Contains("src")) { filter = ""; }
                dr = dt1.Select(filter);
                for (i = 0; i < dr.Length; i++)
                {

                    str1 = "";
                    if (dt1.Columns.Contains("src")) { str1 = dr[i]["src"].ToString(); }
                    strsrc = ""; if (str1.Trim().ToUpper() == "G") { strsrc = "GSTN"; }; if (str1.Trim().ToUpper() == "S") { strsrc = "Software"; };

                    s = s + 1;
                    RTFFunc.PrintInTable11(ref mrtf,
                        "\\C", s.ToString(), "\\L", strsrc,
                        "\\L", dr[i]["naturofdocNM"].ToString(), "\\L", dr[i]["srfrom"].ToString(), "\\L", dr[i]["srto"].ToString(), "\\L", dr[i]["totno"].ToString(), "\\L", dr[i]["cancelled"].ToString(), "\\L", dr[i]["netissued"].ToString(),
                        "\\L", ""
                      );
                    mrtf.MoveNextRow();
                }
            }
            mrtf.EndTable();
            mrtf.NewParaGraph();

            mrtf.NewParaGraph();
        }
        #endregion


        #region print GSTR1A_EXP
        /// <summary>
        /// Prints the EXP section from up to three tables, then a one-row totals table. The totals
        /// cover value, taxable value, IGST and csamt.
        /// </summary>
        private void print_GSTR1A_EXP(ref RtfDocument mrtf, DataSet dsDataEXP)
        {

            bool blnFontStyle = true;
            bool gBoldOff = false;
            int s = 0;
            int i = 0;
            string filter = ""; DataRow[] dr;
            filter = "src = 'G' ";
            // dt1 holds table 0 so the column checks below test the table currently being read.
            DataTable dt1 = dsDataEXP.Tables[0];
            dr = dt1.Select(filter);
            string str2 = ""; string strPrintTitle = "";
            strPrintTitle = "EXP";
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            mrtf.FontName(ref FontName);
            mrtf.Alignment("L");
            mrtf.FontBold(ref blnFontStyle);
            str2 = strPrintTitle;
            mrtf.TypeText(ref str2);
            mrtf.NewParaGraph();

            mrtf.NewParaGraph();
            TableAlignment = "L";
            mrtf.FontBold(ref gBoldOff);
            TopBorder = LeftBorder = RightBorder = BottomBorder = true;
            // These eleven widths add up to 13400, the same total as the eight widths of the
            // totals table below, so the two tables line up edge to edge.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 2000, 1200, 1500, 1200, 1200, 1200, 1200, 1200, 1200, 1000));//icoumn width
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "Sr", "\\B", "\\C", "Invoice Number", "\\B", "\\C", "Invoice Date",
            "\\B", "\\C", "Port Code", "\\B", "\\C", "Value", "\\B", "\\C", "Shipping Bill Number", "\\B", "\\C", "Shipping Bill Date", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "IGST", "\\B", "\\C", "Cess", "\\B", "\\C", "ActionToFile");
            mrtf.MoveNextRow();

            s = 0;
            // Per-row text holders, each reassigned from the current row before it is printed.
            string strinv = ""; string strsbdt = ""; string strsbportcode = ""; string strtaxval = ""; string striamt = ""; string strcsamt = "";

            // Running totals over every printed row of all three tables; sum_dtls_camt accumulates
            // the csamt column.
            decimal sum_dtls_val = 0, sum_dtlss_txval = 0, sum_dtls_iamt = 0, sum_dtls_camt = 0;

            for (i = 0; i < dr.Length; i++)
            {


                // A non-blank idt_str is parsed by Convert.ToDateTime under the current culture
                // and rewritten as day/month/year, so text that does not parse throws
                // FormatException and stops the section; a blank value prints as a blank cell.
                strinv = dr[i]["idt_str"].ToString();
                if (strinv.Trim() != "") { strinv = Convert.ToDateTime(strinv).ToString("dd/MM/yyyy"); }

                // sbpcode is optional; a table without it prints an empty Port Code cell.
                strsbportcode = ""; if (dt1.Columns.Contains("sbpcode")) { strsbportcode = dr[i]["sbpcode"].ToString(); } else { strsbportcode = ""; }


                strsbdt = dr[i]["sbdt_str"].ToString();
                // sbdt_str goes through the same parse-and-reformat step as the invoice date.
                if (strsbdt.Trim() != "") { strsbdt = Convert.ToDateTime(strsbdt).ToString("dd/MM/yyyy"); }

                // Each optional amount falls back to an empty cell when its table lacks the
                // column.
                strtaxval = ""; if (dt1.Columns.Contains("txval")) { strtaxval = dr[i]["txval"].ToString(); } else { strtaxval = ""; }
                striamt = ""; if (dt1.Columns.Contains("iamt")) { striamt = dr[i]["iamt"].ToString(); } else { striamt = ""; }
                strcsamt = ""; if (dt1.Columns.Contains("csamt")) { strcsamt = dr[i]["csamt"].ToString(); } else { strcsamt = ""; }

                s = s + 1;
                // inum, val, sbnum and ActionToFile are read without a column check, so every
                // table used must contain them.
                RTFFunc.PrintInTable11(ref mrtf, "\\C", s.ToString(),
                  "\\L", dr[i]["inum"].ToString(), "\\L", strinv, "\\L", strsbportcode, "\\R", dr[i]["val"].ToString(), "\\L", dr[i]["sbnum"].ToString(), "\\L", strsbdt, "\\R", strtaxval, "\\R", striamt, "\\R", strcsamt,
                  "\\L", dr[i]["ActionToFile"].ToString()
                ); //print current record
                mrtf.MoveNextRow();

                // Totals read val, txval, iamt and csamt directly, so all four columns must exist
                // in every table used. This holds even though txval, iamt and csamt are only
                // printed when present.
                sum_dtls_val = sum_dtls_val + CDec(dr[i]["val"].ToString());
                sum_dtlss_txval = sum_dtlss_txval + CDec(dr[i]["txval"].ToString());
                sum_dtls_iamt = sum_dtls_iamt + CDec(dr[i]["iamt"].ToString());
                sum_dtls_camt = sum_dtls_camt + CDec(dr[i]["csamt"].ToString());

            }
            // The table 1 loop repeats the table 0 row handling line for line, so a change to one
            // loop must be copied to all three.
            if (dsDataEXP.Tables.Count > 1)
            {
                dt1 = dsDataEXP.Tables[1]; filter = "src = 'G' "; if (!dsDataEXP.Tables[1].Columns.Contains("src")) { filter = ""; }
                dr = dt1.Select(filter);
                for (i = 0; i < dr.Length; i++)
                {
                    strinv = dr[i]["idt_str"].ToString();
                    if (strinv.Trim() != "") { strinv = Convert.ToDateTime(strinv).ToString("dd/MM/yyyy"); }
                    
                    // sbpcode is checked against dt1, which now refers to table 1.
                    strsbportcode = ""; if (dt1.Columns.Contains("sbpcode")) { strsbportcode = dr[i]["sbpcode"].ToString(); } else { strsbportcode = ""; }

                    strsbdt = dr[i]["sbdt_str"].ToString();
                    if (strsbdt.Trim() != "") { strsbdt = Convert.ToDateTime(strsbdt).ToString("dd/MM/yyyy"); }

                    strtaxval = ""; if (dt1.Columns.Contains("txval")) { strtaxval = dr[i]["txval"].ToString(); } else { strtaxval = ""; }
                    striamt = ""; if (dt1.Columns.Contains("iamt")) { striamt = dr[i]["iamt"].ToString(); } else { striamt = ""; }
                    strcsamt = ""; if (dt1.Columns.Contains("csamt")) { strcsamt = dr[i]["csamt"].ToString(); } else { strcsamt = ""; }
                    
                    
                    s = s + 1;
                    RTFFunc.PrintInTable11(ref mrtf, "\\C", s.ToString(),
                      "\\L", dr[i]["inum"].ToString(), "\\L", strinv, "\\L", strsbportcode, "\\R", dr[i]["val"].ToString(), "\\L", dr[i]["sbnum"].ToString(), "\\L", strsbdt, "\\R", strtaxval, "\\R", striamt, "\\R", strcsamt,
                      "\\L", dr[i]["ActionToFile"].ToString()
                      ); //print current record
                    mrtf.MoveNextRow();
                    // The totals keep adding into the same variables, so the final row covers
                    // every table. For example, val 100.5 in table 0 plus 200.25 in table 1 gives
                    // 300.75.
                    sum_dtls_val = sum_dtls_val + CDec(dr[i]["val"].ToString());
                    sum_dtlss_txval = sum_dtlss_txval + CDec(dr[i]["txval"].ToString());
                    sum_dtls_iamt = sum_dtls_iamt + CDec(dr[i]["iamt"].ToString());
                    sum_dtls_camt = sum_dtls_camt + CDec(dr[i]["csamt"].ToString());
                }
            }
            if (dsDataEXP.Tables.Count > 2)
            {
                dt1 = dsDataEXP.Tables[2]; filter = "src = 'G' "; if (!dsDataEXP.Tables[2].Columns.Contains("src")) { filter = ""; }
                dr = dt1.Select(filter);
                for (i = 0; i < dr.Length; i++)
                {
                    // The table 2 loop applies the same date conversion, so an unparseable date
                    // here also ends the section after earlier rows are already written.
                    strinv = dr[i]["idt_str"].ToString();
                    if (strinv.Trim() != "") { strinv = Convert.ToDateTime(strinv).ToString("dd/MM/yyyy"); }

                    strsbportcode = ""; if (dt1.Columns.Contains("sbpcode")) { strsbportcode = dr[i]["sbpcode"].ToString(); } else { strsbportcode = ""; }


                    strsbdt = dr[i]["sbdt_str"].ToString();
                    if (strsbdt.Trim() != "") { strsbdt = Convert.ToDateTime(strsbdt).ToString("dd/MM/yyyy"); }
                    strtaxval = ""; if (dt1.Columns.Contains("txval")) { strtaxval = dr[i]["txval"].ToString(); } else { strtaxval = ""; }
                    striamt = ""; if (dt1.Columns.Contains("iamt")) { striamt = dr[i]["iamt"].ToString(); } else { striamt = ""; }
                    strcsamt = ""; if (dt1.Columns.Contains("csamt")) { strcsamt = dr[i]["csamt"].ToString(); } else { strcsamt = ""; }

                    s = s + 1;
                    RTFFunc.PrintInTable11(ref mrtf, "\\C", s.ToString(),
                      "\\L", dr[i]["inum"].ToString(), "\\L", strinv, "\\L", strsbportcode, "\\R", dr[i]["val"].ToString(), "\\L", dr[i]["sbnum"].ToString(), "\\L", strsbdt, "\\R", strtaxval, "\\R", striamt, "\\R", strcsamt,
                      "\\L", dr[i]["ActionToFile"].ToString()
                      ); //print current record
                    mrtf.MoveNextRow();
                    sum_dtls_val = sum_dtls_val + CDec(dr[i]["val"].ToString());
                    sum_dtlss_txval = sum_dtlss_txval + CDec(dr[i]["txval"].ToString());
                    sum_dtls_iamt = sum_dtls_iamt + CDec(dr[i]["iamt"].ToString());
                    sum_dtls_camt = sum_dtls_camt + CDec(dr[i]["csamt"].ToString());
                }
            }

            // The detail table is closed before the totals table opens, and the totals table
            // reuses the border flags and TableAlignment set earlier in this method.
            mrtf.EndTable();

            // The first width, 5200, equals 500 + 2000 + 1200 + 1500, the Sr, Invoice Number,
            // Invoice Date and Port Code columns, so the Total label spans them and the remaining
            // widths follow the detail table's.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(5200, 1200, 1200, 1200, 1200, 1200, 1200, 1000));//icoumn width
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Sums print with decimal's default ToString, with no rounding or fixed decimals; an
            // empty section prints 0 in each total cell.
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\R", "Total", "\\B", "\\R", sum_dtls_val.ToString(), "", "", "\\B", "\\R", sum_dtlss_txval.ToString(), "\\B", "\\R", sum_dtls_iamt.ToString(), "\\R", "\\B", sum_dtls_camt.ToString(), "");
            mrtf.MoveNextRow();

            mrtf.EndTable();

            // Two paragraph breaks after the totals separate EXP from whatever is printed next.
            mrtf.NewParaGraph(); mrtf.NewParaGraph();
        }
        #endregion

    }
}
