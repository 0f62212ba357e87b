/*
 * Reads and writes TCS entries through the stored procedure usp_gst_GSTR8_TCS, where @QryTyp picks
 * the operation and codeno plus the constructor's period scope it. Most methods open a dataConnSQL
 * on sSoftwares.OfficeDB for Handler.HandlerCommon.Finyear. SelectByGSTIN instead connects to the
 * year passed as dbyear, and tempBulkInsert writes to a tempdb table over CtrlComman.conn. Insert,
 * Delete and Unmark return a fixed string when no exception arises. Select, SelectById and
 * SelectByGSTIN return result tables, and Select, SelectByGSTIN and temptableEmpty rename the
 * first table to "record".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using EvraNia.CommFunctions;

namespace GstHandler.Repository
{
    public class GSTR8_TCS : CommanGSTR78
    {
        public GSTR8_TCS(int _period)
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
            _params.Add(new SqlParameter("@autoid", obj.autoid));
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
            // The form number is fixed to "8" whatever obj holds.
            _params.Add(new SqlParameter("@Formno", "8"));
            _params.Add(new SqlParameter("@inv_status", obj.inv_status));
            con.ExecuteNonQuery("usp_gst_GSTR8_TCS", CommandType.StoredProcedure, _params.ToArray());
            
            return "Succes";
        }
        
        /// <summary>
        /// Only autoid, codeno and period identify the row, and "Succes" is returned without
        /// reading any result from ExecuteNonQuery.
        /// </summary>
        public string Delete(int autoid)
        {
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "Delete"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));
            _params.Add(new SqlParameter("@period", period));
            _params.Add(new SqlParameter("@autoid", autoid));
            con.ExecuteNonQuery("usp_gst_GSTR8_TCS", CommandType.StoredProcedure, _params.ToArray());
     
            return "Succes";
        }
        /// <summary>
        /// The given inv_status is stored for row autoid under the "Unmark" query, including an
        /// empty or null value.
        /// </summary>
        public string Unmark(int autoid, string inv_status)
        {
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "Unmark"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));
            _params.Add(new SqlParameter("@period", period));
            _params.Add(new SqlParameter("@inv_status", inv_status));
            _params.Add(new SqlParameter("@autoid", autoid));
            con.ExecuteNonQuery("usp_gst_GSTR8_TCS", CommandType.StoredProcedure, _params.ToArray());
         
            return "Succes";
        }
        public DataSet Select(string status)
        {
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "select"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));
            _params.Add(new SqlParameter("@period", period));
            // An empty status fetches without filtering. Any other value, null included, is sent
            // as @inv_status.
            if (status != "")
            {
                _params.Add(new SqlParameter("@inv_status", status));
            }
            DataSet oDS = new DataSet();
            oDS = con.FillDataset("usp_gst_GSTR8_TCS", CommandType.StoredProcedure, _params.ToArray());
            // Needs at least one result table, otherwise Tables[0] throws
            // IndexOutOfRangeException.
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
           
          
            // Returns only the first result table. The table made at the start of the method is
            // replaced, so the name "record" is not kept.
            oDT = con.FillDataset("usp_gst_GSTR8_TCS", CommandType.StoredProcedure, _params.ToArray()).Tables[0];
     
            return oDT;
        }

        public DataSet SelectByGSTIN(string stin, int dbyear)
        {
            DataSet oDS = new DataSet("record");
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, dbyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "selectbystin"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));
            _params.Add(new SqlParameter("@period", period));
            _params.Add(new SqlParameter("@stin", stin));
            _params.Add(new SqlParameter("@fyear", Handler.HandlerCommon.Finyear));
            _params.Add(new SqlParameter("@dbyear", dbyear));
            // The DataSet named "record" built above is replaced by the fill result, and only its
            // first table gets that name.
            oDS = con.FillDataset("usp_gst_GSTR8_TCS", CommandType.StoredProcedure, _params.ToArray());
            oDS.Tables[0].TableName = "record";
            return oDS;
        }


        /// <summary>
        /// Runs the "temptable" query with codeno only, without a period, and names the first
        /// result table "record" before returning it.
        /// </summary>
        public DataTable temptableEmpty()
        {
            DataTable oDT = new DataTable();
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "temptable"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));

            oDT = con.FillDataset("usp_gst_GSTR8_TCS", CommandType.StoredProcedure, _params.ToArray()).Tables[0];
            oDT.TableName = "record";
            return oDT;
        }

        /// <summary>
        /// Copies all rows of tbl into tempdb.dbo.tblGSTR8TCS over CtrlComman.conn rather than a
        /// dataConnSQL, so Finyear and codeno play no part in the copy.
        /// </summary>
        public void tempBulkInsert(DataTable tbl)
        {
            try
            {
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(CtrlComman.conn))
                {
                    string col = string.Empty;
                    // Maps each column by its own name, so a tbl column with no same-named
                    // destination column makes WriteToServer fail.
                    for (int i = 0; i < tbl.Columns.Count; i++)
                    {
                        col = tbl.Columns[i].ColumnName;
                        bulkCopy.ColumnMappings.Add(col, col);
                    }
                    bulkCopy.DestinationTableName = "tempdb.dbo.tblGSTR8TCS";
                    // The timeout is in seconds, so the copy can run up to 1000 seconds before
                    // failing.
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
