using System.Data;
using System.Data.SqlClient;

namespace EvraNia
{
    /// <summary>
    /// The client master (pmnam names, pmadd addresses, pmbnk banks of the main database) under
    /// its later name: Pridedor's calls, and the few more its callers use.
    /// </summary>
    public class Coffice : Pridedor
    {
        /// <summary>The client's current principal address (type 1, else the first current one).</summary>
        public DataRow GetClientDetailAddressDro(string CodeNo)
        {
            return GetClientDetailAddressDro("Address", CodeNo, 0, 1) ?? GetClientDetailAddressDro("Address", CodeNo, 0, 0);
        }

        /// <summary>The client's name rows as a reader; OnlyCurrent leaves out replaced rows.</summary>
        public IDataReader GetClientDetail(string Type, string CodeNo, int Year, bool OnlyCurrent)
        {
            return EvraNia.Function.Function.MainTable(
                "SELECT * FROM dbo.pmnam WHERE codeno=@codeno AND (@all=1 OR ISNULL(changedt,'')='') ORDER BY nameid DESC",
                new SqlParameter("@codeno", CodeNo ?? ""), new SqlParameter("@all", OnlyCurrent ? 0 : 1)).CreateDataReader();
        }

        /// <summary>Every address of the client with its id and type (addressid, addresstyp, changedt).</summary>
        public DataTable GetClientAddTypeWithID(string CodeNo)
        {
            return EvraNia.Function.Function.MainTable(
                "SELECT addressid, addresstyp, changedt FROM dbo.pmadd WHERE codeno=@codeno ORDER BY addresstyp, addressid",
                new SqlParameter("@codeno", CodeNo ?? ""));
        }
    }
}
