/*
 * Reads an uploaded Excel workbook, checks it against the request's GSTIN and financial year, and
 * turns its sheets into master and detail rows for storage. The reader is chosen by file
 * extension. Sheet names, header rows and trailing blank rows are then trimmed, and the master,
 * detail and state tables are loaded through usp_Gst_GSTR9 query type 31 on this.dcn. Each data
 * sheet is matched by position to a section whose layout depends on the "FormType" request value:
 * "9", "4X" or any other value. Problems go to dtJsonError2Show through InsertError, and the
 * database is written only when that table ends with no rows.
 */
namespace GSTRJson
{
    using System;
    using System.Collections.Specialized;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Web;

    /// <summary>
    /// Class GSTR9, made to perform json generation  method for GSTR9
    /// </summary>
    public partial class GSTR9 : GSTR
    {
        /// <summary>
        /// Expects _nC to carry "FormType", "gstin" and "finYear", and contxt to carry the workbook
        /// as its first posted file. Nothing is returned: results end up either in the master and
        /// detail tables bulk-inserted at the end or in dtJsonError2Show. Sheets are mapped to
        /// sections by index, so a workbook whose sheets are reordered feeds data into the wrong
        /// section.
        /// </summary>
        public void ImportGSTR9Xls(NameValueCollection _nC, HttpContext  contxt)
        {
            // A fresh error table is built on every call, so nothing recorded by an earlier import
            // carries over; its row count at the end decides whether anything is saved.
            this.dtJsonError2Show = new DataTable("JsonErrors");
            this.dtJsonError2Show.Columns.Add("ErrorDesc");
            this.dtJsonError2Show.Columns.Add("mst_id");
            this.dtJsonError2Show.Columns.Add("rowSrNo");
            this.dtJsonError2Show.Columns.Add("rInfo");

            string _extenSion = string.Empty;
            string[] cArray;

            if (contxt.Request.Files.Count == 0)
            {
                this.InsertError(-1, -1, string.Empty, "No file(s) received to import !");
            }

            DataSet dsJson = new DataSet();

            ImportExportLibrary.ExcelLib stExcel = new ImportExportLibrary.ExcelLib();

            // The extension is whatever follows the last '.'. A name without a dot yields the
            // whole name, which then fails the checks below and is rejected. Example:
            // "return.final.XLSX" splits into three parts and gives "XLSX", which ToLower turns
            // into an accepted "xlsx".
            cArray = contxt.Request.Files[0].FileName.Split('.');
            if (cArray.Length > 0)
            {
                _extenSion = cArray[cArray.Length - 1];
            }

            Stream fs = contxt.Request.Files[0].InputStream;

            // Both xlsx and xlsm go through the Open XML reader, whose AsDataSet gives one
            // DataTable per worksheet; the upload stream is closed once the data set is built.
            if (_extenSion.ToLower() == "xlsm" || _extenSion.ToLower() == "xlsx")
            {
                Excel.IExcelDataReader reader = Excel.ExcelReaderFactory.CreateOpenXmlReader(fs);
                dsJson = reader.AsDataSet();
                fs.Close();
            }
            else if (_extenSion.ToLower() == "xls")
            {
                // Legacy .xls files are accepted only for form type "4X"; for any other form type
                // the import stops with an error before reading anything.
                if (_nC["FormType"] == "4X")
                {
                    // Names are given to the read sheets by position: the first becomes "Read me",
                    // the second "Home" and so on. Sheets past the ninth keep their own worksheet
                    // name.
                    string[] tableList = new string[] { "Read me", "Home", "4A. B2B", "4B. B2BRC", "4C. URP", "4D. IMPS", "5. CMP-08", "6. Inward outward supplies", "7. TDS TCS Credit received" };
                    NativeExcel.IWorkbook iWorks = NativeExcel.Factory.OpenWorkbook(fs);
                    for (int x = 0; x < iWorks.Worksheets.Count; x++)
                    {
                        // NativeExcel worksheets are indexed from 1, hence x + 1. The range spans
                        // rows 1 to UsedRange.Rows.Count and columns 1 to UsedRange.Columns.Count
                        // + 1, so a sheet reporting 20 used rows and 9 used columns is read as a
                        // 20 by 10 block.
                        DataTable dt = iWorks.Worksheets[x + 1].Range[1, 1, iWorks.Worksheets[x + 1].UsedRange.Rows.Count, iWorks.Worksheets[x + 1].UsedRange.Columns.Count + 1].GetDataTable(false, false);
                        if (x < tableList.Length)
                        {
                            dt.TableName = tableList[x];
                        }
                        else
                        {
                            dt.TableName = iWorks.Worksheets[x + 1].Name;
                        }

                        dsJson.Tables.Add(dt);
                    }
                }
                else
                {
                    this.InsertError(-1, -1, string.Empty, "Invalid file received to import !");
                    return;
                }
            }
            else
            {
                this.InsertError(-1, -1, string.Empty, "Invalid file received to import !");
                return;
            }

            // Sheet names are trimmed so that the exact-name lookups of "Read Me", "ReadMe" and
            // "Home" below are not defeated by stray spaces.
            for (int i = 0; i < dsJson.Tables.Count; i++)
            {
                dsJson.Tables[i].TableName = dsJson.Tables[i].TableName.Trim();
            }

            // Only one of the two spellings is removed. After this step and the later removal of
            // "Home", the remaining sheets must line up by index with the section list built
            // further down.
            if (dsJson.Tables.Contains("Read Me"))
            {
                dsJson.Tables.Remove("Read Me");
            }
            else if (dsJson.Tables.Contains("ReadMe"))
            {
                dsJson.Tables.Remove("ReadMe");
            }

            // The GSTIN and period cells sit at fixed zero-based positions on the Home sheet that
            // differ by form type: row 6, columns 1 and 3 for "9"; row 6, columns 1 and 2 for
            // "4X"; row 5, columns 1 and 2 for any other type.
            string gst, dt2;
            if (_nC["FormType"] == "9")
            {
                gst = dsJson.Tables["Home"].Rows[6][1].ToString();
                dt2 = dsJson.Tables["Home"].Rows[6][3].ToString();
            }
            else if (_nC["FormType"] == "4X")
            {
                gst = dsJson.Tables["Home"].Rows[6][1].ToString();
                dt2 = dsJson.Tables["Home"].Rows[6][2].ToString();
            }
            else
            {
                gst = dsJson.Tables["Home"].Rows[5][1].ToString();
                dt2 = dsJson.Tables["Home"].Rows[5][2].ToString();
            }

            // A mismatch is only recorded here and the run carries on; the final save is skipped
            // whenever dtJsonError2Show holds any row.
            if (gst.Trim() != _nC["gstin"].Trim())
            {
                this.InsertError(2, -1, string.Empty, "GSTIN not match");
            }

            // The first four characters of the Home cell are compared with finYear as integers,
            // not as text, so surrounding spaces in either value do not change the result.
            if (Convert.ToInt32(dt2.Substring(0, 4)) != Convert.ToInt32(_nC["finYear"]))
            {
                this.InsertError(2, -1, string.Empty, "Financial Year not match");
            }

            // Home is dropped so that only data sheets remain, indexed from 0 in the order the
            // section list expects.
            dsJson.Tables.Remove("Home");

            // Trailing blank rows are removed from the bottom of each sheet upward. _isRowBlank
            // becomes true as soon as any non-empty cell is found, which ends the scan for that
            // sheet, so blank rows between data rows are kept. Example: a 12-row sheet whose last
            // two rows are empty loses rows 11 and 10 and stops at row 9.
            for (int j = 0; j < dsJson.Tables.Count; j++)
            {
                for (int i = dsJson.Tables[j].Rows.Count - 1; i >= 0; i--)
                {
                    bool _isRowBlank = false;
                    for (int k = 0; k < dsJson.Tables[j].Columns.Count; k++)
                    {
                        if (!string.IsNullOrEmpty(dsJson.Tables[j].Rows[i][k].ToString().Trim()))
                        {
                            _isRowBlank = true;
                            break;
                        }
                    }

                    if (_isRowBlank)
                    {
                        break;
                    }
                    else
                    {
                        dsJson.Tables[j].Rows.RemoveAt(i);
                    }
                }
            }

            // Query type 31, run with sCodeNo and the form type, returns tables that are used here
            // in order as master rows, detail rows and the state list passed to getPos. The import
            // edits these in memory rather than building new tables.
            DataSet dsMultiTables = this.dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@CodeNoNew~@FormType", 31, this.sCodeNo, _nC["FormType"]);

            // The tables are renamed to the names that are also passed to BulkInsertInDB at the
            // end.
            DataTable dtMst = dsMultiTables.Tables[0];
            dtMst.TableName = "tbl_gst_AnnualGSTR9";

            DataTable dtDetail = dsMultiTables.Tables[1];
            dtDetail.TableName = "tbl_gst_AnnualGSTR9Details";

            DataTable dtPos = dsMultiTables.Tables[2];
            dtPos.TableName = "TblState";

            // Each entry pairs a section name with the 1-based sheet row where its data starts.
            // The loop below removes that number minus one rows from the top of the matching
            // sheet, so "7" removes 6 leading rows and "1" removes none.
            string[,] tableAndHeadersRowNo;

            if (_nC["FormType"] == "9")
            {
                tableAndHeadersRowNo = new string[,]
                        { { "4 Outward","7" },{ "5 Outward","7" },{ "6 ITC availed","7" },{ "7 ITC Rev","7" },{ "8 Other ITC","7" },{ "9 Tax Paid","7" },{ "10 PY trans in current FY","6" }
                             ,{ "14 Differential tax","6" },{ "15 Demand & Refunds","8" },{ "16 Comp DS & Goods sent on appr","8" },{ "17 HSN Outward","6" },{ "18 HSN Inward","6" }};
            }
            else if (_nC["FormType"] == "4X")
            {
                tableAndHeadersRowNo = new string[,]
                        { { "4A. B2B","7"},{ "4B. B2BRC","7"},{ "4C. URP","7"},{ "4D. IMPS","7"},{ "5. CMP-08","1" },{ "6. Inward outward supplies","7"} };
            }
            else
            {
                tableAndHeadersRowNo = new string[,]
                        { { "Pt II","8"},{ "Pt III","7"},{ "Pt IV","7"},{ "Pt V","8"} };
            }

            // Length on a two-column array counts cells, so halving it gives the number of
            // sections: 12 for "9", 6 for "4X" and 4 otherwise. The sheet is taken by index l, not
            // looked up by _tableName, so the section name only chooses the parsing logic.
            for (int l = 0; l < tableAndHeadersRowNo.Length / 2; l++)
            {
                string _tableName = tableAndHeadersRowNo[l, 0];
                DataTable table = dsJson.Tables[l];
                int i = 0;
                string nMstId = string.Empty;

                if (_nC["FormType"] == "9")
                {
                    for (int x = Convert.ToInt32(tableAndHeadersRowNo[l, 1]); x > 1; x--)
                    {
                        table.Rows.RemoveAt(0);
                    }

                    dsJson.AcceptChanges();

                    // The section number is the first word of the name, so "10 PY trans in current
                    // FY" gives 10 and "17 HSN Outward" gives 17; it selects the case below.
                    int mst_id = Convert.ToInt32(_tableName.Split(' ')[0]);
                    switch (mst_id)
                    {
                        case 4:
                        case 5:
                            this.DeleteRowsInDetailTable(ref dtDetail, mst_id.ToString());

                            if (mst_id == 4)
                            {
                                // nMstId lists zero-based sheet rows to skip, wrapped in '~' so
                                // that a search for "~1~" cannot match the 1 inside "~12~". With
                                // "~8~12~13~", i = 8 finds "~8~" and is skipped, while i = 1 finds
                                // nothing and is imported.
                                nMstId = "~8~12~13~";
                                this.removeColumns(ref table, 10, 4, 3, 2, 0);
                            }
                            else if (mst_id == 5)
                            {
                                nMstId = "~6~11~12~13~";
                                this.removeColumns(ref table, 8, 2, 0);
                            }

                            while (i < table.Rows.Count)
                            {
                                if (nMstId.IndexOf("~" + i.ToString() + "~") < 0)
                                {
                                    DataRow drT = table.Rows[i];
                                    // Each kept row becomes a master row with serial i + 1, so
                                    // skipped rows leave gaps in the serials. The key is the
                                    // section number followed by the row's first cell, so section
                                    // 4 and cell "A" give "4A". Columns 1 to 5 supply the five
                                    // amounts.
                                    this.UpdateRowInTable(ref dtMst, this.sCodeNo, mst_id, i + 1, string.Empty, mst_id.ToString() + drT[0].ToString(), "M", this.cNvL(drT[1], 0m), this.cNvL(drT[2], 0m), this.cNvL(drT[3], 0m), this.cNvL(drT[4], 0m), this.cNvL(drT[5], 0m), _nC["FormType"], 1);
                                }

                                i++;
                            }

                            break;

                        case 6:
                            {
                                // Here the skip list is matched against j, which counts logical
                                // rows, while i walks physical sheet rows. The two drift apart
                                // whenever a heading row consumes the sub-rows below it.
                                nMstId = "~0~8~9~13~14~";

                                this.DeleteRowsInDetailTable(ref dtDetail, mst_id.ToString());

                                this.removeColumns(ref table, 8, 2, 0);

                                int j = 0;
                                while (i < table.Rows.Count)
                                {
                                    if (nMstId.IndexOf("~" + j.ToString() + "~") < 0)
                                    {
                                        DataRow drT = table.Rows[i];

                                        // Rows whose first cell is B, C, D or E head a group. The
                                        // heading row itself is stored with suffix "A", and the
                                        // next one or two sheet rows are read as its "B" and "C"
                                        // parts, all with serial j + 1.
                                        string isAss = (drT[0].ToString() == "B" || drT[0].ToString() == "C" || drT[0].ToString() == "D" || drT[0].ToString() == "E") ? "A" : string.Empty;

                                        this.UpdateRowInTable(ref dtMst, this.sCodeNo, mst_id, j + 1, isAss, mst_id.ToString() + drT[0].ToString() + isAss, "M", 0, this.cNvL(drT[2], 0m), this.cNvL(drT[3], 0m), this.cNvL(drT[4], 0m), this.cNvL(drT[5], 0m), _nC["FormType"], 1);

                                        // Example: heading "B" at i = 1 and j = 1 writes keys
                                        // "6BA", then "6BB" from i = 2 and "6BC" from i = 3; the
                                        // loop then continues with i = 4 and j = 2. An "E" heading
                                        // reads only a "B" part, so it consumes two sheet rows in
                                        // total.
                                        if (drT[0].ToString() == "B" || drT[0].ToString() == "C" || drT[0].ToString() == "D" || drT[0].ToString() == "E")
                                        {
                                            isAss = drT[0].ToString();
                                            i++;
                                            drT = table.Rows[i];
                                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, mst_id, j + 1, "B", mst_id.ToString() + isAss + "B", "M", 0, this.cNvL(drT[2], 0m), this.cNvL(drT[3], 0m), this.cNvL(drT[4], 0m), this.cNvL(drT[5], 0m), _nC["FormType"], 1);

                                            if (isAss != "E")
                                            {
                                                i++;
                                                drT = table.Rows[i];
                                                this.UpdateRowInTable(ref dtMst, this.sCodeNo, mst_id, j + 1, "C", mst_id.ToString() + isAss + "C", "M", 0, this.cNvL(drT[2], 0m), this.cNvL(drT[3], 0m), this.cNvL(drT[4], 0m), this.cNvL(drT[5], 0m), _nC["FormType"], 1);
                                            }
                                        }
                                    }

                                    i++;
                                    j++;
                                }
                            }

                            break;

                        case 7:
                            {
                                // Only columns 7 and 0 are dropped here; the remaining column 1
                                // later supplies the Remark text.
                                this.removeColumns(ref table, 7, 0);
                                this.DeleteRowsInDetailTable(ref dtDetail, mst_id.ToString());

                                // Sheet rows 0 to 6 are imported with serials 1 to 7, and every
                                // row is read without any skip list.
                                for (; i < 7; i++)
                                {
                                    DataRow drT = table.Rows[i];
                                    this.UpdateRowInTable(ref dtMst, this.sCodeNo, mst_id, i + 1, string.Empty, mst_id.ToString() + drT[0].ToString(), "M", 0, this.cNvL(drT[2], 0m), this.cNvL(drT[3], 0m), this.cNvL(drT[4], 0m), this.cNvL(drT[5], 0m), _nC["FormType"], 1);
                                }

                                int k = i;
                                // Every later row except the final two is imported with serial 8,
                                // because k stays fixed at 7. Each of these rows also gets its
                                // column 1 text stored as Remark on the returned master row.
                                for (; i < table.Rows.Count - 2; i++)
                                {
                                    DataRow drT = table.Rows[i];
                                    DataRow dtRow = this.UpdateRowInTable(ref dtMst, this.sCodeNo, mst_id, k + 1, string.Empty, mst_id.ToString() + drT[0].ToString(), "M", 0, this.cNvL(drT[2], 0m), this.cNvL(drT[3], 0m), this.cNvL(drT[4], 0m), this.cNvL(drT[5], 0m), _nC["FormType"], 1);
                                    dtRow["Remark"] = drT[1].ToString();
                                }
                            }

                            break;

                        case 8:
                            // Section 8 passes 0 as the first amount and takes four amounts from
                            // columns 1 to 4. Sheet rows 0, 1, 3 and 7 to 10 are skipped.
                            nMstId = "~0~1~3~7~8~9~10~";
                            this.removeColumns(ref table, 7, 2, 0);
                            this.DeleteRowsInDetailTable(ref dtDetail, mst_id.ToString());
                            for (; i < table.Rows.Count; i++)
                            {
                                if (nMstId.IndexOf("~" + i.ToString() + "~") < 0)
                                {
                                    DataRow drT = table.Rows[i];
                                    this.UpdateRowInTable(ref dtMst, this.sCodeNo, mst_id, i + 1, string.Empty, mst_id.ToString() + drT[0].ToString(), "M", 0, this.cNvL(drT[1], 0m), this.cNvL(drT[2], 0m), this.cNvL(drT[3], 0m), this.cNvL(drT[4], 0m), _nC["FormType"], 1);
                                }
                            }

                            break;

                        case 9:
                            this.removeColumns(ref table, 7, 2, 0);
                            this.DeleteRowsInDetailTable(ref dtDetail, mst_id.ToString());
                            // nMstId is still empty in this case, so IndexOf never finds a match
                            // and every remaining row is imported. The amounts passed are all
                            // zero, and the returned row's "TaxPayble" is then set from column 1.
                            for (; i < table.Rows.Count; i++)
                            {
                                if (nMstId.IndexOf("~" + i.ToString() + "~") < 0)
                                {
                                    DataRow drT = table.Rows[i];
                                    this.UpdateRowInTable(ref dtMst, this.sCodeNo, mst_id, i + 1, string.Empty, mst_id.ToString() + drT[0].ToString(), "M", 0, 0m, 0m, 0m, 0m, _nC["FormType"], 1)["TaxPayble"] = this.cNvL(drT[1], 0m);
                                }
                            }

                            break;

                        case 10:
                            // One sheet feeds several sections, which is why detail rows for 10 to
                            // 13 are cleared together. Each kept row's first cell, converted to an
                            // integer, becomes the mst_id and its text the key, always with serial
                            // 1. Sheet row 4 is skipped.
                            nMstId = "~4~";
                            this.removeColumns(ref table, 8, 2, 0);
                            this.DeleteRowsInDetailTable(ref dtDetail, "10~11~12~13");
                            for (; i < table.Rows.Count; i++)
                            {
                                if (nMstId.IndexOf("~" + i.ToString() + "~") < 0)
                                {
                                    DataRow drT = table.Rows[i];
                                    this.UpdateRowInTable(ref dtMst, this.sCodeNo, Convert.ToInt32(drT[0]), 1, string.Empty, drT[0].ToString(), "M", this.cNvL(drT[1], 0m), this.cNvL(drT[2], 0m), this.cNvL(drT[3], 0m), this.cNvL(drT[4], 0m), this.cNvL(drT[5], 0m), _nC["FormType"], 1);
                                }
                            }

                            break;

                        case 14:
                            this.removeColumns(ref table, 5, 2, 0);
                            this.DeleteRowsInDetailTable(ref dtDetail, mst_id.ToString());
                            // This sheet is read across its columns. Column 1 gives master row "A"
                            // with serial 1 and column 2 gives row "B" with serial 2. Sheet rows
                            // 1, 2, 0 and 3 supply the four amounts in that argument order, and
                            // row 4 supplies Interest. These keys carry no section number.
                            for (; i < 2; i++)
                            {
                                DataRow drInt = this.UpdateRowInTable(ref dtMst, this.sCodeNo, mst_id, i + 1, string.Empty, i == 0 ? "A" : "B", "M", 0, this.cNvL(table.Rows[1][i + 1], 0m), this.cNvL(table.Rows[2][i + 1], 0m), this.cNvL(table.Rows[0][i + 1], 0m), this.cNvL(table.Rows[3][i + 1], 0m), _nC["FormType"], 1);

                                drInt["Interest"] = table.Rows[4][i + 1];
                            }

                            break;

                        case 15:
                            this.removeColumns(ref table, 11, 10, 2, 0);
                            this.DeleteRowsInDetailTable(ref dtDetail, mst_id.ToString());
                            for (; i < table.Rows.Count; i++)
                            {
                                DataRow dro = table.Rows[i];
                                DataRow drInt = this.UpdateRowInTable(ref dtMst, this.sCodeNo, mst_id, i + 1, string.Empty, mst_id.ToString() + dro[0].ToString(), "M", 0, this.cNvL(dro[1], 0m), this.cNvL(dro[2], 0m), this.cNvL(dro[3], 0m), this.cNvL(dro[4], 0m), _nC["FormType"], 1);

                                // Rows after index 3 also carry Interest, Penalty and LateFees
                                // from columns 5 to 7; the first four rows store only the four
                                // amounts.
                                if (i > 3)
                                {
                                    drInt["Interest"] = this.cNvL(dro[5], 0m);
                                    drInt["Penalty"] = this.cNvL(dro[6], 0m);
                                    drInt["LateFees"] = this.cNvL(dro[7], 0m);
                                }
                            }

                            break;

                        case 16:
                            this.removeColumns(ref table, 8, 2, 0);
                            this.DeleteRowsInDetailTable(ref dtDetail, mst_id.ToString());
                            for (; i < table.Rows.Count; i++)
                            {
                                DataRow dro = table.Rows[i];
                                // Unlike sections 6 to 9, section 16 fills all five amounts, from
                                // columns 1 to 5.
                                this.UpdateRowInTable(ref dtMst, this.sCodeNo, mst_id, i + 1, string.Empty, mst_id.ToString() + dro[0].ToString(), "M", this.cNvL(dro[1], 0m), this.cNvL(dro[2], 0m), this.cNvL(dro[3], 0m), this.cNvL(dro[4], 0m), this.cNvL(dro[5], 0m), _nC["FormType"], 1);
                            }

                            break;

                        case 17:
                        case 18:
                            {
                                this.removeColumns(ref table, 14, 13, 0);

                                // Existing detail rows for the section are cleared only when the
                                // sheet still has rows, so an empty HSN sheet leaves the detail
                                // rows from query 31 untouched.
                                if (table.Rows.Count > 0)
                                {
                                    this.DeleteRowsInDetailTable(ref dtDetail, mst_id.ToString());
                                }

                                decimal _iAmt = 0, _cAmt = 0, _sAmt = 0, cessAmt = 0;
                                for (; i < table.Rows.Count; i++)
                                {
                                    DataRow drT = table.Rows[i];

                                    // Rows with "Delete" in the first cell are left out of both
                                    // the detail rows and the totals. They still count toward
                                    // Rows.Count, however, so a sheet holding only such rows still
                                    // clears the section and writes a zero-total master row.
                                    if (drT[0].ToString() == "Delete")
                                    {
                                        continue;
                                    }

                                    // Each HSN line becomes one detail row with RowSrNo 1 and
                                    // supply_type "out" for section 17 or "in" for section 18. The
                                    // values in columns 7 to 10 are both stored and added to the
                                    // running totals.
                                    DataRow drD = dtDetail.NewRow();
                                    drD["codeno"] = this.sCodeNo;
                                    drD["mst_id"] = mst_id;
                                    drD["RowSrNo"] = 1;
                                    drD["supply_type"] = mst_id == 17 ? "out" : "in";
                                    drD["HSNCode"] = this.cNb(drT[0]);
                                    drD["desc"] = this.cNb(drT[1]);
                                    drD["UQC"] = this.cNb(drT[2]);
                                    drD["TotQuantity"] = this.cNvL(drT[3]);
                                    drD["TxVal"] = this.cNvL(drT[4]);
                                    drD["isconcesstional"] = this.cNb(drT[5]);
                                    drD["TxRate"] = this.cNvL(drT[6]);
                                    drD["iamt"] = this.cNvL(drT[7]);

                                    _iAmt += this.cNvL(drT[7]);

                                    drD["camt"] = this.cNvL(drT[8]);
                                    _cAmt += this.cNvL(drT[8]);

                                    drD["samt"] = this.cNvL(drT[9]);
                                    _sAmt += this.cNvL(drT[9]);

                                    drD["CessAmt"] = this.cNvL(drT[10]);
                                    cessAmt += this.cNvL(drT[10]);

                                    drD["FormType"] = _nC["FormType"];

                                    dtDetail.Rows.Add(drD);
                                }

                                if (table.Rows.Count > 0)
                                {
                                    // The section gets a single master row with serial 1 and key
                                    // "17" or "18" that holds the totals, passed as _cAmt, _sAmt,
                                    // _iAmt and cessAmt in that order, the same order the 4X
                                    // totals use.
                                    this.UpdateRowInTable(ref dtMst, this.sCodeNo, mst_id, 1, string.Empty, mst_id.ToString(), "M", 0, _cAmt, _sAmt, _iAmt, cessAmt, _nC["FormType"], 1);
                                }
                            }

                            break;

                        default:
                            break;
                    }
                }
                else if (_nC["FormType"] == "4X")
                {
                    // For "4X" the header trim also stops when the sheet runs out of rows. A sheet
                    // left empty is skipped by the continue below before its detail rows are
                    // cleared, so that section keeps whatever query 31 loaded.
                    for (int x = Convert.ToInt32(tableAndHeadersRowNo[l, 1]); x > 1 && table.Rows.Count > 0; x--)
                    {
                        table.Rows.RemoveAt(0);
                    }

                    dsJson.AcceptChanges();

                    if (table.Rows.Count == 0)
                    {
                        continue;
                    }

                    DataRow dr;

                    // Each 4X case drops column 0, clears the detail rows for its mst_id and row
                    // serial, adds one detail row per sheet row with period 24, and writes a
                    // master row holding the sums. The totals are reset at the start of every case
                    // after "4A".
                    switch (_tableName)
                    {
                        case "4A. B2B":
                            this.DeleteRowsInDetailTable(ref dtDetail, 4, 1);
                            table.Columns.RemoveAt(0);

                            int k = 0;
                            decimal _totTxVal = 0, _totigst = 0, _totcgst = 0, _totsgst = 0, _toccess = 0;
                            while (k < table.Rows.Count)
                            {
                                dr = dtDetail.NewRow();
                                dr["codeno"] = this.sCodeNo;
                                dr["mst_id"] = 4;
                                dr["rowsrno"] = 1;
                                dr["FormType"] = "4X";
                                dr["ctin"] = table.Rows[k][0].ToString();
                                // For "4A" the place of supply goes through getPos with the state
                                // table, while 4B to 4D derive it from the cell text.
                                dr["pos"] = this.getPos(dtPos, table.Rows[k][1].ToString());
                                dr["txval"] = this.cNvL(table.Rows[k][3]);
                                _totTxVal += this.cNvL(table.Rows[k][3]);
                                dr["TxRate"] = this.cNvL(table.Rows[k][4]);
                                dr["iamt"] = this.cNvL(table.Rows[k][5]);
                                _totigst += this.cNvL(table.Rows[k][5]);
                                dr["camt"] = this.cNvL(table.Rows[k][6]);
                                _totcgst += this.cNvL(table.Rows[k][6]);
                                dr["samt"] = this.cNvL(table.Rows[k][7]);
                                _totsgst += this.cNvL(table.Rows[k][7]);
                                dr["CessAmt"] = this.cNvL(table.Rows[k][8]);
                                _toccess += this.cNvL(table.Rows[k][8]);
                                dr["period"] = 24;

                                dtDetail.Rows.Add(dr);
                                k++;
                            }

                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 4, 1, string.Empty, string.Empty, "M", _totTxVal, _totcgst, _totsgst, _totigst, _toccess, "4X", 1);

                            break;

                        case "4B. B2BRC":
                            table.Columns.RemoveAt(0);
                            this.DeleteRowsInDetailTable(ref dtDetail, 4, 2);

                            int p = 0;
                            _totTxVal = _totigst = _totcgst = _totsgst = _toccess = 0;
                            while (p < table.Rows.Count)
                            {
                                dr = dtDetail.NewRow();
                                dr["codeno"] = this.sCodeNo;
                                dr["mst_id"] = 4;
                                dr["rowsrno"] = 2;
                                dr["FormType"] = "4X";
                                dr["ctin"] = table.Rows[p][0].ToString();
                                // The first two characters are converted by cNvLI with a default
                                // of 0, and a result of "0" is blanked. PadLeft then turns that
                                // empty string into "00" and a single digit such as "7" into "07".
                                string _pos = this.cNb(table.Rows[p][1]);
                                if (_pos.Length > 2)
                                {
                                    _pos = _pos.Substring(0, 2);
                                }

                                _pos = Convert.ToString(this.cNvLI(_pos, 0));
                                _pos = _pos == "0" ? string.Empty : _pos;
                                dr["pos"] = _pos.PadLeft(2, '0');
                                dr["txval"] = this.cNvL(table.Rows[p][3]);
                                _totTxVal += this.cNvL(table.Rows[p][3]);
                                dr["TxRate"] = this.cNvL(table.Rows[p][4]);
                                dr["iamt"] = this.cNvL(table.Rows[p][5]);
                                _totigst += this.cNvL(table.Rows[p][5]);
                                dr["camt"] = this.cNvL(table.Rows[p][6]);
                                _totcgst += this.cNvL(table.Rows[p][6]);
                                dr["samt"] = this.cNvL(table.Rows[p][7]);
                                _totsgst += this.cNvL(table.Rows[p][7]);
                                dr["CessAmt"] = this.cNvL(table.Rows[p][8]);
                                _toccess += this.cNvL(table.Rows[p][8]);
                                dr["rchrg"] = "Y";
                                dr["period"] = 24;

                                dtDetail.Rows.Add(dr);
                                p++;
                            }

                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 4, 2, string.Empty, string.Empty, "M", _totTxVal, _totcgst, _totsgst, _totigst, _toccess, "4X", 1);

                            break;

                        case "4C. URP":
                            table.Columns.RemoveAt(0);

                            this.DeleteRowsInDetailTable(ref dtDetail, 4, 3);

                            int m = 0;
                            _totTxVal = _totigst = _totcgst = _totsgst = _toccess = 0;
                            while (m < table.Rows.Count)
                            {
                                dr = dtDetail.NewRow();
                                dr["codeno"] = this.sCodeNo;
                                dr["mst_id"] = 4;
                                dr["rowsrno"] = 3;
                                dr["FormType"] = "4X";
                                dr["pan"] = table.Rows[m][0].ToString();
                                // Reverse charge becomes "Y" only for the exact text "Yes"; any
                                // other value, including "yes" or a blank cell, gives "N".
                                dr["rchrg"] = table.Rows[m][1].ToString() == "Yes" ? "Y" : "N";
                                string _pos = this.cNb(table.Rows[m][2]);
                                if (_pos.Length > 2)
                                {
                                    _pos = _pos.Substring(0, 2);
                                }

                                _pos = Convert.ToString(this.cNvLI(_pos, 0));
                                _pos = _pos == "0" ? string.Empty : _pos;
                                // Unlike 4B and 4D, pos is stored without padding here, so a zero
                                // code stays empty and a single digit stays one character.
                                dr["pos"] = _pos;
                                dr["txval"] = this.cNvL(table.Rows[m][4]);
                                _totTxVal += this.cNvL(table.Rows[m][4]);
                                dr["TxRate"] = this.cNvL(table.Rows[m][5]);
                                dr["iamt"] = this.cNvL(table.Rows[m][6]);
                                _totigst += this.cNvL(table.Rows[m][6]);
                                dr["camt"] = this.cNvL(table.Rows[m][7]);
                                _totcgst += this.cNvL(table.Rows[m][7]);
                                dr["samt"] = this.cNvL(table.Rows[m][8]);
                                _totsgst += this.cNvL(table.Rows[m][8]);
                                dr["CessAmt"] = this.cNvL(table.Rows[m][9]);
                                _toccess += this.cNvL(table.Rows[m][9]);
                                dr["period"] = 24;

                                dtDetail.Rows.Add(dr);
                                m++;
                            }

                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 4, 3, string.Empty, string.Empty, "M", _totTxVal, _totcgst, _totsgst, _totigst, _toccess, "4X", 1);

