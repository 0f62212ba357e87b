using System;
using System.Data;
using ImportExportLibrary;
using GSTRJson;

namespace GstReporting
{
    public partial class ClsGSTR3
    {
        void PrintPoint12(RTFDoc.RTF mrtf, DataTable tbl)
        {
            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            LeftBorder = BottomBorder = RightBorder = TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, 500, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "12.", "\\B", "\\L", "\\B", "Refunds claimed from cash ledger");
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\R", "(figures in Rs)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 600, 1200, 1800, 2400, 3000, 6250, 9500, 12750, 16000);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN of taxpayer", "Name of taxpayer", "Return period", "Bank account details", "Debit No.", "IGST", "CGST", "SGST", "CESS");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            TopBorder = BottomBorder = false;
            rtfFunc.DefineArray(ref TopLineDisplay, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25);
            rtfFunc.DefineArray(ref colwidth, 600, 1200, 1800, 2400, 3000, 3650, 4300, 4950, 5600, 6250, 6900, 7550, 8200, 8850, 9500, 10150, 10800, 11450, 12100, 12750, 13400, 14050, 14700, 15350, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "Tax", "Interest", "Fee", "Penalty", "Other", "Tax", "Interest", "Fee", "Penalty", "Other", "Tax", "Interest", "Fee", "Penalty", "Other", "Tax", "Interest", "Fee", "Penalty", "Other");

