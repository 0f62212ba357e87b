using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// Runs the web app's prepared commands on the database of a soft id and year (see
/// EvraNia.Function.Function: 0 the main database, 99 the common one, GSTExtLib.DB.ID the GST data
/// of a year). A command that already holds a connection (the callers open one on the same
/// database) runs on it; else a connection to that database is opened for the call. Errors reach
/// the caller, which catches them.
/// </summary>
public class dataConnSQLGST
{
    private static T Run<T>(int softId, int year, DbCommand cmd, Func<DbCommand, T> work)
    {
        if (cmd.Connection != null)
        {
            if (cmd.Connection.State != ConnectionState.Open)
                cmd.Connection.Open();
            return work(cmd);
        }
        using (SqlConnection cn = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(softId, year)))
        {
            cmd.Connection = cn;
            cn.Open();
            try { return work(cmd); }
            finally { cmd.Connection = null; }
        }
    }

    /// <summary>Runs the command; the rows affected.</summary>
    public int ExecuteNonQuery(int softId, int year, DbCommand cmd)
    {
        return Run(softId, year, cmd, c => c.ExecuteNonQuery());
    }

    /// <summary>Runs the command; its first value as text ("" for none).</summary>
    public string ExecuteScalar(int softId, int year, DbCommand cmd)
    {
        object o = Run(softId, year, cmd, c => c.ExecuteScalar());
        return o == null || o == DBNull.Value ? "" : o.ToString();
    }

    /// <summary>The result sets of a command of the given Enterprise Library database.</summary>
    public DataSet FillDataset(Database db, int softId, int year, DbCommand cmd)
    {
        return db.ExecuteDataSet(cmd);
    }

    /// <summary>Fills the data set with the result sets of a command on its open connection.</summary>
    public void Fill(SqlCommand cmd, DataSet ds)
    {
        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            da.Fill(ds);
    }

    /// <summary>Fills the table with the first result set of a command on its open connection.</summary>
    public void Fill(SqlCommand cmd, DataTable dt)
    {
        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            da.Fill(dt);
    }
}
