/*
 * Runs SQL Server commands and bulk loads against a connection string that the constructor
 * resolves once from a software id and a year. Each instance Execute method opens a new connection
 * and builds its command through CreateCommand from a '~'-separated name list with matching
 * values. It then runs the command with an unlimited timeout and closes the connection; only
 * stored-procedure calls are timed and written to the process log through dcn. The static helpers
 * run commands or adapters that the caller built, and log every call with an empty database name.
 * BulkCopy retries once after truncating over-long varchar values. BulkDbUpload can create varchar
 * tables and synonyms before copying each DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using EvraNia.CommFunctions;
using EvraNia.Function;
using Microsoft.Practices.EnterpriseLibrary.Data;
using GSTExtLib.Utility;
using System.Data.Common;

namespace GSTExtLib.Sql
{
    /// <summary>
    /// SQL Manager Class for Execute SQL Commands on the Fly
    /// </summary>
    public class SqlManager : Util
    {
        /// <summary>
        /// Set only in the constructors. Each instance call builds its own connections from this
        /// string instead of holding one open.
        /// </summary>
        private string _connectionString;
        public string ConnectionString
        {
            get { return _connectionString; }
        }

        /// <summary>
        /// Writes the timing entries for stored-procedure calls. One instance serves every call
        /// made on this SqlManager.
        /// </summary>
        EvraNia.CommFunctions.dataConnSQL dcn = new EvraNia.CommFunctions.dataConnSQL();
        public int SqlCommandTimeOut = 600;
        /// <summary>
        /// Spliced into the CREATE TABLE text in BulkDbUpload as the varchar width, so it must be a
        /// valid length literal: "200" yields [varchar](200).
        /// </summary>
        public string _BlkFldWidth = "200";

        #region "Constructor"

        /// <summary>
        /// For GST Database
        /// </summary>
        /// <param name="Year"></param>
        public SqlManager(int Year)
        {
            Function fun = new Function();
            // DB.ID fills the software id, so this matches the two-argument constructor with that
            // id fixed.
            _connectionString = fun.GetDatabaseString(DB.ID, Year);
        }

        /// <summary>
        /// For Different Software Database
        /// </summary>
        /// <param name="SoftwareId"></param>
        /// <param name="Year"></param>
        public SqlManager(int SoftwareId, int Year)
        {
            Function fun = new Function();
            _connectionString = fun.GetDatabaseString(SoftwareId, Year);
        }

        /// <summary>
        /// Returns the count from SqlCommand.ExecuteNonQuery. The stopwatch covers opening the
        /// connection, building the command, running it and closing, so the logged time includes
        /// connection setup.
        /// </summary>
        public int ExecuteNonQuery(string Command, CommandType CmdType, string ParametersList, params object[] ParametersValues)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            string DBName = null;
            int RowsAffected = 0;

            using (SqlConnection connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                DBName = connection.Database;
                SqlCommand command = CreateCommand(connection, Command, CmdType, ParametersList, ParametersValues);
                // int.MaxValue seconds in effect removes the client-side timeout for this call.
                command.CommandTimeout = int.MaxValue;
                RowsAffected = command.ExecuteNonQuery();
                connection.Close();
            }
            sw.Stop();

            // Only stored procedures get a log entry; text commands run unlogged.
            if (CmdType == CommandType.StoredProcedure)
            {
                dcn.WriteProcessLog(DBName, sw.Elapsed, Command, ParametersList, ParametersValues);
            }

            return RowsAffected;
        }

        /// <summary>
        /// SqlDataAdapter adds one table per result set, named Table, Table1 and so on. A command
        /// that returns no result set yields an empty DataSet.
        /// </summary>
        public DataSet ExecuteDataSet(string Command, CommandType CmdType, string ParametersList, params object[] ParametersValues)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            string DBName = null;

            DataSet ds = new DataSet();
            using (SqlConnection connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                DBName = connection.Database;
                SqlCommand command = CreateCommand(connection, Command, CmdType, ParametersList, ParametersValues);
                command.CommandTimeout = int.MaxValue;
                SqlDataAdapter da = new SqlDataAdapter(command);
                da.Fill(ds);
                connection.Close();
            }
            sw.Stop();

            if (CmdType == CommandType.StoredProcedure)
            {
                dcn.WriteProcessLog(DBName, sw.Elapsed, Command, ParametersList, ParametersValues);
            }

            return ds;
        }

        /// <summary>
        /// Follows SqlCommand.ExecuteScalar: first column of the first row, null when there are no
        /// rows, DBNull.Value when that cell is SQL NULL.
        /// </summary>
        public object ExecuteScalar(string Command, CommandType CmdType, string ParametersList, params object[] ParametersValues)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            string DBName = null;

            object ReturnedObj = null;
            using (SqlConnection connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                DBName = connection.Database;
                SqlCommand command = CreateCommand(connection, Command, CmdType, ParametersList, ParametersValues);
                command.CommandTimeout = int.MaxValue;
                ReturnedObj = command.ExecuteScalar();
                connection.Close();
            }
            sw.Stop();

            if (CmdType == CommandType.StoredProcedure)
            {
                dcn.WriteProcessLog(DBName, sw.Elapsed, Command, ParametersList, ParametersValues);
            }

            return ReturnedObj;
        }

        /// <summary>
        /// Bulk Copy Data To the Table
        /// </summary>
        /// <param name="ColumnMapping"></param>
        /// <param name="DestinationTableName"></param>
        /// <param name="Data"></param>
        public void BulkCopy(Dictionary<string, string> ColumnMapping, string DestinationTableName, DataTable Data)
        {
            // Allows the truncate-and-retry path only once; a second length error is reported
            // instead of retried.
            bool isSecondAttempt = false;

            // Runs once when the copy succeeds, and a second time only after the first attempt
            // hits a column-length error.
            while (true)
            {
                try
                {
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(_connectionString))
                    {
                        foreach (string item in ColumnMapping.Keys)
                        {
                            // Keys are source column names in Data, and values are destination
                            // column names.
                            bulkCopy.ColumnMappings.Add(item, ColumnMapping[item]);
                        }

                        bulkCopy.DestinationTableName = DestinationTableName;
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(Data);
                        bulkCopy.Close();
                    }
                }
                catch (Exception ex)
                {
                    // First length error: read the destination's varchar limits, cut every
                    // over-long value in Data to fit, then continue the loop to retry the whole
                    // copy. Data is changed in place, so the caller sees the truncated values
                    // afterwards.
                    if (ex.Message.Contains("Received an invalid column length") && !isSecondAttempt)
                    {
                        ///
                        /// if anyone column value exceeds the database column length then
                        /// Truncate the data if it exceeds and try agian
                        ///

                        string DBName = null;
                        string TABLE_NM = null;
                        // Names are split on dots: "Sales.dbo.Items" gives DBName "Sales" and
                        // TABLE_NM "Items". "Sales..Items" splits into "Sales", "", "Items", with
                        // the same result.
                        if (DestinationTableName.ToLower().Contains(".dbo.") || DestinationTableName.ToLower().Contains(".."))
                        {
                            string[] Arr = DestinationTableName.Split(new string[] { "." }, StringSplitOptions.None);
                            DBName = Arr[0];
                            TABLE_NM = Arr[2];
                        }
                        else
                        {
                            // For a bare table name, the database is the one the connection string
                            // opens, read from a short-lived connection.
                            using (SqlConnection connection = new SqlConnection(_connectionString))
                            {
                                connection.Open();
                                DBName = connection.Database;
                                connection.Close();
                            }
                            TABLE_NM = DestinationTableName;
                        }

                        DataTable tbl = new DataTable("INFORMATION_SCHEMA");
                        using (SqlConnection connection = new SqlConnection(_connectionString))
                        {
                            connection.Open();
                            // INFORMATION_SCHEMA.COLUMNS lists only the current database's tables,
                            // so the connection must switch to DBName before the query.
                            connection.ChangeDatabase(DBName);

                            // Only varchar columns are read, so nvarchar, char and other types are
                            // never truncated here.
                            SqlDataAdapter da = new SqlDataAdapter("SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS Where TABLE_NAME=@TABLE_NAME And DATA_TYPE='varchar'", connection);
                            da.SelectCommand.Parameters.AddWithValue("@TABLE_NAME", TABLE_NM ?? string.Empty);
                            da.Fill(tbl);

                            connection.Close();
                        }

                        DataView view = Data.DefaultView;
                        foreach (DataRow rw2042 in tbl.Rows)
                        {
                            string CNM = rw2042["COLUMN_NAME"]?.ToString() ?? "";
                            if (Data.Columns.Contains(CNM))
                            {
                                // varchar(max) reports -1 here and is skipped by the next line
                                // because it has no fixed limit.
                                int Length = Convert.ToInt16(rw2042["CHARACTER_MAXIMUM_LENGTH"]);
                                if (Length < 0) continue;
                                // Keeps only the rows whose value is longer than the column
                                // allows, e.g. LEN(Code) > 10 for a varchar(10) Code column.
                                view.RowFilter = string.Format("LEN({0}) > {1}", CNM, Length);
                                // Each truncated row stops matching the filter and drops out of
                                // the view, so view[0] moves on to the next offending row. The
                                // loop ends when none remain: "ABCDEFGHIJKL" in a varchar(10)
                                // column becomes "ABCDEFGHIJ".
                                while (view.Count > 0)
                                {
                                    string VALUE = view[0][CNM]?.ToString() ?? "";
                                    VALUE = VALUE.Substring(0, Length);
                                    view[0][CNM] = VALUE;
                                }
                            }
                        }

                        // Commits the edits made through the view, so the rows hold the truncated
                        // values as current before the retry.
                        Data.AcceptChanges();
                        isSecondAttempt = true;
                        continue;
                    }
                    else if (ex.Message.Contains("Received an invalid column length"))
                    {
                        // Second length error: the server message names the failing column by
                        // ordinal after "for colid ". The digits up to the next '.' are cut out,
                        // e.g. "...for colid 3." gives "3". The third key of ColumnMapping, in
                        // enumeration order, is then reported as the column name.
                        string skey = "for colid ";
                        int Index = ex.Message.IndexOf(skey);

                        if (Index != -1)
                        {
                            Index += skey.Length;
                            int CommaIndex = ex.Message.IndexOf(".", Index);

                            string colStr = ex.Message.Substring(Index, CommaIndex - Index);

                            int ColID = 0;
                            // TryParse leaves ColID at 0 for a non-numeric slice, which skips the
                            // friendlier message and rethrows the original error.
                            int.TryParse(colStr, out ColID);

                            if (ColID > 0)
                            {
                                string ColumnName = string.Empty;
                                int counter = 0;
                                foreach (string Col in ColumnMapping.Keys)
                                {
                                    counter++;
                                    if (counter == ColID)
                                    {
                                        ColumnName = Col;
                                        break;
                                    }
                                }

                                // The replacement exception names the table and the column but
                                // does not wrap the original exception.
                                ex = new Exception(string.Format("Unable to copy data in table using BulkCopy-{0}TableName: {1}{0}ColumnName: {2}.{0}Your data has exceeds maximum allowed length, please correct it and try again.", Environment.NewLine, DestinationTableName, ColumnName));
                            }
                        }
                    }

                    // Any other failure, or a length error whose colid cannot be read, is thrown
                    // on to the caller.
                    throw ex;
                }
                // Reached only after WriteToServer succeeds, since the retry path uses continue.
                break;
            }
        }

        private SqlCommand CreateCommand(SqlConnection Connection, string Command, CommandType CmdType, string ParametersList, params object[] ParametersValues)
        {
            string sqlFunction = string.Empty;
            if (CmdType == CommandType.StoredProcedure) sqlFunction = "Exec [" + Command + "] ";

            SqlCommand myCommand = new SqlCommand(Command, Connection);
            myCommand.CommandType = CmdType;
            myCommand.CommandTimeout = int.MaxValue;

            // Parameters are added only when both a name list and a values array are given. An
            // empty values array with a non-empty list fails the count check, because splitting
            // any string yields at least one name.
            if (!string.IsNullOrEmpty(ParametersList) && ParametersValues != null)
            {
                string[] Parameters = ParametersList.Split('~');
                if (Parameters.Length != ParametersValues.Length)
                    throw (new Exception("parameter length mismatch"));

                int i = 0;
                foreach (string prm in Parameters)
                {
                    if (!prm.StartsWith("@"))
                    {
                        myCommand.Parameters.Add(new SqlParameter("@" + prm, ParametersValues[i]));
                        // Values are concatenated into the console text only. The SqlParameter
                        // carries the value that is actually sent.
                        sqlFunction = sqlFunction + "@" + prm + "='" + ParametersValues[i] + "',";
                    }
                    else
                    {
                        myCommand.Parameters.Add(new SqlParameter(prm, ParametersValues[i]));
                        sqlFunction = sqlFunction + prm + "='" + ParametersValues[i] + "',";
                    }
                    i += 1;
                }
            }

            if (!string.IsNullOrEmpty(sqlFunction))
            {
                // Drops the last character. That is the comma after the last parameter, or the
                // trailing space of "Exec [name] " for a procedure with no parameters. Text
                // commands without parameters print nothing.
                sqlFunction = sqlFunction.Substring(0, sqlFunction.Length - 1);
                Console.WriteLine(sqlFunction);
            }
            return myCommand;
        }

        /// <summary>
        /// All Data Adapter Fill Function To Be Pass Through This Function
        /// </summary>
        /// <param name="adapter">SQL Data Adapter Object</param>
        /// <returns>DataTable</returns>
        public static DataTable GetDataTable(SqlDataAdapter adapter)
        {
            // Fills a new DataTable through the caller's adapter, which opens and closes a closed
            // connection itself. Every call is logged with the select text and an empty database
            // name, whatever the command type.
            DataTable tbl = new DataTable();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            adapter.Fill(tbl);
            sw.Stop();
            dataConnSQL dcn = new dataConnSQL();

            dcn.WriteProcessLog("", sw.Elapsed, adapter.SelectCommand.CommandText, "", "");

            return tbl;
        }


        /// <summary>
        /// All Data Adapter Fill Function To Be Pass Through This Function
        /// </summary>
        /// <param name="adapter">SQL Data Adapter Object</param>
        /// <returns>DataSet</returns>
        public static DataSet GetDataSet(SqlDataAdapter adapter)
        {
            // Same as GetDataTable, but keeps every result set as its own table.
            DataSet ds = new DataSet();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            adapter.Fill(ds);
            sw.Stop();
            dataConnSQL dcn = new dataConnSQL();

            dcn.WriteProcessLog("", sw.Elapsed, adapter.SelectCommand.CommandText, "", "");

            return ds;
        }

        public static DataSet GetDataSet(Database Datadb, DbCommand command)
        {
            // Database.ExecuteDataSet returns its own DataSet, which replaces the empty one
            // created here.
            DataSet ds=new DataSet();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            ds = Datadb.ExecuteDataSet(command);
            sw.Stop();
            dataConnSQL dcn = new dataConnSQL();
            dcn.WriteProcessLog("", sw.Elapsed, command.CommandText, "", "");
            return ds;
        }

        /// <summary>
        /// The caller supplies a command already bound to an open connection. Nothing is opened or
        /// closed here; the call is only timed and logged.
        /// </summary>
        public static int ExecuteNonQuery(SqlCommand command)
        {
            int result;
            Stopwatch sw = new Stopwatch();
            sw.Start();
            result = command.ExecuteNonQuery();
            sw.Stop();
            new dataConnSQL().WriteProcessLog("", sw.Elapsed, command.CommandText,"", "");
            return result;
        }
        /// <summary>
        /// Datadb runs the command; this wrapper adds only the timing and the log entry.
        /// </summary>
        public static int ExecuteNonQuery(Database Datadb, DbCommand command)
        {
            int result;
            Stopwatch sw = new Stopwatch();
            sw.Start();
            result = Datadb.ExecuteNonQuery(command);
            sw.Stop();
            new dataConnSQL().WriteProcessLog("", sw.Elapsed, command.CommandText, "", "");
            return result;
        }

        /// <summary>
        /// All Scalar Commands To Be Pass Through This Function
        /// </summary>
        /// <param name="command">SQL Command Object</param>
        /// <returns></returns>
        public static object ExecuteScalar(SqlCommand command)
        {
            // Like the static ExecuteNonQuery, this needs the command's connection already open.
            // It returns null or DBNull.Value just as SqlCommand.ExecuteScalar does.
            object result;
            Stopwatch sw = new Stopwatch();
            sw.Start();
            result = command.ExecuteScalar();
            sw.Stop();
            new dataConnSQL().WriteProcessLog("", sw.Elapsed, command.CommandText, "", "");

            return result;
        }

        #region"function"
        
        /// <summary>
        /// Brackets column names for the generated CREATE TABLE: LINENO and KEY, compared after
        /// trimming and upper-casing, and any name containing '/'. " key" becomes "[ key]",
        /// "Rate/Unit" becomes "[Rate/Unit]", and "Amount" is unchanged. Names with spaces are not
        /// bracketed.
        /// </summary>
        string SetColNm(string ColumnName)
        {
            {
                if (ColumnName.ToUpper().Trim() == "LINENO" || ColumnName.ToUpper().Trim() == "KEY")
                {
                    ColumnName = "[" + ColumnName + "]";
                }
                else if (ColumnName.IndexOf("/") >= 0)
                {
                    ColumnName = "[" + ColumnName + "]";
                }
            }
            return ColumnName;
        }
        /// <summary>
        /// Creates Tables and Uploads DataTable with destination
        /// SqlServer Database 
        /// </summary>
        /// <param name="SoftId">Software_id of the Db where table is to be Created and uploaded</param>
        /// <param name="dbYear">Db Year Where Table to be Created and Uloaded</param>
        /// <param name="_Tbl2Upload">Array of Tables to be uploaded eg new DataTable[]{tbl_1,tbl_2}</param>
        /// <param name="_TableName2Upload">New Table name, seperated with ~ char if more than one eg "tbl_nm1~tbl_nm2"</param>
        /// <param name="_SyNmName">Ne Synonym to be created eg "syn_nm1~syn_nm2"</param>
        /// <param name="CreateTbl">True if tables are to be created</param>
        /// <param name="DropTable">True if tbls are to be dropped</param>
        /// <param name="IndexSQlQry">Optional Index Creation Query   </param>
        public void BulkDbUpload(int SoftId, int dbYear, DataTable[] _Tbl2Upload, string _TableName2Upload, string _SyNmName, bool CreateTbl, bool DropTable, string IndexSQlQry)
        {
            try
            {
                // Table and synonym names are split on '~' and matched by position with
                // _Tbl2Upload, so "t1~t2" sends the first DataTable to t1. A blank _SyNmName means
                // no synonym for any table.
                string[] _TNm = _TableName2Upload.Split('~');
                string[] _SNm = _SyNmName.Split('~');

                for (int k = 0; k < _Tbl2Upload.Length; k++)
                {
                    string _TableNameToUpload = _TNm[k];
                    string _SynNameToUpload = _SyNmName.Trim() != "" ? _SNm[k] : "";
                    DataTable _NewTblToU2 = _Tbl2Upload[k];
                    if (CreateTbl)
                    {
                        // The DDL runs against the database for SoftId and dbYear, not this
                        // instance's _connectionString. The bulk copy below targets the same
                        // SoftId and dbYear.
                        Database localFunChkaf = (new Function()).GetDatabaseConnection(SoftId, dbYear);
                        string Fld_str = "";
                        for (int col = 0; col < _NewTblToU2.Columns.Count; col++)
                        {
                            // Every column becomes a nullable varchar of _BlkFldWidth characters,
                            // whatever its DataTable type. The exception is a column named
                            // lowerdeduction in any case, which gets varchar(max).
                            if (_NewTblToU2.Columns[col].ColumnName.ToLower() == "lowerdeduction")
                                Fld_str = Fld_str + SetColNm(_NewTblToU2.Columns[col].ColumnName) + " [varchar](max) collate database_default NULL,";
                            else
                                Fld_str = Fld_str + SetColNm(_NewTblToU2.Columns[col].ColumnName) + " [varchar](" + _BlkFldWidth + ") collate database_default NULL,";
                        }
                        // A DataTable with no columns ends the whole upload here, so later tables
                        // in the array are skipped as well.
                        if (Fld_str.Length == 0) return;
                        Fld_str = Fld_str.Substring(0, Fld_str.Length - 1);
                        string _TableCreateQry = "";

                        // Each DDL step sits in its own TRY/CATCH, so errors such as a missing
                        // synonym or an existing table are swallowed. With DropTable false and the
                        // table already present, CREATE fails silently and the rows are appended
                        // to the existing table.
                        if (_SynNameToUpload != "")
                            _TableCreateQry = "BEGIN TRY\tEXEC ('DROP SYNONYM " + _SynNameToUpload + "')\tEND TRY BEGIN CATCH\tEND CATCH ";
                        if (DropTable)
                        {
                            _TableCreateQry = _TableCreateQry + " BEGIN TRY\tEXEC ('DROP Table " + _TableNameToUpload + "') END TRY BEGIN CATCH END CATCH ";
                        }
                        // Script order is drop synonym, drop table, create table, create synonym,
                        // then IndexSQlQry. The index text is appended with no separator, so it
                        // must start with whitespace to remain a separate statement.
                        _TableCreateQry = _TableCreateQry + "begin try CREATE TABLE " + _TableNameToUpload + "( " + Fld_str + " ) END TRY BEGIN CATCH END CATCH ";
                        if (_SynNameToUpload != "")
                        {
                            _TableCreateQry = _TableCreateQry + "begin try create synonym " + _SynNameToUpload + " for " + _TableNameToUpload + " end try begin catch end catch";
                        }
                        if (!string.IsNullOrEmpty(IndexSQlQry))
                        {
                            _TableCreateQry += IndexSQlQry;
                        }
                        DbCommand localDbCommand1 = localFunChkaf.GetSqlStringCommand(_TableCreateQry);
                        localDbCommand1.CommandTimeout = int.MaxValue;
                        localFunChkaf.ExecuteNonQuery(localDbCommand1);
                    }
                    // Columns are mapped by identical name, so every DataTable column must exist
                    // in the destination. With CreateTbl true this holds, because the table was
                    // just built from these columns.
                    using(SqlBulkCopy bulk = new SqlBulkCopy((new Function()).GetDatabaseString(SoftId, dbYear)))
                    {
                    bulk.DestinationTableName = _TableNameToUpload;
                    for (int col = 0; col < _NewTblToU2.Columns.Count; col++)
                    {
                        string column = _NewTblToU2.Columns[col].ColumnName;
                        bulk.ColumnMappings.Add(column, column);
                    }
                    bulk.BulkCopyTimeout = int.MaxValue;
                    bulk.WriteToServer(_NewTblToU2);
                    bulk.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure with a tempdb table created here, the whole upload is retried once with
                // DropTable set. The retry passes true, so it cannot recurse again. Tables already uploaded
                // before the failure are recreated and loaded again.
                if (!DropTable && CreateTbl && _TableName2Upload.ToLower().IndexOf("tempdb.") >= 0)
                {
                    BulkDbUpload(SoftId, dbYear, _Tbl2Upload, _TableName2Upload, _SyNmName, CreateTbl, true, IndexSQlQry);
                }
                else
                {
                    // Failures outside that tempdb case, and any failure of the retry itself,
                    // reach the caller.
                    throw ex;
                }
            }
        }
        #endregion
        #endregion
    }
}
