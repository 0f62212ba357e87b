/*
 * Builds RTF reports that list GST clients from a DataSet: one by turnover band and filing
 * frequency, one by registration type, ones for enrolment complete or pending, ones for
 * provisional ID pending or present, and one of each client's bank accounts. Every report method
 * runs the same sequence on the shared rtfDocument field: delete any file at filepath, open a new
 * document there, set margins, orientation and fonts, print the header, sort and sometimes filter
 * table 0 with DataTable.Select, define column widths, add one table row per kept client, end the
 * table and return what comanFunc.CloseRTFweb gives back. Sort order and filters come from
 * instance fields such as nsort, turnovertype, ncltype and nmflag, which the caller sets before a
 * call. Because each call replaces rtfDocument, two reports must not be built at once on one
 * instance. Two private helpers stamp invoice rows with a yyyyMMdd key and turn a Y/N
 * reverse-charge flag into Yes/No.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using RTFDoc;
namespace GstReporting
{
    public partial class GstPrinter
    {
        /// <summary>
        /// Lists clients filtered by filing frequency (ncltype), turnover band (turnovertype) and
        /// registration type (rsrflagT), printing previous-year aggregate turnover and, in the 2017
        /// layout, an April-to-June turnover column. The column layout is chosen by the field
        /// nAssyearg, not by the AssYear parameter. Serial numbers count only printed rows, so they
        /// stay continuous when rows are dropped.
        /// </summary>
        public string print_ListofClientTurnover(string filepath, System.Data.DataSet ds, int AssYear, int rsrflagT)
        {
            // The turnoverflag field is set true before any output, and this method never sets it
            // back.
            turnoverflag = true;
            bool b1 = false;
            // Any existing file at filepath is deleted first so the new document starts empty;
            // File.Delete throws if the file is in use or access is denied, which ends the report
            // before anything is written.
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }

            // rtfDocument is an instance field, replaced on each call, which is why one instance
            // builds one report at a time.
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);

            // Margins are strings passed by ref to PageSettings; orientation 1 is used here and in
            // most reports, while the bank report uses 0.
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 1;

            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            string headmatter = "List of Client in GST";
            // The title is set at size 11; body text switches to size 9 after the header.
            FontSizeRTF = Convert.ToString(11);

            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);

            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");


            // turnovertype 1 and 2 add a band to the title and also drive the row filter in the
            // loop; any other value leaves the title plain and applies no turnover filter.
            if (turnovertype == 1)
            {
                headmatter += " (Turnover Above 1.5 crore)";
            }
            if (turnovertype == 2)
            {
                headmatter += " (Turnover Below 1.5 crore)";
            }


            // printHeader is called twice with the same title, first with true and then with
            // false.
            this.printHeader(this.rtfDocument, true, headmatter);
            this.printHeader(this.rtfDocument, false, headmatter);


            b1 = false;
            rtfDocument.FontBold(ref b1);

            FontSizeRTF = Convert.ToString(9);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);


            // Only the first table of ds is read; Select with an empty filter returns every row,
            // ordered by the chosen column.
            DataTable dt = ds.Tables[0];
            String sort = "codeno";
            // nsort 1 sorts by business name and 2 by previous-year aggregate turnover; any other
            // value keeps client code order.
            if (nsort == 1)
            {
                sort = "businessnm";
            }
            if (nsort == 2)
            {
                sort = "Aggr_TurnoverPY";
            }

            DataRow[] ddate = dt.Select("", sort);
            int i = 0;


            // The 2017 layout has nine widths matching the nine cells printed per row, the extra
            // one holding April-to-June turnover; the other layout has eight. Widths and cells
            // must be changed together.
            if (nAssyearg == 2017)
            {
                RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(600, 1400, 3500, 2000, 1300, 2500,1500, 1500,1500));
            }
            else
            {
                RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(600, 1400, 5000, 2000, 1300, 2500,1500,1500));
            }

            // The table opens with the shared formatting fields; EndTable after the loop closes it
            // before the document is closed.
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = Convert.ToString(9);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);

            String AGR = "";
            String regval = "";
            String remark = "";
            String qtrmonval = "";
            bool clienttype = true;
            String cltype = "";
            for (int i12 = 0; i12 < ddate.Length; i12++)
            {
                // AGR stays a string: it is printed as is and parsed only when a turnover band is
                // chosen.
                AGR = ddate[i12]["Aggr_TurnoverPY"].ToString();
                regval = ddate[i12]["Aggr_TurnoverAprToJune"].ToString();

                cltype = "Quartly";
                remark = ddate[i12]["regopt"].ToString();
                qtrmonval = ddate[i12]["isoptqtr"].ToString();
                // regopt is compared trimmed and case-insensitively; a value matching none of the
                // three known codes is kept raw as the remark, and a blank stays blank.
                if (ddate[i12]["regopt"].ToString().Trim().ToUpper()=="Regular_Taxpayer".ToUpper())
                {
                    remark = "Regular";
                }
                if (ddate[i12]["regopt"].ToString().Trim().ToUpper() == "Composition_Scheme".ToUpper())
                {
                    remark = "Composition";
                }
                if (ddate[i12]["regopt"].ToString().Trim().ToUpper() == "ISD".ToUpper())
                {
                    remark = "Input Service Distributer";
                }
                

               

                // Composition clients are always quarterly; others are quarterly only when
                // isoptqtr is exactly "1" with no trimming, so blank, "0" or " 1" count as
                // monthly.
                if (remark == "Composition")
                {
                    cltype = "Quartly";
                }
                else if (qtrmonval == "1")
                {
                    cltype = "Quartly";
                }
                else
                {
                    cltype = "Monthly";
                }

                clienttype = true;
                // ncltype 1 keeps only quarterly clients and 2 only monthly ones; any other value
                // keeps both.
                if (ncltype == 1 && cltype != "Quartly")
                {
                    clienttype = false;
                }
                if (ncltype == 2 && cltype != "Monthly")
                {
                    clienttype = false;
                }
                // When a turnover band is chosen, this block tests only rows that passed the
                // frequency check above, and sets the flag from turnover; the regopt checks below
                // can still drop it.
                if (clienttype && (turnovertype == 1 || turnovertype == 2))
                {
                    clienttype = false;
                    // A blank turnover fails both bands, since clienttype was cleared just above.
                    // Example: AGR "20000000" with turnovertype 1 gives 20,000,000 >= 15,000,000,
                    // so the row is kept; with turnovertype 2 it is dropped. 15,000,000 is the 1.5
                    // crore in the title. Convert.ToDecimal throws FormatException on non-numeric
                    // text, which stops the report.
                    if (AGR.Trim() != "")
                    {
                        if (turnovertype == 1)
                        {
                            if (Convert.ToDecimal(AGR) >= 15000000)
                            {
                                clienttype = true;
                            }
                            else
                            {
                                clienttype = false;
                            }
                        }
                        else
                        {
                            if (Convert.ToDecimal(AGR) < 15000000)
                                clienttype = true;
                            else
                                clienttype = false;
                        }
                    }
                }

                // rsrflagT 3 keeps only composition clients; 2 keeps regular clients and those
                // with a blank regopt; other values add no filter. Under rsrflagT 2 the ISD remark
                // and unmapped codes are dropped.
                if (rsrflagT == 3 && remark != "Composition")
                {
                    clienttype = false;
                }
                if (rsrflagT == 2 && remark != "Regular" && remark != "")
                {
                    clienttype = false;
                }

                if (clienttype)
                {
                    i = i + 1;
                    // A blank remark is printed as Regular, in line with the rsrflagT 2 test that
                    // lets blanks through as regular.
                    if (remark.Trim() == "")
                    {
                        remark = "Regular";
                    }

                    if (nAssyearg == 2017)
                    {
                        // Cells are passed as pairs of an alignment token and a value, one pair
                        // per column; serial and turnover use "\\R", text uses "\\L". Address and
                        // phone cells both come from the same address field, through
                        // return_address and return_Phone.
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{"\\R", Convert.ToString(i),
	    			                        "\\L", ddate[i12]["codeno"].ToString(),
                                            "\\L", ddate[i12]["businessnm"].ToString(),
                                            "\\L", ddate[i12]["GSTIN"].ToString(),
                                            "\\L", remark,
                                            "\\L", this.return_address(ddate[i12]["address"].ToString()),
                                            "\\L", this.return_Phone(ddate[i12]["address"].ToString()),
                                            "\\R", AGR,
                                            "\\R", regval});
                    }
                    else
                    {
                        RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{"\\R", Convert.ToString(i),
	    			                        "\\L", ddate[i12]["codeno"].ToString(),
                                            "\\L", ddate[i12]["businessnm"].ToString(),
                                            "\\L", ddate[i12]["GSTIN"].ToString(),
                                            "\\L", remark,
                                            "\\L", this.return_address(ddate[i12]["address"].ToString()),
                                            "\\L", this.return_Phone(ddate[i12]["address"].ToString()),
                                            "\\R", AGR});
                    }

                    // MoveNextRow runs only for printed rows, so skipped clients leave no empty
                    // row.
                    this.rtfDocument.MoveNextRow();
                }
            }

            this.rtfDocument.EndTable();

            // The result is whatever comanFunc.CloseRTFweb returns for the finished document.
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        /// <summary>
        /// Lists clients by registration type, with nmflag filtering inside the Select expression
        /// instead of in the loop, and shows the GSTIN registration date and, for regular
        /// taxpayers, a Yes/No quarterly-option column. Every selected row is printed, so serial
        /// numbers follow the row order.
        /// </summary>
        public string print_ListofClientRegwise(string filepath, System.Data.DataSet ds, int AssYear)
        {
            bool b1 = false;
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
            pageorientation = 1;


            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            string headmatter = "List of Client in GST";

            FontSizeRTF = Convert.ToString(11);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);

            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");


            this.printHeader(this.rtfDocument, true, headmatter);
            this.printHeader(this.rtfDocument, false, headmatter);


            b1 = false;
            rtfDocument.FontBold(ref b1);

            FontSizeRTF = Convert.ToString(9);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);


            DataTable dt = ds.Tables[0];
            String sort = "codeno";
            if (nsort == 1)
            {
                sort = "businessnm";
            }
            // nsort 2 here sorts by the raw regopt code, grouping clients by registration type.
            if (nsort == 2)
            {
                sort = "regopt";
            }

            // An empty cond selects every row, for nmflag 1 or any unlisted value. For nmflag 2,
            // isnull(regopt,'')='' also keeps rows whose regopt is null or empty, which the loop
            // labels Regular Taxpayer.
            String cond = "";
            if (nmflag == 2)
            {
                cond = "regopt='Regular_Taxpayer' or isnull(regopt,'')=''";
            }
            if (nmflag == 3)
            {
                cond = "regopt='Composition_Scheme'";
            }
            if (nmflag == 4)
            {
                cond = "regopt='TDS'";
            }
            if (nmflag == 5)
            {
                cond = "regopt='TCS'";
            }
            DataRow[] ddate = dt.Select(cond, sort);
            int i = 0;

            // Nine widths match the nine cells printed per row.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(600, 1400, 2600, 2000, 1400, 2000,1500,1500,2500));

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = Convert.ToString(9);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);

            String cltype = "";
            String remark = "";
            String istax = "";
            String registrationdt = "";
            for (int i12 = 0; i12 < ddate.Length; i12++)
            {
                // The serial is increased once per selected row before any formatting.
                i = i + 1;
                string reason = ddate[i12]["regopt"].ToString();
                // The default label is Regular Taxpayer, so a blank regopt or any code not matched
                // below prints as regular; matching is trimmed and case-insensitive.
                remark = "Regular Taxpayer";
                if (reason.Trim().ToLower() =="Regular_Taxpayer".ToLower())
                {
                    remark="Regular Taxpayer";                  
                }
                if (reason.Trim().ToLower() == "Composition_Scheme".ToLower())
                {
                    remark = "Composition Scheme";
                }
                if (reason.Trim().ToLower() == "TCS".ToLower())
                {
                    remark = "Tax Collector";
                }
                if (reason.Trim().ToLower() == "TDS".ToLower())
                {
                    remark = "Tax Deductor";
                }

              

                
                cltype = ddate[i12]["isoptqtr"].ToString();
                istax = "";
              
                // isoptqtr is trimmed here, so " 1" reads as Yes; clients that are not regular
                // taxpayers get an empty cell.
                if (remark=="Regular Taxpayer")
                {
                    istax = cltype.Trim().ToLower()=="1"?"Yes":"No";
                }
                 // Blank dates stay blank; any other text must parse with Convert.ToDateTime under
                 // the current culture, or a FormatException stops the report. In the output
                 // format the '/' becomes the culture's date separator.
                 registrationdt = ddate[i12]["gstin_date"].ToString();
                 if (registrationdt.Trim() != "")
                 {
                     registrationdt = Convert.ToDateTime(registrationdt).ToString("dd/MM/yyyy");
                 }
              

                // The email cell is derived from cntmob through return_Email, while phone is still
                // taken from the address field.
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{"\\R", Convert.ToString(i),
	    			"\\L", ddate[i12]["codeno"].ToString(),
                    "\\L", ddate[i12]["businessnm"].ToString(),
                    "\\L", ddate[i12]["GSTIN"].ToString(),
                      "\\L", registrationdt,
                    "\\L", remark,
                    "\\L", istax,
                    "\\L", this.return_Phone(ddate[i12]["address"].ToString()).Trim(),
                    "\\L", this.return_Email(ddate[i12]["cntmob"].ToString()).Trim()});
              
                this.rtfDocument.MoveNextRow();
            }

            this.rtfDocument.EndTable();

            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        /// <summary>
        /// Lists clients with completed enrolment: every row of table 0 in code or name order, with
        /// email, ARN number and ARN date. No filter is applied here, so the caller's DataSet
        /// decides which clients appear.
        /// </summary>
        public string print_ListofClientEnrolmentComplete(string filepath, System.Data.DataSet ds, int AssYear)
        {
            bool b1 = false;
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
            pageorientation = 1;


            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            string headmatter = "List of Client Enrolment complete";

            FontSizeRTF = Convert.ToString(11);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);

            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");


            this.printHeader(this.rtfDocument, true, headmatter);
            this.printHeader(this.rtfDocument, false, headmatter);


            b1 = false;
            rtfDocument.FontBold(ref b1);

            FontSizeRTF = Convert.ToString(9);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);


            DataTable dt = ds.Tables[0];
            String sort = "codeno";
            if (nsort == 1)
            {
                sort = "businessnm";
            }
            // Select with an empty filter keeps all rows; only nsort 1 changes the order, to
            // business name.
            DataRow[] ddate = dt.Select("", sort);
            int i = 0;

            // Seven widths match the seven cells printed per row.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(600, 1400, 4000, 2000, 3000, 2000,2000));

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = Convert.ToString(9);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);

            String dtval = "";
            for (int i12 = 0; i12 < ddate.Length; i12++)
            {
                i = i + 1;
                // arndate is reformatted to dd/MM/yyyy only when non-blank; text that does not
                // parse as a date throws and ends the report.
                dtval = ddate[i12]["arndate"].ToString();
                if (dtval.Trim() != "")
                {
                   dtval= Convert.ToDateTime(dtval).ToString("dd/MM/yyyy");
                }
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{"\\R", Convert.ToString(i),
	    			"\\L", ddate[i12]["codeno"].ToString(),
                    "\\L", ddate[i12]["businessnm"].ToString(),
                    "\\L", ddate[i12]["GSTIN"].ToString(),
                    "\\L", this.return_Email(ddate[i12]["cntmob"].ToString()).Trim(),
                    "\\L", ddate[i12]["arnno"].ToString(),
                      "\\L", dtval});
                this.rtfDocument.MoveNextRow();
            }

            this.rtfDocument.EndTable();

            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        /// <summary>
        /// Lists only clients that have at least one bank row in ds.Tables[1], with all of that
        /// client's bank details joined into one cell. Table 1 needs a codeno column matching table
        /// 0's codes, plus the bank columns read in the loop.
        /// </summary>
        public string print_ListofClientbankonline(string filepath, System.Data.DataSet ds, int AssYear)
        {
            bool b1 = false;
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
            // Orientation 0 is used here, unlike the other reports, which also use printHeader
            // instead of printHeaderBankOnline.
            pageorientation = 0;


            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            string headmatter = "List of client Having Bank Account registered online";

            FontSizeRTF = Convert.ToString(11);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);

            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");


            this.printHeaderBankOnline(this.rtfDocument, true, headmatter);
            this.printHeaderBankOnline(this.rtfDocument, false, headmatter);


            b1 = false;
            rtfDocument.FontBold(ref b1);

            FontSizeRTF = Convert.ToString(9);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);

            DataTable dtable1 = ds.Tables[0];           
            // One DataView over table 1 is reused for every client by resetting its RowFilter.
            DataView dbank1 = ds.Tables[1].DefaultView;

            String sort = "codeno";
            if (nsort == 1)
            {
                sort = "businessnm";
            }
            DataRow[] ddate = dtable1.Select("", sort);
            int i = 0;

            // Five widths match the five cells printed per row; the last, widest one holds the
            // joined bank text.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(400, 1000, 2500,2000,5000));

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = Convert.ToString(9);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);

            String strbank = "";
            int bankcount = 0;

            for (int i12 = 0; i12 < ddate.Length; i12++)
            {

                // Single quotes in codeno are doubled so the code stays one string literal; for
                // example codeno A'1 gives codeno='A''1'. Each new RowFilter replaces the one for
                // the previous client.
                dbank1.RowFilter = "codeno='" + ddate[i12]["codeno"].ToString().Replace("'", "''") + "'";
                bankcount = 0;
                // Clients with no bank rows are skipped entirely and take no serial number.
                if (dbank1.Count > 0)
                {

                    i = i + 1;
                    strbank = "";
                    bankcount = 0;
                    for (; bankcount < dbank1.Count; bankcount++)
                    {
                        // The separator test looks at the text built so far, not at the index: if
                        // the first bank row adds nothing, the next bank starts without the
                        // leading blank line. Later banks are set off by two NewLines.
                        if (strbank.Trim() == "")
                        {
                            strbank = dbank1[bankcount]["bank"].ToString();
                        }
                        else
                        {
                            strbank += Environment.NewLine + Environment.NewLine + dbank1[bankcount]["bank"].ToString();
                        }
                        // Each optional detail is appended after a comma only when non-blank; e.g.
                        // bank X with bankno 123 and all else blank gives "X, Account no: 123".
                        if (dbank1[bankcount]["bankad"].ToString().Trim() != "")
                        {
                            strbank += ", " + dbank1[bankcount]["bankad"].ToString();
                        }
                        if (dbank1[bankcount]["bankcity"].ToString().Trim() != "")
                        {
                            strbank += ", " + dbank1[bankcount]["bankcity"].ToString();
                        }
                        if (dbank1[bankcount]["bankno"].ToString().Trim() != "")
                        {
                            strbank += ", Account no: " + dbank1[bankcount]["bankno"].ToString();
                        }
                        if (dbank1[bankcount]["banktype"].ToString().Trim() != "")
                        {
                            strbank += ", " + dbank1[bankcount]["banktype"].ToString();
                        }
                        if (dbank1[bankcount]["bankmicr"].ToString().Trim() != "")
                        {
                            strbank += ", Micr: " + dbank1[bankcount]["bankmicr"].ToString();
                        }
                        if (dbank1[bankcount]["bsr_code"].ToString().Trim() != "")
                        {
                            strbank += ", bsr code : " + dbank1[bankcount]["bsr_code"].ToString();
                        }

                        if (dbank1[bankcount]["IFSCCode"].ToString().Trim() != "")
                        {
                            strbank += ", IFSC code : " + dbank1[bankcount]["IFSCCode"].ToString();
                        }
                    }


                    // The serial i counts only clients with bank rows, so it can differ from the
                    // position in ddate.
                    RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{"\\R", Convert.ToString(i),
	    			"\\L", ddate[i12]["codeno"].ToString(),
                    "\\L", ddate[i12]["businessnm"].ToString(),
                    "\\L", ddate[i12]["GSTIN"].ToString(),
                    "\\L", strbank});
                    this.rtfDocument.MoveNextRow();
                }


            }

            this.rtfDocument.EndTable();

            return comanFunc.CloseRTFweb(ref rtfDocument);
        }

        /// <summary>
        /// Lists every row of table 0 as enrolment pending, with address, phone and email; no
        /// filter is applied here.
        /// </summary>
        public string print_ListofClientEnrolmentPending(string filepath, System.Data.DataSet ds, int AssYear)
        {
            bool b1 = false;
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
            pageorientation = 1;


            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            string headmatter = "List of Client Enrolment Pending";

            FontSizeRTF = Convert.ToString(11);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);

            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");


            this.printHeader(this.rtfDocument, true, headmatter);
            this.printHeader(this.rtfDocument, false, headmatter);


            b1 = false;
            rtfDocument.FontBold(ref b1);

            FontSizeRTF = Convert.ToString(9);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);


            DataTable dt = ds.Tables[0];
            String sort = "codeno";
            if (nsort == 1)
            {
                sort = "businessnm";
            }
            DataRow[] ddate = dt.Select("", sort);
            int i = 0;

            // Seven widths match the seven cells printed per row.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(600, 1400, 3500, 2000, 3500, 1500,2500));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = Convert.ToString(9);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);

            for (int i12 = 0; i12 < ddate.Length; i12++)
            {
                i = i + 1;
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{"\\R", Convert.ToString(i),
	    			"\\L", ddate[i12]["codeno"].ToString(),
                    "\\L", ddate[i12]["businessnm"].ToString(),
                    "\\L", ddate[i12]["GSTIN"].ToString(),
                    "\\L", this.return_address(ddate[i12]["address"].ToString()),
                    "\\L", this.return_Phone(ddate[i12]["address"].ToString()),
                    "\\L", this.return_Email(ddate[i12]["cntmob"].ToString()).Trim()});
                this.rtfDocument.MoveNextRow();
            }

            this.rtfDocument.EndTable();

            return comanFunc.CloseRTFweb(ref rtfDocument);
        }

        /// <summary>
        /// Same layout and widths as the pending list, but the fourth column prints paccno instead
        /// of GSTIN.
        /// </summary>
        public string print_ListofClientNoProvid(string filepath, System.Data.DataSet ds, int AssYear)
        {
            bool b1 = false;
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
            pageorientation = 1;


            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            string headmatter = "List of Client ProvisionalId and password pending ";

            FontSizeRTF = Convert.ToString(11);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);

            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");


            this.printHeader(this.rtfDocument, true, headmatter);
            this.printHeader(this.rtfDocument, false, headmatter);


            b1 = false;
            rtfDocument.FontBold(ref b1);

            FontSizeRTF = Convert.ToString(9);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);


            DataTable dt = ds.Tables[0];
            String sort = "codeno";
            if (nsort == 1)
            {
                sort = "businessnm";
            }
            // Every row of table 0 is printed; the caller's DataSet decides which clients count as
            // pending.
            DataRow[] ddate = dt.Select("", sort);
            int i = 0;

            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(600, 1400, 3500, 2000, 3500, 1500,2500));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = Convert.ToString(9);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);

            for (int i12 = 0; i12 < ddate.Length; i12++)
            {
                i = i + 1;
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{"\\R", Convert.ToString(i),
	    			"\\L", ddate[i12]["codeno"].ToString(),
                    "\\L", ddate[i12]["businessnm"].ToString(),
                    "\\L", ddate[i12]["paccno"].ToString(),
                    "\\L", this.return_address(ddate[i12]["address"].ToString()),
                    "\\L", this.return_Phone(ddate[i12]["address"].ToString()),
                    "\\L", this.return_Email(ddate[i12]["cntmob"].ToString()).Trim()});
                
                this.rtfDocument.MoveNextRow();
            }

            this.rtfDocument.EndTable();

            return comanFunc.CloseRTFweb(ref rtfDocument);
        }

        /// <summary>
        /// Prints each row of table 0 with tinno in the fourth column and Provisionalid as an added
        /// last column, so eight widths match eight cells per row.
        /// </summary>
        public string print_ListofClientHavingProvid(string filepath, System.Data.DataSet ds, int AssYear)
        {
            bool b1 = false;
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
            pageorientation = 1;


            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            string headmatter = "List of Client Having ProvisionalId and password ";

            FontSizeRTF = Convert.ToString(11);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);

            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");


            this.printHeader(this.rtfDocument, true, headmatter);
            this.printHeader(this.rtfDocument, false, headmatter);


            b1 = false;
            rtfDocument.FontBold(ref b1);

            FontSizeRTF = Convert.ToString(9);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);


            DataTable dt = ds.Tables[0];
            String sort = "codeno";
            if (nsort == 1)
            {
                sort = "businessnm";
            }
            DataRow[] ddate = dt.Select("", sort);
            int i = 0;

            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(600, 1400, 3000,1800,1800, 3000, 1500, 2000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = Convert.ToString(9);
            rtfDocument.FontSize(ref FontSizeRTF, ref  FontSizeDOS);

            for (int i12 = 0; i12 < ddate.Length; i12++)
            {
                i = i + 1;
                RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{"\\R", Convert.ToString(i),
	    			"\\L", ddate[i12]["codeno"].ToString(),
                    "\\L", ddate[i12]["businessnm"].ToString(),
                    "\\L", ddate[i12]["tinno"].ToString(),
                    "\\L", this.return_address(ddate[i12]["address"].ToString()),
                    "\\L", this.return_Phone(ddate[i12]["address"].ToString()),
                    "\\L", this.return_Email(ddate[i12]["cntmob"].ToString()).Trim(),
                "\\L", ddate[i12]["Provisionalid"].ToString()});

                this.rtfDocument.MoveNextRow();
            }

            this.rtfDocument.EndTable();

            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
      
        /// <summary>
        /// Adds a bdateid column to the caller's first table in place, fills it with a yyyyMMdd
        /// text key built from idt, and returns a new DataSet holding a copy of that table.
        /// Example: idt of 5 March 2018 gives "2018" + "03" + "05" = "20180305", which sorts as
        /// text in date order.
        /// </summary>
        private DataSet set_invoiceDataaddate(DataSet ds)
        {

            DataSet saleDiv = new DataSet();

            DataTable dsale = ds.Tables[0];
            
            // Columns.Add throws DuplicateNameException if bdateid already exists, so a given
            // table can pass through here only once.
            dsale.Columns.Add("bdateid");

            String i_datestr;
            String b_month = "";
            String b_year = "";
            String c_datewmonth;
            for (int i = 0; i < dsale.Rows.Count; i++)
            {

                i_datestr = dsale.Rows[i]["idt"].ToString();
                // Rows with a blank idt keep a null bdateid.
                if (i_datestr.Trim() != "")
                {
                    // The date is parsed with the current culture; month and day are padded to two
                    // digits so a single-digit value like 3 becomes "03".
                    c_datewmonth = Convert.ToDateTime(i_datestr).Day.ToString();
                    b_month = Convert.ToDateTime(i_datestr).Month.ToString();
                    b_year = Convert.ToDateTime(i_datestr).Year.ToString();                  

                    dsale.Rows[i]["bdateid"] = b_year + b_month.PadLeft(2, '0') + c_datewmonth.PadLeft(2, '0');
                }
                // AcceptChanges commits the table's pending edits after every row, so the copied
                // rows carry an unchanged state.
                dsale.AcceptChanges();
            }
            // The table is copied because a DataTable already owned by ds cannot be added to a
            // second DataSet; Copy brings schema and data, so later edits to the returned table do
            // not touch ds.
            saleDiv.Tables.Add(dsale.Copy());

            
            return saleDiv;
            
        }
        /// <summary>
        /// Maps Y to Yes and N to No case-insensitively and returns any other value unchanged; e.g.
        /// "y" gives "Yes" and "X" stays "X". Rr must not be null, because ToUpper is called on it.
        /// </summary>
        private string getReverseChrg(string Rr)
        {
            string retval = Rr;
            if (Rr.ToUpper() == "N")
            {
                retval = "No";
            }
            if (Rr.ToUpper() == "Y")
            {
                retval = "Yes";
            }
            return retval;
        }

    }
}