            //Data
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)";
            z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)";
            z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)";
            z16 = "(16)"; z17 = "(17)"; z18 = "(18)"; z19 = "(19)"; z20 = "(20)";
            z21 = "(21)"; z22 = "(22)"; z23 = "(23)"; z24 = "(24)"; z25 = "(25)";

            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10,
                z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21,
                z22, z23, z24, z25);
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = z22 = z23 = z24 = z25 = "";

            //Get GSTIN of Refund IGST
            dt = null;
            dtSoft_data.DefaultView.RowFilter = "(detail_type='refclm.cessrefclm' or detail_type='refclm.cgstrefclm' or detail_type='refclm.i_rfclm' or detail_type='refclm.sgstrefclm')";
            dt = dtSoft_data.DefaultView.ToTable(true, "gstin", "ret_period", "bankacc", "debitno", "gstin_nm");
            if(dt != null && dt.Rows.Count > 0)
            {
                for(int intLoop = 0;intLoop<dt.Rows.Count;intLoop++)
                {
                    z1 = dt.Rows[intLoop]["gstin"].ToString(); //GSTIN
                    z2 = dt.Rows[intLoop]["gstin_nm"].ToString(); //Name
                    z3 = dt.Rows[intLoop]["ret_period"].ToString(); //Return Period
                    z4 = dt.Rows[intLoop]["bankacc"].ToString(); //Bank Acc
                    z5 = dt.Rows[intLoop]["debitno"].ToString(); //DeditNo
                    z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = z22 = z23 = z24 = z25 = "";

                    string rowKeyFilter = " and gstin='" + EscapeRowFilterValue(dt.Rows[intLoop]["gstin"].ToString()) + "' and isnull(gstin_nm, '')='" + EscapeRowFilterValue(dt.Rows[intLoop]["gstin_nm"].ToString()) + "' and isnull(ret_period, '')='" + EscapeRowFilterValue(dt.Rows[intLoop]["ret_period"].ToString()) + "' and isnull(bankacc, '')='" + EscapeRowFilterValue(dt.Rows[intLoop]["bankacc"].ToString()) + "' and isnull(debitno, '')='" + EscapeRowFilterValue(dt.Rows[intLoop]["debitno"].ToString()) + "'";

                    //IGST
                    dtSoft_data.DefaultView.RowFilter = "detail_type='refclm.i_rfclm'" + rowKeyFilter;
                    DataTable dtIGST = dtSoft_data.DefaultView.ToTable();
                    if (dtIGST.Rows.Count > 0)
                    {
                        z6 = dtIGST.Rows[0]["tax"].ToString();
                        z7 = dtIGST.Rows[0]["int"].ToString();
                        z8 = dtIGST.Rows[0]["fee"].ToString();
                        z9 = dtIGST.Rows[0]["pen"].ToString();
                        z10 = dtIGST.Rows[0]["oth"].ToString();
                    }
                    dtIGST = null;

                    //CGST
                    dtSoft_data.DefaultView.RowFilter = "detail_type='refclm.cgstrefclm'" + rowKeyFilter;
                    DataTable dtCGST = dtSoft_data.DefaultView.ToTable();
                    if (dtCGST.Rows.Count > 0)
                    {
                        z11 = dtCGST.Rows[0]["tax"].ToString();
                        z12 = dtCGST.Rows[0]["int"].ToString();
                        z13 = dtCGST.Rows[0]["fee"].ToString();
                        z14 = dtCGST.Rows[0]["pen"].ToString();
                        z15 = dtCGST.Rows[0]["oth"].ToString();
                    }
                    dtCGST = null;

                    //SGST
                    dtSoft_data.DefaultView.RowFilter = "detail_type='refclm.sgstrefclm'" + rowKeyFilter;
                    DataTable dtSGST = dtSoft_data.DefaultView.ToTable();
                    if (dtSGST.Rows.Count > 0)
                    {
                        z16 = dtSGST.Rows[0]["tax"].ToString();
                        z17 = dtSGST.Rows[0]["int"].ToString();
                        z18 = dtSGST.Rows[0]["fee"].ToString();
                        z19 = dtSGST.Rows[0]["pen"].ToString();
                        z20 = dtSGST.Rows[0]["oth"].ToString();
                    }
                    dtSGST = null;

                    //CESS
                    dtSoft_data.DefaultView.RowFilter = "detail_type='refclm.cessrefclm'" + rowKeyFilter;
                    DataTable dtCess = dtSoft_data.DefaultView.ToTable();
                    if (dtCess.Rows.Count > 0)
                    {
                        z21 = dtCess.Rows[0]["tax"].ToString();
                        z22 = dtCess.Rows[0]["int"].ToString();
                        z23 = dtCess.Rows[0]["fee"].ToString();
                        z24 = dtCess.Rows[0]["pen"].ToString();
                        z25 = dtCess.Rows[0]["oth"].ToString();
                    }

                    rtfFunc.PrintInTable(ref mrtf, "\\C", z1, "\\L", z2, "\\R", z3, z4, z5, z6, z7, z8, z9, z10,
                        z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21,
                        z22, z23, z24, z25);
                }
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10,
                    z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21,
                    z22, z23, z24, z25);
            }

            mrtf.EndTable();
            mrtf.NewParaGraph();
        }

        static string EscapeRowFilterValue(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    
        void PrintDeclaration(RTFDoc.RTF mrtf, DataTable tbl)
        {
            string z1 = "______________________";
            if (dtPmDtl.Rows[0]["Name"].ToString() != "")
            {
                z1 = dtPmDtl.Rows[0]["Name"].ToString();
            }

            string z2 = "";
            string z3 = "";
            string z4 = "";

            fontsize = "10";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            mrtf.Alignment("L");
            TypeText = "I " + z1 + " hereby declare that the information given in this statement is true, correct and complete in every respect. I further declare that I have the legal authority to submit this statement.";
            mrtf.TypeText(ref TypeText);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            fontbold = false;
            mrtf.FontBold(ref fontbold);
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 1000, 9000, 10500, 15000);
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3, 4);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3, 4);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\L", "Place :", "\\L", "\\B", z3, "", "\\L", "\\B", z4);

            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\L", "", "", "\\C", "");

            rtfFunc.PrintInTable(ref mrtf, "\\L", "Date :", "\\B", z2, "\\R", "", "\\C", "(Signature of Authorized Person)");
            mrtf.EndTable();
            mrtf.NewParaGraph();

        }

    }
}
