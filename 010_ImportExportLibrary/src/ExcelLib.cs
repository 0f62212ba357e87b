/*
 * Moves data between DataTables or DataSets and Excel workbooks by three routes: late-bound COM
 * automation of a separate Excel application held in objXL, the NativeExcel IWorkbook API held in
 * book, and ExcelDataReader for Open XML workbooks. Import methods turn a sheet's used range into
 * a DataTable named after the sheet, and most of them then delete rows whose cells all read as
 * empty text. Export methods copy DataRow values cell by cell, mostly starting one row below the
 * given row, and then save over the source path or into a fresh MemoryStream. On the success path
 * the COM exporters open, write, save and quit their own Excel instance. OpenExcelFile,
 * AddInExcelFile and CloseExcelFile instead split that sequence across three calls that share the
 * returned application object. Most methods catch exceptions, store them in ErrException and
 * ErrMessage, and return false, null or 0 instead of throwing.
 */
using Excel;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using NativeExcel;
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;

namespace ImportExportLibrary
{
    public class ExcelLib
	{

		/// <summary>
		/// Message of the last exception caught by a method of this instance. Only catch blocks
		/// write it and nothing clears it, so after a successful call it can still describe an
		/// earlier failure.
		/// </summary>
		public string ErrMessage;

		/// <summary>
		/// The exception behind ErrMessage; every catch block that sets one also sets the other, so
		/// both always describe the same failure.
		/// </summary>
		public Exception ErrException;

		/// <summary>
		/// Workbook opened through NativeExcel by the most recent call that opens one; each such
		/// call replaces it. The private writers that take an IWorksheet look that sheet up again
		/// in book by its name, so the sheet passed to them must belong to this workbook.
		/// </summary>
		private IWorkbook book;

		/// <summary>
		/// Late-bound Excel.Application COM object. The SetTableInExcel overload that takes an
		/// object sheet, and GetTableFromExcel, select sheets and read ActiveCell through it, so it
		/// must hold the instance that owns their sheet before they run.
		/// </summary>
		private object objXL;

		private const int xlDown = -4121;

		private const int xlFillSeries = 2;

		private const int xlPasteFormats = -4122;

		private const int xlNone = -4142;

		private const int xlFillDefault = 0;

		private const int xlFillCopy = 1;

		private const int xlConstants = 2;

		private const int xlSheetVisible = -1;

		private const int xlSheetHidden = 0;

		private const int xlPart = 2;

		private const int xlByRows = 1;

		private const int xlNext = 1;

		private const int xlFormulas = -4123;

		/// <summary>
		/// Formats any value with a Visual Basic format style string through Strings.Format.
		/// </summary>
		public string FormatAny(object Expression, string Style = "")
		{
			return Strings.Format(RuntimeHelpers.GetObjectValue(Expression), Style);
		}

