/*
 * Reads every row of the state master table, sorted by state name, into a DataTable named
 * "statelist". The connection string comes from GetDatabaseString, called with a software constant
 * and 2018.
 */
using System.Data;
using System.Data.SqlClient;
using System.Web;
using EvraNia.Function;
using EvraNia.CommFunctions;

namespace BrineVik.Brarotro
{
    public class clBrarotro
    {
        public clBrarotro()
        {
        }

        public DataTable statelist()
        {
            DataTable dt = new DataTable();
            Function fn = new Function();

            string CURRENTCONSTRING = fn.GetDatabaseString(sSoftwares.SOFT_GST, 2018);

            SqlConnection condetail = new SqlConnection(CURRENTCONSTRING);

            string sqlselquery = "SELECT * FROM dbo.tbl_gst_tmp_stateMaster ORDER BY StateName";
            SqlDataAdapter sqlAdapt;

            sqlAdapt = new SqlDataAdapter(sqlselquery, condetail);


            // Fill opens the connection for the query and closes it again afterward.
            sqlAdapt.Fill(dt);

            dt.TableName = "statelist";
            return dt;
        }
    }
}
