/*
 * Renders two sections of a tax return as RTF tables: section 7 lists amendments to outward supply
 * turnover and tax, and section 8 lists advances paid and adjusted, with a separate helper filling
 * rate-wise rows for a table 6 body. Every table goes through mrtf.AddTable, which reads a long
 * set of class-level layout fields (column widths, borders, merges, line removal), so each section
 * sets those fields before it opens a table and resets them afterwards. Cell text is staged in the
 * shared z1..z21 string fields and running totals in the shared d* double fields. The fill helpers
 * print data rows into a table their caller has already opened, then open and close their own
 * table for the bold Total row.
 */
using System;
using System.Linq;
using System.Data; 
using RTFDoc;
using System.Windows;
using GSTRJson;
using GSTExtLib;

namespace GstReporting
{
    public partial class GSTR4 : GSTR
    {
        /// <summary>
        /// Prints one row per record of tblOutwardSupliedTax (rate, original turnover, CGST, SGST)
        /// into the table the caller has open, then a Total row in a table of its own. If the table
        /// is missing, it prints one blank centred row of four cells and returns. If the table has
        /// no rows, it prints that same blank row.
        /// </summary>
        private void FunFillPoint6(RTF mrtf)
        {
            // The totals are class fields shared with other sections, so they are zeroed before
            // summing. Only dval, dcamt and dsamt are added to in this method. dtxval, diamt and
            // dCessAmt stay at zero here.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;
            DataTable dtorgref;
            DataTable tblold;
            dtorgref = data.Tables["tblOutwardSupliedTax"];
            // A missing table is not an error. The section still gets one empty row, so the
            // printed table keeps its shape.
            if (dtorgref == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";

                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4);

                return;
            }
            // Clearing RowFilter on DefaultView makes ToTable copy every row. DefaultView is the
            // table's shared view, so this also removes any filter another caller had set on it.
            DataView dvd = dtorgref.DefaultView;
            dvd.RowFilter = "";
            tblold = dvd.ToTable();
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
            if (tblold.Rows.Count > 0)
            {
                foreach (DataRow dr in tblold.Rows)
                {
                    // Each row starts from empty strings, so no value from the previous row or
                    // another section can end up in a cell.
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                    z1 = dr["GSTRate"].ToString();
                    z2 = ConvertToNum(dr["OriginalTurnover"]).ToString();
                    z3 = ConvertToNum(dr["CGSTAmount"]).ToString();
                    z4 = ConvertToNum(dr["SGSTAmount"]).ToString();
                    // Each cell string is parsed back to double for the running sum, and an empty
                    // string counts as 0. For example, turnovers "1000" and "250.5" give dval =
                    // 1250.5.
                    dval = dval + System.Convert.ToDouble(z2 == "" ? "0" : z2);
                    dcamt = dcamt + System.Convert.ToDouble(z3 == "" ? "0" : z3);
                    dsamt = dsamt + System.Convert.ToDouble(z4 == "" ? "0" : z4);

                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, z3, z4);

                }
                // The Total row appears only when at least one sum is nonzero, so a table whose
                // amounts are all zero ends without a Total line.
                if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
                {
                    // No layout fields are set here, so the Total table uses whatever column
                    // widths and borders the caller left in the shared fields. Those are normally
                    // the same as the data rows above.
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    z1 = "Total";
                    // The "0.00" format always gives two decimals. For example, 1250.5 prints as
                    // "1250.50" and 0 prints as "0.00".
                    z2 = dval.ToString("0.00");
                    z3 = dcamt.ToString("0.00");
                    z4 = dsamt.ToString("0.00");

                    // "\\B" is passed before each of the four values, and the row starts with
                    // "\\R" instead of the "\\C" used for the blank row.
                    rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4);
                    mrtf.EndTable();
                }

            }
            else
            {
                //print blank line
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4);
            }
        }

        /// <summary>
        /// Writes the section 7 heading and a two-row column header, opens the body table, and lets
        /// FunFillPoint7 add the data and Total rows. Font and layout are set through shared fields
        /// before each AddTable call, because AddTable takes all of them by ref on every call.
        /// </summary>
        private void PrintPt7(RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";
            // FontSize and FontBold apply the values just stored in fontsize and fontbold. These
            // must be assigned first, because the calls read the fields by ref.
            mrtf.FontSize(ref fontsize, ref  fb);
            mrtf.FontBold(ref fontbold);

            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;
            // The heading table has two cells, a narrow one for the section number and one
            // reaching 16000. Every colwidth array in this file ends at 16000.
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // \cf13 and \cf0 are RTF colour-table switches. They colour the number and title text
            // and then return to the default colour.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 7. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Amendments to Outward Supply details furnished in returns for earlier tax periods in Table No. 6 \\cf0");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // Header row 1 has four cells: Quarter, Rate, Original details and Revised details.
            // Its bottom border is off so it joins the second header row below. MergeCols1,
            // MergeCols2 and MergeRowNo are set for this table and read by AddTable.
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 10000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            rtfFunc.DefineArray(ref MergeCols1, 1, 2);
            rtfFunc.DefineArray(ref MergeCols2, 1, 2);
            MergeRowNo = 1;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "Quarter", "Rate", "Original details", "Revised details");
            mrtf.EndTable();


            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;

            // Header row 2 splits the last two headings into three cells each, giving eight
            // columns. MergeCols1 and MergeCols2 still hold 1,2 from the previous table, and the
            // first two cells are left blank under Quarter and Rate.
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8000, 10000, 12000, 14000, 16000);
            MergeRowNo = 2;

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "Turnover", "Central Tax", "State/UT tax", "Turnover", "Central Tax", "State/UT Tax");
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;



            // Merge and top-line settings are cleared before the body table opens. Otherwise the
            // header's merge of columns 1 and 2 would carry into every data row.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // All 21 z fields get column numbers, but this table prints only z1..z8. The rest are
            // cleared again when the method ends.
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

            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8);
            // Data rows and the blank-row fallback go into the eight-column table opened just
            // above. FunFillPoint7 opens a separate table only for its Total row.
            FunFillPoint7(mrtf);

            mrtf.EndTable();
            // The z fields are shared with every other section, so they are cleared before the
            // next section reads them.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            mrtf.NewParaGraph();

        }
        /// <summary>
        /// Prints one row per record of tblOutwardSupliedTaxA, with original and revised turnover,
        /// CGST and SGST. It keeps six running sums and prints them in a bold Total row. A missing
        /// or empty table gives one blank row of eight cells instead.
        /// </summary>
        private void FunFillPoint7(RTF mrtf)
        {
            // The original sums and the revised (_rev) sums are separate field sets. All six must
            // be zeroed here, because other sections reuse dval, dcamt and dsamt.
            dval = dcamt = dsamt = 0;
            dval_rev = dcamt_rev = dsamt_rev = 0;

            DataTable dt;
            DataTable dt_rec;
            dt = data.Tables["tblOutwardSupliedTaxA"];

            if (dt == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8);
                return;
            }


            DataView dvd = dt.DefaultView;
            dvd.RowFilter = "";

            dt_rec = dvd.ToTable();
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = "";

            if (dt_rec.Rows.Count > 0)
            {
                foreach (DataRow dr in dt_rec.Rows)
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = "";
                    int nm = 0;
                    // A blank Quarter leaves nm at 0. A value that does not parse as an integer
                    // makes Convert.ToInt32 throw FormatException and stops the section.
                    if (dr["Quarter"].ToString().Trim() != "")
                    {
                        nm = Convert.ToInt32(dr["Quarter"].ToString());
                    }
                    // The Quarter cell shows getmonthname's result for nm, not the raw number.
                    z1 = getmonthname(nm);
                    z2 = dr["GSTRate"].ToString();
                    z3 = ConvertToNum(dr["OriginalTurnover"]).ToString();
                    z4 = ConvertToNum(dr["CGSTAmount"]).ToString();
                    z5 = ConvertToNum(dr["SGSTAmount"]).ToString();
                    z6 = ConvertToNum(dr["RevisedTurnover"]).ToString();
                    z7 = ConvertToNum(dr["CGSTRevAmount"]).ToString();
                    z8 = ConvertToNum(dr["SGSTRevAmount"]).ToString();

                    dval = dval + System.Convert.ToDouble(z3 == "" ? "0" : z3);
                    dcamt = dcamt + System.Convert.ToDouble(z4 == "" ? "0" : z4);
                    dsamt = dsamt + System.Convert.ToDouble(z5 == "" ? "0" : z5);
                    dval_rev = dval_rev + System.Convert.ToDouble(z6 == "" ? "0" : z6);
                    dcamt_rev = dcamt_rev + System.Convert.ToDouble(z7 == "" ? "0" : z7);
                    dsamt_rev = dsamt_rev + System.Convert.ToDouble(z8 == "" ? "0" : z8);

                    // "\\C" comes before the Quarter cell and "\\R" before the rate and amount
                    // cells that follow.
                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\R", z2, z3, z4, z5, z6, z7, z8);
                }

                // The Total row prints if any of the six sums is nonzero. It is printed into a new
                // table built from the eight-column layout PrintPt7 left in the shared fields.
                if (dval != 0 || dcamt != 0 || dsamt != 0 || dval_rev != 0 || dcamt_rev != 0 || dsamt_rev != 0)
                {
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    z1 = "Total";
                    // z2 stays empty, so the Rate column is blank on the Total row. Only the six
                    // amount columns carry sums.
                    z3 = dval.ToString("0.00");
                    z4 = dcamt.ToString("0.00");
                    z5 = dsamt.ToString("0.00");
                    z6 = dval_rev.ToString("0.00");
                    z7 = dcamt_rev.ToString("0.00");
                    z8 = dsamt_rev.ToString("0.00");
                    rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7, "\\B", z8);
                    mrtf.EndTable();
                }
            }
            else
            {
                //print blank line
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8);
            }


        }
        /// <summary>
        /// Writes section 8: a heading, a two-row column header, a column-number row, then labelled
        /// blocks 8A(1), 8A(2), 8B(1) and 8B(2), each filled by its own helper. After that comes
        /// part II, one group of amendment rows per distinct omon value from tblATA and tblATPDA,
        /// and finally a Total row if any amendment sum is nonzero.
        /// </summary>
        private void PrintPt8(RTF mrtf)
        {
            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref  fb);
            mrtf.FontBold(ref fontbold);


            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;
            // Same two-cell heading layout as section 7. LeftLineRemove and RightLineRemove are
            // set to 1,2,3 for this table and replaced by 0 before the header.
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);





            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 8. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13  Consolidated Statement of Advances paid/Advance adjusted on account of receipt of supply \\cf0 ");
            mrtf.EndTable();
            mrtf.NewParaGraph();


            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // Header row 1 has four cells, with Amount spanning the last column. MergeCols1,
            // MergeCols2 and MergeRowNo are not set here, so AddTable gets whatever the last
            // section left in them.
            LeftBorder = true;
            RightBorder = true;
            TopBorder = true;
            BottomBorder = false;

            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
          
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Rate", "Gross Advance Paid", "Place of supply (Name of State)", "Amount");
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = false;
            // Header row 2 has seven cells. The top border is off, and TopLineDisplay 4,5,6,7 is
            // passed for the four tax columns under Amount, which are Integrated, Central,
            // State/UT and Cess.
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8000, 10000, 12000, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 4, 5, 6, 7);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "Integrated Tax", "Central Tax", "State/UT Tax", "Cess");

            mrtf.EndTable();


            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            // TopLineDisplay is reset so the column-number table and the data tables below do not
            // reuse the header's top-line setting.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Only z1..z7 are printed in this seven-column row. The other z fields get values that
            // this method never prints before it clears them at the end.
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
            z20 = "(14)";
            z21 = "(15)";
            z14 = "(16)";
            z15 = "(17)";
            z16 = "(18)";
            z18 = "(19)";
            z19 = "(20)";
            z17 = "(21)";

            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
            mrtf.EndTable();

            // A single full-width column is used for the block labels. colwidth is switched back
            // to seven columns before each data block.
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "I Information for the current quarter");
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "8A. Advance amount paid for reverse charge supplies in the tax period (tax amount to be added to output tax liability)");
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "8A (1). Intra-State supplies (Rate Wise)");
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8000, 10000, 12000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // FunFillPoint8A_1 writes its rows into the seven-column table opened just above, and
            // this EndTable closes it. The same open, fill, close pattern repeats for 8A_2, 8B_1
            // and 8B_2.
            FunFillPoint8A_1(mrtf);
            mrtf.EndTable();


            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "8A (2). Inter-State Supplies (Rate Wise)");
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8000, 10000, 12000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FunFillPoint8A_2(mrtf);
            mrtf.EndTable();


            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Both the 8B heading and the 8B(1) label go into the same single-column table.
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "8B. Advance amount on which tax was paid in earlier period but invoice has been received in the current period [reflected in Table 4 above] (tax amount to be reduced from output tax liability)");
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "8B (1). Intra-State Supplies (Rate Wise)");
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8000, 10000, 12000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FunFillPoint8B_1(mrtf);
            mrtf.EndTable();


            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "8B (2). Inter-State Supplies (Rate Wise)");
            mrtf.EndTable();

            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8000, 10000, 12000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FunFillPoint8B_2(mrtf);
            mrtf.EndTable();



            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            // The part II title row uses two cells split at 8000. The line-removal settings 2 and
            // 1 stay in the shared fields until the end of this method.
            rtfFunc.DefineArray(ref colwidth, 8000, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 2);
            rtfFunc.DefineArray(ref RightLineRemove, 1);



            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "II Amendments of information furnished in Table No. 8 (I) for an earlier quarter", "\\L", "");
            mrtf.EndTable();

            // All seven amendment sums are zeroed here. Nothing in this method adds to them, so
            // any nonzero value at the Total check comes from the methods called in the loop
            // below.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = dadamt = 0;
            DataTable dtbl;
            DataTable dtbl1;

            // This starts as an empty two-column table, so the group loop still works when neither
            // source table has rows.
            dtbl = new DataTable();
            dtbl.Columns.Add(new DataColumn("omon"));
            dtbl.Columns.Add(new DataColumn("omonstr"));


            // tblATA and tblATPDA are read without a null check, so both must be set before this
            // method runs. ToTable(true, ...) keeps only distinct (omon, omonstr) pairs.
            if (tblATA.Rows.Count > 0)
            {
                dtbl = tblATA.DefaultView.ToTable(true, "omon", "omonstr");
            }
            // The pairs from tblATPDA are merged in and then de-duplicated again, so an omon value
            // found in both tables produces only one group.
            if (tblATPDA.Rows.Count > 0)
            {
                dtbl1 = tblATPDA.DefaultView.ToTable(true, "omon", "omonstr");
                dtbl.Merge(dtbl1);
                dtbl = dtbl.DefaultView.ToTable(true, "omon", "omonstr");
            }

            // With no groups, one empty amendment block with a blank eight-cell row is printed. No
            // AddTable comes before this EndTable in the method, so it closes a table left open by
            // fun8Amendment.
            if (dtbl.Rows.Count == 0)
            {
                fun8Amendment(mrtf, "");
                rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "", "");
                mrtf.EndTable();
            }
            else
            {
                // Groups print in ascending omon order. The order follows omon's column type, not
                // the omonstr label text.
                dtbl.DefaultView.Sort = "omon asc";
                dtbl = dtbl.DefaultView.ToTable();

                foreach (DataRow dr in dtbl.Rows)
                {

                    // For each group, fun8Amendment gets the omonstr label and the four generators
                    // get the omon key. The EndTable after them closes the table left open at the
                    // end of that group.
                    fun8Amendment(mrtf, dr["omonstr"].ToString());
                    funGenATA_8A_1(mrtf, dr["omon"].ToString());
                    funGenATA_8A_2(mrtf, dr["omon"].ToString());

                    funGenAtpdA_8B_1(mrtf, dr["omon"].ToString());
                    funGenAtpdA_8B_2(mrtf, dr["omon"].ToString());
                    mrtf.EndTable();
                }
            }


            // The Total row uses whatever colwidth and other layout fields are current after the
            // group calls, since nothing resets them here.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || dadamt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                // z2 holds dadamt, and z3 and z8 stay empty. z4..z7 hold the integrated, central,
                // state/UT and cess sums. For example, diamt = 180 prints "180.00" in the fourth
                // cell.
                z2 = dadamt.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7, "\\B", z8);
                mrtf.EndTable();
            }

            // The line-removal settings from the part II title table are cleared here, so later
            // sections do not inherit them through the shared fields.
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);

            // The z fields are cleared so leftover column numbers or totals cannot appear in the
            // next section that reads them.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";



            mrtf.NewParaGraph();
        }

    }
}
