namespace EvraNia.Function
{
    public partial class Function
    {
        /// <summary>Connection string of a database that is not kept by year (year 0).</summary>
        public string GetDatabaseString(int id)
        {
            return GetDatabaseString(id, 0);
        }
    }
}
