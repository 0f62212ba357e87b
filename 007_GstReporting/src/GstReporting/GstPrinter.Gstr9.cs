using System;
using System.Data;
using RTFDoc;
using EvraNia.CommFunctions;
using System.IO;

namespace GstReporting
{
    public partial class GstPrinter
    {
        /// <summary>
        /// This function creates RTF document for print format of GSTR9 return.
        /// </summary>
        public string print_GSTR9(string filepath, DataSet ds, int AssYear, string extrapara, string codeno)
        {
            // The 13-suffixed totals are class fields, not locals, so they are zeroed here before
            // any section 10 to 13 row is printed. Each document therefore starts them at zero
            // rather than from values left by an earlier call on the same instance.
            Taxable_Value13 = Central_Tax13 = state_tax13 = Integrated_Tax13 = Cess13 = 0;
            // Both flags are passed by reference to FontBold in the Pt. II amount-note row. bold1
            // (true) turns bold on for the "Pt. II" cell, and bold (false) turns it off for the
            // rest of that row.
            bool bold = false;
            bool bold1 = true;

            DataTable dtGSTR91 = ds.Tables[0];    // GSTIN, LegalNamePAN, TradeName
            // This table is handed to every row helper from 4A through 19B, together with a row
            // code such as "4A" or "9C". Only the first, third and fourth tables are read directly
            // in this method.
            DataTable dtGSTR92 = ds.Tables[1];
            DataTable dtHSN1 = ds.Tables[2];      // HSN Wise Summary of outward supplies
            DataTable dtHSN2 = ds.Tables[3];      // HSN Wise Summary of inward supplies

            // Removing the old file first means the new RTF starts empty. File.Delete throws if
            // the file is in use or read-only, and that exception leaves this method before any
            // document is created.
            if (File.Exists(filepath)) { File.Delete(filepath); } //Delete the file if it exists	
            // The row helpers below are not passed a document, so the field set here is the shared
            // target for the whole form and must be assigned before the first helper call.
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);

            // Margins are kept as strings and passed by reference to PageSettings together with
            // other shared settings, such as FirstPage and col136printer, which this method does
            // not assign.
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.1";
            pageorientation = 0;  //Portrait      
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            // The title block uses size 10. Body tables switch to 9 below, and the verification
            // block goes back to 10 and then to 9. Each FontSize call stays in force until the
            // next one.
            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // Centre alignment set here applies to the title rows of the borderless single-column
            // table opened next.
            rtfDocument.Alignment("C");

