using System;
using System.Web;
using GSTExtLib;
using GSTRJson;

/// <summary>
/// The GSTR-9/9A/4X annual return handler of BrineVik/Gstr9/ (formGstr9.htm, form_Gstr9A.htm,
/// formGtr4X.htm), as Annexure1 hosts GSTRAnnx1: GSTR9_ashx for the session's company (none
/// answers 401), the request's year and exeType.
/// </summary>
public class BrineVik_Gstr9_Gstr9 : IHttpHandler, System.Web.SessionState.IRequiresSessionState
{
    public void ProcessRequest(HttpContext context)
    {
        if (context.Session["GstCodeNo"] == null)
        {
            context.Response.StatusCode = 401;
            return;
        }
        GSTR9_ashx handler = new GSTR9_ashx(context.Request.Params["year"], context.Session["GstCodeNo"].ToString(), context.Request.Params, Convert.ToInt32(context.Request.Params["exeType"]), DB.ID);
        handler.contxt = context;
        handler.PageLoad();
    }

    public bool IsReusable
    {
        get
        {
            return false;
        }
    }
}
