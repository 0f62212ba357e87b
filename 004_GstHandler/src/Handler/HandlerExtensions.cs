using System.Data;
using System.Data.SqlClient;

namespace Handler
{
    /// <summary>Extension helpers the controllers call on ADO.NET objects.</summary>
    public static class HandlerExtensions
    {
        /// <summary>Fills a DataSet from the adapter's command (GSTExtLib's SqlManager does the work).</summary>
        public static DataSet GetDataSet(this SqlDataAdapter adapter)
        {
            return GSTExtLib.Sql.SqlManager.GetDataSet(adapter);
        }
    }
}
