/*
 * Sends a document kept in session to the browser as a download. The name comes from the flnm
 * query value, overridden by session FileNm, which is removed after one use. A .pdf or .xls
 * extension picks the content type, otherwise text/plain. With a json query key, session
 * DocContent is sent as text under a name built from the client's GSTIN, year and period.
 * Otherwise DocContent is cast to bytes, removed from session and written as an attachment.
 */
using System;
using System.Data;
using System.IO;


public class BrineVik_OpenDocs : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string sFilename = "Document";
        string dFilename = "";
        string ctype = "text/plain";
        int i_yr = 0;
        int i_pd = 0;

        if (Request.QueryString["year"] != null)
            i_yr = Int32.Parse(Request.QueryString["year"].ToString());

        if (Request.QueryString["period"] != null)
            i_pd = Int32.Parse(Request.QueryString["period"].ToString());

        if (Request.QueryString["flnm"] != null)
            sFilename = Request.QueryString["flnm"].ToString().Trim();

        if (Session["FileNm"] != null)
        {
            sFilename = Session["FileNm"].ToString();
            Session.Remove("FileNm");
        }

        if (Path.GetExtension(sFilename.ToLower()) == ".pdf") ctype = "application/pdf";
        if (Path.GetExtension(sFilename.ToLower()) == ".xls") ctype = "application/vnd.ms-excel";

        //for JSON FILE
        if (Request.QueryString["json"] != null)
        {
            sFilename = "gstr1Json_" + Session["GstCodeNo"].ToString() + ".json";

            if (Request.QueryString["flnm"] != null)
                sFilename = Request.QueryString["flnm"].ToString().Trim();

            EvraNia.Coffice objcoffice = new EvraNia.Coffice();

            DataRow details = objcoffice.GetClientDetailDro("Name", Session["GstCodeNo"].ToString(), 0);
            string gstin = details["GSTIN"].ToString();

            // Periods 1 to 3 move the year forward, e.g. year 2017 with period 2 gives 2018.
            if (i_pd >= 1 && i_pd <= 3) i_yr++;

            string prd = "";

            // Period is zero-padded to two digits, e.g. 2 becomes "02"; a period of 0 adds
            // nothing.
            if (i_pd > 0 && i_pd <= 9)
                prd = "0" + i_pd.ToString();
            else if (i_pd > 9)
                prd = i_pd.ToString();

            // E.g. no flnm, GSTIN X, year 2017, period 2 gives "gstr1Json_<code>_X_201802.json",
            // which is upper-cased when sent.
            dFilename = sFilename.Replace(".json", "") + "_" + gstin + "_" + i_yr.ToString() + prd + ".json";

            OpenJson(dFilename.ToUpper(), Session["DocContent"].ToString());
        }
        else
        {
            // Unlike the JSON branch, DocContent is removed here after reading, so it is served
            // once.
            byte[] FileBytes = (byte[])System.Web.HttpContext.Current.Session["DocContent"];
            Session.Remove("DocContent");

            string header = "attachment;filename=" + sFilename;
            Response.Clear();
            Response.Buffer = true;
            Response.ContentType = ctype;
            Response.AddHeader("Content-Disposition", header);
            Response.BinaryWrite(FileBytes);
            Response.End();
        }
    }

    private void OpenJson(string sFilename, string retval)
    {
        Response.Clear();
        Response.ContentType = "text/plain";

        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + sFilename + "\"");
        Response.Flush();
        Response.Write(retval);
        Response.End();
    }
}
