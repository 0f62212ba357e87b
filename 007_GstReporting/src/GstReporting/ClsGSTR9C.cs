/*
 * Builds FORM GSTR-9C from a two-table DataSet in one of two forms: an RTF document through
 * RTFDoc.RTF and the inherited rtfFunc helpers, or a NativeExcel workbook with one worksheet per
 * part. Tables[0] gives one header row. Tables[1] gives statement rows tagged by part and mst_id,
 * which each section filters through DefaultView and copies with ToTable. On the RTF path
 * PrintGstr9C must run first, because it stores the UDIN, the version flag and the auditor row,
 * and PrintPart1 sets liab_to_audit, which PrintPart6 reads. Every AddTable call takes the same
 * by-ref layout fields, so settings one section leaves carry into the next.
 */
using NativeExcel;
using RTFDoc;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace GstReporting
{
	public class ClsGSTR9C : Report_CommonFunction
	{

		#region Variable Declaration
		/// <summary>
		/// Cell boundary list for the next AddTable call. Every section rebuilds it with
		/// rtfFunc.DefineArray, sometimes through DArrwid, before it adds a table, and this one
		/// array is passed by ref each time.
		/// </summary>
		private short[] colwidth = new short[0];
		/// <summary>
		/// LeftLineRemove and RightLineRemove start empty. PrintPart5 and PrintVerfications set
		/// both to {1} for their borderless text rows. PrintPart6_B1 and PrintPart6_B2 set both
		/// back to empty arrays when they start.
		/// </summary>
		private short[] LeftLineRemove = new short[0];
		private short[] RightLineRemove = new short[0];
		/// <summary>
		/// TopLineDisplay stays empty until printcalogo sets it to {0}. Nothing sets it back, so
		/// every table added after the first letterhead receives {0}.
		/// </summary>
		private short[] TopLineDisplay = new short[0];
		private short[] BottomLineDisplay = new short[0];
		/// <summary>
		/// MergeCols1, MergeCols2 and MergeRowNo change only in printcalogo. It sets both arrays to
		/// {2, 3}, passes MergeRowNo 1 and then 2 for its two rows, and sets MergeRowNo back to 0.
		/// The arrays keep {2, 3} for every table added afterwards.
		/// </summary>
		private short[] MergeCols1 = new short[0];
		private short[] MergeCols2 = new short[0];
		private short[] RemoveTopBorder = new short[0];
		/// <summary>
		/// The lower-case fontsize and fontbold are the working values for all the sections.
		/// FontSize and FontBold, declared with the same names in other case, are set only by
		/// printcalogo, so changing one pair does not affect the other.
		/// </summary>
		private string fontsize = "";
		private string FontName = "Arial";
		private string FontSize = "12";
		private bool FontBold = true;
		/// <summary>
		/// From LeftMargin through shirnk, these values are handed by ref to mrtf.PageSettings once
		/// per document, in PrintGstr9C. The margins are held as strings, and pageorientation is
		/// set to 0 there before the call.
		/// </summary>
		private string LeftMargin = ".5";
		private string RightMargin = ".5";
		private string TopMargin = ".25";
		private string BotMargin = ".25";
		private bool FirstPage = true;
		private short samefontforwhole = 16;
		private bool fontbold = false;
		private bool italic = false;
		private byte DosFont = 13;
		private byte fb;
		private bool uLine = false;
		private bool line = false;
		private short pageorientation = 0;
		private bool col136printer = false;
		private byte shirnk = 0;
		/// <summary>
		/// These four border flags are shared by every AddTable call. A section sets all four
		/// before its bordered header table and usually clears only TopBorder before the rows
		/// beneath it.
		/// </summary>
		private bool TopBorder;
		private bool BottomBorder;
		private bool LeftBorder;
		private bool RightBorder;
		private short MergeRowNo;
		private short CellLeftMargin;
		private short CellRightMargin;
		private short CellTopMargin;
		private short CellBottomMargin;
		/// <summary>
		/// ColumnHeight, MergeValue, the cell margins and the other remaining AddTable arguments
		/// are never assigned in this class after their declarations. They reach every table with
		/// the same values.
		/// </summary>
		private short ColumnHeight = 100;
		private string TableAlignment = "L";
		/// <summary>
		/// Starts as "C". PrintPart6_B1, PrintPart6_B2 and PrintVerfications set it to "T", and no
		/// method sets it back, so later tables in the same document also receive "T".
		/// </summary>
		private string ColDataAlignment = "C";
		private bool inncol = false;
		private byte TopBotBothBorder = 0;
		private bool KeepRowtogether = true;
		private string MergeValue = "";
		private string CellAlignment = "";
		private bool FontRotateOnMergeRow = false;
		/// <summary>
		/// TypeText holds the paragraph or cell text being written and is overwritten by each
		/// text-writing method. TypeTableText is used only by printcalogo for the letterhead cells.
		/// </summary>
		private string TypeText;
		private string TypeTableText;
		private string strShowShadow = "";
		private bool FontUnderline = false;
		/// <summary>
		/// Used as the last boundary of most DefineArray calls, so those tables share one total
		/// width. The letterhead widths 4350 + 1800 + 4350 and the indented layouts 500 + 10000 and
		/// 500 + 500 + 9500 add up to the same 10500.
		/// </summary>
		private int maxWidth = 10500;
        /// <summary>
        /// PrintPart1 sets this from the liable_to_audit value of the first part 1 row: 'Y' becomes
        /// "Yes" and anything else becomes "No". PrintPart6 reads it to choose the certificate
        /// form, so PrintPart1 must have run earlier in the same document.
        /// </summary>
        private string liab_to_audit = "No";
        /// <summary>
        /// PrintGstr9C fetches this auditor row when AuditorId is a positive number. getcalogo and
        /// printcalogo check it for null and then fall back to empty texts and the default file.
        /// </summary>
        private DataRow drAuditor;
        /// <summary>
        /// PrintGstr9C copies the UDIN here. PrintVerfications prints it after the "UDIN :" label
        /// without receiving it as an argument.
        /// </summary>
        private string _udin = "";
        /// <summary>
        /// PrintPart6_B1 and PrintPart6_B2 compare this with "0". That value selects the older
        /// sentence wording, and any other value, including an empty string, selects the newer one.
        /// </summary>
        private string version_9c = "";
        #endregion


        /// <summary>
        /// Entry point for the RTF output. It writes the title lines, then calls the parts in a
        /// fixed order, and that order carries state: PrintPart1 sets liab_to_audit before
        /// PrintPart6 reads it. The DataSet must hold at least two tables, and Tables[0] must have
        /// a row, or the indexing below throws. Part 6 is added only for years up to 2019.
        /// </summary>
        public void PrintGstr9C(RTFDoc.RTF mrtf, DataSet ds, int year, string udin, string _version_9c)
		{
            // The two values are stored in fields because PrintVerfications and the certificate
            // methods read them later without receiving them as arguments.
            _udin = udin;
            version_9c = _version_9c;
            DataTable TblInfo = new DataTable();
			string strclam = "";
			string val = "";
			// Orientation 0 is passed, together with the margin fields, to the single PageSettings
			// call below, which sets up the whole document.
			pageorientation = 0;
			mrtf.Alignment("L");
			// The name GSTR9C.rtf is passed by ref to mrtf.Add before any page setup, font or text
			// is applied.
			strclam = "GSTR9C.rtf";
			mrtf.Add(ref strclam);
			mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
			FontName = "Arial";
			mrtf.FontName(ref FontName);
			mrtf.Alignment("C");
			mrtf.NewParaGraph();
			// Title block. Size 14 and bold are set once and stay in effect for all three heading
			// paragraphs, until PrintPart1 sets size 10 and non-bold.
			val = "FORM GSTR-9C";
			fontsize = "14";
			fontbold = true;
			mrtf.FontBold(ref fontbold);
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.TypeText(ref val);
			mrtf.NewParaGraph();
			val = "See rule 80(3)";
			mrtf.TypeText(ref val);
			mrtf.NewParaGraph();
			val = "PART – A - Reconciliation Statement";
			mrtf.TypeText(ref val);
			mrtf.NewParaGraph();
			mrtf.NewParaGraph();
			// tbl holds the taxpayer header row (GSTIN, names, AuditorId, signatory). tbl9cdata
			// holds the statement rows that each part method filters by part number.
			DataTable tbl = ds.Tables[0];
			DataTable tbl9cdata = ds.Tables[1];
            int auditorId = 0;
            // An empty AuditorId leaves drAuditor unset, and the letterhead then prints without
            // firm details. Convert.ToInt32 throws for ids that are not whole numbers.
            if(tbl.Rows[0]["AuditorId"].ToString().Trim() != "")
            {
                auditorId = Convert.ToInt32(tbl.Rows[0]["AuditorId"].ToString());
                // Only a positive id leads to the getAuditorInfo lookup. With zero or a negative
                // id, no lookup is made here.
                if (auditorId > 0)
                {
                    // The returned row supplies the firm name, contact details and FirmType for
                    // the letterhead that printcalogo draws at the start of each Part 6
                    // certificate.
                    drAuditor = new EvraNia.Function.Function().getAuditorInfo(auditorId);
                }
            }
			// Each part method resets the font size, bold flag and borders it needs at its start,
			// so the paragraph breaks between the calls are the only spacing the calls add.
			PrintPart1(mrtf, tbl, tbl9cdata, year);
			mrtf.NewParaGraph();
			PrintPart2(mrtf, tbl9cdata);
			mrtf.NewParaGraph();
			PrintPart3(mrtf, tbl9cdata);
			mrtf.NewParaGraph();
			PrintPart4(mrtf, tbl9cdata);
			mrtf.NewParaGraph();
			PrintPart5(mrtf, tbl9cdata, year);
			mrtf.NewParaGraph();
			// The registered person's verification comes before Part 6, so for years up to 2019
			// the auditor's certificate and its signature block follow it on a new page.
			PrintVerificationOfRegPerson(mrtf, tbl, tbl9cdata, year);
			mrtf.NewParaGraph();
			// From 2020 on no Part 6 certificate is printed. Up to 2019 PrintPart6 adds it, and
			// PrintPart6 reads the liab_to_audit value that PrintPart1 set.
			if (year <= 2019)
			{
				PrintPart6(mrtf, tbl9cdata);
				mrtf.NewParaGraph();
			}
        }

		private void PrintPart1(RTFDoc.RTF mrtf, DataTable tbl, DataTable tbl9cdata, int year)
		{
			// Size 10 and non-bold are set here because the title block in PrintGstr9C left size
			// 14 and bold on.
			TableAlignment = "L";
			fontbold = false;
			fontsize = "10";
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			LeftBorder = true;
			RightBorder = true;
			TopBorder = true;
			BottomBorder = true;

			// Header table: two cells split at 1500. The first cell holds "PART-I" and the second
			// the part title.
			rtfFunc.DefineArray(ref colwidth, 1500, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "PART-I", "\\B", "Basic Details");
			mrtf.EndTable();

			// Only TopBorder is cleared for the item rows under the header. The bottom, left and
			// right borders stay on from the block above.
			TopBorder = false;
			// Three cells split at 1500 and 8000 for the item number, the label and the value.
			// Every PrintInTable below passes three texts, and the rows are written as
			// PrintInTable and EndTable pairs without a new AddTable between them.
			rtfFunc.DefineArray(ref colwidth, 1500, 8000, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			// The year is the start of the financial year, so year 2019 prints "2019-2020".
			rtfFunc.PrintInTable(ref mrtf, "\\C", "1", "\\L", "Financial Year", year.ToString() + "-" + (year + 1).ToString());
			mrtf.EndTable();

			// Convert.ToString turns a DBNull GSTIN, legal name or trade name into an empty cell
			// rather than throwing.
			rtfFunc.PrintInTable(ref mrtf, "\\C", "2", "\\L", "GSTIN", Convert.ToString(tbl.Rows[0]["GSTIN"]));
			mrtf.EndTable();

			rtfFunc.PrintInTable(ref mrtf, "\\C", "3A", "\\L", "Legal Name", Convert.ToString(tbl.Rows[0]["LegalNamePAN"]));
			mrtf.EndTable();

			rtfFunc.PrintInTable(ref mrtf, "\\C", "3B", "\\L", "Trade Name (if any)", Convert.ToString(tbl.Rows[0]["TradeName"]));
            mrtf.EndTable();

            // Setting RowFilter on DefaultView changes the one view that every user of
            // tbl9cdata.DefaultView shares. The later parts set their own filter before reading,
            // so the part=1 filter left here does not reach them. ToTable copies the matching rows
            // into dtTemp.
            DataView tempView = tbl9cdata.DefaultView;
            tempView.RowFilter = "part=1";
            DataTable dtTemp = tempView.ToTable();

            string actinfo = "";
			// Reset before reading, so a missing part 1 row leaves "No", which sends PrintPart6 to
			// the PrintPart6_B2 certificate.
			liab_to_audit = "No";
			if (dtTemp != null && dtTemp.Rows.Count > 0)
			{
				actinfo = Convert.ToString(dtTemp.Rows[0]["act_name"]);
				liab_to_audit = Convert.ToString(dtTemp.Rows[0]["liable_to_audit"]);
				// Only the exact text "Y" becomes "Yes". The values "y", "Yes" and an empty value
				// all become "No".
				liab_to_audit = (liab_to_audit == "Y" ? "Yes" : "No");
			}

			// actinfo stays empty when there is no part 1 row, so item 4 then prints only its
			// label.
			rtfFunc.PrintInTable(ref mrtf, "\\C", "4", "\\L", "Name of Act, if you are liable to audit under any Act.", actinfo);
			mrtf.EndTable();

			// Item 5 is printed only for years before 2020. CreateExclPart1 uses the same finyr <
			// 2020 check.
			if (year < 2020)
			{
				rtfFunc.PrintInTable(ref mrtf, "\\C", "5", "\\L", "Is the person making reconciliation statement (FORM GSTR-9C) is same person who had conducted the audit of mentioned GSTIN", liab_to_audit);
				mrtf.EndTable();
			}

			mrtf.NewParaGraph();
		}

		/// <summary>
		/// Writes Part II, tables 5 to 8, from the part 2 rows. Each table has a bordered header
		/// and then one row per data row. Tables 5 and 7 show amounts through
		/// ConvertDecimalZeroEmpty, so zero or unreadable values print as blank cells; tables 6 and
		/// 8 show a description and a free-text reason.
		/// </summary>
		private void PrintPart2(RTFDoc.RTF mrtf, DataTable tbl)
		{
			// tempView1 filters the shared view of tbl, and dtPart is a copy of the part 2 rows.
			// The mst_id filters below therefore work on dtPart's own DefaultView and do not touch
			// tbl.
			DataView tempView1 = tbl.DefaultView;
			tempView1.RowFilter = "part=2";

			DataTable dtPart = tempView1.ToTable();
			DataView tempView = null;

			//Part-II - Table-5
			TableAlignment = "L";
			fontbold = false;
			fontsize = "10";
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			// Size 10, non-bold and all four borders are set again here, because this method does
			// not depend on what PrintPart1 left.
			TopBorder = true;
			BottomBorder = true;
			RightBorder = true;
			LeftBorder = true;

			rtfFunc.DefineArray(ref colwidth, 1500, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "PART-II", "\\B", "Reconciliation of turnover declared in audited Annual Financial Statement with turnover declared in Annual Return (GSTR9)");
			mrtf.EndTable();

			TopBorder = false;
			// A single full-width cell holds the title of table 5 beneath the part header.
			rtfFunc.DefineArray(ref colwidth, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "5. Reconciliation of Gross Turnover");
			mrtf.EndTable();

			// Four cells split at 400, 8200 and 8800 for the serial letter, the description, the
			// sign and the amount. Each row below passes exactly four texts.
			rtfFunc.DefineArray(ref colwidth, 400, 8200, 8800, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			tempView = dtPart.DefaultView;
			// mst_id is compared with the text '5'. Rows come out in the order they have in
			// dtPart, because no Sort is set.
			tempView.RowFilter = "mst_id='5'";

			foreach (DataRow dr in tempView.ToTable().Rows)
			{
				// shign is printed as given, between the description and the amount. The amount
				// cell is blank when the value is zero, for example 0.00 prints nothing and 150000
				// prints "1,50,000".
				rtfFunc.PrintInTable(ref mrtf, "\\C", Convert.ToString(dr["snoalfa"]), "\\L", Convert.ToString(dr["descrip"]), "\\C", Convert.ToString(dr["shign"]), "\\R", ConvertDecimalZeroEmpty(dr["val"]));
				mrtf.EndTable();
			}
			// The filter is cleared once the rows are copied. Each table below sets its own mst_id
			// filter on the same view before reading.
			tempView.RowFilter = "";

			mrtf.NewParaGraph();

			//Part-II - Table-6
			TopBorder = true;
			// All four borders are switched back on because the table 5 rows ran with TopBorder
			// cleared.
			BottomBorder = true;
			RightBorder = true;
			LeftBorder = true;

			// A one-cell full-width table holds the title of table 6.
			rtfFunc.DefineArray(ref colwidth, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "6. Reasons for Un - Reconciled difference in Annual Gross Turnover");
			mrtf.EndTable();

			TopBorder = false;
			// Two cells split at 1500, one for the description and one for the reason text. Tables
			// 8, 10, 13 and 15 reuse the same layout.
			rtfFunc.DefineArray(ref colwidth, 1500, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			tempView = dtPart.DefaultView;
			tempView.RowFilter = "mst_id='6'";

			foreach (DataRow dr in tempView.ToTable().Rows)
			{
				// No amount is printed for table 6. Both cells are taken from text columns through
				// Convert.ToString, so a DBNull reason prints empty.
				rtfFunc.PrintInTable(ref mrtf, "\\L", Convert.ToString(dr["descrip"]), Convert.ToString(dr["reason"]));
				mrtf.EndTable();
			}
			tempView.RowFilter = "";

			mrtf.NewParaGraph();

			//Part-II - Table-7
			TopBorder = true;
			// Borders are set again for the table 7 header after the table 6 rows ran without a
			// top border.
			BottomBorder = true;
			RightBorder = true;
			LeftBorder = true;

			rtfFunc.DefineArray(ref colwidth, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "7. Reconciliation of Taxable Turnover");
			mrtf.EndTable();

			TopBorder = false;
			// Table 7 has no sign column: three cells split at 400 and 8500 for the letter, the
			// description and the amount.
			rtfFunc.DefineArray(ref colwidth, 400, 8500, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			tempView = dtPart.DefaultView;
			tempView.RowFilter = "mst_id='7'";

			foreach (DataRow dr in tempView.ToTable().Rows)
			{
				// The amount again goes through ConvertDecimalZeroEmpty, so a zero taxable
				// turnover prints blank rather than 0.
				rtfFunc.PrintInTable(ref mrtf, "\\C", Convert.ToString(dr["snoalfa"]), "\\L", Convert.ToString(dr["descrip"]), "\\R", ConvertDecimalZeroEmpty(dr["val"]));
				mrtf.EndTable();
			}
			tempView.RowFilter = "";

			mrtf.NewParaGraph();

			//Part-II - Table-8
			mrtf.NewParaGraph();
			mrtf.NewParaGraph();

			TopBorder = true;
			BottomBorder = true;
			RightBorder = true;
			LeftBorder = true;

			rtfFunc.DefineArray(ref colwidth, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "8. Reasons for Un - Reconciled difference in taxable turnover");
			mrtf.EndTable();

			TopBorder = false;
			// Reason layout split at 1500, the same as in table 6.
			rtfFunc.DefineArray(ref colwidth, 1500, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			tempView = dtPart.DefaultView;
			tempView.RowFilter = "mst_id='8'";

			foreach (DataRow dr in tempView.ToTable().Rows)
			{
				// Here the reason is preceded by its own "\\L" code. Tables 6, 10, 13 and 15 pass
				// the reason straight after the description.
				rtfFunc.PrintInTable(ref mrtf, "\\L", Convert.ToString(dr["descrip"]), "\\L", Convert.ToString(dr["reason"]));
				mrtf.EndTable();
			}
			tempView.RowFilter = "";

			mrtf.NewParaGraph();
		}

		/// <summary>
		/// Writes Part III from the part 3 rows: table 9 for rate-wise liability with the taxable
		/// value and four tax heads, table 10 for reasons, and table 11 for the additional amount
		/// payable. Tables 9 and 11 use two header rows, so that one label spans the tax columns.
		/// Every amount passes through ConvertDecimalZeroEmpty, so zeros print blank.
		/// </summary>
		private void PrintPart3(RTFDoc.RTF mrtf, DataTable tbl)
		{
			// The part=3 filter on the shared view of tbl replaces whatever PrintPart2 left, and
			// dtPart copies the matching rows.
			DataView tempView1 = tbl.DefaultView;
			tempView1.RowFilter = "part=3";

			DataTable dtPart = tempView1.ToTable();
			DataView tempView = null;

			//Part-III - Table-9
			TableAlignment = "L";
			fontbold = false;
			fontsize = "10";
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			TopBorder = true;
			BottomBorder = true;
			RightBorder = true;
			LeftBorder = true;

			rtfFunc.DefineArray(ref colwidth, 1500, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "PART-III", "\\B", "Reconciliation of tax paid");
			mrtf.EndTable();

			// TopBorder is cleared for everything under the Part III header, including the two
			// header rows of table 9.
			TopBorder = false;
			rtfFunc.DefineArray(ref colwidth, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "9. Reconciliation of rate wise liability and amount payable thereon");
			mrtf.EndTable();

			// Group header: four cells split at 400, 3000 and 4500. "Tax Payable" sits in the last
			// cell, from 4500 to maxWidth. The column row below splits that same span at 6000,
			// 7500 and 9000 into the four tax columns.
			rtfFunc.DefineArray(ref colwidth, 400, 3000, 4500, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			// The three empty strings keep the letter, description and taxable-value cells blank,
			// so the label lands in the fourth cell.
			rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "\\B", "Tax Payable");
			mrtf.EndTable();

			// Seven cells for the letter, the description, the taxable value, and central,
			// state/UT, integrated and cess tax. Both this heading row and the data rows must pass
			// seven texts in this order.
			rtfFunc.DefineArray(ref colwidth, 400, 3000, 4500, 6000, 7500, 9000, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "\\B", "Taxable Value", "\\B", "Central Tax", "\\B", "State Tax/UT Tax", "\\B", "Integrated Tax", "\\B", "Cess, if  applicable");
			mrtf.EndTable();

			// The same seven boundaries are defined again before the data rows, so the rows line
			// up under the column headings.
			rtfFunc.DefineArray(ref colwidth, 400, 3000, 4500, 6000, 7500, 9000, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			tempView = dtPart.DefaultView;
			tempView.RowFilter = "mst_id='9'";

			foreach (DataRow dr in tempView.ToTable().Rows)
			{
				// txval, cgst, sgst, igst and cess fill the five numeric cells in that order.
				// DBNull or text that cannot be converted prints blank, as a zero does.
				rtfFunc.PrintInTable(ref mrtf, "\\C", Convert.ToString(dr["snoalfa"]), "\\L", Convert.ToString(dr["descrip"]), "\\R", ConvertDecimalZeroEmpty(dr["txval"]), ConvertDecimalZeroEmpty(dr["cgst"]), ConvertDecimalZeroEmpty(dr["sgst"]), ConvertDecimalZeroEmpty(dr["igst"]), ConvertDecimalZeroEmpty(dr["cess"]));
				mrtf.EndTable();
			}
			tempView.RowFilter = "";

			mrtf.NewParaGraph();

			//Part-III - Table-10
			TopBorder = true;
			// The header and the reason rows of table 10 follow the same pattern as table 6.
			BottomBorder = true;
			RightBorder = true;
			LeftBorder = true;

			rtfFunc.DefineArray(ref colwidth, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "10. Reasons for un-reconciled payment of amount");
			mrtf.EndTable();

			TopBorder = false;
			// Two cells split at 1500, for the description and the reason.
			rtfFunc.DefineArray(ref colwidth, 1500, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			tempView = dtPart.DefaultView;
			tempView.RowFilter = "mst_id='10'";

			foreach (DataRow dr in tempView.ToTable().Rows)
			{
				rtfFunc.PrintInTable(ref mrtf, "\\L", Convert.ToString(dr["descrip"]), Convert.ToString(dr["reason"]));
				mrtf.EndTable();
			}
			tempView.RowFilter = "";

			mrtf.NewParaGraph();

			//Part-III - Table-11
			TopBorder = true;

			// Only TopBorder was switched back on above this line; the bottom, left and right
			// borders are still on from the table 10 header. The title cell spans the full width.
			rtfFunc.DefineArray(ref colwidth, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "11. Additional amount payable but not paid (due to reasons specified under Tables 6,8 and 10 above)");
			mrtf.EndTable();

			// Header row split at 1500 and 3300. "To be paid through Cash" sits in the cell from
			// 3300 to maxWidth, which covers the central, state, integrated and cess columns of
			// the row below.
			rtfFunc.DefineArray(ref colwidth, 1500, 3300, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "\\B", "To be paid through Cash");
			mrtf.EndTable();

			// Six cells split at 1500, 3300, 5100, 6900 and 8700: a blank cell over the
			// description, then the taxable value and the four tax heads. Table 11 rows carry no
			// serial letter.
			rtfFunc.DefineArray(ref colwidth, 1500, 3300, 5100, 6900, 8700, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\B", "Taxable Value", "\\B", "Central Tax", "\\B", "State Tax/UT Tax", "\\B", "Integrated Tax", "\\B", "Cess, if  applicable");
			mrtf.EndTable();

			rtfFunc.DefineArray(ref colwidth, 1500, 3300, 5100, 6900, 8700, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			tempView = dtPart.DefaultView;
			tempView.RowFilter = "mst_id='11'";

			foreach (DataRow dr in tempView.ToTable().Rows)
			{
				// The description takes the first 1500-wide cell, and the five amounts follow with
				// zeros blanked.
				rtfFunc.PrintInTable(ref mrtf, "\\L", Convert.ToString(dr["descrip"]), "\\R", ConvertDecimalZeroEmpty(dr["txval"]), ConvertDecimalZeroEmpty(dr["cgst"]), ConvertDecimalZeroEmpty(dr["sgst"]), ConvertDecimalZeroEmpty(dr["igst"]), ConvertDecimalZeroEmpty(dr["cess"]));
				mrtf.EndTable();
			}
			tempView.RowFilter = "";

			mrtf.NewParaGraph();
		}

		private void PrintPart4(RTFDoc.RTF mrtf, DataTable tbl)
		{
			// Replaces the part=3 filter on the shared view with part=4. Each mst_id filter below
			// then runs on the dtPart copy.
			DataView tempView1 = tbl.DefaultView;
			tempView1.RowFilter = "part=4";

			DataTable dtPart = tempView1.ToTable();
			DataView tempView = null;

			//Part-IV - Table-12
			TableAlignment = "L";
			fontbold = false;
			fontsize = "10";
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			TopBorder = true;
			BottomBorder = true;
			RightBorder = true;
			LeftBorder = true;

			rtfFunc.DefineArray(ref colwidth, 1500, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "PART-IV", "\\B", "Reconciliation of Input Tax Credit (ITC)");
			mrtf.EndTable();

			TopBorder = false;
			rtfFunc.DefineArray(ref colwidth, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "12. Reconciliation of Net Input Tax Credit (ITC)");
			mrtf.EndTable();

			// Same four-cell layout as table 5: the letter, the description, the sign and the net
			// ITC amount.
			rtfFunc.DefineArray(ref colwidth, 400, 8200, 8800, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			tempView = dtPart.DefaultView;
			tempView.RowFilter = "mst_id='12'";

			foreach (DataRow dr in tempView.ToTable().Rows)
			{
				// Like table 5, the sign column prints shign as given and the amount is blank when
				// zero.
				rtfFunc.PrintInTable(ref mrtf, "\\C", Convert.ToString(dr["snoalfa"]), "\\L", Convert.ToString(dr["descrip"]), "\\C", Convert.ToString(dr["shign"]), "\\R", ConvertDecimalZeroEmpty(dr["val"]));
				mrtf.EndTable();
			}
			tempView.RowFilter = "";

			mrtf.NewParaGraph();

			//Part-IV - Table-13
			TopBorder = true;
			// All four borders are set again for the table 13 header, after the table 12 rows ran
			// without a top border.
			BottomBorder = true;
			RightBorder = true;
			LeftBorder = true;

			rtfFunc.DefineArray(ref colwidth, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "13. Reasons for un-reconciled difference in ITC");
			mrtf.EndTable();

			TopBorder = false;
			rtfFunc.DefineArray(ref colwidth, 1500, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			tempView = dtPart.DefaultView;
			tempView.RowFilter = "mst_id='13'";

			foreach (DataRow dr in tempView.ToTable().Rows)
			{
				rtfFunc.PrintInTable(ref mrtf, "\\L", Convert.ToString(dr["descrip"]), Convert.ToString(dr["reason"]));
				mrtf.EndTable();
			}
			tempView.RowFilter = "";

			mrtf.NewParaGraph();

			//Part-IV - Table-14
			TopBorder = true;
			BottomBorder = true;
			RightBorder = true;
			LeftBorder = true;

			rtfFunc.DefineArray(ref colwidth, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "14. Reconciliation of ITC declared in Annual Return (GSTR9) with ITC availed on expenses as per audited Annual Financial Statement or books of account");
			mrtf.EndTable();

			TopBorder = false;
			// Five cells split at 400, 5000, 6832 and 8666. The three amount columns are 1832,
			// 1834 and 1834 wide, since 6832 - 5000 = 1832, 8666 - 6832 = 1834 and 10500 - 8666 =
			// 1834.
			rtfFunc.DefineArray(ref colwidth, 400, 5000, 6832, 8666, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "\\B", "Value", "\\B", "Amount of Total ITC", "\\B", "Amount of eligible ITC");
			mrtf.EndTable();

			// The heading boundaries are defined again for the data rows, so the amounts sit under
			// "Value", "Amount of Total ITC" and "Amount of eligible ITC".
			rtfFunc.DefineArray(ref colwidth, 400, 5000, 6832, 8666, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			tempView = dtPart.DefaultView;
			tempView.RowFilter = "mst_id='14'";

			foreach (DataRow dr in tempView.ToTable().Rows)
			{
				// val, itcamt and elgitc_avl fill the three amount columns in that order.
				rtfFunc.PrintInTable(ref mrtf, "\\C", Convert.ToString(dr["snoalfa"]), "\\L", Convert.ToString(dr["descrip"]), "\\R", ConvertDecimalZeroEmpty(dr["val"]), ConvertDecimalZeroEmpty(dr["itcamt"]), ConvertDecimalZeroEmpty(dr["elgitc_avl"]));
				mrtf.EndTable();
			}
			tempView.RowFilter = "";
			mrtf.NewParaGraph();

			//Part-IV - Table-15
			TopBorder = true;
			// The borders are switched on again for the table 15 header.
			BottomBorder = true;
			RightBorder = true;
			LeftBorder = true;

			rtfFunc.DefineArray(ref colwidth, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "15. Reasons for un - reconciled difference in ITC");
			mrtf.EndTable();

			TopBorder = false;
			rtfFunc.DefineArray(ref colwidth, 1500, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			tempView = dtPart.DefaultView;
			tempView.RowFilter = "mst_id='15'";

			foreach (DataRow dr in tempView.ToTable().Rows)
			{
				rtfFunc.PrintInTable(ref mrtf, "\\L", Convert.ToString(dr["descrip"]), Convert.ToString(dr["reason"]));
				mrtf.EndTable();
			}
			tempView.RowFilter = "";
			mrtf.NewParaGraph();

			//Part-IV - Table-16
			TopBorder = true;
			// The table 16 header is bordered on all four sides, like the other table headers.
			BottomBorder = true;
			RightBorder = true;
			LeftBorder = true;

			rtfFunc.DefineArray(ref colwidth, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "16. Tax payable on un-reconciled difference in ITC (due to reasons specified in 13 and 15 above)");
			mrtf.EndTable();

			TopBorder = false;
			// Two cells split at 8000: a blank cell over the description and "Amount Payable" over
			// the amount column.
			rtfFunc.DefineArray(ref colwidth, 8000, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\B", "Amount Payable");
			mrtf.EndTable();

			rtfFunc.DefineArray(ref colwidth, 8000, maxWidth);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			tempView = dtPart.DefaultView;
			tempView.RowFilter = "mst_id='16'";

			foreach (DataRow dr in tempView.ToTable().Rows)
			{
				// Rows carry no serial letter. The description takes the wide first cell and the
				// amount takes the last 2500.
				rtfFunc.PrintInTable(ref mrtf, "\\L", Convert.ToString(dr["descrip"]), "\\R", ConvertDecimalZeroEmpty(dr["val"]));
				mrtf.EndTable();
			}
			tempView.RowFilter = "";

			mrtf.NewParaGraph();
		}

		private void PrintPart5(RTFDoc.RTF mrtf, DataTable tbl, int year)
		{
			// The part=5 filter replaces the part=4 filter on the shared view, and dtPart copies
			// the rows.
			DataView tempView1 = tbl.DefaultView;
			tempView1.RowFilter = "part=5";

			DataTable dtPart = tempView1.ToTable();
			DataView tempView = null;

			//Part-V - Table-P5
			TableAlignment = "L";
			fontbold = false;
			fontsize = "10";
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			TopBorder = true;
			BottomBorder = true;
			RightBorder = true;
			LeftBorder = true;

			rtfFunc.DefineArray(ref colwidth, 1500, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			// Up to 2019 the heading mentions the auditor's recommendation. Later years print only
			// the additional-liability wording.
			if (year <= 2019)
			{
				rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "PART-V", "\\B", "Auditor's recommendation on additional Liability due to non-conciliation");
				mrtf.EndTable();
			}
			else
			{
				rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "PART-V", "\\B", "Additional Liability due to non-conciliation");
				mrtf.EndTable();
			}

			TopBorder = false;
			// Header split at 2000 and 3700. The cash label spans 3700 to maxWidth, the four tax
			// cells of the next row: 3700-5400 central, 5400-7100 state, 7100-8800 integrated and
			// 8800-10500 cess.
			rtfFunc.DefineArray(ref colwidth, 2000, 3700, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "\\B", "To be paid through Cash");
			mrtf.EndTable();

			// Six cells: a blank cell over the description, then Value and the four tax heads.
			rtfFunc.DefineArray(ref colwidth, 2000, 3700, 5400, 7100, 8800, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\B", "Value", "\\B", "Central Tax", "\\B", "State Tax/UT Tax", "\\B", "Integrated Tax", "\\B", "Cess, if  applicable");
			mrtf.EndTable();

			rtfFunc.DefineArray(ref colwidth, 2000, 3700, 5400, 7100, 8800, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			tempView = dtPart.DefaultView;
			tempView.RowFilter = "mst_id='P5'";

			foreach (DataRow dr in tempView.ToTable().Rows)
			{
				// Unlike table 11, the first amount comes from val rather than txval. All five
				// amounts are blanked when zero.
				rtfFunc.PrintInTable(ref mrtf, "\\L", Convert.ToString(dr["descrip"]), "\\R", ConvertDecimalZeroEmpty(dr["val"]), ConvertDecimalZeroEmpty(dr["cgst"]), ConvertDecimalZeroEmpty(dr["sgst"]), ConvertDecimalZeroEmpty(dr["igst"]), ConvertDecimalZeroEmpty(dr["cess"]));
				mrtf.EndTable();
			}
			tempView.RowFilter = "";

			mrtf.NewParaGraph();

			mrtf.NewParaGraph();

			mrtf.NewParaGraph();
			// Single-cell borderless layout for the verification lines. LeftLineRemove and
			// RightLineRemove become {1} and stay so until PrintPart6_B1 or PrintPart6_B2 resets
			// them.
			rtfFunc.DefineArray(ref colwidth, maxWidth);
			LeftBorder = false;
			RightBorder = false;
			TopBorder = false;
			BottomBorder = false;
			rtfFunc.DefineArray(ref LeftLineRemove, 1);
			rtfFunc.DefineArray(ref RightLineRemove, 1);

			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			// Only years up to 2019 print the auditor verification and its signature block here.
			// For the same years PrintPart6 prints PrintVerfications again after the certificate.
			if (year <= 2019)
			{
				rtfFunc.PrintInTable(ref mrtf, "\\L", "Verification : ");
				mrtf.EndTable();

				mrtf.NewParaGraph();
				mrtf.NewParaGraph();
				TypeText = "I hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my knowledge and belief and nothing has been concealed there from.";
				rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
				mrtf.EndTable();
				mrtf.NewParaGraph();
				PrintVerfications(mrtf, tbl);
			}
			else
			{
				// For 2020 onward, the table just added is closed without any rows written into
				// it.
				mrtf.EndTable();
			}
		}

		private void PrintPart6(RTFDoc.RTF mrtf, DataTable tbl)
		{
			// "No" comes from PrintPart1 for any liable_to_audit value other than 'Y', or when no
			// part 1 row exists. That value selects PrintPart6_B2, the certificate for an auditor
			// other than the preparer; every other value selects PrintPart6_B1.
			if (liab_to_audit == "No")
			{
				PrintPart6_B2(mrtf, tbl);
			}
			else
			{
				PrintPart6_B1(mrtf, tbl);
			}

			// Whichever certificate was printed, the auditor's signature block from
			// PrintVerfications follows it.
			mrtf.NewParaGraph();
			PrintVerfications(mrtf, tbl);
		}

		/// <summary>
		/// Writes the certificate for the case where the preparer also conducted the audit. It
		/// reads the part 6 rows by add_type: the blank type supplies the wording fragments, dates,
		/// taxpayer name and status texts; "address", "principal" and "additional" supply three
		/// addresses; "qualification" rows fill the closing table. Only the first row of each
		/// single-row type is read, and a missing row leaves empty strings in the sentences.
		/// </summary>
		private void PrintPart6_B1(RTFDoc.RTF mrtf, DataTable tbl)
		{
			// Sets both line-removal arrays back to empty, replacing the {1} that PrintPart5's
			// verification block left, before the certificate tables are added.
			LeftLineRemove = new short[0];
			RightLineRemove = new short[0];

			// Once set to "T", ColDataAlignment stays that way for every table that follows,
			// including the ones in PrintVerfications.
			ColDataAlignment = "T";
			DataView tempView1 = tbl.DefaultView;
			tempView1.RowFilter = "part=6";

			DataTable dtPart = tempView1.ToTable();
			DataView tempView = null;
			DataTable tempDt = null;

			tempView = dtPart.DefaultView;
			// Rows with an empty add_type carry the sentence fragments such as pronoun_txt and the
			// dates. The code reads only the first such row.
			tempView.RowFilter = "add_type=''";
			tempDt = tempView.ToTable();

			// The pronoun and possessive fragments are inserted into the sentences unchanged, so
			// the data decides between singular and plural wording.
			string pronoun_txt = string.Empty, my_our_txt = string.Empty, me_us_txt = string.Empty, bal_sheet_date = string.Empty, acc_typ_txt = string.Empty;
			string beg_date = string.Empty, end_date = string.Empty, cash_from_date = string.Empty, cash_to_date = string.Empty, taxpayer_name = string.Empty;
			string gstin = string.Empty, doc_stat_txt = string.Empty, ishave_txt = string.Empty, isagree_txt = string.Empty;
            string place = string.Empty, date = string.Empty;
            string info_stat = string.Empty;
            if (tempDt.Rows.Count > 0)
			{
				DataRow dr = tempDt.Rows[0];

				pronoun_txt = Convert.ToString(dr["pronoun_txt"]);
				my_our_txt = Convert.ToString(dr["my_our_txt"]);
				me_us_txt = Convert.ToString(dr["me_us_txt"]);
				bal_sheet_date = Convert.ToString(dr["bal_sheet_date"]);
				acc_typ_txt = Convert.ToString(dr["acc_typ_txt"]);

				beg_date = Convert.ToString(dr["beg_date"]);
				end_date = Convert.ToString(dr["end_date"]);
				cash_from_date = Convert.ToString(dr["cash_from_date"]);
				cash_to_date = Convert.ToString(dr["cash_to_date"]);
				taxpayer_name = Convert.ToString(dr["taxpayer_name"]);
				gstin = Convert.ToString(dr["gstin"]);

				doc_stat_txt = Convert.ToString(dr["doc_stat_txt"]);
				ishave_txt = Convert.ToString(dr["ishave_txt"]);
				isagree_txt = Convert.ToString(dr["isagree_txt"]);

                place = Convert.ToString(dr["place"]);
                date = Convert.ToString(dr["date"]);
                info_stat = Convert.ToString(dr["info_stat"]);
            }
			tempView.RowFilter = "";

			tempView = dtPart.DefaultView;
			// The taxpayer's own address comes from the first "address" row. It is printed in item
			// (c) before the GSTIN.
			tempView.RowFilter = "add_type='address'";
			tempDt = tempView.ToTable();

			string bno = string.Empty, fno = string.Empty, building = string.Empty, road = string.Empty, city = string.Empty, district = string.Empty, state_txt = string.Empty, pin_code = string.Empty;

			if (tempDt.Rows.Count > 0)
			{
				DataRow dr = tempDt.Rows[0];

				bno = Convert.ToString(dr["bno"]);
				fno = Convert.ToString(dr["fno"]);
				building = Convert.ToString(dr["building"]);
				road = Convert.ToString(dr["road"]);
				city = Convert.ToString(dr["city"]);
				district = Convert.ToString(dr["district"]);
				state_txt = Convert.ToString(dr["state_txt"]);
				pin_code = Convert.ToString(dr["pin_code"]);
			}

			string Address = string.Empty;
			Address = string.Empty;

			// Each non-empty part is followed by ", ", and the PIN code is added last with no
			// separator. For example, bno "12", city "C" and pin_code "5" with the rest empty give
			// "12, C, 5".
			Address = (bno == string.Empty ? "" : bno + ", ");
			Address = Address + (fno == string.Empty ? "" : fno + ", ");
			Address = Address + (building == string.Empty ? "" : building + ", ");
			Address = Address + (road == string.Empty ? "" : road + ", ");
			Address = Address + (city == string.Empty ? "" : city + ", ");
			Address = Address + (district == string.Empty ? "" : district + ", ");
			Address = Address + (state_txt == string.Empty ? "" : state_txt + ", ");
			Address = Address + pin_code;

			mrtf.NewParaGraph();
			// printcalogo closes any open table, starts a new page and writes the auditor
			// letterhead, so the certificate begins on its own page under it.
			printcalogo(mrtf);
			// Size 12 bold is set and then raised to 14 for the "PART - B (Part I)" title; size 12
			// comes back for the two lines after the title.
			fontsize = "12";
			fontbold = true;
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);

			fontsize = "14";
			mrtf.FontSize(ref fontsize, ref fb);

			LeftBorder = false;
			RightBorder = false;
			TopBorder = false;
			BottomBorder = false;

			rtfFunc.DefineArray(ref colwidth, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			// The title, a blank spacer row and the certification heading all go into one
			// single-cell borderless table, closed by one EndTable.
			TypeText = "PART - B (Part I)";
			rtfFunc.PrintInTable(ref mrtf, "\\B", "\\C", TypeText);

			fontsize = "12";
			mrtf.FontSize(ref fontsize, ref fb);

			TypeText = "";
			rtfFunc.PrintInTable(ref mrtf, "\\B", "\\C", TypeText);

			TypeText = "Certification in cases where the reconciliation statement (FORM GSTR-9C) is drawn up by the person who had conducted the audit:";
			rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", TypeText);

			mrtf.EndTable();

			mrtf.NewParaGraph();

			mrtf.NewParaGraph();

			fontsize = "10";
			fontbold = false;
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			mrtf.Alignment("L");

			// The dash ends the lead-in sentence; items (a) to (c) below complete it.
			TypeText = pronoun_txt + " have examined the—";
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			TypeText = "balance sheet as on " + bal_sheet_date;
			// Two cells of 500 and 10000 hold the item letter and its text. Items (b) and (c)
			// reuse this layout without redefining it.
			rtfFunc.DefineArray(ref colwidth, DArrwid(500, 10000));
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "(a)", "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			// acc_typ_txt names the type of account statement, and beg_date and end_date are
			// inserted exactly as stored.
			TypeText = "the " + acc_typ_txt + " for the period beginning from " + beg_date + " to ending on " + end_date + ", and" + "";
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "(b)", "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			// The taxpayer address built above is followed by "(Address)", and the GSTIN by
			// "(GSTIN)", so each value is labelled in the sentence.
			TypeText = "the cash flow statement for the period beginning from " + cash_from_date + " to ending on " + cash_to_date + ", attached herewith, of M/s " + taxpayer_name + ", " + Address + " (Address), " + gstin + " (GSTIN).";
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "(c)", "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			// The layout is back to one full-width cell for the numbered statement that introduces
			// doc_stat_txt.
			TypeText = "2. Based on our audit " + pronoun_txt + " report that the said registered person—";
			rtfFunc.DefineArray(ref colwidth, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			// doc_stat_txt opens the sentence, and the fixed text after it is written exactly as
			// it stands.
			TypeText = doc_stat_txt + " as required by the IGST/CGST/<<>>GST Act, 2017 and the rules/notifications made/issued thereunder";
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			TypeText = "3. (a) " + pronoun_txt + " report the following observations/ comments / discrepancies / inconsistencies; if any:";
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			TypeText = "3. (b) " + pronoun_txt + " further report that, -";
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();
			// Version "0" uses one sentence that names both outcomes, full and partial
			// information. Any other version inserts info_stat to state which one applies.
			if (version_9c == "0")
			{
				TypeText = pronoun_txt + " have obtained all the information and explanations which, to the best of  " + my_our_txt + " knowledge and belief, were necessary for the purpose of the audit/ information and explanations which, to the best of " + my_our_txt + " knowledge and belief, were necessary for the purpose of the audit were not provided/partially provided to us.";
			}
			else
			{
				TypeText = pronoun_txt + " " + info_stat + " the information and explanations which, to the best of  " + my_our_txt + " knowledge and belief, were necessary for the purpose of the audit.";
			}
			// Three cells of 500, 500 and 9500 push the (A) to (C) items one cell further in than
			// the (a) to (c) items above.
			rtfFunc.DefineArray(ref colwidth, DArrwid(500, 500, 9500));
			LeftBorder = false;
			RightBorder = false;
			TopBorder = false;
			BottomBorder = false;
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			rtfFunc.PrintInTable(ref mrtf, "", "\\C", "(A)", "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			TypeText = "In " + my_our_txt + " opinion, proper books of account " + ishave_txt + " kept by the registered person so far as appears from " + my_our_txt + " examination of the books.";
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "", "\\C", "(B)", "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			// The same DefaultView of dtPart is filtered again for each add_type: the old filter
			// is cleared first and then replaced.
			tempView.RowFilter = "";
			tempView = dtPart.DefaultView;
			// The first "principal" row gives the principal place of business. It is built into
			// Address the same way as the taxpayer address, with the PIN code last.
			tempView.RowFilter = "add_type='principal'";
			tempDt = tempView.ToTable();
			string principal_bno = string.Empty, principal_fno = string.Empty, principal_building = string.Empty, principal_road = string.Empty, principal_city = string.Empty, principal_district = string.Empty, principal_state_txt = string.Empty, principal_pin_code = string.Empty;
			string additional_bno = string.Empty, additional_fno = string.Empty, additional_building = string.Empty, additional_road = string.Empty, additional_city = string.Empty, additional_district = string.Empty, additional_state_txt = string.Empty, additional_pin_code = string.Empty;

			if (tempDt.Rows.Count > 0)
			{
				DataRow dr = tempDt.Rows[0];

				principal_bno = Convert.ToString(dr["bno"]);
				principal_fno = Convert.ToString(dr["fno"]);
				principal_building = Convert.ToString(dr["building"]);
				principal_road = Convert.ToString(dr["road"]);
				principal_city = Convert.ToString(dr["city"]);
				principal_district = Convert.ToString(dr["district"]);
				principal_state_txt = Convert.ToString(dr["state_txt"]);
				principal_pin_code = Convert.ToString(dr["pin_code"]);
			}

			// Address is rebuilt from empty here. It now holds the principal place of business in
			// place of the taxpayer address used in item (c).
			Address = string.Empty;
			Address = principal_bno == string.Empty ? "" : principal_bno + ", ";
			Address = Address + (principal_fno == string.Empty ? "" : principal_fno + ", ");
			Address = Address + (principal_building == string.Empty ? "" : principal_building + ", ");
			Address = Address + (principal_road == string.Empty ? "" : principal_road + ", ");
			Address = Address + (principal_city == string.Empty ? "" : principal_city + ", ");
			Address = Address + (principal_district == string.Empty ? "" : principal_district + ", ");
			Address = Address + (principal_state_txt == string.Empty ? "" : principal_state_txt + ", ");
			Address = Address + principal_pin_code;

			tempView.RowFilter = "";
			tempView = dtPart.DefaultView;
			// The first "additional" row gives the additional place of business, built into
			// Address1 with the same comma pattern.
			tempView.RowFilter = "add_type='additional'";
			tempDt = tempView.ToTable();

			if (tempDt.Rows.Count > 0)
			{
				DataRow dr = tempDt.Rows[0];

				additional_bno = Convert.ToString(dr["bno"]);
				additional_fno = Convert.ToString(dr["fno"]);
				additional_building = Convert.ToString(dr["building"]);
				additional_road = Convert.ToString(dr["road"]);
				additional_city = Convert.ToString(dr["city"]);
				additional_district = Convert.ToString(dr["district"]);
				additional_state_txt = Convert.ToString(dr["state_txt"]);
				additional_pin_code = Convert.ToString(dr["pin_code"]);
			}

			string Address1 = string.Empty;
			Address1 = additional_bno == string.Empty ? "" : additional_bno + ", ";
			Address1 = Address1 + (additional_fno == string.Empty ? "" : additional_fno + ", ");
			Address1 = Address1 + (additional_building == string.Empty ? "" : additional_building + ", ");
			Address1 = Address1 + (additional_road == string.Empty ? "" : additional_road + ", ");
			Address1 = Address1 + (additional_city == string.Empty ? "" : additional_city + ", ");
			Address1 = Address1 + (additional_district == string.Empty ? "" : additional_district + ", ");
			Address1 = Address1 + (additional_state_txt == string.Empty ? "" : additional_state_txt + ", ");
			Address1 = Address1 + additional_pin_code;

			// When no "additional" row exists, Address1 is empty, so only the principal address
			// text appears before " and ". isagree_txt fills the agreement status inside the
			// sentence.
			TypeText = pronoun_txt + " certify that the balance sheet, the " + acc_typ_txt + " and the cash flow Statement are  " + isagree_txt + " with the books of account maintained at the Principal place of business at " + Address + " and " + Address1 + " additional place of business within the State."; 
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "", "\\C", "(C)", "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			// Item 4 is fixed text, written in a full-width cell without any stored value inside
			// it.
			TypeText = "4. The documents required to be furnished under section 35 (5) of the CGST Act and Reconciliation Statement required to be furnished under section 44(2) of the CGST Act is annexed herewith in Form No. GSTR-9C.";
			rtfFunc.DefineArray(ref colwidth, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();
			// Version "0" says "true and correct", and any other version says "true and fair". The
			// rest of item 5 is the same.
			if (version_9c == "0")
			{
				TypeText = "5. In " + my_our_txt + " opinion and to the best of " + my_our_txt + " information and according to explanations given to " + me_us_txt + ", the particulars given in the said Form No.GSTR-9C are true and correct subject to following observations/qualifications, if any:";
			}
			else
			{
				TypeText = "5. In " + my_our_txt + " opinion and to the best of " + my_our_txt + " information and according to explanations given to " + me_us_txt + ", the particulars given in the said Form No.GSTR-9C are true and fair subject to following observations/qualifications, if any:";
			}
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			TableAlignment = "L";
			fontbold = false;
			fontsize = "10";
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			LeftBorder = true;
			RightBorder = true;
			TopBorder = true;
			BottomBorder = true;

			// Qualification table: three cells split at 500 and 4800 for the serial number, the
			// type and the value, with all four borders on. LeftLineRemove is set to {0} for this
			// table.
			rtfFunc.DefineArray(ref colwidth, 500, 4800, maxWidth);
			rtfFunc.DefineArray(ref LeftLineRemove, 0);

			rtfFunc.DefineArray(ref colwidth, 500, 4800, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "S.No.", "Qualification Type", "Qualification Value");
			mrtf.EndTable();

			tempView.RowFilter = "";
			tempView = dtPart.DefaultView;
			// Each "qualification" row becomes one table row. Rows whose type name is blank are
			// skipped by the check below.
			tempView.RowFilter = "add_type='qualification'";
			tempDt = tempView.ToTable();
			// rw counts only the printed rows. A row whose qual_typeNm is blank or only spaces is
			// skipped without using up a number, so rows "A", "", "B" print as 1 and 2.
			int rw = 1;
			foreach (DataRow dr in tempDt.Rows)
			{
				if (Convert.ToString(dr["qual_typeNm"]).Trim() != "")
				{
					rtfFunc.PrintInTable(ref mrtf, "\\C", Convert.ToString(rw), "\\L", Convert.ToString(dr["qual_typeNm"]), Convert.ToString(dr["value"]));
					mrtf.EndTable();
					rw += 1;
				}
			}
			mrtf.NewParaGraph();
		}

		/// <summary>
		/// Writes the certificate for the case where someone other than the auditor draws up the
		/// statement. It reads the same blank add_type fields as PrintPart6_B1, plus the audit
		/// type, audit date, firm name and membership number. It takes the taxpayer address from
		/// the "address" row and the firm's address from the "conductedby" row, then prints items
		/// (a) to (d), the numbered statements and the qualification table.
		/// </summary>
		private void PrintPart6_B2(RTFDoc.RTF mrtf, DataTable tbl)
		{
			// Both line-removal arrays go back to empty here, as in PrintPart6_B1, after the {1}
			// values set by PrintPart5.
			LeftLineRemove = new short[0];
			RightLineRemove = new short[0];

			ColDataAlignment = "T";
			DataView tempView1 = tbl.DefaultView;
			tempView1.RowFilter = "part=6";

			DataTable dtPart = tempView1.ToTable();
			DataView tempView = null;
			DataTable tempDt = null;

			tempView = dtPart.DefaultView;
			// Only the first blank add_type row is read; its fields feed every sentence below.
			tempView.RowFilter = "add_type=''";
			tempDt = tempView.ToTable();

			string pronoun_txt = string.Empty, my_our_txt = string.Empty, me_us_txt = string.Empty, bal_sheet_date = string.Empty, acc_typ_txt = string.Empty;
			string beg_date = string.Empty, end_date = string.Empty, cash_from_date = string.Empty, cash_to_date = string.Empty, taxpayer_name = string.Empty;
			string gstin = string.Empty, doc_stat_txt = string.Empty, ishave_txt = string.Empty, isagree_txt = string.Empty;
			// These extra fields are used only by this form: audit_typ names the Act, name is the
			// auditing firm, and bea_mem_no appears only in the newer wording.
			string audit_typ = string.Empty, audit_date = string.Empty, name = string.Empty, place = string.Empty, date = string.Empty, bea_mem_no = string.Empty;
			if (tempDt.Rows.Count > 0)
			{
				DataRow dr = tempDt.Rows[0];

				pronoun_txt = Convert.ToString(dr["pronoun_txt"]);
				my_our_txt = Convert.ToString(dr["my_our_txt"]);
				me_us_txt = Convert.ToString(dr["me_us_txt"]);
				bal_sheet_date = Convert.ToString(dr["bal_sheet_date"]);
				acc_typ_txt = Convert.ToString(dr["acc_typ_txt"]);

				beg_date = Convert.ToString(dr["beg_date"]);
				end_date = Convert.ToString(dr["end_date"]);
				cash_from_date = Convert.ToString(dr["cash_from_date"]);
				cash_to_date = Convert.ToString(dr["cash_to_date"]);
				taxpayer_name = Convert.ToString(dr["taxpayer_name"]);
				gstin = Convert.ToString(dr["gstin"]);

				doc_stat_txt = Convert.ToString(dr["doc_stat_txt"]);
				ishave_txt = Convert.ToString(dr["ishave_txt"]);
				isagree_txt = Convert.ToString(dr["isagree_txt"]);

				audit_typ = Convert.ToString(dr["audit_typ"]);
				audit_date = Convert.ToString(dr["audit_date"]);
				name = Convert.ToString(dr["name"]);
				place = Convert.ToString(dr["place"]);
				date = Convert.ToString(dr["date"]);
				bea_mem_no = Convert.ToString(dr["bea_mem_no"]);
			}
			tempView.RowFilter = "";

			tempView = dtPart.DefaultView;
			// The first "address" row gives the taxpayer address for the opening sentence.
			tempView.RowFilter = "add_type='address'";
			tempDt = tempView.ToTable();

			string bno = string.Empty, fno = string.Empty, building = string.Empty, road = string.Empty, city = string.Empty, district = string.Empty, state_txt = string.Empty, pin_code = string.Empty;

			if (tempDt.Rows.Count > 0)
			{
				DataRow dr = tempDt.Rows[0];

				bno = Convert.ToString(dr["bno"]);
				fno = Convert.ToString(dr["fno"]);
				building = Convert.ToString(dr["building"]);
				road = Convert.ToString(dr["road"]);
				city = Convert.ToString(dr["city"]);
				district = Convert.ToString(dr["district"]);
				state_txt = Convert.ToString(dr["state_txt"]);
				pin_code = Convert.ToString(dr["pin_code"]);
			}

			string Address = string.Empty;
			Address = string.Empty;

			Address = (bno == string.Empty ? "" : bno + ", ");
			Address = Address + (fno == string.Empty ? "" : fno + ", ");
			Address = Address + (building == string.Empty ? "" : building + ", ");
			Address = Address + (road == string.Empty ? "" : road + ", ");
			Address = Address + (city == string.Empty ? "" : city + ", ");
			Address = Address + (district == string.Empty ? "" : district + ", ");
			Address = Address + (state_txt == string.Empty ? "" : state_txt + ", ");
			Address = Address + pin_code;

			tempView.RowFilter = "";

			tempView = dtPart.DefaultView;
			// The first "conductedby" row is read into the principal_* variables and becomes
			// Address1, the auditing firm's address in the opening sentence.
			tempView.RowFilter = "add_type='conductedby'";
			tempDt = tempView.ToTable();

			string principal_bno = string.Empty, principal_fno = string.Empty, principal_building = string.Empty, principal_road = string.Empty, principal_city = string.Empty, principal_district = string.Empty, principal_state_txt = string.Empty, principal_pin_code = string.Empty;

			if (tempDt.Rows.Count > 0)
			{
				DataRow dr = tempDt.Rows[0];

				principal_bno = Convert.ToString(dr["bno"]);
				principal_fno = Convert.ToString(dr["fno"]);
				principal_building = Convert.ToString(dr["building"]);
				principal_road = Convert.ToString(dr["road"]);
				principal_city = Convert.ToString(dr["city"]);
				principal_district = Convert.ToString(dr["district"]);
				principal_state_txt = Convert.ToString(dr["state_txt"]);
				principal_pin_code = Convert.ToString(dr["pin_code"]);
			}

			// Address1 uses the same pattern as the other addresses: a non-empty part plus ", ",
			// then the PIN code last.
			string Address1 = string.Empty;
			Address1 = principal_bno == string.Empty ? "" : principal_bno + ", ";
			Address1 = Address1 + (principal_fno == string.Empty ? "" : principal_fno + ", ");
			Address1 = Address1 + (principal_building == string.Empty ? "" : principal_building + ", ");
			Address1 = Address1 + (principal_road == string.Empty ? "" : principal_road + ", ");
			Address1 = Address1 + (principal_city == string.Empty ? "" : principal_city + ", ");
			Address1 = Address1 + (principal_district == string.Empty ? "" : principal_district + ", ");
			Address1 = Address1 + (principal_state_txt == string.Empty ? "" : principal_state_txt + ", ");
			Address1 = Address1 + principal_pin_code;

			mrtf.NewParaGraph();
			// printcalogo ends the previous table, breaks the page and draws the letterhead before
			// the "PART - B (Part II)" title.
			printcalogo(mrtf);
			fontsize = "12";
			fontbold = true;
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);

			fontsize = "14";
			mrtf.FontSize(ref fontsize, ref fb);

			LeftBorder = false;
			RightBorder = false;
			TopBorder = false;
			BottomBorder = false;
			rtfFunc.DefineArray(ref colwidth, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			// The title is written at size 14, and size 12 comes back for the spacer and heading
			// rows in the same borderless table.
			TypeText = "PART - B (Part II)";
			rtfFunc.PrintInTable(ref mrtf, "\\B", "\\C", TypeText);

			fontsize = "12";
			mrtf.FontSize(ref fontsize, ref fb);

			TypeText = "";
			rtfFunc.PrintInTable(ref mrtf, "\\B", "\\C", TypeText);

			TypeText = "Certification in cases where the reconciliation statement (FORM GSTR-9C) is drawn up by a person other than the person who had conducted the audit of the accounts:";
			rtfFunc.PrintInTable(ref mrtf, "\\B", "\\L", TypeText);

			mrtf.EndTable();

			mrtf.NewParaGraph();

			mrtf.NewParaGraph();

			fontsize = "10";
			fontbold = false;
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			mrtf.Alignment("L");

			// Only versions other than "0" insert bea_mem_no after the words "bearing membership
			// number". Both versions name the taxpayer, both addresses, the audit Act and the
			// audit report date.
			if (version_9c == "0")
			{
				TypeText = pronoun_txt + " report that the audit of the books of accounts and the financial statements of M/s " + taxpayer_name + " and address " + Address + " was conducted by M/s. " + name + " and address " + Address1 + ", bearing membership number in pursuance of the provisions of the " + audit_typ + " Act, and  " + pronoun_txt + " annex hereto a copy of their audit report dated " + audit_date + " along with a copy of each of :-";
			}
			else
			{
				TypeText = pronoun_txt + " report that the audit of the books of accounts and the financial statements of M/s " + taxpayer_name + " and address " + Address + " was conducted by M/s. " + name + " and address " + Address1 + ", bearing membership number " + bea_mem_no + " in pursuance of the provisions of the " + audit_typ + " Act, and  " + pronoun_txt + " annex hereto a copy of their audit report dated " + audit_date + " along with a copy of each of :-";
			}
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			// "\\J" is passed only for this opening paragraph; the other text rows in both
			// certificate methods pass "\\L".
			rtfFunc.PrintInTable(ref mrtf, "\\J", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			// Items (a) to (d) use the 500 and 10000 layout; the DefineArray call before item (b)
			// sets the same widths again.
			TypeText = "balance sheet as on " + bal_sheet_date;

			rtfFunc.DefineArray(ref colwidth, DArrwid(500, 10000));
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "(a)", "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			// Item (b) ends with ", " rather than ", and", because this form lists a fourth item
			// (d) after the cash flow statement.
			TypeText = "the " + acc_typ_txt + " for the period beginning from " + beg_date + " to ending on " + end_date + ", " + "";
			rtfFunc.DefineArray(ref colwidth, DArrwid(500, 10000));
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "(b)", "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			// Item (c) ends with ", and", leading into item (d).
			TypeText = "the cash flow statement for the period beginning from " + cash_from_date + " to ending on " + cash_to_date + ", and";
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "(c)", "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			// Item (d) refers to acc_typ_txt again, so the statement name matches item (b).
			TypeText = "documents declared by the said Act to be part of, or annexed to, the " + acc_typ_txt + " and balance sheet.";
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "(d)", "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			// The layout returns to one full-width cell for the statements that follow the
			// lettered items.
			TypeText = pronoun_txt + " report that the said registered person—";
			rtfFunc.DefineArray(ref colwidth, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			TypeText = doc_stat_txt + " as required by the IGST/CGST/<<>>GST Act, 2017 and the rules/notifications made/issued thereunder";
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();

			// Statement 3 is fixed text, like statement 4 in PrintPart6_B1.
			TypeText = "3. The documents required to be furnished under section 35 (5) of the CGST Act and Reconciliation Statement required to be furnished under section 44(2) of the CGST Act is annexed herewith in Form No.GSTR-9C.";
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();
			// Version "0" says "true and correct", and any other version says "true and fair".
			// Unlike PrintPart6_B1, this wording also cites the examination of books and relevant
			// documents.
			if (version_9c == "0")
			{
				TypeText = "4. In " + my_our_txt + " opinion and to the best of " + my_our_txt + " information and according to examination of books of account including other relevant documents and explanations given to " + me_us_txt + ", the particulars given in the said Form No.9C are true and correct subject to the following observations/qualifications, if any:";
			}
			else
			{
				TypeText = "4. In " + my_our_txt + " opinion and to the best of " + my_our_txt + " information and according to examination of books of account including other relevant documents and explanations given to " + me_us_txt + ", the particulars given in the said Form No.9C are true and fair subject to the following observations/qualifications, if any:";
			}
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();

			mrtf.NewParaGraph();
			TableAlignment = "L";
			fontbold = false;
			fontsize = "10";
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			LeftBorder = true;
			RightBorder = true;
			TopBorder = true;
			BottomBorder = true;

			// The qualification table uses the same 500 and 4800 layout as in PrintPart6_B1. Here
			// LeftLineRemove is left as the empty array set at the start.
			rtfFunc.DefineArray(ref colwidth, 500, 4800, maxWidth);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\C", "S.No.", "Qualification Type", "Qualification Value");
			mrtf.EndTable();
			tempView.RowFilter = "";
			tempView = dtPart.DefaultView;
			tempView.RowFilter = "add_type='qualification'";
			tempDt = tempView.ToTable();
			// Numbering counts only the rows with a non-blank qual_typeNm, so skipped rows leave
			// no gaps.
			int rw = 1;
			foreach (DataRow dr in tempDt.Rows)
			{
				if (Convert.ToString(dr["qual_typeNm"]).Trim() != "")
				{
					rtfFunc.PrintInTable(ref mrtf, "\\C", Convert.ToString(rw), "\\L", Convert.ToString(dr["qual_typeNm"]), Convert.ToString(dr["value"]));
					mrtf.EndTable();
					rw += 1;
				}
			}
			mrtf.NewParaGraph();
		}

		/// <summary>
		/// Writes the auditor's signature block. It prints the signature line, then place and date
		/// from the first blank add_type row of part 6, then the signatory name, membership number
		/// and address from the first "auditor" row, then the stored UDIN. It always filters part
		/// 6, so when those rows are absent the labels print with nothing after them. PrintPart5
		/// and PrintPart6 call it, both only for years up to 2019.
		/// </summary>
		private void PrintVerfications(RTFDoc.RTF mrtf, DataTable tbl)
		{
			// ColDataAlignment is set to "T" here as well, so this block gets it even when
			// PrintPart6 has not run before.
			ColDataAlignment = "T";
			DataView tempView1 = tbl.DefaultView;
			// The part=6 filter replaces whatever filter the caller left on the shared view. This
			// matters because PrintPart5 calls this block with the same table.
			tempView1.RowFilter = "part=6";

			DataTable dtPart = tempView1.ToTable();
			DataView tempView = null;
			DataTable tempDt = null;

			tempView = dtPart.DefaultView;
			// Only place and date from this row appear in the printed block; the remaining fields
			// are read into locals.
			tempView.RowFilter = "add_type=''";
			tempDt = tempView.ToTable();

			string pronoun_txt = string.Empty, my_our_txt = string.Empty, me_us_txt = string.Empty, bal_sheet_date = string.Empty, acc_typ_txt = string.Empty;
			string beg_date = string.Empty, end_date = string.Empty, cash_from_date = string.Empty, cash_to_date = string.Empty, taxpayer_name = string.Empty;
			string gstin = string.Empty, doc_stat_txt = string.Empty, ishave_txt = string.Empty, isagree_txt = string.Empty;
			string audit_typ = string.Empty, audit_date = string.Empty, name = string.Empty, place = string.Empty, date = string.Empty, bea_mem_no = string.Empty;
			if (tempDt.Rows.Count > 0)
			{
				DataRow dr = tempDt.Rows[0];

				pronoun_txt = Convert.ToString(dr["pronoun_txt"]);
				my_our_txt = Convert.ToString(dr["my_our_txt"]);
				me_us_txt = Convert.ToString(dr["me_us_txt"]);
				bal_sheet_date = Convert.ToString(dr["bal_sheet_date"]);
				acc_typ_txt = Convert.ToString(dr["acc_typ_txt"]);

				beg_date = Convert.ToString(dr["beg_date"]);
				end_date = Convert.ToString(dr["end_date"]);
				cash_from_date = Convert.ToString(dr["cash_from_date"]);
				cash_to_date = Convert.ToString(dr["cash_to_date"]);
				taxpayer_name = Convert.ToString(dr["taxpayer_name"]);
				gstin = Convert.ToString(dr["gstin"]);

				doc_stat_txt = Convert.ToString(dr["doc_stat_txt"]);
				ishave_txt = Convert.ToString(dr["ishave_txt"]);
				isagree_txt = Convert.ToString(dr["isagree_txt"]);

				audit_typ = Convert.ToString(dr["audit_typ"]);
				audit_date = Convert.ToString(dr["audit_date"]);
				name = Convert.ToString(dr["name"]);
				place = Convert.ToString(dr["place"]);
				date = Convert.ToString(dr["date"]);
				bea_mem_no = Convert.ToString(dr["bea_mem_no"]);
			}

			mrtf.NewParaGraph();

			rtfFunc.DefineArray(ref colwidth, maxWidth);
			LeftBorder = false;
			RightBorder = false;
			TopBorder = false;
			BottomBorder = false;
			// Both line-removal arrays become {1} again. PrintPart6_B1 and PrintPart6_B2 set them
			// back to empty when they next run.
			rtfFunc.DefineArray(ref LeftLineRemove, 1);
			rtfFunc.DefineArray(ref RightLineRemove, 1);
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			// The leading asterisks are part of the printed label. Each line below gets its own
			// AddTable, PrintInTable and EndTable in the same one-cell borderless layout.
			TypeText = "**(Signature and stamp/Seal of the Auditor)";
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();
			mrtf.NewParaGraph();

			// place and date come from the blank add_type row, and they are empty when that row is
			// missing.
			TypeText = "Place: " + place;
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();
			mrtf.NewParaGraph();

			TypeText = "Date: " + date;
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();
			mrtf.NewParaGraph();

			tempView.RowFilter = "";
			tempView = dtPart.DefaultView;
			// The first "auditor" row gives the signatory, the membership number and the firm
			// address printed below.
			tempView.RowFilter = "add_type='auditor'";
			tempDt = tempView.ToTable();
			string firm_Signatory = string.Empty, firm_Mem_No = string.Empty, conductedby_bno = string.Empty, conductedby_fno = string.Empty, conductedby_building = string.Empty,
				conductedby_road = string.Empty, conductedby_city = string.Empty, conductedby_district = string.Empty, conductedby_state_txt = string.Empty, conductedby_pin_code = string.Empty;

			if (tempDt.Rows.Count > 0)
			{
				DataRow dr = tempDt.Rows[0];

				firm_Signatory = Convert.ToString(dr["signatory"]);
				firm_Mem_No = Convert.ToString(dr["mem_no"]);
				conductedby_bno = Convert.ToString(dr["bno"]);
				conductedby_fno = Convert.ToString(dr["fno"]);
				conductedby_building = Convert.ToString(dr["building"]);
				conductedby_road = Convert.ToString(dr["road"]);
				conductedby_city = Convert.ToString(dr["city"]);
				conductedby_district = Convert.ToString(dr["district"]);
				conductedby_state_txt = Convert.ToString(dr["state_txt"]);
				conductedby_pin_code = Convert.ToString(dr["pin_code"]);
			}

			string Address = string.Empty;
			// This builds the same comma-separated address as the certificate methods, with the
			// PIN code last and no trailing separator after it.
			Address = conductedby_bno == string.Empty ? "" : conductedby_bno + ", ";
			Address = Address + (conductedby_fno == string.Empty ? "" : conductedby_fno + ", ");
			Address = Address + (conductedby_building == string.Empty ? "" : conductedby_building + ", ");
			Address = Address + (conductedby_road == string.Empty ? "" : conductedby_road + ", ");
			Address = Address + (conductedby_city == string.Empty ? "" : conductedby_city + ", ");
			Address = Address + (conductedby_district == string.Empty ? "" : conductedby_district + ", ");
			Address = Address + (conductedby_state_txt == string.Empty ? "" : conductedby_state_txt + ", ");
			Address = Address + conductedby_pin_code;

			// Name, membership number and address each print after a fixed label, even when the
			// value is empty.
			TypeText = "Name of the signatory: " + firm_Signatory;
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();
			mrtf.NewParaGraph();

			TypeText = "Membership No: " + firm_Mem_No;
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();
			mrtf.NewParaGraph();

			TypeText = "Full address : " + Address;
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();
			mrtf.NewParaGraph();

			// _udin is taken unchanged from the argument given to PrintGstr9C; an empty value
			// prints only the label.
			TypeText = "UDIN : " + _udin;
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			rtfFunc.PrintInTable(ref mrtf, "\\L", TypeText);
			mrtf.EndTable();
			mrtf.NewParaGraph();
		}

		/// <summary>
		/// Writes the registered person's declaration and signature lines as plain paragraphs, not
		/// tables. ginfo is the header table (Tables[0]) and tbl holds the statement rows. Place
		/// and date come from part 5 from 2020 on and from part 6 before that. Name and designation
		/// come from the first header row.
		/// </summary>
		private void PrintVerificationOfRegPerson(RTFDoc.RTF mrtf, DataTable ginfo, DataTable tbl, int year)
		{
			DataView tempView1 = tbl.DefaultView;
			// 2020 is the split year: from 2020 on, the place and date are read from the part 5
			// rows.
			if (year >= 2020)
			{
				tempView1.RowFilter = "part=5";
			}
			else
			{
				tempView1.RowFilter = "part=6";
			}

			DataTable dtPart = tempView1.ToTable();
			DataTable tempDt = null;

			// Size 10, non-bold and left alignment are set, because the previous part may have
			// left other settings.
			mrtf.NewParaGraph();
			fontsize = "10";
			fontbold = false;
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			mrtf.Alignment("L");

			// The heading is written as plain text rather than in a table, unlike the auditor's
			// block.
			TypeText = "Verification of registered person:";
			mrtf.TypeText(ref TypeText);
			mrtf.NewParaGraph();
			mrtf.NewParaGraph();
			mrtf.NewParaGraph();
			// Up to 2019 the declaration says the auditor prepared and signed the statement; from
			// 2020 on it says the person signed it.
			if (year <= 2019)
			{
				TypeText = "I hereby solemnly affirm and declare that I am uploading the reconciliation statement in FORM GSTR-9C prepared and duly signed by the Auditor and nothing has been tampered or altered by me in the statement. I am also uploading other statements, as applicable, including financial statement, profit and loss account and balance sheet etc.";
			}
			else
			{
				TypeText = "I hereby solemnly affirm and declare that I am uploading the reconciliation statement in FORM GSTR-9C prepared and duly signed by the me and nothing has been tampered or altered by me in the statement. I am also uploading other statements, as applicable, including financial statement, profit and loss account and balance sheet etc.";
			}
			fontsize = "10";
			fontbold = false;
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			mrtf.Alignment("L");
			mrtf.TypeText(ref TypeText);
			mrtf.NewParaGraph();
			mrtf.NewParaGraph();
			mrtf.NewParaGraph();
			// "Signature" is right-aligned at size 9, and the following lines go back to size 10
			// and left alignment.
			fontsize = "9";
			fontbold = false;
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			mrtf.Alignment("R");

			TypeText = "Signature";
			mrtf.TypeText(ref TypeText);
			mrtf.NewParaGraph();

			string place = "";
			string date = "";
			DataView tempView = dtPart.DefaultView;
			// The add_type filter is applied for both year ranges, but its result is used only
			// when the 2020 branch below does not apply.
			tempView.RowFilter = "add_type=''";
			tempDt = tempView.ToTable();
			// From 2020 on, the first part 5 row is used whatever its add_type, and the date
			// column is dt rather than date. If part 5 has no rows, the blank add_type copy is
			// empty as well, so place and date stay empty.
			if (year >= 2020 && dtPart.Rows.Count > 0)
			{
				DataRow dr = dtPart.Rows[0];
				place = Convert.ToString(dr["place"]);
				date = Convert.ToString(dr["dt"]);
			}
			else if (tempDt.Rows.Count > 0)
			{
				DataRow dr = tempDt.Rows[0];
				place = Convert.ToString(dr["place"]);
				date = Convert.ToString(dr["date"]);
			}

			fontsize = "10";
			fontbold = false;
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			mrtf.Alignment("L");
			TypeText = "Place : " + place;
			mrtf.TypeText(ref TypeText);
			mrtf.NewParaGraph();

			fontsize = "10";
			fontbold = false;
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			mrtf.Alignment("L");
			TypeText = "Date : " + date;
			mrtf.TypeText(ref TypeText);
			mrtf.NewParaGraph();

			string AuthorizedSignatory = "Name of Authorized Signatory: ";
			string AuthorizedPer = "";
			string AuthorizedDesignation = "";
			// Name and designation come from the first header row. With an empty header table,
			// both stay empty.
			if (ginfo.Rows.Count > 0)
			{
				AuthorizedPer = Convert.ToString(ginfo.Rows[0]["authpername"]);
				AuthorizedDesignation = Convert.ToString(ginfo.Rows[0]["PRdesign"]);
				// A null or empty PRdesign falls back to desig. If both are empty, the designation
				// line prints blank above "(Designation/status)".
				if (string.IsNullOrEmpty(AuthorizedDesignation))
				{
					AuthorizedDesignation = Convert.ToString(ginfo.Rows[0]["desig"]);
				}
			}
			fontsize = "10";
			fontbold = false;
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			mrtf.Alignment("R");
			// With no authpername, the label "Name of Authorized Signatory: " is printed in its
			// place, so the line is never empty.
			TypeText = string.IsNullOrEmpty(AuthorizedPer) ? AuthorizedSignatory : AuthorizedPer;
			mrtf.TypeText(ref TypeText);
			mrtf.NewParaGraph();
			fontsize = "10";
			fontbold = false;
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);
			mrtf.Alignment("R");
			TypeText = AuthorizedDesignation;
			mrtf.TypeText(ref TypeText);
			mrtf.NewParaGraph();
			// The "(Designation/status)" caption is set at size 9 under the designation. Bold
			// stays off from the lines before.
			fontsize = "9";
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.Alignment("R");
			TypeText = "(Designation/status)";
			mrtf.TypeText(ref TypeText);
			mrtf.NewParaGraph();
		}

		/// <summary>
		/// Returns the text of one of two files under ~/BrineVik/images, read with
		/// File.ReadAllText. It picks l2.txt when drAuditor's FirmType equals "Cost Accountant",
		/// ignoring case, and l1.txt otherwise, including when drAuditor is null. It needs
		/// HttpContext.Current, so it works only during a web request, and a missing file makes
		/// ReadAllText throw. printcalogo writes the returned text raw into the letterhead.
		/// </summary>
		public string getcalogo()
		{
			// Server.MapPath turns the application-relative path into a physical file path on the
			// server.
			string sb = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/images/l1.txt");
			string firmtype = "";
			if (drAuditor != null)
			{
				firmtype = drAuditor["FirmType"].ToString();
			}
			// ToUpper on both sides makes the comparison ignore case. FirmType is not trimmed
			// here, whereas printcalogo trims it before its own comparison.
			if (firmtype.ToUpper() == "Cost Accountant".ToUpper())
			{
				sb = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/images/l2.txt");
			}
			// The whole file is returned as one string, and printcalogo writes it twice, once per
			// letterhead row.
			return System.IO.File.ReadAllText(sb);
		}

		/// <summary>
		/// Starts a new page and writes a two-row, three-column auditor letterhead. The left cell
		/// holds the firm name, or the profession on the second row; the middle holds the raw text
		/// from getcalogo; the right holds the contact block. Empty drAuditor fields are left out
		/// of the contact block. It changes shared layout fields (merge arrays, TopLineDisplay,
		/// fonts) that later tables inherit.
		/// </summary>
		private void printcalogo(RTFDoc.RTF mrtf)
		{
			string TypeText = string.Empty;
			string Place = string.Empty;
			string RoadStreet = string.Empty;
			string Address = string.Empty;
			string city = string.Empty;
			string state = string.Empty;
			string pin = string.Empty;
			string phone = string.Empty;
			string std = string.Empty;
			string lphone = string.Empty;
			string email = string.Empty;
			string name = string.Empty;
			string category = string.Empty;
			string firmtype = string.Empty;

			// With no auditor row, every part stays empty: the contact block is empty, the name
			// cell is blank, and the profession line defaults to "Chartered Accountant".
			if (drAuditor != null)
			{
                // Every field is trimmed, so the empty checks below also skip values that are only
                // spaces.
                Place = drAuditor["Place"].ToString().Trim();
                RoadStreet = drAuditor["RoadStreet"].ToString().Trim();
                Address = drAuditor["Address"].ToString().Trim();
                city = drAuditor["city"].ToString().Trim();
                state = drAuditor["state"].ToString().Trim();
                pin = drAuditor["pin"].ToString().Trim();
                phone = drAuditor["phone"].ToString().Trim();
                std = drAuditor["LandLineSTD"].ToString().Trim();
                lphone = drAuditor["LandLineNumber"].ToString().Trim();
                email = drAuditor["mail"].ToString().Trim();
                name = drAuditor["name"].ToString().Trim();
                category = drAuditor["category"].ToString().Trim();
                firmtype = drAuditor["FirmType"].ToString().Trim();
            }
			string strTemp = string.Empty;
			// Street parts are separated by ", ", and city, state and PIN by spaces. For example,
			// Place "P", city "C" and pin "9" give "P, C 9".
			strTemp = (Place == string.Empty ? "" : Place + ", ");
			strTemp += (RoadStreet == string.Empty ? "" : RoadStreet + ", ");
			strTemp += (Address == string.Empty ? "" : Address + ", ");
			strTemp += (city == string.Empty ? "" : city + " ");
			strTemp += (state == string.Empty ? "" : state + " ");
			strTemp += (pin == string.Empty ? "" : pin);
			// Convert.ToChar(13) puts a carriage return before the phone part. The STD code and
			// landline follow it, so phone "1", std "2" and lphone "3" give "Ph. 1, 2-3". With no
			// phone, only ", 2-3" is added.
			strTemp = strTemp + (phone == string.Empty ? "" : Convert.ToChar(13) + "Ph. " + phone);
			strTemp = strTemp + (std == string.Empty ? "" : ", " + std);
			strTemp = strTemp + (lphone == string.Empty ? "" : "-" + lphone);
			// The e-mail also starts after a carriage return, with its "e-mail : " label.
			strTemp = strTemp + (email == string.Empty ? "" : Convert.ToChar(13) + "e-mail : " + email);

			// Closes whatever table the caller left open before the page break, so the letterhead
			// starts outside it.
			mrtf.EndTable();
			// Each certificate therefore starts on a fresh page, with this letterhead at the top.
			mrtf.pagebreak();
			mrtf.NewParaGraph();
			fontsize = "12";
			fontbold = true;
			mrtf.FontSize(ref fontsize, ref fb);
			mrtf.FontBold(ref fontbold);

			// The file is read before the table is added, so a missing file throws before any
			// letterhead row is written.
			string txt = getcalogo();

			fontsize = "14";
			mrtf.FontSize(ref fontsize, ref fb);

			LeftBorder = false;
			RightBorder = false;
			TopBorder = false;
			BottomBorder = false;

			// Columns 2 and 3 are listed in both merge arrays, with MergeRowNo 1 for the first row
			// and 2 for the second. The arrays and TopLineDisplay keep these values after the
			// method ends; only MergeRowNo is set back to 0.
			rtfFunc.DefineArray(ref MergeCols1, 2, 3);
			rtfFunc.DefineArray(ref MergeCols2, 2, 3);
			MergeRowNo = 1;

			// The widths 4350, 1800 and 4350 add up to 10500, the same as maxWidth, with the
			// raw-text column in the middle.
			rtfFunc.DefineArray(ref colwidth, DArrwid(4350, 1800, 4350));

			rtfFunc.DefineArray(ref TopLineDisplay, 0);

			// The name row is bold at size 14 through FontBold, the field kept for this method.
			FontBold = true;
			mrtf.FontBold(ref FontBold);

			// All four borders were cleared above, so the letterhead has no borders.
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			mrtf.Alignment("L");
			TypeTableText = name;
			// The firm name from drAuditor fills the left cell of the first row.
			mrtf.TypeTableText(ref TypeTableText);

			mrtf.Alignment("C");
			TypeTableText = "";
			// The getcalogo text is written unchanged through WriteRawText, just before the empty
			// TypeTableText call for the middle cell.
			mrtf.WriteRawText(txt);
			mrtf.TypeTableText(ref TypeTableText);

			// The contact block is set at size 9 and not bold, using the FontSize and FontBold
			// fields kept for this method.
			FontSize = "9";
			mrtf.FontSize(ref FontSize, ref fb);

			FontBold = false;
			mrtf.FontBold(ref FontBold);

			mrtf.Alignment("L");
			mrtf.TypeTableText(ref strTemp);

			// The second row repeats the middle raw text and the contact block; its left cell
			// holds the profession line instead of the firm name.
			mrtf.MoveNextRow();
			MergeRowNo = 2;
			// MergeRowNo 2 goes with this second AddTable; the merge arrays keep their {2, 3}
			// values.
			mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			FontSize = "10";
			mrtf.FontSize(ref FontSize, ref fb);

			mrtf.Alignment("L");
			TypeTableText = "Chartered Accountant";
			// The trimmed FirmType decides the profession line: any value other than "Cost
			// Accountant", in any case, prints "Chartered Accountant".
			if (firmtype.ToUpper() == "Cost Accountant".ToUpper())
			{
				TypeTableText = "Cost Accountant";
			}
			mrtf.TypeTableText(ref TypeTableText);

			mrtf.Alignment("C");
			TypeTableText = "";
			// The same file text goes into the middle cell of the second row.
			mrtf.WriteRawText(txt);
			mrtf.TypeTableText(ref TypeTableText);

			FontSize = "9";
			mrtf.FontSize(ref FontSize, ref fb);

			FontBold = false;
			mrtf.FontBold(ref FontBold);

			mrtf.Alignment("L");
			mrtf.TypeTableText(ref strTemp);

			mrtf.MoveNextRow();
			// MergeRowNo goes back to 0, so later AddTable calls receive no merge row number,
			// though the merge arrays still hold {2, 3}.
			MergeRowNo = 0;
		}

		/// <summary>
		/// Formats an amount for the RTF cells. Zero, null, DBNull and text that cannot be
		/// converted all give an empty string, because the conversion exceptions are swallowed.
		/// Other values use the en-IN "N" format, which groups the last three digits and then
		/// pairs, with two decimals, and a whole-number ".00" is removed. For example, 1234567
		/// becomes "12,34,567" and 1234567.5 becomes "12,34,567.50".
		/// </summary>
		private string ConvertDecimalZeroEmpty(object val)
		{
			string str = string.Empty;
			try
			{
				// Convert.ToDecimal returns 0 for null and throws for DBNull or unparsable text;
				// either way the result is an empty string.
				decimal d = Convert.ToDecimal(val);
				if (d != 0)
				{
					// Clone gives a writable copy of the en-IN number format, whose grouping
					// produces the lakh-style commas in the output.
					System.Globalization.NumberFormatInfo clone = (System.Globalization.NumberFormatInfo)(new System.Globalization.CultureInfo("en-IN")).NumberFormat.Clone();
					clone.CurrencySymbol = "";
					// "N" with the culture default of two decimals always yields a two-digit
					// fraction, such as "1,500.00" for 1500.
					str = d.ToString("N", clone);
					// With two-decimal "N" output, ".00" can only be the fraction part. Values
					// such as 10.50 keep "10.50", and 10.00 becomes "10".
					str = str.Replace(".00", string.Empty);
				}
			}
			catch (Exception ex) { }

			// An empty string is returned whenever the value was zero or could not be converted,
			// so such cells print blank.
			return str;
		}

		#region Method for Export to Excel
		public IWorkbook ExcelExpGstr9CData(DataSet ds, int year)
		{
			// The workbook is created before the try block, so a failure in any part method is
			// rethrown rather than returning a half-filled book.
			IWorkbook book = Factory.CreateWorkbook();

			try
			{
				DataTable tbl = (DataTable)ds.Tables[0];
				DataTable tbl9cdata = (DataTable)ds.Tables[1];

				CreateExclPart1(ref book, tbl, tbl9cdata, year);
				CreateExclPart2(ref book, tbl9cdata);
				CreateExclPart3(ref book, tbl9cdata);
				CreateExclPart4(ref book, tbl9cdata);
				CreateExclPart5(ref book, tbl9cdata);
			}
			catch (Exception ex)
			{
				// Any failure is rethrown to the caller, and no workbook is returned in that case.
				throw ex;
			}
			return book;
		}

		/// <summary>
		/// Fills the Part-I sheet: a merged title over columns A to L, a heading row of three green
		/// cells, and one row per item with cells merged over A, B to E and F to L. It reads the
		/// same header fields and part 1 row as PrintPart1 but keeps liab_to_audit in a local, so
		/// the field PrintPart6 reads is untouched.
		/// </summary>
		private void CreateExclPart1(ref IWorkbook book, DataTable tbl, DataTable tbl9cdata, int finyr)
		{
			try
			{
				// A null book skips the work silently; ExcelExpGstr9CData always passes the book
				// it created.
				if (book != null)
				{
					// colno here is the worksheet index passed to every helper, not a column
					// number. rowno starts at 1 and goes up by one before each new row.
					int colno = 1;
					int rowno = 1;
				// Maps column numbers to letters: index 1 is "A" and 26 is "Z", and index 0 is
				// blank. The sheets use columns up to 18 ("R"), so, for example, column 6 and row
				// 3 give "F3".
				string[] strColumns = new string[] { "", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
				string[] strRowCels = null;
				int[] colnoof = null;
				int[] colnoot = null;
				
                // The new sheet is then addressed as index 1. The later parts use indexes 2 to 5
                // in the same way, right after their own Add.
                book.Worksheets.Add();
				book.Worksheets[colno].Name = "Part-I";
                // The title style is set on A1, the top-left cell of the merged A1:L1 range, where
                // the merged cell's formatting and value live.
                strRowCels = new string[] { strColumns[1] + rowno.ToString() };
                colnoof = new int[] { 1 };
				colnoot = new int[] { 12 };
				book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 12;
				book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
				// Merging columns 1 to 12 on row 1 makes the title span the same width as the item
				// rows below.
				book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
				book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
				book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
				book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
				book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
				book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
				book.Worksheets[colno].Cells[strRowCels[0]].Value = "Basic Details";
				rowno = rowno + 1;
				// colnoof and colnoot hold the first and last column of each merged cell, here
				// 1-1, 2-5 and 6-12. Every item row below reuses them.
				colnoof = new int[] { 1, 2, 6 };
				colnoot = new int[] { 1, 5, 12 };
				strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString() };
				// The heading row has three empty green cells, like the unlabelled header of the
				// RTF table.
				MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
				MakeExcelHeadingColumn(colno, "", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);
				MakeExcelHeadingColumn(colno, "", strRowCels[2], ref book, rowno, colnoof[2], colnoot[2]);
				rowno = rowno + 1;
				strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString() };
				// The text overload of InsExlColVal merges the range, sets bold and alignment on
				// the top-left cell, and writes the value.
				InsExlColVal(colno, "1", strRowCels[0], false, XlHAlign.xlHAlignCenter, ref book, rowno, colnoof[0], colnoot[0]);
				InsExlColVal(colno, "Financial Year", strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
				// finyr 2019 gives the text "2019-2020".
				InsExlColVal(colno, finyr.ToString() + "-" + (finyr + 1).ToString(), strRowCels[2], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[2], colnoot[2]);
				rowno = rowno + 1;
				strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString() };
				InsExlColVal(colno, "2", strRowCels[0], false, XlHAlign.xlHAlignCenter, ref book, rowno, colnoof[0], colnoot[0]);
				InsExlColVal(colno, "GSTIN", strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
				InsExlColVal(colno, Convert.ToString(tbl.Rows[0]["GSTIN"]), strRowCels[2], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[2], colnoot[2]);
				rowno = rowno + 1;
				strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString() };
				InsExlColVal(colno, "3A", strRowCels[0], false, XlHAlign.xlHAlignCenter, ref book, rowno, colnoof[0], colnoot[0]);
				InsExlColVal(colno, "Legal Name", strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
				InsExlColVal(colno, Convert.ToString(tbl.Rows[0]["LegalNamePAN"]), strRowCels[2], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[2], colnoot[2]);
				rowno = rowno + 1;
				strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString() };
				InsExlColVal(colno, "3B", strRowCels[0], false, XlHAlign.xlHAlignCenter, ref book, rowno, colnoof[0], colnoot[0]);
				InsExlColVal(colno, "Trade Name (if any)", strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
				InsExlColVal(colno, Convert.ToString(tbl.Rows[0]["TradeName"]), strRowCels[2], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[2], colnoot[2]);

					// Setting this filter changes the shared DefaultView of tbl9cdata.
					// CreateExclPart2 sets its own filter before reading.
					DataView tempView = tbl9cdata.DefaultView;
					tempView.RowFilter = "part=1";
					DataTable dtTemp = tempView.ToTable();
					string actinfo = "";
					// This local shadows the liab_to_audit field, so the Excel export does not
					// change the value PrintPart6 relies on.
					string liab_to_audit = "No";
					if (dtTemp != null && dtTemp.Rows.Count > 0)
					{
						actinfo = Convert.ToString(dtTemp.Rows[0]["act_name"]);
						liab_to_audit = Convert.ToString(dtTemp.Rows[0]["liable_to_audit"]);
						liab_to_audit = (liab_to_audit == "Y" ? "Yes" : "No");
					}
					rowno = rowno + 1;
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString() };
					InsExlColVal(colno, "4", strRowCels[0], false, XlHAlign.xlHAlignCenter, ref book, rowno, colnoof[0], colnoot[0]);
					InsExlColVal(colno, "Name of Act, if you are liable to audit under any Act.", strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
					InsExlColVal(colno, actinfo, strRowCels[2], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[2], colnoot[2]);

					// Item 5 appears only for years before 2020, the same check as in PrintPart1.
					if (finyr < 2020)
					{
						rowno = rowno + 1;
						strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString() };
						InsExlColVal(colno, "5", strRowCels[0], false, XlHAlign.xlHAlignCenter, ref book, rowno, colnoof[0], colnoot[0]);
						InsExlColVal(colno, "Is the person making reconciliation statement (FORM GSTR-9C) is same person who had conducted the audit of mentioned GSTIN", strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
						InsExlColVal(colno, liab_to_audit, strRowCels[2], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[2], colnoot[2]);
					}
				}
			}
			catch (Exception ex)
			{
				// The exception is passed up to ExcelExpGstr9CData, which rethrows it to its
				// caller.
				throw ex;
			}
		}

		/// <summary>
		/// Fills the Part-II sheet with tables 5 to 8 stacked downward. Each table gets a merged
		/// grey title row across A to R, a green heading row, and then one row per data row. rowno
		/// is the only position tracker, so each block starts one row after the last data row of
		/// the block before.
		/// </summary>
		private void CreateExclPart2(ref IWorkbook book, DataTable tbl)
		{
			try
			{
				if (book != null)
				{
					DataView tempView1 = tbl.DefaultView;
					tempView1.RowFilter = "part=2";

					DataTable dtPart = tempView1.ToTable();
					DataView tempView = null;

					// Worksheet index 2, which holds only if CreateExclPart1 has already added the
					// first sheet.
					int colno = 2;
					int rowno = 1;
					string[] strColumns = new string[] { "", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
					string[] strRowCels = null;
					int[] colnoof = null;
					int[] colnoot = null;
					// Only this part method calls Activate on its sheet after adding it.
					book.Worksheets.Add();
					book.Worksheets[colno].Activate();
					book.Worksheets[colno].Name = "Part-II";
					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 12;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "Reconciliation of turnover declared in audited Annual Financial Statement with turnover declared in Annual Return (GSTR9)";
					// The table 5 title row sits directly under the part title and uses size 11
					// instead of 12.
					rowno = rowno + 1;
					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 11;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "5. Reconciliation of Gross Turnover";
					rowno = rowno + 1;
					// Table 5 cells span A, B to O, P, and Q to R, for the letter, the
					// description, the sign and the amount.
					colnoof = new int[] { 1, 2, 16, 17 };
					colnoot = new int[] { 1, 15, 16, 18 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString(), strColumns[colnoof[3]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);
					MakeExcelHeadingColumn(colno, "", strRowCels[2], ref book, rowno, colnoof[2], colnoot[2]);
					MakeExcelHeadingColumn(colno, "", strRowCels[3], ref book, rowno, colnoof[3], colnoot[3]);

					// mst_id is compared as the text '5' on the dtPart copy, so tbl is not
					// refiltered.
					tempView = dtPart.DefaultView;
					tempView.RowFilter = "mst_id='5'";

					foreach (DataRow dr in tempView.ToTable().Rows)
					{
						string snoalfa = Convert.ToString(dr["snoalfa"]);
						string descrip = Convert.ToString(dr["descrip"]);
						string shign = Convert.ToString(dr["shign"]);
						// ConvertDecimalZero gives 0 for DBNull or unconvertible values, so the
						// cell shows 0.00 where the RTF output leaves a blank.
						decimal val = ConvertDecimalZero(dr["val"]);
						rowno = rowno + 1;
						strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString(), strColumns[colnoof[3]] + rowno.ToString() };
						InsExlColVal(colno, snoalfa, strRowCels[0], false, XlHAlign.xlHAlignCenter, ref book, rowno, colnoof[0], colnoot[0]);
						InsExlColVal(colno, descrip, strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
						InsExlColVal(colno, shign, strRowCels[2], false, XlHAlign.xlHAlignCenter, ref book, rowno, colnoof[2], colnoot[2]);
						// The decimal overload of InsExlColVal applies the "#,##0.00" format and
						// right alignment, and stores the value as a number.
						InsExlColVal(colno, val, strRowCels[3], "#,##0.00", false, ref book, rowno, colnoof[3], colnoot[3]);
					}
					tempView.RowFilter = "";
					// Moves to the row after the last table 5 row. With no table 5 rows, the table
					// 6 title lands directly under the heading row.
					rowno = rowno + 1;

					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 11;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "6. Reasons for Un - Reconciled difference in Annual Gross Turnover";
					rowno = rowno + 1;
					// Reason tables merge A to D for the description and E to R for the reason.
					// Tables 8, 10, 13 and 15 use the same spans.
					colnoof = new int[] { 1, 5 };
					colnoot = new int[] { 4, 18 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);

					tempView = dtPart.DefaultView;
					tempView.RowFilter = "mst_id='6'";
					foreach (DataRow dr in tempView.ToTable().Rows)
					{
						string descrip = Convert.ToString(dr["descrip"]);
						string reason = Convert.ToString(dr["reason"]);
						rowno = rowno + 1;
						strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString() };
						InsExlColVal(colno, descrip, strRowCels[0], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[0], colnoot[0]);
						InsExlColVal(colno, reason, strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
					}
					tempView.RowFilter = "";
					rowno = rowno + 1;

					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 11;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "7. Reconciliation of Taxable Turnover";
					rowno = rowno + 1;
					// Table 7 cells end at column L (12), narrower than its A to R title: letter
					// in A, description in B to J, amount in K to L.
					colnoof = new int[] { 1, 2, 11 };
					colnoot = new int[] { 1, 10, 12 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);
					MakeExcelHeadingColumn(colno, "", strRowCels[2], ref book, rowno, colnoof[2], colnoot[2]);

					tempView = dtPart.DefaultView;
					tempView.RowFilter = "mst_id='7'";

					foreach (DataRow dr in tempView.ToTable().Rows)
					{
						string snoalfa = Convert.ToString(dr["snoalfa"]);
						string descrip = Convert.ToString(dr["descrip"]);
						decimal val = ConvertDecimalZero(dr["val"]);
						rowno = rowno + 1;
						strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString() };
						InsExlColVal(colno, snoalfa, strRowCels[0], false, XlHAlign.xlHAlignCenter, ref book, rowno, colnoof[0], colnoot[0]);
						InsExlColVal(colno, descrip, strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
						// The amount goes through the decimal overload, so a zero shows as 0.00.
						InsExlColVal(colno, val, strRowCels[2], "#,##0.00", false, ref book, rowno, colnoof[2], colnoot[2]);
					}
					tempView.RowFilter = "";
					rowno = rowno + 1;

					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 11;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "8. Reasons for Un - Reconciled difference in taxable turnover";
					rowno = rowno + 1;
					// Same reason layout as table 6, set again because colnoof and colnoot were
					// replaced for table 7.
					colnoof = new int[] { 1, 5 };
					colnoot = new int[] { 4, 18 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);
					tempView = dtPart.DefaultView;
					tempView.RowFilter = "mst_id='8'";
					foreach (DataRow dr in tempView.ToTable().Rows)
					{
						string descrip = Convert.ToString(dr["descrip"]);
						string reason = Convert.ToString(dr["reason"]);
						rowno = rowno + 1;
						strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString() };
						InsExlColVal(colno, descrip, strRowCels[0], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[0], colnoot[0]);
						InsExlColVal(colno, reason, strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
					}
					tempView.RowFilter = "";
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Fills the Part-III sheet with tables 9, 10 and 11. The two tax tables use two heading
		/// rows, so the "Tax payable" and "To be paid through Cash" labels sit over the four tax
		/// columns.
		/// </summary>
		private void CreateExclPart3(ref IWorkbook book, DataTable tbl)
		{
			try
			{
				if (book != null)
				{
					DataView tempView1 = tbl.DefaultView;
					tempView1.RowFilter = "part=3";

					DataTable dtPart = tempView1.ToTable();
					DataView tempView = null;

					int colno = 3;
					int rowno = 1;
					string[] strColumns = new string[] { "", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
					string[] strRowCels = null;
					int[] colnoof = null;
					int[] colnoot = null;

					book.Worksheets.Add();
					book.Worksheets[colno].Name = "Part-III";
					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 12;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "Reconciliation of tax paid";
					rowno = rowno + 1;
					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 11;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "9. Reconciliation of rate wise liability and amount payable thereon";
					rowno = rowno + 1;

					colnoof = new int[] { 1, 2, 9, 11 };
					colnoot = new int[] { 1, 8, 10, 18 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString(), strColumns[colnoof[3]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);
					MakeExcelHeadingColumn(colno, "", strRowCels[2], ref book, rowno, colnoof[2], colnoot[2]);
					MakeExcelHeadingColumn(colno, "Tax payable", strRowCels[3], ref book, rowno, colnoof[3], colnoot[3]);
					rowno = rowno + 1;

					// Seven cells, A, B-H, I-J, K-L, M-N, O-P and Q-R, for the letter, the
					// description, the taxable value and the four tax heads.
					colnoof = new int[] { 1, 2, 9, 11, 13, 15, 17 };
					colnoot = new int[] { 1, 8, 10, 12, 14, 16, 18 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString(), strColumns[colnoof[3]] + rowno.ToString(), strColumns[colnoof[4]] + rowno.ToString(), strColumns[colnoof[5]] + rowno.ToString(), strColumns[colnoof[6]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);
					MakeExcelHeadingColumn(colno, "Taxable Value", strRowCels[2], ref book, rowno, colnoof[2], colnoot[2]);
					MakeExcelHeadingColumn(colno, "Central Tax", strRowCels[3], ref book, rowno, colnoof[3], colnoot[3]);
					MakeExcelHeadingColumn(colno, "State tax/UT tax", strRowCels[4], ref book, rowno, colnoof[4], colnoot[4]);
					MakeExcelHeadingColumn(colno, "Integrated tax", strRowCels[5], ref book, rowno, colnoof[5], colnoot[5]);
					MakeExcelHeadingColumn(colno, "Cess, if applicable", strRowCels[6], ref book, rowno, colnoof[6], colnoot[6]);

					tempView = dtPart.DefaultView;
					tempView.RowFilter = "mst_id='9'";

					foreach (DataRow dr in tempView.ToTable().Rows)
					{
						string snoalfa = Convert.ToString(dr["snoalfa"]);
						string descrip = Convert.ToString(dr["descrip"]);
						// Each tax head is converted separately, so one bad value shows as 0.00
						// without affecting the others in the row.
						decimal txval = ConvertDecimalZero(dr["txval"]);
						decimal cgst = ConvertDecimalZero(dr["cgst"]);
						decimal sgst = ConvertDecimalZero(dr["sgst"]);
						decimal igst = ConvertDecimalZero(dr["igst"]);
						decimal cess = ConvertDecimalZero(dr["cess"]);
						rowno = rowno + 1;
						strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString(), strColumns[colnoof[3]] + rowno.ToString(), strColumns[colnoof[4]] + rowno.ToString(), strColumns[colnoof[5]] + rowno.ToString(), strColumns[colnoof[6]] + rowno.ToString() };
						InsExlColVal(colno, snoalfa, strRowCels[0], false, XlHAlign.xlHAlignCenter, ref book, rowno, colnoof[0], colnoot[0]);
						InsExlColVal(colno, descrip, strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
						InsExlColVal(colno, txval, strRowCels[2], "#,##0.00", false, ref book, rowno, colnoof[2], colnoot[2]);
						InsExlColVal(colno, cgst, strRowCels[3], "#,##0.00", false, ref book, rowno, colnoof[3], colnoot[3]);
						InsExlColVal(colno, sgst, strRowCels[4], "#,##0.00", false, ref book, rowno, colnoof[4], colnoot[4]);
						InsExlColVal(colno, igst, strRowCels[5], "#,##0.00", false, ref book, rowno, colnoof[5], colnoot[5]);
						InsExlColVal(colno, cess, strRowCels[6], "#,##0.00", false, ref book, rowno, colnoof[6], colnoot[6]);
					}
					tempView.RowFilter = "";
					rowno = rowno + 1;

					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 11;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "10. Reasons for un-reconciled payment of amount";
					rowno = rowno + 1;
					colnoof = new int[] { 1, 5 };
					colnoot = new int[] { 4, 18 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);

					tempView = dtPart.DefaultView;
					tempView.RowFilter = "mst_id='10'";
					foreach (DataRow dr in tempView.ToTable().Rows)
					{
						string descrip = Convert.ToString(dr["descrip"]);
						string reason = Convert.ToString(dr["reason"]);
						rowno = rowno + 1;
						strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString() };
						InsExlColVal(colno, descrip, strRowCels[0], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[0], colnoot[0]);
						InsExlColVal(colno, reason, strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
					}
					tempView.RowFilter = "";

					// Advances past the last table 10 row before the table 11 title.
					rowno = rowno + 1;
					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 11;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "11. Additional amount payable but not paid (due to reasons specified under Tables 6,8 and 10 above)";
					rowno = rowno + 1;
					colnoof = new int[] { 1, 9, 11 };
					colnoot = new int[] { 8, 10, 18 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);
					MakeExcelHeadingColumn(colno, "To be paid through Cash", strRowCels[2], ref book, rowno, colnoof[2], colnoot[2]);
					rowno = rowno + 1;
					// Six data cells: description A-H, then I-J, K-L, M-N, O-P and Q-R for the
					// amounts.
					colnoof = new int[] { 1, 9, 11, 13, 15, 17 };
					colnoot = new int[] { 8, 10, 12, 14, 16, 18 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString(), strColumns[colnoof[3]] + rowno.ToString(), strColumns[colnoof[4]] + rowno.ToString(), strColumns[colnoof[5]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "Taxable Value", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);
					MakeExcelHeadingColumn(colno, "Central Tax", strRowCels[2], ref book, rowno, colnoof[2], colnoot[2]);
					MakeExcelHeadingColumn(colno, "State tax/UT tax", strRowCels[3], ref book, rowno, colnoof[3], colnoot[3]);
					MakeExcelHeadingColumn(colno, "Integrated tax", strRowCels[4], ref book, rowno, colnoof[4], colnoot[4]);
					MakeExcelHeadingColumn(colno, "Cess, if applicable", strRowCels[5], ref book, rowno, colnoof[5], colnoot[5]);


					tempView = dtPart.DefaultView;
					tempView.RowFilter = "mst_id='11'";

					foreach (DataRow dr in tempView.ToTable().Rows)
					{
						string descrip = Convert.ToString(dr["descrip"]);
						decimal txval = ConvertDecimalZero(dr["txval"]);
						decimal cgst = ConvertDecimalZero(dr["cgst"]);
						decimal sgst = ConvertDecimalZero(dr["sgst"]);
						decimal igst = ConvertDecimalZero(dr["igst"]);
						decimal cess = ConvertDecimalZero(dr["cess"]);
						rowno = rowno + 1;
						strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString(), strColumns[colnoof[3]] + rowno.ToString(), strColumns[colnoof[4]] + rowno.ToString(), strColumns[colnoof[5]] + rowno.ToString() };
						InsExlColVal(colno, descrip, strRowCels[0], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[0], colnoot[0]);
						InsExlColVal(colno, txval, strRowCels[1], "#,##0.00", false, ref book, rowno, colnoof[1], colnoot[1]);
						InsExlColVal(colno, cgst, strRowCels[2], "#,##0.00", false, ref book, rowno, colnoof[2], colnoot[2]);
						InsExlColVal(colno, sgst, strRowCels[3], "#,##0.00", false, ref book, rowno, colnoof[3], colnoot[3]);
						InsExlColVal(colno, igst, strRowCels[4], "#,##0.00", false, ref book, rowno, colnoof[4], colnoot[4]);
						InsExlColVal(colno, cess, strRowCels[5], "#,##0.00", false, ref book, rowno, colnoof[5], colnoot[5]);
					}
					tempView.RowFilter = "";
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Fills the Part-IV sheet with tables 12 to 16 in the same block pattern. Table 14 has
		/// three two-column amount cells ending at column P, and table 16 pairs a description over
		/// A to D with one amount over E to F.
		/// </summary>
		private void CreateExclPart4(ref IWorkbook book, DataTable tbl)
		{
			try
			{
				if (book != null)
				{
					DataView tempView1 = tbl.DefaultView;
					tempView1.RowFilter = "part=4";

					DataTable dtPart = tempView1.ToTable();
					DataView tempView = null;

					// Worksheet index 4, which relies on the three earlier sheets having been
					// added first.
					int colno = 4;
					int rowno = 1;
					string[] strColumns = new string[] { "", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
					string[] strRowCels = null;
					int[] colnoof = null;
					int[] colnoot = null;

					book.Worksheets.Add();
					book.Worksheets[colno].Name = "Part-IV";
					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 12;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "Reconciliation of Input Tax Credit (ITC)";
					rowno = rowno + 1;
					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 11;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "12. Reconciliation of Net Input Tax Credit (ITC)";
					rowno = rowno + 1;
					// Table 12 uses the table 5 spans: A, B to O, P for the sign, and Q to R for
					// the amount.
					colnoof = new int[] { 1, 2, 16, 17 };
					colnoot = new int[] { 1, 15, 16, 18 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString(), strColumns[colnoof[3]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);
					MakeExcelHeadingColumn(colno, "", strRowCels[2], ref book, rowno, colnoof[2], colnoot[2]);
					MakeExcelHeadingColumn(colno, "", strRowCels[3], ref book, rowno, colnoof[3], colnoot[3]);

					tempView = dtPart.DefaultView;
					tempView.RowFilter = "mst_id='12'";

					foreach (DataRow dr in tempView.ToTable().Rows)
					{
						string snoalfa = Convert.ToString(dr["snoalfa"]);
						string descrip = Convert.ToString(dr["descrip"]);
						string shign = Convert.ToString(dr["shign"]);
						decimal val = ConvertDecimalZero(dr["val"]);
						rowno = rowno + 1;
						strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString(), strColumns[colnoof[3]] + rowno.ToString() };
						InsExlColVal(colno, snoalfa, strRowCels[0], false, XlHAlign.xlHAlignCenter, ref book, rowno, colnoof[0], colnoot[0]);
						InsExlColVal(colno, descrip, strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
						InsExlColVal(colno, shign, strRowCels[2], false, XlHAlign.xlHAlignCenter, ref book, rowno, colnoof[2], colnoot[2]);
						InsExlColVal(colno, val, strRowCels[3], "#,##0.00", false, ref book, rowno, colnoof[3], colnoot[3]);
					}
					tempView.RowFilter = "";
					rowno = rowno + 1;

					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 11;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "13. Reasons for un-reconciled difference in ITC";
					rowno = rowno + 1;
					colnoof = new int[] { 1, 5 };
					colnoot = new int[] { 4, 18 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);
					tempView = dtPart.DefaultView;
					tempView.RowFilter = "mst_id='13'";
					foreach (DataRow dr in tempView.ToTable().Rows)
					{
						string descrip = Convert.ToString(dr["descrip"]);
						string reason = Convert.ToString(dr["reason"]);
						rowno = rowno + 1;
						strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString() };
						InsExlColVal(colno, descrip, strRowCels[0], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[0], colnoot[0]);
						InsExlColVal(colno, reason, strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
					}
					tempView.RowFilter = "";
					rowno = rowno + 1;

					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 11;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "14. Reconciliation of ITC declared in Annual Return (GSTR9) with ITC availed on expenses as per audited Annual Financial Statement or books of account";
					rowno = rowno + 1;
					// Table 14 cells: A, B to J, K to L, M to N and O to P, for the letter, the
					// description, the value, total ITC and eligible ITC.
					colnoof = new int[] { 1, 2, 11, 13, 15 };
					colnoot = new int[] { 1, 10, 12, 14, 16 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString(), strColumns[colnoof[3]] + rowno.ToString(), strColumns[colnoof[4]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);
					MakeExcelHeadingColumn(colno, "Value", strRowCels[2], ref book, rowno, colnoof[2], colnoot[2]);
					MakeExcelHeadingColumn(colno, "Amount of Total ITC", strRowCels[3], ref book, rowno, colnoof[3], colnoot[3]);
					// The Excel heading reads "Amount of eligible ITC availed", while the RTF
					// heading reads "Amount of eligible ITC".
					MakeExcelHeadingColumn(colno, "Amount of eligible ITC availed", strRowCels[4], ref book, rowno, colnoof[4], colnoot[4]);

					tempView = dtPart.DefaultView;
					tempView.RowFilter = "mst_id='14'";

					foreach (DataRow dr in tempView.ToTable().Rows)
					{
						string snoalfa = Convert.ToString(dr["snoalfa"]);
						string descrip = Convert.ToString(dr["descrip"]);
						decimal val = ConvertDecimalZero(dr["val"]);
						decimal itcamt = ConvertDecimalZero(dr["itcamt"]);
						decimal elgitc_avl = ConvertDecimalZero(dr["elgitc_avl"]);
						rowno = rowno + 1;
						strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString(), strColumns[colnoof[3]] + rowno.ToString(), strColumns[colnoof[4]] + rowno.ToString() };
						InsExlColVal(colno, snoalfa, strRowCels[0], false, XlHAlign.xlHAlignCenter, ref book, rowno, colnoof[0], colnoot[0]);
						InsExlColVal(colno, descrip, strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
						InsExlColVal(colno, val, strRowCels[2], "#,##0.00", false, ref book, rowno, colnoof[2], colnoot[2]);
						InsExlColVal(colno, itcamt, strRowCels[3], "#,##0.00", false, ref book, rowno, colnoof[3], colnoot[3]);
						InsExlColVal(colno, elgitc_avl, strRowCels[4], "#,##0.00", false, ref book, rowno, colnoof[4], colnoot[4]);
					}
					tempView.RowFilter = "";
					rowno = rowno + 1;

					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 11;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "15. Reasons for un - reconciled difference in ITC";
					rowno = rowno + 1;
					colnoof = new int[] { 1, 5 };
					colnoot = new int[] { 4, 18 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);

					tempView = dtPart.DefaultView;
					tempView.RowFilter = "mst_id='15'";

					foreach (DataRow dr in tempView.ToTable().Rows)
					{
						string descrip = Convert.ToString(dr["descrip"]);
						string reason = Convert.ToString(dr["reason"]);
						rowno = rowno + 1;
						strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString() };
						InsExlColVal(colno, descrip, strRowCels[0], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[0], colnoot[0]);
						InsExlColVal(colno, reason, strRowCels[1], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[1], colnoot[1]);
					}
					tempView.RowFilter = "";
					rowno = rowno + 1;

					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 11;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "16. Tax payable on un-reconciled difference in ITC (due to reasons specified in 13 and 15 above)";
					rowno = rowno + 1;
					// Table 16 uses A to D for the description and E to F for the amount payable,
					// narrower than its A to R title.
					colnoof = new int[] { 1, 5 };
					colnoot = new int[] { 4, 6 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "Amount Payable", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);

					tempView = dtPart.DefaultView;
					tempView.RowFilter = "mst_id='16'";

					foreach (DataRow dr in tempView.ToTable().Rows)
					{
						string descrip = Convert.ToString(dr["descrip"]);
						decimal val = ConvertDecimalZero(dr["val"]);
						rowno = rowno + 1;
						strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString() };
						InsExlColVal(colno, descrip, strRowCels[0], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[0], colnoot[0]);
						InsExlColVal(colno, val, strRowCels[1], "#,##0.00", false, ref book, rowno, colnoof[1], colnoot[1]);
					}
					tempView.RowFilter = "";
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Fills the Part-V sheet from the "P5" rows, using the cash-payment layout of table 11. It
		/// takes no year, so the title keeps the auditor's-recommendation wording for every year,
		/// unlike PrintPart5.
		/// </summary>
		private void CreateExclPart5(ref IWorkbook book, DataTable tbl)
		{
			try
			{
				if (book != null)
				{
					DataView tempView1 = tbl.DefaultView;
					tempView1.RowFilter = "part=5";

					DataTable dtPart = tempView1.ToTable();
					DataView tempView = null;

					// Worksheet index 5, the last of the sheets added in sequence.
					int colno = 5;
					int rowno = 1;
					string[] strColumns = new string[] { "", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
					string[] strRowCels = null;
					int[] colnoof = null;
					int[] colnoot = null;

					book.Worksheets.Add();
					book.Worksheets[colno].Name = "Part-V";
					strRowCels = new string[] { strColumns[1] + rowno.ToString() };
					colnoof = new int[] { 1 };
					colnoot = new int[] { 18 };
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Name = "Arial"; book.Worksheets[colno].Cells[strRowCels[0]].Font.Size = 12;
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Bold = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Merge();
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].WrapText = true;
					book.Worksheets[colno].Range[rowno, colnoof[0], rowno, colnoot[0]].Autofit();
					book.Worksheets[colno].Cells[strRowCels[0]].Font.Color = Color.Black;
					book.Worksheets[colno].Cells[strRowCels[0]].Interior.Color = Color.LightGray;
					book.Worksheets[colno].Cells[strRowCels[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
					book.Worksheets[colno].Cells[strRowCels[0]].Value = "Auditor's recommendation on additional Liability due to non-reconciliation";
					rowno = rowno + 1;
					// The heading spans match table 11 on the Part-III sheet: blank A-H, blank
					// I-J, and the cash label over K-R.
					colnoof = new int[] { 1, 9, 11 };
					colnoot = new int[] { 8, 10, 18 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);
					MakeExcelHeadingColumn(colno, "To be paid through Cash", strRowCels[2], ref book, rowno, colnoof[2], colnoot[2]);
					rowno = rowno + 1;
					colnoof = new int[] { 1, 9, 11, 13, 15, 17 };
					colnoot = new int[] { 8, 10, 12, 14, 16, 18 };
					strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString(), strColumns[colnoof[3]] + rowno.ToString(), strColumns[colnoof[4]] + rowno.ToString(), strColumns[colnoof[5]] + rowno.ToString() };
					MakeExcelHeadingColumn(colno, "", strRowCels[0], ref book, rowno, colnoof[0], colnoot[0]);
					MakeExcelHeadingColumn(colno, "Taxable Value", strRowCels[1], ref book, rowno, colnoof[1], colnoot[1]);
					MakeExcelHeadingColumn(colno, "Central Tax", strRowCels[2], ref book, rowno, colnoof[2], colnoot[2]);
					MakeExcelHeadingColumn(colno, "State tax/UT tax", strRowCels[3], ref book, rowno, colnoof[3], colnoot[3]);
					MakeExcelHeadingColumn(colno, "Integrated tax", strRowCels[4], ref book, rowno, colnoof[4], colnoot[4]);
					MakeExcelHeadingColumn(colno, "Cess, if applicable", strRowCels[5], ref book, rowno, colnoof[5], colnoot[5]);

					tempView = dtPart.DefaultView;
					tempView.RowFilter = "mst_id='P5'";

					foreach (DataRow dr in tempView.ToTable().Rows)
					{
						string descrip = Convert.ToString(dr["descrip"]);
						// val fills the "Taxable Value" column here, as it fills the "Value"
						// column in PrintPart5.
						decimal val = ConvertDecimalZero(dr["val"]);
						decimal cgst = ConvertDecimalZero(dr["cgst"]);
						decimal sgst = ConvertDecimalZero(dr["sgst"]);
						decimal igst = ConvertDecimalZero(dr["igst"]);
						decimal cess = ConvertDecimalZero(dr["cess"]);
						rowno = rowno + 1;
						strRowCels = new string[] { strColumns[colnoof[0]] + rowno.ToString(), strColumns[colnoof[1]] + rowno.ToString(), strColumns[colnoof[2]] + rowno.ToString(), strColumns[colnoof[3]] + rowno.ToString(), strColumns[colnoof[4]] + rowno.ToString(), strColumns[colnoof[5]] + rowno.ToString() };
						InsExlColVal(colno, descrip, strRowCels[0], false, XlHAlign.xlHAlignLeft, ref book, rowno, colnoof[0], colnoot[0]);
						InsExlColVal(colno, val, strRowCels[1], "#,##0.00", false, ref book, rowno, colnoof[1], colnoot[1]);
						InsExlColVal(colno, cgst, strRowCels[2], "#,##0.00", false, ref book, rowno, colnoof[2], colnoot[2]);
						InsExlColVal(colno, sgst, strRowCels[3], "#,##0.00", false, ref book, rowno, colnoof[3], colnoot[3]);
						InsExlColVal(colno, igst, strRowCels[4], "#,##0.00", false, ref book, rowno, colnoof[4], colnoot[4]);
						InsExlColVal(colno, cess, strRowCels[5], "#,##0.00", false, ref book, rowno, colnoof[5], colnoot[5]);
					}
					tempView.RowFilter = "";
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Styles one heading cell. It merges row rowno from column colnof to colnot, makes celnm
		/// bold, centred, white on MediumSeaGreen with right and bottom edges, and then writes
		/// colnm. celnm must be the top-left cell of that merged range, since the formatting and
		/// the value are applied only to that address.
		/// </summary>
		public void MakeExcelHeadingColumn(int sheet, string colnm, string celnm, ref IWorkbook book, int rowno, int colnof, int colnot)
		{
			try
			{
				// Bold is set before the merge, on the single address that becomes the merged
				// cell's top-left.
				book.Worksheets[sheet].Cells[celnm].Font.Bold = true;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Merge();
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].WrapText = true;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Autofit();
				book.Worksheets[sheet].Cells[celnm].HorizontalAlignment = XlHAlign.xlHAlignCenter;
				book.Worksheets[sheet].Cells[celnm].Font.Color = System.Drawing.Color.White;
				book.Worksheets[sheet].Cells[celnm].Interior.Color = System.Drawing.Color.MediumSeaGreen;
				book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
				book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
				book.Worksheets[sheet].Cells[celnm].Value = colnm;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Same as the first overload, except that the caller chooses the font and fill colours.
		/// </summary>
		public void MakeExcelHeadingColumn(int sheet, string colnm, string celnm, ref IWorkbook book, int rowno, int colnof, int colnot, System.Drawing.Color fontcolr, System.Drawing.Color backcolr)
		{
			try
			{
				book.Worksheets[sheet].Cells[celnm].Font.Bold = true;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Merge();
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].WrapText = true;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Autofit();
				book.Worksheets[sheet].Cells[celnm].HorizontalAlignment = XlHAlign.xlHAlignCenter;
				book.Worksheets[sheet].Cells[celnm].Font.Color = fontcolr;
				book.Worksheets[sheet].Cells[celnm].Interior.Color = backcolr;
				book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
				book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
				book.Worksheets[sheet].Cells[celnm].Value = colnm;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Draws all four edges before merging, and sets ColumnWidth on celnm's column when
		/// colwidth is above zero. A colwidth of zero or less leaves the width unchanged.
		/// </summary>
		public void MakeExcelHeadingColumn(int sheet, string colnm, string celnm, ref IWorkbook book, int rowno, int colnof, int colnot, int colwidth)
		{
			try
			{
				book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
				book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
				book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
				book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
				book.Worksheets[sheet].Cells[celnm].Font.Bold = true;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Merge();
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].WrapText = true;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Autofit();
				book.Worksheets[sheet].Cells[celnm].HorizontalAlignment = XlHAlign.xlHAlignCenter;
				book.Worksheets[sheet].Cells[celnm].Font.Color = System.Drawing.Color.White;
				book.Worksheets[sheet].Cells[celnm].Interior.Color = System.Drawing.Color.MediumSeaGreen;
				if (colwidth > 0)
				{
					book.Worksheets[sheet].Cells[celnm].ColumnWidth = Convert.ToDouble(colwidth);
				}
				book.Worksheets[sheet].Cells[celnm].Value = colnm;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Combines the four-edge border and optional column width with caller-chosen font and fill
		/// colours.
		/// </summary>
		public void MakeExcelHeadingColumn(int sheet, string colnm, string celnm, ref IWorkbook book, int rowno, int colnof, int colnot, int colwidth, System.Drawing.Color fontcolr, System.Drawing.Color backcolr)
		{
			try
			{
				book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
				book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
				book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
				book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
				book.Worksheets[sheet].Cells[celnm].Font.Bold = true;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Merge();
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].WrapText = true;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Autofit();
				book.Worksheets[sheet].Cells[celnm].HorizontalAlignment = XlHAlign.xlHAlignCenter;
				book.Worksheets[sheet].Cells[celnm].Font.Color = fontcolr;
				book.Worksheets[sheet].Cells[celnm].Interior.Color = backcolr;
				if (colwidth > 0)
				{
					book.Worksheets[sheet].Cells[celnm].ColumnWidth = Convert.ToDouble(colwidth);
				}
				book.Worksheets[sheet].Cells[celnm].Value = colnm;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Draws all four edges on every address in borderCells, then styles celnm as the first
		/// overload does, with the optional column width. An empty borderCells array draws no
		/// borders; a null array throws in the loop and is rethrown.
		/// </summary>
		public void MakeExcelHeadingColumn(int sheet, string colnm, string celnm, ref IWorkbook book, int rowno, int colnof, int colnot, int colwidth, string[] borderCells)
		{
			try
			{
				foreach (string str in borderCells)
				{
					book.Worksheets[sheet].Cells[str].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
					book.Worksheets[sheet].Cells[str].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
					book.Worksheets[sheet].Cells[str].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
					book.Worksheets[sheet].Cells[str].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
				}
				book.Worksheets[sheet].Cells[celnm].Font.Bold = true;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Merge();
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].WrapText = true;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Autofit();
				book.Worksheets[sheet].Cells[celnm].HorizontalAlignment = XlHAlign.xlHAlignCenter;
				book.Worksheets[sheet].Cells[celnm].Font.Color = System.Drawing.Color.White;
				book.Worksheets[sheet].Cells[celnm].Interior.Color = System.Drawing.Color.MediumSeaGreen;
				if (colwidth > 0)
				{
					book.Worksheets[sheet].Cells[celnm].ColumnWidth = Convert.ToDouble(colwidth);
				}
				book.Worksheets[sheet].Cells[celnm].Value = colnm;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Writes a text value into the top-left cell of a merged range with the given bold flag
		/// and alignment. It sets no border or number format.
		/// </summary>
		public void InsExlColVal(int sheet, string val, string celnm, bool isbold, XlHAlign align, ref IWorkbook book, int rowno, int colnof, int colnot)
		{
			try
			{
				book.Worksheets[sheet].Cells[celnm].Font.Bold = isbold;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Merge();
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].WrapText = true;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Autofit();
				book.Worksheets[sheet].Cells[celnm].HorizontalAlignment = align;
				book.Worksheets[sheet].Cells[celnm].Value = val;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Works like the plain text overload, and also draws all four edges on celnm when isBorder
		/// is true.
		/// </summary>
		public void InsExlColVal(int sheet, string val, string celnm, bool isbold, XlHAlign align, ref IWorkbook book, int rowno, int colnof, int colnot, bool isBorder)
		{
			try
			{
				book.Worksheets[sheet].Cells[celnm].Font.Bold = isbold;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Merge();
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].WrapText = true;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Autofit();
				book.Worksheets[sheet].Cells[celnm].HorizontalAlignment = align;
				if(isBorder)
				{
					book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
					book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
					book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
					book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
				}
				book.Worksheets[sheet].Cells[celnm].Value = val;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Numeric counterpart of the text overload. It applies nofrmt when that is not null or
		/// empty, right-aligns the cell, and stores val as a number, so a zero shows as 0.00 under
		/// "#,##0.00".
		/// </summary>
		public void InsExlColVal(int sheet, decimal val, string celnm, string nofrmt, bool isbold, ref IWorkbook book, int rowno, int colnof, int colnot)
		{
			try
			{
				// An empty or null format string leaves the cell's existing number format in
				// place.
				if (!string.IsNullOrEmpty(nofrmt))
				{
					book.Worksheets[sheet].Cells[celnm].NumberFormat = nofrmt;
				}
				book.Worksheets[sheet].Cells[celnm].Font.Bold = isbold;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Merge();
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].WrapText = true;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Autofit();
				book.Worksheets[sheet].Cells[celnm].HorizontalAlignment = XlHAlign.xlHAlignRight;
				book.Worksheets[sheet].Cells[celnm].Value = val;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Works like the numeric overload above, and also draws all four edges on celnm when
		/// isBorder is true.
		/// </summary>
		public void InsExlColVal(int sheet, decimal val, string celnm, string nofrmt, bool isbold, ref IWorkbook book, int rowno, int colnof, int colnot, bool isBorder)
		{
			try
			{
				if (!string.IsNullOrEmpty(nofrmt))
				{
					book.Worksheets[sheet].Cells[celnm].NumberFormat = nofrmt;
				}
				book.Worksheets[sheet].Cells[celnm].Font.Bold = isbold;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Merge();
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].WrapText = true;
				book.Worksheets[sheet].Range[rowno, colnof, rowno, colnot].Autofit();
				book.Worksheets[sheet].Cells[celnm].HorizontalAlignment = XlHAlign.xlHAlignRight;
				if (isBorder)
				{
					book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
					book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
					book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
					book.Worksheets[sheet].Cells[celnm].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
				}
				book.Worksheets[sheet].Cells[celnm].Value = val;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Converts a value to decimal for the Excel cells. It returns 0 for null, DBNull or text
		/// that cannot be parsed, because those exceptions are caught, so the Excel rows always get
		/// a number to write.
		/// </summary>
		private decimal ConvertDecimalZero(object val)
		{
			decimal amt;
			amt = 0;
			try
			{
				amt = Convert.ToDecimal(val);
			}
			catch (Exception ex) { }
			return amt;
		}
		#endregion
	}
}
