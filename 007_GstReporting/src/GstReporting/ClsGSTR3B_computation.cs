/*
 * Builds a GSTR-3B computation report as an RTF document for one client code, year and period, and
 * returns the string produced when that document is closed. PrintRTF is the only public method. It
 * loads the client's name and GSTIN, a return dataset used by the two annexures, and three
 * utilization tables fetched by getData from stored procedures. It then writes, in this order, a
 * heading block, three utilization sections, a page break, two annexures and a footnote. All
 * sections write into one RTF object and share the class's formatting fields, which are passed by
 * reference to AddTable, so some sections depend on values left behind by the one before. Amounts
 * go through printCDEC, so zero and negative amounts print as blank cells.
 */
using System;
using System.Web;
using System.Data;
using RTFDoc;
using EvraNia;




using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using GSTExtLib;

namespace GstReporting
{
    /// <summary>
    /// One instance builds one report per PrintRTF call. That call creates a new RTF document but
    /// reuses the formatting fields, so a second call on the same object starts from whatever
    /// border, merge, width and alignment values the first call left.
    /// </summary>
    public class ClsGSTR3B_computation
    {
        string ClintID;
        int AssYear, Period;
        /// <summary>
        /// Column widths for the next table, rebuilt through rtfFunc.DefineArray before each
        /// AddTable call. In every table below the widths add up to 10600, the value of maxWidth,
        /// so all tables span the same total width.
        /// </summary>
        short[] colwidth = new short[0];

        //Column Display which contains to remove the Left Line of a Row
        short[] LeftLineRemove = new short[0];

        //Column Display which contains to remove the Right Line of a Row
        short[] RightLineRemove = new short[0];
        short[] TopLineDisplay = new short[0];
        short[] BottomLineDisplay = new short[0];
        /// <summary>
        /// MergeCols1 and MergeCols2 are always given identical lists. Together with MergeRowNo
        /// they are set only for two-row headers and keep their value between tables, so any table
        /// added without resetting them inherits the previous section's merge settings.
        /// </summary>
        short[] MergeCols1 = new short[0];
        short[] MergeCols2 = new short[0];
        short[] RemoveTopBorder = new short[0];
        /// <summary>
        /// The font size and the page margins are kept as strings because they are handed by
        /// reference to FontSize and PageSettings.
        /// </summary>
        string fontsize = "", LeftMargin = ".5", RightMargin = ".5", TopMargin = ".25", BotMargin = ".25";
        /// <summary>
        /// fontbold is passed to both FontBold and FontUnderline, so one false value switches off
        /// bold and underline together once each call is made.
        /// </summary>
        bool FirstPage = true, fontbold, italic;

        // Form Format Variable
        short samefontforwhole = 16;
        /// <summary>
        /// Passed by reference next to the size on every FontSize call; it is never assigned here.
        /// </summary>
        byte fb;
        string FontSize = "12";
        bool FontBold = true, uLine, line;
        /// <summary>
        /// PrintRTF assigns Arial again just before passing this field to FontName.
        /// </summary>
        string FontName = "Arial";
        short pageorientation;
        /// <summary>
        /// The same row height goes to every AddTable call.
        /// </summary>
        short ColumnHeight = 100;
        /// <summary>
        /// Starts as "L", but each section sets "C" before its tables. The closing footnote table
        /// has no assignment of its own and uses the "C" left by the annexures.
        /// </summary>
        string TableAlignment = "L";
        string ColDataAlignment = "C";
        bool inncol;

        bool col136printer;
        byte shirnk;
        /// <summary>
        /// Passed unchanged to every AddTable call.
        /// </summary>
        bool KeepRowtogether = true;
        string MergeValue = "";
        byte TopBotBothBorder;
        string CellAlignment = "";
        bool FontRotateOnMergeRow;
        string strShowShadow = "";
        byte DosFont = 13;
        /// <summary>
        /// Created afresh in PrintRTF. The Print helpers take a parameter with the same name that
        /// shadows this field, and PrintRTF passes this field in, so every helper writes into the
        /// same document.
        /// </summary>
        RTFDoc.RTF mrtf;


        /// <summary>
        /// Supplies DefineArray, which fills the width and merge arrays, and PrintInTable, which
        /// writes one table row from a list of format markers and cell values.
        /// </summary>
        RTFFunctions rtfFunc = new RTFFunctions();

        /// <summary>
        /// The four border flags are set true by each section before its tables and set false only
        /// for the closing footnote.
        /// </summary>
        bool TopBorder;
        bool BottomBorder;
        bool LeftBorder;
        bool RightBorder;
        /// <summary>
        /// Filled in PrintRTF. Annexure-1 reads Tables[0] and Annexure-2 reads Tables[2].
        /// </summary>
        private DataSet dsgstr3b = new DataSet();
        string TypeText, TypeTableText;
        string[] Arr;
        bool FontUnderline;
        /// <summary>
        /// Only z1 to z6 are written here; they hold one Annexure-1 row's cell text while that row
        /// is summed and printed.
        /// </summary>
        string z0, z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26, z27, z28, z29;

        //Column RowSpan in Table
        short MergeRowNo;

        /// <summary>
        /// The cell margins keep their default of zero for every table.
        /// </summary>
        short CellLeftMargin;
        short CellRightMargin;
        short CellTopMargin;
        short CellBottomMargin;
        int iyear;
        string GSTIN = string.Empty;
        string LegalName = string.Empty;
        string codeno = string.Empty;
        string sPeriod = string.Empty;
        int intPeriod;
        private string _Formno = "Form3B";
        string _RETFILE;

        /// <summary>
        /// Width of the single-column footnote table; every multi-column table's widths sum to the
        /// same 10600.
        /// </summary>
        int maxWidth = 10600;



        /// <summary>
        /// Only stores the arguments; nothing is read from any data source until PrintRTF runs. The
        /// period is kept both as a number and as text in sPeriod.
        /// </summary>
        public ClsGSTR3B_computation(int year, int period, string codeNo)
        {
            iyear = year;
            sPeriod = period.ToString();

            intPeriod = period;
            codeno = codeNo;
        }
        /// <summary>
        /// Set this before PrintRTF if a different form number is needed, because getData reads it
        /// for every procedure call.
        /// </summary>
        public string Formno
        {
            get { return _Formno; }
            set { _Formno = value; }
        }

        public string RETFILE
        {
            get
            {
                return _RETFILE;
            }

            set
            {
                _RETFILE = value;
            }
        }


        /// <summary>
        /// Runs the ITC, cash and other-cash utilization procedures in turn, names each first
        /// result table, and merges them into one DataSet named "result". PrintRTF reads the merged
        /// tables by position, so the loop order here fixes which table is which.
        /// </summary>
        private DataSet getData()
        {

            DataSet dswhole = new DataSet("result");

            // The connection is chosen from DB.ID and the year, so each financial year is read
            // through its own connection.
            EvraNia.CommFunctions.dataConnSQL dscon = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, iyear);
            // The loop order of these keys is the order in which the tables land in the merged
            // set.
            string[] storedProcedureNameStr = { "itc", "cash", "cashother" };
            string StoreProcedureName = "";


            foreach (string StoreProcedureNameStr in storedProcedureNameStr)
            {

                DataTable dt = new DataTable();
                switch (StoreProcedureNameStr)
                {
                    case "itc":
                        StoreProcedureName = "usp_gst_ITCUtilization";
                        break;
                    case "cash":
                        StoreProcedureName = "usp_gst_CashUtilization";
                        break;
                    case "cashother":
                        StoreProcedureName = "usp_gst_CashUtilizationOther";
                        break;
                }

                // The five tilde-separated parameter names pair, in order, with the five values:
                // action "stru", client code, year, period and form number. The same values go to
                // all three procedures.
                DataSet dsTemp = dscon.FillDataset(StoreProcedureName, "@Action~@CodeNo~@Finyear~@Period~@FormNo", new object[] { "stru", codeno, iyear, intPeriod, Formno });

                // Only the first returned table is renamed, to ITC, Cash or CashOther, matching
                // the key.
                switch (StoreProcedureNameStr)
                {
                    case "itc":
                        dsTemp.Tables[0].TableName = "ITC";
                        break;
                    case "cash":
                        dsTemp.Tables[0].TableName = "Cash";
                        break;
                    case "cashother":
                        dsTemp.Tables[0].TableName = "CashOther";
                        break;
                }

                // Merge appends each renamed table to dswhole. PrintRTF then gets ITC, Cash and
                // CashOther at positions 0, 1 and 2, as long as each procedure returns exactly one
                // table; any extra table would shift those positions.
                dswhole.Merge(dsTemp);

            }

