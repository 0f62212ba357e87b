namespace EvraNia.CommFunctions
{
    public partial class dataConnSQL
    {
        /// <summary>Runs a stored procedure that takes no parameters and returns its result sets.</summary>
        public System.Data.DataSet FillDataset(string procName)
        {
            return FillDataset(procName, "", new object[0]);
        }
    }
}
