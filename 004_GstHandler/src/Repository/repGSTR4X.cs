/*
 * Builds the GSTR4X display data set. It calls usp_Gst_GSTR9 with query type 35 and form type
 * "4X", names the second and third result tables, then appends the table from
 * repPartInfo.GetDisplayform(5, "GSTR4X").
 */
using System.Data;
using System.Data.SqlClient;
using GSTExtLib.Sql;
using Handler;

namespace GstHandler.Repository
{
    public class repGSTR4X : CtrlComman
    {
        public DataSet Displayform()
        {
            DataSet ds = new DataSet("record");
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {

                conn.Open();
                SqlCommand cmd = new SqlCommand("usp_Gst_GSTR9", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@QryTyp", 35));
                cmd.Parameters.Add(new SqlParameter("@codenoNew", HandlerCommon.codeno));
                cmd.Parameters.Add(new SqlParameter("@FormType", "4X"));
                ds = GSTExtLib.Sql.SqlManager.GetDataSet(new SqlDataAdapter(cmd));
                // The procedure must return at least three result sets; the first one is left
                // unnamed here.
                ds.Tables[1].TableName = "AnnualGSTR9";
                ds.Tables[2].TableName = "AnnualGSTR9Details";
                ds.Tables.Add(repPartInfo.GetDisplayform(5,"GSTR4X"));
            }
            return ds;
        }

    }
}
