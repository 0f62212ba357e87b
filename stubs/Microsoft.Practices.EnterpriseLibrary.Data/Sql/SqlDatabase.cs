// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data.Sql.SqlDatabase (Enterprise Library, not
// served): the SQL Server database, over System.Data.SqlClient.
using System.Data.Common;
using System.Data.SqlClient;

namespace Microsoft.Practices.EnterpriseLibrary.Data.Sql
{
    public class SqlDatabase : Database
    {
        public SqlDatabase(string connectionString)
            : base(connectionString, SqlClientFactory.Instance)
        {
        }

        /// <summary>SQL Server parameter names begin with @.</summary>
        public override string BuildParameterName(string name)
        {
            if (name == null) return null;
            return name.StartsWith("@") ? name : "@" + name;
        }

        protected override void DeriveParameters(DbCommand discoveryCommand)
        {
            SqlCommandBuilder.DeriveParameters((SqlCommand)discoveryCommand);
        }
    }
}
