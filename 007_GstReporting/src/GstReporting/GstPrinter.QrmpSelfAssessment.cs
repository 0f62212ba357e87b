/*
 * Builds an RTF report of the QRMP self assessment for one month of a financial year and returns
 * whatever comanFunc.CloseRTFweb gives for the finished document. The method starts a fresh
 * document in the shared rtfDocument field. The mact field then picks the first-month branch, fed
 * by dtITC and dtCash, or the second-month branch, fed by dtITC_2 and dtCash_2. Each branch prints
 * a heading, a credit-utilization section and a cash-utilization section, reading amounts from
 * rows chosen by their HeadName value. Layout passes through shared fields such as Colwidth, the
 * border flags and the merge settings, and each must be set before the AddTable call that reads
 * it.
 */
using System;
using System.Web;
using System.Data;
using GSTRJson;
namespace GstReporting
{
    public partial class GstPrinter
    {
        #region For QRMP Self Ass RTF
        /// <summary>
        /// Takes the output path, the names used in the heading, the assessment year, a period
        /// value handed to getPeriodQRMP_selfAss, and ITC and cash tables for each of two months.
        /// Every amount is found by a HeadName filter, so the tables read here need a HeadName
        /// column plus IGST, CGST, SGST and CESS columns, and the cash tables also need a TOTAL
        /// column. A null ITC or cash table is accepted and leaves its figures blank or zero.
        /// </summary>
        public string print_QRMP_selfAss(string filepath, string extrapara, string cmpname, int AssYear, string period, DataTable dtITC, DataTable dtCash, DataTable dtCashOther, DataTable dtITC_2, DataTable dtCash_2, DataTable dtCashOther_2, string tradename)
        {
            // dr1 holds the matches of the latest HeadName lookup in an ITC table and dr2 those of
            // a cash table; each Select overwrites the array, and only element 0 is read right
            // after the Select that filled it.
            DataRow[] dr1 = null;
            DataRow[] dr2 = null;
            // tempRTF is a reusable buffer because TypeText takes its text by reference, and a
            // literal cannot be passed by reference; every heading line is assigned here first.
            string tempRTF = "";
            // FontBold also takes its flag by reference, so both values live in locals: boldtrue
            // turns bold on for the headings and boldfalse turns it off for the tables.
            bool boldfalse = false;
            bool boldtrue = true;
            // A new RtfDocument replaces whatever the shared field held, so each call starts from
            // an empty document; pageorientation is a field set to 1 here because PageSettings
            // reads it by reference on the next call.
            rtfDocument = new RTFDoc.RtfDocument(); pageorientation = 1;
            // The output path is handed to the document before any page setting or text, and this
            // same instance is the one later passed to CloseRTFweb.
            rtfDocument.Add(ref filepath);
            // Margins, first-page, printer-width, same-font and shrink settings are all class
            // fields passed by reference, so the page is laid out with whatever values the
            // instance holds now, and the call is able to write values back into them.
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            // Centre alignment is set before the first paragraph, so the trade name, register name
            // and captions that follow are centred.
            rtfDocument.Alignment("C");
            rtfDocument.NewParaGraph();
            // Arial goes through a local because FontName also needs a variable for its reference
            // parameter; no later call in this method changes the font name, so it holds for the
            // whole report.
            string strFont = "arial";            
            rtfDocument.FontName(ref strFont);

            // The financial-year caption is the assessment year followed by the next year, both as
            // plain integers: AssYear 100 gives "F.Y.:100-101", with no padding or trimming.
            string strmycaption = "F.Y.:" + AssYear + "-" + Convert.ToString(AssYear + 1);

            // Locals for the credit section. For each tax head they hold the payable amount, the
            // four paid amounts, total paid, balance liability, ITC utilized and balance ITC. They
            // are filled from HeadName rows and printed with no arithmetic between them.
            decimal dec_payigst1, dec_payicgst1, dec_paiisgst1, dec_paicess1, dec_totalpaidigst1, dec_totalpaaidicgst1, dec_totalpaiisgst1, dec_totalpaicess1, dec_balliabilityigst1, dec_balliabilitycgst1, dec_balliabilityisgst1, dec_balliabilitycess1, dec_paid1igst, dec_paid2igst, dec_paid3igst, dec_paid4igst, dec_paid1cgst, dec_paid2cgst, dec_paid3cgst, dec_paid4cgst, dec_paid1sgst, dec_paid2sgst, dec_paid3sgst, dec_paid4sgst, dec_paid1cess, dec_paid2cess, dec_paid3cess, dec_paid4cess;
            decimal dec_balliUtilitionIgst1, dec_balliUtilitionCgst1, dec_balliUtilitionSgst1, dec_balliUtilitionCess1;
            decimal dec_utilitionigst1, dec_utilitioncgst1, dec_utilitionsgst1, dec_utilitioncess1;
            // Zero is the value a figure prints with when its HeadName row is absent or its table
            // is null, because the loaders below assign a value only when a matching row is found.
            dec_payigst1 = dec_totalpaidigst1 = dec_utilitionigst1 = dec_paid1igst = dec_paid2igst = dec_paid3igst = dec_paid4igst = dec_balliabilityigst1 = dec_balliUtilitionIgst1 = 0;
            dec_payicgst1 = dec_totalpaaidicgst1 = dec_utilitioncgst1 = dec_paid1cgst = dec_paid2cgst = dec_paid3cgst = dec_paid4cgst = dec_balliabilitycgst1 = dec_balliUtilitionCgst1 = 0;
            dec_paiisgst1 = dec_totalpaiisgst1 = dec_utilitionsgst1 = dec_paid1sgst = dec_paid2sgst = dec_paid3sgst = dec_paid4sgst = dec_balliabilityisgst1 = dec_balliUtilitionSgst1 = 0;
            dec_paicess1 = dec_totalpaicess1 = dec_utilitioncess1 = dec_paid1cess = dec_paid2cess = dec_paid3cess = dec_paid4cess = dec_balliabilitycess1 = dec_balliUtilitionCess1 = 0;

            // Locals for the cash section, one group per HeadName row of the cash table, each with
            // the four tax heads plus a total read from the row's own TOTAL column rather than
            // summed here.
            decimal _dec_avbligst1, _dec_avblcgst1, _dec_avblsgst1, _dec_avblcess1, _dec_avbltotal1;
            decimal _dec_rcliagst1, _dec_rclicgst1, _dec_rclisgst1, _dec_rclicess1, _dec_rclitotal1;
            decimal _dec_rcutilizedigst1, _dec_rcutilizedcgst1, _dec_rcutilizedsgst1, _dec_rcutilizedcess1, _dec_rcutilizedtotal1;
            decimal _dec_cashbalafterrcigst1, _dec_cashbalafterrccgst1, _dec_cashbalafterrcsgst1, _dec_cashbalafterrccess1, _dec_cashbalafterrctotal1;
            decimal _dec_otliabilityigst1, _dec_otliabilitycgst1, _dec_otliabilitysgst1, _dec_otliabilitycess1, _dec_otliabilitytotal1;
            decimal _dec_outwardutilizigst1, _dec_outwardutilizcgst1, _dec_outwardutilizsgst1, _dec_outwardutilizcess1, _dec_outwardutiliztotal1;
            decimal _dec_cashbalafterutilizigst1, _dec_cashbalafterutilizicgst1, _dec_cashbalafterutilizisgst1, _dec_cashbalafterutilizicess1, _dec_cashbalafterutilizitotal1;
            decimal _dec_balpayableigst1, _dec_balpayablecgst1, _dec_balpayablesgst1, _dec_balpayablecess1, _dec_balpayabletotal1;

            // As with the credit figures, these zeros stand for any cash row that is not found.
            _dec_avbligst1 = _dec_avblcgst1 = _dec_avblsgst1 = _dec_avblcess1 = _dec_avbltotal1 = 0;
            _dec_rcliagst1 = _dec_rclicgst1 = _dec_rclisgst1 = _dec_rclicess1 = _dec_rclitotal1 = 0;
            _dec_rcutilizedigst1 = _dec_rcutilizedcgst1 = _dec_rcutilizedsgst1 = _dec_rcutilizedcess1 = _dec_rcutilizedtotal1 = 0;
            _dec_cashbalafterrcigst1 = _dec_cashbalafterrccgst1 = _dec_cashbalafterrcsgst1 = _dec_cashbalafterrccess1 = _dec_cashbalafterrctotal1 = 0;
            _dec_otliabilityigst1 = _dec_otliabilitycgst1 = _dec_otliabilitysgst1 = _dec_otliabilitycess1 = _dec_otliabilitytotal1 = 0;
            _dec_outwardutilizigst1 = _dec_outwardutilizcgst1 = _dec_outwardutilizsgst1 = _dec_outwardutilizcess1 = _dec_outwardutiliztotal1 = 0;
            _dec_cashbalafterutilizigst1 = _dec_cashbalafterutilizicgst1 = _dec_cashbalafterutilizisgst1 = _dec_cashbalafterutilizicess1 = _dec_cashbalafterutilizitotal1 = 0;
            _dec_balpayableigst1 = _dec_balpayablecgst1 = _dec_balpayablesgst1 = _dec_balpayablecess1 = _dec_balpayabletotal1 = 0;
           
            // mact chooses the month: "0" prints the first month from dtITC and dtCash, and "1"
            // prints the second from dtITC_2 and dtCash_2. The two tests compare against different
            // strings, so with mact unchanged one call prints one month. Any other value prints no
            // heading and no table, leaving only the page set-up before the document is closed.
            if (mact == "0")
            {
                // Headings use bold at size 10; FontSizeRTF is a shared string field, and
                // FontSizeDOS is passed along with it by reference on every size change.
                FontSizeRTF = "10";
                rtfDocument.FontBold(ref boldtrue);
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                tempRTF = "Trade Name : " + tradename;
                rtfDocument.TypeText(ref tempRTF);
                rtfDocument.NewParaGraph();
                tempRTF = "Register Name : " + cmpname;
                rtfDocument.TypeText(ref tempRTF);
                rtfDocument.NewParaGraph();
                rtfDocument.NewParaGraph();
                // The title line joins the fixed report title to the year range built at the start
                // of the method.
                tempRTF = "QRMP-Self Assessment for " + strmycaption;
                rtfDocument.TypeText(ref tempRTF);
                rtfDocument.NewParaGraph();
                rtfDocument.NewParaGraph();
                // Month index 1 goes to getPeriodQRMP_selfAss with the year and the period
                // argument, and the text it returns is shown in brackets; the second-month branch
                // passes 2.
                tempRTF = "First Month (" + getPeriodQRMP_selfAss(AssYear, period, 1) + ")";
                rtfDocument.TypeText(ref tempRTF);
                rtfDocument.NewParaGraph();
                rtfDocument.NewParaGraph();
                // Bold is turned off and the size dropped to 9 before any table starts, so table
                // text is regular 9-point unless a cell carries its own code.
                rtfDocument.FontBold(ref boldfalse);
                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                // The section caption is printed as a one-cell table of width 15800 with all
                // border flags off. Every later table's widths add up to the same 15800, so
                // captions and grids share one width; the next grid, for example, is
                // 3000+2000+6×1500+1800 = 15800.
                RTFFunc.DefineArray(ref Colwidth , new object[] { (15800) });
                // The border flags are shared fields that AddTable reads by reference. They are
                // set false just before this caption and set true again before the next grid;
                // otherwise a table is drawn with whatever borders the fields last held.
                LeftBorder = RightBorder = BottomBorder = TopBorder = false;
                // The first tables take MergeCols1, MergeCols2 and MergeRowNo with whatever values
                // those fields hold on entry, since this method assigns them only later for the
                // cash headings; the other layout fields are likewise passed as the instance holds
                // them.
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // PrintInTable11 takes cells as runs of codes followed by text: \L, \C or \R come
                // before a cell's text and \B marks it bold, so counting the text arguments gives
                // the number of cells. Here there is one cell, left-aligned and bold.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "\\B", "Credit Utilization in Tax: ");
                // MoveNextRow completes the row, and EndTable closes the caption table before the
                // grid starts.
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                rtfDocument.NewParaGraph();

                // The nine-column grid has a 3000 label column, a 2000 code column, six 1500
                // amount columns and a final 1800 column. The liability rows and the cash grid
                // reuse the same widths, which keeps columns lined up from one table to the next.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(3000, 2000, 1500, 1500, 1500, 1500, 1500, 1500, 1800));
                LeftBorder = RightBorder = BottomBorder = TopBorder = true;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // The headings IGST, CGST, SGST and CESS sit over columns 3 to 6, and columns 7 to
                // 9 stay blank. Later tables with these widths put Paid_1 to Paid_4, and then the
                // utilized and balance ITC figures, under these same four headings.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "", "\\L", "", "\\C", "IGST", "\\C", "CGST", "\\C", "SGST", "\\C", "CESS", "\\C", "", "\\C", "", "\\C", "");
                rtfDocument.MoveNextRow();

                // Opening ITC row (A1). A null table and a table without an Itc_Gstn row both
                // print the label with blank amount cells, unlike the liability rows below, which
                // print the formatted zero.
                if (dtITC != null)
                {
                    dr1 = dtITC.Select("HeadName='Itc_Gstn'", "");
                    if (dr1.Length > 0)
                    {
                        // Only the first Itc_Gstn row is used. Its IGST to CESS cells go as raw
                        // text to get_amtzerowithspace, without the CDec conversion the liability
                        // rows use, and three empty cells fill out the nine columns.
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Opening ITC as per GSTN", "\\R", "(A1)", "\\C", get_amtzerowithspace(dr1[0]["IGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["CGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["SGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["CESS"].ToString()), "\\C", "", "\\C", "", "\\C", "");
                    }
                    else
                    {
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Opening ITC as per GSTN", "\\R", "(A1)", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "");
                    }
                }
                else
                {
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Opening ITC as per GSTN", "\\R", "(A1)", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "");
                }
                rtfDocument.MoveNextRow();

                // Current-period ITC row (A2), built from the Itc_Soft row, with the same blank
                // cells as A1 when the table is null or the row is absent.
                if (dtITC != null)
                {
                    dr1 = dtITC.Select("HeadName='Itc_Soft'", "");
                    if (dr1.Length > 0)
                    {
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Current Period ITC", "\\R", "(A2)", "\\C", get_amtzerowithspace(dr1[0]["IGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["CGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["SGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["CESS"].ToString()), "\\C", "", "\\C", "", "\\C", "");
                    }
                    else
                    {
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Current Period ITC", "\\R", "(A2)", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "");
                    }
                }
                else
                {
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Current Period ITC", "\\R", "(A2)", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "");
                }
                rtfDocument.MoveNextRow();

