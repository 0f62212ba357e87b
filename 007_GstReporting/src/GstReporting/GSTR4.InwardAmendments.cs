/*
 * Writes section 5 of the return, the amendments to inward supplies, into an RTF document, and
 * adds the line-item rows that an invoice table uses. PrintPt5 prints the section heading, a
 * grouped header, a column-number row and three sub-section captions, and calls FunFillPoint5A, 5B
 * and 5C between opening and ending a 14-column table. The fill methods and LineItemFillPoint4D
 * share class fields: the z1–z21 cell strings, the layout arrays, MergeRowNo and the
 * dval/dtxval/diamt/dcamt/dsamt/dCessAmt totals. To merge an invoice's columns across its item
 * rows, they end and reopen tables and reset MergeRowNo to 0 when done.
 */
using System;
using System.Data;
using System.Web;
using System.Linq;
using System.Xml.XPath;
using ImportExportLibrary;
using Microsoft.Practices.EnterpriseLibrary.Data;
using NativeExcel;
using GSTExtLib;
using RTFDoc;
using System.Dynamic;
using GSTRJson;

namespace GstReporting
{
    public partial class GSTR4 : GSTR
    {
        /// <summary>
        /// Prints one row per item in dritems under invoice-level cells z1–z4 and z11, which the
        /// caller sets beforehand, and adds each item's amounts to the shared totals, which this
        /// method never resets.
        /// </summary>
        private void LineItemFillPoint4D(RTF mrtf, DataRow[] dritems, string InvType)
        {
            // With no items, one centred row is printed from whatever z1–z11 hold, no totals
            // change, and no table of its own is opened or ended.
            if (dritems.Length == 0)
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
            for (int i = 0; i < dritems.Length; i++)
            {
                // True only for the first of two or more items, so the table opened here starts a
                // merge of columns 1–4 and 11 down the invoice's rows.
                if (i == 0 && i < dritems.Length - 1)
                {
                    rtfFunc.DefineArray(ref MergeCols1, new object[] { 1, 2, 3, 4, 11 });//1 base number
                    rtfFunc.DefineArray(ref MergeCols2, new object[] { 1, 2, 3, 4, 11 });
                    MergeRowNo = 1;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                        ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if (i > 0)
                {
                    // Each later item ends the previous table and reopens with MergeRowNo 2, so
                    // the merged columns continue into this row rather than starting a new merge.
                    mrtf.EndTable();
                    MergeRowNo = 2;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                        ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if (MergeRowNo == 0)
                {
                    // Reached only for a single-item list; a plain table is opened only when no
                    // merge is active, that is, when MergeRowNo is 0.
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                        ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                        ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                DataRow dr = dritems[i];
                // z1–z4 and z11 are kept, since they carry the invoice-level values shown in the
                // merged columns; only the per-item cells are cleared.
                z5 = z6 = z7 = z8 = z9 = z10 = z12 = z13 = z14 = z15 = z16 = "";
                // For "at" the taxable value stays empty, and central and state tax are filled
                // only for "b2b", "exp" and "at".
                if (dr != null)
                {
                    if (InvType != "at")
                        z6 = ConvertToNum(dr["txval"]).ToString();
                    z5 = ConvertToNum(dr["Rate"]).ToString();
                    z7 = ConvertToNum(dr["iamt"]).ToString();
                    // For any other InvType, z8 and z9 stay empty and add 0 to the central and
                    // state totals.
                    if (InvType == "b2b" || InvType == "exp" || InvType == "at")
                    {
                        z8 = ConvertToNum(dr["camt"]).ToString();
                        z9 = ConvertToNum(dr["samt"]).ToString();
                    }
                    // The DataRow indexer throws when no column has the given name, so tables that
                    // name the cess column CsAmt fall back to it here.
                    try
                    {
                        z10 = ConvertToNum(dr["CessAmt"]).ToString();
                    }
                    catch
                    {
                        z10 = ConvertToNum(dr["CsAmt"]).ToString();
                    }
                }
                // Totals are rebuilt from the printed strings, and an empty string counts as 0;
                // the value goes through ToString and back through the current culture.
                dtxval += Convert.ToDouble(z6 == "" ? "0" : z6);
                diamt += Convert.ToDouble(z7 == "" ? "0" : z7);
                dcamt += Convert.ToDouble(z8 == "" ? "0" : z8);
                dsamt += Convert.ToDouble(z9 == "" ? "0" : z9);
                dCessAmt += Convert.ToDouble(z10 == "" ? "0" : z10);
                // The backslash tokens are format switches that apply to the cells after them and
                // are not cells: eleven values z1–z11 are printed.
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11);
                // After the last item the table is ended and the merge settings are set back to
                // {0} with MergeRowNo 0, so the next table starts unmerged.
                if (i == dritems.Length - 1)
                {
                    mrtf.EndTable();
                    rtfFunc.DefineArray(ref MergeCols1, new object[] { 0 });
                    rtfFunc.DefineArray(ref MergeCols2, new object[] { 0 });
                    MergeRowNo = 0;
                }
            }
        }
        /// <summary>
        /// Builds the section 5 layout as a stack of tables that are each opened and ended in turn;
        /// the border flags and arrays are class fields that each step sets before its AddTable.
        /// </summary>
        private void PrintPt5(RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            // Two columns, a narrow one for the "5." and a full-width one for the title; colwidth
            // values act as right edges that end at 16000.
            rtfFunc.DefineArray(ref colwidth, new object[] { 500, 16000 });
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2, 3});
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2, 3});
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The \cf13 and \cf0 control words inside the strings switch the RTF text colour for
            // the number and title and then set it back.
            rtfFunc.PrintInTable(ref mrtf, "\\C", @"\B", @"\cf13 5. \cf0 ", @"\B", "\\L", @"\B", @"\cf13 Amendments to details of inward supplies furnished in returns for earlier tax periods in Table 4 [including debit notes/credit notes and their subsequent amendments]  \cf0");
            mrtf.EndTable();

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // These edges line up with the 14-column grid used below: 3800 spans columns 1–3, 8700
            // spans 4–7, 9400 is column 8, 10500 is column 9, 14900 spans 10–13 and 16000 is
            // column 14.
            rtfFunc.DefineArray(ref colwidth, new object[] { 3800, 8700, 9400, 10500, 14900, 16000 });
            // Line removal is set back to {0} here and stays that way for every later table in
            // this section.
            rtfFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            rtfFunc.DefineArray(ref RightLineRemove, new object[] { 0});
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C",
                "Details of original invoice", "Revised details of invoice",  "Rate", "Taxable value", "Amount","Place of Supply (Name of State)");
            mrtf.EndTable();


            // With TopBorder off, the sub-header continues the cells above it.
            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, new object[] { 1600, 2700, 3800, 5400, 6500, 7600, 8700, 9400, 10500, 11600, 12700, 13800, 14900, 16000 });
            // Top lines are drawn for every column except 8, 9 and 14 (Rate, Taxable value, Place
            // of Supply), which have no sub-heading and print as empty cells below.
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 1, 2, 3, 4, 5, 6, 7,10, 11, 12, 13 });

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C",
                "GSTIN", "No.", "Date",
                "GSTIN", "No.", "Date", "Value", "", "", "Integrated Tax", "Central Tax", "State/ UT Tax", "Cess","");
            mrtf.EndTable();


            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // From here on no per-column top lines are requested; the full borders are set on the
            // line before.
            rtfFunc.DefineArray(ref TopLineDisplay, new object[] { 0 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // z15–z21 are set but not printed; the row prints only the fourteen numbers "(1)" to
            // "(14)", one per column.
            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)";
            z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)";
            z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)";
            z16 = "(16)"; z17 = "(17)"; z18 = "(18)"; z19 = "(19)"; z20 = "(20)"; z21 = "(21)";
            rtfFunc.PrintInTable(ref mrtf, "\\C",
                z1, z2, z3,
                z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14);

            mrtf.EndTable();

            // A single full-width column carries each sub-section caption in bold, left-aligned.
            rtfFunc.DefineArray(ref colwidth, new object[] { 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                    ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "5A. Supplies [Information furnished in Table 4 of earlier returns]-If details furnished earlier were incorrect");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // The 14-column grid is set again because the caption table before it changed colwidth
            // to one column.
            rtfFunc.DefineArray(ref colwidth, new object[] { 1600, 2700, 3800, 5400, 6500, 7600, 8700, 9400, 10500, 11600, 12700, 13800, 14900, 16000 });


            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                    ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The fill method opens and ends its own tables for each invoice inside the table
            // opened just before it.
            FunFillPoint5A(mrtf);
            mrtf.EndTable();
            rtfFunc.DefineArray(ref colwidth, new object[] { 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "5B. Debit Notes/Credit Notes [original)]");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, new object[] { 1600, 2700, 3800, 5400, 6500, 7600, 8700, 9400, 10500, 11600, 12700, 13800, 14900, 16000 });

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                    ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FunFillPoint5B(mrtf);
            mrtf.EndTable();
            rtfFunc.DefineArray(ref colwidth, new object[] { 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "5C. Debit Notes/ Credit Notes [amendment of debit notes/credit notes furnished in earlier tax periods]");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, new object[] { 1600, 2700, 3800, 5400, 6500, 7600, 8700, 9400, 10500, 11600, 12700, 13800, 14900, 16000 });

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                    ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FunFillPoint5C(mrtf);
            mrtf.EndTable();
            // Clears every cell string so that the next section does not print values left over
            // from 5C.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Prints one block per revised invoice from table "Tblb2ba", grouped by counterparty
        /// GSTIN. Each rate row of an invoice gets its own printed row, with the invoice-level
        /// columns merged, and a Total row follows when any total is non-zero.
        /// </summary>
        private void FunFillPoint5A(RTF mrtf)
        {
            Double d = 0, ev = 0;
            // Totals are zeroed on entry, so the Total row covers only 5A even though
            // LineItemFillPoint4D adds to the same fields.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;
            DataView dv = data.Tables["Tblb2ba"].DefaultView;
            dv.RowFilter = "";
            // ToTable with distinct set to true gives one row per ctin value, so each GSTIN's
            // invoices are printed together once.
            DataTable dt = dv.ToTable(true, new string[] { "ctin" });
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
            foreach (DataRow dr in dt.Rows)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                z4 = dr["ctin"].ToString();
                dv.RowFilter = string.Format("ctin = '{0}'", dr["ctin"]);
                for (int i = 0; i < dv.Count; i++)
                {
                    z1 = z2 = z3 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = "";
                    DataRowView drv = dv[i];
                    SupStateCode = drv["pos"].ToString().Trim();
                    z1 = dr["ctin"].ToString();
                    DataRow[] childrows = drv.Row.GetChildRows("Relb2ba");
                    z2 = ConvertToNum(drv["orginum"]).ToString();
                    z3 = ValDate(drv["orgidt"]);
                    z7 = ConvertToNum(drv["val"]).ToString();
                    dval += Convert.ToDouble(z7 == "" ? "0" : z7);
                    z5 = ConvertToNum(drv["inum"]).ToString();

                    z6 = ValDate(drv["idt"]);
                    z14 = drv["strpos"].ToString();

                    // Same merge scheme as LineItemFillPoint4D, but it merges columns 1–7 and 14.
                    // For three rate rows: j=0 opens with MergeRowNo 1, j=1 and j=2 each end and
                    // reopen with MergeRowNo 2, and after j=2 the merge is reset to 0.
                    for (int j = 0; j < childrows.Length; j++)
                    {
                        if (j == 0 && j < childrows.Length - 1)
                        {
                            rtfFunc.DefineArray(ref MergeCols1, new object[] { 1, 2, 3, 4, 5, 6, 7, 14 });//1 base number
                            rtfFunc.DefineArray(ref MergeCols2, new object[] { 1, 2, 3, 4, 5, 6, 7, 14 });
                            MergeRowNo = 1;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (j > 0)
                        {
                            mrtf.EndTable();
                            MergeRowNo = 2;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        else if (MergeRowNo == 0)
                        {
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
                                ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol,
                                ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                        }
                        DataRow dr1 = childrows[j];
                        // The invoice-level cells z1–z7 and z14 are kept across child rows; only
                        // the per-rate cells are cleared.
                        z8 = z9 = z10 = z11 = z12 = z13 = z15 = z16 = z17 = z18 = z19 = "";
                        d = 0;
                        // When the item table has no Rate column, the rate is the sum of its split
                        // rates; for example, irt 0, crt 9 and srt 9 give 18.
                        if (dr1.Table.Columns.Contains("Rate")) d = ConvertToNum(dr1["Rate"]);
                        else
                            d = ConvertToNum(dr1["irt"]) + ConvertToNum(dr1["crt"]) + ConvertToNum(dr1["srt"]);
                        z8 = d.ToString();

                        z10 = ConvertToNum(dr1["iamt"]).ToString();
                        z11 = ConvertToNum(dr1["camt"]).ToString();
                        z12 = ConvertToNum(dr1["samt"]).ToString();
                        ev = 0;
                        // Cess is read from CessAmt, or from CsAmt when CessAmt is not a column,
                        // as the indexer throws for a missing name.
                        try
                        {
                            ev = ConvertToNum(dr1["CessAmt"]);
                        }
                        catch
                        {
                            ev = ConvertToNum(dr1["CsAmt"]);
                        }
                        z13 = ev.ToString();
                        // Taxable value comes from txval when that column exists, and from the
                        // row's val otherwise.
                        if (dr1.Table.Columns.Contains("txval"))
                            z9 = ConvertToNum(dr1["txval"]).ToString();
                        else
                            z9 = ConvertToNum(dr1["val"]).ToString();
                        if (dr1.Table.Columns.Contains("txval"))
                            z9 = ConvertToNum(dr1["txval"]).ToString();
                        else
                            z9 = ConvertToNum(dr1["val"]).ToString();
                        dtxval += Convert.ToDouble(z9 == "" ? "0" : z9);
                        diamt += Convert.ToDouble(z10 == "" ? "0" : z10);
                        dcamt += Convert.ToDouble(z11 == "" ? "0" : z11);
                        dsamt += Convert.ToDouble(z12 == "" ? "0" : z12);
                        dCessAmt += Convert.ToDouble(z13 == "" ? "0" : z13);


                        // Fourteen values, z1 to z14, fill the fourteen columns; the switches set
                        // left, centre and right alignment for the cells that follow them.
                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\L", z4, z5, "\\C", z6, "\\R", z7,
                            z8, z9, z10, z11, z12, z13, "\\R", z14);
                        if (j == childrows.Length - 1)
                        {
                            mrtf.EndTable();
                            rtfFunc.DefineArray(ref MergeCols1, new object[] { 0 });
                            rtfFunc.DefineArray(ref MergeCols2, new object[] { 0 });
                            MergeRowNo = 0;
                        }
                    }
                }
            }
            // If every total is zero, including when Tblb2ba has no rows, no Total row is printed.
            if ((dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0))
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                    ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, 
               ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                // Only the amount columns are filled, each to two decimals, so 1234.5 prints as
                // "1234.50"; every other cell is blank.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z9 = dtxval.ToString("0.00");
                z10 = diamt.ToString("0.00");
                z11 = dcamt.ToString("0.00");
                z12 = dsamt.ToString("0.00");
                z13 = dCessAmt.ToString("0.00");
                z7 = dval.ToString("0.00");
                // Column 7 holds the summed invoice value and columns 9–13 the taxable,
                // integrated, central, state/UT and cess totals, each printed in bold.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, z2, z3, z4, z5, z6, "\\B", z7, z8, "\\B", z9, "\\B", z10, "\\B", z11, "\\B", z12, "\\B", z13, z14);

                mrtf.EndTable();
            }
        }
    }
}
