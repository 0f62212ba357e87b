/*
 * Prints tax rows from several DataTables into RTF tables: a rate, a taxable value, a place text
 * and four amounts (iamt, camt, samt, csamt) per row. Rows are split either by an exact
 * "intra"/"inter" marker or by whether their place code equals SupStateCode. The FunFillPoint
 * methods look up a table by name in data, print the matching rows and end with a bold Total row
 * when any sum is non-zero. The funGen methods filter tblATA or tblATPDA by place and an omon
 * value, then print eight-cell rows tagged 8A(1) to 8B(2) into the table that fun8Amendment leaves
 * open. All of them share the z1–z21 cell fields, the d* sums and the layout arrays, so each call
 * overwrites or adds onto what the previous one left.
 */
using System;
using System.Linq;
using System.Data;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using RTFDoc;

namespace GstReporting
{
    public partial class GSTR4 : GSTRJson.GSTR
    {
        /// <summary>
        /// Prints each TblAT row whose InterIntra value is exactly "intra", one cell each from
        /// rate, txval, strpos, iamt, camt, samt and csamt, and then a Total row.
        /// </summary>
        void FunFillPoint8A_1(RTFDoc.RTF mrtf)
        {
            // The sums are shared fields that the other printers also add to, so they start at
            // zero here; without this the Total would carry amounts from an earlier section.
            dval = dtxval=diamt=dcamt=dsamt=dCessAmt = 0;

            // The DataTableCollection indexer gives null for a name it does not hold, which is
            // handled below; a present but empty table prints no rows and no Total.
            DataTable dt = data.Tables["TblAT"];
            if (dt == null)
            {
                // A missing table still yields one row of seven empty cells after the \\C token,
                // so the section gets a body row.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                return;
            }
            DataView dv = dt.DefaultView;
            // DefaultView is one view shared by every user of the table; clearing its filter makes
            // the loop see all rows even if other code left a filter on it.
            dv.RowFilter = "";
            foreach (DataRowView drv in dv)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7  = "";
                string pos = drv["pos"].ToString();
                // The match is exact and case-sensitive, so "Intra" or "intra " is skipped; rows
                // that are neither "intra" nor "inter" appear in neither the 8A(1) nor the 8A(2)
                // list.
                if (drv["InterIntra"].ToString() == "intra")
                {
                    z1 = drv["rate"].ToString();
                    z2 = drv["txval"].ToString();
                    z3 = drv["strpos"].ToString();
                    z4 = drv["iamt"].ToString();
                    z5 = drv["camt"].ToString();
                    z6 = drv["samt"].ToString();
                    z7 = drv["csamt"].ToString();

                    dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                    diamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                    dcamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                    dsamt += Convert.ToDouble(z6 == "" ? "0" : z6);
                    dCessAmt += Convert.ToDouble(z7 == "" ? "0" : z7);

                    // Data cells go out as the raw column text, while the Total row formats its
                    // sums to two decimals.
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7);
                }
            }
            // The Total row appears only if some sum is non-zero, so rows whose amounts are all
            // zero or empty, or cancel exactly, print no Total.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 )
            {
                // All 21 cell fields are cleared so z3 stays blank in the Total row and no text
                // from the last data row carries into it.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 =
                 z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                // Example: dtxval 1000 and diamt 180.5 print as "1000.00" and "180.50".
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");

                // Each of the seven cells is preceded by a \\B token, which the data rows do not
                // have.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
            }
        }
        /// <summary>
        /// Same steps as FunFillPoint8A_1 over TblAT, but for rows whose InterIntra is exactly
        /// "inter".
        /// </summary>
        void FunFillPoint8A_2(RTFDoc.RTF mrtf)
        {
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;

            DataTable dt = data.Tables["TblAT"];
            if (dt == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                return;
            }
            DataView dv = dt.DefaultView;
            dv.RowFilter = "";
            foreach (DataRowView drv in dv)
            {
                string pos = drv["pos"].ToString();
                // Cells are not cleared per row here; a matching row assigns all seven before
                // printing, and a non-matching row prints nothing, so old values never reach the
                // output.
                if (drv["InterIntra"].ToString() == "inter")
                {
                    z1 = drv["rate"].ToString();
                    z2 = drv["txval"].ToString();
                    z3 = drv["strpos"].ToString();
                    z4 = drv["iamt"].ToString();
                    z5 = drv["camt"].ToString();
                    z6 = drv["samt"].ToString();
                    z7 = drv["csamt"].ToString();
                    dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                    diamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                    dcamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                    dsamt += Convert.ToDouble(z6 == "" ? "0" : z6);
                    dCessAmt += Convert.ToDouble(z7 == "" ? "0" : z7);

                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7);
                }
            }
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 =
                 z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");

                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
            }
        }
        /// <summary>
        /// Same layout as FunFillPoint8A_1, but reads TblATPD and prints its "intra" rows and their
        /// Total.
        /// </summary>
        void FunFillPoint8B_1(RTFDoc.RTF mrtf)
        {
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;

            DataTable dt = data.Tables["TblATPD"];
            if (dt == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                return;
            }
            DataView dv = dt.DefaultView;
            dv.RowFilter = "";
            foreach (DataRowView drv in dv)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                string pos = drv["pos"].ToString();
                if (drv["InterIntra"].ToString() == "intra")
                {
                    z1 = drv["rate"].ToString();
                    z2 = drv["txval"].ToString();
                    z3 = drv["strpos"].ToString();
                    z4 = drv["iamt"].ToString();
                    z5 = drv["camt"].ToString();
                    z6 = drv["samt"].ToString();
                    z7 = drv["csamt"].ToString();
                    dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                    diamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                    dcamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                    dsamt += Convert.ToDouble(z6 == "" ? "0" : z6);
                    dCessAmt += Convert.ToDouble(z7 == "" ? "0" : z7);

                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7);
                }
            }
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 =
                 z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");

                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
            }
        }
        /// <summary>
        /// TblATPD counterpart of FunFillPoint8A_2: prints the "inter" rows and their Total.
        /// </summary>
        void FunFillPoint8B_2(RTFDoc.RTF mrtf)
        {
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;
            DataTable dt = data.Tables["TblATPD"];
            if (dt == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                return;
            }
            DataView dv = dt.DefaultView;
            dv.RowFilter = "";
            foreach (DataRowView drv in dv)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                string pos = drv["pos"].ToString();
                if (drv["InterIntra"].ToString() == "inter")
                {
                    z1 = drv["rate"].ToString();
                    z2 = drv["txval"].ToString();
                    z3 = drv["strpos"].ToString();
                    z4 = drv["iamt"].ToString();
                    z5 = drv["camt"].ToString();
                    z6 = drv["samt"].ToString();
                    z7 = drv["csamt"].ToString();
                    dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                    diamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                    dcamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                    dsamt += Convert.ToDouble(z6 == "" ? "0" : z6);
                    dCessAmt += Convert.ToDouble(z7 == "" ? "0" : z7);

                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7);
                }
            }
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 =
                 z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");

                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
            }
        }
        /// <summary>
        /// Writes a one-row header table with the year, the quarter and the four section labels,
        /// then opens the body table for the amendment rows and returns without closing it.
        /// </summary>
        void fun8Amendment(RTFDoc.RTF mrtf, string sYrMon)
        {
            // The first comma piece is printed as the quarter and the second as the year. Example:
            // "Q,Y" gives Quarter Q and Year Y; a value with no comma, the empty string included,
            // gives one piece, so both cells print blank. Pieces after the second are ignored.
            string[] arr = sYrMon.Split(',');
            
            // Nine column right edges, one for each of the nine cell values in the header row
            // below.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 2900, 4000,
                12000, 13000, 14000, 15000, 16000);
            // These arrays are shared fields, so each table sets them again before its AddTable
            // call.
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            // AddTable takes the shared layout arrays by reference, so the values set just above,
            // together with whatever the other layout fields hold, decide this table's shape.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // arr[1] is read only when the split gave at least two pieces, which avoids an
            // IndexOutOfRangeException on input without a comma.
            if (arr.Length > 1)
                rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "Year", arr[1], "\\B", "Quarter", arr[0], "Amendment relating to information furnished in S. No.(select)",
                                "8A(1)", "8A(2)", "8B(1)", "8B(2)");
            else
                rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "Year", "", "Quarter", "", "Amendment relating to information furnished in S. No.(select)",
                                "8A(1)", "8A(2)", "8B(1)", "8B(2)");
            // Closing the header table here lets the next AddTable start a separate table with its
            // own widths.
            mrtf.EndTable();


            // Eight right edges, one for each cell a funGen row prints: rate, taxable value, place
            // text, four amounts and the section tag.
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8000,
                10000, 12000, 15200, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 8);
            rtfFunc.DefineArray(ref RightLineRemove, 7);
            // The table stays open for the funGen methods to print into; the caller has to call
            // EndTable after them.
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove,
                ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
        }
        /// <summary>
        /// Prints the tblATA rows whose pos equals SupStateCode and whose omon equals the given
        /// value, tagged "8A(1)". No Total is printed; the sums stay in the shared fields.
        /// </summary>
        void funGenATA_8A_1(RTFDoc.RTF mrtf, string omon)
        {
            // Of the four funGen methods, only this one resets the sums. The other three add onto
            // what is here, so running them after this one gives totals across all four sections.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = dadamt = 0;

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 =
                                    z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            // Filtering a copy leaves tblATA's own DefaultView unfiltered, so other code reading
            // that view still sees every row.
            DataTable t = tblATA.Copy();
            // An empty table returns before printing, leaving the cleared cells and zeroed sums.
            if (t.Rows.Count <= 0) return;

            DataView dv = t.DefaultView;
            // isnull turns a missing pos into '', so a row without a place never matches a
            // non-empty SupStateCode and goes to funGenATA_8A_2 instead. This filter ignores omon,
            // so it ends the method early only when the state has no rows in any month.
            dv.RowFilter = "isnull(pos,'')='" + SupStateCode + "'";
            if (dv.Count == 0) return;

            // Narrows to the given omon by string equality; with no match dv is empty and the loop
            // prints nothing. SupStateCode and omon are placed into the expression text as they
            // are.
            dv.RowFilter = string.Format("pos='{0}' and omon = '{1}'", SupStateCode, omon);
            for (int i = 0; i < dv.Count; i++)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 =
                                    z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                DataRowView drv = dv[i];
                // z2 holds the text of ConvertToNum's result, and dadamt parses that text back, so
                // the sum follows the printed taxable value.
                z2 = ConvertToNum(drv["txval"]).ToString();
                dadamt += Convert.ToDouble(z2 == "" ? "0" : z2);
                z3 = drv["posstr"].ToString();
                z1 = ConvertToNum(drv["rt"]).ToString();
                z4 = ConvertToNum(drv["iamt"]).ToString();
                z5 = ConvertToNum(drv["camt"]).ToString();
                z6 = ConvertToNum(drv["samt"]).ToString();
                z7 = ConvertToNum(drv["csamt"]).ToString();

                // The tax sums read the raw columns rather than the converted cells: trimmed-empty
                // text counts as zero, otherwise the untrimmed text is parsed. Example: iamt
                // values "90" and " " add 90 and 0 to diamt.
                diamt += Convert.ToDouble(drv["iamt"].ToString().Trim() == "" ? "0" : drv["iamt"].ToString());
                dcamt += Convert.ToDouble(drv["camt"].ToString().Trim() == "" ? "0" : drv["camt"].ToString());
                dsamt += Convert.ToDouble(drv["samt"].ToString().Trim() == "" ? "0" : drv["samt"].ToString());
                dCessAmt += Convert.ToDouble(drv["csamt"].ToString().Trim() == "" ? "0" : drv["csamt"].ToString());

                // The eighth cell names the section with one of the four labels in the
                // fun8Amendment header, so rows from all four methods can share one table.
                z8 = "8A(1)";
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);
            }

        }
        /// <summary>
        /// Counterpart of funGenATA_8A_1 for tblATA rows whose pos, with null read as '', differs
        /// from SupStateCode; each row is tagged "8A(2)".
        /// </summary>
        void funGenATA_8A_2(RTFDoc.RTF mrtf, string omon)
        {
            // Only the cells are cleared here; the sums keep adding onto whatever an earlier call
            // left in them.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 =
                                    z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            DataTable t = tblATA.Copy();
            if (t.Rows.Count <= 0) return;

            DataView dv = t.DefaultView;
            dv.RowFilter = "isnull(pos,'')<>'" + SupStateCode + "'";
            if (dv.Count == 0) return;

            // Both filters keep the isnull form, so a row with no pos counts as outside
            // SupStateCode. Example: with SupStateCode S, rows with pos T and null print here and
            // the S row prints in funGenATA_8A_1.
            dv.RowFilter = string.Format("isnull(pos,'')<>'{0}' and omon = '{1}'", SupStateCode, omon);
            for (int i = 0; i < dv.Count; i++)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 =
                                    z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                DataRowView drv = dv[i];
                z2 = ConvertToNum(drv["txval"]).ToString();
                dadamt += Convert.ToDouble(z2 == "" ? "0" : z2);
                z3 = drv["posstr"].ToString();
                z1 = ConvertToNum(drv["rt"]).ToString();
                z4 = ConvertToNum(drv["iamt"]).ToString();
                z5 = ConvertToNum(drv["camt"]).ToString();
                z6 = ConvertToNum(drv["samt"]).ToString();
                z7 = ConvertToNum(drv["csamt"]).ToString();

                diamt += Convert.ToDouble(drv["iamt"].ToString().Trim() == "" ? "0" : drv["iamt"].ToString());
                dcamt += Convert.ToDouble(drv["camt"].ToString().Trim() == "" ? "0" : drv["camt"].ToString());
                dsamt += Convert.ToDouble(drv["samt"].ToString().Trim() == "" ? "0" : drv["samt"].ToString());
                dCessAmt += Convert.ToDouble(drv["csamt"].ToString().Trim() == "" ? "0" : drv["csamt"].ToString());

                z8 = "8A(2)";
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);
            }

        }
        /// <summary>
        /// Same steps as funGenATA_8A_1 over tblATPDA: rows in SupStateCode for the given omon,
        /// tagged "8B(1)", with the sums not reset first.
        /// </summary>
        void funGenAtpdA_8B_1(RTFDoc.RTF mrtf, string omon)
        {
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 =
                                    z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            // As with tblATA, the copy keeps tblATPDA's own view free of the filters set below.
            DataTable t = tblATPDA.Copy();
            if (t.Rows.Count <= 0) return;

            DataView dv = t.DefaultView;
            dv.RowFilter = "isnull(pos,'')='" + SupStateCode + "'";
            if (dv.Count == 0) return;

            dv.RowFilter = string.Format("pos='{0}' and omon = '{1}'", SupStateCode, omon);
            for (int i = 0; i < dv.Count; i++)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 =
                                    z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                DataRowView drv = dv[i];
                z2 = ConvertToNum(drv["txval"]).ToString();
                dadamt += Convert.ToDouble(z2 == "" ? "0" : z2);
                z3 = drv["posstr"].ToString();
                z1 = ConvertToNum(drv["rt"]).ToString();
                z4 = ConvertToNum(drv["iamt"]).ToString();
                z5 = ConvertToNum(drv["camt"]).ToString();
                z6 = ConvertToNum(drv["samt"]).ToString();
                z7 = ConvertToNum(drv["csamt"]).ToString();
                diamt += Convert.ToDouble(drv["iamt"].ToString().Trim() == "" ? "0" : drv["iamt"].ToString());
                dcamt += Convert.ToDouble(drv["camt"].ToString().Trim() == "" ? "0" : drv["camt"].ToString());
                dsamt += Convert.ToDouble(drv["samt"].ToString().Trim() == "" ? "0" : drv["samt"].ToString());
                dCessAmt += Convert.ToDouble(drv["csamt"].ToString().Trim() == "" ? "0" : drv["csamt"].ToString());

                z8 = "8B(1)";
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);
            }
        }
        /// <summary>
        /// tblATPDA rows outside SupStateCode, null pos included, for the given omon, tagged
        /// "8B(2)"; the sums add onto earlier values.
        /// </summary>
        void funGenAtpdA_8B_2(RTFDoc.RTF mrtf, string omon)
        {
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 =
                                    z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            DataTable t = tblATPDA.Copy();
            if (t.Rows.Count <= 0) return;

            DataView dv = t.DefaultView;
            dv.RowFilter = "isnull(pos,'')<>'" + SupStateCode + "'";
            if (dv.Count == 0) return;

            dv.RowFilter = string.Format("isnull(pos,'')<>'{0}' and omon = '{1}'", SupStateCode, omon);
            for (int i = 0; i < dv.Count; i++)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 =
                                    z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                DataRowView drv = dv[i];
                z2 = ConvertToNum(drv["txval"]).ToString();
                dadamt += Convert.ToDouble(z2 == "" ? "0" : z2);
                z3 = drv["posstr"].ToString();
                z1 = ConvertToNum(drv["rt"]).ToString();
                z4 = ConvertToNum(drv["iamt"]).ToString();
                z5 = ConvertToNum(drv["camt"]).ToString();
                z6 = ConvertToNum(drv["samt"]).ToString();
                z7 = ConvertToNum(drv["csamt"]).ToString();

                diamt += Convert.ToDouble(drv["iamt"].ToString().Trim() == "" ? "0" : drv["iamt"].ToString());
                dcamt += Convert.ToDouble(drv["camt"].ToString().Trim() == "" ? "0" : drv["camt"].ToString());
                dsamt += Convert.ToDouble(drv["samt"].ToString().Trim() == "" ? "0" : drv["samt"].ToString());
                dCessAmt += Convert.ToDouble(drv["csamt"].ToString().Trim() == "" ? "0" : drv["csamt"].ToString());

                z8 = "8B(2)";
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);
            }
        }
        /// <summary>
        /// Repeats FunFillPoint8A_1 over the table named TblATA in data. It is looked up by name
        /// and is not the tblATA field that funGenATA_8A_1 copies, and it reads the rate and strpos
        /// columns rather than rt and posstr.
        /// </summary>
        void FunFillPoint8A_1A(RTFDoc.RTF mrtf)
        {
            dval = dtxval = diamt = dcamt =
             dsamt = dCessAmt = 0;

            DataTable dt = data.Tables["TblATA"];
            if (dt == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                return;
            }
            DataView dv = dt.DefaultView;
            dv.RowFilter = "";
            foreach (DataRowView drv in dv)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                string pos = drv["pos"].ToString();
                if (drv["InterIntra"].ToString() == "intra")
                {
                    z1 = drv["rate"].ToString();
                    z2 = drv["txval"].ToString();
                    z3 = drv["strpos"].ToString();
                    z4 = drv["iamt"].ToString();
                    z5 = drv["camt"].ToString();
                    z6 = drv["samt"].ToString();
                    z7 = drv["csamt"].ToString();
                    dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                    diamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                    dcamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                    dsamt += Convert.ToDouble(z6 == "" ? "0" : z6);
                    dCessAmt += Convert.ToDouble(z7 == "" ? "0" : z7);
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7);
                }
            }
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 ||
             dsamt != 0 || dCessAmt != 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 =
                 z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");

                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
            }
        }
        /// <summary>
        /// Prints the "inter" rows of TblATA and their Total, in the same way as FunFillPoint8A_2.
        /// </summary>
        void FunFillPoint8A_2A(RTFDoc.RTF mrtf)
        {
            dval = dtxval = diamt = dcamt =
             dsamt = dCessAmt = 0;
            DataTable dt = data.Tables["TblATA"];
            if (dt == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                return;
            }
            DataView dv = dt.DefaultView;
            dv.RowFilter = "";
            foreach (DataRowView drv in dv)
            {
                string pos = drv["pos"].ToString();
                if (drv["InterIntra"].ToString() == "inter")
                {
                    z1 = drv["rate"].ToString();
                    z2 = drv["txval"].ToString();
                    z3 = drv["strpos"].ToString();
                    z4 = drv["iamt"].ToString();
                    z5 = drv["camt"].ToString();
                    z6 = drv["samt"].ToString();
                    z7 = drv["csamt"].ToString();
                    dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                    diamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                    dcamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                    dsamt += Convert.ToDouble(z6 == "" ? "0" : z6);
                    dCessAmt += Convert.ToDouble(z7 == "" ? "0" : z7);

                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7);
                }
            }
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 ||
             dsamt != 0 || dCessAmt != 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 =
                 z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");

                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
            }
        }
        /// <summary>
        /// Prints the "intra" rows of the TblATPDA table in data and their Total, reading the same
        /// seven columns as the other FunFillPoint methods.
        /// </summary>
        void FunFillPoint8B_1A(RTFDoc.RTF mrtf)
        {
            dval = dtxval = diamt = dcamt =
             dsamt = dCessAmt = 0;

            DataTable dt = data.Tables["TblATPDA"];
            if (dt == null)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7);
                return;
            }
            DataView dv = dt.DefaultView;
            // A filter left on TblATPDA's DefaultView by other code would otherwise hide rows from
            // both the printed list and the Total.
            dv.RowFilter = "";
            foreach (DataRowView drv in dv)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = "";
                string pos = drv["pos"].ToString();
                if (drv["InterIntra"].ToString() == "intra")
                {
                    z1 = drv["rate"].ToString();
                    z2 = drv["txval"].ToString();
                    z3 = drv["strpos"].ToString();
                    z4 = drv["iamt"].ToString();
                    z5 = drv["camt"].ToString();
                    z6 = drv["samt"].ToString();
                    z7 = drv["csamt"].ToString();
                    dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                    diamt += Convert.ToDouble(z4 == "" ? "0" : z4);
                    dcamt += Convert.ToDouble(z5 == "" ? "0" : z5);
                    dsamt += Convert.ToDouble(z6 == "" ? "0" : z6);
                    dCessAmt += Convert.ToDouble(z7 == "" ? "0" : z7);
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7);
                }
            }
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 ||
             dsamt != 0 || dCessAmt != 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 =
                 z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");

                // The Total row follows the last data row in the same open table and fills the
                // same seven columns.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
            }
        }
    }
}
