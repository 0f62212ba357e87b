/*
 * Writes GST return-filing status reports as RTF files from the first table of a DataSet. There
 * are four public report builders: a flat list and a list grouped by group name, each with a
 * standard layout and a 9C layout. Each one deletes any existing file at the target path and
 * starts a new RtfDocument in the shared rtfDocument field. It then sets margins and fonts, prints
 * a header, sorts the rows and writes one table row per record before returning what
 * comanFunc.CloseRTFweb gives back. All four read the instance fields nsort, gsrt10flag and
 * mis_printUserSystemip without assigning them, so callers must set these fields first.
 */
using System;
using System.Data;
using System.IO;
using RTFDoc;

namespace GstReporting
{
    public partial class GstPrinter
    {
        #region Function print_ReturnFiledStatus
        /// <summary>
        /// Builds the flat report, with one numbered table row per data row. When gsrt10flag is 1,
        /// the header drops the financial year and the row drops the period, form and due-date
        /// columns. When mis_printUserSystemip is true, username and userip columns are added. The
        /// DataSet's first table must have the columns read below: codeno, name, LegalName, GSTIN,
        /// filingdate and sno. It also needs quarter, duedate and appform when gsrt10flag is 0, and
        /// username and userip when user columns are on.
        /// </summary>
        public string print_ReturnFiledStatus(string filepath, DataSet ds, int AssYear,string extrapara)
        {
            // The output file is rebuilt from scratch each time, so an earlier report at the same
            // path is removed before the document is attached to it.
            if (System.IO.File.Exists(filepath))
                System.IO.File.Delete(filepath);
            
            // The document lives in the shared rtfDocument field, so two reports built on the same
            // GstPrinter instance at the same time would use the same document.
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);
            // Margins are passed as strings by reference, together with the other shared page
            // fields, into PageSettings.
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 1;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            // Builds the year span from the assessment year. For example, AssYear 2023 gives
            // "2023-2024" and the header "Return Filed For GST For F.Y. 2023-2024".
            string AssYear2 = AssYear.ToString() + "-" + System.Convert.ToString(AssYear + 1);
            string strheader = "Return Filed For GST For F.Y. " + AssYear2;
            // With gsrt10flag set to 1, the year span is dropped entirely and only the fixed title
            // remains.
            if (gsrt10flag == 1)
                strheader = "Return Filed For GST ";
            // A blank or whitespace-only extrapara leaves the header unchanged. Any other value is
            // appended after a single space.
            if (extrapara.Trim() != "")
                strheader += " " + extrapara;
            
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            Boolean b; 
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            // The header helper is called twice in a row on the same text, once with true and once
            // with false.
            printHeader(rtfDocument, true, strheader);
            printHeader(rtfDocument, false, strheader);
            b = false;
            // Bold is switched off after the header so the table rows print in regular weight at
            // size 9.
            rtfDocument.FontBold(ref b);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            DataTable dt1 = ds.Tables[0];
            // Picks the sort column from nsort. Values 1 and 3 sort by name, 2 and 4 by
            // filingdate, and any other value, including 0, keeps codeno.
            String strsort = "codeno";
            if (nsort == 1 || nsort == 3) 
                strsort = "name";
            if (nsort == 2 || nsort == 4) 
                strsort = "filingdate";
            // An empty filter in DataTable.Select returns every row, ordered by the chosen column.
            // The table itself is left unsorted.
            DataRow[] drR1 = dt1.Select("", strsort);
            int i = 0;
            // The number of widths in each array must equal the number of cells printed per row in
            // the matching branch below. For example, the gsrt10flag 1 layout with user columns
            // has 9 widths for 9 cells, and without them 7 widths for 7 cells.
            if (gsrt10flag == 1)
            {
                if (mis_printUserSystemip == true)
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 700, 1200, 3100, 3000, 1800, 1500, 1500, 1500, 1500 }));
                else
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 700, 2000, 3800, 3800, 2000, 1500, 2000 }));
            }
            else
            {
                // In the standard layout, 12 widths match the 12 cells printed with user columns
                // and 10 widths match the 10 cells printed without them.
                if (mis_printUserSystemip == true)
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 1000, 1300, 1300, 1500, 1500, 1000, 1400, 1400, 1500, 1000, 1000 }));
                else
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 600, 1200, 2200, 2000, 1500, 1500, 1000, 1400, 1400, 1500 }));
            }
            // The table is opened once, with Colwidth and the other shared table fields. All rows
            // are then written into it until EndTable.
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            string sfdt = "";
            string stdt = "";
            string sappform = "";
            // The loop walks the sorted array, not the table, so the order of rows and serial
            // numbers follows strsort.
            for (int j = 0; j < drR1.Length; j++)
            {
                // An empty filingdate prints as a blank cell. Otherwise the value is parsed with
                // Convert.ToDateTime and written in the current culture's short date form.
                sfdt = "";
                if (drR1[j]["filingdate"].ToString() != "")
                    sfdt = System.Convert.ToDateTime(drR1[j]["filingdate"].ToString()).ToShortDateString();
                stdt = "";
                sappform = "";
                // Due date and application form are only read in the standard mode. When
                // gsrt10flag is 1 they stay blank, and those columns are never read.
                if (gsrt10flag == 0)
                {
                    if (drR1[j]["duedate"].ToString() != "")
                        stdt = System.Convert.ToDateTime(drR1[j]["duedate"].ToString()).ToShortDateString();
                    sappform = drR1[j]["appform"].ToString().ToUpper();
                }
                // The serial number starts at 1 for the first printed row and goes up by one per
                // row.
                i++;
                // The period cell comes from find_RepPeriod, which turns the quarter code into a
                // month or quarter name, or "Annual".
                if (gsrt10flag == 0)
                {
                    if (mis_printUserSystemip == true)
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\C", i.ToString(), "\\L", drR1[j]["codeno"].ToString(), "\\L", drR1[j]["name"].ToString(), "\\L", drR1[j]["LegalName"].ToString(), "\\L", drR1[j]["GSTIN"].ToString(), "\\C", find_RepPeriod(drR1[j]["quarter"].ToString()), "\\L", sappform, "\\L", sfdt, "\\L", stdt, "\\L", drR1[j]["sno"].ToString(), "\\L", drR1[j]["username"].ToString(), "\\L", drR1[j]["userip"].ToString());
                    else
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\C", i.ToString(), "\\L", drR1[j]["codeno"].ToString(), "\\L", drR1[j]["name"].ToString(), "\\L", drR1[j]["LegalName"].ToString(), "\\L", drR1[j]["GSTIN"].ToString(), "\\C", find_RepPeriod(drR1[j]["quarter"].ToString()), "\\L", sappform, "\\L", sfdt, "\\L", stdt, "\\L", drR1[j]["sno"].ToString());

                }
                else
                {
                    if (mis_printUserSystemip == true)
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\C", i.ToString(), "\\L", drR1[j]["codeno"].ToString(), "\\L", drR1[j]["name"].ToString(), "\\L", drR1[j]["LegalName"].ToString(), "\\L", drR1[j]["GSTIN"].ToString(), "\\L", sfdt, "\\L", drR1[j]["sno"].ToString(), "\\L", drR1[j]["username"].ToString(), "\\L", drR1[j]["userip"].ToString());
                    else
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\C", i.ToString(), "\\L", drR1[j]["codeno"].ToString(), "\\L", drR1[j]["name"].ToString(), "\\L", drR1[j]["LegalName"].ToString(), "\\L", drR1[j]["GSTIN"].ToString(), "\\L", sfdt, "\\L", drR1[j]["sno"].ToString());
                }
                // MoveNextRow follows every row so the next call to PrintInTable11 writes into a
                // fresh row.
                rtfDocument.MoveNextRow();
            }
            // Closing the table and then the document through CloseRTFweb produces the string this
            // method returns.
            rtfDocument.EndTable();
            return (comanFunc.CloseRTFweb(ref rtfDocument));
        }
        /// <summary>
        /// Same flow as the flat report, but uses printHeader9C and a wider layout. The period,
        /// form, due-date, turnover and Auditorname columns are always present. Unlike the flat
        /// report, its column widths do not change with gsrt10flag. The period is always read from
        /// quarter, and Aggr_TurnoverPY and Auditorname are always read. Only duedate and appform
        /// are skipped when gsrt10flag is 1, so those cells stay blank.
        /// </summary>
        public string print_ReturnFiledStatus9C(string filepath, DataSet ds, int AssYear, string extrapara)
        {
            if (System.IO.File.Exists(filepath))
                System.IO.File.Delete(filepath);
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 1;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            // Same year span and header rules as the flat report. For example, AssYear 2022 gives
            // "2022-2023".
            string AssYear2 = AssYear.ToString() + "-" + System.Convert.ToString(AssYear + 1);
            string strheader = "Return Filed For GST For F.Y. " + AssYear2;
            if (gsrt10flag == 1)
                strheader = "Return Filed For GST ";
            if (extrapara.Trim() != "")
                strheader += " " + extrapara;
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            Boolean b;
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            printHeader9C(rtfDocument, true, strheader);
            printHeader9C(rtfDocument, false, strheader);
            b = false;
            rtfDocument.FontBold(ref b);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            DataTable dt1 = ds.Tables[0];
            String strsort = "codeno";
            // Same nsort mapping as the flat report: 1 or 3 sorts by name, 2 or 4 by filingdate,
            // and anything else by codeno.
            if (nsort == 1 || nsort == 3)
                strsort = "name";
            if (nsort == 2 || nsort == 4)
                strsort = "filingdate";
            DataRow[] drR1 = dt1.Select("", strsort);
            int i = 0;
            // With user columns there are 14 widths for 14 cells: the base 12 plus username and
            // userip, placed before the auditor name. Without user columns there are 12 widths for
            // 12 cells.
            if (mis_printUserSystemip == true)
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 1000, 1400, 1400, 1200, 1000, 1200, 1200, 1200, 1400, 1200, 1200, 1000, 1000 }));
            else
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 1200, 1800, 1700, 1200, 1000, 1200, 1200, 1200, 1400, 1500, 2000}));

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            string sfdt = "";
            string stdt = "";
            string sappform = "";
            for (int j = 0; j < drR1.Length; j++)
            {
                sfdt = "";
                if (drR1[j]["filingdate"].ToString() != "")
                    sfdt = System.Convert.ToDateTime(drR1[j]["filingdate"].ToString()).ToShortDateString();
                stdt = "";
                sappform = "";
                if (gsrt10flag == 0)
                {
                    if (drR1[j]["duedate"].ToString() != "")
                        stdt = System.Convert.ToDateTime(drR1[j]["duedate"].ToString()).ToShortDateString();
                    sappform = drR1[j]["appform"].ToString().ToUpper();
                }
                i++;
                // The turnover cell follows sno. Auditorname is always the last cell, after
                // username and userip when these are shown.
                if (mis_printUserSystemip == true)
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", i.ToString(), "\\L", drR1[j]["codeno"].ToString(), "\\L", drR1[j]["name"].ToString(), "\\L", drR1[j]["LegalName"].ToString(), "\\L", drR1[j]["GSTIN"].ToString(), "\\C", find_RepPeriod(drR1[j]["quarter"].ToString()), "\\L", sappform, "\\L", sfdt, "\\L", stdt, "\\L", drR1[j]["sno"].ToString(), "\\R", drR1[j]["Aggr_TurnoverPY"].ToString(), "\\L", drR1[j]["username"].ToString(), "\\L", drR1[j]["userip"].ToString(), "\\L", drR1[j]["Auditorname"].ToString());
                else
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", i.ToString(), "\\L", drR1[j]["codeno"].ToString(), "\\L", drR1[j]["name"].ToString(), "\\L", drR1[j]["LegalName"].ToString(), "\\L", drR1[j]["GSTIN"].ToString(), "\\C", find_RepPeriod(drR1[j]["quarter"].ToString()), "\\L", sappform, "\\L", sfdt, "\\L", stdt, "\\L", drR1[j]["sno"].ToString(), "\\R", drR1[j]["Aggr_TurnoverPY"].ToString(), "\\L", drR1[j]["Auditorname"].ToString());
             rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();
            return (comanFunc.CloseRTFweb(ref rtfDocument));
        }
        #endregion
        #region Function find_RepPeriod
        /// <summary>
        /// Maps a quarter code to a period label. Codes 1 to 4 are the quarters April-June through
        /// January-March, and codes 8 to 19 are the single months April through March. Any other
        /// number, including 0 and codes 5 to 7, returns "Annual". For example, "3" gives
        /// "October-December" and "12" gives "August".
        /// </summary>
        private string find_RepPeriod(string quarter)
        {
            // "Annual" is the default for both an empty code and an unmatched one.
            string sreturn = "Annual";
            int iquarter = 0;
            // A blank or whitespace-only code skips the conversion and stays 0, which gives
            // "Annual". Non-blank text goes through Convert.ToInt16, so it must be numeric and
            // within Int16 range.
            if (quarter.Trim() != "")
                iquarter = System.Convert.ToInt16(quarter);
            // The checks are separate ifs rather than else-ifs. Because the codes never overlap,
            // at most one of them assigns a label.
            if (iquarter == 1)
                sreturn = "April-June";
            if (iquarter == 2)
                sreturn = "July-September";
            if (iquarter == 3)
                sreturn = "October-December";
            if (iquarter == 4)
                sreturn = "January-March";
            // The month codes start at 8, so April is 8 and March is 19, in financial-year order.
            if (iquarter == 8)
                sreturn = "April";
            if (iquarter == 9)
                sreturn = "May";
            if (iquarter == 10)
                sreturn = "June";
            if (iquarter == 11)
                sreturn = "July";
            if (iquarter == 12)
                sreturn = "August";
            if (iquarter == 13)
                sreturn = "September";
            if (iquarter == 14)
                sreturn = "October";
            if (iquarter == 15)
                sreturn = "November";
            if (iquarter == 16)
                sreturn = "December";
            if (iquarter == 17)
                sreturn = "January";
            if (iquarter == 18)
                sreturn = "February";
            if (iquarter == 19)
                sreturn = "March";
            return sreturn;
        }

        #endregion    
        #region Function print_ReturnFiledStatusGroupWise
        /// <summary>
        /// Builds the grouped report. Rows are sorted by gpname first, and each time gpname
        /// changes, a bold group row is printed before that group's members. Groups are numbered
        /// "1.", "2." and so on. Members are numbered under their group, as in "1.1." and "1.2.".
        /// The column rules for gsrt10flag and mis_printUserSystemip work as in the flat report. In
        /// the standard mode, this layout also adds appform and Aggr_TurnoverPY.
        /// </summary>
        public string print_ReturnFiledStatusGroupWise(string filepath, DataSet ds, int AssYear, string extrapara)
        {
            if (System.IO.File.Exists(filepath))
                System.IO.File.Delete(filepath);
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 1;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            // Same year span rule as the other reports, with "Group Wise" in the title.
            string AssYear2 = AssYear.ToString() + "-" + System.Convert.ToString(AssYear + 1);
            string strheader = "Return Filed Group Wise For GST For F.Y. " + AssYear2;
            if (gsrt10flag == 1)
                strheader = "Return Filed Group Wise For GST ";
            if (extrapara.Trim() != "")
                strheader += " " + extrapara;
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            Boolean b;
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            printHeader(rtfDocument, true, strheader);
            printHeader(rtfDocument, false, strheader);
            b = false;
            rtfDocument.FontBold(ref b);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            DataTable dt1 = ds.Tables[0];
            // gpname always leads the sort so that rows of one group are next to each other. This
            // is required by the group-change check in the loop. nsort only chooses the second
            // key.
            String strsort = "gpname,codeno";
            if (nsort == 1 || nsort == 3)
                strsort = "gpname,name";
            if (nsort == 2 || nsort == 4)
                strsort = "gpname,filingdate";
            DataRow[] drR1 = dt1.Select("", strsort);
            int i = 0;
            // With gsrt10flag set to 1, there are 9 widths for 9 cells with user columns and 7
            // widths for 7 without. Both the group rows and the member rows print that many cells.
            if (gsrt10flag == 1)
            {
                if (mis_printUserSystemip == true)
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 700, 1200, 3100, 3000, 1800, 1500, 1500, 1500, 1500 }));
                else
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 700, 2000, 3800, 3800, 2000, 1500, 2000 }));
            }
            else
            {
                // In standard mode there are 13 widths with user columns and 11 without. These
                // match both the group-row and member-row cell counts in those branches.
                if (mis_printUserSystemip == true)
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 1000, 1300, 1300, 1500, 1500, 1000, 1400, 1400, 1500, 1500, 1000, 1000 }));
                else
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 600, 1200, 2200, 2000, 1500, 1500, 1000, 1400, 1400, 1500, 1500 }));

            }
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            string sfdt = "";
            string stdt = "";
            string ssno = "";
            // These strings are reused as cell values for both group rows and member rows. Their
            // names do not match what they hold: for example, sgp holds the filing date, stxpay
            // the due date, sotno the sno column, sforn the form, sdform the turnover and ssno the
            // username.
            string scno, snme, sleg, sgstin, sgp, sfln, sotno, srep, sforn, sdform, stxpay, suserip;
            // All the cell strings start as the empty ssno.
            scno = snme = sleg = sgstin = sgp = sfln = sotno = srep = sforn = sdform = stxpay = suserip = ssno;
            // isrt1 is the member counter inside the current group. It is reset to 1 at each new
            // group.
            int isrt1 = 1;
            // The starting value differs from any ordinary group name, so the first row starts a
            // new group.
            string prvgp = "Nothing";
            for (int j = 0; j < drR1.Length; j++)
            {
                // Same group as the previous row. The member gets the next sub-number, for example
                // "2.3." after "2.2.".
                if (prvgp == drR1[j]["gpname"].ToString())
                {
                    srep = i.ToString() + "." + isrt1.ToString() + ".";
                    isrt1++;

                }
                else
                {
                    // New group: the group counter i goes up and the group row is labelled, for
                    // example "2.".
                    i++;
                    srep = i.ToString() + ".";
                    // Rows with an empty gpname still form a numbered group, but its group row has
                    // blank cells.
                    if (drR1[j]["gpname"].ToString() == "")
                    {
                        scno = snme = sgp = sfln = sotno = sleg = sgstin = sforn = sdform = stxpay = ssno = suserip = "";
                    }
                    else
                    {
                        // A non-empty gpname is split on '~'. The first part fills the code column
                        // and the second part fills the name column. A gpname without a '~' has no
                        // second part to read.
                        scno = drR1[j]["gpname"].ToString().Split(new char[] { '~' })[0];
                        snme = drR1[j]["gpname"].ToString().Split(new char[] { '~' })[1];
                        sleg = sgstin = sgp = sfln = sotno = sforn = sdform = stxpay = ssno = suserip = "";
                    }


                    // The group row uses the same cell count as the member rows for the active
                    // layout, with everything blank except the number, code and name.
                    if (gsrt10flag == 1)
                    {
                        if (mis_printUserSystemip == true)
                            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", srep, "\\B", "\\L", scno, "\\B", "\\L", snme, "\\L", sleg, "\\L", sgstin, "\\L", stxpay, "\\L", sfln, "\\L", sgp, "\\L", stxpay);
                        else
                            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", srep, "\\B", "\\L", scno, "\\B", "\\L", snme, "\\L", sleg, "\\L", sgstin, "\\L", stxpay, "\\L", sotno);

                    }
                    else
                    {
                        if (mis_printUserSystemip == true)
                            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", srep, "\\B", "\\L", scno, "\\B", "\\L", snme, "\\L", sleg, "\\L", sgstin, "\\L", stxpay, "\\L", sfln, "\\L", sgp, "\\R", sotno, "\\L", sforn, "\\L", sdform, "\\L", ssno, "\\L", suserip);
                        else
                            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", srep, "\\B", "\\L", scno, "\\B", "\\L", snme, "\\L", sleg, "\\L", sgstin, "\\L", stxpay, "\\L", sfln, "\\L", sgp, "\\R", sotno, "\\L", ssno, "\\L", suserip);
                    }
                    // After the group row, numbering restarts so that the row triggering the
                    // change becomes member 1. For example, a group row "3." is followed by
                    // "3.1.", and isrt1 then stands at 2 for the next member.
                    rtfDocument.MoveNextRow();
                    isrt1 = 1;
                    // Remembers the current group so the next rows can be compared with it.
                    prvgp = drR1[j]["gpname"].ToString();
                    srep = i.ToString() + "." + isrt1.ToString() + ".";
                    isrt1++;
                }
                // Filing and due dates are formatted as in the flat report. Empty values stay
                // blank, and the due date is skipped entirely when gsrt10flag is 1.
                sfdt = "";
                if (drR1[j]["filingdate"].ToString() != "")
                    sfdt = System.Convert.ToDateTime(drR1[j]["filingdate"].ToString()).ToShortDateString();
                stdt = "";
                if (gsrt10flag == 0)
                {
                    if (drR1[j]["duedate"].ToString() != "")
                        stdt = System.Convert.ToDateTime(drR1[j]["duedate"].ToString()).ToShortDateString();
                }

                scno = drR1[j]["codeno"].ToString();
                snme = drR1[j]["name"].ToString();
                sleg = drR1[j]["LegalName"].ToString();
                sgstin = drR1[j]["GSTIN"].ToString();
                sfln = "";
                // The period label is filled only in standard mode.
                if (gsrt10flag == 0)
                    sfln = find_RepPeriod(drR1[j]["quarter"].ToString());
                // sgp carries the formatted filing date into the filing-date column.
                sgp = sfdt;
                stxpay = "";
                if (gsrt10flag == 0)
                    stxpay = stdt;
                sotno = drR1[j]["sno"].ToString();
                // Form and turnover are read only in standard mode. Otherwise they stay blank, and
                // those columns are not read.
                sforn = sdform = "";
                if (gsrt10flag == 0)
                {
                    sforn = drR1[j]["appform"].ToString().ToUpper();
                    sdform = drR1[j]["Aggr_TurnoverPY"].ToString();
                }
                // With gsrt10flag set to 1, the member row prints number, code, name, legal name,
                // GSTIN, filing date and sno. The username and userip cells are added at the end
                // when user columns are on.
                if (gsrt10flag == 1)
                {
                    if (mis_printUserSystemip == true)
                    {
                        ssno = drR1[j]["username"].ToString();
                        suserip = drR1[j]["userip"].ToString();
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\C", srep, "\\L", scno, "\\L", snme, "\\C", sleg, "\\L", sgstin, "\\L", sgp, "\\L", sotno, "\\L", ssno, "\\L", suserip);
                    }
                    else
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\C", srep, "\\L", scno, "\\L", snme, "\\C", sleg, "\\L", sgstin, "\\L", sgp, "\\L", sotno);
                }
                else
                {
                    // In standard mode the member row order is number, code, name, legal name,
                    // GSTIN, sno, period, filing date, due date, form and turnover. The username
                    // and userip cells follow when user columns are on.
                    if (mis_printUserSystemip == true)
                    {
                        ssno = drR1[j]["username"].ToString();
                        suserip = drR1[j]["userip"].ToString();
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\C", srep, "\\L", scno, "\\L", snme, "\\C", sleg, "\\L", sgstin, "\\L", sotno, "\\L", sfln, "\\L", sgp, "\\R", stxpay, "\\L", sforn, "\\L", sdform, "\\L", ssno, "\\L", suserip);
                    }
                    else
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\C", srep, "\\L", scno, "\\L", snme, "\\C", sleg, "\\L", sgstin, "\\L", sotno, "\\L", sfln, "\\L", sgp, "\\L", stxpay, "\\R", sforn, "\\R", sdform);

                }
                // Every member row, including the first member of each group, is followed by
                // MoveNextRow.
                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();
            return (comanFunc.CloseRTFweb(ref rtfDocument));
        }
        #endregion
        #region Function print_ReturnFiledStatusGroupWise9C
        /// <summary>
        /// Grouped report in the 9C layout, with printHeader9C. Grouping, numbering and sorting
        /// work the same way as in print_ReturnFiledStatusGroupWise. The layout has no legal-name
        /// column. The auditor name is always the last cell, and with user columns on, the username
        /// and userip cells come before it.
        /// </summary>
        public string print_ReturnFiledStatusGroupWise9C(string filepath, DataSet ds, int AssYear, string extrapara)
        {
            if (System.IO.File.Exists(filepath))
                System.IO.File.Delete(filepath);
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 1;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            // Same year span rule as the other reports. For example, AssYear 2024 gives
            // "2024-2025".
            string AssYear2 = AssYear.ToString() + "-" + System.Convert.ToString(AssYear + 1);
            string strheader ="Return Filed Group Wise For GST For F.Y. " + AssYear2;
            if (gsrt10flag == 1)
                strheader = "Return Filed Group Wise For GST ";
            if (extrapara.Trim() != "")
                strheader += " " + extrapara;
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            Boolean b;
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            printHeader9C(rtfDocument, true, strheader);
            printHeader9C(rtfDocument, false, strheader);
            b = false;
            rtfDocument.FontBold(ref b);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            DataTable dt1 = ds.Tables[0];
            // gpname leads the sort here as well, so each group's rows are next to each other for
            // the group-change check.
            String strsort = "gpname,codeno";
            if (nsort == 1 || nsort == 3)
                strsort = "gpname,name";
            if (nsort == 2 || nsort == 4)
                strsort = "gpname,filingdate";
            DataRow[] drR1 = dt1.Select("", strsort);
            int i = 0;
            // There are 13 widths for 13 cells with user columns and 11 widths for 11 cells
            // without them. These apply to both the group rows and the member rows.
            if (mis_printUserSystemip == true)
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 700, 1200, 1000, 1500, 1500, 1000, 1400, 1400, 1500, 1500, 1300, 1000, 1000 }));
            else
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 700, 1200, 1500, 2000, 1600, 1000, 1400, 1400, 2200, 1500,  1000  }));

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            string sfdt = "";
            string stdt = "";
            // In this method sleg carries the username and ssno carries the auditor name in member
            // rows. They are blank in group rows.
            string ssno = "";
            string scno, snme, sleg, sgstin, sgp, sfln, sotno, srep, sforn, sdform, stxpay, suserip;
            scno = snme = sleg = sgstin = sgp = sfln = sotno = srep = sforn = sdform = stxpay = suserip = ssno;
            int isrt1 = 1;
            string prvgp = "Nothing";
            for (int j = 0; j < drR1.Length; j++)
            {
                // Rows of the current group get the next sub-number, such as "1.2.".
                if (prvgp == drR1[j]["gpname"].ToString())
                {
                    srep = i.ToString() + "." + isrt1.ToString() + ".";
                    isrt1++;

                }
                else
                {
                    i++;
                    srep = i.ToString() + ".";
                    // An empty gpname gives a numbered group row with blank code and name cells.
                    if (drR1[j]["gpname"].ToString() == "")
                    {
                        scno = snme = sgp = sfln = sotno = sleg = sgstin = sforn = sdform = stxpay = ssno = suserip = "";
                    }
                    else
                    {
                        // The group code and name come from the two parts of gpname split on '~'.
                        scno = drR1[j]["gpname"].ToString().Split(new char[] { '~' })[0];
                        snme = drR1[j]["gpname"].ToString().Split(new char[] { '~' })[1];
                        sleg = sgstin = sgp = sfln = sotno = sforn = sdform = stxpay = ssno = suserip = "";
                    }
                    // The group row prints the number, code and name in bold, and blanks in the
                    // other columns.
                    if (mis_printUserSystemip == true)
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", srep, "\\B", "\\L", scno, "\\B", "\\L", snme, "\\L", sgstin, "\\L", sfln, "\\L", sotno, "\\L", sgp, "\\L", stxpay, "\\R", sforn, "\\L", sdform, "\\L", sleg, "\\L", suserip, "\\L", ssno);
                    else
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", srep, "\\B", "\\L", scno, "\\B", "\\L", snme, "\\L", sgstin, "\\L", sfln, "\\L", sotno, "\\L", sgp, "\\L", stxpay, "\\R", sforn, "\\L", suserip, "\\L", ssno);

                    rtfDocument.MoveNextRow();
                    // Numbering restarts at 1 for the first member, and isrt1 is left at 2 for the
                    // next member.
                    isrt1 = 1;
                    prvgp = drR1[j]["gpname"].ToString();
                    srep = i.ToString() + "." + isrt1.ToString() + ".";
                    isrt1++;
                }
                sfdt = "";
                if (drR1[j]["filingdate"].ToString() != "")
                    sfdt = System.Convert.ToDateTime(drR1[j]["filingdate"].ToString()).ToShortDateString();
                stdt = "";
                if (gsrt10flag == 0)
                {
                    if (drR1[j]["duedate"].ToString() != "")
                        stdt = System.Convert.ToDateTime(drR1[j]["duedate"].ToString()).ToShortDateString();
                }

                // Member cells are refilled from the current row. Legal name is not read in this
                // layout.
                scno = drR1[j]["codeno"].ToString();
                snme = drR1[j]["name"].ToString();
                sgstin = drR1[j]["GSTIN"].ToString();
                sfln = "";
                if (gsrt10flag == 0)
                    sfln = find_RepPeriod(drR1[j]["quarter"].ToString());
                sgp = sfdt;
                stxpay = "";
                if (gsrt10flag == 0)
                    stxpay = stdt;
                sotno = drR1[j]["sno"].ToString();
                sforn = sdform = "";
                if (gsrt10flag == 0)
                {
                    sforn = drR1[j]["appform"].ToString().ToUpper();
                    sdform = drR1[j]["Aggr_TurnoverPY"].ToString();
                }
                // The auditor name is read for every member row, whatever the value of gsrt10flag.
                ssno = drR1[j]["Auditorname"].ToString();

                // With user columns on, the username goes into sleg and the userip into suserip,
                // and both are printed before the auditor name.
                if (mis_printUserSystemip == true)
                {
                    sleg = drR1[j]["username"].ToString();
                    suserip = drR1[j]["userip"].ToString();
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", srep, "\\L", scno, "\\L", snme, "\\C", sgstin, "\\L", sfln, "\\L", sforn, "\\L", sgp, "\\L", stxpay, "\\R", sotno, "\\L", sdform, "\\L", sleg, "\\L", suserip, "\\L", ssno);
                }
                else
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", srep, "\\L", scno, "\\L", snme, "\\C", sgstin, "\\L", sfln, "\\L", sforn, "\\L", sgp, "\\L", stxpay, "\\L", sotno, "\\R", sdform, "\\L", ssno);

                rtfDocument.MoveNextRow();
            }
            // Ends the single table and closes the document through CloseRTFweb, whose result is
            // returned.
            rtfDocument.EndTable();
            return (comanFunc.CloseRTFweb(ref rtfDocument));
        }
        #endregion
    }
}
