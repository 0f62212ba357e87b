/*
 * Builds Table 9 of a GSTR-1 RTF report, the amendments section, from the shared report data set
 * into the RTF writer passed in. PrintPt9 lays out the section title and a multi-row column
 * header, then the 9A, 9B and 9C sub-sections, delegating their data rows to the funGen*
 * generators. funGenB2BA_9A and funGenB2CLA_9A read invoice rows of nature 'b2b' or 'b2cl' from
 * data.Tables[11] and the per-rate child rows reached through the "RelInvIdA" relation. The
 * methods share class fields rather than parameters: the cell buffers z1..z23, the running totals
 * dval, dtxval, diamt, dcamt, dsamt and dCessAmt, and the table-layout settings (colwidth,
 * borders, TopLineDisplay, MergeCols1/2, MergeRowNo). Each layout field must be set before the
 * AddTable call that reads it, and it stays in force for later tables until reassigned.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;

using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using GSTRJson;
using GstReporting;
using RTFDoc;
using FileMode = System.IO.FileMode;
using System.Data.OleDb;

namespace GstReporting
{
    public partial class ClsGSTR1_New : GSTR
    {
        /// <summary>
        /// Emits the whole of Table 9 in a fixed order: title, four header rows, then 9A, 9B and
        /// 9C, each as a full-width caption table followed by a 16-column data grid. The totals are
        /// cleared just before the 9A generators run and read just after them, so 9A has a total
        /// row; 9B and 9C have none here.
        /// </summary>
        private void PrintPt9(RTF mrtf)
        {
            mrtf.NewParaGraph();
            // The title row is printed at 11 point, not bold; the bold and colour come from the
            // cell markers and colour codes in the printed text.
            fontbold = false; fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // The title table has no outer borders, unlike every table after it.
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            // The increasing values read as cell right edges. Here there are two cells: a narrow
            // one ending at 500 for the item number and one running to 16000 for the title text.
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            // These line-removal lists stay in force for the header row that follows and are reset
            // to a single 0 before that row is laid out.
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            // The title uses "T" alignment. All later tables in this section use "C", set after
            // the title table is closed.
            ColDataAlignment = "T";
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                    , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                        ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Markers such as "\\C", "\\B" and "\\L" are passed between the cell texts. \cf13 and
            // \cf0 are RTF colour-table switches, so the item number and title print in colour 13
            // and then revert to the default colour.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 9. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13  Amendments to taxable outward supply details furnished in returns for earlier tax periods in Table 4, 5 and 6 [including debit notes, credit notes, refund vouchers issued during current period and amendments thereof] \\cf0 ");
            mrtf.EndTable();

            ColDataAlignment = "C";
            mrtf.NewParaGraph();
            fontbold = false; fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // The first header row has no bottom border, so it joins the sub-header row printed
            // under it.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;



            // Six group cells: original document up to 3000, revised details up to 9000, then
            // Rate, Taxable Value, tax Amount up to 15000, and Place of supply.
            rtfFunc.DefineArray(ref colwidth, 3000, 9000, 10000, 11000, 15000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                    , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                        ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "Details of original document", "Revised details of document or details of original Debit/Credit Notes or refund vouchers", "Rate", "Taxable Value", "Amount", "Place of supply");
            mrtf.EndTable();



            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;

            // Fourteen cells that split the six groups. Cells 8, 9 and 14 are left out of
            // TopLineDisplay; they are the blank cells under Rate, Taxable Value and Place of
            // supply from the row above.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 6000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 15000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 10, 11, 12, 13);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                  , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                      ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN", "Inv. No.", "Inv. Date", "GSTIN", "Invoice", "Shipping bill", "Value", "", "", "Integrated Tax", "Central Tax", "State / UT Tax", "Cess", "");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;

            // Sixteen equal cells, the final grid width. Invoice and Shipping bill each split into
            // a No./Date pair, and TopLineDisplay 5 to 8 lists exactly those four sub-cells.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 15000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 5,6,7,8);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                 , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                     ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "No.", "Date", "No.", "Date", "", "", "", "", "", "", "", "");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // TopLineDisplay is reset so the 5 to 8 list does not carry into the numbered row or
            // the data grids.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                 , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                     ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The z fields are shared string buffers for one printed row; here they hold the
            // column numbers (1) to (16).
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
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            mrtf.EndTable();



            // A single full-width cell for the 9A caption, printed bold and left-aligned.
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                    , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                       ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "9A. If the invoice/Shipping bill details furnished earlier were incorrect");
            mrtf.EndTable();

            // This sixteen-cell grid is the table the 9A generators print into, whenever an
            // invoice has no rate lines.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 15000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                  , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                      ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Buffers and totals must be zeroed before the generators run, because funGenB2BA_9A
            // and funGenB2CLA_9A only add to the totals and never reset them.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0.0;
            funGenB2BA_9A(mrtf);
            funGenB2CLA_9A(mrtf);
            funGenEXPA_9A(mrtf);
            // The total row is printed only when at least one total is non-zero. If no 9A rows
            // exist, or the amounts net to exactly 0.0, no total row appears.
            if (dval != 0.0 || dtxval != 0.0 || diamt != 0.0 || dcamt != 0.0 || dsamt != 0.0 || dCessAmt != 0.0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                    ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                // "Total" goes in cell 8 right-aligned; z9 holds the summed invoice value and z11
                // to z15 the taxable value and the four tax amounts. Each is formatted to two
                // decimals, so 1234.5 prints as "1234.50"; the Rate cell z10 stays blank.
                z8 = "Total";
                z11 = dtxval.ToString("0.00");
                z12 = diamt.ToString("0.00");
                z13 = dcamt.ToString("0.00");
                z14 = dsamt.ToString("0.00");
                z15 = dCessAmt.ToString("0.00");
                z9 = dval.ToString("0.00");
                rtfFunc.PrintInTable(ref mrtf, z1, z2, z3, z4, z5, z6, z7, "\\R", z8, "\\B", z9, z10, "\\B", z11, "\\B", z12, "\\B", z13, "\\B", z14, "\\B", z15, z16);
                mrtf.EndTable();
            }

            // Closes the 9A grid opened before the generators ran. The total row has its own
            // table, already closed inside the if block.
            mrtf.EndTable();



            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                    , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                       ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "9B. Debit Notes/Credit Notes/Refund voucher [original]");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 15000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                  , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                      ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Buffers are blanked before funGenCDNR_9B so it does not inherit 9A values.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            funGenCDNR_9B(mrtf);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                    , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                       ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "9C. Debit Notes/Credit Notes/Refund voucher [amendments thereof]");
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 15000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                  , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                      ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            
            funGenCDNRA_9C(mrtf);

            mrtf.EndTable();
            // Buffers are cleared again so any section printed after Table 9 starts with empty
            // cells.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints the B2B part of 9A, one group per distinct recipient GSTIN. For each invoice it
        /// prints the invoice-level columns 1 to 9, then one line per rate from the child rows,
        /// adding each invoice value and each rate line's amounts to the shared totals.
        /// </summary>
        private void funGenB2BA_9A(RTF mrtf)
        {
            // DefaultView is the table's shared view, so this RowFilter persists on
            // data.Tables[11]. funGenB2CLA_9A assigns its own filter before reading, so the call
            // order is not affected.
            DataView dv = data.Tables[11].DefaultView;
            // isnull maps a null nature to '', so rows with no nature never match 'b2b'.
            dv.RowFilter = "isnull(nature,'')='b2b'";
            // ToTable(true, "ctin") yields one row per distinct ctin value among the filtered
            // rows.
            DataTable dtv = dv.ToTable(true, "ctin");
            // With no B2B rows, a single blank row is printed into the open grid so the
            // sub-section is not left empty.
            if (dtv.Rows.Count <= 0)
            {
                z1 = z2 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = z22 = z23 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\L", z7, "\\C", z8, "\\R", z9, z10, z11, z12, z13, z14, z15, "\\L", z16);
                return;
            }
            foreach (DataRow dtrv in dtv.Rows)
            {
                // Rows with an empty ctin are skipped entirely.
                if (!string.IsNullOrEmpty(dtrv["ctin"].ToString()))
                {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = z22 = z23 = "";
                    z1 = "";
                    z4 = dtrv["ctin"].ToString();
                    // Single quotes are doubled, as DataView filter syntax requires; a value O'X
                    // becomes 'O''X'. This filter replaces the 'b2b' filter and matches on ctin
                    // alone.
                    dv.RowFilter = string.Format("isnull(ctin,'') = '{0}'", dtrv["ctin"].ToString().Replace("'", "''"));
                    if (dv.Count == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
                    }
                    for (int i = 0; i < dv.Count; i++)
                    {
                        // The per-invoice reset leaves z4 untouched, so the recipient GSTIN
                        // carries across every invoice in the group; z3 and z1 are reassigned just
                        // below.
                        z2 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = z22 = z23 = "";
                        System.Data.DataRowView drv = dv[i];
                        if (!string.IsNullOrEmpty(drv["etin"].ToString()))
                        {
                            z19 = drv["etin"].ToString();
                        }
                        // Columns 1 to 3 hold the original GSTIN, number and date; columns 5 and 6
                        // hold the revised invoice number and date. The shipping bill cells z7 and
                        // z8 stay blank for B2B.
                        z1 = drv["orgctin"].ToString();
                        z2 = drv["orginum"].ToString();
                        z3 = ValDate(drv["orgidt"]);
                        z5 = drv["inum"].ToString();
                        z6 = ValDate(drv["idt"]);
                        z7 = "";
                        z8 = "";
                        z9 = ConvertToNum(drv["val"]).ToString();
                        dval = dval + Convert.ToDouble(drv["val"].ToString().Trim() == "" ? "0" : drv["val"].ToString());
                        z16 = drv["strpos"].ToString();

                        // GetChildRows throws ArgumentException if the data set has no relation
                        // named "RelInvIdA". Each child row is one rate line of the invoice.
                        DataRow[] drow = drv.Row.GetChildRows("RelInvIdA");
                        var pos = drv["pos"].ToString();

                        // An invoice without rate lines is printed as one row into the currently
                        // open table, with blank tax columns.
                        if (drow.Length == 0)
                        {
                            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\L", z7, "\\C", z8, "\\R", z9, z10, z11, z12, z13, z14, z15, "\\L", z16);
                        }
                        for (int j = 0; j < drow.Length; j++)
                        {
                            z7 = z8 = z10 = z11 = z12 = z13 = z14 = z15 = z22 = z23 = "";
                            DataRow row = drow[j];
                            // Three cases for a rate line. The first of several lines marks
                            // columns 1 to 9 for merging with MergeRowNo 1 and opens a table. Each
                            // later line closes the previous table and opens another with
                            // MergeRowNo 2. A lone line opens a plain table only when MergeRowNo
                            // is 0. With three lines the sequence is 1, 2, 2, and the table is
                            // closed after the third.
                            if (j == 0 && j < drow.Length - 1)
                            {
                                rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6, 7, 8, 9);
                                rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5, 6, 7, 8, 9);
                                MergeRowNo = 1;
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                                       , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                                           ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (j > 0)
                            {
                                mrtf.EndTable(); MergeRowNo = 2;
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                                     , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                                         ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (MergeRowNo == 0)
                            {
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                                    , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                                        ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            // The invoice-level cells z1 to z9 are passed unchanged on every line;
                            // only z10 to z15 change per rate line.
                            z10 = ConvertToNum(row["Rate"]).ToString();
                            z11 = ConvertToNum(row["txval"]).ToString();
                            z12 = ConvertToNum(row["iamt"]).ToString();
                            z13 = ConvertToNum(row["camt"]).ToString();
                            z14 = ConvertToNum(row["samt"]).ToString();
                            z15 = ConvertToNum(row["CessAmt"]).ToString();
                            // Each total grows per rate line by the same blank-to-zero parsing as
                            // dval. For example, two lines with txval 100 and 50 add 150 to
                            // dtxval.
                            dtxval = dtxval + Convert.ToDouble(row["txval"].ToString().Trim() == "" ? "0" : row["txval"].ToString());
                            diamt = diamt + Convert.ToDouble(row["iamt"].ToString().Trim() == "" ? "0" : row["iamt"].ToString());
                            dcamt = dcamt + Convert.ToDouble(row["camt"].ToString().Trim() == "" ? "0" : row["camt"].ToString());
                            dsamt = dsamt + Convert.ToDouble(row["samt"].ToString().Trim() == "" ? "0" : row["samt"].ToString());
                            dCessAmt = dCessAmt + Convert.ToDouble(row["CessAmt"].ToString().Trim() == "" ? "0" : row["CessAmt"].ToString());
                            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\L", z7, "\\C", z8, "\\R", z9, z10, z11, z12, z13, z14, z15, "\\L", z16);
                            // After the last rate line the table is closed and the merge settings
                            // are reset to 0, so the next invoice or section does not start in
                            // merge mode.
                            if (j == drow.Length - 1)
                            {
                                mrtf.EndTable();
                                rtfFunc.DefineArray(ref MergeCols1, 0);
                                rtfFunc.DefineArray(ref MergeCols2, 0);
                                MergeRowNo = 0;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prints the B2CL part of 9A, grouped by state code. There is no recipient GSTIN, so z1
        /// and z4 stay blank, and only integrated tax and cess are filled and totalled; dcamt and
        /// dsamt are not touched here.
        /// </summary>
        private void funGenB2CLA_9A(RTF mrtf)
        {
            DataView dv = data.Tables[11].DefaultView;
            string appNo = data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            dv.RowFilter = "isnull(nature,'')='b2cl'";
            DataTable dtv = dv.ToTable(true, "state_cd");
            // With no B2CL rows nothing is printed, unlike the blank row funGenB2BA_9A prints.
            if (dtv.Rows.Count <= 0)
            {
                return;
            }
            foreach (DataRow dtrv in dtv.Rows)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                // This filter keeps the 'b2cl' condition along with the state code, with single
                // quotes doubled as in the B2B filter.
                dv.RowFilter = string.Format("isnull(nature,'')='b2cl' and isnull(state_cd,'') = '{0}'", dtrv["state_cd"].ToString().Replace("'", "''"));
                for (int i = 0; i < dv.Count; i++)
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    System.Data.DataRowView drv = dv[i];
                    z2 = drv["orginum"].ToString();
                    // The original date is taken as the column's raw text, not through ValDate as
                    // the revised date is, and z9 likewise prints the raw value text rather than
                    // ConvertToNum's result.
                    z3 = drv["orgidt"].ToString();
                    z5 = drv["inum"].ToString();
                    z6 = ValDate(drv["idt"]);
                    z7 = "";
                    z8 = "";
                    z9 = drv["val"].ToString();
                    dval = dval + Convert.ToDouble(drv["val"].ToString().Trim() == "" ? "0" : drv["val"].ToString());
                    z16 = drv["strpos"].ToString();
                    
                    DataRow[] drow = drv.Row.GetChildRows("RelInvIdA");

                    if (drow.Length == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\L", z7, "\\C", z8, "\\R", z9, z10, z11, z12, z13, z14, z15, "\\L", z16);
                    }
                    for (int j = 0; j < drow.Length; j++)
                    {
                        z10 = z11 = z12 = z14 = z15 = "";
                        DataRow row = drow[j];
                        // The merge sequence is the same as in funGenB2BA_9A: MergeRowNo 1 on the
                        // first of several rate lines, 2 on later ones, and a plain table for a
                        // single line when MergeRowNo is 0.
                        if (j == 0 && j < drow.Length - 1)
                        {
                            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6, 7, 8, 9);
                            rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5, 6, 7, 8, 9);
                            MergeRowNo = 1;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                                   , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                                       ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (j > 0)
                        {
                            mrtf.EndTable(); MergeRowNo = 2;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                                 , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                                     ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (MergeRowNo == 0)
                        {
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight
                                , ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
                                    ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        // The rate comes from the "irt" column; the central and state tax cells
                        // z13 and z14 are always printed blank for these rows.
                        z10 = ConvertToNum(row["irt"]).ToString();
                        z11 = ConvertToNum(row["txval"]).ToString();
                        z12 = ConvertToNum(row["iamt"]).ToString();
                        z13 = "";
                        z14 = "";
                        z15 = ConvertToNum(row["CessAmt"]).ToString();
                        // Only taxable value, integrated tax and cess are added to the shared
                        // totals, using the same blank-to-zero parsing.
                        dtxval = dtxval + Convert.ToDouble(row["txval"].ToString().Trim() == "" ? "0" : row["txval"].ToString());
                        diamt = diamt + Convert.ToDouble(row["iamt"].ToString().Trim() == "" ? "0" : row["iamt"].ToString());
                        dCessAmt = dCessAmt + Convert.ToDouble(row["CessAmt"].ToString().Trim() == "" ? "0" : row["CessAmt"].ToString());
                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\L", z7, "\\C", z8, "\\R", z9, z10, z11, z12, z13, z14, z15, "\\L", z16);
                        // Closing the table and zeroing the merge fields here ensures the next
                        // invoice's first line starts a fresh table.
                        if (j == drow.Length - 1)
                        {
                            mrtf.EndTable();
                            rtfFunc.DefineArray(ref MergeCols1, 0);
                            rtfFunc.DefineArray(ref MergeCols2, 0);
                            MergeRowNo = 0;
                        }
                    }
                }
            }
        }

    }
}
