using System.Data;
using EvraNia.CommFunctions;

namespace EvraNia.Function
{
    /// <summary>Auditor master reads of the main database (the CA firm printed on reports).</summary>
    public partial class Function
    {
        /// <summary>
        /// The auditor master row of an auditor id (name, address parts, city, pin, FirmType, ...)
        /// through usp_Mst_AuditorInfo, as GstReporting's Report_AllForms reads it; null when the
        /// id has no row.
        /// </summary>
        public DataRow getAuditorInfo(int auditorId)
        {
            DataSet ds = new dataConnSQL(sSoftwares.OfficeDB, 0).FillDataset("usp_Mst_AuditorInfo", "@Qtype~@AuditorId", "1", auditorId);
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                return ds.Tables[0].Rows[0];
            return null;
        }
    }
}
