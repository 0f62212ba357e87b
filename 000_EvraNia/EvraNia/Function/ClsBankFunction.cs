using System.Data;
using System.Data.SqlClient;

namespace EvraNia.Function
{
    /// <summary>Bank accounts of a client (pmbnk of the main database).</summary>
    public class ClsBankFunction
    {
        /// <summary>The client's current bank rows.</summary>
        public DataTable GetClientCodeBanks(string codeNo)
        {
            return Function.MainTable("SELECT * FROM dbo.pmbnk WHERE CodeNo=@CodeNo AND ISNULL(changedt,'')='' ORDER BY Bankid",
                new SqlParameter("@CodeNo", codeNo ?? ""));
        }
    }
}
