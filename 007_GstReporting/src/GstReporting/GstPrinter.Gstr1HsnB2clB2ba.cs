/*
 * Renders GST return sections (HSN summary, B2CL and B2BA invoice lists) into an RTF document as
 * bordered tables, plus helpers that turn a month-year period code into a label such as
 * "Feb-2017". Each print method reads up to three tables from its DataSet and writes their rows
 * into one shared table, numbering them serially across all three. The HSN and B2BA methods also
 * add a second, narrower totals table. The methods share the class's layout fields (font, borders,
 * column widths, margins): they set some of them before each AddTable and leave the rest as they
 * find them. The call order on the RtfDocument matters throughout: AddTable, then one MoveNextRow
 * after every printed row, then EndTable.
 */
using System;
using RTFDoc;
using System.Data;
using System.Linq;

namespace GstReporting
{
	using System;

	public partial class GstPrinter
	{
		/// <summary>
		/// Prints the HSN section: a bold fixed title, a ten-column detail table of rows whose src
		/// is 'G', then a separate totals row for taxable value and the four tax amounts.
		/// </summary>
		private void print_GSTR1A_HSN(ref RtfDocument mrtf, DataSet dsDataHSN)
		{
			bool bold = true;
			bool notbold = false;

			int sno = 0;
			int i = 0;

			// Row filter for DataTable.Select; only rows whose src column equals 'G' are printed
			// and summed.
			string src1 = "src = 'G' ";

			string TextForRTF;
			// Table 0 is always filtered on src, so it must have a src column; Select throws on an
			// unknown column name.
			DataRow[] drs = dsDataHSN.Tables[0].Select(src1, "");

			// Print Title
			string title = "HSN";
			FontSizeRTF = "9";
			mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

			mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
			FontName = "Arial";
			mrtf.FontName(ref FontName);

			// Alignment("L") - left alignment
			mrtf.Alignment("L");
			// FontBold takes its flag by ref, which is why the bold and notbold locals exist; the
			// title is bold and everything after the call near the table setup is not.
			mrtf.FontBold(ref bold);


			TextForRTF = title == null ? "" : title;
			mrtf.TypeText(ref TextForRTF);
			mrtf.NewParaGraph();

			mrtf.NewParaGraph();

			TableAlignment = "L";

			mrtf.FontBold(ref notbold);

			// All four outer borders are switched on in the shared fields that AddTable reads
			// below.
			TopBorder = LeftBorder = RightBorder = BottomBorder = true;

			// Ten widths, one per column printed below: Sr, HSN code, description, unit, quantity,
			// taxable value, IGST, CGST, SGST, CESS.
			RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500,1200, 3000, 1500, 1500, 1500, 1500, 1500, 1500, 1500));

