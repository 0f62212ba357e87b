/*
 * Builds GST form reports (GSTR-10, DRC-03 and Annexure-B) as RTF documents and returns each one
 * as a string. Each public method logs a start line, calls CreateRtfFlie with a template path,
 * sets page orientation and margins, writes centred headings, and then lays out tables with
 * objRtf.AddTable and rtfFunc.PrintInTable before reading the result with GetRtfString. Values
 * come from DataSet tables in which each row is picked by its "id" (and, in the payment grid, by
 * "rowindex") and supplies its text through the ElementData column. The table-layout fields are
 * shared instance state passed by ref to every AddTable call, so a setting stays in force for
 * later tables until code assigns it again. The order is always: create the file, page settings,
 * content, EndTable, then GetRtfString.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia;
using System.Data.SqlClient;
using NativeExcel;
using ICSharpCode.SharpZipLib.Zip;
using Excel;
using Newtonsoft.Json;
using RTFDoc;

namespace GstReporting
{
    public partial class Report_AllForms : Report_CommonFunction
    {
        /// <summary>
        /// Page and font settings are fields because PageSettings, FontSize and FontBold take them
        /// by ref, which needs assignable variables rather than literals. FontSizeRTF is reassigned
        /// before each FontSize call, and its last value stays on the instance.
        /// </summary>
        byte FontSizeDOS = 12;
        string FontSizeRTF = "8";
        /// <summary>
        /// bTrue and bFalse exist only so FontBold can receive a ref argument; a literal true or
        /// false cannot be passed by ref.
        /// </summary>
        bool bTrue = true;
        bool bFalse = false;
        string LeftMargin = "0.5";
        string RightMargin = "0.25";
        string TopMargin = "0.5";
        string BotMargin = "0.25";
        bool FirstPage = true;
        /// <summary>
        /// Each report method shown assigns 1 here before PageSettings reads it.
        /// </summary>
        short pageorientation = 0;
        bool col136printer = false;
        short samefontforwhole = 12;
        byte shirnk = 0;
        // For Tables 
        short[] ColWidth = new short[0];
        /// <summary>
        /// Like ColWidth, these lists and flags go by ref into every AddTable call. A removed-line
        /// list, border flag or merge setting therefore carries into the next table unless it is
        /// reassigned, as the resets in the DRC-03 method show.
        /// </summary>
        short[] LeftlineRemove = new short[0];
        short[] RightLIneRemove = new short[0];
        short[] TopLineDisplay = new short[0];
        bool TopBorder = false;
        bool BottomBorder = false;
        bool LeftBorder = false;
        bool RightBorder = false;
        /// <summary>
        /// DRC-03 sets both merge lists to columns 1 and 2 with MergeRowNo 1 and then 2 for section
        /// 5, and sets them back to 0 with MergeRowNo 0 afterwards.
        /// </summary>
        short[] Mergecol1 = new short[0];
        short[] Mergecol2 = new short[0];
        short MergeRowNo = 0;
        short ColumnHeight = 400;
        short CellLeftMargin = 0;
        short CellRightMargin = 0;
        short CellTopMargin = 0;
        short CellBottomMargin = 0;
        bool KeepRowtogether = true;
        string TableAlignment = "L";
        string ColDataAlignment = "T";
        string MergeValue = "";
        bool inncol = false;
        byte TopBotBothBorder = 0;
        string CellAlignment = "";
        bool FontRotateOnMergeRow = false;
        string strShowShadow = "";
        public int iSrNo = 0;
        bool b_BtnMisc = false;
        DataTable dtdirector = new DataTable();
        DataTable dtforms = new DataTable();
        int ParentRowDataID = 0, ParentRowLineNo = 0;
        bool IsParentRowApply = false;
        int Year = 0;
        DataTable dtIds = new DataTable();
        /// <summary>
        /// DRC-03 and Annexure-B set this to 15800, and every column list in DRC-03 adds up to that
        /// total, e.g. 500 + 3500 + 11800 = 15800. The assigned value stays on the instance after
        /// the call returns.
        /// </summary>
        int TableTotalWidth = 10000;
        string _state = "";

        // for GSTR-10
        public string CreateReportGSTR10(string ClientId, DataSet ds, string GSTIN_main)
        {
            // MapPath resolves RepLog.txt against the current request through HttpContext.Current,
            // so this method must run inside a web request.
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "Start print");
            EvraNia.Coffice objcoffc = new EvraNia.Coffice();
            // The RTF file is created from this template path before any other objRtf call in the
            // method.
            CreateRtfFlie("~/BrineVik/WordReports/GSTR10.rtf");

            // Orientation 1 is set before PageSettings reads the ref fields; the margins keep
            // their field values of 0.5, 0.25, 0.5 and 0.25.
            pageorientation = 1;
            objRtf.PageSettings(ref pageorientation, ref LeftMargin,
                          ref RightMargin, ref TopMargin,
                          ref BotMargin, ref FirstPage,
                          ref col136printer, ref samefontforwhole,
                          ref shirnk);

            // The title is set at size 14, centred and bold; the size goes through the field
            // because FontSize takes it by ref.
            FontSizeRTF = "14";
            objRtf.FontSize(ref FontSizeRTF,
                          ref FontSizeDOS);
            objRtf.Alignment("C");
            objRtf.FontBold(ref bTrue);

            TypeText("FORM GSTR-10");
            objRtf.NewParaGraph();

            // The subheading drops to size 10 and turns bold off; no new Alignment call is made
            // for it.
            FontSizeRTF = "10";
            objRtf.FontSize(ref FontSizeRTF,
                          ref FontSizeDOS);
            objRtf.FontBold(ref bFalse);

            TypeText("[See rule 81]");
            objRtf.FontBold(ref bFalse);
            objRtf.NewParaGraph();

            // Two NewParaGraph calls in a row put an empty paragraph before the bold "Final
            // Return" line.
            objRtf.NewParaGraph();
            objRtf.FontBold(ref bTrue);
            TypeText("Final Return");
            objRtf.NewParaGraph();

            objRtf.FontBold(ref bFalse);

            // SetData_GSTR10 writes the form body from the DataSet and the main GSTIN; EndTable is
            // called right after it, before the text is read.
            SetData_GSTR10(ds, GSTIN_main);

            objRtf.EndTable();

            // The document text is read only after the last EndTable call.
            string msgout = GetRtfString();
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "End");
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "*******************");
            return msgout;
        }

        /// <summary>
        /// Splits ENum on '~' into entries shaped code^id and returns the trimmed code of the first
        /// entry whose trimmed id equals stateid. For example, ENum "A^1~B^2" with stateid "2"
        /// gives "B". When no entry matches, the result stays an empty string.
        /// </summary>
        private string getPOS(string ENum, string stateid)
        {
            string stateCodeGet = "";
            foreach (string statecode in ENum.Split('~'))
            {
                string[] codeAndId = statecode.Split('^');
                // Only the entry side is trimmed. stateid is compared exactly as passed, with
                // case-sensitive string equality, so " 2" would not match "2".
                if (codeAndId[1].Trim() == stateid)
                { stateCodeGet = codeAndId[0].Trim(); break; }
            }
            return stateCodeGet;
        }

        // For DRC 03
        public string CreateDRC_3Report(string ClientId, DataSet ds, DataSet DsGrd)
        {
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "Start print");
            // The first table holds the header fields, one row per id, with the text in
            // ElementData. The "form" table is stored in the dtforms field.
            DataTable dtmain = ds.Tables[0];
            dtforms = ds.Tables["form"];
            EvraNia.Coffice objcoffc = new EvraNia.Coffice();
            CreateRtfFlie("~/BrineVik/WordReports/DRC_3.rtf");

            // Orientation 1 and a total width of 15800 are set before PageSettings, and every
            // column list below adds up to 15800.
            pageorientation = 1;
            TableTotalWidth = 15800;
            objRtf.PageSettings(ref pageorientation, ref LeftMargin,
                          ref RightMargin, ref TopMargin,
                          ref BotMargin, ref FirstPage,
                          ref col136printer, ref samefontforwhole,
                          ref shirnk);

            FontSizeRTF = "10";
            objRtf.FontSize(ref FontSizeRTF,
                          ref FontSizeDOS);
            objRtf.Alignment("C");
            objRtf.FontBold(ref bTrue);
            objRtf.Alignment("C");
            TypeText("FORM GST DRC- 03");
            objRtf.NewParaGraph();
            objRtf.FontBold(ref bFalse);

            TypeText("[See rules 142(2) & 142 (3)]");
            objRtf.NewParaGraph();

            objRtf.FontBold(ref bTrue);
            TypeText("Intimation of payment made voluntarily or made against the show cause notice (SCN) or statement [or intimation of tax ascertained through FORM GST DRC-01A");
            objRtf.NewParaGraph();
            objRtf.NewParaGraph();

            objRtf.FontBold(ref bFalse);

            // Items 1 to 4 sit in a three-column table (500/3500/11800) with all four borders on:
            // serial number, label, value.
            BottomBorder = LeftBorder = RightBorder = TopBorder = true;
            rtfFunc.DefineArray(ref ColWidth, DArrwid(500, 3500, 11800));
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder,
               ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
               ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Table text is set to size 9, and that size stays in force for the rest of the
            // document.
            FontSizeRTF = "9";
            objRtf.FontSize(ref FontSizeRTF,
                          ref FontSizeDOS);
            string Data = "";
            // Each field is looked up with Select("id=N") and takes the ElementData of the first
            // match. A missing row leaves Data empty, so no row with id 2 prints an empty Name
            // cell.
            DataRow[] dr = dtmain.Select("id=1", "");
            if (dr.Length != 0) { Data = dr[0]["ElementData"].ToString(); }
            rtfFunc.PrintInTable(ref objRtf, "\\C", "1.", "\\L", "GSTIN", "\\B", "\\L", Data);
            dr = dtmain.Select("id=2", "");
            Data = ""; if (dr.Length != 0) { Data = dr[0]["ElementData"].ToString(); }
            rtfFunc.PrintInTable(ref objRtf, "\\C", "2.", "\\L", "Name", "\\B", "\\L", Data);

            // The cause of payment (id 5) is kept in ddcheck because it decides which values
            // section 5 shows below.
            string ddcheck = "";
            dr = dtmain.Select("id=5", "");
            if (dr.Length != 0) { Data = dr[0]["ElementData"].ToString(); ddcheck = Data; }
            rtfFunc.PrintInTable(ref objRtf, "\\C", "3.", "\\L", "Cause of payment", "\\B", "\\L", Data);
            // The 3A value is a fixed list of seven prompts, each ending in a newline. It is not
            // read from the data.
            Data = "(i) Shipping Bill/ Bill of Export No. & Date:" + Environment.NewLine;
            Data += "(ii) Amount of IGST paid on export of goods:" + Environment.NewLine;
            Data += "(iii) Notification No. used for procuring inputs at concessional rate or exemption:" + Environment.NewLine;
            Data += "(iv) Date of notification:" + Environment.NewLine;
            Data += "(v) Amount of refund received:" + Environment.NewLine;
            Data += "(vi) Amount of erroneous refund to be deposited:" + Environment.NewLine;
            Data += "(vii) Date of credit of refund in Bank Account:" + Environment.NewLine;
            rtfFunc.PrintInTable(ref objRtf, "\\C", "3A", "\\L", "Shipping bill details of erroneous IGST refund (to be enabled only if the specified category is chosen in drop down menu)", "\\B", "\\L", Data);
            dr = dtmain.Select("id=6", "");
            Data = ""; if (dr.Length != 0) { Data = dr[0]["ElementData"].ToString(); }
            rtfFunc.PrintInTable(ref objRtf, "\\C", "4.", "\\L", "Section under which voluntary payment is made", "\\B", "\\L", Data);

            objRtf.EndTable();

            // Section 5 values depend on ddcheck compared in upper case. "SCN" (in any case) fills
            // the reference and date from ids 8 and 9, and "OTHERS" fills the reference from id
            // 11. Any other cause leaves all three empty.
            string vcheck8 = "", vcheck9 = "", vcheck11 = "";
            if (ddcheck.ToUpper() == "SCN")
            {
                vcheck8 = ""; dr = dtmain.Select("id=8", "");
                if (dr.Length != 0) { vcheck8 = dr[0]["ElementData"].ToString(); }
                vcheck9 = ""; dr = dtmain.Select("id=9", "");
                if (dr.Length != 0) { vcheck9 = dr[0]["ElementData"].ToString(); }
            }
            if (ddcheck.ToUpper() == "OTHERS")
            {
                vcheck11 = ""; dr = dtmain.Select("id=11", "");
                if (dr.Length != 0) { vcheck11 = dr[0]["ElementData"].ToString(); }
            }
            // The section 5 header row uses four columns (500 + 3500 + 5900 + 5900 = 15800), with
            // columns 1 and 2 as merge columns and MergeRowNo 1.
            MergeRowNo = 1;
            rtfFunc.DefineArray(ref Mergecol1, 1, 2);
            rtfFunc.DefineArray(ref Mergecol2, 1, 2);
            rtfFunc.DefineArray(ref ColWidth, DArrwid(500, 3500, 5900, 5900));
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder,
               ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
               ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref objRtf, "\\C", "5.", "\\L", "Details of show cause notice, if payment is made within 30 days of its issue, scrutiny," +
                " intimation of tax ascertained through Form GST DRC01A, audit, inspection or investigation." + Environment.NewLine + "GST RFD - 01, others(specify)"
                , "\\L", "Reference No./ARN", "\\L", "Date of issue/filing");
            objRtf.EndTable();

            // The same widths and merge columns are reused with MergeRowNo 2 for two data rows
            // that both repeat the section 5 label. The first row carries the SCN reference and
            // date, and the second carries the OTHERS reference with an empty date.
            MergeRowNo = 2;
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder,
               ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
               ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref objRtf, "\\C", "5.", "\\L", "Details of show cause notice, if payment is made within 30 days of its issue, scrutiny," +
                " intimation of tax ascertained through Form GST DRC01A, audit, inspection or investigation." + Environment.NewLine + "GST RFD - 01, others(specify)"
                , "\\B", "\\L", vcheck8, "\\B", "\\L", vcheck9);
            rtfFunc.PrintInTable(ref objRtf, "\\C", "5.", "\\L", "Details of show cause notice, if payment is made within 30 days of its issue, scrutiny," +
                " intimation of tax ascertained through Form GST DRC01A, audit, inspection or investigation." + Environment.NewLine + "GST RFD - 01, others(specify)"
                , "\\B", "\\L", vcheck11, "\\B", "\\L", "");
            objRtf.EndTable();
            // The merge settings are reset here because they are fields passed by ref; left as
            // they were, they would apply to every later table.
            MergeRowNo = 0;
            rtfFunc.DefineArray(ref Mergecol1, 0);
            rtfFunc.DefineArray(ref Mergecol2, 0);
            rtfFunc.DefineArray(ref ColWidth, DArrwid(500, 3500, 11800));
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder,
               ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
               ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            Data = "";
            dr = dtmain.Select("id=10", "");
            if (dr.Length != 0) { Data = dr[0]["ElementData"].ToString(); }

            rtfFunc.PrintInTable(ref objRtf, "\\C", "6.", "\\L", "Financial Year", "\\B", "\\L", Data);

            // The section 7 heading uses columns of 500, 11300 and 4000. LeftlineRemove is set to
            // 3 and RightLIneRemove to 2, and the amount unit goes in the third column.
            BottomBorder = LeftBorder = RightBorder = TopBorder = true;
            rtfFunc.DefineArray(ref ColWidth, DArrwid(500, 11300, 4000));
            rtfFunc.DefineArray(ref LeftlineRemove, 3);
            rtfFunc.DefineArray(ref RightLIneRemove, 2);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder,
               ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
               ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            Data = "Details of Payment made including interest and penalty, if applicable";

            rtfFunc.PrintInTable(ref objRtf, "\\C", "7.", "\\L", Data, "\\R", "(Amount in Rs.)"+Environment.NewLine);
            objRtf.EndTable();

            // The line-removal lists go back to 0 for the payment grid, whose 13 widths add up to
            // 500 + 2000 + ten times 1200 + 1300 = 15800.
            BottomBorder = LeftBorder = RightBorder = TopBorder = true;
            rtfFunc.DefineArray(ref LeftlineRemove, 0);
            rtfFunc.DefineArray(ref RightLIneRemove, 0);
            rtfFunc.DefineArray(ref ColWidth, DArrwid(500, 2000, 1200, 1200, 1200, 1200, 1200, 1200, 1200, 1200, 1200, 1200, 1300));
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder,
              ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
              ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
              ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            objRtf.FontSize(ref FontSizeRTF,
                          ref FontSizeDOS);
            // A row of 13 labels is followed by a row numbering the columns 1 to 13. Both rows
            // have 13 cells to match the 13 widths.
            rtfFunc.PrintInTable(ref objRtf, "\\L", "Sr. No.", "\\L", "Tax Period", "\\L", "Act", "\\L", "Place of supply" + Environment.NewLine + "Pos"
                , "\\L", "Tax/Cess", "\\L", "Interest", "\\L", "Penalty", "\\L", "fees", "\\L", "Others", "\\L", "Total", "\\L", "Ledger Utilized"
                + Environment.NewLine + "(Cash/Credit)", "\\L", "Debit entry No", "\\L", "Date pf Debit Entry");
            rtfFunc.PrintInTable(ref objRtf, "\\C", "1", "\\C", "2", "\\C", "3", "\\C", "4", "\\C", "5", "\\C", "6", "\\C", "7", "\\C", "8"
                , "\\C", "9", "\\C", "10", "\\C", "11", "\\C", "12", "\\C", "13");
            // The payment grid is the first table of DsGrd. It has one row per cell, keyed by id
            // for the column and by rowindex for the grid row.
            DataTable dtPayments = DsGrd.Tables[0];

            DataRow[] dr1;
            dr1 = dtPayments.Select("id=28", "");
            // The row count is the number of id 28 cells. ctr runs from 0 to that count minus one
            // and is used as rowindex, so a rowindex at or above the count is never read.
            int max = dr1.Length;
            int ctr = 0;
            string str="", tax = "", Act = "", Pos = "", Tax = "", CInterest = "", CPenalty = "", CFees = "", COthers = "", CTotal = "",
                Ledger = "", LedgerDebit = "", LedgerDebitDate = "";
            
            int rowsetid = 0; string period = "";
            for (ctr = 0; ctr < max; ctr++)
            {
                // Each of ids 28 to 31 contributes the text after its first colon, up to any
                // second colon: "x:A" gives "A". Blank text stays blank.
                dr1 = dtPayments.Select("rowindex=" + ctr.ToString() + " and id = 28");
                if (dr1.Length != 0)
                {
                    str = dr1[0]["ElementData"].ToString();
                    if (str.Trim() != "") { str = str.Split(':')[1].ToString(); }
                }
                // The period is built as "From " + part28 + "," + part29 + " To " + part30 + "," +
                // part31; with parts A, B, C and D it reads "From A,B To C,D".
                period = "From " + str;
                str = "";
                dr1 = dtPayments.Select("rowindex=" + ctr.ToString() + " and id = 29");
                if (dr1.Length != 0)
                {
                    str = dr1[0]["ElementData"].ToString();
                    if (str.Trim() != "") { str = str.Split(':')[1].ToString(); }
                }
                period += "," + str;

                str = "";
                dr1 = dtPayments.Select("rowindex=" + ctr.ToString() + " and id = 30");
                if (dr1.Length != 0)
                {
                    str = dr1[0]["ElementData"].ToString();
                    if (str.Trim() != "") { str = str.Split(':')[1].ToString(); }
                }
                period += " To " + str;
                str = "";
                dr1 = dtPayments.Select("rowindex=" + ctr.ToString() + " and id = 31");
                if (dr1.Length != 0)
                {
                    str = dr1[0]["ElementData"].ToString();
                    if (str.Trim() != "") { str = str.Split(':')[1].ToString(); }
                }
                period += "," + str;
            
                tax = period;
                Act = ""; dr1 = dtPayments.Select("rowindex=" + ctr.ToString() + " and id = 32");
                if (dr1.Length != 0) { Act = dr1[0]["ElementData"].ToString(); }
                Pos = ""; dr1 = dtPayments.Select("rowindex=" + ctr.ToString() + " and id = 33");
                // The place-of-supply cell shows the code that getPOS finds for the stored id in
                // that row's ENum list.
                if (dr1.Length != 0) { Pos = getPOS(dr1[0]["ENum"].ToString(),dr1[0]["ElementData"].ToString()); }
                
                // The other cells come from fixed ids: tax 34, interest 35, penalty 36, fees 48,
                // others 37, ledger 38, total 39, debit entry 40 and debit date 41. The printed
                // order puts Total before Ledger, which differs from the id order.
                Tax = ""; dr1 = dtPayments.Select("rowindex=" + ctr.ToString() + " and id = 34");
                if (dr1.Length != 0) { Tax = dr1[0]["ElementData"].ToString(); }
                CInterest = ""; dr1 = dtPayments.Select("rowindex=" + ctr.ToString() + " and id = 35");
                if (dr1.Length != 0) { CInterest = dr1[0]["ElementData"].ToString(); }
                CPenalty = ""; dr1 = dtPayments.Select("rowindex=" + ctr.ToString() + " and id = 36");
                if (dr1.Length != 0) { CPenalty = dr1[0]["ElementData"].ToString(); }
                CFees = ""; dr1 = dtPayments.Select("rowindex=" + ctr.ToString() + " and id = 48");
                if (dr1.Length != 0) { CFees = dr1[0]["ElementData"].ToString(); }
                COthers = ""; dr1 = dtPayments.Select("rowindex=" + ctr.ToString() + " and id = 37");
                if (dr1.Length != 0) { COthers = dr1[0]["ElementData"].ToString(); }
                CTotal = ""; dr1 = dtPayments.Select("rowindex=" + ctr.ToString() + " and id = 39");
                if (dr1.Length != 0) { CTotal = dr1[0]["ElementData"].ToString(); }
                Ledger = ""; dr1 = dtPayments.Select("rowindex=" + ctr.ToString() + " and id = 38");
                if (dr1.Length != 0) { Ledger = dr1[0]["ElementData"].ToString(); }
                LedgerDebit = ""; dr1 = dtPayments.Select("rowindex=" + ctr.ToString() + " and id = 40");
                if (dr1.Length != 0) { LedgerDebit = dr1[0]["ElementData"].ToString(); }
                LedgerDebitDate = ""; dr1 = dtPayments.Select("rowindex=" + ctr.ToString() + " and id = 41");
                if (dr1.Length != 0) { LedgerDebitDate = dr1[0]["ElementData"].ToString(); }

                // tax always begins with "From ", so this test holds for each ctr and every grid
                // row is printed. rowsetid gives the serial numbers 1, 2, 3 in print order.
                if (tax.Trim() != "" || Act.Trim() != "" || Pos.Trim() != "" || Tax.Trim() != "" || CInterest.Trim() != ""
                    || CPenalty.Trim() != "" || CFees.Trim() != "" || COthers.Trim() != "" || CTotal.Trim() != "" || Ledger.Trim() != ""
                     || LedgerDebit.Trim() != "" || LedgerDebitDate.Trim() != "")
                {
                    rowsetid++;
                    str = rowsetid.ToString();
                    // Each value is preceded by "\\B" and then "\\R" or "\\L". Place of supply and
                    // the amounts take "\\R"; the serial number takes "\\C" and the other text
                    // cells take "\\L".
                    rtfFunc.PrintInTable(ref objRtf, "\\B", "\\C", str, "\\B", "\\L", tax, "\\B", "\\L", Act, "\\B", "\\R", Pos, "\\B"
                    , "\\R", Tax, "\\B", "\\R", CInterest, "\\B", "\\R", CPenalty, "\\B", "\\R", CFees, "\\B", "\\R", COthers, "\\B", "\\R", CTotal
                    , "\\B", "\\L", Ledger, "\\B", "\\L", LedgerDebit, "\\B", "\\L", LedgerDebitDate);
                }
            }
            objRtf.EndTable();
            objRtf.NewParaGraph();

            MergeRowNo = 0;
            rtfFunc.DefineArray(ref Mergecol1, 0);
            rtfFunc.DefineArray(ref Mergecol2, 0);
            rtfFunc.DefineArray(ref ColWidth, DArrwid(500, 3500, 11800));

            rtfFunc.DefineArray(ref LeftlineRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref RightLIneRemove, 1, 2, 3);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);


            BottomBorder = LeftBorder = RightBorder = TopBorder = false;
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder,
               ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
               ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            Data = "";
            dr = dtmain.Select("id=17", "");
            if (dr.Length != 0) { Data = dr[0]["ElementData"].ToString(); }

            // Section 8 prints the reasons from id 17, or an empty cell when no row has that id.
            rtfFunc.PrintInTable(ref objRtf, "\\C", "8.", "\\L", "Reasons, if any -", "\\B", "\\L", Data);
            objRtf.EndTable();
            // The verification block has two columns (500 + 15300). The borders stay off from the
            // previous table because they are not reassigned.
            rtfFunc.DefineArray(ref ColWidth, DArrwid(500, 15300));
            rtfFunc.DefineArray(ref LeftlineRemove, 1, 2);
            rtfFunc.DefineArray(ref RightLIneRemove, 1, 2);
            objRtf.AddTable(ref ColWidth, ref LeftlineRemove, ref RightLIneRemove, ref TopLineDisplay, ref Mergecol1, ref Mergecol2, ref TopBorder,
              ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
              ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue,
              ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The rows are: a heading, the fixed declaration text, a signature line, then the name
            // (id 23), designation (id 24) and date (id 26), each from its own lookup and empty
            // when missing.
            rtfFunc.PrintInTable(ref objRtf, "\\C", "9.", "\\L", "Verification-");
            Data = "I hereby solemnly affirm and declare that the information given hereinabove is true and correct to the best of my knowledge and belief and nothing has been concealed therefrom.";
            rtfFunc.PrintInTable(ref objRtf, "\\L", "", "\\L", Data);
            rtfFunc.PrintInTable(ref objRtf, "\\L", "", "\\R", "Signature of Authorized Signatory");
            Data = "";
            dr = dtmain.Select("id=23", "");
            if (dr.Length != 0) { Data = dr[0]["ElementData"].ToString(); }

            rtfFunc.PrintInTable(ref objRtf, "\\L", "", "\\R", "Name : " + Data);
            Data = "";
            dr = dtmain.Select("id=24", "");
            if (dr.Length != 0) { Data = dr[0]["ElementData"].ToString(); }

            rtfFunc.PrintInTable(ref objRtf, "\\L", "", "\\R", "Designation/Status : " + Data);
            Data = "";
            dr = dtmain.Select("id=26", "");
            if (dr.Length != 0) { Data = dr[0]["ElementData"].ToString(); }

            rtfFunc.PrintInTable(ref objRtf, "\\L", "Date", "\\L", Data);
            objRtf.EndTable();
            
            // The document text is read after the last table is closed.
            string msgout = GetRtfString();
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "End");
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "*******************");
            return msgout;
        }

        // For ANNEXURE B
        public string CreateAnnexureBReport(string ClientId, DataSet ds)
        {
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "Start print");
            // As in DRC-03, the first table supplies the id-keyed header rows and the "form" table
            // is stored in dtforms.
            DataTable dtmain = ds.Tables[0];
            dtforms = ds.Tables["form"];
            // dtIds, a shared field, gets an integer Id column here, before SetData_AnnexurA runs.
            dtIds.Columns.Add(new DataColumn("Id", typeof(int)));
            EvraNia.Coffice objcoffc = new EvraNia.Coffice();

            CreateRtfFlie("~/BrineVik/WordReports/ADT1.rtf");
            // This 0 is overwritten by the 1 below before PageSettings reads the field, so
            // PageSettings receives 1.
            pageorientation = 0;


            pageorientation = 1;
            TableTotalWidth = 15800;
            objRtf.PageSettings(ref pageorientation, ref LeftMargin,
                          ref RightMargin, ref TopMargin,
                          ref BotMargin, ref FirstPage,
                          ref col136printer, ref samefontforwhole, ref shirnk);

            // The title is set at size 14, centred and bold, and the subtitle at size 10. Bold
            // stays on for both until FontBold(false) is called after them.
            FontSizeRTF = "14";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            objRtf.Alignment("C");
            objRtf.FontBold(ref bTrue);
            objRtf.Alignment("C");
            TypeText("Annexure-B");
            objRtf.NewParaGraph(); objRtf.NewParaGraph();
            FontSizeRTF = "10";
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            objRtf.Alignment("C");
            TypeText("Statement of invoices to be submitted with application for refund of unutilized ITC");

            objRtf.NewParaGraph(); objRtf.NewParaGraph();

            objRtf.FontBold(ref bFalse);

            bool IsTaxAnnex3 = false;
            // SetData_AnnexurA reports through IsTaxAnnex3 whether a table is still open. The
            // table is closed only in that case.
            SetData_AnnexurA(ds, dtmain, ref IsTaxAnnex3);
            if (IsTaxAnnex3)
            { objRtf.EndTable(); IsTaxAnnex3 = false; }

            string msgout = GetRtfString();
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "End");
            WriteLog(HttpContext.Current.Server.MapPath("RepLog.txt"), "*******************");
            return msgout;
        }
    }
}
