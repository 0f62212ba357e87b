/*
 * Builds a GST REG-01 registration application as an RTF document at filepath from a DataSet of
 * named tables. It runs through the form header, Part A, Part B items 1 to 27 and the place, date
 * and signature block. Most single values come from the first tblgst row. Contact details come
 * from tblOnlineInfo, the state name from a lookup in the state table, and place and date from
 * onlineact. Every table is laid out by first setting shared class fields (column widths, border
 * flags, line-removal arrays, font size) and then calling AddTable, so those fields carry over to
 * later tables until a block changes them. Repeating lists such as addresses, bank accounts,
 * goods, services and proprietors go to separate Print_ helpers, and the finished document is
 * passed to CloseRTFweb, whose string is returned.
 */
using System;
using RTFDoc;
using System.Data;
using System.IO;

namespace GstReporting
{
    public partial class GstPrinter
    {

        #region "Print REG1"

        /// <summary>
        /// Writes the REG-01 application to filepath and returns what CloseRTFweb gives back for
        /// the finished document. Every table named below must be present in ds;
        /// DataTableCollection returns null for a missing name, and the first Rows access on it
        /// then throws. Any table may be empty; its fields then print blank cells or a zero count.
        /// </summary>
        public string Print_REG1(string filepath, DataSet ds)
        {
            // pmnam gives only a status string, read from column statu of its first row. It stays
            // empty when pmnam has no rows, and it is later passed to the proprietor and
            // authorized-signatory helpers.
            DataTable tblpmnam = ds.Tables["pmnam"];
            string pmnamStatus = "";
            if (tblpmnam.Rows.Count > 0)
            {
                pmnamStatus = tblpmnam.Rows[0]["statu"].ToString();
            }
            // These lookups go by exact table name. tblgst and onlineact are read before the old
            // output file is deleted. The other tables are first read after deletion, so if one of
            // them is absent, the NullReferenceException comes after the file at filepath is
            // already gone.
            DataTable tblgst = ds.Tables["tblgst"];
            DataTable tblAddressDetail = ds.Tables["AddressDetail"];
            DataTable tblAddlAddress = ds.Tables["AddressDetailAdd"];
            DataTable tblbankdetail = ds.Tables["bankdetail"];
            DataTable tblgoods = ds.Tables["tblgoods"];
            DataTable tblservices = ds.Tables["tblservices"];
            DataTable tblpropdetail = ds.Tables["tblpr"];
            DataTable tblpropdata = ds.Tables["propdata"];
            DataTable tblonlineact = ds.Tables["onlineact"];
            DataTable tblpmbank = ds.Tables["pmbank"];
            DataTable tbladditionalsignatory = ds.Tables["tbladditionalSignatory"];
            DataTable tblonlineinfo = ds.Tables["tblOnlineInfo"];
            DataTable tblstate = ds.Tables["state"];
            // Stored in a class field as well as the local, so any member of the class that reads
            // _tbladditionalSignatory during or after this call sees this DataSet's table until
            // another call replaces it.
            _tbladditionalSignatory = tbladditionalsignatory;
            string state = "";

            #region "Get Selected State"

            // RegStateCode from the first tblgst row is turned into a display name. With no row or
            // a code that is blank after Trim, state stays empty, and both the Part A header and
            // item 3 print a blank state cell.
            if (tblgst.Rows.Count > 0)
            {
                state = tblgst.Rows[0]["RegStateCode"].ToString();
                if (state.Trim() != "")
                {
                    // The code is quoted into a DataTable.Select filter. If no state row matches,
                    // state keeps the raw code, so the header and item 3 show the code itself. If
                    // several rows match, the first returned row supplies StateName.
                    DataRow[] dr = tblstate.Select("StateCode='" + state + "'", "");
                    if (dr.Length > 0)
                    {
                        state = dr[0]["StateName"].ToString();
                    }
                }
            }
            // returndate and returnplace are class fields. They are reset here so an earlier
            // call's values don't reach this document's signature block, and they stay empty when
            // onlineact has no rows.
            returndate = returnplace = "";
            if (tblonlineact.Rows.Count > 0)
            {
                // A non-blank ReturnDate is parsed by Convert.ToDateTime under the current culture
                // and rewritten as a two-digit day, two-digit month and four-digit year separated
                // by slashes. Text it can't parse throws FormatException before the old file is
                // touched.
                returndate = ((tblonlineact.Rows[0]["ReturnDate"].ToString().Trim() != "") ? Convert.ToDateTime(tblonlineact.Rows[0]["ReturnDate"].ToString()).ToString("dd/MM/yyyy") : "");
                returnplace = tblonlineact.Rows[0]["returnplace"].ToString();
            }
            #endregion

            // Any existing file at filepath is removed before the new document is created, so no
            // earlier output stays at that path. File.Exists returns false for a null or malformed
            // path, and then nothing is deleted.
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }

            // A new RtfDocument replaces whatever the rtfDocument field held. Every later write in
            // this method, including the final CloseRTFweb call, goes through this field.
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);
            // tmpstr, tmpstr1, tmpstr2 and tmpleft are scratch strings shared by all sections.
            // Each item overwrites or clears them before printing, so a new item that reads one
            // without assigning it first would print the previous item's value.
            string tmpstr = "";
            string tmpstr1 = tmpstr;
            string tmpstr2 = tmpstr;
            string tmpleft = tmpstr;
            // Margins are class fields holding strings, set just before PageSettings reads them by
            // reference together with the other page options. Those other options come from
            // whatever their fields hold when this call runs.
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            #region "Start of page 1 - Print Form Detail"

