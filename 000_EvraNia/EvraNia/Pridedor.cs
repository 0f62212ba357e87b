using System.Data;
using System.Data.SqlClient;

namespace EvraNia
{
    /// <summary>Client master rows of the main database: name (pmnam), address (pmadd), bank (pmbnk).</summary>
    public class Pridedor
    {
        /// <summary>The client's current name row ("Name"); null when there is none.</summary>
        public DataRow GetClientDetailDro(string detail, string codeNo, int nameId = 0)
        {
            DataTable dt = EvraNia.Function.Function.MainTable(
                "SELECT TOP 1 * FROM dbo.pmnam WHERE codeno=@codeno AND ISNULL(changedt,'')='' AND (@nameid=0 OR nameid=@nameid) ORDER BY nameid DESC",
                new SqlParameter("@codeno", codeNo ?? ""), new SqlParameter("@nameid", nameId));
            return dt.Rows.Count == 0 ? null : dt.Rows[0];
        }

        /// <summary>
        /// The client's current address ("Address": by address id and type, 0 for any) or bank
        /// ("Bank": by bank id, 0 for any) row; null when there is none.
        /// </summary>
        public DataRow GetClientDetailAddressDro(string detail, string codeNo, int id, int type)
        {
            DataTable dt;
            if (detail == "Bank")
                dt = EvraNia.Function.Function.MainTable(
                    "SELECT TOP 1 * FROM dbo.pmbnk WHERE CodeNo=@codeno AND ISNULL(changedt,'')='' AND (@id=0 OR Bankid=@id) ORDER BY Bankid",
                    new SqlParameter("@codeno", codeNo ?? ""), new SqlParameter("@id", id));
            else
                dt = EvraNia.Function.Function.MainTable(
                    "SELECT TOP 1 * FROM dbo.pmadd WHERE codeno=@codeno AND ISNULL(changedt,'')='' AND (@id=0 OR addressid=@id) AND (@typ=0 OR addresstyp=@typ) ORDER BY addressid",
                    new SqlParameter("@codeno", codeNo ?? ""), new SqlParameter("@id", id), new SqlParameter("@typ", type));
            return dt.Rows.Count == 0 ? null : dt.Rows[0];
        }
    }
}
