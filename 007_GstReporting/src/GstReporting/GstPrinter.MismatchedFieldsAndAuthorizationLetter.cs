/*
 * Builds two RTF documents for GST work on the partial GstPrinter class: a table of dealer fields
 * whose two stored values differ, and an authorization letter that names a signatory. Both public
 * methods follow the same sequence on the shared rtfDocument field: delete any file at filepath,
 * create a new RtfDocument, Add the path, apply page settings, then open tables with AddTable,
 * fill rows with RTFFunc.PrintInTable11 and MoveNextRow, close each table with EndTable, and
 * return the result of comanFunc.CloseRTFweb. Layout values such as margins, borders, Colwidth,
 * MergeRowNo and font size are class fields that every AddTable call reads, so a value stays in
 * force for later tables, and for later calls on the same instance, until it is reassigned. Row
 * data comes from the DataSet passed in, while the fields nsort, peridflag and prid control sort
 * order and signatory selection. Four private helpers map a number to a letter, join address
 * parts, and test flag columns in one or all rows of a table.
 */
using System;
using System.IO;
using System.Data;
using RTFDoc;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using System.Drawing.Printing;


namespace GstReporting
{
    public partial class GstPrinter
    {
        /// <summary>
        /// Reads three tables by position from ds and gathers each dealer's mismatches as three
        /// '~'-joined strings: field labels, GSTvalue and corvalue. It splits them and prints one
        /// table row per mismatched field, so a dealer with three mismatches takes three rows.
        /// Dealers with no mismatch print nothing and do not advance the serial number.
        /// </summary>
        public string print_MismatchedFields(string filepath, DataSet ds,int AssYear)
        {

            // Any existing file is deleted so the new document is written from scratch at
            // filepath. Add has to be called on the fresh RtfDocument before any page or table
            // settings are applied.
            if (File.Exists(filepath) == true)
            {
                File.Delete(filepath);
            }

            rtfDocument = new RtfDocument();


            rtfDocument.Add(ref filepath);

            // These three parallel arrays are filled for each dealer by splitting the joined
            // strings. They stay null until the first dealer with a mismatch.
            string[] arrerrors; string[] arrGSTerrors; string[] arrMismatchfields;

            arrMismatchfields = arrGSTerrors = arrerrors = null;


            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";

            // The orientation is stored in a shared field and passed by ref.
            // Print_AuthorizationLetter does not assign it, so that method uses whatever value is
            // left in the field.
            pageorientation = (short)1;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            
             // The title table is one borderless column 15800 wide. That matches the total width
             // of the bordered tables below: 500+1200+4000+1500+8600 = 15800.
             RTFFunc.DefineArray(ref Colwidth, 15800);

            LeftBorder = RightBorder = BottomBorder = TopBorder = false;
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,  ref strShowShadow);

            FontName = "Arial";
            rtfDocument.FontName(ref FontName);
            RTFFunc.PrintInTable11(ref rtfDocument,"\\B","\\C","Report of Mismatched Fields that can Not Edit before 1st April 2017");


            rtfDocument.MoveNextRow();


            // The title table is closed and a paragraph is added so the bordered header starts on
            // its own below the title.
            rtfDocument.EndTable();
            rtfDocument.NewParaGraph();



            // This is the first header row with five columns. Its last column, 8600 wide, spans
            // the two 4300-wide value columns of the second header row, which also total 15800.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1200, 4000, 1500, 8600));

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // Both merge lists name columns 1 to 4, and MergeRowNo is 1 for this header row and 2
            // for the next. The first four captions are printed on both rows, and only the fifth
            // cell differs between them.
            RTFFunc.DefineArray(ref MergeCols1, 1, 2, 3, 4);
            RTFFunc.DefineArray(ref MergeCols2, 1, 2, 3, 4);

            MergeRowNo = 1;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,  ref strShowShadow);

            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            RTFFunc.PrintInTable11(ref rtfDocument, "\\B","\\C","SNo.","\\B","\\C","Party Code", "\\B","\\L","Dealer's Name" +Environment.NewLine+"(Provisional Id)", "\\B","\\L", "Name of Field", "\\B","\\L", "Mismatched Fields that can Not Edit before 1st April 2017");


            rtfDocument.MoveNextRow();


            MergeRowNo = 2;