                            break;

                        case "4D. IMPS":
                            table.Columns.RemoveAt(0);

                            this.DeleteRowsInDetailTable(ref dtDetail, 4, 4);

                            int n = 0;
                            // This sheet has no central or state tax columns, so _totcgst and
                            // _totsgst stay at the 0 set here and the master row receives zeros
                            // for them.
                            _totTxVal = _totigst = _totcgst = _totsgst = _toccess = 0;
                            while (n < table.Rows.Count)
                            {
                                dr = dtDetail.NewRow();
                                dr["codeno"] = this.sCodeNo;
                                dr["mst_id"] = 4;
                                dr["rowsrno"] = 4;
                                dr["FormType"] = "4X";
                                string _pos = this.cNb(table.Rows[n][0]);
                                if (_pos.Length > 2)
                                {
                                    _pos = _pos.Substring(0, 2);
                                }

                                _pos = Convert.ToString(this.cNvLI(_pos, 0));
                                _pos = _pos == "0" ? string.Empty : _pos;
                                dr["pos"] = _pos.PadLeft(2, '0');
                                dr["txval"] = this.cNvL(table.Rows[n][1]);
                                _totTxVal += this.cNvL(table.Rows[n][1]);
                                dr["TxRate"] = this.cNvL(table.Rows[n][2]);
                                dr["iamt"] = this.cNvL(table.Rows[n][3]);
                                _totigst += this.cNvL(table.Rows[n][3]);
                                dr["CessAmt"] = this.cNvL(table.Rows[n][4]);
                                _toccess += this.cNvL(table.Rows[n][4]);
                                dr["period"] = 24;

                                dtDetail.Rows.Add(dr);
                                n++;
                            }

                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 4, 4, string.Empty, string.Empty, "M", _totTxVal, _totcgst, _totsgst, _totigst, _toccess, "4X", 1);

