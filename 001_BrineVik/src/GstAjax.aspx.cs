/*
 * Holds per-request state for an ASP.NET page with read-write session access, starting with empty
 * tables and collections and zeroed balances, and exposes the context's profile and application
 * instance.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.SessionState;

public partial class Gst_GstAjax : System.Web.UI.Page, IRequiresSessionState
{
    private NameValueCollection RequestValues = new NameValueCollection();

    private DataTable Gstr1Table = new DataTable();

    private DataTable Gstr2Table = new DataTable();

    private DataTable CHALLAN = new DataTable();

    private DataView GSTR1_view;
    private DataView GSTR2_view;

    Dictionary<string, decimal> currentMonthHomeSummary = new Dictionary<string, decimal>();

    /// <summary>
    /// ASP.NET creates a new page instance for each request, so these balances start at zero every
    /// time.
    /// </summary>
    private decimal BalLiabilityIGST = 0;
    private decimal BalLiabilityCGST = 0;
    private decimal BalLiabilitySGST = 0;
    private decimal BalLiabilityCESS = 0;

    protected DefaultProfile Profile
    {
        get
        {
            // The cast throws InvalidCastException if the configured profile is not a
            // DefaultProfile.
            return (DefaultProfile)Context.Profile;
        }
    }

    protected HttpApplication ApplicationInstance
    {
        get
        {
            return Context.ApplicationInstance;
        }
    }
}
