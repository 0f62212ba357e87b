using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace EvraNia.CommFunctions
{
    /// <summary>
    /// Data access to the database of a soft id and year (see EvraNia.Function.Function). Stored
    /// procedures take their parameter names as one "~"-separated string ("@a~@b") and the values
    /// in the same order. A failing call does not throw: it leaves the message in LastError
    /// (cleared at the start of each call) and returns an empty result.
    /// </summary>
    public partial class dataConnSQL
    {
        private string conStrg;

        public string LastError = "";

        public int SoftId { get; private set; }

        public int Year { get; private set; }

        /// <summary>The main database (soft id 0).</summary>
        public dataConnSQL() : this(0, 0)
        {
        }

        public dataConnSQL(int softId) : this(softId, 0)
        {
        }

        public dataConnSQL(int DB99, int FinYear)
        {
            SoftId = DB99;
            Year = FinYear;
        }

        /// <summary>The connection string, worked out on first use.</summary>
        public string ConStrg
        {
            get
            {
                if (conStrg == null)
                    conStrg = new EvraNia.Function.Function().GetDatabaseString(SoftId, Year);
                return conStrg;
            }
            set { conStrg = value; }
        }

        internal static int CommandTimeout
        {
            get { return Convert.ToInt32(EvraNia.Function.Function.Setting("SqlCommandTimeout", "600")); }
        }

        private SqlCommand ProcCommand(string procName, string paramNames, object[] paramValues)
        {
            SqlCommand cmd = new SqlCommand(procName);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = CommandTimeout;
            AddParameters(cmd, paramNames, paramValues);
            return cmd;
        }

        /// <summary>Adds "~"-separated names with the values in order; a missing or null value
        /// goes as NULL.</summary>
        internal static void AddParameters(SqlCommand cmd, string paramNames, object[] paramValues)
        {
            if (string.IsNullOrEmpty(paramNames))
                return;
            string[] names = paramNames.Split('~');
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i].Trim();
                if (name == "")
                    continue;
                if (!name.StartsWith("@"))
                    name = "@" + name;
                object value = paramValues != null && i < paramValues.Length ? paramValues[i] : null;
                cmd.Parameters.AddWithValue(name, value ?? DBNull.Value);
            }
        }

        private T Run<T>(SqlCommand cmd, Func<SqlCommand, T> work, T onError)
        {
            LastError = "";
            Stopwatch sw = Stopwatch.StartNew();
            try
            {
                using (SqlConnection cn = new SqlConnection(ConStrg))
                {
                    cmd.Connection = cn;
                    cn.Open();
                    return work(cmd);
                }
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return onError;
            }
            finally
            {
                sw.Stop();
                WriteProcessLog(DatabaseNameOf(), sw.Elapsed, cmd.CommandText, ParamNames(cmd), ParamValues(cmd));
                cmd.Dispose();
            }
        }

        private string DatabaseNameOf()
        {
            try { return new SqlConnectionStringBuilder(ConStrg).InitialCatalog; }
            catch { return ""; }
        }

        private static string ParamNames(SqlCommand cmd)
        {
            StringBuilder sb = new StringBuilder();
            foreach (SqlParameter p in cmd.Parameters)
                sb.Append(sb.Length > 0 ? "~" : "").Append(p.ParameterName);
            return sb.ToString();
        }

        private static object[] ParamValues(SqlCommand cmd)
        {
            object[] v = new object[cmd.Parameters.Count];
            for (int i = 0; i < v.Length; i++)
                v[i] = cmd.Parameters[i].Value;
            return v;
        }

        private static DataSet Fill(SqlCommand cmd)
        {
            DataSet ds = new DataSet();
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                da.Fill(ds);
            return ds;
        }

        private static string ScalarText(SqlCommand cmd)
        {
            object o = cmd.ExecuteScalar();
            return o == null || o == DBNull.Value ? "" : o.ToString();
        }

        /// <summary>Runs a stored procedure and returns its result sets.</summary>
        public DataSet FillDataset(string procName, string dbKeyword, params object[] objval)
        {
            return Run(ProcCommand(procName, dbKeyword, objval), Fill, new DataSet());
        }

        /// <summary>
        /// Runs a stored procedure without parameters, or a query when the text holds more than
        /// one word, and returns its result sets.
        /// </summary>
        public DataSet FillDataset(string procOrQuery)
        {
            string text = (procOrQuery ?? "").Trim();
            bool isQuery = text.IndexOfAny(new[] { ' ', '\t', '\r', '\n' }) >= 0;
            return FillDataset(text, isQuery ? CommandType.Text : CommandType.StoredProcedure);
        }

        /// <summary>Runs a query (or a procedure) with SqlParameters and returns its result sets.</summary>
        public DataSet FillDataset(string commandText, CommandType commandType, params SqlParameter[] parameters)
        {
            SqlCommand cmd = new SqlCommand(commandText);
            cmd.CommandType = commandType;
            cmd.CommandTimeout = CommandTimeout;
            if (parameters != null)
                foreach (SqlParameter p in parameters)
                    if (p != null) cmd.Parameters.Add(p);
            return Run(cmd, Fill, new DataSet());
        }

        /// <summary>Runs a stored procedure; returns the rows affected (-1 on error).</summary>
        public int ExecNonQry(string procName, string dbKeyword, params object[] objval)
        {
            return Run(ProcCommand(procName, dbKeyword, objval), c => c.ExecuteNonQuery(), -1);
        }

        /// <summary>Runs a stored procedure; returns its first value as text ("" for none).</summary>
        public string ExecSclrQry(string procName, string dbKeyword, params object[] objval)
        {
            return Run(ProcCommand(procName, dbKeyword, objval), ScalarText, "");
        }

        /// <summary>Runs SQL text; returns the rows affected (-1 on error).</summary>
        public int ExecNonQryText(string sql)
        {
            SqlCommand cmd = new SqlCommand(sql);
            cmd.CommandTimeout = CommandTimeout;
            return Run(cmd, c => c.ExecuteNonQuery(), -1);
        }

        /// <summary>Runs SQL text; returns its first value as text ("" for none).</summary>
        public string ExecSclrQryText(string sql)
        {
            SqlCommand cmd = new SqlCommand(sql);
            cmd.CommandTimeout = CommandTimeout;
            return Run(cmd, ScalarText, "");
        }

        /// <summary>The Enterprise Library database of this connection.</summary>
        public Microsoft.Practices.EnterpriseLibrary.Data.Database entDb
        {
            get { return new Microsoft.Practices.EnterpriseLibrary.Data.Sql.SqlDatabase(ConStrg); }
        }

        private SqlCommand ParamCommand(string commandText, CommandType commandType, SqlParameter[] parameters)
        {
            SqlCommand cmd = new SqlCommand(commandText);
            cmd.CommandType = commandType;
            cmd.CommandTimeout = CommandTimeout;
            if (parameters != null)
                foreach (SqlParameter p in parameters)
                    if (p != null) cmd.Parameters.Add(p);
            return cmd;
        }

        /// <summary>Runs a query or procedure with SqlParameters; returns the rows affected (-1 on error).</summary>
        public int ExecuteNonQuery(string commandText, CommandType commandType, params SqlParameter[] parameters)
        {
            return Run(ParamCommand(commandText, commandType, parameters), c => c.ExecuteNonQuery(), -1);
        }

        /// <summary>Runs a query or procedure with SqlParameters; returns its first value (null on error).</summary>
        public object ExecuteScalar(string commandText, CommandType commandType, params SqlParameter[] parameters)
        {
            return Run(ParamCommand(commandText, commandType, parameters), c => c.ExecuteScalar(), null);
        }

        /// <summary>
        /// The current master row of a client (deductor) by its code, from pmnam of the main
        /// database: the latest row not marked changed. Throws when the client is not found, which
        /// callers catch.
        /// </summary>
        public DataRow FillDeductorData(string codeNo)
        {
            SqlConnection cn = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.OfficeDB, 0));
            SqlDataAdapter da = new SqlDataAdapter("SELECT TOP 1 * FROM dbo.pmnam WHERE codeno=@codeno AND ISNULL(changedt,'')='' ORDER BY nameid DESC", cn);
            da.SelectCommand.Parameters.AddWithValue("@codeno", codeNo ?? "");
            DataTable dt = new DataTable("Deductor");
            using (cn)
            using (da)
                da.Fill(dt);
            return dt.Rows[0];
        }

        /// <summary>
        /// Appends one line per database call (time, database, seconds taken, command, parameter
        /// names and values) to ProcessLog_yyyyMMdd.txt in the folder the appSetting
        /// ProcessLogPath names; with no such setting nothing is written. A failure to write is
        /// ignored, so logging never stops the call.
        /// </summary>
        public void WriteProcessLog(string dbName, TimeSpan elapsed, string command, string parametersList, object parametersValues)
        {
            string folder = EvraNia.Function.Function.Setting("ProcessLogPath", "");
            if (folder == "")
                return;
            try
            {
                string values;
                if (parametersValues is IEnumerable && !(parametersValues is string))
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (object o in (IEnumerable)parametersValues)
                        sb.Append(sb.Length > 0 ? "~" : "").Append(o);
                    values = sb.ToString();
                }
                else
                    values = "" + parametersValues;
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + dbName + "\t" + elapsed.TotalSeconds.ToString("0.000")
                    + "\t" + command + "\t" + parametersList + "\t" + values + Environment.NewLine;
                Directory.CreateDirectory(folder);
                lock (typeof(dataConnSQL))
                    File.AppendAllText(Path.Combine(folder, "ProcessLog_" + DateTime.Now.ToString("yyyyMMdd") + ".txt"), line);
            }
            catch
            {
            }
        }
    }
}
