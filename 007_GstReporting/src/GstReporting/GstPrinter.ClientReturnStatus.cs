/*
 * Builds three RTF reports from GST data, and each one follows the same pattern. It deletes any
 * file already at the target path, opens a new RtfDocument on that path and sets margins and
 * fonts. It then writes tables row by row through PrintInTable11 and MoveNextRow, and returns
 * whatever comanFunc.CloseRTFweb gives back. Layout state (rtfDocument, Colwidth, the border
 * flags, font and merge settings) lives in class members rather than locals, so each table sets
 * the widths and borders it needs just before AddTable and is closed with EndTable before the next
 * one opens. The party list and invoice reports print dataset rows in order, while the
 * return-status report filters three tables by codeno and decides, for each form and period,
 * whether a row shows as filed, pending, not applicable, blank or not at all.
 */
using System;
using RTFDoc;
using System.Data;
using System.Linq;
namespace GstReporting
{
    public partial class GstPrinter
    {
        //'==================================================='
        //'  LIST OF PARTIES NOT ELIGIBLE FOR INPUT CREDIT    '
        //'==================================================='

        public string print_Partiesnoteligiblefor(string filepath, DataSet ds, int AssYear, string extrapara, string codeno)
        {
            // Writes a one-row title holding extrapara and a centred report heading, then an
            // eleven-column bordered grid with a bold header row and one numbered row for each
            // record in ds.Tables[0].
            bool Bold = false;
            // Deleting any existing file first means the RtfDocument opened on filepath starts
            // empty; File.Delete throws if the file is locked, and nothing here catches that.
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }
            // rtfDocument is a class member, so each report call replaces whatever document an
            // earlier call left there before CloseRTFweb consumed it.
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);

            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            // Only this report passes 1 as the page orientation; the other two pass 0 with the
            // same margins.
            pageorientation = 1;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            string PrintText = "LIST of Parties Not Eligible for Input Credit ";
            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            rtfDocument.FontBold(ref Bold);
            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // A single 15800-wide column for the two heading tables; the grid widths set below sum
            // to 15500, so the headings span slightly wider than the data.
            RTFFunc.DefineArray(ref Colwidth, 15800);

