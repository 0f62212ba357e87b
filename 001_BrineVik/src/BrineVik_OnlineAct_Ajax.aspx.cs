/*
 * Handles AJAX calls chosen by an "action" parameter and answers each one with a small JSON
 * string. "checkautonumber" asks a stored procedure for a document number using the session's
 * party code. "updateeinven" records an e-invoice enablement status for a GSTIN, either on the
 * party table or as a single supplier row. Each branch finishes through writeToEnd, which ends the
 * request, so nothing after that call runs.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Specialized;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Data;
using EvraNia.CommFunctions;

public partial class BrineVik_OnlineAct_Ajax : System.Web.UI.Page
{
    NameValueCollection nvc;
    string action;
    string codeno;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Marks the response as cacheable only at the server, so clients are told not to store it.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        // Request.Params merges the query string, form, cookies and server variables, so
        // parameters may arrive by GET or by POST.
        nvc = new NameValueCollection(Request.Params);
        action = nvc["action"];
        // Response.End inside writeToEnd stops the request here, so a missing action never reaches
        // the switch.
        if (string.IsNullOrEmpty(action)) writeToEnd("Invalid use of url !");

        // A missing session entry throws on ToString and leaves codeno null, which checkautonumber
        // then reports as an expired session.
        try { codeno = Session["GstCodeNo"].ToString(); }
        catch (Exception) { codeno = null; }

        switch (action)
        {
            case "updateeinven":
                updateeinven();
                break;
            case "checkautonumber":
                checkautonumber();
                break;
            default: writeToEnd("->"); break;
        }
    }

    private void checkautonumber()
    {
        string ret = string.Empty;
        string doc_no = "";
        int localInvNum = 0;
        // finyear picks the year database for dataConnSQL; text that is not a number leaves it 0.
        int.TryParse(nvc["finyear"].ToString(), out localInvNum);
        if (string.IsNullOrEmpty(codeno)) writeToEnd("{ \"status\":\"failed\", \"data\":\"Session expired\" }");
        try
        {
            dataConnSQL DS = new dataConnSQL(GSTExtLib.DB.ID, localInvNum);
            // The ~-separated parameter names and the value array are listed in the same order,
            // with codeno first.
            doc_no = DS.ExecSclrQry("usp_gst_einv_checkautonumber", "@codeno~@invoiceFlag~@invoiceType~@supply_type~@BillWary"
                , new object[] { codeno, nvc["invoiceFlag"].ToString(), nvc["invoiceType"].ToString(), nvc["supply_type"].ToString(), nvc["BillWary"].ToString() });
            ret = "{\"status\":\"success\", \"data\":\"" + doc_no + "\" }";
        }
        catch (Exception ex)
        {
            ret = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
        }

        writeToEnd(ret);
    }

    private void updateeinven()
    {
        string ret = string.Empty;

        try
        {
            string status = "No";
            // The four checks run in order and the last match wins; text containing none of the
            // phrases stays "No". Contains is case-sensitive, so "E-invoicing IS ENABLED" also
            // stays "No".
            if (nvc["status"].ToString().Contains("are not enabled")) status = "No";
            if (nvc["status"].ToString().Contains("are enabled")) status = "Yes";
            if (nvc["status"].ToString().Contains("is enabled")) status = "Yes";
            if (nvc["status"].ToString().Contains("is not enabled")) status = "No";

            // "Party" updates the existing tbl_gst_pinfo row for the GSTIN, and no matching row
            // means nothing changes. Any Actfor other than Party or Supplier writes nothing but
            // still reports success.
            if (nvc["Actfor"].ToString()=="Party")
            {
                dataConnSQL DScon = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                string strqry = "";
                string statusstr = nvc["status"].ToString();
                strqry = "update tbl_gst_pinfo set lasteinvEnGetTime=@getTime,lasteinvEnStatus=@status,einvEn=@einvEn  where gstin=@gstin";
                // getTime is today's date as text: day, abbreviated month and four-digit year,
                // with the month name taken from the current culture.
                DScon.ExecuteNonQuery(strqry, CommandType.Text, new SqlParameter[] {
                    new SqlParameter("@getTime", DateTime.Today.ToString("dd-MMM-yyyy")),
                    new SqlParameter("@status", statusstr),
                    new SqlParameter("@einvEn", status),
                    new SqlParameter("@gstin", nvc["gstin"] ?? "") });
            }
            else if (nvc["Actfor"].ToString() == "Supplier")
            {
                dataConnSQL DScon = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                string q = "";
                string statusstr = nvc["status"].ToString();
                // The delete and the insert run in one batch, so after each call the supplier
                // keeps a single row for its GSTIN_UID.
                q = "delete from tbl_gst_SuppRecEinvEn where GSTIN_UID=@gstin ";
                q += " insert into tbl_gst_SuppRecEinvEn (GSTIN_UID,lasteinvEnGetTime,lasteinvEnStatus,einvEn) ";
                q = q + " select @gstin,@getTime,@status,@einvEn ";
                DScon.ExecuteNonQuery(q, CommandType.Text, new SqlParameter[] {
                    new SqlParameter("@gstin", nvc["gstin"] ?? ""),
                    new SqlParameter("@getTime", DateTime.Today.ToString("dd-MMM-yyyy")),
                    new SqlParameter("@status", statusstr),
                    new SqlParameter("@einvEn", status) });
            }

            ret = "{\"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            ret = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
        }
        writeToEnd(ret);
    }

    private void writeToEnd(string content)
    {
        // Clear drops anything already buffered, so the client receives only this content; End
        // then stops the request.
        Response.Clear();
        Response.Write(content);
        Response.End();
    }
}
