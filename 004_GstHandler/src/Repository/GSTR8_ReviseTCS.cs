/*
 * Reads and writes revised TCS entries for one period through the stored procedure
 * usp_gst_GSTR8_ReviseTCS, where the @QryTyp value picks the operation. Each method opens its own
 * dataConnSQL on sSoftwares.OfficeDB for Handler.HandlerCommon.Finyear and passes
 * Handler.HandlerCommon.codeno, except tempBulkInsert, so those shared static values have to be
 * set before calling. Insert, Delete and Unmark change rows, and Select and SelectById read them
 * back. temptableEmpty reads a table through the same procedure, while tempBulkInsert writes to a
 * tempdb table over CtrlComman.conn instead of dataConnSQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using EvraNia.CommFunctions;

namespace GstHandler.Repository
{
    public class GSTR8_ReviseTCS : CommanGSTR78
    {
        public GSTR8_ReviseTCS(int _period)
        {
            period = _period;
        }

        public string Insert(baseObject obj)
        {
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "Insert"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));
            _params.Add(new SqlParameter("@period", period));
            _params.Add(new SqlParameter("@org_period", obj.operiod));
            _params.Add(new SqlParameter("@org_stin", obj.octin));
            _params.Add(new SqlParameter("@ofp", obj.ofp));
            _params.Add(new SqlParameter("@fp", obj.fp));
            _params.Add(new SqlParameter("@stin", obj.ctin));
            _params.Add(new SqlParameter("@cname", obj.cname));
            _params.Add(new SqlParameter("@cstate", obj.cstate));
            _params.Add(new SqlParameter("@ddno", obj.ddno));
            _params.Add(new SqlParameter("@tax_manually", obj.tax_manually));
            _params.Add(new SqlParameter("@supR", obj.supR));
            _params.Add(new SqlParameter("@retsupR", obj.retsupR));
            _params.Add(new SqlParameter("@supU", obj.supU));
            _params.Add(new SqlParameter("@retsupU", obj.retsupU));
            _params.Add(new SqlParameter("@amt", obj.amt));
            _params.Add(new SqlParameter("@rate", obj.rate));
            _params.Add(new SqlParameter("@iamt", obj.iamt));
            _params.Add(new SqlParameter("@camt", obj.camt));
            _params.Add(new SqlParameter("@samt", obj.samt));
            _params.Add(new SqlParameter("@inv_src", obj.inv_src));
            _params.Add(new SqlParameter("@org_Amount", obj.oamt));
            // @Formno is the literal "8" here rather than a value taken from obj.
            _params.Add(new SqlParameter("@Formno", "8"));
            _params.Add(new SqlParameter("@inv_status", obj.inv_status));
            con.ExecuteNonQuery("usp_gst_GSTR8_ReviseTCS", CommandType.StoredProcedure, _params.ToArray());
            return "Succes";
        }
        
        /// <summary>
        /// The row is named only by autoid within codeno and period, and the same string comes back
        /// whether or not a row matched, since nothing from ExecuteNonQuery is read.
        /// </summary>
        public string Delete(int autoid)
        {
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "Delete"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));
            _params.Add(new SqlParameter("@period", period));
            _params.Add(new SqlParameter("@autoid", autoid));
            con.ExecuteNonQuery("usp_gst_GSTR8_ReviseTCS", CommandType.StoredProcedure, _params.ToArray());
        
            return "Succes";
        }
        /// <summary>
        /// inv_status is passed as given, so an empty or null status reaches the procedure
        /// unchanged.
        /// </summary>
        public string Unmark(int autoid,string inv_status)
        {
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "Unmark"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));
            _params.Add(new SqlParameter("@period", period));
            _params.Add(new SqlParameter("@inv_status", inv_status));
            _params.Add(new SqlParameter("@autoid", autoid));
            con.ExecuteNonQuery("usp_gst_GSTR8_ReviseTCS", CommandType.StoredProcedure, _params.ToArray());
            
            return "Succes";
        }
        public DataSet Select(string status)
        {
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "select"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));
            _params.Add(new SqlParameter("@period", period));
            // Select("") sends no @inv_status, so there is no status filter. Select(null) takes
            // this branch because null != "" is true.
            if (status != "")
            {
                _params.Add(new SqlParameter("@inv_status", status));
            }
            DataSet oDS = new DataSet();
            oDS = con.FillDataset("usp_gst_GSTR8_ReviseTCS", CommandType.StoredProcedure, _params.ToArray());
            // Expects at least one result table, because Tables[0] throws IndexOutOfRangeException
            // when there is none. Only the first table is renamed.
            oDS.Tables[0].TableName = "record";
            return oDS;
        }

        public DataTable SelectById(int autoid)
        {
            DataTable oDT = new DataTable("record");
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "selectbyId"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));
            _params.Add(new SqlParameter("@period", period));
            _params.Add(new SqlParameter("@autoid", autoid));
            // The table created at the start of the method is replaced by the first result table,
            // so the returned table keeps the fill's name rather than "record".
            oDT = con.FillDataset("usp_gst_GSTR8_ReviseTCS", CommandType.StoredProcedure, _params.ToArray()).Tables[0];

            return oDT;
        }

        /// <summary>
        /// Runs the "temptable" query with codeno only, without a period, and returns the first
        /// result table unrenamed.
        /// </summary>
        public DataTable temptableEmpty()
        {
            DataTable oDT = new DataTable("record");
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "temptable"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));

            oDT = con.FillDataset("usp_gst_GSTR8_ReviseTCS", CommandType.StoredProcedure, _params.ToArray()).Tables[0];

            return oDT;
        }

        /// <summary>
        /// Copies all rows of tbl into tempdb.dbo.tblGSTR8ReviseTCS over CtrlComman.conn, so
        /// Finyear and codeno play no part here.
        /// </summary>
        public void tempBulkInsert(DataTable tbl)
        {
            try
            {
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(CtrlComman.conn))
                {
                    string col = string.Empty;
                    // Maps each column of tbl to a destination column of the same name. A tbl
                    // column with no such destination column makes WriteToServer fail, and
                    // unmapped destination columns get no values from tbl.
                    for (int i = 0; i < tbl.Columns.Count; i++)
                    {
                        col = tbl.Columns[i].ColumnName;
                        bulkCopy.ColumnMappings.Add(col, col);
                    }
                    bulkCopy.DestinationTableName = "tempdb.dbo.tblGSTR8ReviseTCS";
                    // SqlBulkCopy counts this timeout in seconds, so the copy may run up to 1000
                    // seconds, about 16.7 minutes, before it fails.
                    bulkCopy.BulkCopyTimeout = 1000;
                    bulkCopy.WriteToServer(tbl);
                    bulkCopy.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