            return dswhole;
        }
        /// <summary>
        /// Runs the same three procedures with the same parameters over a direct SqlConnection
        /// instead of dataConnSQL. Each result is filled into its own DataTable, which is added to
        /// the set, and the set is renamed "Utilization".
        /// </summary>
        private DataSet getDataOld()
        {

            EvraNia.Function.Function func = new EvraNia.Function.Function();
            DataSet dswhole = new DataSet("result");
            // The connection is opened once for all three commands and is closed when the using
            // block ends.
            using (SqlConnection con = new SqlConnection(func.GetDatabaseString(DB.ID, iyear)))
            {
                con.Open();
                string[] storedProcedureNameStr = { "itc", "cash", "cashother" };
                foreach (string StoreProcedureNameStr in storedProcedureNameStr)
                {

                    DataTable dt = new DataTable();
                    SqlCommand cmd = new SqlCommand();
                    SqlDataAdapter da = new SqlDataAdapter();
                    switch (StoreProcedureNameStr)
                    {
                        case "itc":
                            cmd = new SqlCommand("usp_gst_ITCUtilization", con);
                            break;
                        case "cash":
                            cmd = new SqlCommand("usp_gst_CashUtilization", con);
                            break;
                        case "cashother":
                            cmd = new SqlCommand("usp_gst_CashUtilizationOther", con);
                            break;
                    }
                    // StoredProcedure is required because the command text is a procedure name
                    // rather than SQL text.
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@Action", "stru"));
                    cmd.Parameters.Add(new SqlParameter("@CodeNo", codeno));
                    cmd.Parameters.Add(new SqlParameter("@Finyear", iyear));
                    cmd.Parameters.Add(new SqlParameter("@Period", intPeriod));
                    cmd.Parameters.Add(new SqlParameter("@FormNo", Formno));
                    da = new SqlDataAdapter(cmd);
                    // Fill loads the first result set of the procedure into dt.
                    da.Fill(dt);
                    switch (StoreProcedureNameStr)
                    {
                        case "itc":
                            dt.TableName = "ITC";
                            break;
                        case "cash":
                            dt.TableName = "Cash";
                            break;
                        case "cashother":
                            dt.TableName = "CashOther";
                            break;
                    }
                    // Tables.Add keeps the loop order, so positions 0 to 2 are ITC, Cash and
                    // CashOther, the same as in getData.
                    dswhole.Tables.Add(dt);
                }
                dswhole.DataSetName = "Utilization";
            }
            return dswhole;
        }

        /// <summary>
        /// Produces the whole report and returns the string produced when the document is closed.
        /// The loading steps run before any output, so a failed lookup or query stops the report
        /// before anything is written.
        /// </summary>
        public string PrintRTF()
        {
            try
            {

                mrtf = new RTFDoc.RTF();

                // Reads the client-detail row for this client code. businessnm is preferred as the
                // registered name and name is the fallback.
                DataRow drEE = new Coffice().GetClientDetailDro("Name", codeno, 0);
                string tmpname = System.Convert.ToString(drEE["businessnm"]);
                // Convert.ToString turns null or DBNull into an empty string, so a missing
                // businessnm also falls back to the name column.
                LegalName = System.Convert.ToString(string.IsNullOrEmpty(tmpname) ? drEE["name"] : drEE["businessnm"]);
                GSTIN = System.Convert.ToString(drEE["GSTIN"]);



                ClsServCommon _ClsServCommon = new ClsServCommon();

                // Return data for the period. Tables[0] feeds Annexure-1 and Tables[2] feeds
                // Annexure-2.
                dsgstr3b = _ClsServCommon.GetGstr_3B_List_DataEx_XLSM(iyear, intPeriod, codeno, "xlsx");

                // Positional reads that rely on the table order set by getData.
                DataSet dsutilization = getData();
                DataTable dtITCUti = dsutilization.Tables[0];
                DataTable dtCashUti = dsutilization.Tables[1];
                DataTable dtCashOtherUti = dsutilization.Tables[2];

                string StrReportFile = "", Strvalue = "";


                mrtf.Alignment("C");

                StrReportFile = "GSTR3B.rtf";


                // The report file name is passed by reference when the document is started.
                mrtf.Add(ref StrReportFile);


                // Page setup uses the field defaults: margins of ".5" left and right and ".25" top
                // and bottom, the first-page flag, the shared font setting and the shrink value.
                mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

                mrtf.Alignment("C");

                mrtf.NewParaGraph();

                // The title is set in Arial at size 16 in bold; the next block resets it to size
                // 11, not bold.
                Strvalue = "Form GSTR-3B";
                fontsize = "16";
                fontbold = true;
                FontName = "Arial";
                mrtf.FontName(ref FontName);
                mrtf.FontBold(ref fontbold);

                mrtf.FontSize(ref fontsize, ref fb);

                mrtf.TypeText(ref Strvalue);
                mrtf.NewParaGraph();



                // Subtitle at size 11 without bold. The two paragraph breaks that follow leave a
                // blank line before the heading tables.
                Strvalue = "[Computation]";
                fontsize = "11";
                fontbold = false;

                mrtf.FontBold(ref fontbold);

                mrtf.FontSize(ref fontsize, ref fb);

                mrtf.TypeText(ref Strvalue);
                fontbold = false;
                mrtf.NewParaGraph();

                mrtf.NewParaGraph();
                DataTable dtPeriod = new DataTable();
                // Writes the year/month and GSTIN/name tables and leaves the font at size 9.
                PrintPointHeadingTable(mrtf);


                // The same true flag turns on both bold and underline for the timestamp line, and
                // the false flag below turns both off again.
                fontsize = "11";
                fontbold = true;
                mrtf.FontBold(ref fontbold);
                mrtf.FontUnderline(ref fontbold);
                mrtf.FontSize(ref fontsize, ref fb);
                // The timestamp uses the server's local clock in a 12-hour format with an AM/PM
                // marker; the month abbreviation follows the current culture.
                Strvalue = "Computation detail as on " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt");
                mrtf.TypeText(ref Strvalue);

                fontbold = false;
                mrtf.FontBold(ref fontbold);
                mrtf.FontUnderline(ref fontbold);

                mrtf.NewParaGraph();
                mrtf.NewParaGraph();


                // The three sections must stay in this order. Cash utilization ends by resetting
                // the merge lists to {0}, other-liability utilization sets and resets them again,
                // and the annexures then add tables without touching the merge state.
                PrintCreditUtilizationinTax(mrtf, dtITCUti);
                PrintCashUtilizationinTax(mrtf, dtCashUti);
                PrintCashUtilizationinOtherLability(mrtf, dtCashOtherUti);

                //On new Page
                mrtf.pagebreak();
                // The paragraph break after the page break starts the annexures on the new page.
                mrtf.NewParaGraph();

                PrintAnnexure1(mrtf);

                PrintAnnexure2(mrtf);




                mrtf.NewParaGraph();

                // The footnote table turns all borders off and uses a single column of maxWidth.
                // MergeRowNo is still 0 from the last utilization section.
                LeftBorder = RightBorder = BottomBorder = TopBorder = false;

                rtfFunc.DefineArray(ref colwidth,
                            new object[] { maxWidth });

                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                                ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                               ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                                ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                               inncol, ref MergeValue, ref TopBotBothBorder,
                                ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                // The markers before the text format the single footnote cell; the note explains
                // the w.e.l. labels used in the cash tables.
                rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\I", "\\B", "\\L", "* w.e.l. = Whichever is lower" });


                mrtf.EndTable();


                // Zero printer selection and copies, with only the home button enabled, are passed
                // by reference to closeRTFWeb, which ends the document and returns the string sent
                // back to the caller.
                byte prtselected = 0, prtcopies = 0;
                bool blnbutnexit = false, blnbutnhome = true;

                string tmp = mrtf.closeRTFWeb(ref prtselected, ref prtcopies,
                    ref blnbutnexit, ref blnbutnhome);


                return tmp;

            }
            catch (Exception ex)
            {
                // Any failure during loading or writing reaches the caller as an exception instead
                // of a partial document.
                throw (ex);
            }
        }


