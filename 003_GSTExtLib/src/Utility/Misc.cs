/*
 * Copies master data from one year's database to the next, at most once per target year.
 * CopyMasterData first checks a per-year flag and makes sure a row for the target year exists. It
 * then finds both years' databases for the current software id and runs the copy procedure in the
 * source year's database. Any error, or either database being unavailable, ends it without a
 * message. The flag is set only after the procedure reports no error.
 */
using System;
using System.Linq;
using EvraNia.CommFunctions;
using System.Data.SqlClient;
using GSTExtLib.GST;

namespace GSTExtLib.Utility
{
    public class Misc
    {
        /// <summary>
        /// Reassigned for each database the method talks to in turn.
        /// </summary>
        private dataConnSQL dcn;

        public void CopyMasterData(int FromYear, int ToYear)
        {
            // Read once; outside a web session DB.ID is 16.
            int softId = DB.ID;

            dcn = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            System.Data.DataSet ds = dcn.FillDataset("select * from dbo.tbl_gst_YearWiseInfo where [DByear] = " + ToYear, System.Data.CommandType.Text);

            if (!string.IsNullOrEmpty(dcn.LastError))
            {
                return;
            }

            // A row whose flag is true means the copy already ran. A missing row is inserted with
            // only the year before the method goes on.
            if (ds.Tables[0].Rows.Count > 0)
            {
                bool b = false;
                // A value that fails to parse, such as an empty string from DBNull, leaves b
                // false, so the copy goes ahead.
                bool.TryParse("" + ds.Tables[0].Rows[0]["MasterCopiedFromLastYear"], out b);

                if (b)
                {
                    return;
                }
            }
            else
            {
                dcn.ExecNonQryText("Insert Into dbo.tbl_gst_YearWiseInfo( [DByear] ) Values( " + ToYear + " )");

                if (!string.IsNullOrEmpty(dcn.LastError))
                {
                    return;
                }
            }

            dcn = new dataConnSQL(sSoftwares.OfficeDB, 0);
            System.Data.DataSet gatewaydb = dcn.FillDataset(
                "select * from dbo.tbl_co_AppDatabases where [SoftId] = @softid And [Year] In( @year1, @year2 )",
                System.Data.CommandType.Text,
                new System.Data.SqlClient.SqlParameter("@softid", softId),
                new System.Data.SqlClient.SqlParameter("@year1", FromYear),
                new System.Data.SqlClient.SqlParameter("@year2", ToYear));

            if (!string.IsNullOrEmpty(dcn.LastError))
            {
                return;
            }

            System.Data.DataView dw = gatewaydb.Tables[0].DefaultView;

            // Both years must be listed; with fewer than two rows the method stops.
            if (dw.Count < 2)
            {
                return;
            }

            // RowFilter narrows the view to one year, and dw[0] is the first row left.
            dw.RowFilter = "[year] = " + FromYear;
            string prevYearDB = "" + dw[0]["DataBaseNm"];
            dw.RowFilter = "[year] = " + ToYear;
            string nextYearDB = "" + dw[0]["DataBaseNm"];

            bool fromYearDBExists = EvraNia.DBConnect.IsDBAvailable(prevYearDB);
            bool nextYearDBExists = EvraNia.DBConnect.IsDBAvailable(nextYearDB);

            if (!fromYearDBExists || !nextYearDBExists)
            {
                return;
            }

            // The procedure runs in the source year's database and receives the target database's
            // name as its parameter.
            dcn = new dataConnSQL(softId, FromYear);

            dcn.ExecNonQry(
                "usp_gst_UpdateMasterDataToNextYear",
                "@nextYearDB",
                nextYearDB
                );

            if (!string.IsNullOrEmpty(dcn.LastError))
            {
                return;
            }

            // The flag is set only when the stored procedure succeeded.
            dcn = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            dcn.ExecNonQryText("update dbo.tbl_gst_YearWiseInfo set [MasterCopiedFromLastYear] = 1 where [DByear] = " + ToYear);
        }
    }
}
