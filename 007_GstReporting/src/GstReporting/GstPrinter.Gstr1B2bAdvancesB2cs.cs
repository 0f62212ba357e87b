/*
 * Writes GST return sections into an RtfDocument as bordered tables: B2B invoice rows followed by
 * a separate totals table, and AT, ATA, TXPD and B2CS rows that share one eight-column layout.
 * Each method reads a DataSet whose first table is filtered to rows with src = 'G'. Its optional
 * second and third tables are appended to the same table, and the serial number keeps counting
 * across them. Layout is held in instance fields of the partial class (Colwidth, TableAlignment,
 * border flags, FontSizeRTF), which are set here and passed by reference to AddTable, so each
 * section overwrites what the previous one left. Every method follows the same order: heading
 * text, AddTable, a header row, one MoveNextRow per printed row, then EndTable and two empty
 * paragraphs.
 */
namespace GstReporting
{
    using System;
    using RTFDoc;
    using System.Data;

    public partial class GstPrinter
    {
        /// <summary>
        /// Prints the B2B section. It reads up to three tables from dsDataB2B into one 15-column
        /// table, summing the six amount columns on the way, and then prints a separate 10-column
        /// table holding only the totals row.
        /// </summary>
        private void print_GSTR1A_B2B(ref RtfDocument mrtf, DataSet dsDataB2B)
        {
            // False is passed to FontBold after the heading has been typed. No bold is set before
            // the heading, so the heading takes whatever weight is already in effect in mrtf.
            bool bold = false;
            string Temp1 = "";
            // Temp2 to Temp7 are running totals of val, txval, iamt, camt, samt and csamt, in that
            // order. They are not reset between the three source tables, so the totals row covers
            // every printed row.
            decimal Temp2 = 0;
            decimal Temp3 = 0;
            decimal Temp4 = 0;
            decimal Temp5 = 0;
            decimal Temp6 = 0;
            decimal Temp7 = 0;
            int i = 0;

            string remark = "";
            string rchrg = "";

            // The serial number is shared by all three loops. For example, 3 rows in the first
            // table and 2 in the second are numbered 1 to 5.
            int n = 0;

            string strDSFilter = "src = 'G' ";

            DataTable dtB2B = dsDataB2B.Tables[0];
            // The first table is always filtered on src. DataTable.Select throws if that column is
            // absent, whereas the second and third tables fall back to an empty filter.
            DataRow[] drB2B = dtB2B.Select(strDSFilter);

            string strHeading = "B2B";

            clspcommon clspcommon = new clspcommon();

            // The heading is typed as a plain paragraph before any table exists, followed by two
            // paragraph breaks that separate it from the grid.
            mrtf.Alignment("L");
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref strHeading);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "L";
            mrtf.FontBold(ref bold);
            // All four outer borders are switched on through shared fields. AddTable reads them by
            // reference, so any later section inherits these values unless it sets them again.
            TopBorder = LeftBorder = RightBorder = BottomBorder = true;

            // There are 15 widths, one for each header and data cell. The first six
            // (500+1600+3000+1200+1000+1000) add up to 8300, the width the totals table later
            // gives to its single "Total" cell so that the amount columns line up.
            RTFFunc.DefineArray(ref Colwidth, clspcommon.DArrwid(new object[] { 500, 1600, 3000, 1200, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 500, 500, 500 }));
            // AddTable receives the column widths and every layout field of the class by
            // reference. The number of cells passed to each later PrintInTable11 call has to match
            // the 15 widths defined just above.
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // In the header row each label is preceded by the "\\B" and "\\C" markers. Data rows
            // put a single alignment marker before each value instead: "\\L" for text and "\\R"
            // for amounts.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\B", "\\C", "S.No.", "\\B", "\\C", "GSTN", "\\B", "\\C", "Recipient Name", "\\B", "\\C", "State", "\\B", "\\C", "Invoice Number", "\\B", "\\C", "Date", "\\B", "\\C", "Invoice Value", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "Cfs", "\\B", "\\C", "RC", "\\B", "\\C", "Up By" });



            // MoveNextRow has to follow every PrintInTable11 call. Without it the next set of
            // cells would go into the same row.
            mrtf.MoveNextRow();