                            break;

                        case "6. Inward outward supplies":
                            table.Columns.RemoveAt(0);
                            this.DeleteRowsInDetailTable(ref dtDetail, 6, 1);

                            int o = 0;
                            _totTxVal = _totigst = _totcgst = _totsgst = _toccess = 0;
                            while (o < table.Rows.Count)
                            {
                                dr = dtDetail.NewRow();
                                dr["codeno"] = this.sCodeNo;
                                dr["mst_id"] = 6;
                                dr["rowsrno"] = 1;
                                dr["FormType"] = "4X";
                                // A row is stored only when column 3, 5 or 6 is nonzero after
                                // cNvL. Rows with values only in other columns are dropped and add
                                // nothing to the totals.
                                if (this.cNvL(table.Rows[o][3]) != 0 || this.cNvL(table.Rows[o][5]) != 0 || this.cNvL(table.Rows[o][6]) != 0)
                                {
                                    dr["txval"] = this.cNvL(table.Rows[o][3]);
                                    _totTxVal += this.cNvL(table.Rows[o][3]);
                                    dr["TxRate"] = this.cNvL(table.Rows[o][2]);
                                    dr["iamt"] = this.cNvL(table.Rows[o][4]);
                                    _totigst += this.cNvL(table.Rows[o][4]);
                                    dr["camt"] = this.cNvL(table.Rows[o][5]);
                                    _totcgst += this.cNvL(table.Rows[o][5]);
                                    dr["samt"] = this.cNvL(table.Rows[o][6]);
                                    _totsgst += this.cNvL(table.Rows[o][6]);
                                    dr["CessAmt"] = this.cNvL(table.Rows[o][7]);
                                    _toccess += this.cNvL(table.Rows[o][7]);
                                    dr["period"] = 24;

                                    dtDetail.Rows.Add(dr);
                                }

                                o++;
                            }

                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 6, 1, string.Empty, string.Empty, "M", _totTxVal, _totcgst, _totsgst, _totigst, _toccess, "4X", 1);

                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    // Any other form type reads fixed cells: each figure comes from a hard-coded
                    // zero-based row and column of its part sheet, so rows inserted into or
                    // removed from the template shift every value. Every row written here carries
                    // form type "9A".
                    switch (_tableName)
                    {
                        case "Pt II":
                            // Sheet rows 7, 8 and 9 share section 6, serial 1 and key "6A" and are
                            // told apart by the sub-codes "A", "B" and "C"; row 10 becomes "6B"
                            // with serial 2. Each takes two amounts from columns 6 and 7 and its
                            // "trnovr" from column 4.
                            DataRow dr = table.Rows[7];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 6, 1, "A", "6A", "M", 0, this.cNvL(dr[6], 0m), this.cNvL(dr[7], 0m), 0m, 0m, "9A", 1)["trnovr"] = this.cNvL(dr[4], 0m);

                            dr = table.Rows[8];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 6, 1, "B", "6A", "M", 0, this.cNvL(dr[6], 0m), this.cNvL(dr[7], 0m), 0m, 0m, "9A", 1)["trnovr"] = this.cNvL(dr[4], 0m);

                            dr = table.Rows[9];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 6, 1, "C", "6A", "M", 0, this.cNvL(dr[6], 0m), this.cNvL(dr[7], 0m), 0m, 0m, "9A", 1)["trnovr"] = this.cNvL(dr[4], 0m);

                            dr = table.Rows[10];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 6, 2, string.Empty, "6B", "M", 0, this.cNvL(dr[6], 0m), this.cNvL(dr[7], 0m), 0m, 0m, "9A", 1)["trnovr"] = this.cNvL(dr[4], 0m);

                            dr = table.Rows[15];
                            // Rows 15 to 17 and 21 to 22 fill sections 7 and 8, each with five
                            // amounts from columns 3 to 7.
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 7, 1, string.Empty, "7A", "M", this.cNvL(dr[3], 0m), this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), this.cNvL(dr[7], 0m), "9A", 1);

                            dr = table.Rows[16];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 7, 2, string.Empty, "7B", "M", this.cNvL(dr[3], 0m), this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), this.cNvL(dr[7], 0m), "9A", 1);

                            dr = table.Rows[17];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 7, 3, string.Empty, "7C", "M", this.cNvL(dr[3], 0m), this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), this.cNvL(dr[7], 0m), "9A", 1);

                            dr = table.Rows[21];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 8, 1, string.Empty, "8A", "M", this.cNvL(dr[3], 0m), this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), this.cNvL(dr[7], 0m), "9A", 1);

                            dr = table.Rows[22];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 8, 2, string.Empty, "8B", "M", this.cNvL(dr[3], 0m), this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), this.cNvL(dr[7], 0m), "9A", 1);

                            break;

                        case "Pt III":
                            // Part III is a single column of figures: column 3 of rows 7, 8, 6 and
                            // 9 supplies the four amounts in that argument order, and rows 10 and
                            // 11 give interest and LateFees.
                            DataRow dr3 = this.UpdateRowInTable(ref dtMst, this.sCodeNo, 9, 1, string.Empty, "9A", "M", 0, this.cNvL(table.Rows[7][3], 0m), this.cNvL(table.Rows[8][3], 0m), this.cNvL(table.Rows[6][3], 0m), this.cNvL(table.Rows[9][3], 0m), "9A", 1);
                            dr3["interest"] = this.cNvL(table.Rows[10][3], 0m);
                            dr3["LateFees"] = this.cNvL(table.Rows[11][3], 0m);

                            break;

                        case "Pt IV":
                            dr = table.Rows[6];
                            // Rows 6 to 9 fill sections 10 to 13, one row each, with "trnovr"
                            // taken from column 3.
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 10, 1, string.Empty, "10A", "M", 0, this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), 0m, 0m, "9A", 1)["trnovr"] = this.cNvL(dr[3], 0m);

                            dr = table.Rows[7];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 11, 1, string.Empty, "11A", "M", 0, this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), this.cNvL(dr[7], 0m), "9A", 1)["trnovr"] = this.cNvL(dr[3], 0m);

                            dr = table.Rows[8];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 12, 1, string.Empty, "12A", "M", 0, this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), 0m, 0m, "9A", 1)["trnovr"] = this.cNvL(dr[3], 0m);

                            dr = table.Rows[9];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 13, 1, string.Empty, "13A", "M", 0, this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), this.cNvL(dr[7], 0m), "9A", 1)["trnovr"] = this.cNvL(dr[3], 0m);

                            // Sections 14A and 14B read the same rows 14 to 18, from column 3 and
                            // from column 5 respectively, with row 18 supplying interest.
                            DataRow dr2A1 = this.UpdateRowInTable(ref dtMst, this.sCodeNo, 14, 1, string.Empty, "14A", "M", 0, this.cNvL(table.Rows[15][3], 0m), this.cNvL(table.Rows[16][3], 0m), this.cNvL(table.Rows[14][3], 0m), this.cNvL(table.Rows[17][3], 0m), "9A", 1);

                            dr2A1["interest"] = this.cNvL(table.Rows[18][3], 0m);

                            DataRow dr2A2 = this.UpdateRowInTable(ref dtMst, this.sCodeNo, 14, 2, string.Empty, "14B", "M", 0, this.cNvL(table.Rows[15][5], 0m), this.cNvL(table.Rows[16][5], 0m), this.cNvL(table.Rows[14][5], 0m), this.cNvL(table.Rows[17][5], 0m), "9A", 1);

                            dr2A2["interest"] = this.cNvL(table.Rows[18][5], 0m);
                            break;

                        case "Pt V":
                            dr = table.Rows[7];
                            // Rows 7 to 13 become 15A to 15G with serials 1 to 7, and only rows 11
                            // to 13 also set interest, Penalty and LateFees from columns 7 to 9.
                            // Rows 17 and 18 then become 16A and 16B.
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 15, 1, string.Empty, "15A", "M", 0, this.cNvL(dr[3], 0m), this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), "9A", 1);

                            dr = table.Rows[8];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 15, 2, string.Empty, "15B", "M", 0, this.cNvL(dr[3], 0m), this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), "9A", 1);

                            dr = table.Rows[9];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 15, 3, string.Empty, "15C", "M", 0, this.cNvL(dr[3], 0m), this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), "9A", 1);

                            dr = table.Rows[10];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 15, 4, string.Empty, "15D", "M", 0, this.cNvL(dr[3], 0m), this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), "9A", 1);

                            dr = table.Rows[11];
                            DataRow dr2B = this.UpdateRowInTable(ref dtMst, this.sCodeNo, 15, 5, string.Empty, "15E", "M", 0, this.cNvL(dr[3], 0m), this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), "9A", 1);

                            dr2B["interest"] = this.cNvL(dr[7], 0m);
                            dr2B["Penalty"] = this.cNvL(dr[8], 0m);
                            dr2B["LateFees"] = this.cNvL(dr[9], 0m);

                            dr = table.Rows[12];
                            DataRow dr2C = this.UpdateRowInTable(ref dtMst, this.sCodeNo, 15, 6, string.Empty, "15F", "M", 0, this.cNvL(dr[3], 0m), this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), "9A", 1);

                            dr2C["interest"] = this.cNvL(dr[7], 0m);
                            dr2C["Penalty"] = this.cNvL(dr[8], 0m);
                            dr2C["LateFees"] = this.cNvL(dr[9], 0m);

                            dr = table.Rows[13];
                            DataRow dr2D = this.UpdateRowInTable(ref dtMst, this.sCodeNo, 15, 7, string.Empty, "15G", "M", 0, this.cNvL(dr[3], 0m), this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), "9A", 1);

                            dr2D["interest"] = this.cNvL(dr[7], 0m);
                            dr2D["Penalty"] = this.cNvL(dr[8], 0m);
                            dr2D["LateFees"] = this.cNvL(dr[9], 0m);

                            dr = table.Rows[17];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 16, 1, string.Empty, "16A", "M", 0, this.cNvL(dr[3], 0m), this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), "9A", 1);

                            dr = table.Rows[18];
                            this.UpdateRowInTable(ref dtMst, this.sCodeNo, 16, 2, string.Empty, "16B", "M", 0, this.cNvL(dr[3], 0m), this.cNvL(dr[4], 0m), this.cNvL(dr[5], 0m), this.cNvL(dr[6], 0m), "9A", 1);

                            break;

                        default:
                            break;
                    }
                }
            }

            // This commits changes only on the source sheets; dtMst and dtDetail belong to
            // dsMultiTables and are not affected.
            dsJson.AcceptChanges();

            DataView vt = dtMst.DefaultView;
            // HSN checks run only when master rows for section 17 or 18 with eSource 'M' exist.
            // ValidateHSN receives a copy of the matching detail rows made by ToTable. The same
            // DefaultView objects are filtered again for section 18, and the last filters stay set
            // on both tables after this step.
            vt.RowFilter = "mst_id=17 and eSource='M'";

            DataView dv = dtDetail.DefaultView;

            if (vt.Count > 0)
            {
                dv.RowFilter = "mst_id=17";
                this.ValidateHSN(dv.ToTable().DefaultView);
            }

            vt = dtMst.DefaultView;
            vt.RowFilter = "mst_id=18 and eSource='M'";

            if (vt.Count > 0)
            {
                dv.RowFilter = "mst_id=18";
                this.ValidateHSN(dv.ToTable().DefaultView);
            }

            // Saving happens only when no error was recorded anywhere above. Query type 32 runs
            // first, the master and detail tables are then bulk-inserted, and for form types other
            // than "4X" query type 29 runs last.
            if (this.dtJsonError2Show.Rows.Count == 0)
            {
                this.dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType", 32, this.sCodeNo, _nC["FormType"]);
                this.BulkInsertInDB("tbl_gst_AnnualGSTR9", dtMst);
                this.BulkInsertInDB("tbl_gst_AnnualGSTR9Details", dtDetail);
                if (_nC["FormType"] != "4X")
                {
                    this.dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@CodeNoNew~@FormType", 29, this.sCodeNo, _nC["FormType"]);
                }
            }
        }
    }
}
