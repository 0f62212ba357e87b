/*
 * Renders sections of a GST registration printout into a shared RTF document: additional places of
 * business, goods and services code tables and bank accounts. A separate public method writes a
 * standalone client list file for the E-Way Bill system. Every section follows the same steps: set
 * the column widths with DefineArray, open a table with AddTable, write cells with PrintInTable11
 * or TypeTableText, advance with MoveNextRow, and close with EndTable. All of these read the
 * class's shared layout fields, such as Colwidth, the border flags and
 * LeftLineRemove/RightLineRemove. Whatever one method leaves in those fields carries over to the
 * next table that is opened.
 */
using System;
using RTFDoc;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using EvraNia;
using System.Data.SqlClient;
using System.Security.Cryptography;
namespace GstReporting
{
   public partial class GstPrinter
   {
	   /// <summary>
	   /// Writes one block per row of dtAddress, numbered "Premises 1", "Premises 2" and so on.
	   /// Each block is built from several tables of different shapes: a full-width heading,
	   /// four-column label/value grids for the address and contact details, a two-column premises
	   /// line, and an eight-column tick-box grid for business activities.
	   /// </summary>
	   private void Print_Additional_Place_of_BusinessReg1(DataTable dtAddress)
		{
			// nid and ntype receive the parsed address id and type from each row. A value that
			// does not parse becomes 0.
			int nid, ntype; nid = ntype = 0;
			string cnparty, nperum, cconnpmt, medsoc, naturePremises;
			cnparty = nperum = cconnpmt = medsoc = naturePremises = "";
			// nb is the row index and the premises number is nb + 1. dr4 holds the looked-up
			// address row, or null when there is nothing to look up.
			int nb = 0; DataRow dr4 = null;

			// The four widths (label, value, label, value) add up to 10800, the same as the single
			// full-width column used further down, so the tables stacked in each block share one
			// overall width.
			RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2000, 3400, 2000, 3400));
			rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
				ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
				ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
				ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
				ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,
				ref strShowShadow);

			// When dtAddress has no rows, no premises block is written.
			if (dtAddress.Rows.Count > 0)
			{
				for (nb = 0; nb < dtAddress.Rows.Count; nb++)
				{
					// TryParse leaves nid at 0 on failure, for example when Addressid is "abc".
					// That 0 makes dr4 null on the next lines, so every address and contact cell
					// in the block prints blank.
					int.TryParse(dtAddress.Rows[nb]["Addressid"].ToString(), out nid);
					int.TryParse(dtAddress.Rows[nb]["AddressType"].ToString(), out ntype);
					naturePremises = dtAddress.Rows[nb]["NaturePremises"].ToString();
					medsoc = dtAddress.Rows[nb]["NatureBusActivity"].ToString();
					// The address detail row is fetched for this client's Codeno using the row's
					// address id and type. It is only fetched when the id is non-zero.
					dr4 = nid != 0 ? new Pridedor().GetClientDetailAddressDro("Address", this.Codeno, nid, ntype) : null;
					// Each iteration starts by closing the table that is currently open. On the
					// first pass that is the four-column table opened before the loop; on later
					// passes it is the tick-box grid from the previous premises.
					rtfDocument.EndTable();
					// The line-removal arrays are reset here because the tick-box grid at the end
					// of the previous iteration left them set to column lists. Without the reset,
					// the heading table and the grids after it would reuse those settings.
					RTFFunc.DefineArray(ref LeftLineRemove, 0); RTFFunc.DefineArray(ref RightLineRemove, 0);
					RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(10800));
					rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
						ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
						ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
						ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
						ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,
						ref strShowShadow);
					// Row 1 of the heading table holds the premises number. Row 2 holds the "(a)"
					// sub-heading.
					RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "Premises " + Convert.ToString(nb + 1));
					rtfDocument.MoveNextRow();

					RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "(a) Details of Additional Place of Business");
					rtfDocument.MoveNextRow();



					rtfDocument.EndTable();
					RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2000, 3400, 2000, 3400));
					rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
						ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
						ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
						ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
						ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,
						ref strShowShadow);

					// Each pair of address fields fills one four-cell row of the form: label,
					// value, label, value. When dr4 is null, both values fall back to an empty
					// string.
					cnparty = dr4 != null ? dr4["flatno"].ToString().Trim() : "";
					nperum = dr4 != null ? dr4["hno"].ToString().Trim() : "";
					RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Building No/Flat No", "\\B", "\\L", cnparty, "\\L", "Floor No", "\\B", "\\L", nperum);
					rtfDocument.MoveNextRow();
					cnparty = dr4 != null ? dr4["bunm"].ToString().Trim() : "";
					nperum = dr4 != null ? dr4["street"].ToString().Trim() : "";
					RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Name of the Premises/Building", "\\B", "\\L", cnparty, "\\L", "Road/Street", "\\B", "\\L", nperum);
					rtfDocument.MoveNextRow();

					// Area, taluka and district are trimmed and joined with single spaces, but an
					// empty part is not skipped. For example, area "X", an empty taluka and
					// district "Y" give "X  Y", with two spaces.
					cnparty = dr4 != null ? dr4["area"].ToString().Trim() + " " + dr4["taluka"].ToString().Trim() + " " + dr4["district"].ToString().Trim() : "";
					nperum = dr4 != null ? dr4["city"].ToString().Trim() : "";
					RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Locality/Village", "\\B", "\\L", cnparty, "\\L", "City / District", "\\B", "\\L", nperum);
					rtfDocument.MoveNextRow();

					cnparty = dr4 != null ? dr4["state"].ToString().Trim() : "";
					nperum = dr4 != null ? dr4["pin"].ToString().Trim() : "";

					// Replace strips every '0' character from the state value before printing, so
					// a value such as "10" prints as "1".
					RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "State", "\\B", "\\L", cnparty.Replace("0",""), "\\L", "PIN Code", "\\B", "\\L", nperum);
					rtfDocument.MoveNextRow();

					rtfDocument.EndTable();
					RTFFunc.DefineArray(ref Colwidth, 10800);
					rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
						ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
						ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
						ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
						ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,
						ref strShowShadow);


					RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "(b) Contact Information");
					rtfDocument.MoveNextRow();
					rtfDocument.EndTable();


					RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2000, 3400, 2000, 3400));
					rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2,
						  ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
						  ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
						  ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
						  ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

					cnparty = dr4 != null ? dr4["mailid1"].ToString().Trim() : "";
					nperum = dr4 != null ? dr4["phone1"].ToString().Trim() : "";
					RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Office Email Address", "\\B", "\\L", cnparty, "\\L", "Office Telephone Number",
						"\\B", "\\L", nperum);
					rtfDocument.MoveNextRow();
					cnparty = dr4 != null ? dr4["mobile"].ToString().Trim() : "";
					nperum = dr4 != null ? dr4["fax"].ToString().Trim() : "";
					RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Mobile Number", "\\B", "\\L", cnparty, "\\L", "Office Fax No",
						"\\B", "\\L", nperum);
					rtfDocument.MoveNextRow();
					rtfDocument.EndTable();

					RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(5400, 5400));
					rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
						ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
						ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
						ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
						ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,
						ref strShowShadow);

					// cnparty is cleared first, so a NaturePremises value outside "1" to "5"
					// prints as an empty cell. The five checks are separate ifs, and at most one
					// can match a given string.
					cnparty = "";
					if (naturePremises == "1")
					{
						cnparty = "Own";
					}
					if (naturePremises == "2")
					{
						cnparty = "Leased";
					}
					if (naturePremises == "3")
					{
						cnparty = "Rented";
					}
					if (naturePremises == "4")
					{
						cnparty = "Consent";
					}
					if (naturePremises == "5")
					{
						cnparty = "Shared";
					}
					RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L", "(c) Nature of premises",
						"\\B", "\\L", cnparty);
					rtfDocument.MoveNextRow();
					rtfDocument.EndTable();


					RTFFunc.DefineArray(ref Colwidth, 10800);
					rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
						ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
						ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
						ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
						ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,
						ref strShowShadow);

					RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\L",
		   "(d) Nature of business activity being carried out at above mentioned premises (Please tick applicable)");

					rtfDocument.MoveNextRow();
					rtfDocument.EndTable();

					// The activity flags are read by position, one character per activity in the
					// order printed below, with 13 positions in all. PadRight fills a short string
					// with 'N' so indexes 0 to 12 always exist. For example, "YNY" becomes
					// "YNYNNNNNNNNNN", which ticks only Factory/Manufacturing and Retail Business.
					// An empty value ticks nothing, and characters past the thirteenth are
					// ignored.
					char[] cArray = medsoc.PadRight(13, 'N').ToCharArray();

					// Eight columns alternate a wide label cell with a 300-wide box cell: four
					// label/box pairs per row, again totalling 10800.
					RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2450, 300, 2350, 300, 2350, 300, 2450, 300));


					// LeftLineRemove lists the even (box) columns and RightLineRemove the odd
					// (label) columns. These values stay in the shared fields after this method
					// returns.
					RTFFunc.DefineArray(ref LeftLineRemove, 2, 4, 6, 8);

					RTFFunc.DefineArray(ref RightLineRemove, 1, 3, 5, 7);

					rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
					   ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
					   ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
					   ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
					   ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,
					   ref strShowShadow);

					rtfDocument.Alignment("L");


					cconnpmt = "Factory/Manufacturing";
					rtfDocument.TypeTableText(ref cconnpmt);
					// The flag is upper-cased before the comparison, so both "y" and "Y" tick the
					// box. Any other character, including the padding 'N', leaves it unticked.
					if (cArray[0].ToString().ToUpper() == "Y")
					{
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					}
					else
					{
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					// FontName is set back to Arial after each tick box, before the next label is
					// typed.
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);

					cconnpmt = "Wholesale Business";
					rtfDocument.TypeTableText(ref cconnpmt);
					if (cArray[1].ToString().ToUpper() == "Y")
					{
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					}
					else
					{
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);

					cconnpmt = "Retail Business";
					rtfDocument.TypeTableText(ref cconnpmt);
					if (cArray[2].ToString().ToUpper() == "Y")
					{
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					}
					else
					{
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);


					cconnpmt = "Warehouse/Depot";
					rtfDocument.TypeTableText(ref cconnpmt);
					if (cArray[3].ToString().ToUpper() == "Y")
					{
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					}
					else
					{
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);

					// The first row is full after four label/box pairs. Rows 2 and 3 each take
					// four more activities, flags 4 to 7 and 8 to 11.
					rtfDocument.MoveNextRow();
					rtfDocument.Alignment("L");
					cconnpmt = "Bonded Warehouse";
					rtfDocument.TypeTableText(ref cconnpmt);
					if (cArray[4].ToString().ToUpper() == "Y")
					{
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					}
					else
					{
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);


					cconnpmt = "Service Provision";
					rtfDocument.TypeTableText(ref cconnpmt);
					if (cArray[5].ToString().ToUpper() == "Y")
					{
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					}
					else
					{
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);


					cconnpmt = "Office/Sale Office";
					rtfDocument.TypeTableText(ref cconnpmt);
					if (cArray[6].ToString().ToUpper() == "Y")
					{
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					}
					else
					{
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);

					cconnpmt = "Leasing Business";
					rtfDocument.TypeTableText(ref cconnpmt);
					if (cArray[7].ToString().ToUpper() == "Y")
					{
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					}
					else
					{
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);

					rtfDocument.MoveNextRow();
					rtfDocument.Alignment("L");

					cconnpmt = "Service Recipient";
					rtfDocument.TypeTableText(ref cconnpmt);
					if (cArray[8].ToString().ToUpper() == "Y")
					{
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					}
					else
					{
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);


					cconnpmt = "EOU/ STP/ EHTP";
					rtfDocument.TypeTableText(ref cconnpmt);
					if (cArray[9].ToString().ToUpper() == "Y")
					{
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					}
					else
					{
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);

					cconnpmt = "SEZ";
					rtfDocument.TypeTableText(ref cconnpmt);
					if (cArray[10].ToString().ToUpper() == "Y")
					{
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					}
					else
					{
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);


					cconnpmt = "Input Service Distributor (ISD)";
					rtfDocument.TypeTableText(ref cconnpmt);
					if (cArray[11].ToString().ToUpper() == "Y")
					{
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					}
					else
					{
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);

					rtfDocument.MoveNextRow();

					rtfDocument.Alignment("L");

					// Works Contract, the thirteenth flag at index 12, is the only activity on the
					// last row.
					cconnpmt = "Works Contract";
					rtfDocument.TypeTableText(ref cconnpmt);
					if (cArray[12].ToString().ToUpper() == "Y")
					{
						new clspcommon().CheckUncheck(rtfDocument, true, "9");
					}
					else
					{
						new clspcommon().CheckUncheck(rtfDocument, false, "9");
					}
					FontName = "Arial";
					rtfDocument.FontName(ref FontName);


					// The six empty cells pad the last row: Works Contract and its box use two of
					// the eight columns, and these fill the remaining six before the row and the
					// table are closed.
					cconnpmt = "";
					rtfDocument.TypeTableText(ref cconnpmt);
					rtfDocument.TypeTableText(ref cconnpmt);
					rtfDocument.TypeTableText(ref cconnpmt);
					rtfDocument.TypeTableText(ref cconnpmt);
					rtfDocument.TypeTableText(ref cconnpmt);
					rtfDocument.TypeTableText(ref cconnpmt);
					rtfDocument.MoveNextRow();
					rtfDocument.EndTable();
				}
			}
		}
		/// <summary>
		/// Writes goods and then services into one three-column table (serial, description, code),
		/// each part with its own header row. Serial numbers restart at 1 for the services part
		/// because both loops print a + 1.
		/// </summary>
		private void Print_Details_of_Good_Services_supplied(DataTable dtGood, DataTable dtservices)
		{
			// Line removal is cleared and all four borders are switched on, so this table does not
			// pick up the tick-box settings left in the shared fields by the premises method.
			RTFFunc.DefineArray(ref LeftLineRemove, 0); RTFFunc.DefineArray(ref RightLineRemove, 0);
			TopBorder = LeftBorder = RightBorder = BottomBorder = true;


			// 600 + 7700 + 2500 = 10800, matching the width of the other form tables.
			RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 7700, 2500));
			rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
				ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
				ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
				ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
				ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,
				ref strShowShadow);

			RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Sr. No.", "\\L", "Description of Goods", "\\L", "HSN Code");
			rtfDocument.MoveNextRow();
			int a = 0;
			// An empty goods table still prints two blank rows under the header, so the section
			// shows space to fill in.
			if (dtGood.Rows.Count == 0)
			{
				RTFFunc.PrintInTable11(ref rtfDocument, "", "", "");
				rtfDocument.MoveNextRow();
				RTFFunc.PrintInTable11(ref rtfDocument, "", "", "");
				rtfDocument.MoveNextRow();
			}
			else
			{
				for (a = 0; a < dtGood.Rows.Count; a++)
				{
					// For goods, the description comes from HSNdesc and the code from
					// HSNChaptercode. The services loop reads different columns, DescGoods and
					// HSNcode.
					RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", Convert.ToString(a + 1), "\\B", "\\J", dtGood.Rows[a]["HSNdesc"].ToString(), "\\B", "\\L", dtGood.Rows[a]["HSNChaptercode"].ToString());
					rtfDocument.MoveNextRow();
				}
			}

			// The services header is written into the same open table, directly after the last
			// goods row.
			RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Sr. No.", "\\L", "Description of Services", "\\L", "Service Accounting Code");
			rtfDocument.MoveNextRow();
			if (dtservices.Rows.Count == 0)
			{
				RTFFunc.PrintInTable11(ref rtfDocument, "", "", "");
				rtfDocument.MoveNextRow();
				RTFFunc.PrintInTable11(ref rtfDocument, "", "", "");
				rtfDocument.MoveNextRow();
			}
			else
			{
				for (a = 0; a < dtservices.Rows.Count; a++)
				{
					RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", Convert.ToString(a + 1), "\\B", "\\L", dtservices.Rows[a]["DescGoods"].ToString(), "\\B", "\\L", dtservices.Rows[a]["HSNcode"].ToString());
					rtfDocument.MoveNextRow();
				}
			}

			rtfDocument.EndTable();
		}

		/// <summary>
		/// Same layout as the services half of the combined method above, but as a table of its
		/// own. It prints two blank rows when dtservices is empty, and DescGoods/HSNcode otherwise.
		/// </summary>
		private void Print_Details_of_Services_suppliedReg1(DataTable dtservices)
		{
			int a = 0;
			RTFFunc.DefineArray(ref LeftLineRemove, 0); RTFFunc.DefineArray(ref RightLineRemove, 0);
			TopBorder = LeftBorder = RightBorder = BottomBorder = true;
			
			RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 7700, 2500));
			rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
				ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
				ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
				ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
				ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,
				ref strShowShadow);

			RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Sr. No.", "\\L", "Description of Services", "\\L", "Service Accounting Code");
			rtfDocument.MoveNextRow();
			if (dtservices.Rows.Count == 0)
			{
				RTFFunc.PrintInTable11(ref rtfDocument, "", "", "");
				rtfDocument.MoveNextRow();
				RTFFunc.PrintInTable11(ref rtfDocument, "", "", "");
				rtfDocument.MoveNextRow();
			}
			else
			{
				for (a = 0; a < dtservices.Rows.Count; a++)
				{
					RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", Convert.ToString(a + 1), "\\B", "\\L", dtservices.Rows[a]["DescGoods"].ToString(), "\\B", "\\L", dtservices.Rows[a]["HSNcode"].ToString());
					rtfDocument.MoveNextRow();
				}
			}

			rtfDocument.EndTable();
		}

		/// <summary>
		/// Goods-only variant with the same three columns. Each data row prints its serial number
		/// and HSNcode.
		/// </summary>
		private void Print_Details_of_Good_Services_suppliedReg1(DataTable dtGood)
		{
			RTFFunc.DefineArray(ref LeftLineRemove, 0); RTFFunc.DefineArray(ref RightLineRemove, 0);
			TopBorder = LeftBorder = RightBorder = BottomBorder = true;

			RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 7700, 2500));
			rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
				ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
				ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
				ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
				ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,
				ref strShowShadow);

			RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Sr. No.", "\\L", "Description of Goods", "\\L", "HSN Code");
			rtfDocument.MoveNextRow();
			int a = 0;
			if (dtGood.Rows.Count == 0)
			{
				RTFFunc.PrintInTable11(ref rtfDocument, "", "", "");
				rtfDocument.MoveNextRow();
				RTFFunc.PrintInTable11(ref rtfDocument, "", "", "");
				rtfDocument.MoveNextRow();
			}
			else
			{
				for (a = 0; a < dtGood.Rows.Count; a++)
				{
					// The description cell is written as an empty string, so only the serial
					// number and the HSNcode column carry data.
					RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", Convert.ToString(a + 1), "\\B", "\\J", "", "\\B", "\\L", dtGood.Rows[a]["HSNcode"].ToString());
					rtfDocument.MoveNextRow();
				}
			}
		}

		/// <summary>
		/// Writes one row per bank account into a six-column table, with two blank rows when
		/// dtbankdetail is empty. The widths 600 + 1500 + 1000 + 1200 + 2500 + 4000 add up to the
		/// same 10800 total.
		/// </summary>
		private void Print_TotalBank(DataTable dtbankdetail)
		{
			RTFFunc.DefineArray(ref LeftLineRemove, 0); RTFFunc.DefineArray(ref RightLineRemove, 0);
			TopBorder = LeftBorder = RightBorder = BottomBorder = true;


			RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600, 1500, 1000, 1200, 2500, 4000));
			rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
				ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
				ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
				ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
				ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow,
				ref strShowShadow);

			RTFFunc.PrintInTable11(ref rtfDocument, "\\L", "Sr. No.", "\\L", "Account Number", "\\L", "Type of Account", "\\L", "IFSC", "\\L", "Bank Name", "\\L", "Branch Address");
			rtfDocument.MoveNextRow();
			int a = 0;
			if (dtbankdetail.Rows.Count == 0)
			{
				RTFFunc.PrintInTable11(ref rtfDocument, "", "", "", "", "", "");
				rtfDocument.MoveNextRow();
				RTFFunc.PrintInTable11(ref rtfDocument, "", "", "", "", "", "");
				rtfDocument.MoveNextRow();
			}
			else
			{
				int Slno = 1;
				string strBank = "";
				// Select with an empty filter and an empty sort returns every row in the table's
				// own order. Slno counts from 1 alongside it.
				DataRow[] dr = dtbankdetail.Select("", "");
				for (a = 0; a < dr.Length; a++)
				{
					strBank = dr[a]["bankad"].ToString();
					// The city is appended only when it is non-blank after trimming. For example,
					// bankad "Addr" with bankcity "City" gives "Addr, City", while a blank city
					// leaves just "Addr".
					if (dr[a]["bankcity"].ToString().Trim() != "")
					{
						strBank = strBank + ", " + dr[a]["bankcity"].ToString();
					}
					RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", Slno.ToString(), "\\B", "\\L", dr[a]["Bankno"].ToString(), "\\B", "\\L", dr[a]["BankType"].ToString(), "\\B", "\\L", dr[a]["IFSCcode"].ToString(), "\\B", "\\L", dr[a]["bank"].ToString(), "\\B", "\\L", strBank);
					rtfDocument.MoveNextRow();
					Slno++;
				}
			}

			rtfDocument.EndTable();
		}
        /// <summary>
        /// Creates a new RTF file at filepath listing every client row in ds.Tables[0], one row per
        /// client with eight columns. It returns the string produced by comanFunc.CloseRTFweb when
        /// the document is closed.
        /// </summary>
        public string print_EWListofClient(string filepath, DataSet ds,int AssYear)
        {

            bool Bold = false;


            // An existing file at the path is deleted first, so the document is always written to
            // a fresh file.
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }
            // Unlike the Print_ methods above, which write into whatever rtfDocument is already
            // open, this method creates its own document and attaches it to filepath.
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);
            //page setting
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 1;
            // The margins are passed as strings. Page orientation, margins and font settings must
            // be applied before the header and the table are written.
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage,
             ref col136printer, ref samefontforwhole, ref shirnk);


            //caption of form			
            string strCaption = "List of Client in E-Way Bill System";
            FontSizeRTF = "11";

            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);


            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");
            nrpttype = 13;       

            printHeader(rtfDocument, true, strCaption);
            printHeader(rtfDocument, false, strCaption);



            rtfDocument.FontBold(ref Bold);


            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);


            //Sort nsort = 0 Codeno , 1 Name
            DataTable dt2;

            dt2 = ds.Tables[0];
            string strSort = "Codeno";
            // Only nsort == 1 sorts by partyName. Any other value, not just 0, falls back to
            // Codeno.
            if (nsort == 1)
            {
                strSort = "partyName";
            }
            // Select with an empty filter returns all rows, ordered by the chosen column.
            DataRow[] dr = dt2.Select("", strSort);
            int srno = 0;
            // These eight widths add up to 15500, wider than the 10800 used by the form tables in
            // this file.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(600,1400,2000, 3500,2000, 2000, 2000, 2000));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
                ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                 FontRotateOnMergeRow, ref strShowShadow);

            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            for (int j = 0; j < dr.Length; j++)
            {
                srno++;
                // Each row holds the running serial number, Codeno, GSTIN, party name, and the
                // four E-Way user id, password, API user and API password columns. Only the last
                // value is trimmed.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\R", srno.ToString(), "\\L", dr[j]["Codeno"].ToString(),"\\L", dr[j]["GSTIN"].ToString(), "\\L", dr[j]["partyName"].ToString(), "\\L", dr[j]["EWayUserId"].ToString(), "\\L", dr[j]["EWayPassword"].ToString(), "\\L", dr[j]["EWApiUser"].ToString(), "\\L", dr[j]["EWApiPassword"].ToString().Trim());
                rtfDocument.MoveNextRow();
            }
            rtfDocument.EndTable();
            

            return comanFunc.CloseRTFweb(ref rtfDocument);
		}

	}

}
