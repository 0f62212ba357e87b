/*
 * Builds a mismatch workbook for one year and period and offers it by mail, alongside helpers that
 * answer JSON requests. createmismatchExcel asks ImportExportHandler for up to four mismatch
 * DataSets (sales, purchase, credit note, debit note). It flattens each one into a display table
 * of heading, label, data and spacer rows, writes that table into its own sheet of a per-request
 * copy of the MisMatchExcel.xls template, and styles the sheet through NativeExcel. When any sheet
 * got rows, it loads the file into memory, attaches it to a mail object kept in Session and
 * returns a redirect string. Each section reopens and saves the same copy, so the four sections
 * run in order against one file path. createmismatchExcel, getExlImpMaxYr and JsonLoad each end by
 * passing a hand-built JSON string to WriteToEnd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvraNia.CommFunctions;
using System.IO;
using GSTExtLib.GST;
using System.Data;
using ImportExportLibrary;
using GSTRJson;
using System.Xml.Serialization;
using Excel;
using ICSharpCode.SharpZipLib.Zip;

public partial class BrineVik_ImportExport : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Produces the mismatch workbook for the year and period in RequestParams and answers with
    /// JSON. Every failure inside the try, including those re-thrown from the report builders, ends
    /// as a failed status carrying the exception message rather than an unhandled error.
    /// </summary>
    private void createmismatchExcel()
    {
        GC.Collect();

        // Field validation
        checkMendatoryValues(new string[] { "year", "period", "isFor" });

        try
        {
            // _Nature defaults to "T", and the isFor checks run in order, so the last match wins.
            // An isFor of "eway_busy" upper-cases to "EWAY_BUSY", sets "W", then "B", and ends as
            // "B". Any value containing "XLIMP" ends as "E".
            string _Nature = "T";
            if (RequestParams["isFor"].ToString().ToUpper().Contains("EWAY")) _Nature = "W";
            if (RequestParams["isFor"].ToString().ToUpper().Contains("BUSY")) _Nature = "B";
            if (RequestParams["isFor"].ToString().ToUpper().Contains("XLIMP"))
            {
                _Nature = "E";
            }

            // year and period go through int.Parse, so a non-numeric value throws FormatException,
            // which the outer catch turns into a failed JSON reply.
            ImportExportHandler ImpExp = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), EvraNia.CommFunctions.ClientMaster.BranchId);
            // A null FilingDetail is what enables a report. GSTR1 gates sales and credit notes,
            // and GSTR2 gates purchase and debit notes. When the info is found, the matching
            // DataSets stay null and those sheets get no rows.
            FilingDetail _GstinDetailGstr1 = ImpExp.GetFilingInfo("GSTR1");
            FilingDetail _GstinDetailGstr2 = ImpExp.GetFilingInfo("GSTR2");

            DataSet _DS_Sales = null;
            DataSet _DS_Purchase = null;
            DataSet _DS_CreditNote = null;
            DataSet _DS_DebitNote = null;

            try
            {
                // Each builder call is wrapped so the re-thrown message names the report that
                // failed. The first failure leaves the outer try at once, so the later reports are
                // never built and no workbook is made.
                if (_GstinDetailGstr1 == null) _DS_Sales = ImpExp.CreateMismatch("out", "Sales", _Nature);
            }
            catch (Exception ex)
            {
                throw new Exception("Error while creating Sales Mismatch report. Error : " + ex.Message);
            }
            try
            {
                if (_GstinDetailGstr2 == null) _DS_Purchase = ImpExp.CreateMismatch("in", "Purchase", _Nature);
            }
            catch (Exception ex)
            {
                throw new Exception("Error while creating Purchase Mismatch report. Error : " + ex.Message);
            }

            try
            {
                if (_GstinDetailGstr1 == null) _DS_CreditNote = ImpExp.CreateMismatch("out", "CreditNote", _Nature);
            }
            catch (Exception ex)
            {
                throw new Exception("Error while creating CreditNote Mismatch report. Error : " + ex.Message);
            }
            try
            {
                if (_GstinDetailGstr2 == null) _DS_DebitNote = ImpExp.CreateMismatch("in", "DebitNote", _Nature);
            }
            catch (Exception ex)
            {
                throw new Exception("Error while creating DebitNote Mismatch report. Error : " + ex.Message);
            }

            // All work happens in the Format folder beside the template. The new file name carries
            // a GUID in "N" form (32 hex digits, no hyphens), so concurrent requests each edit
            // their own copy.
            string _NewXLPath_Format = HttpContext.Current.Server.MapPath("~/BrineVik/Format");
            string _NewFile = Path.Combine(_NewXLPath_Format, "MisMatchExcel_" + Guid.NewGuid().ToString("N") + ".xls");
            string _OriginalFile = Path.Combine(_NewXLPath_Format, "MisMatchExcel.xls");
            // A missing template raises an exception whose text reaches the caller as the data of
            // a failed reply.
            if (!File.Exists(_OriginalFile)) throw new Exception("Template file is missing !");

            // The template is never written to. Each run starts from a fresh copy under its own
            // name, and the sheets are filled into that copy.
            if (File.Exists(_NewFile)) File.Delete(_NewFile);
            // The copy is made with overwrite set, so a leftover file of the same name cannot stop
            // the run.
            File.Copy(_OriginalFile, _NewFile, true);

            string sectno = "";
            // DataFlag says whether the section being built had any rows. DataFlag3 remembers
            // whether any earlier section did, and it decides at the end whether a workbook is
            // sent at all.
            int DataFlag = 0, DataFlag3 = 0;

            // Sales Mismatch
            DataTable _Output_DT = new DataTable();
            // The ten text columns keep a fixed order. FillTableInExcel receives them in this
            // order, and the column count (10) also sets how far the width and font ranges reach
            // in the styling pass.
            _Output_DT.Columns.Add(new DataColumn("Gstin"));
            _Output_DT.Columns.Add(new DataColumn("PartyName"));
            _Output_DT.Columns.Add(new DataColumn("InvoiceNo"));
            _Output_DT.Columns.Add(new DataColumn("InvoiceDate"));
            _Output_DT.Columns.Add(new DataColumn("InvoiceValue"));
            _Output_DT.Columns.Add(new DataColumn("PlaceofSupply"));
            _Output_DT.Columns.Add(new DataColumn("State"));
            _Output_DT.Columns.Add(new DataColumn("TaxableValue"));
            _Output_DT.Columns.Add(new DataColumn("TotalGST"));
            _Output_DT.Columns.Add(new DataColumn("Nature"));
            DataRow _iRow_output = _Output_DT.NewRow();
            // In this method, only the sales set passes through RemoveDuplicateRow before layout.
            _DS_Sales = RemoveDuplicateRow(_DS_Sales);
            // Table 0 is never read. Tables 1, 2 and 3 carry edited, missing and amendment rows,
            // and each non-empty one becomes a block of heading row, label row, data rows and two
            // blank rows. For example, a table of 3 rows adds 1 + 1 + 3 + 2 = 7 rows. The null
            // test in the loop condition makes a skipped report produce no rows.
            for (int t = 1; _DS_Sales != null && t < _DS_Sales.Tables.Count; t++)
            {
                if (_DS_Sales.Tables[t].Rows.Count > 0)
                {
                    DataFlag = 1;

                    // An index above 3 matches no branch, so its heading row reuses whatever
                    // sectno last held.
                    if (t == 2) sectno = "Missing Records (Not found in Tally but exist in Software)";
                    else if (t == 1) sectno = "Edited Records (Found in Tally & in Software both but change in some values)";
                    else if (t == 3) sectno = "Amendment (Found in earlier period of Tally and Software with changes)";
                    _iRow_output = _Output_DT.NewRow();
                    _iRow_output["Gstin"] = sectno;
                    _Output_DT.Rows.Add(_iRow_output);

                    _iRow_output = _Output_DT.NewRow();
                    // This label row is what the styling pass finds by looking for GSTIN in column
                    // A.
                    _iRow_output["Gstin"] = "Gstin";
                    _iRow_output["PartyName"] = "Party Name";
                    _iRow_output["InvoiceNo"] = "Invoice No.";
                    _iRow_output["InvoiceDate"] = "Invoice Date";
                    _iRow_output["InvoiceValue"] = "Invoice Value";
                    _iRow_output["PlaceofSupply"] = "Place of Supply";
                    _iRow_output["State"] = "State";
                    _iRow_output["TaxableValue"] = "Taxable Value";
                    _iRow_output["TotalGST"] = "Total GST";
                    _iRow_output["Nature"] = "Nature";
                    _Output_DT.Rows.Add(_iRow_output);

                    // gst and txval are added as empty decimal columns when absent. The reads
                    // below then return DBNull and leave blank cells instead of throwing for an
                    // unknown column.
                    if (!_DS_Sales.Tables[t].Columns.Contains("gst")) _DS_Sales.Tables[t].Columns.Add(new DataColumn("gst", typeof(decimal)));
                    if (!_DS_Sales.Tables[t].Columns.Contains("txval")) _DS_Sales.Tables[t].Columns.Add(new DataColumn("txval", typeof(decimal)));

                    // The source columns ctin, cname, inum, idtstr, val, pos_str, state_cd_str and
                    // nature must exist in every non-empty table; only gst and txval are supplied
                    // above when missing.
                    foreach (DataRow _aRow in _DS_Sales.Tables[t].Rows)
                    {
                        _iRow_output = _Output_DT.NewRow();
                        _iRow_output["Gstin"] = _aRow["ctin"];
                        _iRow_output["PartyName"] = _aRow["cname"];
                        _iRow_output["InvoiceNo"] = _aRow["inum"];
                        _iRow_output["InvoiceDate"] = _aRow["idtstr"];
                        _iRow_output["InvoiceValue"] = _aRow["val"];
                        _iRow_output["PlaceofSupply"] = _aRow["pos_str"];
                        _iRow_output["State"] = _aRow["state_cd_str"];
                        _iRow_output["TaxableValue"] = _aRow["txval"];
                        _iRow_output["TotalGST"] = _aRow["gst"];
                        _iRow_output["Nature"] = _aRow["nature"];
                        _Output_DT.Rows.Add(_iRow_output);
                    }
                    // Two blank rows separate blocks. They hold no value in column A, which is how
                    // the styling pass skips them.
                    _iRow_output = _Output_DT.NewRow();
                    _Output_DT.Rows.Add(_iRow_output);
                    _iRow_output = _Output_DT.NewRow();
                    _Output_DT.Rows.Add(_iRow_output);
                }
            }
            // The sheet is filled and styled only when at least one table had rows.
            if (DataFlag == 1)
            {
                ImportExportLibrary.ExcelLib _NewExcelLib = new ImportExportLibrary.ExcelLib();
                // FillTableInExcel writes into _NewFile on disk, and the workbook is reopened from
                // that file, so the styling sees what was just written.
                _NewExcelLib.FillTableInExcel(_NewFile, _Output_DT, "Sales_Mismatch", 0);

                NativeExcel.IWorkbook workbook = NativeExcel.Factory.OpenWorkbook(_NewFile);
                if (workbook != null)
                {
                    // Sales is styled on worksheet index 1, and purchase, credit note and debit
                    // note on 2, 3 and 4. Those indexes must point at the sheets FillTableInExcel
                    // wrote.
                    int WSnum = 1;
                    string XLCol = "A";
                    int rowCount = _Output_DT.Rows.Count;
                    int colCount = _Output_DT.Columns.Count;
                    // The range on row 1 spans columns 1 to colCount, so the width of 25 applies
                    // to those whole columns: A to J here, and A to H on the note sheets.
                    workbook.Worksheets[WSnum].Cells[1, 1, 1, colCount].ColumnWidth = Convert.ToDouble(25);
                    // Row i of the sheet is read as row i of _Output_DT. Every row gets Arial 9,
                    // and then the text in column A picks any extra styling.
                    for (int i = 1; i <= rowCount; i++)
                    {
                        XLCol = "A" + i.ToString();
                        workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Name = "Arial";
                        workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Size = 9;

                        // Blank spacer rows have a null value in column A and are passed over
                        // before ToString is called.
                        if (workbook.Worksheets[WSnum].Cells[XLCol].Value != null)
                        {
                            // The compare upper-cases the trimmed text, so the label "Gstin"
                            // matches as GSTIN. The whole label row, columns 1 to colCount, then
                            // becomes bold at size 11.
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim().ToUpper() == "GSTIN")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Size = 11;
                            }
                            // Section headings are matched by their exact text, and only cell A
                            // becomes bold at size 12. Changing a heading string in the layout
                            // loop without changing it here leaves that heading unstyled.
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim() == "Missing Records (Not found in Tally but exist in Software)")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Size = 12;
                            }
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim() == "Edited Records (Found in Tally & in Software both but change in some values)")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Size = 12;
                            }
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim() == "Amendment (Found in earlier period of Tally and Software with changes)")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Size = 12;
                            }
                        }
                        // The workbook is saved back over _NewFile in the Excel 97-2003 (xlExcel8)
                        // format, so the next section opens the styled result.
                        workbook.SaveAs(_NewFile, NativeExcel.XlFileFormat.xlExcel8);
                    }
                }
            }

            // Purchase Mismatch
            sectno = "";
            // A fresh table is built for each section, so rows from sales never reach the purchase
            // sheet, and sectno is cleared as well.
            _Output_DT = new DataTable();
            _Output_DT.Columns.Add(new DataColumn("Gstin"));
            _Output_DT.Columns.Add(new DataColumn("PartyName"));
            _Output_DT.Columns.Add(new DataColumn("InvoiceNo"));
            _Output_DT.Columns.Add(new DataColumn("InvoiceDate"));
            _Output_DT.Columns.Add(new DataColumn("InvoiceValue"));
            _Output_DT.Columns.Add(new DataColumn("PlaceofSupply"));
            _Output_DT.Columns.Add(new DataColumn("State"));
            _Output_DT.Columns.Add(new DataColumn("TaxableValue"));
            _Output_DT.Columns.Add(new DataColumn("TotalGST"));
            _Output_DT.Columns.Add(new DataColumn("Nature"));
            _iRow_output = _Output_DT.NewRow();
            // Folds the sales result into DataFlag3 before DataFlag is reset. With sales rows and
            // no purchase rows, DataFlag3 becomes 1 here and stays 1 through the later sections.
            DataFlag3 = (DataFlag3 == 1) ? DataFlag3 : DataFlag;
            DataFlag = 0;
            // Purchase blocks use the same headings, block pattern and column mapping as sales.
            for (int t = 1; _DS_Purchase != null && t < _DS_Purchase.Tables.Count; t++)
            {
                if (_DS_Purchase.Tables[t].Rows.Count > 0)
                {
                    DataFlag = 1;

                    if (t == 2) sectno = "Missing Records (Not found in Tally but exist in Software)";
                    else if (t == 1) sectno = "Edited Records (Found in Tally & in Software both but change in some values)";
                    else if (t == 3) sectno = "Amendment (Found in earlier period of Tally and Software with changes)";
                    _iRow_output = _Output_DT.NewRow();
                    _iRow_output["Gstin"] = sectno;
                    _Output_DT.Rows.Add(_iRow_output);

                    _iRow_output = _Output_DT.NewRow();
                    _iRow_output["Gstin"] = "Gstin";
                    _iRow_output["PartyName"] = "Party Name";
                    _iRow_output["InvoiceNo"] = "Invoice No.";
                    _iRow_output["InvoiceDate"] = "Invoice Date";
                    _iRow_output["InvoiceValue"] = "Invoice Value";
                    _iRow_output["PlaceofSupply"] = "Place of Supply";
                    _iRow_output["State"] = "State";
                    _iRow_output["TaxableValue"] = "Taxable Value";
                    _iRow_output["TotalGST"] = "Total GST";
                    _iRow_output["Nature"] = "Nature";
                    _Output_DT.Rows.Add(_iRow_output);

                    if (!_DS_Purchase.Tables[t].Columns.Contains("gst")) _DS_Purchase.Tables[t].Columns.Add(new DataColumn("gst", typeof(decimal)));
                    if (!_DS_Purchase.Tables[t].Columns.Contains("txval")) _DS_Purchase.Tables[t].Columns.Add(new DataColumn("txval", typeof(decimal)));

                    foreach (DataRow _aRow in _DS_Purchase.Tables[t].Rows)
                    {
                        _iRow_output = _Output_DT.NewRow();
                        _iRow_output["Gstin"] = _aRow["ctin"];
                        _iRow_output["PartyName"] = _aRow["cname"];
                        _iRow_output["InvoiceNo"] = _aRow["inum"];
                        _iRow_output["InvoiceDate"] = _aRow["idtstr"];
                        _iRow_output["InvoiceValue"] = _aRow["val"];
                        _iRow_output["PlaceofSupply"] = _aRow["pos_str"];
                        _iRow_output["State"] = _aRow["state_cd_str"];
                        _iRow_output["TaxableValue"] = _aRow["txval"];
                        _iRow_output["TotalGST"] = _aRow["gst"];
                        _iRow_output["Nature"] = _aRow["nature"];
                        _Output_DT.Rows.Add(_iRow_output);
                    }
                    _iRow_output = _Output_DT.NewRow();
                    _Output_DT.Rows.Add(_iRow_output);
                    _iRow_output = _Output_DT.NewRow();
                    _Output_DT.Rows.Add(_iRow_output);
                }
            }
            if (DataFlag == 1)
            {
                ImportExportLibrary.ExcelLib _NewExcelLib = new ImportExportLibrary.ExcelLib();
                _NewExcelLib.FillTableInExcel(_NewFile, _Output_DT, "Purchase_Mismatch", 0);

                NativeExcel.IWorkbook workbook = NativeExcel.Factory.OpenWorkbook(_NewFile);
                if (workbook != null)
                {
                    // Purchase is styled on worksheet index 2, with the same rules as the sales
                    // sheet.
                    int WSnum = 2;
                    string XLCol = "A";
                    int rowCount = _Output_DT.Rows.Count;
                    int colCount = _Output_DT.Columns.Count;
                    workbook.Worksheets[WSnum].Cells[1, 1, 1, colCount].ColumnWidth = Convert.ToDouble(25);
                    for (int i = 1; i <= rowCount; i++)
                    {
                        XLCol = "A" + i.ToString();
                        workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Name = "Arial";
                        workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Size = 9;
                        if (workbook.Worksheets[WSnum].Cells[XLCol].Value != null)
                        {
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim().ToUpper() == "GSTIN")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Size = 11;
                            }
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim() == "Missing Records (Not found in Tally but exist in Software)")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Size = 12;
                            }
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim() == "Edited Records (Found in Tally & in Software both but change in some values)")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Size = 12;
                            }
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim() == "Amendment (Found in earlier period of Tally and Software with changes)")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Size = 12;
                            }
                        }
                        workbook.SaveAs(_NewFile, NativeExcel.XlFileFormat.xlExcel8);
                    }
                }
            }

            // CreditNote Mismatch
            sectno = "";
            _Output_DT = new DataTable();
            // Note sheets have eight columns, with no taxable value or GST. The number, date and
            // value columns take Note labels while still reading inum, idtstr and val from the
            // source.
            _Output_DT.Columns.Add(new DataColumn("Gstin"));
            _Output_DT.Columns.Add(new DataColumn("PartyName"));
            _Output_DT.Columns.Add(new DataColumn("NoteNo"));
            _Output_DT.Columns.Add(new DataColumn("NoteDate"));
            _Output_DT.Columns.Add(new DataColumn("NoteValue"));
            _Output_DT.Columns.Add(new DataColumn("PlaceofSupply"));
            _Output_DT.Columns.Add(new DataColumn("State"));
            _Output_DT.Columns.Add(new DataColumn("Nature"));
            _iRow_output = _Output_DT.NewRow();
            // Folds the purchase result into DataFlag3 before the credit note section resets
            // DataFlag.
            DataFlag3 = (DataFlag3 == 1) ? DataFlag3 : DataFlag;
            DataFlag = 0;
            for (int t = 1; _DS_Sales != null && t < _DS_CreditNote.Tables.Count; t++)
            {
                // Credit note blocks follow the same heading, label, data rows and two-blank-row
                // pattern as the invoice sheets.
                if (_DS_CreditNote.Tables[t].Rows.Count > 0)
                {
                    DataFlag = 1;
                    if (t == 2) sectno = "Missing Records (Not found in Tally but exist in Software)";
                    else if (t == 1) sectno = "Edited Records (Found in Tally & in Software both but change in some values)";
                    else if (t == 3) sectno = "Amendment (Found in earlier period of Tally and Software with changes)";
                    _iRow_output = _Output_DT.NewRow();
                    _iRow_output["Gstin"] = sectno;
                    _Output_DT.Rows.Add(_iRow_output);

                    _iRow_output = _Output_DT.NewRow();
                    _iRow_output["Gstin"] = "Gstin";
                    _iRow_output["PartyName"] = "Party Name";
                    _iRow_output["NoteNo"] = "Note No.";
                    _iRow_output["NoteDate"] = "Note Date";
                    _iRow_output["NoteValue"] = "Note Value";
                    _iRow_output["PlaceofSupply"] = "Place of Supply";
                    _iRow_output["State"] = "State";
                    _iRow_output["Nature"] = "Nature";
                    _Output_DT.Rows.Add(_iRow_output);

                    // On note tables only nature is supplied when absent; the source must still
                    // carry the other mapped columns.
                    if (!_DS_CreditNote.Tables[t].Columns.Contains("nature")) _DS_CreditNote.Tables[t].Columns.Add(new DataColumn("nature", typeof(string)));

                    foreach (DataRow _aRow in _DS_CreditNote.Tables[t].Rows)
                    {
                        _iRow_output = _Output_DT.NewRow();
                        _iRow_output["Gstin"] = _aRow["ctin"];
                        _iRow_output["PartyName"] = _aRow["cname"];
                        _iRow_output["NoteNo"] = _aRow["inum"];
                        _iRow_output["NoteDate"] = _aRow["idtstr"];
                        _iRow_output["NoteValue"] = _aRow["val"];
                        _iRow_output["PlaceofSupply"] = _aRow["pos_str"];
                        _iRow_output["State"] = _aRow["state_cd_str"];
                        _iRow_output["Nature"] = _aRow["nature"];
                        _Output_DT.Rows.Add(_iRow_output);
                    }
                    _iRow_output = _Output_DT.NewRow();
                    _Output_DT.Rows.Add(_iRow_output);
                    _iRow_output = _Output_DT.NewRow();
                    _Output_DT.Rows.Add(_iRow_output);
                }
            }
            if (DataFlag == 1)
            {
                ImportExportLibrary.ExcelLib _NewExcelLib = new ImportExportLibrary.ExcelLib();
                _NewExcelLib.FillTableInExcel(_NewFile, _Output_DT, "CreditNote_Mismatch", 0);

                NativeExcel.IWorkbook workbook = NativeExcel.Factory.OpenWorkbook(_NewFile);
                if (workbook != null)
                {
                    // Credit notes are styled on worksheet index 3, and the colCount of 8 limits
                    // the width and font ranges to columns A to H.
                    int WSnum = 3;
                    string XLCol = "A";
                    int rowCount = _Output_DT.Rows.Count;
                    int colCount = _Output_DT.Columns.Count;
                    workbook.Worksheets[WSnum].Cells[1, 1, 1, colCount].ColumnWidth = Convert.ToDouble(25);
                    for (int i = 1; i <= rowCount; i++)
                    {
                        XLCol = "A" + i.ToString();
                        workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Name = "Arial";
                        workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Size = 9;
                        if (workbook.Worksheets[WSnum].Cells[XLCol].Value != null)
                        {
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim().ToUpper() == "GSTIN")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Size = 11;
                            }
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim() == "Missing Records (Not found in Tally but exist in Software)")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Size = 12;
                            }
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim() == "Edited Records (Found in Tally & in Software both but change in some values)")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Size = 12;
                            }
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim() == "Amendment (Found in earlier period of Tally and Software with changes)")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Size = 12;
                            }
                        }
                        workbook.SaveAs(_NewFile, NativeExcel.XlFileFormat.xlExcel8);
                    }
                }
            }

            // DebitNote Mismatch
            sectno = "";
            // The debit note table repeats the eight-column note layout.
            _Output_DT = new DataTable();
            _Output_DT.Columns.Add(new DataColumn("Gstin"));
            _Output_DT.Columns.Add(new DataColumn("PartyName"));
            _Output_DT.Columns.Add(new DataColumn("NoteNo"));
            _Output_DT.Columns.Add(new DataColumn("NoteDate"));
            _Output_DT.Columns.Add(new DataColumn("NoteValue"));
            _Output_DT.Columns.Add(new DataColumn("PlaceofSupply"));
            _Output_DT.Columns.Add(new DataColumn("State"));
            _Output_DT.Columns.Add(new DataColumn("Nature"));
            _iRow_output = _Output_DT.NewRow();
            // Folds the credit note result into DataFlag3 before the debit note section resets
            // DataFlag.
            DataFlag3 = (DataFlag3 == 1) ? DataFlag3 : DataFlag;
            DataFlag = 0;
            for (int t = 1; _DS_Purchase != null && t < _DS_DebitNote.Tables.Count; t++)
            {
                if (_DS_DebitNote.Tables[t].Rows.Count > 0)
                {
                    DataFlag = 1;
                    if (t == 2) sectno = "Missing Records (Not found in Tally but exist in Software)";
                    else if (t == 1) sectno = "Edited Records (Found in Tally & in Software both but change in some values)";
                    else if (t == 3) sectno = "Amendment (Found in earlier period of Tally and Software with changes)";
                    _iRow_output = _Output_DT.NewRow();
                    _iRow_output["Gstin"] = sectno;
                    _Output_DT.Rows.Add(_iRow_output);

                    _iRow_output = _Output_DT.NewRow();
                    _iRow_output["Gstin"] = "Gstin";
                    _iRow_output["PartyName"] = "Party Name";
                    _iRow_output["NoteNo"] = "Note No.";
                    _iRow_output["NoteDate"] = "Note Date";
                    _iRow_output["NoteValue"] = "Note Value";
                    _iRow_output["PlaceofSupply"] = "Place of Supply";
                    _iRow_output["State"] = "State";
                    _iRow_output["Nature"] = "Nature";
                    _Output_DT.Rows.Add(_iRow_output);

                    if (!_DS_DebitNote.Tables[t].Columns.Contains("nature")) _DS_DebitNote.Tables[t].Columns.Add(new DataColumn("nature", typeof(string)));

                    foreach (DataRow _aRow in _DS_DebitNote.Tables[t].Rows)
                    {
                        _iRow_output = _Output_DT.NewRow();
                        _iRow_output["Gstin"] = _aRow["ctin"];
                        _iRow_output["PartyName"] = _aRow["cname"];
                        _iRow_output["NoteNo"] = _aRow["inum"];
                        _iRow_output["NoteDate"] = _aRow["idtstr"];
                        _iRow_output["NoteValue"] = _aRow["val"];
                        _iRow_output["PlaceofSupply"] = _aRow["pos_str"];
                        _iRow_output["State"] = _aRow["state_cd_str"];
                        _iRow_output["Nature"] = _aRow["nature"];
                        _Output_DT.Rows.Add(_iRow_output);
                    }
                    _iRow_output = _Output_DT.NewRow();
                    _Output_DT.Rows.Add(_iRow_output);
                    _iRow_output = _Output_DT.NewRow();
                    _Output_DT.Rows.Add(_iRow_output);
                }
            }
            if (DataFlag == 1)
            {
                // The debit note result is folded in inside this branch, since no later section
                // runs to fold it.
                DataFlag3 = (DataFlag3 == 1) ? DataFlag3 : DataFlag;
                ImportExportLibrary.ExcelLib _NewExcelLib = new ImportExportLibrary.ExcelLib();
                _NewExcelLib.FillTableInExcel(_NewFile, _Output_DT, "DebitNote_Mismatch", 0);

                NativeExcel.IWorkbook workbook = NativeExcel.Factory.OpenWorkbook(_NewFile);
                if (workbook != null)
                {
                    // Debit notes are styled on worksheet index 4.
                    int WSnum = 4;
                    string XLCol = "A";
                    int rowCount = _Output_DT.Rows.Count;
                    int colCount = _Output_DT.Columns.Count;
                    workbook.Worksheets[WSnum].Cells[1, 1, 1, colCount].ColumnWidth = Convert.ToDouble(25);
                    for (int i = 1; i <= rowCount; i++)
                    {
                        XLCol = "A" + i.ToString();
                        workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Name = "Arial";
                        workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Size = 9;
                        if (workbook.Worksheets[WSnum].Cells[XLCol].Value != null)
                        {
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim().ToUpper() == "GSTIN")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, colCount].Font.Size = 11;
                            }
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim() == "Missing Records (Not found in Tally but exist in Software)")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Size = 12;
                            }
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim() == "Edited Records (Found in Tally & in Software both but change in some values)")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Size = 12;
                            }
                            if (workbook.Worksheets[WSnum].Cells[XLCol].Value.ToString().Trim() == "Amendment (Found in earlier period of Tally and Software with changes)")
                            {
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Bold = true;
                                workbook.Worksheets[WSnum].Cells[i, 1, i, 1].Font.Size = 12;
                            }

                        }
                        workbook.SaveAs(_NewFile, NativeExcel.XlFileFormat.xlExcel8);
                    }
                }
            }

            // A workbook is sent only when at least one of the four sections wrote rows. Otherwise
            // the reply is a failed status with a fixed message.
            if (DataFlag3 == 1)
            {
                // The styled copy is reopened and saved into a MemoryStream, so its bytes can be
                // attached without keeping the file. stream.Length is cast to int, and the whole
                // file is read in one call.
                NativeExcel.IWorkbook workbook = NativeExcel.Factory.OpenWorkbook(_NewFile);
                System.IO.Stream stream = new System.IO.MemoryStream();
                workbook.SaveAs(stream, NativeExcel.XlFileFormat.xlExcel8);
                byte[] bytes = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(bytes, 0, (int)stream.Length);
                stream.Close();

                string _info = "MailSent";
                // _Mail is a page member, not a local. After setup it is put in
                // Session["Co_Mail"], so a later request in the same session can read the same
                // mail object.
                _Mail = new EvraNia.CoMailer.MailUtil(codeNo);
                _Mail.Subject = "Mismatch Excel";
                _Mail.Header = "Dear Sir/Madam,";
                _Mail.Body = "Dear User, Please check the mismatch report of invoices as per our data and GSTN data, fill the below form </br></br> </br></br>";
                _Mail.IsHtmlBody = true;
                _Mail.Footer = "";
                _Mail.AddFile(bytes, "Mismatch.xls");
                _Mail.MailFrom = "GST tally Import";
                string caller = RequestParams["caller"];
                // caller comes from RequestParams without a mandatory check and is passed as both
                // of the first two arguments. The returned string becomes the data path in the
                // reply, prefixed with "../../".
                _info = _Mail.RedirectString(caller, caller, -1, "", this);
                Session["Co_Mail"] = _Mail;
                json = "{ \"status\":\"true\", \"data\":\"../../" + _info + "\" }";
            }
            else json = "{ \"status\":\"failed\", \"data\":\"No Found For Excel\" }";
            // The copy is removed once the mail object holds its bytes, and also when no section
            // had rows.
            File.Delete(_NewFile);
        }
        catch (Exception ex)
        {
            // The message is placed between quotes as it stands, so this one catch reports
            // template, parse and builder errors alike.
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Mails the file at _DestinationFile to ToMail as an attachment named Mismatch.xls and returns
    /// whether SendMail reported success. Only an empty string counts as a blank address; it sets
    /// sMailSendingErr and returns false. The file is read before the try, so a read failure throws
    /// to the caller, while any exception from sending becomes false.
    /// </summary>
    private bool send_Mail(string ToMail, string _DestinationFile)
    {
        var toemail = ToMail;
        if (toemail == "")
        {
            Session["sMailSendingErr"] = "Email Address is blank";
            return false;
        }
        string sTo = toemail;
        bool functReturnValue = false;
        EvraNia.CoMailer.MailManagement _Mail = new EvraNia.CoMailer.MailManagement();
        EvraNia.CoMailer.MailStringBuilder sb = new EvraNia.CoMailer.MailStringBuilder();
        // The body is a blank line, two new lines and then a fixed sentence, built through
        // MailStringBuilder; its ToString result becomes MailBody.
        sb.AppendLine("", EvraNia.CoMailer.MailFormat.NewLine);
        sb.NewLine(2);
        sb.Append("Please find your Computation with this mail as a attachment PDF file format.");
        _Mail.MailSubject = "Excel";
        string CC = "Mismatch.xls";
        // The whole file is read into memory and wrapped in a MemoryStream for AddAttachment,
        // under the name held in CC.
        byte[] bytes = System.IO.File.ReadAllBytes(_DestinationFile);
        MemoryStream stream = new MemoryStream(bytes);
        _Mail.AddAttachment(stream, CC, "text/pdf");
        try
        {
            // sMailSendingErr is cleared before sending and then replaced with the mail object's
            // own error text. After a normal return it reflects this send only, and after an
            // exception it stays empty.
            Session["sMailSendingErr"] = "";
            _Mail.MailToAddress = sTo;
            _Mail.MailBody = sb.ToString();
            functReturnValue = _Mail.SendMail();
            Session["sMailSendingErr"] = _Mail.sMailSendingErr;
        }
        catch (Exception)
        {
            functReturnValue = false;
        }
        return functReturnValue;
    }

    #region

    #region "Import License"

    /// <summary>
    /// Reads the largest Year in tbl_co_AppDatabases for SoftId 16 from the OfficeDB connection and
    /// writes it as JSON. The scalar text goes in unquoted as the data value. When LastError is
    /// set, its carriage returns and line feeds are removed so the reply stays on one line.
    /// </summary>
    private void getExlImpMaxYr()
    {
        string err = "";
        EvraNia.CommFunctions.dataConnSQL dc = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0);
        string dat = dc.ExecSclrQryText("SELECT max([Year]) FROM tbl_co_AppDatabases WHERE SoftId=" + 16);
        if (!string.IsNullOrEmpty(dc.LastError))
            err = "{ \"status\":\"failed\", \"data\":" + dc.LastError.ToString().Replace("\r", "").Replace("\n", "") + "}";
        else
            err = "{ \"status\":\"success\", \"data\":" + dat + "}";
        WriteToEnd(err);
    }

    #endregion

    /// <summary>
    /// Asks Import_comman for rows matching formType, for and supply_type in the requested period
    /// and fyear, and writes them as a JSON array. fyear goes through Convert.ToInt32, which gives
    /// 0 for a null string and throws for non-numeric text.
    /// </summary>
    private void JsonLoad()
    {
        json = "";
        string formType = RequestParams["formType"];
        string For = RequestParams["for"];
        string supply_type = RequestParams["supply_type"];
        
        Import_comman ic = new Import_comman() { codeno = codeNo, period = RequestParams["period"], Year = Convert.ToInt32(RequestParams["fyear"]) };
        List<Dictionary<string, string>> data = ic.Jsonpage(formType, For, supply_type);
          
        // An empty list returns status invalid with a fixed message instead of an empty array.
        if (data.Count > 0)
        {
            // The settings produce compact output and keep null dictionary values as JSON nulls.
            Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(data, settings);
            json = "{\"status\":\"success\", \"data\": " + json + "}";
        }
        else json = "{\"status\":\"invalid\", \"msg\": \"this feature not available.\"}";
        WriteToEnd(json);
    }
    
    #endregion
}