                // Total ITC available row (A), taken straight from the Itc_AVBL row. This method
                // does not add A1 and A2: with 400 and 100 of IGST in those rows, the A cell shows
                // whatever Itc_AVBL holds, not a computed 500.
                if (dtITC != null)
                {
                    dr1 = dtITC.Select("HeadName='Itc_AVBL'", "");
                    if (dr1.Length > 0)
                    {
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Total ITC Available", "\\R", "(A)", "\\C", get_amtzerowithspace(dr1[0]["IGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["CGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["SGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["CESS"].ToString()), "\\C", "", "\\C", "", "\\C", "");
                    }
                    else
                    {
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Total ITC Available", "\\R", "(A)", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "");
                    }
                }
                else
                {
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Total ITC Available", "\\R", "(A)", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "");
                }
                rtfDocument.MoveNextRow();


                // The ITC grid is closed here so the liability heading can use a different column
                // layout.
                rtfDocument.EndTable();

                // The liability heading has six columns. Widths 3000 and 2000 match the grid's
                // first two columns, and 6000 equals the four 1500 columns, so "Paid through ITC
                // of" spans exactly the four paid columns below. The 1500, 1500 and 1800 columns
                // then line up with total paid, balance liability and the last column.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(3000, 2000, 6000, 1500, 1500, 1800));
                LeftBorder = RightBorder = BottomBorder = TopBorder = true;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Six cells per row, one for each width; the blank last cell keeps the 1800 column
                // in place.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Outwards liability", "\\B", "\\C", "Payable", "\\B", "\\C", "Paid through ITC of", "\\B", "\\C", "Total Paid", "\\B", "\\C", "Balance Liability", "\\C", "");
                rtfDocument.MoveNextRow();
                // Code row: Payable is B1, Total Paid is B2 and Balance Liability is B3=B1-B2.
                // These are labels only, since the balance is read from the BalLiability row: with
                // B1 of 500 and B2 of 350 the label gives 150, but the cell prints whatever
                // BalLiability holds.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "", "\\C", "(B1)", "\\C", "", "\\C", "(B2)", "\\C", "(B3=B1-B2)", "\\C", "");
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();

