/*
 * Two methods write GSTR detail records from a DataView into a NativeExcel workbook: one sheet row
 * per record across columns A to P, then a totals row. Both take the workbook, sheet index and row
 * cursor rrr by ref, so the caller keeps writing below the last row these methods used. Each cell
 * goes through print_excelValueMultiplesheet with an address built from a column letter and rrr,
 * the value as a string, 0 for text or 1 for amount columns, and a bold flag that is true only on
 * the totals row. The two methods differ only in the identity-column read in p55 and in how far
 * its totals row reaches.
 */
using NativeExcel;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
	/// <summary>
	/// Writes every row of dvgstn starting one row below rrr, adds up the amount columns as it
	/// goes, and then writes a bold totals row for columns G to K and M to P. The flag argument
	/// chooses which document-number and date columns fill D and E.
	/// </summary>
	private void print_Comapre_3B_2b_booksDetails_InvoiceNote_p2(bool flag, ref NativeExcel.IWorkbook book, ref int sheetno, ref int rrr, DataView dvgstn, DataView dvMain, int j, System.Drawing.Color colHeadAsperGSTR, System.Drawing.Color colGridAsperRecord, System.Drawing.Color colGridAsperGSTR, System.Drawing.Color colGridDiff, DataSet _dsDetail, DataView dv1) {
		string backvalue = "";
		string ss14 = "";

		int invoiceCount = 0;
		decimal TaxableVal = 0;
		decimal I_GST = 0;
		decimal C_GST = 0;
		decimal S_GST = 0;
		decimal Conum = 0;
		decimal rc_iamt = 0;
		decimal rc_cgst = 0;
		decimal rc_samt = 0;
		decimal rc_csamt = 0;
		// invoiceCount restarts at 1 on each call and is the serial number in column A. It does
		// not depend on rrr, so serials begin at 1 even when the sheet already holds rows.
		for (int i = 0; i < dvgstn.Count; i++) {

			invoiceCount = invoiceCount + 1;
			// rrr is increased before anything is written, so with rrr = 5 on entry the first
			// record lands on row 6, the next on row 7, and so on.
			rrr = rrr + 1;
			ss14 = "A" + rrr;
			backvalue = invoiceCount.ToString();
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
			ss14 = "B" + rrr;
			backvalue = dvgstn[i]["ctin"].ToString();
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
			ss14 = "C" + rrr;
			backvalue = dvgstn[i]["trdnm"].ToString();
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);

			// These header colours on A to C are replaced by the repaint at the end of the loop
			// body, so the row ends up in the grid colours.
			book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = colHeadAsperGSTR;
			book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.White;
			// When flag is true, D and E always come from inum and idt. When it is false, notenum
			// and notedt are used if the detail table has them, and inum and idt otherwise.
			if (flag) {
				ss14 = "D" + rrr;
				backvalue = dvgstn[i]["inum"].ToString();
				print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
				ss14 = "E" + rrr;
				backvalue = dvgstn[i]["idt"].ToString();
				print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
			}
			else {
				// The column test looks at _dsDetail.Tables[0], but the value is read from dvgstn,
				// so dvgstn must carry every column that the test finds. If it doesn't, the
				// indexer throws.
				if (_dsDetail.Tables[0].Columns.Contains("notenum")) {
					ss14 = "D" + rrr;
					backvalue = dvgstn[i]["notenum"].ToString();
					print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
				}
				else {
					ss14 = "D" + rrr;
					backvalue = dvgstn[i]["inum"].ToString();
					print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
				}
				if (_dsDetail.Tables[0].Columns.Contains("notedt")) {
					ss14 = "E" + rrr;
					backvalue = dvgstn[i]["notedt"].ToString();
					print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
				}
				else {
					ss14 = "E" + rrr;
					backvalue = dvgstn[i]["idt"].ToString();
					print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
				}
			}


			// Column F shows the record's own value but is not added to any sum, which is why the
			// totals row uses F for its "Total" label.
			ss14 = "F" + rrr;
			backvalue = dvgstn[i]["val"].ToString();
			decimal txInvoiceValueAb = CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);

			ss14 = "G" + rrr;
			backvalue = dvgstn[i]["txval"].ToString();
			// Each amount is converted with CDec and added to its running sum before it is
			// written. G to K feed TaxableVal, I_GST, C_GST, S_GST and Conum.
			TaxableVal = TaxableVal + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);

			ss14 = "H" + rrr;
			backvalue = dvgstn[i]["iamt"].ToString();
			I_GST = I_GST + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);

			ss14 = "I" + rrr;
			backvalue = dvgstn[i]["camt"].ToString();
			C_GST = C_GST + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);

			ss14 = "J" + rrr;
			backvalue = dvgstn[i]["samt"].ToString();
			S_GST = S_GST + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);

			ss14 = "K" + rrr;
			backvalue = dvgstn[i]["csamt"].ToString();
			Conum = Conum + CDec(backvalue);

			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);




			// Column L holds the jsonnature text and is written with the text type (0). It has no
			// total.
			ss14 = "L" + rrr;
			backvalue = dvgstn[i]["jsonnature"].ToString();
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);

			// Columns M to P read iamtr, camtr, samtr and csamtr and add them into the rc_ sums,
			// which this method prints on its totals row.
			ss14 = "M" + rrr;
			backvalue = dvgstn[i]["iamtr"].ToString();
			rc_iamt = rc_iamt + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);


			ss14 = "N" + rrr;
			backvalue = dvgstn[i]["camtr"].ToString();
			rc_cgst = rc_cgst + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);

			ss14 = "O" + rrr;
			backvalue = dvgstn[i]["samtr"].ToString();
			rc_samt = rc_samt + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);


			ss14 = "P" + rrr;
			backvalue = dvgstn[i]["csamtr"].ToString();
			rc_csamt = rc_csamt + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);

			// The order matters. A to P are filled with the record colour first, then A to C are
			// painted over with the GSTR grid colour and black font. Reversing these lines would
			// hide the A to C colouring.
			book.Worksheets[sheetno].Range[rrr, 1, rrr, 16].Interior.Color = colGridAsperRecord;
			book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = colGridAsperGSTR;
			book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.Black;
		}

		// The cursor moves down one row whether or not a totals row follows. With no qualifying
		// totals the row stays blank, and with an empty dvgstn the only change to rrr is this +1.
		rrr = rrr + 1;
		// Only the G to K sums decide whether totals appear, and only when one of them is
		// positive. If every txval and tax amount is 0 but rc_iamt is 5, no totals row is written,
		// so the M to P totals are lost as well. If every sum is negative, no totals row is
		// written either.
		if (TaxableVal > 0 || I_GST > 0 || C_GST > 0 || S_GST > 0 || Conum > 0) {
			ss14 = "F" + rrr;
			backvalue = "Total";
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, true, sheetno);

			ss14 = "G" + rrr;
			// The format gives two fixed decimals and no grouping, so 1234.5 becomes "1234.50" and
			// 0 becomes "0.00".
			backvalue = TaxableVal.ToString("####0.00");
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, true, sheetno);

			ss14 = "H" + rrr;
			backvalue = I_GST.ToString("#####0.00");
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, true, sheetno);

			ss14 = "I" + rrr;
			backvalue = C_GST.ToString("#####0.00");
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, true, sheetno);

			ss14 = "J" + rrr;
			backvalue = S_GST.ToString("#####0.00");
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, true, sheetno);

			ss14 = "k" + rrr;
			backvalue = Conum.ToString("#####0.00");
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, true, sheetno);


			// The M to P totals are written only inside the guard above.
			ss14 = "M" + rrr;
			backvalue = rc_iamt.ToString("#####0.00");
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, true, sheetno);

			ss14 = "N" + rrr;
			backvalue = rc_cgst.ToString("#####0.00");
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, true, sheetno);

			ss14 = "O" + rrr;
			backvalue = rc_samt.ToString("#####0.00");
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, true, sheetno);

			ss14 = "P" + rrr;
			backvalue = rc_csamt.ToString("#####0.00");
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, true, sheetno);
		}
	}

	/// <summary>
	/// Follows the same row and totals layout as p2, with two differences. Before writing each row
	/// it may read the identity columns, and its totals row stops at column K. The M to P sums are
	/// still added up per row but are never printed.
	/// </summary>
	private void print_Comapre_3B_2b_booksDetails_InvoiceNote_p55(bool flag, ref NativeExcel.IWorkbook book, ref int sheetno, ref int rrr, DataView dvgstn, DataView dvMain, int j, System.Drawing.Color colHeadAsperGSTR, System.Drawing.Color colGridAsperRecord, System.Drawing.Color colGridAsperGSTR, System.Drawing.Color colGridDiff, DataSet _dsDetail, DataView dv1) {
		string backvalue = "";
		string ss14 = "";

		int invoiceCount = 0;
		decimal TaxableVal = 0;
		decimal I_GST = 0;
		decimal C_GST = 0;
		decimal S_GST = 0;
		decimal Conum = 0;
		decimal rc_iamt = 0;
		decimal rc_cgst = 0;
		decimal rc_samt = 0;
		decimal rc_csamt = 0;
		for (int i = 0; i < dvgstn.Count; i++) {

			invoiceCount = invoiceCount + 1;
			rrr = rrr + 1;
			// The identity columns are read only when dvMain's row j does not have id "P1" and the
			// detail table has IDENTITY_ID. In that case dvgstn must also expose MATCHIDENTITY_ID,
			// or the indexer throws. Reading id also requires j to be a valid index into dvMain.
			if (dvMain[j]["id"].ToString() != "P1" && _dsDetail.Tables[0].Columns.Contains("IDENTITY_ID")) {
				string IDENTITY_ID = dvgstn[i]["IDENTITY_ID"].ToString();
				string MATCHIDENTITY_ID = dvgstn[i]["MATCHIDENTITY_ID"].ToString();
			}
			ss14 = "A" + rrr;
			backvalue = invoiceCount.ToString();
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
			ss14 = "B" + rrr;
			backvalue = dvgstn[i]["ctin"].ToString();
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
			ss14 = "C" + rrr;
			backvalue = dvgstn[i]["trdnm"].ToString();
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);

			book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = colHeadAsperGSTR;
			book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.White;
			// D and E are chosen exactly as in p2: inum and idt when flag is true, and otherwise
			// notenum and notedt if the detail table has them.
			if (flag) {
				ss14 = "D" + rrr;
				backvalue = dvgstn[i]["inum"].ToString();
				print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
				ss14 = "E" + rrr;
				backvalue = dvgstn[i]["idt"].ToString();
				print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
			}
			else {
				if (_dsDetail.Tables[0].Columns.Contains("notenum")) {
					ss14 = "D" + rrr;
					backvalue = dvgstn[i]["notenum"].ToString();
					print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
				}
				else {
					ss14 = "D" + rrr;
					backvalue = dvgstn[i]["inum"].ToString();
					print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
				}
				if (_dsDetail.Tables[0].Columns.Contains("notedt")) {
					ss14 = "E" + rrr;
					backvalue = dvgstn[i]["notedt"].ToString();
					print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
				}
				else {
					ss14 = "E" + rrr;
					backvalue = dvgstn[i]["idt"].ToString();
					print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);
				}
			}


			ss14 = "F" + rrr;
			backvalue = dvgstn[i]["val"].ToString();
			decimal txInvoiceValueAb = CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);

			ss14 = "G" + rrr;
			backvalue = dvgstn[i]["txval"].ToString();
			TaxableVal = TaxableVal + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);

			ss14 = "H" + rrr;
			backvalue = dvgstn[i]["iamt"].ToString();
			I_GST = I_GST + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);

			ss14 = "I" + rrr;
			backvalue = dvgstn[i]["camt"].ToString();
			C_GST = C_GST + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);

			ss14 = "J" + rrr;
			backvalue = dvgstn[i]["samt"].ToString();
			S_GST = S_GST + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);

			ss14 = "K" + rrr;
			backvalue = dvgstn[i]["csamt"].ToString();
			Conum = Conum + CDec(backvalue);

			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);




			ss14 = "L" + rrr;
			backvalue = dvgstn[i]["jsonnature"].ToString();
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, false, sheetno);

			// M to P are still written on each record row, so a sheet from p55 has per-row values
			// in these columns but no total under them.
			ss14 = "M" + rrr;
			backvalue = dvgstn[i]["iamtr"].ToString();
			rc_iamt = rc_iamt + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);


			ss14 = "N" + rrr;
			backvalue = dvgstn[i]["camtr"].ToString();
			rc_cgst = rc_cgst + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);

			ss14 = "O" + rrr;
			backvalue = dvgstn[i]["samtr"].ToString();
			rc_samt = rc_samt + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);


			ss14 = "P" + rrr;
			backvalue = dvgstn[i]["csamtr"].ToString();
			rc_csamt = rc_csamt + CDec(backvalue);
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, false, sheetno);

			// The same repaint order as in p2 applies: the whole row gets the record colour first,
			// then A to C get the GSTR grid colour.
			book.Worksheets[sheetno].Range[rrr, 1, rrr, 16].Interior.Color = colGridAsperRecord;
			book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = colGridAsperGSTR;
			book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.Black;
		}

		// As in p2, rrr moves past the totals row's position even when the totals are skipped.
		rrr = rrr + 1;
		// The guard ignores the M to P sums, and unlike p2 nothing for those columns is written
		// inside it.
		if (TaxableVal > 0 || I_GST > 0 || C_GST > 0 || S_GST > 0 || Conum > 0) {
			ss14 = "F" + rrr;
			backvalue = "Total";
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 0, true, sheetno);

			ss14 = "G" + rrr;
			backvalue = TaxableVal.ToString("####0.00");
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, true, sheetno);

			ss14 = "H" + rrr;
			backvalue = I_GST.ToString("#####0.00");
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, true, sheetno);

			ss14 = "I" + rrr;
			backvalue = C_GST.ToString("#####0.00");
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, true, sheetno);

			ss14 = "J" + rrr;
			backvalue = S_GST.ToString("#####0.00");
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, true, sheetno);

			ss14 = "k" + rrr;
			backvalue = Conum.ToString("#####0.00");
			print_excelValueMultiplesheet(ref book, ss14, backvalue, 1, true, sheetno);
		}
	}
}
