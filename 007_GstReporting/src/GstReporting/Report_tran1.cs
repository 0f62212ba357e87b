/*
 * Produces the opening part of the Form GST TRAN-1 statement as RTF and returns the text without
 * sending it to the browser. CreateReport binds the inherited document to tran1.rtf under the
 * WordReports folder and writes the centred title lines. It then adds a three-column table with
 * numbered rows for GSTIN, legal name and trade name, whose last value is an empty string, and
 * finally reads the text through GetRtfString. Start and end markers go to RepLog.txt through
 * WriteLog.
 */
using System.Web;
using System.Data;
using System.Data.SqlClient;
using EvraNia;

namespace GstReporting
{
    public class Report_tran1 : Report_CommonFunction
    {        
        bool bFalse = false;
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
        short CellTopMargin;
        short CellBottomMargin;
        bool inncol;
        byte TopBotBothBorder;
        bool FontRotateOnMergeRow;
        /// <summary>
        /// FontSizeDOS and FontSizeRTF are passed together on every size change; only the RTF
        /// string is changed between calls.
        /// </summary>
        byte FontSizeDOS = 12;
        string FontSizeRTF = "8";
        bool bTrue = true;  

        string LeftMargin = "0.5";
        string RightMargin = "0.25";
        string TopMargin = "0.5";
        string BotMargin = "0.25";

        bool FirstPage = true;
        short samefontforwhole = 12;
        short[] ColWidth = new short[0];
        short[] LeftlineRemove = new short[0];
        short[] RightLIneRemove = new short[0];
        short[] TopLineDisplay = new short[0];
        short[] Mergecol1 = new short[0];
        short[] Mergecol2 = new short[0];
        short ColumnHeight = 400;
        string TableAlignment = "C";
        string ColDataAlignment = "T";
        bool KeepRowtogether = true;
        string MergeValue = "";
        string CellAlignment = "";
        string strShowShadow = "";
        DataTable dtforms = new DataTable();
        int TableTotalWidth = 10000;

        public Report_tran1()
        {
        }

        public string CreateReport(string ClientId, DataSet ds)
        {
            // MapPath with a relative name resolves against the current request's folder, so the
            // log location depends on which page calls this.
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "Start print");
            
            DataTable FilingInfo = ds.Tables[0];
            dtforms = ds.Tables["form"];

            Coffice cof = new Coffice();
            
            this.CreateRtfFlie("~/BrineVik/WordReports/tran1.rtf");
            pageorientation = 1;
            objRtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            FontSizeRTF = "14";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
           
            objRtf.Alignment("C");
            objRtf.FontBold(ref bTrue);
            this.TypeText("Form GST TRAN-1");
            objRtf.NewParaGraph();
            objRtf.FontBold(ref bFalse);
            FontSizeRTF = "10";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            this.TypeText("[see rule 117(1),118,119 & 120]");
            objRtf.NewParaGraph();
            objRtf.NewParaGraph();
            objRtf.FontBold(ref bTrue);
            this.TypeText("Transitional ITC/Stock Statement");
            objRtf.NewParaGraph();
            objRtf.FontBold(ref bFalse);
            bool bTable = false;

            // DArrwid turns the widths into running totals 500, 3500 and 15800 before DefineArray
            // stores them in ColWidth.
            rtfFunc.DefineArray(ref ColWidth, DArrwid(new object[] { 500,3000,12300 }));
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // bTable makes sure the table is ended only once.
            bTable = true;
            FontSizeRTF = "10";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "1.", "\\L", "GSTIN", "\\L", "\\B", "");
            rtfFunc.PrintInTable(ref objRtf, "\\L", "2.", "\\L", "Legal name of the registered person-", "\\L", "\\B", "");
            rtfFunc.PrintInTable(ref objRtf, "\\L", "3.", "\\L", "Trade name, if any", "\\L", "\\B", "");
            if (bTable)
            {
                objRtf.EndTable();
                bTable = false;
            }

            // GetRtfString closes the document here and caches the text, so a later OpenRtf(Page)
            // call on this instance shows the same text.
            string result = GetRtfString();
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "End");
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "*******************");
        
            return result;
        }
    }
}