                // The grid returns to nine columns for the liability rows, so the four paid
                // amounts fall under the IGST, CGST, SGST and CESS headings printed earlier.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(3000, 2000, 1500, 1500, 1500, 1500, 1500, 1500, 1800));
                LeftBorder = RightBorder = BottomBorder = TopBorder = true;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // The credit locals are zeroed before loading. These zeros are what the rows print
                // for each HeadName not found in dtITC, or for every figure when dtITC is null.
                dec_payigst1 = dec_payicgst1 = dec_paiisgst1 = dec_paicess1 = 0;
                dec_totalpaidigst1 = dec_totalpaaidicgst1 = dec_totalpaiisgst1 = dec_totalpaicess1 = 0;
                dec_paid1igst = dec_paid1cgst = dec_paid1sgst = dec_paid1cess = 0;
                dec_paid2igst = dec_paid2cgst = dec_paid2sgst = dec_paid2cess = 0;
                dec_paid3igst = dec_paid3cgst = dec_paid3sgst = dec_paid3cess = 0;
                dec_paid4igst = dec_paid4cgst = dec_paid4sgst = dec_paid4cess = 0;
                dec_balliabilityigst1 = dec_balliabilitycgst1 = dec_balliabilityisgst1 = dec_balliabilitycess1 = 0;
                dec_utilitionigst1 = dec_utilitioncgst1 = dec_utilitionsgst1 = dec_utilitioncess1 = 0;
                dec_balliUtilitionIgst1 = dec_balliUtilitionCgst1 = dec_balliUtilitionSgst1 = dec_balliUtilitionCess1 = 0;
                
                // All figures are loaded before any row is printed because the grid is transposed.
                // Each HeadName row of dtITC (Payable, Paid_1 to Paid_4, TotalPaid, BalLiability)
                // becomes a column, and each of its IGST, CGST, SGST and CESS cells becomes a row.
                // The IGST row below therefore needs values from seven different HeadName rows.
                if (dtITC != null)
                {
                    dr1 = dtITC.Select("HeadName='Payable'", "");
                    if (dr1.Length > 0)
                    {
                        // Values are converted by CDec from their text form. Only the first
                        // matching row counts, so a second row with the same HeadName has no
                        // effect on the report.
                        dec_payigst1 = CDec(dr1[0]["IGST"].ToString());
                        dec_payicgst1 = CDec(dr1[0]["CGST"].ToString());
                        dec_paiisgst1 = CDec(dr1[0]["SGST"].ToString());
                        dec_paicess1 = CDec(dr1[0]["CESS"].ToString());
                    }
                }
                if (dtITC != null)
                {
                    // Paid_1 to Paid_4 fill the four paid columns in that order: in each printed
                    // row Paid_1 sits in column 3, under the IGST heading, and Paid_4 in column 6,
                    // under CESS.
                    dr1 = dtITC.Select("HeadName='Paid_1'", "");
                    if (dr1.Length > 0)
                    {
                        dec_paid1igst = CDec(dr1[0]["IGST"].ToString());
                        dec_paid1cgst = CDec(dr1[0]["CGST"].ToString());
                        dec_paid1sgst = CDec(dr1[0]["SGST"].ToString());
                        dec_paid1cess = CDec(dr1[0]["CESS"].ToString());
                    }
                }
                if (dtITC != null)
                {
                    dr1 = dtITC.Select("HeadName='Paid_2'", "");
                    if (dr1.Length > 0)
                    {
                        dec_paid2igst = CDec(dr1[0]["IGST"].ToString());
                        dec_paid2cgst = CDec(dr1[0]["CGST"].ToString());
                        dec_paid2sgst = CDec(dr1[0]["SGST"].ToString());
                        dec_paid2cess = CDec(dr1[0]["CESS"].ToString());
                    }
                }
                if (dtITC != null)
                {
                    dr1 = dtITC.Select("HeadName='Paid_3'", "");
                    if (dr1.Length > 0)
                    {
                        dec_paid3igst = CDec(dr1[0]["IGST"].ToString());
                        dec_paid3cgst = CDec(dr1[0]["CGST"].ToString());
                        dec_paid3sgst = CDec(dr1[0]["SGST"].ToString());
                        dec_paid3cess = CDec(dr1[0]["CESS"].ToString());
                    }
                }
                if (dtITC != null)
                {
                    dr1 = dtITC.Select("HeadName='Paid_4'", "");
                    if (dr1.Length > 0)
                    {
                        dec_paid4igst = CDec(dr1[0]["IGST"].ToString());
                        dec_paid4cgst = CDec(dr1[0]["CGST"].ToString());
                        dec_paid4sgst = CDec(dr1[0]["SGST"].ToString());
                        dec_paid4cess = CDec(dr1[0]["CESS"].ToString());
                    }
                }
                if (dtITC != null)
                {
                    // TotalPaid feeds the B2 column as read. With paid amounts of 100, 50, 0 and
                    // 0, the cell shows TotalPaid's stored value rather than a computed 150.
                    dr1 = dtITC.Select("HeadName='TotalPaid'", "");
                    if (dr1.Length > 0)
                    {
                        dec_totalpaidigst1 = CDec(dr1[0]["IGST"].ToString());
                        dec_totalpaaidicgst1 = CDec(dr1[0]["CGST"].ToString());
                        dec_totalpaiisgst1 = CDec(dr1[0]["SGST"].ToString());
                        dec_totalpaicess1 = CDec(dr1[0]["CESS"].ToString());
                    }
                }
                if (dtITC != null)
                {
                    // BalLiability fills the B3 column, one value per tax row.
                    dr1 = dtITC.Select("HeadName='BalLiability'", "");
                    if (dr1.Length > 0)
                    {
                        dec_balliabilityigst1 = CDec(dr1[0]["IGST"].ToString());
                        dec_balliabilitycgst1 = CDec(dr1[0]["CGST"].ToString());
                        dec_balliabilityisgst1 = CDec(dr1[0]["SGST"].ToString());
                        dec_balliabilitycess1 = CDec(dr1[0]["CESS"].ToString());
                    }
                }

                if (dtITC != null)
                {
                    // ITCUtilized and BalanceITC are read like the others but printed as ordinary
                    // rows, not transposed: their four tax values run across columns 3 to 6.
                    dr1 = dtITC.Select("HeadName='ITCUtilized'", "");
                    if (dr1.Length > 0)
                    {
                        dec_utilitionigst1 = CDec(dr1[0]["IGST"].ToString());
                        dec_utilitioncgst1 = CDec(dr1[0]["CGST"].ToString());
                        dec_utilitionsgst1 = CDec(dr1[0]["SGST"].ToString());
                        dec_utilitioncess1 = CDec(dr1[0]["CESS"].ToString());
                    }
                }
                if (dtITC != null)
                {
                    // BalanceITC is the C=A-B row, printed as read: with A of 500 and B of 350 the
                    // label gives 150, but the cell shows BalanceITC's value.
                    dr1 = dtITC.Select("HeadName='BalanceITC'", "");
                    if (dr1.Length > 0)
                    {
                        dec_balliUtilitionIgst1 = CDec(dr1[0]["IGST"].ToString());
                        dec_balliUtilitionCgst1 = CDec(dr1[0]["CGST"].ToString());
                        dec_balliUtilitionSgst1 = CDec(dr1[0]["SGST"].ToString());
                        dec_balliUtilitionCess1 = CDec(dr1[0]["CESS"].ToString());
                    }
                }

