/*
 * Writes RTF report content through the shared RtfDocument held on the partial GstPrinter
 * instance, configuring each table through the class's layout fields (column widths, merge arrays,
 * border flags) and then filling its rows. Print_HSNLIST creates a fresh document at the given
 * path, writes a titled table of HSN entries picked from a DataSet by a caret-delimited code list,
 * and closes the document to produce its return value. The signatory method appends proprietor
 * personal, identity and residential address tables to whatever document is already open. It reads
 * rtfDocument and comanFunc without creating them, so both must already be assigned on the
 * instance, as Print_HSNLIST does. Layout fields persist between AddTable calls, so each table
 * inherits the previous settings unless they are reassigned.
 */
using System;
using System.Data;
using RTFDoc;

namespace GstReporting
{
    public partial class GstPrinter
    {
        /// <summary>
        /// Each non-blank entry of hhcode separated by '^' is expected as "chapter*hsn" and must
        /// contain a '*', because the second part is read unconditionally. Only the first table of
        /// ds is searched.
        /// </summary>
        public string Print_HSNLIST(string filepath, DataSet ds, string hhcode)
        {
       
                DataTable dtHSN = ds.Tables[0];
            string[] strchd = hhcode.Split('^');
            DataRow[] drLoc;
            // Removes any existing file at filepath before the new document is bound to that path.
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);
            LeftMargin = "0.5";
            RightMargin = "0.5";
            TopMargin = "0.4";
            BotMargin = "0.4";
            ColDataAlignment = "T";
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            // The title table is one 10800-wide borderless column, the same total width as the
            // five columns of the data table below (500+1400+3900+1200+3800 = 10800), so the two
            // line up.
            RTFFunc.DefineArray(ref Colwidth, 10800);
            LeftBorder = RightBorder = BottomBorder = TopBorder = false;
            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "HSN LIST");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            rtfDocument.NewParaGraph();
            comanFunc = new clspcommon();
            // comanFunc is assigned here, and the signatory method relies on it later through the
            // shared field.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(500, 1400, 3900, 1200, 3800));
            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "S.NO", "\\B", "\\C", "Chapter Code", "\\B", "\\C", "Chapter Heading", "\\B", "\\C", "HSN Code", "\\B", "\\C", "Commodity Description"
                                         );
            rtfDocument.MoveNextRow();
            int i = 0;
            int k = 0;
            string[] strValues = null;
            // A trailing caret leaves an empty last element, which the blank check skips. For
            // example "01*0101^02*0201^" yields two lookups.
            for (i = 0; i < strchd.Length; i++)
            {

                if (strchd[i].Trim() != "")
                {
                    strValues = strchd[i].Split('*');
                    // Single quotes are doubled so that a value like A'B becomes A''B and stays
                    // inside the quoted literal of the DataTable.Select filter.
                    drLoc = dtHSN.Select("ChapterCode = '" + strValues[0].Replace("'", "''") + "' and HSNCode = '" + strValues[1].Replace("'", "''") + "'", "");
                    // Entries with no matching row are silently skipped. k counts only printed
                    // rows, so serial numbers stay consecutive even when some codes are not found.
                    // When several rows match, only the first is printed.
                    if (drLoc.Length != 0)
                    {
                        k = k + 1;
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\C", k.ToString(), "\\C", drLoc[0]["ChapterCode"].ToString(), "\\J", drLoc[0]["ChaDescription"].ToString(), "\\C", drLoc[0]["HSNCode"].ToString(), "\\J", drLoc[0]["HsnDescription"].ToString()
                                                );
                        rtfDocument.MoveNextRow();
                    }
                }

            }
            rtfDocument.EndTable();
            // The method's result is whatever CloseRTFweb returns for the finished document.
            return comanFunc.CloseRTFweb(ref rtfDocument);

        }
        /// <summary>
        /// Select with an empty filter and sort returns every row, but only the first row is
        /// printed because i stays 0. An empty table writes nothing and leaves the signatory fields
        /// unchanged. This method also sets NameofAuthorizedSignatory and
        /// DesignationofAuthorizedSignatory as a side effect.
        /// </summary>
        void Print_DetailsofPrimaryAuthorizedSignatory_status1(DataTable dtpropdata)
        {
            int i = 0;
            DataRow[] drs = dtpropdata.Select("", "");
            if (drs.Length != 0)
            {
                // The merge arrays and MergeRowNo set here feed the next AddTable calls. They are
                // cleared before the contact table so that later tables do not inherit the merge.
                RTFFunc.DefineArray(ref MergeCols1, 5);
                RTFFunc.DefineArray(ref MergeCols2, 5);
                MergeRowNo = 1;

                RTFFunc.DefineArray(ref LeftLineRemove, 0);
                RTFFunc.DefineArray(ref RightLineRemove, 0);
                TopBorder = LeftBorder = RightBorder = BottomBorder = true;

                // The five widths sum to 2500+2000+2000+2000+2300 = 10800, matching the full-width
                // heading tables used later in this method.
                RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(2500, 2000, 2000, 2000, 2300));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Middle and last names are appended only when non-blank, so first name A, middle
                // blank and last C gives "A C" with no double space.
                NameofAuthorizedSignatory = drs[0]["Firstname"].ToString();
                if (drs[0]["MidName"].ToString().Trim() != "")
                    NameofAuthorizedSignatory = NameofAuthorizedSignatory + " " + drs[0]["MidName"].ToString();
                if (drs[0]["LastName"].ToString().Trim() != "")
                    NameofAuthorizedSignatory = NameofAuthorizedSignatory + " " + drs[0]["LastName"].ToString();
                DesignationofAuthorizedSignatory = "Proprietor";

                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Name", "\\B", "\\L", drs[i]["Firstname"].ToString(), "\\B", "\\L"
                                           , drs[i]["MidName"].ToString(), "\\B", "\\L", drs[i]["LastName"].ToString(), "\\L", "");
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();

                // This table is added with MergeRowNo 2 while keeping the same widths and merge
                // arrays as the name table above.
                MergeRowNo = 2;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Name of Father/Husband", "\\B", "\\L", drs[i]["ffrname"].ToString(), "\\B", "\\L"
                                          , drs[i]["fmdname"].ToString(), "\\B", "\\L", drs[i]["fltname"].ToString(), "\\L", "");
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument, "", "", "", "", "");
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument, "", "", "", "", "");
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument, "", "", "", "", "");
                rtfDocument.MoveNextRow();

                // A blank birth value stays blank. Any other value is parsed by Convert.ToDateTime
                // under the current culture and reformatted, so a parse failure throws here.
                string strdate = drs[i]["birth"].ToString();
                if (strdate.Trim() != "")
                    strdate = Convert.ToDateTime(strdate).ToString("dd/MM/yyyy");
                string strsex = "Male";
                // Only a trimmed, case-insensitive "F" yields Female. Any other value, including
                // blank, prints Male.
                if ((drs[i]["sex"].ToString().Trim().ToUpper() == "F") ) strsex = "Female";
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Date of Birth", "\\B", "\\L", strdate, "\\L", "Gender", "\\B", "\\L", strsex, "\\L", "");
                rtfDocument.MoveNextRow();
                // The merge arrays are cleared and, below, MergeRowNo is reset to 0, so the
                // contact and identity tables are drawn without merged cells.
                RTFFunc.DefineArray(ref MergeCols1, 0);
                RTFFunc.DefineArray(ref MergeCols2, 0);
                rtfDocument.EndTable();


                MergeRowNo = 0;
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Mobile Number", "\\B", "\\L", drs[i]["Mobile"].ToString(), "\\L", "Email Address", "\\B", "\\L"
                                            , drs[i]["email"].ToString(), "\\L", "");
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Telephone Number", "\\B", "\\L", drs[i]["Phone"].ToString(), "\\L", "", "\\L", "", "\\L", "");
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();
                // A single 10800-wide column serves as the section heading row. Each heading sits
                // in its own table between the detail tables.
                RTFFunc.DefineArray(ref Colwidth, 10800);
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Identity Information");
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();

                // The line-removal arrays and border flags are reassigned to the same values as at
                // the start, so the identity table gets full borders regardless of what earlier
                // calls left behind.
                RTFFunc.DefineArray(ref LeftLineRemove, 0);
                RTFFunc.DefineArray(ref RightLineRemove, 0);
                TopBorder = LeftBorder = RightBorder = BottomBorder = true;
                // Four columns of 2500+2500+2500+3300 = 10800 hold label/value pairs, two pairs
                // per row.
                RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(2500, 2500, 2500, 3300));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // The designation cell is hard-coded to Proprietor, matching the value stored in
                // DesignationofAuthorizedSignatory above.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Designation", "\\B", "\\L", "Proprietor", "\\L", "Director Identification Number", "\\L", "\\B", drs[i]["din"].ToString());
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "PAN", "\\B", "\\L", drs[i]["PanNo"].ToString(), "\\L", "Aadhaar Number", "\\L", "\\B", drs[i]["AadharNo"].ToString()
                                          );
                rtfDocument.MoveNextRow();
                string strIndian = "";
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Are you a citizen of India?", "\\B", "\\L", strIndian, "\\L", "Passport Number", "\\L", "\\B", drs[i]["passportno"].ToString());
                rtfDocument.MoveNextRow();

                rtfDocument.EndTable();

                RTFFunc.DefineArray(ref Colwidth, 10800);
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Residential Address");
                rtfDocument.MoveNextRow();
                rtfDocument.EndTable();


                // The address table uses alternating label and value columns of 2000 and 3400,
                // summing to 10800.
                RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(2000, 3400, 2000, 3400));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // Column-to-caption mapping follows the data table: the flatno column fills
                // Building No/Flat No and houseno fills Floor No.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Building No/Flat No", "\\B", "\\L", drs[i]["flatno"].ToString(), "\\L", "Floor No", "\\B", "\\L", drs[i]["houseno"].ToString()
                                          );
                rtfDocument.MoveNextRow();
                // The BuildingNo column fills the premises name, street fills Road/Street, and the
                // next rows read area, city, State and Pin in that order.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Name of the Premises/Building", "\\B", "\\L", drs[i]["BuildingNo"].ToString(), "\\L", "Road/Street", "\\B", "\\L", drs[i]["street"].ToString()
                                          );
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Locality/Village", "\\B", "\\L", drs[i]["area"].ToString(), "\\L", "City / District", "\\B", "\\L", drs[i]["city"].ToString()
                                          );
                rtfDocument.MoveNextRow();
                RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "State", "\\B", "\\L", drs[i]["State"].ToString(), "\\L", "PIN Code", "\\B", "\\L", drs[i]["Pin"].ToString()
                                          );
                rtfDocument.MoveNextRow();
                // The method ends with the document still open, so the caller remains responsible
                // for closing it.
                rtfDocument.EndTable();

            }


        }
    }
}
