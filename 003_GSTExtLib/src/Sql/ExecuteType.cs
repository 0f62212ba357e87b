/*
 * Lists three execution kinds with fixed values 1, 2 and 3.
 */
namespace GSTExtLib.Sql
{
    public enum ExecuteType
    {
        ExecuteDataset = 1,
        ExecuteNonQuery = 2,
        ExecuteScaler = 3
    }
}
