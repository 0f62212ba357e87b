/*
 * Builds RTF reports of GST client data. Each public method deletes any file already at the given
 * path, opens a new RtfDocument on it, sets margins and orientation, prints a centred heading,
 * then fills a table from DataTable rows sorted by client code, or by name when the shared nsort
 * field is 1. Cells go out through RTFFunc.PrintInTable11 and MoveNextRow, each table ends with
 * EndTable, and the result of comanFunc.CloseRTFweb is returned as the method's message. All
 * methods write to the same class fields (rtfDocument, margins, font size and name, column
 * widths), so calls on one instance must run one at a time. The private helpers cut
 * tilde-separated address and contact strings into address, phone and e-mail cells.
 */
using System;
using RTFDoc;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace GstReporting
{
    public partial class GstPrinter
    {
        /// <summary>
        /// Prints one grouped return-status table for each DataTable in ds, each under a heading
        /// with the financial year and the table name. Rows are sorted by gpname, then sname. Each
        /// new gpname writes a numbered group row, and every data row below it gets a sub-number,
        /// so the first column reads 1., 1.1., 1.2., 2., 2.1. and so on.
        /// </summary>
        public string print_ReptunStatusAllGroupWise(string filepath, DataSet ds, int AssYear, string extrapara)
        {
            string _StrMessage = "";
            // Removes any report left at the same path before the new document is opened on it.
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);
            // Margins are kept as strings in class fields and passed by ref to PageSettings
            // together with orientation 0 and the other shared page fields.
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 0;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            Boolean Bfontbold = false;
            // The year label is the assessment year and the one after it, so AssYear 2019 gives
            // "2019-2020".
            string strheadingname = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);

            string printhead = "Return Status Group Wise For GST For F.Y. " + strheadingname;
            if (extrapara.Trim() != "")
            {
                printhead = printhead + " " + extrapara;
            }
            // Each table in ds becomes its own section with its own heading and table, in the
            // order the tables appear in the DataSet.
            for (int sheetno = 0; sheetno < ds.Tables.Count; sheetno++)
            {
                // From the second table on, the previous section is closed and two empty
                // paragraphs set it apart from the next heading.
                if (sheetno > 0)
                {
                    rtfDocument.EndTable();
                    rtfDocument.NewParaGraph();
                    rtfDocument.NewParaGraph();
                }
                // The heading is set at size 11 in Verdana and centred. After it, bold is turned
                // off, the size drops to 10 and then to 9 for the rows.
                FontSizeRTF = "11";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                FontName = "Verdana";
                rtfDocument.FontName(ref FontName);
                rtfDocument.Alignment("C");
                strheadingname = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
                printhead = "Return Status Group Wise For GST For F.Y. " + strheadingname;
                // The table name is wrapped in parentheses with a leading space, and then joined
                // with one more space. A table named X therefore gives "... F.Y. 2019-2020  (X)",
                // with two spaces before the bracket.
                extrapara = " (" + ds.Tables[sheetno].TableName + ")";
                printhead = printhead + " " + extrapara;
                printHeaderStatusAll(rtfDocument, printhead);
                Bfontbold = false;
                rtfDocument.FontBold(ref Bfontbold);
                FontSizeRTF = "10";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                DataTable dt = ds.Tables[0];
                string mfilter;
                mfilter = "gpname,sname";
                // The empty filter selects every row. The sort string orders rows by gpname and
                // then sname, which keeps all rows of a group next to each other; the grouping
                // loop below depends on that order.
                DataRow[] dr = ds.Tables[sheetno].Select("", mfilter);
                // isrno counts groups and gives the whole-number part of each label.
                int isrno = 0;
                // Seven widths, one for each cell that the PrintInTable11 calls below write per
                // row. Keep the width count and the cell count in step when columns change.
                RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(800, 1100, 1800, 1500, 2000, 2100, 1500));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                string sflag; string slegalname; string span; string sgstin; string sstatus; string speriod; string squarter;
                // Every cell string starts empty, so the first group row has defined values in the
                // columns it does not fill.
                string _sflag = "";
                squarter = _sflag; speriod = _sflag; sstatus = _sflag; sgstin = _sflag; span = _sflag; slegalname = _sflag; sflag = _sflag;
                // snoof is the next sub-number within the current group. sgroupname holds the
                // gpname of the previous row and starts as a sentinel that the first row's gpname
                // is compared against.
                int snoof = 1;
                String sgroupname = "Nothing";
                for (int i = 0; i <= dr.Length - 1; i++)
                {
                    // A row in the same group as the previous one takes the next sub-number. For
                    // example, the third member of group 2 is labelled "2.3.".
                    if (sgroupname == dr[i]["gpname"].ToString())
                    {
                        sflag = isrno + "." + snoof + ".";
                        snoof = snoof + 1;
                    }
                    else
                    {
                        // A new group moves isrno on by one and writes a group row labelled
                        // "isrno." before this row's own data row.
                        isrno = isrno + 1;
                        sflag = isrno + ".";
                        // A blank gpname still produces a group row, but only its number cell is
                        // filled.
                        if (dr[i]["gpname"].ToString() == "")
                        {
                            string _sspan = "";
                            squarter = _sspan; speriod = _sspan; sstatus = _sspan; sgstin = _sspan; span = _sspan; slegalname = _sspan;
                        }
                        else
                        {
                            // A non-blank gpname is split on '~'. The first part goes in the
                            // second column and the second part in the third. A gpname with no '~'
                            // makes index 1 throw IndexOutOfRangeException.
                            slegalname = dr[i]["gpname"].ToString().Split('~')[0];
                            span = dr[i]["gpname"].ToString().Split('~')[1];
                            string _sspan = "";
                            squarter = _sspan; speriod = _sspan; sstatus = _sspan; sgstin = _sspan;
                        }
                        // The group row puts an extra "\\B" before the alignment code of its first
                        // three cells; member rows do not have it.
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", sflag, "\\B", "\\L", slegalname, "\\B", "\\L", span, "\\L", sgstin, "\\L", sstatus, "\\L", speriod, "\\L", squarter);
                        rtfDocument.MoveNextRow();
                        // Sub-numbering restarts for the new group. This row takes "isrno.1.", and
                        // snoof is left at 2 for the next member.
                        snoof = 1;
                        sgroupname = dr[i]["gpname"].ToString();
                        sflag = isrno + "." + snoof + ".";
                        snoof = snoof + 1;

                    }
                    // The variables are reused by position, so in a member row they hold code,
                    // sname, LegalName, GSTIN, the status text and the period, in that column
                    // order, rather than what their names suggest.
                    slegalname = dr[i]["codeno"].ToString();
                    span = dr[i]["sname"].ToString();
                    sgstin = dr[i]["LegalName"].ToString();
                    sstatus = dr[i]["GSTIN"].ToString();
                    // ACTION "2" shows "Submitted but not filed" and "3" shows "Filed". Any other
                    // value, including blank, stays "Not Submitted".
                    speriod = "Not Submitted";
                    if (dr[i]["ACTION"].ToString().ToUpper() == "2")
                    {
                        speriod = "Submitted but not filed";
                    }
                    if (dr[i]["ACTION"].ToString().ToUpper() == "3")
                    {
                        speriod = "Filed";
                    }
                    squarter = getPeriodFromQtr(dr[i]["Qtr"].ToString());

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", sflag, "\\L", slegalname, "\\L", span, "\\L", sgstin, "\\L", sstatus, "\\L", speriod, "\\L", squarter);
                    rtfDocument.MoveNextRow();
                }
                // Each section's table is ended here; the next pass starts a new one after its
                // heading.
                rtfDocument.EndTable();
            }

            // The value from CloseRTFweb is returned unchanged as the method's message.
            _StrMessage = comanFunc.CloseRTFweb(ref rtfDocument);
            return _StrMessage;
        }
        /// <summary>
        /// Prints two tables: old clients from ds.Tables[0] and new clients from ds.Tables[1], each
        /// with its own heading and each numbered from 1, so ds must hold at least two tables. The
        /// address, phone and e-mail cells come from the tilde-separated address and cntmob columns
        /// through the private helpers.
        /// </summary>
        public string print_ListofClientHavingGstidPassword(string filepath, DataSet ds, int AssYear)
        {
            Boolean _bfontbold = false;
            string _StrMessage = ""; int i = 0;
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
            // Orientation 1 is used here, whereas the grouped status report uses 0.
            pageorientation = 1;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            DataTable dt = ds.Tables[0];
            string p_Head = "List of Old Client regarding Having GST id and password migrate in GST ";
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            printHeaderWithoutHeader(rtfDocument, p_Head);
            _bfontbold = false;
            rtfDocument.FontBold(ref _bfontbold);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // The sort key defaults to client code. When the shared nsort field is 1 the key
            // becomes business name; any other value keeps code order.
            string mfilter = "codeno";
            if (nsort == 1)
            {
                mfilter = "businessnm";
            }
            DataRow[] dr = dt.Select("", mfilter);
            int _srNo = 0;
            // Eight widths match the eight cells each row writes: serial, code, business name,
            // tinno, address, phone, e-mail and username.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(600, 1400, 3000, 1800, 1800, 3000, 1500, 2000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            for (i = 0; i <= dr.Length - 1; i++)
            {
                _srNo = _srNo + 1;
                // Address and phone both read the address column. The address uses parts 0 to 6
                // and the phone uses parts 7 to 9, so the column must split on '~' into at least
                // ten parts or a helper throws. The e-mail is the third part of cntmob.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\R", _srNo.ToString(), "\\L", dr[i]["codeno"].ToString(), "\\L", dr[i]["businessnm"].ToString(), "\\L", dr[i]["tinno"].ToString(), "\\L", return_address(dr[i]["address"].ToString()), "\\L", return_Phone(dr[i]["address"].ToString()), "\\L", return_Email(dr[i]["cntmob"].ToString()).Trim(), "\\L", dr[i]["username"].ToString());
                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();

            // Two empty paragraphs separate the first table from the second heading.
            rtfDocument.NewParaGraph(); rtfDocument.NewParaGraph();
            // New clients come from the second table, sorted with the same key as the old ones.
            dr = ds.Tables[1].Select("", mfilter);
            p_Head = "List of New Client regarding Having GST id and password";
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            printHeaderWithoutHeader(rtfDocument, p_Head);
            _bfontbold = false;
            rtfDocument.FontBold(ref _bfontbold);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            mfilter = "codeno";
            if (nsort == 1)
            {
                mfilter = "businessnm";
            }
            // Serial numbers restart at 1 for the second table.
            _srNo = 0;
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(600, 1400, 3000, 1800, 1800, 3000, 1500, 2000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            _StrMessage = "";
            for (i = 0; i <= dr.Length - 1; i++)
            {
                _srNo = _srNo + 1;
                RTFFunc.PrintInTable11(ref rtfDocument, "\\R", _srNo.ToString(), "\\L", dr[i]["codeno"].ToString(), "\\L", dr[i]["businessnm"].ToString(), "\\L", dr[i]["tinno"].ToString(), "\\L", return_address(dr[i]["address"].ToString()), "\\L", return_Phone(dr[i]["address"].ToString()), "\\L", return_Email(dr[i]["cntmob"].ToString()).Trim(), "\\L", dr[i]["username"].ToString());
                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();

            _StrMessage = comanFunc.CloseRTFweb(ref rtfDocument);
            return _StrMessage;
        }
        /// <summary>
        /// Prints one six-column table from ds.Tables[0] with serial, client code, business name,
        /// GSTIN, username and password, numbered from 1 in the chosen sort order.
        /// </summary>
        public string print_ListofClientGstidAndPassword(string filepath, DataSet ds, int AssYear)
        {
            Boolean _bfontbold = false;
            string _StrMessage = ""; int i = 0;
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
            DataTable dt = ds.Tables[0];
            string p_Head = "List of Client (GST ID and password)";
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            printHeaderListofCl_gstidAndPassward(rtfDocument, p_Head);
            _bfontbold = false;
            rtfDocument.FontBold(ref _bfontbold);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            string mfilter = "codeno";
            if (nsort == 1)
            {
                mfilter = "businessnm";
            }
            DataRow[] dr = dt.Select("", mfilter);
            int _srNo = 0;
            // Six widths match the six cells written in the loop below.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(600, 1400, 3000, 1800, 2000, 2000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            for (i = 0; i <= dr.Length - 1; i++)
            {
                _srNo = _srNo + 1;
                RTFFunc.PrintInTable11(ref rtfDocument, "\\R", _srNo.ToString(), "\\L", dr[i]["codeno"].ToString(), "\\L", dr[i]["businessnm"].ToString(), "\\L", dr[i]["GSTIN"].ToString(), "\\L", dr[i]["username"].ToString(), "\\L", dr[i]["password"].ToString());
                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();

            _StrMessage = comanFunc.CloseRTFweb(ref rtfDocument);
            return _StrMessage;
        }
        /// <summary>
        /// Prints one six-column table from ds.Tables[0] with serial, code, business name, GSTIN,
        /// the authorised person's mobile number and e-mail, numbered from 1 in code or name order.
        /// </summary>
        public string print_ListofClientMobileAndEmailotp(string filepath, DataSet ds, int AssYear)
        {
            Boolean _bfontbold = false;
            string _StrMessage = ""; int i = 0;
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
            DataTable dt = ds.Tables[0];
            string p_Head = "List Of Client(Show Mobile and Email there OTP received)";
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            printHeaderListofCl_MobileAndEmailofOTP(rtfDocument, p_Head);
            _bfontbold = false;
            rtfDocument.FontBold(ref _bfontbold);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);


            string mfilter = "codeno";
            if (nsort == 1)
            {
                mfilter = "businessnm";
            }
            DataRow[] dr = dt.Select("", mfilter);
            int _srNo = 0;
            // Six widths, one for each cell in the row written below.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(600, 1400, 3000, 1800, 2000, 2000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            for (i = 0; i <= dr.Length - 1; i++)
            {
                _srNo = _srNo + 1;
                RTFFunc.PrintInTable11(ref rtfDocument, "\\R", _srNo.ToString(), "\\L", dr[i]["codeno"].ToString(), "\\L", dr[i]["businessnm"].ToString(), "\\L", dr[i]["GSTIN"].ToString(), "\\L", dr[i]["AuthPerMobileNo"].ToString(), "\\L", dr[i]["AuthPerEmail"].ToString());
                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();

            _StrMessage = comanFunc.CloseRTFweb(ref rtfDocument);
            return _StrMessage;
        }

        /// <summary>
        /// Prints a client table with a centred Yes/No Aadhar column. When the shared nmflag is 0
        /// or 2, a Yes cell also shows the verification date on a second line.
        /// </summary>
        public string print_ListofclientGstAAdharVerified(string filepath, DataSet ds, int AssYear)
        {
            Boolean _bfontbold = false;
            string _StrMessage = ""; int i = 0;
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);
            // Margins of 0.5 instead of 0.6 leave slightly more page width for the seven columns.
            LeftMargin = "0.5";
            RightMargin = "0.5";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 0;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            DataTable dtMain = ds.Tables[0];
            string p_Head = "List Of Client(Show Aadhar Verified/not Verified)";
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            printHeaderListofCl_ListofclientGstAAdharVerified(rtfDocument, p_Head);
            _bfontbold = false;
            rtfDocument.FontBold(ref _bfontbold);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);


            string mfilter = "codeno";
            if (nsort == 1)
            {
                mfilter = "businessnm";
            }
            DataRow[] dr = dtMain.Select("", mfilter);
            int _srNo = 0;
            // Seven widths for serial, code, business name, GSTIN, phone, e-mail and the Aadhar
            // cell.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(400, 1000, 2500, 2200, 1500, 1800, 1500));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            for (i = 0; i <= dr.Length - 1; i++)
            {
                _srNo = _srNo + 1;

                // lastadhverGettime is reformatted to dd/MM/yyyy when it is not blank.
                // Convert.ToDateTime parses with the current culture and throws FormatException
                // for text it cannot read.
                string _verfyDate = dr[i]["lastadhverGettime"].ToString();
                if (_verfyDate.Trim() != "")
                {
                    _verfyDate = Convert.ToDateTime(_verfyDate).ToString("dd/MM/yyyy");
                }
                // Only "Y", in either case, counts as authenticated. Blank values, DBNull (whose
                // ToString gives an empty string) and anything else show "No".
                string AadharAuth = dr[i]["AadharAuth"].ToString().ToUpper() == "Y" ? "Yes" : "No";

                // A "No" row never shows a date, whatever the column holds.
                if (AadharAuth == "No")
                {
                    _verfyDate = "";
                }
                else
                {
                    // With nmflag 0 or 2, a stored date gives "Yes", a newline, and then that date
                    // as dd/MM/yyyy; a Yes row with a blank date still gets the newline. With any
                    // other nmflag the cell is just "Yes".
                    if (nmflag == 0 || nmflag == 2)
                    { AadharAuth = AadharAuth + System.Environment.NewLine + _verfyDate; }

                }

                // Here the address column feeds only the phone cell, but it still has to split
                // into at least ten '~' parts.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\R", _srNo.ToString(), "\\L", dr[i]["codeno"].ToString(), "\\L", dr[i]["businessnm"].ToString(), "\\L", dr[i]["GSTIN"].ToString(), "\\L", return_Phone(dr[i]["address"].ToString()), "\\L", return_Email(dr[i]["cntmob"].ToString()).Trim(), "\\C", AadharAuth);
                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();

            _StrMessage = comanFunc.CloseRTFweb(ref rtfDocument);
            return _StrMessage;

        }
        /// <summary>
        /// Prints the GSTR-9C UDIN table. udinflag 2 adds "(UDIN generated)" and 3 adds "(UDIN not
        /// generated)" to the heading, and other values leave it plain. The rows are printed as
        /// given, without filtering on udinflag.
        /// </summary>
        public string print_ListofClient9C(string filepath, DataSet ds, int AssYear, int udinflag)
        {
            Boolean _bfontbold = false;
            string _StrMessage = ""; int i = 0;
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
            DataTable dtMain = ds.Tables[0];
            string p_Head = "UDIN status of GSTR-9C ";
            if (udinflag == 2)
            { p_Head += " (UDIN generated) "; }
            else if (udinflag == 3)
            { p_Head += " (UDIN not generated) "; }
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            printHeaderListofCl_9C(rtfDocument, p_Head);
            _bfontbold = false;
            rtfDocument.FontBold(ref _bfontbold);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);


            string mfilter = "codeno";
            if (nsort == 1)
            {
                mfilter = "businessnm";
            }
            DataRow[] dr = dtMain.Select("", mfilter);
            int _srNo = 0;
            // Five widths for serial, code, business name, GSTIN and UDIN.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(600, 1400, 4400, 2000, 2800));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            for (i = 0; i <= dr.Length - 1; i++)
            {
                _srNo = _srNo + 1;
                RTFFunc.PrintInTable11(ref rtfDocument, "\\R", _srNo.ToString(), "\\L", dr[i]["codeno"].ToString(), "\\L", dr[i]["businessnm"].ToString(), "\\L", dr[i]["GSTIN"].ToString(), "\\L", dr[i]["udin"].ToString());
                rtfDocument.MoveNextRow();

            }
            rtfDocument.EndTable();

            _StrMessage = comanFunc.CloseRTFweb(ref rtfDocument);
            return _StrMessage;

        }
        /// <summary>
        /// Prints composition-dealer turnover from a single DataTable for the financial year _year
        /// to _year+1. For example, 2020 puts "(2020-2021)" in the heading, and _year is also
        /// passed to the header routine.
        /// </summary>
        public string print_turnovercompositiondealer(string filepath, DataTable dt, int _year)
        {
            Boolean _bfontbold = false;
            string _StrMessage = ""; int i = 0;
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
            DataTable dtMain = dt;
            string p_Head = "Clients Annual Turnover (" + _year + "-" + (_year + 1) + ") (composition dealer)";
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            printHeaderturnovercompositiondealer(rtfDocument, p_Head, _year);
            _bfontbold = false;
            rtfDocument.FontBold(ref _bfontbold);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);


            // Here nsort 1 sorts by the "name" column, which the rows also print, instead of
            // businessnm.
            string mfilter = "codeno";
            if (nsort == 1)
            {
                mfilter = "name";
            }
            DataRow[] dr = dtMain.Select("", mfilter);
            int _srNo = 0;
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(600, 1500, 2000, 1400, 3800, 1500));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);


            for (i = 0; i <= dr.Length - 1; i++)
            {
                _srNo = _srNo + 1;
                // Cells are serial, PAN, GSTIN, code, name and turnover. turnoverAuto is printed
                // right-aligned as its stored text, with no number formatting.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\R", _srNo.ToString(), "\\L", dr[i]["pan"].ToString(), "\\L", dr[i]["gstin"].ToString(), "\\L", dr[i]["codeno"].ToString(), "\\L", dr[i]["name"].ToString(), "\\R", dr[i]["turnoverAuto"].ToString());
                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();

            _StrMessage = comanFunc.CloseRTFweb(ref rtfDocument);
            return _StrMessage;
        }
        /// <summary>
        /// GST ID pending Report
        /// </summary>
        public string print_ListofClientGSTIDpending(string filepath, DataSet ds, int AssYear)
        {
            Boolean _bfontbold = false;
            string _StrMessage = "";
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
            // Orientation 1 is paired with a seven-column table whose widths add up to more than
            // the status report's.
            string p_Head = "List of Client regarding which GST id and password pending";
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            printHeader(rtfDocument, true, p_Head);
            printHeader(rtfDocument, false, p_Head);
            _bfontbold = false;
            rtfDocument.FontBold(ref _bfontbold);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // Rows come from the first table, in code or business-name order depending on nsort.
            DataTable dt = ds.Tables[0];
            string mfilter = "codeno";
            if (nsort == 1)
            {
                mfilter = "businessnm";
            }
            DataRow[] dr = dt.Select("", mfilter);
            int _srNo = 0;
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(600, 1400, 3500, 2000, 3500, 1500, 2500));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            for (int i = 0; i <= dr.Length - 1; i++)
            {
                _srNo = _srNo + 1;
                // Seven cells: serial, code, business name, paccno, address, phone and e-mail.
                // Address and phone both read the address column, which must split on '~' into at
                // least ten parts.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\R", _srNo.ToString(), "\\L", dr[i]["codeno"].ToString(), "\\L", dr[i]["businessnm"].ToString(), "\\L", dr[i]["paccno"].ToString(),
               "\\L", return_address(dr[i]["address"].ToString()), "\\L", return_Phone(dr[i]["address"].ToString()), "\\L", return_Email(dr[i]["cntmob"].ToString()).Trim());

                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();
            _StrMessage = comanFunc.CloseRTFweb(ref rtfDocument);
            return _StrMessage;
        }
        /// <summary>
        /// Returns the third '~'-separated part of cntmob, so "a~b~c" gives "c". Blank input, or
        /// input with fewer than three parts, returns an empty string. cntmob must not be null,
        /// since Trim runs on it first.
        /// </summary>
        private string return_Email(string cntmob)
        {
            string _temail = "";
            if (cntmob.Trim() != "")
            {
                var _arr = cntmob.Split('~');
                if (_arr.Length > 2)
                {
                    _temail = _arr[2].ToString();
                }
            }
            return _temail;
        }
        /// <summary>
        /// Joins parts 0 to 6 of the '~'-split address with single spaces and skips any of parts 1
        /// to 6 that are blank after trimming. Part 0 is always kept, even when blank, and kept
        /// parts are added untrimmed. For example, "A~~B~ ~C~~D" gives "A B C D". Input with fewer
        /// than seven parts throws IndexOutOfRangeException.
        /// </summary>
        private string return_address(string sAdd)
        {
            string _taddress = "";
            //mark1~mark2~vasakan~area~city~state~Pincode
            var _arr = sAdd.Split('~');
            _taddress = _arr[0];
            if (_arr[1].ToString().Trim() != "") { _taddress = _taddress + " " + _arr[1]; }
            if (_arr[2].ToString().Trim() != "") { _taddress = _taddress + " " + _arr[2]; }
            if (_arr[3].ToString().Trim() != "") { _taddress = _taddress + " " + _arr[3]; }
            if (_arr[4].ToString().Trim() != "") { _taddress = _taddress + " " + _arr[4]; }
            if (_arr[5].ToString().Trim() != "") { _taddress = _taddress + " " + _arr[5]; }
            if (_arr[6].ToString().Trim() != "") { _taddress = _taddress + " " + _arr[6]; }
            return _taddress;
        }
        /// <summary>
        /// Builds the phone text from parts 7, 8 and 9 of the same '~'-split address string. Part 7
        /// is always used, and parts 8 and 9 only when not blank, joined by spaces and trimmed. For
        /// example, parts "11", "" and "22" give "11 22". Fewer than ten parts throws
        /// IndexOutOfRangeException.
        /// </summary>
        private string return_Phone(string sAdd)
        {
            string _tphone = "";
            var _arr = sAdd.Split('~');
            _tphone = _arr[7];
            if (_arr[8].ToString().Trim() != "") { _tphone = _tphone + " " + _arr[8]; }
            if (_arr[9].ToString().Trim() != "") { _tphone = _tphone + " " + _arr[9]; }
            return _tphone.Trim();
        }
    }
}
