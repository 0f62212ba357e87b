/*
 * Builds one schedule's annual turnover summary. It loads the summary rows from a stored
 * procedure, and for the b2cs and at schedules it also rebuilds each month's amendment summaries,
 * copies them into tempdb tables and compares them with the original invoice totals, writing the
 * month-by-month differences back into the summary rows. Control runs in stages: prepare the
 * staging table, add any missing row types, generate and compare for the current-year and
 * next-year amendment passes, then derive the gstrval, differ, quarter and total figures. It
 * depends on queryParams, sCodeNo and ClientMaster.BranchId from the page. Every schedule ends
 * with its month columns renamed to two-digit month numbers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Web;

using EvraNia.Function;
using EvraNia.CommFunctions;

using GSTExtLib;
using GSTREFiling;
using Excel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using GSTRJson;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Returns the procedure's first result table, reshaped as described above. The schedule and
    /// filter strings are passed straight through to the procedure. Only "b2cs" and "at" get the
    /// amendment rework.
    /// </summary>
    private DataTable getAnnualTurnOverDataNew(string schedule, string filter)
    {
        // The year comes from the page's query parameters, so a missing or non-numeric value
        // throws here before anything else runs. Every later date range is built from this year,
        // running from April of it to March of the next.
        int sAMendYear = int.Parse(queryParams["year"]);
        DataTable dtSupplierDetails = new DataTable();
        Function fun = new Function();

        dataConnSQL dblayer = new dataConnSQL(GSTExtLib.DB.ID, sAMendYear);
        // The first table returned holds one row per type, with month columns such as apr and mar
        // plus q1 to q4 and tot. Later steps find rows by type and columns by these names.
        dtSupplierDetails = dblayer.FillDataset("usp_gst_AnnualTurnOverViewExtended", "@action~@codeno~@schedule~@filter", "data", sCodeNo, schedule, filter).Tables[0];

        var connString = fun.GetDatabaseString(GSTExtLib.DB.ID, sAMendYear);

        // Only these two schedules get the amendment rework. Every other schedule skips to the
        // month-column renaming at the end.
        if (schedule == "b2cs" || schedule == "at")
        {
            using (SqlConnection conn = new SqlConnection(connString))
            {
                conn.Open();

                var sqlString = "";
                // The staging table is created on first use. Otherwise only this client's rows for
                // this schedule are deleted, so each run replaces its own earlier data and leaves
                // other clients' rows alone. This must finish before the bulk copies below add new
                // rows.
                if (schedule == "b2cs")
                {
                    sqlString = "If Object_Id('[tempdb].[dbo].[tbl_gst_B2CS_JSONSummary]') Is Null Begin ";
                    sqlString += "Create Table [tempdb].[dbo].[tbl_gst_B2CS_JSONSummary] ( [codeno] Varchar(10), [amend_period] Int, [amend_year] Int, [schedule] Varchar(10), [typ] Varchar(10),[sply_ty] Varchar(10),[etin] Varchar(20),[pos] Varchar(2),[opos] Varchar(2),[omon] Varchar(6),";
                    sqlString += "[rt] Decimal(6,3),[txval] Decimal(20,2),[iamt] Decimal(20,2),[camt] Decimal(20,2),[samt] Decimal(20,2),[csamt] Decimal(20,2),";
                    sqlString += "[sply_tystr] Varchar(20),[typstr] Varchar(20),[posstr] Varchar(50),[oposstr] Varchar(50),[omonstr] Varchar(20) )";
                    sqlString += " End Else Begin ";
                    sqlString += "Delete From [tempdb].[dbo].[tbl_gst_B2CS_JSONSummary] Where [codeno] = @codeno And [schedule] = @schedule;";
                    sqlString += " End ";
                }
                else
                {
                    // The AT staging table has its own column set. It has a period and inv_status
                    // column, and supp_type in place of the b2cs typ and etin columns.
                    sqlString = "If Object_Id('[tempdb].[dbo].[tbl_gst_AT_JSONSummary]') Is Null Begin ";
                    sqlString += "Create Table [tempdb].[dbo].[tbl_gst_AT_JSONSummary] ( [codeno] Varchar(10), [amend_period] Int, [amend_year] Int, [period] Int, [schedule] Varchar(10), [sply_ty] Varchar(10),[pos] Varchar(2),[opos] Varchar(2),[omon] Varchar(6),";
                    sqlString += "[rt] Decimal(6,3),[txval] Decimal(20,2),[iamt] Decimal(20,2),[camt] Decimal(20,2),[samt] Decimal(20,2),[csamt] Decimal(20,2),";
                    sqlString += "[inv_Type] Varchar(20),[supp_type] Varchar(20),[sply_tystr] Varchar(50),[posstr] Varchar(50),[oposstr] Varchar(20), [omonstr] Varchar(20), [inv_status] Varchar(5))";
                    sqlString += " End Else Begin ";
                    sqlString += "Delete From [tempdb].[dbo].[tbl_gst_AT_JSONSummary] Where [codeno] = @codeno And [schedule] = @schedule;";
                    sqlString += " End ";
                }

                // Both values are bound as parameters here. That matters because they are used in
                // the Delete branch.
                SqlCommand cmdB2csData = new SqlCommand(sqlString, conn) {
                    CommandTimeout = TimeSpan.FromMinutes(2).Seconds,
                    CommandType = CommandType.Text
                };
                cmdB2csData.Parameters.Add(new SqlParameter("@codeno", sCodeNo));
                cmdB2csData.Parameters.Add(new SqlParameter("@schedule", schedule));
                cmdB2csData.ExecuteNonQuery();
            }

            // Ensures a row exists for each of these types, because later code indexes
            // Select(...)[0] for them and would throw on an empty result. The amddiffny-nd and
            // amddiffny-pd rows are not added here, so they must come from the procedure.
            var dmonthsAt = new string[] { "cpdmcy", "cpdmny", "gstrval", "books", "differ" };
            foreach (string dmonth in dmonthsAt)
            {
                if (dtSupplierDetails.Select("type = '" + dmonth + "'").Length == 0)
                {
                    var dRow = dtSupplierDetails.NewRow();
                    dRow["type"] = dmonth;
                    dtSupplierDetails.Rows.Add(dRow);
                }
            }
            dtSupplierDetails.AcceptChanges();

            // Two passes run. cpdmcy generates the amendment summaries of the chosen year, and
            // cpdmny those of the following year. Each pass keeps its own accumulated table dt.
            dmonthsAt = new string[] { "cpdmcy", "cpdmny" };
            foreach (string dmonth in dmonthsAt)
            {
                DataTable dt = null;
                var sDate = new DateTime(sAMendYear, 4, 1);
                var eDate = new DateTime(sAMendYear + 1, 3, 31);

                // The next-year pass walks April of Y+1 through March of Y+2.
                if (dmonth == "cpdmny")
                {
                    sDate = new DateTime(sAMendYear + 1, 4, 1);
                    eDate = new DateTime(sAMendYear + 2, 3, 31);
                }

                // Start months before the fixed earliest month are clamped up to it, so no
                // summaries are generated for earlier months.
                if (sDate < new DateTime(2017, 07, 01)) { sDate = new DateTime(2017, 07, 01); }

                // One summary is generated per month. The year passed in is Y for cpdmcy and Y+1
                // for cpdmny, while the month comes from sDate.
                while (sDate <= eDate)
                {
                    GSTRJson.B2CSASummary objB2CS = null;
                    AT_ASummary objAT = null;
                    DataTable dtUsableData = null;

                    if (schedule == "at")
                    {
                        if (dmonth == "cpdmcy")
                            objAT = new AT_ASummary(sCodeNo, sAMendYear, sDate.Month, ClientMaster.BranchId, "out", "AT");
                        else if (dmonth == "cpdmny")
                            objAT = new AT_ASummary(sCodeNo, sAMendYear + 1, sDate.Month, ClientMaster.BranchId, "out", "AT");

                        // Generate may return null. That case is skipped below, so the month then
                        // adds nothing to the staging table or to dt.
                        dtUsableData = objAT.Generate();
                    }
                    else
                    {
                        if (dmonth == "cpdmcy")
                            objB2CS = new GSTRJson.B2CSASummary(sCodeNo, sAMendYear, sDate.Month, ClientMaster.BranchId);
                        else if (dmonth == "cpdmny")
                            objB2CS = new GSTRJson.B2CSASummary(sCodeNo, sAMendYear + 1, sDate.Month, ClientMaster.BranchId);

                        dtUsableData = objB2CS.Generate();
                    }

                    if (dtUsableData != null)
                    {
                        // When a DataColumn with a DefaultValue is added to a table that already
                        // has rows, the existing rows take that value. Every generated row is
                        // therefore tagged with the month, amendment year and schedule before it
                        // is copied.
                        if (schedule == "b2cs" || schedule == "at")
                        {
                            var amdPrd = new DataColumn("amend_period", typeof(int));
                            amdPrd.DefaultValue = sDate.Month;

                            var amdYr = new DataColumn("amend_year", typeof(int));
                            if (dmonth == "cpdmcy")
                                amdYr.DefaultValue = sAMendYear;
                            else
                                amdYr.DefaultValue = sAMendYear + 1;

                            var schedulecls = new DataColumn("schedule", typeof(string));
                            schedulecls.DefaultValue = schedule;

                            // Only the b2cs data gets a codeno column added here. The at data gets
                            // just the three tagging columns.
                            if (schedule == "b2cs")
                            {
                                var odNo = new DataColumn("codeno", typeof(string));
                                odNo.DefaultValue = sCodeNo;

                                dtUsableData.Columns.AddRange(new[] { odNo, amdPrd, amdYr, schedulecls });
                            }
                            else
                            {
                                dtUsableData.Columns.AddRange(new[] { amdPrd, amdYr, schedulecls });
                            }
                            dtUsableData.AcceptChanges();

                            // Columns are mapped by name, so every column of the generated table
                            // must exist in the staging table. The one exception is the AT
                            // supply_type column, which is redirected to supp_type.
                            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(connString))
                            {
                                foreach (DataColumn col in dtUsableData.Columns)
                                {
                                    if (schedule.ToLower() == "at" && col.ColumnName.ToLower() == "supply_type")
                                        bulkCopy.ColumnMappings.Add(col.ColumnName, "supp_type");
                                    else
                                        bulkCopy.ColumnMappings.Add(col.ColumnName, col.ColumnName);
                                }

                                if (schedule == "b2cs")
                                    bulkCopy.DestinationTableName = "[tempdb].[dbo].[tbl_gst_B2CS_JSONSummary]";
                                else
                                    bulkCopy.DestinationTableName = "[tempdb].[dbo].[tbl_gst_AT_JSONSummary]";

                                // Each month's rows are written as soon as they are generated,
                                // adding to the table that was cleared at the start.
                                bulkCopy.WriteToServer(dtUsableData);
                                bulkCopy.Close();
                            }
                        }

                        // All generated months of this pass are merged into dt. The comparison
                        // below then filters dt by original month.
                        if (dt == null)
                            dt = dtUsableData;
                        else
                            dt.Merge(dtUsableData);
                    }

                    sDate = sDate.AddMonths(1);
                }

                // The comparison always walks the chosen year's months, even in the next-year
                // pass. That pass's amendments are matched by their omon value, not by the month
                // they were generated for.
                sDate = new DateTime(sAMendYear, 4, 1);
                if (sDate < new DateTime(2017, 07, 01)) { sDate = new DateTime(2017, 07, 01); }
                eDate = new DateTime(sAMendYear + 1, 3, 31);

                // A pass where every Generate returned null leaves dt null and skips the
                // comparison entirely.
                while (sDate <= eDate && dt != null)
                {
                    decimal cmpVal = 0;
                    // omon is matched as month then four-digit year. For example, May of year Y
                    // gives "05Y".
                    var month = sDate.ToString("MMyyyy");

                    DataView dView = dt.DefaultView;
                    dView.RowFilter = "omon = '" + month + "'";

                    if (dView.Count > 0)
                    {
                        var diffBuilder = new GstDiffBuilder();

                        var oPos = string.Empty;
                        var oPosValues = new List<string>();
                        // The distinct original places of supply become numbered parameters. For
                        // example, opos values "27" and "29" give the text "@opos0,@opos1" for the
                        // IN list, and the values are bound as parameters later.
                        var uniPOS = dView.ToTable(true, new[] { "opos" });
                        foreach (DataRow dr in uniPOS.Rows)
                        {
                            oPos = oPos + (string.IsNullOrEmpty(oPos) ? string.Empty : ",") + "@opos" + oPosValues.Count;
                            oPosValues.Add(dr["opos"] + "");
                        }

                        var dataview = dView.ToTable();

                        #region filingDiffRates

                        // Sums the amended taxable value per place-and-rate key "opos^rt". For
                        // example, two rows with opos 27 and rate 18 with values 100 and 50 give
                        // one entry of 150.
                        var dctFilingDiff = new Dictionary<string, decimal>();
                        foreach (DataRow dr in dataview.Rows)
                        {
                            decimal irt = 0;
                            decimal txval = 0;

                            decimal.TryParse(dr["rt"] + "", out irt);
                            decimal.TryParse(dr["txval"] + "", out txval);

                            var opos = dr["opos"] + "";
                            var curKey = string.Format("{0}^{1}", opos, irt);

                            if (dctFilingDiff.ContainsKey(curKey)) { dctFilingDiff[curKey] += txval; }
                            else { dctFilingDiff.Add(curKey, txval); }
                        }

                        #endregion filingDiffRates

                        // This total is computed into cmpVal but not read later in the loop.
                        object cmpParam = dataview.Compute("SUM(txval)", null);
                        decimal.TryParse(cmpParam + "", out cmpVal);

                        var query = string.Empty;
                        // The invoice and item tables are split by month, so the month number
                        // picks the table names. The query sums original taxable value by pos and
                        // by the combined rate irt+crt+srt, and excludes invoices with status d or
                        // ud.
                        if (schedule == "at")
                        {
                            query = "Select pos, IsNull(d.irt,0) + IsNull(d.crt,0) + IsNull(d.srt,0) [Rt], SUM(d.txval) [txval] From [dbo].[tbl_gst_InvoiceAT_" + sDate.ToString("MM") + "] c Left Join " +
                                    " [dbo].[tbl_gst_InvoiceItem_" + sDate.ToString("MM") + "] d On d.Codeno=c.Codeno And d.invid=c.invid And IsNull(d.inv_type,'B2')='AT' Where c.codeno=@codeno And ISNULL(c.inv_status,'') Not In('d','ud') And c.supp_type='Out' And c.[pos] In(" + oPos + ") Group By pos, IsNull(d.irt,0) + IsNull(d.crt,0) + IsNull(d.srt,0)";
                        }
                        else
                        {
                            query = "Select pos, IsNull(d.irt,0) + IsNull(d.crt,0) + IsNull(d.srt,0) [Rt], SUM(d.txval) [txval] From [dbo].[tbl_gst_Invoice_" + sDate.ToString("MM") + "] c Left Join " +
                                    " [dbo].[tbl_gst_InvoiceItem_" + sDate.ToString("MM") + "] d On d.Codeno=c.Codeno And d.invid=c.invid And IsNull(d.inv_type,'B2')='B2' Where c.codeno=@codeno And ISNULL(c.inv_status,'') Not In('d','ud') And IsNull(c.nature,'')='b2cs' And c.supply_type='Out' And c.[pos] In(" + oPos + ") Group By pos, IsNull(d.irt,0) + IsNull(d.crt,0) + IsNull(d.srt,0)";
                        }

                        var dtOriginal = new DataTable("table0");
                        using (SqlConnection conn = new SqlConnection(connString))
                        {
                            conn.Open();

                            var cmdOriginal = new SqlCommand(query, conn);

                            cmdOriginal.CommandType = CommandType.Text;
                            cmdOriginal.CommandTimeout = TimeSpan.FromMinutes(2).Seconds;
                            cmdOriginal.Parameters.Add(new SqlParameter("@codeno", sCodeNo));
                            // One parameter is bound for each place collected above, so the IN
                            // list and the parameters stay in step.
                            for (int posIndex = 0; posIndex < oPosValues.Count; posIndex++)
                                cmdOriginal.Parameters.Add(new SqlParameter("@opos" + posIndex, oPosValues[posIndex]));

                            var adpOriginal = new SqlDataAdapter(cmdOriginal);
                            adpOriginal.Fill(dtOriginal);
                            conn.Close();
                        }

                        diffBuilder.Original = new Dictionary<string, decimal>();
                        // Each original row is added to diffBuilder.Original through
                        // GstDiffBuilder.AddOriginalRow. The joins below pair its entries with the
                        // amended entries only where the key strings are equal.
                        dtOriginal.AsEnumerable().ToList().ForEach(diffBuilder.AddOriginalRow);

                        #region seprateRates

                        // Keys present on both sides get amended minus original. For example,
                        // amended 150 against original 120 gives 30.
                        var diffRt0 = diffBuilder.Original.Join(dctFilingDiff, o => o.Key, a => a.Key, (o, a) => new { Rate = o.Key, Diff = a.Value - o.Value }).ToList();
                        diffBuilder.diff0 = diffRt0.ToDictionary(x => x.Rate, x => x.Diff);

                        // Original keys that diffBuilder.IsOriginalNotInDiff selects get their
                        // value negated. An original 80 with no amended match gives -80.
                        var diffRt1 = diffBuilder.Original.Where(diffBuilder.IsOriginalNotInDiff).Select(t => new { Rate = t.Key, Diff = t.Value * -1 }).ToList();
                        var diffRtR1 = diffRt1.ToDictionary(x => x.Rate, x => x.Diff);

                        // Amended keys that diffBuilder.IsAmendedNotInDiff selects keep their
                        // positive value as the difference.
                        var diffRtT1 = dctFilingDiff.Where(diffBuilder.IsAmendedNotInDiff).Select(t => new { Rate = t.Key, Diff = t.Value }).ToList();
                        var diffRtRT1 = diffRtT1.ToDictionary(x => x.Rate, x => x.Diff);

                        #endregion seprateRates

                        #region allRateDiff

                        diffBuilder.diffAll = new Dictionary<string, decimal>();

                        // The three difference sets are gathered into diffAll through the
                        // builder's own add methods, in this order.
                        diffBuilder.diff0.ToList().ForEach(diffBuilder.AddDiffItem);
                        diffRtR1.ToList().ForEach(diffBuilder.AddDiffEntry);
                        diffRtRT1.ToList().ForEach(diffBuilder.AddDiffRecord);

                        #endregion allRateDiff

                        // negDiff is the sum of the negative differences and posDiff the sum of
                        // the positive ones. For example, differences -50, 30 and -20 give -70 and
                        // 30.
                        var negDiff = diffBuilder.diffAll.Select(t => t.Value < 0 ? Math.Abs(t.Value) : 0).Sum() * -1;
                        var posDiff = diffBuilder.diffAll.Select(t => t.Value > 0 ? t.Value : 0).Sum();

                        // The month's value for this pass is the total amended value minus the
                        // total original value. For example, 1000 against 800 stores 200.
                        decimal filgVal = dctFilingDiff.Select(t => t.Value).Sum();
                        decimal othersVal = diffBuilder.Original.Select(t => t.Value).Sum();

                        var othResult = dtSupplierDetails.Select("type = '" + dmonth + "'")[0];
                        var resvalue = filgVal - othersVal;
                        // The column is picked by the lower-case three-letter month name, which
                        // must match the table's month column names under the current culture.
                        othResult[sDate.ToString("MMM").ToLower()] = resvalue;

                        // Only the next-year pass fills the amddiffny split rows. It indexes [0],
                        // so the procedure must supply those rows.
                        if (dmonth == "cpdmny")
                        {
                            othResult = dtSupplierDetails.Select("type = '" + "amddiffny-nd" + "'")[0];
                            othResult[sDate.ToString("MMM").ToLower()] = negDiff;

                            othResult = dtSupplierDetails.Select("type = '" + "amddiffny-pd" + "'")[0];
                            othResult[sDate.ToString("MMM").ToLower()] = posDiff;
                        }
                    }

                    //Next Month Iteration.
                    sDate = sDate.AddMonths(1);
                }
            }

            dtSupplierDetails.AcceptChanges();

            // For each month, gstrval becomes the sum of the filed, cpdmcy and both amddiffny
            // rows. When that sum is zero, the procedure's gstrval value is kept.
            var sstDate = new DateTime(sAMendYear, 4, 1);
            var steDate = new DateTime(sAMendYear + 1, 3, 31);
            while (sstDate <= steDate)
            {
                decimal result = 0;
                string rKey = sstDate.ToString("MMM").ToLower();

                decimal.TryParse(dtSupplierDetails.Compute("SUM([" + rKey + "])", "type IN('filed', 'cpdmcy', 'amddiffny-pd', 'amddiffny-nd')") + "", out result);

                if (result != 0)
                    dtSupplierDetails.Select("type = 'gstrval'")[0][rKey] = result;

                sstDate = sstDate.AddMonths(1);
            }

            dtSupplierDetails.AcceptChanges();

            sstDate = new DateTime(sAMendYear, 4, 1);
            // differ is gstrval minus books per month, with any non-numeric or empty cell read as
            // 0.
            while (sstDate <= steDate)
            {
                var month = sstDate.ToString("MMM").ToLower();
                decimal gstrData = 0;
                decimal booksData = 0;

                decimal.TryParse(dtSupplierDetails.Select("type = 'gstrval'")[0][month] + "", out gstrData);
                decimal.TryParse(dtSupplierDetails.Select("type = 'books'")[0][month] + "", out booksData);

                dtSupplierDetails.Select("type = 'differ'")[0][month] = gstrData - booksData;

                sstDate = sstDate.AddMonths(1);
            }

            dtSupplierDetails.AcceptChanges();

            // The quarter and total columns become expressions over the month columns, with nulls
            // treated as 0. These columns must exist, or the Columns lookup returns null and
            // setting Expression throws.
            dtSupplierDetails.Columns["q1"].Expression = "isnull(apr,0)+isnull(may,0)+isnull(jun,0)";
            dtSupplierDetails.Columns["q2"].Expression = "isnull(jul,0)+isnull(aug,0)+isnull(sep,0)";
            dtSupplierDetails.Columns["q3"].Expression = "isnull(oct,0)+isnull(nov,0)+isnull(dec,0)";
            dtSupplierDetails.Columns["q4"].Expression = "isnull(jan,0)+isnull(feb,0)+isnull(mar,0)";
            dtSupplierDetails.Columns["tot"].Expression = "isnull(apr,0)+isnull(may,0)+isnull(jun,0)+isnull(jul,0)+isnull(aug,0)+isnull(sep,0)+isnull(oct,0)+isnull(nov,0)+isnull(dec,0)+isnull(jan,0)+isnull(feb,0)+isnull(mar,0)";
            dtSupplierDetails.AcceptChanges();

            // The table is copied into plain columns with the same names and types but no
            // Expression. This fixes the computed quarter and total values as ordinary data before
            // the month columns are renamed.
            var newDT = new DataTable();
            foreach (DataColumn columnKey in dtSupplierDetails.Columns)
            {
                var decimalColumn = new DataColumn(columnKey.ColumnName, columnKey.DataType);
                newDT.Columns.Add(decimalColumn);
            }
            newDT.AcceptChanges();

            foreach (DataRow dtrow in dtSupplierDetails.Rows)
            {
                var row = newDT.NewRow();
                foreach (DataColumn columnKey in dtSupplierDetails.Columns)
                {
                    row[columnKey.ColumnName] = dtrow[columnKey.ColumnName];
                }
                newDT.Rows.Add(row);
            }
            newDT.AcceptChanges();
            dtSupplierDetails = newDT;
        }

        // Runs for every schedule. It renames month columns to their two-digit month numbers and
        // tot to "99", and leaves q1 to q4 and the other columns unchanged.
        for (int xCount = 0; xCount < dtSupplierDetails.Columns.Count; xCount++)
        {
            switch (dtSupplierDetails.Columns[xCount].ColumnName.ToLower())
            {
                case "jan": dtSupplierDetails.Columns[xCount].ColumnName = "01"; break;
                case "feb": dtSupplierDetails.Columns[xCount].ColumnName = "02"; break;
                case "mar": dtSupplierDetails.Columns[xCount].ColumnName = "03"; break;
                case "apr": dtSupplierDetails.Columns[xCount].ColumnName = "04"; break;
                case "may": dtSupplierDetails.Columns[xCount].ColumnName = "05"; break;
                case "jun": dtSupplierDetails.Columns[xCount].ColumnName = "06"; break;
                case "jul": dtSupplierDetails.Columns[xCount].ColumnName = "07"; break;
                case "aug": dtSupplierDetails.Columns[xCount].ColumnName = "08"; break;
                case "sep": dtSupplierDetails.Columns[xCount].ColumnName = "09"; break;
                case "oct": dtSupplierDetails.Columns[xCount].ColumnName = "10"; break;
                case "nov": dtSupplierDetails.Columns[xCount].ColumnName = "11"; break;
                case "dec": dtSupplierDetails.Columns[xCount].ColumnName = "12"; break;
                case "tot": dtSupplierDetails.Columns[xCount].ColumnName = "99"; break;
            }
        }

        dtSupplierDetails.AcceptChanges();
        // The caller gets the renamed table. For b2cs and at, this is the detached copy built
        // above.
        return dtSupplierDetails;
    }
}