            RTFFunc.DefineArray(ref Colwidth, new object[] { 10800 });
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            // The long AddTable argument list is identical for every table here. Between tables,
            // only the shared fields assigned just before the call change, and any field not
            // reassigned keeps its previous value.
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            //===========================================================
            //================= Print for GSTR9   ========================
            //===========================================================
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "FORM GSTR-9");
            rtfDocument.MoveNextRow();
            // Each PrintInTable11 call takes, per cell, an optional \\B token, an alignment token
            // and the text, and MoveNextRow then ends the row. This line has no \\B, so only the
            // form title above is bold. The number of texts in each call must equal the column
            // count of the open table, here one.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "(See rule 80)");
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "Annual Return");
            rtfDocument.MoveNextRow();
            //===========================================================

            FontSizeRTF = "9";
            // From here on the body tables use size 9, which holds through Part VI until the
            // verification block.
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            //=========  Pt. I        ==================================
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            // Borders are turned on here and stay on for every later table until the verification
            // block turns them off again.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Pt. I", "\\B", "\\C", "Basic Details");
            rtfDocument.MoveNextRow();
            // EndTable closes the banner so that the next AddTable can use another column layout.
            // A new table is opened whenever the number or width of columns changes.
            rtfDocument.EndTable();
            //===================================

            string AssYr = AssYear.ToString() + "-" + System.Convert.ToString(AssYear + 1);

            // AssYr joins the year and the next year with a hyphen, so an AssYear of 2017 prints
            // as "2017-2018" in the Financial Year row. This table has three columns for the row
            // number, the label and the value.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 2000, 8000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The \\B placed before the value cell makes only the value bold, not the row number
            // or the label.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "1", "\\L", "Financial Year", "\\B", "\\L", AssYr);
            rtfDocument.MoveNextRow();

            //===== Fill GSTR Data

            string GSTIN = "";
            string Lname = "";
            string Tname = "";
            // All three values start empty, so rows 2, 3A and 3B still print, with blank values,
            // when the first table has no rows.
            Lname = Tname = GSTIN = "";

            // Only the first row is read; any further rows in the first table are ignored.
            if (dtGSTR91.Rows.Count > 0)
            {
                // ToString on a DBNull cell gives an empty string, so a null GSTIN or name prints
                // as a blank cell. A column name that is missing from the table throws
                // ArgumentException instead.
                GSTIN = dtGSTR91.Rows[0]["GSTIN"].ToString();
                Lname = dtGSTR91.Rows[0]["LegalNamePAN"].ToString();
                Tname = dtGSTR91.Rows[0]["TradeName"].ToString();
            }

            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "2", "\\L", "GSTIN", "\\B", "\\L", GSTIN);
            rtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "3A", "\\L", "Legal Name", "\\B", "\\L", Lname);
            rtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "3B", "\\L", "Trade Name (if any)", "\\B", "\\L", Tname);
            rtfDocument.MoveNextRow();

            rtfDocument.EndTable();
            //=========  End of Pt I ==========================


            //=========  Start of Pt. II===============
            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1 });
            // MergeCols1 and MergeCols2 hold the single value 1, and MergeRowNo is 1 for this
            // banner. The next table, which holds the amount note, is opened with MergeRowNo 2 and
            // also has "Pt. II" in column 1. These are shared fields, so they apply to every
            // AddTable until they are reset to 0 before the table 4 banner.
            MergeRowNo = 1;

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Pt. II", "\\B", "\\C", "Details of Outward and inward supplies made during the financial year");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            // The amount-note row splits 10000 into 4800 and 5200. This matches the seven-column
            // grid below: 800 + 3300 + 1500 = 5600 lines up with 800 + 4800, and the last four
            // columns give 1500 + 1500 + 1200 + 1000 = 5200, so the note sits over the tax
            // columns.
            MergeRowNo = 2;
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 4800, 5200));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfDocument.Alignment("C");
            rtfDocument.FontBold(ref bold1);
            // This row is typed cell by cell rather than through PrintInTable11, so the third cell
            // can combine plain text with the sign from GetRupeeSign. Alignment and FontBold are
            // set before each TypeTableText and carry over to the following cells.
            string strtabledata = "Pt. II";
            rtfDocument.TypeTableText(ref strtabledata);

            rtfDocument.Alignment("L");
            strtabledata = "";
            rtfDocument.FontBold(ref bold);
            rtfDocument.TypeTableText(ref strtabledata);

            rtfDocument.Alignment("C");
            strtabledata = "(Amount in ";
            // The row has three columns and TypeTableText is called three times, while
            // WriteRawText is used only for the first two pieces of the third cell. As a result,
            // "(Amount in ", the rupee sign and " in all tables)" all form the third cell's text.
            rtfDocument.WriteRawText(strtabledata);
            strtabledata = clspcommon.GetRupeeSign();
            rtfDocument.WriteRawText(strtabledata);
            strtabledata = " in all tables)";
            rtfDocument.TypeTableText(ref strtabledata);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            //======= Break in table for change in column widths
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 3300, 1500, 1500, 1500, 1200, 1000));
            // Seven columns: number, nature of supply, taxable value, central, state/UT,
            // integrated and cess. The 800/3300/1500/1500/1500/1200/1000 grid is reused for tables
            // 4 and 5, the Pt. III header, the 6B to 6E blocks, Pt. V, and tables 14 and 16.
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Two header rows follow: first the captions, then the column numbers 1 to 6. Each row
            // repeats "Pt. II" in column 1 while MergeRowNo is still 2.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Pt. II", "\\L", "Nature of Supplies", "\\L", "Taxable Value", "\\L", "Central Tax", "\\L", "State Tax / UT Tax", "\\L", "Integrated Tax", "\\L", "Cess");
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Pt. II", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref MergeCols1, new object[] { 0 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 0 });
            // Merge settings return to 0 before the section 4 banner, so tables from here on are
            // opened without the column-1 setting used for the Part II headers.
            MergeRowNo = 0;

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Banners for tables 4 to 8 and the later numbered sections all use this 800/10000
            // layout, with the number and title bold and centred.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "4", "\\B", "\\C", "Details of advances, inward and outward supplies made during the financial year on which tax is payable");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            //=== 7 Columns, Column width are as under
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 3300, 1500, 1500, 1500, 1200, 1000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Each call passes the second DataSet table, a row code, the letter shown in column 1
            // and the caption. The calls follow the form's order, A to N. Subtotal rows such as
            // 4H, 4M and 4N are passed like any other code, because this method computes no sums
            // between rows.
            print_GSTR9_Point4(dtGSTR92, "4A", "A", "Supplies made to un-registered persons (B2C)");
            print_GSTR9_Point4(dtGSTR92, "4B", "B", "Supplies made to registered persons (B2B)");
            print_GSTR9_Point4(dtGSTR92, "4C", "C", "Zero rated supply (Export) on payment of tax (except supplies to SEZs)");
            print_GSTR9_Point4(dtGSTR92, "4D", "D", "Supply to SEZs on payment of tax");
            print_GSTR9_Point4(dtGSTR92, "4E", "E", "Deemed Exports");
            print_GSTR9_Point4(dtGSTR92, "4F", "F", "Advances on which tax has been paid but invoice has not been issued (not covered under (A) to (E) above)");
            print_GSTR9_Point4(dtGSTR92, "4G", "G", "Inward supplies on which tax is to be paid on reverse charge basis");
            print_GSTR9_Point4(dtGSTR92, "4H", "H", "Sub-total (A to G above)");
            print_GSTR9_Point4(dtGSTR92, "4I", "I", "Credit Notes issued in respect of transactions specified in (B) to (E) above (-)");
            print_GSTR9_Point4(dtGSTR92, "4J", "J", "Debit Notes issued in respect of transactions specified in (B) to (E) above (+)");
            print_GSTR9_Point4(dtGSTR92, "4K", "K", "Supplies / tax declared through Amendments (+)");
            print_GSTR9_Point4(dtGSTR92, "4L", "L", "Supplies / tax reduced through Amendments (-)");
            // 4M and 4N, like 4H, appear here only as codes and captions. Their figures arrive
            // through the helper, and no arithmetic between rows is checked in this method.
            print_GSTR9_Point4(dtGSTR92, "4M", "M", "Sub-total (I to L above)");
            print_GSTR9_Point4(dtGSTR92, "4N", "N", "Supplies and advances on which tax is to be paid (H + M) above");

            // Table 5 gets its own two-column banner, which is closed right after it, so the
            // widths and borders are set again before the seven-column table reopens.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "5", "\\B", "\\C", "Details of Outward supplies made during the financial year on which tax is not payable");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            //=== 7 Columns, Column width are as under
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 3300, 1500, 1500, 1500, 1200, 1000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Table 5 reuses print_GSTR9_Point4 with the codes 5A to 5N under the same
            // seven-column grid, so supplies on which no tax is payable share table 4's layout.
            print_GSTR9_Point4(dtGSTR92, "5A", "A", "Zero rated supply (Export) without payment of tax");
            print_GSTR9_Point4(dtGSTR92, "5B", "B", "Supply to SEZs without payment of tax");
            print_GSTR9_Point4(dtGSTR92, "5C", "C", "Supplies on which tax is to be paid by the recipient on reverse charge basis");
            print_GSTR9_Point4(dtGSTR92, "5D", "D", "Exempted");
            print_GSTR9_Point4(dtGSTR92, "5E", "E", "Nil Rated");
            print_GSTR9_Point4(dtGSTR92, "5F", "F", "Non-GST supply");
            print_GSTR9_Point4(dtGSTR92, "5G", "G", "Sub-total (A to F above)");
            print_GSTR9_Point4(dtGSTR92, "5H", "H", "Credit Notes issued in respect of transactions specified in A to F above (-)");
            print_GSTR9_Point4(dtGSTR92, "5I", "I", "Debit Notes issued in respect of transactions specified in A to F above (+)");
            print_GSTR9_Point4(dtGSTR92, "5J", "J", "Supplies declared through Amendments (+)");
            print_GSTR9_Point4(dtGSTR92, "5K", "K", "Supplies reduced through Amendments (-)");
            print_GSTR9_Point4(dtGSTR92, "5L", "L", "Sub-Total (H to K above)");
            print_GSTR9_Point4(dtGSTR92, "5M", "M", "Turnover on which tax is not to be paid (G + L above)");
            // The 5N caption names a cross-table sum (4N + 5M - 4G). As with the other totals,
            // only the code and caption are passed from here.
            print_GSTR9_Point4(dtGSTR92, "5N", "N", "Total Turnover (including advances) (4N + 5M - 4G above)");
            // This single EndTable closes the seven-column table opened before 5A and ends Part
            // II.
            rtfDocument.EndTable();
            //=========  End of Pt II /4 /5 ===========================


            //=========  Start of Pt.III========================================
            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1 });
            // Pt. III repeats the Part II header pattern: a banner opened with MergeRowNo 1, then
            // the column-header table with MergeRowNo 2 and "Pt. III" in column 1.
            MergeRowNo = 1;

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Pt. III", "\\B", "\\C", "Details of ITC for the financial year");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            //=== 7 Columns, Column width are as under
            MergeRowNo = 2;
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 3300, 1500, 1500, 1500, 1200, 1000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The Pt. III headers have a Type column in place of Taxable Value. This matches the
            // Inputs, Capital Goods and Input Services labels passed in 6B to 6E.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Pt. III", "\\L", "Description", "\\L", "Type", "\\L", "Central Tax", "\\L", "State Tax / UT Tax", "\\L", "Integrated Tax", "\\L",
                "Cess");
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Pt. III", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref MergeCols1, new object[] { 0 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 0 });
            // The merge settings are cleared again before the table 6 banner.
            MergeRowNo = 0;
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "6", "\\B", "\\C", "Details of ITC availed during the financial year");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            // Table 6A uses six columns. Its 4800 spans what are the description and type columns
            // (3300 + 1500) in the seven-column grid, so a row with no type label gets one wide
            // caption cell.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 4800, 1500, 1500, 1200, 1000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // print_GSTR9_Point678 takes the table, a row code, a second text (empty for most
            // rows), a type label, a letter, a caption and a final flag. The flag is 0 under the
            // six-column layouts and 1 under the seven-column layouts of 6B to 6E, so keep it in
            // step with the Colwidth in force. Environment.NewLine puts a line break into this
            // caption.
            print_GSTR9_Point678(dtGSTR92, "6A", "", "", "A",
                "Total amount of input tax credit availed through FORM" + System.Environment.NewLine + "GSTR-3B (sum total of Table 4A of FORM GSTR-3B)", 0);
            rtfDocument.EndTable();

            string str1 = "";
            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1, 2 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1, 2 });
            // Each of 6B, 6C, 6D and 6E is drawn as two tables on the same seven-column widths.
            // The first is opened with MergeCols {1, 2} and MergeRowNo 1 and carries the Inputs
            // row. The second is opened with MergeRowNo 2 on the same Colwidth and carries the
            // remaining type rows.
            MergeRowNo = 1;

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 3300, 1500, 1500, 1500, 1200, 1000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // strtabledata and str1 carry the block's letter and caption, and every call in the
            // block passes them again. They must therefore be assigned before the first call of
            // each block.
            strtabledata = "B";
            str1 = "Inward supplies (other than imports and inward supplies liable to reverse charge but includes services received from SEZs)";
            print_GSTR9_Point678(dtGSTR92, "6BA", "", "Inputs", strtabledata, str1, 1);
            rtfDocument.EndTable();

            MergeRowNo = 2;
            // Colwidth is not redefined here: the table reuses the widths set before 6BA, and only
            // MergeRowNo changes.
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            print_GSTR9_Point678(dtGSTR92, "6BB", "", "Capital Goods", strtabledata, str1, 1);
            print_GSTR9_Point678(dtGSTR92, "6BC", "", "Input Services", strtabledata, str1, 1);
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1, 2 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1, 2 });
            MergeRowNo = 1;

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 3300, 1500, 1500, 1500, 1200, 1000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // 6C follows the same two-table pattern. The merge arrays and widths are assigned
            // again even though they still hold the values set for 6B.
            strtabledata = "C";
            str1 = "Inward supplies received from unregistered persons liable to reverse charge (other than B above) on which tax is paid & ITC availed";
            print_GSTR9_Point678(dtGSTR92, "6CA", "", "Inputs", strtabledata, str1, 1);
            rtfDocument.EndTable();

            MergeRowNo = 2;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            print_GSTR9_Point678(dtGSTR92, "6CB", "", "Capital Goods", strtabledata, str1, 1);
            print_GSTR9_Point678(dtGSTR92, "6CC", "", "Input Services", strtabledata, str1, 1);
            rtfDocument.EndTable();


            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1, 2 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1, 2 });
            MergeRowNo = 1;

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 3300, 1500, 1500, 1500, 1200, 1000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            strtabledata = "D";
            str1 = "Inward supplies received from registered persons liable to reverse charge (other than B above) on which tax is paid and ITC availed";
            print_GSTR9_Point678(dtGSTR92, "6DA", "", "Inputs", strtabledata, str1, 1);
            rtfDocument.EndTable();

            MergeRowNo = 2;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            print_GSTR9_Point678(dtGSTR92, "6DB", "", "Capital Goods", strtabledata, str1, 1);
            print_GSTR9_Point678(dtGSTR92, "6DC", "", "Input Services", strtabledata, str1, 1);
            rtfDocument.EndTable();


            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1, 2 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1, 2 });
            MergeRowNo = 1;

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 3300, 1500, 1500, 1500, 1200, 1000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            strtabledata = "E";
            str1 = "Import of goods (including supplies from SEZs)";
            // 6E differs from 6B to 6D: it passes "A" and "B" as the second text instead of an
            // empty string. It also has only Inputs and Capital Goods rows, with no Input Services
            // row.
            print_GSTR9_Point678(dtGSTR92, "6EA", "A", "Inputs", strtabledata, str1, 1);
            rtfDocument.EndTable();

            MergeRowNo = 2;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            print_GSTR9_Point678(dtGSTR92, "6EB", "B", "Capital Goods", strtabledata, str1, 1);
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref MergeCols1, new object[] { 0 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 0 });
            // Merge settings return to 0 before 6F, because the rest of table 6 consists of
            // single-row entries in the six-column layout, each printed with flag 0.
            MergeRowNo = 0;

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 4800, 1500, 1500, 1200, 1000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // 6F to 6O form one table. 6I, 6J, 6N and 6O are subtotal or difference captions whose
            // figures, like all the others, come through the helper.
            print_GSTR9_Point678(dtGSTR92, "6F", "", "", "F", "Import of services (excluding inward supplies from SEZs)", 0);
            print_GSTR9_Point678(dtGSTR92, "6G", "", "", "G", "Input Tax credit received from ISD", 0);
            print_GSTR9_Point678(dtGSTR92, "6H", "", "", "H", "Amount of ITC reclaimed (other than B above) under the provisions of the Act", 0);
            print_GSTR9_Point678(dtGSTR92, "6I", "", "", "I", "Sub-total (B to H above)", 0);
            print_GSTR9_Point678(dtGSTR92, "6J", "", "", "J", "Difference (I - A above)", 0);
            print_GSTR9_Point678(dtGSTR92, "6K", "", "", "K", "Transition Credit through TRAN-I (including revisions if any)", 0);
            print_GSTR9_Point678(dtGSTR92, "6L", "", "", "L", "Transition Credit through TRAN-II", 0);
            print_GSTR9_Point678(dtGSTR92, "6M", "", "", "M", "Any other ITC availed but not specified above", 0);
            print_GSTR9_Point678(dtGSTR92, "6N", "", "", "N", "Sub-total (K to M above)", 0);
            print_GSTR9_Point678(dtGSTR92, "6O", "", "", "O", "Total ITC availed (I + N above)", 0);
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "7", "\\B", "\\C", "Details of ITC Reversed and Ineligible ITC for the financial year");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 4800, 1500, 1500, 1200, 1000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Rows 7A to 7J reuse print_GSTR9_Point678 in the six-column layout with flag 0, the
            // same pattern as 6F onwards.
            print_GSTR9_Point678(dtGSTR92, "7A", "", "", "A", "As per Rule 37", 0);
            print_GSTR9_Point678(dtGSTR92, "7B", "", "", "B", "As per Rule 39", 0);
            print_GSTR9_Point678(dtGSTR92, "7C", "", "", "C", "As per Rule 42", 0);
            print_GSTR9_Point678(dtGSTR92, "7D", "", "", "D", "As per Rule 43", 0);
            print_GSTR9_Point678(dtGSTR92, "7E", "", "", "E", "As per section 17(5)", 0);
            print_GSTR9_Point678(dtGSTR92, "7F", "", "", "F", "Reversal of TRAN-I credit", 0);
            print_GSTR9_Point678(dtGSTR92, "7G", "", "", "G", "Reversal of TRAN-II credit", 0);
            print_GSTR9_Point678(dtGSTR92, "7H", "", "", "H", "Other reversals (pl. specify)", 0);
            print_GSTR9_Point678(dtGSTR92, "7I", "", "", "I", "Total ITC Reversed (A to H above)", 0);
            print_GSTR9_Point678(dtGSTR92, "7J", "", "", "J", "Net ITC Available for Utilization (6O - 7I)", 0);
            rtfDocument.EndTable();

            //================
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "8", "\\B", "\\C", "Other ITC related information");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 4800, 1500, 1500, 1200, 1000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Table 8 rows use the same six-column layout and helper. Only the 8C caption depends
            // on the year.
            print_GSTR9_Point678(dtGSTR92, "8A", "", "", "A", "ITC as per GSTR-2A (Table 3 & 5 thereof)", 0);
            print_GSTR9_Point678(dtGSTR92, "8B", "", "", "B", "ITC as per sum total of 6(B) and 6(H) above", 0);

            // The 8C caption is chosen by AssYear. 2017 names the 2017-18 year and the April 2018
            // to March 2019 window explicitly, while 2018 and later years use a generic wording
            // about the next financial year.
            if (AssYear == 2017)
            {
                str1 = "ITC on inward supplies (other than imports and inward supplies liable to reverse charge but includes services received from SEZs) received during 2017-18 but availed during April 2018 to March 2019";
            }
            else if (AssYear >= 2018)
            {
                str1 = "ITC on inward supplies (other than imports and inward supplies liable to reverse charge but includes services received from SEZs) received during the financial year but availed in next financial year upto specified period";
            }
            print_GSTR9_Point678(dtGSTR92, "8C", "", "", "C", str1, 0);

            print_GSTR9_Point678(dtGSTR92, "8D", "", "", "D", "Difference [A-(B+C)]", 0);
            print_GSTR9_Point678(dtGSTR92, "8E", "", "", "E", "ITC available but not availed (out of D)", 0);
            print_GSTR9_Point678(dtGSTR92, "8F", "", "", "F", "ITC available but ineligible (out of D)", 0);
            print_GSTR9_Point678(dtGSTR92, "8G", "", "", "G", "IGST paid on import of goods (including supplies from SEZ)", 0);
            print_GSTR9_Point678(dtGSTR92, "8H", "", "", "H", "IGST credit availed on import of goods (as per 6(E) above)", 0);
            print_GSTR9_Point678(dtGSTR92, "8I", "", "", "I", "Difference (G-H)", 0);
            print_GSTR9_Point678(dtGSTR92, "8J", "", "", "J", "ITC available but not availed on import of goods (Equal to I)", 0);
            print_GSTR9_Point678(dtGSTR92, "8K", "", "", "K", "Total ITC to be lapsed in current financial year (E + F + J)", 0);
            rtfDocument.EndTable();

            //================
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The Pt. IV banner opens table 9, which has a two-level header.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Pt. IV", "\\B", "\\C", "Details of tax paid as declared in returns filed during the financial year");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();


            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1, 2, 3, 4 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1, 2, 3, 4 });
            // Table 9's first header row uses five columns: 800, 1800, 1500, 1500 and 5200. The
            // 5200 equals the four tax columns (1500 + 1500 + 1200 + 1000) of the eight-column
            // table that follows, so "Paid through ITC" sits over them. MergeCols lists columns 1
            // to 4, whose captions appear again in the second header row.
            MergeRowNo = 1;

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 1800, 1500, 1500, 5200));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "9", "\\L", "Description", "\\L", "Tax Payable", "\\L", "Paid through cash", "\\C", "Paid through ITC");
            rtfDocument.MoveNextRow();

            MergeRowNo = 2;
            // Eight columns for the second header row and the data rows: number, description, tax
            // payable, paid through cash, then the central, state/UT, integrated and cess amounts
            // paid through ITC. The widths add up as 800 + 1800 + 1500 + 1500 + 1500 + 1500 + 1200
            // + 1000 = 10800.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 1800, 1500, 1500, 1500, 1500, 1200, 1000));

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "9", "\\L", "Description", "\\L", "Tax Payable", "\\L", "Paid through cash", "\\C", "Central Tax", "\\C", "State Tax / UT Tax", "\\C",
                "Integrated Tax", "\\C", "Cess");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref MergeCols1, new object[] { 0 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 0 });
            MergeRowNo = 0;
            // The data table reuses the eight-column widths with the merge settings back at 0. Its
            // first row numbers the columns 1 to 7 and leaves the number cell empty.
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6", "\\C", "7");
            rtfDocument.MoveNextRow();

            // Rows 9A to 9H pass only a code and a caption to print_GSTR9_Point9. Unlike tables 4
            // to 8, there is no separate letter argument.
            print_GSTR9_Point9(dtGSTR92, "9A", "Integrated Tax");
            print_GSTR9_Point9(dtGSTR92, "9B", "Central Tax");
            print_GSTR9_Point9(dtGSTR92, "9C", "State/UT Tax");
            print_GSTR9_Point9(dtGSTR92, "9D", "Cess");
            print_GSTR9_Point9(dtGSTR92, "9E", "Interest");
            print_GSTR9_Point9(dtGSTR92, "9F", "Late fee");
            print_GSTR9_Point9(dtGSTR92, "9G", "Penalty");
            print_GSTR9_Point9(dtGSTR92, "9H", "Other");

            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The Pt. V banner is followed by a seven-column table that holds rows 10 to 13 and
            // the turnover total.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Pt. V", "\\B", "\\C", "Particulars of the transactions for the financial year declared in returns of then next financial year till the specified period");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 3300, 1500, 1500, 1500, 1200, 1000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "", "\\L", "Description", "\\L", "Taxable Value", "\\C", "Central Tax", "\\C", "State Tax / UT Tax", "\\C", "Integrated Tax", "\\C", "Cess");
            rtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6");
            rtfDocument.MoveNextRow();

            // Sections 10 to 13 call print_GSTR9_Point10_13 with the section number as both code
            // and label. Environment.NewLine inserts a line break into the longer captions.
            print_GSTR9_Point10_13(dtGSTR92, "10", "10", "Supplies / tax declared through" + System.Environment.NewLine + "Amendments (+) (net of debit notes)");
            print_GSTR9_Point10_13(dtGSTR92, "11", "11", "Supplies / tax reduced through" + System.Environment.NewLine + "Amendments (-) (net of credit notes)");
            print_GSTR9_Point10_13(dtGSTR92, "12", "12", "Reversal of ITC availed during" + System.Environment.NewLine + "previous financial year");
            print_GSTR9_Point10_13(dtGSTR92, "13", "13", "ITC availed for the previous financial year");
            // print_GSTR9_Point10_13TotalTurnover receives only an empty label and a caption, no
            // data table. It runs after rows 10 to 13 and before EndTable, so its row is the last
            // row of this table. The 13-suffixed fields zeroed at the start of this method are
            // instance state that it can read.
            print_GSTR9_Point10_13TotalTurnover("", "Total Turnover (5N+10-11) ");
            rtfDocument.EndTable();

            //===
            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1 });
            // Table 14 repeats the banner-plus-two-headers pattern, with MergeCols {1} and
            // MergeRowNo set to 1 and then 2. These merge values remain set for rows 14A and 14B
            // as well, because they are reset only after this table closes.
            MergeRowNo = 1;

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "14", "\\B", "\\C", "Differential tax paid on account of declaration in 10 & 11 above");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            MergeRowNo = 2;
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 3300, 1500, 1500, 1500, 1200, 1000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Table 14's columns differ from those of Pt. V: there is no Taxable Value column, and
            // Interest is added as the last column, still on the same seven widths.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "14", "\\L", "Description", "\\C", "Central Tax", "\\C", "State Tax / UT Tax", "\\C", "Integrated Tax", "\\C", "Cess", "\\C", "Interest");
            rtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "14", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6");
            rtfDocument.MoveNextRow();

            print_GSTR9_Point14(dtGSTR92, "14A", "14", "Payable");
            print_GSTR9_Point14(dtGSTR92, "14B", "14", "Paid");
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref MergeCols1, new object[] { 0 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 0 });
            // Merge settings are cleared before Pt. VI.
            MergeRowNo = 0;

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Pt. VI and the table 15 banner are two rows of one two-column table.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Pt. VI", "\\B", "\\C", "Other Information");
            rtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "15", "\\B", "\\C", "Particulars of Demands and Refunds");
            rtfDocument.MoveNextRow();

            // Nine columns for table 15: 800 + 1400 + six columns of 1200 + 1400 = 10800. Details
            // and the last column, Late Fee / Others, get slightly more room than the amount
            // columns.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 1400, 1200, 1200, 1200, 1200, 1200, 1200, 1400));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "", "\\C", "Details", "\\C", "Central Tax", "\\C", "State Tax / UT Tax", "\\C", "Integrated Tax", "\\C", "Cess", "\\C", "Interest", "\\C", "Penalty", "\\C",
                "Late Fee / Others");
            rtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6", "\\C", "7", "\\C", "8");
            rtfDocument.MoveNextRow();

            // Rows 15A to 15G pass the code, letter and caption to print_GSTR9_Point15. The F and
            // G captions refer back to E, but no arithmetic is done on them here.
            print_GSTR9_Point15(dtGSTR92, "15A", "A", "Total Refund claimed");
            print_GSTR9_Point15(dtGSTR92, "15B", "B", "Total Refund sanctioned");
            print_GSTR9_Point15(dtGSTR92, "15C", "C", "Total Refund Rejected");
            print_GSTR9_Point15(dtGSTR92, "15D", "D", "Total Refund Pending");
            print_GSTR9_Point15(dtGSTR92, "15E", "E", "Total demand of taxes");
            print_GSTR9_Point15(dtGSTR92, "15F", "F", "Total taxes paid in respect of E above");
            print_GSTR9_Point15(dtGSTR92, "15G", "G", "Total demands pending out of E above");

            rtfDocument.EndTable();

            //===
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "16", "\\B", "\\C", "Information on supplies received from composition taxpayers, deemed supply under section 143 and goods sent on approval basis");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 3300, 1500, 1500, 1500, 1200, 1000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "", "\\L", "Description", "\\L", "Taxable Value", "\\C", "Central Tax", "\\C", "State Tax / UT Tax", "\\C", "Integrated Tax", "\\C", "Cess");
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6");
            rtfDocument.MoveNextRow();

            // Table 16 reuses print_GSTR9_Point10_13 with the codes 16A to 16C and letter labels
            // instead of section numbers. These calls run after the Pt. V total row has been
            // printed.
            print_GSTR9_Point10_13(dtGSTR92, "16A", "A", "Supplies received from Composition taxpayers");
            print_GSTR9_Point10_13(dtGSTR92, "16B", "B", "Deemed supply under Section 143");
            print_GSTR9_Point10_13(dtGSTR92, "16C", "C", "Goods sent on approval basis but not returned");

            rtfDocument.EndTable();

            //==============
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "17", "\\B", "\\C", "HSN Wise Summary of outward supplies");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            // The HSN tables use ten columns, with a narrow 500 serial column instead of the usual
            // 800: 500 + 800 + 800 + 1200 + 2000 + 700 + 4 × 1200 = 10800.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 800, 800, 1200, 2000, 700, 1200, 1200, 1200, 1200));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The captions row is followed by a numbering row, where the serial column is blank
            // and the rest are numbered 1 to 9.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "sno", "\\C", "HSN Code", "\\C", "UQC", "\\C", "Total Quantity", "\\C", "Taxable Value", "\\C", "Rate of Tax", "\\C", "Central Tax", "\\C", "State Tax / UT Tax",
                "\\C", "Integrated Tax", "\\C", "Cess");
            rtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6", "\\C", "7", "\\C", "8", "\\C", "9");
            rtfDocument.MoveNextRow();

            // rec and srno are shared by both HSN loops. srno is the printed serial number and
            // starts at 1 for the first data row.
            int rec = 0;
            int srno = 0;

            // Running totals for the table 17 total row. They are declared without values and
            // zeroed only in the non-empty branch, which is the only branch that reads them.
            decimal ttaxval, tcamt, tsamt, tiamt, tcessamt;
            // One clspcommon instance formats every amount in both HSN tables.
            clspcommon objclspcommon = new clspcommon();

            // When there are no HSN rows, a single blank ten-cell row is printed so that the table
            // still has a body, and no total row is written.
            if (dtHSN1.Rows.Count == 0)
            {
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "", "\\L", "", "\\L", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
                rtfDocument.MoveNextRow();
            }
            else
            {
                ttaxval = tcamt = tsamt = tiamt = tcessamt = 0;
                // Each HSN row prints one line and adds its taxable value and four tax amounts to
                // the totals. Quantity and rate are printed but not summed: the rate is shown as
                // its raw string, while the quantity goes through FormatAmount.
                for (rec = 0; rec < dtHSN1.Rows.Count; rec++)
                {
                    srno += 1;
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", srno.ToString(), "\\L", dtHSN1.Rows[rec]["HSNCode"].ToString(), "\\L", dtHSN1.Rows[rec]["uqc"].ToString(), "\\R",
                        objclspcommon.FormatAmount(dtHSN1.Rows[rec]["totQuantity"].ToString(), true, ""), "\\R", objclspcommon.FormatAmount(dtHSN1.Rows[rec]["txval"].ToString(), true, ""), "\\R",
                        dtHSN1.Rows[rec]["txrate"].ToString(), "\\R", objclspcommon.FormatAmount(dtHSN1.Rows[rec]["camt"].ToString(), true, ""), "\\R", objclspcommon.FormatAmount(dtHSN1.Rows[rec]["samt"].ToString(), true, ""),
                        "\\R", objclspcommon.FormatAmount(dtHSN1.Rows[rec]["iamt"].ToString(), true, ""), "\\R", objclspcommon.FormatAmount(dtHSN1.Rows[rec]["CessAmt"].ToString(), true, ""));
                    rtfDocument.MoveNextRow();

                    // CDec's decimal result for each cell string is added to the total. For
                    // example, two rows with txval 1000.00 and 250.50 give a ttaxval of 1250.50.
                    // The totals are built from the raw cell values, not from the formatted
                    // strings printed above.
                    ttaxval = ttaxval + CDec(dtHSN1.Rows[rec]["txval"].ToString());
                    tcamt = tcamt + CDec(dtHSN1.Rows[rec]["camt"].ToString());
                    tsamt = tsamt + CDec(dtHSN1.Rows[rec]["samt"].ToString());
                    tiamt = tiamt + CDec(dtHSN1.Rows[rec]["iamt"].ToString());
                    tcessamt = tcessamt + CDec(dtHSN1.Rows[rec]["CessAmt"].ToString());
                }

                // The total row puts a bold "Total" under HSN Code and leaves the serial, UQC,
                // quantity and rate cells blank. Here FormatAmount receives the decimal totals
                // rather than strings.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "", "\\B", "\\R", "Total", "\\L", "", "\\B", "\\R", "", "\\B", "\\R", objclspcommon.FormatAmount(ttaxval, true, ""), "\\R", "", "\\B", "\\R",
                    objclspcommon.FormatAmount(tcamt, true, ""), "\\B", "\\R", objclspcommon.FormatAmount(tsamt, true, ""), "\\B", "\\R", objclspcommon.FormatAmount(tiamt, true, ""), "\\B", "\\R",
                    objclspcommon.FormatAmount(tcessamt, true, ""));
                rtfDocument.MoveNextRow();
            }

            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "18", "\\B", "\\C", "HSN Wise Summary of Inward supplies");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 800, 800, 1200, 2000, 700, 1200, 1200, 1200, 1200));

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "sno", "\\C", "HSN Code", "\\C", "UQC", "\\C", "Total Quantity", "\\C", "Taxable Value", "\\C", "Rate of Tax", "\\C", "Central Tax", "\\C", "State Tax / UT Tax",
                "\\C", "Integrated Tax", "\\C", "Cess");
            rtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "", "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6", "\\C", "7", "\\C", "8", "\\C", "9");
            rtfDocument.MoveNextRow();

            if (dtHSN2.Rows.Count == 0)
            {
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "", "\\L", "", "\\L", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "", "\\R", "");
                rtfDocument.MoveNextRow();
            }
            else
            {
                ttaxval = tcamt = tsamt = tiamt = tcessamt = 0;
                // Totals and srno are reset before table 18 because both still hold table 17's
                // values. Without this reset, the inward serial numbers would continue from the
                // outward count and the totals would include the outward amounts.
                srno = 0;
                for (rec = 0; rec < dtHSN2.Rows.Count; rec++)
                {
                    srno += 1;
                    // This row uses the same cell layout as table 17 but reads the fourth table.
                    // That table must have the same column names: HSNCode, uqc, totQuantity,
                    // txval, txrate, camt, samt, iamt and CessAmt.
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", srno.ToString(), "\\L", dtHSN2.Rows[rec]["HSNCode"].ToString(), "\\L", dtHSN2.Rows[rec]["uqc"].ToString(), "\\R",
                        objclspcommon.FormatAmount(dtHSN2.Rows[rec]["totQuantity"].ToString(), true, ""), "\\R", objclspcommon.FormatAmount(dtHSN2.Rows[rec]["txval"].ToString(), true, ""), "\\R",
                        dtHSN2.Rows[rec]["txrate"].ToString(), "\\R", objclspcommon.FormatAmount(dtHSN2.Rows[rec]["camt"].ToString(), true, ""), "\\R", objclspcommon.FormatAmount(dtHSN2.Rows[rec]["samt"].ToString(), true, ""),
                        "\\R", objclspcommon.FormatAmount(dtHSN2.Rows[rec]["iamt"].ToString(), true, ""), "\\R", objclspcommon.FormatAmount(dtHSN2.Rows[rec]["CessAmt"].ToString(), true, ""));
                    rtfDocument.MoveNextRow();

                    ttaxval = ttaxval + CDec(dtHSN2.Rows[rec]["txval"].ToString());
                    tcamt = tcamt + CDec(dtHSN2.Rows[rec]["camt"].ToString());
                    tsamt = tsamt + CDec(dtHSN2.Rows[rec]["samt"].ToString());
                    tiamt = tiamt + CDec(dtHSN2.Rows[rec]["iamt"].ToString());
                    tcessamt = tcessamt + CDec(dtHSN2.Rows[rec]["CessAmt"].ToString());
                }

                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "", "\\B", "\\R", "Total", "\\L", "", "\\B", "\\R", "", "\\B", "\\R", objclspcommon.FormatAmount(ttaxval, true, ""), "\\R", "", "\\B", "\\R",
                    objclspcommon.FormatAmount(tcamt, true, ""), "\\B", "\\R", objclspcommon.FormatAmount(tsamt, true, ""), "\\B", "\\R", objclspcommon.FormatAmount(tiamt, true, ""), "\\B", "\\R", objclspcommon.FormatAmount(tcessamt, true, ""));
                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref MergeCols1, new object[] { 1 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 1 });
            // Table 19 starts with a two-column banner opened with MergeCols {1} and MergeRowNo 1,
            // followed by a four-column header with MergeRowNo 2.
            MergeRowNo = 1;
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 10000));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "19", "\\B", "\\C", "Late fee payable and paid");
            rtfDocument.MoveNextRow();

            MergeRowNo = 2;
            // Table 19 has four columns: 800 for the number, 7000 for the description, and 1500
            // each for central and state tax. There are no integrated or cess columns.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 7000, 1500, 1500));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "19", "\\C", "Description", "\\C", "Central Tax", "\\C", "State Tax");
            rtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "19", "\\C", "1", "\\C", "2", "\\C", "3");
            rtfDocument.MoveNextRow();
            // Rows 19A and 19B go into another table on the same four widths, opened after the two
            // header rows.
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The letter is part of the caption ("A.  Payable") because print_GSTR9_Point19 takes
            // no separate letter argument, and "19" is passed as the label.
            print_GSTR9_Point19(dtGSTR92, "19A", "19", "A.  Payable");
            print_GSTR9_Point19(dtGSTR92, "19B", "19", "B.  Paid");
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref MergeCols1, new object[] { 0 });
            RTFFunc.DefineArray(ref MergeCols2, new object[] { 0 });

            // The merge settings are cleared, and a new paragraph starts the verification block
            // outside the numbered tables.
            MergeRowNo = 0;
            rtfDocument.NewParaGraph();

            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            RTFFunc.DefineArray(ref Colwidth, new object[] { 10800 });
            // The verification text sits in a single full-width column with the borders off and
            // both line-remove arrays listing column 1. These arrays are shared fields that stay
            // set, so they are redefined below for the three-column signature table.
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 1 });
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // "Verification:" is printed at size 10. The declaration then drops to size 9 and uses
            // the \\J token where other rows use \\L.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Verification:");
            rtfDocument.MoveNextRow();

            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            strtabledata = "I hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my knowledge and belief and nothing has been concealed there from and in case of any reduction in output tax liability the benefit thereof has been/will be passed on to the recipient of supply.";
            RTFFunc.PrintInTable11(ref rtfDocument, "\\J", strtabledata);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            rtfDocument.NewParaGraph();

            // Two NewParaGraph calls leave space between the declaration and the Signature line.
            // The Signature table reuses the single 10800 column and the border and line-remove
            // settings still in force.
            rtfDocument.NewParaGraph();
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, "\\R", "Signature");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            // The signature block has three columns, 1500 + 6300 + 3000 = 10800. The first holds
            // the labels Place, Signatory and Date, the middle holds the place and date values,
            // and the right holds the captions, the name and the status.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(1500, 6300, 3000));
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2, 3 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2, 3 });
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The signatory's details come from a record fetched by codeno. dr is indexed
            // directly, so the row must contain the Name, pstatus, desig and Namert columns used
            // below.
            DataRow dr = new dataConnSQL(sSoftwares.OfficeDB, 0).FillDeductorData(codeno);
            string strName = dr["Name"].ToString().ToUpper().Trim();
            // pstatus is upper-cased and trimmed, so a stored value of " 01" still matches "01"
            // below.
            string strpstatus = dr["pstatus"].ToString().ToUpper().Trim();
            string StrStatus = "";

            // Status "01" prints as Proprietor and "03" as Karta, and both use the Name column as
            // the signatory. Any other status, including an empty one, takes the designation from
            // desig and the name from Namert.
            if (strpstatus == "01")
            {
                StrStatus = "Proprietor";
                strName = dr["Name"].ToString().ToUpper().Trim();
            }
            else if (strpstatus == "03")
            {
                StrStatus = "Karta";
                strName = dr["Name"].ToString().ToUpper().Trim();
            }
            else
            {
                StrStatus = dr["desig"].ToString().ToUpper().Trim();
                strName = dr["Namert"].ToString().ToUpper().Trim();
            }

            // StrPlace is assigned only this empty string, so the Place row prints its label with
            // a blank value.
            string StrPlace = "";
            RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Place", "\\L", StrPlace, "\\L", "Name of Authorised");
            rtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Signatory", "\\L", "", "\\B", "\\L", strName);
            rtfDocument.MoveNextRow();

            // The date defaults to today. A non-blank filingdateGSTR9 field replaces it after
            // Convert.ToDateTime parses the text with the current culture, which throws
            // FormatException on text it cannot read. The "/" in the format string is the
            // culture's date separator, and the date is printed as day, month and four-digit year.
            string dt = System.DateTime.Today.ToString("dd/MM/yyyy");
            if (filingdateGSTR9.Trim() != "")
            {
                dt = System.Convert.ToDateTime(filingdateGSTR9).ToString("dd/MM/yyyy");
            }
            // Only the date value is bold; the Date label and the Designation / Status caption are
            // not.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Date", "\\B", "\\L", dt.ToString(), "\\L", "Designation / Status");
            rtfDocument.MoveNextRow();

            // The last row puts the status in bold under the Designation / Status caption, with
            // the two left cells blank.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "", "\\B", "\\L", "", "\\B", "\\L", StrStatus);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            // The document is passed by reference to CloseRTFweb, and the string it returns is the
            // result of this method. Every table has been closed before this call.
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
    }
}