            // One 10800-wide column serves the full-width rows. Every width list passed through
            // DArrwid further down also adds up to 10800. For example, 6300 + 1500 + 1500 + 1500
            // and 300 + 3000 + 7500 both equal 10800.
            RTFFunc.DefineArray(ref Colwidth, new object[] { 10800 });
            // All four border flags are fields read by AddTable, so they are cleared here and the
            // title tables are added with every border flag off.
            LeftBorder = false;
            RightBorder = false;
            BottomBorder = false;
            TopBorder = false;
            FontSizeRTF = "10";
            // FontSizeRTF is a string field passed by reference together with FontSizeDOS. It is
            // 10 for the title blocks and 9 from Part A on, and the 9 stays in force to the end of
            // the method because nothing later changes it.
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Arial is selected before the title rows are written. It goes through the FontName
            // field by reference, as do most settings in this method.
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The text arguments of PrintInTable11 fill the current row's cells from left to
            // right. MoveNextRow follows each call so that the next call starts a new row.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", ("Form GST REG-01"));
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", ("[See Rule ------]"));
            rtfDocument.MoveNextRow();
            // EndTable closes the title table before the paragraph breaks. The same pattern (set
            // fields, AddTable, rows with MoveNextRow, EndTable) frames every table in the method.
            rtfDocument.EndTable();
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            // Font size and border flags are set again with the same values, so this block keeps
            // its own settings even if the title block above is changed.
            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            LeftBorder = false;
            RightBorder = false;
            BottomBorder = false;
            TopBorder = false;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", ("Application for Registration"));
            rtfDocument.MoveNextRow();
            // The exclusion wording is a fixed string printed as a single row. It takes nothing
            // from the DataSet, and the Part A heading follows in the same table.
            tmpstr = "(Other than a non-resident taxable person, a person supplying online information and data base access or retrieval services from a place outside India to a non-taxable online recipient referred to in section 14 of the Integrated Goods and Services Tax Act, a person required to deduct tax at source under section 51 and a person required to collect tax at source under section 52)";
            RTFFunc.PrintInTable11(ref rtfDocument, "\\J", tmpstr);
            rtfDocument.MoveNextRow();
            rtfDocument.NewParaGraph();
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Part - A");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            rtfDocument.NewParaGraph();

            #endregion

            #region "PART-A"