                // IGST row: payable in column 2, Paid_1 to Paid_4 in columns 3 to 6, total paid in
                // 7, balance liability in 8 and an empty ninth cell. Each decimal is turned into
                // text and passed through get_amtzerowithspace, so a figure left at zero prints
                // however that call renders zero.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "IGST", "\\R", get_amtzerowithspace(dec_payigst1.ToString()), "\\R", get_amtzerowithspace(dec_paid1igst.ToString()), "\\R", get_amtzerowithspace(dec_paid2igst.ToString()), "\\R", get_amtzerowithspace(dec_paid3igst.ToString()), "\\R", get_amtzerowithspace(dec_paid4igst.ToString()), "\\R", get_amtzerowithspace(dec_totalpaidigst1.ToString()), "\\R", get_amtzerowithspace(dec_balliabilityigst1.ToString()), "\\R", "");
                rtfDocument.MoveNextRow();

                // The CGST, SGST and CESS rows keep the same column order, each taking its own tax
                // column from the same HeadName rows.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "CGST", "\\R", get_amtzerowithspace(dec_payicgst1.ToString()), "\\R", get_amtzerowithspace(dec_paid1cgst.ToString()), "\\R", get_amtzerowithspace(dec_paid2cgst.ToString()), "\\R", get_amtzerowithspace(dec_paid3cgst.ToString()), "\\R", get_amtzerowithspace(dec_paid4cgst.ToString()), "\\R", get_amtzerowithspace(dec_totalpaaidicgst1.ToString()), "\\R", get_amtzerowithspace(dec_balliabilitycgst1.ToString()), "\\R", "");
                rtfDocument.MoveNextRow();

                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "SGST", "\\R", get_amtzerowithspace(dec_paiisgst1.ToString()), "\\R", get_amtzerowithspace(dec_paid1sgst.ToString()), "\\R", get_amtzerowithspace(dec_paid2sgst.ToString()), "\\R", get_amtzerowithspace(dec_paid3sgst.ToString()), "\\R", get_amtzerowithspace(dec_paid4sgst.ToString()), "\\R", get_amtzerowithspace(dec_totalpaiisgst1.ToString()), "\\R", get_amtzerowithspace(dec_balliabilityisgst1.ToString()), "\\R", "");
                rtfDocument.MoveNextRow();

                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "CESS", "\\R", get_amtzerowithspace(dec_paicess1.ToString()), "\\R", get_amtzerowithspace(dec_paid1cess.ToString()), "\\R", get_amtzerowithspace(dec_paid2cess.ToString()), "\\R", get_amtzerowithspace(dec_paid3cess.ToString()), "\\R", get_amtzerowithspace(dec_paid4cess.ToString()), "\\R", get_amtzerowithspace(dec_totalpaicess1.ToString()), "\\R", get_amtzerowithspace(dec_balliabilitycess1.ToString()), "\\R", "");
                rtfDocument.MoveNextRow();

                // Total ITC utilized (B) puts its four tax figures across columns 3 to 6, under
                // the tax headings, rather than transposing them like the rows above.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Total ITC Utilized", "\\R", "(B)", "\\R", get_amtzerowithspace(dec_utilitionigst1.ToString()), "\\R", get_amtzerowithspace(dec_utilitioncgst1.ToString()), "\\R", get_amtzerowithspace(dec_utilitionsgst1.ToString()), "\\R", get_amtzerowithspace(dec_utilitioncess1.ToString()), "\\R", "", "\\R", "", "\\R", "");
                rtfDocument.MoveNextRow();

                // Balance ITC after utilization (C=A-B) also spans columns 3 to 6, with the
                // BalanceITC values as read.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Balance ITC after utilization", "\\R", "(C=A-B)", "\\R", get_amtzerowithspace(dec_balliUtilitionIgst1.ToString()), "\\R", get_amtzerowithspace(dec_balliUtilitionCgst1.ToString()), "\\R", get_amtzerowithspace(dec_balliUtilitionSgst1.ToString()), "\\R", get_amtzerowithspace(dec_balliUtilitionCess1.ToString()), "\\R", "", "\\R", "", "\\R", "");

                // The last row is completed before EndTable so that the balance row belongs to
                // this grid.
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                // A new paragraph separates the credit section from the cash caption, and bold-off
                // with size 9 is applied again before the next tables.
                rtfDocument.NewParaGraph();
                rtfDocument.FontBold(ref boldfalse);
                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                // Cash section caption: a borderless one-cell table of width 15800, like the
                // credit caption.
                RTFFunc.DefineArray(ref Colwidth , new object[] { (15800) });
                LeftBorder = RightBorder = BottomBorder = TopBorder = false;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "\\B", "Cash Utilization in Tax: ");
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                rtfDocument.NewParaGraph();

                // The cash heading is two stacked tables. Merge positions 1, 2, 4, 6 and 7 in this
                // seven-column row are the label, Available Cash, Cash Balance After RC, Cash
                // Balance After Utilize and Balance Payable: the headings that have no
                // sub-columns. MergeRowNo 1 goes with this first heading row.
                RTFFunc.DefineArray(ref MergeCols1, 1, 2, 4, 6, 7);
                RTFFunc.DefineArray(ref MergeCols2, 1, 2, 4, 6, 7);
                MergeRowNo = 1;
                // Seven widths totalling 15800. The 3000 columns for Reverse Charge and Outward
                // Tax each span two 1500 columns of the nine-column table below, so each heading
                // sits over its Liability and Utilize Cash pair.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(3000, 2000, 3000, 1500, 3000, 1500, 1800));
                LeftBorder = RightBorder = BottomBorder = TopBorder = true;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Seven cells, starting with an empty label cell; Environment.NewLine splits the
                // longer headings over two lines within one cell.
                RTFFunc.PrintInTable11(ref rtfDocument, "", "\\B", "\\C", "Available Cash" + Environment.NewLine + "As per GSTN", "\\B", "\\C", "Reverse Charge", "\\B", "\\C", "Cash Balance" + Environment.NewLine + "After RC", "\\B", "\\C", "Outward Tax", "\\B", "\\C", "Cash Balance" + Environment.NewLine + "After Utilize", "\\B", "\\C", "Balance" + Environment.NewLine + "Payable ");
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();

                // Second heading row, nine columns. Merge positions 1, 2, 5, 8 and 9 are the same
                // five headings as in the first row, now at their nine-column places, and
                // MergeRowNo is 2 for this row.
                RTFFunc.DefineArray(ref MergeCols1, 1, 2, 5, 8, 9);
                RTFFunc.DefineArray(ref MergeCols2, 1, 2, 5, 8, 9);
                MergeRowNo = 2;
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(3000, 2000, 1500, 1500, 1500, 1500, 1500, 1500, 1800));
                LeftBorder = RightBorder = BottomBorder = TopBorder = true;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // The nine cells repeat the five merged headings and add Liability and Utilize
                // Cash under both Reverse Charge and Outward Tax.
                RTFFunc.PrintInTable11(ref rtfDocument, "", "\\B", "\\C", "Available Cash" + Environment.NewLine + "As per GSTN", "\\B", "\\C", "Liability", "\\B", "\\C", "Utilize Cash ", "\\B", "\\C", "Cash Balance" + Environment.NewLine + "After RC", "\\B", "\\C", "Liability", "\\B", "\\C", "Utilize Cash ", "\\B", "\\C", "Cash Balance" + Environment.NewLine + "After Utilize", "\\B", "\\C", "Balance" + Environment.NewLine + "Payable ");
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();

                // The cash figures are zeroed so that any HeadName absent from dtCash, or every
                // figure when dtCash is null, prints as the formatted zero.
                _dec_avbligst1 = _dec_avblcgst1 = _dec_avblsgst1 = _dec_avblcess1 = _dec_avbltotal1 = 0;
                _dec_rcliagst1 = _dec_rclicgst1 = _dec_rclisgst1 = _dec_rclicess1 = _dec_rclitotal1 = 0;
                _dec_rcutilizedigst1 = _dec_rcutilizedcgst1 = _dec_rcutilizedsgst1 = _dec_rcutilizedcess1 = _dec_rcutilizedtotal1 = 0;
                _dec_cashbalafterrcigst1 = _dec_cashbalafterrccgst1 = _dec_cashbalafterrcsgst1 = _dec_cashbalafterrccess1 = _dec_cashbalafterrctotal1 = 0;
                _dec_otliabilityigst1 = _dec_otliabilitycgst1 = _dec_otliabilitysgst1 = _dec_otliabilitycess1 = _dec_otliabilitytotal1 = 0;
                _dec_outwardutilizigst1 = _dec_outwardutilizcgst1 = _dec_outwardutilizsgst1 = _dec_outwardutilizcess1 = _dec_outwardutiliztotal1 = 0;
                _dec_cashbalafterutilizigst1 = _dec_cashbalafterutilizicgst1 = _dec_cashbalafterutilizisgst1 = _dec_cashbalafterutilizicess1 = _dec_cashbalafterutilizitotal1 = 0;
                _dec_balpayableigst1 = _dec_balpayablecgst1 = _dec_balpayablesgst1 = _dec_balpayablecess1 = _dec_balpayabletotal1 = 0;

                // One null test covers all eight cash lookups. Like the credit grid, the cash grid
                // is transposed: each HeadName row becomes a column and each tax column becomes a
                // row, and the extra TOTAL column feeds the bold TOTAL row.
                if (dtCash != null)
                {
                    // Cash_AVBL is column (1), available cash; RCLiability and RCUtilized that
                    // follow are columns (2) and (3).
                    dr2 = dtCash.Select("HeadName='Cash_AVBL'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_avbligst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_avblcgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_avblsgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_avblcess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_avbltotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                    dr2 = dtCash.Select("HeadName='RCLiability'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_rcliagst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_rclicgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_rclisgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_rclicess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_rclitotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                    dr2 = dtCash.Select("HeadName='RCUtilized'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_rcutilizedigst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_rcutilizedcgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_rcutilizedsgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_rcutilizedcess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_rcutilizedtotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                    // CashBal_af_rc is column (4), read as stored rather than computed as (1)
                    // minus (3): with 1000 available and 300 utilized the label gives 700, but the
                    // cell shows CashBal_af_rc's value.
                    dr2 = dtCash.Select("HeadName='CashBal_af_rc'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_cashbalafterrcigst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_cashbalafterrccgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_cashbalafterrcsgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_cashbalafterrccess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_cashbalafterrctotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                    // OTLiability is column (5), labelled as equal to B3 of the credit grid, and
                    // OTUtilized is column (6); nothing here copies the balance liability figure
                    // into it.
                    dr2 = dtCash.Select("HeadName='OTLiability'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_otliabilityigst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_otliabilitycgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_otliabilitysgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_otliabilitycess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_otliabilitytotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                    dr2 = dtCash.Select("HeadName='OTUtilized'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_outwardutilizigst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_outwardutilizcgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_outwardutilizsgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_outwardutilizcess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_outwardutiliztotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                    // CashBal_af_utilize is column (7) and BalPayable is column (8). BalPayable is
                    // labelled 2-3+5-6, so with 300, 300, 150 and 100 the label gives 50, but the
                    // cell prints the stored value.
                    dr2 = dtCash.Select("HeadName='CashBal_af_utilize'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_cashbalafterutilizigst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_cashbalafterutilizicgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_cashbalafterutilizisgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_cashbalafterutilizicess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_cashbalafterutilizitotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                    dr2 = dtCash.Select("HeadName='BalPayable'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_balpayableigst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_balpayablecgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_balpayablesgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_balpayablecess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_balpayabletotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                }

                // This data table reuses Colwidth, the borders and the merge arrays set for the
                // second heading row, so its columns match it, and MergeRowNo is set to 0 before
                // AddTable reads it. Changing the widths of the second heading row therefore
                // changes this table too.
                MergeRowNo = 0;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // The formula row labels columns (1) to (8) and puts "(D)" in the right-aligned
                // label cell. The formulas describe the supplied figures and are not evaluated
                // anywhere in this method.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\R", "(D)", "\\C", "(1)", "\\C", "(2)", "\\C", "(3=1 or 2 w.e.l.)", "\\C", "(4=1-3)", "\\C", "(5=B3)", "\\C", "(6=4 or 5 w.e.l.)", "\\C", "(7=4-6)", "\\C", "(8=2-3+5-6)");
                rtfDocument.MoveNextRow();
                // IGST row of the cash grid. Each column's value comes from a different HeadName
                // row, in the order of the formula labels.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "IGST", "\\R", get_amtzerowithspace(_dec_avbligst1.ToString()), "\\R", get_amtzerowithspace(_dec_rcliagst1.ToString()), "\\R", get_amtzerowithspace(_dec_rcutilizedigst1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterrcigst1.ToString()), "\\R", get_amtzerowithspace(_dec_otliabilityigst1.ToString()), "\\R", get_amtzerowithspace(_dec_outwardutilizigst1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterutilizigst1.ToString()), "\\R", get_amtzerowithspace(_dec_balpayableigst1.ToString()));
                rtfDocument.MoveNextRow();

                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "CGST", "\\R", get_amtzerowithspace(_dec_avblcgst1.ToString()), "\\R", get_amtzerowithspace(_dec_rclicgst1.ToString()), "\\R", get_amtzerowithspace(_dec_rcutilizedcgst1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterrccgst1.ToString()), "\\R", get_amtzerowithspace(_dec_otliabilitycgst1.ToString()), "\\R", get_amtzerowithspace(_dec_outwardutilizcgst1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterutilizicgst1.ToString()), "\\R", get_amtzerowithspace(_dec_balpayablecgst1.ToString()));
                rtfDocument.MoveNextRow();

                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "SGST", "\\R", get_amtzerowithspace(_dec_avblsgst1.ToString()), "\\R", get_amtzerowithspace(_dec_rclisgst1.ToString()), "\\R", get_amtzerowithspace(_dec_rcutilizedsgst1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterrcsgst1.ToString()), "\\R", get_amtzerowithspace(_dec_otliabilitysgst1.ToString()), "\\R", get_amtzerowithspace(_dec_outwardutilizsgst1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterutilizisgst1.ToString()), "\\R", get_amtzerowithspace(_dec_balpayablesgst1.ToString()));
                rtfDocument.MoveNextRow();

                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "CESS", "\\R", get_amtzerowithspace(_dec_avblcess1.ToString()), "\\R", get_amtzerowithspace(_dec_rclicess1.ToString()), "\\R", get_amtzerowithspace(_dec_rcutilizedcess1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterrccess1.ToString()), "\\R", get_amtzerowithspace(_dec_otliabilitycess1.ToString()), "\\R", get_amtzerowithspace(_dec_outwardutilizcess1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterutilizicess1.ToString()), "\\R", get_amtzerowithspace(_dec_balpayablecess1.ToString()));
                rtfDocument.MoveNextRow();

                // TOTAL row: every cell is bold and right-aligned, and its amounts come from the
                // TOTAL column of each HeadName row rather than from adding the four rows above.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\R", "TOTAL", "\\B", "\\R", get_amtzerowithspace(_dec_avbltotal1.ToString()), "\\B", "\\R", get_amtzerowithspace(_dec_rclitotal1.ToString()), "\\B", "\\R", get_amtzerowithspace(_dec_rcutilizedtotal1.ToString()), "\\B", "\\R", get_amtzerowithspace(_dec_cashbalafterrctotal1.ToString()), "\\B", "\\R", get_amtzerowithspace(_dec_otliabilitytotal1.ToString()), "\\B", "\\R", get_amtzerowithspace(_dec_outwardutiliztotal1.ToString()), "\\B", "\\R", get_amtzerowithspace(_dec_cashbalafterutilizitotal1.ToString()), "\\B", "\\R", get_amtzerowithspace(_dec_balpayabletotal1.ToString()));
                rtfDocument.MoveNextRow();
                // The first-month branch closes its cash grid here.
                rtfDocument.EndTable();

            }

            // Second-month branch. Its layout matches the first branch, but it reads dtITC_2 and
            // dtCash_2 and passes month index 2. A layout change made in one branch has to be
            // repeated in the other for the two months to stay alike.
            if (mact == "1")
            {
                // This branch sets centre alignment and starts a paragraph itself before writing
                // its headings.
                rtfDocument.Alignment("C");
                rtfDocument.NewParaGraph();
                FontSizeRTF = "10";
                rtfDocument.FontBold(ref boldtrue);
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                tempRTF = "Trade Name : " + tradename;
                rtfDocument.TypeText(ref tempRTF);
                rtfDocument.NewParaGraph();
                tempRTF = "Register Name : " + cmpname;
                rtfDocument.TypeText(ref tempRTF);
                rtfDocument.NewParaGraph();
                rtfDocument.NewParaGraph();
                // The caption is rebuilt from AssYear and gives the same text as the one built at
                // the start.
                strmycaption = "F.Y.:" + AssYear + "-" + Convert.ToString(AssYear + 1);
                tempRTF = "QRMP-Self Assessment for " + strmycaption;
                rtfDocument.TypeText(ref tempRTF);
                rtfDocument.NewParaGraph();
                rtfDocument.NewParaGraph();
                // Month index 2 asks getPeriodQRMP_selfAss for the second month's text, shown in
                // brackets.
                tempRTF = "Second Month (" + getPeriodQRMP_selfAss(AssYear, period, 2) + ")";
                rtfDocument.TypeText(ref tempRTF);
                rtfDocument.NewParaGraph();
                rtfDocument.NewParaGraph();
                rtfDocument.FontBold(ref boldfalse);
                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                // Borderless one-cell credit caption of width 15800, as in the first month.
                RTFFunc.DefineArray(ref Colwidth , new object[] { (15800) });
                LeftBorder = RightBorder = BottomBorder = TopBorder = false;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "\\B", "Credit Utilization in Tax: ");
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                rtfDocument.NewParaGraph();

                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(3000, 2000, 1500, 1500, 1500, 1500, 1500, 1500, 1800));
                LeftBorder = RightBorder = BottomBorder = TopBorder = true;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "", "\\L", "", "\\C", "IGST", "\\C", "CGST", "\\C", "SGST", "\\C", "CESS", "\\C", "", "\\C", "", "\\C", "");
                rtfDocument.MoveNextRow();

                // The A1, A2 and A rows read dtITC_2 and print blank cells when the table is null
                // or the HeadName row is absent.
                if (dtITC_2 != null)
                {
                    dr1 = dtITC_2.Select("HeadName='Itc_Gstn'", "");
                    if (dr1.Length > 0)
                    {
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Opening ITC as per GSTN", "\\R", "(A1)", "\\C", get_amtzerowithspace(dr1[0]["IGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["CGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["SGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["CESS"].ToString()), "\\C", "", "\\C", "", "\\C", "");
                    }
                    else
                    {
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Opening ITC as per GSTN", "\\R", "(A1)", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "");
                    }
                }
                else
                {
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Opening ITC as per GSTN", "\\R", "(A1)", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "");
                }
                rtfDocument.MoveNextRow();
                if (dtITC_2 != null)
                {
                    dr1 = dtITC_2.Select("HeadName='Itc_Soft'", "");
                    if (dr1.Length > 0)
                    {
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Current Period ITC", "\\R", "(A2)", "\\C", get_amtzerowithspace(dr1[0]["IGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["CGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["SGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["CESS"].ToString()), "\\C", "", "\\C", "", "\\C", "");
                    }
                    else
                    {
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Current Period ITC", "\\R", "(A2)", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "");
                    }
                }
                else
                {
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Current Period ITC", "\\R", "(A2)", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "");
                }
                rtfDocument.MoveNextRow();

                if (dtITC_2 != null)
                {
                    dr1 = dtITC_2.Select("HeadName='Itc_AVBL'", "");
                    if (dr1.Length > 0)
                    {
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Total ITC Available", "\\R", "(A)", "\\C", get_amtzerowithspace(dr1[0]["IGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["CGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["SGST"].ToString()), "\\C", get_amtzerowithspace(dr1[0]["CESS"].ToString()), "\\C", "", "\\C", "", "\\C", "");
                    }
                    else
                    {
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Total ITC Available", "\\R", "(A)", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "");
                    }
                }
                else
                {
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Total ITC Available", "\\R", "(A)", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "", "\\C", "");
                }
                rtfDocument.MoveNextRow();


                rtfDocument.EndTable();

                // Liability heading with the six widths, whose 6000 column spans the four paid
                // columns of the next grid.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(3000, 2000, 6000, 1500, 1500, 1800));
                LeftBorder = RightBorder = BottomBorder = TopBorder = true;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Outwards liability", "\\B", "\\C", "Payable", "\\B", "\\C", "Paid through ITC of", "\\B", "\\C", "Total Paid", "\\B", "\\C", "Balance Liability", "\\C", "");
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "", "\\C", "(B1)", "\\C", "", "\\C", "(B2)", "\\C", "(B3=B1-B2)", "\\C", "");
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();

                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(3000, 2000, 1500, 1500, 1500, 1500, 1500, 1500, 1800));
                LeftBorder = RightBorder = BottomBorder = TopBorder = true;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // These are the same locals the first branch uses; zeroing them here makes every
                // HeadName absent from dtITC_2 print as zero.
                dec_payigst1 = dec_payicgst1 = dec_paiisgst1 = dec_paicess1 = 0;
                dec_totalpaidigst1 = dec_totalpaaidicgst1 = dec_totalpaiisgst1 = dec_totalpaicess1 = 0;
                dec_paid1igst = dec_paid1cgst = dec_paid1sgst = dec_paid1cess = 0;
                dec_paid2igst = dec_paid2cgst = dec_paid2sgst = dec_paid2cess = 0;
                dec_paid3igst = dec_paid3cgst = dec_paid3sgst = dec_paid3cess = 0;
                dec_paid4igst = dec_paid4cgst = dec_paid4sgst = dec_paid4cess = 0;
                dec_balliabilityigst1 = dec_balliabilitycgst1 = dec_balliabilityisgst1 = dec_balliabilitycess1 = 0;
                dec_utilitionigst1 = dec_utilitioncgst1 = dec_utilitionsgst1 = dec_utilitioncess1 = 0;
                dec_balliUtilitionIgst1 = dec_balliUtilitionCgst1 = dec_balliUtilitionSgst1 = dec_balliUtilitionCess1 = 0;

                // The transposed figures are loaded from dtITC_2 before any row prints, just as in
                // the first branch.
                if (dtITC_2 != null)
                {
                    dr1 = dtITC_2.Select("HeadName='Payable'", "");
                    if (dr1.Length > 0)
                    {
                        dec_payigst1 = CDec(dr1[0]["IGST"].ToString());
                        dec_payicgst1 = CDec(dr1[0]["CGST"].ToString());
                        dec_paiisgst1 = CDec(dr1[0]["SGST"].ToString());
                        dec_paicess1 = CDec(dr1[0]["CESS"].ToString());
                    }
                }
                if (dtITC_2 != null)
                {
                    dr1 = dtITC_2.Select("HeadName='Paid_1'", "");
                    if (dr1.Length > 0)
                    {
                        dec_paid1igst = CDec(dr1[0]["IGST"].ToString());
                        dec_paid1cgst = CDec(dr1[0]["CGST"].ToString());
                        dec_paid1sgst = CDec(dr1[0]["SGST"].ToString());
                        dec_paid1cess = CDec(dr1[0]["CESS"].ToString());
                    }
                }
                if (dtITC_2 != null)
                {
                    dr1 = dtITC_2.Select("HeadName='Paid_2'", "");
                    if (dr1.Length > 0)
                    {
                        dec_paid2igst = CDec(dr1[0]["IGST"].ToString());
                        dec_paid2cgst = CDec(dr1[0]["CGST"].ToString());
                        dec_paid2sgst = CDec(dr1[0]["SGST"].ToString());
                        dec_paid2cess = CDec(dr1[0]["CESS"].ToString());
                    }
                }
                if (dtITC_2 != null)
                {
                    dr1 = dtITC_2.Select("HeadName='Paid_3'", "");
                    if (dr1.Length > 0)
                    {
                        dec_paid3igst = CDec(dr1[0]["IGST"].ToString());
                        dec_paid3cgst = CDec(dr1[0]["CGST"].ToString());
                        dec_paid3sgst = CDec(dr1[0]["SGST"].ToString());
                        dec_paid3cess = CDec(dr1[0]["CESS"].ToString());
                    }
                }
                if (dtITC_2 != null)
                {
                    dr1 = dtITC_2.Select("HeadName='Paid_4'", "");
                    if (dr1.Length > 0)
                    {
                        dec_paid4igst = CDec(dr1[0]["IGST"].ToString());
                        dec_paid4cgst = CDec(dr1[0]["CGST"].ToString());
                        dec_paid4sgst = CDec(dr1[0]["SGST"].ToString());
                        dec_paid4cess = CDec(dr1[0]["CESS"].ToString());
                    }
                }
                if (dtITC_2 != null)
                {
                    dr1 = dtITC_2.Select("HeadName='TotalPaid'", "");
                    if (dr1.Length > 0)
                    {
                        dec_totalpaidigst1 = CDec(dr1[0]["IGST"].ToString());
                        dec_totalpaaidicgst1 = CDec(dr1[0]["CGST"].ToString());
                        dec_totalpaiisgst1 = CDec(dr1[0]["SGST"].ToString());
                        dec_totalpaicess1 = CDec(dr1[0]["CESS"].ToString());
                    }
                }
                if (dtITC_2 != null)
                {
                    dr1 = dtITC_2.Select("HeadName='BalLiability'", "");
                    if (dr1.Length > 0)
                    {
                        dec_balliabilityigst1 = CDec(dr1[0]["IGST"].ToString());
                        dec_balliabilitycgst1 = CDec(dr1[0]["CGST"].ToString());
                        dec_balliabilityisgst1 = CDec(dr1[0]["SGST"].ToString());
                        dec_balliabilitycess1 = CDec(dr1[0]["CESS"].ToString());
                    }
                }

                if (dtITC_2 != null)
                {
                    dr1 = dtITC_2.Select("HeadName='ITCUtilized'", "");
                    if (dr1.Length > 0)
                    {
                        dec_utilitionigst1 = CDec(dr1[0]["IGST"].ToString());
                        dec_utilitioncgst1 = CDec(dr1[0]["CGST"].ToString());
                        dec_utilitionsgst1 = CDec(dr1[0]["SGST"].ToString());
                        dec_utilitioncess1 = CDec(dr1[0]["CESS"].ToString());
                    }
                }
                if (dtITC_2 != null)
                {
                    dr1 = dtITC_2.Select("HeadName='BalanceITC'", "");
                    if (dr1.Length > 0)
                    {
                        dec_balliUtilitionIgst1 = CDec(dr1[0]["IGST"].ToString());
                        dec_balliUtilitionCgst1 = CDec(dr1[0]["CGST"].ToString());
                        dec_balliUtilitionSgst1 = CDec(dr1[0]["SGST"].ToString());
                        dec_balliUtilitionCess1 = CDec(dr1[0]["CESS"].ToString());
                    }
                }

                // The liability rows print in the same column order as the first month: payable,
                // four paid amounts, total paid, balance liability.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "IGST", "\\R", get_amtzerowithspace(dec_payigst1.ToString()), "\\R", get_amtzerowithspace(dec_paid1igst.ToString()), "\\R", get_amtzerowithspace(dec_paid2igst.ToString()), "\\R", get_amtzerowithspace(dec_paid3igst.ToString()), "\\R", get_amtzerowithspace(dec_paid4igst.ToString()), "\\R", get_amtzerowithspace(dec_totalpaidigst1.ToString()), "\\R", get_amtzerowithspace(dec_balliabilityigst1.ToString()), "\\R", "");
                rtfDocument.MoveNextRow();

                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "CGST", "\\R", get_amtzerowithspace(dec_payicgst1.ToString()), "\\R", get_amtzerowithspace(dec_paid1cgst.ToString()), "\\R", get_amtzerowithspace(dec_paid2cgst.ToString()), "\\R", get_amtzerowithspace(dec_paid3cgst.ToString()), "\\R", get_amtzerowithspace(dec_paid4cgst.ToString()), "\\R", get_amtzerowithspace(dec_totalpaaidicgst1.ToString()), "\\R", get_amtzerowithspace(dec_balliabilitycgst1.ToString()), "\\R", "");
                rtfDocument.MoveNextRow();

                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "SGST", "\\R", get_amtzerowithspace(dec_paiisgst1.ToString()), "\\R", get_amtzerowithspace(dec_paid1sgst.ToString()), "\\R", get_amtzerowithspace(dec_paid2sgst.ToString()), "\\R", get_amtzerowithspace(dec_paid3sgst.ToString()), "\\R", get_amtzerowithspace(dec_paid4sgst.ToString()), "\\R", get_amtzerowithspace(dec_totalpaiisgst1.ToString()), "\\R", get_amtzerowithspace(dec_balliabilityisgst1.ToString()), "\\R", "");
                rtfDocument.MoveNextRow();

                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "CESS", "\\R", get_amtzerowithspace(dec_paicess1.ToString()), "\\R", get_amtzerowithspace(dec_paid1cess.ToString()), "\\R", get_amtzerowithspace(dec_paid2cess.ToString()), "\\R", get_amtzerowithspace(dec_paid3cess.ToString()), "\\R", get_amtzerowithspace(dec_paid4cess.ToString()), "\\R", get_amtzerowithspace(dec_totalpaicess1.ToString()), "\\R", get_amtzerowithspace(dec_balliabilitycess1.ToString()), "\\R", "");
                rtfDocument.MoveNextRow();

                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Total ITC Utilized", "\\R", "(B)", "\\R", get_amtzerowithspace(dec_utilitionigst1.ToString()), "\\R", get_amtzerowithspace(dec_utilitioncgst1.ToString()), "\\R", get_amtzerowithspace(dec_utilitionsgst1.ToString()), "\\R", get_amtzerowithspace(dec_utilitioncess1.ToString()), "\\R", "", "\\R", "", "\\R", "");
                rtfDocument.MoveNextRow();

                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Balance ITC after utilization", "\\R", "(C=A-B)", "\\R", get_amtzerowithspace(dec_balliUtilitionIgst1.ToString()), "\\R", get_amtzerowithspace(dec_balliUtilitionCgst1.ToString()), "\\R", get_amtzerowithspace(dec_balliUtilitionSgst1.ToString()), "\\R", get_amtzerowithspace(dec_balliUtilitionCess1.ToString()), "\\R", "", "\\R", "", "\\R", "");

                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                rtfDocument.NewParaGraph();
                rtfDocument.FontBold(ref boldfalse);
                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                RTFFunc.DefineArray(ref Colwidth , new object[] { (15800) });
                LeftBorder = RightBorder = BottomBorder = TopBorder = false;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "\\B", "Cash Utilization in Tax: ");
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                rtfDocument.NewParaGraph();

                // The two cash heading rows use the same merge positions and MergeRowNo values as
                // in the first month.
                RTFFunc.DefineArray(ref MergeCols1, 1, 2, 4, 6, 7);
                RTFFunc.DefineArray(ref MergeCols2, 1, 2, 4, 6, 7);
                MergeRowNo = 1;
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(3000, 2000, 3000, 1500, 3000, 1500, 1800));
                LeftBorder = RightBorder = BottomBorder = TopBorder = true;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, "", "\\B", "\\C", "Available Cash" + Environment.NewLine + "As per GSTN", "\\B", "\\C", "Reverse Charge", "\\B", "\\C", "Cash Balance" + Environment.NewLine + "After RC", "\\B", "\\C", "Outward Tax", "\\B", "\\C", "Cash Balance" + Environment.NewLine + "After Utilize", "\\B", "\\C", "Balance" + Environment.NewLine + "Payable ");
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();

                RTFFunc.DefineArray(ref MergeCols1, 1, 2, 5, 8, 9);
                RTFFunc.DefineArray(ref MergeCols2, 1, 2, 5, 8, 9);
                MergeRowNo = 2;
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(3000, 2000, 1500, 1500, 1500, 1500, 1500, 1500, 1800));
                LeftBorder = RightBorder = BottomBorder = TopBorder = true;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, "", "\\B", "\\C", "Available Cash" + Environment.NewLine + "As per GSTN", "\\B", "\\C", "Liability", "\\B", "\\C", "Utilize Cash ", "\\B", "\\C", "Cash Balance" + Environment.NewLine + "After RC", "\\B", "\\C", "Liability", "\\B", "\\C", "Utilize Cash ", "\\B", "\\C", "Cash Balance" + Environment.NewLine + "After Utilize", "\\B", "\\C", "Balance" + Environment.NewLine + "Payable ");
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();

                // The cash locals are zeroed so that rows absent from dtCash_2, or all of them
                // when it is null, print as zero.
                _dec_avbligst1 = _dec_avblcgst1 = _dec_avblsgst1 = _dec_avblcess1 = _dec_avbltotal1 = 0;
                _dec_rcliagst1 = _dec_rclicgst1 = _dec_rclisgst1 = _dec_rclicess1 = _dec_rclitotal1 = 0;
                _dec_rcutilizedigst1 = _dec_rcutilizedcgst1 = _dec_rcutilizedsgst1 = _dec_rcutilizedcess1 = _dec_rcutilizedtotal1 = 0;
                _dec_cashbalafterrcigst1 = _dec_cashbalafterrccgst1 = _dec_cashbalafterrcsgst1 = _dec_cashbalafterrccess1 = _dec_cashbalafterrctotal1 = 0;
                _dec_otliabilityigst1 = _dec_otliabilitycgst1 = _dec_otliabilitysgst1 = _dec_otliabilitycess1 = _dec_otliabilitytotal1 = 0;
                _dec_outwardutilizigst1 = _dec_outwardutilizcgst1 = _dec_outwardutilizsgst1 = _dec_outwardutilizcess1 = _dec_outwardutiliztotal1 = 0;
                _dec_cashbalafterutilizigst1 = _dec_cashbalafterutilizicgst1 = _dec_cashbalafterutilizisgst1 = _dec_cashbalafterutilizicess1 = _dec_cashbalafterutilizitotal1 = 0;
                _dec_balpayableigst1 = _dec_balpayablecgst1 = _dec_balpayablesgst1 = _dec_balpayablecess1 = _dec_balpayabletotal1 = 0;

                // The eight cash lookups read dtCash_2 under one null test, with TOTAL values for
                // the bold row.
                if (dtCash_2 != null)
                {
                    dr2 = dtCash_2.Select("HeadName='Cash_AVBL'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_avbligst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_avblcgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_avblsgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_avblcess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_avbltotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                    dr2 = dtCash_2.Select("HeadName='RCLiability'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_rcliagst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_rclicgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_rclisgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_rclicess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_rclitotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                    dr2 = dtCash_2.Select("HeadName='RCUtilized'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_rcutilizedigst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_rcutilizedcgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_rcutilizedsgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_rcutilizedcess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_rcutilizedtotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                    dr2 = dtCash_2.Select("HeadName='CashBal_af_rc'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_cashbalafterrcigst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_cashbalafterrccgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_cashbalafterrcsgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_cashbalafterrccess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_cashbalafterrctotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                    dr2 = dtCash_2.Select("HeadName='OTLiability'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_otliabilityigst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_otliabilitycgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_otliabilitysgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_otliabilitycess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_otliabilitytotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                    dr2 = dtCash_2.Select("HeadName='OTUtilized'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_outwardutilizigst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_outwardutilizcgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_outwardutilizsgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_outwardutilizcess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_outwardutiliztotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                    dr2 = dtCash_2.Select("HeadName='CashBal_af_utilize'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_cashbalafterutilizigst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_cashbalafterutilizicgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_cashbalafterutilizisgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_cashbalafterutilizicess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_cashbalafterutilizitotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                    dr2 = dtCash_2.Select("HeadName='BalPayable'", "");
                    if (dr2.Length > 0)
                    {
                        _dec_balpayableigst1 = CDec(dr2[0]["IGST"].ToString());
                        _dec_balpayablecgst1 = CDec(dr2[0]["CGST"].ToString());
                        _dec_balpayablesgst1 = CDec(dr2[0]["SGST"].ToString());
                        _dec_balpayablecess1 = CDec(dr2[0]["CESS"].ToString());
                        _dec_balpayabletotal1 = CDec(dr2[0]["TOTAL"].ToString());
                    }
                }

                // The data table reuses the nine-column widths, borders and merge arrays set for
                // the second heading row, with MergeRowNo set to 0 first.
                MergeRowNo = 0;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, "\\R", "(D)", "\\C", "(1)", "\\C", "(2)", "\\C", "(3=1 or 2 w.e.l.)", "\\C", "(4=1-3)", "\\C", "(5=B3)", "\\C", "(6=4 or 5 w.e.l.)", "\\C", "(7=4-6)", "\\C", "(8=2-3+5-6)");
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "IGST", "\\R", get_amtzerowithspace(_dec_avbligst1.ToString()), "\\R", get_amtzerowithspace(_dec_rcliagst1.ToString()), "\\R", get_amtzerowithspace(_dec_rcutilizedigst1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterrcigst1.ToString()), "\\R", get_amtzerowithspace(_dec_otliabilityigst1.ToString()), "\\R", get_amtzerowithspace(_dec_outwardutilizigst1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterutilizigst1.ToString()), "\\R", get_amtzerowithspace(_dec_balpayableigst1.ToString()));
                rtfDocument.MoveNextRow();

                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "CGST", "\\R", get_amtzerowithspace(_dec_avblcgst1.ToString()), "\\R", get_amtzerowithspace(_dec_rclicgst1.ToString()), "\\R", get_amtzerowithspace(_dec_rcutilizedcgst1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterrccgst1.ToString()), "\\R", get_amtzerowithspace(_dec_otliabilitycgst1.ToString()), "\\R", get_amtzerowithspace(_dec_outwardutilizcgst1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterutilizicgst1.ToString()), "\\R", get_amtzerowithspace(_dec_balpayablecgst1.ToString()));
                rtfDocument.MoveNextRow();

                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "SGST", "\\R", get_amtzerowithspace(_dec_avblsgst1.ToString()), "\\R", get_amtzerowithspace(_dec_rclisgst1.ToString()), "\\R", get_amtzerowithspace(_dec_rcutilizedsgst1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterrcsgst1.ToString()), "\\R", get_amtzerowithspace(_dec_otliabilitysgst1.ToString()), "\\R", get_amtzerowithspace(_dec_outwardutilizsgst1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterutilizisgst1.ToString()), "\\R", get_amtzerowithspace(_dec_balpayablesgst1.ToString()));
                rtfDocument.MoveNextRow();

                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "CESS", "\\R", get_amtzerowithspace(_dec_avblcess1.ToString()), "\\R", get_amtzerowithspace(_dec_rclicess1.ToString()), "\\R", get_amtzerowithspace(_dec_rcutilizedcess1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterrccess1.ToString()), "\\R", get_amtzerowithspace(_dec_otliabilitycess1.ToString()), "\\R", get_amtzerowithspace(_dec_outwardutilizcess1.ToString()), "\\R", get_amtzerowithspace(_dec_cashbalafterutilizicess1.ToString()), "\\R", get_amtzerowithspace(_dec_balpayablecess1.ToString()));
                rtfDocument.MoveNextRow();

                // Unlike the first branch, no EndTable follows this TOTAL row; the call after the
                // branch closes the table.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\R", "TOTAL", "\\B", "\\R", get_amtzerowithspace(_dec_avbltotal1.ToString()), "\\B", "\\R", get_amtzerowithspace(_dec_rclitotal1.ToString()), "\\B", "\\R", get_amtzerowithspace(_dec_rcutilizedtotal1.ToString()), "\\B", "\\R", get_amtzerowithspace(_dec_cashbalafterrctotal1.ToString()), "\\B", "\\R", get_amtzerowithspace(_dec_otliabilitytotal1.ToString()), "\\B", "\\R", get_amtzerowithspace(_dec_outwardutiliztotal1.ToString()), "\\B", "\\R", get_amtzerowithspace(_dec_cashbalafterutilizitotal1.ToString()), "\\B", "\\R", get_amtzerowithspace(_dec_balpayabletotal1.ToString()));
                rtfDocument.MoveNextRow();


            }

            // Closes the last open table before the document is passed by reference to
            // CloseRTFweb, whose return value becomes the method's result. When mact is "1", this
            // is the table holding the second month's cash figures.
            rtfDocument.EndTable();
            //calling for closing the RTF document
            return (comanFunc.CloseRTFweb(ref rtfDocument));
        }

        #endregion
    }

}
