using System;
using RTFDoc;

namespace GstReporting
{
    public class ClsRecipientInvoiceDetailsRpt
    {
        string ClintID = "";
        Int32 AssYear = 0;
        Int32 Period = 0;

        RTF mrtf;
        bool fontbold;
        byte fb;
        bool italic;
        bool uLine;
        bool line;
        short pageorientation;
        bool col136printer;
        byte shirnk;
        bool TopBorder;
        bool BottomBorder;
        bool LeftBorder;
        bool RightBorder;
        short MergeRowNo;
        short CellLeftMargin;
        short CellRightMargin;
        short CellBottomMargin;
        bool inncol;
        byte TopBotBothBorder;
        bool FontRotateOnMergeRow;

        string TypeText;
        string TypeTableText;
        string[] Arr;
        bool FontUnderline;

        short[] colwidth = new short[0];
        short[] LeftLineRemove = new short[0];
        short[] RightLineRemove = new short[0];
        short[] TopLineDisplay = new short[0];
        short[] BottomLineDisplay = new short[0];
        short[] MergeCols1 = new short[0];
        short[] MergeCols2 = new short[0];
        short[] RemoveTopBorder = new short[0];
        string fontsize = "";
        string LeftMargin = ".5";
        string RightMargin = ".5";
        string TopMargin = ".5";
        string BotMargin = ".5";
        bool FirstPage = true;
        short samefontforwhole = 16;
        string FontSize = "12";
        bool FontBold = true;
        short ColumnHeight = 150;
        string TableAlignment = "L";
        string ColDataAlignment = "C";
        short CellTopMargin = 5;
        bool KeepRowtogether = true; string MergeValue = "";
        string CellAlignment = "";
        string strShowShadow = "";
        byte DosFont = 13;

        string z0 = "";  string z1 = "";  string z2 = "";  string z3 = "";  string z4 = "";
        string z5 = "";  string z6 = "";  string z7 = "";  string z8 = "";  string z9 = "";
        string z10 = ""; string z11 = ""; string z12 = ""; string z13 = ""; string z14 = "";
        string z15 = ""; string z16 = ""; string z17 = ""; string z18 = ""; string z19 = "";
        string z20 = ""; string z21 = ""; string z22 = ""; string z23 = ""; string z24 = "";
        string z25 = "";

        RTFFunctions rtfFunc = new RTFFunctions();

        public ClsRecipientInvoiceDetailsRpt()
        {
        }

        public void PrintRTF(RTF mrtf)
        {
            string outfilename = "";
            outfilename = "RecipientInvoiceDetails.rtf";
            pageorientation = 1;
            mrtf.Add(ref outfilename);
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin,
                ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            mrtf.NewParaGraph();

            printSingleLine(mrtf, "C", "16", true, "Detail report of every recipient about every invoice");
            printSalesRegister(mrtf);

        }

        void printSingleLine(RTF mrtf, string sAlignment, string sFontSize, bool bfontBold, string sText)
        {
            mrtf.NewParaGraph();
            mrtf.Alignment(sAlignment);
            fontsize = sFontSize;
            fontbold = bfontBold;
            mrtf.FontSize(ref fontsize, ref fb);
            TypeText = sText;
            mrtf.TypeText(ref TypeText);

        }

        void printSalesRegister(RTF mrtf)
        {
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 1500, 2500, 3500, 4500, 5500, 7000, 8500, 10000, 11500, 12400, 13300, 14200, 15100, 16000);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "Sr. No.", "Invoice No.", "Invoice Date", "Recipient Name", "Invoice Amount", "Invoice Amended by (Self / Counter Party)", "IGST", "CGST", "SGST", "CESS", "Period in which send in the GSTR-1", "Present Status of Action (Accepted/ Rejected/ Pending /Modified)", "Debit/ Credit note issued against the invoice", "Status of Debit/ Credit note of action of the recipient", "Period when accepted by the recipient");
            mrtf.EndTable();



            LeftBorder = RightBorder = BottomBorder = true;
            TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 500, 1500, 2500, 3500, 4500, 5500, 6000, 7000, 7500, 8500, 9000, 10000, 10500, 11500, 12400, 13300, 14200, 15100, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 7, 8, 9, 10, 11, 12, 13, 14);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax", "Rate", "Tax", "", "", "", "", "");
            mrtf.EndTable();


            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = "(1)"; z2 = "(2)"; z3 = "(3)"; z4 = "(4)"; z5 = "(5)";
            z6 = "(6)"; z7 = "(7)"; z8 = "(8)"; z9 = "(9)"; z10 = "(10)";
            z11 = "(11)"; z12 = "(12)"; z13 = "(13)"; z14 = "(14)"; z15 = "(15)";
            z16 = "(16)"; z17 = "(17)"; z18 = "(18)"; z19 = "(19)"; z20 = "(20)";
            z21 = "(21)";

            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10,
                z11, z12, z13, z14, z15, z16, z17, z18, z19);
            mrtf.EndTable();

            fontsize = "12";
            mrtf.FontSize(ref fontsize, ref fb);
            rtfFunc.DefineArray(ref colwidth, 1100, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref LeftLineRemove, 2);
            rtfFunc.DefineArray(ref RightLineRemove, 1);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "\\B", "Dealer Id:", "abc (GSTIN: 124578)");
            mrtf.EndTable();


            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            rtfFunc.DefineArray(ref colwidth, 500, 1500, 2500, 3500, 4500, 5500, 6000, 7000, 7500, 8500, 9000, 10000, 10500, 11500, 12400, 13300, 14200, 15100, 16000);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = "";

            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10,
                    z11, z12, z13, z14, z15, z16, z17, z18, z19);
            mrtf.EndTable();
            mrtf.NewParaGraph();

        }
    }
}