            // The second header row uses six columns and splits the fifth caption into "As per
            // Software" and "As per GST Site". The arrerrors and arrGSTerrors arrays fill these
            // columns below.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1200, 4000, 1500, 4300, 4300));

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,  ref strShowShadow);


            RTFFunc.PrintInTable11(ref rtfDocument, "\\B","\\C","SNo.","\\B","\\C","Party Code", "\\B","\\L","Dealer's Name" +Environment.NewLine+"(Provisional Id)", "\\B","\\L", "Name of Field", "\\B","\\L", "As per Software","\\B","\\L", "As per GST Site");


            rtfDocument.MoveNextRow();


            // MergeRowNo is reset to 0 before the data rows so they are passed without a header
            // merge row number. Colwidth keeps the six-column layout for every data table opened
            // later.
            MergeRowNo = 0;

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,  ref strShowShadow);

            // The tables are read by position, so the caller must supply them in this order:
            // dealer rows, then state rows, then ward or circle rows. All three are keyed by
            // codeno.
            DataTable dttblpr = ds.Tables[0];
            DataTable dttblstate = ds.Tables[1];
            DataTable dttblpan = ds.Tables[2];



            // The index i walks the sorted dealer rows, while k numbers only the dealers that are
            // printed. If the second of three dealers has no mismatch, the first and third print
            // as 1 and 2.
            int i = 0;
            int k = 0;
          
            string st = "";
           
            bool blnerr = false;

            DataRow[] drst = null;
            DataRow[] drln = null;
   

            string Statustn;
            Statustn = "";
            string Statusstate;
            Statusstate = "";
            string Statusward;
            Statusward = "";


            // The shared nsort field sets the order: 1 sorts by businessnm and any other value
            // sorts by codeno. The empty filter passed to Select returns every row.
            string columnnmn = "codeno";
            if (nsort == 1)
            {
                columnnmn = "businessnm";
            }

            
            DataRow[] drpr = null;
            drpr = dttblpr.Select("", columnnmn);
            string currentname = "";

            arrMismatchfields = null;           
            string corvalue, prvvalue;
            string GSTvalue; GSTvalue = corvalue = prvvalue = "";
            i = 0;
            for (; i < drpr.Length; i++)
            {
                // All per-dealer strings are reset here, so values from the previous dealer never
                // carry into this dealer's comparisons or output.
                st = Statusstate = "";
                Statustn = Statusward = "";
                st = drpr[i]["statename"].ToString();
                Statustn = drpr[i]["RegWardSectorCircle"].ToString();

                GSTvalue = corvalue = prvvalue = "";


                // The display name is businessnm, or name when businessnm is blank. When a
                // provisional id is present, it is added on a second line in parentheses.
                currentname = drpr[i]["businessnm"].ToString();
                if(currentname.Trim()=="")
                {
                    currentname = drpr[i]["name"].ToString();
                }

                if(drpr[i]["GstProvisionalId"].ToString().Trim() !="")
                {
                    currentname = currentname + Environment.NewLine + "(" + drpr[i]["GstProvisionalId"].ToString() +")";
                }


                // Each check appends one entry to all three strings together. Because each
                // separator test reads prvvalue, the first entry has no leading '~' and later
                // entries do. For example, Legal Name and PAN mismatches give prvvalue "Legal
                // Name~PAN" and two-element arrays after Split. Name, trade name and PAN are
                // compared as trimmed, lower-cased text, so differences only in case or outer
                // spaces are not reported.
                blnerr = false;
                 if  (drpr[i]["Legalname"].ToString().Trim().ToLower() !=drpr[i]["name"].ToString().Trim().ToLower())
                {
                    GSTvalue += prvvalue.Trim()==""? drpr[i]["name"].ToString().Trim() : "~"+drpr[i]["name"].ToString().Trim();
                    corvalue += prvvalue.Trim()==""? drpr[i]["Legalname"].ToString().Trim() : "~"+drpr[i]["Legalname"].ToString().Trim();
                    // prvvalue is appended last because the two lines above test it to decide
                    // whether they need a separator. Updating it first would add an extra '~' to
                    // the first value.
                    prvvalue += prvvalue.Trim()==""?"Legal Name" : "~Legal Name";
                    blnerr = true;
                }


                 // businessnm goes into GSTvalue and tradename into corvalue. This follows the
                 // legal name check, where name went into GSTvalue and Legalname into corvalue.
                 if  (drpr[i]["tradename"].ToString().Trim().ToLower() !=drpr[i]["businessnm"].ToString().Trim().ToLower())
                {
                    GSTvalue += prvvalue.Trim()==""? drpr[i]["businessnm"].ToString().Trim() : "~"+drpr[i]["businessnm"].ToString().Trim();
                    corvalue += prvvalue.Trim()==""? drpr[i]["tradename"].ToString().Trim() : "~"+drpr[i]["tradename"].ToString().Trim();
                    prvvalue += prvvalue.Trim()==""?"Trade Name" : "~Trade Name";
                    blnerr = true;
                }

                 if (drpr[i]["buspan"].ToString().Trim().ToLower() !=drpr[i]["paccno"].ToString().Trim().ToLower())
                {
                    // For PAN, paccno goes into GSTvalue and buspan into corvalue.
                    GSTvalue += prvvalue.Trim()==""? drpr[i]["paccno"].ToString().Trim() : "~"+drpr[i]["paccno"].ToString().Trim();
                    corvalue += prvvalue.Trim()==""? drpr[i]["buspan"].ToString().Trim() : "~"+drpr[i]["buspan"].ToString().Trim();
                    prvvalue += prvvalue.Trim()==""?"PAN" : "~PAN";
                    blnerr = true;
                }

                // Only the first state row with this codeno is used. When there is no match,
                // Statusstate stays empty, so any non-empty statename on the dealer row counts as
                // a mismatch.
                drst = dttblstate.Select("codeno='" + drpr[i]["codeno"].ToString() + "'", "");

                if (drst.Length != 0)
                {
                    Statusstate = drst[0]["state"].ToString();
                }
   
                // The state comparison uses the raw strings, with no trimming or case folding.
                // Here the looked-up state goes into GSTvalue and the dealer row's statename into
                // corvalue.
                if (st != Statusstate)
                {
                    GSTvalue += prvvalue.Trim() == "" ? Statusstate.Trim() : "~" + Statusstate.Trim();
                    corvalue += prvvalue.Trim() == "" ? st.Trim() : "~" + st.Trim();
                    prvvalue += prvvalue.Trim() == "" ? "STATE" : "~STATE";

                    blnerr = true;
                }

                // Only the first ward row with this codeno is read. With no match, Statusward
                // stays empty.
                drln = dttblpan.Select("codeno='" + drpr[i]["codeno"].ToString() + "'", "");

                if (drln.Length != 0)
                {
                    Statusward = drln[0]["secwardCircle"].ToString();
                }

                
                // A ward mismatch is reported only when the dealer row's RegWardSectorCircle is
                // exactly "undefined" and the looked-up secwardCircle is non-blank. Any other
                // differing pair is not reported, and neither is a missing lookup row. The dealer
                // row's text goes into GSTvalue and the looked-up ward into corvalue.
                if (Statusward != Statustn && Statustn == "undefined" && Statusward.Trim() != "")
                {
                    GSTvalue += prvvalue.Trim() == "" ? Statustn.Trim() : "~" + Statustn.Trim();
                    corvalue += prvvalue.Trim() == "" ? Statusward.Trim() : "~" + Statusward.Trim();
                    prvvalue += prvvalue.Trim() == "" ? "Ward/Circle" : "~Ward/Circle";

                    blnerr = true;
                }




                if (blnerr)
                {
                    k +=1;

                    // Split turns the joined strings into arrays indexed by j. arrMismatchfields
                    // fills the fourth column, arrerrors the "As per Software" column and
                    // arrGSTerrors the "As per GST Site" column. The label array sets how many
                    // rows are printed.
                    arrMismatchfields = prvvalue.Split('~');
                    arrerrors = GSTvalue.Split('~');
                    
		     arrGSTerrors = corvalue.Split('~');



                     int cntarr = arrMismatchfields.Length;


                     for (int j = 0; j < cntarr; j++)
                     {
                         // Each mismatch row is its own one-row table so the borders can change
                         // per row. For three mismatches: row 0 has a top border and no bottom
                         // border, row 1 has neither, and row 2 has a bottom border only. A single
                         // mismatch gets both borders. Left and right borders stay on from the
                         // header setup.
                         if (j == 0)
                         {
                             rtfDocument.EndTable();
					    TopBorder=BottomBorder = true;
                           if(cntarr >1)
                           {
                               BottomBorder = false;
                           }
                             rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,  ref strShowShadow);

                             // Only the first row of a dealer carries the serial number, codeno
                             // and display name. Later rows leave those three cells blank so the
                             // dealer block reads as one group.
                             RTFFunc.PrintInTable11(ref rtfDocument, "\\L", Convert.ToString(k),"\\L", drpr[i]["codeno"].ToString(), "\\L", currentname, "\\L", arrMismatchfields[j].ToString(), "\\L", arrerrors[j].ToString(), "\\L", arrGSTerrors[j].ToString());
                         }
                         else
                         {
                            // BottomBorder is not reset here. It stays false from the j == 0
                            // branch until the last row sets it, which keeps the middle rows open
                            // at the bottom.
                            rtfDocument.EndTable();
                            TopBorder = false;
                            if (cntarr-1 == j)
                            {
                                BottomBorder = true;
                            }

                            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,  ref strShowShadow);


                            // sp1 comes from the label array, which always has cntarr entries, so
                            // it needs no bounds check.
                            var sp1 = arrMismatchfields[j].ToString();
                            var sp2 = "";
                            var sp3 = "";

                            // If a value array comes out shorter than the label array, indexes past
                            // their end print a blank cell instead of throwing. Index 0 needs no
                            // check because Split always returns at least one element.
                            if (j < arrerrors.Length)
                            {
                                sp2 = arrerrors[j].ToString();
                            }
                            if (j < arrGSTerrors.Length)
                            {
                                sp3 = arrGSTerrors[j].ToString();
                            }

                             RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "", "\\L", "", "\\L", "", "\\L", sp1, "\\L", sp2, "\\L", sp3);


                         }



                         // This ends the row just printed before the next EndTable and AddTable
                         // pair starts a new table.
                         rtfDocument.MoveNextRow();

                     }

                }


     
            }
 

            // This closes the last open table. When no dealer was printed, that is the empty data
            // table opened before the loop. The string from CloseRTFweb is returned unchanged.
            rtfDocument.EndTable();

            return comanFunc.CloseRTFweb(ref rtfDocument);

        }

        /// <summary>
        /// Fills a letter from four named tables: pmnam for the business name, tblpr for the people
        /// listed, tbladditionalSignatory as a second source of signatories and tblgst for the
        /// designation. The signatory is the first row matched by a filter chosen from the shared
        /// peridflag and prid fields. When nothing matches, the letter is printed with a blank name
        /// and place.
        /// </summary>
        public string Print_AuthorizationLetter(string filepath, DataSet ds )
        {


            // This picks the business name printed after "GSTIN –". When statu is "01" or "1", it
            // uses businessnm and falls back to name if that is blank; otherwise it uses name.
            // With an empty pmnam table it stays an empty string.
            DataTable dttblpm = ds.Tables["pmnam"];
            string pms = "";
            string locPan = "";
            if (dttblpm.Rows.Count > 0)
            {
                pms = dttblpm.Rows[0]["statu"].ToString();

                if (pms == "01" || pms == "1")
                {
                    locPan = dttblpm.Rows[0]["businessnm"].ToString();
                    if (locPan.Trim() == "")
                    {
                        locPan = dttblpm.Rows[0]["name"].ToString();
                    }

                  
                }
                else
                {
                    locPan = dttblpm.Rows[0]["name"].ToString();
                  
                }

            }


            DataTable dttblgst = ds.Tables["tblgst"];
            DataTable dttblpr = ds.Tables["tblpr"];
            DataTable dttblAdditionalSig= ds.Tables["tbladditionalSignatory"];

            // The setup follows the same order as the mismatch report: delete the old file, create
            // a new document, Add the path, then apply page settings.
            if (File.Exists(filepath) == true)
            {
                File.Delete(filepath);
            }
            rtfDocument = new RtfDocument();


            rtfDocument.Add(ref filepath);

            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole,ref shirnk);
            
            RTFFunc.DefineArray(ref Colwidth, 10800);

            // All borders are switched off here and are not switched back on in this method. Every
            // later table in the letter, including the signature list, prints without rules.
            LeftBorder = RightBorder = BottomBorder = TopBorder = false;
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,FontRotateOnMergeRow, ref strShowShadow);

            FontName = "Arial";

            

            rtfDocument.FontName(ref FontName);

            // A row of four line breaks pushes the underlined bold title down the page before the
            // table is closed.
            RTFFunc.PrintInTable11(ref rtfDocument, Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);

            rtfDocument.MoveNextRow();


            RTFFunc.PrintInTable11(ref rtfDocument, "\\B","\\C", "\\U", "Authorization Letter");
            rtfDocument.MoveNextRow();



            rtfDocument.EndTable();
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();


            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);


            // This sets two columns: a blank 300-wide cell used as an indent and a 10800-wide text
            // column. The same widths are reused for the numbered list of people below.
            RTFFunc.DefineArray(ref Colwidth, 300,10800);

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "","\\L","I/We ---");
            rtfDocument.MoveNextRow();

            rtfDocument.EndTable();


            rtfDocument.NewParaGraph();

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,FontRotateOnMergeRow, ref strShowShadow);

            var locstr = "";
            int i = 0;

            // Every tblpr row is listed and numbered from 1, not only the authorised ones. When
            // prfName is blank, the text before the first space in PRnm is used as the first name,
            // so "Alpha Beta" gives "Alpha".
            for (i = 0; i < dttblpr.Rows.Count; i++)
            {
                var prname = dttblpr.Rows[i]["prfName"].ToString();
                if (prname.Trim() == "")
                {
                    prname = dttblpr.Rows[i]["PRnm"].ToString().Split(' ')[0];
                }
                locstr = (i + 1).ToString() + ". " + new clspcommon().combinedName(prname, dttblpr.Rows[i]["prMName"].ToString(), dttblpr.Rows[i]["prLName"].ToString());

                RTFFunc.PrintInTable11(ref rtfDocument, "","\\L", locstr);
                rtfDocument.MoveNextRow();
            }

            rtfDocument.EndTable();
            rtfDocument.NewParaGraph();


            // This chooses the signatory filter. With peridflag 0 it searches tblpr for
            // prAuthorised = 1 (a null counts as 0) and PRAppPrfTyp 'LOAU'. Any other value
            // searches tbladditionalSignatory for ProofofAppointment 'LOAU'. A positive prid
            // replaces the filter with an id match on PRid or personid. Only drps[0] is read
            // later, so with several matches the first in table order is used.
            DataRow[] drps = null;
            string index = "";
            if (peridflag == 0)
            {
                index = "isnull(prAuthorised,0)=1 and PRAppPrfTyp='LOAU'";
                if (prid > 0)
                {
                    index = "PRid=" + prid.ToString();
                }

                drps = dttblpr.Select(index, "");
            }
            else
            {
                index = "ProofofAppointment='LOAU'";
                if (prid > 0)
                {
                    index = "personid=" + prid.ToString();
                }

                drps = dttblAdditionalSig.Select(index, "");
            }

            // These two flags are passed by ref to FontBold to turn bold on and off. In the
            // declaration, only the signatory name and the GSTIN text are bold.
            var fcmpnm = true;
            var fnormal = false;

            if (drps.Length != 0)
            {
                // The declaration is typed as running text outside any table, and NewParaGraph
                // ends it. The name comes from the prfName/PRnm columns for tblpr rows and from
                // FirstName/MiddleName/LastName for additional signatories.
                locstr = "hereby solemnly affirm and declare that ";
                rtfDocument.FontBold(ref fnormal);
                rtfDocument.TypeText(ref locstr);
                rtfDocument.FontBold(ref fcmpnm);
                if (peridflag == 0)
                {
                    var locprfName = drps[0]["prfName"].ToString();
                    if (locprfName.Trim() == "")
                    {
                        locprfName = drps[0]["PRnm"].ToString().Split(' ')[0];
                    }
                    locstr = new clspcommon().combinedName(locprfName, drps[0]["prMName"].ToString(), drps[0]["prLName"].ToString());
                }
                else 
                {
                    locstr = new clspcommon().combinedName(drps[0]["FirstName"].ToString(), drps[0]["MiddleName"].ToString(), drps[0]["LastName"].ToString());
                }
                rtfDocument.TypeText(ref locstr);
                rtfDocument.FontBold(ref fnormal);
                locstr = " to act as an authorized signatory for the business ";
                rtfDocument.TypeText(ref locstr);

                rtfDocument.FontBold(ref fcmpnm);
               
                // The business name chosen from pmnam at the start is printed after the "GSTIN –"
                // label.
                locstr = "GSTIN – " + locPan;
                rtfDocument.TypeText(ref locstr);
                rtfDocument.FontBold(ref fnormal);
                locstr = " for which application for registration is being filed/ is registered under the Goods and Service Tax Act,20__ ";
                rtfDocument.TypeText(ref locstr);
                rtfDocument.NewParaGraph();

            }
            else
            {
                // With no signatory row, the same sentence is printed with an empty bold name and
                // nothing after "GSTIN –". The business name is left out in this branch.
                locstr = "hereby solemnly affirm and declare that ";
                rtfDocument.FontBold(ref fnormal);
                rtfDocument.TypeText(ref locstr);
                rtfDocument.FontBold(ref fcmpnm);
                locstr = "";
                rtfDocument.TypeText(ref locstr);
                rtfDocument.FontBold(ref fnormal);
                locstr = " to act as an authorized signatory for the business ";
                rtfDocument.TypeText(ref locstr);

                rtfDocument.FontBold(ref fcmpnm);

                locstr = "GSTIN – " ;
                rtfDocument.TypeText(ref locstr);
                rtfDocument.FontBold(ref fnormal);
                locstr = " for which application for registration is being filed/ is registered under the Goods and Service Tax Act,20__ ";
                rtfDocument.TypeText(ref locstr);
                rtfDocument.NewParaGraph();
               
            }
            rtfDocument.NewParaGraph();
            locstr = " All his actions in relation to this business will be binding on me/ us.";
            rtfDocument.TypeText(ref locstr);
            

            

            rtfDocument.NewParaGraph();
           
            rtfDocument.NewParaGraph();

            // The signature table has four columns: a blank indent cell, the serial number, the
            // name with its designation, and a 2000-wide signature column left empty on data rows.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(300, 700, 7800, 2000));

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,  FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, "","\\L","S.No.","\\L","Full Name Designation/Status","\\C","Signature");

            rtfDocument.MoveNextRow();
            var status = "";

            // The designation comes from the trimmed GstStatus of the first tblgst row. "1"/"01"
            // maps to Proprietor, "3"/"03" to Karta, "5"/"05" and "6"/"06" to Partner, 11 to 14 to
            // Director, and 15 to 17 to Authorised Signatory. Any other code, or an empty tblgst,
            // leaves status empty.
            if (dttblgst.Rows.Count > 0)
            {

                string tx2 = dttblgst.Rows[0]["GstStatus"].ToString();
                if (tx2.Trim() == "1" || tx2.Trim() == "01")
                {
                    status = "Proprietor";
                }
                if (tx2.Trim() == "3" || tx2.Trim() == "03")
                {
                    status = "Karta";
                }
                if (tx2.Trim() == "5" || tx2.Trim() == "05")
                {
                    status = "Partner";
                }
                if (tx2.Trim() == "6" || tx2.Trim() == "06")
                {
                    status = "Partner";
                }

                if (tx2.Trim() == "14")
                {
                    status = "Director";
                }

                if (tx2.Trim() == "12")
                {
                    status = "Director";
                }

                if (tx2.Trim() == "11")
                {
                    status = "Director";
                }

                if (tx2.Trim() == "13")
                {
                    status = "Director";
                }


                if (tx2.Trim() == "15")
                {
                    status = "Authorised Signatory";
                }

                if (tx2.Trim() == "16")
                {
                    status = "Authorised Signatory";
                }

                if (tx2.Trim() == "17")
                {
                    status = "Authorised Signatory";
                }
            }


            
            // Every tblpr row gets the same designation, appended in parentheses only when status
            // is non-empty. For example, code "05" turns a name into "name (Partner) ". Middle and
            // last names are trimmed here, unlike in the numbered list above.
            for (i = 0; i < dttblpr.Rows.Count; i++)
            {
                var strname = dttblpr.Rows[i]["prfName"].ToString();
                if (strname.Trim() == "")
                {
                    strname = dttblpr.Rows[i]["PRnm"].ToString().Split(' ')[0];
                }
                locstr = new clspcommon().combinedName(strname, dttblpr.Rows[i]["prMName"].ToString().Trim(), dttblpr.Rows[i]["prLName"].ToString().Trim());
                if (status.Trim() != "")
                {
                    locstr += " (" + status + ") ";
                }
                // The serial number and name go into the second and third columns, and the
                // trailing empty string fills the signature cell.
                RTFFunc.PrintInTable11(ref rtfDocument, "","\\C","\\B",(i + 1).ToString() + ".","\\B","\\L",locstr,"");
                rtfDocument.MoveNextRow();




            }

            rtfDocument.EndTable();

            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            // The acceptance heading is bold. Bold is switched off for "I " and on again for the
            // signatory name that follows.
            locstr = "Acceptance as an authorized signatory";
            rtfDocument.FontBold(ref fcmpnm);
            rtfDocument.TypeText(ref locstr);
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            rtfDocument.FontBold(ref fnormal);
            locstr = "I ";
            rtfDocument.FontBold(ref fnormal);
            rtfDocument.TypeText(ref locstr);
            rtfDocument.FontBold(ref fcmpnm);

            // The acceptance paragraph repeats the signatory name from drps[0], using the same
            // columns for each source as the declaration. It is an empty string when no row
            // matched.
            if (drps.Length != 0)
            {
                if (peridflag == 0)
                {  
                    var strname = drps[0]["prfName"].ToString();
                    if (strname.Trim() == "")
                    {
                        strname = drps[0]["PRnm"].ToString().Split(' ')[0];
                    }
                    locstr = new clspcommon().combinedName(strname, drps[0]["prMName"].ToString(), drps[0]["prLName"].ToString());
                }
                else
                {
                    locstr = new clspcommon().combinedName(drps[0]["FirstName"].ToString(), drps[0]["MiddleName"].ToString(), drps[0]["LastName"].ToString());
                }
            }
            else
            {
                locstr = "";
            }
            
            rtfDocument.TypeText(ref locstr);
            rtfDocument.FontBold(ref fnormal);
            locstr = " hereby solemnly accord my acceptance to act as authorized signatory for the above referred business and all my acts shall be binding on the business. ";
            rtfDocument.TypeText(ref locstr);


           
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            locstr = " Signature of Authorised Signatory" + Environment.NewLine;
            rtfDocument.TypeText(ref locstr);

            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();

            // The closing table has three columns: a blank indent, a 2000-wide label and an
            // 8500-wide bold value. Empty rows separate Designation, Place and Date.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(300, 2000, 8500));

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,  FontRotateOnMergeRow, ref strShowShadow);

            // Only peridflag 1 replaces the GstStatus-based designation with "Authorised
            // Signatory". For other values, the status derived from tblgst is kept, even if it is
            // empty.
            if (peridflag == 1)
            {
               status = "Authorised Signatory";
            }
                          
            RTFFunc.PrintInTable11(ref rtfDocument, "","\\L","Designation/Status","\\B","\\L", status);

            rtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref rtfDocument, "","","");

            rtfDocument.MoveNextRow();



            // The place comes from PRcity for tblpr signatories and from CityDistrict for
            // additional signatories. It is blank when no signatory row matched.
            if (drps.Length != 0)
            {
                if (peridflag == 0)
                {
                    RTFFunc.PrintInTable11(ref rtfDocument, "","\\L","Place: ","\\B","\\L", drps[0]["PRcity"].ToString());
                }
                else
                {
                    RTFFunc.PrintInTable11(ref rtfDocument, "","\\L", "Place: ", "\\B", "\\L", drps[0]["CityDistrict"].ToString());
                }
            }
            else
            {
                RTFFunc.PrintInTable11(ref rtfDocument, "","\\L", "Place: ", "\\B", "\\L", "");
            }
            

            

            rtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref rtfDocument, "","","");

            rtfDocument.MoveNextRow();
            // In the custom format "dd/MM/yyyy", the slash is replaced by the current culture's
            // date separator. On a culture that uses '-', the date prints in dd-MM-yyyy form.
            var sttdate = System.DateTime.Now.ToString("dd/MM/yyyy");
            RTFFunc.PrintInTable11(ref rtfDocument, "","\\L","Date: ","\\B","\\L",sttdate);

            rtfDocument.MoveNextRow();

            RTFFunc.PrintInTable11(ref rtfDocument, "","","");

            rtfDocument.MoveNextRow();

            rtfDocument.EndTable();
            

            // The string from CloseRTFweb is passed back to the caller unchanged.
            return comanFunc.CloseRTFweb(ref rtfDocument);


        }

   

        /// <summary>
        /// Maps 1 to 26 onto A to Z, so 3 gives "C". Zero, negative numbers and anything above 26
        /// return an empty string. Every test runs even after a match, but at most one can be true.
        /// </summary>
        private string GetSnoLetter(int sno)
        {
            string str ="";

            
            if (sno == 1)
            {
                str = "A";
            }
            if (sno == 2)
            {
                str = "B";
            }
            if (sno == 3)
            {
                str = "C";
            }
            if (sno == 4)
            {
                str = "D";
            }
            if (sno == 5)
            {
                str = "E";
            }
            if (sno == 6)
            {
                str = "F";
            }
            if (sno == 7)
            {
                str = "G";
            }
            if (sno == 8)
            {
                str = "H";
            }
            if (sno == 9)
            {
                str = "I";
            }
            if (sno == 10)
            {
                str = "J";
            }
            if (sno == 11)
            {
                str = "K";
            }
            if (sno == 12)
            {
                str = "L";
            }
            if (sno == 13)
            {
                str = "M";
            }
            if (sno == 14)
            {
                str = "N";
            }
            if (sno == 15)
            {
                str = "O";
            }
            if (sno == 16)
            {
                str = "P";
            }
            if (sno == 17)
            {
                str = "Q";
            }
            if (sno == 18)
            {
                str = "R";
            }
            if (sno == 19)
            {
                str = "S";
            }
            if (sno == 20)
            {
                str = "T";
            }
            if (sno == 21)
            {
                str = "U";
            }
            if (sno == 22)
            {
                str = "V";
            }
            if (sno == 23)
            {
                str = "W";
            }
            if (sno == 24)
            {
                str = "X";
            }
            if (sno == 25)
            {
                str = "Y";
            }
            if (sno == 26)
            {
                str = "Z";
            }



            return str;
        }

        /// <summary>
        /// Joins the non-blank address parts of the first row in a fixed order: Flat No., House
        /// No., Building No., Street, Area, City, District, Pin, State. Each part is prefixed with
        /// ", ", and the leading comma is then cut by Substring(1). Parts are trimmed only to test
        /// for blankness. Street "Main Rd" and Pin "123456" give " Main Rd, 123456" with a leading
        /// space, because Trim runs before the cut. With every part blank the joined string is
        /// empty, and Substring(1) throws ArgumentOutOfRangeException.
        /// </summary>
        private string get_printAdd(DataRow[] _dradd)
        {
            return (("" + (_dradd[0]["Flat No."].ToString().Trim() != "" ? ", " + _dradd[0]["Flat No."].ToString() : "")) + (_dradd[0]["House No."].ToString().Trim() != "" ? ", " + _dradd[0]["House No."].ToString() : "") + (_dradd[0]["Building No."].ToString().Trim() != "" ? ", " + _dradd[0]["Building No."].ToString() : "") + (_dradd[0]["Street"].ToString().Trim() != "" ? ", " + _dradd[0]["Street"].ToString() : "") + (_dradd[0]["Area"].ToString().Trim() != "" ? ", " + _dradd[0]["Area"].ToString() : "") + (_dradd[0]["City"].ToString().Trim() != "" ? ", " + _dradd[0]["City"].ToString() : "") + (_dradd[0]["District"].ToString().Trim() != "" ? ", " + _dradd[0]["District"].ToString() : "") + (_dradd[0]["Pin"].ToString().Trim() != "" ? ", " + _dradd[0]["Pin"].ToString() : "") + (_dradd[0]["State"].ToString().Trim() != "" ? ", " + _dradd[0]["State"].ToString() : "")).Trim().Substring(1);
           
        }

        /// <summary>
        /// Reads only the first row and returns true as soon as one of eleven registration flag
        /// columns has text exactly "1". Once a flag is found, later columns are not read. A value
        /// whose text is "01" or "True" does not count. An empty table throws when row 0 is
        /// indexed.
        /// </summary>
        private bool check_ExistingReg(DataTable dttblpr)
        {

            bool flag = false;
            var x1 = 0;
            if (dttblpr.Rows[x1]["IsCentralExcise"].ToString() == "1")
            {
                flag = true;
            }

            if (flag == false)
            {
                if (dttblpr.Rows[x1]["IsServiceTax"].ToString() == "1")
                {
                    flag = true;
                }
            }

            if (flag == false)
            {
                if (dttblpr.Rows[x1]["IsStateVatReg"].ToString() == "1")
                {
                    flag = true;
                }
            }

            if (flag == false)
            {
                if (dttblpr.Rows[x1]["IsCstReg"].ToString() == "1")
                {
                    flag = true;
                }
            }

            if (flag == false)
            {
                if (dttblpr.Rows[x1]["IsIecReg"].ToString() == "1")
                {
                    flag = true;
                }
            }

            if (flag == false)
            {
                if (dttblpr.Rows[x1]["IsCinReg"].ToString() == "1")
                {
                    flag = true;
                }
            }

            if (flag == false)
            {
                if (dttblpr.Rows[x1]["IsLLPReg"].ToString() == "1")
                {
                    flag = true;
                }
            }



            if (flag == false)
            {
                if (dttblpr.Rows[x1]["IsEntryTaxReg"].ToString() == "1")
                {
                    flag = true;
                }
            }


            if (flag == false)
            {
                if (dttblpr.Rows[x1]["IsETaxReg"].ToString() == "1")
                {
                    flag = true;
                }
            }

            if (flag == false)
            {
                if (dttblpr.Rows[x1]["IsHotelReg"].ToString() == "1")
                {
                    flag = true;
                }
            }


            if (flag == false)
            {
                if (dttblpr.Rows[x1]["IsExciseReg"].ToString() == "1")
                {
                    flag = true;
                }
            }

            

            return flag;

            
        }

        /// <summary>
        /// Scans the rows in order and stops at the first one whose prPrimary text is exactly "1",
        /// returning true. An empty table, or one with no such row, returns false.
        /// </summary>
        private bool check_primary(DataTable dttblpr)
        {
            bool flag = false;
            var i = 0;
		for (i = 0; i <= dttblpr.Rows.Count - 1; i++)
			{
                if (dttblpr.Rows[i]["prPrimary"].ToString() == "1")
                {
                    flag = true;
                    break;
                }
            }

            return flag;
        }



    }
}
