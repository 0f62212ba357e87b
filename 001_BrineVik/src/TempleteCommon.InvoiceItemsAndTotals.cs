/*
 * Turns invoice line items and totals into printable output in two ways: an RTF path that appends
 * bordered tables to the shared RtfDocument, and an Aspose.Words path that fills bracketed or
 * «guillemet» placeholder tags in a template Document. Each item call adds the row's quantity,
 * amount, taxable value and five tax amounts into class-level running totals, which the matching
 * total call then reads, so item rows must be filled before their total. The total calls fold in
 * other charges, discount and a carried-in grand total, and store the result in
 * forward_grand_total for the next call.
 */
using System;
using System.Web;
using Aspose.Words;
using System.Data;

public partial class TempleteCommon
{
    /// <summary>
    /// Renders one invoice item as a single-row RTF table and adds its values to the running
    /// totals. Null or DBNull fields become empty strings through Convert.ToString and then count
    /// as 0. Non-empty text that is not a decimal makes Convert.ToDecimal throw.
    /// </summary>
    private void FillInvoiceItemsRTF(int countrow, DataRow drinvitmdtl, string action)
    {
        #region "VARIABLES"
        string srno = string.Empty;
        string description = string.Empty;
        string qty = string.Empty;
        string unit = string.Empty;
        string rate = string.Empty;
        string disc = string.Empty;
        string txamt = string.Empty;
        string hsn = string.Empty;
        string amt = string.Empty;

        string sc1 = string.Empty;
        string sa1 = string.Empty;
        string sc2 = string.Empty;
        string sa2 = string.Empty; 
        string sc3 = string.Empty;
        string sa3 = string.Empty; 
        string sc4 = string.Empty; 
        string sa4 = string.Empty; 
        string sc5 = string.Empty;
        string sa5 = string.Empty;

        decimal qty1 = 0;
        decimal amt1 = 0;
        decimal txamt1 = 0;
        decimal amt11 = 0; 
        decimal amt21 = 0;
        decimal amt31 = 0; 
        decimal amt41 = 0; 
        decimal amt51 = 0; 
        decimal Itemtotal = 0;
        #endregion "VARIABLES"
        #region "ASSIGN VARIABLES"
        // Each column name read here must exist in the row's table, or the DataRow indexer throws.
        srno = Convert.ToString(drinvitmdtl["sr"]);
        description = Convert.ToString(drinvitmdtl["desc"]);
        qty = Convert.ToString(drinvitmdtl["qty"]);
        unit = Convert.ToString(drinvitmdtl["itemUnit"]);
        rate = Convert.ToString(drinvitmdtl["rate"]);
        disc = Convert.ToString(drinvitmdtl["discount"]);
        txamt = Convert.ToString(drinvitmdtl["txval"]);
        hsn = Convert.ToString(drinvitmdtl["hsn_sc"]);
        rate = Convert.ToString(drinvitmdtl["rate"]);
        amt = Convert.ToString(drinvitmdtl["total"]);
        disc = Convert.ToString(drinvitmdtl["discount"]);
         
        // Rate columns go through CDec before becoming text, while the amount columns are read as
        // raw text; the fifth rate/amount pair is read raw on both sides.
        sc1 = Convert.ToString(CDec(drinvitmdtl["srt"]));
        sa1 = Convert.ToString(drinvitmdtl["samt"]);
        sc2 = Convert.ToString(CDec(drinvitmdtl["crt"]));
        sa2 = Convert.ToString(drinvitmdtl["camt"]);
        sc3 = Convert.ToString(CDec(drinvitmdtl["irt"]));
        sa3 = Convert.ToString(drinvitmdtl["iamt"]);
        sc4 = Convert.ToString(CDec(drinvitmdtl["cessRate"]));
        sa4 = Convert.ToString(drinvitmdtl["CessAmt"]);
        sc5 = Convert.ToString(drinvitmdtl["csrtQty"]);
        sa5 = Convert.ToString(drinvitmdtl["csAmtQty"]);

        qty1 = string.IsNullOrEmpty(qty) ? 0 : Convert.ToDecimal(qty);
        amt1 = string.IsNullOrEmpty(amt) ? 0 : Convert.ToDecimal(amt);
        if (!string.IsNullOrEmpty(disc)) { Convert.ToDecimal(disc); }

        txamt1 = string.IsNullOrEmpty(txamt) ? 0 : Convert.ToDecimal(txamt);
        amt11 = string.IsNullOrEmpty(sa1) ? 0 : Convert.ToDecimal(sa1);
        amt21 = string.IsNullOrEmpty(sa2) ? 0 : Convert.ToDecimal(sa2);
        amt31 = string.IsNullOrEmpty(sa3) ? 0 : Convert.ToDecimal(sa3);
        amt41 = string.IsNullOrEmpty(sa4) ? 0 : Convert.ToDecimal(sa4);
        amt51 = string.IsNullOrEmpty(sa5) ? 0 : Convert.ToDecimal(sa5);

        // These fields belong to the class and this file only adds to them, so they hold sums over
        // every item filled since they were last reset elsewhere; FillInvoiceTotalRTF and
        // FillInvoiceTotal read them.
        tot_qty = tot_qty + qty1;
        tot_amt = tot_amt + amt1;
        tot_txval = tot_txval + txamt1;
        tot_amt1 = tot_amt1 + amt11;
        tot_amt2 = tot_amt2 + amt21;
        tot_amt3 = tot_amt3 + amt31;
        tot_amt4 = tot_amt4 + amt41;
        tot_amt5 = tot_amt5 + amt51;
        // The row total is the taxable value plus all five tax amounts, not the gross amount; e.g.
        // txval 1000 with samt 90 and camt 90 gives 1180.
        Itemtotal = txamt1 + amt11 + amt21 + amt31 + amt41 + amt51;
        #endregion "ASSIGN VARIABLES"
        #region "append Data to tables column wise"
        // The layout arrays are shared by every table in this file and passed to AddTable by
        // reference, so they are set again before each table.
        RTFFunc.DefineArray(ref LeftLineRemove, 0);
        RTFFunc.DefineArray(ref RightLineRemove, 0);
        if (printBillofSupply)
        {
            // Nine widths for the nine printed values, summing to 10800, the same overall width as
            // every bill-of-supply table below, so the columns line up down the page.
            RTFFunc.DefineArray(ref Colwidth, DArrwid(400, 3400, 1000, 1000, 1000, 1000, 1000, 1000, 1000)); 
            RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Each value follows a marker string such as \C, \L or \R, in the same order as the
            // widths. This layout prints amount, discount and row total but no taxable value or
            // tax columns, though Itemtotal still includes the tax amounts.
            RTFFunc.PrintInTable11(ref RtfDocument, new object[] { @"\C", srno, @"\L", description, @"\L", hsn, @"\L", unit, @"\R", qty, @"\R", rate, @"\R", amt, @"\R", disc, @"\R", Itemtotal.ToString() });
        }
        else
        { 
            // Twenty widths summing to 15800: the nine item columns, a 500/900 rate-and-amount
            // pair for each of the five taxes, and a closing total column.
            RTFFunc.DefineArray(ref Colwidth, DArrwid(400, 1400, 800, 800, 700, 500, 1000, 1000, 1200, 500, 900, 500, 900, 500, 900, 500, 900, 500, 900, 1000));
            RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref RtfDocument, new object[] { @"\C", srno, @"\L", description, @"\L", hsn, @"\L", unit, @"\R", qty, @"\R", rate, @"\R", amt, @"\R", disc, @"\R", txamt, @"\R", sc1, @"\R", sa1, @"\R", sc2, @"\R", sa2, @"\R", sc3, @"\R", sa3, @"\R", sc4, @"\R", sa4, @"\R", sc5, @"\R", sa5, @"\R", Itemtotal.ToString() });
        }
        // Each item is its own one-row table, closed here, so successive calls stack rows in the
        // order the items are passed in.
        RtfDocument.MoveNextRow();
        RtfDocument.EndTable();
        #endregion "append Data to tables column wise"
    }
    /// <summary>
    /// Fills the template tags for item row countrow, e.g. row 3 replaces [QTY3] and «QTY3», and
    /// adds to the same running totals as the RTF path. Range.Replace runs with case-insensitive,
    /// non-whole-word matching. The closing bracket in each tag keeps [QTY1] from matching inside
    /// [QTY11].
    /// </summary>
    private void FillInvoiceItems(Document doc, int countrow, DataRow drinvitmdtl, string action, string[] cols)
    {
        #region "VARIABLES"
        string srno = string.Empty;
        string description = string.Empty;
        string qty = string.Empty;
        string unit = string.Empty;
        string rate = string.Empty;
        string disc = string.Empty;
        string txamt = string.Empty;
        string hsn = string.Empty;
        string amt = string.Empty;
         
        string sc1 = string.Empty;
        string sa1 = string.Empty;
        string sc2 = string.Empty;
        string sa2 = string.Empty;
        string sc3 = string.Empty;
        string sa3 = string.Empty;
        string sc4 = string.Empty;
        string sa4 = string.Empty;
        string sc5 = string.Empty;
        string sa5 = string.Empty;

        decimal qty1 = 0;
        decimal amt1 = 0;
        decimal txamt1 = 0;
        decimal amt11 = 0;
        decimal amt21 = 0;
        decimal amt31 = 0;
        decimal amt41 = 0;
        decimal amt51 = 0;
        decimal Itemtotal = 0;
        #endregion "VARIABLES"
        #region "ASSIGN VARIABLES"
        srno = Convert.ToString(drinvitmdtl["sr"]);
        description = Convert.ToString(drinvitmdtl["desc"]);
        qty = Convert.ToString(drinvitmdtl["qty"]);
        unit = Convert.ToString(drinvitmdtl["itemUnit"]);
        rate = Convert.ToString(drinvitmdtl["rate"]);
        disc = Convert.ToString(drinvitmdtl["discount"]);
        txamt = Convert.ToString(drinvitmdtl["txval"]);
        hsn = Convert.ToString(drinvitmdtl["hsn_sc"]);
        rate = Convert.ToString(drinvitmdtl["rate"]);
        amt = Convert.ToString(drinvitmdtl["total"]);
        disc = Convert.ToString(drinvitmdtl["discount"]);
        #region "field replace"
        // Every tag has a bracket form and a guillemet form, and both are replaced with the same
        // value, so a template may use either.
        doc.Range.Replace("[SR" + countrow + "]", srno, false, false);
        doc.Range.Replace("«SR" + countrow + "»", srno, false, false);
        doc.Range.Replace("[DESC" + countrow + "]", description, false, false);
        doc.Range.Replace("«DESC" + countrow + "»", description, false, false);
        doc.Range.Replace("[HSN" + countrow + "]", hsn, false, false);
        doc.Range.Replace("«HSN" + countrow + "»", hsn, false, false);
        doc.Range.Replace("[QTY" + countrow + "]", qty, false, false);
        doc.Range.Replace("«QTY" + countrow + "»", qty, false, false);
        doc.Range.Replace("[UM" + countrow + "]", unit, false, false);
        doc.Range.Replace("«UM" + countrow + "»", unit, false, false);
        doc.Range.Replace("[RTI" + countrow + "]", rate, false, false);
        doc.Range.Replace("«RTI" + countrow + "»", rate, false, false);
        doc.Range.Replace("[AMTI" + countrow + "]", amt, false, false);
        doc.Range.Replace("«AMTI" + countrow + "»", amt, false, false);
        // Plain AMT and RT tags are filled only for rows 1 to 9. A two-digit row would build tags
        // such as [AMT12] or [RT12], which are the same text as the first tax slot's tags for row
        // 2. AMTI and RTI carry the same values for any row.
        if (countrow < 10)
        {
            doc.Range.Replace("[AMT" + countrow + "]", amt, false, false);
            doc.Range.Replace("«AMT" + countrow + "»", amt, false, false);
            doc.Range.Replace("[RT" + countrow + "]", rate, false, false);
            doc.Range.Replace("«RT" + countrow + "»", rate, false, false);
        }
        doc.Range.Replace("[DISC" + countrow + "]", disc, false, false);
        doc.Range.Replace("«DISC" + countrow + "»", disc, false, false);
        doc.Range.Replace("[TXAMT" + countrow + "]", txamt, false, false);
        doc.Range.Replace("«TXAMT" + countrow + "»", txamt, false, false);
        // Column-heading tags carry no row number, so the first call fills them and later calls
        // find nothing left to replace. cols must have at least five entries, or indexing throws.
        doc.Range.Replace("[COL1]", cols[0], false, false);
        doc.Range.Replace("«COL1»", cols[0], false, false);
        doc.Range.Replace("[COL2]", cols[1], false, false);
        doc.Range.Replace("«COL2»", cols[1], false, false);
        doc.Range.Replace("[COL3]", cols[2], false, false);
        doc.Range.Replace("«COL3»", cols[2], false, false);
        doc.Range.Replace("[COL4]", cols[3], false, false);
        doc.Range.Replace("«COL4»", cols[3], false, false);
        doc.Range.Replace("[COL5]", cols[4], false, false);
        doc.Range.Replace("«COL5»", cols[4], false, false);
        #endregion "field replace"

        sc1 = Convert.ToString(CDec(drinvitmdtl["srt"]));
        sa1 = Convert.ToString(drinvitmdtl["samt"]);
        sc2 = Convert.ToString(CDec(drinvitmdtl["crt"]));
        sa2 = Convert.ToString(drinvitmdtl["camt"]);
        sc3 = Convert.ToString(CDec(drinvitmdtl["irt"]));
        sa3 = Convert.ToString(drinvitmdtl["iamt"]);
        sc4 = Convert.ToString(CDec(drinvitmdtl["cessRate"]));
        sa4 = Convert.ToString(drinvitmdtl["CessAmt"]);
        sc5 = Convert.ToString(drinvitmdtl["csrtQty"]);
        sa5 = Convert.ToString(drinvitmdtl["csAmtQty"]);
        #region "field replace"
       
        // There are five tax slots, each with a rate tag RTn and an amount tag AMTn followed by
        // the row number; e.g. slot 2 of row 4 is [RT24] and [AMT24].
        doc.Range.Replace("[RT1" + countrow + "]", sc1, false, false);
        doc.Range.Replace("«RT1" + countrow + "»", sc1, false, false);
        doc.Range.Replace("[AMT1" + countrow + "]", sa1, false, false);
        doc.Range.Replace("«AMT1" + countrow + "»", sa1, false, false);
        doc.Range.Replace("[RT2" + countrow + "]", sc2, false, false);
        doc.Range.Replace("«RT2" + countrow + "»", sc2, false, false);
        doc.Range.Replace("[AMT2" + countrow + "]", sa2, false, false);
        doc.Range.Replace("«AMT2" + countrow + "»", sa2, false, false);
        doc.Range.Replace("[RT3" + countrow + "]", sc3, false, false);
        doc.Range.Replace("«RT3" + countrow + "»", sc3, false, false);
        doc.Range.Replace("[AMT3" + countrow + "]", sa3, false, false);
        doc.Range.Replace("«AMT3" + countrow + "»", sa3, false, false);
        doc.Range.Replace("[RT4" + countrow + "]", sc4, false, false);
        doc.Range.Replace("«RT4" + countrow + "»", sc4, false, false);
        doc.Range.Replace("[AMT4" + countrow + "]", sa4, false, false);
        doc.Range.Replace("«AMT4" + countrow + "»", sa4, false, false);
        doc.Range.Replace("[RT5" + countrow + "]", sc5, false, false);
        doc.Range.Replace("«RT5" + countrow + "»", sc5, false, false);
        doc.Range.Replace("[AMT5" + countrow + "]", sa5, false, false);
        doc.Range.Replace("«AMT5" + countrow + "»", sa5, false, false);
        #endregion "field replace"
        // Parsing comes after the replacements, so a non-numeric value that throws here leaves the
        // template partly filled.
        qty1 = string.IsNullOrEmpty(qty) ? 0 : Convert.ToDecimal(qty);
        amt1 = string.IsNullOrEmpty(amt) ? 0 : Convert.ToDecimal(amt);
        if (!string.IsNullOrEmpty(disc)) { Convert.ToDecimal(disc); }

        txamt1 = string.IsNullOrEmpty(txamt) ? 0 : Convert.ToDecimal(txamt);
        amt11 = string.IsNullOrEmpty(sa1) ? 0 : Convert.ToDecimal(sa1);
        amt21 = string.IsNullOrEmpty(sa2) ? 0 : Convert.ToDecimal(sa2);
        amt31 = string.IsNullOrEmpty(sa3) ? 0 : Convert.ToDecimal(sa3);
        amt41 = string.IsNullOrEmpty(sa4) ? 0 : Convert.ToDecimal(sa4);
        amt51 = string.IsNullOrEmpty(sa5) ? 0 : Convert.ToDecimal(sa5);

        tot_qty = tot_qty + qty1;
        tot_amt = tot_amt + amt1;
        tot_txval = tot_txval + txamt1;
        tot_amt1 = tot_amt1 + amt11;
        tot_amt2 = tot_amt2 + amt21;
        tot_amt3 = tot_amt3 + amt31;
        tot_amt4 = tot_amt4 + amt41;
        tot_amt5 = tot_amt5 + amt51;
        // The row total is the same as in the RTF path and is written to this row's RTotal tag.
        Itemtotal = txamt1 + amt11 + amt21 + amt31 + amt41 + amt51;
        doc.Range.Replace("[RTotal" + countrow + "]", Itemtotal.ToString(), false, false);
        doc.Range.Replace("«RTotal" + countrow + "»", Itemtotal.ToString(), false, false);
        #endregion "ASSIGN VARIABLES"
    }
    /// <summary>
    /// Prints the totals with no rounding line: inv_val 0 and isRoundoff false leave the rounding
    /// title and amount empty.
    /// </summary>
    private void FillInvoiceTotalRTF(string revchrgstatus)
    {
        FillInvoiceTotalRTF(revchrgstatus, 0, false);
    }
    /// <summary>
    /// Appends a totals row and three footer tables (summary, bank details, remark and signature)
    /// to RtfDocument and advances forward_grand_total, so it must run after the item rows of the
    /// same block.
    /// </summary>
    private void FillInvoiceTotalRTF(string revchrgstatus, decimal inv_val, bool isRoundoff)
    {
        decimal tot_res = 0;
        decimal revchrgamt = 0;
        // Reverse charge applies only when the status is exactly "Yes" (case-sensitive), and then
        // equals the sum of all five tax totals.
        if (revchrgstatus == "Yes")
        {
            revchrgamt = tot_amt1 + tot_amt2 + tot_amt3 + tot_amt4 + tot_amt5;
        }
        // Grand total = taxable value + five tax totals + other charges − discount + carried-in
        // total; e.g. 1000 + 90 + 90 + 50 − 30 + 0 = 1200.
        tot_res = tot_txval + tot_amt1 + tot_amt2 + tot_amt3 + tot_amt4 + tot_amt5;
        tot_res = tot_res + OtherChargeAmt;
        tot_res = tot_res - DiscountAmt;
        tot_res = tot_res + forward_grand_total;
        // The carry-forward is stored before rounding, so the next call starts from the unrounded
        // figure; in the example above it carries 1200 into the next block.
        forward_grand_total = tot_res;
        string rndoffamt=string.Empty;
        string rndofftitle="";
        // Rounding replaces the total with inv_val and shows the difference; e.g. inv_val 1200
        // against a computed 1199.60 gives a rounding amount of 0.40. A computed total above
        // inv_val gives a negative difference.
        if (isRoundoff)
        {
            rndoffamt = Convert.ToString(inv_val - tot_res);
            rndofftitle = "Rounding Off Amount";
            tot_res = inv_val;
        }


        #region "2013-07-27 code for aspose to RTF conversion"
        RTFFunc.DefineArray(ref LeftLineRemove, 0);
        RTFFunc.DefineArray(ref RightLineRemove, 0);
        if (printBillofSupply)
        {
            // Six widths summing to 10800. The first width, 5800, spans the serial, description,
            // HSN and unit columns of the item table, so quantity and the later totals sit under
            // their item columns, with an empty cell under rate.
            RTFFunc.DefineArray(ref Colwidth, DArrwid(5800, 1000, 1000, 1000, 1000, 1000)); 
            RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref RtfDocument, new object[] { @"\L",@"\B", "Total", @"\B", @"\R", tot_qty.ToString(), @"\R", "", @"\B", @"\R", tot_amt.ToString(), @"\B", @"\R", DiscountAmt.ToString(), @"\B", @"\R", tot_res.ToString() });
        }
        else
        {
            // Twelve widths summing to 15800. 3400 covers the first four item columns and each
            // 1400 covers one tax rate/amount pair, so each tax total lands under its item
            // amounts.
            RTFFunc.DefineArray(ref Colwidth, DArrwid(3400, 700, 500, 1000, 1000, 1200, 1400, 1400, 1400, 1400, 1400, 1000));
            RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,ref TopLineDisplay,ref MergeCols1,ref MergeCols2,ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref RtfDocument, new object[] { @"\L",@"\B", "Total", @"\B", @"\R", tot_qty.ToString(), @"\R","", @"\B", @"\R", tot_amt.ToString(), @"\B", @"\R", DiscountAmt.ToString(), @"\B", @"\R", tot_txval.ToString(), @"\B", @"\R", tot_amt1.ToString(), @"\B", @"\R", tot_amt2.ToString(), @"\B", @"\R", tot_amt3.ToString(), @"\B", @"\R", tot_amt4.ToString(), @"\B", @"\R", tot_amt5.ToString(), @"\B", @"\R", tot_res.ToString() });
        }
        RtfDocument.MoveNextRow();
        RtfDocument.EndTable();
        // Footer tables keep the same overall width as the item tables in each layout (10800 or
        // 15800), so their edges match.
        if (printBillofSupply)
            RTFFunc.DefineArray(ref Colwidth, DArrwid(5800, 3000, 2000));
        else
            RTFFunc.DefineArray(ref Colwidth, DArrwid( 7800, 6100,1900));
        // Four rows: the words heading, a blank, the total in words beside the rounding line, and
        // the bank heading beside the carry-forward. The other-charges row prints OtherChargeRTF,
        // not OtherChargeAmt.
        RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,ref TopLineDisplay,ref MergeCols1,ref MergeCols2,ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
        
        //L1C1
        RTFFunc.PrintInTable11(ref RtfDocument, new object[] { @"\L", "Total Invoice amount in words", @"\L", "Add: Other Charges", @"\B", @"\R", OtherChargeRTF.ToString()});
        RtfDocument.MoveNextRow();

        RTFFunc.PrintInTable11(ref RtfDocument, new object[] { @"\L",  "", @"\L", "Less: Discount", @"\B", @"\R", DiscountAmt.ToString()});
        RtfDocument.MoveNextRow(); 

        // RupeeInWords receives the final total, which is the rounded one when isRoundoff is set.
        RTFFunc.PrintInTable11(ref RtfDocument, new object[] { @"\C", RupeeInWords(tot_res), @"\L", rndofftitle, @"\B", @"\R", rndoffamt });
        RtfDocument.MoveNextRow();

        // After the update above, forward_grand_total here equals the unrounded grand total,
        // including any earlier carry.
        RTFFunc.PrintInTable11(ref RtfDocument, new object[] { @"\C", "Bank Details", @"\L", "Carry Forward Amount :", @"\B", @"\R", forward_grand_total.ToString()});
        RtfDocument.MoveNextRow();
        RtfDocument.EndTable();
        #endregion "2013-07-27 code for aspose to RTF conversion"
        #region "1st"
        // The 1500 label column plus the value column equal the first footer column's width (e.g.
        // 1500 + 6300 = 7800), which keeps the amount column aligned.
        if (printBillofSupply)
            RTFFunc.DefineArray(ref Colwidth, DArrwid(1500, 4800, 2500, 2000));
        else
            RTFFunc.DefineArray(ref Colwidth, DArrwid(1500, 6300, 6100, 1900));
        RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

        // The Total Amount cell repeats the final grand total next to the bank name.
        RTFFunc.PrintInTable11(ref RtfDocument, new object[] { @"\L", "Bank Name. :", @"\L", client_banknameRTF, @"\L", "Total Amount :", @"\B", @"\R", tot_res.ToString() });
        RtfDocument.MoveNextRow();
        // The reverse-charge amount stays 0 unless the status was "Yes".
        RTFFunc.PrintInTable11(ref RtfDocument, new object[] { @"\L", "Bank Address :", @"\L", client_bankaddRTF, @"\L", "GST on Reverse Charge", @"\B", @"\R", revchrgamt.ToString() });
        RtfDocument.MoveNextRow();
        RTFFunc.PrintInTable11(ref RtfDocument, new object[] { @"\L", "Bank A/C No. :", @"\L", client_banknoRTF, @"\L", "", @"\B", @"\R", "" });
        RtfDocument.MoveNextRow();
        RTFFunc.PrintInTable11(ref RtfDocument, new object[] { @"\L", "Bank IFSC : ", @"\L", client_IFSCCodeRTF, @"\L", "", @"\B", @"\R", "" });
        RtfDocument.MoveNextRow();
         
        RtfDocument.EndTable();
        #endregion "1st"

        #region "last"
        if (printBillofSupply)
            RTFFunc.DefineArray(ref Colwidth, DArrwid(5800, 5000));
        else
            RTFFunc.DefineArray(ref Colwidth, DArrwid(7800, 8000));
        RtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
        
        // Environment.NewLine breaks the declaration text inside the cell so that client_NameG
        // appears on its own line.
        RTFFunc.PrintInTable11(ref RtfDocument, new object[] { @"\L", "Remark : " + RemarkRTF, @"\L", "Certified that the particulars given above are true and correct" + Environment.NewLine + "For " + client_NameG + Environment.NewLine });
        RtfDocument.MoveNextRow();

        RTFFunc.PrintInTable11(ref RtfDocument, new object[] { @"\L",  "", @"\L", "Authorised signatory" });
        RtfDocument.MoveNextRow();

        RtfDocument.EndTable();
        #endregion "last"
    }
    /// <summary>
    /// Fills the totals tags with no rounding line, passing inv_val 0 and isRoundoff false.
    /// </summary>
    private void FillInvoiceTotal(Document doc, string revchrgstatus)
    {
        FillInvoiceTotal(doc, revchrgstatus, 0, false);
    }
    /// <summary>
    /// Fills the totals tags in the template and advances forward_grand_total the same way as the
    /// RTF path. The items for this document must already be filled so the running totals are
    /// complete.
    /// </summary>
    private void FillInvoiceTotal(Document doc, string revchrgstatus, decimal inv_val, bool isRoundoff)
    {
        decimal tot_res = 0;
        decimal revchrgamt = 0;
        if (revchrgstatus == "Yes")
        {
            revchrgamt = tot_amt1 + tot_amt2 + tot_amt3 + tot_amt4+tot_amt5;
        }
        // RGRDT below receives this intermediate value: taxable value plus taxes only, before
        // other charges, discount and carry are applied.
        tot_res = tot_txval + tot_amt1 + tot_amt2 + tot_amt3 + tot_amt4+tot_amt5;
        doc.Range.Replace("[TQTY]", tot_qty.ToString(), false, false);
        doc.Range.Replace("«TQTY»", tot_qty.ToString(), false, false);
        doc.Range.Replace("[TAMT]", tot_amt.ToString(), false, false);
        doc.Range.Replace("«TAMT»", tot_amt.ToString(), false, false);
        doc.Range.Replace("[TDISC]", DiscountAmt.ToString(), false, false);
        doc.Range.Replace("«TDISC»", DiscountAmt.ToString(), false, false);
        doc.Range.Replace("[TTXAMT]", tot_txval.ToString(), false, false);
        doc.Range.Replace("«TTXAMT»", tot_txval.ToString(), false, false);
        doc.Range.Replace("[TCOL1]", tot_amt1.ToString(), false, false);
        doc.Range.Replace("«TCOL1»", tot_amt1.ToString(), false, false);
        doc.Range.Replace("[TCOL2]", tot_amt2.ToString(), false, false);
        doc.Range.Replace("«TCOL2»", tot_amt2.ToString(), false, false);
        doc.Range.Replace("[TCOL3]", tot_amt3.ToString(), false, false);
        doc.Range.Replace("«TCOL3»", tot_amt3.ToString(), false, false);
        doc.Range.Replace("[TCOL4]", tot_amt4.ToString(), false, false);
        doc.Range.Replace("«TCOL4»", tot_amt4.ToString(), false, false);
        doc.Range.Replace("[TCOL5]", tot_amt5.ToString(), false, false);
        doc.Range.Replace("«TCOL5»", tot_amt5.ToString(), false, false);
        doc.Range.Replace("[RGRDT]", tot_res.ToString(), false, false);
        doc.Range.Replace("«RGRDT»", tot_res.ToString(), false, false);

        // CFGRDT is filled before forward_grand_total is updated, so it shows the amount carried
        // in from earlier calls. The RTF path instead prints the value after the update.
        doc.Range.Replace("[CFGRDT]", forward_grand_total.ToString(), false, false);
        doc.Range.Replace("«CFGRDT»", forward_grand_total.ToString(), false, false);
        // The adjustments follow the same order as in the RTF path, and forward_grand_total again
        // keeps the unrounded figure.
        tot_res = tot_res + OtherChargeAmt;
        tot_res = tot_res - DiscountAmt;
        tot_res = tot_res + forward_grand_total;
        forward_grand_total = tot_res;
        string rndoffamt = string.Empty;
        string rndofftitle = "";
        if (isRoundoff)
        {
            rndoffamt = Convert.ToString(inv_val - tot_res);
            rndofftitle = "Rounding Off Amount";
            tot_res = inv_val;
        }
        // When isRoundoff is false, both rounding tags are replaced with empty strings, so the
        // template shows no rounding line.
        doc.Range.Replace("[RNDOFFNM]", rndofftitle, false, false);
        doc.Range.Replace("«RNDOFFNM»",  rndofftitle, false, false);
        doc.Range.Replace("[RNDOFFT]", rndoffamt, false, false);
        doc.Range.Replace("«RNDOFFT»",  rndoffamt, false, false);

        // GRDT receives the final total, which is the rounded one when isRoundoff is set.
        doc.Range.Replace("[GRDT]", tot_res.ToString(), false, false);
        doc.Range.Replace("«GRDT»", tot_res.ToString(), false, false);

        // This is 0 unless the status was exactly "Yes".
        doc.Range.Replace("[RevChargeT]", revchrgamt.ToString(), false, false);
        doc.Range.Replace("«RevChargeT»", revchrgamt.ToString(), false, false);
         
        // The words form is built from the same final total as GRDT.
        doc.Range.Replace("[GrandTotalinWords]", RupeeInWords(tot_res), false, false);
        doc.Range.Replace("«GrandTotalinWords»", RupeeInWords(tot_res), false, false);
    }  
}
