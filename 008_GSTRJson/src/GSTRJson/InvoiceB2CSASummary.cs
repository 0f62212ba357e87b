/*
 * Builds a summary table of b2cs amendments for one code number and period. Generate first asks
 * two amendment tables whether any live b2cs rows exist for that code and period. If none do, it
 * deletes the stored summary and returns null. Otherwise it empties the tempdb staging rows for
 * the code, copies up to 25 months ending at the period's month through a stored procedure, and
 * then fetches the summary from the _year database.
 */
using System;
using System.Data;

using System.Data.SqlClient;
using EvraNia.Function;
using EvraNia.CommFunctions;

namespace GSTRJson
{

    public class InvoiceB2CSASummary
    {
        private string _codeNo;
		private Int32 _year;
		private int _period;
		private int _branchId;
        DateTime start_date;

		public InvoiceB2CSASummary(string CodeNo, Int32 Year, Int32 Period, Int32 BranchId)
		{
			_codeNo = CodeNo;
			_year = Year;
			_period = Period;
			_branchId = BranchId;
		}

        public DataTable Generate()
        {
            // Either table having a live b2cs amendment is enough to go on. The clear-and-return
            // path leaves no old summary behind for a period that no longer has amendments.
            if (!(isB2CSAExists() || isNoteB2CSAExists()))
            {
                clearB2CSASummary();
                return null;
            }

            clearCopiedData();

            // Months 1 to 3 fall in the calendar year after _year, so year 2019 with period 2
            // gives 1 Feb 2020, while period 5 gives 1 May 2019. A period outside 1 to 12 makes
            // the DateTime constructor throw.
            if (_period == 1 || _period == 2 || _period == 3)
                start_date = new DateTime(_year + 1, _period, 1);
            else
                start_date = new DateTime(_year, _period, 1);

            // The window reaches back 24 months but never before 1 Jul 2017; for 1 Feb 2020 it
            // starts at 1 Feb 2018.
            DateTime temp = start_date.AddMonths(-24);
            if (temp < new DateTime(2017, 7, 1))
                temp = new DateTime(2017, 7, 1);

            // Both ends are inclusive, so an unclamped window makes 25 copy calls, Feb 2018
            // through Feb 2020 in the example.
            for (; temp <= start_date; temp = temp.AddMonths(1))
                copyB2CS(temp.Year, temp.Month);

            return getB2CSASummary();
        }

        /// <summary>
        /// Returns null when no connection string is found. Otherwise it returns a copy of the
        /// first result table, detached from the DataSet.
        /// </summary>
        private DataTable getB2CSASummary()
        {
            DataTable dtb = new DataTable();

            Function function = new Function();
            string connStr = function.GetDatabaseString(sSoftwares.SOFT_GST, _year);

            if (string.IsNullOrEmpty(connStr))
                return null;

            dataConnSQL dataConn = new dataConnSQL(sSoftwares.SOFT_GST, _year);
            DataSet ds = dataConn.FillDataset("usp_gst_createInvoiceB2CSJsonSummary", "@action~@codeno~@finyear~@period", new object[] { "fetch_b2csa", _codeNo, _year, _period });

            return ds.Tables[0].Copy();
        }

        /// <summary>
        /// Deletes every staging row for this code number in both tempdb tables, whatever the
        /// period. The OBJECT_ID checks let the batch run without error when a table does not
        /// exist.
        /// </summary>
        private void clearCopiedData()
        {
            Function function = new Function();
            string connStr = function.GetDatabaseString(sSoftwares.OfficeDB, 0);

            using (SqlConnection conn = new SqlConnection(connStr))
            {
                conn.Open();
                conn.ChangeDatabase("tempdb");

                string query = string.Empty
                                // b2cs
                                + "IF OBJECT_ID('tbl_gst_B2CSInvoiceAll') IS NOT NULL BEGIN DELETE FROM dbo.tbl_gst_B2CSInvoiceAll WHERE codeno=@codeno END;"
                                + "IF OBJECT_ID('tbl_gst_B2CSInvoiceItemAll') IS NOT NULL BEGIN DELETE FROM dbo.tbl_gst_B2CSInvoiceItemAll WHERE codeno=@codeno END;";

                SqlCommand cmd = new SqlCommand(query, conn);
                cmd.Parameters.Add(new SqlParameter("@codeno", _codeNo));
                cmd.ExecuteNonQuery();

                conn.Close();
            }
        }

