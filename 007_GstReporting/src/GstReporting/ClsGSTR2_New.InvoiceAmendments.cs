/*
 * Renders section 6 of the GSTR-2 report, covering amendments to inward supplies, into an RTF
 * document as a title, a three-tier column header, a numbered column row and four subsections 6A
 * to 6D. Each subsection gets a full-width caption row followed by a 19-column body. The 6A and 6B
 * bodies come from FunFillPoint6A, which reads an invoice table and its item table from the shared
 * data set, groups invoices by GSTIN, prints one row per item and then a total row. Layout is
 * driven by class fields (border flags, colwidth, TopLineDisplay, merge arrays, MergeRowNo) and by
 * the cell strings z1 to z21. AddTable reads whatever these fields hold when it is called, so each
 * field must be set before the call that relies on it.
 */
using Excel;
using System;
using GSTRJson;
using RTFDoc;

namespace GstReporting
{
    public partial class ClsGSTR2_New: GSTR
    {
        /// <summary>
        /// Writes the whole of section 6 in a fixed order: title, header rows, column numbers, then
        /// caption and body for 6A, 6B, 6C and 6D. The bodies of 6C and 6D come from FunFillPoint6C
        /// and FunFillPoint6D.
        /// </summary>
        private void PrintPoint6(RTF mrtf, System.Data.DataTable tbl)
        {
            // The title block uses 11-point regular text with every border off, so it prints
            // without a grid.
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            // Two cells whose right edges are 500 and 16000: a narrow cell holding the section
            // number and a wide cell holding the section title.
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // \cf13 and \cf0 are RTF colour-table switches, so the number and title print in
            // colour 13 and later text returns to the default colour.
            rtfFunc.PrintInTable(ref mrtf, @"\C", @"\B", @"\cf13 6. \cf0 ", @"\B", @"\L", @"\B", @"\cf13 Amendments to details of inward supplies furnished in returns for earlier tax periods in Tables 3, 4 and 5 [including debit notes/credit notes issued and their subsequent amendments] \cf0 ");
            mrtf.EndTable();

            mrtf.NewParaGraph();
            fontbold = false;
            // The grid that follows drops to 9 points. The bottom border stays off so the heading
            // cells join the sub-heading row below them.
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;
            // The eight heading cells end on edges of the 19-column grid used later. For example,
            // 2600 is the third column edge, so "Details of original invoice" spans columns 1 to
            // 3, and 6000 is the seventh edge, so the revised details span columns 4 to 7.
            rtfFunc.DefineArray(ref colwidth, 2600, 6000, 6600, 7500, 10900, 11600, 12500, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, @"\C", "Details of original invoice/Bill of entry No", "Revised details of invoice", "Rate", "Taxable Value", "Amount", "Place of supply", "Whether input or input service/ Capital goods ", "Amount of ITC available");
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = false;
            TopBorder = false;
            // Lists the columns that are split under a grouped heading. Columns 8, 9, 14 and 15
            // are left out, matching the headings above that have no sub-columns.
            rtfFunc.DefineArray(ref TopLineDisplay, 1, 2, 3, 4, 5, 6, 7, 10, 11, 12, 13, 16, 17, 18, 19);
            rtfFunc.DefineArray(ref colwidth, 1000, 1800, 2600, 3600, 4400, 5200, 6000, 6600, 7500, 8300, 9100, 9900, 10900, 11600, 12500, 13400, 14300, 15200, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The empty strings in columns 8, 9 and 14 leave those cells blank under their single
            // headings. Column 15 carries the rest of the eligibility heading.
            rtfFunc.PrintInTable(ref mrtf, @"\C", "GSTIN", @"No.", "Date", "GSTIN", @"No.", "Date", "Value", "", "", "Integrated tax", "Central Tax", "State/UT Tax", "CESS", "", "(inclplant and machinery)/ Ineligible for ITC", "Integrated tax", "Central Tax", "State/UT Tax", "CESS");
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            // TopLineDisplay is a shared field, so it is reset here. Without the reset, the
            // partial top-line list above would also apply to every later table.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Numbered labels (1) to (19) form the column-number row under the header.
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
            rtfFunc.PrintInTable(ref mrtf, @"\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19);
            mrtf.EndTable();

            // Clears the shared cell strings so the labels do not leak into the section bodies.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            // A single 16000-wide cell gives the subsection caption the full table width.
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, @"\B", @"\L", "6A. Supplies other than import of goods or goods received from SEZ [Information furnished in Table 3 and 4 of earlier returns]-If details furnished earlier were incorrect");
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            // colwidth must be set back to the 19 column edges before the body table. The caption
            // above left it as one cell.
            rtfFunc.DefineArray(ref colwidth, 1000, 1800, 2600, 3600, 4400, 5200, 6000, 6600, 7500, 8300, 9100, 9900, 10900, 11600, 12500, 13400, 14300, 15200, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Flag 0 selects the first pair of amendment tables for 6A.
            FunFillPoint6A(mrtf, 0);
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, @"\B", @"\L", "6B. Supplies by way of import of goods or goods received from SEZ [Information furnished in Table 5 of earlier returns]-If details furnished earlier were incorrect");
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, 1000, 1800, 2600, 3600, 4400, 5200, 6000, 6600, 7500, 8300, 9100, 9900, 10900, 11600, 12500, 13400, 14300, 15200, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Flag 1 makes the same filler read the second pair of amendment tables, so 6B shares
            // the 6A layout and logic.
            FunFillPoint6A(mrtf, 1);
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, @"\B", @"\L", "6C. Debit Notes/Credit Notes [original]");
            mrtf.EndTable();


            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, 1000, 1800, 2600, 3600, 4400, 5200, 6000, 6600, 7500, 8300, 9100, 9900, 10900, 11600, 12500, 13400, 14300, 15200, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The 6C body is written by FunFillPoint6C between this table's AddTable and EndTable.
            FunFillPoint6C(mrtf);
            mrtf.EndTable();


            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, @"\B", @"\L", "6D. Debit Notes/ Credit Notes [amendment of debit notes/credit notes furnished in earlier tax periods]");
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, 1000, 1800, 2600, 3600, 4400, 5200, 6000, 6600, 7500, 8300, 9100, 9900, 10900, 11600, 12500, 13400, 14300, 15200, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The 6D body is written by FunFillPoint6D within the same table framing as 6A to 6C.
            FunFillPoint6D(mrtf);
            mrtf.EndTable();

