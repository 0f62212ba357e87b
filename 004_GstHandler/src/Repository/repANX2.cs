/*
 * Reads the self-assessed liability amounts stored for one period and the current codeno,
 * returning them as table "record" followed by the part info table for "ANX2".
 */
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using Handler;
using EvraNia.CommFunctions;

namespace GstHandler.Repository
{
    public class repANX2 : CtrlComman
    {

        public DataSet Displayform(int period)
        {
            DataSet ds = new DataSet("record");
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                conn.Open();
                // Unlike the PMT08 reader on the same table, this query has no [type] filter, so
                // rows of every type for the period come back.
                SqlCommand cmd = new SqlCommand("select [id], [iamt], [camt], [samt], [csamt] from tbl_ngst_pmt08_SelfAssessmentLiability_ITCclaimed where [codeno]=@codeno " + "and [period]=@period", conn);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@period", period);

                ds = GSTExtLib.Sql.SqlManager.GetDataSet(new SqlDataAdapter(cmd));
                ds.Tables[0].TableName = "record";

                ds.Tables.Add(repPartInfo.GetDisplayform(period, "ANX2"));
            }
            return ds;
        }

    }
}