            for (i = 0; i < drB2B.Length; i++)
            {
                // idt_str is parsed with Convert.ToDateTime under the current culture and
                // reprinted as day/month/year. A blank value stays blank, and text that cannot be
                // parsed throws FormatException, which stops the whole report.
                Temp1 = drB2B[i]["idt_str"].ToString();
                if (Temp1.Trim() != "") { Temp1 = Convert.ToDateTime(Temp1).ToString("dd/MM/yyyy"); }

                // The cfs remark is optional. If the column is missing, the "Cfs" cell is printed
                // empty instead of failing on the column lookup.
                if (dtB2B.Columns.Contains("cfs"))
                    remark = drB2B[i]["cfs"].ToString();
                else
                    remark = "";

                if (dtB2B.Columns.Contains("lastflag"))
                    drB2B[i]["lastflag"].ToString();
                // The reverse-charge flag goes through getReverseChrg before printing. If the
                // rchrg column is absent, the "RC" cell is left blank.
                if (dtB2B.Columns.Contains("rchrg"))
                    rchrg = getReverseChrg(drB2B[i]["rchrg"].ToString());
                else
                    rchrg = "";
                if (dtB2B.Columns.Contains("Sugestflag"))
                    getReverseChrg(drB2B[i]["Sugestflag"].ToString());

                // The totals are summed through CDec on the string form of each cell, while the
                // row itself prints the raw strings. A cell's printed text and its share of the
                // total can therefore differ in format.
                Temp2 += CDec(drB2B[i]["val"].ToString());
                Temp3 += CDec(drB2B[i]["txval"].ToString());
                Temp4 += CDec(drB2B[i]["iamt"].ToString());
                Temp5 += CDec(drB2B[i]["camt"].ToString());
                Temp6 += CDec(drB2B[i]["samt"].ToString());
                Temp7 += CDec(drB2B[i]["csamt"].ToString());
                n += 1;

                // Prints one 15-cell data row. The columns ctin, CName, pos, inum, val, txval,
                // iamt, camt, samt, csamt and updby must all exist in this table, because
                // DataRow's string indexer throws ArgumentException for a missing column.
                RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", n.ToString(), "\\L", drB2B[i]["ctin"].ToString(), "\\L", drB2B[i]["CName"].ToString(), "\\L", drB2B[i]["pos"].ToString(), "\\L", drB2B[i]["inum"].ToString(), "\\L", Temp1, "\\R", drB2B[i]["val"].ToString(), "\\R", drB2B[i]["txval"].ToString(), "\\R", drB2B[i]["iamt"].ToString(), "\\R", drB2B[i]["camt"].ToString(), "\\R", drB2B[i]["samt"].ToString(), "\\R", drB2B[i]["csamt"].ToString(), "\\L", remark, "\\L", rchrg, "\\L", drB2B[i]["updby"].ToString() });

                mrtf.MoveNextRow();
            }

