/*
 * Writes GST return reports as RTF files from DataSets: two pending-return lists grouped by
 * gpname, a grouped status list, a flat status list, and a status list with one table per
 * DataTable. Every method follows the same order: it deletes any file at filepath, creates a new
 * RtfDocument in the shared rtfDocument field, sets margins and orientation, and builds a title
 * from AssYear and extrapara. It then prints headers, defines column widths, adds a table, writes
 * rows from the DataRows, ends the table and returns what comanFunc.CloseRTFweb returns. Margins,
 * font settings, Colwidth and the table settings passed by ref are fields of the partial class, so
 * each must be set before the call that receives it. The pending reports also read the fields
 * Gstr1Quarter, form3Bfiled and formgstr1filed, and the status lists read nsort.
 */
using System;
using RTFDoc;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.IO;

namespace GstReporting
{
    public partial class GstPrinter
    {
        /// <summary>
        ///  ReptunPendingGroupWise 
        /// </summary>
        public string print_ReptunPendingGroupWise(string filepath, DataSet ds, int AssYear, string extrapara)
        {
            // strcheck stays false and is passed by ref to FontBold once both headers are written,
            // before the table body.
            bool strcheck = false;
            // Any existing file at filepath is removed first, so the new document starts empty at
            // that path.
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }
            // rtfDocument is a class field, so this replaces whatever document an earlier call
            // left there; every formatting call below writes into this instance.
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);
            // Margins and orientation are fields passed by ref into PageSettings, so they must be
            // assigned before that call; the pending reports use orientation 1 and the status
            // reports use 0.
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 1;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            // The financial-year label spans AssYear and the following year, e.g. AssYear 2023
            // gives "2023-2024".
            string f_year = (AssYear.ToString() + "-" + Convert.ToString(AssYear + 1));

            string strtitle = "Return Pending Group Wise For GST For F.Y. " + f_year;
            // A blank or whitespace-only extrapara adds nothing to the title; otherwise it follows
            // the year after one space. The row filter below also searches it for "GSTR-1" and
            // "GSTR-3B".
            if (extrapara.Trim() != "")
                strtitle = strtitle + " " + extrapara;
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");
            // The filed flags are appended after extrapara, so with both set the title ends
            // "(GSTR3B has been Filed)  (GSTR1 has been Filed) ".
            if (form3Bfiled)
                strtitle += " (GSTR3B has been Filed) ";
            if (formgstr1filed)
                strtitle += " (GSTR1 has been Filed) ";
            // printHeader runs twice with the same title, first with true and then with false.
            printHeader(rtfDocument, true, strtitle);