			// AddTable receives every layout field by ref; fields not set in this method keep
			// whatever values they already hold in the instance.
			mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
				ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
				ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
				ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
				inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			FontSizeRTF = "9";
			mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // Header cells are passed as triples of bold flag, alignment code and caption; data
            // rows below pass pairs of alignment code and text.
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "Sr", "\\B", "\\C", "HSN CODE", "\\B", "\\C", "Description", "\\B","\\C", "Item Unit", "\\B", "\\C", "Quantity","\\B","\\C", "Taxable Value","\\B", "\\C", "IGST", "\\B",
             "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS");
			mrtf.MoveNextRow();

			// The serial number and the five running totals span all three source tables, so they
			// are set once here and never reset between tables.
			sno = 0;
			decimal txval = 0, iamt = 0, camt = 0, samt = 0, Csamt = 0;
			// Print data in tabular formart

			for (i = 0; i < drs.Length; i++)
            {

				sno++;

				// Text columns are left-aligned and amounts right-aligned; each cell is the column
				// value's ToString, so a DBNull value prints as an empty cell.
				RTFFunc.PrintInTable11(ref mrtf, "\\C", sno.ToString(), "\\L", drs[i]["hsn_sc"].ToString(), "\\L", drs[i]["desc"].ToString(),
			   "\\L", drs[i]["Itemunit"].ToString(), "\\R", drs[i]["qty"].ToString(), "\\R", drs[i]["txval"].ToString(), "\\R", drs[i]["iamt"].ToString(), "\\R",
			   drs[i]["camt"].ToString(), "\\R", drs[i]["samt"].ToString(), "\\R", drs[i]["CessAmt"].ToString());


				mrtf.MoveNextRow();
				// Totals are built by passing each cell's text to CDec; quantity is printed in the
				// row but not summed.
				txval += CDec(drs[i]["txval"].ToString());
				iamt += CDec(drs[i]["iamt"].ToString());
				camt += CDec(drs[i]["camt"].ToString());
				samt += CDec(drs[i]["samt"].ToString());
				Csamt += CDec(drs[i]["CessAmt"].ToString());
			}




			
			// A second and third table are optional; each one present adds rows to the same open
			// table and to the same totals.
			if (dsDataHSN.Tables.Count > 1)
			{

				DataTable dt = dsDataHSN.Tables[1];

				src1 = "src = 'G' ";
				// Unlike table 0, these tables are filtered on src only when they have that
				// column; with an empty filter, Select returns every row.
				if (dsDataHSN.Tables[1].Columns.Contains("src") == false)
				{
					src1 = "";
				}
				drs = dt.Select(src1, "");

				for (i = 0; i < drs.Length; i++)
				{

					// Numbering continues from the previous table, e.g. three rows in table 0 make
					// the first row here number 4.
					sno++;

					RTFFunc.PrintInTable11(ref mrtf, "\\C", sno.ToString(), "\\L", drs[i]["hsn_sc"].ToString(), "\\L", drs[i]["desc"].ToString(),
				   "\\L", drs[i]["Itemunit"].ToString(), "\\R", drs[i]["qty"].ToString(), "\\R", drs[i]["txval"].ToString(), "\\R", drs[i]["iamt"].ToString(), "\\R",
				   drs[i]["camt"].ToString(), "\\R", drs[i]["samt"].ToString(), "\\R", drs[i]["CessAmt"].ToString());


					mrtf.MoveNextRow();
					txval += CDec(drs[i]["txval"].ToString());
					iamt += CDec(drs[i]["iamt"].ToString());
					camt += CDec(drs[i]["camt"].ToString());
					samt += CDec(drs[i]["samt"].ToString());
					Csamt += CDec(drs[i]["CessAmt"].ToString());
				}
			}




			// Same handling as the previous block, applied to the third table.
			if (dsDataHSN.Tables.Count > 2)
			{

				DataTable dt = dsDataHSN.Tables[2];

				src1 = "src = 'G' ";
				if (dsDataHSN.Tables[2].Columns.Contains("src") == false)
				{
					src1 = "";
				}
				drs = dt.Select(src1, "");

				for (i = 0; i < drs.Length; i++)
				{

					sno++;

					RTFFunc.PrintInTable11(ref mrtf, "\\C", sno.ToString(), "\\L", drs[i]["hsn_sc"].ToString(), "\\L", drs[i]["desc"].ToString(),
				   "\\L", drs[i]["Itemunit"].ToString(), "\\R", drs[i]["qty"].ToString(), "\\R", drs[i]["txval"].ToString(), "\\R", drs[i]["iamt"].ToString(), "\\R",
				   drs[i]["camt"].ToString(), "\\R", drs[i]["samt"].ToString(), "\\R", drs[i]["CessAmt"].ToString());


					mrtf.MoveNextRow();
					txval += CDec(drs[i]["txval"].ToString());
					iamt += CDec(drs[i]["iamt"].ToString());
					camt += CDec(drs[i]["camt"].ToString());
					samt += CDec(drs[i]["samt"].ToString());
					Csamt += CDec(drs[i]["CessAmt"].ToString());
				}
			}






			// The detail table has to be closed before the totals table, which has different
			// column widths, can be opened.
			mrtf.EndTable();


			// The first width, 7700, equals 500+1200+3000+1500+1500, the widths of the Sr through
			// Quantity columns, so the five 1500 columns that follow sit under taxable value,
			// IGST, CGST, SGST and CESS.
			RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(7700, 1500, 1500, 1500, 1500, 1500));
			mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
				ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
				ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
				ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
				inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Totals are written with decimal.ToString, which formats them using the current
            // culture.
            RTFFunc.PrintInTable11(ref mrtf,"\\B", "\\R", "Total", "\\B", "\\R", txval.ToString(), "\\B","\\R", iamt.ToString(), "\\B", "\\R", camt.ToString(),
			"\\R", "\\B", samt.ToString(), "\\B", "\\R", Csamt.ToString());
			mrtf.MoveNextRow();

			mrtf.EndTable();

			// Two paragraph breaks separate this section from whatever is printed next.
			mrtf.NewParaGraph();
			mrtf.NewParaGraph();
		}

		/// <summary>
		/// Prints a B2CL invoice list under the caller's title; it uses the same three-table layout
		/// and src filtering as the HSN section but keeps no totals.
		/// </summary>
		private void print_GSTR1A_B2CL(ref RtfDocument mrtf, DataSet dsDataB2CL,string Title)
		{
			bool bold = true;
			bool notbold = false;

			int sno = 0;
			int i = 0;

			string src1 = "src = 'G' ";

			string TextForRTF;
			DataRow[] drs = dsDataB2CL.Tables[0].Select(src1, "");

		
			// Print Title
			FontSizeRTF = "9";
			mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

			mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
			FontName = "Arial";
			mrtf.FontName(ref FontName);

			// Alignment("L") - left alignment
			mrtf.Alignment("L");
			mrtf.FontBold(ref bold);


			// A null title prints as empty text instead of being passed to TypeText as null.
			TextForRTF = Title == null ? "" : Title;
			mrtf.TypeText(ref TextForRTF);
			mrtf.NewParaGraph();

			mrtf.NewParaGraph();

			TableAlignment = "L";

			mrtf.FontBold(ref notbold);

			TopBorder = LeftBorder = RightBorder = BottomBorder = true;

			// Twelve widths, one for each header caption printed below, ending with the Action
			// column.
			RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 2500, 1500, 1500, 1200, 1200, 1200, 1200, 1200, 1200, 1200,1000));

			mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
				ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
				ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
				ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
				inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			FontSizeRTF = "9";
			mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "Sr", "\\B", "\\C", "Recipient Name", "\\B", "\\C", "State", "\\B", "\\C", "Invoice Numbere", "\\B", "\\C", "Invoice Date"
                , "\\B", "\\C", "Value", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "Action");
			mrtf.MoveNextRow();

			sno = 0;

			// The date text is reused from row to row and is overwritten at the start of each
			// iteration before it is printed.
			string idt_str="";

			// Print data in tabular formart

			for (i = 0; i < drs.Length; i++)
            {
                // A non-blank invoice date is parsed with Convert.ToDateTime under the current
                // culture and reprinted as day/month/year; text that cannot be parsed throws
                // FormatException, and a blank date prints as an empty cell.
                idt_str = drs[i]["idt_str"].ToString();
                if (idt_str.Trim() != "")
                {
                    idt_str = Convert.ToDateTime(idt_str).ToString("dd/MM/yyyy");
                }



				sno++;

				RTFFunc.PrintInTable11(ref mrtf, "\\C", sno.ToString(), "\\L", drs[i]["CName"].ToString(), "\\L", drs[i]["pos"].ToString(),
			  "\\L", drs[i]["inum"].ToString(), "\\L", idt_str, "\\R", drs[i]["val"].ToString(), "\\R", drs[i]["txval"].ToString(), "\\R", drs[i]["iamt"].ToString(), "\\R",
			  drs[i]["camt"].ToString(), "\\R", drs[i]["samt"].ToString(), "\\R", drs[i]["csamt"].ToString(), "\\L", drs[i]["ActionToFile"].ToString());


				mrtf.MoveNextRow();
			}



			// The optional second and third tables are added to the same open table, with the
			// serial number continuing from the previous table.
			if (dsDataB2CL.Tables.Count > 1)
			{

				DataTable dt = dsDataB2CL.Tables[1];

				src1 = "src = 'G' ";
				// The src filter is applied only when this table has a src column; otherwise every
				// row is printed.
				if (dsDataB2CL.Tables[1].Columns.Contains("src") == false)
				{
					src1 = "";
				}
				drs = dt.Select(src1, "");

				for (i = 0; i < drs.Length; i++)
				{
                    idt_str = drs[i]["idt_str"].ToString();
                    if (idt_str.Trim() != "")
                    {
                        idt_str = Convert.ToDateTime(idt_str).ToString("dd/MM/yyyy");
                    }

					sno++;

					RTFFunc.PrintInTable11(ref mrtf, "\\C", sno.ToString(), "\\L", drs[i]["CName"].ToString(), "\\L", drs[i]["pos"].ToString(),
				  "\\L", drs[i]["inum"].ToString(), "\\L", idt_str, "\\R", drs[i]["val"].ToString(), "\\R", drs[i]["txval"].ToString(), "\\R", drs[i]["iamt"].ToString(), "\\R",
				  drs[i]["camt"].ToString(), "\\R", drs[i]["samt"].ToString(), "\\R", drs[i]["csamt"].ToString(), "\\L", drs[i]["ActionToFile"].ToString());


					mrtf.MoveNextRow();
				}
			}




			if (dsDataB2CL.Tables.Count > 2)
			{

				DataTable dt = dsDataB2CL.Tables[2];

				src1 = "src = 'G' ";
				if (dsDataB2CL.Tables[2].Columns.Contains("src") == false)
				{
					src1 = "";
				}
				drs = dt.Select(src1, "");

				for (i = 0; i < drs.Length; i++)
				{
                    idt_str = drs[i]["idt_str"].ToString();
                    if (idt_str.Trim() != "")
                    {
                        idt_str = Convert.ToDateTime(idt_str).ToString("dd/MM/yyyy");
                    }

					sno++;

					RTFFunc.PrintInTable11(ref mrtf, "\\C", sno.ToString(), "\\L", drs[i]["CName"].ToString(), "\\L", drs[i]["pos"].ToString(),
				  "\\L", drs[i]["inum"].ToString(), "\\L", idt_str, "\\R", drs[i]["val"].ToString(), "\\R", drs[i]["txval"].ToString(), "\\R", drs[i]["iamt"].ToString(), "\\R",
				  drs[i]["camt"].ToString(), "\\R", drs[i]["samt"].ToString(), "\\R", drs[i]["csamt"].ToString(), "\\L", drs[i]["ActionToFile"].ToString());


					mrtf.MoveNextRow();
				}
			}





			mrtf.EndTable();

			mrtf.NewParaGraph();
			mrtf.NewParaGraph();
		}


		/// <summary>
		/// Turns a period code of month digits followed by a four-digit year into a short label,
		/// e.g. "022017" becomes "Feb-2017".
		/// </summary>
		private string setOriginalInvoicePeriodStr(string OStr)
		{
			// The result starts as the trimmed input, so a string longer than six characters comes
			// back unchanged apart from trimming; the length checks below measure the untrimmed
			// string.
			string rstr = OStr.Trim();
			int yearInt = 0;
			string monthStr = "";
			// Six characters: two-digit month and year from index 2, e.g. "112018" gives month
			// "11" and year 2018, so "Nov-2018". Convert.ToInt16 throws if the year part is not
			// numeric.
			if (OStr.Length == 6)
			{
				yearInt = Convert.ToInt16(OStr.Substring(2));
				monthStr = OStr.Substring(0, 2);

				rstr = getMonthshortFirstThree(monthStr) + "-" + yearInt.ToString();

			}
			else if (OStr.Length == 5)
			{
				// Five characters: one-digit month, e.g. "72017" gives month "7" and year 2017, so
				// "Jul-2017".
				yearInt = Convert.ToInt16(OStr.Substring(1));
				monthStr = OStr.Substring(0, 1);

				rstr = getMonthshortFirstThree(monthStr) + "-" + yearInt.ToString();
			}
			else if (OStr.Length < 5)
			{
				// Any input shorter than five characters yields an empty label.
				rstr = "";
			}

			//convert to shortmoth-year: Feb-2017


			return rstr;



		}

		/// <summary>
		/// Maps a month number, written with or without a leading zero, to its three-letter English
		/// abbreviation; input that matches no case returns an empty string.
		/// </summary>
		private string getMonthshortFirstThree(string sMonth)
		{
			string rstr = "";

			// "13", "14" and "15" also map to Jan, Feb and Mar; no other values above 12 are
			// recognised.
			if (sMonth.ToLower() == "1".ToLower() || sMonth.ToLower() == "01".ToLower() || sMonth.ToLower() == "13")
			{
				rstr = "Jan";
			}

			if (sMonth.ToLower() == "2".ToLower() || sMonth.ToLower() == "02".ToLower() || sMonth.ToLower() == "14")
			{
				rstr = "Feb";
			}

			if (sMonth.ToLower() == "3".ToLower() || sMonth.ToLower() == "03".ToLower() || sMonth.ToLower() == "15")
			{
				rstr = "Mar";
			}

			if (sMonth.ToLower() == "4".ToLower() || sMonth.ToLower() == "04".ToLower())
			{
				rstr = "Apr";
			}

			if (sMonth.ToLower() == "5".ToLower() || sMonth.ToLower() == "05".ToLower())
			{
				rstr = "May";
			}

			if (sMonth.ToLower() == "6".ToLower() || sMonth.ToLower() == "06".ToLower())
			{
				rstr = "Jun";
			}

			if (sMonth.ToLower() == "7".ToLower() || sMonth.ToLower() == "07".ToLower())
			{
				rstr = "Jul";
			}

			if (sMonth.ToLower() == "8".ToLower() || sMonth.ToLower() == "08".ToLower())
			{
				rstr = "Aug";
			}

			if (sMonth.ToLower() == "9".ToLower() || sMonth.ToLower() == "09".ToLower())
			{
				rstr = "Sep";
			}

			// Months 10 to 12 match only their two-digit form.
			if (sMonth.ToLower() == "10".ToLower())
			{
				rstr = "Oct";
			}

			if (sMonth.ToLower() == "11".ToLower())
			{
				rstr = "Nov";
			}

			if (sMonth.ToLower() == "12".ToLower())
			{
				rstr = "Dec";
			}

			return rstr;

		}



		/// <summary>
		/// Prints the B2BA section: a seventeen-column table of amended invoices (current and
		/// original invoice number and date) from up to three tables, then a totals row covering
		/// invoice value, taxable value and the four tax amounts.
		/// </summary>
		private void print_GSTR1A_B2BA(ref RtfDocument mrtf, DataSet dsDataB2BA)
		{


			bool bold = true;
			bool notbold = false;
			string idt_str = "";
			string Oidt_str = "";
			int i = 0;
			string cfs = "";
			string rchrgnew = "";
			int sno = 0;
			// Six running totals that are shared across all three source tables, in the same way
			// as the serial number.
			decimal val = 0, tvval = 0, itval = 0, ctval = 0, stval = 0, csatval = 0;

			string src1 = "src = 'G' ";

			string TextForRTF;
			DataTable dt = dsDataB2BA.Tables[0];
			DataRow[] drs = dt.Select(src1, "");

			// Print Title
			string title = "B2BA";
			string title1 = "";
			FontSizeRTF = "9";
			mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

			mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
			FontName = "Arial";
			mrtf.FontName(ref FontName);

			// Alignment("L") - left alignment
			mrtf.Alignment("L");
			mrtf.FontBold(ref bold);

			// The fixed caption text is placed before the section name to build the printed
			// heading.
			title1 = "(Uploaded by Counter Party)-" + title;
			TextForRTF = title1;
			mrtf.TypeText(ref TextForRTF);
			mrtf.NewParaGraph();

			mrtf.NewParaGraph();

			// This table is centred, whereas the other two sections align their tables to the
			// left.
			TableAlignment = "C";

			mrtf.FontBold(ref notbold);

			TopBorder = LeftBorder = RightBorder = BottomBorder = true;

			// Seventeen widths, one for each header caption below, from S.No. through Up By.
			RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1000, 2900, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 800, 800, 800, 800, 400, 400, 400));

			mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
				ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
				ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
				ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
				inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

			FontSizeRTF = "9";
			mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "S.No.", "\\B", "\\C", "GSTN", "\\B", "\\C", "Recipient Name", "\\B", "\\C", "State", "\\B", "\\C", "Invoice Number",
             "\\B", "\\C", "Date", "\\B", "\\C", "Original Invoice Number", "\\B", "\\C", "Invoice date", "\\B", "\\C", "Invoice Value", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "IGST"
			 , "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "Cess", "\\B", "\\C", "Cfs", "\\B", "\\C", "RC", "\\B", "\\C", "Up By");
			mrtf.MoveNextRow();

			idt_str = "";
			Oidt_str = "";


			for (i = 0; i < drs.Length; i++)
			{
				// Both the current and the original invoice date are reformatted as day/month/year
				// when they are not blank; the same parsing and exception rules apply as in B2CL.
				DateTime dtTime1;

				idt_str = drs[i]["idt_str"].ToString();

				if (idt_str.Trim() != "")
				{
                    dtTime1 = Convert.ToDateTime(idt_str);
                    idt_str = dtTime1.ToString("dd/MM/yyyy");
				}

				

				Oidt_str = drs[i]["Oidt_str"].ToString();

				if (Oidt_str.Trim() != "")
				{
					dtTime1 = Convert.ToDateTime(Oidt_str);
					Oidt_str = dtTime1.ToString("dd/MM/yyyy");
				}

				// The cfs and rchrg columns are optional; when a table lacks either one, its cell
				// prints empty instead of throwing.
				if (dt.Columns.Contains("cfs") == true)
				{
					cfs = drs[i]["cfs"].ToString();
				}
				else
				{
					cfs = "";
				}

				if (dt.Columns.Contains("lastflag") == true)
				{
					drs[i]["lastflag"].ToString();
				}

				// The rchrg value is printed in the RC column only after passing through
				// getReverseChrg.
				if (dt.Columns.Contains("rchrg") == true)
				{
					rchrgnew = getReverseChrg(drs[i]["rchrg"].ToString());
				}
				else
				{
					rchrgnew = "";
				}

				if (dt.Columns.Contains("Sugestflag") == true)
				{
					getReverseChrg(drs[i]["Sugestflag"].ToString());
				}


				sno++;

				RTFFunc.PrintInTable11(ref mrtf, "\\C", (sno).ToString(), "\\L", drs[i]["ctin"].ToString(), "\\L", drs[i]["CName"].ToString(), "\\L", drs[i]["pos"].ToString(),
				  "\\L", drs[i]["inum"].ToString(), "\\L", idt_str.ToString(), "\\L", drs[i]["Oinum"].ToString(), "\\L", Oidt_str, "\\R", drs[i]["val"].ToString(), "\\R", drs[i]["txval"].ToString(),
				   "\\R", drs[i]["iamt"].ToString(), "\\R", drs[i]["camt"].ToString(), "\\R", drs[i]["samt"].ToString(), "\\R", drs[i]["csamt"].ToString(), "\\L", cfs, "\\L",
				  rchrgnew, "\\L", drs[i]["updby"].ToString());
				mrtf.MoveNextRow();

				// Unlike the HSN totals, invoice value is summed here as well as taxable value and
				// the tax amounts.
				val += CDec(drs[i]["val"].ToString());
				tvval += CDec(drs[i]["txval"].ToString());
				itval += CDec(drs[i]["iamt"].ToString());
				ctval += CDec(drs[i]["camt"].ToString());
				stval += CDec(drs[i]["samt"].ToString());
				csatval += CDec(drs[i]["csamt"].ToString());
			}



			if (dsDataB2BA.Tables.Count > 1)
			{

				// dt is reassigned to the current table so that the optional-column checks inside
				// the loop test this table and not table 0.
				dt = dsDataB2BA.Tables[1];

				src1 = "src = 'G' ";
				// As in the other sections, the src filter is applied only when this table has a
				// src column.
				if (dsDataB2BA.Tables[1].Columns.Contains("src") == false)
				{
					src1 = "";
				}
				drs = dt.Select(src1, "");


				for (i = 0; i < drs.Length; i++)
				{



					DateTime dtTime1;

					idt_str = drs[i]["idt_str"].ToString();
					if (idt_str.Trim() != "")
					{
                        dtTime1 = Convert.ToDateTime(idt_str);
						idt_str = dtTime1.ToString("dd/MM/yyyy");
					}

					Oidt_str = drs[i]["Oidt_str"].ToString();

					if (Oidt_str.Trim() != "")
					{
						dtTime1 = Convert.ToDateTime(Oidt_str);
						Oidt_str = dtTime1.ToString("dd/MM/yyyy");
					}

					if (dt.Columns.Contains("cfs") == true)
					{
						cfs = drs[i]["cfs"].ToString();
					}
					else
					{
						cfs = "";
					}

					if (dt.Columns.Contains("lastflag") == true)
					{
						drs[i]["lastflag"].ToString();
					}

					if (dt.Columns.Contains("rchrg") == true)
					{
						rchrgnew = getReverseChrg(drs[i]["rchrg"].ToString());
					}
					else
					{
						rchrgnew = "";
					}

					if (dt.Columns.Contains("Sugestflag") == true)
					{
						getReverseChrg(drs[i]["Sugestflag"].ToString());
					}
					sno++;
					RTFFunc.PrintInTable11(ref mrtf, "\\C", (sno).ToString(), "\\L", drs[i]["ctin"].ToString(), "\\L", drs[i]["CName"].ToString(), "\\L", drs[i]["pos"].ToString(),
					  "\\L", drs[i]["inum"].ToString(), "\\L", idt_str.ToString(), "\\L", drs[i]["Oinum"].ToString(), "\\L", Oidt_str, "\\R", drs[i]["val"].ToString(), "\\R", drs[i]["txval"].ToString(),
					   "\\R", drs[i]["iamt"].ToString(), "\\R", drs[i]["camt"].ToString(), "\\R", drs[i]["samt"].ToString(), "\\R", drs[i]["csamt"].ToString(), "\\L", cfs, "\\L",
					  rchrgnew, "\\L", drs[i]["updby"].ToString());
					mrtf.MoveNextRow();

					val += CDec(drs[i]["val"].ToString());
					tvval += CDec(drs[i]["txval"].ToString());
					itval += CDec(drs[i]["iamt"].ToString());
					ctval += CDec(drs[i]["camt"].ToString());
					stval += CDec(drs[i]["samt"].ToString());
					csatval += CDec(drs[i]["csamt"].ToString());
				}
			}




			if (dsDataB2BA.Tables.Count > 2)
			{

				// The third table gets the same handling, still adding to the running numbering
				// and totals.
				dt = dsDataB2BA.Tables[2];

				src1 = "src = 'G' ";
				if (dsDataB2BA.Tables[2].Columns.Contains("src") == false)
				{
					src1 = "";
				}
				drs = dt.Select(src1, "");

				for (i = 0; i < drs.Length; i++)
				{



					DateTime dtTime1;

					idt_str = drs[i]["idt_str"].ToString();
					if (idt_str.Trim() != "")
					{
						dtTime1 = Convert.ToDateTime(idt_str);
						idt_str = dtTime1.ToString("dd/MM/yyyy");
					}

					Oidt_str = drs[i]["Oidt_str"].ToString();
					if (Oidt_str.Trim() != "")
					{
						dtTime1 = Convert.ToDateTime(Oidt_str);
						Oidt_str = dtTime1.ToString("dd/MM/yyyy");
					}

					if (dt.Columns.Contains("cfs") == true)
					{
						cfs = drs[i]["cfs"].ToString();
					}
					else
					{
						cfs = "";
					}

					if (dt.Columns.Contains("lastflag") == true)
					{
						drs[i]["lastflag"].ToString();
					}

					if (dt.Columns.Contains("rchrg") == true)
					{
						rchrgnew = getReverseChrg(drs[i]["rchrg"].ToString());
					}
					else
					{
						rchrgnew = "";
					}

					if (dt.Columns.Contains("Sugestflag") == true)
					{
						getReverseChrg(drs[i]["Sugestflag"].ToString());
					}

					sno++;
					RTFFunc.PrintInTable11(ref mrtf, "\\C", (sno).ToString(), "\\L", drs[i]["ctin"].ToString(), "\\L", drs[i]["CName"].ToString(), "\\L", drs[i]["pos"].ToString(),
					  "\\L", drs[i]["inum"].ToString(), "\\L", idt_str.ToString(), "\\L", drs[i]["Oinum"].ToString(), "\\L", Oidt_str, "\\R", drs[i]["val"].ToString(), "\\R", drs[i]["txval"].ToString(),
					   "\\R", drs[i]["iamt"].ToString(), "\\R", drs[i]["camt"].ToString(), "\\R", drs[i]["samt"].ToString(), "\\R", drs[i]["csamt"].ToString(), "\\L", cfs, "\\L",
					  rchrgnew, "\\L", drs[i]["updby"].ToString());
					mrtf.MoveNextRow();

					val += CDec(drs[i]["val"].ToString());
					tvval += CDec(drs[i]["txval"].ToString());
					itval += CDec(drs[i]["iamt"].ToString());
					ctval += CDec(drs[i]["camt"].ToString());
					stval += CDec(drs[i]["samt"].ToString());
					csatval += CDec(drs[i]["csamt"].ToString());

				}
			}




			// The detail table is closed before the totals table is opened with its own widths.
			mrtf.EndTable();


			// 9400 is the sum of the first eight detail widths (S.No. through original invoice
			// date), so the columns after it line up under the value, tax, Cfs, RC and Up By
			// columns.
			RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(9400, 1000, 1000, 800, 800, 800, 800, 400, 400, 400));
			mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove,
				ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
				ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
				ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether,
				inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The totals are printed with decimal.ToString under the current culture, just as in
            // the HSN section.
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\R", "Total", "\\B", "\\R", val.ToString(), "\\B", "\\R", tvval.ToString(), "\\B", "\\R", itval.ToString(),
			"\\R", "\\B", ctval.ToString(), "\\B", "\\R", stval.ToString(), "\\B", "\\R", csatval.ToString(), "", "", "");
			mrtf.MoveNextRow();

			mrtf.EndTable();

			// Two paragraph breaks close the section.
			mrtf.NewParaGraph();
			mrtf.NewParaGraph();
		}


	}
}
