/*
 * Builds printable RTF reports for GST work from DataSets: an SMS log, RFD-11 status, filed and
 * pending DRC-03 lists, and pending-return lists, one of them with a tax amount column. Each
 * method follows the same order: delete any file at filepath, create rtfDocument on that path,
 * apply page settings, font and a header helper, turn bold off, define column widths, add a table,
 * print one row per data row, end the table and return CloseRTFweb's result. The document and the
 * layout values live in fields of this partial class, so each call overwrites state that a
 * previous call left behind. The two pending-return methods also read class fields such as nsort,
 * Gstr1Quarter and the filed flags to sort rows and decide which ones to skip.
 */
using System;
using System.Data;
using System.Web;
using System.IO;

namespace GstReporting
{
    public partial class GstPrinter
    {
        /// <summary>
        /// Writes the SMS log in ds.Tables[0] as a four-column table of running serial, Tomobile,
        /// Message and DeliveryTime, under a header that headerFooter_SMSReport builds from
        /// extrapara.
        /// </summary>
        public string print_smsReport(string filepath, DataSet ds, string extrapara)
        {
            bool addData = false;
            // File.Delete throws an IOException if the file is held open elsewhere, and this runs
            // before the new document is bound to filepath.
            if (File.Exists(filepath)) { File.Delete(filepath); }

            // rtfDocument is a field shared by every method in this class, so each report replaces
            // the previous document; two reports must not be built at once on the same GstPrinter.
            rtfDocument = new RTFDoc.RtfDocument();
            rtfDocument.Add(ref filepath);

            LeftMargin = "0.6"; RightMargin = "0.6"; TopMargin = "0.4"; BotMargin = "0.4";
            pageorientation = 1;

            // Every page setting is passed by ref from class fields; the margins and orientation
            // set just above replace earlier values, while FirstPage, col136printer and the rest
            // carry over unchanged from whatever set them last.
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");
            // The header helper runs twice, first with true and then with false; what each pass
            // writes is decided inside that helper.
            headerFooter_SMSReport(ref rtfDocument, true, extrapara);
            headerFooter_SMSReport(ref rtfDocument, false, extrapara);

            //Bold oFF
            rtfDocument.FontBold(ref addData);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // Four widths for the four cells passed to PrintInTable11 below; keep the two counts
            // equal when adding or removing a column.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(new object[] { 800, 1500, 7000, 1400 }));

            // The chained assignment sets both shared border flags to false before AddTable reads
            // them.
            BottomBorder = TopBorder = false;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);

            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            int j = 0;

            // Serial numbers start at 1 and rise by one per data row, independent of any column in
            // the data.
            int nslno = 1;
            string codeno = "", staxlogin = "", smessage = "", strDelTime = "";

            for (j = 0; j < ds.Tables[0].Rows.Count; j++)
            {
                codeno = nslno.ToString();
                staxlogin = ds.Tables[0].Rows[j]["Tomobile"].ToString();
                smessage = ds.Tables[0].Rows[j]["Message"].ToString();
                strDelTime = ds.Tables[0].Rows[j]["DeliveryTime"].ToString();
                // An empty DeliveryTime prints blank; any other value must parse as a date or
                // Convert.ToDateTime throws a FormatException. ToShortDateString follows the
                // current culture, unlike the dd/MM/yyyy pattern used by the other reports.
                if (strDelTime != "") { strDelTime = Convert.ToDateTime(strDelTime).ToShortDateString(); }
                // Arguments come in pairs, an alignment code and then the cell text: serial
                // centred, mobile and message left, date centred.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\C", codeno, "\\L", staxlogin, "\\L", smessage, "\\C", strDelTime);

                rtfDocument.MoveNextRow();
                nslno++;
            }

