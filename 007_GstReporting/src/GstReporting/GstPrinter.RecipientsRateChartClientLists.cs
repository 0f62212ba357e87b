/*
 * Builds RTF reports for a GST practice: recipient, supplier or e-commerce operator lists, an item
 * rate chart, and three client lists (all clients, cancelled registrations, and QRMP quarterly
 * options). Each public report method follows the same sequence: delete any file at the target
 * path, create a new RtfDocument on that path, set margins and page orientation, print a centred
 * title through a header helper, open a bordered table with a column-width array, write one
 * numbered row per data row, end the table, and hand the document to comanFunc.CloseRTFweb for the
 * return value. The methods share state through fields of this partial class, such as rtfDocument,
 * Colwidth, the border flags, FontSizeRTF and nsort, so two reports must not be built at the same
 * time on one instance. Every report reads only the first table of the supplied DataSet.
 */
using System;
using System.IO;
using RTFDoc;
using System.Data;
using System.Collections.Generic;
using System.Web;
namespace GstReporting
{
    public partial class GstPrinter
    {
        #region Utility
        /// <summary>
        /// Writes a bold, centred title at size 11 and two paragraph breaks, then a one-row
        /// bordered table of five bold header cells (S.No., Code, Name, GSTIN, UDIN) at size 9. The
        /// table is ended straight away, so the caller must open its own body table with matching
        /// widths.
        /// </summary>
        private void printHeaderListofCl_9C(RtfDocument mrtf, string Title)
        {
            bool boldset = true;
            mrtf.Alignment("C");
            mrtf.FontBold(ref boldset);
            string strp = Title;
            // FontSizeRTF is a shared field passed by ref, so this value stays set for whatever is
            // printed after the header.
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            mrtf.TypeText(ref strp);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            TableAlignment = "C";
            // The chained assignment turns on all four border fields, which AddTable reads below;
            // they stay true on this instance until another method resets them.
            TopBorder = LeftBorder = RightBorder = BottomBorder = true;
            // Five widths, one per header cell printed below; adding or removing a header cell
            // needs a matching change here.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 1400, 4400, 2000, 2800));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                 ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                 ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                 inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // Each cell is given as format codes followed by its text; here every header cell
            // carries "\\B" and "\\C" before the label.
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "S.No.", "\\B", "\\C", "Code", "\\B", "\\C", "Name", "\\B", "\\C", "GSTIN", "\\B", "\\C", "UDIN");
            // MoveNextRow completes the header row before EndTable closes the one-row table.
            mrtf.MoveNextRow();
            mrtf.EndTable();
        }
        /// <summary>
        /// Same layout as the client-list header above, but with six columns including a PAN column
        /// and a two-line "Turnover (Auto Calculated)" heading. The _year argument is accepted but
        /// not read in this body.
        /// </summary>
        private void printHeaderturnovercompositiondealer(RtfDocument mrtf, string Title, int _year)
        {
            bool boldset = true;
            mrtf.Alignment("C");
            mrtf.FontBold(ref boldset);
            string strp = Title;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            mrtf.TypeText(ref strp);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            TableAlignment = "C";
            TopBorder = LeftBorder = RightBorder = BottomBorder = true;
            // Six widths for the six header cells below.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 1500, 2000, 1400, 3800, 1500));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                 ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                 ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                 inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // Environment.NewLine inside the cell text splits the last header over two lines.
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "S.No.", "\\B", "\\C", "PAN", "\\B", "\\C", "GSTIN", "\\B", "\\C", "Code", "\\B", "\\C", "Trade Name/Legal Name", "\\B", "\\C", "Turnover" + Environment.NewLine + "(Auto Calculated)");
            mrtf.MoveNextRow();
            mrtf.EndTable();
        }
        #endregion
        #region "Recipients Details"
        /// <summary>
        /// Builds a party list whose title and columns depend on dtlType, compared after trimming
        /// and upper-casing: "R" gives Recipients Details, "S" Suppliers Details and "ECOM"
        /// E-Commerce Operator Details. Any other value leaves the title line empty and uses the
        /// six-column layout. Returns the value of comanFunc.CloseRTFweb.
        /// </summary>
        public string print_RecipientsDetails(string filepath, DataSet ds, string companyname, string ffyear, string dtlType)
        {
            bool boldset = false;

            // Deletes any existing file first so the new document is written to an empty path.
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }
            // The document object is a field, so this replaces any document left from an earlier
            // report on the same instance.
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 0;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            string strtl = "";
            // The three checks are independent ifs; since the values differ, at most one of them
            // matches.
            if (dtlType.Trim().ToUpper() == "R")
            {
                strtl = "Recipients Details";
            }
            if (dtlType.Trim().ToUpper() == "S")
            {
                strtl = "Suppliers Details";
            }
            if (dtlType.Trim().ToUpper() == "ECOM")
            {
                strtl = "E-Commerce Operator Details";
            }
            // For example companyname "ABC", dtlType "s" and ffyear "2021-22" give "ABC", a line
            // break, then "Suppliers Details for 2021-22".
            string strp = companyname + Environment.NewLine + strtl;
            // A blank or whitespace-only ffyear drops the " for ..." suffix.
            if (ffyear.Trim() != "")
            {
                strp = strp + " for " + ffyear;
            }
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            // The header helper is called twice, first with true and then with false; its body
            // decides what each call prints.
            printHeaderRecDetail(rtfDocument, true, strp, dtlType);
            printHeaderRecDetail(rtfDocument, false, strp, dtlType);
            // boldset is false here, so body rows are printed in normal weight after the bold
            // header.
            rtfDocument.FontBold(ref boldset);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            DataTable dt567 = ds.Tables[0];
            string SortString1 = "";
            // An empty filter and empty sort return every row of the first table; rows stay in
            // table order because no sort column is given.
            DataRow[] dr567 = dt567.Select("", SortString1);

            // Running serial number for the first column, starting at 1 for the first row.
            int cnt1 = 0;
            // The ECOM layout has five columns and leaves out PartyType, and the Name column is
            // widened from 3000 to 5000 to fill the space.
            if (dtlType.Trim().ToUpper() == "ECOM")
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 2200, 1000, 5000, 2100));
            }
            else
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 2200, 1000, 3000, 2000, 2100));
            }
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                          ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                          ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                          inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // An empty table produces only the title and a table with no body rows.
            for (int ii = 0; ii < dr567.Length; ii++)
            {
                cnt1 = cnt1 + 1;
                if (dtlType.Trim().ToUpper() == "ECOM")
                {
                    // Column names GSTIN_UID, vl, name and state must exist in the row, or the
                    // indexer throws; the else branch also needs PartyType.
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", cnt1.ToString(), "\\L", dr567[ii]["GSTIN_UID"].ToString(), "\\L", dr567[ii]["vl"].ToString(), "\\L", dr567[ii]["name"].ToString(), "\\L", dr567[ii]["state"].ToString());
                }
                else
                {
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", cnt1.ToString(), "\\L", dr567[ii]["GSTIN_UID"].ToString(), "\\L", dr567[ii]["vl"].ToString(), "\\L", dr567[ii]["name"].ToString(), "\\L", dr567[ii]["PartyType"].ToString(), "\\L", dr567[ii]["state"].ToString());
                }
                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();

            // The document is closed and converted by comanFunc.CloseRTFweb, whose result is
            // returned to the caller unchanged.
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        #endregion        
        #region "Rate Chart"
        /// <summary>
        /// Prints the GST rate chart: one row per item, with HSN or chapter code, a narration, item
        /// type, unit name, four tax rates and the applicable-from and applicable-up-to values.
        /// Rows keep the order of the first table because no sort is given.
        /// </summary>
        public string print_RateChart(string filepath, DataSet ds, string companyname, string ffyear)
        {
            bool boldset = false;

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
            // Orientation 1 is the value also used by the wide client lists below, while the
            // recipients and QRMP reports use 0.
            pageorientation = 1;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            // The title has no year, so the same heading is printed whatever period the rates
            // cover.
            string strp = companyname + Environment.NewLine + "GST RATE CHART ";
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            printHeaderRatechart(rtfDocument, true, strp);
            printHeaderRatechart(rtfDocument, false, strp);
            rtfDocument.FontBold(ref boldset);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            DataTable dt567 = ds.Tables[0];
            string SortString1 = "";
            DataRow[] dr567 = dt567.Select("", SortString1);
            int cnt1 = 0;
            // Eleven widths for the eleven cells printed per row below; the counts must stay
            // equal.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1500, 4000, 1000, 1200,1200,1200,1200,1200,1400,1400));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                          ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                          ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                          inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            string narr = "";
            for (int ii = 0; ii < dr567.Length; ii++)
            {
                cnt1 = cnt1 + 1;
                // The narration joins Description and ItemName with a single space, so an empty
                // Description leaves a leading space.
                narr = dr567[ii]["Description"].ToString() + " " + dr567[ii]["ItemName"].ToString();
                // The UNIT code is passed through getUnit, so an unknown code prints as an empty
                // cell; the four rate columns use "\\R", like the serial number.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\R", cnt1.ToString(), "\\L", dr567[ii]["HSNChapterCode"].ToString(), "\\L", narr, "\\L", dr567[ii]["ItemTypeText"].ToString(), "\\L", getUnit(dr567[ii]["UNIT"].ToString())
                    , "\\R", dr567[ii]["IGSTRate"].ToString(), "\\R", dr567[ii]["CGSTRate"].ToString(), "\\R", dr567[ii]["SGSTRate"].ToString(), "\\R", dr567[ii]["CESSRate"].ToString()
                    , "\\L", dr567[ii]["ApplicableFrom"].ToString(), "\\L", dr567[ii]["ApplicableUpto"].ToString());
                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();
            // The return value comes from CloseRTFweb, as in every report here.
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        #endregion
        /// <summary>
        /// Turns a unit code into its spelled-out name after trimming and upper-casing, so " kgs "
        /// gives "KILOGRAMS" and "nos" gives "NUMBERS". Codes not in the list, and empty input,
        /// return an empty string. A null argument would throw at Trim.
        /// </summary>
        private string getUnit(string str)
        {
            // Starts empty so an unmatched code falls through every check and returns "".
            string rett = "";
            // Every line is a separate if, so the input is trimmed and upper-cased again for each
            // one; at most one of them can match because the codes are all different.
            if (str.Trim().ToUpper() == "BAG") { rett = "BAG"; }
            if (str.Trim().ToUpper() == "BGS") { rett = "BAGS"; }
            if (str.Trim().ToUpper() == "BKL") { rett = "BUCKLES"; }
            if (str.Trim().ToUpper() == "BOX") { rett = "BOX"; }
            if (str.Trim().ToUpper() == "BTL") { rett = "BOTTLES"; }
            if (str.Trim().ToUpper() == "BUN") { rett = "BUNCHES"; }
            if (str.Trim().ToUpper() == "CBM") { rett = "CUBIC METER"; }
            if (str.Trim().ToUpper() == "CCM") { rett = "CUBIC CENTIMETER"; }
            if (str.Trim().ToUpper() == "CIN") { rett = "CUBIC INCHES"; }
            if (str.Trim().ToUpper() == "CMS") { rett = "CENTIMETER"; }
            if (str.Trim().ToUpper() == "CQM") { rett = "CUBIC METERS"; }
            if (str.Trim().ToUpper() == "CTN") { rett = "CARTON"; }
            if (str.Trim().ToUpper() == "DOZ") { rett = "DOZEN"; }
            if (str.Trim().ToUpper() == "DRM") { rett = "DRUM"; }
            if (str.Trim().ToUpper() == "FTS") { rett = "FEET"; }
            if (str.Trim().ToUpper() == "GGR") { rett = "GREAT GROSS"; }
            if (str.Trim().ToUpper() == "GMS") { rett = "GRAMS"; }
            if (str.Trim().ToUpper() == "GRS") { rett = "GROSS"; }
            if (str.Trim().ToUpper() == "GYD") { rett = "GROSS YARDS"; }
            if (str.Trim().ToUpper() == "HKS") { rett = "HANKS"; }
            if (str.Trim().ToUpper() == "INC") { rett = "INCHES"; }
            if (str.Trim().ToUpper() == "KGS") { rett = "KILOGRAMS"; }
            if (str.Trim().ToUpper() == "KLR") { rett = "KILOLITER"; }
            if (str.Trim().ToUpper() == "KME") { rett = "KILOMETERS"; }
            if (str.Trim().ToUpper() == "LBS") { rett = "POUNDS"; }
            if (str.Trim().ToUpper() == "LOT") { rett = "LOTS"; }
            if (str.Trim().ToUpper() == "LTR") { rett = "LITERS"; }
            if (str.Trim().ToUpper() == "MGS") { rett = "MILLI GRAMS"; }
            if (str.Trim().ToUpper() == "MTR") { rett = "METER"; }
            if (str.Trim().ToUpper() == "MTS") { rett = "METRIC TON"; }
            if (str.Trim().ToUpper() == "NOS") { rett = "NUMBERS"; }
            if (str.Trim().ToUpper() == "ODD") { rett = "ODDS"; }
            if (str.Trim().ToUpper() == "PAC") { rett = "PACKS"; }
            if (str.Trim().ToUpper() == "PCS") { rett = "PIECES"; }
            if (str.Trim().ToUpper() == "ROL") { rett = "ROLLS"; }
            if (str.Trim().ToUpper() == "SDM") { rett = "DECAMETER SQUARE"; }
            if (str.Trim().ToUpper() == "SET") { rett = "SETS"; }
            if (str.Trim().ToUpper() == "SHT") { rett = "SHEETS"; }
            if (str.Trim().ToUpper() == "SQF") { rett = "SQUARE FEET"; }
            if (str.Trim().ToUpper() == "SQI") { rett = "SQUARE INCHES"; }
            if (str.Trim().ToUpper() == "SQM") { rett = "SQUARE METER"; }
            if (str.Trim().ToUpper() == "SQY") { rett = "SQUARE YARDS"; }
            if (str.Trim().ToUpper() == "TBS") { rett = "TABLETS"; }
            if (str.Trim().ToUpper() == "THD") { rett = "THOUSANDS"; }
            if (str.Trim().ToUpper() == "TOL") { rett = "TOLA"; }
            if (str.Trim().ToUpper() == "TON") { rett = "GREAT BRITAIN TON"; }
            if (str.Trim().ToUpper() == "TUB") { rett = "TUBES"; }
            if (str.Trim().ToUpper() == "UGS") { rett = "US GALLONS"; }
            if (str.Trim().ToUpper() == "UNT") { rett = "UNITS"; }
            if (str.Trim().ToUpper() == "VLS") { rett = "VIALS"; }
            if (str.Trim().ToUpper() == "YDS") { rett = "YARDS"; }
            // Only the last matching assignment would count, but with distinct codes there is
            // never more than one.
            return rett;
        }
        #region "List of Client"

        /// <summary>
        /// Lists all clients with code, business name, GSTIN, registration date, address, phone,
        /// e-mail and an ACTIVE or CANCELLED status. The AssYear argument is accepted but not read
        /// in this body.
        /// </summary>
        public string print_ListofClient(string filepath, DataSet ds, int AssYear)
        {
            bool boldset = false;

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
            string strp = "List of Client in GST";
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            printHeader(rtfDocument, true, strp);
            printHeader(rtfDocument, false, strp);
            rtfDocument.FontBold(ref boldset);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            DataTable dt567 = ds.Tables[0];
            // Sort order depends on the nsort field: 1 sorts by businessnm, any other value by
            // codeno, both ascending.
            string SortString1 = "codeno";
            if (nsort == 1)
            {
                SortString1 = "businessnm";
            }
            // Select with an empty filter returns all rows, ordered by the chosen column.
            DataRow[] dr567 = dt567.Select("", SortString1);
            int cnt1 = 0;
            // Nine widths match the nine cells written per row below.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 1400, 2800, 2000, 1400, 2500,1500, 2000,1300));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                          ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                          ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                          inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            string gtdt = "";
            string gtdtto = "";
            for (int ii = 0; ii < dr567.Length; ii++)
            {
                cnt1 = cnt1 + 1;
                // An empty or DBNull gstin_date gives "" and prints an empty cell; any other text
                // must be a valid date, or Convert.ToDateTime throws and the report is not
                // produced.
                gtdt = dr567[ii]["gstin_date"].ToString();
                if (gtdt.Trim() != "")
                {
                    // Dates are reprinted day first, for example a stored 2019-07-15 becomes
                    // "15/07/2019".
                    gtdt = Convert.ToDateTime(gtdt).ToString("dd/MM/yyyy");
                }
                gtdtto = dr567[ii]["gstin_cndate"].ToString();
                if (gtdtto.Trim() != "")
                {
                    gtdtto =Convert.ToDateTime(gtdtto).ToString("dd/MM/yyyy");
                }
                // A cancellation date that formats as 01/01/1900 is treated as no cancellation, so
                // such rows count as ACTIVE.
                if (gtdtto == "01/01/1900")
                {
                    gtdtto = "";
                }
                // The date itself is not printed here: any remaining cancellation date becomes
                // "CANCELLED" and an empty one "ACTIVE".
                if (gtdtto.Trim() != "")
                {
                    gtdtto = "CANCELLED";
                }
                else
                {
                    gtdtto = "ACTIVE";
                }               
                // Address and phone are both derived from the address field by return_address and
                // return_Phone, and the e-mail cell from the cntmob field through return_Email,
                // trimmed after the call.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\R", cnt1.ToString(), "\\L", dr567[ii]["codeno"].ToString(), "\\L", dr567[ii]["businessnm"].ToString(),
                    "\\L", dr567[ii]["GSTIN"].ToString(),
                    "\\L", gtdt,
                    "\\L", return_address(dr567[ii]["address"].ToString()),
                    "\\L", return_Phone(dr567[ii]["address"].ToString()),
                    "\\L", return_Email(dr567[ii]["cntmob"].ToString()).Trim(),
                    "\\L", gtdtto);
                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        #endregion
        #region Register Cancel
        /// <summary>
        /// Client list for cancelled registrations: same data source, sorting and date handling as
        /// print_ListofClient, but the cancellation date is printed as a date in its own column
        /// instead of being reduced to a status. Rows are not filtered here, so only the rows in
        /// the first table decide which clients appear.
        /// </summary>
        public string print_ListofClientRegCan(string filepath, DataSet ds, int AssYear)
        {
            bool boldset = false;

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
            // The title text is printed exactly as written here.
            string strp = "List of Client in GST (Regstration Cancel)";
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            printHeaderRegCan(rtfDocument, true, strp);
            printHeaderRegCan(rtfDocument, false, strp);
            rtfDocument.FontBold(ref boldset);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            DataTable dt567 = ds.Tables[0];
            string SortString1 = "codeno";
            if (nsort == 1)
            {
                SortString1 = "businessnm";
            }
            DataRow[] dr567 = dt567.Select("", SortString1);
            int cnt1 = 0;
            // Nine widths for nine cells: serial, code, name, GSTIN, registration date,
            // cancellation date, address, phone and e-mail.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 1400, 2600, 2000,1400, 1400, 2600, 1500, 2000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                          ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                          ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                          inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            string gtdt = "";
            string gtdtto = "";
            for (int ii = 0; ii < dr567.Length; ii++)
            {
                cnt1 = cnt1 + 1;
                gtdt = dr567[ii]["gstin_date"].ToString();
                if (gtdt.Trim() != "")
                {
                    gtdt = Convert.ToDateTime(gtdt).ToString("dd/MM/yyyy");
                }
                // A blank gstin_cndate prints as an empty cell; unlike the all-client list, a
                // 01/01/1900 value is printed as that date rather than cleared.
                gtdtto = dr567[ii]["gstin_cndate"].ToString();
                if (gtdtto.Trim() != "")
                {
                    gtdtto = Convert.ToDateTime(gtdtto).ToString("dd/MM/yyyy");
                }
                    // Cell order differs from print_ListofClient: the cancellation date follows
                    // the registration date and comes before the address.
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\R", cnt1.ToString(), "\\L", dr567[ii]["codeno"].ToString(), "\\L", dr567[ii]["businessnm"].ToString()
                    , "\\L", dr567[ii]["GSTIN"].ToString()
                    , "\\L", gtdt
                    ,"\\L", gtdtto
                    , "\\L", return_address(dr567[ii]["address"].ToString())
                    , "\\L", return_Phone(dr567[ii]["address"].ToString())
                    , "\\L", return_Email(dr567[ii]["cntmob"].ToString()).Trim());
                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        #endregion
        #region Registered QRMP
        /// <summary>
        /// Convenience overload that supplies the default caption for the QRMP client list.
        /// </summary>
        public string print_ListofClientQRMP(string filepath, DataSet ds, int AssYear)
        {

            return print_ListofClientQRMP(filepath, ds, AssYear, "List of Client in GST (QRMP Scheme Applicable)");
        }
        /// <summary>
        /// Lists clients with their QRMP options per quarter for the financial year starting in
        /// AssYear, under the given caption. For AssYear 2020 only the fourth-quarter option is
        /// shown; for any other year all four quarters are. A legend and a note are added below the
        /// table.
        /// </summary>
        public string print_ListofClientQRMP(string filepath, DataSet ds, int AssYear,string caption)
        {           
            bool boldset = false;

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
            // Orientation 0, the same as the recipients report and unlike the other client lists.
            pageorientation = 0;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            // The year range is built from AssYear, for example 2021 gives "2021-2022".
            string strpYr = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
            string strp = caption+ Environment.NewLine + "Financial Year: " + strpYr;
            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            printHeaderQRMP(rtfDocument, true, strp,AssYear);
            printHeaderQRMP(rtfDocument, false, strp,AssYear);
            rtfDocument.FontBold(ref boldset);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            DataTable dt567 = ds.Tables[0];
            string SortString1 = "codeno";
            if (nsort == 1)
            {
                SortString1 = "businessnm";
            }
            DataRow[] dr567 = dt567.Select("", SortString1);
            int cnt1 = 0;
            // The 2020 layout has five columns with a wider name column; other years have eight,
            // with four narrow quarter columns.
            if (AssYear==2020)
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1500, 4800, 2000, 1000));
            }
            else
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1500, 4000, 2000,700, 700, 700, 700));
            }
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                          ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                          ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                          inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // The column choice inside the loop must follow the same AssYear test as the width
            // array above, or the cells would not match the table's columns.
            for (int ii = 0; ii < dr567.Length; ii++)
            {
                cnt1 = cnt1 + 1;
                // In the 2020 branch only Qtr4Opt is read, so the other quarter columns need not
                // exist for that year.
                if (AssYear == 2020)
                {
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\R", cnt1.ToString(), "\\L", dr567[ii]["codeno"].ToString(), "\\L", dr567[ii]["businessnm"].ToString()
                        , "\\L", dr567[ii]["GSTIN"].ToString() 
                        , "\\C", dr567[ii]["Qtr4Opt"].ToString());
                }
                else
                {
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\R", cnt1.ToString(), "\\L", dr567[ii]["codeno"].ToString(), "\\L", dr567[ii]["businessnm"].ToString()
                        , "\\L", dr567[ii]["GSTIN"].ToString() 
                        , "\\C", dr567[ii]["Qtr1Opt"].ToString() 
                        , "\\C", dr567[ii]["Qtr2Opt"].ToString() 
                        , "\\C", dr567[ii]["Qtr3Opt"].ToString() 
                        , "\\C", dr567[ii]["Qtr4Opt"].ToString());
                }
                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();
            // After the data table a separate borderless one-column table holds the legend and the
            // note.
            rtfDocument.NewParaGraph();
            // Both line-removal arrays are set for the single column of the legend table.
            RTFFunc.DefineArray(ref LeftLineRemove, 1);
            RTFFunc.DefineArray(ref RightLineRemove, 1);
            // These border fields stay false after this method returns, so later tables on this
            // instance are borderless unless another method sets them again.
            TopBorder = LeftBorder = RightBorder = BottomBorder = false;
            // A single full-width column is used so each legend line spans the page.
            RTFFunc.DefineArray(ref Colwidth, 10800);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
                        ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                        ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
                        inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // The legend explains the Q, M and N option codes printed in the quarter columns.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Q = Quarterly, M = Monthly, N = Not Applicable");
            rtfDocument.MoveNextRow();
            // An empty cell makes a blank row between the legend and the note.
            RTFFunc.PrintInTable11(ref rtfDocument, "");
            rtfDocument.MoveNextRow();
            // The note tells the reader to refresh a party's status from GSTN when QRMP applies
            // but the party is missing from the list.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Note: In case QRMP scheme is applicable on any party but not showing in above list then first update status from GSTN.");
            rtfDocument.MoveNextRow();
            rtfDocument.EndTable();

            // Closes the document through CloseRTFweb and returns its result, as the other reports
            // do.
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        #endregion
    }
}
