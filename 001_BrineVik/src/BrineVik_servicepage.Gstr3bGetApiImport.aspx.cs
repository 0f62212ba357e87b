/*
 * Handles GSTR-3B requests for the page: it loads GET API data, deletes and saves it, reports the
 * filing status, and starts the auto-calculation. Request handlers read the financial year and
 * period from requestParams and the GST code number from Session["GstCodeNo"]. They call stored
 * procedures through ClsComnFunAll, mostly usp_gst_Gstr_3B with an "action" parameter, and answer
 * with a small JSON object passed to writeToEnd. Errors are caught and reported as a "failed"
 * status carrying the exception message. Bulk loads take DataSets whose tables are named
 * point_3_1, point_3_11, point_3_2, point_4, point_5 and point_5_1 and copy them into tables
 * chosen by the financial year's connection string.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using EvraNia;
using System.Data;
using System.Transactions;
using Ionic.Zip;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Data.SqlTypes;
using System.Web.UI.WebControls.WebParts;
using System.Runtime.CompilerServices;
using GSTRJson;
using Excel;
using NativeExcel;
using GSTREFiling;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web.Security;



public partial class BrineVik_servicepage : System.Web.UI.Page
{
    /// <summary>
    /// Copies each recognised section table of convtedDs into dbo.tbl_gst_GSTR_3BGET, then copies
    /// the offsetlib table into dbo.tbl_gst_3BOffset_Tx_Pmt. Tables are matched only by TableName,
    /// so the caller must name them exactly as the branches below expect. A table with any other
    /// name is skipped silently. Each table is written with its own SqlBulkCopy and its own
    /// connection, so no write is undone if a later one fails.
    /// </summary>
    private void BulkInsert(int finYear, DataSet convtedDs, DataSet offsetlib)
    {
        try
        {
            // The financial year picks the database, so finYear must match the year the data
            // belongs to, or the rows land in a different year's database.
            string cnnStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, finYear);
            // Tables are written in the DataSet's own order, one bulk copy per table.
            foreach (DataTable dt in convtedDs.Tables)
            {
                // A new SqlBulkCopy is created for every table so that column mappings from one
                // section never carry over into the next.
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(cnnStr))
                {
                    // Sections 3.1, 3.1.1, 4 and 5.1 map the same key columns codeno, period,
                    // mst_id and id, followed by their tax amounts. Source columns that are not
                    // mapped are not copied.
                    if (dt.TableName == "point_3_1")
                    {
                        bulkCopy.ColumnMappings.Add("codeno", "codeno");
                        bulkCopy.ColumnMappings.Add("period", "period");
                        bulkCopy.ColumnMappings.Add("mst_id", "mst_id");
                        bulkCopy.ColumnMappings.Add("id", "id");
                        bulkCopy.ColumnMappings.Add("tot_txval", "tot_txval");
                        bulkCopy.ColumnMappings.Add("igst", "igst");
                        bulkCopy.ColumnMappings.Add("cgst", "cgst");
                        bulkCopy.ColumnMappings.Add("sgst", "sgst");
                        bulkCopy.ColumnMappings.Add("cess", "cess");
                        // All six sections share one destination table. The mapped column set is
                        // what sets each section's rows apart, and unmapped destination columns
                        // get their database default or null.
                        bulkCopy.DestinationTableName = "dbo.tbl_gst_GSTR_3BGET";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dt);
                        bulkCopy.Close();
                    }
                    else if (dt.TableName == "point_3_11")
                    {
                        bulkCopy.ColumnMappings.Add("codeno", "codeno");
                        bulkCopy.ColumnMappings.Add("period", "period");
                        bulkCopy.ColumnMappings.Add("mst_id", "mst_id");
                        bulkCopy.ColumnMappings.Add("id", "id");
                        bulkCopy.ColumnMappings.Add("tot_txval", "tot_txval");
                        bulkCopy.ColumnMappings.Add("igst", "igst");
                        bulkCopy.ColumnMappings.Add("cgst", "cgst");
                        bulkCopy.ColumnMappings.Add("sgst", "sgst");
                        bulkCopy.ColumnMappings.Add("cess", "cess");
                        bulkCopy.DestinationTableName = "dbo.tbl_gst_GSTR_3BGET";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dt);
                        bulkCopy.Close();
                    }
                    else if (dt.TableName == "point_3_2")
                    {
                        bulkCopy.ColumnMappings.Add("codeno", "codeno");
                        bulkCopy.ColumnMappings.Add("period", "period");
                        bulkCopy.ColumnMappings.Add("mst_id", "mst_id");
                        bulkCopy.ColumnMappings.Add("id", "id");
                        // The source column statecode is stored in the destination column pos. In
                        // section 3.2 this is the only mapping whose names differ.
                        bulkCopy.ColumnMappings.Add("statecode", "pos");
                        bulkCopy.ColumnMappings.Add("tot_txval", "tot_txval");
                        bulkCopy.ColumnMappings.Add("igst", "igst");
                        bulkCopy.DestinationTableName = "dbo.tbl_gst_GSTR_3BGET";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dt);
                        bulkCopy.Close();
                    }
                    else if (dt.TableName == "point_4")
                    {
                        bulkCopy.ColumnMappings.Add("codeno", "codeno");
                        bulkCopy.ColumnMappings.Add("period", "period");
                        bulkCopy.ColumnMappings.Add("mst_id", "mst_id");
                        bulkCopy.ColumnMappings.Add("id", "id");
                        bulkCopy.ColumnMappings.Add("igst", "igst");
                        bulkCopy.ColumnMappings.Add("cgst", "cgst");
                        bulkCopy.ColumnMappings.Add("sgst", "sgst");
                        bulkCopy.ColumnMappings.Add("cess", "cess");
                        bulkCopy.DestinationTableName = "dbo.tbl_gst_GSTR_3BGET";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dt);
                        bulkCopy.Close();
                    }
                    else if (dt.TableName == "point_5")
                    {
                        bulkCopy.ColumnMappings.Add("codeno", "codeno");
                        bulkCopy.ColumnMappings.Add("period", "period");
                        bulkCopy.ColumnMappings.Add("mst_id", "mst_id");
                        bulkCopy.ColumnMappings.Add("id", "id");
                        bulkCopy.ColumnMappings.Add("inter_s_sup", "inter_s_sup");
                        bulkCopy.ColumnMappings.Add("intra_s_sup", "intra_s_sup");
                        bulkCopy.DestinationTableName = "dbo.tbl_gst_GSTR_3BGET";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dt);
                        bulkCopy.Close();
                    }
                    else if (dt.TableName == "point_5_1")
                    {
                        bulkCopy.ColumnMappings.Add("codeno", "codeno");
                        bulkCopy.ColumnMappings.Add("period", "period");
                        bulkCopy.ColumnMappings.Add("mst_id", "mst_id");
                        bulkCopy.ColumnMappings.Add("id", "id");
                        bulkCopy.ColumnMappings.Add("igst", "igst");
                        bulkCopy.ColumnMappings.Add("cgst", "cgst");
                        bulkCopy.ColumnMappings.Add("sgst", "sgst");
                        bulkCopy.ColumnMappings.Add("cess", "cess");
                        bulkCopy.DestinationTableName = "dbo.tbl_gst_GSTR_3BGET";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dt);
                        bulkCopy.Close();
                    }
                }
            }
            // Offset and payment rows come in a separate DataSet, and only its table named
            // "offsetlib" is written.
            foreach (DataTable dt in offsetlib.Tables)
            {
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(cnnStr))
                {
                    // An empty offsetlib table is skipped, so a return with no payment rows writes
                    // nothing to the offset table.
                    if (dt.TableName == "offsetlib" && dt.Rows.Count > 0)
                    {
                        bulkCopy.ColumnMappings.Add("codeno", "codeno");
                        bulkCopy.ColumnMappings.Add("period", "period");
                        bulkCopy.ColumnMappings.Add("tran_desc", "tran_desc");
                        bulkCopy.ColumnMappings.Add("liab_ldg_id", "liab_ldg_id");
                        bulkCopy.ColumnMappings.Add("trans_typ", "trans_typ");
                        bulkCopy.ColumnMappings.Add("tx_pmt_type", "tx_pmt_type");
                        bulkCopy.ColumnMappings.Add("igst_tx", "igst_tx");
                        bulkCopy.ColumnMappings.Add("igst_intr", "igst_intr");
                        bulkCopy.ColumnMappings.Add("igst_fee", "igst_fee");
                        bulkCopy.ColumnMappings.Add("cgst_tx", "cgst_tx");
                        bulkCopy.ColumnMappings.Add("cgst_intr", "cgst_intr");
                        bulkCopy.ColumnMappings.Add("cgst_fee", "cgst_fee");
                        bulkCopy.ColumnMappings.Add("sgst_tx", "sgst_tx");
                        bulkCopy.ColumnMappings.Add("sgst_intr", "sgst_intr");
                        bulkCopy.ColumnMappings.Add("sgst_fee", "sgst_fee");
                        bulkCopy.ColumnMappings.Add("cess_tx", "cess_tx");
                        bulkCopy.ColumnMappings.Add("cess_intr", "cess_intr");
                        bulkCopy.ColumnMappings.Add("cess_fee", "cess_fee");
                        bulkCopy.ColumnMappings.Add("ipd", "ipd");
                        bulkCopy.ColumnMappings.Add("cpd", "cpd");
                        bulkCopy.ColumnMappings.Add("spd", "spd");
                        bulkCopy.ColumnMappings.Add("cspd", "cspd");
                        bulkCopy.ColumnMappings.Add("i_intrpd", "i_intrpd");
                        bulkCopy.ColumnMappings.Add("c_intrpd", "c_intrpd");
                        bulkCopy.ColumnMappings.Add("s_intrpd", "s_intrpd");
                        bulkCopy.ColumnMappings.Add("cs_intrpd", "cs_intrpd");
                        bulkCopy.ColumnMappings.Add("i_lfeepd", "i_lfeepd");
                        bulkCopy.ColumnMappings.Add("c_lfeepd", "c_lfeepd");
                        bulkCopy.ColumnMappings.Add("s_lfeepd", "s_lfeepd");
                        bulkCopy.ColumnMappings.Add("cs_lfeepd", "cs_lfeepd");
                        bulkCopy.ColumnMappings.Add("i_pdi", "i_pdi");
                        bulkCopy.ColumnMappings.Add("i_pdc", "i_pdc");
                        bulkCopy.ColumnMappings.Add("i_pds", "i_pds");
                        bulkCopy.ColumnMappings.Add("i_pdcs", "i_pdcs");
                        bulkCopy.ColumnMappings.Add("c_pdi", "c_pdi");
                        bulkCopy.ColumnMappings.Add("c_pdc", "c_pdc");
                        bulkCopy.ColumnMappings.Add("c_pds", "c_pds");
                        bulkCopy.ColumnMappings.Add("c_pdcs", "c_pdcs");
                        bulkCopy.ColumnMappings.Add("s_pdi", "s_pdi");
                        bulkCopy.ColumnMappings.Add("s_pdc", "s_pdc");
                        bulkCopy.ColumnMappings.Add("s_pds", "s_pds");
                        bulkCopy.ColumnMappings.Add("s_pdcs", "s_pdcs");
                        bulkCopy.ColumnMappings.Add("cs_pdi", "cs_pdi");
                        bulkCopy.ColumnMappings.Add("cs_pdc", "cs_pdc");
                        bulkCopy.ColumnMappings.Add("cs_pds", "cs_pds");
                        bulkCopy.ColumnMappings.Add("cs_pdcs", "cs_pdcs");
                        // Each mapping keeps the same name on both sides, so the source table must
                        // carry every one of these columns by that exact name, or WriteToServer
                        // fails.
                        bulkCopy.DestinationTableName = "dbo.tbl_gst_3BOffset_Tx_Pmt";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dt);
                        bulkCopy.Close();
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Labels the failing step in the page's errpoint field, then rethrows with a bare
            // throw so the original exception and its stack reach the caller.
            errpoint = "Check BulkInsert :-";
            throw;
        }
    }
    
    /// <summary>
    /// Runs the "save_allgetapidata" action for a given year, code number and period without
    /// touching the request or writing a response. This lets other code reuse it, while the
    /// parameterless overload below serves the HTTP request.
    /// </summary>
    public void SaveAllGetApiToSW(int finYear, string codeno, int period)
    {
        try
        {
            CommonFunctions = new ClsComnFunAll();
            // The stored procedure works out what to save from period and codeno alone; no rows
            // are passed from here.
            CommonFunctions.ExecNonQry_Comm("usp_gst_Gstr_3B", GSTExtLib.DB.ID, finYear, new object[,] { {"period",period}, {"codeno",codeno}, { "action", "save_allgetapidata" } });
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Removes the stored GET data for one code number and period, then replies with a JSON status.
    /// </summary>
    private void DeleteBulkData()
    {
        string retun = string.Empty;
        try
        {
            // This handler reads the period from "qtrperiod", whereas the other handlers in this
            // file read "period", so callers must send that key here.
            int year = Convert.ToInt32(requestParams["finyear"]);
            string codeno = Session["GstCodeNo"].ToString();
            int period = Convert.ToInt32(requestParams["qtrperiod"]);
            CommonFunctions = new ClsComnFunAll();
            // The financial year picks the database, and the action string "delete_Gstr3B_GETdata"
            // picks the delete branch inside usp_gst_Gstr_3B.
            CommonFunctions.ExecNonQry_Comm("usp_gst_Gstr_3B", GSTExtLib.DB.ID, year, new object[,] { {"period",period}, { "codeno",codeno }, { "action", "delete_Gstr3B_GETdata" } });

            retun = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            retun = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(retun);
    }

    /// <summary>
    /// Replaces the JSON-import data for one code number and period: it deletes the existing rows,
    /// then bulk-inserts the converted tables inside one TransactionScope.
    /// </summary>
    private void DeleteInsertBulkData_JsonImp(DataSet convtedXlDs, int finYear, int period, string codeno, DataSet offsetlib)
    {
        try
        {
            CommonFunctions = new ClsComnFunAll();
            // ReadCommitted isolation and the maximum timeout let a long delete and bulk load run
            // without the scope timing out; the 1000-second bulk copy timeout still applies to
            // each table.
            using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout }))
            {
                // The delete must come before the insert, or the fresh rows would be removed
                // together with the old ones for the same period and code number.
                CommonFunctions.ExecNonQry_Comm("usp_gst_Gstr_3B", GSTExtLib.DB.ID, finYear, new object[,] { { "period", period }, { "codeno", codeno }, { "action", "delete_Gstr3B_jsondata" } });
                BulkInsert_jsonImp(finYear, convtedXlDs, offsetlib);
                // Complete is reached only if both the delete and the insert returned without an
                // exception. Otherwise the scope is disposed without it, and the work enlisted in
                // the ambient transaction rolls back.
                scope.Complete();
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Uses the same table-name dispatch and column mappings as BulkInsert, but every section goes
    /// to dbo.tbl_gst_GSTR_3B instead of the GET table. Only the tables of convtedDs are written
    /// here.
    /// </summary>
    private void BulkInsert_jsonImp(int finYear, DataSet convtedDs, DataSet offsetlib)
    {
        try
        {
            string cnnStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, finYear);
            foreach (DataTable dt in convtedDs.Tables)
            {
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(cnnStr))
                {
                    if (dt.TableName == "point_3_1")
                    {
                        bulkCopy.ColumnMappings.Add("codeno", "codeno");
                        bulkCopy.ColumnMappings.Add("period", "period");
                        bulkCopy.ColumnMappings.Add("mst_id", "mst_id");
                        bulkCopy.ColumnMappings.Add("id", "id");
                        bulkCopy.ColumnMappings.Add("tot_txval", "tot_txval");
                        bulkCopy.ColumnMappings.Add("igst", "igst");
                        bulkCopy.ColumnMappings.Add("cgst", "cgst");
                        bulkCopy.ColumnMappings.Add("sgst", "sgst");
                        bulkCopy.ColumnMappings.Add("cess", "cess");                        
                        // The destination here is the working 3B table, not the GET table. This is
                        // the only difference from the matching branch in BulkInsert.
                        bulkCopy.DestinationTableName = "dbo.tbl_gst_GSTR_3B";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dt);
                        bulkCopy.Close();
                    }
                    else if (dt.TableName == "point_3_11")
                    {
                        bulkCopy.ColumnMappings.Add("codeno", "codeno");
                        bulkCopy.ColumnMappings.Add("period", "period");
                        bulkCopy.ColumnMappings.Add("mst_id", "mst_id");
                        bulkCopy.ColumnMappings.Add("id", "id");
                        bulkCopy.ColumnMappings.Add("tot_txval", "tot_txval");
                        bulkCopy.ColumnMappings.Add("igst", "igst");
                        bulkCopy.ColumnMappings.Add("cgst", "cgst");
                        bulkCopy.ColumnMappings.Add("sgst", "sgst");
                        bulkCopy.ColumnMappings.Add("cess", "cess");
                        bulkCopy.DestinationTableName = "dbo.tbl_gst_GSTR_3B";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dt);
                        bulkCopy.Close();
                    }
                    else if (dt.TableName == "point_3_2")
                    {
                        bulkCopy.ColumnMappings.Add("codeno", "codeno");
                        bulkCopy.ColumnMappings.Add("period", "period");
                        bulkCopy.ColumnMappings.Add("mst_id", "mst_id");
                        bulkCopy.ColumnMappings.Add("id", "id");
                        // As in BulkInsert, the source column statecode fills the destination
                        // column pos.
                        bulkCopy.ColumnMappings.Add("statecode", "pos");
                        bulkCopy.ColumnMappings.Add("tot_txval", "tot_txval");
                        bulkCopy.ColumnMappings.Add("igst", "igst");
                        bulkCopy.DestinationTableName = "dbo.tbl_gst_GSTR_3B";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dt);
                        bulkCopy.Close();
                    }
                    else if (dt.TableName == "point_4")
                    {
                        bulkCopy.ColumnMappings.Add("codeno", "codeno");
                        bulkCopy.ColumnMappings.Add("period", "period");
                        bulkCopy.ColumnMappings.Add("mst_id", "mst_id");
                        bulkCopy.ColumnMappings.Add("id", "id");
                        bulkCopy.ColumnMappings.Add("igst", "igst");
                        bulkCopy.ColumnMappings.Add("cgst", "cgst");
                        bulkCopy.ColumnMappings.Add("sgst", "sgst");
                        bulkCopy.ColumnMappings.Add("cess", "cess");
                        bulkCopy.DestinationTableName = "dbo.tbl_gst_GSTR_3B";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dt);
                        bulkCopy.Close();
                    }
                    else if (dt.TableName == "point_5")
                    {
                        bulkCopy.ColumnMappings.Add("codeno", "codeno");
                        bulkCopy.ColumnMappings.Add("period", "period");
                        bulkCopy.ColumnMappings.Add("mst_id", "mst_id");
                        bulkCopy.ColumnMappings.Add("id", "id");
                        bulkCopy.ColumnMappings.Add("inter_s_sup", "inter_s_sup");
                        bulkCopy.ColumnMappings.Add("intra_s_sup", "intra_s_sup");
                        bulkCopy.DestinationTableName = "dbo.tbl_gst_GSTR_3B";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dt);
                        bulkCopy.Close();
                    }
                    else if (dt.TableName == "point_5_1")
                    {
                        bulkCopy.ColumnMappings.Add("codeno", "codeno");
                        bulkCopy.ColumnMappings.Add("period", "period");
                        bulkCopy.ColumnMappings.Add("mst_id", "mst_id");
                        bulkCopy.ColumnMappings.Add("id", "id");
                        bulkCopy.ColumnMappings.Add("igst", "igst");
                        bulkCopy.ColumnMappings.Add("cgst", "cgst");
                        bulkCopy.ColumnMappings.Add("sgst", "sgst");
                        bulkCopy.ColumnMappings.Add("cess", "cess");
                        bulkCopy.DestinationTableName = "dbo.tbl_gst_GSTR_3B";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dt);
                        bulkCopy.Close();
                    }
                }
            }
            
        }
        catch (Exception e)
        {
            // Same error label as BulkInsert, so errpoint alone does not tell which of the two
            // bulk loads failed.
            errpoint = "Check BulkInsert :-";
            throw;
        }
    }

    /// <summary>
    /// Returns the time the GET data was last updated for the period, formatted for display, or
    /// "NA" when the stored procedure reports none.
    /// </summary>
    public void Gstr3b_getApiUpdateStatus()
    {
        string retun = string.Empty;
        DataSet ds = new DataSet();
        int year = 0;
        int period = 0;
        string codeno = string.Empty;
        string ret_fildt = "NA";
        try
        {
            year = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();
            CommonFunctions = new ClsComnFunAll();
            ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", GSTExtLib.DB.ID, year, new object[,] { { "period", period }, { "codeno", codeno }, { "action", "3b_updategetapistatus" } });
            // The first row's updtGetStatus holds either the text "NA" or a date value. If the
            // first table has no rows, Rows[0] throws, and the catch below reports "failed".
            if(ds.Tables.Count > 0 && Convert.ToString(ds.Tables[0].Rows[0]["updtGetStatus"]) != "NA")
                ret_fildt = Convert.ToDateTime(ds.Tables[0].Rows[0]["updtGetStatus"]).ToString("dd-MMM-yyyy hh:mm:ss tt");
            JsonSerializerSettings cfg = new JsonSerializerSettings();
            cfg.Formatting = Formatting.None;
            cfg.NullValueHandling = NullValueHandling.Include;
            retun = JsonConvert.SerializeObject(ds, cfg);
            retun = "{\"status\":\"success\",\"date\":\""+ ret_fildt + "\"}";
        }
        catch (Exception ex)
        {
            retun = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(retun);
    }

    /// <summary>
    /// Returns every section of the stored GET data as JSON, with the time it was last updated. The
    /// section tables are renamed so they serialise under the point_* keys the client reads.
    /// </summary>
    public void Gstr3b_getApiTbleData()
    {
        string retun = string.Empty;
        DataSet ds = new DataSet();
        int year = 0;
        int period = 0;
        string codeno = string.Empty;
        string ret_fildt = "NA";
        try
        {
            year = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();
            CommonFunctions = new ClsComnFunAll();
            ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", GSTExtLib.DB.ID, year, new object[,] { { "period", period }, { "codeno", codeno }, { "action", "Gstr_3B_DataTblGET" } });
            // The names are applied only when at least six result sets come back: five sections in
            // a fixed order, then a status row. The order of the stored procedure's SELECTs must
            // therefore stay the same.
            if (ds.Tables.Count >= 6)
            {
                ds.Tables[0].TableName = "point_3_1";
                ds.Tables[1].TableName = "point_3_2";
                ds.Tables[2].TableName = "point_4";
                ds.Tables[3].TableName = "point_5";
                ds.Tables[4].TableName = "point_5_1";
                // The sixth table carries only the update time. It is renamed neither here nor
                // anywhere else, so it is serialised under the name it already has.
                if (Convert.ToString(ds.Tables[5].Rows[0]["updtGetStatus"]) != "NA")
                    ret_fildt = Convert.ToDateTime(ds.Tables[5].Rows[0]["updtGetStatus"]).ToString("dd-MMM-yyyy hh:mm:ss tt");
            }

            // Decides whether section 3.1.1 is fetched. It is fetched for every year after 2022,
            // and for 2022 only when the period is 1 to 3 or 7 to 12. For example, year 2022 with
            // period 5 gives includdDD 0, while year 2022 with period 8 gives 1.
            int includdDD = 0;
            if (year > 2022)
                includdDD = 1;
            // Periods 4, 5 and 6 of 2022, and all years before 2022, leave includdDD at 0, so no
            // point_3_11 table is added.
            if (year == 2022 && period >= 7 && period <= 12)
                includdDD = 1;
            if (year == 2022 && period >= 1 && period <= 3)
                includdDD = 1;
            if (includdDD == 1)
            {
                DataSet dsDD = new DataSet();
                CommonFunctions = new ClsComnFunAll();
                // Section 3.1.1 comes from its own action, and only its first result set is used.
                dsDD = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", GSTExtLib.DB.ID, year, new object[,] { { "action", "Gstr_3B_DataTblGET_3_11" }, { "codeno", codeno }, { "period", period } });
                if (dsDD.Tables.Count > 0)
                {
                    DataTable dt = dsDD.Tables[0];
                    dt.TableName = "point_3_11";
                    // Merge adds point_3_11 to ds as a new table, since ds has no table by that
                    // name, so the serialised data gains a "point_3_11" key.
                    ds.Merge(dt);
                }
            }

            JsonSerializerSettings cfg = new JsonSerializerSettings();
            cfg.Formatting = Formatting.None;
            cfg.NullValueHandling = NullValueHandling.Include;
            retun = JsonConvert.SerializeObject(ds, cfg);
            // Newtonsoft serialises a DataSet as an object with one property per table name, each
            // holding an array of row objects. It is wrapped here as the "data" value next to the
            // status and date.
            retun = "{\"status\":\"success\",\"date\":\"" + ret_fildt + "\",\"data\":"+ retun + "}";
        }
        catch (Exception ex)
        {
            retun = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(retun);
    }
    
    /// <summary>
    /// HTTP handler form of the save-all action. It takes year, period and code number from the
    /// request and session and replies with a JSON status.
    /// </summary>
    public void SaveAllGetApiToSW()
    {
        string retun = string.Empty;
        DataSet ds = new DataSet();
        int year = 0;
        int period = 0;
        string codeno = string.Empty;
        try
        {
            year = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();
            CommonFunctions = new ClsComnFunAll();
            CommonFunctions.ExecNonQry_Comm("usp_gst_Gstr_3B", GSTExtLib.DB.ID, year, new object[,] { { "period", period }, { "codeno", codeno }, { "action", "save_allgetapidata" } });
            retun = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            retun = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(retun);
    }
    
    /// <summary>
    /// Saves the GET data of a single section, picked by the g3bmstid request value, into the
    /// working 3B data for the period.
    /// </summary>
    public void SaveEachGetApiToSW()
    {
        string retun = string.Empty;
        int year = 0;
        int period = 0;
        string codeno = string.Empty;
        string mstid = string.Empty;
        try
        {
            year = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            // The section id is passed to the stored procedure as text, exactly as received, as
            // the "mst_id" parameter.
            mstid = requestParams["g3bmstid"];
            codeno = Session["GstCodeNo"].ToString();
            CommonFunctions = new ClsComnFunAll();
            CommonFunctions.ExecNonQry_Comm("usp_gst_Gstr_3B", GSTExtLib.DB.ID, year, new object[,] { { "period", period }, { "codeno", codeno }, { "mst_id", mstid }, { "action", "save_eachgetapidata" } });
            retun = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            retun = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(retun);
    }

    /// <summary>
    /// Handler that starts the GSTR-3B auto-calculation for a period and replies with a JSON
    /// status.
    /// </summary>
    private void InsertAutoCalData()
    {
        int year = 0;
        int period = 0;
        string codeno = string.Empty;
        string retun = string.Empty;
        string state_cd = string.Empty;
        try
        {
            year = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            // The request's codeno is used only when the request supplies one and the session has
            // no GstCodeNo. If neither is present, ToString on the null session value throws, and
            // the catch reports "failed".
            if (requestParams["codeno"] != null && Session["GstCodeNo"] == null)
                codeno = requestParams["codeno"];
            else
                codeno = Session["GstCodeNo"].ToString();

            InsertAutoCalDataEx(year, period, codeno);
            retun = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            retun = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(retun);
    }

    /// <summary>
    /// Runs the auto-calculation procedure for one year, period and code number, passing along the
    /// client's state code.
    /// </summary>
    private void InsertAutoCalDataEx(int finYear, int period, string codeno)
    {
        string state_cd = string.Empty;
        try
        {
            // The state code is looked up from the code number before the procedure runs, because
            // usp_gst_InsGstr3Bcal takes it as client_st_cd.
            state_cd = GetClientStateCode(codeno);
            
            CommonFunctions = new ClsComnFunAll();
            // finYear is passed twice: once to pick the database and once as the procedure's
            // "year" parameter.
            CommonFunctions.ExecNonQry_Comm("usp_gst_InsGstr3Bcal", GSTExtLib.DB.ID, finYear, new object[,] { { "period", period }, { "codeno", codeno }, { "year", finYear },
                        { "client_st_cd", state_cd }, { "action", "ins_Gstr_3B_Data_cal" }});
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    
    /// <summary>
    /// Puts the filing context into Session, then redirects to the shared return-filing form, whose
    /// exit link leads back to the 3B page.
    /// </summary>
    private void SendReturnFilingForm()
    {
        int finyear = 0;
        finyear = Convert.ToInt32(requestParams["finyear"]);
        // The period is parsed but its value is discarded. A value that does not parse still
        // throws a FormatException here before any session value is set.
        Convert.ToInt32(requestParams["period"]);
        Session["CodeNo"] = Session["GstCodeNo"];
        // SoftwareId "16" and FormNo "GSTR3B" match the values GetReturnFilingStatus uses to query
        // filing details.
        Session["SoftwareId"] = "16";
        Session["FormNo"] = "GSTR3B";
        // The quarter comes from the query string key "Period", not from requestParams.
        // Convert.ToInt16 turns a missing value into 0.
        int quarter = Convert.ToInt16(Request.QueryString["Period"]);
        // Values above 20 drop by 20, values 4 to 20 rise by 4, and anything up to 3 rises by 16.
        // For example, 22 becomes 2, 5 becomes 9, 2 becomes 18, and a missing value, 0, becomes
        // 16.
        if (quarter > 20)
            quarter -= 20;
        else if (quarter > 3)
            quarter += 4;
        else
            quarter += 16;
        Session["Quarter"] = quarter;
        // A finyear of 2023 is stored as "2023-2024", the same year-range format used as the "Yr"
        // parameter in GetReturnFilingStatus.
        Session["FinancialYear"] = finyear + "-" + (finyear + 1);
        // Response.Redirect with a single argument ends the current response, so nothing after
        // this call in the request runs.
        Response.Redirect("~/master/OfficeAssistance/ReturnFilingForm.aspx?ExitForm=~/BrineVik/Gstr_3B.htm");
    }

    /// <summary>
    /// Reports whether a GSTR-3B filing entry exists for the month. If none exists, it falls back
    /// to the logged API calls to tell apart a return that was filed, only submitted, or not
    /// submitted.
    /// </summary>
    private void GetReturnFilingStatus()
    {
        int month = 0;
        int year = 0;                
        string codeNo = string.Empty;
        string json = string.Empty;
        string formNo = "GSTR3B";
        try
        {
            year = Convert.ToInt32(requestParams["finyear"]);
            month = Convert.ToInt32(requestParams["period"]);
            codeNo = Session["GstCodeNo"].ToString();

            System.Data.DataTable dt = new DataTable("filingEntry");
            CommonFunctions = new ClsComnFunAll();
            // Gets all GSTR3B filing entries of the financial year for this code number. The month
            // is chosen afterwards with a DataView filter.
            DataSet ret = CommonFunctions.FillDataset_Comm("uspGetFilingDetail", GSTExtLib.DB.ID, year, new object[,] { { "FormNo", "GSTR3B" }, { "CodeNo", codeNo }, { "SoftwareId", 16 }, { "Yr", year + "-" + (year + 1) } });
            dt = ret.Tables[0];
            DataView view = dt.DefaultView;
            // The Quarter column is compared with the full month name in the current culture. For
            // example, month 7 gives "July". A period outside 1 to 12 makes the DateTime
            // constructor throw, which ends in the "failed" reply.
            view.RowFilter = String.Format("[Quarter] = '{0}' And FormNo = '{1}'", new DateTime(year, month, 1).ToString("MMMM"), formNo);
            json = "{ \"status\": \"success\", ";
            // When an entry exists, the first matching row's date and serial number are returned,
            // and the JSON object is closed right here.
            if (view.Count > 0)
                json += " \"filingEntryDtl\": { \"date\": \"" + view[0]["FilingDate"] + "\", \"sno\": \"" + view[0]["SNo"] + "\" } }";
            else
            {
                // The closing brace is left off so that the return-status fields can be appended
                // below.
                json += " \"filingEntryDtl\": null";

                // Loads the 3B API call log for the period. Exceptions from it propagate into this
                // method's catch.
                ret = GetRet_File_Submit();
                string retStatus = "RETNOTSUBMIT";
                string retSatusMsg = "Return Not Submited";
                // Stays RETNOTSUBMIT when the log has no rows, or when it has neither a RETFILE
                // nor a RETSUBMIT entry.
                if (ret.Tables[0].Rows.Count > 0)
                {
                    view = ret.Tables[0].DefaultView;
                    // A RETFILE entry takes precedence, so a return that was submitted and then
                    // filed reports as filed.
                    view.RowFilter = "action='RETFILE'";
                    if (view.Count > 0)
                    {
                        retStatus = "RETFILE";
                        retSatusMsg = "Return Filed on " + Convert.ToDateTime(view[0]["calltime"]).ToString("dd-MM-yyyy hh:mm:ss ttt");
                    }
                    else
                    {
                        // The same view is filtered again for a submit entry, which is used only
                        // when no file entry was found.
                        view.RowFilter = "action='RETSUBMIT'";
                        if (view.Count > 0)
                        {
                            retStatus = "RETSUBMIT";
                            retSatusMsg = "Return Submited on " + Convert.ToDateTime(view[0]["calltime"]).ToString("dd-MM-yy hh:mm:ss ttt") + " but Not Filed";
                            // When the first submit row's refid contains "already", compared in
                            // lower case, the message leaves out the submission time.
                            if (view[0]["refid"].ToString().ToLower().Contains("already"))
                                retSatusMsg = "Return Submited but Not Filed";
                        }
                    }
                }
                // Closes the JSON object that was left open when filingEntryDtl was set to null.
                json += ", \"retstatus\":\"" + retStatus + "\", \"retmsg\":\"" + retSatusMsg + "\"}";
            }
        }
        catch (Exception ex)
        {
            // The exception message is inserted into the JSON string as it is, without escaping.
            json = "{ \"status\": \"failed\", \"data\": \"" + ex.Message + "\" }";
        }        
        writeToEnd(json);
    }

    /// <summary>
    /// Fetches the 3B API call log for the requested period and code number, with QType 501, from
    /// the financial year's database.
    /// </summary>
    private DataSet GetRet_File_Submit()
    {
        string per = string.Empty;
        int year = 0;
        string g3Codeno = string.Empty;
        DataSet ret = new DataSet();
        try
        {
            year = Convert.ToInt32(requestParams["finyear"]);
            per = requestParams["period"];
            g3Codeno = Session["GstCodeNo"].ToString();

            CommonFunctions = new ClsComnFunAll();            
            // returnperiod joins the period text with the year. For example, period "07" and year
            // 2023 give "072023", while period "7" gives "72023", so the period's exact text
            // matters.
            ret = CommonFunctions.FillDataset_Comm("usp_gst_apicall", GSTExtLib.DB.ID, year, new object[,] { { "form", "3b" }, { "CodeNo", g3Codeno }, { "QType", 501 }, { "returnperiod", per + year } });
        }
        catch (Exception ex)
        {
            // The failure is passed to the caller. GetReturnFilingStatus catches it and replies
            // "failed".
            throw ex;
        }
        return ret;
    }

}
