// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data.Database (Enterprise Library Data Access
// Application Block, not served by any registry): the members the parts call, doing the work over
// ADO.NET through the DbProviderFactory of the concrete database (SqlDatabase: SqlClient).
using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public abstract class Database
    {
        private readonly string connectionString;
        private readonly DbProviderFactory dbProviderFactory;

        protected Database(string connectionString, DbProviderFactory dbProviderFactory)
        {
            if (string.IsNullOrEmpty(connectionString)) throw new ArgumentException("connectionString");
            if (dbProviderFactory == null) throw new ArgumentNullException("dbProviderFactory");
            this.connectionString = connectionString;
            this.dbProviderFactory = dbProviderFactory;
        }

        public string ConnectionString { get { return connectionString; } }

        public DbProviderFactory DbProviderFactory { get { return dbProviderFactory; } }

        /// <summary>The connection string with the password and user id left out.</summary>
        public string ConnectionStringWithoutCredentials
        {
            get
            {
                DbConnectionStringBuilder b = new DbConnectionStringBuilder();
                b.ConnectionString = connectionString;
                foreach (string key in new[] { "password", "pwd", "user id", "uid", "user" })
                    b.Remove(key);
                return b.ConnectionString;
            }
        }

        public virtual DbConnection CreateConnection()
        {
            DbConnection c = dbProviderFactory.CreateConnection();
            c.ConnectionString = connectionString;
            return c;
        }

        public virtual DbCommand GetStoredProcCommand(string storedProcedureName)
        {
            if (string.IsNullOrEmpty(storedProcedureName)) throw new ArgumentException("storedProcedureName");
            return CreateCommandByCommandType(CommandType.StoredProcedure, storedProcedureName);
        }

        /// <summary>The parameters of the procedure are found on the server and given the values
        /// in order (the return value parameter takes none).</summary>
        public virtual DbCommand GetStoredProcCommand(string storedProcedureName, params object[] parameterValues)
        {
            DbCommand command = GetStoredProcCommand(storedProcedureName);
            if (parameterValues != null && parameterValues.Length > 0)
            {
                using (DbConnection connection = CreateConnection())
                {
                    connection.Open();
                    command.Connection = connection;
                    DeriveParameters(command);
                    command.Connection = null;
                }
                int i = 0;
                foreach (DbParameter p in command.Parameters)
                {
                    if (p.Direction == ParameterDirection.ReturnValue) continue;
                    if (i >= parameterValues.Length) break;
                    p.Value = parameterValues[i++] ?? DBNull.Value;
                }
            }
            return command;
        }

        public virtual DbCommand GetSqlStringCommand(string query)
        {
            if (string.IsNullOrEmpty(query)) throw new ArgumentException("query");
            return CreateCommandByCommandType(CommandType.Text, query);
        }

        protected abstract void DeriveParameters(DbCommand discoveryCommand);

        public virtual string BuildParameterName(string name)
        {
            return name;
        }

        public virtual void AddParameter(DbCommand command, string name, DbType dbType, int size, ParameterDirection direction,
            bool nullable, byte precision, byte scale, string sourceColumn, DataRowVersion sourceVersion, object value)
        {
            DbParameter p = command.CreateParameter();
            p.ParameterName = BuildParameterName(name);
            p.DbType = dbType;
            p.Size = size;
            p.Direction = direction;
            p.IsNullable = nullable;
            p.SourceColumn = sourceColumn;
            p.SourceVersion = sourceVersion;
            p.Value = value ?? DBNull.Value;
            if (precision != 0) ((IDbDataParameter)p).Precision = precision;
            if (scale != 0) ((IDbDataParameter)p).Scale = scale;
            command.Parameters.Add(p);
        }

        public void AddParameter(DbCommand command, string name, DbType dbType, ParameterDirection direction, string sourceColumn, DataRowVersion sourceVersion, object value)
        {
            AddParameter(command, name, dbType, 0, direction, false, 0, 0, sourceColumn, sourceVersion, value);
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType)
        {
            AddParameter(command, name, dbType, ParameterDirection.Input, string.Empty, DataRowVersion.Default, null);
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            AddParameter(command, name, dbType, ParameterDirection.Input, string.Empty, DataRowVersion.Default, value);
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, string sourceColumn, DataRowVersion sourceVersion)
        {
            AddParameter(command, name, dbType, 0, ParameterDirection.Input, true, 0, 0, sourceColumn, sourceVersion, null);
        }

        public void AddOutParameter(DbCommand command, string name, DbType dbType, int size)
        {
            AddParameter(command, name, dbType, size, ParameterDirection.Output, true, 0, 0, string.Empty, DataRowVersion.Default, DBNull.Value);
        }

        public virtual object GetParameterValue(DbCommand command, string name)
        {
            return command.Parameters[BuildParameterName(name)].Value;
        }

        public virtual void SetParameterValue(DbCommand command, string parameterName, object value)
        {
            command.Parameters[BuildParameterName(parameterName)].Value = value ?? DBNull.Value;
        }

        // ---- DataSet ----

        public virtual void LoadDataSet(DbCommand command, DataSet dataSet, string[] tableNames)
        {
            using (DbConnection connection = CreateConnection())
            {
                connection.Open();
                command.Connection = connection;
                FillDataSet(command, dataSet, tableNames);
            }
        }

        public virtual void LoadDataSet(DbCommand command, DataSet dataSet, string[] tableNames, DbTransaction transaction)
        {
            PrepareCommand(command, transaction);
            FillDataSet(command, dataSet, tableNames);
        }

        public void LoadDataSet(DbCommand command, DataSet dataSet, string tableName)
        {
            LoadDataSet(command, dataSet, new[] { tableName });
        }

        private void FillDataSet(DbCommand command, DataSet dataSet, string[] tableNames)
        {
            using (DbDataAdapter adapter = dbProviderFactory.CreateDataAdapter())
            {
                adapter.SelectCommand = command;
                if (tableNames != null)
                {
                    string systemCreatedTableNameRoot = "Table";
                    for (int i = 0; i < tableNames.Length; i++)
                    {
                        string systemCreatedTableName = (i == 0) ? systemCreatedTableNameRoot : systemCreatedTableNameRoot + i;
                        adapter.TableMappings.Add(systemCreatedTableName, tableNames[i]);
                    }
                }
                adapter.Fill(dataSet);
            }
        }

        public virtual DataSet ExecuteDataSet(DbCommand command)
        {
            DataSet ds = new DataSet();
            ds.Locale = System.Globalization.CultureInfo.InvariantCulture;
            LoadDataSet(command, ds, "Table");
            return ds;
        }

        public virtual DataSet ExecuteDataSet(DbCommand command, DbTransaction transaction)
        {
            DataSet ds = new DataSet();
            ds.Locale = System.Globalization.CultureInfo.InvariantCulture;
            LoadDataSet(command, ds, new[] { "Table" }, transaction);
            return ds;
        }

        public virtual DataSet ExecuteDataSet(string storedProcedureName, params object[] parameterValues)
        {
            using (DbCommand command = GetStoredProcCommand(storedProcedureName, parameterValues))
                return ExecuteDataSet(command);
        }

        public virtual DataSet ExecuteDataSet(CommandType commandType, string commandText)
        {
            using (DbCommand command = CreateCommandByCommandType(commandType, commandText))
                return ExecuteDataSet(command);
        }

        public virtual DataSet ExecuteDataSet(DbTransaction transaction, CommandType commandType, string commandText)
        {
            using (DbCommand command = CreateCommandByCommandType(commandType, commandText))
                return ExecuteDataSet(command, transaction);
        }

        // ---- NonQuery ----

        public virtual int ExecuteNonQuery(DbCommand command)
        {
            using (DbConnection connection = CreateConnection())
            {
                connection.Open();
                command.Connection = connection;
                return command.ExecuteNonQuery();
            }
        }

        public virtual int ExecuteNonQuery(DbCommand command, DbTransaction transaction)
        {
            PrepareCommand(command, transaction);
            return command.ExecuteNonQuery();
        }

        public virtual int ExecuteNonQuery(string storedProcedureName, params object[] parameterValues)
        {
            using (DbCommand command = GetStoredProcCommand(storedProcedureName, parameterValues))
                return ExecuteNonQuery(command);
        }

        public virtual int ExecuteNonQuery(CommandType commandType, string commandText)
        {
            using (DbCommand command = CreateCommandByCommandType(commandType, commandText))
                return ExecuteNonQuery(command);
        }

        public virtual int ExecuteNonQuery(DbTransaction transaction, CommandType commandType, string commandText)
        {
            using (DbCommand command = CreateCommandByCommandType(commandType, commandText))
                return ExecuteNonQuery(command, transaction);
        }

        // ---- Scalar ----

        public virtual object ExecuteScalar(DbCommand command)
        {
            using (DbConnection connection = CreateConnection())
            {
                connection.Open();
                command.Connection = connection;
                return command.ExecuteScalar();
            }
        }

        public virtual object ExecuteScalar(DbCommand command, DbTransaction transaction)
        {
            PrepareCommand(command, transaction);
            return command.ExecuteScalar();
        }

        public virtual object ExecuteScalar(string storedProcedureName, params object[] parameterValues)
        {
            using (DbCommand command = GetStoredProcCommand(storedProcedureName, parameterValues))
                return ExecuteScalar(command);
        }

        public virtual object ExecuteScalar(CommandType commandType, string commandText)
        {
            using (DbCommand command = CreateCommandByCommandType(commandType, commandText))
                return ExecuteScalar(command);
        }

        // ---- Reader ----

        /// <summary>The reader closes its connection when it is closed.</summary>
        public virtual IDataReader ExecuteReader(DbCommand command)
        {
            DbConnection connection = CreateConnection();
            try
            {
                connection.Open();
                command.Connection = connection;
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                connection.Close();
                throw;
            }
        }

        public virtual IDataReader ExecuteReader(DbCommand command, DbTransaction transaction)
        {
            PrepareCommand(command, transaction);
            return command.ExecuteReader();
        }

        public virtual IDataReader ExecuteReader(CommandType commandType, string commandText)
        {
            DbCommand command = CreateCommandByCommandType(commandType, commandText);
            return ExecuteReader(command);
        }

        public virtual IDataReader ExecuteReader(string storedProcedureName, params object[] parameterValues)
        {
            DbCommand command = GetStoredProcCommand(storedProcedureName, parameterValues);
            return ExecuteReader(command);
        }

        protected static void PrepareCommand(DbCommand command, DbTransaction transaction)
        {
            if (command == null) throw new ArgumentNullException("command");
            if (transaction == null) throw new ArgumentNullException("transaction");
            command.Connection = transaction.Connection;
            command.Transaction = transaction;
        }

        private DbCommand CreateCommandByCommandType(CommandType commandType, string commandText)
        {
            DbCommand command = dbProviderFactory.CreateCommand();
            command.CommandType = commandType;
            command.CommandText = commandText;
            return command;
        }
    }
}
