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

        /// <summary>
        /// Reports an event of a soft id (an error, a count) to the maker's service (CMS) for the
        /// consultant's account: posted to the appSetting CmsReportUrl, or, with none set or the
        /// service not answering, written to the mail log.
        /// </summary>
        public static void sendErrorReportToCMS(string cmsUserId, int softId, string message, DateTime time, string subject, string module)
        {
            string url = EvraNia.Function.Function.Setting("CmsReportUrl", "");
            if (url != "")
            {
                try
                {
                    System.Collections.Specialized.NameValueCollection v = new System.Collections.Specialized.NameValueCollection();
                    v.Add("userid", cmsUserId ?? "");
                    v.Add("softid", softId.ToString());
                    v.Add("message", message ?? "");
                    v.Add("time", time.ToString("yyyy-MM-dd HH:mm:ss"));
                    v.Add("subject", subject ?? "");
                    v.Add("module", module ?? "");
                    using (System.Net.WebClient wc = new System.Net.WebClient())
                        wc.UploadValues(url, v);
                    return;
                }
                catch (System.Net.WebException)
                {
                }
            }
            EvraNia.CoMailer.Comm.WriteLog("CMS report " + subject + "/" + module + " (" + softId + ", " + cmsUserId + "): " + message);
        }
    }

    /// <summary>Settings of the signed-in user.</summary>
    public class CoUserSettings
    {
        /// <summary>The settings of one user.</summary>
        public class seTtings
        {
            public int UserId;

            /// <summary>The user's association (firm) id; 0 for none.</summary>
            public int AssId;
        }

        /// <summary>The settings of the user: the association id is the signed-in user's
        /// (UserAssociationId), whose id the callers pass.</summary>
        public seTtings getUserSetting(int userId)
        {
            seTtings s = new seTtings();
            s.UserId = userId;
            s.AssId = UserAssociationId;
            return s;
        }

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
        /// Records that the signed-in user opened a client's code (none for a list of clients) in a
        /// form (tbl_co_CodeAccessLog of the main database); a failure to record does not stop the page.
        /// </summary>
        public static void AddCodeAccessLog(int formId, int softId, string codeNo = "")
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