            printHeader(rtfDocument, false, strtitle);
            rtfDocument.FontBold(ref strcheck);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // gname starts as "Nothing", so the first kept row normally differs from it and opens
            // group 1.
            string gname = "Nothing";
            // gcount numbers the groups and intcount numbers the rows within the current group;
            // together they form the num label.
            int intcount = 1;
            int gcount = 0;
            String strspace = "";
            String num, codeno, name, LegalName, Stat, GST, Ph, Mob, duedate;
            num = codeno = name = LegalName = Stat = GST = Ph = Mob = duedate = strspace;
            DataTable dt = ds.Tables[0];
            String sortstr = "codeno";
            sortstr = "gpname,name";
            // Sorting by gpname and then name keeps each group's rows together, which the
            // group-change check in the loop relies on.
            DataRow[] dr = dt.Select("", sortstr);
            // Nine widths, one for each cell PrintInTable11 writes: serial, code, name, legal
            // name, status, GSTIN, phone, mobile and due date.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 900, 2800, 2800, 1000, 2000, 1500, 3000, 1400));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            bool ischeck = true;
            String optQtr = "";
            // optQQ lists the Gstr1Quarter codes that can exclude isoptqtr rows under the rules
            // below; Gstr1Quarter is compared by its string form.
            String[] optQQ = { "8", "9", "11", "12", "14", "15", "17", "18" };
            for (int i = 0; i < dr.Length; i++)
            {
                // ischeck is reset for each row. Any rule below that clears it skips the row,
                // which is then neither printed nor counted in the numbering.
                ischeck = true;
                optQtr = dr[i]["isoptqtr"].ToString();
                // Before 2020 a row can be dropped only when isoptqtr is "1", extrapara contains
                // GSTR-1 (case-insensitive) and Gstr1Quarter is one of optQQ.
                if (AssYear < 2020)
                {
                    if (optQtr == "1")
                    {
                        if (extrapara.ToUpper().Contains("GSTR-1") && Array.IndexOf(optQQ, Gstr1Quarter.ToString()) >= 0)
                            ischeck = false;
                    }
                }
                else
                {
                    // From 2020 on, rows are filtered only when extrapara mentions GSTR-1 or
                    // GSTR-3B; otherwise every row is kept.
                    if (extrapara.ToUpper().Contains("GSTR-1") || extrapara.ToUpper().Contains("GSTR-3B"))
                    {
                        if (AssYear == 2020)
                        {
                            // In 2020 the codes "17" and "18" check only Qtr4Opt. Any other code
                            // falls back to the pre-2020 isoptqtr rule, which still requires
                            // GSTR-1 in extrapara.
                            if (Gstr1Quarter == "17" || Gstr1Quarter == "18")
                            {
                                if (dr[i]["Qtr4Opt"].ToString() == "Q")
                                    ischeck = false;
                            }
                            else if (optQtr == "1")
                            {
                                if (extrapara.ToUpper().Contains("GSTR-1") && Array.IndexOf(optQQ, Gstr1Quarter.ToString()) >= 0)
                                    ischeck = false;
                            }

                        }
                        else
                        {
                            // After 2020 each quarter column is paired with two codes: Qtr1Opt
                            // with "8"/"9", Qtr2Opt with "11"/"12", Qtr3Opt with "14"/"15" and
                            // Qtr4Opt with "17"/"18". A "Q" in the paired column drops the row.
                            // For example, Gstr1Quarter "11" with Qtr2Opt "Q" skips the row
                            // whatever the other columns hold.
                            if (dr[i]["Qtr4Opt"].ToString() == "Q")
                            {
                                if (Gstr1Quarter == "17" || Gstr1Quarter == "18")
                                    ischeck = false;
                            }
                            if (dr[i]["Qtr1Opt"].ToString() == "Q")
                            {
                                if (Gstr1Quarter == "8" || Gstr1Quarter == "9")
                                    ischeck = false;

                            }
                            if (dr[i]["Qtr2Opt"].ToString() == "Q")
                            {
                                if (Gstr1Quarter == "11" || Gstr1Quarter == "12")
                                    ischeck = false;
                            }
                            if (dr[i]["Qtr3Opt"].ToString() == "Q")
                            {
                                if (Gstr1Quarter == "14" || Gstr1Quarter == "15")
                                    ischeck = false;
                            }
                        }
                    }
                }
                if (ischeck)
                {
                    // A row in the same group gets the next sub-number, so the third member of
                    // group 2 is labelled "2.3.".
                    if (gname == dr[i]["gpname"].ToString())
                    {
                        num = gcount.ToString() + "." + intcount.ToString() + ".";
                        intcount = intcount + 1;
                    }
                    else
                    {
                        // A new group first gets a bold header row numbered "gcount.". intcount
                        // then restarts, so the group's first member is "gcount.1." and the next
                        // is "gcount.2.".
                        gcount = gcount + 1;
                        num = gcount.ToString() + ".";
                        // An empty gpname still opens a group, printed as a header row with blank
                        // cells.
                        if (dr[i]["gpname"].ToString() == "")
                        {
                            codeno = name = LegalName = Stat = GST = Ph = Mob = duedate = strspace;

                        }
                        else
                        {

                            // A non-empty gpname must contain a '~', because index 1 is read. The
                            // part before the first '~' fills the code cell and the part after it
                            // fills the name cell.
                            codeno = dr[i]["gpname"].ToString().Split('~')[0];
                            name = dr[i]["gpname"].ToString().Split('~')[1];
                            LegalName = Stat = GST = Ph = Mob = duedate = strspace;

                        }
                        // The "\\B" markers come before the first three cells of the header row
                        // only; the member row below passes none.
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", num, "\\B", "\\L", codeno, "\\B", "\\L", name, "\\L", LegalName, "\\L", Stat, "\\L", GST, "\\L", Ph, "\\L", Mob, "\\L", duedate);
                        rtfDocument.MoveNextRow();
                        intcount = 1;
                        gname = dr[i]["gpname"].ToString();
                        num = gcount.ToString() + "." + intcount.ToString() + ".";
                        intcount = intcount + 1;
                    }
                    codeno = dr[i]["codeno"].ToString();
                    name = dr[i]["name"].ToString();
                    LegalName = dr[i]["LegalName"].ToString();
                    Stat = dr[i]["Statu"].ToString();
                    GST = (dr[i]["GSTIN"].ToString());
                    Ph = dr[i]["cphone"].ToString();
                    Mob = dr[i]["cntmob"].ToString();
                    // cntmob is split on '~' and only its third part is shown, so "a~b~c" gives
                    // "c"; a value with fewer than three parts leaves the mobile cell empty.
                    if (Mob.Split('~').Length > 2)
                        Mob = Mob.Split('~')[2].ToString();
                    else
                        Mob = "";
                    duedate = dr[i]["duedate"].ToString();
                    // A non-blank duedate is parsed by Convert.ToDateTime under the current
                    // culture and rewritten as dd/MM/yyyy; a value it cannot parse throws.
                    if (duedate.Trim() != "")
                        duedate = Convert.ToDateTime(duedate).ToString("dd/MM/yyyy");

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", num, "\\L", codeno, "\\L", name, "\\L", LegalName, "\\L", Stat, "\\L", GST, "\\L", Ph, "\\L", Mob, "\\L", duedate);
                    rtfDocument.MoveNextRow();
                }
            }
            rtfDocument.EndTable();
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }

        
        /// <summary>
        /// Produces the same pending report, with the same row filter and group numbering, plus a
        /// tenth column looked up in ds.Tables[1]. The local variables hold the column one step
        /// after their name, e.g. name holds codeno and dno holds the formatted due date, so that
        /// the values land in the right cells.
        /// </summary>
        public string print_ReptunPendingGroupWise3B_ONLY(string filepath, DataSet ds, int AssYear, string extrapara)
        {
            bool strcheck = false;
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
            
            string f_year = (AssYear.ToString() + "-" + Convert.ToString(AssYear + 1));

            string strtitle = "Return Pending Group Wise For GST For F.Y. " + f_year;
            if (extrapara.Trim() != "")
                strtitle = strtitle + " " + extrapara;
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");
            if (form3Bfiled)
                strtitle += " (GSTR3B has been Filed) ";
            if (formgstr1filed)
                strtitle += " (GSTR1 has been Filed) ";
            printHeader(rtfDocument, true, strtitle);


            printHeader(rtfDocument, false, strtitle);
            rtfDocument.FontBold(ref strcheck);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            string gname = "Nothing";
            int intcount = 1;
            int gcount = 0;
            String strspace = "";
            String num, dno, name, LegalName, Stat, GST, Ph, Mob, duedate, ackNo;
            num = dno = name = LegalName = Stat = GST = Ph = Mob = duedate = ackNo = strspace;
            DataTable dt = ds.Tables[0];
            String sortstr = "codeno";
            sortstr = "gpname,name";
            DataRow[] dr = dt.Select("", sortstr);

            // The second table's DefaultView is re-filtered for each printed row, so ds must
            // contain at least two tables.
            DataView dv = ds.Tables[1].DefaultView;
            // Ten widths: the nine of the plain pending report with the mobile column narrowed,
            // plus one for the value taken from the second table.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 900, 2800, 2800, 1000, 2000, 1500, 1500, 1400, 1500));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            bool ischeck = true;
            String optQtr = "";
            String[] optQQ = { "8", "9", "11", "12", "14", "15", "17", "18" };
            for (int i = 0; i < dr.Length; i++)
            {
                ischeck = true;
                optQtr = dr[i]["isoptqtr"].ToString();
                if (AssYear < 2020)
                {
                    if (optQtr == "1")
                    {
                        if (extrapara.ToUpper().Contains("GSTR-1") && Array.IndexOf(optQQ, Gstr1Quarter.ToString()) >= 0)
                            ischeck = false;
                    }
                }
                else if (extrapara.ToUpper().Contains("GSTR-1") || extrapara.ToUpper().Contains("GSTR-3B"))
                {
                    if (AssYear == 2020)
                    {
                        if (Gstr1Quarter == "17" || Gstr1Quarter == "18")
                        {
                            if (dr[i]["Qtr4Opt"].ToString() == "Q")
                                ischeck = false;
                        }
                        else if (optQtr == "1")
                        {
                            if (extrapara.ToUpper().Contains("GSTR-1") && Array.IndexOf(optQQ, Gstr1Quarter.ToString()) >= 0)
                                ischeck = false;
                        }

                    }
                    else
                    {
                        if (dr[i]["Qtr4Opt"].ToString() == "Q")
                        {
                            if (Gstr1Quarter == "17" || Gstr1Quarter == "18")
                                ischeck = false;
                        }
                        if (dr[i]["Qtr1Opt"].ToString() == "Q")
                        {
                            if (Gstr1Quarter == "8" || Gstr1Quarter == "9")
                                ischeck = false;
                        }
                        if (dr[i]["Qtr2Opt"].ToString() == "Q")
                        {
                            if (Gstr1Quarter == "11" || Gstr1Quarter == "12")
                                ischeck = false;
                        }
                        if (dr[i]["Qtr3Opt"].ToString() == "Q")
                        {
                            if (Gstr1Quarter == "14" || Gstr1Quarter == "15")
                                ischeck = false;
                        }
                    }
                }
                if (ischeck)
                {
                    if (gname == dr[i]["gpname"].ToString())
                    {
                        num = gcount.ToString() + "." + intcount.ToString() + ".";
                        intcount = intcount + 1;
                    }
                    else
                    {
                        gcount = gcount + 1;
                        num = gcount.ToString() + ".";
                        if (dr[i]["gpname"].ToString() == "")
                        {
                            LegalName = strspace;
                            ackNo = dno = duedate = GST = Ph = Mob = Stat = strspace;

                        }
                        else
                        {

                            // For the header row, the code part goes into LegalName and the name
                            // part into Stat, so they appear in cells two and three, the same
                            // cells the member rows use for code and name.
                            LegalName = dr[i]["gpname"].ToString().Split('~')[0];
                            Stat = dr[i]["gpname"].ToString().Split('~')[1];
                            ackNo = dno = duedate = GST = Ph = Mob = strspace;

                        }
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", num, "\\B", "\\L", LegalName, "\\B", "\\L", Stat, "\\L", GST, "\\L", Ph, "\\L", Mob, "\\L", duedate, "\\L", dno, "\\L", ackNo, "");
                        rtfDocument.MoveNextRow();
                        intcount = 1;
                        gname = dr[i]["gpname"].ToString();
                        num = gcount.ToString() + "." + intcount.ToString() + ".";
                        intcount = intcount + 1;
                    }
                    // From here, name holds the code, LegalName the name, Stat the legal name, GST
                    // the status, Ph the GSTIN and Mob the phone, matching the ten-column layout.
                    name = dr[i]["codeno"].ToString();
                    LegalName = dr[i]["name"].ToString();
                    Stat = dr[i]["LegalName"].ToString();
                    GST = dr[i]["Statu"].ToString();
                    Ph = dr[i]["GSTIN"].ToString();
                    Mob = dr[i]["cphone"].ToString();
                    // duedate here carries the third '~' part of cntmob for the mobile cell, and
                    // dno below carries the formatted due date.
                    duedate = dr[i]["cntmob"].ToString();
                    if (duedate.Split('~').Length > 2)
                        duedate = duedate.Split('~')[2].ToString();
                    else
                        duedate = "";
                   
                    dno = dr[i]["duedate"].ToString();
                    if (dno.Trim() != "")
                        dno = Convert.ToDateTime(dno).ToString("dd/MM/yyyy");
                    // Resetting ackNo stops the previous member's value from showing when this
                    // codeno has no match.
                    ackNo = strspace;
                    // Single quotes in codeno are doubled so the value fits inside the quoted
                    // RowFilter literal; A'B becomes codeno='A''B'.
                    dv.RowFilter = "codeno='" + dr[i]["codeno"].ToString().Replace("'", "''") + "'";
                    // Only the first matching row's taxP is used; with no match the last cell
                    // stays empty.
                    if (dv.Count > 0)
                    {
                        ackNo = dv[0]["taxP"].ToString();
                        
                    }

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", num, "\\L", name, "\\L", LegalName, "\\L", Stat, "\\L", GST, "\\L", Ph, "\\L", Mob, "\\L", duedate, "\\L", dno, "\\L", ackNo);
                    rtfDocument.MoveNextRow();
                }
            }
            rtfDocument.EndTable();
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }


        /// <summary>
        /// print_ReptunStatusGroupWise
        /// </summary>
        public string print_ReptunStatusGroupWise(string filepath, DataSet ds, int AssYear, string extrapara)
        {
            bool strcheck = false;
            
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
            pageorientation = 0;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            string f_year = (AssYear.ToString() + "-" + Convert.ToString(AssYear + 1));
           
            string strtitle = "Return Status Group Wise For GST For F.Y. " + f_year;
            
            if (extrapara.Trim() != "")
                strtitle = strtitle + " " + extrapara ;
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");
            printHeader(rtfDocument, true, strtitle);
                              
            printHeader(rtfDocument, false, strtitle);
            rtfDocument.FontBold(ref strcheck);
            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            DataTable dt = ds.Tables[0];
            String sortstr = "codeno";
            // Sorting by gpname and then sname keeps each group together. gname again starts as
            // "Nothing", so the first row opens group 1.
            sortstr = "gpname,sname";
            DataRow[] dr = dt.Select("", sortstr);

            int intcount = 0;
            // Five widths: serial, code, sname, GSTIN and status text.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 1100, 3900, 2000, 3000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            string dno = "";
            string codeno, name, LegalName, GST, tax;
            string strspace = "";
            LegalName = codeno = name = GST = strspace;
            tax = strspace;



            int gcount = 1;
            string gname = "Nothing";
            for (int i = 0; i < dr.Length; i++)
            {
                if (gname == dr[i]["gpname"].ToString())
                {
                    // A member row is labelled group.member, e.g. "1.2." for the second member of
                    // the first group.
                    dno = intcount.ToString() + "." + gcount.ToString() + ".";
                    gcount = gcount + 1;
                }
                else
                {
                    intcount = intcount + 1;
                    dno = intcount.ToString() + ".";
                    if (dr[i]["gpname"].ToString() == "")
                    {
                        tax = strspace;

                        LegalName = strspace;
                        GST = name = strspace;

                    }
                    else
                    {
                        // The header row splits gpname on '~' into cells two and three, so a
                        // non-empty gpname again needs a '~'.
                        LegalName = dr[i]["gpname"].ToString().Split('~')[0];
                        GST = dr[i]["gpname"].ToString().Split('~')[1];
                        tax = name = strspace;

                    }
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", dno, "\\B", "\\L", LegalName, "\\B", "\\L", GST, "\\L", name, "\\L", tax);
                    rtfDocument.MoveNextRow();
                    gcount = 1;
                    gname = dr[i]["gpname"].ToString();
                    dno = intcount.ToString() + "." + gcount.ToString() + ".";
                    gcount = gcount + 1;
                }

                codeno = dr[i]["codeno"].ToString();
                name = dr[i]["sname"].ToString();
                GST = dr[i]["GSTIN"].ToString();
                // ACTION "2" maps to "Submitted but not filed", "3" to "Filed", and any other
                // value, including empty, to "Not Submitted".
                tax = "Not Submitted";
                if (dr[i]["ACTION"].ToString().ToUpper() == "2")
                    tax = "Submitted but not filed";
                if (dr[i]["ACTION"].ToString().ToUpper() == "3")
                    tax = "Filed";

                // Member rows show code, sname, GSTIN and status; LegalName is used only in the
                // header row.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\C", dno, "\\L",  codeno, "\\L" , name , "\\L", GST, "\\L", tax);
                rtfDocument.MoveNextRow();
            }


           
            rtfDocument.EndTable();

            return comanFunc.CloseRTFweb(ref rtfDocument);
        }

       

        /// <summary>
        /// Flat status list: one numbered row per DataRow, with no grouping and no filtering.
        /// </summary>
        public string print_ReptunStatus(string filepath, DataSet ds, int AssYear, string extrapara)
        {
            bool strcheck = false;
            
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
            pageorientation = 0;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            string f_year = (AssYear.ToString() + "-" + Convert.ToString(AssYear + 1));
           
            string strtitle = "Return Status For GST For F.Y. " + f_year;
            
            if (extrapara.Trim() != "")
                strtitle = strtitle + " " + extrapara ;
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");
            printHeader(rtfDocument, true, strtitle);
                              
            printHeader(rtfDocument, false, strtitle);
            rtfDocument.FontBold(ref strcheck);
            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            DataTable dt = ds.Tables[0];
            String sortstr = "codeno"; 
            // nsort 1 or 3 sorts by sname; any other value keeps codeno order.
            if (nsort == 1 || nsort == 3)
                sortstr = "sname";
            DataRow[] dr = dt.Select("", sortstr);

            // Six widths: serial, code, sname, legal name, GSTIN and status.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 1100, 2400, 2400, 2000, 2100));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);


            string tax = "";

            int gsrno = 0;
            for (int i = 0; i < dr.Length;i++)
            {
                // Uses the same ACTION mapping as the grouped status list, so anything other than
                // "2" or "3" prints "Not Submitted".
                tax = "Not Submitted";
                if (dr[i]["ACTION"].ToString().ToUpper() == "2")
                        tax = "Submitted but not filed";
                if (dr[i]["ACTION"].ToString().ToUpper() == "3")
                    tax = "Filed";

                // gsrno is a running serial starting at 1, so the third row shows "3".
                gsrno = gsrno + 1;
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", gsrno.ToString(), "\\L", dr[i]["codeno"].ToString(), "\\L", dr[i]["sname"].ToString(), "\\L", dr[i]["LegalName"].ToString(), "\\L", dr[i]["GSTIN"].ToString(), "\\L", tax);
                    rtfDocument.MoveNextRow();

            }


           
            rtfDocument.EndTable();

            return comanFunc.CloseRTFweb(ref rtfDocument);
        }



        /// <summary>
        /// Writes one titled section per DataTable in ds, in table order. A DataSet with no tables
        /// produces no title and no table.
        /// </summary>
        public string print_ReptunStatusAll(string filepath, DataSet ds, int AssYear, string extrapara)
        {
            bool strcheck = false;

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
            pageorientation = 0;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            string f_year = (AssYear.ToString() + "-" + Convert.ToString(AssYear + 1));

            // This title is rebuilt inside the loop for each table, so the caller's extrapara
            // never appears in the output.
            string strtitle = "Return Status For GST For F.Y. " + f_year;

            if (extrapara.Trim() != "")
                strtitle = strtitle + " " + extrapara;
            for (int iii = 0; iii < ds.Tables.Count; iii++)
            {
                // From the second table on, two new paragraphs separate the previous section from
                // the next title.
                if (iii > 0)
                {
                    rtfDocument.EndTable();
                    rtfDocument.NewParaGraph();
                    rtfDocument.NewParaGraph();

                }
                FontSizeRTF = "11";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                FontName = "Verdana";
                rtfDocument.FontName(ref FontName);

                rtfDocument.Alignment("C");
                strtitle = "Return Status For GST For F.Y. " + f_year;

                // extrapara is replaced by the table's TableName in parentheses. A table named X
                // gives "Return Status For GST For F.Y. 2023-2024  (X)", with two spaces because
                // extrapara already starts with one.
                extrapara = " (" + ds.Tables[iii].TableName + ")";
                strtitle = strtitle + " " + extrapara;
                   // Each section prints its title once, through printHeaderStatusAll, instead of
                   // the printHeader pair used by the other reports.
                   printHeaderStatusAll(rtfDocument, strtitle);
                rtfDocument.FontBold(ref strcheck);
                FontSizeRTF = "10";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                // The sort is chosen again for each table from nsort, using the same rule as
                // print_ReptunStatus.
                String sortstr = "codeno";
                if (nsort == 1 || nsort == 3)
                    sortstr = "sname";
                DataRow[] dr2 = ds.Tables[iii].Select("", sortstr);

                // Seven widths: the six of the flat list with narrower name columns, plus a period
                // column.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 1100, 1800,  1500, 2000, 2100, 1500));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

                string tax = "";
                string period1 = "";

                // gsrno restarts for each table, so every section is numbered from 1.
                int gsrno = 0;
                for (int i = 0; i < dr2.Length; i++)
                {
                    tax = "Not Submitted";
                    if (dr2[i]["ACTION"].ToString().ToUpper() == "2")
                        tax = "Submitted but not filed";
                    if (dr2[i]["ACTION"].ToString().ToUpper() == "3")
                        tax = "Filed";
            
                    gsrno = gsrno + 1;
                    // getPeriodFromQtr turns each row's Qtr value into the text of the last cell,
                    // so every table needs a Qtr column.
                    period1 = getPeriodFromQtr(dr2[i]["Qtr"].ToString());
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", gsrno.ToString(), "\\L", dr2[i]["codeno"].ToString(), "\\L", dr2[i]["sname"].ToString(), "\\L", dr2[i]["LegalName"].ToString(), "\\L", dr2[i]["GSTIN"].ToString(), "\\L", tax, "\\L", period1);
                    rtfDocument.MoveNextRow();
                }

                // Each section's table is ended at the close of its loop pass, before the next
                // table's title or the final close.
                rtfDocument.EndTable();
            }
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
    }

}