        /// <summary>
        /// Writes two bordered, centred tables. The first holds year and month; the second holds
        /// GSTIN and registered name. Both start with a blank 1000-wide column followed by a
        /// 2500-wide label column, so their labels line up. Widths are 1000+2500+2000+2000+3100 and
        /// 1000+2500+7100, both 10600.
        /// </summary>
        private void PrintPointHeadingTable(RTF mrtf)
        {

            TableAlignment = "C";
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;

            rtfFunc.DefineArray(ref colwidth,
            new clspcommon().DArrwid(new object[] { 1000,
                        2500,
                        2000,
                        2000,
                      3100 }));

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                            ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                           ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                            ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                           inncol, ref MergeValue, ref TopBotBothBorder,
                            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Periods 1 to 3 print the following year. For example, iyear 2017 with period 2 shows
            // 2018, while period 4 or above shows 2017.
            string xyear = iyear.ToString();
            if (intPeriod >= 1 && intPeriod <= 3)
            {
                xyear = Convert.ToString(iyear + 1);
            }

            // The leading empty string fills the blank first column; the month name comes from
            // return_monthFull for intPeriod.
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "", "\\L", "Year",
                                                            "\\L", xyear,
                                                            "\\L", "Month",
                                                            "\\L", new clspcommon().return_monthFull(intPeriod)});


            mrtf.EndTable();


            // The first two widths repeat the first table's first two columns, and 7100 covers the
            // other three (2000+2000+3100).
            rtfFunc.DefineArray(ref colwidth,
                        new clspcommon().DArrwid(new object[] { 1000,
                    2500,                   
                         7100
                  }));

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                              ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                             ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                              ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                             inncol, ref MergeValue, ref TopBotBothBorder,
                              ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);



            // Each row gets the blank first column, then the label, then the value loaded in
            // PrintRTF.
            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "", "\\L", "GSTIN",
                "\\L", GSTIN});

            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "", "\\L", "Registered Name",
                "\\L", LegalName});



            mrtf.EndTable();

            mrtf.NewParaGraph();
            TableAlignment = "C";

        }

        /// <summary>
        /// Formats an amount for a cell. Positive values get two decimals with no thousands
        /// separator, so 1234.5 becomes "1234.50". Zero and negative values return an empty string,
        /// so a missing amount and a zero amount look the same in the report.
        /// </summary>
        private string printCDEC(decimal sval)
        {
            string sretval = "";
            if (sval > 0)
                sretval = sval.ToString("####0.00");
            return sretval;
        }


        /// <summary>
        /// Prints the ITC section from the ITC table. Rows are found by their Headname and not by
        /// position. Each amount is read from its own row, and none is calculated here; the (A),
        /// (B) and (C=A-B) labels are printed text only.
        /// </summary>
        private void PrintCreditUtilizationinTax(RTF mrtf, DataTable dt)
        {
            // Select returns every row with that Headname, but only the first match is read below.
            // A missing Headname leaves its amounts at zero, which print blank.
            DataRow[] drItc_AVBL = dt.Select("Headname = 'Itc_AVBL'", "");
            DataRow[] drPayable = dt.Select("Headname = 'Payable'", "");
            DataRow[] drPaid_1 = dt.Select("Headname = 'Paid_1'", "");
            DataRow[] drPaid_2 = dt.Select("Headname = 'Paid_2'", "");
            DataRow[] drPaid_3 = dt.Select("Headname = 'Paid_3'", "");
            DataRow[] drPaid_4 = dt.Select("Headname = 'Paid_4'", "");
            DataRow[] drTotalPaid = dt.Select("Headname = 'TotalPaid'", "");
            DataRow[] drBalLiability = dt.Select("Headname = 'BalLiability'", "");
            DataRow[] drITCUtilized = dt.Select("Headname = 'ITCUtilized'", "");
            DataRow[] drBalanceITC = dt.Select("Headname = 'BalanceITC'", "");


            #region  Credit Utilization in Tax

            // The section heading is underlined at size 9. The false flag that follows turns
            // underlining off before the tables.
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            fontbold = true;
            mrtf.FontUnderline(ref fontbold);
            TypeText = "Credit Utilization in Tax:";
            mrtf.TypeText(ref TypeText);

            fontbold = false;
            mrtf.FontUnderline(ref fontbold);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            #region table1

            TableAlignment = "C";
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;

            // Eight columns: a 2300 label, 1300 Payable, four 1100 columns for the tax heads, and
            // 1300 each for Total Paid and Balance Liability (2300+1300+4×1100+1300+1300 = 10600).
            rtfFunc.DefineArray(ref colwidth,
            new clspcommon().DArrwid(new object[] { 
                        2300,
                        1300, 
                        1100,
                        1100, 
                        1100, 
                        1100,
                        1300,
                      1300 }));

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                            ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                           ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                            ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                           inncol, ref MergeValue, ref TopBotBothBorder,
                            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The IGST, CGST, SGST and CESS headings sit over the four 1100 columns. In the detail
            // table these columns hold Paid_1 to Paid_4, so Paid_1 prints under IGST and Paid_4
            // under CESS.
            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "","","\\C","IGST","\\C","CGST","\\C","SGST",
                                                            "\\C","CESS","","" });

            decimal ITCAVBL_I = 0, ITCAVBL_C = 0, ITCAVBL_S = 0, ITCAVBL_CE = 0;
            if (drItc_AVBL.Length > 0)
            {
                // Each cell is turned into text and parsed with CDec; a row that exists but has an
                // empty cell still passes through CDec.
                ITCAVBL_I = clsgstprint.CDec(drItc_AVBL[0]["IGST"].ToString());
                ITCAVBL_C = clsgstprint.CDec(drItc_AVBL[0]["CGST"].ToString());
                ITCAVBL_S = clsgstprint.CDec(drItc_AVBL[0]["SGST"].ToString());
                ITCAVBL_CE = clsgstprint.CDec(drItc_AVBL[0]["CESS"].ToString());
            }
            decimal Payable_I = 0, Payable_C = 0, Payable_S = 0, Payable_CE = 0;
            if (drPayable.Length > 0)
            {
                Payable_I = clsgstprint.CDec(drPayable[0]["IGST"].ToString());
                Payable_C = clsgstprint.CDec(drPayable[0]["CGST"].ToString());
                Payable_S = clsgstprint.CDec(drPayable[0]["SGST"].ToString());
                Payable_CE = clsgstprint.CDec(drPayable[0]["CESS"].ToString());
            }
            decimal Paid_1_I = 0, Paid_1_C = 0, Paid_1_S = 0, Paid_1_CE = 0;
            decimal Paid_2_I = 0, Paid_2_C = 0, Paid_2_S = 0, Paid_2_CE = 0;
            decimal Paid_3_I = 0, Paid_3_C = 0, Paid_3_S = 0, Paid_3_CE = 0;
            decimal Paid_4_I = 0, Paid_4_C = 0, Paid_4_S = 0, Paid_4_CE = 0;
            if (drPaid_1.Length > 0)
            {
                Paid_1_I = clsgstprint.CDec(drPaid_1[0]["IGST"].ToString());
                Paid_1_C = clsgstprint.CDec(drPaid_1[0]["CGST"].ToString());
                Paid_1_S = clsgstprint.CDec(drPaid_1[0]["SGST"].ToString());
                Paid_1_CE = clsgstprint.CDec(drPaid_1[0]["CESS"].ToString());
            }
            if (drPaid_2.Length > 0)
            {
                Paid_2_I = clsgstprint.CDec(drPaid_2[0]["IGST"].ToString());
                Paid_2_C = clsgstprint.CDec(drPaid_2[0]["CGST"].ToString());
                Paid_2_S = clsgstprint.CDec(drPaid_2[0]["SGST"].ToString());
                Paid_2_CE = clsgstprint.CDec(drPaid_2[0]["CESS"].ToString());
            }
            if (drPaid_3.Length > 0)
            {
                Paid_3_I = clsgstprint.CDec(drPaid_3[0]["IGST"].ToString());
                Paid_3_C = clsgstprint.CDec(drPaid_3[0]["CGST"].ToString());
                Paid_3_S = clsgstprint.CDec(drPaid_3[0]["SGST"].ToString());
                Paid_3_CE = clsgstprint.CDec(drPaid_3[0]["CESS"].ToString());
            }
            if (drPaid_4.Length > 0)
            {
                Paid_4_I = clsgstprint.CDec(drPaid_4[0]["IGST"].ToString());
                Paid_4_C = clsgstprint.CDec(drPaid_4[0]["CGST"].ToString());
                Paid_4_S = clsgstprint.CDec(drPaid_4[0]["SGST"].ToString());
                Paid_4_CE = clsgstprint.CDec(drPaid_4[0]["CESS"].ToString());
            }

            decimal TotalPaid_I = 0, TotalPaid_C = 0, TotalPaid_S = 0, TotalPaid_CE = 0;
            if (drTotalPaid.Length > 0)
            {
                TotalPaid_I = clsgstprint.CDec(drTotalPaid[0]["IGST"].ToString());
                TotalPaid_C = clsgstprint.CDec(drTotalPaid[0]["CGST"].ToString());
                TotalPaid_S = clsgstprint.CDec(drTotalPaid[0]["SGST"].ToString());
                TotalPaid_CE = clsgstprint.CDec(drTotalPaid[0]["CESS"].ToString());
            }
            decimal BalLiability_I = 0, BalLiability_C = 0, BalLiability_S = 0, BalLiability_CE = 0;
            if (drBalLiability.Length > 0)
            {
                BalLiability_I = clsgstprint.CDec(drBalLiability[0]["IGST"].ToString());
                BalLiability_C = clsgstprint.CDec(drBalLiability[0]["CGST"].ToString());
                BalLiability_S = clsgstprint.CDec(drBalLiability[0]["SGST"].ToString());
                BalLiability_CE = clsgstprint.CDec(drBalLiability[0]["CESS"].ToString());
            }

            decimal ITCUtilised_I = 0, ITCUtilised_C = 0, ITCUtilised_S = 0, ITCUtilised_CE = 0;
            if (drITCUtilized.Length > 0)
            {
                ITCUtilised_I = clsgstprint.CDec(drITCUtilized[0]["IGST"].ToString());
                ITCUtilised_C = clsgstprint.CDec(drITCUtilized[0]["CGST"].ToString());
                ITCUtilised_S = clsgstprint.CDec(drITCUtilized[0]["SGST"].ToString());
                ITCUtilised_CE = clsgstprint.CDec(drITCUtilized[0]["CESS"].ToString());
            }
            decimal BalanceITC_I = 0, BalanceITC_C = 0, BalanceITC_S = 0, BalanceITC_CE = 0;
            if (drBalanceITC.Length > 0)
            {
                BalanceITC_I = clsgstprint.CDec(drBalanceITC[0]["IGST"].ToString());
                BalanceITC_C = clsgstprint.CDec(drBalanceITC[0]["CGST"].ToString());
                BalanceITC_S = clsgstprint.CDec(drBalanceITC[0]["SGST"].ToString());
                BalanceITC_CE = clsgstprint.CDec(drBalanceITC[0]["CESS"].ToString());
            }



            // Available ITC (A) spreads its four tax-head amounts across the same four columns as
            // the headings above it, with the last two columns left empty.
            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\R", "\\B", "Available ITC", "\\R","(A)","\\C",printCDEC(ITCAVBL_I),
                "\\C",printCDEC(ITCAVBL_C),"\\C",printCDEC(ITCAVBL_S),"\\C",printCDEC(ITCAVBL_CE),"","" });


            mrtf.EndTable();
            #endregion table1

            #region table2
            // The 4400 column is exactly the four 1100 tax-head columns (4×1100), so "Paid through
            // ITC of" sits over all four heads in the tables above and below.
            rtfFunc.DefineArray(ref colwidth,
            new clspcommon().DArrwid(new object[] { 
                        2300,1300,4400,1300,1300}));

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                            ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                           ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                            ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                           inncol, ref MergeValue, ref TopBotBothBorder,
                            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\L", "\\B", "Outwards liability", "\\B", "\\C", "Payable", 
                                                                "\\B", "\\C", "Paid through ITC of",  "\\B", "\\C", "Total Paid",
                                                                "\\B", "\\C", "Balance Liability"  });

            // The letter codes match the Payable, Total Paid and Balance Liability columns. The
            // B3=B1-B2 relation is shown as a label only, because BalLiability is read from the
            // data.
            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "", "\\C", "(B1)", "\\B", "\\C", "" , "\\C", "(B2)",  
                                                               "\\C", "(B3=B1-B2)"});

            mrtf.EndTable();
            #endregion table2


            #region table3 

            // Repeats table1's widths so the detail rows align with the tax-head headings above.
            rtfFunc.DefineArray(ref colwidth,
            new clspcommon().DArrwid(new object[] { 
                        2300,
                        1300, 
                        1100,
                        1100, 
                        1100, 
                        1100,
                        1300,
                      1300 }));

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                            ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                           ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                            ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                           inncol, ref MergeValue, ref TopBotBothBorder,
                            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);



            // One row per tax head: Payable, then Paid_1 to Paid_4, TotalPaid and BalLiability for
            // that head. The CGST, SGST and CESS rows below follow the same pattern with their own
            // suffix.
            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\L","IGST","\\R",printCDEC(Payable_I),
                "\\R",printCDEC(Paid_1_I),"\\R",printCDEC(Paid_2_I),    "\\R",printCDEC(Paid_3_I),"\\R",printCDEC(Paid_4_I),
                "\\R",printCDEC(TotalPaid_I),"\\R",printCDEC(BalLiability_I)
                                                            });


            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\L","CGST","\\R",printCDEC(Payable_C),
                "\\R",printCDEC(Paid_1_C),"\\R",printCDEC(Paid_2_C),    "\\R",printCDEC(Paid_3_C),"\\R",printCDEC(Paid_4_C),
                "\\R",printCDEC(TotalPaid_C),"\\R",printCDEC(BalLiability_C)
                                                            });


                        
            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\L","SGST","\\R",printCDEC(Payable_S),
                "\\R",printCDEC(Paid_1_S),"\\R",printCDEC(Paid_2_S),    "\\R",printCDEC(Paid_3_S),"\\R",printCDEC(Paid_4_S),
                "\\R",printCDEC(TotalPaid_S),"\\R",printCDEC(BalLiability_S)
                                                            });


            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\L","CESS","\\R",printCDEC(Payable_CE),
                "\\R",printCDEC(Paid_1_CE),"\\R",printCDEC(Paid_2_CE),    "\\R",printCDEC(Paid_3_CE),"\\R",printCDEC(Paid_4_CE),
                "\\R",printCDEC(TotalPaid_CE),"\\R",printCDEC(BalLiability_CE)
                                                            });

            // Total ITC Utilized is laid out across the columns instead of down them. Its four
            // amounts fill the Payable column and the first three Paid columns, one per tax head,
            // and the last two cells stay empty.
            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\B","\\R", "Total ITC Utilized", "\\R", "(B)","\\R", printCDEC(ITCUtilised_I)
                                                              ,"\\R",printCDEC(ITCUtilised_C),"\\R",printCDEC(ITCUtilised_S),"\\R",printCDEC(ITCUtilised_CE)
                                                              ,"\\R","","\\R",""
                                                            });
            
            // Balance ITC (C) uses the same crosswise layout. Its values come from the BalanceITC
            // row and are not worked out as A minus B here.
            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\L", "Balance ITC after utilization", "\\R", "(C=A-B)", "\\R",printCDEC(BalanceITC_I)
                                                              ,"\\R",printCDEC(BalanceITC_C),"\\R",printCDEC(BalanceITC_S),"\\R",printCDEC(BalanceITC_CE)
                                                              ,"\\R","","\\R",""
                                                            });



            mrtf.EndTable();

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            // Leaves the table alignment as "C" for the next section.
            TableAlignment = "C";

            #endregion table3

            #endregion
        }

        /// <summary>
        /// Prints the cash section as a two-row header and a data table. Row 1 groups the columns
        /// and row 2 splits the Reverse Charge and Outward Tax groups into Liability and Utilize
        /// Cash. Each tax head is read from its own Headname row, including a TOTAL column for the
        /// Total row, and is printed without any calculation.
        /// </summary>
        private void PrintCashUtilizationinTax(RTF mrtf, DataTable dt)
        {
            #region  Cash Utilization in Tax
            
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            fontbold = true;
            mrtf.FontUnderline(ref fontbold);
            TypeText = "Cash Utilization in Tax:";
            mrtf.TypeText(ref TypeText);

            fontbold = false;
            mrtf.FontUnderline(ref fontbold);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            #region table1
            TableAlignment = "C";
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;

            // Row-1 widths: 2200 equals the two 1100 columns under Reverse Charge in row 2, and
            // 2300 equals the 1100 and 1200 columns under Outward Tax. The total is
            // 1100+1100+2200+1300+2300+1300+1300 = 10600.
            rtfFunc.DefineArray(ref colwidth,
            new clspcommon().DArrwid(new object[] { 
                        1100, 
                        1100,
                        2200,
                        1300, 
                        2300,
                        1300,
                      1300 }));

            // Columns 1, 2, 4, 6 and 7 of row 1 line up with columns 1, 2, 5, 8 and 9 of row 2.
            // For example, Cash Balance After RC is column 4 here and column 5 below.
            rtfFunc.DefineArray(ref  MergeCols1, new object[] { 1, 2, 4, 6, 7 });

            rtfFunc.DefineArray(ref  MergeCols2, new object[] { 1, 2, 4, 6, 7 });


            // Marks this table as the first row of the merged header.
            MergeRowNo = 1;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                            ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                           ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                            ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                           inncol, ref MergeValue, ref TopBotBothBorder,
                            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The leading empty string is the blank first cell above the tax-head labels. The
            // merged columns repeat their text in row 2.
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "", "\\C","\\B", "Available Cash As per GSTN", "\\B","\\C", "Reverse Charge","\\B","\\C","Cash Balance After RC","\\B",
                "\\C","Outward Tax","\\B","\\C","Cash Balance After Utilize","\\B","\\C","Balance Payable"});


            mrtf.EndTable();

            // Second header row: its merge list holds the row-2 positions of the same five columns
            // listed for row 1.
            MergeRowNo = 2;
            rtfFunc.DefineArray(ref  MergeCols1, new object[] { 1, 2, 5, 8, 9 });

            rtfFunc.DefineArray(ref  MergeCols2, new object[] { 1, 2, 5, 8, 9 });

                    // Nine columns: 1100×4 + 1300 + 1100 + 1200 + 1300 + 1300 = 10600. The data
                    // table below repeats these widths so it aligns with this header.
                    rtfFunc.DefineArray(ref colwidth,
            new clspcommon().DArrwid(new object[] { 
                        1100, 
                        1100,
                        1100, 
                        1100, 
                        1300, 
                        1100,
                        1200,
                      1300,
                    1300 }));

                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                                    ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                                   ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                                    ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                   inncol, ref MergeValue, ref TopBotBothBorder,
                                    ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


                    // Liability and Utilize Cash appear twice: first under Reverse Charge, then
                    // under Outward Tax.
                    rtfFunc.PrintInTable(ref mrtf, new Object[] { "", "\\C", "\\B", "Available Cash As per GSTN", "\\B","\\C", "Liability",
                        "\\B","\\C", "Utilize Cash", "\\B","\\C","Cash Balance After RC","\\B",
                "\\C","Liability","\\B","\\C","Utilize Cash","\\B","\\C","Cash Balance After Utilize","\\B","\\C","Balance Payable"});


                    mrtf.EndTable();
            #endregion table1

            #region table2

                // The variable names do not match their content. Reading by Headname, Cash_AVBL
                // fills column (1), RCLiability (2), RCUtilized (3), CashBal_af_rc (4),
                // OTLiability (5), OTUtilized (6), CashBal_af_utilize (7) and BalPayable (8).
                DataRow[] drOutward_IGST = dt.Select("Headname='Cash_AVBL'", "");
                DataRow[] drOutward_CGST = dt.Select("Headname='RCLiability'", "");
                DataRow[] drOutward_SGST = dt.Select("Headname='RCUtilized'", "");
                DataRow[] drOutward_CESS = dt.Select("Headname='CashBal_af_rc'", "");
                DataRow[] drOutward_TOTAL = dt.Select("Headname='OTLiability'", "");

                DataRow[] drRcInward_IGST = dt.Select("Headname='OTUtilized'", "");
                DataRow[] drRcInward_CGST = dt.Select("Headname='CashBal_af_utilize'", "");
                DataRow[] drRcInward_SGST = dt.Select("Headname='BalPayable'", "");
              
            // Each group keeps IGST, CGST, SGST and CESS for the tax-head rows, plus a TOTAL value
            // used only by the Total row.
            decimal OWTotal_I = 0, OWTotal_C = 0, OWTotal_S = 0, OWTotal_CE = 0, OWTotal = 0;
            decimal RCTotal_I = 0, RCTotal_C = 0, RCTotal_S = 0, RCTotal_CE = 0, RCTotal = 0;
            decimal RCPaid_I = 0, RCPaid_C = 0, RCPaid_S = 0, RCPaid_CE = 0, RCPaid_TOTAL = 0;
            decimal CashBalRC_I = 0, CashBalRC_C = 0, CashBalRC_S = 0, CashBalRC_CE = 0, CashBalRC_TOTAL = 0;
            decimal Liablity_I = 0, Liablity_C = 0, Liablity_S = 0, Liablity_CE = 0, Liablity_TOTAL = 0;
            decimal UtilizeCash_I = 0, UtilizeCash_C = 0, UtilizeCash_S = 0, UtilizeCash_CE = 0, UtilizeCash_TOTAL = 0;
            decimal CashBalUtilize_I = 0, CashBalUtilize_C = 0, CashBalUtilize_S = 0, CashBalUtilize_CE = 0, CashBalUtilize_TOTAL = 0;
            decimal BalPayable_I = 0, BalPayable_C = 0, BalPayable_S = 0, BalPayable_CE = 0, BalPayable_TOTAL = 0;

            // As in the ITC section, only the first matching row is read, and a missing Headname
            // leaves zeros that print blank.
            if (drOutward_IGST.Length > 0)
            {
                OWTotal_I = clsgstprint.CDec(drOutward_IGST[0]["IGST"].ToString());
                OWTotal_C = clsgstprint.CDec(drOutward_IGST[0]["CGST"].ToString());
                OWTotal_S = clsgstprint.CDec(drOutward_IGST[0]["SGST"].ToString());
                OWTotal_CE = clsgstprint.CDec(drOutward_IGST[0]["CESS"].ToString());
                OWTotal = clsgstprint.CDec(drOutward_IGST[0]["TOTAL"].ToString());
            }

            if (drOutward_CGST.Length > 0)
            {
                RCTotal_I = clsgstprint.CDec(drOutward_CGST[0]["IGST"].ToString());
                RCTotal_C = clsgstprint.CDec(drOutward_CGST[0]["CGST"].ToString());
                RCTotal_S = clsgstprint.CDec(drOutward_CGST[0]["SGST"].ToString());
                RCTotal_CE = clsgstprint.CDec(drOutward_CGST[0]["CESS"].ToString());
                RCTotal = clsgstprint.CDec(drOutward_CGST[0]["TOTAL"].ToString());
            }
            if (drOutward_SGST.Length > 0)
            {
                RCPaid_I = clsgstprint.CDec(drOutward_SGST[0]["IGST"].ToString());
                RCPaid_C = clsgstprint.CDec(drOutward_SGST[0]["CGST"].ToString());
                RCPaid_S = clsgstprint.CDec(drOutward_SGST[0]["SGST"].ToString());
                RCPaid_CE = clsgstprint.CDec(drOutward_SGST[0]["CESS"].ToString());
                RCPaid_TOTAL = clsgstprint.CDec(drOutward_SGST[0]["TOTAL"].ToString());
            }
            if (drOutward_CESS.Length > 0)
            {
                CashBalRC_I = clsgstprint.CDec(drOutward_CESS[0]["IGST"].ToString());
                CashBalRC_C = clsgstprint.CDec(drOutward_CESS[0]["CGST"].ToString());
                CashBalRC_S = clsgstprint.CDec(drOutward_CESS[0]["SGST"].ToString());
                CashBalRC_CE = clsgstprint.CDec(drOutward_CESS[0]["CESS"].ToString());
                CashBalRC_TOTAL = clsgstprint.CDec(drOutward_CESS[0]["TOTAL"].ToString());
            }
            if (drOutward_TOTAL.Length > 0)
            {
                Liablity_I = clsgstprint.CDec(drOutward_TOTAL[0]["IGST"].ToString());
                Liablity_C = clsgstprint.CDec(drOutward_TOTAL[0]["CGST"].ToString());
                Liablity_S = clsgstprint.CDec(drOutward_TOTAL[0]["SGST"].ToString());
                Liablity_CE = clsgstprint.CDec(drOutward_TOTAL[0]["CESS"].ToString());
                Liablity_TOTAL = clsgstprint.CDec(drOutward_TOTAL[0]["TOTAL"].ToString());
            }
            if (drRcInward_IGST.Length > 0)
            {
                UtilizeCash_I = clsgstprint.CDec(drRcInward_IGST[0]["IGST"].ToString());
                UtilizeCash_C = clsgstprint.CDec(drRcInward_IGST[0]["CGST"].ToString());
                UtilizeCash_S = clsgstprint.CDec(drRcInward_IGST[0]["SGST"].ToString());
                UtilizeCash_CE = clsgstprint.CDec(drRcInward_IGST[0]["CESS"].ToString());
                UtilizeCash_TOTAL = clsgstprint.CDec(drRcInward_IGST[0]["TOTAL"].ToString());
            }
            if (drRcInward_CGST.Length > 0)
            {
                CashBalUtilize_I = clsgstprint.CDec(drRcInward_CGST[0]["IGST"].ToString());
                CashBalUtilize_C = clsgstprint.CDec(drRcInward_CGST[0]["CGST"].ToString());
                CashBalUtilize_S = clsgstprint.CDec(drRcInward_CGST[0]["SGST"].ToString());
                CashBalUtilize_CE = clsgstprint.CDec(drRcInward_CGST[0]["CESS"].ToString());
                CashBalUtilize_TOTAL = clsgstprint.CDec(drRcInward_CGST[0]["TOTAL"].ToString());
            }
            if (drRcInward_SGST.Length > 0)
            {
                BalPayable_I = clsgstprint.CDec(drRcInward_SGST[0]["IGST"].ToString());
                BalPayable_C = clsgstprint.CDec(drRcInward_SGST[0]["CGST"].ToString());
                BalPayable_S = clsgstprint.CDec(drRcInward_SGST[0]["SGST"].ToString());
                BalPayable_CE = clsgstprint.CDec(drRcInward_SGST[0]["CESS"].ToString());
                BalPayable_TOTAL = clsgstprint.CDec(drRcInward_SGST[0]["TOTAL"].ToString());
            }

                    // Resetting MergeRowNo to 0 and both merge lists to {0} stops the data table
                    // from being treated as part of the merged header. The annexures and the
                    // footnote also rely on this reset.
                    MergeRowNo = 0;
                        rtfFunc.DefineArray(ref  MergeCols1, new object[] { 0 });

                        rtfFunc.DefineArray(ref  MergeCols2, new object[] { 0 });


                        rtfFunc.DefineArray(ref colwidth,
                        new clspcommon().DArrwid(new object[] { 
                                    1100, 
                                    1100,
                                    1100, 
                                    1100, 
                                    1300, 
                                    1100,
                                    1200,
                                  1300,
                                1300}));

                        mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                                       ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                                        ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                                       inncol, ref MergeValue, ref TopBotBothBorder,
                                        ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                        // Formula labels for columns (1) to (8), such as (8=2-3+5-6). They are
                        // printed as text; the code does not check them against the values.
                        rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\R", "(D)", "\\C","(1)","\\C", "(2)",
                                                              "\\C", "(3=1 or 2 w.e.l.)", "\\C","(4=1-3)","\\C",
                                                              "(5=B3)","\\C","(6=4 or 5 w.e.l.)","\\C",
                        "(7=4-6)","\\C","(8=2-3+5-6)"});

                           
                        // Tax-head rows print the eight amounts in column order (1) to (8), each
                        // formatted by printCDEC.
                        rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\L","IGST"
                                                            ,"\\R", printCDEC(OWTotal_I),"\\R", printCDEC(RCTotal_I),"\\R", printCDEC(RCPaid_I),
                                                            "\\R", printCDEC(CashBalRC_I),"\\R", printCDEC(Liablity_I),"\\R",printCDEC(UtilizeCash_I),
                                                            "\\R", printCDEC(CashBalUtilize_I), "\\R",printCDEC(BalPayable_I)
                                                            });

                        rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\L","CGST"
                                                            ,"\\R", printCDEC(OWTotal_C),"\\R", printCDEC(RCTotal_C),"\\R", printCDEC(RCPaid_C),
                                                            "\\R", printCDEC(CashBalRC_C),"\\R", printCDEC(Liablity_C),"\\R",printCDEC(UtilizeCash_C),
                                                            "\\R", printCDEC(CashBalUtilize_C), "\\R",printCDEC(BalPayable_C)
                                                            });

                        
                        rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\L","SGST"
                                                            ,"\\R", printCDEC(OWTotal_S),"\\R", printCDEC(RCTotal_S),"\\R", printCDEC(RCPaid_S),
                                                            "\\R", printCDEC(CashBalRC_S),"\\R", printCDEC(Liablity_S),"\\R",printCDEC(UtilizeCash_S),
                                                            "\\R", printCDEC(CashBalUtilize_S), "\\R",printCDEC(BalPayable_S)
                                                            });

                        rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\L","CESS"
                                                            ,"\\R", printCDEC(OWTotal_CE),"\\R", printCDEC(RCTotal_CE),"\\R", printCDEC(RCPaid_CE),
                                                            "\\R", printCDEC(CashBalRC_CE),"\\R", printCDEC(Liablity_CE),"\\R",printCDEC(UtilizeCash_CE),
                                                            "\\R", printCDEC(CashBalUtilize_CE), "\\R",printCDEC(BalPayable_CE)
                                                            });

                       
                        // The Total row takes each column's amount from the TOTAL field of the
                        // same Headname row instead of adding up the four rows above it.
                        rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\B","\\R","Total"
                                                            ,"\\R", printCDEC(OWTotal),"\\R", printCDEC(RCTotal),"\\R", printCDEC(RCPaid_TOTAL),
                                                            "\\R", printCDEC(CashBalRC_TOTAL),"\\R", printCDEC(Liablity_TOTAL),"\\R",printCDEC(UtilizeCash_TOTAL),
                                                            "\\R", printCDEC(CashBalUtilize_TOTAL), "\\R",printCDEC(BalPayable_TOTAL)
                                                            });


                        mrtf.EndTable();

                        mrtf.NewParaGraph();
                        TableAlignment = "C";

            #endregion table2
            #endregion
        }

        /// <summary>
        /// Prints the interest and late-fee section from the CashOther table. Eight Headnames, four
        /// for interest and four for fees, each give per-head amounts and a TOTAL, and they fill a
        /// two-row header and a data table built the same way as the cash section.
        /// </summary>
        private void PrintCashUtilizationinOtherLability(RTF mrtf, DataTable dt)
        {
            // Only the first row for each Headname is read; missing names leave zeros, which print
            // blank.
            DataRow[] drInt_AvblCash_GSTN = dt.Select("Headname='Int_AvblCash_GSTN'","");
            DataRow[] drInt_Liability = dt.Select("Headname='Int_Liability'","");
            DataRow[] drInt_Utilized = dt.Select("Headname='Int_Utilized'","");
            DataRow[] drInt_BalPayable = dt.Select("Headname='Int_BalPayable'","");
            DataRow[] drFee_AvblCash_GSTN = dt.Select("Headname='Fee_AvblCash_GSTN'","");
            DataRow[] drFee_Liability = dt.Select("Headname='Fee_Liability'","");
            DataRow[] drFee_Utilized = dt.Select("Headname='Fee_Utilized'","");
            DataRow[] drFee_BalPayable = dt.Select("Headname='Fee_BalPayable'","");
            
            decimal Int_AvblCash_GSTN_I=0, Int_AvblCash_GSTN_C=0, Int_AvblCash_GSTN_S=0, Int_AvblCash_GSTN_CE=0, Int_AvblCash_GSTN_Total=0;
            decimal Int_Liability_I=0, Int_Liability_C=0, Int_Liability_S=0, Int_Liability_CE=0, Int_Liability_Total=0;
            decimal Int_Utilized_I=0, Int_Utilized_C=0, Int_Utilized_S=0, Int_Utilized_CE=0, Int_Utilized_Total=0;
            decimal Int_BalPayable_I=0, Int_BalPayable_C=0, Int_BalPayable_S=0, Int_BalPayable_CE=0, Int_BalPayable_Total=0;
            decimal Fee_AvblCash_GSTN_I=0, Fee_AvblCash_GSTN_C=0, Fee_AvblCash_GSTN_S=0, Fee_AvblCash_GSTN_CE=0, Fee_AvblCash_GSTN_Total=0;
            decimal Fee_Liability_I=0, Fee_Liability_C=0, Fee_Liability_S=0, Fee_Liability_CE=0, Fee_Liability_Total=0;
            decimal Fee_Utilized_I=0, Fee_Utilized_C=0, Fee_Utilized_S=0, Fee_Utilized_CE=0, Fee_Utilized_Total=0;
            decimal Fee_BalPayable_I=0, Fee_BalPayable_C=0, Fee_BalPayable_S=0, Fee_BalPayable_CE=0, Fee_BalPayable_Total=0;
            if (drInt_AvblCash_GSTN.Length > 0)
            {
                Int_AvblCash_GSTN_I = clsgstprint.CDec(drInt_AvblCash_GSTN[0]["IGST"].ToString());
                Int_AvblCash_GSTN_C = clsgstprint.CDec(drInt_AvblCash_GSTN[0]["CGST"].ToString());
                Int_AvblCash_GSTN_S = clsgstprint.CDec(drInt_AvblCash_GSTN[0]["SGST"].ToString());
                Int_AvblCash_GSTN_CE = clsgstprint.CDec(drInt_AvblCash_GSTN[0]["CESS"].ToString());
                Int_AvblCash_GSTN_Total = clsgstprint.CDec(drInt_AvblCash_GSTN[0]["TOTAL"].ToString());
            }
            if (drInt_Liability.Length > 0)
            {
                Int_Liability_I = clsgstprint.CDec(drInt_Liability[0]["IGST"].ToString());
                Int_Liability_C = clsgstprint.CDec(drInt_Liability[0]["CGST"].ToString());
                Int_Liability_S = clsgstprint.CDec(drInt_Liability[0]["SGST"].ToString());
                Int_Liability_CE = clsgstprint.CDec(drInt_Liability[0]["CESS"].ToString());
                Int_Liability_Total = clsgstprint.CDec(drInt_Liability[0]["TOTAL"].ToString());
            }
            if (drInt_Utilized.Length > 0)
            {
                Int_Utilized_I = clsgstprint.CDec(drInt_Utilized[0]["IGST"].ToString());
                Int_Utilized_C = clsgstprint.CDec(drInt_Utilized[0]["CGST"].ToString());
                Int_Utilized_S = clsgstprint.CDec(drInt_Utilized[0]["SGST"].ToString());
                Int_Utilized_CE = clsgstprint.CDec(drInt_Utilized[0]["CESS"].ToString());
                Int_Utilized_Total = clsgstprint.CDec(drInt_Utilized[0]["TOTAL"].ToString());
            }
            if (drInt_BalPayable.Length > 0)
            {
                Int_BalPayable_I = clsgstprint.CDec(drInt_BalPayable[0]["IGST"].ToString());
                Int_BalPayable_C = clsgstprint.CDec(drInt_BalPayable[0]["CGST"].ToString());
                Int_BalPayable_S = clsgstprint.CDec(drInt_BalPayable[0]["SGST"].ToString());
                Int_BalPayable_CE = clsgstprint.CDec(drInt_BalPayable[0]["CESS"].ToString());
                Int_BalPayable_Total = clsgstprint.CDec(drInt_BalPayable[0]["TOTAL"].ToString());
            }

            if (drFee_AvblCash_GSTN.Length > 0)
            {
                Fee_AvblCash_GSTN_I = clsgstprint.CDec(drFee_AvblCash_GSTN[0]["IGST"].ToString());
                Fee_AvblCash_GSTN_C = clsgstprint.CDec(drFee_AvblCash_GSTN[0]["CGST"].ToString());
                Fee_AvblCash_GSTN_S = clsgstprint.CDec(drFee_AvblCash_GSTN[0]["SGST"].ToString());
                Fee_AvblCash_GSTN_CE = clsgstprint.CDec(drFee_AvblCash_GSTN[0]["CESS"].ToString());
                Fee_AvblCash_GSTN_Total = clsgstprint.CDec(drFee_AvblCash_GSTN[0]["TOTAL"].ToString());
            }
            if (drFee_Liability.Length > 0)
            {
                Fee_Liability_I = clsgstprint.CDec(drFee_Liability[0]["IGST"].ToString());
                Fee_Liability_C = clsgstprint.CDec(drFee_Liability[0]["CGST"].ToString());
                Fee_Liability_S = clsgstprint.CDec(drFee_Liability[0]["SGST"].ToString());
                Fee_Liability_CE = clsgstprint.CDec(drFee_Liability[0]["CESS"].ToString());
                Fee_Liability_Total = clsgstprint.CDec(drFee_Liability[0]["TOTAL"].ToString());
            }
            if (drFee_Utilized.Length > 0)
            {
                Fee_Utilized_I = clsgstprint.CDec(drFee_Utilized[0]["IGST"].ToString());
                Fee_Utilized_C = clsgstprint.CDec(drFee_Utilized[0]["CGST"].ToString());
                Fee_Utilized_S = clsgstprint.CDec(drFee_Utilized[0]["SGST"].ToString());
                Fee_Utilized_CE = clsgstprint.CDec(drFee_Utilized[0]["CESS"].ToString());
                Fee_Utilized_Total = clsgstprint.CDec(drFee_Utilized[0]["TOTAL"].ToString());
            }
            if (drFee_BalPayable.Length > 0)
            {
                Fee_BalPayable_I = clsgstprint.CDec(drFee_BalPayable[0]["IGST"].ToString());
                Fee_BalPayable_C = clsgstprint.CDec(drFee_BalPayable[0]["CGST"].ToString());
                Fee_BalPayable_S = clsgstprint.CDec(drFee_BalPayable[0]["SGST"].ToString());
                Fee_BalPayable_CE = clsgstprint.CDec(drFee_BalPayable[0]["CESS"].ToString());
                Fee_BalPayable_Total = clsgstprint.CDec(drFee_BalPayable[0]["TOTAL"].ToString());
            }

            #region  Cash Utilization in Other Lability

            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            fontbold = true;
            mrtf.FontUnderline(ref fontbold);
            // Heading text for the section, printed underlined at size 9.
            TypeText = "Cash Utilization in Other Lability:";
            mrtf.TypeText(ref TypeText);

            fontbold = false;
            mrtf.FontUnderline(ref fontbold);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            #region table1
            TableAlignment = "C";
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            
            // Row-1 widths: each 4700 group covers four row-2 columns (1200+1200+1100+1200 for
            // interest and 1200+1100+1200+1200 for late fee), giving 1200+4700+4700 = 10600.
            rtfFunc.DefineArray(ref colwidth,
            new clspcommon().DArrwid(new object[] { 
                        1200, 
                        4700,
                        4700
                      }));

            // Only column 1, the blank label column, lines up between the two header rows.
            rtfFunc.DefineArray(ref  MergeCols1, new object[] { 1 });

            rtfFunc.DefineArray(ref  MergeCols2, new object[] { 1 });


            MergeRowNo = 1;
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                            ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                           ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                            ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                           inncol, ref MergeValue, ref TopBotBothBorder,
                            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new Object[] { "", "\\C","\\B", "Interest Charge", "\\B","\\C", "Late Fee Charge"});


            mrtf.EndTable();

            // The merge lists are not reset here, so this second header row keeps {1} from the row
            // above while MergeRowNo changes to 2.
            MergeRowNo = 2;
            rtfFunc.DefineArray(ref colwidth,
            new clspcommon().DArrwid(new object[] { 
                        1200, 
                        1200,
                        1200, 
                        1200, 
                        1100, 
                        1200,
                        1100,
                      1200,
                    1200 }));

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                            ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                           ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                            ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                           inncol, ref MergeValue, ref TopBotBothBorder,
                            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


             // Environment.NewLine inside the text splits each header cell over two lines.
             rtfFunc.PrintInTable(ref mrtf, new Object[] { "", "\\C", "\\B", "Available Cash" + Environment.NewLine + "As per GSTN", 
                                        "\\B","\\C", "Liability"+ Environment.NewLine + "As per GSTN",
                                        "\\B","\\C", "Utilize"+ Environment.NewLine + "(1 or 2 w.e.l.)",
                                        "\\B","\\C","Balance"+ Environment.NewLine +"Payable","\\B",
                                        "\\C","Available Cash"+ Environment.NewLine +"As per GSTN","\\B",
                                        "\\C","Liability"+ Environment.NewLine +"As per..","\\B","\\C","Utilize"+ Environment.NewLine +"(1 or 2 w.e.l.)"
                                        ,"\\B","\\C","Balance"+ Environment.NewLine +"Payable"
            });


             mrtf.EndTable();
            #endregion table1

             #region table2

             // Resets the merge state for the data table, as in the cash section, so the annexures
             // and footnote start without merged columns.
             MergeRowNo = 0;
             rtfFunc.DefineArray(ref  MergeCols1, new object[] { 0 });

             rtfFunc.DefineArray(ref  MergeCols2, new object[] { 0 });


             // Same widths as the second header row, so the data columns sit under their headings.
             rtfFunc.DefineArray(ref colwidth,
             new clspcommon().DArrwid(new object[] { 
                        1200, 
                        1200,
                        1200, 
                        1200, 
                        1100, 
                        1200,
                        1100,
                      1200,
                    1200 }));

             mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                             ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                            ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                             ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                            inncol, ref MergeValue, ref TopBotBothBorder,
                             ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

             // Column 1 is the row-label column. (1) to (4) are interest and (5) to (8) are late
             // fee, with formula labels printed as text.
             rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\R", "(E)", "\\C","(1)","\\C", "(2)",
                                                              "\\C", "(3)", "\\C","(4=2-3)","\\C",
                                                              "(5)","\\C","(6)","\\C",
                        "(7)","\\C","(8=6-7)"});



              // Each tax-head row prints interest available, liability, utilized and balance
              // payable, then the same four for fees.
              rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\L","IGST"
                                                            ,"\\R", printCDEC(Int_AvblCash_GSTN_I),"\\R", printCDEC(Int_Liability_I),"\\R", printCDEC(Int_Utilized_I),
                                                            "\\R", printCDEC(Int_BalPayable_I),"\\R", printCDEC(Fee_AvblCash_GSTN_I),"\\R",printCDEC(Fee_Liability_I),
                                                            "\\R", printCDEC(Fee_Utilized_I), "\\R",printCDEC(Fee_BalPayable_I)
                                                            });

                        rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\L","CGST"
                                                            ,"\\R", printCDEC(Int_AvblCash_GSTN_C),"\\R", printCDEC(Int_Liability_C),"\\R", printCDEC(Int_Utilized_C),
                                                            "\\R", printCDEC(Int_BalPayable_C),"\\R", printCDEC(Fee_AvblCash_GSTN_C),"\\R",printCDEC(Fee_Liability_C),
                                                            "\\R", printCDEC(Fee_Utilized_C), "\\R",printCDEC(Fee_BalPayable_C)
                                                            });

                        
                        rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\L","SGST"
                                                            ,"\\R", printCDEC(Int_AvblCash_GSTN_S),"\\R", printCDEC(Int_Liability_S),"\\R", printCDEC(Int_Utilized_S),
                                                            "\\R", printCDEC(Int_BalPayable_S),"\\R", printCDEC(Fee_AvblCash_GSTN_S),"\\R",printCDEC(Fee_Liability_S),
                                                            "\\R", printCDEC(Fee_Utilized_S), "\\R",printCDEC(Fee_BalPayable_S)
                                                            });

                        rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\L","CESS"
                                                            ,"\\R", printCDEC(Int_AvblCash_GSTN_CE),"\\R", printCDEC(Int_Liability_CE),"\\R", printCDEC(Int_Utilized_CE),
                                                            "\\R", printCDEC(Int_BalPayable_CE),"\\R", printCDEC(Fee_AvblCash_GSTN_CE),"\\R",printCDEC(Fee_Liability_CE),
                                                            "\\R", printCDEC(Fee_Utilized_CE), "\\R",printCDEC(Fee_BalPayable_CE)
                                                            });

                       
                        // Every cell in the Total row is bold. The values come from each
                        // Headname's TOTAL field and are not summed from the rows above.
                        rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\B","\\R","Total"
                                                            ,"\\B","\\R", printCDEC(Int_AvblCash_GSTN_Total),"\\B","\\R", printCDEC(Int_Liability_Total)
                                                            ,"\\B","\\R", printCDEC(Int_Utilized_Total),"\\B","\\R", printCDEC(Int_BalPayable_Total),
                                                            "\\B","\\R", printCDEC(Fee_AvblCash_GSTN_Total), "\\B","\\R",printCDEC(Fee_Liability_Total),
                                                            "\\B","\\R", printCDEC(Fee_Utilized_Total), "\\B","\\R",printCDEC(Fee_BalPayable_Total)
                                                            });


                        mrtf.EndTable();

                        mrtf.NewParaGraph();
                        TableAlignment = "C";
            #endregion table2
            #endregion
        }

        /// <summary>
        /// Prints the "Annexures" heading and the Annexure-1 table. The table has one row for each
        /// row of return table 0, with description, taxable value and the four tax heads, followed
        /// by a Total row summed in this method.
        /// </summary>
        private void PrintAnnexure1(RTF mrtf)
        {
            fontsize = "11";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontUnderline(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            TypeText = "Annexures";
            mrtf.TypeText(ref TypeText);


            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontUnderline(ref fontbold);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();


            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            fontbold = true;

            TypeText = "Annexure-1:  Details of Outward Supplies and inward supplies liable to reverse charge";
            mrtf.TypeText(ref TypeText);

            fontbold = false;
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();


            TableAlignment = "C";
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;

            // A 4300 description column, 1500 for taxable value and 1200 for each of the four tax
            // heads (4300+1500+4×1200 = 10600).
            rtfFunc.DefineArray(ref colwidth,
            new clspcommon().DArrwid(new object[] { 
                        4300, 
                        1500,
                        1200, 
                        1200, 
                        1200, 
                        1200}));

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                            ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                           ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                            ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                           inncol, ref MergeValue, ref TopBotBothBorder,
                            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Column headings, followed by a row of column numbers (1) to (6).
            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\C", "Nature of Supplies", 
                                                            "\\C", "Total Taxable value", "\\C","IGST",
                                                            "\\C","CGST","\\C","SGST/UT Tax","\\C","Cess" });

            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\C","(1)", "\\C","(2)", "\\C","(3)",
                                                            "\\C","(4)","\\C","(5)","\\C","(6)"});


            // Works on a copy of return table 0, so reading it here leaves dsgstr3b unchanged.
            DataTable dt = dsgstr3b.Tables[0].Copy();

            z1 = z2 = z3 = z4 = z5 = z6 = "";

            // Running totals for the Total row. Each starts at zero, so an empty table prints a
            // Total row with blank amounts.
            decimal tot_txval = 0, tot_igst = 0, tot_cgst = 0, tot_sgst = 0, tot_cess =0;
            foreach (DataRow dr in dt.Rows)
            {


                // Convert.ToString turns DBNull cells into empty strings before they are parsed.
                z1 = Convert.ToString(dr["descrip"]);
                z2 = Convert.ToString(dr["tot_txval"]);
                z3 = Convert.ToString(dr["igst"]);
                z4 = Convert.ToString(dr["cgst"]);
                z5 = Convert.ToString(dr["sgst"]);
                z6 = Convert.ToString(dr["cess"]);

                // The totals and each cell below parse through CDec.
                tot_txval += clsgstprint.CDec(z2);
                tot_igst += clsgstprint.CDec(z3);
                tot_cgst += clsgstprint.CDec(z4);
                tot_sgst += clsgstprint.CDec(z5);
                tot_cess += clsgstprint.CDec(z6);

                rtfFunc.PrintInTable(ref mrtf, new Object[] {"\\L", z1, "\\R", printCDEC(clsgstprint.CDec(z2)),
                                                                      "\\R", printCDEC(clsgstprint.CDec(z3)),
                                                                      "\\R", printCDEC(clsgstprint.CDec(z4)),
                                                                      "\\R", printCDEC(clsgstprint.CDec(z5)),
                                                                      "\\R", printCDEC(clsgstprint.CDec(z6))
                                                              });
            }

            // The totals are the sums of the parsed values. For example, IGST values of 100.00 and
            // 50.25 give 150.25; a total of zero or less prints blank.
            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\B", "\\L", "Total",
                                                                      "\\B","\\R", printCDEC(tot_txval),
                                                                      "\\B","\\R", printCDEC(tot_igst),
                                                                      "\\B","\\R", printCDEC(tot_cgst),
                                                                      "\\B","\\R", printCDEC(tot_sgst),
                                                                      "\\B","\\R", printCDEC(tot_cess)
                                                              });


            mrtf.EndTable();



            mrtf.NewParaGraph();

            TableAlignment = "C";
        }

        /// <summary>
        /// Prints the Annexure-2 table from return table 2. Each of the four rows, (A) to (D), is
        /// the sum of one group of rows chosen by mst_Id, with rows whose id is -1 left out.
        /// </summary>
        private void PrintAnnexure2(RTF mrtf)
        {
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            fontbold = true;

            TypeText = "Annexure-2:  Eligible ITC";
            mrtf.TypeText(ref TypeText);

            fontbold = false;
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();


            TableAlignment = "C";
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;

            // A 3800 detail column plus four 1700 tax-head columns (3800+4×1700 = 10600). The
            // merge state is still the {0} reset left by the utilization sections.
            rtfFunc.DefineArray(ref colwidth,
            new clspcommon().DArrwid(new object[] { 
                        3800, 
                        1700, 
                        1700, 
                        1700, 
                        1700
                      }));

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                            ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                           ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                            ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                           inncol, ref MergeValue, ref TopBotBothBorder,
                            ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\C", "Details", 
                                                            "\\C", "IGST", "\\C","CGST",
                                                            "\\C","SGST/UT Tax","\\C","Cess"});
            rtfFunc.PrintInTable(ref mrtf, new Object[] {  "\\C","(1)", "\\C","(2)", "\\C","(3)",
                                                            "\\C","(4)","\\C","(5)"});

            // Works on a copy of return table 2.
            DataTable dt = dsgstr3b.Tables[2].Copy();

            // Compute sums a column over the rows matching the filter. Its result is turned into
            // text and parsed with CDec, and each tax head is summed separately.
            decimal tax_igst = clsgstprint.CDec(dt.Compute("sum(igst)", "mst_Id='3B4_A' and id <> -1").ToString());
            decimal tax_cgst = clsgstprint.CDec(dt.Compute("sum(cgst)", "mst_Id='3B4_A' and id <> -1").ToString());
            decimal tax_sgst = clsgstprint.CDec(dt.Compute("sum(sgst)", "mst_Id='3B4_A' and id <> -1").ToString());
            decimal tax_cess = clsgstprint.CDec(dt.Compute("sum(cess)", "mst_Id='3B4_A' and id <> -1").ToString());

            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\L", "(A) ITC Available (whether in full or part)", "\\R", printCDEC(tax_igst),
                                                                      "\\R", printCDEC(tax_cgst),
                                                                      "\\R", printCDEC(tax_sgst),
                                                                      "\\R", printCDEC(tax_cess)
                                                              });


            // The same four sums are taken for ITC Reversed, reusing the tax variables.
            tax_igst = clsgstprint.CDec(dt.Compute("sum(igst)", "mst_Id='3B4_B' and id <> -1").ToString());
            tax_cgst = clsgstprint.CDec(dt.Compute("sum(cgst)", "mst_Id='3B4_B' and id <> -1").ToString());
            tax_sgst = clsgstprint.CDec(dt.Compute("sum(sgst)", "mst_Id='3B4_B' and id <> -1").ToString());
            tax_cess = clsgstprint.CDec(dt.Compute("sum(cess)", "mst_Id='3B4_B' and id <> -1").ToString());

            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\L", "(B) ITC Reversed", "\\R", printCDEC(tax_igst),
                                                                      "\\R", printCDEC(tax_cgst),
                                                                      "\\R", printCDEC(tax_sgst),
                                                                      "\\R", printCDEC(tax_cess)
                                                              });

            // The Net ITC row is summed from its own 3B4_C rows; it is not worked out here as (A)
            // minus (B).
            tax_igst = clsgstprint.CDec(dt.Compute("sum(igst)", "mst_Id='3B4_C' and id <> -1").ToString());
            tax_cgst = clsgstprint.CDec(dt.Compute("sum(cgst)", "mst_Id='3B4_C' and id <> -1").ToString());
            tax_sgst = clsgstprint.CDec(dt.Compute("sum(sgst)", "mst_Id='3B4_C' and id <> -1").ToString());
            tax_cess = clsgstprint.CDec(dt.Compute("sum(cess)", "mst_Id='3B4_C' and id <> -1").ToString());

            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\B","\\L", "(C) Net ITC Available (A) - (B)", 
                                                            "\\B","\\R", printCDEC(tax_igst),
                                                                      "\\B","\\R", printCDEC(tax_cgst),
                                                                      "\\B","\\R", printCDEC(tax_sgst),
                                                                      "\\B","\\R", printCDEC(tax_cess)
                                                              });
            
            // Ineligible ITC sums the 3B4_D rows. It is the last table row before PrintRTF adds
            // the footnote.
            tax_igst = clsgstprint.CDec(dt.Compute("sum(igst)", "mst_Id='3B4_D' and id <> -1").ToString());
            tax_cgst = clsgstprint.CDec(dt.Compute("sum(cgst)", "mst_Id='3B4_D' and id <> -1").ToString());
            tax_sgst = clsgstprint.CDec(dt.Compute("sum(sgst)", "mst_Id='3B4_D' and id <> -1").ToString());
            tax_cess = clsgstprint.CDec(dt.Compute("sum(cess)", "mst_Id='3B4_D' and id <> -1").ToString());

            rtfFunc.PrintInTable(ref mrtf, new Object[] { "\\L", "(D) Ineligible ITC", "\\R", printCDEC(tax_igst),
                                                                      "\\R", printCDEC(tax_cgst),
                                                                      "\\R", printCDEC(tax_sgst),
                                                                      "\\R", printCDEC(tax_cess)
                                                              });
            mrtf.EndTable();
        }
    }
}
