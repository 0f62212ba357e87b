/*
 * Prepares amendment summary rows for one code number, year, period, supply type and invoice type.
 * Generate first checks the amendment table for live rows; if there are none it deletes the stored
 * summary for that period and returns null. Otherwise it empties this code's rows in the tempdb
 * working tables and copies data month by month, each through a stored procedure in that month's
 * financial-year database. It then fetches the result through usp_gst_Summary. Generate4 follows
 * the same path for the report month alone, and the Generate overload can replace _inv_Type before
 * a run.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EvraNia.CommFunctions;
using EvraNia.Function;


namespace GSTRJson
{
    public class AT_ASummary
    {
        private string _codeNo;
        private int _year, _period, _branchId;
        private string _supply_type;
        private string _inv_Type;

        private DateTime start_date;

        public AT_ASummary(string CodeNo, int Year, int Period, int BranchId, string supply_type, string inv_Type)
        {
            this._codeNo = CodeNo;
            this._year = Year;
            this._period = Period;
            this._branchId = BranchId;
            this._supply_type = supply_type;
            this._inv_Type = inv_Type;
        }

        /// <summary>
        /// Replaces the stored invoice type for this call and every later one, then runs the
        /// multi-month copy.
        /// </summary>
        public DataTable Generate(string inv_Type)
        {
            _inv_Type = inv_Type;
            return Generate();
        }

        public DataTable Generate()
        {
            if (!isAT_AExists())
            {
                clearAT_ASummary();
                return null;
            }

            // The working tables are emptied first so the copies below start with no rows for this
            // code and type.
            clearCopiedData();
            // Months 1–3 fall in the calendar year after financial year _year, so period 2 with
            // year Y starts at month 2 of Y+1, while period 7 starts at month 7 of Y.
            start_date = new DateTime(_period < 4 ? _year + 1 : _year, _period, 1);
            // The window reaches back 18 months and includes both ends, so an unclamped run makes
            // 19 copy calls; a fixed earliest month clamps it.
            DateTime copyDate = start_date.AddMonths(-18);

            if (copyDate < new DateTime(2017, 7, 1))
                copyDate = new DateTime(2017, 7, 1);

            while (copyDate <= start_date)
            {
                copyAT_ATPD(copyDate.Year, copyDate.Month);
                copyDate = copyDate.AddMonths(1);
            }

            return getAT_ATPDASummary();
        }

        public DataTable Generate4()
        {
            if (!isAT_AExists())
            {
                clearAT_ASummary();
                return null;
            }

            clearCopiedData();
            // Copies only the report month, with the same calendar-year adjustment as Generate.
            copyAT_ATPD(this._period < 4 ? this._year + 1 : this._year, this._period);
            return getAT_ATPDASummary();
        }

        private DataTable getAT_ATPDASummary()
        {
            DataTable summaryTbl = new DataTable();
            string conn = new Function().GetDatabaseString(sSoftwares.SOFT_GST, _year);
            if (string.IsNullOrEmpty(conn)) return null;
            string spName = "usp_gst_Summary";
            dataConnSQL dCon = new dataConnSQL(sSoftwares.SOFT_GST, _year);
            return dCon.FillDataset(spName, "@action~@codeno~@finyear~@period~@inv_Type~@supply_type", new object[]{
                "fetch_atpda",_codeNo,_year,_period,_inv_Type,_supply_type
            }).Tables[0];
        }

        private void copyAT_ATPD(int Year, int Period)
        {
            // Maps a calendar month back to its financial-year database: months 1–3 and period 21
            // belong to the year before, so calendar Y+1 month 2 uses database Y.
            int toYear = (Period >= 1 && Period <= 3) || Period == 21 ? Year - 1 : Year;
            string conn = new Function().GetDatabaseString(sSoftwares.SOFT_GST, toYear);
            if (string.IsNullOrEmpty(conn)) return;
            dataConnSQL dCon = new dataConnSQL(sSoftwares.SOFT_GST, toYear);
            // The procedure receives the calendar Year and Period; only the choice of database
            // uses toYear.
            dCon.ExecNonQry("usp_gst_CopyAT_ATPDInvoice", "@codeno~@year~@period~@BranchId~@CopyItems~@supp_type~@inv_Type", new object[]{
                _codeNo,Year,Period,_branchId,1,_supply_type,_inv_Type
            });
        }

        private void clearCopiedData()
        {
            // Runs in tempdb on the office connection and deletes only this code number's rows.
            string conn = new Function().GetDatabaseString(sSoftwares.OfficeDB, 0);
            if (string.IsNullOrEmpty(conn)) return;
            using (SqlConnection tConn = new SqlConnection(conn))
            {
                tConn.Open();
                tConn.ChangeDatabase("tempdb");
                string sqlQry = "";
                // ATPD and TXPD are cleared together, and any other type clears only its own rows;
                // the OBJECT_ID guards stop the delete from failing when a table does not exist
                // yet.
                if (_inv_Type == "ATPD" || _inv_Type == "TXPD")
                {
                    sqlQry = "IF OBJECT_ID('tbl_gst_AT_ATPDInvoiceAll') IS NOT NULL BEGIN DELETE FROM dbo.tbl_gst_AT_ATPDInvoiceAll WHERE codeno=@codeno AND inv_type in('ATPD','TXPD') END;";
                    sqlQry += "IF OBJECT_ID('tbl_gst_AT_ATPDInvoiceItemAll') IS NOT NULL BEGIN DELETE FROM dbo.tbl_gst_AT_ATPDInvoiceItemAll WHERE codeno=@codeno AND inv_type in('ATPD','TXPD') END;";
                }
                else
                {
                    sqlQry = "IF OBJECT_ID('tbl_gst_AT_ATPDInvoiceAll') IS NOT NULL BEGIN DELETE FROM dbo.tbl_gst_AT_ATPDInvoiceAll WHERE codeno=@codeno AND inv_type=@inv_Type END;";
                    sqlQry += "IF OBJECT_ID('tbl_gst_AT_ATPDInvoiceItemAll') IS NOT NULL BEGIN DELETE FROM dbo.tbl_gst_AT_ATPDInvoiceItemAll WHERE codeno=@codeno AND inv_type=@inv_Type END;";
                }
                new SqlCommand(sqlQry, tConn)
                {
                    Parameters = {
                        new SqlParameter("@codeno", _codeNo),
                        new SqlParameter("@inv_Type", _inv_Type ?? "")
                    }
                }.ExecuteNonQuery();

                tConn.Close();

            }
        }

        private void clearAT_ASummary()
        {
            string conn = new Function().GetDatabaseString(sSoftwares.SOFT_GST, _year);
            if (string.IsNullOrEmpty(conn)) return;
            using (SqlConnection tConn = new SqlConnection(conn))
            {
                tConn.Open();

                SqlCommand tCmd = new SqlCommand();
                // ATPD removes both ATPD and TXPD summary rows; a row matches the supply type in
                // either of its two columns.
                if (_inv_Type == "ATPD")
                {
                    tCmd = new SqlCommand("DELETE FROM dbo.tbl_gst_AT_ATPDJsonSummary WHERE inv_type in('ATPD','TXPD') and codeno=@codeno AND period=@period and (sply_ty=@supp_type or supp_type=@supp_type);", tConn);
                }
                else
                {
                    tCmd = new SqlCommand("DELETE FROM dbo.tbl_gst_AT_ATPDJsonSummary WHERE inv_type =@inv_Type and codeno=@codeno AND period=@period and (sply_ty=@supp_type or supp_type=@supp_type);", tConn);
                }

                tCmd.CommandType = CommandType.Text;
                tCmd.Parameters.Add(new SqlParameter("@codeno", _codeNo));
                tCmd.Parameters.Add(new SqlParameter("@period", _period));
                tCmd.Parameters.Add(new SqlParameter("@supp_type", _supply_type));
                tCmd.Parameters.Add(new SqlParameter("@inv_Type", _inv_Type));
                tCmd.ExecuteNonQuery();

                tConn.Close();
            }

        }

        private bool isAT_AExists()
        {
            object obj = null;
            string conn = new Function().GetDatabaseString(sSoftwares.SOFT_GST, _year);
            if (string.IsNullOrEmpty(conn)) return false;
            using (SqlConnection tConn = new SqlConnection(conn))
            {
                tConn.Open();

                // Invoice type AT reads the AT amendment table, and every other type, including
                // ATPD, reads the TXPD table.
                string tblName = _inv_Type == "AT" ? "tbl_gst_InvoiceAT_Amendment" : "tbl_gst_InvoiceTXPD_Amendment";
                obj = new SqlCommand(
                        "IF EXISTS(SELECT * FROM dbo." + tblName + " WHERE codeno=@codeno AND period=@period and supp_type=@supp_type AND ISNULL(inv_status, @blank) <> 'ud') " +
                        "BEGIN SELECT 'True' END ELSE BEGIN SELECT 'False' END",
                            tConn)
                {
                    CommandType = CommandType.Text,
                    Parameters = {
                    new SqlParameter("@codeno", _codeNo),
                    new SqlParameter("@period", _period),
                    new SqlParameter("@blank", string.Empty),
                    new SqlParameter("@supp_type", _supply_type)
                }
                }.ExecuteScalar();

                tConn.Close();
            }

            bool isValid = false;
            // The query returns the text 'True' or 'False'; a null result or unparsable text
            // leaves isValid false.
            bool.TryParse(obj != null ? obj.ToString() : "", out isValid);

            return isValid;
        }
    }
}