            // A second table is optional. Its rows go into the same grid and add to the same
            // totals and serial numbers.
            if (dsDataB2B.Tables.Count > 1)
            {
                dtB2B = dsDataB2B.Tables[1];


                strDSFilter = "src = 'G' ";

                // If there is no src column, the filter becomes an empty string, and Select
                // returns every row of the table.
                if (dsDataB2B.Tables[1].Columns.Contains("src") == false)
                {
                    strDSFilter = "";
                }

                // drB2B and dtB2B are reassigned here. The column checks inside the loop therefore
                // test this table's schema, not the first table's.
                drB2B = dtB2B.Select(strDSFilter);

                for (i = 0; i < drB2B.Length; i++)
                {
                    Temp1 = drB2B[i]["idt_str"].ToString();
                    if (Temp1.Trim() != "") { Temp1 = Convert.ToDateTime(Temp1).ToString("dd/MM/yyyy"); }

                    if (dtB2B.Columns.Contains("cfs"))
                        remark = drB2B[i]["cfs"].ToString();
                    else
                        remark = "";

                    if (dtB2B.Columns.Contains("lastflag"))
                        drB2B[i]["lastflag"].ToString();
                    if (dtB2B.Columns.Contains("rchrg"))
                        rchrg = getReverseChrg(drB2B[i]["rchrg"].ToString());
                    else
                        rchrg = "";
                    if (dtB2B.Columns.Contains("Sugestflag"))
                        getReverseChrg(drB2B[i]["Sugestflag"].ToString());

                    // These sums go on from wherever the first loop stopped. After this loop each
                    // total covers both tables.
                    Temp2 += CDec(drB2B[i]["val"].ToString());
                    Temp3 += CDec(drB2B[i]["txval"].ToString());
                    Temp4 += CDec(drB2B[i]["iamt"].ToString());
                    Temp5 += CDec(drB2B[i]["camt"].ToString());
                    Temp6 += CDec(drB2B[i]["samt"].ToString());
                    Temp7 += CDec(drB2B[i]["csamt"].ToString());
                    n += 1;

                    RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", n.ToString(), "\\L", drB2B[i]["ctin"].ToString(), "\\L", drB2B[i]["CName"].ToString(), "\\L", drB2B[i]["pos"].ToString(), "\\L", drB2B[i]["inum"].ToString(), "\\L", Temp1, "\\R", drB2B[i]["val"].ToString(), "\\R", drB2B[i]["txval"].ToString(), "\\R", drB2B[i]["iamt"].ToString(), "\\R", drB2B[i]["camt"].ToString(), "\\R", drB2B[i]["samt"].ToString(), "\\R", drB2B[i]["csamt"].ToString(), "\\L", remark, "\\L", rchrg, "\\L", drB2B[i]["updby"].ToString() });

                    mrtf.MoveNextRow();
                }
            }

            string TempStrHSNUn1 = "";
            string TempStrHSNUn2 = "";
            string TempStrHSNUn3 = "";
            string TempStrHSNUn4 = "";
            string TempStrHSNUn5 = "";
            string TempStrHSNUn6 = "";
            // The third table is read more loosely than the first two. Its amount columns and
            // updby are each optional, but val, ctin, CName, pos, inum and idt_str are still
            // required.
            if (dsDataB2B.Tables.Count > 2)
            {
                strDSFilter = "src = 'G' ";
                if (dsDataB2B.Tables[2].Columns.Contains("src") == false)
                {
                    strDSFilter = "";
                }
                dtB2B = dsDataB2B.Tables[2];
                drB2B = dtB2B.Select(strDSFilter);
                for (i = 0; i < drB2B.Length; i++)
                {
                    // The six cell strings are cleared at the start of each row so that a missing
                    // column prints as an empty cell. Without this, the previous row's value would
                    // show.
                    TempStrHSNUn1 = "";
                    TempStrHSNUn2 = "";
                    TempStrHSNUn3 = "";
                    TempStrHSNUn4 = "";
                    TempStrHSNUn5 = "";
                    TempStrHSNUn6 = "";
                    Temp1 = drB2B[i]["idt_str"].ToString();
                    if (Temp1.Trim() != "") { Temp1 = Convert.ToDateTime(Temp1).ToString("dd/MM/yyyy"); }

                    if (dtB2B.Columns.Contains("cfs"))
                        remark = drB2B[i]["cfs"].ToString();
                    else
                        remark = "";

                    if (dtB2B.Columns.Contains("lastflag"))
                        drB2B[i]["lastflag"].ToString();
                    if (dtB2B.Columns.Contains("rchrg"))
                        rchrg = getReverseChrg(drB2B[i]["rchrg"].ToString());
                    else
                        rchrg = "";
                    if (dtB2B.Columns.Contains("Sugestflag"))
                        getReverseChrg(drB2B[i]["Sugestflag"].ToString());

                    // val is required in this table, unlike the other amounts. It feeds the
                    // "Invoice Value" total unconditionally.
                    Temp2 += CDec(drB2B[i]["val"].ToString());
                    TempStrHSNUn1 = "";
                    // Each optional amount is added to its total and copied to its cell only when
                    // the column exists. For example, a table without iamt adds nothing to Temp4
                    // and prints an empty IGST cell.
                    if (dtB2B.Columns.Contains("txval"))
                    {
                        Temp3 += CDec(drB2B[i]["txval"].ToString());
                        TempStrHSNUn1 = drB2B[i]["txval"].ToString();
                    }
                    TempStrHSNUn2 = "";
                    if (dtB2B.Columns.Contains("iamt"))
                    {
                        Temp4 += CDec(drB2B[i]["iamt"].ToString());
                        TempStrHSNUn2 = drB2B[i]["iamt"].ToString();
                    }
                    TempStrHSNUn3 = "";
                    if (dtB2B.Columns.Contains("camt"))
                    {
                        Temp5 += CDec(drB2B[i]["camt"].ToString());
                        TempStrHSNUn3 = drB2B[i]["camt"].ToString();
                    }
                    TempStrHSNUn4 = "";
                    if (dtB2B.Columns.Contains("samt"))
                    {
                        Temp6 += CDec(drB2B[i]["samt"].ToString());
                        TempStrHSNUn4 = drB2B[i]["samt"].ToString();
                    }
                    TempStrHSNUn5 = "";
                    if (dtB2B.Columns.Contains("csamt"))
                    {
                        Temp7 += CDec(drB2B[i]["csamt"].ToString());
                        TempStrHSNUn5 = drB2B[i]["csamt"].ToString();
                    }

                    TempStrHSNUn6 = "";
                    // The "Up By" cell is filled only when this table has an updby column.
                    if (dtB2B.Columns.Contains("updby"))
                    {
                        TempStrHSNUn6 = drB2B[i]["updby"].ToString();
                    }
                    n += 1;

                    // Same 15-cell layout as the earlier loops, except that the amount and updby
                    // cells come from the guarded strings above rather than straight from the row.
                    RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", n.ToString(), "\\L", drB2B[i]["ctin"].ToString(), "\\L", drB2B[i]["CName"].ToString(), "\\L", drB2B[i]["pos"].ToString(), "\\L", drB2B[i]["inum"].ToString(), "\\L", Temp1, "\\R", drB2B[i]["val"].ToString(), "\\R", TempStrHSNUn1, "\\R", TempStrHSNUn2, "\\R", TempStrHSNUn3, "\\R", TempStrHSNUn4, "\\R", TempStrHSNUn5, "\\L", remark, "\\L", rchrg, "\\L", TempStrHSNUn6 });

                    mrtf.MoveNextRow();
                }

            }


