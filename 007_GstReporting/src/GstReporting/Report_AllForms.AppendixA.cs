/*
 * Prints the Appendix A input tax credit statement through the shared RTF writer, and builds a
 * lettered list of a client's branch addresses. printAppendixA picks a heading by claim letter and
 * regroups cell-per-row data into flat record tables shaped by getTableStruItc78. Claims a and b
 * take that data from grd7; claims c and d take it from grd22. It then prints a two-row merged
 * header, a column-number row and one numbered row per record, and finishes with
 * printVerification. PopulateBranchList reads the client's addresses through Coffice, keeps the
 * live type-8 ones and formats each with getaddrstring_bydatarow, which also stores the last state
 * read in _state. All page and table calls work on inherited fields (objRtf, ColWidth,
 * Mergecol1/2, MergeRowNo, border flags), so each layout must be set before its AddTable and
 * PrintInTable calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GSTExtLib;
using EvraNia;
using System.Data;
using HtmlAgilityPack;
using System.Data.OleDb;


namespace GstReporting
{
    public partial class Report_AllForms : Report_CommonFunction
    {
        // List All Print Functions

       
        public void printAppendixA(String codeno, DataSet ds,String claimMade)
        {
            // Prints Appendix A for one claim letter. claimMade must be exactly "a", "b", "c" or
            // "d", and the comparison is case-sensitive. Any other value, including "A", prints no
            // heading and no table, and only printVerification runs. The total width of 15800
            // matches the table layouts below, whose column widths each add up to 15800.
            pageorientation = 1;
            FirstPage = false;
            TableTotalWidth = 15800;

            // PageSettings takes every setting by ref, so the orientation, first-page flag and
            // margins must hold their values before this call. The heading is then set at font
            // size "14", centred and bold.
            objRtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            FontSizeRTF = "14";
            objRtf.FontSize( ref FontSizeRTF,ref FontSizeDOS);
            objRtf.Alignment("C");
            objRtf.FontBold(ref bTrue);
            // Each branch prints the same two-line heading with only the clause letter changed.
            // The first line is bold; bold is then switched off for the summary line, so the rest
            // of the page, including the table, is not bold.
            if (claimMade == "a")
            {
                TypeText("Appendix A under the State Goods and Services Tax Act, 2017 (in short “SGST Act”) and the Central Goods and Services Tax Act, 2017 (in short “CGST Act”) in terms of section 18(1)(a) of the said Acts");
                objRtf.NewParaGraph();
                objRtf.FontBold(ref bFalse);
                TypeText("SUMMARY OF INPUT TAX CREDIT ELIGIBLE AS CLAIM UNDER SECTION 18(1)(A) OF THE CGST ACT, 2017");
                objRtf.NewParaGraph();
            }
            else if (claimMade == "b")
            {
                TypeText("Appendix A under the State Goods and Services Tax Act, 2017 (in short “SGST Act”) and the Central Goods and Services Tax Act, 2017 (in short “CGST Act”) in terms of section 18(1)(b) of the said Acts");
                objRtf.NewParaGraph();
                objRtf.FontBold(ref bFalse);
                TypeText("SUMMARY OF INPUT TAX CREDIT ELIGIBLE AS CLAIM UNDER SECTION 18(1) (B) OF THE CGST ACT, 2017");
                objRtf.NewParaGraph();
            }
            else if (claimMade == "c")
            {
                TypeText("Appendix A under the State Goods and Services Tax Act, 2017 (in short “SGST Act”) and the Central Goods and Services Tax Act, 2017 (in short “CGST Act”) in terms of section 18(1)(c) of the said Acts");
                objRtf.NewParaGraph();
                objRtf.FontBold(ref bFalse);
                TypeText("SUMMARY OF INPUT TAX CREDIT ELIGIBLE AS CLAIM UNDER SECTION 18(1) (C) OF THE CGST ACT, 2017");
                objRtf.NewParaGraph();
            }
            else if (claimMade == "d")
            {
                TypeText("Appendix A under the State Goods and Services Tax Act, 2017 (in short “SGST Act”) and the Central Goods and Services Tax Act, 2017 (in short “CGST Act”) in terms of section 18(1)(d) of the said Acts");
                objRtf.NewParaGraph();
                objRtf.FontBold(ref bFalse);
                TypeText("SUMMARY OF INPUT TAX CREDIT ELIGIBLE AS CLAIM UNDER SECTION 18(1) (D) OF THE CGST ACT, 2017");
                objRtf.NewParaGraph();
            }

            DataView dv;
            DataTable DistctRow = ds.Tables["grd7"].DefaultView.ToTable(true, "RowIndex");
            // Running serial number for the printed data rows. It is shared by every section, so
            // numbering continues from one section into the next.
            Int32 istmReset=0;
            // These hold one record's cells while it is gathered: ID_8 to ID_20 for grd7 records,
            // ID_23 to ID_35 for grd22 records.
            string ID_8 = "", ID_9 = "", ID_10 = "", ID_12 = "";
            string ID_13 = "", ID_14 = "", ID_15 = "", ID_17 = "", ID_18 = "", ID_19 = "", ID_20 = "", ID_23 = "", ID_24 = "", ID_25 = "";
            string ID_27 = "", ID_28 = "", ID_29 = "", ID_30 = "", ID_32 = "", ID_33 = "", ID_34 = "", ID_35 = "";

            // Uses the same four-letter guard as the heading, so an unknown claim letter skips all
            // data gathering and the whole table.
            if (claimMade == "a" || claimMade == "b" || claimMade == "c" || claimMade == "d")
            {
                // Each logical row of grd7 and grd22 is stored as several table rows that share a
                // RowIndex, one per ElementName. A row whose Elementdata equals a section code (7a
                // or 7b in grd7; 8a, 8b or 8c in grd22) marks which section that RowIndex belongs
                // to. The marker rows are sorted by RowIndex, which fixes the order in which
                // records are printed.
                DataRow[] DRStockHeldRows = ds.Tables["grd7"].Select("Elementdata='7a'", "RowIndex");
                DataRow[] DRContainSemiFinishedStockRows = ds.Tables["grd7"].Select("Elementdata='7b'", "RowIndex");
                DataRow[] DRStockHeldRows1 = ds.Tables["grd22"].Select("Elementdata='8a'", "RowIndex");
                DataRow[] DRContainSemiFinishedStockRows1 = ds.Tables["grd22"].Select("Elementdata='8b'", "RowIndex");
                DataRow[] DRCapitalGoodsRows = ds.Tables["grd22"].Select("Elementdata='8c'", "RowIndex");

                DataTable StockHeldTable = new DataTable();
                DataTable ContainSemiFinishedStockHeldTable = new DataTable();
                DataTable StockHeldTable1 = new DataTable();
                DataTable ContainSemiFinishedStockHeldTable1 = new DataTable();
                DataTable CapitalGoodsTable = new DataTable();

                // Each of the five tables gets its own structure from getTableStruItc78. Rows are
                // later added by position, so the order of the eleven values in each Rows.Add must
                // match the column order that method defines.
                StockHeldTable = getTableStruItc78();
                ContainSemiFinishedStockHeldTable = getTableStruItc78();
                StockHeldTable1 = getTableStruItc78();
                ContainSemiFinishedStockHeldTable1 = getTableStruItc78();
                CapitalGoodsTable = getTableStruItc78();

                // Claims a and b fill only the two grd7 tables; claims c and d fill only the three
                // grd22 tables, including capital goods. The tables of the branch not taken stay
                // empty and print nothing below.
                if (claimMade == "a" || claimMade == "b")
                {
                    for (int i5 = 0; i5 < DRStockHeldRows.Length; i5++)
                    {
                        ID_8 = ID_9 = ID_10 = ID_12 = ID_13 = ID_14 = ID_15 = ID_17 = ID_18 = ID_19 = ID_20 = "";
                        // DefaultView returns the one view object the table keeps, so setting
                        // RowFilter and Sort here changes that view for every user of grd7, and
                        // the last filter stays in place after the loop. Filtering on the marker's
                        // RowIndex leaves just the cells of that logical row, ordered by
                        // InputOrder.
                        dv = ds.Tables["grd7"].DefaultView;
                        dv.RowFilter = "RowIndex=" + DRStockHeldRows[i5]["RowIndex"].ToString() + " ";
                        dv.Sort = "InputOrder";
                        // A RowIndex with no cells adds no record. Otherwise each cell is matched
                        // on ElementName. A name that never appears leaves its value as the empty
                        // string, and a name that appears twice keeps the cell later in
                        // InputOrder. Example: cells ID_8=X and ID_12=Y alone give a record with
                        // X, Y and nine empty strings.
                        if (dv.Count > 0)
                        {
                            ID_8 = ID_9 = ID_10 = ID_12 = ID_13 = ID_14 = ID_15 = ID_17 = ID_18 = ID_19 = ID_20 = "";
                            for (int i2 = 0; i2 < dv.Count; i2++)
                            {
                                if (dv[i2]["ElementName"].ToString() == "ID_8")
                                {
                                    ID_8 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_9")
                                {
                                    ID_9 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_10")
                                {
                                    ID_10 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_12")
                                {
                                    ID_12 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_13")
                                {
                                    ID_13 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_14")
                                {
                                    ID_14 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_15")
                                {
                                    ID_15 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_17")
                                {
                                    ID_17 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_18")
                                {
                                    ID_18 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_19")
                                {
                                    ID_19 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_20")
                                {
                                    ID_20 = dv[i2]["Elementdata"].ToString();
                                }
                            }
                            // The eleven values go in by position, ID_8 first, into the columns of
                            // getTableStruItc78. One record is added per 7a marker row that has
                            // cells.
                            StockHeldTable.Rows.Add(ID_8, ID_9, ID_10, ID_12, ID_13, ID_14, ID_15, ID_17, ID_18, ID_19, ID_20);
                        }
                    }

                    // Same gathering as above, for RowIndex values marked 7b, filling the
                    // semi-finished stock table.
                    for (int i4 = 0; i4 < DRContainSemiFinishedStockRows.Length; i4++)
                    {
                        ID_8 = ID_9 = ID_10 = ID_12 = ID_13 = ID_14 = ID_15 = ID_17 = ID_18 = ID_19 = ID_20 = "";
                        dv = ds.Tables["grd7"].DefaultView;
                        dv.RowFilter = "RowIndex=" + DRContainSemiFinishedStockRows[i4]["RowIndex"].ToString() + " ";
                        dv.Sort = "InputOrder";
                        if (dv.Count > 0)
                        {
                            ID_8 = ID_9 = ID_10 = ID_12 = ID_13 = ID_14 = ID_15 = ID_17 = ID_18 = ID_19 = ID_20 = "";
                            for (int i8 = 0; i8 < dv.Count; i8++)
                            {
                                if (dv[i8]["ElementName"].ToString() == "ID_8")
                                {
                                    ID_8 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_9")
                                {
                                    ID_9 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_10")
                                {
                                    ID_10 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_12")
                                {
                                    ID_12 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_13")
                                {
                                    ID_13 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_14")
                                {
                                    ID_14 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_15")
                                {
                                    ID_15 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_17")
                                {
                                    ID_17 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_18")
                                {
                                    ID_18 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_19")
                                {
                                    ID_19 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_20")
                                {
                                    ID_20 = dv[i8]["Elementdata"].ToString();
                                }
                            }
                            ContainSemiFinishedStockHeldTable.Rows.Add(ID_8, ID_9, ID_10, ID_12, ID_13, ID_14, ID_15, ID_17, ID_18, ID_19, ID_20);
                        }
                    }
                }
                else {
                    // For claims c and d, the same gathering runs on grd22 with ID_23 to ID_35,
                    // first for RowIndex values marked 8a.
                    for (int i5 = 0; i5 < DRStockHeldRows1.Length; i5++)
                    {
                        ID_23 = ID_24 = ID_25 = ID_27 = ID_28 = ID_29 = ID_30 = ID_32 = ID_33 = ID_34 = ID_35 = "";
                        dv = ds.Tables["grd22"].DefaultView;
                        dv.RowFilter = "RowIndex=" + DRStockHeldRows1[i5]["RowIndex"].ToString() + " ";
                        dv.Sort = "InputOrder";
                        if (dv.Count > 0)
                        {
                            ID_23 = ID_24 = ID_25 = ID_27 = ID_28 = ID_29 = ID_30 = ID_32 = ID_33 = ID_34 = ID_35 = "";
                            for (int i2 = 0; i2 < dv.Count; i2++)
                            {
                                if (dv[i2]["ElementName"].ToString() == "ID_23")
                                {
                                    ID_23 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_24")
                                {
                                    ID_24 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_25")
                                {
                                    ID_25 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_27")
                                {
                                    ID_27 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_28")
                                {
                                    ID_28 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_29")
                                {
                                    ID_29 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_30")
                                {
                                    ID_30 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_32")
                                {
                                    ID_32 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_33")
                                {
                                    ID_33 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_34")
                                {
                                    ID_34 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_35")
                                {
                                    ID_35 = dv[i2]["Elementdata"].ToString();
                                }
                            }
                            StockHeldTable1.Rows.Add(ID_23, ID_24, ID_25, ID_27, ID_28, ID_29, ID_30, ID_32, ID_33, ID_34, ID_35);
                        }
                    }

                    // RowIndex values marked 8b fill the second grd22 table, using the same
                    // cell-matching rules.
                    for (int i4 = 0; i4 < DRContainSemiFinishedStockRows1.Length; i4++)
                    {
                        ID_23 = ID_24 = ID_25 = ID_27 = ID_28 = ID_29 = ID_30 = ID_32 = ID_33 = ID_34 = ID_35 = "";
                        dv = ds.Tables["grd22"].DefaultView;
                        dv.RowFilter = "RowIndex=" + DRContainSemiFinishedStockRows1[i4]["RowIndex"].ToString() + " ";
                        dv.Sort = "InputOrder";
                        if (dv.Count > 0)
                        {
                            ID_23 = ID_24 = ID_25 = ID_27 = ID_28 = ID_29 = ID_30 = ID_32 = ID_33 = ID_34 = ID_35 = "";
                            for (int i8 = 0; i8 < dv.Count; i8++)
                            {
                                if (dv[i8]["ElementName"].ToString() == "ID_23")
                                {
                                    ID_23 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_24")
                                {
                                    ID_24 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_25")
                                {
                                    ID_25 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_27")
                                {
                                    ID_27 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_28")
                                {
                                    ID_28 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_29")
                                {
                                    ID_29 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_30")
                                {
                                    ID_30 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_32")
                                {
                                    ID_32 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_33")
                                {
                                    ID_33 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_34")
                                {
                                    ID_34 = dv[i8]["Elementdata"].ToString();
                                }
                                if (dv[i8]["ElementName"].ToString() == "ID_35")
                                {
                                    ID_35 = dv[i8]["Elementdata"].ToString();
                                }
                            }
                            ContainSemiFinishedStockHeldTable1.Rows.Add(ID_23, ID_24, ID_25, ID_27, ID_28, ID_29, ID_30, ID_32, ID_33, ID_34, ID_35);
                        }
                    }

                    // RowIndex values marked 8c fill the capital goods table, which has the same
                    // eleven-column shape as the stock tables.
                    for (int i5 = 0; i5 < DRCapitalGoodsRows.Length; i5++)
                    {
                        ID_23 = ID_24 = ID_25 = ID_27 = ID_28 = ID_29 = ID_30 = ID_32 = ID_33 = ID_34 = ID_35 = "";
                        dv = ds.Tables["grd22"].DefaultView;
                        dv.RowFilter = "RowIndex=" + DRCapitalGoodsRows[i5]["RowIndex"].ToString() + " ";
                        dv.Sort = "InputOrder";
                        if (dv.Count > 0)
                        {
                            ID_23 = ID_24 = ID_25 = ID_27 = ID_28 = ID_29 = ID_30 = ID_32 = ID_33 = ID_34 = ID_35 = "";
                            for (int i2 = 0; i2 < dv.Count; i2++)
                            {
                                if (dv[i2]["ElementName"].ToString() == "ID_23")
                                {
                                    ID_23 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_24")
                                {
                                    ID_24 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_25")
                                {
                                    ID_25 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_27")
                                {
                                    ID_27 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_28")
                                {
                                    ID_28 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_29")
                                {
                                    ID_29 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_30")
                                {
                                    ID_30 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_32")
                                {
                                    ID_32 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_33")
                                {
                                    ID_33 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_34")
                                {
                                    ID_34 = dv[i2]["Elementdata"].ToString();
                                }
                                if (dv[i2]["ElementName"].ToString() == "ID_35")
                                {
                                    ID_35 = dv[i2]["Elementdata"].ToString();
                                }
                            }
                            CapitalGoodsTable.Rows.Add(ID_23, ID_24, ID_25, ID_27, ID_28, ID_29, ID_30, ID_32, ID_33, ID_34, ID_35);
                        }
                    }
                }

                // Table text drops to font size "10" before the header layout is defined.
                FontSizeRTF = "10";
                objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                // First header row: eight columns whose widths
                // 600+1500+2400+3000+1300+1000+1000+5000 add to 15800. Six columns are marked in
                // both merge arrays with MergeRowNo 1: columns 1, 2, 4, 5, 6 and 7 (Sr. No, GSTIN,
                // description, UQC, Qty, Value). Invoice (2400) and ITC amount (5000) are left
                // unmarked because the next row splits them.
                BottomBorder = LeftBorder = RightBorder = TopBorder = true;
                rtfFunc.DefineArray(ref ColWidth, DArrwid(600, 1500, 2400, 3000, 1300, 1000, 1000, 5000));
                rtfFunc.DefineArray(ref Mergecol1, 1, 2, 4, 5, 6, 7);
                rtfFunc.DefineArray(ref Mergecol2, 1, 2, 4, 5, 6, 7);
                MergeRowNo = 1;
                objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2,
                                         ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                         ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                                         ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                                         FontRotateOnMergeRow, ref strShowShadow);


                // Arguments alternate between an alignment code and a cell value. This row prints
                // the eight full column titles.
                rtfFunc.PrintInTable(ref objRtf, "\\L", ("Sr." + Environment.NewLine + "No"), "\\C", "GSTIN/Registration underCX/VAT of supplier", "\\C", "Invoice*/Bill of Entry", "\\C", "Description of inputs held in stock, inputs contained in semi-finished or finished goods held in stock", "\\C", "Unit Quantity Code (UQC)", "\\C", "Qty", "\\C", ("Value**" + Environment.NewLine + "(As adjusted by debit note/credit note) (specify the valuation method)"), "\\C", "Amount of ITC claimed (Rs.)");

                // Second header row: the 2400 Invoice column becomes No. and Date (1200 each). The
                // 5000 ITC column becomes five 1000 columns for CGST, SGST, UTGST, IGST and Cess,
                // still 15800 in all. The merge list becomes 1, 2, 5, 6, 7, 8 because the split
                // adds a column before the description, so it names the same six columns as
                // before.
                rtfFunc.DefineArray(ref Mergecol1, 1, 2, 5, 6, 7, 8);
                rtfFunc.DefineArray(ref Mergecol2, 1, 2, 5, 6, 7, 8);
                rtfFunc.DefineArray(ref ColWidth, DArrwid(600, 1500, 1200, 1200, 3000, 1300, 1000, 1000, 1000, 1000, 1000, 1000, 1000));

                // MergeRowNo goes from 1 to 2 for this second header row. The six merged columns
                // repeat their titles from the first row.
                MergeRowNo = 2;
                objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2,
                                         ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                         ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                                         ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                                         FontRotateOnMergeRow, ref strShowShadow);

                rtfFunc.PrintInTable(ref objRtf, "\\L", ("Sr." + Environment.NewLine + "No"), "\\C", "GSTIN/Registration underCX/VAT of supplier", "\\C", "No.", "\\C", "Date", "\\C", "Description of inputs held in stock, inputs contained in semi-finished or finished goods held in stock", "\\C", "Unit Quantity Code (UQC)", "\\C", "Qty", "\\C", ("Value**" + Environment.NewLine + "(As adjusted by debit note/credit note) (specify the valuation method)"), "\\C", "CGST", "\\C", "SGST", "\\C", "UTGST", "\\C", "IGST", "\\C", "Cess");
                objRtf.EndTable();

                // The merge arrays and MergeRowNo are cleared before the body table, so the number
                // row and data rows are laid out without merged cells.
                rtfFunc.DefineArray(ref Mergecol1, 0);
                rtfFunc.DefineArray(ref Mergecol2, 0);
                MergeRowNo = 0;

                objRtf.EndTable();

                // The body table uses the same thirteen widths as the second header row, so its
                // columns sit under the split headings.
                rtfFunc.DefineArray(ref ColWidth, DArrwid(600, 1500, 1200, 1200, 3000, 1300, 1000, 1000, 1000, 1000, 1000, 1000, 1000));
                objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2,
                                         ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                                         ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                                         ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                                         FontRotateOnMergeRow, ref strShowShadow);

                // A row numbering the columns 1 to 13 under the header comes first. Then the first
                // section label appears in the description column. "Inputs held in stock" prints
                // for every claim letter; for c and d its records come from grd22 8a further down.
                rtfFunc.PrintInTable(ref objRtf, "\\C", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13");
                rtfFunc.PrintInTable(ref objRtf, "\\C", "", "", "", "", "Inputs held in stock", "", "", "", "", "", "", "", "");

                // Each record prints as thirteen cells: the serial number and the eleven gathered
                // values. The bare empty string after st counts as the eleventh cell, the UTGST
                // column, so int and cess land in the IGST and Cess columns. Value, CGST and SGST
                // are right-aligned; the other cells are left-aligned.
                if (StockHeldTable.Rows.Count > 0)
                {
                    // Numbering starts at 1 here and is never reset below, so every later section
                    // carries on from the last serial printed.
                    istmReset = 0;
                    foreach (DataRow drs in StockHeldTable.Rows)
                    {
                        istmReset = istmReset + 1;
                        rtfFunc.PrintInTable(ref objRtf, "\\L", istmReset.ToString(), "\\L", drs["GSTIN"].ToString(), "\\L", drs["inum"].ToString(), "\\L", drs["idt"].ToString(), "\\L", drs["desc"].ToString(),
                            "\\L", drs["UQC"].ToString(), "\\L", drs["qty"].ToString(), "\\R", drs["val"].ToString(), "\\R", drs["ct"].ToString(), "\\R", drs["st"].ToString(), "", "\\L", drs["int"].ToString(), "\\L", drs["cess"].ToString());
                    }
                }
                // The semi-finished label goes before whichever semi-finished table this claim
                // filled: here for a and b, further down for c and d. Example: claim a with two 7a
                // records and one 7b record prints serials 1 and 2, then the label, then 3.
                if (claimMade == "a" || claimMade == "b")
                    rtfFunc.PrintInTable(ref objRtf, "\\C", "", "", "", "", "Inputs contained in semi-finished or finished goods held in stock", "", "", "", "", "", "", "", "");
                if (ContainSemiFinishedStockHeldTable.Rows.Count > 0)
                {
                    foreach (DataRow drs in ContainSemiFinishedStockHeldTable.Rows)
                    {
                        istmReset = istmReset + 1;
                        rtfFunc.PrintInTable(ref objRtf, "\\L", istmReset.ToString(), "\\L", drs["GSTIN"].ToString(), "\\L", drs["inum"].ToString(), "\\L", drs["idt"].ToString(), "\\L", drs["desc"].ToString(),
                         "\\L", drs["UQC"].ToString(), "\\L", drs["qty"].ToString(), "\\R", drs["val"].ToString(), "\\R", drs["ct"].ToString(), "\\R", drs["st"].ToString(), "", "\\L", drs["int"].ToString(), "\\L", drs["cess"].ToString());
                    }
                }
                // This table is empty for claims a and b. For c and d it holds the 8a records,
                // which print under the stock label above.
                if (StockHeldTable1.Rows.Count > 0)
                {
                    foreach (DataRow drs in StockHeldTable1.Rows)
                    {
                        istmReset = istmReset + 1;
                        rtfFunc.PrintInTable(ref objRtf, "\\L", istmReset.ToString(), "\\L", drs["GSTIN"].ToString(), "\\L", drs["inum"].ToString(), "\\L", drs["idt"].ToString(), "\\L", drs["desc"].ToString(),
                                     "\\L", drs["UQC"].ToString(), "\\L", drs["qty"].ToString(), "\\R", drs["val"].ToString(), "\\R", drs["ct"].ToString(), "\\R", drs["st"].ToString(), "", "\\L", drs["int"].ToString(), "\\L", drs["cess"].ToString());
                    }
                }
                // For claims c and d the semi-finished label goes here, between the 8a and 8b
                // records. Example: one 8a and two 8b records print serial 1, the label, then 2
                // and 3.
                if (claimMade == "c" || claimMade == "d")
                    rtfFunc.PrintInTable(ref objRtf, "\\C", "", "", "", "", "Inputs contained in semi-finished or finished goods held in stock", "", "", "", "", "", "", "", "");
                if (ContainSemiFinishedStockHeldTable1.Rows.Count > 0)
                {
                    foreach (DataRow drs in ContainSemiFinishedStockHeldTable1.Rows)
                    {
                        istmReset = istmReset + 1;
                        rtfFunc.PrintInTable(ref objRtf, "\\L", istmReset.ToString(), "\\L", drs["GSTIN"].ToString(), "\\L", drs["inum"].ToString(), "\\L", drs["idt"].ToString(), "\\L", drs["desc"].ToString(),
                                     "\\L", drs["UQC"].ToString(), "\\L", drs["qty"].ToString(), "\\R", drs["val"].ToString(), "\\R", drs["ct"].ToString(), "\\R", drs["st"].ToString(), "", "\\L", drs["int"].ToString(), "\\L", drs["cess"].ToString());
                    }
                }
                // Capital goods records (8c, claims c and d only) get no label of their own. They
                // follow straight after the semi-finished rows, and numbering continues.
                if (CapitalGoodsTable.Rows.Count > 0)
                {
                    foreach (DataRow drs in CapitalGoodsTable.Rows)
                    {
                        istmReset = istmReset + 1;
                        rtfFunc.PrintInTable(ref objRtf, "\\L", istmReset.ToString(), "\\L", drs["GSTIN"].ToString(), "\\L", drs["inum"].ToString(), "\\L", drs["idt"].ToString(), "\\L", drs["desc"].ToString(),
                                     "\\L", drs["UQC"].ToString(), "\\L", drs["qty"].ToString(), "\\R", drs["val"].ToString(), "\\R", drs["ct"].ToString(), "\\R", drs["st"].ToString(), "", "\\L", drs["int"].ToString(), "\\L", drs["cess"].ToString());
                    }
                }

                // One EndTable closes the body table, and three empty paragraphs separate it from
                // the verification block.
                objRtf.EndTable();

                objRtf.NewParaGraph();
                objRtf.NewParaGraph();
                objRtf.NewParaGraph();
            }
            // printVerification runs for every claimMade value, including values that printed
            // nothing above.
            printVerification(codeno, "Y");
        }


        public DataTable PopulateBranchList(string codeno)
        {
            // Returns one row per live address of type 8 for the client codeno, holding its
            // AddressId and a lettered full address. When no such address exists, an empty table
            // named "Branches" is returned.
            DataTable dtBranch = new DataTable("Branches");
            dtBranch.Columns.AddRange(new DataColumn[] {new DataColumn("AddressId",typeof(int)),
                     															new DataColumn("FullAddress",typeof(string))});
            // First the client's address types with their ids are read. Each type-8 entry is then
            // fetched in full by its addressid.
            Coffice objCklist = new Coffice();
            DataTable dtbBranches = objCklist.GetClientAddTypeWithID(codeno);

            int branchCnt = 0;
            foreach (DataRow drBr in dtbBranches.Rows)
            {
                // The ?. and ?? guard only a null reference. A DBNull or empty addresstyp still
                // yields "", and int.Parse then throws FormatException, stopping the whole list.
                // The same applies to addressid on the next line.
                if (int.Parse(drBr["addresstyp"]?.ToString() ?? "") == 8)
                {
                    DataRow drClAddress = objCklist.GetClientDetailAddressDro("Address", codeno,
                                                                    int.Parse(drBr["addressid"]?.ToString() ?? ""), 8);
                    // A null detail row skips the address without using up a letter.
                    if (drClAddress != null)
                    {
                        // An address counts as deleted when isdeleted parses as true, or when
                        // changedt holds any text. bool.TryParse accepts "True" or "true"; any
                        // other text leaves deleted false. A DBNull changedt reads as "" and does
                        // not count as deleted.
                        bool deleted = false;
                        string iChangeDateAdd = drClAddress["changedt"]?.ToString();
                        if (iChangeDateAdd == null) iChangeDateAdd = "";
                        bool.TryParse(drClAddress["isdeleted"]?.ToString() ?? "", out deleted);
                        if (iChangeDateAdd != "") deleted = true;
                        if (!deleted)
                        {
                            // branchCnt counts only the addresses kept, so letters run without
                            // gaps: the third kept address gets "(c)". Past 26 no letter matches,
                            // brno stays empty, and FullAddress then starts with a single space.
                            branchCnt++;
                            string brno = "";
                            if (branchCnt == 1) brno = "(a)";
                            if (branchCnt == 2) brno = "(b)";
                            if (branchCnt == 3) brno = "(c)";
                            if (branchCnt == 4) brno = "(d)";
                            if (branchCnt == 5) brno = "(e)";
                            if (branchCnt == 6) brno = "(f)";
                            if (branchCnt == 7) brno = "(g)";
                            if (branchCnt == 8) brno = "(h)";
                            if (branchCnt == 9) brno = "(i)";
                            if (branchCnt == 10) brno = "(j)";
                            if (branchCnt == 11) brno = "(k)";
                            if (branchCnt == 12) brno = "(l)";
                            if (branchCnt == 13) brno = "(m)";
                            if (branchCnt == 14) brno = "(n)";
                            if (branchCnt == 15) brno = "(o)";
                            if (branchCnt == 16) brno = "(p)";
                            if (branchCnt == 17) brno = "(q)";
                            if (branchCnt == 18) brno = "(r)";
                            if (branchCnt == 19) brno = "(s)";
                            if (branchCnt == 20) brno = "(t)";
                            if (branchCnt == 21) brno = "(u)";
                            if (branchCnt == 22) brno = "(v)";
                            if (branchCnt == 23) brno = "(w)";
                            if (branchCnt == 24) brno = "(x)";
                            if (branchCnt == 25) brno = "(y)";
                            if (branchCnt == 26) brno = "(z)";
                            DataRow dr = dtBranch.NewRow();
                            // AddressId is taken from the detail row, not from the type list.
                            dr["AddressId"] = drClAddress["AddressId"];
                            dr["FullAddress"] = brno + " " + getaddrstring_bydatarow(drClAddress);
                            dtBranch.Rows.Add(dr);
                        }
                    }
                }
            }
            return dtBranch;
        }

        /// <summary>
        /// Joins the non-empty address and contact fields of dr with commas, in a fixed order from
        /// flat number to mobile number. A null dr gives every part "", returns an empty string and
        /// sets _state to "".
        /// </summary>
        public string getaddrstring_bydatarow(DataRow dr)
        {
            string addr = "";
            string flat = dr != null ? dr["flatno"].ToString().Trim() : "";
            string hno = dr != null ? dr["hno"].ToString().Trim() : "";
            string bno = dr != null ? dr["bunm"].ToString().Trim() : "";
            string street = dr != null ? dr["street"].ToString().Trim() : "";
            // area joins area, taluka and district with single spaces without checking for empty
            // parts. For a non-null row it is at least two characters long, so it is always
            // appended; when all three are empty it adds "," followed by two spaces.
            string area = dr != null ? dr["area"].ToString().Trim() + " " + dr["taluka"].ToString().Trim() + " " + dr["district"].ToString().Trim() : "";
            string city = dr != null ? dr["city"].ToString().Trim() : "";
            string state = dr != null ? dr["state"].ToString().Trim() : "";
            string pin = dr != null ? dr["pin"].ToString().Trim() : "";
            // _state keeps the state of the most recent row formatted. PopulateBranchList calls
            // this once per kept address, so afterwards _state holds the last kept branch's state.
            _state = state;

            string mailid = dr != null ? dr["mailid1"].ToString().Trim() : "";
            string phone = dr != null ? dr["phone1"].ToString().Trim() : "";
            string mob = dr != null ? dr["mobile"].ToString().Trim() : "";
            // Each step below appends "," plus the part only when both the text so far and the
            // part are non-empty. When the text so far is empty, the part becomes the text, so
            // empty leading fields leave no leading comma. Example: flat "", hno "12", bunm "" and
            // street "Main Road" give "12,Main Road" before area is added.
            addr = flat;

            if (addr.Length > 0)
            {
                if (hno.Length > 0)
                {
                    addr = addr + "," + hno;
                }
            }
            else addr = hno;

            if (addr.Length > 0)
            {
                if (bno.Length > 0)
                {
                    addr = addr + "," + bno;
                }
            }
            else addr = bno;

            if (addr.Length > 0)
            {
                if (street.Length > 0)
                {
                    addr = addr + "," + street;
                }
            }
            else addr = street;

            if (addr.Length > 0)
            {
                if (area.Length > 0)
                {
                    addr = addr + "," + area;
                }
            }
            else addr = area;

            if (addr.Length > 0)
            {
                if (city.Length > 0)
                {
                    addr = addr + "," + city;
                }
            }
            else addr = city;

            if (addr.Length > 0)
            {
                if (state.Length > 0)
                {
                    addr = addr + "," + state;
                }
            }
            else addr = state;

            if (addr.Length > 0)
            {
                if (pin.Length > 0)
                {
                    addr = addr + "," + pin;
                }
            }
            else addr = pin;

            // Mail id, phone and mobile join the same comma list after the pin, so the returned
            // text mixes the postal address with contact details.
            if (addr.Length > 0)
            {
                if (mailid.Length > 0)
                {
                    addr = addr + "," + mailid;
                }
            }
            else addr = mailid;

            if (addr.Length > 0)
            {
                if (phone.Length > 0)
                {
                    addr = addr + "," + phone;
                }
            }
            else addr = phone;

            if (addr.Length > 0)
            {
                if (mob.Length > 0)
                {
                    addr = addr + "," + mob;
                }
            }
            else addr = mob;

            // The result has no trailing comma, because a part is only appended with its comma
            // when the part itself is non-empty.
            return addr;
        }
    }
}
