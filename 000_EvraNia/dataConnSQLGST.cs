using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Text;
using EvraNia.CommFunctions;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// Runs a command the GST pages have made ready (procedure, parameters and, often, an open
/// connection or transaction) and writes each call to the process log as dataConnSQL does. A
/// command without a connection runs on the database of the soft id and year given. Errors are
/// not caught: they reach the caller.
/// </summary>
public class dataConnSQLGST
{
    /// <summary>Runs the command; the rows affected.</summary>
    public int ExecuteNonQuery(int softId, int year, DbCommand cmd)
    {
        return Run(softId, year, cmd, c => c.ExecuteNonQuery());
    }

    /// <summary>Runs the command; its first value as text ("" for none).</summary>
    public string ExecuteScalar(int softId, int year, DbCommand cmd)
    {
        return Run(softId, year, cmd, c =>
        {
            object o = c.ExecuteScalar();
            return o == null || o == DBNull.Value ? "" : o.ToString();
        });
    }

    /// <summary>Fills the data set from the command on its own connection; the rows filled.</summary>
    public int Fill(DbCommand cmd, DataSet ds)
    {
        return Run(0, 0, cmd, c => Adapter(c).Fill(ds));
    }

    /// <summary>Fills the table from the command on its own connection; the rows filled.</summary>
    public int Fill(DbCommand cmd, DataTable dt)
    {
        return Run(0, 0, cmd, c => Adapter(c).Fill(dt));
    }

    /// <summary>The result sets of the command on the Enterprise Library database.</summary>
    public DataSet FillDataset(Database db, int softId, int year, DbCommand cmd)
    {
        Stopwatch sw = Stopwatch.StartNew();
        try
        {
            return db.ExecuteDataSet(cmd);
        }
        finally
        {
            Log(softId, year, CatalogOf(db.ConnectionString), sw, cmd);
        }
    }

    private static DbDataAdapter Adapter(DbCommand cmd)
    {
        DbProviderFactory f = cmd is SqlCommand ? SqlClientFactory.Instance : DbProviderFactories.GetFactory(cmd.Connection);
        DbDataAdapter da = f.CreateDataAdapter();
        da.SelectCommand = cmd;
        return da;
    }

    /// <summary>Runs the work on the command's connection (opened for the call when closed), or on
    /// a new connection to the soft id and year's database when it has none.</summary>
    private static T Run<T>(int softId, int year, DbCommand cmd, Func<DbCommand, T> work)
    {
        Stopwatch sw = Stopwatch.StartNew();
        DbConnection own = null;
        bool opened = false;
        try
        {
            if (cmd.Connection == null)
            {
                own = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(softId, year));
                cmd.Connection = own;
            }
            if (cmd.Connection.State == ConnectionState.Closed)
            {
                cmd.Connection.Open();
                opened = true;
            }
            return work(cmd);
        }
        finally
        {
            string dbName = cmd.Connection != null ? cmd.Connection.Database : "";
            if (own != null)
            {
                own.Dispose();
                cmd.Connection = null;
            }
            else if (opened)
                cmd.Connection.Close();
            Log(softId, year, dbName, sw, cmd);
        }
    }

    private static string CatalogOf(string connectionString)
    {
        try { return new SqlConnectionStringBuilder(connectionString).InitialCatalog; }
        catch (ArgumentException) { return ""; }
    }

    private static void Log(int softId, int year, string dbName, Stopwatch sw, DbCommand cmd)
    {
        sw.Stop();
        StringBuilder names = new StringBuilder();
        object[] values = new object[cmd.Parameters.Count];
        for (int i = 0; i < values.Length; i++)
        {
            names.Append(i > 0 ? "~" : "").Append(cmd.Parameters[i].ParameterName);
            values[i] = cmd.Parameters[i].Value;
        }
        new dataConnSQL(softId, year).WriteProcessLog(dbName, sw.Elapsed, cmd.CommandText, names.ToString(), values);
    }
}
