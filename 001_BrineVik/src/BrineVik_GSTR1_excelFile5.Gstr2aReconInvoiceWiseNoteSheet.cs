public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    /// <summary>
    /// Builds one worksheet of the note-wise reconciliation. It writes a title block, then a
    /// three-band header for records, portal return and differences. It then writes one row per
    /// note from ds.Tables[1], grouped by the distinct ctin values of ds.Tables[0], and ends with a
    /// yellow totals row. sheetno is passed by ref because the loop moves to a new sheet whenever
    /// the row counter passes jj, so the caller gets back the index of the last sheet used. nature
    /// is only forwarded to addNewSheet22_note.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format22Detail_Note(ref NativeExcel.IWorkbook book, string stype, ref int sheetno, string nature, System.Data.DataSet ds)
	{

		// Row limit per sheet. Before each party and before each note row, a row index above 60000
		// starts a new sheet through addNewSheet22_note. The last data row written on any sheet is
		// therefore 60000.
		int jj = 60000;
		int diffRow = 0;
		System.Drawing.Color colh1 = System.Drawing.ColorTranslator.FromHtml("#fdd1da");


		// Holds the match level of the current note. It is reset per row and drives the
		// Remark/Matching Criteria text in AU.
		string namecolor = "";


		// year and period must be present and numeric. Int32.Parse throws ArgumentNullException
		// for a missing key and FormatException for non-numeric text; the same applies to every
		// later parse of filter.
		int year = System.Int32.Parse(QueryParams["year"]);
		int per  = System.Int32.Parse(QueryParams["period"]);

		// ctin and cname are set once per party and reused for each of that party's note rows.
		string ctin = "";
		string cname = "";
		string stitle = "GSTR-2A Reconciliation Details";

		if (ReportId == "2B") stitle = "GSTR-2B Reconciliation Details";

		string sttxt = "";
		// filter picks the title suffix: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in
		// GSTR-2A (or 2B) and 4 Not in Records. Any other value leaves the title without a suffix.
		// The same value later decides which columns are hidden and where the title sits.
		if (System.Int32.Parse(QueryParams["filter"]) == 1) sttxt = "Partly Matched";
		if (System.Int32.Parse(QueryParams["filter"]) == 2) sttxt = "Matched";
		if (System.Int32.Parse(QueryParams["filter"]) == 5) sttxt = "UnMatched";
		if (System.Int32.Parse(QueryParams["filter"]) == 3)
		{
			sttxt = "Not in GSTR-2A";
			if (ReportId == "2B") sttxt = "Not in GSTR-2B";
		}
		if (System.Int32.Parse(QueryParams["filter"]) == 4) sttxt = "Not in Records";

		// Example: ReportId "2B" with filter 3 gives "GSTR-2B Reconciliation Details (Not in
		// GSTR-2B)". The month text is appended after this.
		if (sttxt.Trim() != "") stitle = stitle + " (" + sttxt + ")";

		// With a non-zero period, the month text comes from Return_MonName. When pFrom or pTo is
		// set, a from-to range replaces the single period.
		if (per != 0)
		{
			GstReporting.clspcommon cc = new GstReporting.clspcommon();
			int s_monf = 0;
			int s_mont = 0;

			// The literal text "undefined" is treated like an absent value, so the month stays 0.
			// Any other text must parse as an integer.
			if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") s_monf = System.Int32.Parse(QueryParams["pFrom"]);
			if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") s_mont = System.Int32.Parse(QueryParams["pTo"]);
			// Example: per 4 with no pFrom/pTo appends Return_MonName(4), while pFrom 4 and pTo 6
			// append Return_MonName(4) + "-" + Return_MonName(6). If only one of them is given,
			// the other stays 0 and is still passed to Return_MonName.
			if (s_monf == 0 && s_mont == 0) stitle = stitle + "  Month : " + cc.Return_MonName(per);
			else stitle = stitle + "  Month : " + cc.Return_MonName(s_monf) + "-" + cc.Return_MonName(s_mont);

		}
		else
		{
			int s_monf = 0;
			int s_mont = 0;

			if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") s_monf = System.Int32.Parse(QueryParams["pFrom"]);
			if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") s_mont = System.Int32.Parse(QueryParams["pTo"]);

			// With period 0, the range goes through getMonthshortFirstThree instead, and only for
			// reports other than 2B. A 2B report always reads "Month : All", even when pFrom and
			// pTo are supplied.
			if (ReportId != "2B")
			{
				if (s_monf == 0 && s_mont == 0)  stitle += "  Month : All";
				else stitle = stitle + "  Month : " + getMonthshortFirstThree( s_monf.ToString()) + " - " + getMonthshortFirstThree(s_mont.ToString());
			}
			else stitle += "  Month : All";
		}



		// Column 50 is the right edge used for the row-1 merge and for the heading wrap and
		// borders. It lies beyond AU (47), the last column that receives data.
		int colno = 50;


		// Per-row tax sums: records side, portal side and portal minus records. All three are
		// reset for each note.
		decimal tax_datava = 0;
		decimal tax_data2a = 0;
		decimal taxdiffa = 0;

		string sval = "";
		// A worksheet is appended, but every access below goes through book.Worksheets[sheetno].
		// The caller must therefore pass the index that the new sheet occupies.
		book.Worksheets.Add();

		// recon Heading part 

		int xx = 1;
		string cell = "";

		// Holds the match description of the current note. Compared with "ok", it decides whether
		// mismatch flags and the criteria text are shown, and it is passed to GetStatusF.
		string importantmtch = "";
		EvraNia.Coffice clsCo = new EvraNia.Coffice();

		// The returned row must carry Name and GSTIN columns; both are read by column name.
		System.Data.DataRow dro = clsCo.GetClientDetailDro("Name", sCodeNo, 0);

		string Legalname = dro["Name"].ToString();
		
		string GSTIN = dro["GSTIN"].ToString();
		// Example: year 2023 gives "F.Y.:2023-2024", so row 1 reads "<Name> (<GSTIN>)
		// (F.Y.:2023-2024)".
		string fromto = "F.Y.:" + year.ToString() + "-" + System.Convert.ToString(year + 1);
		Legalname = Legalname + " (" + GSTIN + ") (" + fromto + ")";


		book.Worksheets[sheetno].Name = stype;
		book.Worksheets[sheetno].Cells.Font.Name = "Arial";
		book.Worksheets[sheetno].Cells.Font.Size = 9;

		cell = "A" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = Legalname;
		book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

		// Row 1 is merged across columns 1 to 50 so the legal name spans the whole sheet.
		book.Worksheets[sheetno].Range[ 1, 1,1, colno].Merge();
		xx++;

		// For filter 4, columns A to S are later set to width 0. The title is therefore placed at
		// Q2 and merged over Q–AB (17–28), which reaches into the visible portal columns. For
		// every other filter it sits at A2, merged over A–J.
		if (System.Int32.Parse(QueryParams["filter"]) != 4)
		{
			cell = "A" + xx.ToString();
			book.Worksheets[sheetno].Cells.Font.Name = "Arial";
			book.Worksheets[sheetno].Cells.Font.Size = 9;
			book.Worksheets[sheetno].Cells[cell].Value = stitle;
			book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

			book.Worksheets[sheetno].Range[ 2, 1, 2, 10].Merge();
		}
		else
		{
			cell = "Q" + xx.ToString();
			book.Worksheets[sheetno].Cells.Font.Name = "Arial";
			book.Worksheets[sheetno].Cells.Font.Size = 9;
			book.Worksheets[sheetno].Cells[cell].Value = stitle;
			book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

			book.Worksheets[sheetno].Range[ 2, 17, 2, 28].Merge();
		}
		// xx moves from 2 to 3 here and to 4 a few lines below, which leaves row 3 blank between
		// the title and the band header.
		xx++;


		// The records-side band and the records column headings share this colour.
		System.Drawing.Color colHeading = ColHeadingGrid;
		System.Drawing.Color colg = System.Drawing.Color.FromArgb(242, 242, 242);

		System.Drawing.Color co2a = System.Drawing.ColorTranslator.FromHtml("#fce4d6");

		xx++;
		System.Drawing.Color colt = System.Drawing.Color.FromArgb( 47, 117, 181  ); 
		System.Drawing.Color colm = System.Drawing.ColorTranslator.FromHtml("#ddebf7");

		// Row 4 band header. A–D is blank and dark blue, E–S sits over the records values, T–AI
		// (20–35) over the portal values labelled by getAsper2a2b, and AJ–AU (36–47) over the
		// differences. These spans must stay aligned with the column letters the data rows write
		// to.
		cell = "A" + xx.ToString();

		book.Worksheets[sheetno].Cells[cell].Value = "";
		book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
		book.Worksheets[sheetno].Range[xx, 1, xx, 4].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
		book.Worksheets[sheetno].Range[xx, 1, xx, 4].Merge();
		book.Worksheets[sheetno].Range[xx, 1, xx, 4].Interior.Color = colt;
		book.Worksheets[sheetno].Range[xx, 1, xx, 4].Font.Color = System.Drawing.Color.White;


		cell = "E" + xx.ToString();

		book.Worksheets[sheetno].Cells.Font.Name = "Arial";
		book.Worksheets[sheetno].Cells.Font.Size = 9;
		book.Worksheets[sheetno].Cells[cell].Value = "As per Records";
		book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
		book.Worksheets[sheetno].Range[ xx, 5,xx,19 ].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
		book.Worksheets[sheetno].Range[xx, 5, xx, 19].Merge();
		book.Worksheets[sheetno].Range[xx, 5, xx, 19].Interior.Color =colHeading;


		cell = "T" + xx.ToString();

		book.Worksheets[sheetno].Cells.Font.Name = "Arial";
		book.Worksheets[sheetno].Cells.Font.Size = 9;
		book.Worksheets[sheetno].Cells[cell].Value = getAsper2a2b();
		book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
		book.Worksheets[sheetno].Range[ xx, 20, xx,35 ].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
		book.Worksheets[sheetno].Range[ xx, 20, xx,35 ].Merge();
		book.Worksheets[sheetno].Range[ xx, 20, xx,35 ].Interior.Color =colt;
		book.Worksheets[sheetno].Range[ xx, 20, xx,35 ].Font.Color =System.Drawing.Color.White;

		System.Drawing.Color col2aheading = System.Drawing.Color.FromArgb(248, 203, 173);
		System.Drawing.Color colDifference = System.Drawing.Color.LightYellow;

		cell = "Aj" + xx.ToString();

		book.Worksheets[sheetno].Cells.Font.Name = "Arial";
		book.Worksheets[sheetno].Cells.Font.Size = 9;
		book.Worksheets[sheetno].Cells[cell].Value = "Difference";
		book.Worksheets[sheetno].Range[ xx, 36, xx,47 ].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
		book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
		book.Worksheets[sheetno].Range[ xx, 36,xx,47 ].Merge();
		book.Worksheets[sheetno].Range[ xx, 36, xx,47 ].Interior.Color =col2aheading;

		// Widths are set through row-1 cells, which sizes the whole column, and a width of 0 hides
		// it. Filter 4 hides A–S entirely, and its branch below also hides the difference block,
		// so only portal columns remain visible.
		if (System.Int32.Parse(QueryParams["filter"]) == 4){
			book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble( 0);
			book.Worksheets[sheetno].Cells["B1"].ColumnWidth =System.Convert.ToDouble( 0 ); 
			book.Worksheets[sheetno].Cells["C1"].ColumnWidth =System.Convert.ToDouble( 0 ); 
			book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble( 0); 

			book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble( 0 );
			book.Worksheets[sheetno].Cells["f1"].ColumnWidth =System.Convert.ToDouble( 0 ); 
			book.Worksheets[sheetno].Cells["G1"].ColumnWidth =System.Convert.ToDouble( 0); 
			book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble( 0);

			book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble( 0 );
			book.Worksheets[sheetno].Cells["J1"].ColumnWidth =System.Convert.ToDouble( 0 ); 
			book.Worksheets[sheetno].Cells["K1"].ColumnWidth =System.Convert.ToDouble( 0); 
			book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble( 0);

			book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble( 0 );
			book.Worksheets[sheetno].Cells["N1"].ColumnWidth =System.Convert.ToDouble( 0 ); 
			book.Worksheets[sheetno].Cells["O1"].ColumnWidth =System.Convert.ToDouble( 0); 
			book.Worksheets[sheetno].Cells["P1"].ColumnWidth = System.Convert.ToDouble( 0);

			book.Worksheets[sheetno].Cells["Q1"].ColumnWidth =System.Convert.ToDouble( 0); 
			book.Worksheets[sheetno].Cells["R1"].ColumnWidth = System.Convert.ToDouble( 0);
			book.Worksheets[sheetno].Cells["S1"].ColumnWidth = System.Convert.ToDouble( 0);} else
		{
			// Outside filter 4, the IGST/CGST/SGST/CESS columns M–P are always hidden, leaving the
			// combined TAX column L as the visible tax figure. Filter 3 widens Party, GSTIN and
			// the value columns, since its portal side is hidden.
			book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(4);
			book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(8);
			book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(8);
			if (System.Int32.Parse(QueryParams["filter"]) == 3) {
				book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(40);
				book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(17);

				book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(15);
				book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(15);
				book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(8);

				book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(10);
				book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(12);
				book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(12);
				book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(12);

				book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["O1"].ColumnWidth = System.Convert.ToDouble(0);
				book.Worksheets[sheetno].Cells["P1"].ColumnWidth = System.Convert.ToDouble(0);

				book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = System.Convert.ToDouble( 5 );
				book.Worksheets[sheetno].Cells["R1"].ColumnWidth =System.Convert.ToDouble( 5 ); 
				book.Worksheets[sheetno].Cells["S1"].ColumnWidth = System.Convert.ToDouble( 15 ); }
			else
			{
				book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble( 8 );
				book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble( 8 );

				book.Worksheets[sheetno].Cells["f1"].ColumnWidth = System.Convert.ToDouble( 10 );
				book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble( 4);
				book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble( 8 );

				book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble( 10);
				book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble( 10);
				book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble( 10);
				book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble( 10 );

				book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble( 0);
				book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble( 0 );
				book.Worksheets[sheetno].Cells["O1"].ColumnWidth = System.Convert.ToDouble( 0 );
				book.Worksheets[sheetno].Cells["P1"].ColumnWidth =System.Convert.ToDouble( 0 ); 

				book.Worksheets[sheetno].Cells["Q1"].ColumnWidth =System.Convert.ToDouble( 5 ); 
				book.Worksheets[sheetno].Cells["R1"].ColumnWidth = System.Convert.ToDouble( 5);
				book.Worksheets[sheetno].Cells["S1"].ColumnWidth = System.Convert.ToDouble( 7);
			}

		}

		// Portal and difference widths. For filter 3, every column from T to AU is hidden except X
		// (Note Type). Otherwise AB–AE are hidden, AF is hidden for 2B reports, and AJ–AU are
		// hidden for filter 4.
		if (System.Int32.Parse(QueryParams["filter"]) != 3) {
			book.Worksheets[sheetno].Cells["T1"].ColumnWidth = System.Convert.ToDouble( 8 );
			book.Worksheets[sheetno].Cells["U1"].ColumnWidth = System.Convert.ToDouble( 10 );
			book.Worksheets[sheetno].Cells["V1"].ColumnWidth = System.Convert.ToDouble( 4 );
			book.Worksheets[sheetno].Cells["W1"].ColumnWidth = System.Convert.ToDouble( 8 );

			book.Worksheets[sheetno].Cells["X1"].ColumnWidth = System.Convert.ToDouble( 10 );
			book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = System.Convert.ToDouble( 10);
			book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = System.Convert.ToDouble( 10 );
			book.Worksheets[sheetno].Cells["AA1"].ColumnWidth =System.Convert.ToDouble( 10 ); 

			book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = System.Convert.ToDouble( 0 );
			book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = System.Convert.ToDouble( 0);
			book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = System.Convert.ToDouble( 0 );
			book.Worksheets[sheetno].Cells["AE1"].ColumnWidth =System.Convert.ToDouble( 0 ); 

			// This is the only ReportId test that upper-cases first; the others compare against
			// "2B" exactly.
			if (ReportId.ToUpper() == "2B") book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = System.Convert.ToDouble( 0 );
			else book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = System.Convert.ToDouble( 10 );

			book.Worksheets[sheetno].Cells["AG1"].ColumnWidth =System.Convert.ToDouble( 10 ); 
			book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = System.Convert.ToDouble( 5);
			book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = System.Convert.ToDouble( 7);

			// In the normal layout of the difference block, AQ–AT (per-head differences) are
			// hidden and AU gets the widest column for the match criteria text.
			if (System.Int32.Parse(QueryParams["filter"]) == 4) {
				book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = System.Convert.ToDouble( 0);
				book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = System.Convert.ToDouble( 0);
				book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = System.Convert.ToDouble( 0 );
				book.Worksheets[sheetno].Cells["AM1"].ColumnWidth =System.Convert.ToDouble( 0 ); 

				book.Worksheets[sheetno].Cells["AN1"].ColumnWidth =System.Convert.ToDouble( 0); 
				book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = System.Convert.ToDouble( 0);
				book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = System.Convert.ToDouble( 0 );
				book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth =System.Convert.ToDouble( 0 ); 

				book.Worksheets[sheetno].Cells["AR1"].ColumnWidth =System.Convert.ToDouble( 0); 
				book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = System.Convert.ToDouble( 0);
				book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = System.Convert.ToDouble( 0 );
				book.Worksheets[sheetno].Cells["AU1"].ColumnWidth =System.Convert.ToDouble( 0 ); 
			}
			else
			{
				book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth =System.Convert.ToDouble( 10); 
				book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = System.Convert.ToDouble( 10);
				book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = System.Convert.ToDouble( 4 );
				book.Worksheets[sheetno].Cells["AM1"].ColumnWidth =System.Convert.ToDouble( 10 ); 

				book.Worksheets[sheetno].Cells["AN1"].ColumnWidth =System.Convert.ToDouble( 10); 
				book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = System.Convert.ToDouble( 10);
				book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = System.Convert.ToDouble( 10 );
				book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth =System.Convert.ToDouble( 0 );

				book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = System.Convert.ToDouble( 0);
				book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = System.Convert.ToDouble( 0);
				book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = System.Convert.ToDouble( 0 );
				book.Worksheets[sheetno].Cells["AU1"].ColumnWidth =System.Convert.ToDouble( 30 ); }
		}
		else
		{
			book.Worksheets[sheetno].Cells["T1"].ColumnWidth = System.Convert.ToDouble( 0);
			book.Worksheets[sheetno].Cells["U1"].ColumnWidth = System.Convert.ToDouble( 0 );
			book.Worksheets[sheetno].Cells["V1"].ColumnWidth = System.Convert.ToDouble( 0);
			book.Worksheets[sheetno].Cells["W1"].ColumnWidth =System.Convert.ToDouble( 0 ); 

			book.Worksheets[sheetno].Cells["X1"].ColumnWidth = System.Convert.ToDouble( 10);
			book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = System.Convert.ToDouble( 0 );
			book.Worksheets[sheetno].Cells["Z1"].ColumnWidth =System.Convert.ToDouble( 0 ); 
			book.Worksheets[sheetno].Cells["AA1"].ColumnWidth =System.Convert.ToDouble( 0); 

			book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = System.Convert.ToDouble( 0);
			book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = System.Convert.ToDouble( 0 );
			book.Worksheets[sheetno].Cells["AD1"].ColumnWidth =System.Convert.ToDouble( 0 ); 
			book.Worksheets[sheetno].Cells["AE1"].ColumnWidth =System.Convert.ToDouble( 0 );

			book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = System.Convert.ToDouble( 0);
			book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = System.Convert.ToDouble( 0 );
			book.Worksheets[sheetno].Cells["AH1"].ColumnWidth =System.Convert.ToDouble( 0 ); 
			book.Worksheets[sheetno].Cells["AI1"].ColumnWidth =System.Convert.ToDouble( 0); 

			book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = System.Convert.ToDouble( 0);
			book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = System.Convert.ToDouble( 0 );
			book.Worksheets[sheetno].Cells["AL1"].ColumnWidth =System.Convert.ToDouble( 0 ); 
			book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = System.Convert.ToDouble( 0);

			book.Worksheets[sheetno].Cells["AN1"].ColumnWidth =System.Convert.ToDouble( 0); 
			book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = System.Convert.ToDouble( 0);
			book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = System.Convert.ToDouble( 0 );
			book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth =System.Convert.ToDouble( 0 ); 

			book.Worksheets[sheetno].Cells["AR1"].ColumnWidth =System.Convert.ToDouble( 0); 
			book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = System.Convert.ToDouble( 0);
			book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = System.Convert.ToDouble( 0 );
			book.Worksheets[sheetno].Cells["AU1"].ColumnWidth =System.Convert.ToDouble( 0 ); }


		// heading of data part
		xx++;
		// Row 5 column headings. These letters fix the layout the data loop writes to: records
		// side A–S, portal side T–AI and difference AJ–AU.
		cell = "A" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Sr";

		cell = "B" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Status";

		cell = "C" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Party";

		cell = "D" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "GSTIN";

		cell = "E" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Period";

		cell = "F" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Note No";

		cell = "G" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "POS";

		cell = "H" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
		book.Worksheets[sheetno].Cells[cell].Value = "Note Date";

		cell = "I" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
		book.Worksheets[sheetno].Cells[cell].Value = "Note Type";

		cell = "J" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
		book.Worksheets[sheetno].Cells[cell].Value = "Note Value ";

		cell = "K" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
		book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";

		cell = "L" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
		book.Worksheets[sheetno].Cells[cell].Value = "TAX";

		cell = "M" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "IGST";

		cell = "N" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "CGST";

		cell = "O" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "SGST";

		cell = "P" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "CESS";

		cell = "Q" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "CFS";

		cell = "R" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "RC";

		cell = "S" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Remark";


		// The whole records heading range is filled first, and A–D are then overwritten in dark
		// blue with white text. Reversing these two fills would lose the dark block.
		book.Worksheets[sheetno].Range[xx, 1, xx, 19].Interior.Color = colHeading;

		book.Worksheets[sheetno].Range[xx, 1, xx, 4].Interior.Color = colt;
		book.Worksheets[sheetno].Range[xx, 1, xx, 4].Font.Color = System.Drawing.Color.White;


		cell = "T" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Period";

		cell = "U" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Note No";
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

		cell = "V" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "POS";

		cell = "W" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Note Date";
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

		cell = "X" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Note Type";
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

		cell = "Y" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Note Value ";
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

		cell = "Z" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

		cell = "AA" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "TAX";
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

		cell = "AB" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "IGST";

		cell = "AC" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "CGST";

		cell = "AD" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "SGST";

		cell = "AE" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "CESS";

		cell = "AF" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "3B Status";

		cell = "AG" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "R1 Date";

		cell = "AH" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "RC";

		cell = "AI" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Remark";



		book.Worksheets[sheetno].Range[xx, 20, xx, 35].Interior.Color = colt;
		book.Worksheets[sheetno].Range[xx, 20, xx, 35].Font.Color = System.Drawing.Color.White;


		cell = "AJ" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Period";

		cell = "AK" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Note No";
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

		cell = "AL" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "POS";

		cell = "AM" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Note Date";
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

		cell = "AN" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Note Value ";
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

		cell = "AO" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

		cell = "AP" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "TAX";
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

		cell = "AQ" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "IGST";
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

		cell = "AR" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "CGST";
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

		cell = "AS" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "SGST";
		book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

		cell = "AT" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "CESS";

		// The difference block has no Note Type column. From AN onward its headings therefore sit
		// one column earlier relative to the portal side (portal Y Note Value, difference AN Note
		// Value).
		cell = "AU" + xx.ToString();
		book.Worksheets[sheetno].Cells[cell].Value = "Remark/Matching Criteria";


		book.Worksheets[sheetno].Range[xx, 36, xx, 47].Interior.Color = col2aheading;



		// Grand totals for the records side accumulate over every row on every sheet and are
		// printed once, after the loop.
		decimal total_tax_datava = 0;
		decimal total_tax_data2a = 0;

		decimal total_igsta = 0;
		decimal total_csgsta = 0;
		decimal total_sgsta = 0;
		decimal total_cessa = 0;
		decimal total_txava = 0;
		decimal total_notevala = 0;

		// Per-row working values: records amounts, portal amounts and their differences, all reset
		// at the start of each note row.
		decimal IGSTdiffa = 0;
		decimal csgstdiffa = 0;
		decimal sgstdiffa = 0;
		decimal cessdiffa = 0;
		decimal txdiffa = 0;
		decimal notevaldiffa = 0;

		decimal total_igstdata = 0;
		decimal total_csgstdata = 0;
		decimal total_sgstdata = 0;
		decimal total_cessdata = 0;
		decimal total_txvadata = 0;
		decimal total_notevaldata = 0;



		decimal igst2a = 0;
		decimal csgst2a = 0;
		decimal sgst2a = 0;
		decimal cess2a = 0;
		decimal txva2a = 0;
		decimal notevala2a = 0;
		book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


		// Wrapping and a continuous line on border indexes 0 to 3 are applied to every heading
		// cell from A to column 50.
		book.Worksheets[sheetno].Range[xx, 1,xx, colno ].WrapText = true;
		book.Worksheets[sheetno].Cells[xx, 1, xx, colno ].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
		book.Worksheets[sheetno].Cells[xx, 1, xx, colno ].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
		book.Worksheets[sheetno].Cells[xx, 1, xx, colno ].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
		book.Worksheets[sheetno].Cells[xx, 1, xx, colno ].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;


		// Data rows start at row 6.
		xx++;
		// nn numbers the notes in column A across all parties and sheets. It is not restarted when
		// a new sheet begins.
		int nn = 0;


		// Parties come from the distinct ctin values of Tables[0], in first-appearance order. The
		// note rows themselves come only from Tables[1].
		System.Data.DataView dv = ds.Tables[0].DefaultView;
		System.Data.DataTable table = dv.ToTable(true, new string[] { "ctin" });
		System.Data.DataView dv2 = ds.Tables[1].DefaultView;

		int i = 0;
		// nn2a is the number of distinct parties and bounds the outer loop. With no parties, the
		// totals row lands on row 6 with all zeros.
		int nn2a = table.Rows.Count;

		// Portal-side grand totals. They grow only for notes whose swperiodGSTN is non-empty.
		decimal igst2Aa = 0;
		decimal csgst2Aa = 0;
		decimal sgst2Aa = 0;
		decimal cess2Aa = 0;
		decimal total_txva_2A = 0;
		decimal total_notevalA_2A = 0;

		// for loop start 



		for (i = 0; i < nn2a; i++)
		{
			// This check runs once per party and again for each note row, so a party's notes can
			// be split across two sheets.
			if (xx > jj)
			{
				sheetno = sheetno + 1;
				// The incremented sheetno is passed by ref together with the other arguments, and
				// the returned row number replaces xx. The serial counter and every total carry
				// over to the new sheet.
				xx = addNewSheet22_note(ref book, stype, ref sheetno, nature, ds);
			}


			ctin = table.Rows[i]["ctin"].ToString();
			// Narrows Tables[1] to this party's rows. cname comes from the first of them and stays
			// empty when there are none, in which case the inner loop writes nothing for the
			// party.
			dv2.RowFilter = "ctin='" + ctin + "'";
			cname = dv2.Count > 0 ? dv2[0]["cname"].ToString() : string.Empty;



			// The filtered rows are copied into a separate table, so the iteration below does not
			// depend on dv2, whose RowFilter is replaced for the next party.
			System.Data.DataTable refnumtable = dv2.ToTable();
			System.Data.DataView view1 = refnumtable.DefaultView;
			System.Data.DataView distitems2 = view1.ToTable().DefaultView;
			int s;
			int found2a = 0;
			int foundData = 0;
			// Compared fields of the current row. The records-side ones are set on every row; the
			// portal-side ones are set only when portal data exists, which is also the only case
			// in which they are compared.
			string r_per = "";
			string t_per = "";
			string u_per = "";
			string v_per = "";
			string s_pos = "";
			string t_pos = "";

			string u_rdate = "";
			string v_rdate = "";
			System.Data.DataRow dr;

			for (s = 0; s < distitems2.Count; s++)
			{
				if (xx > jj)
				{
					sheetno = sheetno + 1;
					xx = addNewSheet22_note(ref book, stype, ref sheetno, nature, ds);
				}
				nn++;
				cell = "A" + xx.ToString();
				book.Worksheets[sheetno].Cells[cell].Value = nn.ToString();

				// Every amount is reset per row because the differences subtract records from
				// portal values even when the note has no portal side. Without the reset, the
				// previous note's portal figures would leak into this row's differences.
				total_cessa = 0;
				total_sgsta = 0;
				total_csgsta = 0;
				total_igsta = 0;
				total_txava = 0;
				total_notevala = 0;

				cess2a = 0;
				sgst2a = 0;
				csgst2a = 0;
				igst2a = 0;
				txva2a = 0;
				notevala2a = 0;

				cessdiffa = 0;
				sgstdiffa = 0;
				csgstdiffa = 0;
				IGSTdiffa = 0;
				txdiffa = 0;
				notevaldiffa = 0;

				tax_datava = 0;
				tax_data2a = 0;
				taxdiffa = 0;

				found2a = 0;
				foundData = 0;

				namecolor = "";
				importantmtch = "";

				dr = distitems2[s].Row;

				// A note counts as present in the records only when swperiod is non-blank and not
				// "0". The record columns are still written from the row in either case.
				foundData = 1;
				if (dr["swperiod"].ToString().Trim() == "" || dr["swperiod"].ToString().Trim() == "0") foundData = 0;

				cell = "c" + xx.ToString();
				print_excelValueMultiplesheet(ref book, cell, cname, 0, false, sheetno);
				cell = "d" + xx.ToString();
				print_excelValueMultiplesheet(ref book, cell, ctin, 0, false, sheetno);

				r_per = dr["swperiod"].ToString();
				cell = "e" + xx.ToString();
				// The period text is the helper's output for swperiod, followed by "," and
				// source_year. For source_year 2023 it ends in ",2023".
				sval = getMonthshortFirstThree(r_per) + "," + dr["source_year"].ToString();
				print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);


				cell = "F" + xx.ToString();
				sval = dr["inum"].ToString();
				// v_per keeps the raw note number for comparison. Only the printed value turns a
				// blank into a single space.
				v_per = sval;
				if (sval.Trim() == "") sval = " ";
				print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);



				cell = "g" + xx.ToString();
				sval = gststatenamebygstcode(dr["pos"].ToString());
				s_pos = dr["pos"].ToString();
				print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);


				cell = "H" + xx.ToString();
				sval = dr["idt"].ToString();
				// Non-blank dates are reformatted to dd-MMM-yy, so text that Convert.ToDateTime
				// cannot parse throws. The formatted text is what gets compared with the portal
				// date, so any time-of-day part plays no role.
				if (sval.Trim() != "") sval = System.Convert.ToDateTime(sval).ToString("dd-MMM-yy");
				v_rdate = sval;
				print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);


				cell = "I" + xx.ToString();
				sval = GetDebitCredit(dr["ntty"].ToString());
				print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);


				cell = "j" + xx.ToString();
				sval = dr["val"].ToString();
				// Each amount is printed from its raw text but added to the totals through CDec.
				// In this method the fourth argument is 1 for every numeric column and 0 for text
				// columns.
				total_notevala = CDec(dr["val"].ToString());
				total_notevaldata += total_notevala;
				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);




				cell = "k" + xx.ToString();
				sval = dr["txval"].ToString();
				total_txava = CDec(dr["txval"].ToString());
				total_txvadata += total_txava;
				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);



				cell = "M" + xx.ToString();
				sval = dr["iamt"].ToString();
				total_igsta = CDec(dr["iamt"].ToString());
				total_igstdata += total_igsta;
				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);




				cell = "N" + xx.ToString();
				sval = dr["camt"].ToString();
				total_csgsta = CDec(dr["camt"].ToString());
				total_csgstdata += total_csgsta;
				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);




				cell = "O" + xx.ToString();
				sval = dr["samt"].ToString();
				total_sgsta = CDec(dr["samt"].ToString());
				total_sgstdata += total_sgsta;
				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);


				cell = "P" + xx.ToString();
				sval = dr["csamt"].ToString();
				total_cessa = CDec(dr["csamt"].ToString());
				total_cessdata += total_cessa;
				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);


				// L is the sum of the four tax heads, written after them. Example: IGST 0, CGST
				// 90, SGST 90 and CESS 0 give 180 in L and add 180 to the records tax total.
				tax_datava = total_igsta + total_csgsta + total_sgsta + total_cessa;
				cell = "L" + xx.ToString();
				sval = tax_datava.ToString();
				total_tax_datava += tax_datava;
				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);



				cell = "Q" + xx.ToString();
				sval = getYesNo(dr["cfs"].ToString());
				print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);


				cell = "R" + xx.ToString();
				sval = getYesNo(dr["rchrg"].ToString());
				print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);


				cell = "S" + xx.ToString();
				sval = dr["remark"].ToString();
				print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);


				// The records values E–S get light grey and the party block A–D gets light blue.
				book.Worksheets[sheetno].Range[xx, 5,xx,19 ].Interior.Color =colg;
				book.Worksheets[sheetno].Range[xx, 1, xx, 4].Interior.Color = colm;

				// 20 to 35

				namecolor = "";
				importantmtch = "";
				found2a = 0;
				diffRow = xx;

				// The portal side is filled only when swperiodGSTN is non-empty. Unlike the
				// records test, a "0" here still counts as found.
				if (dr["swperiodGSTN"].ToString() != "")
				{
					found2a = 1;
					t_per = dr["swperiodGSTN"].ToString();
					diffRow = xx;
					cell = "T" + xx.ToString();
					sval = getMonthshortFirstThree(t_per) + "," + dr["source_yearGSTN"].ToString();
					print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);
					//Note_No
					cell = "U" + xx.ToString();
					sval = dr["inumGSTN"].ToString();
					// As on the records side, the raw note number is kept for comparison before a
					// blank is turned into a space.
					u_per = sval;
					if (sval.Trim() == "") sval = " ";
					print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);


					cell = "V" + xx.ToString();
					sval = gststatenamebygstcode(dr["posGSTN"].ToString());
					t_pos = dr["posGSTN"].ToString();
					print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);


					cell = "W" + xx.ToString();
					sval = dr["idtGSTN"].ToString();
					// Uses the same dd-MMM-yy format as the records date, so the two compare as
					// equal text when they fall on the same day.
					if (sval.Trim() != "") sval = System.Convert.ToDateTime(sval).ToString("dd-MMM-yy");
					u_rdate = sval;
					print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);




					cell = "X" + xx.ToString();
					sval = GetDebitCredit(dr["nttyGSTN"].ToString());
					print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);



					cell = "Y" + xx.ToString();
					sval = dr["valGSTN"].ToString();
					notevala2a = CDec(dr["valGSTN"].ToString());
					total_notevalA_2A += notevala2a;
					print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);


					cell = "Z" + xx.ToString();
					sval = dr["txvalGSTN"].ToString();
					txva2a = CDec(dr["txvalGSTN"].ToString());
					total_txva_2A += txva2a;
					print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);



					cell = "AB" + xx.ToString();
					sval = dr["iamtGSTN"].ToString();
					igst2a = CDec(dr["iamtGSTN"].ToString());
					igst2Aa += igst2a;
					print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);




					cell = "AC" + xx.ToString();
					sval = dr["camtGSTN"].ToString();
					csgst2a = CDec(dr["camtGSTN"].ToString());
					csgst2Aa += csgst2a;
					print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);




					cell = "AD" + xx.ToString();
					sval = dr["samtGSTN"].ToString();
					sgst2a = CDec(dr["samtGSTN"].ToString());
					sgst2Aa += sgst2a;
					print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);


					cell = "AE" + xx.ToString();
					sval = dr["csamtGSTN"].ToString();
					cess2a = CDec(dr["csamtGSTN"].ToString());
					cess2Aa += cess2a;
					print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);


					// AA is the sum of the four portal tax heads, mirroring L on the records side,
					// and feeds the portal tax total.
					tax_data2a = igst2a + csgst2a + sgst2a + cess2a;
					cell = "AA" + xx.ToString();
					sval = tax_data2a.ToString();
					total_tax_data2a += tax_data2a;
					print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);


					cell = "AF" + xx.ToString();
					sval = get3BSTATUS(dr["cfs3BGSTN"].ToString());
					print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);



					cell = "AG" + xx.ToString();
					sval = dr["fldtr1GSTN"].ToString();
					print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);



					cell = "AH" + xx.ToString();
					sval = getYesNo(dr["rchrgGSTN"].ToString());
					print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);


					cell = "AI" + xx.ToString();
					sval = dr["remarkGSTN"].ToString();
					print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);

					// The match description controls the mismatch flags and the status. The match
					// level controls the text written in AU.
					importantmtch = dr["matchlevel_descGSTN"].ToString();
					namecolor = dr["matchlevelGSTN"].ToString();

					// The party name and GSTIN are written again with the same values already
					// placed in C and D for this row.
					cell = "c" + xx.ToString();
					sval = cname;
					print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);
					cell = "d" + xx.ToString();
					sval = ctin;
					print_excelValueMultiplesheet(ref book, cell, sval, 0, false, sheetno);

					book.Worksheets[sheetno].Range[xx, 20, xx, 35].Interior.Color = colm;

				}



				// The portal band is coloured on every row, including notes with no portal data.
				book.Worksheets[sheetno].Range[xx, 20, xx, 35].Interior.Color = colm;

				// Every difference is portal minus records. Example: a records taxable value of
				// 1000 against a portal value of 900 gives -100. A note missing from the portal
				// gives 0 - 1000 = -1000.
				taxdiffa = tax_data2a - tax_datava;
				notevaldiffa = notevala2a - total_notevala;
				txdiffa = txva2a - total_txava;
				IGSTdiffa = igst2a - total_igsta;
				csgstdiffa = csgst2a - total_csgsta;
				sgstdiffa = sgst2a - total_sgsta;
				cessdiffa = cess2a - total_cessa;

				// difference part 
				if (found2a > 0 && foundData > 0 && importantmtch.Trim().Trim().ToLower() != "ok")
				{
					// Mismatch flags are written only when both sides exist and the match
					// description, trimmed and lower-cased, is not "ok". diffRow equals xx here.
					sval = "";
					// Each test is an exact string comparison of raw values: period month only
					// (years are not compared), note number, POS code and formatted note date. Any
					// difference, including letter case, yields "Mismatch".
					if (t_per != r_per) sval = "Mismatch";
					cell = "AJ" + diffRow.ToString();
					print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);

					sval = "";
					if (u_per != v_per) sval = "Mismatch";
					cell = "AK" + diffRow.ToString();
					print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);

					sval = "";
					if (t_pos != s_pos) sval = "Mismatch";
					cell = "AL" + diffRow.ToString();
					print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);

					sval = "";
					if (u_rdate != v_rdate) sval = "Mismatch";
					cell = "AM" + diffRow.ToString();
					print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);
				}
				else
				{
					// When either side is missing or the match is "ok", the four flag cells are
					// still written, but empty.
					cell = "AJ" + xx.ToString();
					print_excelValueMultiplesheet(ref book, cell, "", 1, false, sheetno);

					cell = "AK" + xx.ToString();
					print_excelValueMultiplesheet(ref book, cell, "", 1, false, sheetno);

					cell = "AL" + xx.ToString();
					print_excelValueMultiplesheet(ref book, cell, "", 1, false, sheetno);

					cell = "AM" + xx.ToString();
					print_excelValueMultiplesheet(ref book, cell, "", 1, false, sheetno);
				}



				// The amount differences are always written, including for notes present on one
				// side only.
				cell = "AN" + diffRow.ToString();
				sval = notevaldiffa.ToString();
				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);

				cell = "AO" + diffRow.ToString();
				sval = txdiffa.ToString();
				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);

				cell = "AP" + diffRow.ToString();
				sval = taxdiffa.ToString();
				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);

				cell = "AQ" + diffRow.ToString();
				sval = IGSTdiffa.ToString();
				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);

				cell = "AR" + diffRow.ToString();
				sval = csgstdiffa.ToString();
				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);

				cell = "AS" + diffRow.ToString();
				sval = sgstdiffa.ToString();
				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);


				cell = "AT" + diffRow.ToString();
				sval = cessdiffa.ToString();
				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);


				cell = "AU" + diffRow.ToString();
				sval = "";
				// The criteria text requires the same conditions as the mismatch flags, plus a
				// non-blank match level.
				if (found2a > 0 && foundData > 0 && importantmtch.Trim().Trim().ToLower() != "ok" && namecolor.Trim() != "")
					sval = fnMatchLevelText(namecolor);

				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);


				// Status is written last, once found2a, foundData and the match description of the
				// row are all known.
				cell = "B" + diffRow.ToString();
				sval = GetStatusF(importantmtch, found2a, foundData);
				print_excelValueMultiplesheet(ref book, cell, sval, 1, false, sheetno);



				// diffRow always equals xx here, so this colours the difference block of the current
				// row only.
				book.Worksheets[sheetno].Range[diffRow, 36, xx, 47].Font.Color = System.Drawing.Color.Red;
				book.Worksheets[sheetno].Range[diffRow, 36, xx, 47].Interior.Color = colDifference;


				// After the last note, xx is the first unused row on the last sheet in use, and
				// that row receives the totals.
				xx++;
			}



		}
		// for loop end 
		System.Drawing.Color colYellow = System.Drawing.Color.Yellow;

		// Totals go on the last sheet in use but cover every sheet. The "####0.00" format gives
		// two decimals: 12345.678 prints as 12345.68 and zero as 0.00. In this method the fifth
		// argument is true only for these totals.
		cell = "J" + xx.ToString();
		sval = total_notevaldata.ToString("####0.00");
		print_excelValueMultiplesheet(ref book, cell, sval, 1, true, sheetno);
		book.Worksheets[sheetno].Cells[cell].Interior.Color = colYellow;


		cell = "K" + xx.ToString();
		sval = total_txvadata.ToString("####0.00");
		print_excelValueMultiplesheet(ref book, cell, sval, 1, true, sheetno);
		book.Worksheets[sheetno].Cells[cell].Interior.Color = colYellow;

		cell = "M" + xx.ToString();
		sval = total_igstdata.ToString("####0.00");

		print_excelValueMultiplesheet(ref book, cell, sval, 1, true, sheetno);
		book.Worksheets[sheetno].Cells[cell].Interior.Color = colYellow;

		cell = "N" + xx.ToString();
		sval = total_csgstdata.ToString("####0.00");

		print_excelValueMultiplesheet(ref book, cell, sval, 1, true, sheetno);
		book.Worksheets[sheetno].Cells[cell].Interior.Color = colYellow;

		cell = "O" + xx.ToString();
		sval = total_sgstdata.ToString("####0.00");

		print_excelValueMultiplesheet(ref book, cell, sval, 1, true, sheetno);
		book.Worksheets[sheetno].Cells[cell].Interior.Color = colYellow;

		cell = "P" + xx.ToString();
		sval = total_cessdata.ToString("####0.00");
		print_excelValueMultiplesheet(ref book, cell, sval, 1, true, sheetno);
		book.Worksheets[sheetno].Cells[cell].Interior.Color = colYellow;

		// The records TAX total equals the sum of the M–P totals, because each row's L value is
		// the sum of those four heads.
		cell = "l" + xx.ToString();
		sval = total_tax_datava.ToString("####0.00");
		print_excelValueMultiplesheet(ref book, cell, sval, 1, true, sheetno);
		book.Worksheets[sheetno].Cells[cell].Interior.Color = colYellow;

		//2a total 
		cell = "Y" + xx.ToString();
		// Portal totals in Y–AE include only notes that had portal data. No totals are written for
		// the difference block.
		sval = total_notevalA_2A.ToString("####0.00");
		print_excelValueMultiplesheet(ref book, cell, sval, 1, true, sheetno);
		book.Worksheets[sheetno].Cells[cell].Interior.Color = colYellow;


		cell = "Z" + xx.ToString();
		sval = total_txva_2A.ToString("####0.00");
		print_excelValueMultiplesheet(ref book, cell, sval, 1, true, sheetno);
		book.Worksheets[sheetno].Cells[cell].Interior.Color = colYellow;

		cell = "AB" + xx.ToString();
		sval = igst2Aa.ToString("####0.00");

		print_excelValueMultiplesheet(ref book, cell, sval, 1, true, sheetno);
		book.Worksheets[sheetno].Cells[cell].Interior.Color = colYellow;

		cell = "AC" + xx.ToString();
		sval = csgst2Aa.ToString("####0.00");

		print_excelValueMultiplesheet(ref book, cell, sval, 1, true, sheetno);
		book.Worksheets[sheetno].Cells[cell].Interior.Color = colYellow;

		cell = "AD" + xx.ToString();
		sval = sgst2Aa.ToString("####0.00");

		print_excelValueMultiplesheet(ref book, cell, sval, 1, true, sheetno);
		book.Worksheets[sheetno].Cells[cell].Interior.Color = colYellow;

		cell = "AE" + xx.ToString();
		sval = cess2Aa.ToString("####0.00");

		print_excelValueMultiplesheet(ref book, cell, sval, 1, true, sheetno);
		book.Worksheets[sheetno].Cells[cell].Interior.Color = colYellow;


		// The portal TAX total equals the AB–AE totals added together, since each row's AA value
		// is their sum.
		cell = "AA" + xx.ToString();
		sval = total_tax_data2a.ToString("####0.00");

		print_excelValueMultiplesheet(ref book, cell, sval, 1, true, sheetno);
		book.Worksheets[sheetno].Cells[cell].Interior.Color = colYellow;

	}
}