            // Part A's header row pairs the State/UT label with the looked-up state name and the
            // District label with district from the first tblgst row. District is blank when
            // tblgst has no rows.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 6300, 1500, 1500, 1500 }));
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            LeftBorder = false;
            RightBorder = false;
            BottomBorder = false;
            TopBorder = false;
            tmpstr = tmpstr1 = "";
            tmpstr1 = (tblgst.Rows.Count > 0 ? tblgst.Rows[0]["district"].ToString() : "");
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, "\\R", "State/UT –", "\\B", "\\L", state, "\\C", "District -", "\\B", "\\L", tmpstr1);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            // From here on the four border flags are set true. Because they are fields, every
            // later table keeps them on unless a block turns one off, as the item 6 declaration
            // and the signature tables do.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 300, 3000, 7500 }));
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            Codeno = (tblgst.Rows.Count > 0 ? tblgst.Rows[0]["Codeno"].ToString() : "");
            // Items (i) to (iv) each print blank when their source table has no rows. Legal name
            // and PAN come from tblgst, and email and mobile come from the first tblOnlineInfo
            // row.
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["LegalNamePAN"].ToString() : "";
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", ("(i)"), "\\L", ("Legal Name of the Business" + Environment.NewLine + "(As mentioned in PAN)"), "\\L", "\\B", tmpstr);
            rtfDocument.MoveNextRow();
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["BusPAN"].ToString() : "";
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "(ii)", "\\L", ("PAN" + Environment.NewLine + "(Enter PAN of the Business; PAN of Individual in case of Proprietorship concern)"), "\\L", "\\B", tmpstr);
            rtfDocument.MoveNextRow();
            tmpstr = tblonlineinfo.Rows.Count > 0 ? tblonlineinfo.Rows[0]["Email"].ToString() : "";
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "(iii)", "\\L", "Email Address", "\\L", "\\B", tmpstr);
            rtfDocument.MoveNextRow();
            tmpstr = tblonlineinfo.Rows.Count > 0 ? tblonlineinfo.Rows[0]["Mobileno"].ToString() : "";
            RTFFunc.PrintInTable11(ref rtfDocument, "\\C", "(iv)", "\\L", "Mobile Number", "\\L", "\\B", tmpstr);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            // The Part A note and the Part B heading share one full-width table. The note's two
            // sentences are joined by Environment.NewLine inside a single cell.
            RTFFunc.DefineArray(ref Colwidth, new object[] { 10800 });
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            tmpstr = "";
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            TopBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            tmpstr = "Note - Information submitted above is subject to online verification before proceeding to fill up Part-B." + Environment.NewLine + "Authorized signatory filing the application shall provide his mobile number and email address.";
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\J"), tmpstr);
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\B"), ("\\C"), ("Part - B"));
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();


            // Item 1 uses three columns, 500 + 3000 + 7300 = 10800. TradeName is printed as
            // stored, or blank when tblgst is empty.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 3000, 7300 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["TradeName"].ToString() : "";
            RTFFunc.PrintInTable11(ref rtfDocument, "\\L", ("1."), "\\L", ("Trade Name, if any"), "\\L", "\\B", tmpstr);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 10300 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("2."), ("\\L"), "Constitution of Business (Please Select the Appropriate)");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            // Item 2's grid has two label/box pairs per row, 4800 + 400 + 5200 + 400 = 10800. Each
            // row types a label, draws a box, types a second label and draws a second box, then
            // calls MoveNextRow.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 4800, 400, 5200, 400 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            tmpstr1 = "";
            if (tblgst.Rows.Count > 0)
            {
                // GstStatus is compared as trimmed text, not as a number. Single-digit codes match
                // with or without a leading zero, so "5" or "05" ticks Partnership. Two-digit
                // codes must match exactly, so "014" or "14.0" ticks nothing.
                tmpstr1 = tblgst.Rows[0]["GstStatus"].ToString();
            }
            // Every option repeats the same steps: select Arial, align left, type the label, align
            // centre, call CheckUncheck. Selecting Arial right before each label means its font
            // never depends on the preceding CheckUncheck call.
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            // TypeTableText takes its text by ref, and C# can't pass a string literal by ref, so
            // each label is first placed in tmpstr.
            tmpstr = "(i) Proprietorship";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            // Each box gets its own comparison, and the fourteen data-driven codes are all
            // different. So at most one box can be true for a given GstStatus, and a blank or
            // unknown status leaves all of them false.
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "1" || tmpstr1.Trim() == "01"), ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            tmpstr = "(ii) Partnership";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "5" || tmpstr1.Trim() == "05"), ("9"));
            rtfDocument.MoveNextRow();
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            tmpstr = "(iii) Hindu Undivided Family";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "3" || tmpstr1.Trim() == "03"), ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            tmpstr = "(iv) Private Limited Company";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "14"), ("9"));
            rtfDocument.MoveNextRow();
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            tmpstr = "(v) Public Limited Company";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "12"), ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            tmpstr = "(vi) Society/Club/Trust/Association of Persons";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "8" || tmpstr1.Trim() == "08"), ("9"));
            rtfDocument.MoveNextRow();
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            tmpstr = "(vii) Government Department";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "17"), ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            tmpstr = "(viii) Public Sector Undertaking";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "13"), ("9"));
            rtfDocument.MoveNextRow();
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            tmpstr = "(ix) Unlimited Company";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "11"), ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            tmpstr = "(x) Limited Liability Partnership";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "6" || tmpstr1.Trim() == "06"), ("9"));
            rtfDocument.MoveNextRow();
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            tmpstr = "(xi) Local Authority";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "16"), ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            tmpstr = "(xii) Statutory Body";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "15"), ("9"));
            rtfDocument.MoveNextRow();
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            tmpstr = "(xiii) Foreign Limited Liability Partnership";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "66"), ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            tmpstr = "(xiv) Foreign Company Registered (in India)";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "77"), ("9"));
            rtfDocument.MoveNextRow();
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            tmpstr = "(xv) Others (Please specify)";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            // Others is always passed false. The row's second pair is filled with two empty cells,
            // so the last grid row still has four cells before MoveNextRow.
            new clspcommon().CheckUncheck(rtfDocument, false, ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.Alignment(("L"));
            tmpstr = "";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Item 3 reads district again rather than reusing the Part A header value. The state
            // cell reuses the name looked up at the start; 500 + 4300 + 2000 + 2000 + 2000 =
            // 10800.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 4300, 2000, 2000, 2000 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            tmpstr = state;
            tmpstr1 = (tblgst.Rows.Count > 0 ? tblgst.Rows[0]["district"].ToString() : "");
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("3."), ("\\L"), ("Name of the State"), ("\\B"), "\\L", tmpstr, ("\\L"), ("District"), ("\\B"), "\\L", tmpstr1);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 4300, 3000, 3000 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Item 4 puts the State heading and RegWardSectorCircle in the third column and the
            // Centre heading and RegSectorWard in the fourth. The first two cells of the value row
            // are empty strings.
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("4."), ("\\L"), ("Jurisdiction"), ("\\C"), ("State"), ("\\L"), "Centre");
            rtfDocument.MoveNextRow();
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["RegWardSectorCircle"].ToString() : "";
            tmpstr1 = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["RegSectorWard"].ToString() : "";
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\C"), "", ("\\L"), "", ("\\B"), "\\C", tmpstr, ("\\B"), "\\L", tmpstr1);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Item 5 has six columns, 500 + 4300 + 500 + 400 + 500 + 4600 = 10800. The right-side
            // removal list names columns 3 to 5 and the left-side list names 4 to 6, covering the
            // boundaries between columns 3 and 6 from both sides.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 4300, 500, 400, 500, 4600 }));
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 3, 4, 5 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 4, 5, 6 });
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // IsComposition is blank when tblgst has no row. The same value drives the item 5
            // boxes and the item 6 declaration box.
            tmpstr1 = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["IsComposition"].ToString() : "";
            rtfDocument.Alignment(("L"));
            // The six cells are typed in column order: number, label, "Yes", its box, "No", its
            // box. Adding or removing a cell here would shift every later cell in the row.
            tmpstr = "5.";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("L"));
            tmpstr = "Option for Composition";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            tmpstr = "Yes";
            rtfDocument.TypeTableText(ref tmpstr);
            // Yes and No use opposite results of the same test, so exactly one of the two boxes
            // gets true. A blank IsComposition gives No.
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "1"), ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            tmpstr = "No";
            rtfDocument.TypeTableText(ref tmpstr);
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() != "1"), ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Item 6 is split over two tables. This one has BottomBorder off and holds the heading
            // and a row for the box. The next one has TopBorder off and holds the declaration
            // text, so the two print as one block.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 10300 }));
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 1 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 2 });
            BottomBorder = false;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("6."), ("\\L"), "Composition Declaration");
            rtfDocument.MoveNextRow();
            // The box is written into the first cell of the row opened by MoveNextRow, and the
            // table ends without another MoveNextRow. It uses the same test as Yes in item 5, so
            // the two are true together.
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr1.Trim() == "1"), ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);

            rtfDocument.EndTable();
            TopBorder = false;
            BottomBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            tmpstr = "I hereby declare that the aforesaid business shall abide by the conditions and restrictions specified in the Act or Rules for opting to pay tax under the composition scheme.";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // TopBorder is switched back on because it is a field. Without this line, the 6.1
            // heading and every later table would also be added with TopBorder off.
            TopBorder = true;
            RTFFunc.DefineArray(ref Colwidth, new object[] { 10800 });
            // Both removal lists are set back to {0}, the value every later block uses before a
            // table that needs no removed lines.
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The angle-bracket text in the heading is part of the literal string and prints as
            // written.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\L", ("6.1 Category of Registered Person < tick in check box>"));
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // The category table has number, text and box columns, 600 + 9800 + 400 = 10800.
            // Removal lists {1} and {2} name the boundary between the first two columns from each
            // side.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 600, 9800, 400 }));
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 1 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 2 });
            TopBorder = BottomBorder = LeftBorder = RightBorder = true;
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // CatRegPerson is read by character position. Index 0 drives the manufacturers box,
            // index 1 the Schedule II box and index 2 the other-supplier box. Any position beyond
            // the string's length keeps "N". For example, "YNY" ticks (i) and (iii), and "Y" ticks
            // only (i).
            string categoryFlags = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["CatRegPerson"].ToString() : "";
            var tmpstr2Char = categoryFlags.ToCharArray();
            string manufacturerFlag = "N";
            string scheduleFlag = "N";
            string otherSupplierFlag = "N";
            // The blank check trims the value, but the characters come from the untrimmed array.
            // So " Y" puts a space in the manufacturer flag (not ticked) and "Y" in the Schedule
            // flag. Lowercase "y" counts as ticked because each flag is upper-cased before the
            // comparison.
            if (categoryFlags.Trim() != "")
            {
                manufacturerFlag = tmpstr2Char[0].ToString();
                if (tmpstr2Char.Length > 1)
                {
                    scheduleFlag = tmpstr2Char[1].ToString();
                }
                if (tmpstr2Char.Length > 2)
                {
                    otherSupplierFlag = tmpstr2Char[2].ToString();
                }
            }

            rtfDocument.Alignment(("C"));
            // tmpstr1 holds the roman numeral while tmpstr holds the label. Both go to
            // TypeTableText by ref, so the numeral cell is typed before tmpstr is overwritten with
            // the label.
            tmpstr1 = "(i)";
            rtfDocument.TypeTableText(ref tmpstr1);
            rtfDocument.Alignment(("L"));
            tmpstr = "Manufacturers, other than manufacturers of such goods as may be notified by the Government for which option is not available";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (manufacturerFlag.Trim().ToUpper() == "Y"), ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.MoveNextRow();
            rtfDocument.Alignment(("C"));
            tmpstr1 = "(ii)";
            rtfDocument.TypeTableText(ref tmpstr1);
            rtfDocument.Alignment(("L"));
            tmpstr = "Suppliers making supplies referred to in clause (b) of paragraph 6 of Schedule II";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (scheduleFlag.Trim().ToUpper() == "Y"), ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.MoveNextRow();
            rtfDocument.Alignment(("C"));
            tmpstr1 = "(iii)";
            rtfDocument.TypeTableText(ref tmpstr1);
            rtfDocument.Alignment(("L"));
            tmpstr = "Any other supplier eligible for composition levy.";
            rtfDocument.TypeTableText(ref tmpstr);
            rtfDocument.Alignment(("C"));
            new clspcommon().CheckUncheck(rtfDocument, (otherSupplierFlag.Trim().ToUpper() == "Y"), ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            // Items 7 and 8 share a three-column table, 500 + 6300 + 4000 = 10800. Each date is
            // printed in day/month/year form when present and left blank otherwise.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 6300, 4000 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["BusComDt"].ToString() : "";
            if (tmpstr.Trim() != "")
            {
                // Convert.ToDateTime parses with the current culture. Text it can't read throws
                // FormatException, and nothing in this method catches it, so the document isn't
                // finished.
                tmpstr = Convert.ToDateTime(tmpstr).ToString("dd/MM/yyyy");
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "7.", ("\\L"), "Date of commencement of business", ("\\L"), "\\B", tmpstr);
            rtfDocument.MoveNextRow();
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["RegLiaDt"].ToString() : "";
            if (tmpstr.Trim() != "")
            {
                tmpstr = Convert.ToDateTime(tmpstr).ToString("dd/MM/yyyy");
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "8.", ("\\L"), "Date on which liability to register arises", ("\\L"), "\\B", tmpstr);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 3, 5 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 4, 6 });
            // Item 9 uses the same six-cell Yes/No layout as items 12 and 13, 500 + 6300 + 500 +
            // 1500 + 500 + 1500 = 10800. Removal lists {3, 5} and {4, 6} name the boundaries that
            // lead into each box column.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 6300, 500, 1500, 500, 1500 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfDocument.Alignment(("L"));
            tmpstr = "9.";
            rtfDocument.TypeTableText(ref tmpstr);
            tmpstr = "Are you applying for registration as a casual taxable person?";
            rtfDocument.TypeTableText(ref tmpstr);
            tmpstr = "Yes";
            rtfDocument.TypeTableText(ref tmpstr);
            // Only an IsRegCTP of "1" ticks Yes; any other value, including an empty one or no
            // tblgst row, ticks No.
            var tmpstr3 = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["IsRegCTP"].ToString() : "";
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr3.Trim().ToUpper() == "1"), ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            tmpstr = "No";
            rtfDocument.TypeTableText(ref tmpstr);
            new clspcommon().CheckUncheck(rtfDocument, (tmpstr3.Trim().ToUpper() != "1"), ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.MoveNextRow();
            // The registration period is read and formatted whatever item 9 shows. Item 10 prints
            // whatever RegFromDt and RegToDt hold, and a blank value leaves only the label.
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["RegFromDt"].ToString() : "";
            if (tmpstr.Trim() != "")
            {
                tmpstr = Convert.ToDateTime(tmpstr).ToString("dd/MM/yyyy");
            }
            tmpstr1 = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["RegToDt"].ToString() : "";
            if (tmpstr1.Trim() != "")
            {
                tmpstr1 = Convert.ToDateTime(tmpstr1).ToString("dd/MM/yyyy");
            }

            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 6300, 2000, 2000 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Environment.NewLine puts the FROM and TO labels on their own line, with the date or
            // nothing on the line below inside the same cell.
            tmpstr = "FROM" + Environment.NewLine + tmpstr;
            tmpstr1 = "TO" + Environment.NewLine + tmpstr1;
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("10."), ("\\L"), ("If selected 'Yes' in Sr. No. 9, period for which registration is required"), ("\\L"), ("\\B"), tmpstr, ("\\L"), ("\\B"), tmpstr1);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 10300 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Item 11 is only a heading in a two-column table. Its figures follow in the separate
            // four-column table below.
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("11."), ("\\L"), "If selected 'Yes' in Sr. No. 9, estimated supplies and estimated net tax liability during the period of registration");

            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            // The tax table is a header row, five tax rows, a Total row and a Payment Details row,
            // all on 500 + 4300 + 3000 + 3000 = 10800.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 4300, 3000, 3000 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Sr. No."), ("\\C"), ("Type of Tax"), ("\\L"), ("Turnover (Rs.)"), ("\\L"), ("Net Tax Liability (Rs.)"));
            rtfDocument.MoveNextRow();
            // Turnover and net liability are summed as decimals across the five tax rows. A blank
            // cell adds nothing, and a non-numeric one makes Convert.ToDecimal throw
            // FormatException. Example: IT_Turnover "1000.00", CT_Turnover "500.5" and the rest
            // blank give a turnover Total of 1500.50, because decimal addition keeps the larger
            // scale.
            decimal tmpturnover = 0, tmpnetlia = 0;
            tmpstr = tmpstr1 = "";
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["IT_Turnover"].ToString() : "";
            tmpstr1 = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["IT_NetTaxLia"].ToString() : "";
            if (tmpstr.Trim() != "")
            {
                tmpturnover += Convert.ToDecimal(tmpstr);
            }
            if (tmpstr1.Trim() != "")
            {
                tmpnetlia += Convert.ToDecimal(tmpstr1);
            }
            // Each tax row prints the stored strings unchanged, not the parsed decimals. So
            // "500.5" appears as 500.5 in its own row, even though the Total is formatted by
            // decimal.ToString.
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\C"), ("(i)"), ("\\L"), ("Integrated Tax"), ("\\B"), "\\R", tmpstr, ("\\B"), "\\R", tmpstr1);
            rtfDocument.MoveNextRow();
            tmpstr = tmpstr1 = "";
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["CT_Turnover"].ToString() : "";
            tmpstr1 = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["CT_NetTaxLia"].ToString() : "";
            if (tmpstr.Trim() != "")
            {
                tmpturnover += Convert.ToDecimal(tmpstr);
            }
            if (tmpstr1.Trim() != "")
            {
                tmpnetlia += Convert.ToDecimal(tmpstr1);
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\C"), ("(ii)"), ("\\L"), ("Central Tax"), ("\\B"), "\\R", tmpstr, ("\\B"), "\\R", tmpstr1);
            rtfDocument.MoveNextRow();

            tmpstr = tmpstr1 = "";
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["ST_Turnover"].ToString() : "";
            tmpstr1 = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["ST_NetTaxLia"].ToString() : "";
            if (tmpstr.Trim() != "")
            {
                tmpturnover += Convert.ToDecimal(tmpstr);
            }
            if (tmpstr1.Trim() != "")
            {
                tmpnetlia += Convert.ToDecimal(tmpstr1);
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\C"), ("(iii)"), ("\\L"), ("State Tax"), ("\\B"), "\\R", tmpstr, ("\\B"), "\\R", tmpstr1);
            rtfDocument.MoveNextRow();

            tmpstr = tmpstr1 = "";
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["UTT_Turnover"].ToString() : "";
            tmpstr1 = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["UTT_NetTaxLia"].ToString() : "";
            if (tmpstr.Trim() != "")
            {
                tmpturnover += Convert.ToDecimal(tmpstr);
            }
            if (tmpstr1.Trim() != "")
            {
                tmpnetlia += Convert.ToDecimal(tmpstr1);
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\C"), ("(iv)"), ("\\L"), ("UT Tax"), ("\\B"), "\\R", tmpstr, ("\\B"), "\\R", tmpstr1);
            rtfDocument.MoveNextRow();

            tmpstr = tmpstr1 = "";
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["Cess_Turnover"].ToString() : "";
            tmpstr1 = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["Cess_NetTaxLia"].ToString() : "";
            if (tmpstr.Trim() != "")
            {
                tmpturnover += Convert.ToDecimal(tmpstr);
            }
            if (tmpstr1.Trim() != "")
            {
                tmpnetlia += Convert.ToDecimal(tmpstr1);
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\C"), ("(v)"), ("\\L"), ("Cess"), ("\\B"), "\\R", tmpstr, ("\\B"), "\\R", tmpstr1);
            rtfDocument.MoveNextRow();

            // The totals are printed with decimal.ToString under the current culture. With every
            // tax cell blank, the Total row shows 0 in both columns while every tax row above
            // shows empty cells.
            tmpstr = tmpturnover.ToString();
            tmpstr1 = tmpnetlia.ToString();
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\C"), "", ("\\L"), ("Total"), ("\\B"), "\\R", tmpstr, ("\\B"), "\\R", tmpstr1);
            rtfDocument.MoveNextRow();

            tmpstr = tmpstr1 = "";
            // Payment Details prints the label with two empty value cells, because tmpstr and
            // tmpstr1 were cleared just before.
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\C"), "", ("\\L"), ("Payment Details"), ("\\B"), "\\L", tmpstr, ("\\B"), "\\L", tmpstr1);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            // The CIN, Date and Amount row is labels followed by empty value cells, across seven
            // columns, 500 + 1000 + 3300 + 1000 + 2000 + 1000 + 2000 = 10800.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 1000, 3300, 1000, 2000, 1000, 2000 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "", ("\\L"), ("CIN"), ("\\B"), "\\L", "", ("\\L"), ("Date"), ("\\B"), "\\L", "", ("\\L"), ("Amount"), ("\\B"), "\\L", "");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 3, 5 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 4, 6 });
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 6300, 500, 1500, 500, 1500 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfDocument.Alignment(("L"));
            tmpstr = "12.";
            rtfDocument.TypeTableText(ref tmpstr);
            tmpstr = "Are you applying for registration as a SEZ Unit?";
            rtfDocument.TypeTableText(ref tmpstr);
            tmpstr = "Yes";
            rtfDocument.TypeTableText(ref tmpstr);
            // Both SEZ Unit boxes are passed false whatever the data holds. The three detail rows
            // below print empty values, so item 12 carries nothing from the DataSet.
            new clspcommon().CheckUncheck(rtfDocument, false, ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            tmpstr = "No";
            rtfDocument.TypeTableText(ref tmpstr);
            new clspcommon().CheckUncheck(rtfDocument, false, ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 6300, 4000 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            tmpstr = "";
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "", ("\\L"), ("(i) Select name of SEZ"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();
            tmpstr = "";
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "", ("\\L"), ("(ii) Approval order number and date of order"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();
            // tmpstr is still the empty string set two rows above, so (iii) prints a blank value
            // as well.
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "", ("\\L"), ("(iii) Designation of approving authority"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 3, 5 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 4, 6 });
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 6300, 500, 1500, 500, 1500 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfDocument.Alignment(("L"));
            tmpstr = "13.";
            rtfDocument.TypeTableText(ref tmpstr);
            tmpstr = "Are you applying for registration as a SEZ Developer?";
            rtfDocument.TypeTableText(ref tmpstr);
            tmpstr = "Yes";
            rtfDocument.TypeTableText(ref tmpstr);
            // As in item 12, both SEZ Developer boxes get false, and the three detail rows below
            // reuse the same empty tmpstr.
            new clspcommon().CheckUncheck(rtfDocument, false, ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            tmpstr = "No";
            rtfDocument.TypeTableText(ref tmpstr);
            new clspcommon().CheckUncheck(rtfDocument, false, ("9"));
            this.FontName = "Arial";
            rtfDocument.FontName(ref this.FontName);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 6300, 4000 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            tmpstr = "";
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "", ("\\L"), ("(i) Select name of SEZ Developer"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "", ("\\L"), ("(ii) Approval order number and date of order"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "", ("\\L"), ("(iii) Designation of approving authority"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 10300 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Item 14's heading, its reason line and the item 15 heading share one two-column
            // table. The registration list that follows uses its own 5000 + 5800 layout.
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("14."), ("\\L"), "Reason to obtain registration:");
            rtfDocument.MoveNextRow();
            // RegReason (blank when tblgst has no row) is passed to getRegReason. Whatever that
            // returns is printed as the whole reason line.
            tmpstr = getRegReason(tblgst.Rows.Count > 0 ? tblgst.Rows[0]["RegReason"].ToString() : "");
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "", ("\\L"), tmpstr);
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("15."), ("\\L"), "Indicate existing registrations wherever applicable");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 5000, 5800 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            tmpstr = tmpstr1 = "";
            if (tblgst.Rows.Count > 0)
            {
                tmpstr = tblgst.Rows[0]["StateVatRegDetail"].ToString();
            }
            // The VAT line prints StateVatRegDetail as stored, or blank when tblgst has no rows.
            // Each line below follows the same pattern: label cell, then value cell.
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Registration number under Value Added Tax (TIN)"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();


            tmpstr = tmpstr1 = "";
            if (tblgst.Rows.Count > 0)
            {
                {
                    // withBlock is simply the first tblgst row. The extra braces only limit its
                    // scope, so each block can declare a withBlock of its own.
                    var withBlock = tblgst.Rows[0];
                    tmpstr = withBlock["CstRegDetail"].ToString();
                    tmpstr1 = withBlock["CstRegDate"].ToString();
                    if (tmpstr1.Trim() != "")
                    {
                        tmpstr1 = Convert.ToDateTime(tmpstr1).ToString("dd/MM/yyyy");
                    }
                }
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Central Sales Tax Registration Number"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();

            tmpstr = tmpstr1 = "";
            if (tblgst.Rows.Count > 0)
            {
                {
                    var withBlock = tblgst.Rows[0];
                    tmpstr = withBlock["EntryTaxregDetail"].ToString();
                    tmpstr1 = withBlock["EntryTaxRegDate"].ToString();
                    if (tmpstr1.Trim() != "")
                    {
                        tmpstr1 = Convert.ToDateTime(tmpstr1).ToString("dd/MM/yyyy");
                    }

                }
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Entry Tax Registration Number"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();

            tmpstr = tmpstr1 = "";
            if (tblgst.Rows.Count > 0)
            {
                {
                    var withBlock = tblgst.Rows[0];
                    tmpstr = withBlock["ETaxregDetail"].ToString();
                    tmpstr1 = withBlock["ETaxRegDate"].ToString();
                    if (tmpstr1.Trim() != "")
                    {
                        tmpstr1 = Convert.ToDateTime(tmpstr1).ToString("dd/MM/yyyy");
                    }
                }
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Entertainment Tax Registration Number"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();


            tmpstr = tmpstr1 = "";
            if (tblgst.Rows.Count > 0)
            {
                {
                    var withBlock = tblgst.Rows[0];
                    tmpstr = withBlock["HotelregDetail"].ToString();
                    tmpstr1 = withBlock["HotelRegDate"].ToString();
                    if (tmpstr1.Trim() != "")
                    {
                        tmpstr1 = Convert.ToDateTime(tmpstr1).ToString("dd/MM/yyyy");
                    }

                }
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Hotel and Luxury Tax Registration Number"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();

            tmpstr = tmpstr1 = "";
            if (tblgst.Rows.Count > 0)
            {
                {
                    var withBlock = tblgst.Rows[0];
                    tmpstr = withBlock["CentralExciseRegDetail"].ToString();
                    tmpstr1 = withBlock["CentralExciseRegDate"].ToString();
                    if (tmpstr1.Trim() != "")
                    {
                        tmpstr1 = Convert.ToDateTime(tmpstr1).ToString("dd/MM/yyyy");
                    }

                }
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Central Excise Registration Number"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();


            tmpstr = tmpstr1 = "";
            if (tblgst.Rows.Count > 0)
            {
                {
                    var withBlock = tblgst.Rows[0];
                    tmpstr = withBlock["ServiceTaxRegDetail"].ToString();
                    tmpstr1 = withBlock["ServiceTaxRegDate"].ToString();
                    if (tmpstr1.Trim() != "")
                    {
                        tmpstr1 = Convert.ToDateTime(tmpstr1).ToString("dd/MM/yyyy");
                    }

                }
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Service Tax Registration Number"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();

            tmpstr = tmpstr1 = "";
            if (tblgst.Rows.Count > 0)
            {
                {
                    var withBlock = tblgst.Rows[0];
                    tmpstr = withBlock["CinregDetail"].ToString();
                    tmpstr1 = withBlock["CinRegDate"].ToString();
                    if (tmpstr1.Trim() != "")
                    {
                        tmpstr1 = Convert.ToDateTime(tmpstr1).ToString("dd/MM/yyyy");
                    }

                }
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Corporate Identify Number/Foreign Company Registration Number"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();


            tmpstr = tmpstr1 = "";
            // The LLP identification line always prints a blank value. It reads no column from
            // tblgst.
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Limited Liability Partnership Identification Number/Foreign Limited Liability Partnership Identification Number"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();


            tmpstr = tmpstr1 = "";
            if (tblgst.Rows.Count > 0)
            {
                {
                    var withBlock = tblgst.Rows[0];
                    tmpstr = withBlock["IecregDetail"].ToString();
                    tmpstr1 = withBlock["IecregDate"].ToString();
                    if (tmpstr1.Trim() != "")
                    {
                        tmpstr1 = Convert.ToDateTime(tmpstr1).ToString("dd/MM/yyyy");
                    }

                }
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "Importer/Exporter Code Number", ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();


            tmpstr = tmpstr1 = "";
            if (tblgst.Rows.Count > 0)
            {
                {
                    var withBlock = tblgst.Rows[0];
                    tmpstr = withBlock["ExciseDetail"].ToString();
                    tmpstr1 = withBlock["ExciseDate"].ToString();
                    if (tmpstr1.Trim() != "")
                    {
                        tmpstr1 = Convert.ToDateTime(tmpstr1).ToString("dd/MM/yyyy");
                    }

                }
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Registration number under Medicinal and Toilet Preparations (Excise Duties) Act"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();


            tmpstr = tmpstr1 = "";
            // The Shops and Establishment line also always prints blank, because tmpstr was just
            // cleared and no column is read.
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Registration number under Shops and Establishment Act"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();


            tmpstr = tmpstr1 = "";
            if (tblgst.Rows.Count > 0)
            {
                {
                    var withBlock = tblgst.Rows[0];
                    tmpstr = withBlock["TRId"].ToString();
                    tmpstr1 = withBlock["TR_Date"].ToString();
                    if (tmpstr1.Trim() != "")
                    {
                        tmpstr1 = Convert.ToDateTime(tmpstr1).ToString("dd/MM/yyyy");
                    }

                }
            }
            // The Temporary ID line prints TRId from the first tblgst row.
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Temporary ID, if any"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();


            tmpstr = tmpstr1 = "";
            if (tblgst.Rows.Count > 0)
            {
                {
                    var withBlock = tblgst.Rows[0];
                    tmpstr = withBlock["OtherDetail_No"].ToString();
                    tmpstr1 = withBlock["OtherDetail_Date"].ToString();
                    if (tmpstr1.Trim() != "")
                    {
                        tmpstr1 = Convert.ToDateTime(tmpstr1).ToString("dd/MM/yyyy");
                    }

                }
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Others (Please specify)"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 10300 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("16."), ("\\L"), "(a) Address of Principal Place of Business");
            rtfDocument.MoveNextRow();
            // Item 16's heading row is written here. The principal address rows are then produced
            // by Print_Principal_Place_of_BusinessReg1 from the AddressDetail table.
            Print_Principal_Place_of_BusinessReg1(tblAddressDetail);

            // The removal lists and widths are set again for the item 17 heading, so that table
            // doesn't depend on what those fields hold after the address helper returns.
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 10300 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("17."), ("\\L"), "Details of Bank Accounts (s)");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 9000, 1800 }));

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The account count is the number of rows in pmbank, so an empty table prints 0.
            // Print_TotalBank then receives the same pmbank table for the account rows.
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Total number of Bank Accounts maintained by the applicant for conducting business"), ("\\L"), tblpmbank.Rows.Count.ToString());
            rtfDocument.MoveNextRow();
            Print_TotalBank(tblpmbank);

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 10300 }));
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Items 18 and 19 each end their heading table before calling their helper, which
            // receives the goods or services table on its own.
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("18."), ("\\L"), "Details of the Goods supplied by the Business");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            Print_Details_of_Good_Services_suppliedReg1(tblgoods);

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 10300 }));
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("19."), ("\\L"), "Details of Services supplied by the Business.");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            Print_Details_of_Services_suppliedReg1(tblservices);

            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 10300 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("20."), ("\\L"), "Details of Additional Place(s) of Business");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 9000, 1800 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The number of additional places is the row count of AddressDetailAdd, printed as 0
            // when the table is empty. That table then goes to
            // Print_Additional_Place_of_BusinessReg1.
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Number of additional places"), ("\\L"), tblAddlAddress.Rows.Count.ToString());
            rtfDocument.MoveNextRow();
            Print_Additional_Place_of_BusinessReg1(tblAddlAddress);

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 10300 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("21"), ("\\L"), "Details of Proprietor/all Partners/Karta/Managing Directors and whole time Director/Members of Managing Committee of Associations/Board of Trustees etc.");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // Item 21 passes tblpr, propdata and the pmnam status from the start of the method to
            // Print_DetailsofProprietor.
            Print_DetailsofProprietor(tblpropdetail, tblpropdata, pmnamStatus);

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 10300 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("22"), ("\\L"), "Details of Authorized Signatory");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // PropAuthorised comes from the first tblgst row, blank when there is none.
            Print_DetailsofPrimaryAuthorizedSignatory(tblpropdetail, tblpropdata, pmnamStatus, tblgst.Rows.Count > 0 ? tblgst.Rows[0]["PropAuthorised"].ToString() : "");

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 10300 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("23"), ("\\L"), "Details of Authorized Representative");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();



            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 2500, 8300 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Item 23's details all come from AuthoRep columns of the first tblgst row, each blank
            // when tblgst has no rows. The enrolment ID comes first, then the alternative PAN,
            // Aadhaar and name fields.
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["AuthoRepEnrollmentId"].ToString() : "";
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Enrolment ID, if available"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            RTFFunc.DefineArray(ref Colwidth, new object[] { 10800 });
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Provide following details, if enrolment ID is not available"));
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 2500, 8300 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["AuthoRepPAN"].ToString() : "";
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("PAN"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["AuthoRepAadhaar"].ToString() : "";
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Aadhaar, if PAN is not available"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();


            // The name table has four columns, 2500 + 2700 + 2700 + 2900 = 10800. Its first row
            // leaves the first cell empty above the Name of Person label.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 2500, 2700, 2700, 2900 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["AuthoRepFirstName"].ToString() : "";
            tmpstr1 = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["AuthoRepMiddleName"].ToString() : "";
            tmpstr2 = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["AuthoRepLastName"].ToString() : "";
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "", ("\\L"), ("First Name"), ("\\L"), ("Middle Name"), ("\\L"), "Last Name");
            rtfDocument.MoveNextRow();
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Name of Person"), ("\\B"), "\\L", tmpstr, ("\\B"), "\\L", tmpstr1, ("\\B"), "\\L", tmpstr2);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 2500, 8300 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            tmpstr1 = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["AuthoRepDesig_Status"].ToString() : "";
            tmpstr = "";
            // AuthoRepDesig_Status is trimmed and upper-cased, then compared with six codes that
            // are also upper-cased, so "cah", "CAH" and " Cah " all give the Chartered Accountant
            // text. The codes differ, so at most one of the separate ifs assigns, and any other
            // value prints blank.
            if (string.Equals(tmpstr1.Trim().ToUpper(), "cah".ToUpper()))
            {
                tmpstr = "Chartered Accountant holding COP";
            }

            if (string.Equals(tmpstr1.Trim().ToUpper(), "csh".ToUpper()))
            {
                tmpstr = "Company Secretary holding COP";
            }
            if (string.Equals(tmpstr1.Trim().ToUpper(), "CTA".ToUpper()))
            {
                tmpstr = "Cost Accountant holding COP";
            }
            if (string.Equals(tmpstr1.Trim().ToUpper(), "lcip".ToUpper()))
            {
                tmpstr = "Lawyer currently licensed to practise";
            }

            if (string.Equals(tmpstr1.Trim().ToUpper(), "re".ToUpper()))
            {
                tmpstr = "Retired employee of Centre / State Revenue Department";
            }
            if (string.Equals(tmpstr1.Trim().ToUpper(), "oth".ToUpper()))
            {
                tmpstr = "Others";
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Designation / Status"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();

            tmpstr1 = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["AuthoRepMobileNo"].ToString() : "";
            // Mobile number and email are printed as stored, reusing tmpstr1 and tmpstr2 now that
            // the designation has been written.
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Mobile Number"), ("\\B"), "\\L", tmpstr1);
            rtfDocument.MoveNextRow();

            tmpstr2 = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["AuthoRepEmail"].ToString() : "";
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Email address"), ("\\B"), "\\L", tmpstr2);
            rtfDocument.MoveNextRow();

            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 2500, 2700, 2700, 2900 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Phone and fax each join the STD code and the number with a hyphen when the STD code
            // is non-blank; otherwise the number prints alone. For example, STD "11" with number
            // "2345" prints 11-2345, a blank STD with "2345" prints 2345, and both blank print
            // nothing.
            tmpstr = tmpstr1 = tmpstr2 = tmpleft = "";
            if (tblgst.Rows.Count > 0)
            {
                {
                    var withBlock = tblgst.Rows[0];
                    tmpstr = withBlock["AuthoRepPhoneSTD"].ToString();
                    if (tmpstr.Trim() != "")
                    {
                        tmpstr = tmpstr + "-" + tblgst.Rows[0]["AuthoRepPhone"].ToString();
                    }
                    else
                    {
                        tmpstr = tblgst.Rows[0]["AuthoRepPhone"].ToString();
                    }
                    tmpstr1 = tblgst.Rows[0]["AuthoRepFaxSTD"].ToString();
                    if (tmpstr1.Trim() != "")
                    {
                        tmpstr1 = tmpstr1 + "-" + tblgst.Rows[0]["AuthoRepFax"].ToString();
                    }
                    else
                    {
                        tmpstr1 = tblgst.Rows[0]["AuthoRepFax"].ToString();
                    }
                }
            }
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Telephone No. with STD"), ("\\B"), "\\L", tmpstr, ("\\L"), "FAX No. with STD", ("\\B"), "\\L", tmpstr1);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 10300 }));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("24"), ("\\L"), "State Specific Information");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            // Item 24 has three columns, 500 + 5500 + 4800 = 10800, with removal lists {2} and
            // {1}. Each row leaves the first cell empty before its label and value.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 5500, 4800 }));
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 2 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 1 });
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["ProTaxECNo"].ToString() : "";
            RTFFunc.PrintInTable11(ref rtfDocument, "", ("\\L"), ("Profession Tax Enrolment Code (EC) No."), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["ProTaxRCNo"].ToString() : "";
            RTFFunc.PrintInTable11(ref rtfDocument, "", ("\\L"), ("Profession Tax Registration Certificate (RC) No."), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["StateExciseLicNo"].ToString() : "";
            // The label for the excise licence row is the literal text StateExciseLicNo, printed
            // exactly as written.
            RTFFunc.PrintInTable11(ref rtfDocument, "", ("\\L"), ("StateExciseLicNo"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();
            tmpstr = tblgst.Rows.Count > 0 ? tblgst.Rows[0]["StateNameOfPerson"].ToString() : "";
            RTFFunc.PrintInTable11(ref rtfDocument, "", ("\\L"), ("Name of the person whose name Excise License is held"), ("\\B"), "\\L", tmpstr);
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();
            // The removal lists go back to {0} so the document-upload table below doesn't carry
            // item 24's settings.
            RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 0 });
            RTFFunc.DefineArray(ref RightLineRemove, new object[] { 0 });

            #endregion

#region "DocUpload"

RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 500, 10300 }));
rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
// Items 25 to 27 are fixed wording in one two-column table. None of them reads the DataSet, and
// the angle-bracket phrase in the consent text is printed as written.
RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("25."), ("\\L"), "Document Upload");
rtfDocument.MoveNextRow();
tmpstr = "A customized list of documents required to be uploaded (refer Rule …. /) as per the field values in the form.";
RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "", ("\\L"), tmpstr);
rtfDocument.MoveNextRow();
RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("26."), ("\\L"), "Consent");
rtfDocument.MoveNextRow();
tmpstr = "I on behalf of the holder of Aadhaar number <pre-filled based on Aadhaar number provided in the form> give consent to “Goods and Services Tax Network” to obtain my details from UIDAI for the purpose of authentication. “Goods and Services Tax Network” has informed me that identity information would only be used for validating identity of the Aadhaar holder and will be shared with Central Identities Data Repository only for the purpose of authentication.";
RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "", ("\\J"), tmpstr);
rtfDocument.MoveNextRow();
RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("27."), ("\\L"), "Verification (by authorized signatory)");
rtfDocument.MoveNextRow();
tmpstr = "I hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my knowledge and belief and nothing has been concealed therefrom";
RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "", ("\\J"), tmpstr);
rtfDocument.MoveNextRow();
rtfDocument.EndTable();
#endregion


