using System;
using System.Data;
using System.Data.SqlClient;
using EvraNia.CommFunctions;

namespace EvraNia.Function
{
    /// <summary>
    /// General functions over the database of one soft id (year 0): a scalar query as text, and a
    /// stored procedure whose values come in groups of three (DbType, value, size), one group for
    /// each "~"-separated parameter name.
    /// </summary>
    public class GF
    {
        public enum RetType
        {
            DataSet,
            DataTable,
            Scalar,
            NonQuery
        }

        private readonly int softId;

        public GF() : this(0)
        {
        }

        public GF(int softId)
        {
            this.softId = softId;
        }

        private string ConnectionString
        {
            get { return new Function().GetDatabaseString(softId, 0); }
        }

        /// <summary>The first value of the query as trimmed text ("" for none).</summary>
        public string ExecuteScalerQuery(string query)
        {
            using (SqlConnection cn = new SqlConnection(ConnectionString))
            using (SqlCommand cmd = new SqlCommand(query, cn))
            {
                cmd.CommandTimeout = dataConnSQL.CommandTimeout;
                cn.Open();
                object o = cmd.ExecuteScalar();
                return o == null || o == DBNull.Value ? "" : o.ToString().Trim();
            }
        }

        public object ExecuteSP(RetType retType, string procName, string paramNames, object[] typedValues)
        {
            using (SqlConnection cn = new SqlConnection(ConnectionString))
            using (SqlCommand cmd = new SqlCommand(procName, cn))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = dataConnSQL.CommandTimeout;
                string[] names = string.IsNullOrEmpty(paramNames) ? new string[0] : paramNames.Split('~');
                for (int i = 0; i < names.Length && i * 3 + 1 < typedValues.Length; i++)
                {
                    SqlParameter p = new SqlParameter();
                    p.ParameterName = names[i].StartsWith("@") ? names[i] : "@" + names[i];
                    p.DbType = (DbType)typedValues[i * 3];
                    p.Value = typedValues[i * 3 + 1] ?? DBNull.Value;
                    int size = i * 3 + 2 < typedValues.Length ? Convert.ToInt32(typedValues[i * 3 + 2]) : 0;
                    if (size > 0) p.Size = size;
                    cmd.Parameters.Add(p);
                }
                cn.Open();
                switch (retType)
                {
                    case RetType.Scalar:
                        return cmd.ExecuteScalar();
                    case RetType.NonQuery:
                        return cmd.ExecuteNonQuery();
                }
                DataSet ds = new DataSet();
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    da.Fill(ds);
                if (retType == RetType.DataTable)
                    return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
                return ds;
            }
        }
    }
}
