using System.Data;
using System.Data.SqlClient;

namespace EvraNia
{
    /// <summary>
    /// The client (company) master of the main database (soft id 0): pmnam holds one row per
    /// client code, pmadd its addresses (addresstyp 1 principal, 8 branch, ...), pmbnk its banks.
    /// A row whose changedt is set has been replaced or removed.
    /// </summary>
    public class Coffice
    {
        static DataTable Fill(string sql, params SqlParameter[] prms)
        {
            return EvraNia.Function.Function.MainTable(sql, prms);
        }

        static DataRow First(DataTable dt)
        {
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>The current client master row ("Name": pmnam) of the code, else null.</summary>
        public DataRow GetClientDetailDro(string Type, string CodeNo, int Year)
        {
            return First(ClientDetail(CodeNo));
        }

        public DataRow GetClientDetailDro(string Type, string CodeNo)
        {
            return GetClientDetailDro(Type, CodeNo, 0);
        }

        /// <summary>The client master rows of the code, as a reader; OnlyCurrent leaves out replaced rows.</summary>
        public IDataReader GetClientDetail(string Type, string CodeNo, int Year, bool OnlyCurrent)
        {
            DataTable dt = OnlyCurrent ? ClientDetail(CodeNo)
                : Fill("select * from dbo.pmnam where codeno=@codeno", new SqlParameter("@codeno", CodeNo));
            return dt.CreateDataReader();
        }

        static DataTable ClientDetail(string CodeNo)
        {
            return Fill("select * from dbo.pmnam where codeno=@codeno and isnull(changedt,'')=''", new SqlParameter("@codeno", CodeNo));
        }

        /// <summary>
        /// "Address": the address Id of the code (any when Id is 0) of type AddrType (any when 0);
        /// "Bank": the bank Id of the code (the first current one when Id is 0). Null when none.
        /// </summary>
        public DataRow GetClientDetailAddressDro(string Type, string CodeNo, int Id, int AddrType)
        {
            if (Type == "Bank")
            {
                if (Id > 0)
                    return First(Fill("select * from dbo.pmbnk where codeno=@codeno and bankid=@id",
                        new SqlParameter("@codeno", CodeNo), new SqlParameter("@id", Id)));
                return First(Fill("select * from dbo.pmbnk where codeno=@codeno and isnull(changedt,'')='' order by bankid",
                    new SqlParameter("@codeno", CodeNo)));
            }
            string sql = "select * from dbo.pmadd where codeno=@codeno";
            if (Id > 0) sql += " and addressid=@id";
            else sql += " and isnull(changedt,'')=''";
            if (AddrType > 0) sql += " and addresstyp=@typ";
            sql += " order by addresstyp, addressid";
            return First(Fill(sql, new SqlParameter("@codeno", CodeNo), new SqlParameter("@id", Id), new SqlParameter("@typ", AddrType)));
        }

        /// <summary>The current principal address of the code.</summary>
        public DataRow GetClientDetailAddressDro(string CodeNo)
        {
            DataRow dr = GetClientDetailAddressDro("Address", CodeNo, 0, 1);
            return dr ?? GetClientDetailAddressDro("Address", CodeNo, 0, 0);
        }

        /// <summary>Every address of the code with its type (addressid, addresstyp, changedt).</summary>
        public DataTable GetClientAddTypeWithID(string CodeNo)
        {
            return Fill("select addressid, addresstyp, changedt from dbo.pmadd where codeno=@codeno order by addresstyp, addressid",
                new SqlParameter("@codeno", CodeNo));
        }
    }
}
