/*
 * Writes invoice tables into an RTF document. funGenB2B_4C lists b2b invoices that carry an etin.
 * PrintPt5 draws the section 5 headings, then fills part 5A through funGenB2CL_5A with b2cl
 * invoices that have no etin. Both fillers narrow data.Tables[1].DefaultView to distinct invoice
 * keys, re-filter that same view for each key, and print one row per child row reached through the
 * RelInvId relation, merging the invoice columns when an invoice has several rates. Every table is
 * shaped by shared instance fields (colwidth, borders, MergeCols1/2, MergeRowNo) that must be set
 * before each mrtf.AddTable and closed with EndTable, so call order matters; the z1..z21 cell
 * strings and the d-prefixed running totals are shared the same way.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using RTFDoc;
using System.Data.SqlClient;
using System.Web;
using Excel;
using NativeExcel;
using HtmlAgilityPack;
using ICSharpCode.SharpZipLib.Zip;
using ImportExportLibrary;
using System.Web.UI.WebControls;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using GSTRJson;
namespace GstReporting
{
    public partial class ClsGSTR1_New : GSTR
    {

        /// <summary>
        /// Lists b2b invoices that name an etin, leaving out SEZ and EOU customers. Each matched
        /// invoice row gets its own table from funGenB2B_4C_tblGstinSetting with that row's etin,
        /// then one line per rate from its child rows. The six running totals build up across all
        /// invoices and feed the closing Total row.
        /// </summary>
        private void funGenB2B_4C(RTF mrtf)
        {
            DataView dv;
            DataTable dt;
            // The totals are shared fields, so they must be zeroed here or amounts left from an
            // earlier section would carry into this Total row.
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;
            dv = data.Tables[1].DefaultView;
            // A missing ctype counts as Regular, so rows without one stay in.
            dv.RowFilter = "isnull(nature,'')='b2b' and isnull(etin,'')<>'' and isnull(ctype,'Regular') <> 'SEZ' and isnull(ctype,'Regular') <> 'EOU'";
            // Distinct on the four invoice keys only, so an invoice with several rate or etin rows
            // yields one key row. dt is a separate table, which lets the loop below replace
            // dv.RowFilter without disturbing its iteration.
            dt = dv.ToTable(true, "ctin", "inum", "idt", "val");


            // With no invoices, one blank row is still printed so the section shows an empty grid.
            if (dt.Rows.Count <= 0)
            {
                funGenB2B_4C_tblGstinSetting(mrtf, "");
                funGenB2B_4C_tblMainSetting(mrtf);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
                mrtf.EndTable();
                return;
            }

            foreach (DataRow dr in dt.Rows)
            {
                if (!string.IsNullOrEmpty(dr["ctin"].ToString()))
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    z1 = dr["ctin"].ToString().ToUpper();

                    if (dr["idt"].ToString() != "")
                    {
                        // Single quotes are doubled to escape them inside the filter expression,
                        // and the date is written as dd-MMM-yyyy text for the comparison.
                        dv.RowFilter = string.Format("isnull(ctin,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(idt,'') = '{2}' and val = '{3}' and isnull(ctype,'Regular') <> 'SEZ' and isnull(ctype,'Regular') <> 'EOU'", dr["ctin"].ToString().Replace("'", "''"), dr["inum"].ToString().Replace("'", "''"), Convert.ToDateTime(dr["idt"]).ToString("dd-MMM-yyyy"), dr["val"].ToString().Replace("'", "''"));
                    }
                    else
                    {
                        // A blank idt formats as an empty string, so the isnull(idt,'') = ''
                        // clause selects the rows that have no date.
                        dv.RowFilter = string.Format("isnull(ctin,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(idt,'') = '{2}' and val = '{3}' and isnull(ctype,'Regular') <> 'SEZ' and isnull(ctype,'Regular') <> 'EOU'", dr["ctin"].ToString().Replace("'", "''"), dr["inum"].ToString().Replace("'", "''"), dr["idt"], dr["val"].ToString().Replace("'", "''"));
                    }
                    // No rows match the key: the customer GSTIN is printed alone in an otherwise
                    // blank row.
                    if (dv.Count == 0)
                    {
                        funGenB2B_4C_tblGstinSetting(mrtf, "");
                        funGenB2B_4C_tblMainSetting(mrtf);
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
                        mrtf.EndTable();
                    }
                    for (int oi = 0; oi <= dv.Count - 1; oi++)
                    {
                        // z1 is kept so the customer GSTIN repeats on every row of this invoice.
                        z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                        DataRowView drv = dv[oi];
                        string strs = drv["etin"].ToString();
                        funGenB2B_4C_tblGstinSetting(mrtf, strs);
                        funGenB2B_4C_tblMainSetting(mrtf);


                        // Place of supply falls back to strstate_cd when the pos column is null or
                        // blank.
                        string strstate_cd = drv["strpos"].ToString().Trim();

                        if (drv["pos"] == null || drv["pos"].ToString().Trim() == "")
                        {
                            strstate_cd = drv["strstate_cd"].ToString().Trim();
                        }

                        z2 = drv["inum"].ToString();
                        z3 = base.ValDate(drv["idt"]);
                        z4 = drv["val"].ToString();

                        // Invoice value is added once per matched row, not once per rate line, so
                        // an invoice with three rates adds its val once; a blank val counts as 0.
                        dval = dval + Convert.ToDouble(drv["val"].ToString().Trim() == "" ? "0" : drv["val"].ToString());

                        z11 = strstate_cd;


                        // Rate lines come from the RelInvId relation of the underlying row, one
                        // child row per tax rate.
                        DataRow[] drdts = drv.Row.GetChildRows("RelInvId");

                        // Without rate lines the invoice still gets one row with its number, date,
                        // value and place of supply.
                        if (drdts.Length == 0)
                        {
                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11);
                        }
                        // Closes the current table so that each rate line below can open its own.
                        mrtf.EndTable();

                        for (int i = 0; i <= drdts.Length - 1; i++)
                        {
                            // The first of several rate lines opens a table with columns 1 to 4
                            // marked for merging and MergeRowNo 1. Each later line closes the
                            // previous table and reopens it with MergeRowNo 2. A lone line finds
                            // MergeRowNo already 0 and opens a plain table. For three rates: i=0
                            // opens with 1, i=1 and i=2 each end and reopen with 2, and i=2 then
                            // ends and resets.
                            if (i == 0 & i < drdts.Length - 1)
                            {
                                rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4);
                                rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4);
                                MergeRowNo = 1;
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (i > 0)
                            {
                                mrtf.EndTable();
                                MergeRowNo = 2;
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }
                            else if (MergeRowNo == 0)
                            {
                                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                            }

                            DataRow dri = drdts[i];
                            // Only the per-rate cells are cleared, so the invoice cells stay
                            // filled for the merged rows.
                            z5 = z6 = z7 = z8 = z9 = z10 = z12 = z13 = z20 = z21 = "";
                            z5 = (base.ConvertToNum(dri["Rate"])).ToString();
                            z6 = (base.ConvertToNum(dri["txval"])).ToString();
                            z7 = (base.ConvertToNum(dri["iamt"])).ToString();
                            z8 = (base.ConvertToNum(dri["camt"])).ToString();
                            z9 = (base.ConvertToNum(dri["samt"])).ToString();
                            z10 = (base.ConvertToNum(dri["CessAmt"])).ToString();
                            dtxval = dtxval + Convert.ToDouble(dri["txval"].ToString().Trim() == "" ? "0" : dri["txval"].ToString());
                            diamt = diamt + Convert.ToDouble(dri["iamt"].ToString().Trim() == "" ? "0" : dri["iamt"].ToString());
                            dcamt = dcamt + Convert.ToDouble(dri["camt"].ToString().Trim() == "" ? "0" : dri["camt"].ToString());
                            dsamt = dsamt + Convert.ToDouble(dri["samt"].ToString().Trim() == "" ? "0" : dri["samt"].ToString());
                            dCessAmt = dCessAmt + Convert.ToDouble(dri["CessAmt"].ToString().Trim() == "" ? "0" : dri["CessAmt"].ToString());

                            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11);

                            // After the last rate line the table is closed and the merge state
                            // reset to 0, so the next invoice, and the lone-line branch above,
                            // start unmerged.
                            if (i == drdts.Length - 1)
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
            // The Total row appears only when some total is non-zero; a section whose totals are
            // all zero ends without one.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                // Opens with whatever colwidth and merge fields the last table left set.
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z6 = dtxval.ToString("0.00");
                z7 = diamt.ToString("0.00");
                z8 = dcamt.ToString("0.00");
                z9 = dsamt.ToString("0.00");
                z10 = dCessAmt.ToString("0.00");
                z4 = dval.ToString("0.00");
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, z2, z3, "\\B", z4, z5, "\\B", z6, "\\B", z7, "\\B", z8, "\\B", z9, "\\B", z10, z11);
                mrtf.EndTable();
            }
        }
        /// <summary>
        /// Draws section 5 in order: a borderless title line, a two-row column header whose second
        /// row splits Invoice details and Amount into sub-columns, a row of column numbers, then
        /// the 5A heading with rows from funGenB2CL_5A, and the 5B heading with rows from
        /// funGenB2CL_5B.
        /// </summary>
        private void PrintPt5(RTF mrtf)  // To generate Rtf
        {
            mrtf.NewParaGraph();
            // Font and layout fields are set before every AddTable because they persist on the
            // instance and later tables read them.
            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            // Two columns: a narrow one for the section number and a wide one for the title.
            rtfFunc.DefineArray(ref colwidth, 500, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,FontRotateOnMergeRow,ref strShowShadow);
            // \cf13 and \cf0 are RTF colour controls that switch the text to colour table entry 13
            // and back to the default.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 5. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Taxable outward inter-State supplies to un-registered persons where the invoice value is more than Rs 2.5 lakh \\cf0 ");
            mrtf.EndTable();

            mrtf.NewParaGraph();
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            // The upper header row has no bottom border, so it reads as one block with the
            // sub-header row below it.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 2000, 8000, 10000, 12000, 16000);
            // LeftLineRemove and RightLineRemove set to 0 here stay in effect for the 5A tables,
            // because funGenB2B_5_tblMainSetting does not set them.
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,FontRotateOnMergeRow,ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Place of Supply (State)", "Invoice details", "Rate", "Taxable value", "Amount");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8000, 10000, 12000, 14000, 16000);
            // Top lines are drawn only over columns 2, 3, 4, 7 and 8, the No., Date, Value,
            // Integrated Tax and Cess sub-headers, so the blank cells join the spanning headers
            // above.
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 7, 8);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,FontRotateOnMergeRow,ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "No.", "Date", "Value", "", "", "Integrated Tax", "Cess");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;

            // TopLineDisplay cleared here stays cleared for every later table in the section.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,FontRotateOnMergeRow,ref strShowShadow);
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
            // Only z1 to z8 are printed, matching the eight columns.
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8);
            mrtf.EndTable();

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,FontRotateOnMergeRow,ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "5A. Outward supplies (other than supplies made through e-commerce operator, rate wise)");
            mrtf.EndTable();

            funGenB2CL_5A(mrtf);

            // Merge fields are reset after 5A so that the single-column 5B heading table is not
            // merged.
            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;

            rtfFunc.DefineArray(ref colwidth, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,FontRotateOnMergeRow,ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "5B. Supplies made through e-commerce operator attracting TCS (operator wise, rate wise)");
            mrtf.EndTable();

            funGenB2CL_5B(mrtf);

            // Clears the shared cell strings so the next section starts blank.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Prints one bordered two-column row that labels the given e-commerce operator GSTIN, then
        /// closes the table.
        /// </summary>
        private void funGenB2B_5_tblGstinSetting(RTF mrtf, string ecomGstin)
        {
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = true;
            rtfFunc.DefineArray(ref colwidth, 6000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,FontRotateOnMergeRow,ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "GSTIN of e-commerce operator", ecomGstin);
            mrtf.EndTable();
        }

        /// <summary>
        /// Sets the eight-column bordered layout used by the 5A rows, clears merging and opens a
        /// table without closing it; the caller prints into it and must call EndTable.
        /// </summary>
        private void funGenB2B_5_tblMainSetting(RTF mrtf)
        {
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = true;
            rtfFunc.DefineArray(ref colwidth, 2000, 4000, 6000, 8000, 10000, 12000, 14000, 16000);
            rtfFunc.DefineArray(ref MergeCols1, 0);
            rtfFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,FontRotateOnMergeRow,ref strShowShadow);
        }

        /// <summary>
        /// Fills part 5A with b2cl invoices that have no etin. It prints one row per rate line with
        /// the place of supply in the first column, and ends with a Total row for value, taxable
        /// value, integrated tax and cess. camt and samt are never added here, so dcamt and dsamt
        /// stay 0.
        /// </summary>
        private void funGenB2CL_5A(RTF mrtf)
        {
            DataView dv;
            DataTable dt;
            dval = dtxval = diamt = dcamt = dsamt = dCessAmt = 0;
            // A table is opened first so that the empty case can print its blank row into it.
            funGenB2B_5_tblMainSetting(mrtf);
            dv = data.Tables[1].DefaultView;
            data.Tables[0].Rows[0]["RegStateCode"].ToString().PadLeft(2, '0');
            dv.RowFilter = "isnull(nature,'')='b2cl' and isnull(etin,'')=''";
            // Distinct also runs on strpos, strstate_cd and pos, so one invoice can appear more
            // than once here when those differ; the set below drops such repeats.
            dt = dv.ToTable(true, "pos", "inum", "idt", "val", "strpos", "strstate_cd", "pos1");


            if (dt.Rows.Count <= 0)
            {
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8);
                mrtf.EndTable();
                return;
            }
            // With data present, the table opened on entry is closed empty, since each invoice
            // opens its own tables.
            mrtf.EndTable();

            HashSet<string> printedInvoices = new HashSet<string>();
            foreach (DataRow dr in dt.Rows)
            {
                if (!printedInvoices.Add(string.Join("\u0001", dr["pos1"], dr["inum"], dr["idt"], dr["val"]))) { continue; }
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                // Place of supply for the no-match row; strstate_cd is used when strpos is blank.
                z1 = dr["strpos"].ToString();

                if (z1.Trim() == "")
                {
                    z1 = dr["strstate_cd"].ToString();
                }
                if (dr["idt"].ToString() != "")
                {
                    // The re-filter repeats the nature and etin tests because setting RowFilter
                    // replaces the earlier filter.
                    dv.RowFilter = string.Format("isnull(nature,'')='b2cl' and isnull(etin,'')='' and isnull(pos1,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(idt,'') = '{2}' and val = '{3}'", dr["pos1"].ToString().Replace("'", "''"), dr["inum"].ToString().Replace("'", "''"), Convert.ToDateTime(dr["idt"]).ToString("dd-MMM-yyyy"), dr["val"].ToString().Replace("'", "''"));
                }
                else
                {
                    dv.RowFilter = string.Format("isnull(nature,'')='b2cl' and isnull(etin,'')='' and isnull(pos1,'') = '{0}' and isnull(inum,'') = '{1}' and isnull(idt,'') = '{2}' and val = '{3}'", dr["pos1"].ToString().Replace("'", "''"), dr["inum"].ToString().Replace("'", "''"), dr["idt"], dr["val"].ToString().Replace("'", "''"));
                }
                // This prints the invoice with only its place of supply when the re-filter finds
                // no rows. It opens its own table.
                if (dv.Count==0)
                {
                    funGenB2B_5_tblMainSetting(mrtf);
                    rtfFunc.PrintInTable(ref mrtf, "\\L", z1, "\\R", z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8);
                    mrtf.EndTable();
                }
                for (int oi = 0; oi <= dv.Count - 1; oi++)
                {

                    z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    DataRowView drv = dv[oi];

                    if (!string.IsNullOrEmpty(drv["etin"].ToString()))
                    {
                        z17 = drv["etin"].ToString();
                    }

                    // Each matched row adds its val once to dval, whatever number of rate lines it
                    // has.
                    z2 = drv["inum"].ToString();
                    z3 = base.ValDate(drv["idt"]);
                    z4 = drv["val"].ToString();

                    dval = dval + Convert.ToDouble(drv["val"].ToString().Trim() == "" ? "0" : drv["val"].ToString());

                    // z1 is re-read from each matched row, so the printed place of supply follows
                    // that row.
                    z1 = drv["strpos"].ToString();
                    if (z1.Trim() == "")
                    {
                        z1 = drv["strstate_cd"].ToString();
                    }

                    // Each child row through RelInvId is one rate line of this invoice.
                    DataRow[] drdts = drv.Row.GetChildRows("RelInvId");


                    // Without rate lines the invoice gets one row in a freshly opened main table.
                    if (drdts.Length == 0)
                    {
                        funGenB2B_5_tblMainSetting(mrtf);
                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, "\\R", z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8);
                        mrtf.EndTable();
                    }

                    for (int i = 0; i <= drdts.Length - 1; i++)
                    {

                        // Same merge sequence as in funGenB2B_4C: merge columns 1 to 4 and
                        // MergeRowNo 1 on the first of several lines, end and reopen with 2 on
                        // each later line, and a plain table for a lone line.
                        if (i == 0 & i < drdts.Length - 1)
                        {
                            rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4);
                            rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4);
                            MergeRowNo = 1;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,FontRotateOnMergeRow,ref strShowShadow);
                        }
                        else if (i > 0)
                        {
                            mrtf.EndTable();
                            MergeRowNo = 2;
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,FontRotateOnMergeRow,ref strShowShadow);
                        }
                        else if (MergeRowNo == 0)
                        {
                            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,FontRotateOnMergeRow,ref strShowShadow);
                        }

                        DataRow dri = drdts[i];
                        // Only the rate-line cells are cleared, so z1 to z4 carry over into the
                        // merged rows.
                        z5 = z6 = z7 = z8 = z9 = z10 = z13 = z14 = "";
                        z6 = (base.ConvertToNum(dri["txval"])).ToString();
                        z5 = (base.ConvertToNum(dri["Rate"])).ToString();
                        z7 = (base.ConvertToNum(dri["iamt"])).ToString();

                        dtxval = dtxval + Convert.ToDouble(dri["txval"].ToString().Trim() == "" ? "0" : dri["txval"].ToString());
                        diamt = diamt + Convert.ToDouble(dri["iamt"].ToString().Trim() == "" ? "0" : dri["iamt"].ToString());

                        // Cess is shown and totalled only when positive; a zero or negative cess
                        // leaves the cell blank and stays out of dCessAmt.
                        if (base.ConvertToNum(dri["CessAmt"]) > 0)
                        {
                            z8 = (base.ConvertToNum(dri["CessAmt"])).ToString();
                            dCessAmt = dCessAmt + Convert.ToDouble(dri["CessAmt"].ToString().Trim() == "" ? "0" : dri["CessAmt"].ToString());
                        }

                        rtfFunc.PrintInTable(ref mrtf, "\\L", z1, "\\R", z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8);

                        // Closing after the last line and zeroing the merge state lets the next
                        // invoice's lone-line branch open a plain table.
                        if (i == drdts.Length - 1)
                        {
                            mrtf.EndTable();
                            rtfFunc.DefineArray(ref MergeCols1, 0);
                            rtfFunc.DefineArray(ref MergeCols2, 0);
                            MergeRowNo = 0;
                        }

                    }
                }
            }
            // For one invoice valued 300000 with rate lines of 200000 and 50000 taxable and 36000
            // and 6000 integrated tax, the Total row reads 300000.00, 250000.00 and 42000.00.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,FontRotateOnMergeRow,ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z6 = dtxval.ToString("0.00");
                z7 = diamt.ToString("0.00");
                z8 = dCessAmt.ToString("0.00");
                z4 = dval.ToString("0.00");
                // Eight cells to match the section's columns: the label, two blanks, value, a
                // blank rate, taxable value, integrated tax and cess.
                rtfFunc.PrintInTable(ref mrtf, "\\R", "\\B", z1, z2, z3, "\\B", z4, z5, "\\B", z6, "\\B", z7, "\\B", z8);
                mrtf.EndTable();
            }
        }
    }
}
