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
    }
}