            rtfDocument.EndTable();
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        /// <summary>
        /// Lists RFD-11 filing status from ds.Tables[0] in eight columns, deriving Filed or Not
        /// Filed from FilingDate. Its layout and row logic match print_ReptunFiledDRC03 line for
        /// line; only the header text differs.
        /// </summary>
        public string print_ReptunStatusRFD11(string filepath, DataSet ds)
        {
            bool addData = false;
            if (File.Exists(filepath)) { File.Delete(filepath); }

            rtfDocument = new RTFDoc.RtfDocument();
            rtfDocument.Add(ref filepath);

            LeftMargin = "0.6"; RightMargin = "0.6"; TopMargin = "0.4"; BotMargin = "0.4";
            pageorientation = 0;

            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            string strheader = "RFD-11 Status";

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");
            // printHeaderRFD11 takes the document by value rather than by ref and is called with
            // true and then false, the same pattern as the other reports.
            printHeaderRFD11(rtfDocument, true, strheader);
            printHeaderRFD11(rtfDocument, false, strheader);

            // EndTable runs between the header helpers and the data table, so the data rows go
            // into the table opened by the AddTable call below.
            rtfDocument.EndTable();

            //Bold oFF
            rtfDocument.FontBold(ref addData);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // DefaultView carries any sort or RowFilter already set on the table, so rows print in
            // the view's order rather than necessarily the table's.
            DataView dv = ds.Tables[0].DefaultView;
            int nslno = 0;
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(new object[] { 400, 1200, 2800, 1500, 1000, 1000, 1400, 1500 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);

            string filedOrnot = "", filingdt = "";

            for (int i = 0; i < dv.Count; i++)
            {
                // The serial starts at 0 and is incremented before printing, so the first row
                // shows 1.
                nslno++;
                filingdt = ""; filedOrnot = "Not Filed";
                // A row counts as Filed only when FilingDate is non-empty and does not format as
                // 01/01/1900; an empty value and that date both print Not Filed with a blank date
                // column.
                if (dv[i]["FilingDate"].ToString() != "")
                {
                    filedOrnot = "Filed";
                    // Formatting drops the time part, so any time on 1 January 1900 matches the
                    // check below and the row is reset to Not Filed.
                    filingdt = Convert.ToDateTime(dv[i]["FilingDate"].ToString()).ToString("dd/MM/yyyy");
                    if (filingdt == "01/01/1900")
                    {
                        filedOrnot = "Not Filed";
                        filingdt = "";
                    }
                }
                // Eight cells in the same order as the eight widths; FiledYear and FilingTranNo
                // are printed as stored.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\C", nslno.ToString(), "\\L", dv[i]["codeno"].ToString(), "\\L", dv[i]["name"].ToString(),
                                        "\\L", dv[i]["GSTIN"].ToString(),
                                        "\\L", dv[i]["FiledYear"].ToString(), "\\L", filedOrnot,
                                        "\\L", filingdt, "\\L", dv[i]["FilingTranNo"].ToString());

                rtfDocument.MoveNextRow();
            }

            rtfDocument.EndTable();
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        /// <summary>
        /// Same as print_ReptunStatusRFD11 with the header "Return Filed DRC-03"; it reuses
        /// printHeaderRFD11 for that header.
        /// </summary>
        public string print_ReptunFiledDRC03(string filepath, DataSet ds)
        {
            bool addData = false;
            if (File.Exists(filepath)) { File.Delete(filepath); }

            rtfDocument = new RTFDoc.RtfDocument();
            rtfDocument.Add(ref filepath);

            LeftMargin = "0.6"; RightMargin = "0.6"; TopMargin = "0.4"; BotMargin = "0.4";
            pageorientation = 0;

            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            string strheader = "Return Filed DRC-03";

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");
            printHeaderRFD11(rtfDocument, true, strheader);
            printHeaderRFD11(rtfDocument, false, strheader);

            rtfDocument.EndTable();

            //Bold oFF
            rtfDocument.FontBold(ref addData);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            DataView dv = ds.Tables[0].DefaultView;
            int nslno = 0;
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(new object[] { 400, 1200, 2800, 1500, 1000, 1000, 1400, 1500 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);

            string filedOrnot = "", filingdt = "";

            for (int i = 0; i < dv.Count; i++)
            {
                nslno++;
                filingdt = ""; filedOrnot = "Not Filed";
                if (dv[i]["FilingDate"].ToString() != "")
                {
                    filedOrnot = "Filed";
                    filingdt = Convert.ToDateTime(dv[i]["FilingDate"].ToString()).ToString("dd/MM/yyyy");
                    if (filingdt == "01/01/1900")
                    {
                        filedOrnot = "Not Filed";
                        filingdt = "";
                    }
                }
                RTFFunc.PrintInTable11(ref rtfDocument, "\\C", nslno.ToString(), "\\L", dv[i]["codeno"].ToString(), "\\L", dv[i]["name"].ToString(),
                                        "\\L", dv[i]["GSTIN"].ToString(),
                                        "\\L", dv[i]["FiledYear"].ToString(), "\\L", filedOrnot,
                                        "\\L", filingdt, "\\L", dv[i]["FilingTranNo"].ToString());

                rtfDocument.MoveNextRow();
            }

            rtfDocument.EndTable();
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        /// <summary>
        /// Lists pending DRC-03 returns from ds.Tables[0] in six columns, with
        /// printHeaderReturnpENDING_drc03 supplying the header.
        /// </summary>
        public string print_ReptunPendingDRC03(string filepath, DataSet ds)
        {
            bool addData = false;
            if (File.Exists(filepath)) { File.Delete(filepath); }

            rtfDocument = new RTFDoc.RtfDocument();
            rtfDocument.Add(ref filepath);

            LeftMargin = "0.6"; RightMargin = "0.6"; TopMargin = "0.4"; BotMargin = "0.4";
            pageorientation = 0;

            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            string strheader = "Return Pending DRC-03";

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");
            printHeaderReturnpENDING_drc03(rtfDocument, true, strheader);
            printHeaderReturnpENDING_drc03(rtfDocument, false, strheader);

            rtfDocument.EndTable();

            //Bold oFF
            rtfDocument.FontBold(ref addData);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            DataView dv = ds.Tables[0].DefaultView;
            int nslno = 0;
            // The name column takes 5700, which is 2800 plus the 1400 and 1500 of the filing-date
            // and transaction columns in the filed report, so both tables total 10800; six widths
            // match six cells.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(new object[] { 400, 1200, 5700, 1500, 1000, 1000 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);

            string filedOrnot = "";

            for (int i = 0; i < dv.Count; i++)
            {
                nslno++;
                // This report reads no filing date, so every row prints the same status text.
                filedOrnot = "Not Filed";
                RTFFunc.PrintInTable11(ref rtfDocument, "\\C", nslno.ToString(), "\\L", dv[i]["codeno"].ToString(), "\\L", dv[i]["name"].ToString(),
                                        "\\L", dv[i]["GSTIN"].ToString(),
                                        "\\L", dv[i]["FiledYear"].ToString(), "\\L", filedOrnot);

                rtfDocument.MoveNextRow();
            }

            rtfDocument.EndTable();
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        /// <summary>
        /// Builds the pending-return report for the financial year AssYear to AssYear+1 from
        /// ds.Tables[0], skipping taxpayers excluded by the quarterly option rules. When
        /// dtYEARLYonly is set, a second table lists those rows under an annual-returns heading.
        /// </summary>
        public string print_ReptunPending(string filepath, DataSet ds, int AssYear, string extrapara)
        {
            bool addData = false;
            if (File.Exists(filepath)) { File.Delete(filepath); }

            rtfDocument = new RTFDoc.RtfDocument();
            rtfDocument.Add(ref filepath);

            LeftMargin = "0.6"; RightMargin = "0.6"; TopMargin = "0.4"; BotMargin = "0.4";
            pageorientation = 1;

            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            // Example: AssYear 2019 gives "2019-2020", and with extrapara "GSTR-1" the heading
            // reads "Return Pending For GST For F.Y. 2019-2020 GSTR-1".
            string YearPeriod = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
            string strheader = "Return Pending For GST For F.Y. " + YearPeriod;

            // extrapara must not be null, since Trim is called on it here and ToUpper below; a
            // blank or all-space value leaves the heading unchanged.
            if (extrapara.Trim() != "")
                strheader += " " + extrapara;

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");

            // form3Bfiled and formgstr1filed are class fields set outside this method; either
            // suffix or both may be appended, the GSTR3B one first.
            if (form3Bfiled)
                strheader = strheader + " (GSTR3B has been Filed) ";
            if (formgstr1filed)
                strheader = strheader + " (GSTR1 has been Filed) ";

            printHeader(rtfDocument, true, strheader);
            printHeader(rtfDocument, false, strheader);

            //Bold oFF
            rtfDocument.FontBold(ref addData);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            DataTable dt = ds.Tables[0];
            string colname = "codeno";
            // nsort 1 or 3 sorts by name; any other value sorts by codeno.
            if (nsort == 1 || nsort == 3)
            {
                colname = "name";
            }
            // Select with an empty filter returns every row in a new array, ordered ascending by
            // colname, leaving the table's own row order untouched.
            DataRow[] drarr = dt.Select("", colname);

            int nslno = 0;
            // Nine widths for nine cells: serial, codeno, name, LegalName, Statu, GSTIN, cphone,
            // the extracted mobile and the due date.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(new object[] { 500, 900, 2800, 2800, 1000, 2000, 1500, 3000, 1400 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);

            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            string tphone = "";
            string duedt = "";
            bool blnGSTR3B = true;
            string NonPrintTag = "";

            // Quarter codes for which quarterly-option taxpayers are dropped from a GSTR-1 list by
            // the isoptqtr checks below; membership is tested on the string form of Gstr1Quarter.
            string[] gsr1qtranual = new string[] { "8", "9", "11", "12", "14", "15", "17", "18" };//17 Mar 2021, Added "18"

            for (int i = 0; i < drarr.Length; i++)
            {
                //NonPrintTag, 17 NOV 2017   //5/20/2020 isoptqtr chk added to sho in report
                blnGSTR3B = true; NonPrintTag = drarr[i]["isoptqtr"].ToString();
                // Before 2020 the only exclusion needs isoptqtr "1", extrapara containing GSTR-1
                // in any case, and Gstr1Quarter in gsr1qtranual. Example: isoptqtr "1", extrapara
                // "gstr-1" and quarter "9" skip the row; quarter "10" prints it.
                if (AssYear < 2020)
                {
                    if (NonPrintTag == "1") { if (extrapara.ToUpper().Contains("GSTR-1") && Array.IndexOf(gsr1qtranual, Gstr1Quarter.ToString()) >= 0) { blnGSTR3B = false; } }
                }
                else if (extrapara.ToUpper().Contains("GSTR-10")) { } //Do Nothing
                else
                {
                    // From 2020 an extrapara containing GSTR-10 skips all filtering; that test
                    // comes first because "GSTR-10" also contains "GSTR-1".
                    if (extrapara.ToUpper().Contains("GSTR-1") || extrapara.ToUpper().Contains("GSTR-3B"))
                    {
                        // For 2020 itself, quarter code 17 or 18 drops rows whose Qtr4Opt is "Q";
                        // any other code falls back to the isoptqtr rule used before 2020.
                        if (AssYear == 2020)
                        {
                            if (Gstr1Quarter == "17" || Gstr1Quarter == "18")//17 Mar 2021, Added "18"
                            {
                                if (drarr[i]["Qtr4Opt"].ToString() == "Q") { blnGSTR3B = false; }
                            }
                            else if (NonPrintTag == "1") { if (extrapara.ToUpper().Contains("GSTR-1") && Array.IndexOf(gsr1qtranual, Gstr1Quarter.ToString()) >= 0) { blnGSTR3B = false; } }
                        }
                        else
                        {
                            // For years after 2020 each pair of quarter codes maps to one option
                            // column: 8/9 Qtr1Opt, 11/12 Qtr2Opt, 14/15 Qtr3Opt, 17/18 Qtr4Opt.
                            // Example: Gstr1Quarter "11" with Qtr2Opt "Q" drops the row, while
                            // "14" prints it unless Qtr3Opt is also "Q".
                            if (drarr[i]["Qtr4Opt"].ToString() == "Q") { if (Gstr1Quarter == "17" || Gstr1Quarter == "18") { blnGSTR3B = false; } }//17 Mar 2021, Added "18"
                            if (drarr[i]["Qtr1Opt"].ToString() == "Q") { if (Gstr1Quarter == "8" || Gstr1Quarter == "9") { blnGSTR3B = false; } }
                            if (drarr[i]["Qtr2Opt"].ToString() == "Q") { if (Gstr1Quarter == "11" || Gstr1Quarter == "12") { blnGSTR3B = false; } }
                            if (drarr[i]["Qtr3Opt"].ToString() == "Q") { if (Gstr1Quarter == "14" || Gstr1Quarter == "15") { blnGSTR3B = false; } }
                        }
                    }
                }
                //NonPrintTag, 17 NOV 2017
                if (blnGSTR3B)
                {
                    // cntmob holds tilde-separated parts and only the third is printed. Example:
                    // "a~b~c" prints "c", while "a~b" or a value without tildes prints blank.
                    tphone = drarr[i]["cntmob"].ToString();

                    if (tphone.Split(Convert.ToChar("~")).Length > 2)
                        tphone = tphone.Split(Convert.ToChar("~"))[2].ToString();
                    else
                        tphone = "";

                    // nslno counts only printed rows, so serial numbers stay consecutive when rows
                    // are skipped.
                    nslno++;

                    duedt = drarr[i]["duedate"].ToString();
                    // A blank or whitespace due date prints as stored; any other value must parse
                    // as a date or Convert.ToDateTime throws.
                    if (duedt.Trim() != "")
                        duedt = Convert.ToDateTime(duedt).ToString("dd/MM/yyyy");

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", nslno.ToString(), "\\L", drarr[i]["codeno"].ToString(),
                                                "\\L", drarr[i]["name"].ToString(), "\\L", drarr[i]["LegalName"].ToString(),
                                                "\\L", drarr[i]["Statu"].ToString(), "\\L", drarr[i]["GSTIN"].ToString(),
                                                "\\L", drarr[i]["cphone"].ToString(), "\\L", tphone, "\\L", duedt);

                    rtfDocument.MoveNextRow();
                }

            }
            // The main table is closed before the annual-only section, which opens a table of its
            // own.
            rtfDocument.EndTable();
            // dtYEARLYonly is a class field read here without being set in this method; null skips
            // the whole second section.
            if (dtYEARLYonly != null)//YEARLY ONLY
            {
                rtfDocument.NewParaGraph();
                rtfDocument.NewParaGraph();

                // Appends to the heading built above, so the extrapara and filed suffixes carry
                // over, for example "... F.Y. 2019-2020 GSTR-1 (use only annual returns) ".
                strheader = strheader + " (use only annual returns) ";
                printHeaderYearlyOnly(ref rtfDocument, strheader);

                //Bold oFF
                rtfDocument.FontBold(ref addData);
                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                DataTable dtyear = dtYEARLYonly;
                colname = "codeno";
                if (nsort == 1 || nsort == 3)
                {
                    colname = "name";
                }
                // Same ordering rule as the main table, applied to dtYEARLYonly.
                drarr = dtyear.Select("", colname);

                nslno = 0;
                // Eight widths for eight cells: LegalName is dropped, name takes 4300 and the due
                // date column widens to 1500.
                RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(new object[] { 500, 900, 4300, 1000, 2000, 1500, 3000, 1500 }));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                    ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                    ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                    ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                    ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                    FontRotateOnMergeRow, ref strShowShadow);

                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                FontName = "Verdana";
                rtfDocument.FontName(ref FontName);

                tphone = "";
                duedt = "";
                // The locals are reset before reuse, though each pass of the loop below sets
                // blnGSTR3B and NonPrintTag again.
                blnGSTR3B = true;
                NonPrintTag = "";
                for (int i = 0; i < drarr.Length; i++)
                {
                    //NonPrintTag, 17 NOV 2017  //5/20/2020 isoptqtr chk added to sho in report
                    blnGSTR3B = true; NonPrintTag = drarr[i]["isoptqtr"].ToString();
                    // Same exclusion rules as the main table, written as an else-if chain in place
                    // of the nested block; each row gets the same outcome.
                    if (AssYear < 2020)
                    {
                        if (NonPrintTag == "1") { if (extrapara.ToUpper().Contains("GSTR-1") && Array.IndexOf(gsr1qtranual, Gstr1Quarter.ToString()) >= 0) { blnGSTR3B = false; } }
                    }
                    else if (extrapara.ToUpper().Contains("GSTR-10")) { } //Do Nothing
                    else if (extrapara.ToUpper().Contains("GSTR-1") || extrapara.ToUpper().Contains("GSTR-3B"))
                    {
                        if (AssYear == 2020)
                        {
                            if (Gstr1Quarter == "17" || Gstr1Quarter == "18")//17 Mar 2021, Added "18"
                            {
                                if (drarr[i]["Qtr4Opt"].ToString() == "Q") { blnGSTR3B = false; }
                            }
                            else if (NonPrintTag == "1") { if (extrapara.ToUpper().Contains("GSTR-1") && Array.IndexOf(gsr1qtranual, Gstr1Quarter.ToString()) >= 0) { blnGSTR3B = false; } }
                        }
                        else
                        {
                            if (drarr[i]["Qtr4Opt"].ToString() == "Q") { if (Gstr1Quarter == "17" || Gstr1Quarter == "18") { blnGSTR3B = false; } }//17 Mar 2021, Added "18"
                            if (drarr[i]["Qtr1Opt"].ToString() == "Q") { if (Gstr1Quarter == "8" || Gstr1Quarter == "9") { blnGSTR3B = false; } }
                            if (drarr[i]["Qtr2Opt"].ToString() == "Q") { if (Gstr1Quarter == "11" || Gstr1Quarter == "12") { blnGSTR3B = false; } }
                            if (drarr[i]["Qtr3Opt"].ToString() == "Q") { if (Gstr1Quarter == "14" || Gstr1Quarter == "15") { blnGSTR3B = false; } }
                        }
                    }
                    //NonPrintTag, 17 NOV 2017
                    if (blnGSTR3B)
                    {
                        // Same third-part extraction of cntmob as in the main table.
                        tphone = drarr[i]["cntmob"].ToString();

                        if (tphone.Split(Convert.ToChar("~")).Length > 2)
                            tphone = tphone.Split(Convert.ToChar("~"))[2].ToString();
                        else
                            tphone = "";

                        nslno++;
                        duedt = drarr[i]["duedate"].ToString();
                        if (duedt.Trim() != "")
                            duedt = Convert.ToDateTime(duedt).ToString("dd/MM/yyyy");

                        // Eight cells without LegalName, matching the eight widths above.
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\C", nslno.ToString(), "\\L", drarr[i]["codeno"].ToString(),
                            "\\L", drarr[i]["name"].ToString(), "\\L", drarr[i]["Statu"].ToString(), "\\L", drarr[i]["GSTIN"].ToString(),
                            "\\L", drarr[i]["cphone"].ToString(), "\\L", tphone, "\\L", duedt);

                        rtfDocument.MoveNextRow();
                    }

                }
                rtfDocument.EndTable();
            }

            // Reached whether or not the annual-only section ran.
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        /// <summary>
        /// Same pending-return report as print_ReptunPending, with a tenth column holding the tax
        /// amount found in ds.Tables[1] for each codeno and no annual-only section.
        /// </summary>
        public string print_ReptunPending3B_ONLY(string filepath, DataSet ds, int  AssYear, string extrapara)
        {
            #region 3B only

            bool addData = false;
            if (File.Exists(filepath)) { File.Delete(filepath); }

            rtfDocument = new RTFDoc.RtfDocument();
            rtfDocument.Add(ref filepath);

            LeftMargin = "0.6"; RightMargin = "0.6"; TopMargin = "0.4"; BotMargin = "0.4";
            pageorientation = 1;

            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            string YearPeriod = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
            string strheader = "Return Pending For GST For F.Y. " + YearPeriod;

            if (extrapara.Trim() != "")
                strheader += " " + extrapara;

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");

            if (form3Bfiled)
                strheader = strheader + " (GSTR3B has been Filed) ";
            if (formgstr1filed)
                strheader = strheader + " (GSTR1 has been Filed) ";

            printHeader(rtfDocument, true, strheader);
            printHeader(rtfDocument, false, strheader);

            //Bold oFF
            rtfDocument.FontBold(ref addData);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            DataTable dt = ds.Tables[0];
            string colname = "codeno";
            if (nsort == 1 || nsort == 3)
            {
                colname = "name";
            }
            DataRow[] drarr = dt.Select("", colname);

            // ds.Tables[1] must exist; its view is filtered again for each printed row.
            DataView dv3B = ds.Tables[1].DefaultView;

            int nslno = 0;
            // Ten widths for ten cells, the last being the right-aligned tax amount.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(new object[] { 500, 900, 2800, 2800, 1000, 2000, 1500, 1500, 1400, 1500 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder,
                ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);

            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            string tphone = "", taxamt = "";
            string duedt = "";
            bool blnGSTR3B = true;
            string NonPrintTag = "";

            string[] gsr1qtranual = new string[] { "8", "9", "11", "12", "14", "15", "17", "18" };//17 Mar 2021, Added "18"

            for (int i = 0; i < drarr.Length; i++)
            {
                //NonPrintTag, 17 NOV 2017   //5/20/2020 isoptqtr chk added to sho in report
                blnGSTR3B = true; NonPrintTag = drarr[i]["isoptqtr"].ToString();
                // Same exclusion rules as print_ReptunPending, checked row by row in the same
                // order.
                if (AssYear < 2020)
                {
                    if (NonPrintTag == "1") { if (extrapara.ToUpper().Contains("GSTR-1") && Array.IndexOf(gsr1qtranual, Gstr1Quarter.ToString()) >= 0) { blnGSTR3B = false; } }
                }
                else if (extrapara.ToUpper().Contains("GSTR-10")) { } //Do Nothing
                else
                {
                    if (extrapara.ToUpper().Contains("GSTR-1") || extrapara.ToUpper().Contains("GSTR-3B"))
                    {
                        if (AssYear == 2020)
                        {
                            if (Gstr1Quarter == "17" || Gstr1Quarter == "18")//17 Mar 2021, Added "18"
                            {
                                if (drarr[i]["Qtr4Opt"].ToString() == "Q") { blnGSTR3B = false; }
                            }
                            else if (NonPrintTag == "1") { if (extrapara.ToUpper().Contains("GSTR-1") && Array.IndexOf(gsr1qtranual, Gstr1Quarter.ToString()) >= 0) { blnGSTR3B = false; } }
                        }
                        else
                        {
                            if (drarr[i]["Qtr4Opt"].ToString() == "Q") { if (Gstr1Quarter == "17" || Gstr1Quarter == "18") { blnGSTR3B = false; } }//17 Mar 2021, Added "18"
                            if (drarr[i]["Qtr1Opt"].ToString() == "Q") { if (Gstr1Quarter == "8" || Gstr1Quarter == "9") { blnGSTR3B = false; } }
                            if (drarr[i]["Qtr2Opt"].ToString() == "Q") { if (Gstr1Quarter == "11" || Gstr1Quarter == "12") { blnGSTR3B = false; } }
                            if (drarr[i]["Qtr3Opt"].ToString() == "Q") { if (Gstr1Quarter == "14" || Gstr1Quarter == "15") { blnGSTR3B = false; } }
                        }
                    }
                }
                //NonPrintTag, 17 NOV 2017
                if (blnGSTR3B)
                {
                    tphone = drarr[i]["cntmob"].ToString();

                    if (tphone.Split(Convert.ToChar("~")).Length > 2)
                        tphone = tphone.Split(Convert.ToChar("~"))[2].ToString();
                    else
                        tphone = "";

                    nslno++;

                    duedt = drarr[i]["duedate"].ToString();
                    if (duedt.Trim() != "")
                        duedt = Convert.ToDateTime(duedt).ToString("dd/MM/yyyy");

                    //3B only
                    taxamt = "";
                    // Single quotes in codeno are doubled, as quoted literals in DataView filter
                    // expressions require, so O'X becomes 'O''X'. When several rows match, the
                    // first in view order supplies taxP; no match leaves the cell blank.
                    dv3B.RowFilter = "codeno='" + drarr[i]["codeno"].ToString().Replace("'", "''") + "'";
                    if (dv3B.Count > 0)
                        taxamt = dv3B[0]["taxP"].ToString();

                    // The tax amount is right-aligned with "\\R", unlike the left-aligned text
                    // cells before it.
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", nslno.ToString(), "\\L", drarr[i]["codeno"].ToString(),
                                                "\\L", drarr[i]["name"].ToString(), "\\L", drarr[i]["LegalName"].ToString(),
                                                "\\L", drarr[i]["Statu"].ToString(), "\\L", drarr[i]["GSTIN"].ToString(),
                                                "\\L", drarr[i]["cphone"].ToString(), "\\L", tphone, "\\L", duedt, "\\R", taxamt);

                    rtfDocument.MoveNextRow();
                }

            }
            rtfDocument.EndTable();

            // Reached once the single data table is closed.
            return comanFunc.CloseRTFweb(ref rtfDocument);

            #endregion
        }
    }
}
