/*
 * On load, stores a fixed code number in session state and then redirects the browser to the setup
 * utility page with a fixed year in the query string.
 */
using System;
using System.Web.UI;

namespace BrineVik
{
    public partial class BrineVik_PreLoadPG : System.Web.UI.Page
    {
        protected System.Web.Profile.DefaultProfile Profile
        {
            get
            {
                return (System.Web.Profile.DefaultProfile)Context.Profile;
            }
        }
        protected System.Web.HttpApplication ApplicationInstance
        {
            get
            {
                return this.Context.ApplicationInstance;
            }
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            // The document request page returns without output when this session key is missing,
            // so it must be set first.
            Session["GstCodeNo"] = "10000379";
            Response.Redirect("Setup/Utility.html?YearId=2018");
        }
    }
}
