using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace EvraNia
{
    /// <summary>The program's own settings (appSettings IsOnline, IsTMPLApplicable).</summary>
    public static class CoSettings
    {
        /// <summary>True when the program runs as the online (hosted) edition.</summary>
        public static bool IsOnline
        {
            get { return EvraNia.Function.Function.Setting("IsOnline", "false").ToLower() == "true"; }
        }

        /// <summary>True when the template (TMPL) features apply.</summary>
        public static bool IsTMPLApplicable
        {
            get { return EvraNia.Function.Function.Setting("IsTMPLApplicable", "false").ToLower() == "true"; }
        }
    }

    /// <summary>Settings of the signed-in user.</summary>
    public static class CoUserSettings
    {
        /// <summary>The user's association id: the session's "UserAssociationId", else the
        /// appSetting of that name, else 0.</summary>
        public static int UserAssociationId
        {
            get
            {
                HttpContext c = HttpContext.Current;
                object v = c != null && c.Session != null ? c.Session["UserAssociationId"] : null;
                int id;
                int.TryParse(v != null ? v.ToString() : EvraNia.Function.Function.Setting("UserAssociationId", "0"), out id);
                return id;
            }
        }
    }

    /// <summary>
    /// The consultant's account at the maker's service (CMS): appSettings CmsUserId, CmsPassword,
    /// CmsDomain; and the master setup row (Mast_Setup of the main database).
    /// </summary>
    public static class CMSSettings
    {
        public static string CmsUserId
        {
            get { return EvraNia.Function.Function.Setting("CmsUserId", ""); }
        }

        public static string CmsPassword
        {
            get { return EvraNia.Function.Function.Setting("CmsPassword", ""); }
        }

        public static string CmsDomain
        {
            get { return EvraNia.Function.Function.Setting("CmsDomain", ""); }
        }

        /// <summary>The master setup (mail footer and the like) as the first table.</summary>
        public static DataSet Mast_Setup()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(EvraNia.Function.Function.MainTable("SELECT TOP 1 * FROM dbo.Mast_Setup"));
            return ds;
        }
    }

    /// <summary>Access records and licensed years of the user.</summary>
    public static class UserPermission
    {
        /// <summary>
        /// Records that the signed-in user opened a client's code in a form (tbl_co_CodeAccessLog
        /// of the main database); a failure to record does not stop the page.
        /// </summary>
        public static void AddCodeAccessLog(int formId, int softId, string codeNo)
        {
            HttpContext c = HttpContext.Current;
            string user = c != null && c.Session != null && c.Session["UserId"] != null ? c.Session["UserId"].ToString() : "";
            try
            {
                using (SqlConnection cn = new SqlConnection(EvraNia.Function.Function.ConnectionStringFor(EvraNia.Function.Function.MainDatabaseName)))
                using (SqlCommand cmd = new SqlCommand("INSERT INTO dbo.tbl_co_CodeAccessLog (FormId, SoftId, CodeNo, UserId, AccessTime) VALUES (@FormId, @SoftId, @CodeNo, @UserId, GETDATE())", cn))
                {
                    cmd.Parameters.AddWithValue("@FormId", formId);
                    cmd.Parameters.AddWithValue("@SoftId", softId);
                    cmd.Parameters.AddWithValue("@CodeNo", codeNo ?? "");
                    cmd.Parameters.AddWithValue("@UserId", user);
                    cn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                EvraNia.CoMailer.Comm.WriteLog("AddCodeAccessLog: " + ex.Message);
            }
        }

        /// <summary>The latest year whose database is installed for the soft id (0 for none).</summary>
        public static int getInstalledSwYear(int softId)
        {
            DataTable dt = EvraNia.Function.Function.MainTable("SELECT MAX([Year]) FROM dbo.tbl_co_AppDatabases WHERE SoftId=@SoftId",
                new SqlParameter("@SoftId", softId));
            return dt.Rows.Count == 0 || dt.Rows[0][0] == DBNull.Value ? 0 : Convert.ToInt32(dt.Rows[0][0]);
        }
    }
}
