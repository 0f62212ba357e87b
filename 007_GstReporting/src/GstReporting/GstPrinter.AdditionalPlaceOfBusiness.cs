/*
 * Prints the additional places of business into the shared RTF document, one block per row of the
 * table passed in. Each row's address id and type are used to fetch a full address row through
 * Pridedor. That row fills a four-column grid of address and contact fields, followed by the
 * nature of possession and a grid of thirteen activity tick boxes. The method works on the class's
 * shared table settings (column widths, line-remove lists, borders and margins) and on
 * rtfDocument. Every table follows the same order: EndTable closes the current table, DefineArray
 * sets the new widths, then AddTable opens the next one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EvraNia;
using HtmlAgilityPack;
using Newtonsoft.Json;
using RTFDoc;
using System.Web;
using System.Web.Script.Serialization;

namespace GstReporting
{
	public partial class GstPrinter
	{
		/// <summary>
		/// Writes each row of dtAddress as one address block. A row needs the columns Addressid,
		/// AddressType, NaturePremises and NatureBusActivity. If the table has no rows, this opens
		/// the four-column table and writes nothing into it. With a single row, the address grid
		/// goes straight into that opening table with no heading. With more rows, each block is
		/// headed "Address 1", "Address 2" and so on.
		/// </summary>
		private void Print_Additional_Place_of_Business(DataTable dtAddress)
		{
			//Print Address Grid
			int AddressId;
			int AddressType;
			string NaturePremises = "";
			string NatureBusActivity = "";
			string FValue;
			string SValue;
			string SValue1 = "";
			int i1;
			DataRow drAddress = null;
			// Opening four-column layout: label, value, label, value. The widths
			// 2000+3400+2000+3400 add up to 10800, the same total as the one-column and two-column
			// tables used below.
			RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2000, 3400, 2000, 3400));
			rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
			if (dtAddress.Rows.Count > 0) {
				// Walks the rows in table order, so the heading number i1 + 1 matches the row's
				// position.
				for (i1 = 0; i1 <= dtAddress.Rows.Count - 1; i1++) {
					// A blank or non-numeric value reads as 0, so that row looks up no address
					// and prints with blank values.
					int.TryParse(dtAddress.Rows[i1]["Addressid"].ToString(), out AddressId);
					int.TryParse(dtAddress.Rows[i1]["AddressType"].ToString(), out AddressType);
					NaturePremises = dtAddress.Rows[i1]["NaturePremises"].ToString();
					NatureBusActivity = dtAddress.Rows[i1]["NatureBusActivity"].ToString();
					// An id of 0 skips the lookup and leaves drAddress null. Every field read
					// below checks for null and prints an empty string instead.
					drAddress = AddressId != 0 ? new EvraNia.Pridedor().GetClientDetailAddressDro("Address", Codeno, AddressId, AddressType) : null;
					// The heading is only printed when there is more than one address. The opening
					// four-column table is closed first and a single 10800-wide table is opened
					// for the heading.
					if (dtAddress.Rows.Count > 1) {
						rtfDocument.EndTable();
						// Clears the line-remove lists before the heading table. The activity grid
						// of the previous row set them to pair columns, and those settings would
						// otherwise carry into this table.
						RTFFunc.DefineArray(ref LeftLineRemove, 0);
						RTFFunc.DefineArray(ref RightLineRemove, 0);
						RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(10800));
						rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
						RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Address " + Convert.ToString(i1 + 1));
						rtfDocument.MoveNextRow();
						rtfDocument.EndTable();
						// Reopens the four-column layout after the heading so the address rows
						// below fill label/value pairs.
						RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2000, 3400, 2000, 3400));
						rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
					}
					//addrow
					FValue = (drAddress != null ? drAddress["flatno"].ToString().Trim() : "");
					SValue = (drAddress != null ? drAddress["hno"].ToString().Trim() : "");
					RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Building No/Flat No", "\\B", "\\L", FValue, "\\L", "Floor No", "\\B", "\\L", SValue);
					rtfDocument.MoveNextRow();
					FValue = (drAddress != null ? drAddress["bunm"].ToString().Trim() : "");
					SValue = (drAddress != null ? drAddress["street"].ToString().Trim() : "");
					RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Name of the Premises/Building", "\\B", "\\L", FValue, "\\L", "Road/Street", "\\B", "\\L", SValue);
					rtfDocument.MoveNextRow();
					// Locality joins area, taluka and district with single spaces and no check for
					// blanks. For example, "Ward 5", "" and "North" print as "Ward 5  North".
					FValue = (drAddress != null ? drAddress["area"].ToString().Trim() + " " + drAddress["taluka"].ToString().Trim() + " " + drAddress["district"].ToString().Trim() : "");
					SValue = (drAddress != null ? drAddress["city"].ToString().Trim() : "");
					RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Locality/Village", "\\B", "\\L", FValue, "\\L", "City / District", "\\B", "\\L", SValue);
					rtfDocument.MoveNextRow();
					FValue = (drAddress != null ? drAddress["state"].ToString().Trim() : "");
					SValue = (drAddress != null ? drAddress["pin"].ToString().Trim() : "");
					RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "State", "\\B", "\\L", FValue.Replace("0",""), "\\L", "PIN Code", "\\B", "\\L", SValue);
					rtfDocument.MoveNextRow();
					// Closes the address grid and opens a one-column table for the "Contact
					// Information" caption.
					rtfDocument.EndTable();
					RTFFunc.DefineArray(ref Colwidth, 10800);
					rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
					RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Contact Information");
					rtfDocument.MoveNextRow();
					rtfDocument.EndTable();
					// Back to four columns for the two rows of contact pairs.
					RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2000, 3400, 2000, 3400));
					rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
					FValue = (drAddress != null ? drAddress["mailid1"].ToString().Trim() : "");
					SValue = (drAddress != null ? drAddress["phone1"].ToString().Trim() : "");
					RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Office Email Address", "\\B", "\\L", FValue, "\\L", "Office Telephone Number", "\\B", "\\L", SValue);
					rtfDocument.MoveNextRow();
					FValue = (drAddress != null ? drAddress["mobile"].ToString().Trim() : "");
					SValue = (drAddress != null ? drAddress["fax"].ToString().Trim() : "");
					RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Mobile Number", "\\B", "\\L", FValue, "\\L", "Office Fax No", "\\B", "\\L", SValue);
					rtfDocument.MoveNextRow();
					rtfDocument.EndTable();
					// Two equal columns of 5400 for the possession label and its value.
					RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(5400, 5400));
					rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
					// NaturePremises is compared as text: "1" gives Own, "2" Leased, "3" Rented,
					// "4" Consent and "5" Shared. Any other value, including an empty string,
					// leaves the cell blank.
					FValue = "";
					if (NaturePremises == "1")
						FValue = "Own";
					if (NaturePremises == "2")
						FValue = "Leased";
					if (NaturePremises == "3")
						FValue = "Rented";
					if (NaturePremises == "4")
						FValue = "Consent";
					if (NaturePremises == "5")
						FValue = "Shared";
					RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "11A.Nature of Possession of Premises", "\\B", "\\L", FValue);
					rtfDocument.MoveNextRow();
					rtfDocument.EndTable();
					// One-column table for the 11B caption. The tick grid that follows is a
					// separate table.
					RTFFunc.DefineArray(ref Colwidth, 10800);
					rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
					RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "11B.Nature of Business Activities being carried out");
					rtfDocument.MoveNextRow();
					rtfDocument.EndTable();
					// NatureBusActivity is read one character per activity, positions 0 to 12 in
					// the order printed below. Only 'Y' or 'y' ticks a box. A string shorter than
					// 13 characters is padded with spaces, so the missing boxes stay unticked.
					char[] CharacterValue = NatureBusActivity.PadRight(13).ToCharArray();
					// Eight columns: a wide label column followed by a 300-wide tick column, four
					// times over, still adding up to 10800. Each grid row therefore holds four
					// activities.
					RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2450, 300, 2350, 300, 2350, 300, 2450, 300));
					// The line-remove lists pair each label column with the tick column after it,
					// so the columns are set as pairs 1-2, 3-4, 5-6 and 7-8.
					RTFFunc.DefineArray(ref LeftLineRemove, 2, 4, 6, 8);
					RTFFunc.DefineArray(ref RightLineRemove, 1, 3, 5, 7);
					rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
					// Each activity writes its label into one cell and a tick box into the next
					// one through CheckUncheck. A box is ticked only when that activity's
					// character is 'Y' or 'y'.
					rtfDocument.Alignment("L");
					//..1
					SValue1 = "Factory/Manufacturing";
					rtfDocument.TypeTableText(ref SValue1);
					if (CharacterValue[0].ToString().ToUpper() == "Y") {
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					} else {
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					// The font is set back to Arial after every tick box, so the next label prints
					// in Arial whatever font CheckUncheck left set.
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);
					//..2
					SValue1 = "Wholesale Business";
					rtfDocument.TypeTableText(ref SValue1);
					if (CharacterValue[1].ToString().ToUpper() == "Y") {
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					} else {
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);
					//..3
					SValue1 = "Retail Business";
					rtfDocument.TypeTableText(ref SValue1);
					if (CharacterValue[2].ToString().ToUpper() == "Y") {
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					} else {
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);
					//..4
					SValue1 = "Warehouse/Depot";
					rtfDocument.TypeTableText(ref SValue1);
					if (CharacterValue[3].ToString().ToUpper() == "Y") {
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					} else {
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);
					// First grid row is complete after four activities (characters 0 to 3). Rows
					// two and three take characters 4 to 7 and 8 to 11.
					rtfDocument.MoveNextRow();
					//..5
					rtfDocument.Alignment("L");
					SValue1 = "Bonded Warehouse";
					rtfDocument.TypeTableText(ref SValue1);
					if (CharacterValue[4].ToString().ToUpper() == "Y") {
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					} else {
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);
					//..6
					SValue1 = "Service Provision";
					rtfDocument.TypeTableText(ref SValue1);
					if (CharacterValue[5].ToString().ToUpper() == "Y") {
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					} else {
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);
					//..7
					SValue1 = "Office/Sale Office";
					rtfDocument.TypeTableText(ref SValue1);
					if (CharacterValue[6].ToString().ToUpper() == "Y") {
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					} else {
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);
					//..8
					SValue1 = "Leasing Business";
					rtfDocument.TypeTableText(ref SValue1);
					if (CharacterValue[7].ToString().ToUpper() == "Y") {
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					} else {
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);
					// End of the second grid row (characters 4 to 7).
					rtfDocument.MoveNextRow();
                    //..9
					rtfDocument.Alignment("L");
					SValue1 = "Service Recipient";
					rtfDocument.TypeTableText(ref SValue1);
					if (CharacterValue[8].ToString().ToUpper() == "Y") {
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					} else {
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);
					//..10
					SValue1 = "EOU/ STP/ EHTP";
					rtfDocument.TypeTableText(ref SValue1);
					if (CharacterValue[9].ToString().ToUpper() == "Y") {
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					} else {
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);
					//..11
					SValue1 = "SEZ";
					rtfDocument.TypeTableText(ref SValue1);
					if (CharacterValue[10].ToString().ToUpper() == "Y") {
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					} else {
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);
					//..12
					SValue1 = "Input Service Distributor (ISD)";
					rtfDocument.TypeTableText(ref SValue1);
					if (CharacterValue[11].ToString().ToUpper() == "Y") {
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					} else {
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);
					// End of the third grid row (characters 8 to 11). Thirteen activities leave
					// only one for the last row.
					rtfDocument.MoveNextRow();
					//..13
					rtfDocument.Alignment("L");
					// Works Contract uses character 12, the last one the padded array is
					// guaranteed to hold.
					SValue1 = "Works Contract";
					rtfDocument.TypeTableText(ref SValue1);
					if (CharacterValue[12].ToString().ToUpper() == "Y") {
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					} else {
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);
					// The Works Contract label and its tick box fill two of the eight columns. The
					// six empty cells written here fill out the row before it is ended.
					SValue = "";
					rtfDocument.TypeTableText(ref SValue);
					rtfDocument.TypeTableText(ref SValue);
					rtfDocument.TypeTableText(ref SValue);
					rtfDocument.TypeTableText(ref SValue);
					rtfDocument.TypeTableText(ref SValue);
					rtfDocument.TypeTableText(ref SValue);
					rtfDocument.MoveNextRow();
					// Closes the activity grid. The next row, if any, starts by closing the
					// current table at the heading step, and the line-remove lists are cleared
					// there.
					rtfDocument.EndTable();
				}
			}
		}
	}
}