            // The border flags are shared by every AddTable call, so the heading tables switch
            // them off here and the grid switches them back on before its own AddTable.
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // PrintInTable11 takes each cell as a run of formatting codes followed by its text;
            // heading cells here carry \B and \C ahead of the text.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", extrapara);
            rtfDocument.MoveNextRow();
            // EndTable closes the one-row title table so that the report heading starts a fresh
            // table with the same single width.
            rtfDocument.EndTable();
            rtfDocument.NewParaGraph();

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", PrintText);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            rtfDocument.NewParaGraph();
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // Only the first table of ds is read; it must have RegDate, ctin, name, PartyType,
            // state, City, ContactPerson, mobile and email columns, or the row indexers below
            // throw.
            DataTable dtparty = ds.Tables[0];
            // Eleven widths, one per header cell below:
            // 500+2000+600+1200+3500+1000+1500+1000+1500+1200+1500 = 15500.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 2000, 600, 1200, 3500, 1000, 1500, 1000, 1500, 1200, 1500));

            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "S.No", "\\B", "\\C", "GSTIN/UID", "\\B", "\\C", "Valid", "\\B", "\\C", "Reg. date", "\\B", "\\C", "Name of Receiver", "\\B", "\\C", "Category", "\\B", "\\C", "State", "\\B", "\\C", "City", "\\B", "\\C", "Contact Person", "\\B", "\\C", "Contact No", "\\B", "\\C", "Email");

            rtfDocument.MoveNextRow();
            // An empty filter and sort return every row in the table's existing order, so S.No
            // counts 1, 2, 3 along that order.
            var dr = dtparty.Select("", "");
            int i = 0;
            string RegDate = "";
            string dtvalid = "";
            for (i = 0; i <= dr.Length - 1; i++)
            {
                RegDate = dr[i]["RegDate"].ToString();
                
                // A blank or DBNull date prints as empty; anything else goes through
                // Convert.ToDateTime under the current culture, so unparseable text throws.
                // Example: 5 July 2019 becomes 05/Jul/2019 under an English culture.
                if (RegDate.Trim() != "")
                {
                    RegDate = Convert.ToDateTime(RegDate).ToString("dd/MMM/yyyy");
                }
                // Reset on every row so a value from the previous row never carries over when the
                // column is missing.
                dtvalid = "";
                // The vl column is optional: without it the Valid cell stays empty instead of the
                // indexer throwing.
                if (dtparty.Columns.Contains("vl"))
                {
                    dtvalid = dr[i]["vl"].ToString();
                }
                // The serial number is the 1-based loop index; all other cells are left-aligned
                // text printed exactly as stored.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\C", (i + 1).ToString(), "\\L", dr[i]["ctin"].ToString(), "\\L", dtvalid, "\\L", RegDate, "\\L", (dr[i]["name"].ToString()), "\\L", dr[i]["PartyType"].ToString(), "\\L", dr[i]["state"].ToString(), "\\L", dr[i]["City"].ToString(), "\\L", dr[i]["ContactPerson"].ToString(), "\\L", dr[i]["mobile"].ToString(), "\\L", dr[i]["email"].ToString());

                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();
            // The method's result is whatever CloseRTFweb returns for the finished document.
            return this.comanFunc.CloseRTFweb(ref rtfDocument);
        }

        //'==============================='
        //'   PRINT RETURN STATUS           '
        //'==============================='
        public string print_ReturnStatusAll(string filepath, DataSet ds, int AssYear, string extrapara, string codeno)
        {

            // Prints, for one codeno, a section for each distinct form number, listing each period
            // with its status, filing date and acknowledgement number, plus an optional
            // cancellation line and a fallback composition section. ds.Tables[0] holds
            // submissions, Tables[1] the registration details for each code, and Tables[2] the
            // forms that apply to each code.
            bool Bold = false;
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);

            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 0;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            // Financial-year label built from AssYear, e.g. 2019 gives 2019-2020; AssYear is also
            // the calendar year used for the April to December period ends below, and AssYear+1
            // for January to March.
            string fy = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
            string FinancialYear = "Return Status For GST For F.Y. " + fy;
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            rtfDocument.FontBold(ref Bold);
            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // Single 10800-wide column for the title, year, cancellation and form-name rows; the
            // four-column status grids use 2000+2000+2000+4700 = 10700.
            RTFFunc.DefineArray(ref Colwidth, 10800);

            LeftBorder = RightBorder = TopBorder = BottomBorder = false;

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", extrapara);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            rtfDocument.NewParaGraph();

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", FinancialYear);
            rtfDocument.MoveNextRow();

            rtfDocument.EndTable();
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            DataTable dtSubmission = ds.Tables[0];
            DataTable dtdetails = ds.Tables[1];
            DataTable dtAllformdetails = ds.Tables[2];
            string finalFilter = "";
            DataRow[] dr = null;
            DataRow[] drdetails = null;
            string GSTIN_Date = "";
            string GSTIN_cnDate = "";
            int isoptqtr = 0;
            string regopt = "";

            string PeriodName = "";
            int startMonth;
            int endmonth;
            // RowFilter is set on the table's own DefaultView, so this filter is still in place on
            // Tables[2] after the method returns.
            DataView dv = dtAllformdetails.DefaultView;
            dv.RowFilter = "codeno='" + codeno + "'";
            // ToTable with distinct set to true keeps one row per formno, so each form gets a
            // single section even if Tables[2] lists it several times for this code.
            DataTable dt = dv.ToTable(true, "formno");
            // Sorting by formno fixes the section order and decides which form counts as the last
            // one for the composition fallback.
            DataRow[] drinner = dt.Select("", "formno");
            string Formname = "";
            int i = 0;
            int j = 0;
            // Period indices 8 to 19 run April to March, matching the inline month labels further
            // down; quarterly forms use 1 to 4 and annual forms only 1.
            startMonth = 8;
            endmonth = 19;


            // Only the first details row for the code is read. If there is none, isoptqtr stays 0,
            // regopt stays empty and both GSTIN dates stay empty, which turns off the
            // quarterly-option, registration and cancellation rules. Convert.ToInt16 throws if
            // isoptqtr is blank or not numeric.
            drdetails = dtdetails.Select("codeno='" + codeno + "'", "");
            isoptqtr = 0;
            regopt = "";
            if (drdetails.Length != 0)
            {
                isoptqtr = Convert.ToInt16(drdetails[0]["isoptqtr"].ToString());
                regopt = drdetails[0]["regopt"].ToString();
                GSTIN_Date = drdetails[0]["GSTIN_Date"].ToString();
                GSTIN_cnDate = drdetails[0]["GSTIN_cnDate"].ToString();
            }
            // A non-blank cancellation date gets its own bold line ahead of every form section; it
            // must parse as a date, or Convert.ToDateTime throws.
            if (GSTIN_cnDate.Trim() != "")
            {
                FontSizeRTF = "10";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                LeftBorder = RightBorder = TopBorder = BottomBorder = false;
                RTFFunc.DefineArray(ref Colwidth, 10800);
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Registration Cancellation Date : " + Convert.ToDateTime(GSTIN_cnDate).ToString("dd/MM/yyyy"));
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                rtfDocument.NewParaGraph();


            }


            // isFiledPrint is only ever set to true and is not cleared between forms, so one
            // qualifying form anywhere in the list suppresses the composition fallback printed
            // after the last form.
            bool isFiledPrint = false;
            bool isShow = true;

            string Enddt = "";
            for (j = 0; j < drinner.Length; j++)
            {
                Formname = drinner[j]["formno"].ToString();
                isShow = true;
                // After 2017, TRAN2 gets no heading and no grid at all; the fallback check further
                // down still runs for its iteration.
                if(AssYear > 2017 && Formname.Trim().ToUpper() == "TRAN2")
                {
                    isShow = false;
                }

                if(isShow)
                {
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                    LeftBorder = RightBorder = TopBorder = BottomBorder = false;
                    RTFFunc.DefineArray(ref Colwidth, 10800);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Form " + Formname);
                    rtfDocument.MoveNextRow();
                    rtfDocument.EndTable();
                    rtfDocument.NewParaGraph();

                    // Four columns: period, status, filing date and acknowledgement number.
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2000, 2000, 2000, 4700));

                    LeftBorder = RightBorder = TopBorder = BottomBorder = true;
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "Period", "\\C", "Status", "\\C", "filing Date", "\\C", "Ack. No.");
                    rtfDocument.MoveNextRow();
                    rtfDocument.FontBold(ref Bold);
                    FontSizeRTF = "9";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                    string Datefiled = "";
                    // finalFilter is reset for each form; with a blank codeno it stays empty, and
                    // Select then returns every submission row.
                    finalFilter = "";
                    dr = null;

                    string MonthNo = "";
                    if (Formname.Trim().ToUpper() == "GSTR4" || Formname.Trim().ToUpper() == "CMP08" || Formname.Trim().ToUpper() == "GSTR4X" || Formname.Trim().ToUpper() == "ITC04")
                    {
                        // && binds tighter than ||, so isFiledPrint becomes true for CMP08 after
                        // 2018 or for any of these four forms in 2018 or earlier.
                        if (AssYear > 2018 && Formname.Trim().ToUpper() == "CMP08" || AssYear <= 2018)
                        {
                            isFiledPrint = true;
                        }
                        startMonth = 1;
                        endmonth = 4;

                        // After 2018, GSTR4 and GSTR4X shrink to a single annual row at index 1,
                        // while CMP08 and ITC04 keep four quarters.
                        if (AssYear > 2018 && (Formname.Trim().ToUpper() == "GSTR4" || Formname.Trim().ToUpper() == "GSTR4X"))
                        {
                            startMonth = 1;
                            endmonth = 1;
                           
                        }

                    }
                    else if (Formname.Trim().ToUpper() == "GSTR9" || Formname.Trim().ToUpper() == "GSTR9A" || Formname.Trim().ToUpper() == "GSTR9C")
                    {
                        // Annual returns produce one row, index 1.
                        startMonth = 1;
                        endmonth = 1;
                    }
                    else
                    {
                        // All other forms are monthly, indices 8 (April) through 19 (March).
                        startMonth = 8;
                        endmonth = 19;
                    }

                    for (i = startMonth; i <= endmonth; i++)
                    {
                        MonthNo = i.ToString();

                        if (codeno.Trim() != "")
                        {
                            // && binds tighter than ||, so GSTR4X matches in any year and GSTR4
                            // only after 2018. These forms and the annual forms filter without a
                            // quarter, so each iteration for them sees the same submission rows.
                            // Other forms add quarter = i, e.g. index 10 adds the clause quarter =
                            // 10.
                            if (AssYear > 2018 && Formname.Trim().ToUpper() == "GSTR4" || Formname.Trim().ToUpper() == "GSTR4X")
                            {
                                finalFilter = "codeno='" + codeno + "' and  formno = '" + Formname + "'";
                               
                            }
                            else if (Formname.Trim().ToUpper() == "GSTR9" || Formname.Trim().ToUpper() == "GSTR9A" || Formname.Trim().ToUpper() == "GSTR9C")
                            {
                                finalFilter = "codeno='" + codeno + "' and  formno = '" + Formname + "'";
                               
                            }
                            else
                            {
                                finalFilter = "codeno='" + codeno + "' and  formno = '" + Formname + "' and quarter = " + MonthNo;

                            }
                            
                        }

                        // Matches come back in table order, and only the first one, dr[0], is used
                        // below.
                        dr = dtSubmission.Select(finalFilter, "");

                        // The period label is a quarter name for GSTR4, CMP08 and ITC04; GSTR4
                        // keeps this even after 2018, where only index 1 runs. Annual forms and
                        // GSTR4X get the literal Annual, and every other form gets a month name.
                        if (Formname.Trim().ToUpper() == "GSTR4" || Formname.Trim().ToUpper() == "CMP08" || Formname.Trim().ToUpper() == "ITC04")
                        {
                            PeriodName = new clspcommon().Return_QuarterName(i);
                        }
                        else if (Formname.Trim().ToUpper() == "GSTR9" || Formname.Trim().ToUpper() == "GSTR9A" || Formname.Trim().ToUpper() == "GSTR9C" || Formname.Trim().ToUpper() == "GSTR4X")
                        {
                            PeriodName = "Annual";
                        }
                        else
                        {
                            // Month offset: indices 17 to 19 minus 16 give 1 to 3, and indices 8
                            // to 16 minus 4 give 4 to 12, consistent with the inline labels where
                            // 8 is April and 17 is January.
                            if (i > 16)
                            {
                                PeriodName = new clspcommon().return_monthFull(i - 16);
                            }
                            else
                            {
                                PeriodName = new clspcommon().return_monthFull(i - 4);
                            }

                            
                        }

                        // A matching submission prints as Filed, with the first match's filingdate
                        // as dd/MM/yyyy (blank kept blank) and its sno as the acknowledgement
                        // number. None of the status or hiding rules below apply to it.
                        if (dr.Length != 0)
                        {
                            
                            Datefiled = dr[0]["filingdate"].ToString();
                            if (Datefiled.Trim() != "")
                            {
                                Datefiled = Convert.ToDateTime(Datefiled).ToString("dd/MM/yyyy");
                            }
                            RTFFunc.PrintInTable11(ref rtfDocument, "\\L", PeriodName, "\\L", "Filed", "\\C", Datefiled, "\\L", dr[0]["sno"].ToString());
                            rtfDocument.MoveNextRow();

                        }
                        else
                        {

                            // Unfiled rows print only for a Regular_Taxpayer registration, or for
                            // GSTR4, GSTR4X, CMP08 and the annual forms; any other unfiled form,
                            // such as GSTR1 or ITC04 under another registration type, produces no
                            // row.
                            if (regopt == "Regular_Taxpayer" || Formname.Trim().ToUpper() == "GSTR4" || Formname.Trim().ToUpper() == "GSTR4X" || Formname.Trim().ToUpper() == "CMP08" || Formname.Trim().ToUpper() == "GSTR9" || Formname.Trim().ToUpper() == "GSTR9A" || Formname.Trim().ToUpper() == "GSTR9C")
                            {
                                string Statustxt = "Pending";
                                // In 2017 the first quarter of the quarterly forms is Not
                                // Applicable; for all other forms, indices below 11 (April to
                                // June) are.
                                if (Formname.Trim().ToUpper() == "GSTR4" || Formname.Trim().ToUpper() == "GSTR4X" || Formname.Trim().ToUpper() == "CMP08")
                                {
                                    if (AssYear == 2017 && i == 1)
                                    {
                                        Statustxt = "Not Applicable";
                                    }

                                }
                                else
                                {
                                    if (AssYear == 2017 && i < 11)
                                    {
                                        Statustxt = "Not Applicable";
                                    }
                                }

                                // Under the quarterly option (isoptqtr 1), GSTR1 status is blanked
                                // for the first two months of each quarter. From 2018 that means
                                // indices 8, 9, 11, 12, 14, 15, 17 and 18; in 2017 the April
                                // quarter is left alone because those months are already Not
                                // Applicable. A blanked status also skips the registration and
                                // cancellation checks below.
                                if (isoptqtr == 1 && Formname.Trim().ToUpper() == "GSTR1")
                                {
                                    if (AssYear >= 2018)
                                    {
                                        if (i == 17 || i == 18)
                                        {
                                            Statustxt = "";
                                        }

                                        if (i == 8 || i == 9)
                                        {
                                            Statustxt = "";
                                        }
                                        if (i == 11 || i == 12)
                                        {
                                            Statustxt = "";
                                        }
                                        if (i == 14 || i == 15)
                                        {
                                            Statustxt = "";
                                        }
                                    }

                                    if (AssYear == 2017)
                                    {
                                        if (i == 11 || i == 12)
                                        {
                                            Statustxt = "";
                                        }
                                        if (i == 14 || i == 15)
                                        {
                                            Statustxt = "";
                                        }
                                        if (i == 17 || i == 18)
                                        {
                                            Statustxt = "";
                                        }
                                    }

                                }


                                // isShow is reused here as the row's own visibility flag, starting
                                // visible for every period.
                                isShow = true;
                                // The period-end checks run only for a Pending row of a code with
                                // a registration date. Enddt holds the period's last day as text,
                                // and Convert.ToDateTime parses it below.
                                if (GSTIN_Date.Trim() != "")
                                {
                                    if (Statustxt == "Pending")
                                    {

                                        if (i == 8) //' apl
                                        {
                                            Enddt = "30-Apr-" + AssYear.ToString();
                                        }

                                        if (i == 9) //' may
                                        {
                                            Enddt = "31-May-" + AssYear.ToString();
                                        }
                                        if (i == 10) //' jun
                                        {
                                            Enddt = "30-Jun-" + AssYear.ToString();
                                        }
                                        if (i == 11) //' jul
                                        {
                                            Enddt = "31-Jul-" + AssYear.ToString();
                                        }
                                        if (i == 12) //' aug
                                        {
                                            Enddt = "31-Aug-" + AssYear.ToString();
                                        }
                                        if (i == 13) //' sep
                                        {
                                            Enddt = "30-Sep-" + AssYear.ToString();
                                        }
                                        if (i == 14) //' oct
                                        {
                                            Enddt = "31-Oct-" + AssYear.ToString();
                                        }
                                        if (i == 15) //' nov
                                        {
                                            Enddt = "30-Nov-" + AssYear.ToString();
                                        }
                                        if (i == 16) //' dec
                                        {
                                            Enddt = "31-Dec-" + AssYear.ToString();
                                        }
                                        if (i == 17) //' jan
                                        {
                                            Enddt = "31-jan-" + Convert.ToString(AssYear + 1);
                                        }
                                        if (i == 18) //' feb
                                        {
                                            Enddt = "28-feb-" + Convert.ToString(AssYear + 1);
                                        }
                                        if (i == 19) //' mar
                                        {
                                            Enddt = "31-mar-" + Convert.ToString(AssYear + 1);
                                        }
                                        // Indices 1 to 4 are quarters ending in June, September,
                                        // December and March.
                                        if (i == 1) //'qtr
                                        {
                                            Enddt = "30-Jun-" + AssYear.ToString();
                                        }
                                        if (i == 2)
                                        {
                                            Enddt = "30-Sep-" + AssYear.ToString();
                                        }
                                        if (i == 3)
                                        {
                                            Enddt = "31-Dec-" + AssYear.ToString();
                                        }
                                        if (i == 4)
                                        {
                                            Enddt = "31-mar-" + Convert.ToString(AssYear + 1);
                                        }
                                        // Annual rows replace the first-quarter end with the end
                                        // of the financial year, e.g. AssYear 2019 gives
                                        // 31-mar-2020.
                                        if (i == 1)
                                        {
                                            if (Formname.Trim().ToUpper() == "GSTR9" || Formname.Trim().ToUpper() == "GSTR9A" || Formname.Trim().ToUpper() == "GSTR9C" || (AssYear > 2018 && (Formname.Trim().ToUpper() == "GSTR4" || Formname.Trim().ToUpper() == "GSTR4X")))
                                            {
                                                Enddt = "31-mar-" + Convert.ToString(AssYear + 1);
                                            }

                                        }


                                        // Registered after the period ended: the status goes blank
                                        // but the row still prints. Example: GSTIN_Date
                                        // 15-May-2019 against index 8, whose Enddt is 30-Apr-2019,
                                        // gives an empty status.
                                        if (Convert.ToDateTime(GSTIN_Date) > Convert.ToDateTime(Enddt))
                                        {
                                            Statustxt = "";
                                        }


                                        // Cancelled on or before the period end: the row is
                                        // hidden. Example: cancellation on 31-Jan-2020 hides index
                                        // 17 (31-jan-2020) and every later month of FY 2019-2020.
                                        if (GSTIN_cnDate.Trim() != "" && Convert.ToDateTime(GSTIN_cnDate) <= Convert.ToDateTime(Enddt))
                                        {
                                            isShow = false;
                                        }

                                    }
                                }

                                

                                // This 2017 rule hides rows whatever their status. Since quarterly
                                // and annual indices are 1 to 4, it also hides every unfiled
                                // quarterly and annual row for 2017.
                                if (AssYear == 2017 && i < 11)
                                {
                                    isShow = false;
                                }

                                if (Formname.Trim().ToUpper() == "ITC04")
                                {
                                    if (i == 8 || i == 9) //' apl,may
                                    {
                                        isShow = false;
                                    }
                                }
                                if (Formname.Trim().ToUpper() == "ITC04")
                                {
                                    if (i == 11 || i == 12) //' jul and aug
                                    {
                                        isShow = false;
                                    }
                                }
                                if (Formname.Trim().ToUpper() == "ITC04")
                                {
                                    if (i == 14 || i == 15) //' oct,nov
                                    {
                                        isShow = false;
                                    }
                                }
                                if (Formname.Trim().ToUpper() == "ITC04")
                                {
                                    if (i == 17 || i == 18) //' jan,feb
                                    {
                                        isShow = false;
                                    }
                                }

                                // Together with the 2017 rule above, TRAN2 in 2017 shows unfiled
                                // rows only for indices 11 to 16, July to December.
                                if (AssYear == 2017 && i > 16 && Formname.Trim().ToUpper() == "TRAN2")
                                {
                                    isShow = false;
                                }

                                if (AssYear > 2017 && Formname.Trim().ToUpper() == "TRAN2")
                                {
                                    isShow = false;
                                }

                                // An unfiled TRAN1 row prints only when its status was changed
                                // from Pending, for example blanked by the registration-date
                                // check.
                                if(Formname.Trim().ToUpper() =="TRAN1" && Statustxt == "Pending")
                                {
                                    isShow = false;
                                }

                                if (isShow)
                                {

                                    // && binds tighter than ||: GSTR4 uses the Annual layout only
                                    // after 2018, while the annual forms and GSTR4X always do.
                                    // That layout prints the literal Annual instead of PeriodName
                                    // and leaves the date and acknowledgement cells empty.
                                    if (AssYear > 2018 && Formname.Trim().ToUpper() == "GSTR4" || Formname.Trim().ToUpper() == "GSTR9" || Formname.Trim().ToUpper() == "GSTR9A" || Formname.Trim().ToUpper() == "GSTR9C" || Formname.Trim().ToUpper() == "GSTR4X")
                                    {
                                        RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Annual", "\\L", Statustxt, "\\C", "", "\\C", "");
                                    }
                                    else if (isoptqtr == 1 && Formname.Trim().ToUpper() == "GSTR1")
                                    {
                                        // Quarterly-option GSTR1 rows put Quarterly Option in the
                                        // status, date and acknowledgement cells, whatever
                                        // Statustxt holds.
                                        RTFFunc.PrintInTable11(ref rtfDocument, "\\L", PeriodName, "\\L", "Quarterly Option", "\\C", "Quarterly Option", "\\C", "Quarterly Option");
                                    }
                                    else
                                    {
                                        RTFFunc.PrintInTable11(ref rtfDocument, "\\L", PeriodName, "\\L", Statustxt, "\\C", "", "\\C", "");
                                    }

                                    rtfDocument.MoveNextRow();
                                }

                            }

                        }
                    }

                    // Each form's grid is closed before the next form's heading opens a new table.
                    rtfDocument.EndTable();
                    rtfDocument.NewParaGraph();
                    rtfDocument.NewParaGraph();
                }
               
                //' END FILED PRINT
                if (isFiledPrint == false && regopt.Trim().ToUpper() == "Composition_Scheme".ToUpper() && j == drinner.Length - 1)
                {
                    startMonth = 1;
                    endmonth = 4;
                    FontSizeRTF = "10";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                    LeftBorder = RightBorder = TopBorder = BottomBorder = false;
                    RTFFunc.DefineArray(ref Colwidth, 10800);
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    // The heading follows the same year split as above: CMP-08 after 2018, GSTR4
                    // up to 2018.
                    if (AssYear > 2018)
                    {
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Form CMP-08");
                    }
                    else
                    {
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Form GSTR4");
                    }

                    rtfDocument.MoveNextRow();
                    rtfDocument.EndTable();
                    rtfDocument.NewParaGraph();

                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2000, 2000, 2000, 4700));

                    LeftBorder = RightBorder = TopBorder = BottomBorder = true;
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "Period", "\\C", "Status", "\\C", "filing Date", "\\C", "Ack. No.");
                    rtfDocument.MoveNextRow();
                    rtfDocument.FontBold(ref Bold);
                    FontSizeRTF = "9";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    // No submissions are checked here: all four quarters print Pending, except the
                    // first quarter of 2017, which prints Not Applicable.
                    for (i = startMonth; i <= endmonth; i++)
                    {
                        PeriodName = new clspcommon().Return_QuarterName(i);
                        string Statustxt = "Pending";
                        if (AssYear == 2017 && i == 1)
                        {
                            Statustxt = "Not Applicable";
                        }

                        RTFFunc.PrintInTable11(ref rtfDocument, "\\L", PeriodName, "\\L", Statustxt, "\\C", "", "\\C", "");
                        rtfDocument.MoveNextRow();

                    }


                    rtfDocument.EndTable();
                    rtfDocument.NewParaGraph();
                    rtfDocument.NewParaGraph();
                }

            }



            // Returns CloseRTFweb's result for the finished document, including when drinner was
            // empty and only the title rows were written.
            return this.comanFunc.CloseRTFweb(ref rtfDocument);
        }


        public string print_InvoiceStateRatewise(string filepath, DataSet ds, int AssYear, string extrapara, string codeno)
        {
            // Prints the rows of ds.Tables[0] and then those of ds.Tables[1] into one ten-column
            // bordered table, formatting the invoice date and the three rate columns.
            bool Bold = false;
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }

            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);

            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 0;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // extrapara and the report title are joined with Environment.NewLine into a single
            // header string for printHeader.
            string tmpHeader = extrapara + Environment.NewLine + "Invoice State and Rate wise ";
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            // printHeader is called twice with the same text, first with true and then with false.
            printHeader(rtfDocument, true, tmpHeader);
            printHeader(rtfDocument, false, tmpHeader);
            rtfDocument.FontBold(ref Bold);
            // The merge settings are class members that earlier tables may have set, so zeroing
            // both merge arrays and MergeRowNo keeps them from shaping this grid.
            RTFFunc.DefineArray(ref MergeCols1, 0);
            RTFFunc.DefineArray(ref MergeCols2, 0);
            MergeRowNo = 0;

            // Ten widths summing to 11000, one per cell in the data rows; no column header row is
            // written for them.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800,1200,1500,1500,800,1200,800,1200, 800, 1200));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // Both tables need inum, idt, statename, txval, irt, igstavbl, crt, cgstavbl, srt and
            // sgstavbl, or the indexers throw.
            DataRow[] rws = ds.Tables[0].Select("", "");
            string fidt = "";
            string t5 = "";
            string t6 = "";
            string t7 = "";
            int i = 0;
            for (i = 0; i <= rws.Length - 1; i++)
            {
                fidt = "";
                if (rws[i]["idt"].ToString() != "")
                {
                    // ToShortDateString uses the current thread culture's short date pattern, so
                    // the printed date format depends on that culture.
                    fidt = Convert.ToDateTime(rws[i]["idt"].ToString()).ToShortDateString();
                }
                t5 = rws[i]["irt"].ToString();
                if (t5.Trim() != "")
                {
                    // Rates get exactly two decimals and no thousands separator: 18 becomes 18.00
                    // and 1234.5 becomes 1234.50. A blank value stays blank, and non-numeric text
                    // throws.
                    t5 = Convert.ToDecimal(t5).ToString("###0.00");
                }
                t6 = rws[i]["crt"].ToString();
                if (t6.Trim() != "")
                {
                    t6 = Convert.ToDecimal(t6).ToString("###0.00");
                }
                t7 = rws[i]["srt"].ToString();
                if (t7.Trim() != "")
                {

                    t7 = Convert.ToDecimal(t7).ToString("###0.00");
                }

                // Taxable value and the three avbl amounts print right-aligned exactly as stored;
                // only the rates are reformatted.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", rws[i]["inum"].ToString(), "\\L", fidt, "\\L", rws[i]["statename"].ToString(), "\\R", rws[i]["txval"].ToString(), "\\R",t5  , "\\R", rws[i]["igstavbl"].ToString(), "\\R", t6, "\\R", rws[i]["cgstavbl"].ToString(), "\\R", t7, "\\R", rws[i]["sgstavbl"].ToString());
                rtfDocument.MoveNextRow();
            }

            // The second table's rows go into the same open table with the same cell layout, so
            // the output shows no break between the two sources.
            rws = ds.Tables[1].Select("", "");
            t7 = "";
            t6 = "";
            t5 = "";
            fidt = "";
            i = 0;
            for (i = 0; i <= rws.Length - 1; i++)
            {
                fidt = "";
                if (rws[i]["idt"].ToString() != "")
                {
                    fidt = Convert.ToDateTime(rws[i]["idt"].ToString()).ToShortDateString();
                }
                t5 = rws[i]["irt"].ToString();
                if (t5.Trim() != "")
                {
                    t5 = Convert.ToDecimal(t5).ToString("###0.00");
                }
                t6 = rws[i]["crt"].ToString();
                if (t6.Trim() != "")
                {
                    t6 = Convert.ToDecimal(t6).ToString("###0.00");
                }
                t7 = rws[i]["srt"].ToString();
                if (t7.Trim() != "")
                {

                    t7 = Convert.ToDecimal(t7).ToString("###0.00");
                }
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", rws[i]["inum"].ToString(), "\\L", fidt, "\\L", rws[i]["statename"].ToString(), "\\R", rws[i]["txval"].ToString(), "\\R", t5, "\\R", rws[i]["igstavbl"].ToString(), "\\R", t6, "\\R", rws[i]["cgstavbl"].ToString(), "\\R", t7, "\\R", rws[i]["sgstavbl"].ToString());
                rtfDocument.MoveNextRow();
            }

            // The single table is closed only after both sources are written, followed by two
            // blank paragraphs.
            rtfDocument.EndTable();
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();

            return this.comanFunc.CloseRTFweb(ref rtfDocument);
        }

    }
}
