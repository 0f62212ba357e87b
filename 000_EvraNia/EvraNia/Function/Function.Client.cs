using System;
using System.Data;
using System.Data.SqlClient;

namespace EvraNia.Function
{
    /// <summary>Client master (pmadd), state master (tblStateMaster) and auditor reads of the main database.</summary>
    public partial class Function
    {
        internal static DataTable MainTable(string sql, params SqlParameter[] parameters)
        {
            DataTable dt = new DataTable();
            using (SqlConnection cn = new SqlConnection(ConnectionStringFor(MainDatabaseName)))
            using (SqlDataAdapter da = new SqlDataAdapter(sql, cn))
            {
                da.SelectCommand.Parameters.AddRange(parameters);
                da.Fill(dt);
            }
            return dt;
        }

        /// <summary>All current addresses of a client.</summary>
        public DataTable GetClientMultiAdd(string codeNo)
        {
            return MainTable("SELECT * FROM dbo.pmadd WHERE codeno=@codeno AND ISNULL(changedt,'')='' ORDER BY addressid",
                new SqlParameter("@codeno", codeNo ?? ""));
        }

        public DataTable ReturnStateList()
        {
            return MainTable("SELECT * FROM dbo.tblStateMaster ORDER BY StateName");
        }

        /// <summary>The state name for a state code ("" when unknown).</summary>
        public string GetStateNameByCode(int stateCode)
        {
            DataTable dt = MainTable("SELECT TOP 1 StateName FROM dbo.tblStateMaster WHERE StateCode=@code",
                new SqlParameter("@code", stateCode));
            return dt.Rows.Count == 0 ? "" : Convert.ToString(dt.Rows[0][0]).Trim();
        }

        /// <summary>The state code for a state name ("" when unknown).</summary>
        public string GetStateCodeByName(string stateName)
        {
            DataTable dt = MainTable("SELECT TOP 1 StateCode FROM dbo.tblStateMaster WHERE StateName=@name",
                new SqlParameter("@name", (stateName ?? "").Trim()));
            return dt.Rows.Count == 0 ? "" : Convert.ToString(dt.Rows[0][0]).Trim();
        }
    }
}
