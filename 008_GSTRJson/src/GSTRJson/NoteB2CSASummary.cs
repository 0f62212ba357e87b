/*
 * Builds a Note B2CS(A) summary table for one code number and period by copying monthly data
 * through a stored procedure and then fetching the summary from the requested financial year's GST
 * database. Generate first clears this code number's rows from two tempdb tables. It then turns
 * the financial year and month into a calendar start date, held in a field, and copies each month
 * from 18 months earlier up to that date, never starting before July 2017. Each month is copied
 * into the database of its own financial year, and a month is skipped when that database string is
 * empty. A separate check reports whether qualifying amendment rows exist for the period.
 */
using System;
using System.Data;
using EvraNia.Function;
using EvraNia.CommFunctions;
using System.Data.SqlClient;

namespace GSTRJson
{
    public class NoteB2CSASummary
    {
        /// <summary>
        /// Database identifier passed with a financial year to GetDatabaseString and dataConnSQL to
        /// select the GST database.
        /// </summary>
        const int database_GST = 16;

        string _codeNo;
        /// <summary>
        /// Financial year; months 1 to 3 of it fall in the following calendar year, as Generate and
        /// copyNoteB2CS both compute.
        /// </summary>
        int _year;
        /// <summary>
        /// Calendar month; values outside 1 to 12 make the DateTime built in Generate throw.
        /// </summary>
        int _period;
        int _branchId;

        /// <summary>
        /// Set by Generate to the first day of the requested month, where the copy loop ends.
        /// </summary>
        DateTime start_date;

        public NoteB2CSASummary(string CodeNo, int Year, int Period, int BranchId)
        {
            _codeNo = CodeNo;
            _year = Year;
            _period = Period;
            _branchId = BranchId;
        }

        /// <summary>
        /// Generate Note B2CS(A) Summary
        /// Single file per month, incremental 18 month period
        /// Date Range - month specified in param - 18 months
        /// </summary>
        /// <returns></returns>
        public DataTable Generate()
        {
            // Runs before the copies so this code number's rows are removed from the tempdb tables
            // first.
            clearCopiedData();

            // Example: year 2018 with period 2 gives 1 Feb 2019, and with period 5 gives 1 May
            // 2018.
            start_date = new DateTime((_period >= 1 && _period <= 3 ? (_year + 1) : _year), _period, 1);

            /// get 18 months prior to period specified : if the start range is still prior to 2017-07-01 then start the date there
            for (DateTime CurDate = (start_date.AddMonths(-18) < new DateTime(2017, 7, 1) ? new DateTime(2017, 7, 1) : start_date.AddMonths(-18)); CurDate <= start_date; CurDate = CurDate.AddMonths(1))
            {
                // Both ends are inclusive: for Feb 2019 the range is Aug 2017 to Feb 2019, 19
                // months; for Jul 2018 the start is clamped to Jul 2017, giving 13 months.
                copyNoteB2CS(CurDate.Year, CurDate.Month);
            }

            return getB2CSASummary();
        }

        /// <summary>
        /// Fetch Note B2CS(A) Data
        /// </summary>
        /// <returns>DataTable</returns>
        private DataTable getB2CSASummary()
        {
            DataTable rtnDt = new DataTable();

            // Returns null rather than an empty table when no database is configured for the
            // financial year.
            if (String.IsNullOrEmpty(new Function().GetDatabaseString(database_GST, _year)))
                return null;

            dataConnSQL fm = new dataConnSQL(database_GST, _year);
            string action = "fetch_noteb2csa", output_filter = "@action~@codeno~@finyear~@period";

            // Parameter names are tilde-separated in the same order as the values array.
            DataSet tmpDs = fm.FillDataset("usp_gst_createNoteB2CSJsonSummary", output_filter, new object[] { action, _codeNo, _year, _period });

            // Copies the first result table so the returned table is detached from the DataSet.
            rtnDt = tmpDs.Tables[0].Copy();

            return rtnDt;
        }

