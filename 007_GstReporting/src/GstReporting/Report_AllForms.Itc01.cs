/*
 * Renders an input-tax-credit claim form into the shared RTF writer objRtf, reading header values
 * from _dt and line-item entries from the grd7 and grd22 tables of ds. It first works out which of
 * four Section 18 (1) sub-clauses was chosen and stores the letter in sect. That letter decides
 * which date row is filled and whether section 7 entries (sub-clause a or b) or section 8 entries
 * (sub-clause c or d) are printed. Each entry is rebuilt from several element rows that share one
 * RowIndex. Table layout lives in inherited fields passed by ref to objRtf.AddTable, so each table
 * sets what it needs before AddTable and those values carry over to later tables.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;
using GSTRJson;
using System.Data.Common;
using Excel = Microsoft.Office.Interop.Excel;

namespace GstReporting
{
    public partial class Report_AllForms : Report_CommonFunction
    {

        #region ITC FUNCTION

        /// <summary>
        /// Writes the whole form in one pass through objRtf. ds must hold tables named grd7 and
        /// grd22 with RowIndex, Elementdata, ElementName and InputOrder columns, and _dt must have
        /// id and ElementData columns. Both DataView blocks run even when sect is empty. So a
        /// missing grd7 or grd22 table makes ds.Tables[name] return null, and the DefaultView
        /// access that follows throws.
        /// </summary>
        private void SetData_forITC01(DataSet ds, DataTable _dt, ref bool TableRunning)
        {
            // Loop index shared by every entry loop below; each for statement resets it to zero.
            int cntRepeatRow2 = 0;

            // TableAlignment and the border flags are instance fields read by each later AddTable
            // call, so the values set here stay in force until they are reassigned.
            TableAlignment = "L";
            // Borders stay on for the title and sub-clause tables; they are switched off again
            // only for the caption tables of sections 7 and 8.
            TopBorder = BottomBorder = LeftBorder = RightBorder = true;

            // A single 5000-wide cell holds the heading above the sub-clause list.
            ColWidth = rtfFunc.DefineArray(5000);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
              ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
              ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
              ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Size 10 applies to the first page. The section 7 and 8 pages switch to 9 after the
            // page break.
            FontSizeRTF = "10";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // Each PrintInTable call fills one row: alignment codes are followed by the cell text.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "\\B", "Claim made under");
            objRtf.EndTable();


            // Two-column table: the sub-clause label in the 4000-wide cell and its mark in the
            // 1000-wide cell.
            ColWidth = rtfFunc.DefineArray(4000, 1000);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
               ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
               ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
               ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Row id 4 holds the chosen sub-clause code. Only the first matching row is read. If
            // no row matches, sectionvalue stays empty, every row takes the uncheck path and sect
            // stays empty.
            DataRow[] drTemp = _dt.Select("id=" + 4, "");
            string sectionvalue = "";

            // Select returns an empty array, not null, when nothing matches, so checking Length is
            // enough.
            if (drTemp.Length != 0)
            {
                sectionvalue = drTemp[0]["ElementData"].ToString();
            }
            // The label is left-aligned and the mark centred. The alignment must be set before
            // each TypeTableText and before the mark is written, because it is a writer state, not
            // a cell argument.
            objRtf.Alignment("L");
            TypeTableText("Section 18 (1)(a)");
            objRtf.Alignment("C");
            // sect keeps a single letter (a, b, c or d) for the rest of the method. It gates the
            // date rows and the section 7 and 8 entry blocks.
            string sect = "";
            // Exact, case-sensitive match. For example, "itc01_18a" sets sect to "a" and marks
            // this row, while any other value, including "ITC01_18A", leaves this row unmarked.
            if (sectionvalue == "itc01_18a")
            {
                sect = "a";
                check1 ch = new check1();
                ch.fcheck1(objRtf);
            }
            else
            {
                // Every row not matching the stored code takes this path. Because sectionvalue
                // holds one value, at most one of the four rows is marked.
                uncheck un = new uncheck();
                un.funcheck(objRtf);
            }
            // Advances to the next row of the same two-column table; the table stays open until
            // all four sub-clauses are written.
            objRtf.MoveNextRow();


            objRtf.Alignment("L");
            TypeTableText("Section 18 (1)(b)");
            objRtf.Alignment("C");
            // Same pattern as the row above: a match on "itc01_18b" marks the row and sets sect to
            // "b".
            if (sectionvalue == "itc01_18b")
            {
                check1 ch = new check1();
                ch.fcheck1(objRtf);
                sect = "b";
            }
            else
            {
                uncheck un = new uncheck();
                un.funcheck(objRtf);
            }
            objRtf.MoveNextRow();

            objRtf.Alignment("L");
            TypeTableText("Section 18 (1)(c)");
            objRtf.Alignment("C");
            // A match on "itc01_18c" sets sect to "c". This later enables the date in row 4 and
            // the section 8 entries.
            if (sectionvalue == "itc01_18c")
            {
                sect = "c";
                check1 ch = new check1();
                ch.fcheck1(objRtf);
            }
            else
            {
                uncheck un = new uncheck();
                un.funcheck(objRtf);
            }
            objRtf.MoveNextRow();

            objRtf.Alignment("L");
            TypeTableText("Section 18 (1)(d)");
            objRtf.Alignment("C");
            // A match on "itc01_18d" sets sect to "d". This later enables the date in row 6 and
            // the section 8 entries.
            if (sectionvalue == "itc01_18d")
            {
                sect = "d";
                check1 ch = new check1();
                ch.fcheck1(objRtf);
            }

            else
            {
                uncheck un = new uncheck();
                un.funcheck(objRtf);
            }

            // Closes the fourth row before EndTable, as for the three rows above.
            objRtf.MoveNextRow();
            objRtf.EndTable();

            // Two empty paragraphs separate the sub-clause table from the numbered identity rows.
            objRtf.NewParaGraph();
            objRtf.NewParaGraph();

            // Three columns: item number (500), label (4000) and value (4500).
            ColWidth = rtfFunc.DefineArray(500, 4000, 4500);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                     ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                     ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                     ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);



            // Row ids 1, 2 and 3 hold the identity values printed as items 1 to 3. A missing id
            // prints an empty value cell rather than skipping the row.
            drTemp = _dt.Select("id=" + 1, "");
            string strvalue1 = "";
            if (drTemp.Length != 0)
            {
                strvalue1 = drTemp[0]["ElementData"].ToString();
            }
            // The numbered rows pass three alignment and text pairs, matching the three columns of
            // this table.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "1.", "\\L", "GSTIN", "\\B", "\\L", strvalue1);

            // Same lookup as above for id 2; only the first match is used.
            drTemp = _dt.Select("id=" + 2, "");
            string strvalue2 = "";
            if (drTemp.Length != 0)
            {
                strvalue2 = drTemp[0]["ElementData"].ToString();
            }
            rtfFunc.PrintInTable(ref objRtf, "\\L", "2.", "\\L", "Legal name", "\\B", "\\L", strvalue2);

            // Id 3 is optional in practice: with no row, item 3 still prints its label with an
            // empty value.
            drTemp = _dt.Select("id=" + 3, "");
            string strvalue3 = "";
            if (drTemp.Length != 0)
            {
                strvalue3 = drTemp[0]["ElementData"].ToString();
            }
            rtfFunc.PrintInTable(ref objRtf, "\\L", "3.", "\\L", "Trade name, if any", "\\B", "\\L", strvalue3);

            // Environment.NewLine splits the label over two lines inside its cell; the second line
            // names the sub-clauses the row applies to.
            string strvalue4 = "Date from which liability to pay tax arises under section 9,except section 9 (3) and section 9 (4)"+ Environment.NewLine + "[For claim under section 18 (1)(a) and section 18 (1)(c))]";

            string dt1 = "";

            // Row id 6 holds a single date. The same value is printed in item 4, 5 or 6, whichever
            // matches sect, so at most one of the three rows shows it.
            drTemp = _dt.Select("id=" + 6, "");
            dt1 = drTemp.Length != 0 ? drTemp[0]["ElementData"].ToString() : "";

            // Item 4 carries the date only for sub-clauses a and c. For example, with sect "c" and
            // id 6 "01/07/2017", item 4 shows that date and items 5 and 6 show only their labels.
            if (sect == "a" || sect == "c")
            {
                rtfFunc.PrintInTable(ref objRtf, "\\L", "4.", "\\L", strvalue4, "\\B", "\\L", dt1);
            }
            else
            {
                // Without the date, the row passes a trailing empty string instead of the value
                // pair, so the value cell is left blank.
                rtfFunc.PrintInTable(ref objRtf, "\\L", "4.", "\\L", strvalue4, "");
            }

            string strvalue5 = "Date of grant of voluntary registration" + Environment.NewLine
                 + "[For claim made under section 18 (1)(b)]";
            // Item 5 carries the date only when sect is "b".
            if (sect == "b")
            {
                rtfFunc.PrintInTable(ref objRtf, "\\L", "5.", "\\L", strvalue5, "\\B", "\\L", dt1);
            }
            else
            {
                rtfFunc.PrintInTable(ref objRtf, "\\L", "5.", "\\L", strvalue5, "");
            }

            string strvalue6 = "Date on which goods or services becomes taxable" + Environment.NewLine
               + "[For claim made under section 18 (1)(d)]";
            // Item 6 carries the date only when sect is "d". With sect empty, items 4, 5 and 6 are
            // all printed without a date.
            if (sect == "d")
            {
                rtfFunc.PrintInTable(ref objRtf, "\\L", "6.", "\\L", strvalue6, "\\B", "\\L", dt1);
            }
            else
            {
                rtfFunc.PrintInTable(ref objRtf, "\\L", "6.", "\\L", strvalue6, "");
            }


            // Closes the identity table before the page break, so sections 7 and 8 start on a
            // fresh page.
            objRtf.EndTable();
            objRtf.pagebreak();
            objRtf.NewParaGraph();
            // The smaller font is set before any section 7 table is opened, so it covers both
            // detail sections.
            FontSizeRTF = "9";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // Caption rows are drawn without borders. The flags are turned back on before each
            // bordered grid.
            TopBorder = BottomBorder = LeftBorder = RightBorder = false;
            // Item number in 500 and caption text in 14800.
            ColWidth = rtfFunc.DefineArray(500, 14800);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                 ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                 ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                 ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The section 7 caption is printed whatever sub-clause was chosen; only its entries
            // depend on sect.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "7.", "\\L", "Claim under section 18 (1) (a) or section 18 (1)(b)");


            objRtf.EndTable();
            // The one-cell tables are 15800 wide, the same total as the grid columns that follow,
            // so captions span the full grid width.
            ColWidth = rtfFunc.DefineArray(15800);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            // Descriptive line under the section 7 caption, printed as a single full-width cell.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "Details of stock of inputs and inputs contained in semi-finished goods or finished goods on which ITC is claimed");

            objRtf.EndTable();

            // Borders return for the two-row column header and the entry rows of section 7.
            TopBorder = BottomBorder = LeftBorder = RightBorder = true;
            // First header row, eight columns summing to 15800. The 2400 Invoice cell and the 4000
            // ITC cell are split by the second header row into 1200+1200 and 4×1000.
            ColWidth = rtfFunc.DefineArray(600, 1500, 2400, 4000, 1300, 1000, 1000, 4000);


            // Column positions 1, 2, 4, 5, 6 and 7 here are Sr. No, GSTIN, Description, UQC,
            // Quantity and Value. These are the headings that are not split by the second row.
            Mergecol1 = rtfFunc.DefineArray(1, 2, 4, 5, 6, 7);
            Mergecol2 = rtfFunc.DefineArray(1, 2, 4, 5, 6, 7);
            // MergeRowNo goes with the Mergecol lists. It is 1 for this first header table and 2
            // for the second, and is reset to 0 before entry rows.
            MergeRowNo = 1;
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The Invoice and Amount of ITC headings print once here; the second row supplies
            // their sub-headings.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "Sr." + Environment.NewLine + "No", "\\C", "GSTIN/Registration underCX/VAT of supplier", "\\C", "Invoice"
           , "\\C", "Description of inputs held in stock, inputs contained in semi-finished or finished goods held in stock"
           , "\\C", "Unit Quantity Code (UQC)", "\\C", "Quantity", "\\C", "Value (As adjusted by debit note/credit note)"
           , "\\C", "Amount of ITC claimed (Rs.)");

            // In the twelve-column numbering the same six unsplit headings sit at positions 1, 2,
            // 5, 6, 7 and 8, because Invoice now takes two columns (3 and 4).
            Mergecol1 = rtfFunc.DefineArray(1, 2, 5, 6, 7, 8);
            Mergecol2 = rtfFunc.DefineArray(1, 2, 5, 6, 7, 8);
            // Twelve columns that also total 15800. Every entry table below reuses this exact list
            // so its cells line up under these headings.
            ColWidth = rtfFunc.DefineArray(600, 1500, 1200, 1200, 4000, 1300, 1000, 1000, 1000, 1000, 1000, 1000);
            // Marks this table as the second row of the merged header pair.
            MergeRowNo = 2;
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                 ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                 ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                 ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            // The second header repeats the unsplit headings and adds No./Date under Invoice and
            // the four tax heads under the ITC amount.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "Sr." + Environment.NewLine + "No", "\\C"
                , "GSTIN/Registration underCX/VAT of supplier", "\\C", "No.", "\\C", "Date", "\\C"
                  , "Description of inputs held in stock, inputs contained in semi-finished or finished goods held in stock"
                  , "\\C", "Unit Quantity Code (UQC)", "\\C", "Quantity", "\\C", "Value (As adjusted by debit note/credit note)"
                   , "\\C", "Central Tax", "\\C", "Sales/UT tax", "\\C", "Integrated Tax", "\\C", "Cess"
            );

            // Ends the header pair. Entry rows go into new tables opened below.
            objRtf.EndTable();

            // Clears the merge settings so the caption and entry tables opened later in section 7
            // have no merged cells.
            Mergecol1 = rtfFunc.DefineArray(0);
            Mergecol2 = rtfFunc.DefineArray(0);
            MergeRowNo = 0;



            DataTable dt = ds.Tables["grd7"].DefaultView.ToTable(true, "RowIndex");
            // Running serial number for the Sr. No column of the section 7 entries.
            int cntrow = 0;
            string strGSTIN = "", strinum = "", stridt = "", strdesc = "", strUQC = "",
                strqty = "", strval = "", strct = "", strst = "", strint = "", strcess = "";

            // Section 7 entries are collected and printed only for sub-clauses a and b. For c, d
            // or an empty sect, only the headers above appear.
            if (sect == "a" || sect == "b")
            {
                // Rows whose Elementdata is '7a' or '7b' act as markers. Each marker's RowIndex
                // names one entry whose fields are stored in other rows with the same RowIndex.
                // Sorting by RowIndex fixes the order in which entries are printed.
                DataRow[] drItc78a = ds.Tables["grd7"].Select("Elementdata='7a'", "RowIndex");
                DataRow[] drItc78b = ds.Tables["grd7"].Select("Elementdata='7b'", "RowIndex");

                // Each list gets its own table from getTableStruItc78. The print loops later read
                // its columns by name (GSTIN, inum, idt, desc, UQC, qty, val, ct, st, int, cess).
                DataTable dittc78a = new DataTable();
                DataTable dittc78b = new DataTable();
                dittc78a = getTableStruItc78();
                dittc78b = getTableStruItc78();

                // One pass per 7(a) marker. Two markers with the same RowIndex would produce the
                // same entry twice.
                for (cntRepeatRow2 = 0; cntRepeatRow2 < drItc78a.Length; cntRepeatRow2++)
                {
                    // Clears the field buffers so an entry missing some element never inherits a
                    // value from the previous entry.
                    strGSTIN = ""; strinum = ""; stridt = ""; strdesc = ""; strUQC = "";
                    strqty = ""; strval = ""; strct = ""; strst = ""; strint = ""; strcess = "";

                    // DefaultView is the table's one shared view. Setting RowFilter and Sort here
                    // changes it for all other users of grd7's DefaultView, and it is left
                    // filtered on the last RowIndex after the method returns.
                    DataView dv = ds.Tables["grd7"].DefaultView;
                    // The RowIndex value is concatenated into the filter expression; for example,
                    // RowIndex 5 gives "RowIndex=5 ", selecting every element row of that entry.
                    dv.RowFilter = "RowIndex=" + drItc78a[cntRepeatRow2]["RowIndex"] + " ";
                    // Sorting by InputOrder makes the field assignments below run in entry order.
                    // This matters when an ElementName appears twice, because the later row wins.
                    dv.Sort = ("InputOrder");
                    // An entry with no element rows adds nothing, so it takes no serial number.
                    if (dv.Count > 0)
                    {
                        strGSTIN = ""; strinum = ""; stridt = ""; strdesc = ""; strUQC = ""; strqty = "";
                        strval = ""; strct = ""; strst = ""; strint = ""; strcess = "";
                        // Each element row carries one field, and ElementName picks which buffer
                        // it fills. Names not tested here, such as ID_11 or ID_16, are ignored,
                        // and a field with no row stays empty.
                        for (int subrow = 0; subrow < dv.Count; subrow++)
                       {

                            // The checks are independent ifs, not else-if, so every row is
                            // compared against every name; at most one name can match per row.
                            if (dv[subrow]["ElementName"].ToString() == "ID_8")
                            {
                                strGSTIN = dv[subrow]["Elementdata"].ToString(); ;
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_9")
                            {
                                strinum = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_10")
                            {
                                stridt = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_12")
                            {
                                strdesc = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_13")
                            {
                                strUQC = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_14")
                            {
                                strqty = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_15")
                            {
                                strval = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_17")
                            {
                                strct = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_18")
                            {
                                strst = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_19")
                            {
                                strint = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_20")
                            {
                                strcess = dv[subrow]["Elementdata"].ToString();
                            }
                        }
                        // Values are added by position, so this order must match the column order
                        // of the table built by getTableStruItc78. The print loops read them back
                        // by name.
                        dittc78a.Rows.Add(strGSTIN, strinum, stridt, strdesc,
                     strUQC, strqty, strval, strct, strst, strint, strcess);

                    }
                }

                // Same assembly for the 7(b) markers, using the same ID_8 to ID_20 element names
                // and shared buffers.
                for (cntRepeatRow2 = 0; cntRepeatRow2 < drItc78b.Length; cntRepeatRow2++)
                {
                    // Buffers are cleared again so 7(b) entries start empty rather than carrying
                    // the last 7(a) values.
                    strGSTIN = ""; strinum = ""; stridt = ""; strdesc = ""; strUQC = "";
                    strqty = ""; strval = ""; strct = ""; strst = ""; strint = ""; strcess = "";

                    DataView dv = ds.Tables["grd7"].DefaultView;
                    dv.RowFilter = "RowIndex=" + drItc78b[cntRepeatRow2]["RowIndex"] + " ";
                    dv.Sort = ("InputOrder");
                    if (dv.Count > 0)
                    {
                        strGSTIN = ""; strinum = ""; stridt = ""; strdesc = ""; strUQC = ""; strqty = "";
                        strval = ""; strct = ""; strst = ""; strint = ""; strcess = "";
                        for (int subrow = 0; subrow < dv.Count; subrow++)
                        {

                            if (dv[subrow]["ElementName"].ToString() == "ID_8")
                            {
                                strGSTIN = dv[subrow]["Elementdata"].ToString(); ;
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_9")
                            {
                                strinum = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_10")
                            {
                                stridt = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_12")
                            {
                                strdesc = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_13")
                            {
                                strUQC = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_14")
                            {
                                strqty = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_15")
                            {
                                strval = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_17")
                            {
                                strct = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_18")
                            {
                                strst = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_19")
                            {
                                strint = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_20")
                            {
                                strcess = dv[subrow]["Elementdata"].ToString();
                            }
                        }
                        dittc78b.Rows.Add(strGSTIN, strinum, stridt, strdesc,
                     strUQC, strqty, strval, strct, strst, strint, strcess);

                    }
                }
                // The 7(a) caption and its entry table appear only when at least one entry was
                // assembled. With none, the sub-heading is omitted entirely.
                if (dittc78a.Rows.Count > 0)
                {
                    // Full-width caption row, still without merges because the Mergecol lists were
                    // cleared above.
                    ColWidth = rtfFunc.DefineArray(15800);
                    objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                        ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                        ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                        ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    rtfFunc.PrintInTable(ref objRtf, "\\L", "7 (a) Inputs held in stock");
                    objRtf.EndTable();

                    // Same twelve widths as the second header row, so each value lands under its
                    // heading.
                    ColWidth = rtfFunc.DefineArray(600, 1500, 1200, 1200, 4000, 1300, 1000, 1000, 1000, 1000, 1000, 1000);
                    objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                        ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                        ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                        ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    // Numbering restarts at 1 for the 7(a) list.
                    cntrow = 0;
                    foreach (DataRow dtTest in dittc78a.Rows)
                    {
                        cntrow = cntrow + 1;
                        // Twelve alignment and text pairs fill the twelve columns. Value, Central
                        // Tax and Sales/UT tax use "\\R"; the other cells use "\\L".
                        rtfFunc.PrintInTable(ref objRtf, "\\L", cntrow.ToString(), "\\L", dtTest["GSTIN"].ToString(), "\\L"
                            , dtTest["inum"].ToString(), "\\L", dtTest["idt"].ToString(), "\\L", dtTest["desc"].ToString(), "\\L"
                            , dtTest["UQC"].ToString(), "\\L", dtTest["qty"].ToString(), "\\R", dtTest["val"].ToString()
                            , "\\R", dtTest["ct"].ToString(), "\\R", dtTest["st"].ToString(), "\\L", dtTest["int"].ToString()
                            , "\\L", dtTest["cess"].ToString()
                            );
                    }
                }
                // The 7(b) block prints only when its list is non-empty, independently of 7(a).
                if (dittc78b.Rows.Count > 0)
                {
                    ColWidth = rtfFunc.DefineArray(15800);
                    objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                        ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                        ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                        ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    rtfFunc.PrintInTable(ref objRtf, "\\L", "7 (b) Inputs contained in semi-finished or finished goods held in stock");
                    objRtf.EndTable();

                    ColWidth = rtfFunc.DefineArray(600, 1500, 1200, 1200, 4000, 1300, 1000, 1000, 1000, 1000, 1000, 1000);
                    objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                        ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                        ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                        ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    // cntrow is not reset here, so 7(b) serial numbers continue after 7(a). For
                    // example, three 7(a) entries and two 7(b) entries print as 1 to 3 and then 4
                    // to 5.
                    foreach (DataRow dtTest in dittc78b.Rows)
                    {
                        // If 7(a) was empty, cntrow still holds its initial 0, so 7(b) starts at
                        // 1.
                        cntrow = cntrow + 1;
                        rtfFunc.PrintInTable(ref objRtf, "\\L", cntrow.ToString(), "\\L", dtTest["GSTIN"].ToString(), "\\L"
                            , dtTest["inum"].ToString(), "\\L", dtTest["idt"].ToString(), "\\L", dtTest["desc"].ToString(), "\\L"
                            , dtTest["UQC"].ToString(), "\\L", dtTest["qty"].ToString(), "\\R", dtTest["val"].ToString()
                            , "\\R", dtTest["ct"].ToString(), "\\R", dtTest["st"].ToString(), "\\L", dtTest["int"].ToString()
                            , "\\L", dtTest["cess"].ToString()
                            );
                    }
                }

            }
            // Closes the table that was left open by the section 7 block.
            objRtf.EndTable();
            objRtf.NewParaGraph();
            objRtf.NewParaGraph();

            // Borders off again for the section 8 caption rows; widths match the section 7
            // caption.
            TopBorder = BottomBorder = LeftBorder = RightBorder = false;
            ColWidth = rtfFunc.DefineArray(500, 14800);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                 ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                 ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                 ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Like section 7, this caption prints whatever sub-clause was chosen.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "8.", "\\L", "Claim under section 18 (1) (c) or section 18 (1)(d)");


            objRtf.EndTable();
            ColWidth = rtfFunc.DefineArray(15800);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                 ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                    ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The section 8 description adds capital goods, which get their own 8 (c) list below.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "Details of stock of inputs, inputs contained in semi-finished goods or finished goods and capital goods on which ITC is claimed");


            objRtf.EndTable();
            // The section 8 header pair repeats the section 7 layout: the same widths, the same
            // merge columns and MergeRowNo 1 then 2.
            TopBorder = BottomBorder = LeftBorder = RightBorder = true;
            ColWidth = rtfFunc.DefineArray(600, 1500, 2400, 4000, 1300, 1000, 1000, 4000);
            Mergecol1 = rtfFunc.DefineArray(1, 2, 4, 5, 6, 7);
            Mergecol2 = rtfFunc.DefineArray(1, 2, 4, 5, 6, 7);
            MergeRowNo = 1;
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                 ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                 ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                 ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref objRtf, "\\L", "Sr." + Environment.NewLine + "No", "\\C", "GSTIN/Registration underCX/VAT of supplier", "\\C", "Invoice"
           , "\\C", "Description of inputs held in stock, inputs contained in semi-finished or finished goods held in stock"
           , "\\C", "Unit Quantity Code (UQC)", "\\C", "Quantity", "\\C", "Value (As adjusted by debit note/credit note)"
           , "\\C", "Amount of ITC claimed (Rs.)");

            // Positions shift by one after Invoice splits, exactly as in the section 7 header.
            Mergecol1 = rtfFunc.DefineArray(1, 2, 5, 6, 7, 8);
            Mergecol2 = rtfFunc.DefineArray(1, 2, 5, 6, 7, 8);
            ColWidth = rtfFunc.DefineArray(600, 1500, 1200, 1200, 4000, 1300, 1000, 1000, 1000, 1000, 1000, 1000);
            MergeRowNo = 2;
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                 ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                 ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                 ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref objRtf, "\\L", "Sr." + Environment.NewLine + "No", "\\C"
                , "GSTIN/Registration underCX/VAT of supplier", "\\C", "No.", "\\C", "Date", "\\C"
                  , "Description of inputs held in stock, inputs contained in semi-finished or finished goods held in stock"
                  , "\\C", "Unit Quantity Code (UQC)", "\\C", "Quantity", "\\C", "Value (As adjusted by debit note/credit note)"
                   , "\\C", "Central Tax", "\\C", "Sales/UT tax", "\\C", "Integrated Tax", "\\C", "Cess"
            );

            objRtf.EndTable();

            // Merge lists are cleared before the next table so entry cells are not merged.
            Mergecol1 = rtfFunc.DefineArray(0);
            Mergecol2 = rtfFunc.DefineArray(0);
            // Opens a twelve-column table with the entry widths ahead of the section 8 lists.
            ColWidth = rtfFunc.DefineArray(600, 1500, 1200, 1200, 4000, 1300, 1000, 1000, 1000, 1000, 1000, 1000);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                 ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                 ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                 ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            // Clears MergeRowNo so the caption and entry tables opened in the section 8 block
            // carry no merge row.
            MergeRowNo = 0;
            dt = ds.Tables["grd22"].DefaultView.ToTable(true, "RowIndex");
            // Serial numbers start at 1 for the section 8 entries.
            cntrow = 0;
            strGSTIN = ""; strinum = ""; stridt = ""; strdesc = ""; strUQC = "";
            strqty = ""; strval = ""; strct = ""; strst = ""; strint = ""; strcess = "";

            // Section 8 entries are built and printed only for sub-clauses c and d; otherwise only
            // the section 8 headers appear.
            if (sect == "c" || sect == "d")
            {
                // Three marker values, '8a', '8b' and '8c', read from grd22, each giving its own
                // list and sub-heading. RowIndex again links a marker to its element rows.
                DataRow[] drItc78c = ds.Tables["grd22"].Select("Elementdata='8a'", "RowIndex");
                DataRow[] drItc78d = ds.Tables["grd22"].Select("Elementdata='8b'", "RowIndex");
                DataRow[] drItc78e = ds.Tables["grd22"].Select("Elementdata='8c'", "RowIndex");

                // Three empty tables with the shared column layout, one per section 8 list.
                DataTable dittc78c = new DataTable();
                DataTable dittc78d = new DataTable();
                DataTable dittc78e = new DataTable();
                dittc78c = getTableStruItc78();
                dittc78d = getTableStruItc78();
                dittc78e = getTableStruItc78();
                // Assembles 8(a) entries the same way as section 7, but grd22 uses element names
                // ID_23 to ID_35.
                for (cntRepeatRow2 = 0; cntRepeatRow2 < drItc78c.Length; cntRepeatRow2++)
                {

                    strGSTIN = ""; strinum = ""; stridt = ""; strdesc = ""; strUQC = "";
                    strqty = ""; strval = ""; strct = ""; strst = ""; strint = ""; strcess = "";

                    // The filter is set on grd22's shared DefaultView and stays applied after the
                    // method returns, as with grd7.
                    DataView dv = ds.Tables["grd22"].DefaultView;
                    dv.RowFilter = "RowIndex=" + drItc78c[cntRepeatRow2]["RowIndex"] + " ";
                    dv.Sort = ("InputOrder");
                    if (dv.Count > 0)
                    {
                        strGSTIN = ""; strinum = ""; stridt = ""; strdesc = ""; strUQC = ""; strqty = "";
                        strval = ""; strct = ""; strst = ""; strint = ""; strcess = "";
                        // Element rows are read in InputOrder; a repeated ElementName keeps its
                        // last value, and names such as ID_26 or ID_31 are not read.
                        for (int subrow = 0; subrow < dv.Count; subrow++)
                        {

                            // ID_23 through ID_35 fill the same eleven buffers, in the same roles,
                            // as ID_8 through ID_20 did for grd7.
                            if (dv[subrow]["ElementName"].ToString() == "ID_23")
                            {
                                strGSTIN = dv[subrow]["Elementdata"].ToString(); ;
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_24")
                            {
                                strinum = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_25")
                            {
                                stridt = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_27")
                            {
                                strdesc = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_28")
                            {
                                strUQC = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_29")
                            {
                                strqty = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_30")
                            {
                                strval = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_32")
                            {
                                strct = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_33")
                            {
                                strst = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_34")
                            {
                                strint = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_35")
                            {
                                strcess = dv[subrow]["Elementdata"].ToString();
                            }
                        }
                        // Positional add in the same column order used for section 7, so the
                        // shared print code reads the right fields.
                        dittc78c.Rows.Add(strGSTIN, strinum, stridt, strdesc,
                     strUQC, strqty, strval, strct, strst, strint, strcess);

                    }
                }



                // Same assembly for the 8(b) markers; the buffers are cleared at the start of each
                // entry.
                for (cntRepeatRow2 = 0; cntRepeatRow2 < drItc78d.Length; cntRepeatRow2++)
                {
                    strGSTIN = ""; strinum = ""; stridt = ""; strdesc = ""; strUQC = "";
                    strqty = ""; strval = ""; strct = ""; strst = ""; strint = ""; strcess = "";

                    DataView dv = ds.Tables["grd22"].DefaultView;
                    dv.RowFilter = "RowIndex=" + drItc78d[cntRepeatRow2]["RowIndex"] + " ";
                    dv.Sort = ("InputOrder");
                    if (dv.Count > 0)
                    {
                        strGSTIN = ""; strinum = ""; stridt = ""; strdesc = ""; strUQC = ""; strqty = "";
                        strval = ""; strct = ""; strst = ""; strint = ""; strcess = "";
                        for (int subrow = 0; subrow < dv.Count; subrow++)
                        {

                            if (dv[subrow]["ElementName"].ToString() == "ID_23")
                            {
                                strGSTIN = dv[subrow]["Elementdata"].ToString(); ;
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_24")
                            {
                                strinum = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_25")
                            {
                                stridt = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_27")
                            {
                                strdesc = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_28")
                            {
                                strUQC = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_29")
                            {
                                strqty = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_30")
                            {
                                strval = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_32")
                            {
                                strct = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_33")
                            {
                                strst = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_34")
                            {
                                strint = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_35")
                            {
                                strcess = dv[subrow]["Elementdata"].ToString();
                            }
                        }
                        dittc78d.Rows.Add(strGSTIN, strinum, stridt, strdesc,
                     strUQC, strqty, strval, strct, strst, strint, strcess);

                    }
                }
                // Same assembly for the 8(c) markers, read from grd22 with the same element names.
                for (cntRepeatRow2 = 0; cntRepeatRow2 < drItc78e.Length; cntRepeatRow2++)
                {
                    strGSTIN = ""; strinum = ""; stridt = ""; strdesc = ""; strUQC = "";
                    strqty = ""; strval = ""; strct = ""; strst = ""; strint = ""; strcess = "";

                    DataView dv = ds.Tables["grd22"].DefaultView;
                    dv.RowFilter = "RowIndex=" + drItc78e[cntRepeatRow2]["RowIndex"] + " ";
                    dv.Sort = ("InputOrder");
                    if (dv.Count > 0)
                    {
                        strGSTIN = ""; strinum = ""; stridt = ""; strdesc = ""; strUQC = ""; strqty = "";
                        strval = ""; strct = ""; strst = ""; strint = ""; strcess = "";
                        for (int subrow = 0; subrow < dv.Count; subrow++)
                        {

                            if (dv[subrow]["ElementName"].ToString() == "ID_23")
                            {
                                strGSTIN = dv[subrow]["Elementdata"].ToString(); ;
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_24")
                            {
                                strinum = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_25")
                            {
                                stridt = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_27")
                            {
                                strdesc = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_28")
                            {
                                strUQC = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_29")
                            {
                                strqty = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_30")
                            {
                                strval = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_32")
                            {
                                strct = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_33")
                            {
                                strst = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_34")
                            {
                                strint = dv[subrow]["Elementdata"].ToString();
                            }
                            if (dv[subrow]["ElementName"].ToString() == "ID_35")
                            {
                                strcess = dv[subrow]["Elementdata"].ToString();
                            }
                        }
                        dittc78e.Rows.Add(strGSTIN, strinum, stridt, strdesc,
                     strUQC, strqty, strval, strct, strst, strint, strcess);

                    }
                }
                // Each section 8 list prints its caption and rows only when it has at least one
                // entry.
                if (dittc78c.Rows.Count > 0)
                {
                    ColWidth = rtfFunc.DefineArray(15800);
                    objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                        ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                        ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                        ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    rtfFunc.PrintInTable(ref objRtf, "\\L", "8 (a) Inputs held in stock");
                    objRtf.EndTable();

                    ColWidth = rtfFunc.DefineArray(600, 1500, 1200, 1200, 4000, 1300, 1000, 1000, 1000, 1000, 1000, 1000);
                    objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                        ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                        ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                        ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    // Numbering restarts for 8(a). 8(b) and 8(c) continue from it: two, one and
                    // three entries print as 1 to 2, 3 and 4 to 6.
                    cntrow = 0;
                    foreach (DataRow dtTest in dittc78c.Rows)
                    {
                        cntrow = cntrow + 1;
                        rtfFunc.PrintInTable(ref objRtf, "\\L", cntrow.ToString(), "\\L", dtTest["GSTIN"].ToString(), "\\L"
                            , dtTest["inum"].ToString(), "\\L", dtTest["idt"].ToString(), "\\L", dtTest["desc"].ToString(), "\\L"
                            , dtTest["UQC"].ToString(), "\\L", dtTest["qty"].ToString(), "\\R", dtTest["val"].ToString()
                            , "\\R", dtTest["ct"].ToString(), "\\R", dtTest["st"].ToString(), "\\L", dtTest["int"].ToString()
                            , "\\L", dtTest["cess"].ToString()
                            );
                    }
                }
                // Printed independently of 8(a); if 8(a) was empty, cntrow is still 0 from its
                // reset before the section 8 block, so numbering starts at 1.
                if (dittc78d.Rows.Count > 0)
                {
                    ColWidth = rtfFunc.DefineArray(15800);
                    objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                        ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                        ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                        ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    rtfFunc.PrintInTable(ref objRtf, "\\L", "8 (b) Inputs contained in semi-finished or finished goods held in stock");
                    objRtf.EndTable();

                    ColWidth = rtfFunc.DefineArray(600, 1500, 1200, 1200, 4000, 1300, 1000, 1000, 1000, 1000, 1000, 1000);
                    objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                        ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                        ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                        ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    foreach (DataRow dtTest in dittc78d.Rows)
                    {
                        // Continues the serial count from the 8(a) rows.
                        cntrow = cntrow + 1;
                        rtfFunc.PrintInTable(ref objRtf, "\\L", cntrow.ToString(), "\\L", dtTest["GSTIN"].ToString(), "\\L"
                            , dtTest["inum"].ToString(), "\\L", dtTest["idt"].ToString(), "\\L", dtTest["desc"].ToString(), "\\L"
                            , dtTest["UQC"].ToString(), "\\L", dtTest["qty"].ToString(), "\\R", dtTest["val"].ToString()
                            , "\\R", dtTest["ct"].ToString(), "\\R", dtTest["st"].ToString(), "\\L", dtTest["int"].ToString()
                            , "\\L", dtTest["cess"].ToString()
                            );
                    }
                }
                // Capital goods list, printed with the same twelve-column layout as the input
                // lists.
                if (dittc78e.Rows.Count > 0)
                {
                    ColWidth = rtfFunc.DefineArray(15800);
                    objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                        ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                        ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                        ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    // Caption for the 8(c) list, in a full-width single-cell table like the other
                    // sub-headings.
                    rtfFunc.PrintInTable(ref objRtf, "\\L", "8 (c) Capital goods in stock");
                    objRtf.EndTable();

                    ColWidth = rtfFunc.DefineArray(600, 1500, 1200, 1200, 4000, 1300, 1000, 1000, 1000, 1000, 1000, 1000);
                    objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1,
                        ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                        ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                        ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    foreach (DataRow dtTest in dittc78e.Rows)
                    {
                        // Continues the count from 8(a) and 8(b), so the three section 8 lists
                        // share one numbering sequence.
                        cntrow = cntrow + 1;
                        rtfFunc.PrintInTable(ref objRtf, "\\L", cntrow.ToString(), "\\L", dtTest["GSTIN"].ToString(), "\\L"
                            , dtTest["inum"].ToString(), "\\L", dtTest["idt"].ToString(), "\\L", dtTest["desc"].ToString(), "\\L"
                            , dtTest["UQC"].ToString(), "\\L", dtTest["qty"].ToString(), "\\R", dtTest["val"].ToString()
                            , "\\R", dtTest["ct"].ToString(), "\\R", dtTest["st"].ToString(), "\\L", dtTest["int"].ToString()
                            , "\\L", dtTest["cess"].ToString()
                            );
                    }
                }

            }
            // Closes the last table opened in the section 8 block.
            objRtf.EndTable();
        }
        #endregion
    }
}
