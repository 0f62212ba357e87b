/*
 * Calls usp_eway_APIlog for the current codeno, taking the query type and name from
 * HandlerCommon.nvc and optionally passing the given Ew_billnos, and returns the procedure's first
 * result as a DataTable named "record" unless the helper renames it.
 */
using System.Data.SqlClient;
using System.Data;
using Handler;
using GSTExtLib.Sql;
using EvraNia.Function;
using GSTREFiling;


namespace GstHandler.Repository
{
    public class repeway_APIlog : CtrlComman
    {
      

        public DataTable APIlog(string Ew_billnos)
        {            

            DataTable dt = new DataTable("record");
            using (SqlConnection conn = new SqlConnection(new Function().GetDatabaseString((int)en_Soft.ProQsys, 0)))
            {                
                conn.Open();
                SqlCommand cmd = new SqlCommand("usp_eway_APIlog", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add(new SqlParameter("@QryTyp", HandlerCommon.nvc["QryTyp"]));
                cmd.Parameters.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
                cmd.Parameters.Add(new SqlParameter("@name", HandlerCommon.nvc["name"]));               
                // An empty string leaves @Ew_billno out of the call entirely, so the procedure
                // runs without that argument.
                if (Ew_billnos != "")
                {
                    cmd.Parameters.Add(new SqlParameter("@Ew_billno", Ew_billnos));
                }

                dt = SqlManager.GetDataTable(new SqlDataAdapter(cmd));
               
            }

            return dt;
        }
    }


}
