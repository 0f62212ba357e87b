namespace EvraNia.CommFunctions
{
    /// <summary>
    /// The soft ids of the maker's programs, as dataConnSQL takes them. The names come from the
    /// callers; each id is the one the same procedures are run against elsewhere with a number:
    /// the GST database (16: usp_gst_GSTR7/8_*, usp_gst_certificate, tbl_gst_ginfo), the common
    /// data database (99: usp_Gst_GSTRetTrack) and the main database (0: usp_Mst_GetCodewiseclientRPT).
    /// </summary>
    public static class sSoftwares
    {
        /// <summary>The main database (user, client and CMS masters).</summary>
        public const int SOFTWARE_CMS = 0;

        /// <summary>The common data database of the main menu (return tracking, GSTIN masters).</summary>
        public const int MainMenu = 99;

        /// <summary>The GST software's database of a year.</summary>
        public const int SOFTWARE_GST = 16;

        public const int SOFT_GST = SOFTWARE_GST;

        public const int SftGSTR = SOFTWARE_GST;

        /// <summary>The GST TDS/TCS returns (GSTR-7/8) and certificates: kept in the GST database.</summary>
        public const int SOFTWARE_ID_PRO_QSYS = SOFTWARE_GST;

        /// <summary>The office's GST data (GSTR-8 TCS): kept in the GST database.</summary>
        public const int OfficeDB = SOFTWARE_GST;

        /// <summary>The billing software's GST registration details (tbl_gst_ginfo): kept in the GST database.</summary>
        public const int BillingSWRetailV3 = SOFTWARE_GST;
    }
}
