/*
 * Builds the sales-summary JSON for a filing period and writes it as the whole response. Page_Load
 * reads the action and the client code, from a posted body when api-version is present or from
 * session otherwise, and then calls createSalesSummary. createSalesSummary runs a stored
 * procedure, names its result tables and computes one updated value per table. For b2cs it first
 * calls MergeAmendmentSummaryData, which rewrites txval on that table's rows in place before the
 * caller reads them. Every exit path ends in writeToEnd, which clears the response, writes the
 * text and ends the request.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Data.SqlClient;
using GSTRJson;
using GSTExtLib;
using EvraNia.Function;
using EvraNia.CommFunctions;

public partial class BrineVik_GSTR1_sales_history : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Request parameters, possibly extended from the posted body; createSalesSummary reads period
    /// and year from here.
    /// </summary>
    NameValueCollection nvc;
    /// <summary>
    /// Response text built by createSalesSummary, either the success object or the failure object.
    /// </summary>
    string json = string.Empty;
    int year, period;
    string codeNo = string.Empty;
    string _action = string.Empty;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Server-only cacheability: the response may be cached on the server but not by clients.
        Response.Cache.SetCacheability(HttpCacheability.Server);

        // Capture Post Data
        nvc = new NameValueCollection(Request.Params);

        _action = nvc["action"];
        // Response.End inside writeToEnd stops the request, so a missing action never reaches the
        // code below.
        if (string.IsNullOrEmpty(_action)) writeToEnd("Invalid use of url !");

        if (!string.IsNullOrEmpty(nvc["api-version"])) 
        {
            // nvc is passed by ref so the helper can change the collection before codeno is read
            // from it.
            GstComFun.ReadParamsFromStream(Request.InputStream, ref nvc);
            codeNo = nvc["codeno"];
        }
        else
            codeNo = Session["GstCodeNo"].ToString();

        // Any other action writes nothing and leaves an empty page response.
        switch (_action)
        {
            case "summary":
            case "summaryQtr": createSalesSummary(); break;
        }
    }
    private void createSalesSummary()
    {
        // These parses run outside the try block, so a missing or non-numeric period or year is
        // not turned into the failure JSON.
        int period = int.Parse(nvc["period"]);
        int year = int.Parse(nvc["year"]);
        DataSet ds = new DataSet();

        Function fn = new Function();
        // The connection string depends on the year, so each year's data is read from its own
        // database.
        string constr = fn.GetDatabaseString(DB.ID, year);
        using (SqlConnection con = new SqlConnection(constr))
        {
            con.Open();
            try
            {
                SqlCommand cmd = new SqlCommand("usp_gst_SalesSummary", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 300;
                cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                cmd.Parameters.Add(new SqlParameter("@period", period));
                cmd.Parameters.Add(new SqlParameter("@year", year));
                // Sent only for the quarterly action and absent otherwise.
                if (_action == "summaryQtr") cmd.Parameters.Add(new SqlParameter("@qtrly", true));
                new dataConnSQLGST().Fill(cmd, ds);

                // Result tables are named by position, so the procedure must return them in this
                // order; a tenth table would index past the list and end in the failure JSON.
                string tables = "b2b,b2cs,b2cl,exp,nts,cdnr,cdnur,at,atpd";

                int cnt = 0;
                string retstr = string.Empty;
                foreach (DataTable item in ds.Tables)
                {
                    item.TableName = tables.Split(',')[cnt];
                    cnt = cnt + 1;
                    decimal total_tax = 0;
                    object gstr1_total_value = null;
                    // b2cs takes its total from the amended rows instead of adding period, add and
                    // less values.
                    if (item.TableName == "b2cs") // Special Handling For B2CS
                    {
                        // Runs first so that the txval values read below already include amendment
                        // adjustments.
                        MergeAmendmentSummaryData(item, item.TableName, period, year);

                        DataView dv = item.DefaultView;
                        // The row with period '99' is the totals row; it must exist, or indexing
                        // [0] throws and the failure JSON is returned.
                        DataRow dr = item.Select("period = '99'")[0];
                        // Picks the highest-Index row before the totals row that has a txval, i.e.
                        // the latest value in the amendment chain, and copies it into the totals
                        // row.
                        dv.RowFilter = "Index < " + dr["Index"] + " And txval Is Not Null";
                        if (dv.Count > 0)
                        {
                            dv.Sort = "Index Desc";
                            dr["txval"] = dv[0]["txval"];
                        }

                        gstr1_total_value = dr["txval"];
                        decimal.TryParse(gstr1_total_value + "", out total_tax);
                    }
                    else
                    {
                        object total_Value = null;
                        // Period rows are stored as two-digit text, so period 4 is matched as
                        // '04'.
                        DataRow[] drs = item.Select("period = '" + period.ToString().PadLeft(2, '0') + "'");
                        if (drs.Length > 0) total_Value = drs[0]["txval"];

                        object t1 = item.Select("period = '99'")[0]["txval"];
                        object t2 = item.Select("period = '99'")[0]["add"];
                        object t3 = item.Select("period = '99'")[0]["less"];
                        decimal dt1 = 0, dt2 = 0, dt3 = 0, dt4 = 0;
                        // A null or empty cell fails TryParse and leaves 0, so missing values add
                        // nothing.
                        decimal.TryParse(t1 + "", out dt1);
                        decimal.TryParse(t2 + "", out dt2);
                        decimal.TryParse(t3 + "", out dt3);
                        decimal.TryParse(total_Value + "", out dt4);

                        // Example: period txval 100, totals txval 500, add 20, less 5 gives 100 +
                        // 500 + 20 - 5 = 615.
                        total_tax = dt4 + dt1 + dt2 - dt3;
                    }
                    // Adds a field such as ,"b2b_updated_value" : "615"; each table contributes
                    // one field in result order.
                    retstr = retstr + ",\"" + item.TableName + "_updated_value\" : \"" + total_tax + "\"";
                }

                Newtonsoft.Json.JsonSerializerSettings s = new Newtonsoft.Json.JsonSerializerSettings();
                s.Formatting = Newtonsoft.Json.Formatting.None;
                s.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
                json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, s);
                // The per-table fields sit between status and data; data is the serialized
                // DataSet, keyed by table name.
                json = "{ \"status\":\"success\"" + retstr + ", \"data\": " + json + " }";
            }
            catch (Exception ex)
            {
                // The simplified message is inserted into the JSON string as it stands.
                json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
            }
            finally
            {
                con.Close();
            }
        }
        writeToEnd(json);
    }
    /// <summary>
    /// Rebuilds amended b2cs or AT values for each Index row of table by regenerating amendment
    /// summaries, staging them in a tempdb work table and writing a recalculated txval back into
    /// table.
    /// </summary>
    private void MergeAmendmentSummaryData(DataTable table, string schedule, int working_period, int working_year)
    {
        // Create Local Schema
        Function fn = new Function();
        // The work table lives in the office database's tempdb, not in the per-year database.
        string constr = fn.GetDatabaseString(sSoftwares.OfficeDB, 0);
        using (SqlConnection con = new SqlConnection(constr))
        {
            con.Open();
            string sqlCommand = "";
            // Creates the work table the first time; later calls delete this client's rows for the
            // schedule, so reruns do not stack duplicate rows.
            if (schedule == "b2cs")
            {
                sqlCommand = "If Object_Id('[tempdb].[dbo].[tbl_gst_B2CS_JSONSummary]') Is Null Begin ";
                sqlCommand += "Create Table [tempdb].[dbo].[tbl_gst_B2CS_JSONSummary] ( [codeno] Varchar(10), [amend_period] Int, [amend_year] Int, [schedule] Varchar(10), [typ] Varchar(10),[sply_ty] Varchar(10),[etin] Varchar(20),[pos] Varchar(2),[opos] Varchar(2),[omon] Varchar(6),";
                sqlCommand += "[rt] Decimal(6,3),[txval] Decimal(20,2),[iamt] Decimal(20,2),[camt] Decimal(20,2),[samt] Decimal(20,2),[csamt] Decimal(20,2),";
                sqlCommand += "[sply_tystr] Varchar(20),[typstr] Varchar(20),[posstr] Varchar(50),[oposstr] Varchar(50),[omonstr] Varchar(20) )";
                sqlCommand += " End Else Begin ";
                sqlCommand += "Delete From [tempdb].[dbo].[tbl_gst_B2CS_JSONSummary] Where [codeno] = @codeno And [schedule] = @schedule;";
                sqlCommand += " End ";
            }
            else
            {
                sqlCommand = "If Object_Id('[tempdb].[dbo].[tbl_gst_AT_JSONSummary]') Is Null Begin ";
                sqlCommand += "Create Table [tempdb].[dbo].[tbl_gst_AT_JSONSummary] ( [codeno] Varchar(10), [amend_period] Int, [amend_year] Int, [period] Int, [schedule] Varchar(10), [sply_ty] Varchar(10),[pos] Varchar(2),[opos] Varchar(2),[omon] Varchar(6),";
                sqlCommand += "[rt] Decimal(6,3),[txval] Decimal(20,2),[iamt] Decimal(20,2),[camt] Decimal(20,2),[samt] Decimal(20,2),[csamt] Decimal(20,2),";
                sqlCommand += "[inv_Type] Varchar(20),[supp_type] Varchar(20),[sply_tystr] Varchar(50),[posstr] Varchar(50),[oposstr] Varchar(20), [omonstr] Varchar(20), [inv_status] Varchar(5))";
                sqlCommand += " End Else Begin ";
                sqlCommand += "Delete From [tempdb].[dbo].[tbl_gst_AT_JSONSummary] Where [codeno] = @codeno And [schedule] = @schedule;";
                sqlCommand += " End ";
            }
            SqlCommand cmd = new SqlCommand(sqlCommand, con) { CommandTimeout = new TimeSpan(0, 2, 0).Seconds, CommandType = CommandType.Text };
            cmd.Parameters.Add(new SqlParameter("@codeno", codeNo ?? string.Empty));
            cmd.Parameters.Add(new SqlParameter("@schedule", schedule ?? string.Empty));
            cmd.ExecuteNonQuery();
            con.Close();
        }

        DataView dv = table.DefaultView;
        // Keeps the amendment rows (Index above 0) and leaves out the totals row; sorting by Index
        // makes the later loop build each amendment on the previous row's value.
        dv.RowFilter = "Index > 0 And Period <> '99'";
        dv.Sort = "Index";
        DataTable dt = dv.ToTable();

        DataTable merged_table = null;
        foreach (DataRow item in dt.Rows)
        {
            int row_period = int.Parse(item["period"].ToString());
            int row_year = int.Parse(item["year"].ToString());
            
            // Example: period 2 with year N is processed as year N-1.
            if (row_period >= 1 && row_period <= 3) row_year = row_year - 1; // year should be changed, if it is in jan to mar qtr

            B2CSASummary b2csASummary = null;
            AT_ASummary atASummary = null;
            DataTable summary = null;
            if (schedule == "b2cs")
            {
                // The summary is generated for the adjusted year and period of each amendment row.
                b2csASummary = new B2CSASummary(codeNo, row_year, row_period, ClientMaster.BranchId); summary = b2csASummary.Generate();
            }
            else
            {
                atASummary = new AT_ASummary(codeNo, row_year, row_period, ClientMaster.BranchId, "out", "AT"); summary = atASummary.Generate();
            }

            // Rows whose generator returns null are neither staged nor merged.
            if (summary != null)
                if (schedule == "b2cs" || schedule == "at")
                {
                    // Default values stamp each generated row with its amendment period, year and
                    // schedule so the rows can be filtered from merged_table later.
                    DataColumn ap = new DataColumn("amend_period", typeof(int)); ap.DefaultValue = row_period;
                    DataColumn ay = new DataColumn("amend_year", typeof(int)); ay.DefaultValue = row_year;
                    DataColumn tp = new DataColumn("schedule", typeof(string)); tp.DefaultValue = schedule;
                    if (schedule == "b2cs")
                    {
                        // Only the b2cs work table has a codeno column, so the column is added
                        // only for that schedule.
                        DataColumn cn = new DataColumn("codeno", typeof(string)); cn.DefaultValue = codeNo;
                        summary.Columns.AddRange(new DataColumn[] { cn, ap, ay, tp });
                    }
                    else
                        summary.Columns.AddRange(new DataColumn[] { ap, ay, tp });
                    summary.AcceptChanges();

                    // constr still holds the office database string here, which is where the work
                    // table was created.
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(constr))
                    {
                        // Columns are mapped by name, so every summary column must exist in the
                        // work table.
                        foreach (DataColumn column in summary.Columns)
                            bulkCopy.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                        if (schedule == "b2cs")
                            bulkCopy.DestinationTableName = "[tempdb].[dbo].[tbl_gst_B2CS_JSONSummary]";
                        else
                            bulkCopy.DestinationTableName = "[tempdb].[dbo].[tbl_gst_AT_JSONSummary]";
                        bulkCopy.WriteToServer(summary);
                        bulkCopy.Close();
                    }
                }

            if (summary != null)            
                if (merged_table == null)
                    merged_table = summary;
                else
                    merged_table.Merge(summary);
        }

        // No summaries means there is nothing to merge, and table is left unchanged.
        if (merged_table == null) return;
        decimal new_txval = 0, amendment_txval = 0;

        string strw = working_period.ToString().PadLeft(2, '0');
        // The working year moves forward for periods 1 to 3: period 2 of year Y gives "02"
        // followed by Y+1, and period 5 gives "05" followed by Y.
        int tempWorkingYear = working_period >= 1 && working_period <= 3 ? 1 : 0;
        int w2y = tempWorkingYear + working_year;
        string omonthYear = strw + w2y.ToString().Substring(0);

        foreach (DataRow item in dt.Rows)
        {
            int index_cnt = int.Parse(item["index"].ToString());
            int period = int.Parse(item["period"].ToString());
            int year = int.Parse(item["year"].ToString());

            if (period >= 1 && period <= 3) year = year - 1; // year should be changed, if it is in jan to mar qtr

            dv = merged_table.DefaultView;
            // Selects summary rows of this amendment whose original month (omon) is the working
            // period.
            dv.RowFilter = "amend_period = " + period + " And amend_year = " + year + " And omon = '" + omonthYear + "'";

            if (dv.Count == 0) continue;

            DataTable datat = dv.ToTable(true, "opos");
            List<string> oposValues = new List<string>();
            // Builds a placeholder list such as "@opos0,@opos1" and keeps the distinct opos values
            // in the same order for binding.
            string opos = string.Empty; foreach (DataRow r1 in datat.Rows) { opos = opos + (string.IsNullOrEmpty(opos) ? string.Empty : ",") + "@opos" + oposValues.Count; oposValues.Add(r1["opos"] + ""); }

            datat = dv.ToTable();
            // Sum of the amended taxable values for those positions.
            object outwardValue = datat.Compute("SUM(txval)", null);
            decimal.TryParse(outwardValue + "", out new_txval);

            string working_period_u = null;
            string working_year_u = null;
            string query_period = null;
            int working_period_u_i = 0;
            int working_year_u_i = 0;
            decimal amendment_Value = 0;
            // The previous row by Index gives the value to adjust; because rows are handled in
            // ascending Index, that value may already have been rewritten by an earlier pass.
            DataRow[] drs = table.Select("index < " + index_cnt + " And txval Is Not Null", "index Desc");
            if (drs.Length > 0)
            {
                working_period_u = drs[0]["period"] + "";
                working_year_u = drs[0]["year"] + "";
                decimal.TryParse(drs[0]["txval"] + "", out amendment_Value);

                working_period_u_i = int.Parse(working_period_u);
                working_year_u_i = int.Parse(working_year_u);
                // Same January-to-March year shift as above, applied before choosing the year's
                // database.
                if (working_period_u_i >= 1 && working_period_u_i <= 3) working_year_u_i = working_year_u_i - 1; // year should be changed, if it is in jan to mar qtr

                fn = new Function();
                constr = fn.GetDatabaseString(DB.ID, working_year_u_i);
                using (SqlConnection con = new SqlConnection(constr))
                {
                    con.Open();
                    if (schedule == "b2cs")
                        query_period = "SELECT SUM(txval) [txval] FROM [dbo].[tbl_gst_Invoice_" + working_period_u + "] WHERE codeno = @codeno AND ISNULL(inv_status, '') NOT IN('d','ud') AND ISNULL(nature, '') = 'b2cs' AND supply_type = 'out' AND [pos] IN(" + opos + ");";
                        else
                        query_period = "SELECT SUM(txval) [txval] FROM [dbo].[tbl_gst_InvoiceAT_" + working_period_u + "] WHERE codeno = @codeno AND ISNULL(inv_status, '') NOT IN('d','ud') AND supp_type = 'out' AND [pos] IN(" + opos + ");";

                    SqlCommand cmd = new SqlCommand(query_period, con) { CommandType = CommandType.Text, CommandTimeout = new TimeSpan(0, 2, 0).Seconds, Parameters = { new SqlParameter("@codeno", codeNo) } };
                    for (int i = 0; i < oposValues.Count; i++) cmd.Parameters.Add(new SqlParameter("@opos" + i, oposValues[i]));
                    outwardValue = cmd.ExecuteScalar();
                    decimal.TryParse(outwardValue + "", out amendment_txval);
                    con.Close();

                    // Example: previous txval 1000, original invoices for those positions 300,
                    // amended 350 gives 1000 - 300 + 350 = 1050.
                    amendment_Value = amendment_Value - amendment_txval;
                    amendment_Value = amendment_Value + new_txval;

                    // Writes the result onto the table row with the current Index, which
                    // createSalesSummary then reads.
                    DataRow r23 = table.Select("index = " + index_cnt)[0];
                    r23["txval"] = amendment_Value;
                    table.AcceptChanges();
                }
            }
        }
    }
    /// <summary>
    /// Replaces any buffered output with content and ends the request, so nothing after a call
    /// runs.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }
}
