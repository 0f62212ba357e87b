/*
 * Builds RTF reports of taxpayers with pending GST returns from DataSet tables named after the
 * return form, and writes each report to the given file path. Every public method deletes any
 * existing file and opens a new document in the rtfDocument field. It then sets page and font
 * settings, writes a heading and a bordered table, and returns what comanFunc.CloseRTFweb gives
 * for the closed document. Rows are sorted by code, name or group according to nsort, then
 * filtered by year and quarter-option rules that can hide the first two months of a quarter. The
 * month or quarter label of each row comes from getPeriodFromQtr. The document, column widths and
 * current quarter live in class fields, so calls on one instance must run one at a time.
 */
using System;
using System.Data ;
using System.IO ;
using System.Linq;
using GSTExtLib;
using System.Web.Script.Serialization;
using System.Web;
using RTFDoc;


namespace GstReporting
{
	public partial class GstPrinter
	{
        /// <summary>
        /// Prints only the first table of ds, sorted and filtered, as an eleven-column table whose
        /// last column comes from a lookup in ds.Tables[1], so ds needs at least two tables. Each
        /// printed row holds a running serial, code, name, legal name, status, GSTIN, phone, the
        /// contact part of cntmob, a period label, the due date and the taxP value. The filter
        /// matches the other two methods, so a change to the quarter rules usually has to be made
        /// in all three.
        /// </summary>
        public string print_ReptunPendingALL3B_ONLY(string filepath, DataSet ds, int AssYear, string extrapara)
        {
            // bval stays false and is the only value handed to FontBold in this method.
            bool bval = false;


            // Any existing file at filepath is removed first so the new document starts empty;
            // File.Delete throws if the file is locked by another process.
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            // The new document is kept in the class field rtfDocument, which the header printer
            // and CloseRTFweb also use, so each call replaces whatever document an earlier call
            // left there.
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);

            // Margins go to PageSettings as strings by reference; orientation 1 and the remaining
            // page settings come from class fields.
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 1;

            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);




            // The financial-year label joins AssYear and the following year, for example 2021
            // gives "2021-2022".
            string fy = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
            string strheading = "Return Pending For GST For F.Y. " + fy;
            // A non-blank extrapara is added to the heading; a null extrapara would throw at Trim.
            if (extrapara.Trim() != "")
            {
                strheading = strheading + " " + extrapara;
            }

            // form3Bfiled and formgstr1filed are class flags, and each one that is set appends its
            // own note, the GSTR3B note first.
            if (form3Bfiled)
            {
                strheading = strheading + " (GSTR3B has been Filed) ";
            }
            if (formgstr1filed)
            {
                strheading = strheading + " (GSTR1 has been Filed) ";
            }
            // The font is set to 11-point Verdana, centred and not bold, then dropped to 9 points
            // before the heading and table are printed.
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");
            rtfDocument.FontBold(ref bval);


            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            int itaB2 = 0;
            int dsctr = 0;
            string sortcol = "codeno";
            // nsort values 1 and 3 sort by name; any other value sorts by codeno.
            if (nsort == 1 || nsort == 3)
            {
                sortcol = "name";
            }
            DataRow[] dr;
            // Select with an empty filter returns every row of the table, ordered by sortcol.
            dr = ds.Tables[dsctr].Select("", sortcol);
            // ds.Tables[1] serves only as a lookup view for the last column, and its RowFilter is
            // replaced for each printed row.
            DataView dv2 = ds.Tables[1].DefaultView;
            // The heading is rebuilt from the table name: a GSTR-10 table gets no financial year,
            // and any other table gets the year from fy.
            if (ds.Tables[dsctr].TableName.ToUpper()=="GSTR-10")
            {
                strheading = "Return Pending For GST ";
            }
            else
            {
                strheading = "Return Pending For GST For F.Y. " + fy;
            }

            // extrapara is overwritten with the table name in brackets, for example " (GSTR-1)",
            // and the 2020 filter rule below tests this value rather than the caller's text.
            extrapara = " (" + ds.Tables[dsctr].TableName + ")";
            strheading = strheading + " " + extrapara;
            if (form3Bfiled)
            {
                strheading = strheading + " (GSTR3B has been Filed) ";
            }
            if (formgstr1filed)
            {
                strheading = strheading + " (GSTR1 has been Filed) ";
            }