        /// <summary>
        /// Clear all invoice copied for the client
        /// </summary>
        private void clearCopiedData()
        {
            // Uses the office database connection with year 0, then switches to tempdb, where the
            // cleared tables are.
            string GSTConn = new Function().GetDatabaseString(sSoftwares.OfficeDB, 0);

            if (String.IsNullOrEmpty(GSTConn))
                return;

            using (SqlConnection GSTcon = new SqlConnection(GSTConn))
            {
                GSTcon.Open();

                GSTcon.ChangeDatabase("tempdb");


                // Each DELETE is guarded by OBJECT_ID, so a table that does not exist yet is
                // simply skipped.
                string queryString = "IF OBJECT_ID('tbl_gst_NoteB2CSInvoiceAll') IS NOT NULL " +
                                    "BEGIN DELETE FROM dbo.tbl_gst_NoteB2CSInvoiceAll WHERE codeno=@codeno END;" +
                                    "IF OBJECT_ID('tbl_gst_NoteB2CSInvoiceItemAll') IS NOT NULL " +
                                    "BEGIN DELETE FROM dbo.tbl_gst_NoteB2CSInvoiceItemAll WHERE codeno=@codeno END;";

                SqlCommand command = new SqlCommand(queryString, GSTcon);

                command.Parameters.AddWithValue("@codeno", _codeNo);

                command.ExecuteNonQuery();

                GSTcon.Close();

            }

            return;
        }

        /// <summary>
        /// Determine if Note B2CS(A) data exists for month of table.
        /// </summary>
        /// <returns>bool</returns>
        public bool isNoteB2CSAExists()
        {
            object obj = null;
            string GSTConn = new Function().GetDatabaseString(database_GST, _year);
            
            if(String.IsNullOrEmpty(GSTConn))
                return false;

            using (SqlConnection GSTcon = new SqlConnection(GSTConn))
            {
                GSTcon.Open();

                // ISNULL with the empty-string parameter makes a null status pass the <> 'ud' test
                // and a null invNature fail the 'b2cs' test.
                string queryString =    "IF EXISTS(SELECT * FROM dbo.tbl_gst_InvoiceDCNote_Amendment WHERE codeno=@codeno AND period=@period AND ISNULL(nt_status, @blank) <> 'ud' AND ISNULL(invNature, @blank) = 'b2cs') " +
                                        "BEGIN SELECT 'True' END ELSE BEGIN SELECT 'False' END";

                SqlCommand command = new SqlCommand(queryString, GSTcon);

                command.CommandType = CommandType.Text;

                command.Parameters.AddWithValue("@codeno", _codeNo);
                command.Parameters.AddWithValue("@period", _period);
                command.Parameters.AddWithValue("@blank", String.Empty);

                obj = command.ExecuteScalar();

                GSTcon.Close();
            }

            bool rtnValue = false;
            // The query returns 'True' or 'False'; a null result or unparsable text leaves false.
            Boolean.TryParse(obj != null ? obj.ToString() : "", out rtnValue);

            return rtnValue;
        }

        /// <summary>
        /// Clear Note B2CS(A) Summary Data
        /// </summary>
        private void clearNoteB2CSASummary()
        {
            string GSTConn = new Function().GetDatabaseString(database_GST, _year);
            
            if(String.IsNullOrEmpty(GSTConn))
                return;

            using (SqlConnection GSTcon = new SqlConnection(GSTConn))
            {
                GSTcon.Open();

                // Removes only the summary rows for this code number and period in the financial
                // year's database.
                string queryString = "DELETE FROM dbo.tbl_gst_NoteB2CSJsonSummary WHERE codeno=@codeno AND period=@period;";

                SqlCommand command = new SqlCommand(queryString, GSTcon);

                command.CommandType = CommandType.Text;

                command.Parameters.AddWithValue("@codeno", _codeNo);
                command.Parameters.AddWithValue("@period", _period);

                command.ExecuteNonQuery();

                GSTcon.Close();
            }

            return;
        }

        /// <summary>
        /// Copy Note B2CS(A) data of the specified month
        /// </summary>
        /// <param name="Year"></param>
        /// <param name="Period"></param>
        private void copyNoteB2CS(int Year, int Period)
        {
            // Converts a calendar month back to its financial year, for example Feb 2019 to 2018,
            // to pick the target database.
            int finYr = (Period >= 1 && Period <= 3 ? Year - 1 : Year);

            if (finYr <= 2016) return;

            if (String.IsNullOrEmpty(new Function().GetDatabaseString(database_GST, finYr)))
                return;

            dataConnSQL fm = new dataConnSQL(database_GST, finYr);
            string outputFilter = "@codeno~@year~@period~@BranchId~@CopyItems";
            object[] args = new object[5];
            args[0] = _codeNo;
            args[1] = Year;
            args[2] = Period;
            args[3] = _branchId;
            // Passed as @CopyItems.
            args[4] = 1;
            fm.ExecNonQry("usp_gst_CopyNoteB2CSInvoice", outputFilter, args);
        }
    }
}