		/// <summary>
		/// Exports a whole DataTable through COM. It starts Excel, opens sFileName, writes every
		/// row of DTbl into worksheet WorkSheetNo from row RowFrom + 1 down, then closes the
		/// workbook with saving and quits Excel. A failure inside the row writer is caught there
		/// and only recorded in ErrMessage, so this method still saves and quits afterwards.
		/// </summary>
		public bool FillTableInExcel(string sFileName, DataTable DTbl, short WorkSheetNo, short RowFrom)
		{
			bool result = false;
			try
			{
				// CreateObject starts a new Excel instance through COM. Every call on objXL after
				// it is resolved by member name at run time, so a misspelled member name fails
				// only when its line runs.
				this.objXL = RuntimeHelpers.GetObjectValue(Interaction.CreateObject("Excel.Application", ""));
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "Workbooks", new object[0], null, null, null), null, "Open", new object[]
				{
					sFileName
				}, null, null, null, true);
				// Select with no filter returns all rows of the table, so the whole table is
				// exported.
				DataRow[] rows = DTbl.Select();
				// WorkSheetNo is passed as an index into Excel's worksheet collection, which
				// counts from 1, so 1 means the first sheet.
				this.SetTableInExcel(rows, RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(this.objXL, null, "worksheets", new object[]
				{
					WorkSheetNo
				}, null, null, null)), RowFrom);
				// True is the SaveChanges argument of Close, so the workbook is saved before it
				// closes. Dispatch matches member names regardless of case, which is why CLOSE and
				// quit resolve.
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "ActiveWorkbook", new object[0], null, null, null), null, "CLOSE", new object[]
				{
					true
				}, null, null, null, true);
				// Closing any remaining workbooks and quitting ends this Excel instance; objXL is
				// cleared afterwards so no helper can reach the instance that has quit.
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "Workbooks", new object[0], null, null, null), null, "Close", new object[0], null, null, null, true);
				NewLateBinding.LateCall(this.objXL, null, "quit", new object[0], null, null, null, true);
				this.objXL = null;
			}
			catch (Exception ex)
			{
				// SetProjectError and ClearProjectError keep the Visual Basic Err object in step
				// with the handled exception, while the exception itself goes into ErrException
				// and ErrMessage.
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
				return result;
			}
			return result;
		}

		/// <summary>
		/// Exports each table of a DataSet into the sheet at the same position: table 0 goes to
		/// worksheet 1, table 1 to worksheet 2 and so on. Each table is written from row RowFrom +
		/// 1, then the workbook is saved and Excel quits.
		/// </summary>
		public bool FillDsInExcel(string sFileName, DataSet Ds, short RowFrom)
		{
			bool result = false;
			try
			{
				this.objXL = RuntimeHelpers.GetObjectValue(Interaction.CreateObject("Excel.Application", ""));
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "Workbooks", new object[0], null, null, null), null, "Open", new object[]
				{
					sFileName
				}, null, null, null, true);
				// For an empty DataSet lastTable is -1, so the loop body never runs and the
				// workbook is still saved and closed unchanged.
				short lastTable = (short)(Ds.Tables.Count - 1);
				short tableIndex = 0;
				while (tableIndex <= lastTable)
				{
					// tableIndex + 1 turns the zero-based table index into Excel's one-based sheet
					// index; with three tables, sheets 1, 2 and 3 are filled.
					this.SetTableInExcel(Ds.Tables[(int)tableIndex].Select(), RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(this.objXL, null, "worksheets", new object[]
					{
						(int)(tableIndex + 1)
					}, null, null, null)), RowFrom);
					tableIndex += 1;
				}
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "ActiveWorkbook", new object[0], null, null, null), null, "CLOSE", new object[]
				{
					true
				}, null, null, null, true);
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "Workbooks", new object[0], null, null, null), null, "Close", new object[0], null, null, null, true);
				NewLateBinding.LateCall(this.objXL, null, "quit", new object[0], null, null, null, true);
				this.objXL = null;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
				return result;
			}
			return result;
		}

		/// <summary>
		/// Writes rows into a late-bound worksheet: value c of row i goes to cell (RowFrom + 1 + i,
		/// c + 1). With RowFrom 3 and two rows of four values, cells A4 to D5 are filled. objXL
		/// must be the Excel instance owning WkSheet, because the sheet is selected through objXL
		/// by name. Any failure is recorded and gives false, and cells written before it stay
		/// written.
		/// </summary>
		private bool SetTableInExcel(DataRow[] DataRow, object WkSheet, short RowFrom)
		{
			bool result;
			try
			{
				DataTable dataTable = new DataTable();
				dataTable.TableName = Conversions.ToString(NewLateBinding.LateGet(WkSheet, null, "Name", new object[0], null, null, null));
				// The sheet is looked up by its trimmed name in the application's Sheets
				// collection and selected there.
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "sheets", new object[]
				{
					Conversions.ToString(NewLateBinding.LateGet(WkSheet, null, "Name", new object[0], null, null, null)).Trim()
				}, null, null, null), null, "select", new object[0], null, null, null, true);
				Conversions.ToShort(NewLateBinding.LateGet(NewLateBinding.LateGet(this.objXL, null, "ActiveCell", new object[0], null, null, null), null, "column", new object[0], null, null, null));
				// The increment makes the first data row land just below RowFrom, so passing the
				// row of a header line leaves that header intact.
				RowFrom = (short)((int)RowFrom + 1);
				int lastRow = DataRow.Length - 1;
				for (int i = 0; i <= lastRow; i = checked(i + 1))
				{
					// The cell count comes from each row's ItemArray, so every row writes one cell
					// per table column.
					short columnCount = (short)DataRow[i].ItemArray.Length;
					short column = 1;
					while ((int)column <= (int)columnCount)
					{
						// In a late-bound property set the last argument is the value and the
						// arguments before it index the property, so this assigns the value to
						// Cells(row, column).
						NewLateBinding.LateSet(WkSheet, null, "Cells", new object[]
						{
							checked((int)(RowFrom + (short)i)),
							(int)column,
							RuntimeHelpers.GetObjectValue(DataRow[i][(int)(checked(column - 1))])
						}, null, null);
						column += 1;
					}
				}
				result = true;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Starts Excel and opens sFileName, then returns the application object for AddInExcelFile
		/// and CloseExcelFile; the same object also stays in objXL. It returns null and records the
		/// error when Excel cannot be started or the file cannot be opened.
		/// </summary>
		public object OpenExcelFile(string sFileName)
		{
			object result;
			try
			{
				this.objXL = RuntimeHelpers.GetObjectValue(Interaction.CreateObject("Excel.Application", ""));
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "Workbooks", new object[0], null, null, null), null, "Open", new object[]
				{
					sFileName
				}, null, null, null, true);
				result = this.objXL;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Writes DTbl into worksheet WorkSheetNo of an application object obtained from
		/// OpenExcelFile, leaving the workbook open for CloseExcelFile. The result reflects only
		/// exceptions thrown directly here: a failure inside SetTableInExcel is caught there and
		/// shows only in ErrMessage and ErrException.
		/// </summary>
		public bool AddInExcelFile(ref object Objxxl, DataTable DTbl, short WorkSheetNo, short RowFrom)
		{
			bool result;
			try
			{
				// The caller's object has to be stored in objXL, because SetTableInExcel selects
				// the target sheet through objXL.
				this.objXL = RuntimeHelpers.GetObjectValue(Objxxl);
				// Only for the first sheet, columns 1, 9 and 10 get the number format "@", Excel's
				// Text format, before writing. Strings written into those columns are therefore
				// stored as text rather than turned into numbers.
				if ((int)WorkSheetNo == 1)
				{
					object worksheet = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(this.objXL, null, "worksheets", new object[]
					{
						WorkSheetNo
					}, null, null, null));
					NewLateBinding.LateSetComplex(NewLateBinding.LateGet(worksheet, null, "Columns", new object[]
					{
						1
					}, null, null, null), null, "NumberFormat", new object[]
					{
						"@"
					}, null, null, false, true);
					NewLateBinding.LateSetComplex(NewLateBinding.LateGet(worksheet, null, "Columns", new object[]
					{
						9
					}, null, null, null), null, "NumberFormat", new object[]
					{
						"@"
					}, null, null, false, true);
					NewLateBinding.LateSetComplex(NewLateBinding.LateGet(worksheet, null, "Columns", new object[]
					{
						10
					}, null, null, null), null, "NumberFormat", new object[]
					{
						"@"
					}, null, null, false, true);
					worksheet = null;
				}
				// All rows are written from row RowFrom + 1, the same layout as the single-call
				// exporter.
				DataRow[] rows = DTbl.Select();
				this.SetTableInExcel(rows, RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(this.objXL, null, "worksheets", new object[]
				{
					WorkSheetNo
				}, null, null, null)), RowFrom);
				result = true;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Ends a session begun by OpenExcelFile. It closes the active workbook, then any other
		/// open workbooks, and quits the application; objxxl must be the object that OpenExcelFile
		/// returned.
		/// </summary>
		public bool CloseExcelFile(string flName, ref object objxxl)
		{
			bool result;
			try
			{
				this.objXL = RuntimeHelpers.GetObjectValue(objxxl);
				// Close is called here without a SaveChanges argument, unlike the single-call
				// exporters, which pass true.
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "ActiveWorkbook", new object[0], null, null, null), null, "CLOSE", new object[0], null, null, null, true);
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "Workbooks", new object[0], null, null, null), null, "Close", new object[0], null, null, null, true);
				NewLateBinding.LateCall(this.objXL, null, "quit", new object[0], null, null, null, true);
				this.objXL = null;
				result = true;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Reads a sheet through COM into a DataTable of string columns. Row RowFrom supplies the
		/// column names, and the rows below it become data, bounded by the cell that
		/// SpecialCells(11) makes active. RepetColumn is a comma-separated list of column numbers
		/// whose blank cells copy the value of the previous kept row. Any failure gives null and
		/// records the error; for example, two header cells with the same text make Columns.Add
		/// throw.
		/// </summary>
		private DataTable GetTableFromExcel(object WkSheet, long RowFrom, string RepetColumn = "")
		{
			DataTable result;
			try
			{
				DataRow dataRow = null;
				string[] repeatColumns;
				// With an empty RepetColumn the list holds a single null entry, which converts to
				// 0 and never matches, because columns are numbered from 1.
				if (Operators.CompareString(RepetColumn.Trim(), "", false) != 0)
				{
					repeatColumns = RepetColumn.Split(new char[]
					{
						','
					});
				}
				else
				{
					repeatColumns = new string[1];
				}
				DataTable dataTable = new DataTable();
				dataTable.TableName = Conversions.ToString(NewLateBinding.LateGet(WkSheet, null, "name", new object[0], null, null, null));
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "sheets", new object[]
				{
					Conversions.ToString(NewLateBinding.LateGet(WkSheet, null, "name", new object[0], null, null, null)).Trim()
				}, null, null, null), null, "select", new object[0], null, null, null, true);
				// For RowFrom 5 the address is A5:A5; selecting it makes that cell the ActiveCell
				// used by the next call.
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "Range", new object[]
				{
					"A" + Conversions.ToString(RowFrom) + ":A" + Conversions.ToString(RowFrom)
				}, null, null, null), null, "Select", new object[0], null, null, null, true);
				// The cell found by SpecialCells(11) is selected, so the next two reads of
				// ActiveCell give the last row and last column that the loops below visit.
				NewLateBinding.LateCall(NewLateBinding.LateGet(NewLateBinding.LateGet(this.objXL, null, "ActiveCell", new object[0], null, null, null), null, "SpecialCells", new object[]
				{
					11
				}, null, null, null), null, "SELECT", new object[0], null, null, null, true);
				long lastRow = Conversions.ToLong(NewLateBinding.LateGet(NewLateBinding.LateGet(this.objXL, null, "ActiveCell", new object[0], null, null, null), null, "ROW", new object[0], null, null, null));
				long lastColumn = Conversions.ToLong(NewLateBinding.LateGet(NewLateBinding.LateGet(this.objXL, null, "ActiveCell", new object[0], null, null, null), null, "column", new object[0], null, null, null));
				checked
				{
					// This loop runs once, for row RowFrom alone, and adds one string column per
					// cell, named after the cell's displayed text.
					long row = RowFrom;
					while (row <= RowFrom)
					{
						long column = 1L;
						while (column <= lastColumn)
						{
							dataTable.Columns.Add(Conversions.ToString(NewLateBinding.LateGet(NewLateBinding.LateGet(WkSheet, null, "cells", new object[]
							{
								row,
								column
							}, null, null, null), null, "text", new object[0], null, null, null)), typeof(string));
							column += 1L;
						}
						row += 1L;
					}
					// RowFrom now points at the first data row, and the repeat rule below uses it
					// to skip copying on that first row.
					RowFrom += 1L;
					long blankRowCount = 0L;
					row = RowFrom;
					while (row <= lastRow)
					{
						dataRow = dataTable.NewRow();
						bool isEmpty = true;
						long column = 1L;
						while (column <= lastColumn)
						{
							// The text property returns the cell's displayed text, so numbers
							// arrive as they are formatted on the sheet and every value is stored
							// as a string.
							if (Operators.CompareString(NewLateBinding.LateGet(NewLateBinding.LateGet(WkSheet, null, "cells", new object[]
							{
								row,
								column
							}, null, null, null), null, "text", new object[0], null, null, null).ToString().Trim(), "", false) != 0)
							{
								// Only text in column 1, 2 or 9 marks the row as kept; a row with
								// text in other columns only is dropped.
								if (column == 0L || column == 1L || column == 2L || column == 9L)
								{
									isEmpty = false;
								}
								dataRow[dataTable.Columns[(int)(column - 1L)].ColumnName] = Operators.AddObject(NewLateBinding.LateGet(NewLateBinding.LateGet(WkSheet, null, "cells", new object[]
								{
									row,
									column
								}, null, null, null), null, "text", new object[0], null, null, null), "");
							}
							else
							{
								// A blank cell whose column is in the repeat list takes its value
								// from the last row already added, except on the first data row
								// and before any row has been kept. With RepetColumn "1", a blank
								// A7 takes A6's value when row 6 was kept.
								long lastRepeat = (long)(repeatColumns.Length - 1);
								long repeatIndex = 0L;
								while (repeatIndex <= lastRepeat)
								{
									// Conversions.ToInteger parses each list entry, so a
									// non-numeric entry throws and the whole read returns null.
									if (Conversions.ToInteger(repeatColumns[(int)repeatIndex]) == column && row > RowFrom && dataTable.Rows.Count > 0)
									{
										dataRow[dataTable.Columns[(int)column - 1].ColumnName] = Operators.AddObject(dataTable.Rows[dataTable.Rows.Count - 1][(int)column - 1], "");
									}
									repeatIndex += 1L;
								}
							}
							column += 1L;
						}
						// A kept row resets the counter of consecutive dropped rows, and a dropped
						// row increases it.
						if (!isEmpty)
						{
							blankRowCount = 0L;
							dataTable.Rows.Add(dataRow);
						}
						else
						{
							blankRowCount += 1L;
						}
						// More than ten dropped rows in a row stop the read early. If rows 20 to
						// 30 are all empty in columns 1, 2 and 9, reading ends after row 30 even
						// when lastRow is larger.
						if (blankRowCount > 10L)
						{
							break;
						}
						row += 1L;
					}
					result = dataTable;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Reads worksheet WorkSheetNo into a DataTable through NativeExcel and deletes its first
		/// RowFrom - 1 rows. It then deletes every row that has no text in its first 30 columns.
		/// The result is null when the workbook cannot be opened or any step throws.
		/// </summary>
		public DataTable FillExcelInTable(string sFileName, short WorkSheetNo, short RowFrom, string RepetColumn = "")
		{
			DataTable result;
			try
			{
				DataTable dataTable = null;
				this.book = Factory.OpenWorkbook(sFileName);
				if (this.book != null)
				{
					// The whole used range becomes the table, and the table takes the sheet's own
					// name.
					dataTable = this.book.Worksheets[(int)WorkSheetNo].UsedRange.GetDataTable(true, true);
					dataTable.TableName = this.book.Worksheets[(int)WorkSheetNo].Name;
					checked
					{
						// The loop marks the first RowFrom - 1 rows for deletion: RowFrom 3
						// removes rows 0 and 1, and RowFrom 1 or less removes none.
						short rowsToSkip = (short)(RowFrom - 1);
						short skipped = 1;
						while (skipped <= rowsToSkip)
						{
							dataTable.Rows[skipped - 1].Delete();
							skipped += 1;
						}
						// AcceptChanges removes the rows marked deleted, so the blank-row scan
						// below sees only the remaining rows.
						dataTable.AcceptChanges();
						int lastRow = dataTable.Rows.Count - 1;
						for (int i = 0; i <= lastRow; i++)
						{
							bool isBlank = true;
							int lastColumn = dataTable.Columns.Count - 1;
							for (int j = 0; j <= lastColumn; j++)
							{
								// Only columns with an index below 30 count, so a row whose only
								// text sits at column index 30 or later is still treated as blank
								// and deleted. DBNull converts to an empty string, so missing
								// values count as blank.
								if (Operators.CompareString(dataTable.Rows[i][j].ToString(), "", false) != 0 && j < 30)
								{
									isBlank = false;
									break;
								}
							}
							if (isBlank)
							{
								dataTable.Rows[i].Delete();
							}
						}
						dataTable.AcceptChanges();
					}
				}
				result = dataTable;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Reads worksheets WorkSheetFrom to WorkSheetTo into one DataTable named after the first
		/// of them, merging each later sheet in. It then deletes the first two rows and every row
		/// whose cells are all empty text. If WorkSheetTo is less than WorkSheetFrom, no table is
		/// created, the deletion throws and the method returns null.
		/// </summary>
		public DataTable FillMutipleSheetInTable(string sFileName, short WorkSheetFrom, short WorkSheetTo, short RowFrom, string RepetColumn = "")
		{
			DataTable result;
			try
			{
				DataTable dataTable = null;
				this.book = Factory.OpenWorkbook(sFileName);
				checked
				{
					short sheetIndex = WorkSheetFrom;
					while ((int)sheetIndex <= (int)WorkSheetTo)
					{
						if ((int)sheetIndex == (int)WorkSheetFrom)
						{
							dataTable = this.book.Worksheets[(int)sheetIndex].UsedRange.GetDataTable(true, true);
							dataTable.TableName = this.book.Worksheets[(int)sheetIndex].Name;
						}
						else
						{
							// Merge brings in the other sheet's rows and adds any columns this
							// table lacks.
							dataTable.Merge(this.book.Worksheets[(int)sheetIndex].UsedRange.GetDataTable(true, true));
						}
						sheetIndex += 1;
					}
					// Rows 0 and 1 of the combined table come from the first sheet read; a
					// combined table with fewer than two rows makes this throw.
					dataTable.Rows[0].Delete();
					dataTable.Rows[1].Delete();
					dataTable.AcceptChanges();
					int lastRow = dataTable.Rows.Count - 1;
					for (int i = 0; i <= lastRow; i++)
					{
						bool isBlank = true;
						int lastColumn = dataTable.Columns.Count - 1;
						for (int j = 0; j <= lastColumn; j++)
						{
							// Here every column counts, unlike the 30-column limit of the
							// single-sheet read.
							if (Operators.CompareString(dataTable.Rows[i][j].ToString(), "", false) != 0)
							{
								isBlank = false;
								break;
							}
						}
						if (isBlank)
						{
							dataTable.Rows[i].Delete();
						}
					}
					dataTable.AcceptChanges();
					result = dataTable;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Reads every worksheet of a workbook stream into its own table, named after the sheet,
		/// then deletes rows whose cells are all empty text. Errors during loading or trimming are
		/// swallowed without touching ErrMessage, so a partly read DataSet can be returned. Only a
		/// failure to open the stream gives null and records the error.
		/// </summary>
		public DataSet FillExcelInDs(Stream fStream)
		{
			DataSet result;
			try
			{
				this.book = Factory.OpenWorkbook(fStream);
				DataSet dataSet = new DataSet();
				try
				{
					checked
					{
						// Table k holds sheet k + 1, because sheet indexes here start at 1 while
						// table indexes start at 0.
						short lastSheet = (short)(this.book.Worksheets.Count - 1);
						short sheetIndex = 0;
						while (sheetIndex <= lastSheet)
						{
							dataSet.Tables.Add(this.book.Worksheets[(int)(sheetIndex + 1)].UsedRange.GetDataTable(true, true));
							dataSet.Tables[(int)sheetIndex].TableName = this.book.Worksheets[(int)(sheetIndex + 1)].Name;
							sheetIndex += 1;
						}
					}
				}
				catch (Exception ex)
				{
					// An exception ends loading silently, and the tables added before it stay in
					// the DataSet.
					ProjectData.SetProjectError(ex);
					ProjectData.ClearProjectError();
				}
				try
				{
					checked
					{
						// Tables are trimmed one after another; an exception stops the trimming
						// and leaves later tables untrimmed.
						short lastTable = (short)(dataSet.Tables.Count - 1);
						short tableIndex = 0;
						while (tableIndex <= lastTable)
						{
							int lastRow = dataSet.Tables[(int)tableIndex].Rows.Count - 1;
							for (int i = 0; i <= lastRow; i++)
							{
								bool isBlank = true;
								int lastColumn = dataSet.Tables[(int)tableIndex].Columns.Count - 1;
								for (int j = 0; j <= lastColumn; j++)
								{
									if (Operators.CompareString(dataSet.Tables[(int)tableIndex].Rows[i][j].ToString(), "", false) != 0)
									{
										isBlank = false;
										break;
									}
								}
								if (isBlank)
								{
									dataSet.Tables[(int)tableIndex].Rows[i].Delete();
								}
							}
							dataSet.Tables[(int)tableIndex].AcceptChanges();
							tableIndex += 1;
						}
					}
				}
				catch (Exception ex2)
				{
					ProjectData.SetProjectError(ex2);
					ProjectData.ClearProjectError();
				}
				result = dataSet;
			}
			catch (Exception ex3)
			{
				ProjectData.SetProjectError(ex3);
				Exception ex4 = ex3;
				this.ErrException = ex4;
				this.ErrMessage = ex4.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Reads exactly the first two worksheets into tables 0 and 1, deletes the first two rows
		/// of each, then deletes every row whose cells are all empty text. A workbook without a
		/// second sheet, or a sheet with fewer than two rows, ends in the catch block and yields
		/// null.
		/// </summary>
		public DataSet FillExcelInDs(string sFileName)
		{
			DataSet result;
			try
			{
				this.book = Factory.OpenWorkbook(sFileName);
				DataSet dataSet = new DataSet();
				dataSet.Tables.Add(this.book.Worksheets[1].UsedRange.GetDataTable(true, true));
				dataSet.Tables[0].TableName = this.book.Worksheets[1].Name;
				// These two deletions drop the top two rows of the sheet's data before the
				// blank-row scan runs.
				dataSet.Tables[0].Rows[0].Delete();
				dataSet.Tables[0].Rows[1].Delete();
				dataSet.Tables[0].AcceptChanges();
				checked
				{
					int lastRow = dataSet.Tables[0].Rows.Count - 1;
					int i = 0;bool isBlank;int j;
					while (i <= lastRow)
					{
						isBlank = true;
						int lastColumn = dataSet.Tables[0].Columns.Count - 1;
						j = 0;
						while (j <= lastColumn)
						{
							if (Operators.CompareString(dataSet.Tables[0].Rows[i][j].ToString(), "", false) != 0)
							{
								isBlank = false;
								break;
							}
							j++;
						}
						if (isBlank)
						{
							dataSet.Tables[0].Rows[i].Delete();
						}
						i++;
					}
					dataSet.Tables[0].AcceptChanges();
					// The second sheet goes through the same steps as the first.
					dataSet.Tables.Add(this.book.Worksheets[2].UsedRange.GetDataTable(true, true));
					dataSet.Tables[1].TableName = this.book.Worksheets[2].Name;
					dataSet.Tables[1].Rows[0].Delete();
					dataSet.Tables[1].Rows[1].Delete();
					dataSet.Tables[1].AcceptChanges();
					int lastSecondRow = dataSet.Tables[1].Rows.Count - 1;
					i = 0;
					while (i <= lastSecondRow)
					{
						isBlank = true;
						int lastSecondColumn = dataSet.Tables[1].Columns.Count - 1;
						j = 0;
						while (j <= lastSecondColumn)
						{
							if (Operators.CompareString(dataSet.Tables[1].Rows[i][j].ToString(), "", false) != 0)
							{
								isBlank = false;
								break;
							}
							j++;
						}
						if (isBlank)
						{
							dataSet.Tables[1].Rows[i].Delete();
						}
						i++;
					}
					dataSet.Tables[1].AcceptChanges();
					result = dataSet;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Reads from worksheet WorkSheetNo the block that starts at row RowFrom and column ColFrom
		/// and extends to column ColTo and to the used range's row count. With BlankRowTrim it then
		/// deletes rows whose cells are all empty text.
		/// </summary>
		public DataTable FillExcelInTable(string sFileName, short WorkSheetNo, short RowFrom, short ColFrom, short ColTo, bool BlankRowTrim)
		{
			DataTable result;
			try
			{
				DataTable dataTable = null;
				this.book = Factory.OpenWorkbook(sFileName);
				if (this.book != null)
				{
					// The indexer receives RowFrom, ColFrom, the used range's row count and ColTo;
					// with RowFrom 4, ColFrom 2, ColTo 5 and 40 used rows it gets 4, 2, 40 and 5.
					dataTable = this.book.Worksheets[(int)WorkSheetNo].UsedRange[(int)RowFrom, (int)ColFrom, this.book.Worksheets[(int)WorkSheetNo].UsedRange.Rows.Count, (int)ColTo].GetDataTable(false, true);
					dataTable.TableName = this.book.Worksheets[(int)WorkSheetNo].Name;
					// Without BlankRowTrim every row of the block is kept, blank ones included.
					if (BlankRowTrim)
					{
						checked
						{
							int lastRow = dataTable.Rows.Count - 1;
							for (int i = 0; i <= lastRow; i++)
							{
								bool isBlank = true;
								int lastColumn = dataTable.Columns.Count - 1;
								for (int j = 0; j <= lastColumn; j++)
								{
									if (Operators.CompareString(dataTable.Rows[i][j].ToString(), "", false) != 0)
									{
										isBlank = false;
										break;
									}
								}
								if (isBlank)
								{
									dataTable.Rows[i].Delete();
								}
							}
							dataTable.AcceptChanges();
						}
					}
				}
				result = dataTable;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Reads the whole used range of worksheet WorkSheetNo into a table named after the sheet;
		/// with BlankRowTrim it deletes rows whose cells are all empty text. The result is null if
		/// the workbook is missing or any step throws.
		/// </summary>
		public DataTable FillExcelInTable(string sFileName, short WorkSheetNo, bool BlankRowTrim)
		{
			DataTable result;
			try
			{
				DataTable dataTable = null;
				this.book = Factory.OpenWorkbook(sFileName);
				if (this.book != null)
				{
					dataTable = this.book.Worksheets[(int)WorkSheetNo].UsedRange.GetDataTable(false, true);
					dataTable.TableName = this.book.Worksheets[(int)WorkSheetNo].Name;
					if (BlankRowTrim)
					{
						checked
						{
							int lastRow = dataTable.Rows.Count - 1;
							for (int i = 0; i <= lastRow; i++)
							{
								bool isBlank = true;
								int lastColumn = dataTable.Columns.Count - 1;
								for (int j = 0; j <= lastColumn; j++)
								{
									if (Operators.CompareString(dataTable.Rows[i][j].ToString(), "", false) != 0)
									{
										isBlank = false;
										break;
									}
								}
								if (isBlank)
								{
									dataTable.Rows[i].Delete();
								}
							}
							dataTable.AcceptChanges();
						}
					}
				}
				result = dataTable;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Loads sheets 1..WorkSheets. Blank rows are trimmed from the table of sheet WorkSheets
		/// only.
		/// </summary>
		public DataSet FillExcelInDs(string sFileName, int WorkSheets, bool BlankRowTrim)
		{
			DataSet result;
			try
			{
				checked
				{
					this.book = Factory.OpenWorkbook(sFileName);
					DataSet dataSet = new DataSet();
					int i;
					// Sheet i fills table i - 1, so WorkSheets 3 loads sheets 1 to 3 as tables 0
					// to 2.
					for (i = 1; i <= WorkSheets; i++)
					{
						dataSet.Tables.Add(this.book.Worksheets[i].UsedRange.GetDataTable(false, true));
						dataSet.Tables[i - 1].TableName = this.book.Worksheets[i].Name;
					}
					if (BlankRowTrim)
					{
						// With WorkSheets 0 no table is added, so Tables[-1] throws here when
						// BlankRowTrim is set and the method returns null; without trimming it
						// returns an empty DataSet.
						int lastRow = dataSet.Tables[WorkSheets - 1].Rows.Count - 1;
						for (int j = 0; j <= lastRow; j++)
						{
							bool isBlank = true;
							int lastColumn = dataSet.Tables[WorkSheets - 1].Columns.Count - 1;
							for (int k = 0; k <= lastColumn; k++)
							{
								if (Operators.CompareString(dataSet.Tables[WorkSheets - 1].Rows[j][k].ToString(), "", false) != 0)
								{
									isBlank = false;
									break;
								}
							}
							if (isBlank)
							{
								dataSet.Tables[WorkSheets - 1].Rows[j].Delete();
							}
						}
						dataSet.Tables[WorkSheets - 1].AcceptChanges();
					}
					result = dataSet;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		public int FillData()
		{
			return 0;
		}

		/// <summary>
		/// Writes data in a fixed layout with no exception handling, so any failure reaches the
		/// caller. With skip 0 the first row's values go down column B; otherwise each row goes
		/// across its own sheet row. The workbook is then saved over sFileName and true is
		/// returned.
		/// </summary>
		public bool FillTableInExcel(string sFileName, int WkSheetNo, DataRow[] DataRow, int RowFrom, int[] Col, int Cols, int skip, bool IsNew)
		{
			checked
			{
				int column = 0;
				this.book = Factory.OpenWorkbook(sFileName);
				this.book.Open(sFileName);
				if (skip == 0)
				{
					IWorksheet worksheet = this.book.Worksheets[WkSheetNo];
					for (int i = 0; i <= Cols; i++)
					{
						// Offsets 7, 12, 14 and 24 get an empty cell and consume no value. With
						// RowFrom 5 and Cols 8, rows 5 to 11 take values 0 to 6, row 12 is emptied
						// and row 13 takes value 7.
						if (i == 7 || i == 12 || i == 14 || i == 24)
						{
							worksheet.Cells[RowFrom + i, 2].Value = "";
						}
						else
						{
							worksheet.Cells[RowFrom + i, 2].Value = RuntimeHelpers.GetObjectValue(DataRow[0][column]);
							column++;
						}
					}
				}
				else
				{
					// Row j goes to sheet row RowFrom + j, with value c in column c + 1.
					IWorksheet sheet = this.book.Worksheets[WkSheetNo];
					int lastRow = DataRow.Length - 1;
					for (int j = 0; j <= lastRow; j++)
					{
						// Only Col's length is read. c runs from 0 to Col.Length inclusive, so
						// each row needs Col.Length + 1 values.
						int lastColumn = Col.Length;
						column = 0;
						while (column <= lastColumn)
						{
							// Values 5 to 8 are not written, so sheet columns 6 to 9 keep their
							// contents.
							if (column != 5 && column != 6 && column != 7 && column != 8)
							{
								sheet.Cells[RowFrom + j, column + 1].Value = RuntimeHelpers.GetObjectValue(DataRow[j][column]);
							}
							column++;
						}
					}
				}
				// SaveAs writes back to the same path, replacing the workbook that was read.
				this.book.SaveAs(sFileName);
				return true;
			}
		}

		/// <summary>
		/// Writes rows into a NativeExcel sheet shifted right by ColFrom columns: value c of row i
		/// goes to cell (RowFrom + 1 + i, ColFrom + 1 + c). With RowFrom 4 and ColFrom 2 the first
		/// value lands in C5. Any failure is recorded and gives false, and cells written before it
		/// stay written.
		/// </summary>
		private bool SetTableInExcel(DataRow[] DataRow, IWorksheet WkSheet, short RowFrom, short ColFrom)
		{
			bool result;
			try
			{
				new DataTable
				{
					TableName = WkSheet.Name
				};
				// The sheet is activated and selected through book by its name, so WkSheet must
				// belong to the workbook held in book.
				this.book.Worksheets[WkSheet.Name.ToString()].Activate();
				this.book.Worksheets[WkSheet.Name.ToString()].Select();
				RowFrom = (short)((int)RowFrom + 1);
				int lastRow = DataRow.Length - 1;
				for (int i = 0; i <= lastRow; i = checked(i + 1))
				{
					short columnCount = checked((short)DataRow[i].ItemArray.Length);
					short column = 1;
					while ((int)column <= (int)columnCount)
					{
						checked
						{
							WkSheet.Cells[(int)(RowFrom + (short)i), (int)((short)(ColFrom + column))].Value = RuntimeHelpers.GetObjectValue(DataRow[i][(int)(column - 1)]);
						}
						column += 1;
					}
				}
				result = true;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Writes one DataRow down a single sheet column, with no extra row offset: items tColNo to
		/// tColNo + (RowTo - RowFrom) go to column wColNo, rows RowFrom to RowTo. With RowFrom 10,
		/// RowTo 12, tColNo 3 and wColNo 2, items 3, 4 and 5 fill B10, B11 and B12. When RowTo is
		/// below RowFrom nothing is written.
		/// </summary>
		private bool SetTableInExcelByCol(DataRow DataRow, IWorksheet WkSheet, short RowFrom, short RowTo, short wColNo, short tColNo)
		{
			bool result;
			try
			{
				new DataTable
				{
					TableName = WkSheet.Name
				};
				this.book.Worksheets[WkSheet.Name.ToString()].Select();
				checked
				{
					short lastColumn = (short)((int)((short)((int)RowTo - (int)RowFrom)) + (int)tColNo);
					short i = tColNo;
					while ((int)i <= (int)lastColumn)
					{
						// RowFrom moves down one row after each cell and serves as the write
						// position, while i selects the item.
						WkSheet.Cells[(int)RowFrom, (int)wColNo].Value = RuntimeHelpers.GetObjectValue(DataRow[(int)i]);
						RowFrom = (short)((int)RowFrom + 1);
						i += 1;
					}
					result = true;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Places DTbl on sheet WkSheet at the address given by range, using the library's
		/// SetDataTable, then saves over sFileName.
		/// </summary>
		public bool SetTableInExcel(string sFileName, DataTable DTbl, int WkSheet, string range)
		{
			bool result = false;
			try
			{
				this.book = Factory.OpenWorkbook(sFileName);
				this.book.Open(sFileName);
				this.book.Worksheets[WkSheet].Range[range, null].SetDataTable(DTbl, false);
				this.book.SaveAs(sFileName);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
				return result;
			}
			return result;
		}

		/// <summary>
		/// Same as the ColFrom overload, but each row starts in column A: value c of row i goes to
		/// cell (RowFrom + 1 + i, c + 1). The sheet is selected through book by name but not
		/// activated.
		/// </summary>
		private bool SetTableInExcel(DataRow[] DataRow, IWorksheet WkSheet, short RowFrom)
		{
			bool result;
			try
			{
				new DataTable
				{
					TableName = WkSheet.Name
				};
				this.book.Worksheets[WkSheet.Name.ToString()].Select();
				RowFrom = (short)((int)RowFrom + 1);
				int lastRow = DataRow.Length - 1;
				for (int i = 0; i <= lastRow; i = checked(i + 1))
				{
					short columnCount = checked((short)DataRow[i].ItemArray.Length);
					short column = 1;
					while ((int)column <= (int)columnCount)
					{
						checked
						{
							WkSheet.Cells[(int)(RowFrom + (short)i), (int)column].Value = RuntimeHelpers.GetObjectValue(DataRow[i][(int)(column - 1)]);
						}
						column += 1;
					}
				}
				result = true;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Writes rows like the ColFrom overload but converts text to numbers first. Empty values
		/// give an empty cell, text that parses as an int is stored as an int, text that parses as
		/// a double is stored as a double, and anything else keeps its original value. Any failure
		/// is recorded and gives false.
		/// </summary>
		private bool SetTableInExcel_RVAT11(DataRow[] DataRow, IWorksheet WkSheet, short RowFrom, short ColFrom)
		{
			bool result;
			try
			{
				new DataTable
				{
					TableName = WkSheet.Name
				};
				this.book.Worksheets[WkSheet.Name.ToString()].Activate();
				this.book.Worksheets[WkSheet.Name.ToString()].Select();
				RowFrom = (short)((int)RowFrom + 1);
				int lastRow = DataRow.Length - 1;
				for (int i = 0; i <= lastRow; i = checked(i + 1))
				{
					short columnCount = checked((short)DataRow[i].ItemArray.Length);
					short column = 1;
					while ((int)column <= (int)columnCount)
					{
						// Convert.ToString turns DBNull into an empty string, so missing values
						// also produce an empty cell.
						if (Operators.CompareString(Convert.ToString(RuntimeHelpers.GetObjectValue(DataRow[i][checked(column - 1)])), "", false) == 0)
						{
							checked
							{
								WkSheet.Cells[(int)(RowFrom + (short)i), (int)((short)(ColFrom + column))].Value = "";
							}
						}
						else
						{
							int intValue;
							// The int parse is tried first, so "007" is stored as the integer 7;
							// parsing uses the current culture.
							if (int.TryParse(Conversions.ToString(DataRow[i][checked(column - 1)]), out intValue))
							{
								checked
								{
									WkSheet.Cells[(int)(RowFrom + (short)i), (int)((short)(ColFrom + column))].Value = intValue;
								}
							}
							else
							{
								double doubleValue;
								// double.TryParse accepts decimals and, in the current culture,
								// group separators, so "1,234.5" becomes 1234.5 under an English
								// culture.
								if (double.TryParse(Conversions.ToString(DataRow[i][checked(column - 1)]), out doubleValue))
								{
									checked
									{
										WkSheet.Cells[(int)(RowFrom + (short)i), (int)((short)(ColFrom + column))].Value = doubleValue;
									}
								}
								else
								{
									// The date format goes on column 1 only for a sheet named
									// "Deposit Details" whose first row has 11 values, and only
									// when the incremented RowFrom exceeds 8; a caller passing 8
									// qualifies, since RowFrom is 9 here. The format is set before
									// the value is written.
									if (WkSheet.Name.Equals("Deposit Details") && DataRow[0].ItemArray.Length == 11 && (int)RowFrom > 8 && (int)column == 1)
									{
										WkSheet.Cells[(int)(RowFrom + (short)i), (int)((short)(ColFrom + column))].NumberFormat = "DD-MMM-YYYY";
									}
									checked
									{
										WkSheet.Cells[(int)(RowFrom + (short)i), (int)((short)(ColFrom + column))].Value = RuntimeHelpers.GetObjectValue(DataRow[i][(int)(column - 1)]);
									}
								}
							}
						}
						column += 1;
					}
				}
				result = true;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Writes DtRow through COM into the first worksheet from row RowFrom + 1, saves while
		/// closing, and quits Excel.
		/// </summary>
		public bool FillDataRowInExcel(string sFileName, DataRow[] DtRow, short RowFrom)
		{
			bool result = false;
			try
			{
				// worksheetNo stays 0, so the sheet index passed below is always 1.
				short worksheetNo = default(short);
				this.objXL = RuntimeHelpers.GetObjectValue(Interaction.CreateObject("Excel.Application", ""));
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "Workbooks", new object[0], null, null, null), null, "Open", new object[]
				{
					sFileName
				}, null, null, null, true);
				this.SetTableInExcel(DtRow, RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(this.objXL, null, "worksheets", new object[]
				{
					checked((short)(worksheetNo + 1))
				}, null, null, null)), RowFrom);
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "ActiveWorkbook", new object[0], null, null, null), null, "CLOSE", new object[]
				{
					true
				}, null, null, null, true);
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "Workbooks", new object[0], null, null, null), null, "Close", new object[0], null, null, null, true);
				NewLateBinding.LateCall(this.objXL, null, "quit", new object[0], null, null, null, true);
				this.objXL = null;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
				return result;
			}
			return result;
		}

		/// <summary>
		/// Hides column ColNo of worksheet WorkSheetNo through COM, saves while closing and quits
		/// Excel; a true result means no exception occurred.
		/// </summary>
		public bool HideExcelColumn(string FileName, short WorkSheetNo, short ColNo)
		{
			DataSet dataSet = new DataSet();
			bool result;
			try
			{
				this.objXL = RuntimeHelpers.GetObjectValue(Interaction.CreateObject("Excel.Application", ""));
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "Workbooks", new object[0], null, null, null), null, "Open", new object[]
				{
					FileName
				}, null, null, null, true);
				NewLateBinding.LateSetComplex(NewLateBinding.LateGet(NewLateBinding.LateGet(this.objXL, null, "worksheets", new object[]
				{
					WorkSheetNo
				}, null, null, null), null, "columns", new object[]
				{
					ColNo
				}, null, null, null), null, "Hidden", new object[]
				{
					true
				}, null, null, false, true);
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "ActiveWorkbook", new object[0], null, null, null), null, "CLOSE", new object[]
				{
					true
				}, null, null, null, true);
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "Workbooks", new object[0], null, null, null), null, "Close", new object[0], null, null, null, true);
				NewLateBinding.LateCall(this.objXL, null, "quit", new object[0], null, null, null, true);
				this.objXL = null;
				result = true;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Hides every column in the comma-separated list ColNo on one worksheet and writes "Name"
		/// into C3 and "Address" into F3. It then saves while closing and quits Excel. A list entry
		/// that is not a number throws during conversion, and the method returns false.
		/// </summary>
		public bool HideExcelColumn(string FileName, short WorkSheetNo, string ColNo)
		{
			DataSet dataSet = new DataSet();
			bool result;
			try
			{
				// For example, "2,4" hides columns B and D.
				string[] columns = ColNo.Split(new char[]
				{
					','
				});
				this.objXL = RuntimeHelpers.GetObjectValue(Interaction.CreateObject("Excel.Application", ""));
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "Workbooks", new object[0], null, null, null), null, "Open", new object[]
				{
					FileName
				}, null, null, null, true);
				object worksheet = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(this.objXL, null, "worksheets", new object[]
				{
					WorkSheetNo
				}, null, null, null));
				checked
				{
					short lastIndex = (short)(columns.Length - 1);
					short index = 0;
					while ((int)index <= (int)lastIndex)
					{
						NewLateBinding.LateSetComplex(NewLateBinding.LateGet(worksheet, null, "Columns", new object[]
						{
							Conversions.ToInteger(columns[(int)index])
						}, null, null, null), null, "Hidden", new object[]
						{
							true
						}, null, null, false, true);
						index += 1;
					}
				}
				NewLateBinding.LateSet(worksheet, null, "cells", new object[]
				{
					3,
					3,
					"Name"
				}, null, null);
				NewLateBinding.LateSet(worksheet, null, "cells", new object[]
				{
					3,
					6,
					"Address"
				}, null, null);
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "ActiveWorkbook", new object[0], null, null, null), null, "CLOSE", new object[]
				{
					true
				}, null, null, null, true);
				NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "Workbooks", new object[0], null, null, null), null, "Close", new object[0], null, null, null, true);
				NewLateBinding.LateCall(this.objXL, null, "quit", new object[0], null, null, null, true);
				worksheet = null;
				this.objXL = null;
				result = true;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Applies the same column hiding and the two labels to several worksheets: WorkSheetNo
		/// lists sheet numbers separated by '~', and ColNo lists column numbers separated by ','.
		/// With "1~3" and "2,4", two Excel sessions run, each hiding B and D on its sheet.
		/// </summary>
		public bool HideExcelColumn(string FileName, string WorkSheetNo, string ColNo)
		{
			DataSet dataSet = new DataSet();
			bool result;
			try
			{
				string[] sheets = WorkSheetNo.Split(new char[]
				{
					'~'
				});
				string[] columns = ColNo.Split(new char[]
				{
					','
				});
				checked
				{
					short lastSheet = (short)(sheets.Length - 1);
					short sheetIndex = 0;
					while ((int)sheetIndex <= (int)lastSheet)
					{
						// Each pass starts a fresh Excel instance and opens the file again, so
						// every sheet's changes are saved before the next sheet is processed. A
						// failure on a later sheet leaves earlier sheets already changed.
						this.objXL = RuntimeHelpers.GetObjectValue(Interaction.CreateObject("Excel.Application", ""));
						NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "Workbooks", new object[0], null, null, null), null, "Open", new object[]
						{
							FileName
						}, null, null, null, true);
						object worksheet = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(this.objXL, null, "worksheets", new object[]
						{
							Conversions.ToInteger(sheets[(int)sheetIndex])
						}, null, null, null));
						short lastColumn = (short)(columns.Length - 1);
						short columnIndex = 0;
						while ((int)columnIndex <= (int)lastColumn)
						{
							NewLateBinding.LateSetComplex(NewLateBinding.LateGet(worksheet, null, "Columns", new object[]
							{
								Conversions.ToInteger(columns[(int)columnIndex])
							}, null, null, null), null, "Hidden", new object[]
							{
								true
							}, null, null, false, true);
							columnIndex += 1;
						}
						NewLateBinding.LateSet(worksheet, null, "cells", new object[]
						{
							3,
							3,
							"Name"
						}, null, null);
						NewLateBinding.LateSet(worksheet, null, "cells", new object[]
						{
							3,
							6,
							"Address"
						}, null, null);
						NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "ActiveWorkbook", new object[0], null, null, null), null, "CLOSE", new object[]
						{
							true
						}, null, null, null, true);
						NewLateBinding.LateCall(NewLateBinding.LateGet(this.objXL, null, "Workbooks", new object[0], null, null, null), null, "Close", new object[0], null, null, null, true);
						worksheet = null;
						NewLateBinding.LateCall(this.objXL, null, "quit", new object[0], null, null, null, true);
						this.objXL = null;
						sheetIndex += 1;
					}
					result = true;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Unprotects sheet wsheetNo with passWord and inserts rows at the end of its used range
		/// when vrows - usedRows + FRow is positive. It then lets FillformulasInMiddle insert
		/// further rows and protects the sheet again. There is no exception handling, so failures
		/// propagate to the caller.
		/// </summary>
		public void insertRowsForVat10A(IWorkbook xl, string passWord, int vrows, int wsheetNo, int FRow)
		{
			checked
			{
				xl.Worksheets[wsheetNo].Unprotect(passWord);
				xl.Worksheets[wsheetNo].Activate();
				int row = xl.ActiveSheet.UsedRange.Rows.Count;
				// With 20 data rows, 15 used rows and FRow 5, rowsToInsert is 20 - 15 + 5 = 10.
				int rowsToInsert = vrows - row + FRow;
				int findRow = row;
				if (rowsToInsert > 0)
				{
					// The loop runs from 0 to rowsToInsert inclusive, so a count of 10 inserts 11
					// rows, each at the current row, which then moves one row down. A zero or
					// negative count inserts nothing here.
					for (int i = 0; i <= rowsToInsert; i++)
					{
						((IRange)xl.ActiveSheet.Cells[row, 1].EntireRow).Select();
						((IRange)xl.ActiveSheet.Selection.EntireRow).Insert(XlInsertShiftDirection.xlShiftDown);
						row = row + 1;
					}
				}
				// findRow still holds the used row count from before the inserts and is passed on
				// as the reference row.
				this.FillformulasInMiddle(xl, passWord, vrows, wsheetNo, findRow, rowsToInsert);
				xl.Worksheets[wsheetNo].Activate();
				xl.Worksheets[wsheetNo].Protect(passWord);
			}
		}

		/// <summary>
		/// Finds the first row whose column A text equals StrFind, ignoring case and surrounding
		/// spaces. It inserts vrows - row + FRow rows at the row just above the match when that
		/// count is positive, and returns the count or 0. The sheet is unprotected and protected
		/// again with passWord, and exceptions propagate.
		/// </summary>
		public int insertRowsForVat10AInMiddle(IWorkbook xl, string StrFind, string passWord, int vrows, int wsheetNo, int FRow)
		{
			checked
			{
				xl.Worksheets[wsheetNo].Unprotect(passWord);
				xl.Worksheets[wsheetNo].Activate();
				int row = xl.ActiveSheet.UsedRange.Rows.Count;
				int lastRow = row;
				int i;
				// If no cell matches, the loop ends with i one past the used row count, so row
				// becomes the last used row.
				for (i = 1; i <= lastRow; i++)
				{
					if (xl.ActiveSheet.Cells[i, 1].Value != null && Conversions.ToString(xl.ActiveSheet.Cells[i, 1].Value).ToLower().Trim().Equals(StrFind.ToLower().Trim()))
					{
						break;
					}
				}
				row = i - 1;
				// With StrFind in row 12, vrows 10 and FRow 6, row is 11 and rowsToInsert is 10 -
				// 11 + 6 = 5.
				int rowsToInsert = vrows - row + FRow;
				int findRow = row;
				if (rowsToInsert > 0)
				{
					int lastInsert = rowsToInsert - 1;
					// Exactly rowsToInsert rows are inserted here, one fewer than
					// insertRowsForVat10A inserts for the same count.
					for (i = 0; i <= lastInsert; i++)
					{
						((IRange)xl.ActiveSheet.Cells[row, 1].EntireRow).Select();
						((IRange)xl.ActiveSheet.Selection.EntireRow).Insert(XlInsertShiftDirection.xlShiftDown);
						row = row + 1;
					}
				}
				this.FillformulasInMiddle(xl, passWord, vrows, wsheetNo, findRow, rowsToInsert);
				xl.Worksheets[wsheetNo].Activate();
				xl.Worksheets[wsheetNo].Protect(passWord);
				// A non-positive count is reported as 0.
				if (rowsToInsert > 0)
				{
					return rowsToInsert;
				}
				return 0;
			}
		}

		/// <summary>
		/// Like insertRowsForVat10AInMiddle, but it searches column number strRow for StrFind and
		/// adds BlankRow to the count. It returns that count when positive, otherwise 0.
		/// </summary>
		public int insertRowsForVatInMiddle(IWorkbook xl, string StrFind, string passWord, int vrows, int wsheetNo, int FRow, int BlankRow, int strRow)
		{
			checked
			{
				xl.Worksheets[wsheetNo].Unprotect(passWord);
				xl.Worksheets[wsheetNo].Activate();
				int row = xl.ActiveSheet.UsedRange.Rows.Count;
				int lastRow = row;
				int i;
				for (i = 1; i <= lastRow; i++)
				{
					if (xl.ActiveSheet.Cells[i, strRow].Value != null && Conversions.ToString(xl.ActiveSheet.Cells[i, strRow].Value).ToLower().Trim().Equals(StrFind.ToLower().Trim()))
					{
						break;
					}
				}
				row = i - 1;
				// With StrFind in row 10, vrows 12, FRow 2 and BlankRow 1, row is 9 and
				// rowsToInsert is 12 - 9 + 2 + 1 = 6, the value returned.
				int rowsToInsert = vrows - row + FRow + BlankRow;
				int findRow = row;
				if (rowsToInsert > 0)
				{
					row = row - BlankRow - 1;
					int lastInsert = rowsToInsert - 1;
					for (i = 0; i <= lastInsert; i++)
					{
						((IRange)xl.ActiveSheet.Cells[row, 1].EntireRow).Select();
						row = row + 1;
					}
				}
				// FillformulasInMiddle receives findRow and the count computed above and does the
				// row insertion.
				this.FillformulasInMiddle(xl, passWord, vrows, wsheetNo, findRow, rowsToInsert);
				xl.Worksheets[wsheetNo].Activate();
				xl.Worksheets[wsheetNo].Protect(passWord);
				if (rowsToInsert > 0)
				{
					return rowsToInsert;
				}
				return 0;
			}
		}

		/// <summary>
		/// Inserts Inc_Rows rows on sheet wsheetNo, starting at find_row plus the used row counts
		/// of sheets 2 to wsheetNo - 1. It makes the sheet visible and unprotects it for the work,
		/// then protects and hides it. Errors are shown in a message box; they are not rethrown or
		/// stored in ErrMessage.
		/// </summary>
		private void FillformulasInMiddle(IWorkbook xl, string passWord, int vrows, int wsheetNo, int find_row, int Inc_Rows)
		{
			// Clearing the Visual Basic Err object first makes the message box show only an error
			// raised during this call.
			Information.Err().Clear();
			try
			{
				// A missing sheet ends the method with no change.
				if (xl.Worksheets[wsheetNo] == null)
				{
					return;
				}
                xl.Worksheets[wsheetNo].Visible = XlSheetVisibility.xlSheetVisible;
				xl.Worksheets[wsheetNo].Activate();
				xl.ActiveSheet.Unprotect(passWord);
				int row = 0;
				checked
				{
					int lastSheet = wsheetNo - 1;
					int i = 2;
					// Sheet 1 is left out of the sum. With wsheetNo 4, sheets 2 and 3 holding 30
					// and 20 used rows, and find_row 11, the first insert goes at row 61. For
					// wsheetNo 2 or less the start is find_row itself.
					while (i <= lastSheet)
					{
						row += xl.Worksheets[i].UsedRange.Rows.Count;
						i++;
					}
					row += find_row;
					int lastInsert = Inc_Rows - 1;
					// Each pass selects the entire row at start + i and inserts there, shifting
					// that row down; a count of zero or less skips the loop.
					for (i = 0; i <= lastInsert; i++)
					{
						((IRange)xl.ActiveSheet.Cells[row + i, 1].EntireRow).Select();
						xl.ActiveSheet.Selection.Insert(XlInsertShiftDirection.xlShiftDown);
					}
					xl.ActiveSheet.Protect(passWord);
					// The sheet ends hidden even if it was visible on entry, and the calling
					// methods then activate and protect it in that state.
					xl.Worksheets[wsheetNo].Visible = XlSheetVisibility.xlSheetHidden;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				// Err().Description holds the message of the caught exception, which
				// SetProjectError has just loaded.
				Interaction.MsgBox(Information.Err().Description, MsgBoxStyle.OkOnly, null);
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Reads an Open XML workbook with ExcelDataReader into a DataSet with one table per sheet.
		/// The file must exist and is opened read-only. The stream and the reader are both disposed
		/// on exit, and exceptions are not caught here.
		/// </summary>
		public DataSet GetDataFromExcel2007(string filePath)
		{
			DataSet result;
			using (FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read))
			{
				using (IExcelDataReader excelDataReader = ExcelReaderFactory.CreateOpenXmlReader(fileStream))
				{
					result = excelDataReader.AsDataSet();
				}
			}
			return result;
		}

		/// <summary>
		/// Writes all rows of DTbl into the sheet named WorkSheetName, from row RowFrom + 1 and
		/// column A onwards, then saves over sFileName. A write failure is caught inside
		/// SetTableInExcel, so the save still happens.
		/// </summary>
		public bool FillTableInExcel(string sFileName, DataTable DTbl, string WorkSheetName, short RowFrom)
		{
			bool result = false;
			try
			{
				this.book = Factory.OpenWorkbook(sFileName);
				this.book.Open(sFileName);
				this.SetTableInExcel(DTbl.Select(), this.book.Worksheets[WorkSheetName], RowFrom);
				this.book.SaveAs(sFileName);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Same as the sheet-number overload with BlankRowTrim, but the sheet is chosen by name; an
		/// unknown name fails and gives null.
		/// </summary>
		public DataTable FillExcelInTable(string sFileName, string WorkSheetName, bool BlankRowTrim)
		{
			DataTable result;
			try
			{
				DataTable dataTable = null;
				this.book = Factory.OpenWorkbook(sFileName);
				if (this.book != null)
				{
					dataTable = this.book.Worksheets[WorkSheetName].UsedRange.GetDataTable(false, true);
					dataTable.TableName = this.book.Worksheets[WorkSheetName].Name;
					if (BlankRowTrim)
					{
						checked
						{
							int lastRow = dataTable.Rows.Count - 1;
							for (int i = 0; i <= lastRow; i++)
							{
								bool isBlank = true;
								int lastColumn = dataTable.Columns.Count - 1;
								for (int j = 0; j <= lastColumn; j++)
								{
									if (Operators.CompareString(dataTable.Rows[i][j].ToString(), "", false) != 0)
									{
										isBlank = false;
										break;
									}
								}
								if (isBlank)
								{
									dataTable.Rows[i].Delete();
								}
							}
							dataTable.AcceptChanges();
						}
					}
				}
				result = dataTable;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Hides each column listed in arr on worksheet WorkSheetNo of a workbook read from
		/// sStream, and returns the saved workbook as a new stream. Failures are recorded and give
		/// null.
		/// </summary>
		public MemoryStream HideExcelColumn(MemoryStream sStream, int WorkSheetNo, int[] arr)
		{
			MemoryStream result;
			try
			{
				this.book = Factory.OpenWorkbook(sStream);
				checked
				{
					if (this.book != null)
					{
						int lastIndex = arr.Length - 1;
						for (int i = 0; i <= lastIndex; i++)
						{
							// Columns[n] is taken relative to cell (1, 1), so each arr value is a
							// column number counted from column A: 3 hides column C.
							this.book.Worksheets[WorkSheetNo].Cells[1, 1].Columns[arr[i]].Hidden = true;
						}
					}
					MemoryStream memoryStream = new MemoryStream();
					this.book.SaveAs(memoryStream);
					// Capacity is trimmed to the saved length and Position is reset to 0, so the
					// caller gets a stream sized to its content and ready to read from the start.
					memoryStream.Capacity = (int)memoryStream.Length;
					memoryStream.Position = 0L;
					result = memoryStream;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Single-column form of the stream overload above: hides column ColNo and returns the
		/// saved workbook in a new stream positioned at 0.
		/// </summary>
		public MemoryStream HideExcelColumn(MemoryStream sStream, int WorkSheetNo, int ColNo)
		{
			MemoryStream result;
			try
			{
				this.book = Factory.OpenWorkbook(sStream);
				if (this.book != null)
				{
					this.book.Worksheets[WorkSheetNo].Cells[1, 1].Columns[ColNo].Hidden = true;
				}
				MemoryStream memoryStream = new MemoryStream();
				this.book.SaveAs(memoryStream);
				checked
				{
					memoryStream.Capacity = (int)memoryStream.Length;
				}
				memoryStream.Position = 0L;
				result = memoryStream;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Inserts row + 1 whole rows into worksheet WorkSheetNo at rows RowFrom to RowFrom + row
		/// and returns the saved workbook as a new stream. ColFrom only picks the cell whose entire
		/// row is taken. With row 2 and RowFrom 10, three rows are inserted, at rows 10, 11 and 12.
		/// </summary>
		public MemoryStream InsertRowWithBorder(MemoryStream mStream, short WorkSheetNo, short row, short RowFrom, short ColFrom)
		{
			MemoryStream result;
			try
			{
				this.book = Factory.OpenWorkbook(mStream);
				this.book.Worksheets[(int)WorkSheetNo].Activate();
				checked
				{
					short lastRow = row;
					for (short i = 0; i <= lastRow; i += 1)
					{
						((IRange)this.book.ActiveSheet.Cells[(int)(short)(i + RowFrom), (int)ColFrom].EntireRow).Select();
						((IRange)this.book.ActiveSheet.Selection.EntireRow).Insert(XlInsertShiftDirection.xlShiftDown);
					}
					MemoryStream memoryStream = new MemoryStream();
					this.book.SaveAs(memoryStream);
					memoryStream.Capacity = (int)memoryStream.Length;
					memoryStream.Position = 0L;
					result = memoryStream;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Writes all rows of DTbl into worksheet WorkSheetNo of a stream workbook, from row
		/// RowFrom + 1 and column ColFrom + 1, and returns the result as a new stream.
		/// </summary>
		public MemoryStream FillTableInExcel(MemoryStream sStream, DataTable DTbl, short WorkSheetNo, int RowFrom, short ColFrom)
		{
			MemoryStream result;
			try
			{
				this.book = Factory.OpenWorkbook(sStream);
				checked
				{
					// The checked cast throws OverflowException when RowFrom is above 32767, which
					// ends in the catch block and a null result.
					this.SetTableInExcel(DTbl.Select(), this.book.Worksheets[(int)WorkSheetNo], (short)RowFrom, ColFrom);
				}
				MemoryStream memoryStream = new MemoryStream();
				this.book.SaveAs(memoryStream);
				checked
				{
					memoryStream.Capacity = (int)memoryStream.Length;
				}
				memoryStream.Position = 0L;
				result = memoryStream;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Sheet-name form of the overload above; it writes the same layout to the sheet called
		/// WorkSheetName.
		/// </summary>
		public MemoryStream FillTableInExcel(MemoryStream sStream, DataTable DTbl, string WorkSheetName, short RowFrom, short ColFrom)
		{
			MemoryStream result;
			try
			{
				this.book = Factory.OpenWorkbook(sStream);
				this.SetTableInExcel(DTbl.Select(), this.book.Worksheets[WorkSheetName], RowFrom, ColFrom);
				MemoryStream memoryStream = new MemoryStream();
				this.book.SaveAs(memoryStream);
				checked
				{
					memoryStream.Capacity = (int)memoryStream.Length;
				}
				memoryStream.Position = 0L;
				result = memoryStream;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Loads the used range of the named sheet from a stream into a DataTable named after the
		/// sheet, deleting no rows.
		/// </summary>
		public DataTable FillExcelInTable(MemoryStream sStream, string WorkSheetName, bool BlankRowTrim)
		{
			DataTable result;
			try
			{
				DataTable dataTable = null;
				this.book = Factory.OpenWorkbook(sStream);
				if (this.book != null)
				{
					dataTable = this.book.Worksheets[WorkSheetName].UsedRange.GetDataTable(false, true);
					dataTable.TableName = this.book.Worksheets[WorkSheetName].Name;
				}
				result = dataTable;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Performs the same load as the overload above but always deletes rows whose cells are all
		/// empty text.
		/// </summary>
		public DataTable FillExcelInTable(MemoryStream sStream, string WorkSheetName)
		{
			DataTable result;
			try
			{
				DataTable dataTable = null;
				this.book = Factory.OpenWorkbook(sStream);
				if (this.book != null)
				{
					dataTable = this.book.Worksheets[WorkSheetName].UsedRange.GetDataTable(false, true);
					dataTable.TableName = this.book.Worksheets[WorkSheetName].Name;
					checked
					{
						int lastRow = dataTable.Rows.Count - 1;
						for (int i = 0; i <= lastRow; i++)
						{
							bool isBlank = true;
							int lastColumn = dataTable.Columns.Count - 1;
							for (int j = 0; j <= lastColumn; j++)
							{
								if (Operators.CompareString(dataTable.Rows[i][j].ToString(), "", false) != 0)
								{
									isBlank = false;
									break;
								}
							}
							if (isBlank)
							{
								dataTable.Rows[i].Delete();
							}
						}
						dataTable.AcceptChanges();
					}
				}
				result = dataTable;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Activates worksheet WorkSheetNo, selects cell (rowno, colno) on it, and saves the
		/// workbook back to sFileName.
		/// </summary>
		public bool ActiveFirstSheet(string sFileName, int WorkSheetNo, int rowno, int colno)
		{
			bool result = false;
			try
			{
				this.book = Factory.OpenWorkbook(sFileName);
				this.book.Open(sFileName);
				this.book.Worksheets[WorkSheetNo].Activate();
				this.book.ActiveSheet.Cells[rowno, colno].Select();
				this.book.SaveAs(sFileName);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
				return result;
			}
			return result;
		}

        /// <summary>
        /// Unhides the entire row of cell (rowno, colno) on worksheet WorkSheetNo and saves over
        /// sFileName; colno only completes the cell address.
        /// </summary>
        public bool UhHideRow(string sFileName, int WorkSheetNo, int rowno, int colno)
        {
            bool result = false;
            try
            {
                this.book = Factory.OpenWorkbook(sFileName);
                this.book.Open(sFileName);
                this.book.Worksheets[WorkSheetNo].Activate();
                this.book.ActiveSheet.Cells[rowno, colno].EntireRow.Hidden = false;
                this.book.SaveAs(sFileName);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                this.ErrException = ex2;
                this.ErrMessage = ex2.Message;
                result = false;
                ProjectData.ClearProjectError();
                return result;
            }
            return result;
        }

		/// <summary>
		/// Assigns the string val to cell (rowno, colno) of worksheet WorkSheetNo and saves over
		/// sFileName.
		/// </summary>
		public bool FillValueInSingleCell(string sFileName, int WorkSheetNo, int rowno, int colno, string val)
		{
			bool result = false;
			try
			{
				this.book = Factory.OpenWorkbook(sFileName);
				this.book.Open(sFileName);
				this.book.Worksheets[WorkSheetNo].Activate();
				this.book.ActiveSheet.Cells[rowno, colno].Value = val;
				this.book.SaveAs(sFileName);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
				return result;
			}
			return result;
		}

		/// <summary>
		/// Unprotects worksheet WorkSheetNo with pwd, unlocks the cells of vrange, gives them a
		/// solid interior pattern and empties their values. It then protects the sheet again and
		/// saves over sFileName.
		/// </summary>
		public bool SetRowsEnable(string sFileName, int WorkSheetNo, string vrange, string pwd)
		{
			bool result = false;
			try
			{
				int rowCount = 0;
				checked
				{
					int index = 0;
					this.book = Factory.OpenWorkbook(sFileName);
					this.book.Worksheets[WorkSheetNo].Activate();
					this.book.ActiveSheet.Unprotect(pwd);
					this.book.ActiveSheet.Range[vrange, null].Select();
					// Sheet protection blocks only locked cells, so unlocking vrange keeps it
					// editable after the Protect call below.
					this.book.ActiveSheet.Selection.Locked = false;
					rowCount = this.book.ActiveSheet.Range[vrange, null].Rows.Count;
					while (index < rowCount)
					{
						IInterior interior = this.book.ActiveSheet.Cells[vrange].Interior;
						interior.Pattern = XlPattern.xlPatternSolid;
						interior.PatternColorIndex = 1;
						index++;
					}
					// Assigning an empty string through Rows clears every cell of the range.
					this.book.ActiveSheet.Range[vrange, null].Rows.Value = "";
					this.book.ActiveSheet.Protect(pwd);
					this.book.SaveAs(sFileName);
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
				return result;
			}
			return result;
		}

		/// <summary>
		/// Sets column widths on worksheet WorkSheetNo: column ColumnsIndex[i] gets width arr[i].
		/// The workbook is returned as a new stream. The two arrays pair by position, so an arr
		/// shorter than ColumnsIndex throws and the result is null.
		/// </summary>
		public MemoryStream SetExcelColumnsWidth(MemoryStream sStream, int WorkSheetNo, int[] ColumnsIndex, int[] arr)
		{
			MemoryStream result;
			try
			{
				this.book = Factory.OpenWorkbook(sStream);
				checked
				{
					if (this.book != null)
					{
						int lastIndex = ColumnsIndex.Length - 1;
						for (int i = 0; i <= lastIndex; i++)
						{
							this.book.Worksheets[WorkSheetNo].Cells[1, 1].Columns[ColumnsIndex[i]].ColumnWidth = arr[i];
						}
					}
					MemoryStream memoryStream = new MemoryStream();
					this.book.SaveAs(memoryStream);
					memoryStream.Capacity = (int)memoryStream.Length;
					memoryStream.Position = 0L;
					result = memoryStream;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Styles the range vrange on worksheet WorkSheetNo and returns the workbook as a new
		/// stream. Background colour, font colour and bold are always set, while an empty
		/// FontFamily or a FontSize of 0 leaves the current font name or size unchanged.
		/// </summary>
		public MemoryStream SetExcelCellsStyle(MemoryStream sStream, int WorkSheetNo, string vrange, Color ForColor, Color BackColor, string FontFamily, int FontSize, bool bold)
		{
			MemoryStream result;
			try
			{
				this.book = Factory.OpenWorkbook(sStream);
				checked
				{
					if (this.book != null)
					{
						this.book.Worksheets[WorkSheetNo].Range[vrange, null].Interior.Color = BackColor;
						IFont font = this.book.Worksheets[WorkSheetNo].Range[vrange, null].Font;
						font.Color = ForColor;
						if (Operators.CompareString(FontFamily, "", false) != 0)
						{
							font.Name = FontFamily;
						}
						if (FontSize != 0)
						{
							font.Size = (double)FontSize;
						}
						font.Bold = bold;
					}
					MemoryStream memoryStream = new MemoryStream();
					this.book.SaveAs(memoryStream);
					memoryStream.Capacity = (int)memoryStream.Length;
					memoryStream.Position = 0L;
					result = memoryStream;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Sets thin continuous borders in BorderColor on the cells of vrange on worksheet
		/// WorkSheetNo and returns the workbook as a new stream.
		/// </summary>
		public MemoryStream SetExcelCellsBorder(MemoryStream sStream, int WorkSheetNo, string vrange, Color BorderColor)
		{
			MemoryStream result;
			try
			{
				this.book = Factory.OpenWorkbook(sStream);
				checked
				{
					if (this.book != null)
					{
						this.book.Worksheets[WorkSheetNo].Range[vrange, null].Borders.LineStyle = XlLineStyle.xlContinuous;
						this.book.Worksheets[WorkSheetNo].Range[vrange, null].Borders.Weight = XlBorderWeight.xlThin;
						this.book.Worksheets[WorkSheetNo].Range[vrange, null].Borders.Color = BorderColor;
					}
					MemoryStream memoryStream = new MemoryStream();
					this.book.SaveAs(memoryStream);
					memoryStream.Capacity = (int)memoryStream.Length;
					memoryStream.Position = 0L;
					result = memoryStream;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Reads the rectangle from (row1, col1) to (row2, col2) of the named sheet in a stream;
		/// with BlankRowTrim it deletes rows whose cells are all empty text. Blank rows are found
		/// first and deleted in a second pass. The result is null if the workbook cannot be opened
		/// or any step throws.
		/// </summary>
		public DataTable FillExcelInTable(MemoryStream sStream, string WorkSheetName, int row1, int col1, int row2, int col2, bool BlankRowTrim)
		{
			DataTable result;
			try
			{
				DataTable dataTable = null;
				this.book = Factory.OpenWorkbook(sStream);
				if (this.book != null)
				{
					dataTable = this.book.Worksheets[WorkSheetName].Cells[row1, col1, row2, col2].GetDataTable(false, true);
					dataTable.TableName = this.book.Worksheets[WorkSheetName].Name;
				}
				checked
				{
					// The array has one slot per row plus one, and slots not filled stay null.
					string[] blankRows = new string[dataTable.Rows.Count + 1];
					int blankCount = 0;
					if (BlankRowTrim)
					{
						int lastRow = dataTable.Rows.Count - 1;
						for (int i = 0; i <= lastRow; i++)
						{
							bool isBlank = true;
							int lastColumn = dataTable.Columns.Count - 1;
							for (int j = 0; j <= lastColumn; j++)
							{
								if (Operators.CompareString(dataTable.Rows[i][j].ToString(), "", false) != 0)
								{
									isBlank = false;
									break;
								}
							}
							if (isBlank)
							{
								// Row indexes are stored as text; with rows 2 and 5 blank in a
								// 7-row table, the array holds "2", "5" and six nulls.
								blankRows[blankCount] = Conversions.ToString(i);
								blankCount++;
							}
						}
					}
					int lastIndex = blankRows.Length - 1;
					for (int i = 0; i <= lastIndex; i++)
					{
						// Visual Basic string comparison treats null as an empty string, so
						// unfilled slots compare equal and are skipped, while stored indexes are
						// deleted.
						if (Operators.CompareString(blankRows[i], null, false) != 0)
						{
							dataTable.Rows[Conversions.ToInteger(blankRows[i])].Delete();
						}
					}
					dataTable.AcceptChanges();
					result = dataTable;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = null;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Writes to worksheet WorkSheetNo and saves over sFileName. With InsertByCol, the first
		/// row of DTbl goes down sheet column ColFrom, rows RowFrom to RowTo, starting at item
		/// tColNo. Otherwise all rows go across from row RowFrom + 1 and column ColFrom + 1. In the
		/// first case an empty DTbl fails on Rows[0].
		/// </summary>
		public bool FillTableInExcel(string sFileName, DataTable DTbl, short WorkSheetNo, int RowFrom, int RowTo, short ColFrom, short tColNo, bool InsertByCol)
		{
			bool result = false;
			try
			{
				this.book = Factory.OpenWorkbook(sFileName);
				if (InsertByCol)
				{
					checked
					{
						// ColFrom is passed as the target sheet column, and tColNo as the first
						// item to read.
						this.SetTableInExcelByCol(DTbl.Rows[0], this.book.Worksheets[WorkSheetNo], (short)RowFrom, (short)RowTo, ColFrom, tColNo);
					}
				}
				else
				{
					checked
					{
						this.SetTableInExcel(DTbl.Select(), this.book.Worksheets[WorkSheetNo], (short)RowFrom, ColFrom);
					}
				}
				this.book.SaveAs(sFileName);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Unprotects worksheet WorkSheetNo and inserts rows for DTbl's row count through
		/// insertRowsForVat10A, which protects the sheet again. It then writes all rows from row
		/// RowFrom + 1 and column ColFrom + 1 and saves over sFileName.
		/// </summary>
		public bool FillTableInExcel(string sFileName, DataTable DTbl, short WorkSheetNo, int RowFrom, short ColFrom, string Pass)
		{
			bool result = false;
			try
			{
				this.book = Factory.OpenWorkbook(sFileName);
				checked
				{
					// Row insertion runs before the write, so the write lands on the extended
					// sheet; insertRowsForVat10A has no handler, so its exceptions reach the catch
					// below.
					this.insertRowsForVat10A(this.book, Pass, DTbl.Rows.Count, (int)WorkSheetNo, RowFrom);
					this.SetTableInExcel(DTbl.Select(), this.book.Worksheets[WorkSheetNo], (short)RowFrom, ColFrom);
				}
				this.book.SaveAs(sFileName);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Inserts rows above the row where StrFind appears in column A, using
		/// insertRowsForVat10AInMiddle. It then writes all rows of DTbl from row RowFrom + 1 and
		/// column ColFrom + 1, saves, and returns the number of rows inserted. A failure also
		/// returns 0, the same value as when no rows were needed.
		/// </summary>
		public int FillTableInExcel(string sFileName, DataTable DTbl, short WorkSheetNo, int RowFrom, short ColFrom, string StrFind, string Pass)
		{
			int result;
			try
			{
				this.book = Factory.OpenWorkbook(sFileName);
				this.book.Open(sFileName);
				int insertedRows = this.insertRowsForVat10AInMiddle(this.book, StrFind, Pass, DTbl.Rows.Count, (int)WorkSheetNo, RowFrom);
				this.SetTableInExcel(DTbl.Select(), this.book.Worksheets[WorkSheetNo], checked((short)RowFrom), ColFrom);
				this.book.SaveAs(sFileName);
				result = insertedRows;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = 0;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Like the StrFind overload above, but through insertRowsForVatInMiddle, which searches
		/// column strRow (column A by default) and adds BlankRow to the count. Returns that count,
		/// or 0.
		/// </summary>
		public int FillTableInExcel(string sFileName, DataTable DTbl, short WorkSheetNo, int RowFrom, short ColFrom, int BlankRow, string StrFind, string Pass, int strRow = 1)
		{
			int result;
			try
			{
				this.book = Factory.OpenWorkbook(sFileName);
				this.book.Open(sFileName);
				int insertedRows = this.insertRowsForVatInMiddle(this.book, StrFind, Pass, DTbl.Rows.Count, (int)WorkSheetNo, RowFrom, BlankRow, strRow);
				this.SetTableInExcel(DTbl.Select(), this.book.Worksheets[WorkSheetNo], checked((short)RowFrom), ColFrom);
				this.book.SaveAs(sFileName);
				result = insertedRows;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = 0;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Writes all rows of DTbl into worksheet WorkSheetNo from row RowFrom + 1 and column A
		/// onwards, then saves over sFileName.
		/// </summary>
		public bool FillTableInExcel(string sFileName, DataTable DTbl, short WorkSheetNo, short RowFrom, bool Format)
		{
			bool result = false;
			try
			{
				this.book = Factory.OpenWorkbook(sFileName);
				this.SetTableInExcel(DTbl.Select(), this.book.Worksheets[WorkSheetNo], RowFrom);
				this.book.SaveAs(sFileName);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Variant of the other skip-based writer, also without exception handling. With skip 0,
		/// offsets 7, 12 and 17 are emptied in column B. Otherwise, for c below Col.Length, values
		/// 5 to 7 are not written, value 8 goes to column c + 2 and the others go to column c + 1.
		/// </summary>
		public bool FillTableInExcel(string sFileName, int WkSheetNo, DataRow[] DataRow, int RowFrom, int[] Col, int Cols, int skip)
		{
			checked
			{
				int column = 0;
				this.book = Factory.OpenWorkbook(sFileName);
				if (skip == 0)
				{
					IWorksheet worksheet = this.book.Worksheets[WkSheetNo];
					for (int i = 0; i <= Cols; i++)
					{
						if (i == 7 || i == 12 || i == 17)
						{
							worksheet.Cells[RowFrom + i, 2].Value = "";
						}
						else
						{
							worksheet.Cells[RowFrom + i, 2].Value = RuntimeHelpers.GetObjectValue(DataRow[0][column]);
							column++;
						}
					}
				}
				else
				{
					IWorksheet sheet = this.book.Worksheets[WkSheetNo];
					int lastRow = DataRow.Length - 1;
					for (int j = 0; j <= lastRow; j++)
					{
						int lastColumn = Col.Length - 1;
						column = 0;
						while (column <= lastColumn)
						{
							if (column != 5 && column != 6 && column != 7)
							{
								// Value 8 lands in sheet column 10, so sheet columns 6 to 9
								// receive no value.
								if (column == 8)
								{
									sheet.Cells[RowFrom + j, column + 2].Value = RuntimeHelpers.GetObjectValue(DataRow[j][column]);
								}
								else
								{
									sheet.Cells[RowFrom + j, column + 1].Value = RuntimeHelpers.GetObjectValue(DataRow[j][column]);
								}
							}
							column++;
						}
					}
				}
				this.book.SaveAs(sFileName);
				return true;
			}
		}

		/// <summary>
		/// Writes all rows of DTbl into worksheet WorkSheetNo from row RowFrom + 1 and column
		/// ColFrom + 1, then saves over sFileName; a RowFrom above 32767 fails the checked cast.
		/// </summary>
		public bool FillTableInExcel(string sFileName, DataTable DTbl, short WorkSheetNo, int RowFrom, short ColFrom)
		{
			bool result = false;
			try
			{
				this.book = Factory.OpenWorkbook(sFileName);
				checked
				{
					this.SetTableInExcel(DTbl.Select(), this.book.Worksheets[(int)WorkSheetNo], (short)RowFrom, ColFrom);
				}
				this.book.SaveAs(sFileName);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Sheet-name form of the overload above, writing the same layout to the sheet called
		/// WorkSheetName.
		/// </summary>
		public bool FillTableInExcel(string sFileName, DataTable DTbl, string WorkSheetName, int RowFrom, short ColFrom)
		{
			bool result = false;
			try
			{
				this.book = Factory.OpenWorkbook(sFileName);
				checked
				{
					this.SetTableInExcel(DTbl.Select(), this.book.Worksheets[WorkSheetName], (short)RowFrom, ColFrom);
				}
				this.book.SaveAs(sFileName);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Inserts rows above the StrFind row through insertRowsForVat10AInMiddle, then writes DTbl
		/// with SetTableInExcel_RVAT11's number conversion. It saves and returns the inserted
		/// count, or 0 on failure.
		/// </summary>
		public int FillTableInExcel_RVAT11(string sFileName, DataTable DTbl, short WorkSheetNo, int RowFrom, short ColFrom, string strFind, string Pass)
		{
			int result;
			try
			{
				this.book = Factory.OpenWorkbook(sFileName);
				int insertedRows = this.insertRowsForVat10AInMiddle(this.book, strFind, Pass, DTbl.Rows.Count, (int)WorkSheetNo, RowFrom);
				checked
				{
					this.SetTableInExcel_RVAT11(DTbl.Select(), this.book.Worksheets[(int)WorkSheetNo], (short)RowFrom, ColFrom);
				}
				this.book.SaveAs(sFileName);
				result = insertedRows;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = 0;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Inserts iNoofCol whole columns at column iCol_Index, each shifting existing columns
		/// right, and formats one cell per pass with wrapped, centred text. It returns the workbook
		/// as a new stream, or on failure the input stream itself, without recording the error.
		/// </summary>
		public MemoryStream InsertColumnInExcel(MemoryStream sStream, int WorkSheetNo, int iNoofCol, int iRow_Index, int iCol_Index)
		{
			MemoryStream result;
			try
			{
				this.book = Factory.OpenWorkbook(sStream);
				this.book.Worksheets[WorkSheetNo].Activate();
				checked
				{
					int columnCount = iNoofCol;
					for (int i = 1; i <= columnCount; i++)
					{
						((IRange)this.book.ActiveSheet.Cells[1, iCol_Index].EntireColumn).Insert(XlInsertShiftDirection.xlShiftToRight);
						// The formatted cell is (iRow_Index, iCol_Index + i): with iCol_Index 3
						// and two columns, columns 4 and 5 of row iRow_Index are formatted after
						// the first and second insert.
						this.book.ActiveSheet.Cells[iRow_Index, iCol_Index + i].WrapText = true;
						this.book.ActiveSheet.Cells[iRow_Index, iCol_Index + i].HorizontalAlignment = XlHAlign.xlHAlignCenter;
						this.book.ActiveSheet.Cells[iRow_Index, iCol_Index + i].VerticalAlignment = XlVAlign.xlVAlignCenter;
					}
					MemoryStream memoryStream = new MemoryStream();
					this.book.SaveAs(memoryStream);
					memoryStream.Capacity = (int)memoryStream.Length;
					memoryStream.Position = 0L;
					result = memoryStream;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				result = sStream;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Merges the rectangle from (iRow_Index1, iCol_Index1) to (iRow_Index2, iCol_Index2) on
		/// worksheet WorkSheetNo and aligns it horizontally. It puts Merged_Value in the top-left
		/// cell and returns the workbook as a new stream. On failure the input stream is returned
		/// and no error is recorded.
		/// </summary>
		public MemoryStream MergeColumnInExcel(MemoryStream sStream, int WorkSheetNo, int iRow_Index1, int iCol_Index1, int iRow_Index2, int iCol_Index2, string Merged_Value, int XlHAlign)
		{
			MemoryStream result;
			try
			{
				this.book = Factory.OpenWorkbook(sStream);
				this.book.Worksheets[WorkSheetNo].Activate();
				this.book.ActiveSheet.Range[iRow_Index1, iCol_Index1, iRow_Index2, iCol_Index2].Merge();
				checked
				{
					// The parameter XlHAlign hides the enum of the same name, so the enum is named
					// with its namespace. The checked byte cast throws for values outside 0 to
					// 255, which returns the input stream.
					this.book.ActiveSheet.Range[iRow_Index1, iCol_Index1, iRow_Index2, iCol_Index2].HorizontalAlignment = (NativeExcel.XlHAlign)((byte)XlHAlign);
				}
				// The value goes only into the top-left cell, which is the cell a merged range
				// displays.
				this.book.ActiveSheet.Range[iRow_Index1, iCol_Index1].Value = Merged_Value;
				MemoryStream memoryStream = new MemoryStream();
				this.book.SaveAs(memoryStream);
				checked
				{
					memoryStream.Capacity = (int)memoryStream.Length;
				}
				memoryStream.Position = 0L;
				result = memoryStream;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				result = sStream;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Writes DTbl with SetTableInExcel_RVAT11's number conversion from row RowFrom + 1 and
		/// column ColFrom + 1, without inserting rows. It saves over sFileName and returns 1, or 0
		/// when an exception reaches the catch block.
		/// </summary>
		public int FillTableInExcel_RVAT10A(string sFileName, DataTable DTbl, short WorkSheetNo, int RowFrom, short ColFrom)
		{
			int result;
			try
			{
				this.book = Factory.OpenWorkbook(sFileName);
				checked
				{
					this.SetTableInExcel_RVAT11(DTbl.Select(), this.book.Worksheets[(int)WorkSheetNo], (short)RowFrom, ColFrom);
				}
				this.book.SaveAs(sFileName);
				result = 1;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				this.ErrException = ex2;
				this.ErrMessage = ex2.Message;
				result = 0;
				ProjectData.ClearProjectError();
			}
			return result;
		}
	}
}
