/*
 * Loads and saves the ICEGATE summary figures for the current code number through the
 * Usp_GST_ICEGATE stored procedure, choosing the operation with the @QryType parameter. GetICEGATE
 * returns the stored rows as a DataTable named Tblice. saveICEGATE sends twelve figures taken from
 * a JSON object. Both connect through connAny with the Common entry and 0, not a per-year
 * database, and pass the year in as @AssYear instead.
 */
namespace GstHandler.Repository
{
    using System;
    using Handler;
    using System.Data.SqlClient;
    using System.Data;
    using Newtonsoft.Json.Linq;


    public class repOtherForm : CtrlComman
    {
        public DataTable GetICEGATE()
        {
            DataTable dt = new DataTable("Tblice");

            // No Open call is needed, because SqlDataAdapter.Fill opens a closed connection itself
            // and closes it again when done.
            using (SqlConnection sqlCon = new SqlConnection(CtrlComman.connAny(Handler.en_Soft.Common, 0)))
            {
                //Usp_GST_ICEGATE
                SqlCommand cmd = new SqlCommand("Usp_GST_ICEGATE", sqlCon) { CommandType = System.Data.CommandType.StoredProcedure };

                cmd.Parameters.AddWithValue("@QryType", "select");
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                // The load takes the year from HandlerCommon.Finyear, while saveICEGATE takes it
                // from HandlerCommon.nvc["Finyear"].
                cmd.Parameters.AddWithValue("@AssYear", Handler.HandlerCommon.Finyear);

                var da = new SqlDataAdapter(cmd);
                da.Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// Saves the twelve ICEGATE figures. A missing key throws, and the error is logged and
        /// raised again, so the caller can tell that the save failed.
        /// </summary>
        public void saveICEGATE(JObject objICEgate)
        {
            try
            {
                using (SqlConnection sqlCon = new SqlConnection(CtrlComman.connAny(Handler.en_Soft.Common, 0)))
                {
                    sqlCon.Open();
                    SqlCommand cmd = new SqlCommand("Usp_GST_ICEGATE", sqlCon) { CommandType = System.Data.CommandType.StoredProcedure };

                    // 'Update' is the operation name passed to the same procedure that GetICEGATE
                    // calls with 'select'.
                    cmd.Parameters.AddWithValue("@QryType", "Update");
                    cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                    cmd.Parameters.AddWithValue("@AssYear", HandlerCommon.nvc["Finyear"].ToString());
                    cmd.Parameters.AddWithValue("@Period", HandlerCommon.nvc["Period"].ToString());

                    // Thousands separators are stripped so the procedure gets plain digits:
                    // "1,25,000.50" becomes "1250000.50". The value is still passed as a string.
                    cmd.Parameters.AddWithValue("@gsttotinv_count", objICEgate["gsttotinv_count"].ToString().Replace(",", ""));
                    cmd.Parameters.AddWithValue("@gsttotinv_Amount", objICEgate["gsttotinv_Amount"].ToString().Replace(",", ""));
                    cmd.Parameters.AddWithValue("@gsttotinv_CessAmount", objICEgate["gsttotinv_CessAmount"].ToString().Replace(",", ""));

                    cmd.Parameters.AddWithValue("@igFailinv_count", objICEgate["igFailinv_count"].ToString().Replace(",", ""));
                    cmd.Parameters.AddWithValue("@igFailinv_Amount", objICEgate["igFailinv_Amount"].ToString().Replace(",", ""));
                    cmd.Parameters.AddWithValue("@igFailinv_CessAmount", objICEgate["igFailinv_CessAmount"].ToString().Replace(",", ""));

                    cmd.Parameters.AddWithValue("@gstsentinv_count", objICEgate["gstsentinv_count"].ToString().Replace(",", ""));
                    cmd.Parameters.AddWithValue("@gstsentinv_Amount", objICEgate["gstsentinv_Amount"].ToString().Replace(",", ""));
                    cmd.Parameters.AddWithValue("@gstsentinv_CessAmount", objICEgate["gstsentinv_CessAmount"].ToString().Replace(",", ""));

                    cmd.Parameters.AddWithValue("@igrejinv_count", objICEgate["igrejinv_count"].ToString().Replace(",", ""));
                    cmd.Parameters.AddWithValue("@igrejinv_Amount", objICEgate["igrejinv_Amount"].ToString().Replace(",", ""));
                    cmd.Parameters.AddWithValue("@igrejinv_CessAmount", objICEgate["igrejinv_CessAmount"].ToString().Replace(",", ""));

                    cmd.ExecuteNonQuery();
                    sqlCon.Close();
                }
            }
            catch (Exception ex)
            {
                this.Log(Handler.HandlerCommon.codeno, "Error occurd while save ince gate=" + ex.Message);
                // A bare throw rethrows the original exception with its stack trace, after the
                // message has been logged against the code number.
                throw;
            }

        }
    }
}
