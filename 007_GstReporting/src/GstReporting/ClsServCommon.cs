/*
 * Imports GSTR-3B and HSN-summary spreadsheets into the tax database. For 3B, a workbook is read
 * into a DataSet, either uploaded or taken from an emailed zip; xlsm pages are first cut into
 * sections and reshaped. Its GSTIN and month are checked against the client, each sheet's rows are
 * matched by description to master rows from usp_gst_Gstr_3B, and the matched amounts are written
 * by a delete, a bulk insert and a duplicate cleanup inside one transaction. For HSN summaries,
 * the sheet is converted into typed rows and validated into an error table, or sent to the server
 * for validation when large, and saved after the old rows are deleted. Instance fields carry state
 * between steps: errpoint names the current stage for error text, resultsetcount passes the sheet
 * count to BulkInsert, dctmismatchstate holds alternate state spellings, and dterr1 collects
 * monthly HSN errors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Transactions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using GSTExtLib;
using GSTExtLib.Sql;
using EvraNia;
using EvraNia.CommFunctions;
using EvraNia.Function;
using Coffice = EvraNia.Coffice;
using HttpContext = System.Web.HttpContext;
using HttpRequest = System.Web.HttpRequest;
using ImportExportLibrary;
using Newtonsoft.Json;
using Excel;
using ICSharpCode.SharpZipLib.Zip;
using GSTExtLib.Utility;
using ICSharpCode.SharpZipLib.Core;
using System.Data.OleDb;
using Gst_XLimport;

namespace GstReporting
{
    public class ClsServCommon
    {
        #region New GSTR3B excel import Method

        /// <summary>
        /// Reads the first uploaded file as a 3B workbook; filename holds the extension (xlsx, xls
        /// or xlsm), not a name. The steps run in a fixed order: read, check the sheet count,
        /// validate GSTIN and month, name the sheets, fetch master rows, convert, compare CGST with
        /// SGST, then replace the stored month. An unrecognised extension leaves resultSet empty,
        /// so the sheet-count check rejects it. Exceptions become a failed JSON reply whose text
        /// starts with errpoint, the last stage that set it.
        /// </summary>
        public string New_GSTR3BExcelImport(int finYear, int period, string codeno, HttpRequest Request, string filename)
        {
            string result = string.Empty;

            DataSet dsComparableKey = new DataSet();
            DataSet dsConvertedData = new DataSet();

            string XlType = string.Empty;
            try
            {

                // Returns before any reading or database work when nothing was uploaded.
                if (Request.Files.Count == 0)
                {
                    result = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
                    return result;
                }

                ExcelLib Excel = new ExcelLib();
                DataSet resultSet = new DataSet();
                DataTable dt = new DataTable();

                if (filename.ToLower() == "xlsx")
                {
                    XlType = "xlsx";
                    Stream xlsxstream = Request.Files[0].InputStream;
                    // The Open XML reader builds one DataTable per worksheet; the stream is closed
                    // once the DataSet has been built.
                    resultSet = ExcelReaderFactory.CreateOpenXmlReader(xlsxstream).AsDataSet();
                    

                    xlsxstream.Close();
                }
                else if (filename.ToLower() == "xls")
                {
                    XlType = "xls";

                    byte[] data = new byte[4096];

                    // The upload is copied through a 4 KB buffer into a MemoryStream, which is
                    // rewound to position 0 so FillExcelInDs reads the workbook from its first
                    // byte.
                    using (MemoryStream stream = new MemoryStream())
                    {
                        StreamUtils.Copy(Request.Files[0].InputStream, stream, data);
                        stream.Position = 0;
                        resultSet = Excel.FillExcelInDs(stream);
                        
                    }

                    
                }
                else if (filename.ToLower() == "xlsm")
                {
                    XlType = "xlsm";
                    Stream xlsxstream = Request.Files[0].InputStream;
                    IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(xlsxstream);
                    DataSet conxltable = new DataSet();

                    conxltable = excelReader.AsDataSet();

                    xlsxstream.Close();

                    // An xlsm workbook carries the return on one page. ConvertSinglePGTo3BTables
                    // cuts that page into section tables and appends the workbook's last sheet,
                    // giving the same seven-table shape as an xlsx file.
                    resultSet = ConvertSinglePGTo3BTables(conxltable);
                }

                // Kept in a field because BulkInsert, reached later through
                // DeleteandInsertBulkData, writes point_5_1 only when the workbook had seven
                // sheets.
                resultsetcount = resultSet.Tables.Count;

                // Six sheets is the smaller layout, which has no 5.1 sheet; fewer sheets means the
                // file is not taken as a 3B workbook.
                if (resultSet.Tables.Count < 6)
                {
                    result = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                    return result;
                }

                // Only the first sheet is inspected. ValidateClientInfo returns "success" or an
                // empty string, and on a mismatch it sets errpoint to "Month and GSTIN ", so the
                // reply reads "Month and GSTIN Information Should be Correct!".
                string validateresult = ValidateClientInfo(resultSet.Tables[0], finYear, period, codeno, XlType);
                //checks client is correct excel for that client
                if (validateresult != "success")
                {
                    result = "{ \"status\":\"failed\", \"data\":\"" + errpoint + "Information Should be Correct!\"}";
                    return result;
                }

                // Sheets are named by position so that ConvertImpoXl can switch on the names. With
                // six sheets there is no point5_1, and the fifth sheet becomes point6_1. With more
                // than seven sheets no renaming happens.
                if (resultSet.Tables.Count == 7)
                {
                    resultSet.Tables[0].TableName = "point3_1";
                    resultSet.Tables[1].TableName = "point3_2";
                    resultSet.Tables[2].TableName = "point4";
                    resultSet.Tables[3].TableName = "point5";
                    resultSet.Tables[4].TableName = "point5_1";
                    resultSet.Tables[5].TableName = "point6_1";
                    resultSet.Tables[6].TableName = "xlstatelist";
                }
                else if (resultSet.Tables.Count == 6)
                {
                    resultSet.Tables[0].TableName = "point3_1";
                    resultSet.Tables[1].TableName = "point3_2";
                    resultSet.Tables[2].TableName = "point4";
                    resultSet.Tables[3].TableName = "point5";
                    resultSet.Tables[4].TableName = "point6_1";
                    resultSet.Tables[5].TableName = "xlstatelist";
                }



                // Fetches the master rows (descriptions with ids) for the period. ConvertImpoXl
                // finds them by the table names point_3_1, point_3_2_list, statelist and so on, so
                // those names must have been assigned.
                dsComparableKey = GetGstr_3B_List_DataEx_XLSM(finYear, period, codeno, XlType);

                // Produces rows shaped like the master tables, carrying codeno, period, mst_id and
                // id. Sheet rows whose description matches no master row are dropped.
                dsConvertedData = ConvertImpoXl(dsComparableKey, resultSet, period, codeno);

                DataSet dsexceptionrows;
                // A true result means some row in 3.1, 4 or 5.1 has unequal CGST and SGST. Those
                // rows go back as JSON under status "missmatch" and nothing is written. Otherwise
                // the stored month is replaced.
                if (!CheckCgstSgstAmtDiff(dsConvertedData, out dsexceptionrows))
                {
                    DeleteandInsertBulkData(dsConvertedData, finYear, period, codeno);                    
                }
                else
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    settings.Formatting = Formatting.None;
                    settings.NullValueHandling = NullValueHandling.Include;
                    result = JsonConvert.SerializeObject(dsexceptionrows, settings);
                    result = "{\"status\":\"missmatch\",\"data\":" + result + "}";
                    return result;
                }

                string successmsg = "successfull";

                result = "{\"status\":\"success\",\"data\":\"" + successmsg + "\"}";
            }
            catch (FormatException)
            {
                // A non-numeric amount cell hit by Convert.ToDecimal in ConvertImpoXl lands here.
                // errpoint still names the section being converted, giving for example "Check
                // Point 4 :-Input Value not in Correct Format".
                string FormatMsg = "Input Value not in Correct Format";
                result = "{ \"status\":\"failed\", \"data\":\"" + errpoint + FormatMsg + "\"}";
            }
            catch (Exception ex)
            {
                // The 3.2 place-of-supply check throws with an empty message. In that case the
                // reply text is errpoint alone, which already holds the full explanation.
                string mssg = ex.Message;
                result = "{ \"status\":\"failed\", \"data\":\"" + errpoint + mssg + "\"}";
            }

            return result;
        }




        /// <summary>
        /// Compares the GSTIN and month printed on the first sheet with the client's GSTIN and the
        /// requested period, both trimmed and lower-cased. Cell positions differ by type
        /// (zero-based rows, column 1 for GSTIN, column 5 for month): xlsx reads GSTIN at row 5 and
        /// month at row 3, xls at rows 3 and 2, and xlsm at rows 4 and 5. Returns "success" on a
        /// match and an empty string otherwise. A sheet with too few rows throws
        /// IndexOutOfRangeException to the caller.
        /// </summary>
        string ValidateClientInfo(DataTable dt3b3_1, int finyear, int period, string codeno, string xltype)
        {
            try
            {
                string result = string.Empty;
                string GSTINNo = string.Empty;
                string XlMonth = string.Empty;
                string month = string.Empty;

                Coffice c = new Coffice();
                // Looks up the client record by codeno; its GSTIN is the value the sheet must
                // carry.
                var dt = c.GetClientDetailDro("Name", codeno, 0);
                string clientgstinNo = Convert.ToString(dt["GSTIN"]).Trim().ToLower();


                if (xltype == "xlsx")
                {
                    GSTINNo = (Convert.ToString(dt3b3_1.Rows[5][1])).Trim().ToLower();
                }
                else if (xltype == "xls")
                {
                    GSTINNo = (Convert.ToString(dt3b3_1.Rows[3][1])).Trim().ToLower();
                }
                else if (xltype == "xlsm")
                {
                    GSTINNo = (Convert.ToString(dt3b3_1.Rows[4][1])).Trim().ToLower();
                }

                // Only the month name is used, so the year does not change the result. Period 4
                // gives "April" in the current culture, compared as "april". A period outside 1 to
                // 12 throws ArgumentOutOfRangeException.
                month = new DateTime(2017, period, 1).ToString("MMMM");

                if (xltype == "xlsx")
                {
                    XlMonth = Convert.ToString(dt3b3_1.Rows[3][5]).Trim().ToLower();
                }
                else if (xltype == "xls")
                {
                    XlMonth = Convert.ToString(dt3b3_1.Rows[2][5]).Trim().ToLower();
                }
                else if (xltype == "xlsm")
                {
                    XlMonth = (Convert.ToString(dt3b3_1.Rows[5][5])).Trim().ToLower();

                }

                // Both values must match. An unrecognised xltype leaves XlMonth empty, and an
                // empty string never equals a month name, so the check fails.
                if (month.ToLower() == XlMonth && clientgstinNo == GSTINNo)
                {
                    result = "success";
                }
                else
                {
                    // Set only on failure; the caller puts it in front of its error text.
                    errpoint = "Month and GSTIN ";
                }

                return result;
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// Fills an empty clone of the master DataSet, so output tables have the master's columns
        /// and names. Sheets point3_1, point3_2, point4, point5 and point5_1 fill point_3_1 through
        /// point_5_1. No case matches xlstatelist or point6_1, so they are ignored, and master
        /// tables with no matching sheet stay empty. Each case adds codeno and period columns to
        /// its output table, so a sheet name may appear only once per call; a second Add of the
        /// same column throws DuplicateNameException. errpoint is set per section so that a failed
        /// conversion names the section.
        /// </summary>
        DataSet ConvertImpoXl(DataSet comparblDs, DataSet impoXlDS, int period, string codeno)
        {
            DataSet convtedXlDs = comparblDs.Clone();

            // Lower-cased alternate spellings of state names, mapped to the code strings that
            // GetPoint3B3_2StateId returns without consulting the state list. The dictionary is
            // rebuilt on every call, so it exists before the 3.2 sheet is read.
            dctmismatchstate = new Dictionary<String, string>();
            dctmismatchstate.Add("Andaman & Nicobar Islands".ToLower(), "35");
            dctmismatchstate.Add("Dadra & Nagar Haveli".ToLower(), "26");
            dctmismatchstate.Add("Daman & Diu".ToLower(), "25");
            dctmismatchstate.Add("Jammu & Kashmir".ToLower(), "01");
            dctmismatchstate.Add("Lakshdweep".ToLower(), "31");
            dctmismatchstate.Add("Telengana".ToLower(), "36");

            try
            {
                foreach (DataTable dt in impoXlDS.Tables)
                {
                    if (dt.TableName == "xlstatelist")
                    {
                        continue;
                    }

                    string leg_txpr = string.Empty;

                    DataRow drCnvrtSheet = null;
                    switch (dt.TableName)
                    {
                        case "point3_1":
                            errpoint = "Check Point 3.1 :-";
                            leg_txpr = "3B3_1";
                            convtedXlDs.Tables["point_3_1"].Columns.Add("codeno", typeof(string));
                            convtedXlDs.Tables["point_3_1"].Columns.Add("period", typeof(int));
                            foreach (DataRow basicSheetRow in dt.Rows)
                            {
                                // Matches the description against the 3.1 master, ignoring case
                                // and all whitespace. -1 means no match; 0 comes only from a
                                // master row whose id is 0.
                                int desid = GetPoint3B3_2Id(basicSheetRow[0], comparblDs.Tables["point_3_1"]);
                                if (desid == 0 || desid == -1)
                                {
                                    // When the master lookup finds nothing, this exact
                                    // reverse-charge text is still accepted and gets id 4, so the
                                    // row is kept even when its wording differs from the master's.
                                    if (basicSheetRow[0].ToString().Trim().ToLower() == "(d) inward supplies (liable to reverse charge)")
                                    {
                                        desid = 4;
                                    }
                                }

                                // Rows with no id are left out, for example headings and
                                // column-number rows.
                                if (desid > 0)
                                {
                                    drCnvrtSheet = convtedXlDs.Tables["point_3_1"].NewRow();
                                    drCnvrtSheet["codeno"] = codeno;
                                    drCnvrtSheet["period"] = period;
                                    drCnvrtSheet["mst_id"] = leg_txpr;
                                    drCnvrtSheet["id"] = desid;
                                    drCnvrtSheet["descrip"] = basicSheetRow[0];

                                    // A blank or DBNull cell leaves the column DBNull rather than
                                    // zero. Any other text must parse as a decimal, or
                                    // Convert.ToDecimal throws FormatException to the caller's
                                    // FormatException handler.
                                    if (basicSheetRow[1] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(basicSheetRow[1])))
                                    {
                                        drCnvrtSheet["tot_txval"] = Convert.ToDecimal(basicSheetRow[1]);
                                    }
                                    if (basicSheetRow[2] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(basicSheetRow[2])))
                                    {
                                        drCnvrtSheet["igst"] = Convert.ToDecimal(basicSheetRow[2]);
                                    }
                                    if (basicSheetRow[3] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(basicSheetRow[3])))
                                    {
                                        drCnvrtSheet["cgst"] = Convert.ToDecimal(basicSheetRow[3]);
                                    }
                                    if (basicSheetRow[4] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(basicSheetRow[4])))
                                    {
                                        drCnvrtSheet["sgst"] = Convert.ToDecimal(basicSheetRow[4]);
                                    }
                                    if (basicSheetRow[5] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(basicSheetRow[5])))
                                    {
                                        drCnvrtSheet["cess"] = Convert.ToDecimal(basicSheetRow[5]);
                                    }

                                    convtedXlDs.Tables["point_3_1"].Rows.Add(drCnvrtSheet);
                                }
                            }
                            break;

                        case "point3_2":
                            errpoint = "Check Point 3.2 :-";
                            leg_txpr = "3B3_2";
                            convtedXlDs.Tables["point_3_2"].Columns.Add("codeno", typeof(string));
                            convtedXlDs.Tables["point_3_2"].Columns.Add("period", typeof(int));
                            convtedXlDs.Tables["point_3_2"].Columns.Add("id", typeof(string));

                            foreach (DataRow advancesheetrow in dt.Rows)
                            {
                                String errstate = string.Empty;
                                // Column 0 holds the nature of supply, matched against
                                // point_3_2_list rather than against point_3_2.
                                int desid = GetPoint3B3_2Id(advancesheetrow[0], comparblDs.Tables["point_3_2_list"]);

                                // Place-of-supply cells are split on '-' and the last part is
                                // taken as the state name. A cell without '-' is used whole.
                                string[] arrstateid = Convert.ToString(advancesheetrow[1]).Split('-');
                                string imptstate = arrstateid[arrstateid.Length - 1];

                                // Returns the state code, or "-1" when the name is unknown.
                                // errstate comes back holding the original text only when a
                                // non-empty name matched no state. It is empty when the name
                                // matched or the cell was blank.
                                string stateid = GetPoint3B3_2StateId(imptstate, comparblDs.Tables["statelist"], ref errstate).Trim();

                                // An unknown state is an error only if the row carries an amount:
                                // taxable value plus IGST, parsed with TryParse so unreadable text
                                // counts as 0. For example, 1000 and 180 give 1180 > 0 and the
                                // import stops. An unknown state with both cells blank is dropped
                                // by the next check instead.
                                if (desid > 0 && !string.IsNullOrEmpty(errstate))
                                {

                                    decimal tempamt = 0, tempamtparse = 0;
                                    if (!string.IsNullOrEmpty(Convert.ToString(advancesheetrow[2])))
                                    {
                                        decimal.TryParse(Convert.ToString(advancesheetrow[2]), out tempamtparse);
                                        tempamt += tempamtparse;
                                    }
                                    if (!string.IsNullOrEmpty(Convert.ToString(advancesheetrow[3])))
                                    {
                                        decimal.TryParse(Convert.ToString(advancesheetrow[3]), out tempamtparse);
                                        tempamt = tempamt + tempamtparse;
                                    }

                                    if (tempamt > 0)
                                    {
                                        errpoint += " Place of Supply=" + errstate + " is Incorrect! ,Please Select from List Otherwise Remove Amount";
                                        // Because the message is empty, the caller's reply
                                        // consists of errpoint, which now names the section and
                                        // the bad state.
                                        throw new Exception("");
                                    }
                                }

                                // Keeps only rows with both a known nature and a known state; pos
                                // stores the state code.
                                if (desid > 0 && stateid != "-1" && stateid != "")
                                {
                                    drCnvrtSheet = convtedXlDs.Tables["point_3_2"].NewRow();
                                    drCnvrtSheet["codeno"] = codeno;
                                    drCnvrtSheet["period"] = period;
                                    drCnvrtSheet["mst_id"] = leg_txpr;
                                    drCnvrtSheet["id"] = desid;
                                    drCnvrtSheet["descrip"] = advancesheetrow[0];
                                    drCnvrtSheet["pos"] = stateid;
                                    if (advancesheetrow[2] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(advancesheetrow[2])))
                                    {
                                        drCnvrtSheet["tot_txval"] = Convert.ToDecimal(advancesheetrow[2]);
                                    }
                                    if (advancesheetrow[3] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(advancesheetrow[3])))
                                    {
                                        drCnvrtSheet["igst"] = Convert.ToDecimal(advancesheetrow[3]);
                                    }

                                    convtedXlDs.Tables["point_3_2"].Rows.Add(drCnvrtSheet);
                                }
                            }
                            break;

                        case "point4":
                            errpoint = "Check Point 4 :-";
                            // Counts the "(2) Others" rows seen so far. The second lookup overload
                            // uses the count to choose which master row an Others row maps to.
                            int othcount = 0;
                            convtedXlDs.Tables["point_4"].Columns.Add("codeno", typeof(string));
                            convtedXlDs.Tables["point_4"].Columns.Add("period", typeof(int));
                            foreach (DataRow eligItcSheetRow in dt.Rows)
                            {
                                string desc = Convert.ToString(eligItcSheetRow[0]).Trim().ToLower();

                                // The comparison ignores case and all whitespace, so "(2)Others"
                                // and "(2)  others" also count.
                                if (Regex.Replace(desc, @"\s+", "") == Regex.Replace("(2) Others".Trim().ToLower(), @"\s+", ""))
                                {
                                    othcount++;
                                }

                                // On a match, sets leg_txpr to the master row's mst_id. On no
                                // match it returns -1, and leg_txpr keeps the value left by the
                                // previous row.
                                int desid = GetPoint3B3_2Id(desc, comparblDs.Tables["point_4"], othcount, ref leg_txpr);

                                //check duplicate for others in table 4
                                DataRow[] ttemp = convtedXlDs.Tables["point_4"].Select("mst_id='" + leg_txpr + "' and id=" + (desid).ToString());
                                // If a row with the same mst_id and id has already been converted,
                                // this row would duplicate it, so desid is cleared. A repeated
                                // Others row is moved to mst_id 3B4_D, id 2 instead. Example: the
                                // first Others row keeps its master pair, and a later Others row
                                // resolving to the same pair is stored as 3B4_D/2.
                                if (ttemp.Length > 0)
                                {
                                    desid = 0;
                                    //new record for others that are only overwritting
                                    if (Regex.Replace(desc, @"\s+", "") == Regex.Replace("(2) Others".Trim().ToLower(), @"\s+", ""))
                                    {
                                        leg_txpr = "3B4_D";
                                        desid = 2;
                                    }
                                }

                                // Rows that are still unmatched are tried against two fixed texts.
                                // In .NET regular expressions, \s also matches the non-breaking
                                // space. After whitespace is stripped, the first text therefore
                                // equals the same words typed with ordinary spaces.
                                if (desid <= 0)
                                {
                                    if (Regex.Replace(desc, @"\s+", "") == Regex.Replace("(1)\u00A0As per section 17(5) of CGST//SGST Act".Trim().ToLower(), @"\s+", ""))
                                    {
                                        leg_txpr = "3B4_D";
                                        desid = 1;
                                    }
                                }


                                if (desid <= 0)
                                {
                                    if (Regex.Replace(desc, @"\s+", "") == Regex.Replace("(1) As per Rule 42 & 43 of SGST/CGST rules".Trim().ToLower(), @"\s+", ""))
                                    {
                                        leg_txpr = "3B4_B";
                                        desid = 1;
                                    }
                                }



                                // Point 4 has no taxable-value column: sheet columns 1 to 4 hold
                                // IGST, CGST, SGST and cess.
                                if (desid > 0)
                                {
                                    drCnvrtSheet = convtedXlDs.Tables["point_4"].NewRow();
                                    drCnvrtSheet["codeno"] = codeno;
                                    drCnvrtSheet["period"] = period;
                                    drCnvrtSheet["mst_id"] = leg_txpr;
                                    drCnvrtSheet["id"] = desid;
                                    drCnvrtSheet["descrip"] = eligItcSheetRow[0];
                                    if (eligItcSheetRow[1] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(eligItcSheetRow[1])))
                                    {
                                        drCnvrtSheet["igst"] = Convert.ToDecimal(eligItcSheetRow[1]);
                                    }
                                    if (eligItcSheetRow[2] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(eligItcSheetRow[2])))
                                    {
                                        drCnvrtSheet["cgst"] = Convert.ToDecimal(eligItcSheetRow[2]);
                                    }
                                    if (eligItcSheetRow[3] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(eligItcSheetRow[3])))
                                    {
                                        drCnvrtSheet["sgst"] = Convert.ToDecimal(eligItcSheetRow[3]);
                                    }
                                    if (eligItcSheetRow[4] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(eligItcSheetRow[4])))
                                    {
                                        drCnvrtSheet["cess"] = Convert.ToDecimal(eligItcSheetRow[4]);
                                    }
                                    convtedXlDs.Tables["point_4"].Rows.Add(drCnvrtSheet);
                                }
                            }
                            break;

                        case "point5":
                            errpoint = "Check Point 5 :-";
                            leg_txpr = "3B5";
                            convtedXlDs.Tables["point_5"].Columns.Add("codeno", typeof(string));
                            convtedXlDs.Tables["point_5"].Columns.Add("period", typeof(int));

                            foreach (DataRow valueSheetRow in dt.Rows)
                            {
                                // Point 5 rows carry two values, inter-state supplies in column 1
                                // and intra-state supplies in column 2.
                                int desid = GetPoint3B3_2Id(valueSheetRow[0], comparblDs.Tables["point_5"]);
                                if (desid > 0)
                                {
                                    drCnvrtSheet = convtedXlDs.Tables["point_5"].NewRow();
                                    drCnvrtSheet["codeno"] = codeno;
                                    drCnvrtSheet["period"] = period;
                                    drCnvrtSheet["mst_id"] = leg_txpr;
                                    drCnvrtSheet["id"] = desid;
                                    drCnvrtSheet["descrip"] = valueSheetRow[0];
                                    if (valueSheetRow[1] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(valueSheetRow[1])))
                                    {
                                        drCnvrtSheet["inter_s_sup"] = Convert.ToDecimal(valueSheetRow[1]);
                                    }
                                    if (valueSheetRow[2] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(valueSheetRow[2])))
                                    {
                                        drCnvrtSheet["intra_s_sup"] = Convert.ToDecimal(valueSheetRow[2]);
                                    }
                                    convtedXlDs.Tables["point_5"].Rows.Add(drCnvrtSheet);
                                }
                            }
                            break;

                        case "point5_1":
                            errpoint = "Check Point 5.1 :-";
                            leg_txpr = "3B5_1";
                            convtedXlDs.Tables["point_5_1"].Columns.Add("codeno", typeof(string));
                            convtedXlDs.Tables["point_5_1"].Columns.Add("period", typeof(int));
                            foreach (DataRow nonGstReceivedSheet in dt.Rows)
                            {
                                // Point 5.1 uses the same IGST, CGST, SGST and cess columns as
                                // point 4. This case runs only for seven-sheet workbooks, since
                                // six-sheet ones have no point5_1 table.
                                int desid = GetPoint3B3_2Id(nonGstReceivedSheet[0], comparblDs.Tables["point_5_1"]);
                                if (desid > 0)
                                {
                                    drCnvrtSheet = convtedXlDs.Tables["point_5_1"].NewRow();
                                    drCnvrtSheet["codeno"] = codeno;
                                    drCnvrtSheet["period"] = period;
                                    drCnvrtSheet["mst_id"] = leg_txpr;
                                    drCnvrtSheet["id"] = desid;
                                    drCnvrtSheet["descrip"] = nonGstReceivedSheet[0];
                                    if (nonGstReceivedSheet[1] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(nonGstReceivedSheet[1])))
                                    {
                                        drCnvrtSheet["igst"] = Convert.ToDecimal(nonGstReceivedSheet[1]);
                                    }
                                    if (nonGstReceivedSheet[2] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(nonGstReceivedSheet[2])))
                                    {
                                        drCnvrtSheet["cgst"] = Convert.ToDecimal(nonGstReceivedSheet[2]);
                                    }
                                    if (nonGstReceivedSheet[3] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(nonGstReceivedSheet[3])))
                                    {
                                        drCnvrtSheet["sgst"] = Convert.ToDecimal(nonGstReceivedSheet[3]);
                                    }
                                    if (nonGstReceivedSheet[4] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(nonGstReceivedSheet[4])))
                                    {
                                        drCnvrtSheet["cess"] = Convert.ToDecimal(nonGstReceivedSheet[4]);
                                    }

                                    convtedXlDs.Tables["point_5_1"].Rows.Add(drCnvrtSheet);
                                }
                            }
                            break;
                    }


                }
                return convtedXlDs;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the id of the first master row whose descrip equals the given cell once both are
        /// lower-cased and stripped of all whitespace, or -1 if none does. A blank cell never
        /// matches, even a blank description. Example: "(a) Outward  taxable supplies" and
        /// "(a)outward taxable supplies" both reduce to "(a)outwardtaxablesupplies".
        /// </summary>
        Int32 GetPoint3B3_2Id(object drPoint3b3_2, DataTable dt3b)
        {
            Int32 result = -1;

            foreach (DataRow dr in dt3b.Rows)
            {
                if (!string.IsNullOrEmpty(Convert.ToString(drPoint3b3_2).Trim().ToLower())
                    && Regex.Replace(Convert.ToString(dr["descrip"]).Trim().ToLower(), @"\s+", "") == Regex.Replace(Convert.ToString(drPoint3b3_2).Trim().ToLower(), @"\s+", "")
                   )
                {
                    result = Convert.ToInt32(dr["id"]);
                    break;
                }
            }

            return result;
        }


        /// <summary>
        /// Matches the same way as the first overload, and also passes back the master row's mst_id
        /// through mstid. When ot is above 1 the loop keeps going past the first match, so the last
        /// matching master row wins. The first "(2) Others" row therefore takes the first Others
        /// master row, and later ones take the last. mstid is left untouched when nothing matches.
        /// </summary>
        Int32 GetPoint3B3_2Id(string drPoint3b3_2, DataTable dt3b, int ot, ref string mstid)
        {
            Int32 result = -1;

            foreach (DataRow dr in dt3b.Rows)
            {
                if (!string.IsNullOrEmpty((drPoint3b3_2))
                    && Regex.Replace(Convert.ToString(dr["descrip"]).Trim().ToLower(), @"\s+", "") == Regex.Replace(Convert.ToString(drPoint3b3_2).Trim().ToLower(), @"\s+", "")
                   )
                {
                    result = Convert.ToInt32(dr["id"]);
                    mstid = Convert.ToString(dr["mst_id"]);
                    if (ot <= 1)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Looks the name up first in dctmismatchstate and then by StateName in the statelist
        /// table, comparing trimmed, lower-cased text. Before each comparison errstate is set to
        /// the raw input, and it is cleared on a match. After the loop it therefore holds the name
        /// when a non-empty name was not found. A blank name skips the loop, returns "-1" and
        /// leaves errstate as the caller passed it.
        /// </summary>
        string GetPoint3B3_2StateId(object drPoint3b3_2, DataTable dtStatelist, ref string errstate)
        {
            string result = "-1";

            string mimp = Convert.ToString(drPoint3b3_2).Trim().ToLower();
            // Relies on ConvertImpoXl having built dctmismatchstate. On a miss, TryGetValue leaves
            // result null, which the next line turns back into "-1".
            dctmismatchstate.TryGetValue(mimp, out result);
            result = string.IsNullOrEmpty(result) ? "-1" : result;
            if (result != "-1")
            {
                errstate = string.Empty;
                return result;
            }


            foreach (DataRow dr in dtStatelist.Rows)
            {
                if (!string.IsNullOrEmpty(mimp))
                {
                    errstate = Convert.ToString(drPoint3b3_2);
                    if (mimp == (Convert.ToString(dr["StateName"])).Trim().ToLower())
                    {
                        result = Convert.ToString(dr["StateCodeNum"]);
                        errstate = string.Empty;
                        break;
                    }
                }
            }

            return result;
        }

        //convtedXlDs is converted from impoXlDS
        bool CheckCgstSgstAmtDiff(DataSet convtedXlDs, out DataSet dsmissmatch)
        {
            // Scans a copy of the converted data, so the caller's tables are not filtered. The
            // filter treats null as 0: cgst 100 with sgst 100 passes, while cgst 100 with sgst
            // null compares 100 <> 0 and is reported. For each of 3.1, 4 and 5.1 that has such
            // rows, the filtered copy is added under the same table name, and the method returns
            // true if any table was added.
            dsmissmatch = new DataSet();
            bool ismismatch = false;
            foreach (DataTable dt in convtedXlDs.Copy().Tables)
            {
                if (dt.TableName == "point_3_1" || dt.TableName == "point_4" || dt.TableName == "point_5_1")
                {
                    DataTable dtmismatch = null;
                    dtmismatch = dt.Copy();

                    DataView dv = dtmismatch.DefaultView;
                    dv.RowFilter = "isnull(cgst,0)<>isnull(sgst,0)";
                    dtmismatch = null;
                    dtmismatch = dv.ToTable();

                    if (dtmismatch.Rows.Count > 0)
                    {
                        ismismatch = true;

                        dsmissmatch.Tables.Add(dtmismatch);
                    }
                }
            }
            return ismismatch;
        }

        //bulk insert to comparabale sheet from converted sheet
        void BulkInsert(DataSet convtedXlDs, int finYear)
        {
            // Writes each converted section to dbo.tbl_gst_GSTR_3B with its own SqlBulkCopy,
            // mapping only the columns that section fills, so descrip is not written. Tables other
            // than the five handled names are passed over, such as point_6_1, point_3_2_list and
            // statelist. KeepIdentity keeps identity values from the source instead of letting the
            // server assign them. On failure errpoint is set before rethrowing, so the reply names
            // this stage.
            try
            {
                // Connection string for this finYear's database; SqlBulkCopy opens its own
                // connection from it.
                string db = new Function().GetDatabaseString(DB.ID, finYear);
                foreach (DataTable dt in convtedXlDs.Tables)
                {
                    using (SqlBulkCopy sbc = new SqlBulkCopy(db, SqlBulkCopyOptions.KeepIdentity))
                    {
                        if (dt.TableName == "point_3_1")
                        {
                            sbc.ColumnMappings.Add("codeno", "codeno");
                            sbc.ColumnMappings.Add("period", "period");
                            sbc.ColumnMappings.Add("mst_id", "mst_id");
                            sbc.ColumnMappings.Add("id", "id");
                            sbc.ColumnMappings.Add("tot_txval", "tot_txval");
                            sbc.ColumnMappings.Add("igst", "igst");
                            sbc.ColumnMappings.Add("cgst", "cgst");
                            sbc.ColumnMappings.Add("sgst", "sgst");
                            sbc.ColumnMappings.Add("cess", "cess");
                            sbc.DestinationTableName = "dbo.tbl_gst_GSTR_3B";
                            // BulkCopyTimeout is measured in seconds.
                            sbc.BulkCopyTimeout = 1000;
                            sbc.WriteToServer(dt);
                            sbc.Close();
                        }
                        else if (dt.TableName == "point_3_2")
                        {
                            sbc.ColumnMappings.Add("codeno", "codeno");
                            sbc.ColumnMappings.Add("period", "period");
                            sbc.ColumnMappings.Add("mst_id", "mst_id");
                            sbc.ColumnMappings.Add("id", "id");
                            sbc.ColumnMappings.Add("pos", "pos");
                            sbc.ColumnMappings.Add("tot_txval", "tot_txval");
                            sbc.ColumnMappings.Add("igst", "igst");
                            sbc.DestinationTableName = "dbo.tbl_gst_GSTR_3B";
                            sbc.BulkCopyTimeout = 1000;
                            sbc.WriteToServer(dt);
                            sbc.Close();
                        }
                        else if (dt.TableName == "point_4")
                        {
                            sbc.ColumnMappings.Add("codeno", "codeno");
                            sbc.ColumnMappings.Add("period", "period");
                            sbc.ColumnMappings.Add("mst_id", "mst_id");
                            sbc.ColumnMappings.Add("id", "id");
                            sbc.ColumnMappings.Add("igst", "igst");
                            sbc.ColumnMappings.Add("cgst", "cgst");
                            sbc.ColumnMappings.Add("sgst", "sgst");
                            sbc.ColumnMappings.Add("cess", "cess");
                            sbc.DestinationTableName = "dbo.tbl_gst_GSTR_3B";
                            sbc.BulkCopyTimeout = 1000;
                            sbc.WriteToServer(dt);
                            sbc.Close();

                        }
                        else if (dt.TableName == "point_5")
                        {
                            sbc.ColumnMappings.Add("codeno", "codeno");
                            sbc.ColumnMappings.Add("period", "period");
                            sbc.ColumnMappings.Add("mst_id", "mst_id");
                            sbc.ColumnMappings.Add("id", "id");
                            sbc.ColumnMappings.Add("inter_s_sup", "inter_s_sup");
                            sbc.ColumnMappings.Add("intra_s_sup", "intra_s_sup");
                            sbc.DestinationTableName = "dbo.tbl_gst_GSTR_3B";
                            sbc.BulkCopyTimeout = 1000;
                            sbc.WriteToServer(dt);
                            sbc.Close();

                        }
                        else if (dt.TableName == "point_5_1" && resultsetcount == 7)
                        {
                            sbc.ColumnMappings.Add("codeno", "codeno");
                            sbc.ColumnMappings.Add("period", "period");
                            sbc.ColumnMappings.Add("mst_id", "mst_id");
                            sbc.ColumnMappings.Add("id", "id");
                            sbc.ColumnMappings.Add("igst", "igst");
                            sbc.ColumnMappings.Add("cgst", "cgst");
                            sbc.ColumnMappings.Add("sgst", "sgst");
                            sbc.ColumnMappings.Add("cess", "cess");
                            sbc.DestinationTableName = "dbo.tbl_gst_GSTR_3B";
                            sbc.BulkCopyTimeout = 1000;
                            sbc.WriteToServer(dt);
                            sbc.Close();

                        }
                    }
                }
            }
            catch (Exception)
            {
                errpoint = "Check BulkInsert :-";
                throw;

            }
        }

        /// <summary>
        /// The order matters: existing rows for this client and period are deleted, then the new
        /// rows are inserted, then duplicate place-of-supply rows are removed. Re-importing a month
        /// therefore replaces its data instead of adding to it. The three run in one transaction:
        /// when a step fails, the delete is rolled back and the month keeps its data.
        /// </summary>
        int DeleteandInsertBulkData(DataSet convtedXlDs, int finYear, int period, string codeno)
        {
            errpoint = "Check Delete :-";
            try
            {
                // Uses ReadCommitted isolation and the largest timeout the transaction manager
                // allows. If scope.Complete is not reached, disposing the scope rolls back all
                // three steps.
                using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout }))
                {
                    dataConnSQL db = new dataConnSQL(DB.ID, finYear);
                    string ParameterName = "@action~@codeno~@period";
                    Object[] ParameterValue = { "deletebulk_Gstr_3B_Data", codeno, period };
                    // The count returned by the method comes from this delete, not from the
                    // insert.
                    int result = db.ExecNonQry("usp_gst_Gstr_3B", ParameterName, ParameterValue);

                    BulkInsert(convtedXlDs, finYear);

                    DeleteDuplicateGSTR3B3_2Data(finYear, period, codeno);

                    scope.Complete();
                    return result;
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        void DeleteDuplicateGSTR3B3_2Data(int finYear, int period, string codeno)
        {
            // Runs the procedure's duplicate-removal action for the client and period. It runs
            // after BulkInsert so that it sees the rows just written.
            errpoint = "Check Delete Duplicate :-";
            try
            {
                dataConnSQL ObjDb = new dataConnSQL(DB.ID, finYear);
                string ParameterName = "@action~@codeno~@period";
                Object[] ParameterValue = { "deleteduplicate_Gstr_3B3_2_Data", codeno, period };

                ObjDb.ExecNonQry("usp_gst_Gstr_3B", ParameterName, ParameterValue); //delete duplicate pos data as per the master
            }
            catch (Exception)
            {
                throw;
            }
        }

        //GST 3B report methods
        public DataSet GetGstr_3B_List_DataEx_XLSM(int finYear, int period, string codeno, string xltype)
        {
            // Fetches the master rows with one call to usp_gst_Gstr_3B, passing
            // get_Gstr_3B_Data_XLSM for xlsm and get_Gstr_3B_Data otherwise. Parameter names are
            // joined with '~' and must line up in order with the values. Tables are named by
            // position only when more than seven come back. With fewer, later lookups such as
            // Tables["point_3_1"] return null.
            DataSet ds = new DataSet();

            dataConnSQL ObjDb = new dataConnSQL(DB.ID, finYear);
            string ParameterName = "@codeno~@period~@action";

            List<Object> ParameterValue = new List<object>();
            {
                ParameterValue.Add(codeno);
                ParameterValue.Add(period);

                if (xltype == "xlsm")
                {
                    ParameterValue.Add("get_Gstr_3B_Data_XLSM");
                }
                else
                {
                    ParameterValue.Add("get_Gstr_3B_Data");
                }

            }
            ds = ObjDb.FillDataset("usp_gst_Gstr_3B", ParameterName, ParameterValue.ToArray());

            if (ds.Tables.Count > 7)
            {
                ds.Tables[0].TableName = "point_3_1";
                ds.Tables[1].TableName = "point_3_2";
                ds.Tables[2].TableName = "point_4";
                ds.Tables[3].TableName = "point_5";
                ds.Tables[4].TableName = "point_5_1";
                ds.Tables[5].TableName = "point_6_1";
                ds.Tables[6].TableName = "point_6_2";
                ds.Tables[7].TableName = "point_3_2_list";
                ds.Tables[8].TableName = "statelist";
            }

            // flag_new is set for a finYear above 2022, and for finYear 2022 with period 1 to 3 or
            // 7 to 12. Periods 4 to 6 of 2022 and all earlier years leave it 0. Example: finYear
            // 2022 with period 5 gives 0, and period 8 gives 1.
            int flag_new = 0;
            if (finYear > 2022)
            {
                flag_new = 1;
            }
            if (finYear == 2022 && period >= 7 && period <= 12)
            {
                flag_new = 1;
            }
            if (finYear == 2022 && period >= 1 && period <= 3)
            {
                flag_new = 1;
            }
            
            //Flag
            if (flag_new == 1)
            {
                DataSet ds1 = new DataSet();
               

                ParameterValue = new List<object>();
                {
                    ParameterValue.Add(codeno);
                    ParameterValue.Add(period);
                    ParameterValue.Add("get_Gstr_3B_Data11");                    
                }
                // Makes a second call with action get_Gstr_3B_Data11. Its first table is renamed
                // point_3_11 and merged into ds; because ds has no table of that name, Merge adds
                // it as a new table.
                ds1 = ObjDb.FillDataset("usp_gst_Gstr_3B", ParameterName, ParameterValue.ToArray());
                if (ds1.Tables.Count > 0)
                {
                    DataTable dt = ds1.Tables[0];

                    dt.TableName = "point_3_11";

                    ds.Merge(dt);
                }

            }
           


            return ds;
        }

        /// <summary>
        /// Reads the form status as the first cell of the first row returned for chk_frm3bstatus.
        /// An empty result throws IndexOutOfRangeException, and a DBNull cell makes Convert.ToInt32
        /// throw InvalidCastException.
        /// </summary>
        int CheckFrm3BStatus(int finYear, int period, string codeno)
        {
            dataConnSQL db = new dataConnSQL(DB.ID, finYear);
            string ParameterName = "@action~@codeno~@period";
            Object[] ParameterValue = { "chk_frm3bstatus", codeno, period };
            return Convert.ToInt32(db.FillDataset("usp_gst_Gstr_3B", ParameterName, ParameterValue).Tables[0].Rows[0][0]);
        }
        #endregion
        /// <summary>
        /// Holds alternate state spellings mapped to code strings. It is written in ConvertImpoXl
        /// and read in GetPoint3B3_2StateId, so it is null until a conversion has started.
        /// </summary>
        private Dictionary<string, string> dctmismatchstate;
        /// <summary>
        /// Sheet count of the workbook being imported. Both import methods set it, and BulkInsert
        /// reads it.
        /// </summary>
        private int resultsetcount;

        /// <summary>
        /// Resolves both paths to full form and checks that the target lies under the base folder,
        /// ignoring case. A separator is appended to the root so a sibling whose name only starts
        /// with the folder name fails. With root D:\web\Postxls, D:\web\Postxls2\a is rejected, and
        /// a codeno of ..\x that resolves to D:\web\x is rejected too.
        /// </summary>
        private static bool IsWithinFolder(string baseFolder, string targetPath)
        {
            string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(targetPath);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Returns the first two characters of the client's GSTIN, lower-cased, or "-2" when the
        /// GSTIN is missing or shorter than two characters.
        /// </summary>
        string GetClientStateCode(string codeno)
        {
            var strgstcode = "-2";
            Coffice c = new Coffice();
            var dt = c.GetClientDetailDro("Name", codeno, 0);
            string clientgstinNo = Convert.ToString(dt["GSTIN"]).Trim().ToLower();
            if (!string.IsNullOrEmpty(clientgstinNo) && clientgstinNo.Length >= 2)
            {
                strgstcode = clientgstinNo.Substring(0, 2);
            }
            return strgstcode;

        }
        
        /// <summary>
        /// Stage marker shared by every step. Each step overwrites it, and catch blocks put it in
        /// front of the error text, so the reply names the last stage that set it.
        /// ValidateClientInfo and the 3.2 state check write whole messages into it.
        /// </summary>
        string errpoint;
        /// <summary>
        /// Imports a 3B workbook from a zip stored for an email record rather than from an upload.
        /// The zip is extracted into Postxls\codeno under mapPath. gstr3b.xls is read if present,
        /// otherwise gstr3b.xlsx. From there the steps follow New_GSTR3BExcelImport, except that
        /// xlsm is not handled and no CGST/SGST comparison is made before the stored month is
        /// replaced. Each outcome reached after the zip path is found is also recorded with
        /// UpdateGST3BStatus against emailUniqueId.
        /// </summary>
        public string Bulk_GSTR3BExcelImport(int finYear, int period, string codeno, int emailUniqueId, string mapPath)
        {
            string result = string.Empty;

            DataSet dsComparableKey = new DataSet();
            DataSet dsConvertedData = new DataSet();

            bool UpdateBulkData = false;
            string XlType = string.Empty;
            try
            {
                string ZipFilePath = GetEmailZipFilePath(emailUniqueId, finYear, mapPath);

                // Set only after the zip path lookup, so a failure in GetEmailZipFilePath is
                // returned but not recorded through UpdateGST3BStatus.
                UpdateBulkData = true;
                ExcelLib Excel = new ExcelLib();
                DataSet resultSet = new DataSet();
                DataTable dt = new DataTable();
                string pth = mapPath + "\\Postxls\\" + codeno;
                // codeno becomes part of a folder path, so the combined path must stay inside
                // Postxls. A value containing .. that climbs out is refused before anything is
                // extracted.
                if (!IsWithinFolder(mapPath + "\\Postxls", pth))
                {
                    throw new Exception("Invalid client code.");
                }
                Util.ExtractZip(ZipFilePath, pth);
                FileStream objFs;



                // When both files exist, the xls file is used. When neither exists, File.Open
                // throws FileNotFoundException, which is reported as a failed status.
                if (File.Exists(pth + "\\gstr3b.xls"))
                {
                    XlType = "xls";
                    objFs = File.Open(pth + "\\gstr3b.xls", FileMode.Open, FileAccess.Read);
                    byte[] data = new byte[4096];
                    using (MemoryStream stream = new MemoryStream())
                    {
                        StreamUtils.Copy(objFs, stream, data);
                        stream.Position = 0;
                        resultSet = Excel.FillExcelInDs(stream);

                    }
                    objFs.Close();
                }
                else
                {
                    XlType = "xlsx";

                    objFs = File.Open(pth + "\\gstr3b.xlsx", FileMode.Open, FileAccess.Read);
                    resultSet = ExcelReaderFactory.CreateOpenXmlReader(objFs).AsDataSet();
                    objFs.Close();
                }
                resultsetcount = resultSet.Tables.Count;

                if (resultSet.Tables.Count < 6)
                {
                    if (UpdateBulkData)
                    {
                        UpdateGST3BStatus(codeno, finYear, period, "failed", "Please choose correct excel file for import !", emailUniqueId);
                    }
                    result = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                    return result;
                }
                string validateresult = ValidateClientInfo(resultSet.Tables[0], finYear, period, codeno, XlType);
                //checks client is correct excel for that client
                if (validateresult != "success")
                {
                    if (UpdateBulkData)
                    {
                        UpdateGST3BStatus(codeno, finYear, period, "failed", errpoint + "Information Should be Correct!", emailUniqueId);
                    }
                    result = "{ \"status\":\"failed\", \"data\":\"" + errpoint + "Information Should be Correct!\"}";
                    return result;
                }

                if (resultSet.Tables.Count == 7)
                {
                    resultSet.Tables[0].TableName = "point3_1";
                    resultSet.Tables[1].TableName = "point3_2";
                    resultSet.Tables[2].TableName = "point4";
                    resultSet.Tables[3].TableName = "point5";
                    resultSet.Tables[4].TableName = "point5_1";
                    resultSet.Tables[5].TableName = "point6_1";
                    resultSet.Tables[6].TableName = "xlstatelist";
                }
                else if (resultSet.Tables.Count == 6)
                {
                    resultSet.Tables[0].TableName = "point3_1";
                    resultSet.Tables[1].TableName = "point3_2";
                    resultSet.Tables[2].TableName = "point4";
                    resultSet.Tables[3].TableName = "point5";
                    resultSet.Tables[4].TableName = "point6_1";
                    resultSet.Tables[5].TableName = "xlstatelist";
                }


                dsComparableKey = GetGstr_3B_List_DataEx_XLSM(finYear, period, codeno, XlType);

                dsConvertedData = ConvertImpoXl(dsComparableKey, resultSet, period, codeno);

                DeleteandInsertBulkData(dsConvertedData, finYear, period, codeno);

                string successmsg = "successfull";

                result = "{\"status\":\"success\",\"data\":\"" + successmsg + "\"}";
                if (UpdateBulkData)
                {
                    UpdateGST3BStatus(codeno, finYear, period, "success", successmsg, emailUniqueId);
                }
            }
            catch (FormatException)
            {
                string FormatMsg = "Input Value not in Correct Format";
                if (UpdateBulkData)
                {
                    UpdateGST3BStatus(codeno, finYear, period, "failed", errpoint + FormatMsg, emailUniqueId);
                }
                result = "{ \"status\":\"failed\", \"data\":\"" + errpoint + FormatMsg + "\"}";
            }
            catch (Exception ex)
            {
                string mssg = ex.Message;
                if (UpdateBulkData)
                {
                    UpdateGST3BStatus(codeno, finYear, period, "failed", errpoint + mssg, emailUniqueId);
                }
                result = "{ \"status\":\"failed\", \"data\":\"" + errpoint + mssg + "\"}";
            }

            return result;
        }
        /// <summary>
        /// Asks the mail-update procedure (query type 16) for the zip path stored for the email
        /// record and places it under the parent folder of mapPath. Example: mapPath D:\web\site
        /// and a stored path zips\a.zip give D:\web\zips\a.zip. A trailing backslash is added to
        /// the parent folder only when it is missing.
        /// </summary>
        public string GetEmailZipFilePath(int UEmailId, int finYear, string mapPath)
        {
            dataConnSQL DsType = new dataConnSQL(DB.ID, finYear);
            string zipFilePath = DsType.ExecSclrQry("usp_gst_TallyMailUpdate", "@QryType~@emailUniqueId",
                new object[] { 16, UEmailId });

            string zipfile = new DirectoryInfo(mapPath).Parent.FullName;
            if (zipfile.Substring((zipfile.Length - 1), 1) != "\\")
            {
                zipfile += "\\";
            }
            return zipfile + zipFilePath;
        }
        /// <summary>
        /// Records the import outcome for the email record through GstCommonUtil, stamped with the
        /// current time and tagged "GSTR3B". The three remaining date and text pairs are passed as
        /// 1 January 1900 and empty strings.
        /// </summary>
        void UpdateGST3BStatus(string CodeNo, int finYear, int Period, string _Status, string _Remark, int EmailUid)
        {
            DateTime dt = new DateTime(1900, 1, 1);
            new GstCommonUtil().UpdateUtilCodeStatus(finYear, CodeNo, DateTime.Now,
                _Status, _Remark,
                Period, EmailUid,
                dt, ""
                , dt, ""
                , dt, ""
                , "GSTR3B"
                );
        }


        /// <summary>
        /// this method is used for 3B excel per page conversion to 3B tables Method
        /// </summary>
        DataSet ConvertSinglePGTo3BTables(DataSet ds)
        {
            // Works on the second sheet, Tables[1], after dropping its first column. Rows are
            // gathered into a running table. Whenever a row's first cell equals one of the
            // headings at positions 1 to 6 of spliterrstate, or the last row is reached, the
            // gathered rows are stored as the next Table_N and gathering restarts with that row.
            // The 3.1 heading at position 0 is not a split point, so Table_1 holds everything
            // above the first other heading.
            errpoint = "Check xlsm  ConvertSinglePGTo3BTables() :-";

            // Section headings are compared with a row's first cell after trimming and
            // lower-casing both, so spaces inside the text must match exactly.
            string[] spliterrstate = { "3.1 Details of Outward Supplies and inward supplies liable to reverse charge", "4. Eligible ITC", "5. Values of exempt, Nil-rated and non-GST inward supplies", "Payment of Tax", "5.1 Interest & late fee payable", "6. Payment of Tax", "3.2  Of the supplies shown in 3.1 (a), details of inter-state supplies made to unregistered persons, composition taxable person and UIN holders" };
            String Conv_Xl;

            // Names start at Table_1 because CorrectAllTables looks up Table_1 to Table_7 by name.
            // The six headings and the last row each close one table, giving seven. A page missing
            // a heading leaves a name unassigned, and that lookup then fails.
            int tblcount = 1;
            // Counts rows from 1 so it equals rcnt on the last row, which closes the final
            // section.
            int considerlastrow = 1;
            DataSet dbstoreconvxl = new DataSet();
            DataSet conv_ables = new DataSet();
            try
            {
                DataSet ds2ndcpy = ds.Copy();
                //remove first col (spacing col)
                ds2ndcpy.Tables[1].Columns.RemoveAt(0);
                int rcnt = ds2ndcpy.Tables[1].Rows.Count;

                DataTable Table2sheet = ds2ndcpy.Tables[1].Clone();

                foreach (DataRow dtartrow in ds2ndcpy.Tables[1].Rows)
                {

                    if (dtartrow[0].ToString().Trim().ToLower() == spliterrstate[1].Trim().ToLower() ||
                      dtartrow[0].ToString().Trim().ToLower() == spliterrstate[2].Trim().ToLower() ||
                      dtartrow[0].ToString().Trim().ToLower() == spliterrstate[3].Trim().ToLower() ||
                      dtartrow[0].ToString().Trim().ToLower() == spliterrstate[4].Trim().ToLower() ||
                      dtartrow[0].ToString().Trim().ToLower() == spliterrstate[5].Trim().ToLower() ||
                      dtartrow[0].ToString().Trim().ToLower() == spliterrstate[6].Trim().ToLower() ||
                      rcnt == considerlastrow
                    )
                    {
                        // The running table is copied out under the next Table_N name, then
                        // cleared, and the heading row that triggered the split becomes the first
                        // row of the next section.
                        Conv_Xl = "Table_" + tblcount.ToString();
                        Table2sheet.TableName = Conv_Xl;
                        dbstoreconvxl.Tables.Add(Table2sheet.Copy());
                        Table2sheet.Clear();
                        Table2sheet.Rows.Add(dtartrow.ItemArray);
                        tblcount++;
                    }
                    else
                        Table2sheet.Rows.Add(dtartrow.ItemArray);
                    considerlastrow++;
                }

                // Reorders the sections into the six-table layout the import expects, rebuilding
                // the 3.2 grid.
                conv_ables = CorrectAllTables(dbstoreconvxl);

                // The workbook's last sheet is appended unchanged as the seventh table, which the
                // import names xlstatelist.
                conv_ables.Tables.Add(ds.Tables[ds.Tables.Count - 1].Copy());

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return conv_ables;
        }

        /// <summary>
        /// this method is used for merger and unmerge state names xl file Method
        /// </summary>
        DataSet CorrectAllTables(DataSet conv_able)
        {
            // Assembles six tables in order: Table_1 as 3.1, a rebuilt Table_7 as 3.2, Table_2 as
            // 4, Table_3 without its column 1 as 5, then Table_5 and Table_4, which the import
            // names point5_1 and point6_1. Table_7 is a grid with one row per state and three
            // column pairs of taxable value and IGST, for unregistered persons, composition
            // taxable persons and UIN holders. Each filled pair becomes its own row in the list
            // form that ConvertImpoXl reads for 3.2.
            errpoint = "Check xlsm  CorrectAllTables() :-";
            //add merge unmerge state 
            string stateitbname;

            try
            {
                // This state list turns the code before '-' in each grid row into the state name
                // placed in the output.
                DataSet dsstate = GSTExtLib.Utility.Util.GetGstStateList();

                DataTable table1 = conv_able.Tables["Table_7"].Copy();
                DataTable newtable = table1.Clone();
                DataRow _tmpdr = null;
                DataSet conv_ables = new DataSet();

                for (var i = 0; i < table1.Rows.Count; i++)
                {

                    // Rows 0 to 2 become the title, the column headings and the column numbers.
                    // Row 3 is not copied, and data rows start at index 4.
                    if (i == 0)
                    {
                        newtable.Rows.Add(table1.Rows[i].ItemArray);

                    }
                    else if (i == 1)
                    {
                        _tmpdr = table1.NewRow();
                        _tmpdr[0] = "Natrue Of Supply";
                        _tmpdr[1] = "Place of Supply(State/UT)";
                        _tmpdr[2] = "Total Taxable Value";
                        _tmpdr[3] = "Amount of Integrated Tax";
                        newtable.Rows.Add(_tmpdr.ItemArray);
                    }
                    else if (i == 2)
                    {
                        _tmpdr = table1.NewRow();
                        _tmpdr[0] = "1";
                        _tmpdr[1] = "2";
                        _tmpdr[2] = "3";
                        _tmpdr[3] = "4";
                        newtable.Rows.Add(_tmpdr.ItemArray);
                    }
                    else if (i > 3 && Convert.ToString(table1.Rows[i][0]) != "")
                    {
                        // Only the part before the first '-' is used, as the state code. A code
                        // that matches no StateCodeNum gives an empty name, and the row is
                        // skipped.
                        string[] strmergestate = Convert.ToString(table1.Rows[i][0]).Split('-');

                        stateitbname = GetStateNameByID(strmergestate[0], dsstate.Tables[0]);

                        if (stateitbname != "")
                        {
                            //Supplies made to Unregistered Persons;
                            if (table1.Rows[i][1].ToString().Trim() != "" || table1.Rows[i][2].ToString().Trim() != "")
                            {
                                _tmpdr = table1.NewRow();

                                _tmpdr[0] = "Supplies made to Unregistered Persons";
                                _tmpdr[1] = stateitbname;
                                _tmpdr[2] = table1.Rows[i][1].ToString().Trim();
                                _tmpdr[3] = table1.Rows[i][2].ToString().Trim();

                                newtable.Rows.Add(_tmpdr.ItemArray);
                            }
                            //Supplies made to Composition Taxable Persons
                            if (table1.Rows[i][3].ToString().Trim() != "" || table1.Rows[i][4].ToString().Trim() != "")
                            {
                                _tmpdr = table1.NewRow();

                                _tmpdr[0] = "Supplies made to Composition Taxable Persons";
                                _tmpdr[1] = stateitbname;
                                _tmpdr[2] = table1.Rows[i][3].ToString().Trim();
                                _tmpdr[3] = table1.Rows[i][4].ToString().Trim();
                                newtable.Rows.Add(_tmpdr.ItemArray);
                            }
                            //Supplies made to UIN Holders
                            if (table1.Rows[i][5].ToString().Trim() != "" || table1.Rows[i][6].ToString().Trim() != "")
                            {

                                _tmpdr = table1.NewRow();

                                _tmpdr[0] = "Supplies made to UIN Holders";
                                _tmpdr[1] = stateitbname;
                                _tmpdr[2] = table1.Rows[i][5].ToString().Trim();
                                _tmpdr[3] = table1.Rows[i][6].ToString().Trim();

                                newtable.Rows.Add(_tmpdr.ItemArray);
                            }
                        }

                    }
                }

                
                // The order is positional: the import maps these six tables, plus the appended
                // state list, to point3_1 through xlstatelist by index.
                conv_ables.Tables.Add(conv_able.Tables["Table_1"].Copy());
                conv_ables.Tables.Add(newtable.Copy());
                conv_ables.Tables.Add(conv_able.Tables["Table_2"].Copy());
                DataTable table5 = conv_able.Tables["Table_3"].Copy();
                // Removing column 1 moves the point 5 values into columns 1 and 2, where
                // ConvertImpoXl reads the inter-state and intra-state amounts.
                table5.Columns.RemoveAt(1);
                conv_ables.Tables.Add(table5.Copy());

                conv_ables.Tables.Add(conv_able.Tables["Table_5"].Copy());
                conv_ables.Tables.Add(conv_able.Tables["Table_4"].Copy());

                return conv_ables;
            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        /// <summary>
        /// Returns the StateName of the first row whose StateCodeNum equals the trimmed code, or an
        /// empty string. A blank code never matches.
        /// </summary>
        string GetStateNameByID(string stateid, DataTable dtStatelist)
        {
            string result = string.Empty;

            foreach (DataRow dr in dtStatelist.Rows)
            {
                if (!string.IsNullOrEmpty(stateid.Trim()))
                {
                    if (stateid.Trim() == (Convert.ToString(dr["StateCodeNum"]).Trim()))
                    {
                        result = Convert.ToString(dr["StateName"]);
                        break;
                    }
                }
            }

            return result;
        }

        #region Json GSTR9 Methods 

        /// <summary>
        /// this method import hsn summary bulk
        /// </summary>
        public string HsnSummryExcelImport(int finYear, int period, string codeno, string supply_type, HttpRequest Request)
        {
            // Imports an HSN summary either for the monthly summary or, when formno is sent, for
            // annual-form rows. The upload is saved under excelFiles with a name built from
            // codeno, period and finYear. It is read back (xlsx from the saved file, xls from the
            // request stream), converted and validated. When no errors remain it is saved by a
            // delete and a bulk insert inside one transaction.
            string result = string.Empty;

            DataTable dtConvrtdHsn = new DataTable();
            string xltype = string.Empty;
            string FileExtension = string.Empty;
            try
            {
                // log.txt is resolved against the current request path. The numbered step markers
                // show in the file how far an import got.
                File.AppendAllText(HttpContext.Current.Server.MapPath("log.txt"), "step 3");
                if (Request.Files.Count == 0)
                {
                    result = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
                    return result;
                }
                DataSet resultSet = new DataSet();
                DataTable dt = new DataTable();

                File.AppendAllText(HttpContext.Current.Server.MapPath("log.txt"), "step 4 ");
                ExcelLib Excel = new ExcelLib();

                // The extension is the text after the last dot. A name without a dot yields the
                // whole name, which matches neither xlsx nor xls.
                string[] arrayinputfile = Request.Files[0].FileName.Split('.');
                if (arrayinputfile.Length > 0)
                {
                    FileExtension = arrayinputfile[arrayinputfile.Length - 1];
                }
                string path = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                string xlFileName = "HSNSUM_";
                // The saved file always gets an .xlsx name, whatever type was uploaded. codeno is
                // part of the name, so the path is checked to stay inside excelFiles before
                // saving.
                string fullpath = Path.Combine(path, xlFileName + codeno.ToString() + "_" + period.ToString() + "_" + finYear.ToString() + ".xlsx");
                if (!IsWithinFolder(path, fullpath))
                {
                    throw new Exception("Invalid client code.");
                }

                Request.Files[0].SaveAs(fullpath);
                File.SetAttributes(fullpath, FileAttributes.Normal);

                if (FileExtension.ToLower() == "xlsx")
                {
                    xltype = "xlsx";

                    using (FileStream stream = File.Open(fullpath, FileMode.Open, FileAccess.Read))
                    {
                        resultSet = ExcelReaderFactory.CreateOpenXmlReader(stream).AsDataSet();
                        stream.Close();
                    }

                    if (resultSet == null)
                    {
                        throw new Exception("Invalid Excel file choose correct excel file or open excel file and save then try.");
                    }
                }
                else if (FileExtension.ToLower() == "xls")
                {
                    xltype = "xls";
                    byte[] data = new byte[4096];
                    using (MemoryStream stream = new MemoryStream())
                    {
                        StreamUtils.Copy(Request.Files[0].InputStream, stream, data);
                        stream.Position = 0;
                        resultSet = Excel.FillExcelInDs(stream);
                    }
                }
                File.AppendAllText(HttpContext.Current.Server.MapPath("log.txt"), "step 5");
                // An extension other than xlsx or xls leaves resultSet as an empty DataSet, so the
                // file is rejected here.
                if (resultSet.Tables.Count < 1)
                {
                    result = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                    return result;
                }

                File.AppendAllText(HttpContext.Current.Server.MapPath("log.txt"), "step 6");
                resultSet.Tables[0].TableName = "hsnsummtbl";



                {
                    DataSet convtedXlDs = new DataSet();
                    // A formno of "gstr9" selects the annual-form converter. Any other formno, or
                    // none, uses the monthly converter.
                    if (Request.Params["formno"] != null && Request.Params["formno"].ToString() == "gstr9")
                    {
                        // A ten-column sheet is treated as the older template and refused.
                        if (resultSet.Tables[0].Columns.Count == 10)
                        {

                            result = "{ \"status\":\"failed\", \"data\":\"Please download latest template & then import it again !\"}";
                            return result;
                        }

                        DataTable JsonErrors = new DataTable("JsonErrors");

                        JsonErrors.Columns.Add("ErrorDesc");
                        JsonErrors.Columns.Add("rowSrNo", typeof(int));

                        string mSource = "";
                        // For the source named by XlsSrc, column 1 and the first two rows are
                        // dropped before conversion. mSource also makes error row numbers offset
                        // by 5 instead of 4.
                        if (Request.Params["XlsSrc"] != null && Request.Params["XlsSrc"].ToString() == "Busy")
                        {
                            mSource = "Busy";
                            DataTable dt2 = resultSet.Tables[0];
                            dt2.Columns.RemoveAt(1);
                            dt2.Rows.RemoveAt(0);
                            dt2.Rows.RemoveAt(0);
                        }

                        // formno is "gstr9" on this branch, so FormType is always "9" here.
                        dtConvrtdHsn = ConvertToHsnSummryDs(resultSet, period, codeno, supply_type, Convert.ToInt32(Request.Params["mst_id"]), Request.Params["formno"].ToString() == "gstr9" ? "9" : "", ref JsonErrors, mSource, finYear);
                        // Any per-row error stops the import. The converted rows are still kept in
                        // session under convtedXlDt so IgnoreImportHSN can load them anyway, and
                        // the errors are returned sorted by sheet row.
                        if (JsonErrors.Rows.Count > 0)
                        {
                            JsonSerializerSettings settings = new JsonSerializerSettings();
                            settings.Formatting = Formatting.None;
                            settings.NullValueHandling = NullValueHandling.Include;
                            DataView dv = JsonErrors.DefaultView;
                            dv.Sort = "rowSrNo";
                            string awserror = JsonConvert.SerializeObject(new DataSet() { Tables = { dv.ToTable() } }, settings);
                            HttpContext.Current.Session["convtedXlDt"] = dtConvrtdHsn;
                            result = "{ \"status\":\"failed\", \"data\":\"Please download latest template & then import it again !\", \"Error\":" + awserror + "}";
                            return result;
                        }
                        // Runs a second pass over the grouped rows: blank HSN with blank
                        // description, HSN length, and description length.
                        convtedXlDs = CheckAllValiadtionOfHSNSumry(dtConvrtdHsn, "HSNCode");
                    }
                    else
                    {
                        File.AppendAllText(HttpContext.Current.Server.MapPath("log.txt"), "step 7");
                        // dterr1 is an instance field created with the class, and its columns are
                        // added here. One ClsServCommon instance can therefore take this branch
                        // once, since a second Add of rowno throws DuplicateNameException.
                        dterr1.Columns.Add("rowno", typeof(int));
                        dterr1.Columns.Add("errdesc", typeof(string));
                        // The monthly converter handles the xls and xlsx header layouts. UQC, HSN
                        // and description checks then write into dterr1.
                        dtConvrtdHsn = ConvertToHsnSummryDs(resultSet, period, codeno, supply_type, xltype);
                        File.AppendAllText(HttpContext.Current.Server.MapPath("log.txt"), "step 8");
                        CheckAllValiadtionOfHSNSumry_N(dtConvrtdHsn);
                        File.AppendAllText(HttpContext.Current.Server.MapPath("log.txt"), "step 9");
                        File.AppendAllText(HttpContext.Current.Server.MapPath("log.txt"), "step 10");

                        convtedXlDs.Tables.Add(dterr1);
                        File.AppendAllText(HttpContext.Current.Server.MapPath("log.txt"), "step 11");
                    }

                    // Both branches leave a table named hsnvaliderr. Any row in it returns all
                    // errors under status hsnvalidation, and nothing is saved.
                    if (convtedXlDs.Tables["hsnvaliderr"].Rows.Count > 0)
                    {
                        JsonSerializerSettings settings = new JsonSerializerSettings();
                        settings.Formatting = Formatting.None;
                        settings.NullValueHandling = NullValueHandling.Include;
                        result = JsonConvert.SerializeObject(convtedXlDs, settings);
                        result = "{\"status\":\"hsnvalidation\",\"data\":" + result + "}";
                    }
                    else
                    {
                        ClsXLimport oCls = new ClsXLimport();
                        string dbconn = new Function().GetDatabaseString(DB.ID, finYear);

                        // Each delete and its bulk insert run in one transaction, so a failed
                        // insert leaves the stored summary as it was.
                        if (Request.Params["formno"] != null)
                        {
                            // For annual rows the delete is keyed by mst_id and a FormType of "9"
                            // for gstr9 and "9A" for any other formno.
                            using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout }))
                            {
                                DeleteHsnSummryData(finYear, period, codeno, supply_type, Convert.ToInt32(Request.Params["mst_id"]), Request.Params["formno"].ToString() == "gstr9" ? "9" : "9A");
                                oCls.bulkinsertdatainvoucherledgerinv(dbconn, dtConvrtdHsn, "tbl_gst_AnnualGSTR9Details");
                                scope.Complete();
                            }
                        }
                        else
                        {
                            File.AppendAllText(HttpContext.Current.Server.MapPath("log.txt"), "step 12");
                            using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout }))
                            {
                                DeleteHsnSummryData(finYear, period, codeno, supply_type);
                                oCls.bulkinsertdatainvoucherledgerinv(dbconn, dtConvrtdHsn, "tbl_gst_hsnwissumry");
                                scope.Complete();
                            }
                            // Runs after the transaction has committed, against the saved rows for
                            // this client, period and supply type.
                            oCls.validatehsnsummary(codeno, period.ToString(), finYear.ToString(), supply_type, dbconn, ClsXLimport.ExecutionSource.Software);
                            File.AppendAllText(HttpContext.Current.Server.MapPath("log.txt"), "step 13");
                        }
                        string successmsg = "successfull";
                        result = "{\"status\":\"success\",\"data\":\"" + successmsg + "\"}";
                    }
                }

            }
            catch (FormatException)
            {
                string FormatMsg = "Input Value not in Correct Format";
                result = "{ \"status\":\"failed\", \"data\":\"" + errpoint + FormatMsg + "\"}";
            }
            catch (Exception ex)
            {
                string mssg = ex.Message;
                result = "{ \"status\":\"failed\", \"data\":\"" + errpoint + mssg + "\"}";
            }

            return result;
        }

        /// <summary>
        /// Reports monthly rows that repeat another row's hsn_sc, rate and ItemUnit, compared as
        /// trimmed strings, numbering rows from 5. A row that already has an error in dterr1 does
        /// not start a search, so a duplicate pair is reported once. Example: rows 0 and 2 alike
        /// add errors for rows 5 and 7; when the loop reaches row 7 it finds an error there and
        /// skips it. The rate column exists only when the sheet had a Rate header.
        /// </summary>
        void checkduprecords_hsn(DataTable dtConvrtdHsn)
        {
            int rwno = 5;
            int duploop = 0;
            DataRow dr;
            foreach (DataRow rw in dtConvrtdHsn.Rows)
            {
                bool errfound = false;
                string hsnsc = Convert.ToString(rw["hsn_sc"]).Trim();
                string rate = Convert.ToString(rw["rate"]).Trim();
                string itemuqc = Convert.ToString(rw["ItemUnit"]).Trim();
                DataView dv = dterr1.DefaultView;
                dv.RowFilter = "rowno=" + rwno.ToString();
                if (dv.Count == 0)
                {
                    // Only later rows are compared, so each pair is examined from its first row.
                    for (int duprwchkcnt = duploop + 1; duprwchkcnt < dtConvrtdHsn.Rows.Count; duprwchkcnt++)
                    {
                        DataRow duprows = dtConvrtdHsn.Rows[duprwchkcnt];
                        string duphsnsc = Convert.ToString(duprows["hsn_sc"]).Trim();
                        string duprate = Convert.ToString(duprows["rate"]).Trim();
                        string dupitemuqc = Convert.ToString(duprows["ItemUnit"]).Trim();

                        if (duphsnsc == hsnsc && duprate == rate && dupitemuqc == itemuqc)
                        {

                            // The first duplicate found also records the current row; each further
                            // duplicate adds only its own row.
                            if (!errfound)
                            {
                                dr = dterr1.NewRow();
                                dr["rowno"] = rwno;
                                dr["errdesc"] = "HSN=" + hsnsc + ", UQC=" + itemuqc + " and Rate =" + rate + " can not be Duplicate.";
                                dterr1.Rows.Add(dr);
                                errfound = true;
                            }

                            dr = dterr1.NewRow();
                            dr["rowno"] = duprwchkcnt + 5;
                            dr["errdesc"] = "HSN=" + hsnsc + ", UQC=" + itemuqc + " and Rate =" + rate + " can not be Duplicate.";
                            dterr1.Rows.Add(dr);
                        }
                    }
                }
                rwno++;
                ++duploop;
            }
        }

        /// <summary>
        /// Checks each converted monthly row and appends errors to dterr1, numbering rows from 5. A
        /// unit that is not three characters long is looked up with GetUnitValueByText and written
        /// back into the row. An answer of "OTH" counts as no match and keeps the original text. In
        /// that same case, an HSN longer than two characters that starts with 99 gets the unit
        /// "NA".
        /// </summary>
        void CheckAllValiadtionOfHSNSumry_N(DataTable dtConvrtdHsn)
        {
            int cntr = 5;
            DataRow dr = null;

            foreach (DataRow dri in dtConvrtdHsn.Rows)
            {
                string HSNCode = Convert.ToString(dri["hsn_sc"]).Trim();
                string desc = Convert.ToString(dri["desc"]).Trim();
                string ItemUnit = Convert.ToString(dri["ItemUnit"]).Trim();
                if (ItemUnit == string.Empty)
                {
                    dr = dterr1.NewRow();
                    dr["rowno"] = cntr;
                    dr["errdesc"] = "UQC can not be blank.";
                    dterr1.Rows.Add(dr);
                }
                if (ItemUnit != string.Empty && ItemUnit.Length != 3)
                {
                    ClsXLimport u3b = new ClsXLimport();
                    ItemUnit = u3b.GetUnitValueByText(ItemUnit);
                    if (ItemUnit == "OTH")
                    {
                        ItemUnit = "";
                    }
                    if (ItemUnit != "")
                    {
                        dri["ItemUnit"] = ItemUnit;
                    }
                    if (HSNCode.Length > 2 && HSNCode.Substring(0, 2) == "99")
                    {
                        dri["ItemUnit"] = "NA";
                        ItemUnit = "NA";
                    }
                }

                // After any mapping, a unit that is neither three characters nor NA is reported.
                if (ItemUnit != string.Empty && ItemUnit.Length != 3 && ItemUnit != "NA")
                {
                    dr = dterr1.NewRow();
                    dr["rowno"] = cntr;
                    dr["errdesc"] = "Select UQC from list.";
                    dterr1.Rows.Add(dr);
                }

                if (HSNCode == string.Empty && desc == string.Empty)
                {
                    dr = dterr1.NewRow();
                    dr["rowno"] = cntr;
                    dr["errdesc"] = "Hsn or Description can not be blank.";
                    dterr1.Rows.Add(dr);
                }
                else
                {
                    // HSN length must be even and at most 8, so 2, 4, 6 or 8 characters pass while
                    // 3 or 10 fail. An empty HSN has length 0 and passes when a description is
                    // present.
                    if (HSNCode.Length > 8 || HSNCode.Length % 2 != 0)
                    {
                        dr = dterr1.NewRow();
                        dr["rowno"] = cntr;
                        dr["errdesc"] = "Hsn not in correct format.";
                        dterr1.Rows.Add(dr);
                    }

                    if (desc.Length > 30)
                    {
                        dr = dterr1.NewRow();
                        dr["rowno"] = cntr;
                        dr["errdesc"] = "Description should be maximum of 30 characters.";
                        dterr1.Rows.Add(dr);
                    }
                    cntr++;
                }
            }
        }

        /// <summary>
        /// Applies the same blank and length checks as CheckAllValiadtionOfHSNSumry_N, with no UQC
        /// checks. It reads the HSN column named by HSNColName and writes into a new hsnvaliderr
        /// table, returned inside a DataSet.
        /// </summary>
        DataSet CheckAllValiadtionOfHSNSumry(DataTable dtConvrtdHsn, string HSNColName)
        {
            DataSet convtedXlDs = new DataSet();

            DataTable dterr = new DataTable("hsnvaliderr");
            dterr.Columns.Add("rowno", typeof(int));
            dterr.Columns.Add("errdesc", typeof(string));
            int cntr = 5;
            DataRow dr = null;
            foreach (DataRow dri in dtConvrtdHsn.Rows)
            {
                string HSNCode = Convert.ToString(dri[HSNColName]).Trim();
                string desc = Convert.ToString(dri["desc"]).Trim();

                if (HSNCode == string.Empty && desc == string.Empty)
                {
                    dr = dterr.NewRow();
                    dr["rowno"] = cntr;
                    dr["errdesc"] = "Hsn or Description can not be blank.";
                    dterr.Rows.Add(dr);
                }
                else
                {
                    if (HSNCode.Length > 8 || HSNCode.Length % 2 != 0)
                    {
                        dr = dterr.NewRow();
                        dr["rowno"] = cntr;
                        dr["errdesc"] = "Hsn not in correct format.";
                        dterr.Rows.Add(dr);
                    }

                    if (desc.Length > 30)
                    {
                        dr = dterr.NewRow();
                        dr["rowno"] = cntr;
                        dr["errdesc"] = "Description should be maximum of 30 characters.";
                        dterr.Rows.Add(dr);
                    }
                    cntr++;
                }
            }
            convtedXlDs.Tables.Add(dterr);

            return convtedXlDs;
        }

        /// <summary>
        /// Holds error rows for the monthly path, filled by CheckAllValiadtionOfHSNSumry_N and
        /// checkduprecords_hsn. Its rows stay for the life of the instance.
        /// </summary>
        DataTable dterr1 = new DataTable("hsnvaliderr");
        /// <summary>
        /// conv to hsn summary
        /// </summary>
        DataTable ConvertToHsnSummryDs(DataSet resultSet, int period, string codeno, string supply_type, string xltype)
        {
            // Turns the monthly HSN sheet into rows for tbl_gst_hsnwissumry. A cell reading "Rate"
            // near the top selects the layout that has a rate column after Total_Value. Header
            // rows are then removed and the leading columns renamed. Each row with any non-blank
            // cell becomes one output row: sno counts from 1, amounts go through ConvertDecimal,
            // and entry_status is "O".
            errpoint = "ConvertToHsnSummryDs : ";

            Gst_XLimport.RootObject JsonUnits = new Gst_XLimport.RootObject();
            StreamReader r = new StreamReader(HttpContext.Current.Server.MapPath("~/BrineVik/Format/units.json"));
            if (r != null)
            {
                string jsontxt = r.ReadToEnd();
                JsonUnits = JsonConvert.DeserializeObject<Gst_XLimport.RootObject>(jsontxt);
            }
            int xlyr = 0;
            // Unless the Rate header is found earlier, the search reads 11 rows and 10 columns,
            // and a smaller sheet throws IndexOutOfRangeException. A Rate header in row 0 leaves
            // xlyr at 0, the same as not found.
            for (var i = 0; i <= 10; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    if (resultSet.Tables["hsnsummtbl"].Rows[i][j].ToString().ToLower().Trim() == "Rate".ToLower())
                    {
                        xlyr = i;
                        break;
                    }
                }
                if (xlyr > 0)
                {
                    break;
                }
            }

            DataTable convrtdHsnDt = new DataTable("newhsntbl");

            DataColumn[] col = null;
            if (xlyr > 0)
            {
                col = new DataColumn[] {
                new DataColumn("codeno", typeof(string)),
                new DataColumn("period", typeof(int)),
                new DataColumn("sno",typeof(int)),
                new DataColumn("supply_type",typeof(string)),
                new DataColumn("hsn_sc", typeof(string)),
                new DataColumn("desc", typeof(string)),
                new DataColumn("ItemUnit", typeof(string)),
                new DataColumn("qty", typeof(decimal)),
                new DataColumn("val", typeof(decimal)),
                new DataColumn("rate", typeof(decimal)),
                new DataColumn("txval", typeof(decimal)),
                new DataColumn("iamt", typeof(decimal)),
                new DataColumn("camt", typeof(decimal)),
                new DataColumn("samt", typeof(decimal)),
                new DataColumn("CessAmt", typeof(decimal)),
                new DataColumn("entry_status", typeof(string)),
                new DataColumn("UploadedBy", typeof(string)),
                new DataColumn("Action", typeof(string)),
                new DataColumn("upload_status",typeof(string))
            };
            }
            else
            {
                col = new DataColumn[] {
                new DataColumn("codeno", typeof(string)),
                new DataColumn("period", typeof(int)),
                new DataColumn("sno",typeof(int)),
                new DataColumn("supply_type",typeof(string)),
                new DataColumn("hsn_sc", typeof(string)),
                new DataColumn("desc", typeof(string)),
                new DataColumn("ItemUnit", typeof(string)),
                new DataColumn("qty", typeof(decimal)),
                new DataColumn("val", typeof(decimal)),
                new DataColumn("txval", typeof(decimal)),
                new DataColumn("iamt", typeof(decimal)),
                new DataColumn("camt", typeof(decimal)),
                new DataColumn("samt", typeof(decimal)),
                new DataColumn("CessAmt", typeof(decimal)),
                new DataColumn("entry_status", typeof(string)),
                new DataColumn("UploadedBy", typeof(string)),
                new DataColumn("Action", typeof(string)),
                new DataColumn("upload_status",typeof(string))
            };
            }

            convrtdHsnDt.Columns.AddRange(col);

            // Three leading rows are dropped for every file, and a fourth for xlsx, so the data
            // starts at row 0 before renaming.
            resultSet.Tables["hsnsummtbl"].Rows.RemoveAt(0);
            resultSet.Tables["hsnsummtbl"].Rows.RemoveAt(0);
            resultSet.Tables["hsnsummtbl"].Rows.RemoveAt(0);

            if (xltype.ToLower() == "xlsx")
            {
                resultSet.Tables["hsnsummtbl"].Rows.RemoveAt(0);
            }
            if (xlyr > 0)
            {
                // With a Rate column, the first 11 columns get these names, with rate sixth.
                // Without one, the first 10 are named and there is no rate.
                string[] columnNames = { "HSN", "Description", "UQC", "Total_Quantity", "Total_Value", "rate", "Taxable_Value", "Integrated_Tax_Amount", "Central_Tax_Amount", "State/UT_Tax_Amount", "Cess_Amount" };
                for (int i = 0; i < resultSet.Tables["hsnsummtbl"].Columns.Count; i++)
                {
                    if (i < 11)
                    {
                        resultSet.Tables["hsnsummtbl"].Columns[i].ColumnName = columnNames[i];
                    }
                    else
                    {
                        resultSet.Tables["hsnsummtbl"].Columns.RemoveAt(i);
                    }
                }
            }
            else
            {
                string[] columnNames = { "HSN", "Description", "UQC", "Total_Quantity", "Total_Value", "Taxable_Value", "Integrated_Tax_Amount", "Central_Tax_Amount", "State/UT_Tax_Amount", "Cess_Amount" };
                for (int i = 0; i < resultSet.Tables["hsnsummtbl"].Columns.Count; i++)
                {
                    if (i < 10)
                    {
                        resultSet.Tables["hsnsummtbl"].Columns[i].ColumnName = columnNames[i];
                    }
                    else
                    {
                        resultSet.Tables["hsnsummtbl"].Columns.RemoveAt(i);
                    }
                }
            }
            DataRow drCnvrtSheet = null;
            ClsXLimport u3b = new ClsXLimport();
            bool blank = true;
            int srno = 1;
            foreach (DataRow basicSheetRow in resultSet.Tables["hsnsummtbl"].Rows)
            {
                // errpoint names the current row's HSN and description, so a failure reports the
                // row it reached.
                errpoint = "Check " + Convert.ToString(basicSheetRow["HSN"]) + " and " + Convert.ToString(basicSheetRow["Description"]) + " : ";

                // A row is skipped only when every cell is blank after trimming.
                blank = true;

                for (int i = 0; i < basicSheetRow.ItemArray.Length; i++)
                {
                    if (!string.IsNullOrEmpty(Convert.ToString(basicSheetRow[i]).Trim()))
                    {
                        blank = false;
                        break;
                    }
                }

                if (!blank)
                {
                    drCnvrtSheet = convrtdHsnDt.NewRow();

                    drCnvrtSheet["codeno"] = codeno;
                    drCnvrtSheet["period"] = period;
                    drCnvrtSheet["sno"] = srno;
                    drCnvrtSheet["supply_type"] = supply_type;
                    drCnvrtSheet["hsn_sc"] = Convert.ToString(basicSheetRow["HSN"]).Trim();
                    drCnvrtSheet["desc"] = Convert.ToString(basicSheetRow["Description"]).Trim();
                    // Keeps only the unit code before '-', so "ABC-text" becomes "ABC".
                    drCnvrtSheet["ItemUnit"] = Convert.ToString(basicSheetRow["UQC"]).Trim().Split('-')[0].Trim();
                    drCnvrtSheet["qty"] = ConvertDecimal(Convert.ToString(basicSheetRow["Total_Quantity"]).Trim());
                    drCnvrtSheet["val"] = ConvertDecimal(Convert.ToString(basicSheetRow["Total_Value"]).Trim());
                    drCnvrtSheet["txval"] = ConvertDecimal(Convert.ToString(basicSheetRow["Taxable_Value"]).Trim());
                    drCnvrtSheet["iamt"] = ConvertDecimal(Convert.ToString(basicSheetRow["Integrated_Tax_Amount"]).Trim());
                    drCnvrtSheet["camt"] = ConvertDecimal(Convert.ToString(basicSheetRow["Central_Tax_Amount"]).Trim());
                    drCnvrtSheet["samt"] = ConvertDecimal(Convert.ToString(basicSheetRow["State/UT_Tax_Amount"]).Trim());
                    drCnvrtSheet["CessAmt"] = ConvertDecimal(Convert.ToString(basicSheetRow["Cess_Amount"]).Trim());
                    drCnvrtSheet["entry_status"] = "O";
                    if (xlyr > 0)
                    {
                        drCnvrtSheet["rate"] = ConvertDecimal(Convert.ToString(basicSheetRow["rate"]).Trim());
                    }
                    srno++;
                    convrtdHsnDt.Rows.Add(drCnvrtSheet);
                }
            }
            return convrtdHsnDt;
        }

        /// <summary>
        /// Builds annual-form HSN rows grouped by HSN, rate, UQC and description, collecting row
        /// errors into tError2Show. Sheets with more than 2000 data rows are uploaded with the unit
        /// list to tempdb, then converted and checked by usp_gst_InsertGSTR9. Smaller sheets are
        /// handled here: each group's rows are checked against the HSN master and unit list and
        /// summed. A missing rate is derived, and a gap of up to 1 between expected and entered tax
        /// is absorbed into the totals.
        /// </summary>
        DataTable ConvertToHsnSummryDs(DataSet resultSet, int period, string codeno, string supply_type, int mst_id, string FormType, ref DataTable tError2Show, string XlsSrc, int dbYear)
        {
            SqlManager sm = new SqlManager(DB.ID, dbYear);
            errpoint = "ConvertToHsnSummryDs : ";

            Gst_XLimport.RootObject JsonUnits = new Gst_XLimport.RootObject();


            // units.json is read as a DataSet; its first table is the unit list, matched on its
            // Value column below.
            StreamReader r = new StreamReader(HttpContext.Current.Server.MapPath("~/BrineVik/Format/units.json"));
            DataTable JsonUnitsTbl = new DataTable();

            if (r != null)
            {
                string jsontxt = r.ReadToEnd();
                DataSet dsobj = JsonConvert.DeserializeObject<DataSet>(jsontxt);
                JsonUnitsTbl = dsobj.Tables[0];
            }

            // The HSN master, with code, description and goods/service flag, comes from a separate
            // database chosen by software id with year 0. It is filtered per row below.
            dataConnSQL objDb = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            DataView dvHsnMaster = objDb.FillDataset("select HSNCode,HsnDesc as Description,GoodService from tbl_gst_HsnList", CommandType.Text).Tables[0].DefaultView;

            //service - s
            //goods - g



            DataTable convrtdHsnDt = new DataTable("newhsntbl");

            DataColumn[] col =
                                {
                                    new DataColumn("codeno", typeof(string)),
                                    new DataColumn("period", typeof(int)),
                                     new DataColumn("mst_id", typeof(int)),
                                    new DataColumn("RowSrNo", typeof(string)),
                                    new DataColumn("rInfo", typeof(string)),
                                    new DataColumn("supply_type",typeof(string)),
                                    new DataColumn("HSNCode", typeof(string)),
                                    new DataColumn("desc", typeof(string)),
                                    new DataColumn("UQC", typeof(string)),
                                    new DataColumn("TotQuantity", typeof(decimal)),
                                    new DataColumn("TxVal", typeof(decimal)),
                                    new DataColumn("TxRate", typeof(decimal)),
                                    new DataColumn("iamt", typeof(decimal)),
                                    new DataColumn("camt", typeof(decimal)),
                                    new DataColumn("samt", typeof(decimal)),
                                    new DataColumn("CessAmt", typeof(decimal)),
                                    new DataColumn("FormType",typeof(string))
                                };

            convrtdHsnDt.Columns.AddRange(col);

            // Three header rows are always removed, plus a fourth when it starts with "HSN", so a
            // column-title row is not read as data.
            resultSet.Tables["hsnsummtbl"].Rows.RemoveAt(0);
            resultSet.Tables["hsnsummtbl"].Rows.RemoveAt(0);
            resultSet.Tables["hsnsummtbl"].Rows.RemoveAt(0);
            if (resultSet.Tables["hsnsummtbl"].Rows.Count > 0 && resultSet.Tables["hsnsummtbl"].Rows[0][0].ToString().ToUpper().Trim() == "HSN")
            {
                resultSet.Tables["hsnsummtbl"].Rows.RemoveAt(0);
            }

            DataTable tConverted = new DataTable("hsnsummtbl");
            DataColumn[] columns =
                            {
                                new DataColumn("HSN"),
                                new DataColumn("Description"),
                                new DataColumn("UQC"),
                                new DataColumn("Total_Quantity", typeof(decimal)),
                                new DataColumn("Total_Value", typeof(decimal)),
                                new DataColumn("Taxable_Value", typeof(decimal)),
                                new DataColumn("TxRate", typeof(decimal)),
                                new DataColumn("Integrated_Tax_Amount", typeof(decimal)),
                                new DataColumn("Central_Tax_Amount", typeof(decimal)),
                                new DataColumn("State/UT_Tax_Amount", typeof(decimal)),
                                new DataColumn("Cess_Amount", typeof(decimal)),
                                new DataColumn("RowNo", typeof(int))
                            };

            tConverted.Columns.AddRange(columns);

            string[] columnNames =
                {
                "HSN",
                "Description",
                "UQC",
                "Total_Quantity",
                "Total_Value",
                "Taxable_Value",
                "TxRate",
                "Integrated_Tax_Amount",
                "Central_Tax_Amount",
                "State/UT_Tax_Amount",
                "Cess_Amount"
            };
            // Columns are renamed by position, so the sheet must have at least 11 columns in this
            // order. TxRate is the seventh, after Taxable_Value.
            for (int i = 0; i < columnNames.Length; i++)
            {
                resultSet.Tables["hsnsummtbl"].Columns[i].ColumnName = columnNames[i];
            }

            // The 2000-row threshold counts rows after header removal. Above it, the procedure
            // returns two tables, errors first and converted rows second, and these replace
            // tError2Show and the result.
            if (resultSet.Tables["hsnsummtbl"].Rows.Count > 2000)
            {

                sm.BulkDbUpload(DB.ID, dbYear, new DataTable[] { JsonUnitsTbl, resultSet.Tables["hsnsummtbl"] }, "tempdb.dbo.TblUnits~tempdb.dbo.hsnsummtbl", "", true, true, "");

                DataSet dsres = new dataConnSQL(DB.ID, dbYear).FillDataset("usp_gst_InsertGSTR9",
                    "@QryTyp~@XlsSrc~@Period~@supply_type~@CodeNo~@mst_id~@FormType",
                   new object[] { 2, XlsSrc, period, supply_type, codeno, mst_id, FormType });

                tError2Show = dsres.Tables[0].Copy();
                tError2Show.TableName = "JsonErrors";
                convrtdHsnDt = dsres.Tables[1].Copy();
                convrtdHsnDt.TableName = "hsnsummtbl";
            }
            else
            {
                resultSet.Tables["hsnsummtbl"].Columns.Add("RowNo");
                for (int i = 0; i < resultSet.Tables["hsnsummtbl"].Rows.Count; i++)
                {
                    // Apostrophes are removed from HSN, UQC and description because these values
                    // are later put inside single-quoted Select and RowFilter expressions, where a
                    // quote would end the literal.
                    resultSet.Tables["hsnsummtbl"].Rows[i]["HSN"] = resultSet.Tables["hsnsummtbl"].Rows[i]["HSN"].ToString().ToUpper().Replace("'", "");
                    resultSet.Tables["hsnsummtbl"].Rows[i]["UQC"] = resultSet.Tables["hsnsummtbl"].Rows[i]["UQC"].ToString().ToUpper().Replace("'", "");

                    string desc = resultSet.Tables["hsnsummtbl"].Rows[i]["Description"].ToString().ToUpper();
                    desc = desc.Replace("'", "");

                    resultSet.Tables["hsnsummtbl"].Rows[i]["Description"] = desc;

                    decimal Taxable_Value = ConvertDecimal(resultSet.Tables["hsnsummtbl"].Rows[i]["Taxable_Value"].ToString().Replace("'", ""));
                    decimal TxRate = ConvertDecimal(resultSet.Tables["hsnsummtbl"].Rows[i]["TxRate"].ToString().Replace("'", ""));
                    decimal Integrated_Tax_Amount = ConvertDecimal(resultSet.Tables["hsnsummtbl"].Rows[i]["Integrated_Tax_Amount"].ToString());
                    decimal Central_Tax_Amount = ConvertDecimal(resultSet.Tables["hsnsummtbl"].Rows[i]["Central_Tax_Amount"].ToString());
                    decimal State_UT_Tax_Amount = ConvertDecimal(resultSet.Tables["hsnsummtbl"].Rows[i]["State/UT_Tax_Amount"].ToString());
                    // A missing rate is derived from the row's own tax. Example: taxable value
                    // 1000 with IGST 0, CGST 90 and SGST 90 gives 180 / 1000 × 100 = 18.00.
                    if (TxRate == 0 && Taxable_Value > 0 && (Integrated_Tax_Amount + Central_Tax_Amount + State_UT_Tax_Amount) > 0)
                    {
                        TxRate = Math.Round((((Integrated_Tax_Amount + Central_Tax_Amount + State_UT_Tax_Amount) / Taxable_Value) * 100), 2);
                        resultSet.Tables["hsnsummtbl"].Rows[i]["TxRate"] = TxRate;
                    }

                    // RowNo counts rows from 1 after header removal. Error messages add 4 to it,
                    // or 5 for the XlsSrc source, to give the reported row.
                    resultSet.Tables["hsnsummtbl"].Rows[i]["RowNo"] = (i + 1).ToString();

                    DataRow drSheet = tConverted.NewRow();

                    bool blankRow = true;

                    // Each row is copied into the typed table. It counts as non-blank once any
                    // text cell has content or any number is above zero, so rows holding only
                    // zeros, negatives and blanks are dropped.
                    for (int j = 0; j < columnNames.Length; j++)
                    {
                        if (tConverted.Columns[columnNames[j]].DataType == typeof(decimal))
                        {
                            decimal val = ConvertDecimal(resultSet.Tables["hsnsummtbl"].Rows[i][columnNames[j]].ToString());
                            drSheet[columnNames[j]] = val;
                            if (blankRow && val > 0)
                            {
                                blankRow = false;
                            }
                        }
                        else
                        {
                            string val = resultSet.Tables["hsnsummtbl"].Rows[i][columnNames[j]].ToString().Trim();
                            drSheet[columnNames[j]] = val;
                            if (blankRow && val.Length > 0)
                            {
                                blankRow = false;
                            }
                        }
                    }
                    if (!blankRow)
                    {
                        drSheet["RowNo"] = (i + 1).ToString();
                        tConverted.Rows.Add(drSheet);
                    }
                }

                // The typed table replaces the raw sheet under the same name, so the grouping
                // below works on decimals and trimmed text.
                resultSet.Tables.Remove("hsnsummtbl");
                resultSet.AcceptChanges();
                resultSet.Tables.Add(tConverted);
                DataRow drCnvrtSheet = null;
                ClsXLimport u3b = new ClsXLimport();
                bool blank = true;
                DataTable dtHSN = resultSet.Tables["hsnsummtbl"];

                // One group is made per distinct HSN, rate, UQC and description, and the rows
                // sharing all four are summed into one output row.
                DataTable dtHSNgrpd = dtHSN.DefaultView.ToTable(true, "HSN", "TxRate", "UQC", "Description");

                DataView dv = JsonUnitsTbl.DefaultView;
                int rwCntr = 0;
                foreach (DataRow basicSheetRow in dtHSNgrpd.Rows)
                {
                    rwCntr++;

                    blank = true;
                    object[] rwArray = basicSheetRow.ItemArray;
                    foreach (object s in rwArray)
                    {
                        if (!string.IsNullOrEmpty(Convert.ToString(s).Trim()))
                        {
                            blank = false;
                            break;
                        }
                    }
                    // A group with an empty HSN, a zero or empty rate and a UQC of "totals" is the
                    // sheet's total line, and it is skipped.
                    if (rwArray[0].ToString() == "")
                    {
                        if (rwArray[1].ToString() == "0.00" || rwArray[1].ToString() == "")
                        {
                            if (rwArray[2].ToString().ToLower() == "totals")
                            {
                                blank = true;
                            }
                        }
                    }
                    if (!blank)
                    {
                        // Selects the sheet rows that belong to this group by the same four
                        // values, comparing rate as System.Decimal and UQC as text.
                        var selstr = "HSN='" + basicSheetRow["HSN"].ToString() + "' and Convert(TxRate,'System.Decimal')=" + Convert.ToDecimal(basicSheetRow["TxRate"]).ToString() + " and  Convert(UQC,'System.String')='" + basicSheetRow["UQC"].ToString() + "' and Description='" + basicSheetRow["Description"].ToString() + "'";
                        var dr = dtHSN.Select(selstr);

                        string descgrp = "";

                        decimal tTotQty = 0.00M, tTxVal = 0.00M, tiamt = 0.00M, tcamt = 0.00M, tsamt = 0.00M, tCessamt = 0.00M;

                        string tSupTyp = "G";

                        decimal TxRate = 0;
                        decimal.TryParse(basicSheetRow["TxRate"].ToString(), out TxRate);

                        bool badrwdata = false;

                        decimal taxr;
                        foreach (DataRow basicSheetRow2 in dr)
                        {
                            decimal qty = 0.00M, txval = 0.00M, igst = 0.00M, cgst = 0.00M, sgst = 0.00M, cess = 0.00M;
                            taxr = TxRate;

                            qty = ConvertDecimal(Convert.ToString(basicSheetRow2["Total_Quantity"]).Trim());
                            txval = ConvertDecimal(Convert.ToString(basicSheetRow2["Taxable_Value"]).Trim());
                            igst = ConvertDecimal(Convert.ToString(basicSheetRow2["Integrated_Tax_Amount"]).Trim());
                            cgst = ConvertDecimal(Convert.ToString(basicSheetRow2["Central_Tax_Amount"]).Trim());
                            sgst = ConvertDecimal(Convert.ToString(basicSheetRow2["State/UT_Tax_Amount"]).Trim());
                            cess = ConvertDecimal(Convert.ToString(basicSheetRow2["Cess_Amount"]).Trim());

                            descgrp = Convert.ToString(basicSheetRow2["Description"]).Trim();

                            string hsn = basicSheetRow2["HSN"].ToString().Trim();
                            // Each row's HSN must exist in the master. Its GoodService value
                            // decides whether a blank UQC is an error (G) or becomes OTH (S). An
                            // HSN missing from the master is reported and treated as goods.
                            dvHsnMaster.RowFilter = "HSNCode='" + hsn + "'";

                            tSupTyp = dvHsnMaster.Count > 0 ? dvHsnMaster[0]["GoodService"].ToString() : "G";

                            // The unit lookup uses the group's UQC up to the first '-'.
                            dv.RowFilter = "Value='" + basicSheetRow["UQC"].ToString().Split('-')[0].Trim() + "'";

                            string strError = "";

                            if (hsn == "")
                            {
                                strError += "HSN Code can not be blank<br>";
                            }
                            if (dvHsnMaster.Count == 0)
                            {
                                strError += "Invalid HSN [" + hsn + "]<br>";
                            }

                            if (basicSheetRow["UQC"].ToString() == "" && tSupTyp == "G")
                            {
                                strError += "UQC can not be blank<br>";
                            }
                            else if (basicSheetRow["UQC"].ToString() != "" && dv.Count == 0)
                            {
                                strError += "Invalid UQC [" + basicSheetRow["UQC"].ToString() + "]<br>";
                            }
                            else if (tSupTyp == "S" && basicSheetRow["UQC"].ToString().Trim() == "")
                            {
                                basicSheetRow["UQC"] = "OTH";
                            }

                            if (descgrp.Trim().Length > 30)
                            {
                                strError += "Description should be maximum of 30 characters.<br>";
                            }

                            // Taxable value must be non-zero; a negative value passes this check.
                            if (Math.Abs(txval) <= 0)
                            {
                                strError += "Total Value can not be blank<br>";
                            }

                            // A positive rate needs some tax: either IGST or CGST plus SGST must
                            // be non-zero.
                            if (taxr > 0 && igst == 0 && cgst + sgst == 0)
                            {
                                strError += "Tax can not be blank<br>";
                            }

                            // With no rate, the rate implied by the tax is used only if it equals
                            // one of the listed values exactly. 180 tax on 1000 gives 18, which is
                            // taken. 179 on 1000 gives 17.9 and leaves the rate at 0, so the next
                            // check reports a mismatch.
                            if (taxr == 0 && igst + cgst + sgst > 0 && txval > 0)
                            {
                                double BestMatch = Convert.ToDouble((igst + cgst + sgst) * 100 / txval);

                                if (BestMatch == 0 || BestMatch == 0.1 || BestMatch == 0.25 ||
                                    BestMatch == 3 || BestMatch == 5 || BestMatch == 12 ||
                                    BestMatch == 18 || BestMatch == 28)
                                {
                                    taxr = Convert.ToDecimal(BestMatch);
                                }
                            }

                            // Expected tax is taxable value × rate / 100, rounded to two places,
                            // and it may differ from the entered total by up to 0.02. Example:
                            // 1000 at 18 expects 180.00, so 180.02 passes and 180.03 is reported.
                            // A reported row marks the group, which blocks the later adjustment.
                            if (Math.Abs(Math.Round(txval * (taxr / 100), 2) - Math.Round(igst + cgst + sgst, 2)) > Convert.ToDecimal(.02))
                            {
                                strError += "Tax does not match with Rate " + taxr.ToString() + "  Taxable Value:" + txval.ToString() + "  Total Tax:" + (igst + cgst + sgst).ToString() + "<br>";
                                badrwdata = true;
                            }
                            // CGST and SGST must be equal; a difference also blocks the
                            // adjustment.
                            if (cgst != sgst)
                            {
                                strError += "CGST & SGST Amount should be same <br>";
                                badrwdata = true;
                            }

                            if (!string.IsNullOrEmpty(strError))
                            {
                                DataRow dr2Json = tError2Show.NewRow();
                                dr2Json["ErrorDesc"] = strError;
                                dr2Json["rowSrNo"] = Convert.ToString(Convert.ToInt32(basicSheetRow2["RowNo"].ToString()) + (XlsSrc == "Busy" ? 5 : 4));
                                tError2Show.Rows.Add(dr2Json);
                            }

                            // Amounts are summed even for rows with errors. The errors reach the
                            // caller, which then refuses the import.
                            tTotQty += qty;
                            tTxVal += txval;
                            tiamt += igst;
                            tcamt += cgst;
                            tsamt += sgst;
                            tCessamt += cess;


                        }

                        // When the group's rate is still 0, the same listed-value derivation is
                        // repeated on the group totals.
                        if (TxRate == 0 && tiamt + tcamt + tsamt > 0 && tTxVal > 0)
                        {
                            double BestMatch = Convert.ToDouble((tiamt + tcamt + tsamt) * 100 / tTxVal);

                            if (BestMatch == 0 || BestMatch == 0.1 || BestMatch == 0.25 ||
                                BestMatch == 3 || BestMatch == 5 || BestMatch == 12 ||
                                BestMatch == 18 || BestMatch == 28)
                            {
                                TxRate = Convert.ToDecimal(BestMatch);
                            }
                        }

                        decimal iamt;
                        {
                            // When no row was marked and the totals differ from the expected tax
                            // by more than 0 and at most 1, the totals are set to the expected
                            // tax. With CGST or SGST present, each becomes half of (expected minus
                            // IGST), rounded to two places; otherwise IGST becomes the expected
                            // tax. Example: 1000 at 18 expects 180; CGST 89.50 and SGST 89.50 fall
                            // short by 1, so each becomes 90.00.
                            var calTotTax = tTxVal * TxRate / 100;

                            iamt = Math.Abs(calTotTax - (tiamt + tcamt + tsamt));
                            if (badrwdata == false && iamt <= 1 && iamt > 0)//validating missing one rs
                            {
                                if (Math.Abs(tcamt + tsamt) > 0)
                                {
                                    calTotTax = calTotTax - tiamt;
                                    tcamt = tsamt = Math.Round(calTotTax / 2, 2);
                                }
                                else
                                {
                                    tiamt = calTotTax;
                                }
                            }
                        }
                        // Looks up the supply type again for the group's HSN, because the loop
                        // above left it set from the last row checked.
                        dvHsnMaster.RowFilter = "HSNCode='" + Convert.ToString(basicSheetRow["HSN"]).Trim() + "'";
                        tSupTyp = dvHsnMaster.Count > 0 ? dvHsnMaster[0]["GoodService"].ToString() : "G";

                        drCnvrtSheet = convrtdHsnDt.NewRow();

                        drCnvrtSheet["codeno"] = codeno;
                        drCnvrtSheet["period"] = period;
                        drCnvrtSheet["mst_id"] = mst_id;
                        // Every grouped row gets RowSrNo 1.
                        drCnvrtSheet["RowSrNo"] = 1;
                        drCnvrtSheet["FormType"] = FormType;
                        drCnvrtSheet["supply_type"] = supply_type;
                        drCnvrtSheet["HSNCode"] = Convert.ToString(basicSheetRow["HSN"]).Trim();
                        drCnvrtSheet["desc"] = descgrp;

                        drCnvrtSheet["TxRate"] = TxRate;

                        // A blank UQC on a service is stored as OTH. Otherwise the code before '-'
                        // is kept and cut to three characters, so "ABCD" becomes "ABC". A blank
                        // UQC on goods stays DBNull.
                        if (Convert.ToString(basicSheetRow["UQC"]).Trim() == "" && tSupTyp == "S")
                        {
                            drCnvrtSheet["UQC"] = "OTH";
                        }
                        else if (Convert.ToString(basicSheetRow["UQC"]).Trim() != "")
                        {
                            string uqc = Convert.ToString(basicSheetRow["UQC"]).Trim().Split('-')[0].Trim();

                            if (uqc.Length > 3)
                            {
                                uqc = uqc.Substring(0, 3);
                            }

                            drCnvrtSheet["UQC"] = uqc;
                        }
                        drCnvrtSheet["TotQuantity"] = tTotQty;
                        drCnvrtSheet["txval"] = tTxVal;
                        drCnvrtSheet["iamt"] = tiamt;
                        drCnvrtSheet["camt"] = tcamt;
                        drCnvrtSheet["samt"] = tsamt;
                        drCnvrtSheet["CessAmt"] = tCessamt;

                        convrtdHsnDt.Rows.Add(drCnvrtSheet);

                    }
                }
            }
            return convrtdHsnDt;

        }

        /// <summary>
        /// Removes the monthly HSN summary for a client, period and supply type through
        /// usp_gst_HsnWisSmry. errpoint is set first, so a failure is reported under this step.
        /// </summary>
        private void DeleteHsnSummryData(int finYear, int period, string codeno, string supply_type)
        {
            errpoint = "DeleteHsnSummryData : ";
            try
            {
                dataConnSQL db = new dataConnSQL(DB.ID, finYear);
                string ParameterName = "@action~@codeno~@period~@supply_type";
                Object[] ParameterValue = { "del_hsnsumm_data", codeno, period.ToString(), supply_type };
                db.ExecNonQry("usp_gst_HsnWisSmry", ParameterName, ParameterValue);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Annual-form delete: the rows removed are further keyed by mst_id and FormType. Both
        /// callers run it inside a TransactionScope before the bulk insert.
        /// </summary>
        private void DeleteHsnSummryData(int finYear, int period, string codeno, string supply_type, int mst_id, string FormType)
        {
            errpoint = "DeleteHsnSummryData : ";
            try
            {
                dataConnSQL db = new dataConnSQL(DB.ID, finYear);
                string ParameterName = "@action~@codeno~@period~@supply_type~@mst_id~@FormType";
                Object[] ParameterValue = { "del_hsnsumm_dataGSTR9", codeno, period, supply_type, mst_id, FormType };
                db.ExecNonQry("usp_gst_HsnWisSmry", ParameterName, ParameterValue);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Parses with Convert.ToDecimal in the current culture and rounds to two places with
        /// Math.Round's default to-even rule, so 12.345 gives 12.34 and 12.355 gives 12.36. Text
        /// that fails to parse, including an empty string, gives 0 instead of an exception.
        /// </summary>
        decimal ConvertDecimal(string val)
        {
            decimal ret = 0;
            try
            {
                ret = Convert.ToDecimal(val);
                ret = Math.Round(ret, 2);
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// This loads the rows kept in session by the last failed gstr9 check after deleting the
        /// stored data, in one transaction, so a failed load leaves the stored data as it was. The
        /// session entry is removed afterwards, so a second call finds nothing.
        /// </summary>
        public void IgnoreImportHSN(int finYear, int period, string codeno, string supply_type, int mst_id, string FormType)
        {
            string dbconn = new Function().GetDatabaseString(DB.ID, finYear);

            using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout }))
            {
                // FormType is used exactly as passed, whereas the import maps formno to "9" or
                // "9A". The rows deleted are those matching this value.
                DeleteHsnSummryData(finYear, period, codeno, supply_type, mst_id, FormType);

                ClsXLimport oCls = new ClsXLimport();

                // The session table holds the annual-form converter's output, stored by
                // HsnSummryExcelImport when row errors were found.
                oCls.bulkinsertdatainvoucherledgerinv(dbconn, (DataTable)HttpContext.Current.Session["convtedXlDt"], "tbl_gst_AnnualGSTR9Details");
                scope.Complete();
            }
            HttpContext.Current.Session.Remove("convtedXlDt");
        }
        #endregion
    }
}