            // The main grid is closed before the totals grid opens, because the totals table uses
            // different column widths.
            mrtf.EndTable();


            // Ten widths: 8300 spans the six descriptive columns of the main table, six widths of
            // 1000 line up under Invoice Value through CESS, and three of 500 sit under Cfs, RC
            // and Up By.
            RTFFunc.DefineArray(ref Colwidth, clspcommon.DArrwid(new object[] { 8300, 1000, 1000, 1000, 1000, 1000, 1000, 500, 500, 500 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Ten cells: "Total", the six sums, then three empty strings for the trailing columns.
            // Each decimal is printed with ToString, so, for example, amounts 100.50 and 200.25
            // print as 300.75, and the number of decimal places follows the scale of the values
            // summed.
            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\B", "\\R", "Total", "\\B", "\\R", Temp2.ToString(), "\\B", "\\R", Temp3.ToString(), "\\B", "\\R", Temp4.ToString(), "\\R", "\\B", Temp5.ToString(), "\\B", "\\R", Temp6.ToString(), "\\B", "\\R", Temp7.ToString(),

            "","",""

            });
            mrtf.MoveNextRow();
            mrtf.EndTable();


            // Two paragraph breaks separate this section from whatever is printed next into mrtf.
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints the AT section as one 8-column table built from up to three tables. The serial
        /// numbers run on across the tables, and no totals are calculated.
        /// </summary>
        private void print_GSTR1A_AT(ref RtfDocument mrtf, DataSet dsDataAT)
        {
            bool bold = true;
            bool unbold = false;
            int n = 0;
            int j = 0;

            // As in the B2B section, the first table is filtered on src without checking that the
            // column exists. Only the later tables fall back to an empty filter.
            string strDSFilter = "src = 'G' ";

            DataTable dtAT = dsDataAT.Tables[0];
            DataRow[] drAT = dtAT.Select(strDSFilter);

            string strHeading = "AT";

            clspcommon clspcommon = new clspcommon();

            // The font size and font name are stored in shared fields before being passed by
            // reference. Every later section that sets FontName starts from Arial at size 9.
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontName = "Arial";
            mrtf.FontName(ref FontName);
            mrtf.Alignment("L");

            // Bold is switched on only for the heading and switched off again before the table is
            // added, so the header labels get their bold from their own markers.
            mrtf.FontBold(ref bold);
            mrtf.TypeText(ref strHeading);


            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "L";
            mrtf.FontBold(ref unbold);
            TopBorder = LeftBorder = RightBorder = BottomBorder = true;

            // There are eight widths: 500 for the serial number, 2000 for the state, and 1500 for
            // each of the six amount columns. This matches the eight cells passed in each
            // PrintInTable11 call below.
            RTFFunc.DefineArray(ref Colwidth, clspcommon.DArrwid(new object[] { 500, 2000, 1500, 1500, 1500, 1500, 1500, 1500 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\B", "\\C", "S.No.", "\\B", "\\C", "State", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "Rate", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "Cess" });
            mrtf.MoveNextRow();

            // The serial number restarts at 1 for each section. Within this section it is not
            // reset between source tables.
            n = 0;
            for (int k = 0; k < drAT.Length; k++)
            {
                n += 1;
                // Each row needs posstr, txval, rate, iamt, camt, samt and csamt. The values are
                // printed exactly as their string form, with no parsing or summing.
                RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", n.ToString(), "\\L", drAT[k]["posstr"].ToString(), "\\R", drAT[k]["txval"].ToString(), "\\R", drAT[k]["rate"].ToString(), "\\R", drAT[k]["iamt"].ToString(), "\\R", drAT[k]["camt"].ToString(), "\\R", drAT[k]["samt"].ToString(), "\\R", drAT[k]["csamt"].ToString() });
                mrtf.MoveNextRow();
            }
            // The optional second table follows the same fallback as B2B: filter on src when the
            // column exists, otherwise take every row.
            if (dsDataAT.Tables.Count > 1)
            {

                DataTable dt = dsDataAT.Tables[1];
                strDSFilter = "src = 'G' ";

                if (dsDataAT.Tables[1].Columns.Contains("src") == false)
                {
                    strDSFilter = "";
                }

                drAT = dt.Select(strDSFilter);

                for (j = 0; j < drAT.Length; j++)
                {
                    n += 1;
                    RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", n.ToString(), "\\L", drAT[j]["posstr"].ToString(), "\\R", drAT[j]["txval"].ToString(), "\\R", drAT[j]["rate"].ToString(), "\\R", drAT[j]["iamt"].ToString(), "\\R", drAT[j]["camt"].ToString(), "\\R", drAT[j]["samt"].ToString(), "\\R", drAT[j]["csamt"].ToString() });
                    mrtf.MoveNextRow();
                }
            }
            // A third table, if present, is appended under the same rule. This check is separate
            // from the one for the second table, so it runs whenever there are more than two
            // tables.
            if (dsDataAT.Tables.Count > 2)
            {
                DataTable dt = dsDataAT.Tables[2];
                strDSFilter = "src = 'G' ";

                if (dsDataAT.Tables[2].Columns.Contains("src") == false)
                {
                    strDSFilter = "";
                }

                drAT = dt.Select(strDSFilter);

                for (j = 0; j < drAT.Length; j++)
                {
                    n += 1;
                    RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", n.ToString(), "\\L", drAT[j]["posstr"].ToString(), "\\R", drAT[j]["txval"].ToString(), "\\R", drAT[j]["rate"].ToString(), "\\R", drAT[j]["iamt"].ToString(), "\\R", drAT[j]["camt"].ToString(), "\\R", drAT[j]["samt"].ToString(), "\\R", drAT[j]["csamt"].ToString() });
                    mrtf.MoveNextRow();
                }


            }
            // EndTable is called once, after every source table has been printed. All rows
            // therefore share one grid and one header.
            mrtf.EndTable();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints the ATA section. It uses the same layout, column names, filtering and numbering
        /// as the AT section and differs only in the heading text.
        /// </summary>
        private void print_GSTR1A_ATA(ref RtfDocument mrtf, DataSet dsDataAT)
        {
            bool bold = true;
            bool unbold = false;
            int n = 0;
            int j = 0;

            string strDSFilter = "src = 'G' ";

            DataTable dtAT = dsDataAT.Tables[0];
            // The first table must have a src column, because the filter is applied without the
            // Columns.Contains check used for the later tables.
            DataRow[] drAT = dtAT.Select(strDSFilter);

            string strHeading = "ATA";

            clspcommon clspcommon = new clspcommon();

            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontName = "Arial";
            mrtf.FontName(ref FontName);
            mrtf.Alignment("L");

            mrtf.FontBold(ref bold);
            mrtf.TypeText(ref strHeading);


            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "L";
            mrtf.FontBold(ref unbold);
            TopBorder = LeftBorder = RightBorder = BottomBorder = true;

            // Eight columns, matching the eight cells in the header and in each data row.
            RTFFunc.DefineArray(ref Colwidth, clspcommon.DArrwid(new object[] { 500, 2000, 1500, 1500, 1500, 1500, 1500, 1500 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\B", "\\C", "S.No.", "\\B", "\\C", "State", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "Rate", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "Cess" });
            mrtf.MoveNextRow();
            // Numbering restarts here, so ATA rows are numbered independently of the AT section
            // printed before them.
            n = 0;

            for (int k = 0; k < drAT.Length; k++)
            {
                n += 1;
                RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", n.ToString(), "\\L", drAT[k]["posstr"].ToString(), "\\R", drAT[k]["txval"].ToString(), "\\R", drAT[k]["rate"].ToString(), "\\R", drAT[k]["iamt"].ToString(), "\\R", drAT[k]["camt"].ToString(), "\\R", drAT[k]["samt"].ToString(), "\\R", drAT[k]["csamt"].ToString() });
                mrtf.MoveNextRow();
            }
            // The second and third tables are appended with the same rule: filter on src if
            // present, otherwise take all rows.
            if (dsDataAT.Tables.Count > 1)
            {
                DataTable dt = dsDataAT.Tables[1];
                strDSFilter = "src = 'G' ";

                if (dsDataAT.Tables[1].Columns.Contains("src") == false)
                {
                    strDSFilter = "";
                }

                drAT = dt.Select(strDSFilter);

                for (j = 0; j < drAT.Length; j++)
                {
                    n += 1;
                    RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", n.ToString(), "\\L", drAT[j]["posstr"].ToString(), "\\R", drAT[j]["txval"].ToString(), "\\R", drAT[j]["rate"].ToString(), "\\R", drAT[j]["iamt"].ToString(), "\\R", drAT[j]["camt"].ToString(), "\\R", drAT[j]["samt"].ToString(), "\\R", drAT[j]["csamt"].ToString() });
                    mrtf.MoveNextRow();
                }
            }
            if (dsDataAT.Tables.Count > 2)
            {
                DataTable dt = dsDataAT.Tables[2];
                strDSFilter = "src = 'G' ";

                if (dsDataAT.Tables[2].Columns.Contains("src") == false)
                {
                    strDSFilter = "";
                }

                drAT = dt.Select(strDSFilter);

                for (j = 0; j < drAT.Length; j++)
                {
                    n += 1;
                    RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", n.ToString(), "\\L", drAT[j]["posstr"].ToString(), "\\R", drAT[j]["txval"].ToString(), "\\R", drAT[j]["rate"].ToString(), "\\R", drAT[j]["iamt"].ToString(), "\\R", drAT[j]["camt"].ToString(), "\\R", drAT[j]["samt"].ToString(), "\\R", drAT[j]["csamt"].ToString() });
                    mrtf.MoveNextRow();
                }
            }
            // Closing the table and adding two paragraphs leaves mrtf ready for the next section's
            // heading.
            mrtf.EndTable();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints the TXPD section in the same eight-column format as the AT and ATA sections,
        /// reading posstr, txval, rate, iamt, camt, samt and csamt from each row.
        /// </summary>
        private void print_GSTR1A_TXPD(ref RtfDocument mrtf, DataSet dsDataTXPD)
        {
            bool bold = true;
            bool unbold = false;
            int n = 0;
            int j = 0;

            string strDSFilter = "src = 'G' ";

            DataTable dtTXPD = dsDataTXPD.Tables[0];
            // Rows from the first table are limited to src = 'G'. The column is required here.
            DataRow[] drTXPD = dtTXPD.Select(strDSFilter);

            string strHeading = "TXPD";

            clspcommon clspcommon = new clspcommon();

            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontName = "Arial";
            mrtf.FontName(ref FontName);
            mrtf.Alignment("L");

            mrtf.FontBold(ref bold);
            mrtf.TypeText(ref strHeading);


            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "L";
            mrtf.FontBold(ref unbold);
            TopBorder = LeftBorder = RightBorder = BottomBorder = true;

            // The same widths as the AT section, so the TXPD table lines up with the AT and ATA
            // tables above it in the document.
            RTFFunc.DefineArray(ref Colwidth, clspcommon.DArrwid(new object[] { 500, 2000, 1500, 1500, 1500, 1500, 1500, 1500 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\B", "\\C", "S.No.", "\\B", "\\C", "State", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "Rate", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "Cess" });
            mrtf.MoveNextRow();
            // The serial number starts again from 1 for this section.
            n = 0;

            for (int k = 0; k < drTXPD.Length; k++)
            {
                n += 1;
                RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", n.ToString(), "\\L", drTXPD[k]["posstr"].ToString(), "\\R", drTXPD[k]["txval"].ToString(), "\\R", drTXPD[k]["rate"].ToString(), "\\R", drTXPD[k]["iamt"].ToString(), "\\R", drTXPD[k]["camt"].ToString(), "\\R", drTXPD[k]["samt"].ToString(), "\\R", drTXPD[k]["csamt"].ToString() });
                mrtf.MoveNextRow();
            }

            // The optional second table is filtered on src only when that column exists, and its
            // rows continue the numbering.
            if (dsDataTXPD.Tables.Count > 1)
            {
                DataTable dt = dsDataTXPD.Tables[1];
                strDSFilter = "src = 'G' ";

                if (dsDataTXPD.Tables[1].Columns.Contains("src") == false)
                {
                    strDSFilter = "";
                }

                drTXPD = dt.Select(strDSFilter);

                for (j = 0; j < drTXPD.Length; j++)
                {
                    n += 1;
                    RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", n.ToString(), "\\L", drTXPD[j]["posstr"].ToString(), "\\R", drTXPD[j]["txval"].ToString(), "\\R", drTXPD[j]["rate"].ToString(), "\\R", drTXPD[j]["iamt"].ToString(), "\\R", drTXPD[j]["camt"].ToString(), "\\R", drTXPD[j]["samt"].ToString(), "\\R", drTXPD[j]["csamt"].ToString() });
                    mrtf.MoveNextRow();
                }
            }
            // The optional third table is appended under the same filtering rule.
            if (dsDataTXPD.Tables.Count > 2)
            {
                DataTable dt = dsDataTXPD.Tables[2];
                strDSFilter = "src = 'G' ";

                if (dsDataTXPD.Tables[2].Columns.Contains("src") == false)
                {
                    strDSFilter = "";
                }

                drTXPD = dt.Select(strDSFilter);

                for (j = 0; j < drTXPD.Length; j++)
                {
                    n += 1;
                    RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", n.ToString(), "\\L", drTXPD[j]["posstr"].ToString(), "\\R", drTXPD[j]["txval"].ToString(), "\\R", drTXPD[j]["rate"].ToString(), "\\R", drTXPD[j]["iamt"].ToString(), "\\R", drTXPD[j]["camt"].ToString(), "\\R", drTXPD[j]["samt"].ToString(), "\\R", drTXPD[j]["csamt"].ToString() });
                    mrtf.MoveNextRow();
                }
            }
            // A single EndTable closes the grid shared by all three source tables.
            mrtf.EndTable();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints the B2CS section in the same eight-column state and rate layout as the AT, ATA
        /// and TXPD sections, reading up to three tables.
        /// </summary>
        private void print_GSTR1A_B2CS(ref RtfDocument mrtf, DataSet dsDataB2CS)
        {
            bool bold = true;
            bool unbold = false;
            int n = 0;
            int j = 0;

            string strDSFilter = "src = 'G' ";

            DataTable dtB2CS = dsDataB2CS.Tables[0];
            // Rows of the first table are filtered to src = 'G'. Select throws if the src column
            // is missing.
            DataRow[] drAT = dtB2CS.Select(strDSFilter);

            string strHeading = "B2CS";

            clspcommon clspcommon = new clspcommon();

            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontName = "Arial";
            mrtf.FontName(ref FontName);
            mrtf.Alignment("L");

            mrtf.FontBold(ref bold);
            mrtf.TypeText(ref strHeading);


            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "L";
            mrtf.FontBold(ref unbold);
            TopBorder = LeftBorder = RightBorder = BottomBorder = true;

            // Eight widths, to match the eight cells in the header and in each row.
            RTFFunc.DefineArray(ref Colwidth, clspcommon.DArrwid(new object[] { 500, 2000, 1500, 1500, 1500, 1500, 1500, 1500 }));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\B", "\\C", "S.No.", "\\B", "\\C", "State", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "Rate", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "Cess" });
            mrtf.MoveNextRow();
            // Numbering restarts for B2CS and runs on through all three source tables.
            n = 0;

            for (int k = 0; k < drAT.Length; k++)
            {
                n += 1;
                RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", n.ToString(), "\\L", drAT[k]["posstr"].ToString(), "\\R", drAT[k]["txval"].ToString(), "\\R", drAT[k]["rate"].ToString(), "\\R", drAT[k]["iamt"].ToString(), "\\R", drAT[k]["camt"].ToString(), "\\R", drAT[k]["samt"].ToString(), "\\R", drAT[k]["csamt"].ToString() });
                mrtf.MoveNextRow();
            }
            // The second table is appended; an empty filter takes all of its rows when there is no
            // src column.
            if (dsDataB2CS.Tables.Count > 1)
            {
                DataTable dt = dsDataB2CS.Tables[1];
                strDSFilter = "src = 'G' ";

                if (dsDataB2CS.Tables[1].Columns.Contains("src") == false)
                {
                    strDSFilter = "";
                }

                drAT = dt.Select(strDSFilter);

                for (j = 0; j < drAT.Length; j++)
                {
                    n += 1;
                    RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", n.ToString(), "\\L", drAT[j]["posstr"].ToString(), "\\R", drAT[j]["txval"].ToString(), "\\R", drAT[j]["rate"].ToString(), "\\R", drAT[j]["iamt"].ToString(), "\\R", drAT[j]["camt"].ToString(), "\\R", drAT[j]["samt"].ToString(), "\\R", drAT[j]["csamt"].ToString() });
                    mrtf.MoveNextRow();
                }
            }
            // The third table is appended in the same way, with rows numbered after those of the
            // second.
            if (dsDataB2CS.Tables.Count > 2)
            {
                DataTable dt = dsDataB2CS.Tables[2];
                strDSFilter = "src = 'G' ";

                if (dsDataB2CS.Tables[2].Columns.Contains("src") == false)
                {
                    strDSFilter = "";
                }

                drAT = dt.Select(strDSFilter);

                for (j = 0; j < drAT.Length; j++)
                {
                    n += 1;
                    RTFFunc.PrintInTable11(ref mrtf, new object[] { "\\C", n.ToString(), "\\L", drAT[j]["posstr"].ToString(), "\\R", drAT[j]["txval"].ToString(), "\\R", drAT[j]["rate"].ToString(), "\\R", drAT[j]["iamt"].ToString(), "\\R", drAT[j]["camt"].ToString(), "\\R", drAT[j]["samt"].ToString(), "\\R", drAT[j]["csamt"].ToString() });
                    mrtf.MoveNextRow();
                }
            }
            // The section ends with the table closed and two empty paragraphs, the same as every
            // other section in this class.
            mrtf.EndTable();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
        }
    }
}
