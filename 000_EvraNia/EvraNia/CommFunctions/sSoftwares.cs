namespace EvraNia.CommFunctions
{
    /// <summary>
    /// Software ids (soft ids) of the databases, as dataConnSQL and Function.GetDatabaseString
    /// take them: 0 the main (office) database, 16 the GST database of a year, 99 the common
    /// ProQsys database (state master, API logs, return filing master).
    /// </summary>
    public static class sSoftwares
    {
        public const int OfficeDB = 0;
        public const int SOFT_GST = 16;
        public const int SOFTWARE_GST = 16;
        public const int SOFTWARE_ID_PRO_QSYS = 99;

        /// <summary>The CMS masters (clients, users, mail lists) of the main database: the pages
        /// run usp_Mst_GetCodewiseclientRPT on soft id 0.</summary>
        public const int SOFTWARE_CMS = 0;

        /// <summary>The main menu's common data (return tracking: usp_Gst_GSTRetTrack runs on 99).</summary>
        public const int MainMenu = 99;

        /// <summary>The GSTR returns: the GST database.</summary>
        public const int SftGSTR = 16;

        /// <summary>The billing software's GST registration details (tbl_gst_ginfo of a year): kept
        /// in the GST database.</summary>
        public const int BillingSWRetailV3 = 16;
    }
}
