using System;
using System.Data.SqlClient;

namespace EvraNia
{
    /// <summary>Checks on the databases of the configured server.</summary>
    public static partial class DBConnect
    {
        /// <summary>True when the server holds a database of that name (false too when the server
        /// cannot be reached).</summary>
        public static bool IsDBAvailable(string dbName)
        {
            if (string.IsNullOrEmpty(dbName))
                return false;
            try
            {
                using (SqlConnection cn = new SqlConnection(EvraNia.Function.Function.ConnectionStringFor(EvraNia.Function.Function.MainDatabaseName)))
                using (SqlCommand cmd = new SqlCommand("SELECT DB_ID(@name)", cn))
                {
                    cmd.Parameters.AddWithValue("@name", dbName);
                    cn.Open();
                    object o = cmd.ExecuteScalar();
                    return o != null && o != DBNull.Value;
                }
            }
            catch (SqlException)
            {
                return false;
            }
        }

        /// <summary>True when the database of the soft id and year is named (tbl_co_AppDatabases
        /// or an appSetting) and exists on the server; false too when the server cannot be reached.</summary>
        public static bool IsDBAvailable(int softId, int year)
        {
            string name;
            try
            {
                name = softId == 0 ? EvraNia.Function.Function.MainDatabaseName : EvraNia.Function.Function.RegisteredDatabaseName(softId, year);
            }
            catch (SqlException)
            {
                return false;
            }
            return IsDBAvailable(name);
        }

        /// <summary>The name of the main database.</summary>
        public static string GetDbName()
        {
            return EvraNia.Function.Function.MainDatabaseName;
        }

        /// <summary>True when the database of the soft id and year has been set up on the server
        /// (tbl_co_AppDatabases names it and it exists).</summary>
        public static bool IsDBUpdated(int softId, int year)
        {
            string name;
            try
            {
                name = new EvraNia.Function.Function().GetDatabaseName(softId, year);
            }
            catch (SqlException)
            {
                return false;
            }
            return IsDBAvailable(name);
        }
    }
}