rtfDocument.NewParaGraph();
rtfDocument.NewParaGraph();
// The signature table turns TopBorder and BottomBorder off. LeftBorder and RightBorder still hold
// true from the 6.1 category table, and the removal lists name both columns from each side.
TopBorder = BottomBorder = false;
RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2 });
RTFFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2 });
RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 6500, 4300 }));
rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
// "Signature" sits in the second column, 6500 + 4300 = 10800, with an empty first cell to its
// left.
RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), "", ("\\C"), "Signature");
rtfDocument.MoveNextRow();
rtfDocument.EndTable();
rtfDocument.NewParaGraph();
rtfDocument.NewParaGraph();
RTFFunc.DefineArray(ref LeftLineRemove, new object[] { 1, 2, 3, 4 });
RTFFunc.DefineArray(ref RightLineRemove, new object[] { 1, 2, 3, 4 });
// The place and date block has four columns, 1000 + 2000 + 3500 + 4300 = 10800. Its removal lists
// name all four columns from both sides.
RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(new object[] { 1000, 2000, 3500, 4300 }));
rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

// A returndate of 01/01/1900 is replaced by today's date from DateTime.Now in the same
// day/month/year form. An empty returndate stays empty and prints a blank Date cell.
if (returndate == "01/01/1900")
{
    returndate = DateTime.Now.ToString("dd/MM/yyyy");
}

// NameofAuthorizedSignatory and DesignationofAuthorizedSignatory are class fields that this method
// doesn't assign. They print whatever they hold when this row is written, which is after the
// signatory helper calls above.
RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Place"), ("\\B"), "\\L", returnplace, ("\\L"), ("Name of the Authorized Signatory"), ("\\B"), "\\L", NameofAuthorizedSignatory);
rtfDocument.MoveNextRow();
RTFFunc.PrintInTable11(ref rtfDocument, ("\\L"), ("Date"), ("\\B"), "\\L", returndate, ("\\L"), ("Designation/Status"), ("\\B"), "\\L", DesignationofAuthorizedSignatory);
rtfDocument.MoveNextRow();
rtfDocument.EndTable();
// CloseRTFweb receives the rtfDocument field by reference, and the string it returns becomes this
// method's result.
return comanFunc.CloseRTFweb(ref rtfDocument);
}

        #endregion
    }
}