            mrtf.EndTable();
            // Starts a new paragraph so anything written after section 6 begins below it.
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Prints the amendment rows for 6A (flag 0) or 6B (flag 1). The invoice table supplies the
        /// invoice-level columns 1 to 7 and 14, and the item table rows with the same invId supply
        /// the rate, amount and ITC columns. Running totals are kept in class fields and printed as
        /// a final Total row when any of them is non-zero.
        /// </summary>
        private void FunFillPoint6A(RTF mrtf, int flag)
        {
            // The accumulators are class fields. Without this reset, the 6B totals would include
            // the 6A totals.
            dCessAmt_ITC = diamt_ITC = dcamt_ITC = dsamt_ITC = dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;
            string tbl1 = "TblAmd1";
            string tbl2 = "TblAmd2";
            // Any flag other than 1, including 0, keeps TblAmd1 and TblAmd2.
            if (flag == 1)
            {
                tbl1 = "TblAmd3";
                tbl2 = "TblAmd4";
            }

            // tsD is indexed by name, and DataTableCollection returns null for a missing name, so
            // tsD.DefaultView below would then throw.
            System.Data.DataTable tsD = data.Tables[tbl1];
            System.Data.DataTable tsI = data.Tables[tbl2];
            System.Data.DataView view = tsD.DefaultView;
            // The view is the table's DefaultView, which is shared. Clearing it first lets the
            // distinct list see every row, even if an earlier pass left a per-GSTIN filter on it.
            view.RowFilter = "";
            // ToTable with distinct set to true returns one row per ctin value, in the order the
            // values first appear.
            System.Data.DataTable distinctTable1 = view.ToTable(true, "ctin");
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
            foreach (System.Data.DataRow dr in distinctTable1.Rows)
            {

                // Invoices with a blank ctin are skipped entirely. They are never printed and
                // never counted in the totals.
                if (dr["ctin"].ToString() != "")
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                    // z4, the revised GSTIN, is set once per GSTIN group. The per-invoice clear
                    // below leaves it out so that every invoice in the group keeps it.
                    z4 = dr["ctin"].ToString() ;
                    // Narrows the view to this GSTIN's invoices, so view.Count and view[j] run
                    // over that group only.
                    view.RowFilter = string.Format("ctin = '{0}'", dr["ctin"]);
                    for (int j = 0; j < view.Count; j++)
                    {
                        z1 = z2 = z3 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                        System.Data.DataRowView drv = view[j];
                        SupStateCode = drv["state_cd"].ToString();
                        // When oldctin is blank, the original GSTIN column repeats the current
                        // ctin.
                        z1 = drv["oldctin"].ToString().Trim() == "" ? drv["ctin"].ToString() : drv["oldctin"].ToString();                                                     //Supplier GSTIN
                        // Items are matched to their invoice by an unquoted invId comparison in
                        // the Select expression.
                        System.Data.DataRow[] rows = tsI.Select("invId=" + drv["invId"].ToString(), "");
                        z2 = drv["orginum"].ToString();                                                     //Invoice No.
                        z3 = ValDate(drv["orgidt"]);                         //Date
                        z7 = ConvertToNum(drv["val"]).ToString();                                                       //Invoice Value
                        // The invoice value is added once per invoice, not per item. An invoice
                        // with no matching item rows still adds its value but prints no row.
                        dval = dval + System.Convert.ToDouble(z7 == "" ? "0" : z7);
                        z5 = drv["inum"].ToString();                         //Revised Invoice No.
                        z6 = ValDate(drv["idt"]);                            //Date
                        z14 = drv["strpos"].ToString();                                             //Place of supply

                        // Each item is printed as its own table row, bracketed by AddTable and
                        // EndTable calls.
                        for (int i = 0; i < rows.Length; i++)
                        {
                            // Starts a vertical merge of the invoice-level columns 1 to 7 and 14
                            // when an invoice has more than one item. For example, with three
                            // items: i=0 sets MergeRowNo to 1 and opens a row; i=1 and i=2 each
                            // close the previous row, set MergeRowNo to 2 and open a continuation
                            // row; after i=2 the last-row check closes the table and clears the
                            // merge.
                            if (i == 0 && i < rows.Length - 1)
                            {
                                rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 5, 6, 7, 14);
                                rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 5, 6, 7, 14);
                                MergeRowNo = 1;
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (i > 0)
                            {
                                mrtf.EndTable();
                                MergeRowNo = 2;
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else
                            {
                                // A single-item invoice opens a plain row. After the previous
                                // invoice, the last-row check has already returned MergeRowNo to
                                // 0.
                                if (MergeRowNo == 0)
                                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            System.Data.DataRow dri = rows[i];
                            // Only the item-level cells are cleared. z1 to z7 and z14 keep the
                            // invoice values on every item row, where the merge joins them.
                            z8 = z9 = z10 = z11 = z12 = z13 = z15 = z16 = z17 = z18 = z19 = "";
                            z8 = ConvertToNum(dri["Rate"]).ToString();
                            z10 = ConvertToNum(dri["iamt"]).ToString();
                            z11 = ConvertToNum(dri["camt"]).ToString();
                            z12 = ConvertToNum(dri["samt"]).ToString();
                            z13 = ConvertToNum(dri["CessAmt"]).ToString();
                            // Prefers a txval column when the item table has one and falls back to
                            // val otherwise.
                            if(dri.Table.Columns.Contains("txval"))
                             z9 = ConvertToNum(dri["txval"]).ToString();
                            else z9 = ConvertToNum(dri["val"]).ToString();
                            // Eligibility is matched case-insensitively and after trimming.
                            // "INPUT" becomes Input, "CAPITAL" becomes Capital, blank or "NO" prints as No,
                            // and any other code is labelled by retEligibility.
                            string  ITC_Ava = dri["eligibilitytype"].ToString().Trim().ToUpper() == "INPUT" ? "Input" : ( dri["eligibilitytype"].ToString().Trim().ToUpper() == "CAPITAL" ? "Capital" : ((dri["eligibilitytype"].ToString().Trim() == "" || dri["eligibilitytype"].ToString().Trim().ToUpper() == "NO") ? "No" : retEligibility(dri)));
                            z15 = ITC_Ava;
                            z16 = ConvertToNum(dri["igstavbl"]).ToString();
                            z17 = ConvertToNum(dri["cgstavbl"]).ToString();
                            z18 = ConvertToNum(dri["sgstavbl"]).ToString();
                            z19 = ConvertToNum(dri["cessavbl"]).ToString();
                            // A "NO" eligibility is overridden when any ITC amount is non-zero.
                            // For example, "no " with igstavbl 18 first prints as No; the sum is
                            // 18, so the row is switched to "IP" and relabelled by retEligibility.
                            // A blank eligibility is not overridden.
                            if (ConvertToNum(dri["igstavbl"]) + ConvertToNum(dri["cgstavbl"]) + ConvertToNum(dri["sgstavbl"]) + ConvertToNum(dri["cessavbl"]) != 0 && dri["eligibilitytype"].ToString().Trim().ToUpper() =="NO")
                            {
                                // Writes into the data set row itself, so any later reader of this
                                // item table sees "IP" instead of "NO".
                                dri["eligibilitytype"] = "IP";
                                ITC_Ava = retEligibility(dri);
                                z15 = ITC_Ava;
                            }
                            // Totals are built by parsing back the strings just formatted, and an
                            // empty string counts as zero.
                            dtxval = dtxval + System.Convert.ToDouble(z9 == "" ? "0" : z9);
                            diamt = diamt + System.Convert.ToDouble(z10 == "" ? "0" : z10);
                            dcamt = dcamt + System.Convert.ToDouble(z11 == "" ? "0" : z11);
                            dsamt = dsamt + System.Convert.ToDouble(z12 == "" ? "0" : z12);
                            dCessAmt = dCessAmt + System.Convert.ToDouble(z13 == "" ? "0" : z13);

                            diamt_ITC = diamt_ITC + System.Convert.ToDouble(z16 == "" ? "0" : z16);
                            dcamt_ITC = dcamt_ITC + System.Convert.ToDouble(z17 == "" ? "0" : z17);
                            dsamt_ITC = dsamt_ITC + System.Convert.ToDouble(z18 == "" ? "0" : z18);
                            dCessAmt_ITC = dCessAmt_ITC + System.Convert.ToDouble(z19 == "" ? "0" : z19);

                            // Cells go out in column order 1 to 19, with alignment markers placed
                            // before the groups they govern.
                            rtfFunc.PrintInTable(ref mrtf, @"\L", z1, z2, @"\C", z3, @"\L", z4, z5, @"\C", z6, @"\R", z7, z8, z9, z10, z11, z12, z13, @"\R", z14, z15, @"\R", z16, z17, z18, z19);

                            // The last item closes its row and clears the merge settings, so the
                            // next invoice starts unmerged. This also applies to a single-item
                            // invoice, where i is both 0 and the last index.
                            if (i == rows.Length - 1)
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
            // FunFillPoint6C_UR runs before the totals check, so the Total row reflects whatever
            // the accumulators hold after that call.
            FunFillPoint6C_UR(mrtf);
            // A section with nothing to show prints no Total row at all.
            if (dval != 0 ||
               dtxval != 0 ||
               diamt != 0 ||
               dcamt != 0 ||
               dsamt != 0 ||
               dCessAmt != 0 ||
               diamt_ITC != 0 ||
               dcamt_ITC != 0 ||
               dsamt_ITC != 0 ||
               dCessAmt_ITC != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // z20 and z21 are cleared as well, so no stale text from other sections reaches
                // this row.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                // "0.00" fixes two decimals, so 1234.5 prints as 1234.50.
                z9 = dtxval.ToString("0.00");
                z10 = diamt.ToString("0.00");
                z11 = dcamt.ToString("0.00");
                z12 = dsamt.ToString("0.00");
                z13 = dCessAmt.ToString("0.00");
                z16 = diamt_ITC.ToString("0.00");
                z17 = dcamt_ITC.ToString("0.00");
                z18 = dsamt_ITC.ToString("0.00");
                z19 = dCessAmt_ITC.ToString("0.00");
                z7 = dval.ToString("0.00");
                // Only the money columns 7, 9 to 13 and 16 to 19 are filled in, with "Total" in
                // column 1. The rate, place of supply and eligibility cells stay blank.
                rtfFunc.PrintInTable(ref mrtf, @"\R", "\\B", z1, z2, z3, z4, z5, z6, @"\B", z7, z8, @"\B", z9, @"\B", z10, @"\B", z11, @"\B", z12, @"\B", z13, z14, z15, @"\B", z16, @"\B", z17, @"\B", z18, @"\B", z19);
                mrtf.EndTable();
            }


        }
    }
}
