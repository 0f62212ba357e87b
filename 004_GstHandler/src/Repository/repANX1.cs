/*
 * Loads every section of one period's annexure for the current codeno from usp_ngst_annexure1 with
 * action "display", names the thirteen result tables by position and appends the part info table
 * for "AXNX1".
 */
using System.Data.SqlClient;
using System.Data;
using Handler;
using EvraNia.CommFunctions;

namespace GstHandler.Repository
{
    public class repANX1 : CtrlComman
    {

        public DataSet Displayform(int period)
        {
            DataSet ds = new DataSet("record");
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("usp_ngst_annexure1", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("@action", "display");
                cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@period", period);

                ds = GSTExtLib.Sql.SqlManager.GetDataSet(new SqlDataAdapter(cmd));
                // The procedure must return at least thirteen result sets in this order, or the
                // indexing throws IndexOutOfRangeException; any extra sets keep their default
                // names.
                ds.Tables[0].TableName = "B2C";
                ds.Tables[1].TableName = "B2B";
                ds.Tables[2].TableName = "EXPWP";
                ds.Tables[3].TableName = "EXPWOP";
                ds.Tables[4].TableName = "SEZWP";
                ds.Tables[5].TableName = "SEZWOP";
                ds.Tables[6].TableName = "DE";
                ds.Tables[7].TableName = "RCM";
                ds.Tables[8].TableName = "IMPS";
                ds.Tables[9].TableName = "IMPG";
                ds.Tables[10].TableName = "IMPGSEZ";
                ds.Tables[11].TableName = "MIS";
                ds.Tables[12].TableName = "EComm";

                // The appended table lands after the renamed ones, e.g. as the fourteenth when
                // exactly thirteen sets come back.
                ds.Tables.Add(repPartInfo.GetDisplayform(period, "AXNX1"));
            }
            return ds;
        }

    }

}
