/*
 * Wraps stored-procedure calls for one code number, year and period, used to review and revise TCS
 * entries and to fetch a form summary. The constructor fixes those three values, and every method
 * reads them to pick the year's database and to fill procedure parameters. Mismatch,
 * UpdateMismatch and Displayform call the same revision procedure and name the action through
 * @QryTyp, while Summary calls a separate summary procedure. The reading methods return a DataSet
 * whose tables are named by their position among the procedure's result sets, so callers can look
 * them up by name. No call order is required, and each method opens its own connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
namespace BrineVik.GSTR2X
{
    /// <summary>
    /// The fields set in the constructor are not declared here, so they come from the base class.
    /// </summary>
    public class GSTR2X_TDSTCS : CommanGSTR78
    {
        public GSTR2X_TDSTCS(String CodeNo, Int32 Year, Int32 Period)
        {
            _codeno = CodeNo;
            _year = Year;
            _period = Period;
        }
        public DataSet Mismatch(String Nature)
        {
            DataSet dt = new DataSet();
            try
            {
                // The connection string depends on the year, so an instance always works against
                // the database chosen for the year it was built with.
                string connstr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, _year);
                using (var conn = new SqlConnection(connstr))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("usp_gst_GSTR8_TCS_ReviseTCS", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@QryTyp", "Mismatch"));
                    cmd.Parameters.Add(new SqlParameter("@codeno", _codeno));
                    cmd.Parameters.Add(new SqlParameter("@period", _period));
                    // Nature narrows which entries the procedure compares and is passed on
                    // unchanged.
                    cmd.Parameters.Add(new SqlParameter("@Nature", Nature));
                    new dataConnSQLGST().Fill(cmd, dt);
                    // Tables are named by result-set order: the first is New, the second MODIFY
                    // and the third OK. If the procedure returns fewer than three result sets, the
                    // indexing throws and the catch below passes the failure on.
                    dt.Tables[0].TableName = "New";
                    dt.Tables[1].TableName = "MODIFY";
                    dt.Tables[2].TableName = "OK";
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a bad table index, reaches the caller; nothing is logged
                // or swallowed here.
                throw ex;
            }
            return dt;
        }

        public string UpdateMismatch(String Nature, string Sugestflag, string action)
        {
            try
            {
                string connstr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, _year);
                using (var conn = new SqlConnection(connstr))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("usp_gst_GSTR8_TCS_ReviseTCS", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@QryTyp", "UpdateMismatch"));
                    cmd.Parameters.Add(new SqlParameter("@codeno", _codeno));
                    cmd.Parameters.Add(new SqlParameter("@period", _period));
                    cmd.Parameters.Add(new SqlParameter("@Nature", Nature));
                    // action and Sugestflag tell the procedure what to do with the mismatched
                    // rows, and neither is checked before it is sent.
                    cmd.Parameters.Add(new SqlParameter("@action", action));
                    cmd.Parameters.Add(new SqlParameter("@Sugestflag", Sugestflag));
                    // The helper receives the database ID and the year, not conn.
                    new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, _year, cmd);

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // The fixed return string only means that no exception was thrown; it carries no row
            // count.
            return "Succes";
        }

        public DataSet Displayform()
        {
            DataSet dt = new DataSet();
            try
            {
                string connstr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, _year);
                using (var conn = new SqlConnection(connstr))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("usp_gst_GSTR8_TCS_ReviseTCS", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@QryTyp", "Displayform"));
                    cmd.Parameters.Add(new SqlParameter("@codeno", _codeno));
                    cmd.Parameters.Add(new SqlParameter("@period", _period));
                    new dataConnSQLGST().Fill(cmd, dt);
                    // Info, tcs and tcsa follow the result-set order, and fewer than three result
                    // sets makes this throw.
                    dt.Tables[0].TableName = "Info";
                    dt.Tables[1].TableName = "tcs";
                    dt.Tables[2].TableName = "tcsa";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        public DataSet Summary(String QType, string gstjson)
        {
            DataSet dt = new DataSet();
            try
            {
                string connstr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, _year);
                using (var conn = new SqlConnection(connstr))
                {
                    conn.Open();
                    // Summary calls a different procedure from the other methods and also passes
                    // the year explicitly.
                    SqlCommand cmd = new SqlCommand("usp_gst_GSTRSummery", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@QType", QType));
                    cmd.Parameters.Add(new SqlParameter("@codeno", _codeno));
                    cmd.Parameters.Add(new SqlParameter("@year", _year));
                    cmd.Parameters.Add(new SqlParameter("@period", _period));
                    // The form is fixed to 2x for this class, while QType and the raw gstjson text
                    // go to the procedure as given.
                    cmd.Parameters.Add(new SqlParameter("@form", "2x"));
                    cmd.Parameters.Add(new SqlParameter("@gstjson", gstjson));
                    new dataConnSQLGST().Fill(cmd, dt);
                    // Soft, API and APIinfo are named by result-set order, as in the other reading
                    // methods.
                    dt.Tables[0].TableName = "Soft";
                    dt.Tables[1].TableName = "API";
                    dt.Tables[2].TableName = "APIinfo";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
    }
}
