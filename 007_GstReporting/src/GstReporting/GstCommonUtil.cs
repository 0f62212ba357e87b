/*
 * Sends a status update for one code to the usp_gst_TallyMailUpdate stored procedure with query
 * type 17, on a connection chosen by financial year, and leaves out any value that counts as not
 * supplied.
 */
using EvraNia.Function;
using System;
using System.Data.SqlClient;

namespace GstReporting
{
    public class GstCommonUtil
    {
        public void UpdateUtilCodeStatus(Int32 finyear, string CodeNo, DateTime UpdateDtTime, string Remark1, string Remark2, Int32 Period, Int32 emailUniqueId, DateTime TallyUpdtTm, string TallyUpdtStatus, DateTime GetGstinUpdtTm,
            string GetGstinStatus, DateTime CompareUpdtTm, string CompareStatus, string ReturnType)
        {
            Function objfun = new Function();
            SqlConnection conn = new SqlConnection(objfun.GetDatabaseString(GSTExtLib.DB.ID, finyear));
            // The connection is opened before the try, so a failed open reaches the caller instead
            // of being dropped by the empty catch.
            if (conn.State != System.Data.ConnectionState.Open) { conn.Open(); }
            try
            {
                SqlCommand cmd;
                cmd = new SqlCommand("usp_gst_TallyMailUpdate", conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@QryTyp", 17));
                cmd.Parameters.Add(new SqlParameter("@codeno", CodeNo));
                // Dates in year 2000 or earlier, such as DateTime.MinValue, and empty strings
                // count as not supplied, so their parameters are not added to the call.
                if (UpdateDtTime.Year > 2000) { cmd.Parameters.Add(new SqlParameter("@UpdateDtTime", UpdateDtTime)); }
                if (Remark1 != "") { cmd.Parameters.Add(new SqlParameter("@Remark1", Remark1)); }
                if (Remark2 != "") { cmd.Parameters.Add(new SqlParameter("@Remark2", Remark2)); }
                cmd.Parameters.Add(new SqlParameter("@Period", Period));
                cmd.Parameters.Add(new SqlParameter("@emailUniqueId", emailUniqueId));

                if (TallyUpdtTm.Year > 2000) { cmd.Parameters.Add(new SqlParameter("@TallyUpdtTm", TallyUpdtTm)); }
                if (TallyUpdtStatus != "") { cmd.Parameters.Add(new SqlParameter("@TallyUpdtStatus", TallyUpdtStatus)); }
                if (GetGstinUpdtTm.Year > 2000) { cmd.Parameters.Add(new SqlParameter("@GetGstinUpdtTm", GetGstinUpdtTm)); }
                if (GetGstinStatus != "") { cmd.Parameters.Add(new SqlParameter("@GetGstinStatus", GetGstinStatus)); }
                if (CompareUpdtTm.Year > 2000) { cmd.Parameters.Add(new SqlParameter("@CompareUpdtTm", CompareUpdtTm)); }
                if (CompareStatus != "") { cmd.Parameters.Add(new SqlParameter("@CompareStatus", CompareStatus)); }
                // Period, emailUniqueId and ReturnType are always sent, even when zero or empty.
                cmd.Parameters.Add(new SqlParameter("@ReturnType", ReturnType));
                // Errors from here on are caught and dropped, so the caller cannot tell the update
                // failed; the finally block closes the connection either way.
                cmd.ExecuteNonQuery();
            }
            catch { }
            finally { conn.Close(); }
        }
    }
}
