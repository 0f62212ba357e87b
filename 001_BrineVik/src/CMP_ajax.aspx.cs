/*
 * Handles the AJAX requests for one page, choosing an action from the RqType query value and
 * calling the usp_ngst_cmp08 procedure with a different QType for each action. Page_Load first
 * checks the session and then builds a per-request dataConnSQL for the AssYear year. Reads reply
 * with JSON. Writes reply with the affected-row count followed by dcn.LastError. Each reply goes
 * out through SendResponse, which ends the response.
 */
using EvraNia.CommFunctions;
using GSTExtLib;
using System;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;

public partial class BrineVik_GSTR4_cmp_ajax : System.Web.UI.Page
{
    NameValueCollection q;
    dataConnSQL dcn;
    string AssYear;
    string sCodeNo;
    string Period;
    string head1 = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        // The query string is copied into a writable collection because SAVEDATA later changes
        // ColId in place.
        q = new NameValueCollection(Request.QueryString);
        
        // SendResponse calls Response.End, which stops the request, so a LOGOUT reply skips
        // everything below. When rqby is "chrome", the code number is taken from the query and
        // stored in the session, so no GstCodeNo session value is needed beforehand.
        if (Session["UserId"] == null)
            SendResponse("LOGOUT");
        else if (q["rqby"] == "chrome")
            Session["GstCodeNo"] = q["codeno"];
        else if (Session["GstCodeNo"] == null)
            SendResponse("LOGOUT");

        if (q.Count > 0)
        {
            int iexe = 0;
            AssYear = q["AssYear"];
            sCodeNo = Session["GstCodeNo"].ToString();
            Period = q["Period"];
            dcn = new dataConnSQL(DB.ID, Convert.ToInt32(AssYear));

            switch (q["RqType"])
            {
                // The remark from the procedure's second result table, or "0" when that table is
                // missing or empty, is stored in head1 and sent as the "head1" response header.
                // Only the first table is serialized here.
                case "GETDATA":

                    DataSet ds = dcn.FillDataset("usp_ngst_cmp08", "@QType~@codeno~@Period", new object[] { 1, sCodeNo, Period });
                    DataTable dt = ds.Tables[0];

                    string lremark = "0";
                    if (ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
                        lremark = ds.Tables[1].Rows[0]["remark"].ToString();
                    head1 = lremark;


                    string sRes = getJSON(dt);
                    SendResponse(sRes);
                    break;

                // Same read as GETDATA, but the whole DataSet goes into the JSON.
                case "GETDATA01":

                    DataSet dset = dcn.FillDataset("usp_ngst_cmp08", "@QType~@codeno~@Period", new object[] { 1, sCodeNo, Period });

                    string lremark01 = "0";
                    if (dset.Tables.Count > 1 && dset.Tables[1].Rows.Count > 0)
                        lremark01 = dset.Tables[1].Rows[0]["remark"].ToString();
                    head1 = lremark01;

                    string sRes01 = getJSON(dset);
                    SendResponse(sRes01);
                    break;

                case "SAVELINK":

                    string rLink = q["link"];
                    iexe =dcn.ExecNonQry("usp_ngst_cmp08", "@QType~@codeno~@Period~@ColId",new object[]{4 ,sCodeNo ,Period ,rLink});
                    SendResponse(iexe.ToString() + dcn.LastError);
                    break;

                // Saving column "camt" also writes the same value under "samt". The reply then
                // holds only the second call's count.
                case "SAVEDATA":
                    iexe = dcn.ExecNonQry("usp_ngst_cmp08", "@QType~@codeno~@Period~@ColId~@ColVal~@stype", new object[] { 2, sCodeNo, Period, q["ColId"], cVal(q["CellText"]), q["stype"] });

                    if (q["ColId"] == "camt")
                    {
                        q["ColId"] = "samt";
                        iexe = dcn.ExecNonQry("usp_ngst_cmp08", "@QType~@codeno~@Period~@ColId~@ColVal~@stype", new object[] { 2, sCodeNo, Period, q["ColId"], cVal(q["CellText"]), q["stype"] });
                    }

                    SendResponse(iexe.ToString() + dcn.LastError);
                    break;

                case "SAVEXML":

                    // The posted body is read as a JSON DataSet. The set and its first table are
                    // renamed so that GetXml produces <d><t>…</t></d> for QType 22.
                    string DData = Request.Form[0];

                    DataSet dsDR = (DataSet)Newtonsoft.Json.JsonConvert.DeserializeObject(DData, typeof(DataSet));
                    dsDR.DataSetName = "d";
                    dsDR.Tables[0].TableName = "t";
                    DData = dsDR.GetXml();

                    iexe = dcn.ExecNonQry("usp_ngst_cmp08", "@QType~@codeno~@Period~@xmldt", new object[] { 22, sCodeNo, Period, DData });

                    SendResponse(iexe.ToString() + dcn.LastError);
                    break;
            }
        }
    }

    private string cVal(object vvl)
    {
        double dbl;
        string result = "";
        try { dbl = Convert.ToDouble(vvl);result = dbl.ToString(); }
        catch { return "0"; }
        return result;
    }
    /// <summary>
    /// Clears any buffered output and adds the current head1, which is "" unless a GETDATA read set
    /// it. Response.End then stops the page.
    /// </summary>
    private void SendResponse(string sVal)
    {
        Response.Clear();
        Response.AddHeader("head1", head1);
        Response.Write(sVal);
        Response.End();
    }


    /// <summary>
    /// Produces compact JSON that keeps null values as explicit nulls.
    /// </summary>
    private string getJSON(object DsJ)
    {
        JsonSerializerSettings jsSet = new JsonSerializerSettings();
        jsSet.Formatting = Newtonsoft.Json.Formatting.None;
        jsSet.NullValueHandling = NullValueHandling.Include;
        return Newtonsoft.Json.JsonConvert.SerializeObject(DsJ, jsSet);
    }
}
