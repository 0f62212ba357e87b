/*
 * Records e-way bill results on a per-period invoice table and reads e-way dashboard data from the
 * usp_eway_Dashboard procedure. InsertEway and CancelEway each build one UPDATE whose SET clause
 * depends on obj.inv_status, then bind the invoice key parameters and the status text. The
 * dashboard methods pass a QryTyp string to choose the procedure's branch, and SetSetting writes
 * one named column of the company's settings row. Every method opens its own connection from
 * CtrlComman.CIconn and limits rows to HandlerCommon.codeno.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using GSTExtLib.Sql;
using GstHandler.Controller.EWay;
using Handler;

namespace GstHandler.Repository
{
    /// <summary>
    /// Keeps no fields, so each call stands on its own and nothing carries over between calls.
    /// </summary>
    public class repEWay : EWCommon
    {
        #region DB Works
        public int InsertEway(EGDObject obj)
        {
            int _retVal=0;
            using (SqlConnection Conn = new SqlConnection(CtrlComman.CIconn))
            {
                Conn.Open();
                // The period picks the table and is padded to two digits, so period 4 targets
                // tbl_gst_Invoice_04 and period 11 targets tbl_gst_Invoice_11; the name is
                // concatenated because a table name cannot be passed as a parameter.
                string qry = "Update tbl_gst_Invoice_"+obj.period.ToString().PadLeft(2,'0')+" ";
                if (obj.inv_status == inv_status.I)
                {
                    qry = qry + " set  inv_status =@inv_status";
                }
                else if (obj.inv_status == inv_status.IEA)
                {
                    qry = qry + " set Ew_billno =@Ew_billno, Ew_validUpto =@Ew_validUpto, inv_status =@inv_status";
                }
                // The row is matched on company code, invoice number and supply type, while the
                // period only chooses which table is updated.
                qry = qry + " Where codeno =@codeno and inum=@inum and supply_type=@supply_type";
                SqlCommand Cmd = new SqlCommand(qry, Conn);
                Cmd.CommandType = CommandType.Text;
                Cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                Cmd.Parameters.AddWithValue("@inum", obj.inum);
                Cmd.Parameters.AddWithValue("@period",obj.period);
                Cmd.Parameters.AddWithValue("@supply_type", obj.supply_type);
                // The e-way bill values are bound only for IEA, which matches the SET clause built
                // above.
                if (obj.inv_status == inv_status.IEA)
                {
                    Cmd.Parameters.AddWithValue("@Ew_billno", obj.EwbNo);
                    Cmd.Parameters.AddWithValue("@Ew_billDate", obj.EwbDt);
                    Cmd.Parameters.AddWithValue("@Ew_validUpto", obj.EwbValidTill);
                }
                // The enum member's name is stored as text, so IEA is written as "IEA".
                Cmd.Parameters.AddWithValue("@inv_status", obj.inv_status.ToString());
                _retVal = SqlManager.ExecuteNonQuery(Cmd);
                Conn.Close();
            }
            return _retVal;
        }
        /// <summary>
        /// Works like InsertEway but for cancellation: IC stores only the status, while ICEC and
        /// IEC also write the reason code, remark and cancel date.
        /// </summary>
        public int CancelEway(EGDObject obj)
        {
            int _retVal = 0;
            using (SqlConnection Conn = new SqlConnection(CtrlComman.CIconn))
            {
                Conn.Open();
                string qry = "Update tbl_gst_Invoice_" + obj.period.ToString().PadLeft(2, '0') + " ";
                if (obj.inv_status == inv_status.IC)
                {
                    qry = qry + " set inv_status =@inv_status";
                }
                else if (obj.inv_status == inv_status.ICEC || obj.inv_status == inv_status.IEC)
                {
                    qry = qry + " set Ew_ClReason =@cancelRsnCode, Ew_Remark =@cancelRmrk, Ew_billClDate =@cancelDate, inv_status =@inv_status";
                }
                qry = qry + " Where codeno =@codeno and inum=@inum and supply_type=@supply_type";
                SqlCommand Cmd = new SqlCommand(qry, Conn);
                Cmd.CommandType = CommandType.Text;
                Cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                Cmd.Parameters.AddWithValue("@inum", obj.inum);
                Cmd.Parameters.AddWithValue("@period", obj.period);
                Cmd.Parameters.AddWithValue("@supply_type", obj.supply_type);
                if (obj.inv_status == inv_status.ICEC || obj.inv_status == inv_status.IEC)
                {
                    // The reason code is stored as its text form, not as a number.
                    Cmd.Parameters.AddWithValue("@cancelRsnCode", obj.cancelRsnCode.ToString());
                    Cmd.Parameters.AddWithValue("@cancelRmrk", obj.cancelRmrk);
                    Cmd.Parameters.AddWithValue("@cancelDate", obj.cancelDate);
                }
                Cmd.Parameters.AddWithValue("@inv_status", obj.inv_status.ToString());
                _retVal = SqlManager.ExecuteNonQuery(Cmd);
                Conn.Close();
            }
            return _retVal;
        }
        #endregion

        #region dashboard
        /// <summary>
        /// Runs the dashboard procedure's "fristLoad" branch for the given period and ignores any
        /// result. It is the only dashboard call that takes the period as an argument.
        /// </summary>
        public void FristLoad(int period)
        {
            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("usp_eway_Dashboard", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@QryTyp", "fristLoad"));
                cmd.Parameters.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
                cmd.Parameters.Add(new SqlParameter("@period", period));
                SqlManager.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Writes value into one column of the company's settings row, with the column named by
        /// Field.
        /// </summary>
        public void SetSetting(string Field, string value)
        {
            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();
                // The column name is wrapped in brackets and every closing bracket is doubled, so
                // "a]b" becomes [a]]b] and the text stays one identifier.
                string column = "[" + (Field ?? "").Replace("]", "]]") + "]";
                SqlCommand cmd = new SqlCommand("Update syn_cd_tbl_eway_Settings set " + column + " =@value Where  codeno=@codeno", conn);
                cmd.CommandType = CommandType.Text;
                // A null or empty value is stored as database NULL, not as an empty string.
                if (string.IsNullOrEmpty(value))
                {
                    cmd.Parameters.Add(new SqlParameter("@value", System.DBNull.Value));
                }
                else
                {
                    cmd.Parameters.Add(new SqlParameter("@value", (value)));
                }
                cmd.Parameters.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
                SqlManager.ExecuteNonQuery(cmd);
                conn.Close();
            }
        }

        /// <summary>
        /// Runs the "load" branch and names its first result table "Dash", so the procedure must
        /// return at least one result set.
        /// </summary>
        public DataSet GetInfo()
        {
            DataSet DS = new DataSet();
            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("usp_eway_Dashboard", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@QryTyp", "load"));
                cmd.Parameters.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
                DS = SqlManager.GetDataSet(new SqlDataAdapter(cmd));
                DS.Tables[0].TableName = "Dash";
            }
            return DS;
        }

        /// <summary>
        /// Uses the same procedure with the "summary" branch and returns one table named
        /// "tblsummary".
        /// </summary>
        public DataTable GetSummary()
        {
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("usp_eway_Dashboard", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@QryTyp", "summary"));
                cmd.Parameters.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
                dt = SqlManager.GetDataTable(new SqlDataAdapter(cmd));
                dt.TableName = "tblsummary";
            }
            return dt;
        }
        #endregion

    }
}
