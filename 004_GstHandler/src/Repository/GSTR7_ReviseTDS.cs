/*
 * Wraps the stored procedure usp_gst_GSTR7_ReviseTDS, picking the operation through the @QryTyp
 * value (Insert, Delete, Unmark, select, selectbyId, temptable). Calls are scoped by the static
 * HandlerCommon.codeno, and all except temptableEmpty also send the period given to the
 * constructor. Insert and the bulk copy open their own SqlConnection from CtrlComman.conn, while
 * the other calls go through dataConnSQL bound to the GST software and HandlerCommon.Finyear.
 * Entries written here carry the original entry's details (org_period, org_gstin, ofp, org_Amount)
 * alongside the revised values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;

using EvraNia.CommFunctions;
using Handler;


namespace GstHandler.Repository
{
    public class GSTR7_ReviseTDS : CommanGSTR78
    {
        public GSTR7_ReviseTDS(int _period)
        {
            this.period = _period;
        }
        /// <summary>
        /// Writes one entry through the procedure's Insert branch and returns the first column of
        /// the first row it selects, converted to a string; any database error propagates to the
        /// caller.
        /// </summary>
        public string Insert(baseObject obj)
        {
            string id = "0";
            try
            {
                using (SqlConnection myConnection = new SqlConnection(CtrlComman.conn))
                {
                    myConnection.Open();
                    SqlCommand myDBB2BCommand = new SqlCommand("usp_gst_GSTR7_ReviseTDS", myConnection);
                    myDBB2BCommand.CommandType = CommandType.StoredProcedure;
                    myDBB2BCommand.Parameters.AddWithValue("@QryTyp", "Insert");
                    myDBB2BCommand.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                    myDBB2BCommand.Parameters.AddWithValue("@period", period);

                    myDBB2BCommand.Parameters.AddWithValue("@fp", obj.fp);
                    myDBB2BCommand.Parameters.AddWithValue("@autoid", obj.autoid);
                    // The names on obj differ from the procedure's: ctin, cname and cstate feed
                    // @gstin, @gname and @gstate, and below amt feeds @ddval and rate feeds
                    // @pdval.
                    myDBB2BCommand.Parameters.AddWithValue("@gstin", obj.ctin);
                    myDBB2BCommand.Parameters.AddWithValue("@gname", obj.cname);
                    myDBB2BCommand.Parameters.AddWithValue("@gstate", obj.cstate);
                    myDBB2BCommand.Parameters.AddWithValue("@ddno", obj.ddno);
                    myDBB2BCommand.Parameters.AddWithValue("@tax_manually", obj.tax_manually);

                    myDBB2BCommand.Parameters.AddWithValue("@ddval", obj.amt);
                    myDBB2BCommand.Parameters.AddWithValue("@pdval", obj.rate);
                    myDBB2BCommand.Parameters.AddWithValue("@igst_tds", obj.iamt);
                    myDBB2BCommand.Parameters.AddWithValue("@cgst_tds", obj.camt);
                    myDBB2BCommand.Parameters.AddWithValue("@sgst_tds", obj.samt);
                    myDBB2BCommand.Parameters.AddWithValue("@inv_src", obj.inv_src);
                    myDBB2BCommand.Parameters.AddWithValue("@inv_status", obj.inv_status);
                    // These parameters describe the original entry being amended; oamt is sent
                    // twice, as @cdval and as @org_Amount.
                    myDBB2BCommand.Parameters.AddWithValue("@org_period", obj.operiod);
                    myDBB2BCommand.Parameters.AddWithValue("@org_gstin", obj.octin);
                    myDBB2BCommand.Parameters.AddWithValue("@ofp", obj.ofp);
                    myDBB2BCommand.Parameters.AddWithValue("@Formno", "7");
                    myDBB2BCommand.Parameters.AddWithValue("@cdval", obj.oamt);
                    myDBB2BCommand.Parameters.AddWithValue("@org_Amount", obj.oamt);
                    
                    
                    id = myDBB2BCommand.ExecuteScalar().ToString();
                }
            }
            catch (Exception)
            {
                throw;
            }


            return id;
        }
        /// <summary>
        /// Removes the entry with this autoid within the current codeno and period; "Succes" is
        /// returned whenever no exception is thrown, since the affected-row result is not read.
        /// </summary>
        public string Delete(int autoid)
        {
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, HandlerCommon.Finyear);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QryTyp", "Delete"));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            list.Add(new SqlParameter("@period", period));
            list.Add(new SqlParameter("@autoid", autoid));
            conn.ExecuteNonQuery("usp_gst_GSTR7_ReviseTDS", CommandType.StoredProcedure, list.ToArray());
            return "Succes";
        }
        /// <summary>
        /// Passes the new inv_status and the autoid to the Unmark branch, scoped by codeno and
        /// period like Delete.
        /// </summary>
        public string Unmark(int autoid, string inv_status)
        {
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, HandlerCommon.Finyear);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QryTyp", "Unmark"));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            list.Add(new SqlParameter("@period", period));
            list.Add(new SqlParameter("@inv_status", inv_status));
            list.Add(new SqlParameter("@autoid", autoid));
            conn.ExecuteNonQuery("usp_gst_GSTR7_ReviseTDS", CommandType.StoredProcedure, list.ToArray());
            return "Succes";
        }
        public DataSet Select(string status)
        {
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, HandlerCommon.Finyear);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QryTyp", "select"));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            list.Add(new SqlParameter("@period", period));
            if (status != "")
            {
                list.Add(new SqlParameter("@inv_status", status));
            }
            DataSet ds = conn.FillDataset("usp_gst_GSTR7_ReviseTDS", CommandType.StoredProcedure, list.ToArray());
            ds.Tables[0].TableName = "record";
            return ds;
        }
        /// <summary>
        /// Returns the first table from the selectbyId branch for one autoid; unlike Select, this
        /// table is not renamed here.
        /// </summary>
        public DataTable SelectById(int autoid)
        {
            DataTable dt = new DataTable("record");
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, HandlerCommon.Finyear);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QryTyp", "selectbyId"));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            list.Add(new SqlParameter("@period", period));
            list.Add(new SqlParameter("@autoid", autoid));
            DataSet ds = conn.FillDataset("usp_gst_GSTR7_ReviseTDS", CommandType.StoredProcedure, list.ToArray());
            return ds.Tables[0];
        }
        /// <summary>
        /// Asks the temptable branch for its first result table, sending only codeno and no period.
        /// </summary>
        public DataTable temptableEmpty()
        {
            DataTable dt = new DataTable("record");
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, HandlerCommon.Finyear);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QryTyp", "temptable"));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            DataSet ds = conn.FillDataset("usp_gst_GSTR7_ReviseTDS", CommandType.StoredProcedure, list.ToArray());
            return ds.Tables[0];
        }
        /// <summary>
        /// Copies every row of tbl into tempdb.dbo.tblGSTR7ReviseTDS, mapping each column to a
        /// destination column of the same name, so column order does not matter but each name in
        /// tbl must exist in the destination or WriteToServer fails.
        /// </summary>
        public void tempBulkInsert(DataTable tbl)
        {
            try
            {
                using (SqlBulkCopy sqlBulk = new SqlBulkCopy(CtrlComman.conn))
                {
                    String columnName = String.Empty;
                    for (int i = 0; i < tbl.Columns.Count; i++)
                    {
                        columnName = tbl.Columns[i].ColumnName;
                        sqlBulk.ColumnMappings.Add(columnName, columnName);
                    }
                    sqlBulk.DestinationTableName = "tempdb.dbo.tblGSTR7ReviseTDS";
                    // The timeout is in seconds, so a large load may run up to 1000 seconds before
                    // the copy is abandoned.
                    sqlBulk.BulkCopyTimeout = 1000;
                    sqlBulk.WriteToServer(tbl);
                    sqlBulk.Close();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
