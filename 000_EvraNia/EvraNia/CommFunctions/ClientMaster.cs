using System.Web;

namespace EvraNia.CommFunctions
{
    /// <summary>The client being worked on in the web session.</summary>
    public static class ClientMaster
    {
        /// <summary>The branch of the client chosen in the session ("BranchId"); 0, the head
        /// office, when none is chosen.</summary>
        public static int BranchId
        {
            get
            {
                HttpContext c = HttpContext.Current;
                object v = c != null && c.Session != null ? c.Session["BranchId"] : null;
                int id;
                return v != null && int.TryParse(v.ToString(), out id) ? id : 0;
            }
        }
    }
}
