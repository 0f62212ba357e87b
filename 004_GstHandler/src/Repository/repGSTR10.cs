/*
 * Writes registration and filing details for the current codeno and looks up state codes. Insert
 * copies the first row of a source DataTable into the existing tbl_gst_GSTR10 row, then stamps the
 * filing date and transaction number on the matching forms master row, taking year, serial number
 * and form id from the request's query string. GetStateCodeNum resolves a state name to its
 * numeric code, falling back to "0". Both methods connect with the ProQsys database string.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Handler;
using GSTExtLib.Sql;
using EvraNia.Function;
using System.Data;
using GstHandler.Repository;

namespace GstHandler.Repository
{
    public class repGSTR10 : CtrlComman
    {
        /// <summary>
        /// Only dt.Rows[0] is read, so an empty table throws IndexOutOfRangeException, and every
        /// column named below except bnm must exist or the lookup throws ArgumentException. Nothing
        /// is inserted: with no tbl_gst_GSTR10 row for this codeno the UPDATE affects zero rows.
        /// </summary>
        public void Insert(DataTable dt)
        {
            using (SqlConnection conn = new SqlConnection(new Function().GetDatabaseString((int)en_Soft.ProQsys, 0)))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand(@"UPDATE tbl_gst_GSTR10 
                                                    SET GSTN=@GSTN
                                                        ,TradeName=@TradeName
                                                        ,LegalName=@LegalName
                                                        ,FCA_BuildingNo=@FCA_BuildingNo
                                                        ,FCA_PremiseName=@FCA_PremiseName
                                                        ,FCA_Street=@FCA_Street
                                                        ,FCA_City=@FCA_City
                                                        ,FCA_State=@FCA_State
                                                        ,FCA_District=@FCA_District
                                                        ,FCA_Pin=@FCA_Pin
                                                        ,FCA_Mobile=@FCA_Mobile
                                                        ,FCA_Email=@FCA_Email                                                        
                                                        ,DT_RegCancle=@DT_RegCancle
                                                        ,RefNoCancleOrder=@RefNoCancleOrder
                                                        ,DT_CancleOrder=@DT_CancleOrder                                                        
                                                        WHERE codeno=@codeno", conn);
                cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@GSTN", dt.Rows[0]["gstin"].ToString());
                cmd.Parameters.AddWithValue("@TradeName", dt.Rows[0]["trade_nam"].ToString());
                cmd.Parameters.AddWithValue("@LegalName", dt.Rows[0]["legal_nam"].ToString());
                cmd.Parameters.AddWithValue("@FCA_BuildingNo", dt.Rows[0]["bno"].ToString());
                // bnm is the one optional source column; when absent the premise name is stored as
                // an empty string.
                if (dt.Columns.Contains("bnm"))
                { cmd.Parameters.AddWithValue("@FCA_PremiseName", dt.Rows[0]["bnm"].ToString()); }
                else { cmd.Parameters.AddWithValue("@FCA_PremiseName", ""); }
                cmd.Parameters.AddWithValue("@FCA_Street", dt.Rows[0]["st"].ToString());
                cmd.Parameters.AddWithValue("@FCA_City", dt.Rows[0]["loc"].ToString());
                cmd.Parameters.AddWithValue("@FCA_State", dt.Rows[0]["stcd"].ToString());
                cmd.Parameters.AddWithValue("@FCA_District", dt.Rows[0]["dst"].ToString());
                cmd.Parameters.AddWithValue("@FCA_Pin", dt.Rows[0]["pncd"].ToString());
                cmd.Parameters.AddWithValue("@FCA_Mobile", dt.Rows[0]["mbno"].ToString());
                cmd.Parameters.AddWithValue("@FCA_Email", dt.Rows[0]["em"].ToString());

                // Each date is parsed with the current culture and reformatted as day, abbreviated
                // month and four-digit year; a DBNull value turns into an empty string through
                // ToString, which Convert.ToDateTime rejects with FormatException.
                string DT_RegCancleDateFormat = Convert.ToDateTime(dt.Rows[0]["cal_dt"].ToString()).ToString("dd-MMM-yyyy");
                string DT_CancleOrderDateFormat = Convert.ToDateTime(dt.Rows[0]["cal_odr_dt"].ToString()).ToString("dd-MMM-yyyy");

                // SqlDbType.DateTime here is only the initial value; the assignment on the same
                // line replaces it with the formatted string.
                cmd.Parameters.AddWithValue("@DT_RegCancle", SqlDbType.DateTime).Value = DT_RegCancleDateFormat;
                cmd.Parameters.AddWithValue("@RefNoCancleOrder", dt.Rows[0]["cal_odr_no"].ToString());
                cmd.Parameters.AddWithValue("@DT_CancleOrder", SqlDbType.DateTime).Value = DT_CancleOrderDateFormat;

                SqlManager.ExecuteNonQuery(cmd);

                // Runs on the same open connection after the first update has already executed,
                // with no transaction around the two, so a failure here leaves the first update in
                // place.
                cmd = new SqlCommand(@"UPDATE tbl_Gst_Forms_Master 
                                                    SET FilingDate=@FilingDate
                                                        ,FilingTranNo=@FilingTranNo
                                                        WHERE codeno=@codeno and FinYear=@FinYear and SrNo=@SrNo and FormID=@FormID", conn);
                cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                // assYear, SNO and FormId must be in the current request's query string; a missing
                // key gives null and ToString throws NullReferenceException.
                cmd.Parameters.AddWithValue("@FinYear", System.Web.HttpContext.Current.Request.QueryString["assYear"].ToString());
                cmd.Parameters.AddWithValue("@SrNo", System.Web.HttpContext.Current.Request.QueryString["SNO"].ToString());
                cmd.Parameters.AddWithValue("@FilingTranNo", dt.Rows[0]["FilingTranNo"].ToString());
                string DAT_ARN_GSTR3Format = Convert.ToDateTime(dt.Rows[0]["FilingDate"].ToString()).ToString("dd-MMM-yyyy");
                cmd.Parameters.AddWithValue("@FilingDate", SqlDbType.DateTime).Value = DAT_ARN_GSTR3Format;
                cmd.Parameters.AddWithValue("@FormID", System.Web.HttpContext.Current.Request.QueryString["FormId"].ToString());

                SqlManager.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// ExecuteScalar yields the first column of the first matching row, so duplicate state
        /// names return whichever row comes first; no row or a NULL code leaves "0".
        /// </summary>
        public string GetStateCodeNum(string StateName)
        {
            string StateCode = "0";
            using (SqlConnection conn = new SqlConnection(new Function().GetDatabaseString((int)en_Soft.ProQsys, 0)))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand(@"SELECT StateCodeNum FROM dbo.tbl_gst_tmp_stateMaster Where StateName=@StateName", conn);
                cmd.Parameters.AddWithValue("@StateName", StateName);

                object result = cmd.ExecuteScalar();
                if (result != null && result != DBNull.Value) { StateCode = result.ToString(); }
            }
            return StateCode;
        }
    }
}
