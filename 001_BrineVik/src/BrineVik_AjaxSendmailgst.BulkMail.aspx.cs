/*
 * Builds a table of clients who have an email address and loads it into the GST database for
 * usp_gst_setmail. The rows come from the client-wise report, or from the filed or pending return
 * lists when the mailhtm query value is 2 or 3. Selected fields are copied into an in-memory
 * table. That table is bulk-loaded into a tempdb table that is recreated on each run, and then the
 * stored procedure runs with qtype 5. Print_ClientWisereport reads two marker files in the
 * application root: startMail.txt forces the GST flag to "1", and lastMail.txt supplies entries
 * that are turned into a quoted list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Collections.Specialized;
using System.Data.SqlClient;
using EvraNia;
using EvraNia.CommFunctions;

public partial class BrineVik_AjaxSendmailgst : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{



    private void setbulkdata()
    {
        // The starting rows come from the client-wise report for formData's gstflag value. They
        // are replaced below when mailhtm is 2 or 3, so every source must supply Email, GSTIN,
        // codeno, cPhone, name, birth, namecont and panno columns.
        DataTable dt = Print_ClientWisereport(formData["gstflag"].ToString()).Tables[0];


        // Column order here must match the CREATE TABLE statement further down, because
        // SqlBulkCopy without column mappings pairs columns by position.
        DataTable dtM = new DataTable();
        dtM.Columns.Add("CodeNo");
        dtM.Columns.Add("sname");
        dtM.Columns.Add("panno");
        dtM.Columns.Add("Email");
        dtM.Columns.Add("dob");
        dtM.Columns.Add("Phone");
        dtM.Columns.Add("EmailSend");
        dtM.Columns.Add("gstin");
        dtM.Columns.Add("firmname");
        dtM.Columns.Add("namecont");
        dtM.Columns.Add("athtm");
        dtM.Columns.Add("Templatename");
        dtM.Columns.Add("filingdate");

        DataRow dr = null;
        string Templatename = "";
        if (Request.QueryString["Templatename"] != null) Templatename = Request.QueryString["Templatename"].ToString().Trim();
        // Case and surrounding spaces are ignored, so "consultant id" becomes Template1 and "OTP
        // Forwarder" becomes Template2; any other value is stored as given.
        if (Templatename.Trim().ToUpper() == "Consultant ID".Trim().ToUpper()) Templatename = "Template1";
        if (Templatename.Trim().ToUpper() == "OTP Forwarder".Trim().ToUpper()) Templatename = "Template2";
        string mailhtm = "0";
        if (Request.QueryString["mailhtm"] != null) mailhtm = Request.QueryString["mailhtm"].ToString().Trim();

        // mailhtm 2 or 3 swaps the row source completely, and the report fetched above is then
        // discarded.
        if (mailhtm == "2") dt = get_Returnfiled(true).Tables[0];
        if (mailhtm == "3") dt = get_ReturnPending(true).Tables[0];
        string filingdt = "";
        bool bStart = true;
        foreach (DataRow drM in dt.Rows)
        {
            string Email = drM["Email"].ToString().Trim();
            // Rows with a blank Email are skipped and never reach the temp table.
            if (Email.Trim() != "")
            {
                // getfirmname is called once for each kept row, and its result fills firmname.
                string firmname = getfirmname();
                string GSTIN = drM["GSTIN"].ToString().Trim();

                string codeno = drM["codeno"].ToString().Trim();
                string Phone = drM["cPhone"].ToString().Trim();

                string sname = drM["name"].ToString().Trim();
                string dob = drM["birth"].ToString().Trim();
                string namecont = drM["namecont"].ToString().Trim();
                // A non-empty birth value is parsed with the current culture and rewritten as
                // dd/MM/yyyy; a value that cannot be parsed throws and stops the whole run.
                if (dob.Trim() != "") dob = Convert.ToDateTime(dob).ToString("dd/MM/yyyy");


                // filingdt is declared outside the loop. When the source has no filingdate column,
                // it stays empty for all rows.
                if (dt.Columns.Contains("filingdate"))
                {
                    filingdt = drM["filingdate"].ToString().Trim();
                    if (filingdt.Trim() != "") filingdt = Convert.ToDateTime(filingdt).ToString("dd/MM/yyyy");
                }
                string panno = drM["panno"].ToString().Trim();
                // bStart is set to true before the loop and never changed, so each row with an
                // email is added.
                if (bStart)
                {
                    dr = dtM.NewRow();
                    dr["CodeNo"] = codeno;
                    dr["Phone"] = Phone;
                    dr["sname"] = sname;
                    dr["dob"] = dob;


                    dr["filingdate"] = filingdt;


                    dr["panno"] = panno;

                    dr["Email"] = Email;
                    dr["EmailSend"] = Email;
                    dr["gstin"] = GSTIN;
                    dr["firmname"] = firmname;
                    dr["namecont"] = namecont;
                    // athtm holds 1 only when mailhtm is exactly "1" and 0 otherwise; the bulk
                    // copy converts the string into the temp table's int column.
                    if (mailhtm.Trim() == "1")
                        dr["athtm"] = mailhtm;
                    else
                        dr["athtm"] = "0";
                    dr["Templatename"] = Templatename;

                    dtM.Rows.Add(dr);

                }
            }
        }

        Database dbGst = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

        string connstr = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

        string tablestr = "tbltmpGST";

        // The DROP runs inside TRY/CATCH so a missing table is not an error. The table is then
        // recreated empty, which discards rows left from any earlier run.
        string qry = "BEGIN TRY" + "\t" + "EXEC ('DROP Table [tempdb].[dbo].[" + tablestr + "]') END TRY" +
           " BEGIN CATCH END CATCH " +
            " CREATE TABLE [tempdb].[dbo].[" + tablestr + "](" +
            "[CodeNo] [varchar](50) NULL,[sname] [varchar](200) NULL,[panno] [varchar](50) NULL,[Email] [varchar](50) NULL,[dob] [varchar](50) NULL,[Phone] [varchar](50) NULL," +
            "[EmailSend] [varchar](50) NULL,[gstin] [varchar](50) NULL,[firmname] [varchar](200) NULL,[namecont] [varchar](50) NULL,athtm int, [Templatename] [varchar](100) NULL,[filingdate] [varchar](50) NULL)";


        DbCommand cmdtempclient = dbGst.GetSqlStringCommand(qry);
        // int.MaxValue lets the statement run without a practical time limit.
        cmdtempclient.CommandTimeout = int.MaxValue;
        dbGst.ExecuteNonQuery(cmdtempclient);
        // The bulk copy opens its own connection from connstr, separate from dbGst.
        using (SqlBulkCopy SqlBulkCopy02 = new SqlBulkCopy(connstr))
        {

            SqlBulkCopy02.DestinationTableName = "tempdb.." + tablestr;
            SqlBulkCopy02.WriteToServer(dtM);
            SqlBulkCopy02.Close();

            // The procedure runs only after WriteToServer has finished, so it sees the complete
            // set of rows just loaded.
            DbCommand cmdt = dbGst.GetStoredProcCommand("usp_gst_setmail");
            dbGst.AddInParameter(cmdt, "@qtype", DbType.Int32, 5);
            cmdt.CommandTimeout = int.MaxValue;

            dataConnSQLGST ds = new dataConnSQLGST();
            ds.ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, cmdt);

        }

    }


    /// <summary>
    /// Writes the content to the response and ends it.
    /// </summary>
    /// <param name="content">Content.</param>
    private void writeToEnd(string content)
    {

        // Clear drops anything already buffered, so the reply holds only content.
        Response.Clear();
        Response.Write(content);
        Response.End();

    }

    private bool checkStartMail()
    {
        // Returns true only when startMail.txt exists in the application root; the file's contents
        // are not read.
        bool bStart = false;
        string filepath = HttpContext.Current.Server.MapPath("~/");
        string mlfilepath = System.IO.Path.Combine(filepath, "startMail.txt");
        if (System.IO.File.Exists(mlfilepath))
            bStart = true;
        return bStart;

    }


    #region Client Wise Report
    public DataSet Print_ClientWisereport( string gstflag)
    {
        // The marker file overrides whatever gstflag the caller passed.
        if (checkStartMail()) gstflag = "1";
        dataConnSQL dsub = new dataConnSQL(sSoftwares.SOFTWARE_CMS);
        Database MyDB = dsub.entDb;
        DbCommand cmd = null;
        DataSet ds = null;
        string allsoftware = lastMailString();
        // Convert.ToInt32 turns a missing userid session value into 0.
        int UserId = Convert.ToInt32(Session["userid"]);

        cmd = MyDB.GetStoredProcCommand("usp_Mst_GetCodewiseclientRPT");
        MyDB.AddInParameter(cmd, "@rtptp", DbType.Int16, 15);

        // An empty list is passed as an empty string; otherwise it is wrapped in parentheses, so
        // 'A','B' becomes ('A','B').
        if (allsoftware.Trim() != "")
            allsoftware = "(" + allsoftware + ")";
        MyDB.AddInParameter(cmd, "@softstr", DbType.String, allsoftware);
        MyDB.AddInParameter(cmd, "@gstflag", DbType.String, gstflag);

        MyDB.AddInParameter(cmd, "@UserId", DbType.String, UserId.ToString());
        MyDB.AddInParameter(cmd, "@cmsassid", DbType.Int16, CoUserSettings.UserAssociationId);
        ds = new dataConnSQLGST().FillDataset(MyDB, 0, 0, cmd);
        return ds;
    }
    #endregion

    /// <summary>
    /// Turns lastMail.txt into a quoted, comma-separated list: it drops the first character, turns
    /// tildes into commas and skips empty entries. The content ~A~B yields 'A','B', and a missing
    /// or blank file yields an empty string.
    /// </summary>
    private string lastMailString()
    {
        string returnstr = "";
        string filepath = HttpContext.Current.Server.MapPath("~/");
        string mlfilepath = System.IO.Path.Combine(filepath, "lastMail.txt");
        if (System.IO.File.Exists(mlfilepath))
            returnstr = System.IO.File.ReadAllText(mlfilepath);
        if (returnstr.Trim() != "")
            returnstr = returnstr.Substring(1);
        returnstr = returnstr.Replace("~", ",");
        string toreturnstr = "";
        string[] strarr = returnstr.Split(',');
        for (int t = 0; t < strarr.Length; t++)
        {
            if (strarr[t].Trim() != "")
                toreturnstr = toreturnstr + ",'" + strarr[t] + "'";
        }
        if (toreturnstr.Trim() != "")
            toreturnstr = toreturnstr.Substring(1);
        return toreturnstr;
    }
    private string responseJSON = string.Empty;
    private string UtilInstal = "1";

}
