/*
 * Handles CMP08 data for the current codeno: loading one period's form, listing uploaded documents
 * with optional filters, and clearing a period's figures. Displayform reads through usp_ngst_cmp08
 * and appends the part info table, Doc builds its WHERE clause from whichever filters are set, and
 * ClearGSTR deletes the saved summary and zeroes the stored amounts. Each method opens and
 * disposes its own connection.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using Handler;
using GSTExtLib.Sql;

namespace GstHandler.Repository
{
    public class repCMP08 : CtrlComman
    {
        public DataSet Displayform(int Period)
        {
            DataSet dt_spl = new DataSet("record");
            try
            {
                using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
                {
                    conn.Open();

                    SqlCommand cmd = new SqlCommand("usp_ngst_cmp08", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@QType", 5));
                    cmd.Parameters.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
                    cmd.Parameters.Add(new SqlParameter("@Period", Period));

                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    dt_spl = SqlManager.GetDataSet(da);
                    // Only the first result set is renamed; the part info table for "CMP08" is
                    // added after it.
                    dt_spl.Tables[0].TableName = "record";
                    dt_spl.Tables.Add(repPartInfo.GetDisplayform(Period, "CMP08"));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt_spl;
        }


        public DataTable Doc(int part, int mst_id, int doc_id, string doc_id_gstn)
        {            
            DataTable dt = new DataTable("record");            
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {                
                conn.Open();

                // row_no restarts at 1 for each mst_id, so it counts documents within one mst_id
                // rather than across the whole result.
                string query = @"SELECT ROW_NUMBER()OVER(PARTITION BY mst_id ORDER BY mst_id)AS row_no
                                    ,part
                                    ,mst_id
	                                ,doc_id
                                    ,doc_name
                                    ,doc_id_gstn 
                                FROM tbl_gst_gstr9c_uplddoc	WHERE codeno = @codeno";

                if (part != 0)
                {
                    query += " AND part = @part";
                }

                if (mst_id != 0)
                {
                    query += " AND mst_id = @mst_id";
                }
                if (doc_id != 0)
                {
                    query += " AND doc_id = @doc_id";
                }
                if (doc_id_gstn != null)
                {
                    query += " AND doc_id_gstn = @doc_id_gstn";
                }
                                
                SqlCommand cmd = new SqlCommand(query, conn);
                cmd.CommandType = CommandType.Text;

                // All five parameters are added even when a filter was skipped; SQL Server ignores
                // parameters the text never references, so one list fits every filter combination.
                cmd.Parameters.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
                cmd.Parameters.Add(new SqlParameter("@part", part));
                cmd.Parameters.Add(new SqlParameter("@mst_id", mst_id));
                cmd.Parameters.Add(new SqlParameter("@doc_id", doc_id));
                cmd.Parameters.Add(new SqlParameter("@doc_id_gstn", (object)doc_id_gstn ?? DBNull.Value));

                dt = SqlManager.GetDataTable(new SqlDataAdapter(cmd));
                
                conn.Close();                
            }

            return dt;
        }


        #region Clearform

        /// <summary>
        /// Both statements run as one batch: the summary rows for form "cmp08" and the period are
        /// deleted, and the amounts in tbl_ngst_cmp08 for that period are set to zero while its
        /// rows stay.
        /// </summary>
        public void ClearGSTR()
        {

            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand(
                @"DELETE from tbl_gst_GSTRSummery where codeno=@codeno and form=@form and period=@period;
                                UPDATE tbl_ngst_cmp08 SET txval=0,iamt=0,camt=0,samt=0,csamt=0 WHERE codeno=@codeno AND period = @period", conn);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@form", "cmp08");
                // The period comes from the "period" entry of HandlerCommon.nvc; a missing entry
                // converts to 0 and a non-numeric one throws FormatException.
                cmd.Parameters.AddWithValue("@period", Convert.ToInt32(HandlerCommon.nvc["period"]));

                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }

        #endregion       
    }
}
