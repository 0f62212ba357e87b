/*
 * Prints the primary authorized signatory section of the report into the shared rtfDocument as a
 * run of bordered RTF tables. The path depends on status. Status "1" or "01" hands off to
 * Print_DetailsofPrimaryAuthorizedSignatory_status1, and only when PropAuthorised is Y. Otherwise
 * a row is chosen from the partner table dttblpr, with _tbladditionalSignatory as the fallback,
 * and both sources print the same sequence of tables: name, father/husband, birth date and gender,
 * contact, identity and residential address. AddTable reads its layout (widths, merges, borders,
 * MergeRowNo) from instance fields, so each field must be set before the AddTable call that uses
 * it. The chosen signatory's full name and designation are left in NameofAuthorizedSignatory and
 * DesignationofAuthorizedSignatory.
 */
using System;
using System.Data;
namespace GstReporting
{
	public partial class GstPrinter
	{
		/// <summary>
		/// dtpropdata is used only on the status "1" path and dttblpr only on the other paths. The
		/// method returns nothing and prints at most one signatory.
		/// </summary>
		private void Print_DetailsofPrimaryAuthorizedSignatory(DataTable dttblpr, DataTable dtpropdata, string status, string PropAuthorised)
		{
			// This is an exact string match, so "1" and "01" both take this path, while values
			// such as " 1" or "001" fall through to the partner logic.
			if (status == "1" || status == "01")
			{
				// PropAuthorised is trimmed and upper-cased before the test, so "y" and " Y "
				// match as well.
				if (PropAuthorised.Trim().ToUpper() == "Y")
				{
					this.Print_DetailsofPrimaryAuthorizedSignatory_status1(dtpropdata);
				}
				// Returns whether or not anything was printed, so a status "1" record never reads
				// dttblpr or the additional signatory table.
				return;
			}
			// Becomes true only when the row left in signatoryRows should be printed from the
			// partner table; otherwise control reaches the additional signatory lookup below.
			bool usePartnerRow = false;
			// In a DataColumn expression, isnull(...,0) makes a null flag count as 0, so only rows
			// whose flag is exactly 1 are returned.
			DataRow[] signatoryRows = dttblpr.Select("isnull(prAuthorised,0)=1", "");
			// With several authorised partners the list is narrowed to those also flagged
			// prPrimary. If none are flagged, signatoryRows becomes empty and the additional table
			// is used. For example, with two authorised partners of which one is primary, that one
			// is printed.
			if (signatoryRows.Length > 1)
			{
				signatoryRows = dttblpr.Select("isnull(prAuthorised,0)=1 and isnull(prPrimary,0)=1 ", "");
				// When several rows are flagged both authorised and primary, only the first row
				// returned is printed.
				if (signatoryRows.Length != 0)
				{
					usePartnerRow = true;
				}
			}
			else if (signatoryRows.Length != 0 && this._tbladditionalSignatory.Select("isnull(isPrimarySignatory,0)=1 ", "").Length == 0)
			{
				// A single authorised partner is printed only if the additional table has no
				// primary signatory. With one authorised partner and one additional primary
				// signatory, usePartnerRow stays false and the additional signatory is printed
				// instead.
				usePartnerRow = true;
			}
			// A non-empty row set without usePartnerRow is possible here: one authorised partner
			// while an additional primary signatory exists. That case skips this block and is
			// handled at the fallback.
			if (signatoryRows.Length != 0)
			{
				if (usePartnerRow)
				{
					// The merge columns, MergeRowNo, line removal and border fields are all passed
					// by ref to AddTable, so they are set before the first table is opened.
					this.RTFFunc.DefineArray(ref this.MergeCols1, new object[]{
						5
					});
					this.RTFFunc.DefineArray(ref this.MergeCols2, new object[]{
						5
					});
					this.MergeRowNo = 1;
					this.RTFFunc.DefineArray(ref this.LeftLineRemove, new object[]{
						0
					});
					this.RTFFunc.DefineArray(ref this.RightLineRemove, new object[]{
						0
					});
					this.TopBorder = (this.LeftBorder = (this.RightBorder = (this.BottomBorder = true)));
					// The five raw widths sum to 2500+2000+2000+2000+2300 = 10800. That is the
					// same figure used for the full-width heading tables further down, so the
					// tables line up.
					this.RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[]{
						2500,
						2000,
						2000,
						2000,
						2300
					}));
					this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
					// The combined name joins the first name with the middle and last names using
					// single spaces, and skips a part that is blank after trimming. For example,
					// first "A", middle "", last "C" gives "A C". The appended parts themselves
					// are not trimmed.
					this.NameofAuthorizedSignatory = signatoryRows[0]["prFName"].ToString();
					if (signatoryRows[0]["prMName"].ToString().Trim() != "")
					{
						this.NameofAuthorizedSignatory = this.NameofAuthorizedSignatory + " " + signatoryRows[0]["prMName"].ToString();
					}
					if (signatoryRows[0]["prLName"].ToString().Trim() != "")
					{
						this.NameofAuthorizedSignatory = this.NameofAuthorizedSignatory + " " + signatoryRows[0]["prLName"].ToString();
					}
					// Unlike the joined field above, the printed row shows first, middle and last
					// names in separate cells.
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"\\L",
						"Name",
						"\\B",
						"\\L",
						signatoryRows[0]["prfName"].ToString(),
						"\\B",
						"\\L",
						signatoryRows[0]["prMName"].ToString(),
						"\\B",
						"\\L",
						signatoryRows[0]["prLName"].ToString(),
						"\\L",
						""
					});
					this.rtfDocument.MoveNextRow();
					this.rtfDocument.EndTable();
					// The father/husband table is opened with MergeRowNo 2 and the same
					// five-column widths and merge columns as the name table.
					this.MergeRowNo = 2;
					this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"\\L",
						"Name of Father/Husband",
						"\\B",
						"\\L",
						signatoryRows[0]["prFFName"].ToString(),
						"\\B",
						"\\L",
						signatoryRows[0]["prFMName"].ToString(),
						"\\B",
						"\\L",
						signatoryRows[0]["prFLName"].ToString(),
						"\\L",
						""
					});
					this.rtfDocument.MoveNextRow();
					// Three rows of five empty cells are written between the father/husband row
					// and the birth date row. They come from the fixed sequence, not from the
					// data.
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"",
						"",
						"",
						"",
						""
					});
					this.rtfDocument.MoveNextRow();
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"",
						"",
						"",
						"",
						""
					});
					this.rtfDocument.MoveNextRow();
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"",
						"",
						"",
						"",
						""
					});
					this.rtfDocument.MoveNextRow();
					// A blank prdob stays blank. Otherwise Convert.ToDateTime parses it with the
					// current culture, and a value it cannot parse throws FormatException. For
					// example, a date of 31 January 2000 prints as 31/01/2000.
					string birthDate = signatoryRows[0]["prdob"].ToString();
					if (birthDate.Trim() != "")
					{
						birthDate = Convert.ToDateTime(birthDate).ToString("dd/MM/yyyy");
					}
					// The gender codes are compared as exact strings: "2" gives Female and "3"
					// gives Other. Anything else, including blank, leaves the default Male.
					string gender = "Male";
					if (signatoryRows[0]["prgender"].ToString() == "2")
					{
						gender = "Female";
					}
					if (signatoryRows[0]["prgender"].ToString() == "3")
					{
						gender = "Other";
					}
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"\\L",
						"Date of Birth",
						"\\B",
						"\\L",
						birthDate,
						"\\L",
						"Gender",
						"\\B",
						"\\L",
						gender,
						"\\L",
						""
					});
					this.rtfDocument.MoveNextRow();
					// The merge columns and MergeRowNo are cleared before the next AddTable, which
					// reads them. The contact table therefore does not carry over the merge
					// settings of the name tables. Colwidth is not changed and stays at five
					// columns.
					this.RTFFunc.DefineArray(ref this.MergeCols1, new object[]{
						0
					});
					this.RTFFunc.DefineArray(ref this.MergeCols2, new object[]{
						0
					});
					this.rtfDocument.EndTable();
					this.MergeRowNo = 0;
					this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
					// The mobile and email values are printed as stored, with no formatting or
					// checks.
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"\\L",
						"Mobile Number",
						"\\B",
						"\\L",
						signatoryRows[0]["prMobile"].ToString(),
						"\\L",
						"Email Address",
						"\\B",
						"\\L",
						signatoryRows[0]["prEmail"].ToString(),
						"\\L",
						""
					});
					this.rtfDocument.MoveNextRow();
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"\\L",
						"Telephone Number",
						"\\B",
						"\\L",
						signatoryRows[0]["prPhone"].ToString(),
						"\\L",
						"",
						"\\L",
						"",
						"\\L",
						""
					});
					this.rtfDocument.MoveNextRow();
					// Colwidth is redefined as one full-width column of 10800 before the heading
					// table is added.
					this.RTFFunc.DefineArray(ref this.Colwidth, new object[]{
						10800
					});
					this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
					// This is a single-cell heading row. Its table is ended right after, so the
					// identity rows that follow get their own four-column table.
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]
					{
						"\\L",
						"Identity Information"
					});
					this.rtfDocument.MoveNextRow();
					this.rtfDocument.EndTable();
					// Line removal and borders are set again before the identity table, so that
					// table gets full borders whatever the heading table left in these fields.
					this.RTFFunc.DefineArray(ref this.LeftLineRemove, new object[]
					{
						0
					});
					this.RTFFunc.DefineArray(ref this.RightLineRemove, new object[]
					{
						0
					});
					this.TopBorder = (this.LeftBorder = (this.RightBorder = (this.BottomBorder = true)));
					// The four raw widths sum to 2500+2500+2500+3300 = 10800, the same total as
					// the other tables.
					this.RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[]
					{
						2500,
						2500,
						2500,
						3300
					}));
					this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
					// The designation is kept in an instance field and also printed in the row
					// below.
					this.DesignationofAuthorizedSignatory = signatoryRows[0]["prDesign"].ToString();
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"\\L",
						"Designation",
						"\\B",
						"\\L",
						signatoryRows[0]["prDesign"].ToString(),
						"\\L",
						"Director Identification Number",
						"\\L",
						"\\B",
						""
					});
					this.rtfDocument.MoveNextRow();
					// PAN and Aadhaar are printed exactly as stored in the row.
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"\\L",
						"PAN",
						"\\B",
						"\\L",
						signatoryRows[0]["prPan"].ToString(),
						"\\L",
						"Aadhaar Number",
						"\\L",
						"\\B",
						signatoryRows[0]["prAadhar"].ToString()
					});
					this.rtfDocument.MoveNextRow();
					// Only "N", after trimming and case-folding, gives "No". Any other value,
					// including blank or null, prints "Yes".
					string citizen = (signatoryRows[0]["prcitizen"].ToString().Trim().ToUpper() == "N") ? "No" : "Yes";
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"\\L",
						"Are you a citizen of India?",
						"\\B",
						"\\L",
						citizen,
						"\\L",
						"Passport Number",
						"\\L",
						"\\B",
						signatoryRows[0]["prPassport"].ToString()
					});
					this.rtfDocument.MoveNextRow();
					this.rtfDocument.EndTable();
					// The residential address heading uses a single full-width column again, the
					// same as the identity heading.
					this.RTFFunc.DefineArray(ref this.Colwidth, new object[]
					{
						10800
					});
					this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"\\L",
						"Residential Address"
					});
					this.rtfDocument.MoveNextRow();
					this.rtfDocument.EndTable();
					// The address table uses four columns that alternate label and value:
					// 2000+3400+2000+3400 = 10800.
					this.RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[]{
						2000,
						3400,
						2000,
						3400
					}));
					this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
					// Each address row puts two label/value pairs side by side.
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"\\L",
						"Building No/Flat No",
						"\\B",
						"\\L",
						signatoryRows[0]["prAdd"].ToString(),
						"\\L",
						"Floor No",
						"\\B",
						"\\L",
						signatoryRows[0]["prFloor"].ToString()
					});
					this.rtfDocument.MoveNextRow();
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"\\L",
						"Name of the Premises/Building",
						"\\B",
						"\\L",
						signatoryRows[0]["prBuldName"].ToString(),
						"\\L",
						"Road/Street",
						"\\B",
						"\\L",
						signatoryRows[0]["prRoad"].ToString()
					});
					this.rtfDocument.MoveNextRow();
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"\\L",
						"Locality/Village",
						"\\B",
						"\\L",
						signatoryRows[0]["prArea"].ToString(),
						"\\L",
						"City / District",
						"\\B",
						"\\L",
						signatoryRows[0]["prCity"].ToString()
					});
					this.rtfDocument.MoveNextRow();
					// A blank state code prints an empty State cell. Otherwise the code is parsed
					// as Int16, so a non-numeric value or one above 32767 throws before
					// GetStateNameByCode is called. For example, "27" is looked up as 27.
					string stateName = "";
					if (signatoryRows[0]["prState"].ToString().Trim() != "")
					{
						stateName = new EvraNia.Function.Function().GetStateNameByCode((int)Convert.ToInt16(signatoryRows[0]["prState"].ToString()));
					}
					this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
						"\\L",
						"State",
						"\\B",
						"\\L",
						stateName,
						"\\L",
						"PIN Code",
						"\\B",
						"\\L",
						signatoryRows[0]["prPin"].ToString()
					});
					// The PIN is printed as stored. After this row the address table is closed.
					this.rtfDocument.MoveNextRow();
					this.rtfDocument.EndTable();
					// Returning here keeps the additional signatory table from being printed after
					// a partner has already been printed.
					return;
				}
			}
			// This lookup is reached in three cases: no authorised partner, several authorised
			// partners with none primary, or one authorised partner while an additional primary
			// signatory exists. The same isnull rule applies, so a null isPrimarySignatory counts
			// as not primary.
			signatoryRows = this._tbladditionalSignatory.Select("isnull(isPrimarySignatory,0)=1 ", "");
			// With no primary additional signatory, nothing is printed for this section and the
			// name and designation fields are left unchanged.
			if (signatoryRows.Length != 0)
			{
				// The layout fields are rebuilt here rather than relying on their current values,
				// because the partner branch, which also changes them, is skipped on this path.
				this.RTFFunc.DefineArray(ref this.MergeCols1, new object[]{
					5
				});
				this.RTFFunc.DefineArray(ref this.MergeCols2, new object[]{
					5
				});
				this.MergeRowNo = 1;
				this.RTFFunc.DefineArray(ref this.LeftLineRemove, new object[]{
					0
				});
				this.RTFFunc.DefineArray(ref this.RightLineRemove, new object[]{
					0
				});
				this.TopBorder = (this.LeftBorder = (this.RightBorder = (this.BottomBorder = true)));
				this.RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[]{
					2500,
					2000,
					2000,
					2000,
					2300
				}));
				this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
				// The joined name uses the same rule as the partner branch: blank middle or last
				// names are skipped and the parts are separated by single spaces. Here the columns
				// are FirstName, MiddleName and lastName.
				this.NameofAuthorizedSignatory = signatoryRows[0]["FirstName"].ToString();
				if (signatoryRows[0]["MiddleName"].ToString().Trim() != "")
				{
					this.NameofAuthorizedSignatory = this.NameofAuthorizedSignatory + " " + signatoryRows[0]["MiddleName"].ToString();
				}
				if (signatoryRows[0]["lastName"].ToString().Trim() != "")
				{
					this.NameofAuthorizedSignatory = this.NameofAuthorizedSignatory + " " + signatoryRows[0]["lastName"].ToString();
				}
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"\\L",
					"Name",
					"\\B",
					"\\L",
					signatoryRows[0]["FirstName"].ToString(),
					"\\B",
					"\\L",
					signatoryRows[0]["MiddleName"].ToString(),
					"\\B",
					"\\L",
					signatoryRows[0]["lastName"].ToString(),
					"\\L",
					""
				});
				this.rtfDocument.MoveNextRow();
				this.rtfDocument.EndTable();
				// As in the partner branch, the father/husband table uses MergeRowNo 2 and is
				// followed by three empty five-cell rows.
				this.MergeRowNo = 2;
				this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"\\L",
					"Name of Father/Husband",
					"\\B",
					"\\L",
					signatoryRows[0]["FatherFirstName"].ToString(),
					"\\B",
					"\\L",
					signatoryRows[0]["FatherMiddleName"].ToString(),
					"\\B",
					"\\L",
					signatoryRows[0]["FatherLastName"].ToString(),
					"\\L",
					""
				});
				this.rtfDocument.MoveNextRow();
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"",
					"",
					"",
					"",
					""
				});
				this.rtfDocument.MoveNextRow();
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"",
					"",
					"",
					"",
					""
				});
				this.rtfDocument.MoveNextRow();
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"",
					"",
					"",
					"",
					""
				});
				this.rtfDocument.MoveNextRow();
				// A blank Birthdate stays blank. Any other value is parsed with Convert.ToDateTime
				// and printed as dd/MM/yyyy, and unparseable text throws FormatException.
				string birthDate = signatoryRows[0]["Birthdate"].ToString();
				if (birthDate.Trim() != "")
				{
					birthDate = Convert.ToDateTime(birthDate).ToString("dd/MM/yyyy");
				}
				// This table stores gender as letters rather than the numeric codes of the partner
				// table: "F" gives Female and every other value prints Male.
				string gender = "Male";
				if (signatoryRows[0]["Gender"].ToString() == "M")
				{
					gender = "Male";
				}
				if (signatoryRows[0]["Gender"].ToString() == "F")
				{
					gender = "Female";
				}
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"\\L",
					"Date of Birth",
					"\\B",
					"\\L",
					birthDate,
					"\\L",
					"Gender",
					"\\B",
					"\\L",
					gender,
					"\\L",
					""
				});
				this.rtfDocument.MoveNextRow();
				// The merges are cleared before the contact table, the same as in the partner
				// branch, because AddTable reads them from these fields.
				this.RTFFunc.DefineArray(ref this.MergeCols1, new object[]{
					0
				});
				this.RTFFunc.DefineArray(ref this.MergeCols2, new object[]{
					0
				});
				this.rtfDocument.EndTable();
				this.MergeRowNo = 0;
				this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"\\L",
					"Mobile Number",
					"\\B",
					"\\L",
					signatoryRows[0]["Mobile"].ToString(),
					"\\L",
					"Email Address",
					"\\B",
					"\\L",
					signatoryRows[0]["Email"].ToString(),
					"\\L",
					""
				});
				this.rtfDocument.MoveNextRow();
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"\\L",
					"Telephone Number",
					"\\B",
					"\\L",
					signatoryRows[0]["Phone"].ToString(),
					"\\L",
					"",
					"\\L",
					"",
					"\\L",
					""
				});
				this.rtfDocument.MoveNextRow();
				// A single 10800 column is used for the identity heading row.
				this.RTFFunc.DefineArray(ref this.Colwidth, new object[]{
					10800
				});
				this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]
				{
					"\\L",
					"Identity Information"
				});
				this.rtfDocument.MoveNextRow();
				this.rtfDocument.EndTable();
				this.RTFFunc.DefineArray(ref this.LeftLineRemove, new object[]
				{
					0
				});
				this.RTFFunc.DefineArray(ref this.RightLineRemove, new object[]
				{
					0
				});
				this.TopBorder = (this.LeftBorder = (this.RightBorder = (this.BottomBorder = true)));
				// The identity table uses the same four columns as the partner branch, totalling
				// 10800.
				this.RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[]
				{
					2500,
					2500,
					2500,
					3300
				}));
				this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
				// The designation from this table is kept in the same field as the partner
				// designation, so whichever branch ran last sets it.
				this.DesignationofAuthorizedSignatory = signatoryRows[0]["Designation"].ToString();
				// This branch fills the Director Identification Number cell from the DIN column.
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"\\L",
					"Designation",
					"\\B",
					"\\L",
					signatoryRows[0]["Designation"].ToString(),
					"\\L",
					"Director Identification Number",
					"\\L",
					"\\B",
					signatoryRows[0]["DIN"].ToString()
				});
				this.rtfDocument.MoveNextRow();
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"\\L",
					"PAN",
					"\\B",
					"\\L",
					signatoryRows[0]["Pan"].ToString(),
					"\\L",
					"Aadhaar Number",
					"\\L",
					"\\B",
					signatoryRows[0]["Aadhaar"].ToString()
				});
				this.rtfDocument.MoveNextRow();
				// Only a trimmed, case-folded "N" in Indiancitizen prints "No"; anything else
				// prints "Yes".
				string citizen = (signatoryRows[0]["Indiancitizen"].ToString().Trim().ToUpper() == "N") ? "No" : "Yes";
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"\\L",
					"Are you a citizen of India?",
					"\\B",
					"\\L",
					citizen,
					"\\L",
					"Passport Number",
					"\\L",
					"\\B",
					signatoryRows[0]["Passport"].ToString()
				});
				this.rtfDocument.MoveNextRow();
				this.rtfDocument.EndTable();
				this.RTFFunc.DefineArray(ref this.Colwidth, new object[]
				{
					10800
				});
				this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"\\L",
					"Residential Address"
				});
				this.rtfDocument.MoveNextRow();
				this.rtfDocument.EndTable();
				// The address columns alternate label and value, 2000+3400+2000+3400 = 10800, the
				// same as in the partner branch.
				this.RTFFunc.DefineArray(ref this.Colwidth, new clspcommon().DArrwid(new object[]{
					2000,
					3400,
					2000,
					3400
				}));
				this.rtfDocument.AddTable(ref this.Colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
				// Address values come from the additional table's own column names (Flatno, Floor,
				// Building, Road, VillageArea, CityDistrict) and are printed as stored.
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"\\L",
					"Building No/Flat No",
					"\\B",
					"\\L",
					signatoryRows[0]["Flatno"].ToString(),
					"\\L",
					"Floor No",
					"\\B",
					"\\L",
					signatoryRows[0]["Floor"].ToString()
				});
				this.rtfDocument.MoveNextRow();
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"\\L",
					"Name of the Premises/Building",
					"\\B",
					"\\L",
					signatoryRows[0]["Building"].ToString(),
					"\\L",
					"Road/Street",
					"\\B",
					"\\L",
					signatoryRows[0]["Road"].ToString()
				});
				this.rtfDocument.MoveNextRow();
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"\\L",
					"Locality/Village",
					"\\B",
					"\\L",
					signatoryRows[0]["VillageArea"].ToString(),
					"\\L",
					"City / District",
					"\\B",
					"\\L",
					signatoryRows[0]["CityDistrict"].ToString()
				});
				this.rtfDocument.MoveNextRow();
				string stateName = "";
				// A blank Statecode prints an empty cell. Otherwise it must parse as Int16 before
				// GetStateNameByCode is called, or Convert.ToInt16 throws.
				if (signatoryRows[0]["Statecode"].ToString().Trim() != "")
				{
					stateName = new EvraNia.Function.Function().GetStateNameByCode((int)Convert.ToInt16(signatoryRows[0]["Statecode"].ToString()));
				}
				this.RTFFunc.PrintInTable11(ref this.rtfDocument, new object[]{
					"\\L",
					"State",
					"\\B",
					"\\L",
					stateName,
					"\\L",
					"PIN Code",
					"\\B",
					"\\L",
					signatoryRows[0]["Pin"].ToString()
				});
				this.rtfDocument.MoveNextRow();
				// Closing the address table ends this section. Nothing follows in the method on
				// this path.
				this.rtfDocument.EndTable();
			}
		}
	}
}