        /// <summary>
        /// The IF EXISTS always yields one text value, True or False, which bool.TryParse turns
        /// into the result. A missing connection string, a null value or an unparsable value all
        /// give false.
        /// </summary>
        private bool isB2CSAExists()
        {
            object obj = null;

            Function function = new Function();
            string connStr = function.GetDatabaseString(sSoftwares.SOFT_GST, _year);

            if (string.IsNullOrEmpty(connStr))
                return false;

            using (SqlConnection conn = new SqlConnection(connStr))
            {
                conn.Open();
                // ISNULL swaps a null status for @blank, so rows with no status pass the <> 'ud'
                // test instead of being dropped by a null comparison. A null nature becomes @blank
                // and fails the b2cs match.
                obj = new SqlCommand("IF EXISTS(SELECT * FROM dbo.tbl_gst_Invoice_Amendment WHERE codeno=@codeno AND period=@period AND ISNULL(inv_status, @blank) <> 'ud' AND ISNULL(nature, @blank) = 'b2cs') BEGIN SELECT 'True' END ELSE BEGIN SELECT 'False' END", conn)
                                {
                                    CommandType = System.Data.CommandType.Text,
                                    Parameters =
                                    {
                                        new SqlParameter("@codeno", _codeNo),
                                        new SqlParameter("@period", _period),
                                        new SqlParameter("@blank", string.Empty)
                                    }
                                }.ExecuteScalar();
                conn.Close();
            }

            bool value = false;
            bool.TryParse(obj?.ToString() ?? "", out value);

            return value;
        }

        /// <summary>
        /// Same check as isB2CSAExists, run against the note amendment table with nt_status and
        /// invNature.
        /// </summary>
        private bool isNoteB2CSAExists()
        {
            object obj = null;

            Function function = new Function();
            string connStr = function.GetDatabaseString(sSoftwares.SOFT_GST, _year);

            if (string.IsNullOrEmpty(connStr))
                return false;

            using (SqlConnection conn = new SqlConnection(connStr))
            {
                conn.Open();
                obj = new SqlCommand("IF EXISTS(SELECT * FROM dbo.tbl_gst_InvoiceDCNote_Amendment WHERE codeno=@codeno AND period=@period AND ISNULL(nt_status, @blank) <> 'ud' AND ISNULL(invNature, @blank) = 'b2cs') BEGIN SELECT 'True' END ELSE BEGIN SELECT 'False' END", conn)
                                {
                                    CommandType = System.Data.CommandType.Text,
                                    Parameters =
                                    {
                                        new SqlParameter("@codeno", _codeNo),
                                        new SqlParameter("@period", _period),
                                        new SqlParameter("@blank", string.Empty)
                                    }
                                }.ExecuteScalar();
                conn.Close();
            }

            bool value = false;
            bool.TryParse(obj?.ToString() ?? "", out value);

            return value;
        }

        /// <summary>
        /// Only this code number and period are deleted; summaries for other periods stay.
        /// </summary>
        private void clearB2CSASummary()
        {
            Function function = new Function();
            string connStr = function.GetDatabaseString(sSoftwares.SOFT_GST, _year);

            if (string.IsNullOrEmpty(connStr))
                return;

            using (SqlConnection conn = new SqlConnection(connStr))
            {
                conn.Open();
                new SqlCommand("DELETE FROM dbo.tbl_gst_B2CSJsonSummary WHERE codeno=@codeno AND period=@period;", conn)
                {
                    CommandType = System.Data.CommandType.Text,
                    Parameters =
                    {
                        new SqlParameter("@codeno", _codeNo),
                        new SqlParameter("@period", _period)
                    }
                }.ExecuteNonQuery();
                conn.Close();
            }
        }

        private void copyB2CS(Int32 Year, Int32 Period)
        {
            // Maps a calendar month back to the year its database is looked up by, the reverse of
            // Generate: 2020 month 2 uses the 2019 database, and 2019 month 5 also uses 2019. The
            // calendar Year and month still go to the procedure.
            Int32 importYear = (1 <= Period && Period <= 3) ? Year - 1 : Year;

            Function function = new Function();
            string connStr = function.GetDatabaseString(sSoftwares.SOFT_GST, importYear);

            if (string.IsNullOrEmpty(connStr))
                return;

            dataConnSQL dataConn = new dataConnSQL(sSoftwares.SOFT_GST, importYear);
            dataConn.ExecNonQry("usp_gst_CopyB2CSInvoice", "@codeno~@year~@period~@BranchId~@CopyItems", new object[] { _codeNo, Year, Period, _branchId, 1 });
        }
    }
}
