/*
 * Loads one period's data for the current codeno from usp_ngst_ret1 with action "Displayform",
 * names the first result set "record" and appends the part info table for "RET1".
 */
using System.Data.SqlClient;
using System.Data;
using Handler;
using EvraNia.CommFunctions;

namespace GstHandler.Repository
{
    public class repRET1 : CtrlComman
    {

        public DataSet Displayform(int period)
        {
            DataSet ds = new DataSet("record");
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("usp_ngst_ret1", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("@action", "Displayform");
                cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);

                cmd.Parameters.AddWithValue("@period", period);

                ds = GSTExtLib.Sql.SqlManager.GetDataSet(new SqlDataAdapter(cmd));
                // Any further result sets keep their default names and sit before the appended
                // table.
                ds.Tables[0].TableName = "record";
                ds.Tables.Add(repPartInfo.GetDisplayform(period, "RET1"));
            }
            return ds;
        }
    }
}
