/*
 * Reads one period's self-assessed liability amounts of a single type for the current codeno and
 * returns them as table "record" plus the part info table for "PMT08".
 */
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using Handler;
using EvraNia.CommFunctions;

namespace GstHandler.Repository
{
    public class repPMT08 : CtrlComman
    {
        public DataSet Displayform(int period, string type)
        {
            DataSet ds = new DataSet("record");
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                conn.Open();
                // The [type] filter is what separates this from the ANX2 reader on the same table,
                // which returns rows of every type.
                SqlCommand cmd = new SqlCommand("select [id], [iamt], [camt], [samt], [csamt] from tbl_ngst_pmt08_SelfAssessmentLiability_ITCclaimed where [codeno]=@codeno " + "and [period]=@period and [type]=@type", conn);
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@period", period);
                cmd.Parameters.AddWithValue("@type", type);

                ds = GSTExtLib.Sql.SqlManager.GetDataSet(new SqlDataAdapter(cmd));
                ds.Tables[0].TableName = "record";

                ds.Tables.Add(repPartInfo.GetDisplayform(period, "PMT08"));
            }

            return ds;
        }

    }
}
