/*
 * Loads a mapping XML file and copies its tables into matching database tables for one code, year
 * and period. All of this happens in the constructor. initMapping merges the service and journal
 * tables into one and turns blank stock rates into nulls. updateMapping then stamps every row with
 * the code, year and period and, inside a transaction, replaces the stored rows for that key.
 * Apply is a separate call that runs the apply-mapping stored procedure for the same key, so it
 * depends on the constructor having saved the rows first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Transactions;
using GSTExtLib.Sql;
using GSTExtLib.GST;
using GSTExtLib.Utility;

namespace GSTExtLib.Tally
{
    public class MappingManager : Util
    {
        /// <summary>
        /// Holds the tables read from the file. initMapping reshapes it in place before
        /// updateMapping walks its tables.
        /// </summary>
        private DataSet _mappingdata = new DataSet();
        private string _codeNo;
        private int _year;
        private int _period;

        public MappingManager(string MappingFilePath, string CodeNo, int Year, int Period)
        {
            _codeNo = CodeNo;
            _year = Year;
            _period = Period;
            // ReadXml creates one DataTable per repeated element name, and those table names
            // decide below which database table each one goes to.
            _mappingdata.ReadXml(MappingFilePath);

            // Order matters: updateMapping looks for the merged "service_journalmapping" table,
            // which initMapping creates.
            initMapping();
            updateMapping();
        }

        private void initMapping()
        {
            DataTable d1 = null;
            DataTable d2 = null;
            // Copies are taken before removal so the tables can be merged and added back under a
            // single new name.
            if (_mappingdata.Tables.Contains("servicemapping")) { d1 = _mappingdata.Tables["servicemapping"].Copy(); _mappingdata.Tables.Remove("servicemapping"); }
            if (_mappingdata.Tables.Contains("journalmapping")) { d2 = _mappingdata.Tables["journalmapping"].Copy(); _mappingdata.Tables.Remove("journalmapping"); }

            DataTable d3 = null;
            if (d1 != null && d2 != null)
            {
                // Merge appends d2's rows to d1 and adds any columns found only in d2, so the
                // combined table has the columns of both.
                d1.Merge(d2);
                d3 = d1.Copy();
            }
            else if (d1 != null)
            {
                d3 = d1.Copy();
            }
            else if (d2 != null)
            {
                d3 = d2.Copy();
            }

            if (d1 != null) { d1.Dispose(); }
            if (d2 != null) { d2.Dispose(); }

            // If neither table is in the file, no combined table is added, and the stored service
            // mapping is left untouched.
            if (d3 != null)
            {
                d3.TableName = "service_journalmapping";
                _mappingdata.Tables.Add(d3);
            }

            if (_mappingdata.Tables.Contains("stockmapping"))
            {
                foreach (DataRow dr in _mappingdata.Tables["stockmapping"].Rows)
                {
                    // Concatenating with "" turns both DBNull and a missing value into an empty
                    // string, so a rate that is absent or blank is stored as NULL rather than as
                    // an empty string.
                    if (string.IsNullOrEmpty("" + dr["IGST_Rate"]))
                    {
                        dr["IGST_Rate"] = DBNull.Value;
                    }
                    if (string.IsNullOrEmpty("" + dr["CGST_Rate"]))
                    {
                        dr["CGST_Rate"] = DBNull.Value;
                    }
                    if (string.IsNullOrEmpty("" + dr["SGST_Rate"]))
                    {
                        dr["SGST_Rate"] = DBNull.Value;
                    }
                    if (string.IsNullOrEmpty("" + dr["CESS_Rate"]))
                    {
                        dr["CESS_Rate"] = DBNull.Value;
                    }
                }
            }
        }

        private void updateMapping()
        {
            foreach (DataTable d in _mappingdata.Tables)
            {
                // Empty tables are skipped, so stored rows for a mapping the file has no rows for
                // are kept.
                if (d.Rows.Count == 0) continue;
                string tableName = null;
                switch (d.TableName.ToLower())
                {
                    case "vouchermapping":
                        tableName = "tbl_gst_tally_VoucherMapping";
                        break;
                    case "partymapping":
                        tableName = "tbl_gst_tally_PartyMapping";
                        break;
                    case "ledgermapping":
                        tableName = "tbl_gst_LedgerMapping";
                        break;
                    case "service_journalmapping":
                        tableName = "tbl_gst_tally_ServiceMapping";
                        break;
                    case "stockmapping":
                        tableName = "tbl_gst_tally_stockSummary";
                        break;
                }

                // Element tables not named in the switch are ignored.
                if (string.IsNullOrEmpty(tableName)) continue;

                // Key columns are added under the exact spelling the target table uses ("codeno",
                // "CodeNo", "CODENO"). The switches below compare the lower-cased name to decide
                // which value goes in.
                Dictionary<string, Type> itd = new Dictionary<string, Type>();

                if (tableName == "tbl_gst_tally_VoucherMapping")
                {
                    itd.Add("codeno", typeof(string));
                }
                else if (tableName == "tbl_gst_tally_PartyMapping")
                {
                    itd.Add("CodeNo", typeof(string));
                }
                else if (tableName == "tbl_gst_LedgerMapping")
                {
                    itd.Add("codeno", typeof(string));
                }
                else if (tableName == "tbl_gst_tally_ServiceMapping")
                {
                    itd.Add("CODENO", typeof(string));
                    itd.Add("Period", typeof(int));
                }
                else if (tableName == "tbl_gst_tally_stockSummary")
                {
                    itd.Add("Client_Id", typeof(string));
                    itd.Add("FinYear", typeof(int));
                    itd.Add("Period", typeof(int));
                }

                string filter = null;
                // The loop builds the delete filter from the same keys. For the stock table with
                // code A'B, year 21 and period 4, it gives "Client_Id = 'A''B' AND FinYear = '21'
                // AND Period = '4'". A null code compares with ''.
                foreach (string colName in itd.Keys)
                {
                    d.Columns.Add(colName, itd[colName]);

                    switch (colName.ToLower())
                    {
                        case "codeno":
                        case "client_id":
                            // Single quotes in the code are doubled so the value stays a single
                            // SQL string literal.
                            filter += (string.IsNullOrEmpty(filter) ? string.Empty : " AND ") + colName + " = '" + (_codeNo == null ? null : _codeNo.Replace("'", "''")) + "'";
                            break;
                        case "finyear":
                            filter += (string.IsNullOrEmpty(filter) ? string.Empty : " AND ") + colName + " = '" + _year + "'";
                            break;
                        case "period":
                            filter += (string.IsNullOrEmpty(filter) ? string.Empty : " AND ") + colName + " = '" + _period + "'";
                            break;
                    }
                }

                d.AcceptChanges();

                // Every row gets the same key values, so all rows from the file are saved under
                // the one code, year and period passed to the constructor.
                foreach (DataRow dr in d.Rows)
                {
                    foreach (string colName in itd.Keys)
                    {
                        switch (colName.ToLower())
                        {
                            case "codeno":
                            case "client_id":
                                dr[colName] = _codeNo;
                                break;
                            case "finyear":
                                dr[colName] = _year;
                                break;
                            case "period":
                                dr[colName] = _period;
                                break;
                        }
                    }
                }

                d.AcceptChanges();

                // Each column is paired with a destination column of the same name. Every column
                // in the table, including those read from the file, is therefore sent under its
                // own name.
                Dictionary<string, string> d1 = new Dictionary<string, string>();

                foreach (DataColumn dc in d.Columns)
                {
                    d1.Add(dc.ColumnName, dc.ColumnName);
                }

                // The delete covers only rows matching this key; rows for other codes, years and
                // periods stay.
                string sql = "DELETE FROM " + tableName + " WHERE " + filter;
                SqlManager con = new SqlManager(DB.ID, _year);
                // The delete and the copy run in one transaction, so a failed copy leaves the
                // stored mappings as they were.
                using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout }))
                {
                    con.ExecuteNonQuery(sql, CommandType.Text, null, null);
                    con.BulkCopy(d1, tableName, d);
                    scope.Complete();
                }
            }
        }

        public void Apply()
        {
            SqlManager s = new SqlManager(DB.ID, _year);
            // The three "~"-separated parameter names take the constructor's code, year and period
            // in order.
            s.ExecuteNonQuery("usp_gst_tally_BulkImport_ApplyMapping", CommandType.StoredProcedure, "@codeno~@finyear~@period", _codeNo, _year, _period);
        }
    }
}
