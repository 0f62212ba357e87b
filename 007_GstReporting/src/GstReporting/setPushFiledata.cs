/*
 * Keeps one text file per session under ~/brinevik/format, named pushfile_ followed by the
 * session's GstCodeNo value. set_file overwrites that file, get_file returns its contents or an
 * empty string when it is absent, and Clear_file deletes it while ignoring every error. set_file
 * and get_file throw if the session has no GstCodeNo.
 */
using System.Web;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Web.Configuration;
using System.IO;
namespace GstReporting
{
    public class setPushFiledata
    {
        public setPushFiledata() { }
        public void set_file(string str)
        {
            string id = HttpContext.Current.Session["GstCodeNo"].ToString();
            File.WriteAllText(HttpContext.Current.Server.MapPath("~/brinevik/format/pushfile_" + id + ".txt"), str);
        }
        public string get_file()
        {
            string rsp = "";
            string id = HttpContext.Current.Session["GstCodeNo"].ToString();
            string path = HttpContext.Current.Server.MapPath("~/brinevik/format/pushfile_" + id + ".txt");
            if (File.Exists(path))
            {
                rsp= File.ReadAllText(path);
            }
            return rsp;
        }
        public void Clear_file()
        {
            try
            {
                string id = HttpContext.Current.Session["GstCodeNo"].ToString();
                string path = HttpContext.Current.Server.MapPath("~/brinevik/format/pushfile_" + id + ".txt");
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch { }
        }
    }
}
