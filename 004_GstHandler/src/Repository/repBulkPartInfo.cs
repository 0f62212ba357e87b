/*
 * Reads and writes party data through stored procedures and one direct UPDATE, using connection
 * strings held as static members of CtrlComman: conn for the bulk-data procedure and the
 * cancellation update, connOffice for the group and PAN lists. Query methods fill a DataTable and
 * return it. The write methods take the party key from HandlerCommon.codeno and, for
 * SaveGetStatus, the task results from HandlerCommon.nvc, so these must be set before either write
 * is called. Each method opens and disposes its own connection inside a using block.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using GSTExtLib.Sql;
using Handler;

namespace GstHandler.Repository
{
    /// <summary>
    /// In the shown methods, only CtrlComman's connection strings are used from the base class.
    /// </summary>
    public class repBulkPartInfo : CtrlComman
    {
        /// <summary>
        /// The shorter overloads pass "" down the chain, and "" is the value the full overload
        /// treats as absent.
        /// </summary>
        public DataTable GetinfoAllParty(int QType, string WithGSTIN)
        {
            return GetinfoAllParty(QType, WithGSTIN, "");
        }

        public DataTable GetinfoAllParty(int QType, string WithGSTIN, string grpno)
        {
            return GetinfoAllParty(QType, WithGSTIN, grpno, "");
        }

        public DataTable GetinfoAllParty(int QType, string WithGSTIN, string grpno, string codeno)
        {
            DataTable dt = new DataTable("record");
            try
            {
                using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("usp_gst_getBulkData", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@QType", QType));
                    cmd.Parameters.Add(new SqlParameter("@WithGSTIN", WithGSTIN));
                    // A parameter is added only when its value is not "", so calls through the
                    // shorter overloads send neither @grpno nor @codeno. A null value is not equal
                    // to "" and passes this check.
                    if (grpno != "") { cmd.Parameters.Add(new SqlParameter("@grpno", grpno)); }
                    if(codeno!=""){ cmd.Parameters.Add(new SqlParameter("@codeno", codeno)); }
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    // Fill appends the result rows to the table named "record", which is returned.
                    da.Fill(dt);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        public DataTable GetAllGroup()
        {
            DataTable dt = new DataTable("record");
            try
            {
                using (SqlConnection conn = new SqlConnection(CtrlComman.connOffice))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("UspRSelectParty", conn);
                    cmd.CommandType = CommandType.StoredProcedure;                   
                    cmd.Parameters.Add(new SqlParameter("@QryType", "SelectGroup"));
                    cmd.Parameters.Add(new SqlParameter("@UserId", "0"));
                    cmd.Parameters.Add(new SqlParameter("@cmsassid", "0"));
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dt);
                    // The table is renamed after Fill, so callers get a table named Group rather
                    // than record.
                    dt.TableName = "Group";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        public DataTable GetAllPan()
        {
            DataTable dt = new DataTable("record");
            try
            {
                using (SqlConnection conn = new SqlConnection(CtrlComman.connOffice))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("UspRSelectParty", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@QryType", "SelectPan"));
                    cmd.Parameters.Add(new SqlParameter("@UserId", "0"));
                    cmd.Parameters.Add(new SqlParameter("@cmsassid", "0"));
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dt);
                    // Renamed to Pan so that it can be told apart from the Group table returned by
                    // GetAllGroup.
                    dt.TableName = "Pan";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Records the outcome of a task for the party in HandlerCommon.codeno. There is no try
        /// block here, so any exception reaches the caller unwrapped.
        /// </summary>
        public void SaveGetStatus(int QType)
        {
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("usp_gst_getBulkData", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@QType", QType));
                cmd.Parameters.Add(new SqlParameter("@CodeNo", HandlerCommon.codeno));
                // The status, msg and dt entries are read with no null check, so all three must be
                // present in nvc before the call.
                cmd.Parameters.Add(new SqlParameter("@TaskStatus", HandlerCommon.nvc["status"].ToString()));
                cmd.Parameters.Add(new SqlParameter("@eRRJson", HandlerCommon.nvc["msg"].ToString()));
                cmd.Parameters.Add(new SqlParameter("@MetaData", HandlerCommon.nvc["dt"].ToString()));

                // Optional entries are sent only when HandlerCommon.IsNullOrEmpty reports that
                // they have a value; otherwise the parameter is not added at all.
                if (!HandlerCommon.IsNullOrEmpty(HandlerCommon.nvc["OtherInfo"]))
                {
                    cmd.Parameters.Add(new SqlParameter("@OtherInfo", HandlerCommon.nvc["OtherInfo"].ToString()));
                }
                if (!HandlerCommon.IsNullOrEmpty(HandlerCommon.nvc["gstnstatus"]))
                {
                    cmd.Parameters.Add(new SqlParameter("@GSTN_Status", HandlerCommon.nvc["gstnstatus"].ToString()));
                }
                if (!HandlerCommon.IsNullOrEmpty(HandlerCommon.nvc["regdate"]))
                {
                    // Convert.ToDateTime parses with the current culture and throws
                    // FormatException on text it cannot read. The date is then sent as text with a
                    // two-digit day, an abbreviated month name and a four-digit year.
                    cmd.Parameters.Add(new SqlParameter("@GSTIN_Date", Convert.ToDateTime(HandlerCommon.nvc["regdate"].ToString()).ToString("dd-MMM-yyyy")));                    
                }
                if (!HandlerCommon.IsNullOrEmpty(HandlerCommon.nvc["regcndt"]))
                {
                    cmd.Parameters.Add(new SqlParameter("@GSTIN_cnDate", Convert.ToDateTime(HandlerCommon.nvc["regcndt"].ToString()).ToString("dd-MMM-yyyy")));                    
                }
                // Runs on the command whose connection was opened above, inside the same using
                // block.
                SqlManager.ExecuteNonQuery(cmd);

            }
        }

        /// <summary>
        /// Uses QType 20 with no other parameters. The result comes from SqlManager.GetDataSet, not
        /// from the DataSet created first. Its first table is renamed "record" and returned.
        /// </summary>
        public DataTable GetCancelParty()
        {
            DataSet ds = new DataSet("record");
            try
            {
                using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("usp_gst_getBulkData", conn);
                    cmd.CommandType = CommandType.StoredProcedure;                   
                    cmd.Parameters.Add(new SqlParameter("@QType", 20));                    
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    ds = SqlManager.GetDataSet(da);
                    ds.Tables[0].TableName = "record";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// A static method that updates the row whose codeno equals HandlerCommon.codeno. Both
        /// dates are passed as the given strings, so their format is whatever the caller supplies.
        /// </summary>
        public static void UpdateCancelParty(string GSTR10duedt, string GSTR10CancelOrderdt)
        {
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                conn.Open();
                string qry = "UPDATE syn_cd_tbl_gst_pinfo SET GSTR10CancelOrderdt=@GSTR10CancelOrderdt,GSTR10duedt=@GSTR10duedt WHERE codeno=@codeno";
                SqlCommand _Cmd = new SqlCommand(qry, conn);
                _Cmd.Parameters.Add(new SqlParameter("@GSTR10CancelOrderdt", GSTR10CancelOrderdt));
                _Cmd.Parameters.Add(new SqlParameter("@GSTR10duedt", GSTR10duedt));
                _Cmd.Parameters.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
                SqlManager.ExecuteNonQuery(_Cmd);
                conn.Close();
            }
        }
    }
}
