/*
 * Builds one party-wise worksheet section of an Excel reconciliation report for credit and debit
 * notes, with each note in the books set beside its GSTR-2A or GSTR-2B counterpart and a
 * column-by-column difference. The method reads filter, year and period settings from QueryParams
 * and writes a title block. It then loops over each distinct ctin in ds.Tables[0] and draws that
 * party's note rows from the matching rows of ds.Tables[1], using the "...GSTN" columns for the
 * return side. Party sections spill onto new sheets through addNewSheetnote once the row counter
 * passes 60000, and every 50 parties the workbook is saved and reopened. The row after the last
 * party's totals is left in maxRowCdn.
 */
using System;
using System.Data;
using System.Drawing;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	/// <summary>
	/// Writes the note reconciliation into book starting at sheet sheetno. Because book and sheetno
	/// are passed by ref, the caller sees the reopened workbook and the last sheet index. The
	/// filter query value picks the layout. Filter 3 prints only the records block (columns A–Q).
	/// Filter 4 hides A–Q and shows the return block. Any other value prints records (A–Q), return
	/// (R–AG) and difference (AH–AS). Each party's section holds a name row, a group-heading row, a
	/// column-heading row, one row per note and a totals row.
	/// </summary>
	private void print_GSTR_2A_Recon_partywise_Format2Detail_note(ref NativeExcel.IWorkbook book, string stype, ref int sheetno, string mpath, string nature, DataSet ds)
	{
		// Row limit per sheet. The multiply by 1.0 and the casts leave it at exactly 60000. Once
		// rw passes it, the next party or note row starts a fresh sheet through addNewSheetnote.
		int reccount_report = (int)((double)60000 * 1.0);
		// Pink fill used for the party name row across all columns. Under filter 4 it also fills
		// the return group heading.
		System.Drawing.Color printclr = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
		string clsPrintStatus = "";
		// int.Parse throws if year or period is missing or not numeric, so both query values must
		// be present before this method is called.
		int m_year = int.Parse(QueryParams["year"]);
		int period = int.Parse(QueryParams["period"]);
		string ctin = "";
		string cname = "";
		// Report title. It starts with the 2A wording and switches to 2B wording when ReportId is
		// exactly "2B". The reconciliation label and a month range are appended to it below.
		string hd = "GSTR-2A Reconciliation Details";
		if (ReportId == "2B") hd = "GSTR-2B Reconciliation Details";
		string reco = "";
		// Maps the filter value to a label. 1 gives Partly Matched, 2 Matched, 3 Not in GSTR-2A or
		// 2B, 4 Not in Records, 5 UnMatched. Any other value leaves reco empty, and no bracketed
		// label is added.
		if (int.Parse(QueryParams["filter"]) == 1) reco = "Partly Matched";
		if (int.Parse(QueryParams["filter"]) == 2) reco = "Matched";
		if (int.Parse(QueryParams["filter"]) == 5) reco = "UnMatched";
		if (int.Parse(QueryParams["filter"]) == 3)
		{
			reco = "Not in GSTR-2A";
			if (ReportId == "2B") reco = "Not in GSTR-2B";
		}
		if (int.Parse(QueryParams["filter"]) == 4) reco = "Not in Records";
		// For example, filter 2 turns the title into "GSTR-2A Reconciliation Details (Matched)".
		// An empty label adds nothing.
		if (reco.Trim() != "") hd += " (" + reco + ")";
		// With a non-zero period the month text comes from Return_MonName. If pFrom and pTo are
		// both zero or absent, the single period is used. Otherwise the text is a pFrom-pTo range,
		// so pFrom 4 and pTo 6 print the names returned for 4 and 6, joined by a hyphen.
		if (period != 0)
		{
			GstReporting.clspcommon objbind = new GstReporting.clspcommon();
			int pfrm = 0;
			int pto = 0;
			// A pFrom or pTo value that is missing or the literal text "undefined" counts as zero
			// and does not reach Convert.ToInt32.
			if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") pfrm = Convert.ToInt32(QueryParams["pFrom"]);
			if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") pto = Convert.ToInt32(QueryParams["pTo"]);
			if (pfrm == 0 && pto == 0) hd += "  Month : " + objbind.Return_MonName(period);
			else hd += "  Month : " + objbind.Return_MonName(pfrm) + "-" + objbind.Return_MonName(pto);
		}
		else
		{
			// With period 0 the same pFrom/pTo parsing applies, but the range uses
			// getMonthshortFirstThree. A 2B report always prints "Month : All" here, whatever the
			// range.
			int pfrm = 0;
			int pto = 0;
			if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") pfrm = Convert.ToInt32(QueryParams["pFrom"]);
			if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") pto = Convert.ToInt32(QueryParams["pTo"]);
			if (ReportId != "2B")
			{
				if (pfrm == 0 && pto == 0) hd += "  Month : All";
				else hd += "  Month : " + getMonthshortFirstThree(pfrm.ToString()) + " - " + getMonthshortFirstThree(pto.ToString());
			}
			else
			{
				hd += "  Month : All";
			}
		}
		// Last column used for merges, fills, borders and wrapping. 45 is column AS, the end of
		// the difference block. Filter 3 narrows it to 16, since only the records block is
		// printed.
		int maxcol = 45;
		if (int.Parse(QueryParams["filter"]) == 3) maxcol = 16;
		string sval = "";
		// A new worksheet is added, and its index is taken to be sheetno. The name, font and title
		// cells below are all written through that index.
		book.Worksheets.Add();
		int rw = 1;
		string xrange = "";
		xrange = "A" + rw;
		EvraNia.Coffice objcoffice = new EvraNia.Coffice();

		// Client name and GSTIN come from the client record for sCodeNo. Both columns are read by
		// name, so the returned row must contain Name and GSTIN.
		DataRow con = objcoffice.GetClientDetailDro("Name", sCodeNo, 0);
		string cltname = con["Name"].ToString();
		string cgstno = con["GSTIN"].ToString();
		// Financial-year tag built from the year query value and the next year, so a year Y gives
		// "F.Y.:Y-(Y+1)". It is appended to the client name in row 1.
		string fyear = "F.Y.:" + m_year + "-" + System.Convert.ToString(m_year + 1);
		cltname = cltname + " (" + fyear + ")";
		// Sheet setup: the sheet is named after stype, uses Arial 9 throughout, and row 1 holds
		// the bold client name and GSTIN merged across columns 1 to maxcol.
		book.Worksheets[sheetno].Name = stype;
		book.Worksheets[sheetno].Cells.Font.Name = "Arial";
		book.Worksheets[sheetno].Cells.Font.Size = 9;
		book.Worksheets[sheetno].Cells[xrange].Value = cltname + " (" + cgstno + ") ";
		book.Worksheets[sheetno].Cells[xrange].Font.Bold = true;
		book.Worksheets[sheetno].Range[1, 1, 1, maxcol].Merge();
		rw++;

		// Row 2 holds the title. It is merged over A–L normally. Under filter 4 it starts at O and
		// is merged over columns 15–26, because A–Q are given zero width further down for that
		// filter.
		if (int.Parse(QueryParams["filter"]) != 4)
		{
			xrange = "A" + rw;
			book.Worksheets[sheetno].Cells.Font.Name = "Arial";
			book.Worksheets[sheetno].Cells.Font.Size = 9;
			book.Worksheets[sheetno].Cells[xrange].Value = hd;
			book.Worksheets[sheetno].Cells[xrange].Font.Bold = true;
			book.Worksheets[sheetno].Range[2, 1, 2, 12].Merge();
		}
		else
		{
			xrange = "O" + rw;
			book.Worksheets[sheetno].Cells.Font.Name = "Arial";
			book.Worksheets[sheetno].Cells.Font.Size = 9;
			book.Worksheets[sheetno].Cells[xrange].Value = hd;
			book.Worksheets[sheetno].Cells[xrange].Font.Bold = true;
			book.Worksheets[sheetno].Range[2, 15, 2, 26].Merge();
		}
		rw++;

		// The distinct ctin values in ds.Tables[0] set the order and number of party sections. The
		// detail rows for each party come from ds.Tables[1].
		var vdataFilter = ds.Tables[0].DefaultView;

		DataTable distinctValues = vdataFilter.ToTable(true, new string[] { "ctin" });
		int j = 0;
		int jMax = distinctValues.Rows.Count;
		// One DataView over ds.Tables[1] is reused for every party. Only its RowFilter is changed
		// on each pass.
		DataView vdata2AFilter = ds.Tables[1].DefaultView;
		int cc = 0;
		string lvl = "";
		// Each pass prints one party: name row, heading rows, one row per note, then a totals row.
		// With no distinct ctin values the method writes only the title rows and leaves maxRowCdn
		// at 3.
		for (j = 0; j < jMax; j++)
		{
			// Per-party running totals of the records side (value, taxable value, tax, and each
			// tax head). They are reset for each party and printed in the totals row under H–N.
			decimal totgrandtxval = 0;
			decimal totasper_txval = 0;
			decimal totasper_tax = 0;
			decimal totasper_igst = 0;
			decimal totasper_cgst = 0;
			decimal totasper_sgst = 0;
			decimal totasper_cess = 0;

			// Per-party running totals of the return side, filled only from rows that have a
			// return period. They print under W–AC when filter is not 3.
			decimal totgrandtxval_Gst = 0;
			decimal totasper_txval_Gst = 0;
			decimal totasper_tax_Gst = 0;
			decimal totasper_igst_Gst = 0;
			decimal totasper_cgst_Gst = 0;
			decimal totasper_sgst_Gst = 0;
			decimal totasper_cess_Gst = 0;

			// Per-party sums of differences (return minus records). Only differences that were
			// actually shown are added, meaning a non-zero value on a row whose status is not
			// "ok". They print under AL–AR.
			decimal difftotgrandtxval = 0;
			decimal difftottxval = 0;
			decimal difftottax = 0;
			decimal difftotasper_igst = 0;
			decimal difftotasper_cgst = 0;
			decimal difftotasper_sgst = 0;
			decimal difftotasper_cess = 0;
			// Leaves two blank rows between one party's totals row and the next party's name row.
			// The first party starts straight after the title.
			if (j > 0)
			{
				rw++;
				rw++;
			}
			// The row counter is checked before each party starts. addNewSheetnote receives the
			// already-incremented sheetno and returns the row to continue from on that sheet.
			if (rw > reccount_report)
			{
				sheetno = sheetno + 1;
				rw = addNewSheetnote(ref book, stype, ref sheetno, mpath, nature, ds);
			}
			// Runs when j is 0, 50, 100 and so on, including before the first party. The workbook
			// is saved to mpath in the xlWorkbookNormal format and book is replaced by a freshly
			// opened copy. Every later write goes through book.Worksheets again, so it reaches the
			// reopened workbook.
			if (j % 50 == 0)
			{
				book.SaveAs(mpath, NativeExcel.XlFileFormat.xlWorkbookNormal);
				book = NativeExcel.Factory.OpenWorkbook(mpath);
			}
			ctin = distinctValues.Rows[j]["ctin"].ToString();
			// Single quotes in ctin are doubled so that the value stays inside the quoted filter
			// string. A ctin of O'X becomes the filter ctin='O''X'.
			vdata2AFilter.RowFilter = "ctin='" + ctin.Replace("'", "''") + "'";
			// The party name comes from the first filtered row. A ctin with no rows in
			// ds.Tables[1] gets an empty name and an empty note list, so only its headings and a
			// zero totals row are printed.
			cname = vdata2AFilter.Count > 0 ? vdata2AFilter[0]["cname"].ToString() : string.Empty;
			xrange = "F" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = cname + " ( " + ctin + " )";
			book.Worksheets[sheetno].Cells[xrange].Font.Bold = true;
			book.Worksheets[sheetno].Range[rw, 6, rw, 13].Merge();
			// The whole name row, columns 1 to maxcol, gets the pink fill. The name itself is bold
			// and merged across F–M.
			book.Worksheets[sheetno].Range[rw, 1, rw, maxcol].Interior.Color = printclr;
			System.Drawing.Color headclr = ColHeadingGrid;
			System.Drawing.Color sperecordclr = System.Drawing.Color.FromArgb(242, 242, 242);
			rw++;
			// Group heading row. "As per Records" is centred and merged over A–Q in the heading
			// colour ColHeadingGrid.
			xrange = "A" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "As per Records";
			book.Worksheets[sheetno].Cells[xrange].Font.Bold = true;
			book.Worksheets[sheetno].Range[rw, 1, rw, 17].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
			book.Worksheets[sheetno].Range[rw, 1, rw, 17].Merge();
			book.Worksheets[sheetno].Range[rw, 1, rw, 17].Interior.Color = headclr;
			System.Drawing.Color headclrASGSTN = System.Drawing.Color.FromArgb(47, 117, 181);
			System.Drawing.Color rowclr3BGSTN = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
			System.Drawing.Color diffrowclr = System.Drawing.ColorTranslator.FromHtml("#f8cbad");
			System.Drawing.Color printlightyelow = System.Drawing.Color.LightYellow;
			System.Drawing.Color printyelow = System.Drawing.Color.Yellow;
			// The return and difference group headings are skipped under filter 3. Under filter 4
			// the party name replaces the return-label text from getAsper2a2b in R. The return
			// part of the name row above (columns 18–33) is then turned white, and the group
			// heading takes the pink fill instead of the blue one.
			if (int.Parse(QueryParams["filter"]) != 3)
			{
				xrange = "R" + rw;
				if (int.Parse(QueryParams["filter"]) == 4)
				{
					book.Worksheets[sheetno].Range[rw - 1, 18, rw - 1, 33].Interior.Color = System.Drawing.Color.White;
					book.Worksheets[sheetno].Cells[xrange].Value = cname + " ( " + ctin + " )";
				}
				else book.Worksheets[sheetno].Cells[xrange].Value = getAsper2a2b();
				book.Worksheets[sheetno].Cells[xrange].Font.Bold = true;
				book.Worksheets[sheetno].Range[rw, 18, rw, 33].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				book.Worksheets[sheetno].Range[rw, 18, rw, 33].Merge();
				if (int.Parse(QueryParams["filter"]) == 4) book.Worksheets[sheetno].Range[rw, 18, rw, 33].Interior.Color = printclr;
				else
				{
					book.Worksheets[sheetno].Range[rw, 18, rw, 33].Interior.Color = headclrASGSTN;
					book.Worksheets[sheetno].Range[rw, 18, rw, 33].Font.Color = System.Drawing.Color.White;
				}
				// "Difference" heading centred and merged over AH–AS (columns 34–45) with a salmon
				// fill.
				xrange = "ah" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "Difference";
				book.Worksheets[sheetno].Range[rw, 34, rw, 45].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				book.Worksheets[sheetno].Cells[xrange].Font.Bold = true;
				book.Worksheets[sheetno].Range[rw, 34, rw, 45].Merge();
				book.Worksheets[sheetno].Range[rw, 34, rw, 45].Interior.Color = diffrowclr;
			}
			// Column widths are applied on every party pass, so a sheet opened by addNewSheetnote
			// also receives them. Filter 4 gives A–Q zero width, which hides the whole records
			// block. K–N, the separate records tax-head columns, are set to width 0 under every
			// filter.
			if (int.Parse(QueryParams["filter"]) == 4)
			{
				book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(0);
			}
			else
			{
				book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
				book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
				book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);
				// The filter 3 case here widens the records columns, with 25 for the Remark column
				// Q. The filter 3 test in the else branch below can never be true inside that
				// branch, so Q gets 7 there.
				if (int.Parse(QueryParams["filter"]) == 3)
				{
					book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
					book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
					book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
					book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
					book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
					book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(5);
					book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5);
					book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(25);
				}
				else
				{
					book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(4);
					book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
					book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(5);
					book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5);
					if (int.Parse(QueryParams["filter"]) == 3) book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(25);
					else book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(7);
				}
			}
			// Return block widths (R–AG) and difference block widths (AH–AS) are set only when the
			// return side is printed. Z–AC (return tax heads) are set to width 0 in both layouts.
			// AD (3B Status) is set to width 0 when ReportId upper-cased is "2B".
			if (int.Parse(QueryParams["filter"]) != 3)
			{
				book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(8);
				if (int.Parse(QueryParams["filter"]) == 4)
				{
					book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(15);
					book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(15);
					book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(8);
					book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(12);
					book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(12);
					book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(12);
					book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
					if (ReportId.ToUpper() == "2B") book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
					else book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(5);
					book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(15);
				}
				else
				{
					book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(4);
					book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(8);
					book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
					if (ReportId.ToUpper() == "2B") book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
					else book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(5);
					book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(7);
				}
				// Filter 4 gives every difference column zero width, since the records side is
				// hidden. Otherwise only AO–AR, the per-head differences, are set to width 0, and
				// AS gets 30 for the matching-criteria text.
				if (int.Parse(QueryParams["filter"]) == 4)
				{
					book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(0);
				}
				else
				{
					book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(4);
					book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(10);
					book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
					book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(30);
				}
			}
			// Column-heading row for the records block, A–Q. The note rows below fill these same
			// letters, so moving a heading means moving the matching cell write in the row loop.
			rw++;
			xrange = "A" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "Sr";
			xrange = "B" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "Status";
			xrange = "C" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "Period";
			xrange = "D" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "Note No";
			xrange = "E" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "POS";
			xrange = "F" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "Note Date";
			book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
			xrange = "G" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "Note Type";
			book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
			xrange = "H" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "Note Value ";
			book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
			xrange = "I" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "Taxable Value ";
			book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
			xrange = "J" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "TAX";
			book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
			xrange = "K" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "IGST";
			xrange = "L" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "CGST";
			xrange = "M" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "SGST";
			xrange = "N" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "CESS";
			xrange = "O" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "CFS";
			xrange = "P" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "RC";
			xrange = "Q" + rw;
			book.Worksheets[sheetno].Cells[xrange].Value = "Remark";
			book.Worksheets[sheetno].Range[rw, 1, rw, 17].Interior.Color = headclr;
			// Column headings for the return block (R–AG, blue fill, white text) and the
			// difference block (AH–AS, salmon fill). The difference block has no Note Type, CFS or
			// RC columns, so its letters do not line up one-for-one with the return block.
			if (int.Parse(QueryParams["filter"]) != 3)
			{
				xrange = "R" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "Period";
				xrange = "S" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "Note No";
				book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				xrange = "T" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "POS";
				xrange = "U" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "Note Date";
				book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				xrange = "V" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "Note Type";
				book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				xrange = "W" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "Note Value ";
				book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				xrange = "X" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "Taxable Value ";
				book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				xrange = "Y" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "TAX";
				book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				xrange = "Z" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "IGST";
				xrange = "AA" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "CGST";
				xrange = "AB" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "SGST";
				xrange = "AC" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "CESS";
				xrange = "AD" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "3B Status";
				xrange = "AE" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "R1 Date";
				xrange = "AF" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "RC";
				xrange = "AG" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "Remark";
				book.Worksheets[sheetno].Range[rw, 18, rw, 33].Interior.Color = headclrASGSTN;
				book.Worksheets[sheetno].Range[rw, 18, rw, 33].Font.Color = System.Drawing.Color.White;
				xrange = "AH" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "Period";
				xrange = "AI" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "Note No";
				book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				xrange = "AJ" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "POS";
				xrange = "AK" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "Note Date";
				book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				xrange = "AL" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "Note Value ";
				book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				xrange = "AM" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "Taxable Value ";
				book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				xrange = "AN" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "TAX";
				book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				xrange = "AO" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "IGST";
				book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				xrange = "AP" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "CGST";
				book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				xrange = "AQ" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "SGST";
				book.Worksheets[sheetno].Cells[xrange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
				xrange = "AR" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "CESS";
				xrange = "AS" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = "Remark/Matching Criteria";
				book.Worksheets[sheetno].Range[rw, 34, rw, 45].Interior.Color = diffrowclr;
			}

			// xrange here still holds the last heading cell written, which is AS when filter is
			// not 3 and Q when it is. Only that cell is set bold.
			book.Worksheets[sheetno].Cells[xrange].Font.Bold = true;
			book.Worksheets[sheetno].Range[rw, 1, rw, maxcol].WrapText = true;
			// A continuous outline is drawn on all four edges of the range across the heading row,
			// columns 1 to maxcol.
			book.Worksheets[sheetno].Cells[rw, 1, rw, maxcol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
			book.Worksheets[sheetno].Cells[rw, 1, rw, maxcol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
			book.Worksheets[sheetno].Cells[rw, 1, rw, maxcol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
			book.Worksheets[sheetno].Cells[rw, 1, rw, maxcol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
			rw++;

			// qcount is the serial number printed in column A. It restarts at 1 for each party.
			int qcount = 0;
			// The filtered rows are copied to a new table, so sorting does not disturb
			// vdata2AFilter. Rows are ordered by idt and then by idtGSTN. These are the raw column
			// values before any date formatting.
			DataView newdata = vdata2AFilter.ToTable().DefaultView;
			newdata.Sort = "idt,idtGSTN";
			int countrw1 = 0;
			int countrw2 = 0;
			// The q... strings keep the comparable fields of the current note. The records side
			// goes into qperiod, qnoteno1, qpos1 and qdate. The return side goes into qperiod1,
			// qnoteno, qpos and qdate1. The return-side ones are compared only when that side was
			// filled on the same row.
			string qperiod = "";
			string qperiod1 = "";
			string qdate = "";
			string qdate1 = "";
			string qpos = "";
			string qpos1 = "";
			string qnoteno = "";
			string qnoteno1 = "";
			cc = 0;
			// Each filtered row becomes one sheet row carrying the records side in A–Q and, when
			// present, the return side in R–AG plus differences in AH–AS on the same row number.
			for (cc = 0; cc < newdata.Count; cc++)
			{
				// Checked before each note row, so one party's notes can also be split across
				// sheets. Rows written after the switch go to the new sheet index.
				if (rw > reccount_report)
				{
					sheetno = sheetno + 1;
					rw = addNewSheetnote(ref book, stype, ref sheetno, mpath, nature, ds);
				}
				qcount++;
				xrange = "A" + rw;
				book.Worksheets[sheetno].Cells[xrange].Value = qcount.ToString();
				// Per-row amounts for both sides, reset to 0 for every note. A side that is absent
				// therefore counts as zero in the difference calculation.
				decimal totasper_val_a1 = 0;
				decimal totasper_txval_a1 = 0;
				decimal totasper_igst_a1 = 0;
				decimal totasper_cgst_a1 = 0;
				decimal totasper_sgst_a1 = 0;
				decimal totasper_cess_a1 = 0;
				decimal totasper_val_a2Gst = 0;
				decimal totasper_txval_a2Gst = 0;
				decimal totasper_igst_a2Gst = 0;
				decimal totasper_cgst_a2Gst = 0;
				decimal totasper_sgst_a2Gst = 0;
				decimal totasper_cess_a2Gst = 0;
				decimal totDif_a = 0;
				decimal totDif_Gst = 0;
				countrw1 = 0;
				countrw2 = 0;
				lvl = "";
				clsPrintStatus = "";
				// countrw1 and countrw2 mark whether the records side and the return side are
				// present on this row. They start at 1 and 0. Both feed the mismatch test, the
				// matching-criteria text and GetStatusF.
				countrw1 = 1;
				DataRow oitem = newdata[cc].Row;
				// A records period that is blank or "0" marks the records side as absent. Its
				// cells are still written below from whatever the row holds.
				if (oitem["swperiod"].ToString().Trim() == "" || oitem["swperiod"].ToString().Trim() == "0") countrw1 = 0;
				qperiod = oitem["swperiod"].ToString();
				xrange = "C" + rw;
				// Period cell: the month text from getMonthshortFirstThree plus the source_year
				// column, joined by a comma.
				sval = getMonthshortFirstThree(qperiod) + "," + oitem["source_year"];
				print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
				xrange = "D" + rw;
				sval = oitem["inum"].ToString();
				qnoteno1 = sval;
				print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
				xrange = "E" + rw;
				sval = gststatenamebygstcode(oitem["pos"].ToString());
				qpos1 = oitem["pos"].ToString();
				print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
				xrange = "F" + rw;
				sval = oitem["idt"].ToString();
				// A non-blank idt is parsed with Convert.ToDateTime and printed as dd-MMM-yy. That
				// formatted text is what the mismatch test later compares with the return-side
				// date. A blank idt stays blank. Text that cannot be parsed throws.
				if (sval.Trim() != "") sval = Convert.ToDateTime(sval).ToString("dd-MMM-yy");
				qdate = sval;
				print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
				xrange = "G" + rw;
				sval = GetDebitCredit(oitem["ntty"].ToString());
				print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
				xrange = "H" + rw;
				sval = oitem["val"].ToString();
				// Each amount is printed as its raw text, converted with CDec for the row value,
				// and added to the party total. The numeric cells pass 1 where text cells pass 0
				// to print_excelValueMultiplesheet.
				totasper_val_a1 = CDec(oitem["val"].ToString());
				totgrandtxval += totasper_val_a1;
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				xrange = "I" + rw;
				sval = oitem["txval"].ToString();
				totasper_txval_a1 = CDec(oitem["txval"].ToString());
				totasper_txval += totasper_txval_a1;
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				xrange = "K" + rw;
				sval = oitem["iamt"].ToString();
				totasper_igst_a1 = CDec(oitem["iamt"].ToString());
				totasper_igst += totasper_igst_a1;
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				xrange = "L" + rw;
				sval = oitem["camt"].ToString();
				totasper_cgst_a1 = CDec(oitem["camt"].ToString());
				totasper_cgst += totasper_cgst_a1;
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				xrange = "M" + rw;
				sval = oitem["samt"].ToString();
				totasper_sgst_a1 = CDec(oitem["samt"].ToString());
				totasper_sgst += totasper_sgst_a1;
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				xrange = "N" + rw;
				sval = oitem["csamt"].ToString();
				totasper_cess_a1 = CDec(oitem["csamt"].ToString());
				totasper_cess += totasper_cess_a1;
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				// The records tax in J is the sum of the four heads, written after them. With IGST
				// 90, CGST 0, SGST 0 and CESS 5, J shows 95 and 95 is added to totasper_tax.
				totDif_a = totasper_igst_a1 + totasper_cgst_a1 + totasper_sgst_a1 + totasper_cess_a1;
				xrange = "J" + rw;
				sval = totDif_a.ToString();
				totasper_tax += totDif_a;
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				xrange = "O" + rw;
				sval = getYesNo(oitem["CFS"].ToString());
				print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
				xrange = "P" + rw;
				sval = getYesNo(oitem["rchrg"].ToString());
				print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
				xrange = "Q" + rw;
				sval = oitem["remark"].ToString();
				print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
				// The records-side status text is kept first. It is replaced by the return-side
				// status when a return period exists, so the later "ok" tests use the return
				// status whenever that side is present.
				clsPrintStatus = oitem["matchlevel_desc"].ToString();
				book.Worksheets[sheetno].Range[rw, 1, rw, 17].Interior.Color = sperecordclr;
				// grw is the sheet row used for the difference and status cells. It always equals
				// rw here, because the return side is written on the same row.
				int grw = rw;
				if (int.Parse(QueryParams["filter"]) != 3)
				{
					countrw2 = 0;
					grw = rw;
					// The return side counts as present only when swperiodGSTN is not empty. When
					// it is empty, countrw2 stays 0 and all return amounts stay 0.
					if (oitem["swperiodGSTN"].ToString() != "")
					{
						grw = rw;
						countrw2 = 1;
						qperiod1 = oitem["swperiodGSTN"].ToString();
						xrange = "R" + rw;
						sval = getMonthshortFirstThree(qperiod1) + "," + oitem["source_yearGSTN"];
						print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
						xrange = "S" + rw;
						sval = oitem["inumGSTN"].ToString();
						qnoteno = sval;
						print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
						xrange = "T" + rw;
						sval = gststatenamebygstcode(oitem["posGSTN"].ToString());
						qpos = oitem["posGSTN"].ToString();
						print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
						xrange = "U" + rw;
						sval = oitem["idtGSTN"].ToString();
						if (sval.Trim() != "") sval = Convert.ToDateTime(sval).ToString("dd-MMM-yy");
						qdate1 = sval;
						print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
						xrange = "V" + rw;
						sval = GetDebitCredit(oitem["nttyGSTN"].ToString());
						print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
						xrange = "W" + rw;
						sval = oitem["valGSTN"].ToString();
						totasper_val_a2Gst = CDec(oitem["valGSTN"].ToString());
						totgrandtxval_Gst += totasper_val_a2Gst;
						print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
						xrange = "X" + rw;
						sval = oitem["txvalGSTN"].ToString();
						totasper_txval_a2Gst = CDec(oitem["txvalGSTN"].ToString());
						totasper_txval_Gst += totasper_txval_a2Gst;
						print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
						xrange = "Z" + rw;
						sval = oitem["iamtGSTN"].ToString();
						totasper_igst_a2Gst = CDec(oitem["iamtGSTN"].ToString());
						totasper_igst_Gst += totasper_igst_a2Gst;
						print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
						xrange = "AA" + rw;
						sval = oitem["camtGSTN"].ToString();
						totasper_cgst_a2Gst = CDec(oitem["camtGSTN"].ToString());
						totasper_cgst_Gst += totasper_cgst_a2Gst;
						print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
						xrange = "AB" + rw;
						sval = oitem["samtGSTN"].ToString();
						totasper_sgst_a2Gst = CDec(oitem["samtGSTN"].ToString());
						totasper_sgst_Gst += totasper_sgst_a2Gst;
						print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
						xrange = "AC" + rw;
						sval = oitem["csamtGSTN"].ToString();
						totasper_cess_a2Gst = CDec(oitem["csamtGSTN"].ToString());
						totasper_cess_Gst += totasper_cess_a2Gst;
						print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
						// Return tax in Y is built the same way as J: the sum of the return IGST,
						// CGST, SGST and CESS for this row.
						totDif_Gst = totasper_igst_a2Gst + totasper_cgst_a2Gst + totasper_sgst_a2Gst + totasper_cess_a2Gst;
						xrange = "Y" + rw;
						sval = totDif_Gst.ToString();
						totasper_tax_Gst += totDif_Gst;
						print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
						xrange = "AD" + rw;
						// The 3B Status and R1 Date cells come only from the return side. Their
						// columns are hidden for 2B reports or under filter 4 by the widths set
						// earlier.
						sval = get3BSTATUS(oitem["cfs3BGSTN"].ToString());
						print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
						xrange = "AE" + rw;
						sval = oitem["fldtr1GSTN"].ToString();
						print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
						xrange = "AF" + rw;
						sval = getYesNo(oitem["rchrgGSTN"].ToString());
						print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
						xrange = "AG" + rw;
						sval = oitem["remarkGSTN"].ToString();
						print_excelValueMultiplesheet(ref book, xrange, sval, 0, false, sheetno);
						// The return-side status and match level replace the records-side ones for
						// this row. lvl stays empty when there is no return side, which blocks the
						// matching-criteria text.
						clsPrintStatus = oitem["matchlevel_descGSTN"].ToString();
						lvl = oitem["matchlevelGSTN"].ToString();
						book.Worksheets[sheetno].Range[rw, 18, rw, 33].Interior.Color = rowclr3BGSTN;
					}
				}
				// Both block fills are applied to every note row, whether or not the return side
				// was filled.
				book.Worksheets[sheetno].Range[rw, 1, rw, 17].Interior.Color = sperecordclr;
				book.Worksheets[sheetno].Range[rw, 18, rw, 33].Interior.Color = rowclr3BGSTN;
				// Each difference is return minus records. If the books show tax 95 and the return
				// shows 90, difftax_a is -5. With no return side, every difference is minus the
				// records amount, so a records value of 1180 gives -1180 in AL.
				decimal difftax_a = totDif_Gst - totDif_a;
				decimal diffval_a = totasper_val_a2Gst - totasper_val_a1;
				decimal difftxval_a = totasper_txval_a2Gst - totasper_txval_a1;
				decimal diffigst_a = totasper_igst_a2Gst - totasper_igst_a1;
				decimal diffcgst_a = totasper_cgst_a2Gst - totasper_cgst_a1;
				decimal diffsgst_a = totasper_sgst_a2Gst - totasper_sgst_a1;
				decimal diffcess_a = totasper_cess_a2Gst - totasper_cess_a1;
				if (int.Parse(QueryParams["filter"]) != 3)
				{
					// The four Mismatch flags (period, note number, place of supply, date) are
					// written only when both sides are present and the status is not "ok" in any
					// letter case. An empty cell means the two texts are equal. In every other
					// case the four cells are written empty.
					if (countrw2 > 0 && countrw1 > 0 && clsPrintStatus.Trim().Trim().ToLower() != "ok")
					{
						// Compares the raw period strings, not the month text. A records swperiod
						// of "4" against a return value of "04" is flagged as Mismatch.
						sval = qperiod1 == qperiod ? "" : "Mismatch";
						xrange = "AH" + grw;
						print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
						sval = qnoteno == qnoteno1 ? "" : "Mismatch";
						xrange = "AI" + grw;
						print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
						sval = qpos == qpos1 ? "" : "Mismatch";
						xrange = "AJ" + grw;
						print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
						sval = qdate1 == qdate ? "" : "Mismatch";
						xrange = "AK" + grw;
						print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
					}
					else
					{
						sval = "";
						xrange = "AH" + rw;
						print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
						xrange = "AI" + rw;
						print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
						xrange = "AJ" + rw;
						print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
						xrange = "AK" + rw;
						print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
					}
					// Each amount difference is shown, and added to its party total, only when the
					// status is not "ok" and the difference is non-zero. A matched row, or an
					// exact zero, leaves the cell empty and the total unchanged.
					xrange = "AL" + grw;
					if (clsPrintStatus.Trim().Trim().ToLower() != "ok" && diffval_a != 0)
					{
						difftotgrandtxval += diffval_a;
						sval = Convert.ToString(diffval_a);
					}
					else sval = "";
					print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
					xrange = "AM" + grw;
					if (clsPrintStatus.Trim().Trim().ToLower() != "ok" && difftxval_a != 0)
					{
						sval = Convert.ToString(difftxval_a);
						difftottxval += difftxval_a;
					}
					else sval = "";
					print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
					xrange = "AN" + grw;
					if (clsPrintStatus.Trim().Trim().ToLower() != "ok" && difftax_a != 0)
					{
						sval = Convert.ToString(difftax_a);
						difftottax += difftax_a;
					}
					else sval = "";
					print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
					xrange = "AO" + grw;
					if (clsPrintStatus.Trim().Trim().ToLower() != "ok" && diffigst_a != 0)
					{
						sval = Convert.ToString(diffigst_a);
						difftotasper_igst += diffigst_a;
					}
					else sval = "";
					print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
					xrange = "AP" + grw;
					if (clsPrintStatus.Trim().Trim().ToLower() != "ok" && diffcgst_a != 0)
					{
						sval = Convert.ToString(diffcgst_a);
						difftotasper_cgst += diffcgst_a;
					}
					else sval = "";
					print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
					xrange = "AQ" + grw;
					if (clsPrintStatus.Trim().Trim().ToLower() != "ok" && diffsgst_a != 0)
					{
						sval = Convert.ToString(diffsgst_a);
						difftotasper_sgst += diffsgst_a;
					}
					else sval = "";
					print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
					xrange = "AR" + grw;
					if (clsPrintStatus.Trim().Trim().ToLower() != "ok" && diffcess_a != 0)
					{
						sval = Convert.ToString(diffcess_a);
						difftotasper_cess += diffcess_a;
					}
					else sval = "";
					print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
					// Matching-criteria text from fnMatchLevelText appears only when both sides
					// are present, the status is not "ok" and the return-side match level is
					// non-empty.
					xrange = "AS" + grw;
					sval = "";
					if (countrw2 > 0 && countrw1 > 0 && clsPrintStatus.Trim().Trim().ToLower() != "ok" && lvl.Trim() != "") sval = fnMatchLevelText(lvl);
					print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
					xrange = "B" + grw;
					// Status column B is filled from GetStatusF, which receives the status text
					// and the two presence flags. It is skipped entirely under filter 3, along
					// with every cell in this block.
					sval = GetStatusF(clsPrintStatus, countrw2, countrw1);
					print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
					// Red text on light yellow marks the difference cells of each note row, AH–AS.
					book.Worksheets[sheetno].Range[grw, 34, grw, 45].Font.Color = System.Drawing.Color.Red;
					book.Worksheets[sheetno].Range[grw, 34, grw, 45].Interior.Color = printlightyelow;
				}
				// Moves to the next sheet row. After the last note, rw points at the row where the
				// party's totals are written.
				rw++;
			}
			//----------------------- total-------
			xrange = "H" + rw;
			// Totals row: the records-side sums go under H–N in yellow. The format "####0.00"
			// gives two decimals and no grouping, so 1234.5 prints as 1234.50 and zero prints as
			// 0.00.
			sval = totgrandtxval.ToString("####0.00");
			print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
			book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
			xrange = "I" + rw;
			sval = totasper_txval.ToString("####0.00");
			print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
			book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
			xrange = "j" + rw;
			sval = totasper_tax.ToString("####0.00");
			print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
			book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
			xrange = "k" + rw;
			sval = totasper_igst.ToString("####0.00");
			print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
			book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
			xrange = "l" + rw;
			sval = totasper_cgst.ToString("####0.00");
			print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
			book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
			xrange = "M" + rw;
			sval = totasper_sgst.ToString("####0.00");
			print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
			book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
			xrange = "N" + rw;
			sval = totasper_cess.ToString("####0.00");
			print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
			book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
			// Under filter 3 only the records totals are printed. Otherwise the return totals go
			// under W–AC and the summed shown differences under AL–AR on the same row.
			if (int.Parse(QueryParams["filter"]) != 3)
			{
				xrange = "W" + rw;
				sval = totgrandtxval_Gst.ToString("####0.00");
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
				xrange = "X" + rw;
				sval = totasper_txval_Gst.ToString("####0.00");
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
				xrange = "Y" + rw;
				sval = totasper_tax_Gst.ToString("####0.00");
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
				xrange = "Z" + rw;
				sval = totasper_igst_Gst.ToString("####0.00");
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
				xrange = "AA" + rw;
				sval = totasper_cgst_Gst.ToString("####0.00");
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
				xrange = "AB" + rw;
				sval = totasper_sgst_Gst.ToString("####0.00");
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
				xrange = "AC" + rw;
				sval = totasper_cess_Gst.ToString("####0.00");
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
				// These totals add only the differences that were displayed, so rows with status
				// "ok" do not count. They can differ from the return totals minus the records
				// totals.
				xrange = "AL" + rw;
				sval = difftotgrandtxval.ToString("####0.00");
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
				xrange = "AM" + rw;
				sval = difftottxval.ToString("####0.00");
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
				xrange = "AN" + rw;
				sval = difftottax.ToString("####0.00");
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
				xrange = "AO" + rw;
				sval = difftotasper_igst.ToString("####0.00");
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
				xrange = "AP" + rw;
				sval = difftotasper_cgst.ToString("####0.00");
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
				xrange = "AQ" + rw;
				sval = difftotasper_sgst.ToString("####0.00");
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
				xrange = "AR" + rw;
				sval = difftotasper_cess.ToString("####0.00");
				print_excelValueMultiplesheet(ref book, xrange, sval, 1, false, sheetno);
				book.Worksheets[sheetno].Cells[xrange].Interior.Color = printyelow;
			}
		}
		// maxRowCdn gets the totals row of the last party printed. rw is not advanced past that
		// row, and with no parties it is 3.
		maxRowCdn = rw;
	}
}
