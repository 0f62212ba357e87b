using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Data.Sql;

namespace EvraNia.Function
{
    /// <summary>
    /// Gives the connection to the database of a software id (soft id) and a year. The server,
    /// login and the main database (soft id 0, which holds tbl_co_AppDatabases) are appSettings
    /// of the running program (DBServer, DBUser, DBPassword, DBName), defaulting to this machine.
    /// The database of any other soft id and year is the one tbl_co_AppDatabases names for it,
    /// unless an appSetting "DBName_softid_year" (or "DBName_softid") names it.
    /// </summary>
    public partial class Function
    {
        private static readonly ConcurrentDictionary<string, string> dbNames = new ConcurrentDictionary<string, string>();

        internal static string Setting(string key, string defaultValue)
        {
            string v = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(v) ? defaultValue : v;
        }

        /// <summary>The name of the main database (soft id 0).</summary>
        public static string MainDatabaseName
        {
            get { return Setting("DBName", "EvraNia"); }
        }

        /// <summary>Connection string to the named database on the configured server.</summary>
        public static string ConnectionStringFor(string databaseName)
        {
            SqlConnectionStringBuilder b = new SqlConnectionStringBuilder();
            b.DataSource = Setting("DBServer", "127.0.0.1");
            string user = Setting("DBUser", "sa");
            if (user == "")
                b.IntegratedSecurity = true;
            else
            {
                b.UserID = user;
                b.Password = Setting("DBPassword", "");
            }
            if (!string.IsNullOrEmpty(databaseName))
                b.InitialCatalog = databaseName;
            b.ConnectTimeout = Convert.ToInt32(Setting("DBConnectTimeout", "15"));
            return b.ConnectionString;
        }

        public string GetDatabaseName(int id, int year)
        {
            if (id == 0)
                return MainDatabaseName;
            string name = ConfigurationManager.AppSettings["DBName_" + id + "_" + year]
                ?? ConfigurationManager.AppSettings["DBName_" + id];
            if (!string.IsNullOrEmpty(name))
                return name;
            return dbNames.GetOrAdd(id + "_" + year, k => LookUpDatabaseName(id, year));
        }

        /// <summary>tbl_co_AppDatabases of the main database names the database of each soft id
        /// and year; where it names none, the main database is taken.</summary>
        private static string LookUpDatabaseName(int id, int year)
        {
            string name = RegisteredDatabaseName(id, year);
            return name == "" ? MainDatabaseName : name;
        }

        /// <summary>The database an appSetting or tbl_co_AppDatabases names for the soft id and
        /// year ("" when none does).</summary>
        internal static string RegisteredDatabaseName(int id, int year)
        {
            string setting = ConfigurationManager.AppSettings["DBName_" + id + "_" + year]
                ?? ConfigurationManager.AppSettings["DBName_" + id];
            if (!string.IsNullOrEmpty(setting))
                return setting;
            using (SqlConnection cn = new SqlConnection(ConnectionStringFor(MainDatabaseName)))
            using (SqlCommand cmd = new SqlCommand("SELECT DataBaseNm FROM dbo.tbl_co_AppDatabases WHERE SoftId=@SoftId AND [Year]=@Year", cn))
            {
                cmd.Parameters.AddWithValue("@SoftId", id);
                cmd.Parameters.AddWithValue("@Year", year);
                cn.Open();
                object o = cmd.ExecuteScalar();
                return o == null || o == DBNull.Value ? "" : o.ToString().Trim();
            }
        }

        public string GetDatabaseString(int id, int year)
        {
            return ConnectionStringFor(GetDatabaseName(id, year));
        }

        public Database GetDatabaseConnection(int id, int year)
        {
            return new SqlDatabase(GetDatabaseString(id, year));
        }

        public Database GetDatabaseConnection(int id)
        {
            return GetDatabaseConnection(id, 0);
        }
    }
}
