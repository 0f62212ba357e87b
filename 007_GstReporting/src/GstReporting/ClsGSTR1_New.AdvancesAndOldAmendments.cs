/*
 * Renders GST return sections as RTF table rows from tables of the shared DataSet data, splitting
 * records by whether their place column matches SupStateCode. Each method resets the class-wide
 * cell strings z1 to z21 and the running totals, filters a table's DefaultView, and prints one row
 * per record through rtfFunc.PrintInTable. When any total is nonzero, it opens a further table
 * from the class layout fields, prints a Total row and ends that table. The first three methods
 * print records of tables 5 and 7 directly; the others read tables 13 and 15 and expand each
 * parent record into its child rate rows through a named data relation. Cells and totals are
 * fields rather than locals, so each method must reset them before use and two calls must not run
 * interleaved.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Linq;

using ICSharpCode.SharpZipLib.Zip;

using System.Web.UI.WebControls.WebParts;
using System.Net.Security;

using NativeExcel;
using System.Web.Configuration;

using ImportExportLibrary;
using GSTExtLib;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;
using Microsoft.SqlServer.Server;
using RTFDoc;

namespace GstReporting
{
    public partial class ClsGSTR1_New : GSTRJson.GSTR
    {

        /// <summary>
        /// Prints one row per record of data.Tables[5] whose pos differs from SupStateCode, showing
        /// rate, taxable value, place and four tax amounts, followed by a Total row. If the table
        /// is empty or no record passes the filter, one blank seven-cell row is printed and no
        /// total is written.
        /// </summary>
        private void funGenAT_11A_2(RTF mrtf)
        {
            // These totals are fields shared with the other section methods, so they are zeroed
            // here before accumulating. dval is never added to in this method and stays 0 in the
            // total check.
            dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
            DataTable dt = data.Tables[5];
            if (dt.Rows.Count <= 0)
            {
                // After the reset z1 to z7 are all empty, so this prints an empty placeholder row
                // where the data rows would go.
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7);
                return;
            }

            DataView dv = dt.DefaultView;
            // isnull maps a null pos to '', so with the <> test a record with no pos is kept
            // whenever SupStateCode is not empty. The filter is set on the table's shared
            // DefaultView and stays on it after this method returns.
            dv.RowFilter = "isnull(pos,'')<>'" + SupStateCode + "'";

            if (dv.Count == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7);
                return;
            }


            for (int i = 0; i < dv.Count; i++)
            {
                // Cleared on each pass so no cell from the previous record carries into this one.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

                DataRowView rw = dv[i];
                // The display cells come from ConvertToNum, while the totals below parse the raw
                // column text separately.
                z2 = ConvertToNum(rw["txval"]).ToString();
                z3 = rw["strpos"].ToString();
                z1 = ConvertToNum(rw["Rate"]).ToString();
                z4 = ConvertToNum(rw["iamt"]).ToString();
                z5 = ConvertToNum(rw["camt"]).ToString();
                z6 = ConvertToNum(rw["samt"]).ToString();
                z7 = ConvertToNum(rw["csamt"]).ToString();
                dtxval += Convert.ToDouble(rw["txval"].ToString().Trim() == "" ? "0" : rw["txval"].ToString());
                diamt += Convert.ToDouble(rw["iamt"].ToString().Trim() == "" ? "0" : rw["iamt"].ToString());
                dcamt += Convert.ToDouble(rw["camt"].ToString().Trim() == "" ? "0" : rw["camt"].ToString());
                dsamt += Convert.ToDouble(rw["samt"].ToString().Trim() == "" ? "0" : rw["samt"].ToString());
                dCessAmt += Convert.ToDouble(rw["csamt"].ToString().Trim() == "" ? "0" : rw["csamt"].ToString());

                // Marker strings are passed between the cells. Rate and taxable value follow
                // "\\R", place follows "\\L", and the four amounts follow a second "\\R".
                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7);
            }

            // If every record sums to zero, no Total table is written. dadamt is part of this
            // test, but this method neither resets nor adds to it, so the test uses whatever value
            // the field already holds.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || dadamt != 0)
            {
                // The total row goes into a separate table built from the class layout fields, and
                // EndTable below closes it.
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                // z3, the place column, stays empty on the total row.
                z1 = "Total";
                // "0.00" always gives two decimals: 1200.5 plus 300 prints as "1500.50". Data rows
                // instead show the default ToString of ConvertToNum's result.
                z2 = dtxval.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");
                // "\\B" is passed before each total cell, including the empty z3.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
                mrtf.EndTable();
            }
        }
        /// <summary>
        /// Same layout and flow as funGenAT_11A_2, but reads data.Tables[7] and keeps only records
        /// whose pos equals SupStateCode, with a null pos read as ''.
        /// </summary>
        private void funGenAtpd_11B_1(RTF mrtf)
        {
            dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";



            DataTable dt = data.Tables[7];
            if (dt.Rows.Count <= 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7);
                return;
            }
            DataView dv = dt.DefaultView;
            dv.RowFilter = "isnull(pos,'')='" + SupStateCode + "'";
            if (dv.Count == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7);
                return;
            }




            // No per-row reset is needed here, because z1 to z7 are all overwritten on each pass
            // and the higher cells are never printed.
            for (int i = 0; i < dv.Count; i++)
            {

                DataRowView rw = dv[i];
                z1 = ConvertToNum(rw["Rate"]).ToString();
                // Tables[7] may lack a txval column. In that case the taxable value is shown as
                // "0" and adds nothing to the total.
                if (rw.DataView.Table.Columns.Contains("txval"))
                {
                    // The raw column text is shown without going through ConvertToNum, unlike the
                    // tax amounts.
                    z2 = rw["txval"].ToString();
                }
                else
                {
                    z2 = "0";
                }

                z3 = rw["strpos"].ToString();
                z4 = ConvertToNum(rw["iamt"]).ToString();
                z5 = ConvertToNum(rw["camt"]).ToString();
                z6 = ConvertToNum(rw["samt"]).ToString();
                z7 = ConvertToNum(rw["csamt"]).ToString();
                // Only an exactly empty string is mapped to 0 here; z2 is not trimmed first.
                dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                diamt += Convert.ToDouble(rw["iamt"].ToString().Trim() == "" ? "0" : rw["iamt"].ToString());
                dcamt += Convert.ToDouble(rw["camt"].ToString().Trim() == "" ? "0" : rw["camt"].ToString());
                dsamt += Convert.ToDouble(rw["samt"].ToString().Trim() == "" ? "0" : rw["samt"].ToString());
                dCessAmt += Convert.ToDouble(rw["csamt"].ToString().Trim() == "" ? "0" : rw["csamt"].ToString());

                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7);
            }

            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || dadamt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
                mrtf.EndTable();
            }
        }
        /// <summary>
        /// Counterpart of funGenAtpd_11B_1 over the same data.Tables[7], keeping the records whose
        /// pos differs from SupStateCode.
        /// </summary>
        private void funGenAtpd_11B_2(RTF mrtf)
        {
            dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";



            DataTable dt = data.Tables[7];
            if (dt.Rows.Count <= 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7);
                return;
            }
            DataView dv = dt.DefaultView;
            // The two 11B filters are = and <> on the same isnull expression, so each record of
            // Tables[7] is printed by exactly one of the two methods. Each method sets its own
            // RowFilter before reading, so their call order does not change which records each one
            // sees.
            dv.RowFilter = "isnull(pos,'')<>'" + SupStateCode + "'";
            if (dv.Count == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7);
                return;
            }




            for (int i = 0; i < dv.Count; i++)
            {

                DataRowView rw = dv[i];
                z1 = ConvertToNum(rw["Rate"]).ToString();
                // Same txval fallback as funGenAtpd_11B_1: a missing column shows and totals as
                // "0".
                if (rw.DataView.Table.Columns.Contains("txval"))
                {
                    z2 = rw["txval"].ToString();
                }
                else
                {
                    z2 = "0";
                }
                z3 = rw["strpos"].ToString();
                z4 = ConvertToNum(rw["iamt"]).ToString();
                z5 = ConvertToNum(rw["camt"]).ToString();
                z6 = ConvertToNum(rw["samt"]).ToString();
                z7 = ConvertToNum(rw["csamt"]).ToString();
                dtxval += Convert.ToDouble(z2 == "" ? "0" : z2);
                diamt += Convert.ToDouble(rw["iamt"].ToString().Trim() == "" ? "0" : rw["iamt"].ToString());
                dcamt += Convert.ToDouble(rw["camt"].ToString().Trim() == "" ? "0" : rw["camt"].ToString());
                dsamt += Convert.ToDouble(rw["samt"].ToString().Trim() == "" ? "0" : rw["samt"].ToString());
                dCessAmt += Convert.ToDouble(rw["csamt"].ToString().Trim() == "" ? "0" : rw["csamt"].ToString());

                rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7);
            }

            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || dadamt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dtxval.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7);
                mrtf.EndTable();
            }
        }

        /// <summary>
        /// Prints records of data.Tables[13] whose supst_cd equals SupStateCode. Each record is
        /// expanded into its child rate rows through relation "RelInvIdAta", and each child row is
        /// tagged "11A(1)". The parent supplies the amount and place; each child supplies rate and
        /// tax amounts.
        /// </summary>
        private void funGenATA_11A_1_old(RTF mrtf)
        {
            // dadamt is reset here as well, because this variant totals the adamt column in place
            // of a taxable value.
            dadamt = dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";



            DataTable dt = data.Tables[13];
            if (dt.Rows.Count <= 0)
            {


                // Eight blank cells are printed here, one more than in the first three sections,
                // matching the extra tag column.
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8);
                return;
            }
            DataView dv = dt.DefaultView;
            // The filter is on supst_cd, not pos, although the place shown below still prefers
            // strpos.
            dv.RowFilter = "isnull(supst_cd,'')='" + SupStateCode + "'";
            if (dv.Count == 0)
            {


                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8);
                return;
            }

            for (int i = 0; i < dv.Count; i++)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                DataRowView rw = dv[i];


                z2 = ConvertToNum(rw["adamt"]).ToString();
                // adamt is added once per parent record, however many child rows repeat it. A
                // parent with adamt 500 and two child rates prints 500 on both rows but adds only
                // 500 to the total.
                dadamt += Convert.ToDouble(z2 == "" ? "0" : z2);
                z3 = rw["strpos"].ToString();
                // When strpos is blank, strsupst_cd is shown as the place instead.
                if (z3 == "")
                {
                    z3 = rw["strsupst_cd"].ToString();
                }

                // The relation "RelInvIdAta" must be defined on the DataSet, linking these records
                // to their rate rows. The columns read below come from the child table it names.
                DataRow[] childRows = rw.Row.GetChildRows("RelInvIdAta");


                // A parent with no children still prints one row with its amount and place, and
                // leaves rate, tax amounts and tag empty.
                if (childRows.Length == 0)
                {
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);
                }

                for (int j = 0; j < childRows.Length; j++)
                {
                    // z2 and z3 are left out of this reset, so every child row repeats the
                    // parent's amount and place.
                    z1 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = "";
                    DataRow childRow = childRows[j];
                    // The rate cell is the sum of three rate columns. irt 0, crt 9 and srt 9 give
                    // 18, and irt 18 with the other two 0 also gives 18.
                    z1 = (ConvertToNum(childRow["irt"]) + ConvertToNum(childRow["crt"]) + ConvertToNum(childRow["srt"])).ToString();
                    z4 = ConvertToNum(childRow["iamt"]).ToString();
                    z5 = ConvertToNum(childRow["camt"]).ToString();
                    z6 = ConvertToNum(childRow["samt"]).ToString();
                    // The cess amount comes from CessAmt in the child rows, not csamt as in the
                    // parent-only sections.
                    z7 = ConvertToNum(childRow["CessAmt"]).ToString();
                    diamt += Convert.ToDouble(childRow["iamt"].ToString().Trim() == "" ? "0" : childRow["iamt"].ToString());
                    dcamt += Convert.ToDouble(childRow["camt"].ToString().Trim() == "" ? "0" : childRow["camt"].ToString());
                    dsamt += Convert.ToDouble(childRow["samt"].ToString().Trim() == "" ? "0" : childRow["samt"].ToString());
                    dCessAmt += Convert.ToDouble(childRow["CessAmt"].ToString().Trim() == "" ? "0" : childRow["CessAmt"].ToString());

                    // The section tag fills the eighth column of every child row, but not of a
                    // childless parent row.
                    z8 = "11A(1)";

                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);
                }



            }

            // dval and dtxval stay 0 in this method, so the test depends only on dadamt and the
            // child tax amounts.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || dadamt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                // The second total cell is the summed adamt of the parent records, not a taxable
                // value.
                z2 = dadamt.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");
                // z8 was cleared by the reset, so the tag column of the total row is blank.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7, "\\B", z8);
                mrtf.EndTable();
            }

        }
        /// <summary>
        /// Same flow as funGenATA_11A_1_old for records whose supst_cd differs from SupStateCode,
        /// with rows tagged "11A(2)". Unlike that method, an empty table or an empty filter result
        /// prints no row at all.
        /// </summary>
        private void funGenATA_11A_2_old(RTF mrtf)
        {
            dadamt = dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";



            DataTable dt = data.Tables[13];
            if (dt.Rows.Count <= 0)
            {

                return;
            }
            DataView dv = dt.DefaultView;
            // A null supst_cd is read as '' and is kept whenever SupStateCode is not empty.
            dv.RowFilter = "isnull(supst_cd,'')<>'" + SupStateCode + "'";
            if (dv.Count == 0)
            {

                return;
            }

            for (int i = 0; i < dv.Count; i++)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                DataRowView rw = dv[i];


                z2 = ConvertToNum(rw["adamt"]).ToString();
                // As in 11A(1), each parent's amount is added once, not once per child row.
                dadamt += Convert.ToDouble(z2 == "" ? "0" : z2);
                z3 = rw["strpos"].ToString();
                if (z3 == "")
                {
                    z3 = rw["strsupst_cd"].ToString();
                }

                // This uses the same "RelInvIdAta" relation as funGenATA_11A_1_old; only the
                // parent filter differs.
                DataRow[] childRows = rw.Row.GetChildRows("RelInvIdAta");


                if (childRows.Length == 0)
                {
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);
                }

                for (int j = 0; j < childRows.Length; j++)
                {
                    // The parent's amount and place in z2 and z3 survive this reset and repeat on
                    // each child row.
                    z1 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = "";
                    DataRow childRow = childRows[j];
                    z1 = (ConvertToNum(childRow["irt"]) + ConvertToNum(childRow["crt"]) + ConvertToNum(childRow["srt"])).ToString();
                    z4 = ConvertToNum(childRow["iamt"]).ToString();
                    z5 = ConvertToNum(childRow["camt"]).ToString();
                    z6 = ConvertToNum(childRow["samt"]).ToString();
                    z7 = ConvertToNum(childRow["CessAmt"]).ToString();
                    diamt += Convert.ToDouble(childRow["iamt"].ToString().Trim() == "" ? "0" : childRow["iamt"].ToString());
                    dcamt += Convert.ToDouble(childRow["camt"].ToString().Trim() == "" ? "0" : childRow["camt"].ToString());
                    dsamt += Convert.ToDouble(childRow["samt"].ToString().Trim() == "" ? "0" : childRow["samt"].ToString());
                    dCessAmt += Convert.ToDouble(childRow["CessAmt"].ToString().Trim() == "" ? "0" : childRow["CessAmt"].ToString());

                    // This tag is what distinguishes these rows from the 11A(1) rows built from
                    // the same table.
                    z8 = "11A(2)";

                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);
                }



            }

            // The Total table is written only when some amount is nonzero. Parents with zero
            // amounts and no tax print rows but no total.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || dadamt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z2 = dadamt.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7, "\\B", z8);
                mrtf.EndTable();
            }

        }
        /// <summary>
        /// Prints records of data.Tables[15] whose supst_cd equals SupStateCode. Each record is
        /// expanded into its child rate rows through relation "RelInvIdAtpda", and each child row
        /// is tagged "11B(1)". An empty table or empty filter result prints nothing.
        /// </summary>
        private void funGenAtpdA_11B_1_old(RTF mrtf)
        {
            dadamt = dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";



            DataTable dt = data.Tables[15];
            if (dt.Rows.Count <= 0)
            {
                // This returns without a placeholder row, unlike the first three sections.
                return;
            }
            DataView dv = dt.DefaultView;
            dv.RowFilter = "isnull(supst_cd,'')='" + SupStateCode + "'";
            if (dv.Count == 0)
            {
                return;
            }

            for (int i = 0; i < dv.Count; i++)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                DataRowView rw = dv[i];
                z2 = ConvertToNum(rw["adamt"]).ToString();
                // The amount is parsed from z2, the text ConvertToNum produced, and is counted
                // once per parent record.
                dadamt += Convert.ToDouble(z2 == "" ? "0" : z2);
                // The place always comes from strsupst_cd here; there is no strpos lookup or
                // fallback.
                z3 = rw["strsupst_cd"].ToString();
                // The relation "RelInvIdAtpda" must be defined on the DataSet, linking Tables[15]
                // records to their rate rows.
                DataRow[] childRows = rw.Row.GetChildRows("RelInvIdAtpda");


                // A parent without child rows prints its amount and place with the remaining cells
                // blank.
                if (childRows.Length == 0)
                {
                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);
                }

                for (int j = 0; j < childRows.Length; j++)
                {
                    // z2 and z3 are kept, so each child row repeats the parent's amount and place.
                    z1 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = "";
                    DataRow childRow = childRows[j];
                    // The rate shown is irt + crt + srt. For example, irt 0, crt 6 and srt 6 give
                    // 12.
                    z1 = (ConvertToNum(childRow["irt"]) + ConvertToNum(childRow["crt"]) + ConvertToNum(childRow["srt"])).ToString();
                    z4 = ConvertToNum(childRow["iamt"]).ToString();
                    z5 = ConvertToNum(childRow["camt"]).ToString();
                    z6 = ConvertToNum(childRow["samt"]).ToString();
                    z7 = ConvertToNum(childRow["CessAmt"]).ToString();
                    diamt += Convert.ToDouble(childRow["iamt"].ToString().Trim() == "" ? "0" : childRow["iamt"].ToString());
                    dcamt += Convert.ToDouble(childRow["camt"].ToString().Trim() == "" ? "0" : childRow["camt"].ToString());
                    dsamt += Convert.ToDouble(childRow["samt"].ToString().Trim() == "" ? "0" : childRow["samt"].ToString());
                    dCessAmt += Convert.ToDouble(childRow["CessAmt"].ToString().Trim() == "" ? "0" : childRow["CessAmt"].ToString());

                    // The tag goes in the last column of each child row.
                    z8 = "11B(1)";

                    rtfFunc.PrintInTable(ref mrtf, "\\R", z1, z2, "\\L", z3, "\\R", z4, z5, z6, z7, z8);
                }



            }

            // dval and dtxval are never added to here, so the test depends only on dadamt and the
            // child tax sums.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || dadamt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                // The second total cell is the summed adamt, formatted to two decimals, for
                // example 250 plus 125.5 gives "375.50".
                z2 = dadamt.ToString("0.00");
                z4 = diamt.ToString("0.00");
                z5 = dcamt.ToString("0.00");
                z6 = dsamt.ToString("0.00");
                z7 = dCessAmt.ToString("0.00");
                // Eight bold-marked cells are printed, with the tag column left empty.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, "\\B", z2, "\\B", z3, "\\B", z4, "\\B", z5, "\\B", z6, "\\B", z7, "\\B", z8);
                mrtf.EndTable();
            }
        }
    }
}