            // The header printer receives the finished heading and the table name, after which
            // bold is switched back off with bval.
            printHeaderPendingAll3Bonly(rtfDocument, true, strheading, ds.Tables[dsctr].TableName);
            rtfDocument.FontBold(ref bval);

            // Eleven widths define eleven columns, matching the eleven cells passed to
            // PrintInTable11 for each row.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 900, 2600, 2500, 1000, 2000, 1500, 1500, 1200, 1200, 1200));


            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            string contactp = "";
            string periodnew = "";
            string duedate = "";
            string chksopt = "";
            bool bchk = true;
            string optqtr = "";
            // By getPeriodFromQtr these codes are April, May, July, August, October, November,
            // January and February, the first two months of each quarter. The third months (10,
            // 13, 16, 19) are absent, so no rule here ever hides them.
            string[] arbr = new string[] { "8", "9", "11", "12", "14", "15", "17", "18" };
            for (int ft = 0; ft < dr.Length; ft++)
            {
                // bchk starts true for every row and is only ever cleared, so any one matching
                // rule below is enough to leave the row out.
                bchk = true;
                // For a GSTR-10 table the option is forced to "0" without reading isoptqtr, so the
                // quarter rules never hide its rows.
                if (ds.Tables[dsctr].TableName.ToUpper() != "GSTR-10")
                {
                    optqtr = dr[ft]["isoptqtr"].ToString();
                }
                else
                {
                    optqtr = "0";
                }

                // The row's period code is kept in the class field Gstr1Quarter, and the rules
                // below compare it as a string.
                Gstr1Quarter = dr[ft]["Qtr"].ToString();

                // Before 2020 a row is hidden only when isoptqtr is "1", the table name contains
                // GSTR-1 and the code is in arbr; for example a flagged row with code 9 is
                // skipped, while code 10 is kept.
                if (AssYear < 2020)
                {
                    if (optqtr == "1" && ds.Tables[dsctr].TableName.ToUpper().Contains("GSTR-1"))
                    {
                        if (arbr.Contains(Gstr1Quarter.ToString()))
                        {
                            bchk = false;
                        }
                    }
                }
                else
                {
                    // From 2020 on only tables named exactly GSTR-1 or GSTR-3B are filtered, and
                    // rows of any other table are always printed.
                    if (ds.Tables[dsctr].TableName.ToUpper() == "GSTR-1" || ds.Tables[dsctr].TableName.ToUpper() == "GSTR-3B")
                    {
                        // In 2020, January and February (17, 18) are hidden when Qtr4Opt is "Q".
                        // Other months follow the older isoptqtr rule, which here matches only the
                        // GSTR-1 table because extrapara now holds the table name.
                        if (AssYear == 2020)
                        {
                            if (Gstr1Quarter == "17" || Gstr1Quarter == "18")
                            {
                                if (dr[ft]["Qtr4Opt"].ToString() == "Q")
                                {
                                    bchk = false;
                                }
                            }
                            else if (optqtr == "1" && extrapara.ToUpper().Contains("GSTR-1"))
                            {
                                if (arbr.Contains(Gstr1Quarter.ToString()))
                                {
                                    bchk = false;
                                }
                            }
                        }
                        else
                        {
                            // After 2020 each quarter has its own option column, and a "Q" hides
                            // two months: Qtr1Opt hides 8 and 9, Qtr2Opt 11 and 12, Qtr3Opt 14 and
                            // 15, Qtr4Opt 17 and 18. For example Qtr2Opt "Q" with code 12 skips
                            // the row, while code 13 still prints.
                            if (dr[ft]["Qtr4Opt"].ToString() == "Q")
                            {
                                if (Gstr1Quarter == "17" || Gstr1Quarter == "18")
                                {
                                    bchk = false;
                                }
                            }
                            if (dr[ft]["Qtr1Opt"].ToString() == "Q")
                            {
                                if (Gstr1Quarter == "8" || Gstr1Quarter == "9")
                                {
                                    bchk = false;
                                }
                            }
                            if (dr[ft]["Qtr2Opt"].ToString() == "Q")
                            {
                                if (Gstr1Quarter == "11" || Gstr1Quarter == "12")
                                {
                                    bchk = false;
                                }
                            }
                            if (dr[ft]["Qtr3Opt"].ToString() == "Q")
                            {
                                if (Gstr1Quarter == "14" || Gstr1Quarter == "15")
                                {
                                    bchk = false;
                                }
                            }
                        }
                    }
                }

                if (bchk)
                {
                    // cntmob is a '~'-separated value and only its third part is shown; "a~b~c"
                    // gives "c", while a value with fewer than three parts gives an empty cell.
                    contactp = dr[ft]["cntmob"].ToString();
                    if (contactp.Split('~').Length > 2)
                    {
                        contactp = contactp.Split('~')[2].ToString();
                    }
                    else
                    {
                        contactp = "";
                    }

                    // The serial counts printed rows only, so skipped rows leave no gaps in the
                    // numbering.
                    itaB2 = itaB2 + 1;

                    periodnew = getPeriodFromQtr(dr[ft]["Qtr"].ToString());
                    // Form types 8 to 11 are labelled Annual whatever their quarter code.
                    if (dr[ft]["formtype"].ToString() == "8" || dr[ft]["formtype"].ToString() == "9" || dr[ft]["formtype"].ToString() == "10" || dr[ft]["formtype"].ToString() == "11")
                    {
                        periodnew = "Annual";
                    }
                    chksopt = "0";
                    // The lookup row has the same codeno and a period four less than this row's
                    // code, so code 12 searches period 8. Convert.ToInt16 throws if qtr is empty
                    // or not a number.
                    dv2.RowFilter = "codeno='" + dr[ft]["codeno"].ToString() + "' and period = " + Convert.ToString(Convert.ToInt16(dr[ft]["qtr"].ToString()) - 4);
                    // With no match the last column shows "0"; with several matches the first row
                    // in the view is used.
                    if (dv2.Count > 0)
                    {
                        chksopt = dv2[0]["taxP"].ToString();
                    }

                    // A non-blank due date is parsed with the current culture and reprinted as
                    // day/month/year; a value that does not parse throws.
                    duedate = dr[ft]["duedate"].ToString();
                    if (duedate.Trim() != "")
                    {
                        duedate = Convert.ToDateTime(duedate).ToString("dd/MM/yyyy");
                    }
                    // Each value is preceded by a marker string: \C for the serial, \R for the
                    // taxP value and \L for every other cell.
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", itaB2.ToString(), "\\L", dr[ft]["codeno"].ToString(), "\\L", dr[ft]["name"].ToString(), "\\L", dr[ft]["LegalName"].ToString(), "\\L", dr[ft]["Statu"].ToString(), "\\L", dr[ft]["GSTIN"].ToString(), "\\L", dr[ft]["cphone"].ToString(), "\\L", contactp
      , "\\L", periodnew, "\\L", duedate, "\\R", chksopt);
                    // The row advance happens only after a printed row, so filtered rows add no
                    // empty lines.
                    rtfDocument.MoveNextRow();
                }
            }


            // The single table is closed before the document goes to CloseRTFweb, whose return
            // value becomes the method's result.
            rtfDocument.EndTable();
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        /// <summary>
        /// Prints every table of ds in turn, each under its own heading and in its own table. It
        /// uses the same sort, filter and row content as print_ReptunPendingALL3B_ONLY but without
        /// the taxP lookup. GSTR-10 tables get eight columns without period and due date, and other
        /// tables get ten.
        /// </summary>
        public string print_ReptunPendingALL(string filepath, DataSet ds,int AssYear, string extrapara)
        {
            bool bval = false;


            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);

            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 1;

            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);




            string fy = AssYear.ToString()+ "-"+Convert.ToString(AssYear + 1);
            string strheading = "Return Pending For GST For F.Y. "+ fy;
            if(extrapara.Trim()!="")
            {
                strheading=strheading+" " +extrapara;
            }

            if(form3Bfiled)
            {
                strheading= strheading+ " (GSTR3B has been Filed) ";
            }
            if(formgstr1filed)
            {
                strheading= strheading+ " (GSTR1 has been Filed) ";
            }
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");
            rtfDocument.FontBold(ref bval);


             FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // Tables are printed in DataSet order, and dsctr also selects the heading text and the
            // column layout for each one.
            for (int dsctr = 0; dsctr < ds.Tables.Count; dsctr++ )
            {
                // Each later table first closes the previous one and adds two empty paragraphs as
                // a gap; the last table is closed after the loop. With no tables the body never
                // runs and only that final EndTable and CloseRTFweb are reached.
                if (dsctr > 0)
                {
                    rtfDocument.EndTable();
                    rtfDocument.NewParaGraph();
                    rtfDocument.NewParaGraph();
                }
                string sortcol = "codeno";
                if (nsort == 1 || nsort == 3)
                {
                    sortcol = "name";
                }
                DataRow[] dr;
                dr = ds.Tables[dsctr].Select("", sortcol);
                if (ds.Tables[dsctr].TableName.ToUpper()== "GSTR-10")
                {
                    strheading = "Return Pending For GST ";
                }
                else
                {
                    strheading = "Return Pending For GST For F.Y. " + fy;
                }

                // As in the single-table method, extrapara now holds the bracketed table name that
                // the 2020 rule tests.
                extrapara = " (" +ds.Tables[dsctr].TableName+ ")";
                strheading=strheading + " "+ extrapara;
                if(form3Bfiled)
                {
                    strheading= strheading+ " (GSTR3B has been Filed) ";
                }
                if (formgstr1filed)
                {
                    strheading = strheading + " (GSTR1 has been Filed) ";
                }

                // Each table gets its own heading through printHeaderPendingAll before its table
                // is opened.
                printHeaderPendingAll(rtfDocument, true, strheading, ds.Tables[dsctr].TableName);
                rtfDocument.FontBold(ref bval);

                // itaB2 is declared inside the loop, so numbering restarts at 1 for every table.
                int itaB2 = 0;
                // The width list sets the column count, eight for GSTR-10 and ten for the others,
                // matching the cells printed below.
                if (ds.Tables[dsctr].TableName.ToUpper() == "GSTR-10")
                {
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 900, 3500, 3500, 1000, 3000, 1500,1800));
                }
                else
                {
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 900, 2900, 2500, 1000, 2000, 1500, 1500, 1500, 1500));
                }

                
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                string contactp = "";
                string periodnew = "";
                string duedate = "";
                bool bchk =true;
                string chksopt = "";
                string[] arbr = new string[] { "8", "9", "11", "12", "14", "15", "17", "18" };
                for (int ft = 0; ft < dr.Length; ft++)
                {
                    bchk=true;
                    // Here chksopt holds the isoptqtr flag; GSTR-10 rows are given "0" so the
                    // quarter rules never hide them.
                    if (ds.Tables[dsctr].TableName.ToUpper() != "GSTR-10")
                    {
                         chksopt = dr[ft]["isoptqtr"].ToString();
                    }
                    else
                    {
                         chksopt = "0";
                    }

                    Gstr1Quarter = dr[ft]["Qtr"].ToString();

                    // Same rules as the single-table method: before 2020 the flag hides arbr
                    // months, in 2020 Qtr4Opt governs January and February, and later Qtr1Opt to
                    // Qtr4Opt each hide the first two months of their quarter.
                    if (AssYear < 2020)
                    {
                        if (chksopt == "1" && ds.Tables[dsctr].TableName.ToUpper().Contains("GSTR-1"))
                        {
                            if (arbr.Contains(Gstr1Quarter.ToString()))
                            {
                                bchk = false;
                            }
                        }
                    }
                    else
                    {
                        if (ds.Tables[dsctr].TableName.ToUpper() == "GSTR-1" || ds.Tables[dsctr].TableName.ToUpper() == "GSTR-3B")
                        {
                            if (AssYear == 2020)
                            {
                                if (Gstr1Quarter == "17" || Gstr1Quarter == "18")
                                {
                                    if (dr[ft]["Qtr4Opt"].ToString()=="Q")
                                    {
                                        bchk=false;
                                    }
                                }
                                else if (chksopt == "1" && extrapara.ToUpper().Contains("GSTR-1"))
                                {
                                    if (arbr.Contains(Gstr1Quarter.ToString()))
                                    {
                                        bchk = false;
                                    }
                                }
                            }
                            else
                            {
                                if (dr[ft]["Qtr4Opt"].ToString() == "Q")
                                {
                                    if (Gstr1Quarter == "17" || Gstr1Quarter == "18")
                                    {
                                        bchk = false;
                                    }
                                }
                                if (dr[ft]["Qtr1Opt"].ToString() == "Q")
                                {
                                    if (Gstr1Quarter == "8" || Gstr1Quarter == "9")
                                    {
                                        bchk = false;
                                    }
                                }
                                if (dr[ft]["Qtr2Opt"].ToString() == "Q")
                                {
                                    if (Gstr1Quarter == "11" || Gstr1Quarter == "12")
                                    {
                                        bchk = false;
                                    }
                                }
                                if (dr[ft]["Qtr3Opt"].ToString() == "Q")
                                {
                                    if (Gstr1Quarter == "14" || Gstr1Quarter == "15")
                                    {
                                        bchk = false;
                                    }
                                }
                            }
                        }
                    }


                    if (bchk)
                    {
                        contactp = dr[ft]["cntmob"].ToString();
                        if (contactp.Split('~').Length > 2)
                        {
                            contactp = contactp.Split('~')[2].ToString();
                        }
                        else
                        {
                            contactp = "";
                        }


                        itaB2 = itaB2 + 1;

                        periodnew = getPeriodFromQtr(dr[ft]["Qtr"].ToString());
                        if (dr[ft]["formtype"].ToString() == "8" || dr[ft]["formtype"].ToString() == "9" || dr[ft]["formtype"].ToString() == "10" || dr[ft]["formtype"].ToString() == "11")
                        {
                            periodnew = "Annual";
                        }
                        // GSTR-10 rows stop after the contact column, so the period label computed
                        // above is not printed for them.
                        if (ds.Tables[dsctr].TableName.ToUpper() == "GSTR-10")
                        {
                            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", itaB2.ToString(), "\\L", dr[ft]["codeno"].ToString(), "\\L", dr[ft]["name"].ToString(), "\\L", dr[ft]["LegalName"].ToString(), "\\L", dr[ft]["Statu"].ToString(), "\\L", dr[ft]["GSTIN"].ToString(), "\\L", dr[ft]["cphone"].ToString(), "\\L", contactp);
                        }
                        else
                        {
                            // Due dates are read and reformatted only for tables other than
                            // GSTR-10, so GSTR-10 tables need no duedate column.
                            duedate = dr[ft]["duedate"].ToString();
                            if (duedate.Trim() != "")
                            {
                                duedate = Convert.ToDateTime(duedate).ToString("dd/MM/yyyy");
                            }
                            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", itaB2.ToString(), "\\L", dr[ft]["codeno"].ToString(), "\\L", dr[ft]["name"].ToString(), "\\L", dr[ft]["LegalName"].ToString(), "\\L", dr[ft]["Statu"].ToString(), "\\L", dr[ft]["GSTIN"].ToString(), "\\L", dr[ft]["cphone"].ToString(), "\\L", contactp
              , "\\L", periodnew, "\\L", duedate);
                        }
                        rtfDocument.MoveNextRow();
                    }
                }
            }
            // Closes the last table opened in the loop before the document is finished.
            rtfDocument.EndTable();
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        /// <summary>
        /// Prints every table of ds with members grouped under bold group rows built from gpname,
        /// numbering groups "1.", "2." and members "1.1.", "1.2." and so on. Rows pass the same
        /// quarter filter as the other methods, applied twice, and only printed rows open or extend
        /// a group. GSTR-10 tables get eight columns and others ten; the taxP lookup is not used.
        /// </summary>
        public string print_ReptunPendingGroupWiseALL(string filepath, DataSet ds, int AssYear, string extrapara)
        {
            bool bval = false;


            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);

            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 1;

            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);




            string fy = AssYear.ToString()+ "-"+Convert.ToString(AssYear + 1);
            string strheading = "Return Pending Group Wise For GST For F.Y. " + fy;
            if(extrapara.Trim()!="")
            {
                strheading=strheading+" " +extrapara;
            }

            if(form3Bfiled)
            {
                strheading= strheading+ " (GSTR3B has been Filed) ";
            }
            if (formgstr1filed)
            {
                strheading = strheading + " (GSTR1 has been Filed) ";
            }
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");
            rtfDocument.FontBold(ref bval);


             FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // These holders are shared by group rows and member rows, so each branch below assigns
            // every value it prints.
            int itaB2 = 1;
            string serialNo = "";
            // "Nothing" is the starting sentinel, so the first printed row of each table opens a
            // group unless its gpname is literally "Nothing", and an empty gpname still opens one.
            string strGroupFromTable="Nothing";
            string codeno = "";
            string name = "";
            string LegalName = "";
            string Statu = "";
            string GSTIN = "";
            string postalc = "";
            string cphone = "";
            string gpName = "";
            string periodnew = "";
            string contactp = "";
            string duedate = "";
            string chksopt = "";

            // iprintCounter numbers the groups, while itaB2 numbers members within the current
            // group.
            int iprintCounter = 0;

            for (int dsctr = 0; dsctr < ds.Tables.Count; dsctr++ )
            {
                // Holders, the group sentinel and both counters are reset for each table, so group
                // numbering restarts at 1 in every table.
                itaB2 = 1;
                codeno = "";
                name = "";
                LegalName = "";
                Statu = "";
                GSTIN = "";
                postalc = "";
                cphone = "";
                gpName = "";
                periodnew = "";
                contactp = "";
                duedate = "";
                chksopt = "";
                strGroupFromTable = "Nothing";
                iprintCounter = 0;
                if (dsctr > 0)
                {
                    rtfDocument.EndTable();
                    rtfDocument.NewParaGraph();
                    rtfDocument.NewParaGraph();
                }
                // Sorting by gpname then name keeps each group's members together. nsort 1 or 3
                // sorts by name only, so one group's members can fall into several runs, and each
                // run opens a new numbered group row.
                string sortcol = "gpname,name";
                if (nsort == 1 || nsort == 3)
                {
                    sortcol = "name";
                }
                DataRow[] dr;
                dr = ds.Tables[dsctr].Select("", sortcol);
                if (ds.Tables[dsctr].TableName.ToUpper() == "GSTR-10")
                {
                    strheading = "Return Pending Group Wise For GST ";
                }
                else
                {
                    strheading = "Return Pending Group Wise For GST For F.Y. " + fy;
                }

                // The heading here carries only the table name, without the filed-return notes the
                // other methods add.
                extrapara = " (" + ds.Tables[dsctr].TableName + ")";
                strheading = strheading + " " + extrapara;
                
                printHeaderPendingAll(rtfDocument, true, strheading, ds.Tables[dsctr].TableName);
                rtfDocument.FontBold(ref bval);


                if (ds.Tables[dsctr].TableName.ToUpper() == "GSTR-10")
                {
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 900, 3500, 3500, 1000, 3000, 1500, 1800));
                }
                else
                {
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 900, 2900, 2500, 1000, 2000, 1500, 1500, 1500, 1500));
                }

                
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                bool bchk = true;

				string[] arbr = new string[] { "8", "9", "11", "12", "14", "15", "17", "18" };

                string gr1Qtr = "";
                for (int ft = 0; ft < dr.Length; ft++)
                {
                    bchk = true;
                    // Unlike the other methods, isoptqtr is read for every table including
                    // GSTR-10, so each table must have that column.
                    chksopt = dr[ft]["isoptqtr"].ToString();
                    gr1Qtr = dr[ft]["Qtr"].ToString();
                    // First pass: the same table-name rules as the other two methods.
                    if (AssYear < 2020)
                    {
                        if (chksopt == "1" && ds.Tables[dsctr].TableName.ToUpper().Contains("GSTR-1"))
                        {
                            if (arbr.Contains(gr1Qtr.ToString()))
                            {
                                bchk = false;
                            }
                        }
                    }
                    else
                    {
                        if (ds.Tables[dsctr].TableName.ToUpper() == "GSTR-1" || ds.Tables[dsctr].TableName.ToUpper() == "GSTR-3B")
                        {
                            if (AssYear == 2020)
                            {
                                if (gr1Qtr == "17" || gr1Qtr == "18")
                                {
                                    if (dr[ft]["Qtr4Opt"].ToString()=="Q")
                                    {
                                        bchk=false;
                                    }
                                }
                                else if (chksopt == "1" && extrapara.ToUpper().Contains("GSTR-1"))
                                {
                                    if (arbr.Contains(gr1Qtr.ToString()))
                                    {
                                        bchk = false;
                                    }
                                }
                            }
                            else
                            {


                                if (dr[ft]["Qtr4Opt"].ToString() == "Q")
                                {
                                    if (gr1Qtr == "17" || gr1Qtr == "18")
                                    {
                                        bchk = false;
                                    }
                                }
                                if (dr[ft]["Qtr1Opt"].ToString() == "Q")
                                {
                                    if (gr1Qtr == "8" || gr1Qtr == "9")
                                    {
                                        bchk = false;
                                    }
                                }
                                if (dr[ft]["Qtr2Opt"].ToString() == "Q")
                                {
                                    if (gr1Qtr == "11" || gr1Qtr == "12")
                                    {
                                        bchk = false;
                                    }
                                }
                                if (dr[ft]["Qtr3Opt"].ToString() == "Q")
                                {
                                    if (gr1Qtr == "14" || gr1Qtr == "15")
                                    {
                                        bchk = false;
                                    }
                                }
                            }
                        }
                    }

                    // Second pass repeats the rules keyed on extrapara, which holds " (table
                    // name)". It can only clear bchk, so a row hidden by either pass stays hidden;
                    // its GSTR-1 and GSTR-3B test uses Contains instead of equality.
                    if (AssYear < 2020)
                    {
                        if (chksopt == "1" && extrapara.ToUpper().Contains("GSTR-1"))
                        {
                            if (arbr.Contains(gr1Qtr.ToString()))
                            {
                                bchk = false;
                            }
                        }
                    }
                    else if (!extrapara.ToUpper().Contains("GSTR-10"))
                    {
                        if (extrapara.ToUpper().Contains("GSTR-1") || extrapara.ToUpper().Contains("GSTR-3B"))
                        {
                            if (AssYear == 2020)
                            {
                                if (gr1Qtr == "17" || gr1Qtr == "18")
                                {
                                    if (dr[ft]["Qtr4Opt"].ToString() == "Q")
                                    {
                                        bchk = false;
                                    }
                                }
                                else if (chksopt == "1" && extrapara.ToUpper().Contains("GSTR-1"))
                                {
                                    if (arbr.Contains(gr1Qtr.ToString()))
                                    {
                                        bchk = false;
                                    }
                                }
                            }
                            else
                            {
                                if (dr[ft]["Qtr4Opt"].ToString() == "Q")
                                {
                                    if (gr1Qtr == "17" || gr1Qtr == "18")
                                    {
                                        bchk = false;
                                    }
                                }
                                if (dr[ft]["Qtr1Opt"].ToString() == "Q")
                                {
                                    if (gr1Qtr == "8" || gr1Qtr == "9")
                                    {
                                        bchk = false;
                                    }
                                }
                                if (dr[ft]["Qtr2Opt"].ToString() == "Q")
                                {
                                    if (gr1Qtr == "11" || gr1Qtr == "12")
                                    {
                                        bchk = false;
                                    }
                                }
                                if (dr[ft]["Qtr3Opt"].ToString() == "Q")
                                {
                                    if (gr1Qtr == "14" || gr1Qtr == "15")
                                    {
                                        bchk = false;
                                    }
                                }
                            }
                        }
                    }

                    
                    if (bchk)
                    {

                        // A row whose gpname matches the current group takes the next member
                        // number, for example "1.2." after "1.1.".
                        if (strGroupFromTable == dr[ft]["gpname"].ToString())
                        {
                            serialNo = iprintCounter.ToString() + "." + itaB2.ToString() + ".";
                            itaB2 = itaB2 + 1;
                        }
                        else
                        {
                            // A new gpname starts a new group: the group counter rises and a bold
                            // row numbered like "2." is printed before the member itself.
                            iprintCounter = iprintCounter + 1;
                            serialNo = iprintCounter.ToString() + ".";
                            // An empty gpname yields a group row with blank name cells, and
                            // consecutive rows without a group share that one group row.
                            if (dr[ft]["gpname"].ToString() == "")
                            {
                                gpName = "";
                                contactp = "";
                                periodnew = "";
                                duedate = "";
                                chksopt = "";
                                postalc = "";
                                cphone = "";
                                GSTIN = "";
                                Statu = "";
                                LegalName = "";
                            }
                            else
                            {
                                // A non-empty gpname is split on '~', with the first part in the
                                // legal-name column and the second in the group-name column. It
                                // therefore needs at least one '~', or the [1] index throws.
                                LegalName = dr[ft]["gpname"].ToString().Split('~')[0];
                                gpName = dr[ft]["gpname"].ToString().Split('~')[1];
                                contactp = "";
                                periodnew = "";
                                duedate = "";
                                chksopt = "";
                                postalc = "";
                                cphone = "";
                                GSTIN = "";
                                Statu = "";
                            }
                            
                            // The group row keeps the table's column count, eight cells for
                            // GSTR-10 and ten otherwise, with \B before its first three values and
                            // all detail cells blank.
                            if (ds.Tables[dsctr].TableName.ToUpper() == "GSTR-10")
                            {
                                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", serialNo, "\\B", "\\L", LegalName, "\\B", "\\L", gpName, "\\L", Statu, "\\L", GSTIN, "\\L", cphone, "\\L", contactp, "\\L", periodnew);
                            }
                            else
                            {
                                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", serialNo, "\\B", "\\L", LegalName, "\\B", "\\L", gpName, "\\L", Statu, "\\L", GSTIN, "\\L", cphone, "\\L", contactp
                            , "\\L", periodnew, "\\L", duedate, "\\L", chksopt);
                            }
                                // Advances past the group row so the member that opened the group
                                // prints on its own row.
                                rtfDocument.MoveNextRow();
                            
                            // The member that opened the group takes number 1 within it, and itaB2
                            // moves to 2 for the next member; in the third group that first member
                            // is "3.1.".
                            itaB2 = 1;
                            strGroupFromTable = dr[ft]["gpname"].ToString();
                            serialNo = iprintCounter.ToString() + "." + itaB2.ToString() + ".";
                            itaB2 = itaB2 + 1;
                        }

                        // Member cells are read fresh from the row, overwriting the values left by
                        // the group row.
                        codeno = dr[ft]["codeno"].ToString();
                        name = dr[ft]["name"].ToString();
                        LegalName = dr[ft]["LegalName"].ToString();
                        Statu = dr[ft]["Statu"].ToString();
                        GSTIN = dr[ft]["GSTIN"].ToString();
                        cphone = dr[ft]["cphone"].ToString();
                        contactp = dr[ft]["cntmob"].ToString();
                        if(contactp.Split('~').Length>2)
                        {
                            contactp=contactp.Split('~')[2].ToString();
                        }
                        else
                        {
                            contactp = "";
                        }
                        if (ds.Tables[dsctr].TableName.ToUpper() == "GSTR-10")
                        {
                            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", serialNo, "\\L", codeno, "\\L", name, "\\L", LegalName, "\\L", Statu, "\\L", GSTIN, "\\L", cphone, "\\L", contactp);
                        }
                        else
                        {
                            
                            // chksopt and postalc are reused here to hold the period label and the
                            // formatted due date, not an option flag or postal code.
                            chksopt = getPeriodFromQtr(dr[ft]["Qtr"].ToString());
                            if (dr[ft]["formtype"].ToString() == "8" || dr[ft]["formtype"].ToString() == "9" || dr[ft]["formtype"].ToString() == "10" || dr[ft]["formtype"].ToString() == "11")
                            {
                                chksopt = "Annual";
                            }
                            postalc = dr[ft]["duedate"].ToString();
                            if (postalc.Trim() != "")
                            {
                                postalc = Convert.ToDateTime(postalc).ToString("dd/MM/yyyy");
                            }
                            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", serialNo, "\\L", codeno, "\\L", name, "\\L", LegalName, "\\L", Statu, "\\L", GSTIN, "\\L", cphone, "\\L", contactp
                          , "\\L", chksopt, "\\L", postalc);
                        }
                        // One row advance per member row; group rows were advanced separately
                        // above.
                        rtfDocument.MoveNextRow();

                    }
                }
            }
            rtfDocument.EndTable();
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }

        /// <summary>
        /// Maps a period code to a label: 8 to 16 are April to December, 17 to 19 are January to
        /// March, and 1 to 4 are the quarters April-June through January-March. The string is
        /// compared exactly, so "08", " 8" or any other value returns "Annual". The checks are
        /// separate ifs, but at most one can match a given string.
        /// </summary>
        private string getPeriodFromQtr(string qtr)
        {
            string strout = "Annual";
            if (qtr == "17")
            {
                strout = "January";
            }
            if (qtr == "18")
            {
                strout = "February";
            }
            if (qtr == "19")
            {
                strout = "March";
            }

            if (qtr == "8")
            {
                strout = "April";
            }
            if (qtr == "9")
            {
                strout = "May";
            }
            if (qtr == "10")
            {
                strout = "June";
            }

            if (qtr == "11")
            {
                strout = "July";
            }
            if (qtr == "12")
            {
                strout = "August";
            }
            if (qtr == "13")
            {
                strout = "September";
            }

            if (qtr == "14")
            {
                strout = "October";
            }
            if (qtr == "15")
            {
                strout = "November";
            }
            if (qtr == "16")
            {
                strout = "December";
            }

            if (qtr == "1")
            {
                strout = "April-June";
            }
            if (qtr == "2")
            {
                strout = "July-September";
            }
            if (qtr == "3")
            {
                strout = "October-December";
            }
            if (qtr == "4")
            {
                strout = "January-March";
            }
            return strout;
        }
    }
}
