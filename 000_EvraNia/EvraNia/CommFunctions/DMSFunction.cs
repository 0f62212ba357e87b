using System;
using System.Data.SqlClient;

namespace EvraNia.CommFunctions
{
    /// <summary>
    /// Document management (DMS): records the files the program keeps for a client (returns,
    /// certificates, request/response files) in tbl_dms_DocDetail, and queues request JSON in
    /// tbl_dms_DocQueries, both of the main database.
    /// </summary>
    public class DMSFunction
    {
        private static int Execute(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection cn = new SqlConnection(EvraNia.Function.Function.ConnectionStringFor(EvraNia.Function.Function.MainDatabaseName)))
            using (SqlCommand cmd = new SqlCommand(sql, cn))
            {
                foreach (SqlParameter p in parameters)
                {
                    if (p.Value == null) p.Value = DBNull.Value;
                    cmd.Parameters.Add(p);
                }
                cn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        private const string InsertDetail =
            "INSERT INTO dbo.tbl_dms_DocDetail (CodeNo, DocType, DocYear, Category, FileName, FilePath, Flag, QtrNo, DocName, Period, EntryDate) " +
            "VALUES (@CodeNo, @DocType, @DocYear, @Category, @FileName, @FilePath, @Flag, @QtrNo, @DocName, @Period, GETDATE())";

        /// <summary>Records a GST document of a client (quarter and period 0 when not for one).</summary>
        public int InsertDocDetailGst(string codeNo, string docType, string year, string category, string fileName,
            string filePath, string flag, int qtrNo, string docName, int period)
        {
            return Execute(InsertDetail,
                new SqlParameter("@CodeNo", codeNo), new SqlParameter("@DocType", docType), new SqlParameter("@DocYear", year),
                new SqlParameter("@Category", category), new SqlParameter("@FileName", fileName), new SqlParameter("@FilePath", filePath ?? ""),
                new SqlParameter("@Flag", flag), new SqlParameter("@QtrNo", qtrNo), new SqlParameter("@DocName", docName ?? ""),
                new SqlParameter("@Period", period));
        }

        /// <summary>Records a document of a client for a form and period.</summary>
        public int InsertDocDetail(string codeNo, string docType, string year, string category, string fileName,
            string filePath, string flag, int period, string formName)
        {
            return InsertDocDetailGst(codeNo, docType, year, category, fileName, filePath, flag, 0, formName, period);
        }

        /// <summary>Records a file kept under the category's folder (no path, form or period).</summary>
        public int InsertDocDetail(string codeNo, string docType, string year, string category, string fileName)
        {
            return InsertDocDetailGst(codeNo, docType, year, category, fileName, "", "N", 0, "", 0);
        }

        /// <summary>Queues a request (its JSON under the file name) for the client.</summary>
        public int InsertDocQueries(string codeNo, string qryType, string year, string fileName, string json)
        {
            return Execute("INSERT INTO dbo.tbl_dms_DocQueries (CodeNo, QryType, DocYear, FileName, JsonText, EntryDate) " +
                "VALUES (@CodeNo, @QryType, @DocYear, @FileName, @JsonText, GETDATE())",
                new SqlParameter("@CodeNo", codeNo), new SqlParameter("@QryType", qryType), new SqlParameter("@DocYear", year),
                new SqlParameter("@FileName", fileName), new SqlParameter("@JsonText", json));
        }
    }
}
