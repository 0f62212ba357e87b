/*
 * Builds a yearly turnover comparison for one return schedule and writes it into worksheet cells.
 * getAnnualTurnOverData loads type-keyed rows from a stored procedure. For the b2cs and at
 * schedules it also regenerates monthly amendment summaries and stages them in tempdb through bulk
 * copy. It then fills the amendment differences, derives the gstrval and differ rows and adds
 * quarter and total expressions. Finally it renames the month columns to two-digit numbers. The
 * print methods read those numbered or q1–q4 columns for one type row into fixed cells, and the
 * net methods add the same columns into page-level Netgstrval and NetBooks totals, so they must
 * run on the renamed table.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvraNia.CommFunctions;
using NativeExcel;
using EvraNia.Function;
using GSTExtLib;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    #region New AnnualTurnOver

    /// <summary>
    /// Returns one row per "type" with one column per month, plus q1–q4 and a total. For the b2cs
    /// and at schedules it first recomputes the cpdmcy, cpdmny, gstrval and differ rows. For every
    /// schedule, the month columns come back renamed "01"–"12" and the total as "99", which is what
    /// the print and net methods index by.
    /// </summary>
    private DataTable getAnnualTurnOverData(string schedule)
    {
        // Int32.Parse throws if the "year" query value is missing or not numeric. The year is
        // treated below as a window running from April of year to March of year + 1.
        Int32 year = Int32.Parse(queryParams["year"]);
        DataTable dataTable = new DataTable();
        Function cls = new EvraNia.Function.Function();
        dataConnSQL oConn = new dataConnSQL(DB.ID, year);
        // Only the first result table is used. The later steps expect it to have a "type" column,
        // lowercase month-abbreviation columns and q1–q4 and tot columns, and they index those by
        // name without checking.
        dataTable = oConn.FillDataset("usp_gst_AnnualTurnOverViewExtended", "@action~@codeno~@schedule", new string[] { "data", sCodeNo, schedule }).Tables[0];

        // A separate connection string is needed because SqlBulkCopy opens its own connection
        // instead of going through oConn.
        String szDbConnStr = cls.GetDatabaseString(DB.ID, year);

        //schdule based
        if (schedule == "b2cs" || schedule == "at")
        {
            // Builds one batch that either creates the staging table or deletes this codeno's rows
            // for this schedule. A rerun for the same code therefore replaces its staged rows
            // instead of adding duplicates.
            string szQry = "";
            if (schedule == "b2cs")
            {
                szQry = "If Object_Id('[tempdb].[dbo].[tbl_gst_B2CS_JSONSummary]') Is Null Begin ";
                szQry += "Create Table [tempdb].[dbo].[tbl_gst_B2CS_JSONSummary] ( [codeno] Varchar(10), [amend_period] Int, [amend_year] Int, [schedule] Varchar(10), [typ] Varchar(10),[sply_ty] Varchar(10),[etin] Varchar(20),[pos] Varchar(2),[opos] Varchar(2),[omon] Varchar(6),";
                szQry += "[rt] Decimal(6,3),[txval] Decimal(20,2),[iamt] Decimal(20,2),[camt] Decimal(20,2),[samt] Decimal(20,2),[csamt] Decimal(20,2),";
                szQry += "[sply_tystr] Varchar(20),[typstr] Varchar(20),[posstr] Varchar(50),[oposstr] Varchar(50),[omonstr] Varchar(20) )";
                szQry += " End Else Begin ";
                // Doubles single quotes in sCodeNo so it stays inside the SQL literal, and a null
                // code becomes an empty string.
                szQry += "Delete From [tempdb].[dbo].[tbl_gst_B2CS_JSONSummary] Where [codeno] = '" + (sCodeNo ?? string.Empty).Replace("'", "''") + "' And [schedule] = '" + schedule + "';";
                szQry += " End ";
            }
            else
            {
                // The AT staging table has a different column set from the B2CS one. It adds
                // period, inv_Type, supp_type and inv_status, and it has no typ or etin.
                szQry = "If Object_Id('[tempdb].[dbo].[tbl_gst_AT_JSONSummary]') Is Null Begin ";
                szQry += "Create Table [tempdb].[dbo].[tbl_gst_AT_JSONSummary] ( [codeno] Varchar(10), [amend_period] Int, [amend_year] Int, [period] Int, [schedule] Varchar(10), [sply_ty] Varchar(10),[pos] Varchar(2),[opos] Varchar(2),[omon] Varchar(6),";
                szQry += "[rt] Decimal(6,3),[txval] Decimal(20,2),[iamt] Decimal(20,2),[camt] Decimal(20,2),[samt] Decimal(20,2),[csamt] Decimal(20,2),";
                szQry += "[inv_Type] Varchar(20),[supp_type] Varchar(20),[sply_tystr] Varchar(50),[posstr] Varchar(50),[oposstr] Varchar(20), [omonstr] Varchar(20), [inv_status] Varchar(5))";
                szQry += " End Else Begin ";
                szQry += "Delete From [tempdb].[dbo].[tbl_gst_AT_JSONSummary] Where [codeno] = '" + (sCodeNo ?? string.Empty).Replace("'", "''") + "' And [schedule] = '" + schedule + "';";
                szQry += " End ";
            }

            // This has to run before any bulk copy, because the copy needs the destination table
            // to exist and to hold no earlier rows for this code.
            oConn.ExecNonQryText(szQry);

            // Adds any of these five type rows that the procedure did not return. The later
            // Select(...)[0] lookups and assignments on them would otherwise fail with an index
            // error.
            string[] arrMonth = new string[] { "cpdmcy", "cpdmny", "gstrval", "books", "differ" };
            DataRow drr;
            foreach (string szDesc in arrMonth)
            {
                if (dataTable.Select("type = '" + szDesc + "'").Length == 0)
                {
                    drr = dataTable.NewRow();
                    drr["type"] = szDesc;
                    dataTable.Rows.Add(drr);
                }
            }

            // There are two passes over amendment summaries: one for the return year that matches
            // year (cpdmcy) and one for the following year (cpdmny).
            arrMonth = new string[] { "cpdmcy", "cpdmny" };
            DataTable dtJson;
            foreach (string szDesc in arrMonth)
            {
                dtJson = null;
                // For year Y, the cpdmcy pass walks April Y to March Y+1 and the cpdmny pass walks
                // April Y+1 to March Y+2.
                DateTime dtFrom = new DateTime(year, 4, 1), dtTo = new DateTime(year + 1, 3, 31);
                if (szDesc == "cpdmny")
                {
                    dtFrom = new DateTime(year + 1, 4, 1);
                    dtTo = new DateTime(year + 2, 3, 31);
                }
                // The start is raised to a fixed earliest date, so months before it are never
                // generated. A later window start is left as it is.
                if (dtFrom < new DateTime(2017, 7, 1))
                    dtFrom = new DateTime(2017, 7, 1);
                // dtFrom always sits on the first of a month, so AddMonths(1) steps exactly one
                // month, and the loop stops once it passes the 31 March end.
                while (dtFrom <= dtTo)
                {

                    GSTRJson.B2CSASummary b2csASummary = null;
                    GSTRJson.AT_ASummary at_ASummary = null;
                    DataTable dtSummary = null;
                    // The summary is built for the return year (year or year + 1) and the calendar
                    // month of dtFrom. The at path also passes "out" and "AT" to the constructor.
                    if (schedule == "at")
                    {
                        if (szDesc == "cpdmcy")
                            at_ASummary = new GSTRJson.AT_ASummary(sCodeNo, year, dtFrom.Month, ClientMaster.BranchId, "out", "AT");
                        else if (szDesc == "cpdmny")
                            at_ASummary = new GSTRJson.AT_ASummary(sCodeNo, year + 1, dtFrom.Month, ClientMaster.BranchId, "out", "AT");
                        dtSummary = at_ASummary.Generate();
                    }
                    else
                    {
                        if (szDesc == "cpdmcy")
                            b2csASummary = new GSTRJson.B2CSASummary(sCodeNo, year, dtFrom.Month, ClientMaster.BranchId);
                        else if (szDesc == "cpdmny")
                            b2csASummary = new GSTRJson.B2CSASummary(sCodeNo, year + 1, dtFrom.Month, ClientMaster.BranchId);
                        dtSummary = b2csASummary.Generate();
                    }

                    // A month whose Generate result is null is neither staged nor merged.
                    if (dtSummary != null)
                        if (schedule == "b2cs" || schedule == "at")
                        {
                            // The default values stamp every generated row with its amendment
                            // month, its return year and the schedule. This keeps rows from
                            // different months apart once they share one staging table.
                            DataColumn dcPeriod = new DataColumn("amend_period", typeof(int)), dcYear = new DataColumn("amend_year", typeof(int)), dcSchedule = new DataColumn("schedule", typeof(string));
                            dcPeriod.DefaultValue = dtFrom.Month;
                            dcYear.DefaultValue = year;
                            // cpdmny rows carry year + 1 as amend_year, matching the return year
                            // the summary was generated for.
                            if (szDesc == "cpdmcy") dcYear.DefaultValue = year;
                            else dcYear.DefaultValue = year + 1;
                            dcSchedule.DefaultValue = schedule;
                            if (schedule == "b2cs")
                            {
                                DataColumn dcCodeNo = new DataColumn("codeno", typeof(string));
                                dcCodeNo.DefaultValue = sCodeNo;
                                // Only the b2cs path adds a codeno column. The at path relies on
                                // whatever columns Generate returns.
                                dtSummary.Columns.AddRange(new DataColumn[] { dcCodeNo, dcPeriod, dcYear, dcSchedule });
                            }
                            else dtSummary.Columns.AddRange(new DataColumn[] { dcPeriod, dcYear, dcSchedule });
                            dtSummary.AcceptChanges();

                            using (System.Data.SqlClient.SqlBulkCopy objBulkCopy = new System.Data.SqlClient.SqlBulkCopy(szDbConnStr))
                            {
                                // Each source column is mapped to a destination column of the same
                                // name. Every column in dtSummary, including the three or four
                                // added here, must therefore exist in the staging table, or
                                // WriteToServer throws.
                                foreach (DataColumn dc in dtSummary.Columns)
                                    objBulkCopy.ColumnMappings.Add(dc.ColumnName, dc.ColumnName);
                                if (schedule == "b2cs") objBulkCopy.DestinationTableName = "[tempdb].[dbo].[tbl_gst_B2CS_JSONSummary]";
                                else objBulkCopy.DestinationTableName = "[tempdb].[dbo].[tbl_gst_AT_JSONSummary]";
                                objBulkCopy.WriteToServer(dtSummary);
                                objBulkCopy.Close();
                            }
                        }

                    // The first non-null month summary becomes dtJson itself and later months are
                    // merged into it. dtJson ends up holding every generated month of this pass.
                    if (dtSummary != null)
                        if (dtJson == null)
                            dtJson = dtSummary;
                        else dtJson.Merge(dtSummary);

                    dtFrom = dtFrom.AddMonths(1);
                }

                // The second loop always walks the original year's months, even in the cpdmny
                // pass. It groups the amendment rows by the original month they refer to (omon),
                // not by the month they were filed in.
                dtFrom = new DateTime(year, 4, 1);
                if (dtFrom < new DateTime(2017, 7, 1))
                    dtFrom = new DateTime(2017, 7, 1);
                dtTo = new DateTime(year + 1, 3, 31);
                while (dtFrom <= dtTo && dtJson != null)
                {
                    decimal dTxVal = 0, dTxVal1 = 0;
                    // "MMyyyy" gives a six-character key such as "07" followed by the four-digit
                    // year. This must match the format stored in the omon column.
                    string szMonth = dtFrom.ToString("MMyyyy");
                    DataView dv = dtJson.DefaultView;
                    // RowFilter is set on dtJson.DefaultView, so the view is narrowed to rows for
                    // this original month on each iteration.
                    dv.RowFilter = "omon = '" + szMonth + "'";
                    if (dv.Count > 0)
                    {
                        // Builds a comma-separated, quoted list of the distinct opos values, for
                        // example 'a','b'. It is used as the IN list, so the invoice sum covers
                        // only the same places of supply.
                        DataTable dttPos = dv.ToTable(true, new string[] { "opos" });
                        String sPosNames = string.Empty;
                        foreach (DataRow datarolpos in dttPos.Rows)
                        {
                            sPosNames = sPosNames + ((string.IsNullOrEmpty(sPosNames)) ? string.Empty : ",") + "'" + datarolpos["opos"].ToString().Replace("'", "''") + "'";
                        }
                        dttPos = dv.ToTable();
                        // Sums the amended taxable value for this original month. TryParse leaves
                        // dTxVal at 0 if the result is DBNull.
                        object dd = dttPos.Compute("SUM(txval)", null);
                        decimal.TryParse(dd.ToString(), out dTxVal);
                        string szQry123 = null;
                        // The invoice table name carries the two-digit month. The query sums the
                        // original outward values for the same positions and leaves out rows whose
                        // status is 'd' or 'ud'.
                        if (schedule == "at")
                            szQry123 = "SELECT SUM(txval) [txval] FROM [dbo].[tbl_gst_InvoiceAT_" + dtFrom.ToString("MM") + "] WHERE codeno = @codeno AND ISNULL(inv_status, '') NOT IN('d','ud') AND supp_type = 'out' AND [pos] IN(" + sPosNames + ");";
                        else
                            szQry123 = "SELECT SUM(txval) [txval] FROM [dbo].[tbl_gst_Invoice_" + dtFrom.ToString("MM") + "] WHERE codeno = @codeno AND ISNULL(inv_status, '') NOT IN('d','ud') AND ISNULL(nature, '') = 'b2cs' AND supply_type = 'out' AND [pos] IN(" + sPosNames + ");";
                        dd = oConn.ExecuteScalar(szQry123, CommandType.Text, new System.Data.SqlClient.SqlParameter("@codeno", sCodeNo));
                        // A NULL sum converts to an empty string, so TryParse fails and dTxVal1
                        // stays 0.
                        decimal.TryParse(Convert.ToString(dd), out dTxVal1);
                    }
                    // Only a nonzero net change is written, for example 1500 amended minus 1200
                    // original gives 300. It goes under the lowercase abbreviated month name,
                    // which must match the table's month column names.
                    if (dTxVal - dTxVal1 != 0)
                    {
                        drr = dataTable.Select("type = '" + szDesc + "'")[0];
                        drr[dtFrom.ToString("MMM").ToLower()] = dTxVal - dTxVal1;
                    }
                    dtFrom = dtFrom.AddMonths(1);
                }

            }
            dataTable.AcceptChanges();

            // gstrval is built per month as the sum of the filed, cpdmcy and cpdmny rows, for
            // example 1000 + 300 − 50 = 1250. A zero sum leaves the existing cell unchanged.
            DateTime dtFromX = new DateTime(year, 4, 1), dtToX = new DateTime(year + 1, 3, 31);
            while (dtFromX <= dtToX)
            {
                string szMonthName = dtFromX.ToString("MMM").ToLower();
                decimal dTxVal = 0;
                // Compute returns DBNull when every value is null. Its ToString is then empty, the
                // parse fails and dTxVal stays 0.
                decimal.TryParse(dataTable.Compute("SUM([" + szMonthName + "])", "type IN('filed','cpdmcy','cpdmny')").ToString(), out dTxVal);
                if (dTxVal != 0)
                    dataTable.Select("type = 'gstrval'")[0][szMonthName] = dTxVal;
                dtFromX = dtFromX.AddMonths(1);
            }
            dataTable.AcceptChanges();

            // differ = gstrval − books is written for every month, zero included. Null cells on
            // either side count as 0 through the failed parse.
            dtFromX = new DateTime(year, 4, 1);
            while (dtFromX <= dtToX)
            {
                string szMonthName = dtFromX.ToString("MMM").ToLower();
                decimal dTxVal = 0, dTxVal1 = 0;
                decimal.TryParse(dataTable.Select("type = 'gstrval'")[0][szMonthName].ToString(), out dTxVal);
                decimal.TryParse(dataTable.Select("type = 'books'")[0][szMonthName].ToString(), out dTxVal1);
                dataTable.Select("type = 'differ'")[0][szMonthName] = dTxVal - dTxVal1;

                dtFromX = dtFromX.AddMonths(1);
            }

            dataTable.AcceptChanges();
            // These become computed, read-only columns, and isnull treats empty months as 0.
            // Quarters follow the April-to-March year, so q1 is Apr–Jun and q4 is Jan–Mar.
            dataTable.Columns["q1"].Expression = "isnull(apr,0)+isnull(may,0)+isnull(jun,0)";
            dataTable.Columns["q2"].Expression = "isnull(jul,0)+isnull(aug,0)+isnull(sep,0)";
            dataTable.Columns["q3"].Expression = "isnull(oct,0)+isnull(nov,0)+isnull(dec,0)";
            dataTable.Columns["q4"].Expression = "isnull(jan,0)+isnull(feb,0)+isnull(mar,0)";
            dataTable.Columns["tot"].Expression = "isnull(apr,0)+isnull(may,0)+isnull(jun,0)+isnull(jul,0)+isnull(aug,0)+isnull(sep,0)+isnull(oct,0)+isnull(nov,0)+isnull(dec,0)+isnull(jan,0)+isnull(feb,0)+isnull(mar,0)";
            dataTable.AcceptChanges();
        }

        // This runs for every schedule, not only b2cs and at. Month abbreviations become two-digit
        // calendar numbers and "tot" becomes "99", and later readers index by those new names.
        for (int i = 0; i < dataTable.Columns.Count; i++)
        {
            switch (dataTable.Columns[i].ColumnName.ToLower())
            {
                case "jan":
                    dataTable.Columns[i].ColumnName = "01";
                    break;
                case "feb":
                    dataTable.Columns[i].ColumnName = "02";
                    break;
                case "mar":
                    dataTable.Columns[i].ColumnName = "03";
                    break;
                case "apr":
                    dataTable.Columns[i].ColumnName = "04";
                    break;
                case "may":
                    dataTable.Columns[i].ColumnName = "05";
                    break;
                case "jun":
                    dataTable.Columns[i].ColumnName = "06";
                    break;
                case "jul":
                    dataTable.Columns[i].ColumnName = "07";
                    break;
                case "aug":
                    dataTable.Columns[i].ColumnName = "08";
                    break;
                case "sep":
                    dataTable.Columns[i].ColumnName = "09";
                    break;
                case "oct":
                    dataTable.Columns[i].ColumnName = "10";
                    break;
                case "nov":
                    dataTable.Columns[i].ColumnName = "11";
                    break;
                case "dec":
                    dataTable.Columns[i].ColumnName = "12";
                    break;
                case "tot":
                    dataTable.Columns[i].ColumnName = "99";
                    break;
                default:
                    break;
            }
        }
        dataTable.AcceptChanges();

        return dataTable;
    }

    /// <summary>
    /// Writes the single type row matching stype into worksheet row rrr, with values starting at
    /// column B and read through CDec. When several rows share the type, each writes the same cells
    /// and the last one wins. When none match, nothing is written.
    /// </summary>
    private void print_AnnualTurnOverView_Details(ref IWorkbook book, int sheetno, DataTable dtb2b, int year, string stype, int rrr)
    {
        DataRow[] dr1 = dtb2b.Select("type='" + stype + "'", "");
        int i = 0;
        decimal fgt = 0;
        string Rcell = "";
        for (i = 0; i < dr1.Length; i++)
        {
            // For the special-cased year the monthly layout starts at July, so B–J hold Jul–Mar
            // and the quarter layout skips q1. Every other year fills B–M with Apr–Mar.
            if (year == 2017)
            {
                // GlobalIsoptQtr zero selects one cell per month. Any other value selects one cell
                // per quarter, using the q columns.
                if (GlobalIsoptQtr == 0)
                {
                    Rcell = "B" + rrr.ToString();
                    fgt = CDec(dr1[i]["07"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "C" + rrr.ToString();
                    fgt = CDec(dr1[i]["08"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "D" + rrr.ToString();
                    fgt = CDec(dr1[i]["09"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "E" + rrr.ToString();
                    fgt = CDec(dr1[i]["10"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "F" + rrr.ToString();
                    fgt = CDec(dr1[i]["11"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "G" + rrr.ToString();
                    fgt = CDec(dr1[i]["12"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "H" + rrr.ToString();
                    fgt = CDec(dr1[i]["01"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "I" + rrr.ToString();
                    fgt = CDec(dr1[i]["02"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "J" + rrr.ToString();
                    fgt = CDec(dr1[i]["03"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;
                }
                else
                {
                    Rcell = "B" + rrr.ToString();
                    fgt = CDec(dr1[i]["q2"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "C" + rrr.ToString();
                    fgt = CDec(dr1[i]["q3"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "D" + rrr.ToString();
                    fgt = CDec(dr1[i]["q4"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;
                }
            }
            else
            {
                if (GlobalIsoptQtr == 0)
                {
                    Rcell = "B" + rrr.ToString();
                    fgt = CDec(dr1[i]["04"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "C" + rrr.ToString();
                    fgt = CDec(dr1[i]["05"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "D" + rrr.ToString();
                    fgt = CDec(dr1[i]["06"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "E" + rrr.ToString();
                    fgt = CDec(dr1[i]["07"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "F" + rrr.ToString();
                    fgt = CDec(dr1[i]["08"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "G" + rrr.ToString();
                    fgt = CDec(dr1[i]["09"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "H" + rrr.ToString();
                    fgt = CDec(dr1[i]["10"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "I" + rrr.ToString();
                    fgt = CDec(dr1[i]["11"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "J" + rrr.ToString();
                    fgt = CDec(dr1[i]["12"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;
                    Rcell = "k" + rrr.ToString();
                    fgt = CDec(dr1[i]["01"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "L" + rrr.ToString();
                    fgt = CDec(dr1[i]["02"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "M" + rrr.ToString();
                    fgt = CDec(dr1[i]["03"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                }
                else
                {
                    Rcell = "B" + rrr.ToString();
                    fgt = CDec(dr1[i]["q1"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "C" + rrr.ToString();
                    fgt = CDec(dr1[i]["q2"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "D" + rrr.ToString();
                    fgt = CDec(dr1[i]["q3"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "E" + rrr.ToString();
                    fgt = CDec(dr1[i]["q4"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;


                }

            }


        }


    }
    /// <summary>
    /// Uses the same selection and column order as print_AnnualTurnOverView_Details, shifted two
    /// columns right to start at D. Monthly output spans D–L or D–O, and quarterly output spans D–F
    /// or D–G.
    /// </summary>
    private void print_AnnualTurnOverView_Detailsnew(ref IWorkbook book, int sheetno, DataTable dtb2b, int year, string stype, int rrr)
    {
        DataRow[] dr1 = dtb2b.Select("type='" + stype + "'", "");
        int i = 0;
        decimal fgt = 0;
        string Rcell = "";
        for (i = 0; i < dr1.Length; i++)
        {
            if (year == 2017)
            {
                if (GlobalIsoptQtr == 0)
                {
                    Rcell = "D" + rrr.ToString();
                    fgt = CDec(dr1[i]["07"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "E" + rrr.ToString();
                    fgt = CDec(dr1[i]["08"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "F" + rrr.ToString();
                    fgt = CDec(dr1[i]["09"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "G" + rrr.ToString();
                    fgt = CDec(dr1[i]["10"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "H" + rrr.ToString();
                    fgt = CDec(dr1[i]["11"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "I" + rrr.ToString();
                    fgt = CDec(dr1[i]["12"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "J" + rrr.ToString();
                    fgt = CDec(dr1[i]["01"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "K" + rrr.ToString();
                    fgt = CDec(dr1[i]["02"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "L" + rrr.ToString();
                    fgt = CDec(dr1[i]["03"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;
                }
                else
                {
                    Rcell = "D" + rrr.ToString();
                    fgt = CDec(dr1[i]["q2"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "E" + rrr.ToString();
                    fgt = CDec(dr1[i]["q3"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "F" + rrr.ToString();
                    fgt = CDec(dr1[i]["q4"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;
                }
            }
            else
            {
                if (GlobalIsoptQtr == 0)
                {
                    Rcell = "D" + rrr.ToString();
                    fgt = CDec(dr1[i]["04"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "E" + rrr.ToString();
                    fgt = CDec(dr1[i]["05"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "F" + rrr.ToString();
                    fgt = CDec(dr1[i]["06"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "G" + rrr.ToString();
                    fgt = CDec(dr1[i]["07"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "H" + rrr.ToString();
                    fgt = CDec(dr1[i]["08"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "I" + rrr.ToString();
                    fgt = CDec(dr1[i]["09"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "J" + rrr.ToString();
                    fgt = CDec(dr1[i]["10"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "K" + rrr.ToString();
                    fgt = CDec(dr1[i]["11"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "L" + rrr.ToString();
                    fgt = CDec(dr1[i]["12"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;
                    Rcell = "M" + rrr.ToString();
                    fgt = CDec(dr1[i]["01"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "N" + rrr.ToString();
                    fgt = CDec(dr1[i]["02"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "O" + rrr.ToString();
                    fgt = CDec(dr1[i]["03"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                }
                else
                {
                    Rcell = "D" + rrr.ToString();
                    fgt = CDec(dr1[i]["q1"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "E" + rrr.ToString();
                    fgt = CDec(dr1[i]["q2"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "F" + rrr.ToString();
                    fgt = CDec(dr1[i]["q3"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;

                    Rcell = "G" + rrr.ToString();
                    fgt = CDec(dr1[i]["q4"].ToString());
                    book.Worksheets[sheetno].Cells[Rcell].Value = fgt;


                }

            }


        }


    }

    /// <summary>
    /// Fills worksheet rows 7–11 and 13 from the named type rows. Row 12 is left unwritten, and a
    /// type missing from the table leaves its row empty.
    /// </summary>
    private void print_AnnualTurnOverViewB2B(ref IWorkbook book, int sheetno, DataTable dt, int year)
    {

        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "filed", 7);
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "preprd", 8);
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "amddiff", 9);
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "cpdmcy", 10);
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "cpdmny", 11);
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "books", 13);

    }
    /// <summary>
    /// Fills rows 7–19 in the order below, one type per row, then adds this table's gstrval and
    /// books values into the page-level net totals.
    /// </summary>
    private void print_AnnualTurnOverViewB2BNEW(ref IWorkbook book, int sheetno, DataTable dt, int year)
    {

        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 7);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-cy", 8);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "total", 9);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-py", 10);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmcy", 11);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-pd", 12);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-nd", 13);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmny", 14);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-pd", 15);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-nd", 16);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "gstrval", 17);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 18);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 19);
        // This runs after printing and accumulates into fields without resetting them, so calling
        // this method twice for one table counts its values twice.
        set_netTurnoverDataV(dt);

    }
    /// <summary>
    /// Adds the "filed" rows (not gstrval) and the "books" rows into the same Netgstrval and
    /// NetBooks accumulators that set_netTurnoverDataV uses. Their meaning depends on
    /// GlobalIsoptQtr: in monthly mode fields 1–12 follow calendar month numbers ("01" is January),
    /// and in quarterly mode fields 1–4 hold q1–q4.
    /// </summary>
    private void set_netTurnoverDataVExempt(DataTable dt)
    {
        int i = 0;
        DataRow[] dr1 = dt.Select("type='filed'", "");
        decimal fgt = 0;
        for (i = 0; i < dr1.Length; i++)
        {
            // Monthly mode reads all twelve numbered columns, so the table must already have had
            // its month columns renamed.
            if (GlobalIsoptQtr == 0)
            {
                fgt = CDec(dr1[i]["01"].ToString());
                Netgstrval1 = Netgstrval1 + fgt;
                fgt = CDec(dr1[i]["02"].ToString());
                Netgstrval2 = Netgstrval2 + fgt;
                fgt = CDec(dr1[i]["03"].ToString());
                Netgstrval3 = Netgstrval3 + fgt;

                fgt = CDec(dr1[i]["04"].ToString());
                Netgstrval4 = Netgstrval4 + fgt;
                fgt = CDec(dr1[i]["05"].ToString());
                Netgstrval5 = Netgstrval5 + fgt;
                fgt = CDec(dr1[i]["06"].ToString());
                Netgstrval6 = Netgstrval6 + fgt;

                fgt = CDec(dr1[i]["07"].ToString());
                Netgstrval7 = Netgstrval7 + fgt;
                fgt = CDec(dr1[i]["08"].ToString());
                Netgstrval8 = Netgstrval8 + fgt;
                fgt = CDec(dr1[i]["09"].ToString());
                Netgstrval9 = Netgstrval9 + fgt;

                fgt = CDec(dr1[i]["10"].ToString());
                Netgstrval10 = Netgstrval10 + fgt;
                fgt = CDec(dr1[i]["11"].ToString());
                Netgstrval11 = Netgstrval11 + fgt;
                fgt = CDec(dr1[i]["12"].ToString());
                Netgstrval12 = Netgstrval12 + fgt;
            }
            else
            {

                fgt = CDec(dr1[i]["q1"].ToString());
                Netgstrval1 = Netgstrval1 + fgt;
                fgt = CDec(dr1[i]["q2"].ToString());
                Netgstrval2 = Netgstrval2 + fgt;
                fgt = CDec(dr1[i]["q3"].ToString());
                Netgstrval3 = Netgstrval3 + fgt;
                fgt = CDec(dr1[i]["q4"].ToString());
                Netgstrval4 = Netgstrval4 + fgt;

            }
        }
        // Adds the books row or rows the same way, so NetBooksN lines up with NetgstrvalN for the
        // same month or quarter.
        dr1 = dt.Select("type='books'", "");
        fgt = 0;
        for (i = 0; i < dr1.Length; i++)
        {
            if (GlobalIsoptQtr == 0)
            {
                fgt = CDec(dr1[i]["01"].ToString());
                NetBooks1 = NetBooks1 + fgt;
                fgt = CDec(dr1[i]["02"].ToString());
                NetBooks2 = NetBooks2 + fgt;
                fgt = CDec(dr1[i]["03"].ToString());
                NetBooks3 = NetBooks3 + fgt;

                fgt = CDec(dr1[i]["04"].ToString());
                NetBooks4 = NetBooks4 + fgt;
                fgt = CDec(dr1[i]["05"].ToString());
                NetBooks5 = NetBooks5 + fgt;
                fgt = CDec(dr1[i]["06"].ToString());
                NetBooks6 = NetBooks6 + fgt;

                fgt = CDec(dr1[i]["07"].ToString());
                NetBooks7 = NetBooks7 + fgt;
                fgt = CDec(dr1[i]["08"].ToString());
                NetBooks8 = NetBooks8 + fgt;
                fgt = CDec(dr1[i]["09"].ToString());
                NetBooks9 = NetBooks9 + fgt;

                fgt = CDec(dr1[i]["10"].ToString());
                NetBooks10 = NetBooks10 + fgt;
                fgt = CDec(dr1[i]["11"].ToString());
                NetBooks11 = NetBooks11 + fgt;
                fgt = CDec(dr1[i]["12"].ToString());
                NetBooks12 = NetBooks12 + fgt;
            }
            else
            {

                fgt = CDec(dr1[i]["q1"].ToString());
                NetBooks1 = NetBooks1 + fgt;
                fgt = CDec(dr1[i]["q2"].ToString());
                NetBooks2 = NetBooks2 + fgt;
                fgt = CDec(dr1[i]["q3"].ToString());
                NetBooks3 = NetBooks3 + fgt;
                fgt = CDec(dr1[i]["q4"].ToString());
                NetBooks4 = NetBooks4 + fgt;

            }
        }

    }

    /// <summary>
    /// Adds every gstrval row into Netgstrval1–12 and every books row into NetBooks1–12 in monthly
    /// mode, or into fields 1–4 from q1–q4 in quarterly mode. The values add to whatever the fields
    /// already hold, so totals build up across every table passed in.
    /// </summary>
    private void set_netTurnoverDataV(DataTable dt)
    {
        int i = 0;
        DataRow[] dr1 = dt.Select("type='gstrval'", "");
        decimal fgt = 0;
        for (i = 0; i < dr1.Length; i++)
        {
            // In monthly mode the field number is the calendar month, so Netgstrval4 receives
            // April and Netgstrval1 receives January.
            if (GlobalIsoptQtr == 0)
            {
                fgt = CDec(dr1[i]["01"].ToString());
                Netgstrval1 = Netgstrval1 + fgt;
                fgt = CDec(dr1[i]["02"].ToString());
                Netgstrval2 = Netgstrval2 + fgt;
                fgt = CDec(dr1[i]["03"].ToString());
                Netgstrval3 = Netgstrval3 + fgt;

                fgt = CDec(dr1[i]["04"].ToString());
                Netgstrval4 = Netgstrval4 + fgt;
                fgt = CDec(dr1[i]["05"].ToString());
                Netgstrval5 = Netgstrval5 + fgt;
                fgt = CDec(dr1[i]["06"].ToString());
                Netgstrval6 = Netgstrval6 + fgt;

                fgt = CDec(dr1[i]["07"].ToString());
                Netgstrval7 = Netgstrval7 + fgt;
                fgt = CDec(dr1[i]["08"].ToString());
                Netgstrval8 = Netgstrval8 + fgt;
                fgt = CDec(dr1[i]["09"].ToString());
                Netgstrval9 = Netgstrval9 + fgt;

                fgt = CDec(dr1[i]["10"].ToString());
                Netgstrval10 = Netgstrval10 + fgt;
                fgt = CDec(dr1[i]["11"].ToString());
                Netgstrval11 = Netgstrval11 + fgt;
                fgt = CDec(dr1[i]["12"].ToString());
                Netgstrval12 = Netgstrval12 + fgt;
            }
            else
            {

                fgt = CDec(dr1[i]["q1"].ToString());
                Netgstrval1 = Netgstrval1 + fgt;
                fgt = CDec(dr1[i]["q2"].ToString());
                Netgstrval2 = Netgstrval2 + fgt;
                fgt = CDec(dr1[i]["q3"].ToString());
                Netgstrval3 = Netgstrval3 + fgt;
                fgt = CDec(dr1[i]["q4"].ToString());
                Netgstrval4 = Netgstrval4 + fgt;

            }
        }
        // The books rows are added separately into NetBooks. A later caller can then compare each
        // NetBooksN with NetgstrvalN for the same period.
        dr1 = dt.Select("type='books'", "");
        fgt = 0;
        for (i = 0; i < dr1.Length; i++)
        {
            if (GlobalIsoptQtr == 0)
            {
                fgt = CDec(dr1[i]["01"].ToString());
                NetBooks1 = NetBooks1 + fgt;
                fgt = CDec(dr1[i]["02"].ToString());
                NetBooks2 = NetBooks2 + fgt;
                fgt = CDec(dr1[i]["03"].ToString());
                NetBooks3 = NetBooks3 + fgt;

                fgt = CDec(dr1[i]["04"].ToString());
                NetBooks4 = NetBooks4 + fgt;
                fgt = CDec(dr1[i]["05"].ToString());
                NetBooks5 = NetBooks5 + fgt;
                fgt = CDec(dr1[i]["06"].ToString());
                NetBooks6 = NetBooks6 + fgt;

                fgt = CDec(dr1[i]["07"].ToString());
                NetBooks7 = NetBooks7 + fgt;
                fgt = CDec(dr1[i]["08"].ToString());
                NetBooks8 = NetBooks8 + fgt;
                fgt = CDec(dr1[i]["09"].ToString());
                NetBooks9 = NetBooks9 + fgt;

                fgt = CDec(dr1[i]["10"].ToString());
                NetBooks10 = NetBooks10 + fgt;
                fgt = CDec(dr1[i]["11"].ToString());
                NetBooks11 = NetBooks11 + fgt;
                fgt = CDec(dr1[i]["12"].ToString());
                NetBooks12 = NetBooks12 + fgt;
            }
            else
            {

                fgt = CDec(dr1[i]["q1"].ToString());
                NetBooks1 = NetBooks1 + fgt;
                fgt = CDec(dr1[i]["q2"].ToString());
                NetBooks2 = NetBooks2 + fgt;
                fgt = CDec(dr1[i]["q3"].ToString());
                NetBooks3 = NetBooks3 + fgt;
                fgt = CDec(dr1[i]["q4"].ToString());
                NetBooks4 = NetBooks4 + fgt;

            }
        }

    }

    #endregion
}
