/*
 * Writes three parts of an RTF tax report: invoice rows from Tblb2bur whose rchrg flag is "y",
 * invoice rows from Tblimp_s, and the heading tables of section 5. Each FunFill method walks an
 * invoice view and stores invoice-level cells in the shared fields z1–z4 and z11 and the supplier
 * state in SupStateCode. It then passes the invoice's child line rows to its LineItem helper,
 * which fills the amount cells, prints one table row per line and adds each amount into shared
 * running totals. After the loop the FunFill method prints a Total row from those totals. The
 * helper sets the merge fields MergeCols1, MergeCols2 and MergeRowNo on the first line and resets
 * them after the last, and the next invoice depends on that reset. PrintPoint5 only lays out
 * header tables and hands the body rows to FunFillPoint5A and FunFillPoint5B.
 */
using System;
using System.Linq;
using System.Data;
using Excel;
using GSTRJson;
using System.Data.SqlClient;
using System.Data.OleDb;
using Newtonsoft.Json;
using HtmlAgilityPack;
using System.Xml.XPath;
using ImportExportLibrary;
using System.Web;
using GSTExtLib;
using RTFDoc;

namespace GstReporting
{
    public partial class ClsGSTR2_New : GSTR
    {
        #region FunFillPoint4B
        private void FunFillPoint4B(RTF mrtf)
        {
            // Resets the ten running totals shared with LineItemFillPoint4B. They are fields, so
            // without this reset the sums from an earlier section would carry into this section's
            // Total row.
            dCessAmt_ITC = dsamt_ITC = dcamt_ITC = diamt_ITC = dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;
            DataView dv = data.Tables["Tblb2bur"].DefaultView;
            // Clearing RowFilter on the table's DefaultView makes every invoice row visible, even
            // if another method left a filter on that shared view.
            dv.RowFilter = "";
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";
            // With no invoices, one row of empty cells is printed so the section still shows a
            // blank line. The else branch is skipped, so no Total row follows.
            if (dv.Count == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11, z12, "\\R", z13, z14, z15, z16);
            }
            else
            {
                // The first cell stays empty for every row in this section. Only z2 onward is
                // reset for each invoice.
                z1 = "";
                for (int i = 0; i < dv.Count; i++)
                {
                    z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";
                    DataRowView drcust = dv[i];
                    // SupStateCode is read by LineItemFillPoint4B to choose between the integrated
                    // tax column and the central/state tax columns, so it must be set before that
                    // call.
                    SupStateCode = drcust["state_cd"].ToString().Trim();
                    // Falls back to the reference column when the invoice number is an empty
                    // string.
                    z2 = ((drcust["inum"].ToString() != "") ? drcust["inum"].ToString() : drcust["reference"].ToString());
                    z3 = ValDate(drcust["idt"]);
                    z4 = ConvertToNum(drcust["val"]).ToString();
                    z11 = drcust["strpos"].ToString();
                    string sPOS = drcust["pos"].ToString().Trim();
                    // A blank place of supply is replaced by the first two characters of _GSTIN,
                    // so _GSTIN needs at least two characters here or Substring throws.
                    if (sPOS.Trim() == "") { sPOS = _GSTIN.Substring(0, 2); }
                    // Only rows whose rchrg value, trimmed and lowercased, equals "y" are printed
                    // and counted. Other rows are skipped entirely, and their value is not added
                    // to dval.
                    if (drcust["rchrg"].ToString().Trim().ToLower() == "y")
                    {
                        dval += Convert.ToDouble(((z4 == "") ? "0" : z4));
                        // The line items are the child rows reached through the "Relb2bur"
                        // DataRelation, which must exist in the DataSet.
                        DataRow[] dritems = drcust.Row.GetChildRows("Relb2bur");
                        LineItemFillPoint4B(mrtf, dritems, "b2bur", sPOS);
                    }

                }
                // The Total row appears only when at least one total is nonzero. For example, if
                // every invoice has rchrg "n", all ten totals stay 0 and nothing is added after
                // the rows.
                if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0)
                {
                    // A new table is opened for the Total row because LineItemFillPoint4B closes
                    // its table after the last line item and clears the merge settings.
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                    ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                    inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                    z1 = "Total";
                    // Totals are printed with two decimals. For example, a dtxval of 1234.5 prints
                    // as 1234.50.
                    z6 = dtxval.ToString("0.00");
                    z7 = diamt.ToString("0.00");
                    z8 = dcamt.ToString("0.00");
                    z9 = dsamt.ToString("0.00");
                    z10 = dCessAmt.ToString("0.00");
                    z13 = diamt_ITC.ToString("0.00");
                    z14 = dcamt_ITC.ToString("0.00");
                    z15 = dsamt_ITC.ToString("0.00");
                    z16 = dCessAmt_ITC.ToString("0.00");
                    // z4 carries dval, the sum of invoice values, while the tax and ITC cells
                    // carry sums of the line-level amounts.
                    z4 = dval.ToString("0.00");
                    rtfFunc.PrintInTable(ref mrtf, z1, z2, z3, "\\R", "\\B", z4, z5, "\\B", z6, "\\B", z7, "\\B", z8, "\\B", z9, "\\B", z10, z11, z12, "\\B", z13, "\\B", z14, "\\B", z15, "\\B", z16);
                    mrtf.EndTable();
                }
            }
        }
        /// <summary>
        /// Prints one row per line item of a single invoice. Each row repeats the invoice cells the
        /// caller set (z1–z4 and z11) and fills in rate, taxable value, tax, cess, eligibility and
        /// ITC cells. It also adds the printed amounts into the shared totals.
        /// </summary>
        private void LineItemFillPoint4B(RTF mrtf, DataRow[] dritems, string InvType, string pos)
        {
            // An invoice with no line items still gets one row showing its invoice cells. The
            // amount cells hold the empty values the caller cleared them to.
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            }
            for (int i = 0; i < dritems.Length; i++)
            {
                // Example for three items: at i=0 a table opens with columns 1, 2, 3, 4 and 11
                // merged and MergeRowNo set to 1. At i=1 and i=2 the previous table is closed and
                // a new one opens with MergeRowNo 2. After i=2 the table closes and the merge
                // state is cleared. These column numbers match the positions of z1–z4 and z11, the
                // invoice-level cells repeated on every line.
                if (i == 0 && i < dritems.Length - 1)
                {
                    rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 11);
                    rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 11);
                    MergeRowNo = 1;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                    ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                    inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if (i > 0)
                {
                    mrtf.EndTable();
                    MergeRowNo = 2;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                    ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                    inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if (MergeRowNo == 0)
                {
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                    ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                    inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }

                DataRow dr1 = dritems[i];

                // z1–z4 and z11 are not cleared here, so the invoice-level cells repeat on each
                // line row.
                z5 = z6 = z7 = z8 = z9 = z10 = z12 = z13 = z14 = z15 = z16 = "";

                // Inside this block InvType is never "exp" or "at", so the tests for those values
                // further down cannot match.
                if(InvType != "exp" && InvType != "at")
                {
                    if (InvType != "at") { z6 = ConvertToNum(dr1["txval"]).ToString(); }
                    z5 = ConvertToNum(dr1["Rate"]).ToString();
                    // Integrated tax is shown only when pos differs from SupStateCode, and central
                    // and state tax only when they are equal. For example, pos "27" with
                    // SupStateCode "29" fills z7 and leaves z8 and z9 empty, so those add 0 to the
                    // totals.
                    if (pos != SupStateCode) { z7 = ConvertToNum(dr1["iamt"]).ToString(); }
                    if(InvType=="b2b" || InvType == "b2bur" || InvType == "exp" || InvType == "at" || InvType == "cdn" || InvType == "cdnur" || InvType == "txi" || InvType == "txpd") {
                        if(pos == SupStateCode) { z8 = ConvertToNum(dr1["camt"]).ToString(); z9 = ConvertToNum(dr1["samt"]).ToString(); }
                    }
                    // If reading CessAmt throws, for example because the row's table has no such
                    // column, the cess is read from CsAmt instead. If that read also fails, the
                    // exception propagates.
                    try
                    {
                        z10 = ConvertToNum(dr1["CessAmt"]).ToString();
                    }
                    catch
                    {
                        z10 = ConvertToNum(dr1["CsAmt"]).ToString();
                    }

                    string eligibility = retEligibility(dr1);
                    z12 = eligibility.ToString();
                    z13 = ConvertToNum(dr1["igstavbl"]).ToString();
                    z14 = ConvertToNum(dr1["cgstavbl"]).ToString();
                    z15 = ConvertToNum(dr1["sgstavbl"]).ToString();
                    z16 = ConvertToNum(dr1["cessavbl"]).ToString();
                    // When any ITC amount is nonzero but eligibilitytype is "NO", the row's
                    // eligibilitytype is overwritten with "IP" and the label is recomputed. The
                    // change is written into the DataTable, so later readers of the row also see
                    // "IP".
                    if (ConvertToNum(dr1["igstavbl"]) + ConvertToNum(dr1["cgstavbl"]) + ConvertToNum(dr1["sgstavbl"]) + ConvertToNum(dr1["cessavbl"]) != 0 && dr1["eligibilitytype"].ToString().Trim().ToUpper() == "NO")
                    {
                        dr1["eligibilitytype"] = "IP";
                        eligibility = retEligibility(dr1);
                        z12 = eligibility.ToString();
                    }

                    
                }

                // Empty cells count as 0. Each amount is parsed back from its ToString text, so
                // the totals are sums of the values as printed.
                dtxval += Convert.ToDouble(((z6 == "") ? "0" : z6));
                diamt += Convert.ToDouble(((z7 == "") ? "0" : z7));
                dcamt += Convert.ToDouble(((z8 == "") ? "0" : z8));
                dsamt += Convert.ToDouble(((z9 == "") ? "0" : z9));
                dCessAmt += Convert.ToDouble(((z10 == "") ? "0" : z10));
                diamt_ITC += Convert.ToDouble(((z13 == "") ? "0" : z13));
                dcamt_ITC += Convert.ToDouble(((z14 == "") ? "0" : z14));
                dsamt_ITC += Convert.ToDouble(((z15 == "") ? "0" : z15));
                dCessAmt_ITC += Convert.ToDouble(((z16 == "") ? "0" : z16));
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11, z12, "\\R", z13, z14, z15, z16);
                // After the last item the table is closed and MergeRowNo is reset to 0 with no
                // merged columns. The next invoice's single-item branch and the caller's Total row
                // rely on this reset.
                if (i == (dritems.Length - 1))
                {
                    mrtf.EndTable();
                    rtfFunc.DefineArray(ref MergeCols1, 0);
                    rtfFunc.DefineArray(ref MergeCols2, 0);
                    MergeRowNo = 0;
                }
            }
        }
        #endregion FunFillPoint4B

        #region FunFillPoint4C
        /// <summary>
        /// Follows the same flow as FunFillPoint4B over Tblimp_s, with three differences: every
        /// invoice row is printed with no reverse-charge test, the first cell holds ctin, and line
        /// items come through the "Relimp_s" relation.
        /// </summary>
        private void FunFillPoint4C(RTF mrtf)
        {
            dCessAmt_ITC = dsamt_ITC = dcamt_ITC = diamt_ITC = dCessAmt = dsamt = dcamt = diamt = dtxval = dval = 0;
            DataView dv = data.Tables["Tblimp_s"].DefaultView;
            dv.RowFilter = "";
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";
            // With no rows, an empty row is printed and the loop below does nothing. All totals
            // stay 0, so no Total row appears.
            if (dv.Count == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11, z12, "\\R", z13, z14, z15, z16);
            }
            for (int i = 0; i < dv.Count; i++)
            {
                // z1 is reset for each invoice here because it carries that invoice's ctin.
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";
                DataRowView drcust = dv[i];
                SupStateCode = drcust["state_cd"].ToString().Trim();
                z1 = drcust["ctin"].ToString();
                z2 = ((drcust["inum"].ToString() != "") ? drcust["inum"].ToString() : drcust["reference"].ToString());
                z3 = ValDate(drcust["idt"]);
                z4 = ConvertToNum(drcust["val"]).ToString();
                // dval is added for every invoice, including one with no line items.
                dval += Convert.ToDouble(((z4 == "") ? "0" : z4));
                z11 = drcust["strpos"].ToString();
                DataRow[] dritems = drcust.Row.GetChildRows("Relimp_s");
                // Passing "imp_s" as the type means LineItemFillPoint4C leaves the central and
                // state tax cells empty for these rows.
                LineItemFillPoint4C(mrtf, dritems, "imp_s");
            }
            // As in FunFillPoint4B, a table is opened and a Total row printed only when some total
            // is nonzero.
            if (dval != 0 || dtxval != 0 || diamt != 0 || dcamt != 0 || dsamt != 0 || dCessAmt != 0 || diamt_ITC != 0 || dcamt_ITC != 0 || dsamt_ITC != 0 || dCessAmt_ITC != 0)
            {
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";
                z1 = "Total";
                z6 = dtxval.ToString("0.00");
                z7 = diamt.ToString("0.00");
                z8 = dcamt.ToString("0.00");
                z9 = dsamt.ToString("0.00");
                z10 = dCessAmt.ToString("0.00");
                z13 = diamt_ITC.ToString("0.00");
                z14 = dcamt_ITC.ToString("0.00");
                z15 = dsamt_ITC.ToString("0.00");
                z16 = dCessAmt_ITC.ToString("0.00");
                z4 = dval.ToString("0.00");
                rtfFunc.PrintInTable(ref mrtf, z1, z2, z3, "\\R", "\\B", z4, z5, "\\B", z6, "\\B", z7, "\\B", z8, "\\B", z9, "\\B", z10, z11, z12, "\\B", z13, "\\B", z14, "\\B", z15, "\\B", z16);
                mrtf.EndTable();
            }
        }
        /// <summary>
        /// Uses the same table and merge handling as LineItemFillPoint4B, but takes no place of
        /// supply. Integrated tax is therefore filled for every line, regardless of state.
        /// </summary>
        private void LineItemFillPoint4C(RTF mrtf, DataRow[] dritems, string InvType)
        {
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            }
            for (int i = 0; i < dritems.Length; i++)
            {
                if (i == 0 && i < dritems.Length - 1)
                {
                    rtfFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4, 11);
                    rtfFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4, 11);
                    MergeRowNo = 1;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                    ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                    inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if (i > 0)
                {
                    mrtf.EndTable();
                    MergeRowNo = 2;
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                    ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                    inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }
                else if (MergeRowNo == 0)
                {
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                    ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                    inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                }

                DataRow dr1 = dritems[i];

                z5 = z6 = z7 = z8 = z9 = z10 = z12 = z13 = z14 = z15 = z16 = "";

                if (InvType != "exp" && InvType != "at")
                {
                    if (InvType != "at") { z6 = ConvertToNum(dr1["txval"]).ToString(); }
                    z5 = ConvertToNum(dr1["Rate"]).ToString();
                    z7 = ConvertToNum(dr1["iamt"]).ToString();
                    // For the "imp_s" call in FunFillPoint4C none of these types match, so z8 and
                    // z9 stay empty and dcamt and dsamt stay 0.
                    if (InvType == "b2b" || InvType == "exp" || InvType == "at" )
                    {
                        z8 = ConvertToNum(dr1["camt"]).ToString(); z9 = ConvertToNum(dr1["samt"]).ToString();
                    }
                    // Falls back to the CsAmt column whenever reading CessAmt throws.
                    try
                    {
                        z10 = ConvertToNum(dr1["CessAmt"]).ToString();
                    }
                    catch
                    {
                        z10 = ConvertToNum(dr1["CsAmt"]).ToString();
                    }

                    string eligibility = retEligibility(dr1);
                    z12 = eligibility.ToString();
                    z13 = ConvertToNum(dr1["igstavbl"]).ToString();
                    z14 = ConvertToNum(dr1["cgstavbl"]).ToString();
                    z15 = ConvertToNum(dr1["sgstavbl"]).ToString();
                    z16 = ConvertToNum(dr1["cessavbl"]).ToString();
                    // A nonzero ITC on a row marked "NO" rewrites eligibilitytype to "IP" in the
                    // DataTable before the label is recomputed.
                    if (ConvertToNum(dr1["igstavbl"]) + ConvertToNum(dr1["cgstavbl"]) + ConvertToNum(dr1["sgstavbl"]) + ConvertToNum(dr1["cessavbl"]) != 0 && dr1["eligibilitytype"].ToString().Trim().ToUpper() == "NO")
                    {
                        dr1["eligibilitytype"] = "IP";
                        eligibility = retEligibility(dr1);
                        z12 = eligibility.ToString();
                    }
                }

                dtxval += Convert.ToDouble(((z6 == "") ? "0" : z6));
                diamt += Convert.ToDouble(((z7 == "") ? "0" : z7));
                dcamt += Convert.ToDouble(((z8 == "") ? "0" : z8));
                dsamt += Convert.ToDouble(((z9 == "") ? "0" : z9));
                dCessAmt += Convert.ToDouble(((z10 == "") ? "0" : z10));
                diamt_ITC += Convert.ToDouble(((z13 == "") ? "0" : z13));
                dcamt_ITC += Convert.ToDouble(((z14 == "") ? "0" : z14));
                dsamt_ITC += Convert.ToDouble(((z15 == "") ? "0" : z15));
                dCessAmt_ITC += Convert.ToDouble(((z16 == "") ? "0" : z16));
                rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, "\\C", z3, "\\R", z4, z5, z6, z7, z8, z9, z10, "\\L", z11, z12, "\\R", z13, z14, z15, z16);
                // Closing the table and resetting the merge fields here leaves MergeRowNo at 0 for
                // the next invoice and for the Total row.
                if (i == (dritems.Length - 1))
                {
                    mrtf.EndTable();
                    rtfFunc.DefineArray(ref MergeCols1, 0);
                    rtfFunc.DefineArray(ref MergeCols2, 0);
                    MergeRowNo = 0;
                }
            }
        }
        #endregion FunFillPoint4C
        #region PrintPoint5
        //Point 5
        private void PrintPoint5(RTF mrtf, DataTable tbl)
        {
            //Heading 5
            fontbold = false;
            // fontsize is a string passed by reference together with fb. The heading uses 11
            // point, non-bold text.
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            // Two cells, a narrow one for the section number and a wide one for the title. All
            // borders are off, so the heading prints without lines.
            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
            ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // \cf13 switches text to entry 13 of the RTF colour table and \cf0 switches back to
            // the default, so only the number and title are coloured.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 5. \\cf0 ", "\\B", "\\L", "\\B", "\\cf13 Inputs/Capital goods received from Overseas or from SEZ units on a Bill of Entry \\cf0 ");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            //Table Heading 5
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = TopBorder = true; BottomBorder = false;
            // The seven header edges 1000, 4000, 5500, 7000, 10000, 11500 and 15000 are all edges
            // of the eleven-column layout below. For example, "Details of bill of entry" ends at
            // 4000 and so sits over the No, Date and Value cells that end at 2000, 3000 and 4000.
            rtfFunc.DefineArray(ref colwidth, 1000, 4000, 5500, 7000, 10000, 11500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
            ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN of Supplier", "Details of bill of entry", "Rate", "Taxable Value", "Amount", "Whether input or input service/ Capital goods ", "Amount of ITC available");
            mrtf.EndTable();

            LeftBorder = RightBorder = true; BottomBorder = TopBorder = false;
            // Columns 2, 3, 4, 7, 8, 10 and 11 are the cells in the next row that hold the
            // sub-labels No, Date, Value, Integrated tax, CESS, Integrated tax and CESS.
            rtfFunc.DefineArray(ref TopLineDisplay, 2, 3, 4, 7, 8, 10, 11);
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5500, 7000, 8500, 10000, 11500, 13250, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
            ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "No", "Date", "Value", "", "", "Integrated tax", "CESS", "(inclplant and machinery)/ Ineligible for ITC", "Integrated tax", "CESS");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // TopLineDisplay is a shared field, so it is cleared to 0 here. Otherwise the
            // sub-header setting would carry into every table that follows.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
            ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Prints the column numbers (1) to (11) under the eleven columns.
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
            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11);
            mrtf.EndTable();

            // The z fields are shared with the fill methods, so the column numbers are cleared
            // before the section tables reuse them.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = "";
            //5A
            LeftBorder = RightBorder = BottomBorder = true; TopBorder = false;
            // Uses one full-width cell for the 5A label. The top border is off so the label joins
            // the numbered row above.
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
            ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "5A. Imports");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            // The eleven-column widths must be set again because colwidth was overwritten by the
            // single-cell label table.
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5500, 7000, 8500, 10000, 11500, 13250, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
            ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // FunFillPoint5A writes its rows between this AddTable and the EndTable below, so its
            // rows inherit the eleven-column widths and full borders set here.
            FunFillPoint5A(mrtf);
            mrtf.EndTable();

            //5B
            LeftBorder = RightBorder = BottomBorder = true; TopBorder = false;
            // Same single full-width label row as 5A, this time for the 5B part.
            rtfFunc.DefineArray(ref colwidth, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
            ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "5B. Received from SEZ");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref colwidth, 1000, 2000, 3000, 4000, 5500, 7000, 8500, 10000, 11500, 13250, 15000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
            ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // FunFillPoint5B fills its rows inside this eleven-column, fully bordered table, like
            // 5A above.
            FunFillPoint5B(mrtf);
            mrtf.EndTable();

            //Table Heading 5
            LeftBorder = RightBorder = BottomBorder = true; TopBorder = false;
            // Five cells whose edges line up with the eleven-column layout. The first cell spans
            // up to 7000, covering columns 1 to 6, and "Assessable Value" ends at 10000.
            rtfFunc.DefineArray(ref colwidth, 7000, 10000, 11500, 13250, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
            ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
            inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", "Port code +No of BE=13 digits", "\\B", "Assessable Value", "", "\\R", "", "");
            mrtf.EndTable();

            mrtf.EndTable();
            // Ends the section with a new paragraph so the next output starts after these tables.
            mrtf.NewParaGraph();
        }
        #endregion
    }
}
