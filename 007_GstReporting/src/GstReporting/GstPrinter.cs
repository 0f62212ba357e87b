/*
 * Builds the page footer and header of GST status reports in an RTF document, and reads a small
 * units lookup from a JSON file. Each print method except printHeaderYearlyOnly opens a footer
 * holding only the page number, closes it, then opens a header with a bold 11-point title and a
 * one-row table of column captions at 9 points, and closes that too. printHeaderYearlyOnly writes
 * the same kind of title and caption table straight into the body. Which widths and captions
 * appear depends on the report type and flags the caller stores through the set* properties before
 * calling a print method. Every table setting lives in a field passed by reference to AddTable, so
 * a value left by one call carries into the next table built from the same instance.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using EvraNia.CommFunctions;
using RTFDoc;
using Newtonsoft.Json;
using Gst_XLimport;
using Unit = Gst_XLimport.Unit;
#pragma warning disable 666, 649, 168
namespace GstReporting
{
    #region ====class : GstPrinter ==
    public partial class GstPrinter
    {
        private  short pageorientation = default(short);
        private  bool col136printer;
        private  byte shirnk;
        private  RtfDocument rtfDocument; 
        private   RTFFunctions RTFFunc = new RTFFunctions();
        private  string LeftMargin = "0.6";
        private  string RightMargin = "0.6";
        private  string TopMargin = "0.6";
        private   string BotMargin = "0.6";
        private  bool FirstPage = true;
        private   short samefontforwhole = (short)(12);
        /// <summary>
        /// FontSizeDOS is passed by reference next to FontSizeRTF in every FontSize call. The print
        /// methods change only FontSizeRTF, switching it between "11" for the title and "9" for the
        /// caption row.
        /// </summary>
        private  byte FontSizeDOS = (byte)(12);
        /// <summary>
        /// TableAlignment, ColDataAlignment, KeepRowtogether, MergeValue, CellAlignment and
        /// strShowShadow are passed by ref to every AddTable call, together with the width, line
        /// and merge arrays and the border, height and margin fields below. A change made by one
        /// method therefore remains in place for every later table.
        /// </summary>
        private  string TableAlignment = "C";
        private   string ColDataAlignment = "T";
        private   bool KeepRowtogether = true;
        private   string MergeValue = "";
        private   string CellAlignment = "";
        private   string strShowShadow = "";
        /// <summary>
        /// Colwidth starts as a one-element array and is replaced through RTFFunc.DefineArray
        /// before each caption table. In each layout the number of widths matches the number of
        /// captions printed into the row; for example, the RFD-11 header has 8 widths and 8
        /// captions.
        /// </summary>
        private  short[] Colwidth = new short[1];
        private   short[] LeftLineRemove = new short[1];
        private   short[] RightLineRemove = new short[1];
        private   short[] TopLineDisplay = new short[1];
        /// <summary>
        /// MergeCols1 and MergeCols2 are filled only by report type 12 in printHeader, where both
        /// are set to columns 1 to 4. Nothing in these methods clears them afterwards.
        /// </summary>
        private  short[] MergeCols1 = new short[1];
        private   short[] MergeCols2 = new short[1];
        private   clspcommon comanFunc = new clspcommon();
        private   EvraNia.CommFunctions.frontEndFunctions FrontEndFunctions = new EvraNia.CommFunctions.frontEndFunctions();
        private   string Codeno = "";
        private   string NameofAuthorizedSignatory = "";
        private   string DesignationofAuthorizedSignatory = "";
        private   string returndate = "";
        private   string returnplace = "";
        private   EvraNia.Function.GF Func;
        private  string FontSizeRTF;
        private  string FontName;
        /// <summary>
        /// Every print method sets all four border flags to true before it calls AddTable.
        /// </summary>
        private  bool TopBorder;
        private  bool BottomBorder;
        private  bool LeftBorder;
        private  bool RightBorder;
        private  short ColumnHeight;
        /// <summary>
        /// In printHeader, report type 12 sets MergeRowNo to 1 for its first caption table and to 2
        /// for its second, then resets it to 0. All other layouts pass whatever value the field
        /// holds.
        /// </summary>
        private  short MergeRowNo;
        private  short CellLeftMargin;
        private  short CellRightMargin;
        private  short CellTopMargin;
        private  short CellBottomMargin;
        private  bool inncol;
        private  byte TopBotBothBorder;
        private  bool FontRotateOnMergeRow;
        private  int prid = 0;
        public int pridset { get => prid; set => prid = value; }
        private int nsort = 0;
        public int setsort { get => nsort; set => nsort = value; }
        /// <summary>
        /// nrpttype selects the layout in printHeader. Each of 0, 1, 2 and 5 to 14 has a branch.
        /// Types 0 and 2 share one layout, and types 5 and 6 share widths but differ in their last
        /// caption.
        /// </summary>
        private int nrpttype = 0;
        public int setrpttype { get => nrpttype; set => nrpttype = value; }
        private int peridflag = 0;
        public int setperidflag { get => peridflag; set => peridflag = value; }
        /// <summary>
        /// nAssyearg defaults to 2016. In printHeader's turnover layout it names the preceding
        /// financial year: 2018 yields "2017-2018". The value 2017 alone adds an April to June
        /// turnover column.
        /// </summary>
        private int nAssyearg = 2016;
        public int setassyear { get => nAssyearg; set => nAssyearg = value; }
        private int nmflag = 1;
        public int setmflag { get => nmflag; set => nmflag = value; }
        /// <summary>
        /// When printGroupwise is true, the dealer caption becomes "Group Name/Name of Dealer" in
        /// report types 8 and 14 and in printHeaderYearlyOnly.
        /// </summary>
        private bool printGroupwise = false;
        public bool setprintGroupwise { get => printGroupwise; set => printGroupwise = value; }
        /// <summary>
        /// These two properties wrap fields declared just below them. C# allows a member to refer
        /// to a field declared later in the class.
        /// </summary>
        public bool setprintform3Bfiled { get => form3Bfiled; set => form3Bfiled = value; }
        public bool setprintformgstr1filed { get => formgstr1filed; set => formgstr1filed = value; }
        private bool form3Bfiled = false;
        private bool formgstr1filed = false;
        private DataTable _tbladditionalSignatory;
        private int ncltype = 0;
        public int setcltype { get => ncltype; set => ncltype = value; }
        /// <summary>
        /// printHeader reads turnoverflag, not turnovertype. setturnovertype only stores and
        /// returns its number.
        /// </summary>
        private int turnovertype = 0;
        private bool turnoverflag = false;
        public  int setturnovertype { get => turnovertype; set => turnovertype = value; }
        /// <summary>
        /// When true, report type 7 and printHeader9C add User and System IP columns and narrow
        /// other columns to make room for them.
        /// </summary>
        private bool mis_printUserSystemip = false;
        public bool printUserSystemip { get => mis_printUserSystemip; set => mis_printUserSystemip = value; }
        private string filingdateGSTR9 = "";
        public string setfilingdateGSTR9 { get => filingdateGSTR9; set => filingdateGSTR9 = value; }
        /// <summary>
        /// Only the value 1 is tested. It switches report type 7 to the GSTR-10 layout, which has
        /// no Period, App Form or Due Date columns.
        /// </summary>
        private int gsrt10flag = 0;
        public int setgsrt10flag { get => gsrt10flag; set => gsrt10flag = value; }
        private string Gstr1Quarter = "";
        public string Gsr1Quarter { get => Gstr1Quarter; set => Gstr1Quarter = value; }
        private decimal Taxable_Value13=0;
        private decimal Central_Tax13=0;
        private decimal state_tax13=0;
        private decimal Integrated_Tax13=0;
        private decimal Cess13=0;
        private string mact = "";
        public string setmact { get => mact; set => mact = value; }
        DataTable dtYEARLYonly;
        public DataTable setYEARLYonly { get=> dtYEARLYonly; set => dtYEARLYonly = value; }


        #region    Fuction
        /// <summary>
        /// Resolves units.json under the application's BrineVik/Format folder through
        /// Server.MapPath, so it must run inside a request where HttpContext.Current is set. It
        /// deserializes the file into a RootObject and turns each entry of Units into one row,
        /// storing Key under "key" and Value under "val", both converted with ToString.
        /// </summary>
        public DataTable getunitsTabel()
        {
            string stunitsjson = HttpContext.Current.Server.MapPath("~/BrineVik/Format/units.json");
            RootObject objrootunits = new RootObject();
            StreamReader jsonunits = new StreamReader(stunitsjson);
            if (jsonunits != null)
            {
                objrootunits = JsonConvert.DeserializeObject<RootObject>(jsonunits.ReadToEnd());
            }
            DataTable dt = new DataTable();
            dt.Columns.Add("key");
            dt.Columns.Add("val");
            foreach (Unit objunit in objrootunits.Units)
            {
                dt.Rows.Add(objunit.Key.ToString(), objunit.Value.ToString());
            }
            return dt;
        }
        /// <summary>
        /// Writes the RFD-11 listing header: the footer with the page number, then the bold title
        /// and an eight-column caption row.
        /// </summary>
        private void printHeaderRFD11(RtfDocument mrtf, bool fpage, string Title)
        {                      
            bool bb = true;
            string sstr;
            // With fpage true the ordinary footer and header are opened; with false, the
            // first-page variants are opened. Both branches then receive the same content.
            if (fpage)
            {
                mrtf.FooterStart();
            }
            else
            {
                mrtf.FooterFirstPageStart();
            }
            // The footer is closed before the header is started, so the two blocks are written one
            // after the other and never nested.
            mrtf.AddPageNo();
            mrtf.FooterEnd();
            if (fpage)
            {
                mrtf.HeaderStart();
            }
            else
            {
                mrtf.HeaderFirstPageStart();
            }
            mrtf.Alignment("C");
            // FontBold and FontSize take their arguments by reference, which is why a local bb and
            // the FontSizeRTF field are used here instead of literals.
            mrtf.FontBold(ref bb);
            sstr = Title;
            FontSizeRTF="11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref sstr);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
           
            // The eight widths total 10800: 400 + 1200 + 2800 + 1500 + 1000 + 1000 + 1400 + 1500.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(400, 1200, 2800, 1500, 1000, 1000,1400,1500));                    
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
           
            // Each caption is preceded by the two-character string backslash-C. The eight pairs
            // match the eight widths defined above.
            RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", "Name", "\\C", "GSTIN", "\\C", "Year", "\\C", "Status", "\\C", "Filing Date", "\\C", "ARN Number");
            // MoveNextRow and EndTable close the single caption row before HeaderEnd, so the table
            // ends inside the header block.
            mrtf.MoveNextRow();
            mrtf.EndTable();
            mrtf.HeaderEnd();
        }
        /// <summary>
        /// Follows the same sequence as printHeaderRFD11 but has six captions, without Filing Date
        /// and ARN Number.
        /// </summary>
        private void printHeaderReturnpENDING_drc03(RtfDocument mrtf, bool fpage, string Title)
        {
            bool bb = true;
            string sstr;
            if (fpage)
            {
                mrtf.FooterStart();
            }
            else
            {
                mrtf.FooterFirstPageStart();
            }
            mrtf.AddPageNo();
            mrtf.FooterEnd();
            if (fpage)
            {
                mrtf.HeaderStart();
            }
            else
            {
                mrtf.HeaderFirstPageStart();
            }
            mrtf.Alignment("C");
            mrtf.FontBold(ref bb);
            sstr = Title;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref sstr);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;

            // Name takes 5700, which is the RFD-11 Name width of 2800 plus the 1400 and 1500 of
            // the two dropped columns. The row therefore still totals 10800.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(400, 1200, 5700, 1500, 1000, 1000));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", "Name", "\\C", "GSTIN", "\\C", "Year", "\\C", "Status");
            mrtf.MoveNextRow();
            mrtf.EndTable();
            mrtf.HeaderEnd();
        }
        /// <summary>
        /// Follows the same sequence as printHeaderRFD11 with five captions, ending in a 5000-wide
        /// Bank Detail column. The widths total 10900.
        /// </summary>
        private void printHeaderBankOnline(RtfDocument mrtf, bool fpage, string Title)
        {
            bool bb = true;
            string sstr;
            if (fpage)
            {
                mrtf.FooterStart();
            }
            else
            {
                mrtf.FooterFirstPageStart();
            }
            mrtf.AddPageNo();
            mrtf.FooterEnd();
            if (fpage)
            {
                mrtf.HeaderStart();
            }
            else
            {
                mrtf.HeaderFirstPageStart();
            }
            mrtf.Alignment("C");
            mrtf.FontBold(ref bb);
            sstr = Title;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref sstr);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(400, 1000, 2500, 2000,5000));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", "Name", "\\C", "GSTIN", "\\C", "Bank Detail");
            mrtf.MoveNextRow();
            mrtf.EndTable();
            mrtf.HeaderEnd();
        }
        /// <summary>
        /// This is the general header for most report types. nrpttype chooses the widths in one
        /// chain of if blocks before AddTable and the captions in a second chain after it, so a
        /// report type needs a matching branch in both. A type with no branch passes Colwidth as
        /// the previous table left it and prints no captions.
        /// </summary>
        private void printHeader(RtfDocument mrtf,bool fpage,string Title)
        {
            bool bb = true;
            string sstr;
            if (fpage)
            {
                mrtf.FooterStart();
            }
            else
            {
                mrtf.FooterFirstPageStart();
            }
            mrtf.AddPageNo();
            mrtf.FooterEnd();
            if (fpage)
            {
                mrtf.HeaderStart();
            }
            else
            {
                mrtf.HeaderFirstPageStart();
            }
            mrtf.Alignment("C");
            mrtf.FontBold(ref bb);
            sstr = Title;
            FontSizeRTF="11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref sstr);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            // Types 0 and 2 without turnoverflag have nine columns ending in Email and Status.
            // With the flag set, Reg. Date becomes Category and the turnover columns replace Email
            // and Status.
            if (nrpttype == 0 || nrpttype == 2)
            {
                //Registration  reports
                if (turnoverflag)
                {
                    // For 2017 the extra April to June column is paid for by the Name column,
                    // which shrinks from 5000 to 3500. The remaining seven widths are the same in
                    // both sets.
                    if (nAssyearg == 2017)
                    {
                        RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 1400, 3500, 2000, 1300, 2500, 1500,1500, 1500));
                    }
                    else
                    {
                        RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 1400, 5000, 2000, 1300, 2500, 1500, 1500));
                    }
                }
                else
                {
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 1400, 2800, 2000, 1400, 2500, 1500, 2000, 1300));
                }
            }
            if (nrpttype == 10)
            {
                //Registration  reports
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 1400, 2600, 2000, 1400, 2000, 1500, 1500,2500));
            }
            if (nrpttype == 11)
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(1700, 2000, 2000, 5000));
                
            }
            // Type 12 builds two stacked caption tables. The first, with seven columns, is marked
            // with MergeRowNo 1 and merge columns 1 to 4, which are Invoice No, Date, State and
            // Taxable Value.
            if (nrpttype == 12)
            {
                //IGST verify report
                RTFFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4);
                RTFFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4);
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 1200, 1500, 1500, 2000, 2000, 2000));
                MergeRowNo = 1;
            }
            // Types 5 and 6 share these eight widths. Their caption rows below differ only in the
            // last heading.
            if (nrpttype == 5 || nrpttype == 6)
            {
                //stprint  reports
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 1400, 3000, 1800, 1800, 3000, 1500, 2000));
            }
            // In the GSTR-10 branch both width sets total 15800. With User and System IP, Code
            // drops from 2000 to 1200 and both name columns shrink, to 3100 and 3000.
            if (nrpttype == 7)
            {
                if (gsrt10flag == 1)
                {
                    if (mis_printUserSystemip == true)
                    {
                        RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(700, 1200, 3100, 3000, 1800, 1500, 1500,1500,1500));//For GSTR-10
                    }
                    else
                    {
                        RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(700, 2000, 3800, 3800, 2000, 1500, 2000));//For GSTR-10
                    }
                }
                else
                {
                    // The non-GSTR-10 layout has 12 columns with User and System IP, totalling
                    // 14400, and 10 without them, totalling 14300.
                    if (mis_printUserSystemip == true)
                    {
                        RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1000, 1300, 1300, 1500, 1500, 1000, 1400, 1400, 1500, 1000, 1000));
                    }
                    else
                    {
                        RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 1200, 2200, 2000, 1500, 1500, 1000, 1400, 1400, 1500));
                    }
                }
                
            }
            if (nrpttype == 8)
            {
              RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 900, 2800, 2800, 1000, 2000, 1500,3000,1400));
            }
            // Type 14 matches type 8 except that the Email width drops from 3000 to 1500 and a
            // 1500-wide Tax Payble column is added after Duedate.
            if (nrpttype == 14)
            {//Pending for return filing with payment liability
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 900, 2800, 2800, 1000, 2000, 1500, 1500, 1400,1500));
            }
            if (nrpttype == 9)
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 1100, 2400, 2400, 2000, 2100));
            }
            if (nrpttype == 1)
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 1400, 4000, 2000, 3000, 2000,2000));
            }
            if (nrpttype == 13)
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 1400, 2000, 3500, 2000, 2000,2000,2000));
            }
            // This single AddTable call serves every report type. Only the fields set in the
            // branches above differ from one type to another.
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF="9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            if (nrpttype == 0 || nrpttype == 2)
            {
                if (turnoverflag == false)
                {
                    //Registration  reports
                    RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", "Name", "\\C", "GSTIN", "\\C", "Reg. Date", "\\C", "Address", "\\C", "Phone no.", "\\C", "Email", "\\C", "Status");
                }
                else
                {
                    // sturnText names the year before nAssyearg. For example, 2018 gives
                    // "2017-2018" and the default 2016 gives "2015-2016".
                    string sturnText;
                    sturnText = Convert.ToString(nAssyearg - 1) + "-" + nAssyearg.ToString();
                    if (nAssyearg == 2017)
                    {
                        // The ninth caption appends the bare year, so 2017 prints "Aggregate
                        // Turnover - April to June : 2017".
                        RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", "Name", "\\C", "GSTIN", "\\C", "Category", "\\C", "Address", "\\C", "Phone no.", "\\C", "Aggregate Turnover in the preceding FY : " + sturnText, "\\C", "Aggregate Turnover - April to June : " + nAssyearg.ToString());
                    }
                    else
                    {
                        RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", "Name", "\\C", "GSTIN", "\\C", "Category", "\\C", "Address", "\\C", "Phone no.", "\\C", "Aggregate Turnover in the preceding FY : " + sturnText);

                    }
                }
            }
            // Types 5 and 6 put a backslash-B string before each backslash-C pair. Type 5 ends
            // with "GST ID" and type 6 with "Provisional ID".
            if (nrpttype == 5)
            {
                //Registration  reports
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "S.No.", "\\B", "\\C", "Code", "\\B", "\\C", "Name", "\\B", "\\C","Tinno/Servicetaxno", "\\B", "\\C", "Address", "\\B", "\\C", "Phone no.", "\\B", "\\C", "Email", "\\B", "\\C", "GST ID");
            }
            if (nrpttype == 6)
            {
                //Registration  reports
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "S.No.", "\\B", "\\C", "Code", "\\B", "\\C", "Name", "\\B", "\\C","Tinno/Servicetaxno", "\\B", "\\C", "Address", "\\B", "\\C", "Phone no.", "\\B", "\\C", "Email", "\\B", "\\C", "Provisional ID");
            }
            if (nrpttype == 1)
            {
                //Registration  reports
                RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", "Name", "\\C", "GSTIN", "\\C", "Email", "\\C", "Arno", "\\C", "Ardate");
            }
            // The caption count follows the width sets above: 9 or 7 for GSTR-10 and 12 or 10
            // otherwise, depending on mis_printUserSystemip.
            if (nrpttype == 7)
            {
                if (gsrt10flag == 1)
                {  
                    //GSTR10
                    if (mis_printUserSystemip == true)
                    {
                        RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", "Name of Dealer", "\\C", "Legal Name", "\\C", "GSTIN", "\\C", "Date of Return Filing", "\\C", "Ack. no.", "\\C", "User", "\\C", "System IP");
                    }
                    else
                    {
                        RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", "Name of Dealer", "\\C", "Legal Name", "\\C", "GSTIN", "\\C", "Date of Return Filing", "\\C", "Ack. no.");
                    }
                }
                else
                {
                    if (mis_printUserSystemip == true)
                    {
                        RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", "Name of Dealer", "\\C", "Legal Name", "\\C", "GSTIN", "\\C", "Period", "\\C", "App Form", "\\C", "Date of Return Filing", "\\C", "Due Date", "\\C", "Ack. no.", "\\C", "User", "\\C", "System IP");
                    }
                    else
                    {
                        RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", "Name of Dealer", "\\C", "Legal Name", "\\C", "GSTIN", "\\C", "Period", "\\C", "App Form", "\\C", "Date of Return Filing", "\\C", "Due Date", "\\C", "Ack. no.");
                    }
                }
            }
            if (nrpttype == 8)
            {
                // sname is the only caption that changes with printGroupwise. Everything else in
                // the type 8 row is fixed.
                string sname;
                sname = "Name of Dealer";
                if(printGroupwise==true)
                {
                    sname = "Group Name/Name of Dealer";
                }
                RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", sname, "\\C", "Legal Name", "\\C", "Status", "\\C", "GSTIN", "\\C", "Contact No.", "\\C", "Email", "\\C", "Duedate");
            }
            if (nrpttype == 14)
            {
                string sname;
                sname = "Name of Dealer";
                if (printGroupwise == true)
                {
                    sname = "Group Name/Name of Dealer";
                }
                RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", sname, "\\C", "Legal Name", "\\C", "Status", "\\C", "GSTIN", "\\C", "Contact No.", "\\C", "Email", "\\C", "Duedate","\\C", "Tax Payble");
            }
            if (nrpttype == 9)
            {
                RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", "Name of Dealer", "\\C", "Legal Name", "\\C", "GSTIN", "\\C", "Remark");
            }
            if (nrpttype == 10)
            {
                //Registration  reports
                RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", "Name", "\\C", "GSTIN", "\\C", "Reg. Date","\\C", "Registration opted As", "\\C", "Quarterly filing", "\\C", "Phone no.", "\\C", "Email");
            }
            if (nrpttype == 11)
            {
                //ARN date report
                RTFFunc.PrintInTable11(ref mrtf, "\\C", "Period", "\\C", "Status", "\\C", "filing Date", "\\C", "Ack. No.");
            }
            if (nrpttype == 12)
            {
                //IGST verify report                
                RTFFunc.PrintInTable11(ref mrtf, "\\C", "Invoice No", "\\C", "Date", "\\C", "State", "\\C", "Taxable Value", "\\C", "IGST", "\\C", "CGST", "\\C", "SGST");
            }
            if (nrpttype == 13)
            {
                // Type 13 puts backslash-B after backslash-C, the reverse of the order used for
                // types 5 and 6.
                RTFFunc.PrintInTable11(ref mrtf, "\\C", "\\B", "S.no.", "\\C", "\\B", "Party Code", "\\C", "\\B", "GSTIN", "\\C", "\\B", "Party Name", "\\C", "\\B", "E-Way UserID", "\\C", "\\B", "E-Way Password", "\\C", "\\B", "API UserID", "\\C", "\\B", "API Password");
            }
            mrtf.MoveNextRow();
            mrtf.EndTable();
            // The second type 12 table stays inside the same header. Its first four widths repeat
            // 800, 1200, 1500 and 1500, and each 2000-wide tax column above is split into 800 for
            // the rate and 1200 for the amount, giving ten columns.
            if (nrpttype == 12)
            {
                MergeRowNo = 2;
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 1200, 1500, 1500, 800, 1200, 800, 1200, 800, 1200));
                mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref mrtf, "\\C", "Invoice No", "\\C", "Date", "\\C", "State", "\\C", "Taxable" + Environment.NewLine + "Value", "\\C", "IGST"+ Environment.NewLine +"Rate"
                    , "\\C", "IGST Amount", "\\C", "CGST" + Environment.NewLine + "Rate", "\\C", "CGST Amount", "\\C", "SGST" + Environment.NewLine + "Rate", "\\C", "SGST Amount");
                mrtf.MoveNextRow();
                mrtf.EndTable();
                // MergeRowNo goes back to 0 so that later tables built from this instance do not
                // carry the type 12 setting. MergeCols1 and MergeCols2 keep columns 1 to 4.
                MergeRowNo = 0;
            }
            mrtf.HeaderEnd();
        }
        /// <summary>
        /// Writes a title and an eight-column caption table at the document's current position.
        /// Unlike the other print methods, it opens no footer or header, calls no HeaderEnd, and
        /// takes the document by ref. The widths total 14700.
        /// </summary>
        private void printHeaderYearlyOnly(ref RtfDocument mrtf, string Title)
        {
            bool bb = true;
            string sstr;
                        
            mrtf.Alignment("C");
            mrtf.FontBold(ref bb);
            sstr = Title;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref sstr);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 900, 4300, 1000, 2000, 1500, 3000, 1500));
            
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF="9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            string sname;
            sname = "Name of Dealer";
            if (printGroupwise == true)
            {
                sname = "Group Name/Name of Dealer";
            }
            // The caption set is type 8's without Legal Name. The Name of Dealer column takes
            // 4300, which is type 8's 2800 for Name plus 1500.
            RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", sname, "\\C", "Status", "\\C", "GSTIN", "\\C", "Contact No.", "\\C", "Email", "\\C", "Duedate");
            mrtf.MoveNextRow();
            mrtf.EndTable();
        }
        /// <summary>
        /// This is the 9C listing header. It has 14 columns with mis_printUserSystemip and 12
        /// without it, and both width sets total 15900.
        /// </summary>
        private void printHeader9C(RtfDocument mrtf, bool fpage, string Title)
        {
            bool bb = true;
            string sstr;
            if (fpage)
            {
                mrtf.FooterStart();
            }
            else
            {
                mrtf.FooterFirstPageStart();
            }
            mrtf.AddPageNo();
            mrtf.FooterEnd();
            if (fpage)
            {
                mrtf.HeaderStart();
            }
            else
            {
                mrtf.HeaderFirstPageStart();
            }
            mrtf.Alignment("C");
            mrtf.FontBold(ref bb);
            sstr = Title;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref sstr);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            // The User and System IP columns are paid for by narrower Code, name, legal name,
            // turnover and auditor columns. For example, Auditor Name drops from 2000 to 1000 and
            // Code from 1200 to 1000.
            if (mis_printUserSystemip)
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1000, 1400, 1400, 1200, 1000, 1200, 1200, 1200, 1400, 1200, 1200, 1000, 1000));//9C system With IP
            }
            else
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1200, 1800, 1700, 1200, 1000, 1200, 1200, 1200, 1400, 1500, 2000));//9C
            }
                
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // Captions follow the chosen width set. User and System IP sit between the turnover
            // caption and Auditor Name, so the auditor column stays last in both layouts.
            if (mis_printUserSystemip == true)
            {
                RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", "Name of Dealer", "\\C", "Legal Name", "\\C", "GSTIN", "\\C", "Period", "\\C", "App Form", "\\C", "Date of Return Filing", "\\C", "Due Date", "\\C", "Ack. no.", "\\C", "Aggregate Turnover in the preceding FY :", "\\C", "User", "\\C", "System IP", "\\C", "Auditor" + Environment.NewLine + "Name");
            }
            else
            {
                RTFFunc.PrintInTable11(ref mrtf, "\\C", "S.No.", "\\C", "Code", "\\C", "Name of Dealer", "\\C", "Legal Name", "\\C", "GSTIN", "\\C", "Period", "\\C", "App Form", "\\C", "Date of Return Filing", "\\C", "Due Date", "\\C", "Ack. no.", "\\C", "Aggregate Turnover in the preceding FY :", "\\C", "Auditor" + Environment.NewLine + "Name");
            }
            mrtf.MoveNextRow();
            mrtf.EndTable();
            mrtf.HeaderEnd();
        }
#endregion
    }
#endregion

}
