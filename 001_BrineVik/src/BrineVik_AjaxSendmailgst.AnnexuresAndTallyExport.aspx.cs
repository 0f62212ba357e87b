/*
 * Builds printable RTF reports and XML export files for the GST code number held in
 * Session["GstCodeNo"], reading options from the query string, the posted request body and
 * formData. Most print_ methods share one flow: load data through helper queries, look up the
 * client name, and pass the data and the WordReport\clt.rtf template path to a GstReporting
 * renderer. They then keep the RTF text in Session["sFilename"] and Session["sRtfVal"] and write
 * it to the response, or write an "E01" message when the data has no rows. The makepushfile
 * methods fetch invoice or debit/credit note data through an export object (objTEx), write XML
 * into the folder that CreateTallyExDir returns, and report that folder through
 * setpushpath.pushfpath. The remaining helpers run mismatch and template stored procedures, trim
 * invoice tables to a date range, compute period start and end dates, and shape state and party
 * lists.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Collections.Specialized;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GSTExtLib;
using EvraNia.CommFunctions;
public partial class BrineVik_AjaxSendmailgst : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
   
    /// <summary>
    /// to print gstr9 Annexture
    /// </summary>
    private void print_GSTR9Annex()
    {
        DataTable dtAnnexureTB2 = null;
        String json;
        int start;
        int end;
        string data;
        // The try covers only the reading and patching of the posted body, so a bad body leaves
        // the annexure table null without stopping the report.
        try
        {
            // The body is JSON for a table. The steps below rewrite the first value of irt, iamt,
            // camt, samt, crt and srt in the raw text before parsing, so that a whole number gains
            // a decimal point. Json.NET picks each DataTable column's type from the first row's
            // value, so a value like 18 would give an integer column that later values such as
            // 250.5 could not fit.
            json = new StreamReader(Request.InputStream).ReadToEnd();
            // The value is the text between the key and the next ," after it. For example, in
            // [{"irt":18,"iamt":250.5,... start points at "irt":, end points at the comma before
            // "iamt", and data is "18". "irt" is matched without a leading comma, so it is found
            // even as the first key of an object.
            start = json.IndexOf("\"irt\":", 0);
            end = json.IndexOf(",\"", start + 1);
            data = json.Substring(start + "\"irt\":".Length, end - (start + "\"irt\":".Length));
            // Only values without a '.' are rewritten: null or an empty value becomes 0.0, 18
            // becomes 18.0, and 250.5 is left unchanged. Because IndexOf starts at 0, only the
            // first occurrence in the whole body is patched.
            if (data.IndexOf(".") < 0)
            {
                if (data == "null" || data == "")
                    data = "0.0";
                else
                    data = data + ".0";
                // Rebuilds the text from the part up to the key, the new value, and the original
                // rest starting at the ",". The next search starts again at 0, so the change in
                // length does not matter.
                json = json.Substring(0, start + "\"irt\":".Length) + data + json.Substring(end);
            }

            // Same rewrite for iamt. The leading comma in the search text keeps a longer key that
            // ends in iamt from matching. If the key is missing, IndexOf returns -1 and Substring
            // throws, and the catch then leaves the table null.
            start = json.IndexOf(",\"iamt\":", 0);
            end = json.IndexOf(",\"", start + 1);
            data = json.Substring(start + ",\"iamt\":".Length, end - (start + ",\"iamt\":".Length));
            if (data.IndexOf(".") < 0)
            {
                if (data == "null" || data == "")
                    data = "0.0";
                else
                    data  = data + ".0";
                json = json.Substring(0, start + ",\"iamt\":".Length) + data + json.Substring(end);
            }

            // Same rewrite for camt.
            start = json.IndexOf(",\"camt\":", 0);
            end = json.IndexOf(",\"", start + 1);
            data = json.Substring(start + ",\"camt\":".Length, end - (start + ",\"camt\":".Length));
            if (data.IndexOf(".") < 0)
            {
                if (data == "null" || data == "")
                    data = "0.0";
                else
                    data = data + ".0";
                json = json.Substring(0, start + ",\"camt\":".Length) + data + json.Substring(end);
            }

            // Same rewrite for samt.
            start = json.IndexOf(",\"samt\":", 0);
            end = json.IndexOf(",\"", start + 1);
            data = json.Substring(start + ",\"samt\":".Length, end - (start + ",\"samt\":".Length));
            if (data.IndexOf(".") < 0)
            {
                if (data == "null" || data == "")
                    data = "0.0";
                else
                    data = data + ".0";
                json = json.Substring(0, start + ",\"samt\":".Length) + data + json.Substring(end);
            }

            // Same rewrite for crt.
            start = json.IndexOf(",\"crt\":", 0);
            end = json.IndexOf(",\"", start + 1);
            data = json.Substring(start + ",\"crt\":".Length, end - (start + ",\"crt\":".Length));
            if (data.IndexOf(".") < 0)
            {
                if (data == "null" || data == "")
                    data = "0.0";
                else
                    data = data + ".0";
                json = json.Substring(0, start + ",\"crt\":".Length) + data + json.Substring(end);
            }

            // Same rewrite for srt, the last of the six patched keys.
            start = json.IndexOf(",\"srt\":", 0);
            end = json.IndexOf(",\"", start + 1);
            data = json.Substring(start + ",\"srt\":".Length, end - (start + ",\"srt\":".Length));
            if (data.IndexOf(".") < 0)
            {
                if (data == "null" || data == "")
                    data = "0.0";
                else
                    data = data + ".0";
                json = json.Substring(0, start + ",\"srt\":".Length) + data + json.Substring(end);
            }
            
            // Json.NET turns the patched array of objects into a DataTable with one column per
            // key.
            dtAnnexureTB2 = (DataTable)JsonConvert.DeserializeObject(json, (typeof(DataTable)));

        }
        catch (Exception)
        {
            // A body that cannot be read, a missing key or malformed JSON all end here. The report
            // is still built from the database data, with a null annexure table passed to the
            // renderer.
            dtAnnexureTB2 = null;
        }
        
        string strRTFContent = "";
        GstReporting.GSTR9Annexure print2A = new GstReporting.GSTR9Annexure();
        // Session["GstCodeNo"] must be set, or ToString throws. AssYear goes through
        // Convert.ToInt16, so it must be a whole number within the Int16 range.
        string gstGuID = Session["GstCodeNo"].ToString();
        int assYear = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        // dsItem supplies the main report data. dsPart supplies the annexure rows, and its first
        // table is appended to dsItem below.
        DataSet dsItem = GetPinfoData(gstGuID, assYear);
        DataSet dsPart = LoadAnnexureGSTR9(gstGuID, assYear.ToString());

        // Only the first table of dsItem decides whether there is anything to print. An empty
        // table skips the client lookup and the renderer.
        if (dsItem.Tables[0].Rows.Count > 0)
        {
            EvraNia.Coffice objC = new EvraNia.Coffice();
            DataRow drClient = objC.GetClientDetailDro("Name", gstGuID, 0);
            String cName = drClient["Name"].ToString();

            DataTable dt = dsPart.Tables[0];
            // The copy is needed because a DataTable that already belongs to dsPart cannot be
            // added to a second DataSet. The copy becomes the last table of dsItem, after the
            // tables GetPinfoData returned.
            dsItem.Tables.Add(dt.Copy());

            DataTable dtSupplier = get_suppdetail();
            // The mst_id, RowSrNo and rInfo query values must all be present, or ToString throws.
            // This is the one variant that also passes the supplier table from get_suppdetail.
            strRTFContent = print2A.print_GSTR9Annexure(Server.MapPath(".\\WordReport") + "\\clt.rtf", dsItem, assYear, cName, gstGuID, Request.QueryString["mst_id"].ToString(), Request.QueryString["RowSrNo"].ToString(), Request.QueryString["rInfo"].ToString(), dtAnnexureTB2, dtSupplier);
        }
        else
            strRTFContent = "E01 There is no record available to print";
        // The file name and RTF text are kept in the session as well as written below, so a later
        // request can read them back.
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = strRTFContent;

        Response.Clear();
        Response.Write(strRTFContent);
        // Response.End finishes the response after the write. On ASP.NET under .NET Framework it
        // does this by aborting the thread, so no code in the caller runs afterwards.
        Response.End();
    }
    /// <summary>
    /// to print gstr9 Part A Annexture
    /// </summary>
    private void print_GSTR9AAnnex()
    {
        DataTable dtAnnexureTB2 = null;
        String json = new StreamReader(Request.InputStream).ReadToEnd();
        // Unlike print_GSTR9Annex, the body is parsed as it is, with no numeric rewrite and no
        // catch, so malformed JSON throws out of this method.
        dtAnnexureTB2 = (DataTable)JsonConvert.DeserializeObject(json, (typeof(DataTable)));
        string strRTFContent = "";
        GstReporting.GSTR9AAnnexure print2A = new GstReporting.GSTR9AAnnexure();
        string gstGuID = Session["GstCodeNo"].ToString();
        int assYear = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        DataSet dsItem = GetPinfoData(gstGuID, assYear);
        DataSet dsPart = LoadAnnexureGSTR9(gstGuID, assYear.ToString());

        if (dsItem.Tables[0].Rows.Count > 0)
        {
            EvraNia.Coffice objC = new EvraNia.Coffice();
            DataRow drClient = objC.GetClientDetailDro("Name", gstGuID, 0);
            String cName = drClient["Name"].ToString();

            DataTable dt = dsPart.Tables[0];
            // The same copy-and-append step as print_GSTR9Annex, placing the first annexure table
            // last in dsItem.
            dsItem.Tables.Add(dt.Copy());
            // This variant passes no supplier table.
            strRTFContent = print2A.print_GSTR9AAnnexure(Server.MapPath(".\\WordReport") + "\\clt.rtf", dsItem, assYear, cName, gstGuID, Request.QueryString["mst_id"].ToString(), Request.QueryString["RowSrNo"].ToString(), Request.QueryString["rInfo"].ToString(), dtAnnexureTB2);
        }
        else
            strRTFContent = "E01 There is no record available to print";
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = strRTFContent;
        Response.Clear();
        Response.Write(strRTFContent);
        Response.End();
    }
    /// <summary>
    /// to print gstr4 /annexture A
    /// </summary>
    private void print_GSTR4XAnnex()
    {
        DataTable dtAnnexureTB2 = null;
        String json = new StreamReader(Request.InputStream).ReadToEnd();

        // The body is parsed without patching or a catch, as in print_GSTR9AAnnex.
        dtAnnexureTB2 = (DataTable)JsonConvert.DeserializeObject(json, (typeof(DataTable)));
        string strRTFContent = "";
        GstReporting.GSTR4XAnnexure print2A = new GstReporting.GSTR4XAnnexure();
        string gstGuID = Session["GstCodeNo"].ToString();
        int assYear = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        DataSet dsItem = GetPinfoData(gstGuID, assYear);
        DataSet dsPart = LoadAnnexureGSTR9(gstGuID, assYear.ToString());

        if (dsItem.Tables[0].Rows.Count > 0)
        {
            EvraNia.Coffice objC = new EvraNia.Coffice();
            DataRow drClient = objC.GetClientDetailDro("Name", gstGuID, 0);
            String cName = drClient["Name"].ToString();

            DataTable dt = dsPart.Tables[0];
            dsItem.Tables.Add(dt.Copy());
            // This variant also uses the GSTR9 annexure load for dsPart, with a different
            // renderer.
            strRTFContent = print2A.print_GSTR4XAnnexure(Server.MapPath(".\\WordReport") + "\\clt.rtf", dsItem, assYear, cName, gstGuID, Request.QueryString["mst_id"].ToString(), Request.QueryString["RowSrNo"].ToString(), Request.QueryString["rInfo"].ToString(), dtAnnexureTB2);
        }
        else
            strRTFContent = "E01 There is no record available to print";
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = strRTFContent;
        Response.Clear();
        Response.Write(strRTFContent);
        Response.End();
    }
    /// <summary>
    /// Runs usp_gst_MismatchReportGSTR1 through the dataConnSQL helper. Parameter names are given
    /// as one "~"-separated list, matched by position to the values that follow. The only
    /// difference from GSTR1Mismatch is that showopt is fixed to "ShowUS" instead of coming from
    /// ShowGSTComapre. Any exception, such as a missing or non-numeric year, is swallowed, and the
    /// DataSet is returned as filled so far, possibly empty.
    /// </summary>
    private DataSet GSTR1Mismatch_2(string invtype)
    {
        DataSet dtResult = new DataSet();
        try
        {
            string formNo = "";
            if (Request.QueryString["FormNo"] != null)
                formNo = Request.QueryString["FormNo"];
            // The year value both selects the database (through GSTExtLib.DB.ID) and is sent as
            // @finyear.
            int periodFinID = int.Parse(Request.QueryString["year"]);
            string period = Request.QueryString["period"];
            string form = "B2B";
            string supplyType = Request.QueryString["supplytype"];
            string Matchfilter = "D";
            if (Request.QueryString["Matchfilter"] != null)
                Matchfilter = Request.QueryString["Matchfilter"];
            string showopt = "ShowUS";
            EvraNia.CommFunctions.dataConnSQL objConn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, periodFinID);
            // ITCRVSL is sent to the procedure as ITCRVSL1. Every other invtype is passed
            // unchanged.
            if (invtype == "ITCRVSL") invtype = "ITCRVSL1";
            string gstno = Session["GstCodeNo"].ToString();
            dtResult = objConn.FillDataset("usp_gst_MismatchReportGSTR1", "@codeno~@purpose~@finyear~@period~@invtype~@supplytype~@Matchfilter~@showopt~@formNo", gstno, form, periodFinID, period, invtype, supplyType, Matchfilter, showopt, formNo);
            // Names up to three result tables table1, table2 and table3 so readers can find them
            // by name. With no result table, Tables[0] throws and the catch returns the empty
            // DataSet.
            dtResult.Tables[0].TableName = "table1";
            if (dtResult.Tables.Count > 1) dtResult.Tables[1].TableName = "table2";
            if (dtResult.Tables.Count > 2) dtResult.Tables[2].TableName = "table3";
        }
        catch (Exception)
        {
        }
        return dtResult;
    }
    /// <summary>
    /// Runs the same mismatch procedure over its own SqlConnection with explicit SqlParameters.
    /// showopt comes from the ShowGSTComapre query value, which may be null. Errors are swallowed
    /// as in GSTR1Mismatch_2.
    /// </summary>
    private DataSet GSTR1Mismatch(string invtype)
    {
        DataSet dtResult = new DataSet();
        try
        {
            string formNo = "";
            if (Request.QueryString["FormNo"] != null)
                formNo = Request.QueryString["FormNo"];

            string gstno = Session["GstCodeNo"].ToString();
            int periodFinID = int.Parse(Request.QueryString["year"]);
            string period = Request.QueryString["period"];
            string form = "B2B";
            string supplyType = Request.QueryString["supplytype"];
            string Matchfilter = "D";
            if (Request.QueryString["Matchfilter"] != null)
                Matchfilter = Request.QueryString["Matchfilter"];
            string showopt = Request.QueryString["ShowGSTComapre"];
            // The connection string comes from the year-specific database entry.
            string connectionString = new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, periodFinID).ConnectionStringWithoutCredentials;
            using (SqlConnection cn = new SqlConnection(connectionString))
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand("usp_gst_MismatchReportGSTR1", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@codeno", gstno));
                cmd.Parameters.Add(new SqlParameter("@purpose", form));
                cmd.Parameters.Add(new SqlParameter("@finyear", periodFinID));
                cmd.Parameters.Add(new SqlParameter("@period", period));
                if (invtype == "ITCRVSL") invtype = "ITCRVSL1";
                cmd.Parameters.Add(new SqlParameter("@invtype", invtype));
                cmd.Parameters.Add(new SqlParameter("@supplytype", supplyType));
                cmd.Parameters.Add(new SqlParameter("@Matchfilter", Matchfilter));
                cmd.Parameters.Add(new SqlParameter("@showopt", showopt));
                cmd.Parameters.Add(new SqlParameter("@formNo", formNo));
                // int.MaxValue seconds gives the procedure practically unlimited time before the
                // client gives up.
                cmd.CommandTimeout = int.MaxValue;
                // The fill runs through dataConnSQLGST, using the command that is bound to the
                // open connection cn.
                new dataConnSQLGST().Fill(cmd, dtResult);
                dtResult.Tables[0].TableName = "table1";
                if (dtResult.Tables.Count > 1) dtResult.Tables[1].TableName = "table2";
                if (dtResult.Tables.Count > 2) dtResult.Tables[2].TableName = "table3";
                cn.Close();
            }
        }
        catch (Exception)
        {
        }
        return dtResult;
    }
    /// <summary>
    /// Removes an email template by name through usp_Mst_getEmailTemplatedata with qrytype
    /// "removebyname". The name comes from the Templatename query value, trimmed. When that value
    /// is absent, "0" is sent as the name. softid is passed as the fixed value 16.
    /// </summary>
    private void deleteTemplateByName()
    {
        string strTName = "0";
        if (Request.QueryString["Templatename"] != null)
            strTName = Request.QueryString["Templatename"].ToString().Trim();
        EvraNia.CommFunctions.dataConnSQL objConn = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        Microsoft.Practices.EnterpriseLibrary.Data.Database DB1 = objConn.entDb;
        System.Data.Common.DbCommand DC = null;
        DC = DB1.GetStoredProcCommand("usp_Mst_getEmailTemplatedata");
        DB1.AddInParameter(DC, "@qrytype", DbType.String, "removebyname");
        DB1.AddInParameter(DC, "@TemplateName", DbType.String, strTName);
        DB1.AddInParameter(DC, "@softid", DbType.Int16, 16);
        new dataConnSQLGST().ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, DC);
    }
    /// <summary>
    /// Drops rows of the passed table whose idt date falls outside formData datefrom..dateto. It
    /// edits that same table in place and returns it. First it reads recipient names tagged 'R' and
    /// supplier names tagged 'S' for the session's code into dtable, inside a transaction, and
    /// closes the connection in the finally block.
    /// </summary>
    private DataTable RemoveDataFilter(DataTable tableInvoiceList)
    {
        string datefrom = "";
        string dateto = "";
        string stype = formData["supply_type"];
        // formData["year"] must be numeric; it selects the year's database.
        int yearid = int.Parse(formData["year"]);
        String cname1 = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, yearid);
        SqlConnection cn = new SqlConnection(cname1);
        cn.Open();
        SqlTransaction trnx = cn.BeginTransaction();
        string guidid = Session["GstCodeNo"].ToString();
        string str1 = "select autoid,name,'R' stype from tbl_gst_RecipientsDtl where codeNo=@codeNo union all select autoid,name,'S' stype from tbl_gst_SuppliersDtl where codeNo=@codeNo ";
        SqlCommand cmd = new SqlCommand(str1, cn, trnx);
        cmd.Parameters.AddWithValue("@codeNo", guidid);
        SqlDataAdapter sda = new SqlDataAdapter(cmd);
        DataTable dtable = new DataTable("invoices");
        try
        {
            sda.Fill(dtable);
            trnx.Commit();
        }
        finally
        {
            cn.Close();
        }
        if (formData["datefrom"] != null)
            datefrom = formData["datefrom"].ToString();
        if (formData["dateto"] != null)
            dateto = formData["dateto"].ToString();

        DataTable dtable1 = tableInvoiceList;
         string idt = "";
        // Walking from the last row down means RemoveAt does not shift rows that have not been
        // visited yet, so no row is skipped.
        for (int i = dtable1.Rows.Count - 1; i >= 0; i--)
        {
            idt = dtable1.Rows[i]["idt"].ToString();
            dtable1.Rows[i]["cname"].ToString();
                // Filtering happens only when both dates are given; otherwise the table is
                // returned untouched. When both are set, a row with a blank idt is removed too.
                // Example: range 01-04 to 30-06 of one year, idt 15-07 of that year gives removal;
                // idt 30-06 is kept, because the ends are inclusive.
                if (datefrom.Trim() != "" && dateto.Trim() != "")
                    if (idt.Trim() != "")
                    {
                        // Convert.ToDateTime uses the server's current culture, so idt and the
                        // form dates must follow its day and month order. Text that is not a date
                        // throws.
                        if (Convert.ToDateTime(idt) < Convert.ToDateTime(datefrom) || Convert.ToDateTime(idt) > Convert.ToDateTime(dateto))
                            dtable1.Rows.RemoveAt(i);
                    }
                    else
                        dtable1.Rows.RemoveAt(i);
        }
        return dtable1;
    }

    /// <summary>
    /// The same date trimming as RemoveDataFilter, keyed on the note date column nt_dt, with no
    /// database read.
    /// </summary>
    private DataTable RemoveDataFilterDRCR(DataTable tableInvoiceList)
    {
        string datefrom = "";
        string dateto = "";
        if (formData["datefrom"] != null)
            datefrom = formData["datefrom"].ToString();
        if (formData["dateto"] != null)
            dateto = formData["dateto"].ToString();

        DataTable dtable1 = tableInvoiceList;
        string idt = "";
        for (int i = dtable1.Rows.Count - 1; i >= 0; i--)
        {
            idt = dtable1.Rows[i]["nt_dt"].ToString();
            dtable1.Rows[i]["cname"].ToString();
                if (datefrom.Trim() != "" && dateto.Trim() != "")
                    if (idt.Trim() != "")
                    {
                        if (Convert.ToDateTime(idt) < Convert.ToDateTime(datefrom) || Convert.ToDateTime(idt) > Convert.ToDateTime(dateto))
                            dtable1.Rows.RemoveAt(i);
                    }
                    else
                        dtable1.Rows.RemoveAt(i);
        }
        return dtable1;
    }

    /// <summary>
    /// Writes an XML export for one kind of document, chosen by the opsel and optionid query
    /// values, and reports the folder through setpushpath.pushfpath. opsel "inv" handles invoices
    /// and "drcr" handles notes; each uses the in-page list for optionid 1 or 2 and the export
    /// object's stored query otherwise. "rec" and "adj" act only with optionid 3 or 4 respectively.
    /// </summary>
    private void  makepushfileforinvoice()
    {
        string gstcodeNo = Session["GstCodeNo"].ToString();
        int finyear = int.Parse(formData["year"]);
        int period = int.Parse(formData["period"]);
        string amendment = formData["amendment"];
        string supplytype = formData["supply_type"];
        TallyExport objTEx = new TallyExport(gstcodeNo, finyear);
        // Flag value 1 on the export object here; the sale/purchase exports below set it to 0.
        objTEx.setinvoiceflag = 1;
        string opsel = "";
        int optionid = 0;
        string opntion = Convert.ToString(Request.QueryString["optionid"]).Trim();
        // optionid is parsed only when opsel is present and optionid is not blank. Otherwise opsel
        // stays "" and no branch loads data.
        if (Request.QueryString["opsel"] != null && opntion != "")
        {
            opsel = Request.QueryString["opsel"].Trim();
            optionid = Convert.ToInt32(opntion);
        }
        DataSet dsTemp = new DataSet();
        // The fetch branch and the XML branch further down must stay paired. For example, opsel
        // "inv" with optionid 1 loads getInvoiceData here and writes with makexml_new, while any
        // other optionid loads get_invoicedata_inv and writes with CreateInvoice_Xml.
        if (opsel == "inv")
            if (optionid == 1)
                dsTemp = getInvoiceData();
            else
                dsTemp = objTEx.GetAdvRcvData("get_invoicedata_inv",gstcodeNo, finyear,period,supplytype,amendment, formData["datefrom"], formData["dateto"],"");
        else if (opsel == "drcr")
            if (optionid == 2)
                dsTemp = getDCNoteListInvoice();
            else
                dsTemp = objTEx.GetAdvRcvData("get_dcnotedata_inv", gstcodeNo, finyear, period, supplytype, amendment,formData["datefrom"], formData["dateto"],"");
        else if (opsel == "rec")
        {
            if (optionid == 3)
                dsTemp = objTEx.GetAdvRcvData("get_advrcvdata_inv", gstcodeNo, finyear, period, supplytype, amendment, formData["datefrom"], formData["dateto"],"");
        }
        else if (opsel == "adj")
        {
            if (optionid == 4)
                dsTemp = objTEx.GetAdvRcvData("get_advadjdata_inv", gstcodeNo, finyear, period, supplytype, amendment, formData["datefrom"], formData["dateto"],"");
        }
        string strRTFContent = "";
        EvraNia.Coffice objC = new EvraNia.Coffice();
        DataRow drClient = objC.GetClientDetailDro("Name", gstcodeNo, 0);
        String cName = drClient["Name"].ToString();
        string[] clientdtl = { cName, drClient["GSTIN"].ToString() };



        // The folder is created before the empty check, so it exists even when nothing is written.
        string folderName = CreateTallyExDir();

        // An unmatched opsel or optionid leaves dsTemp with no tables and ends here with the
        // not-found message.
        if (dsTemp.Tables.Count == 0)
        {
            strRTFContent = "Record(s) not found.";
            setpushpath.pushfpath = strRTFContent;
            return;
        }

        DataTable dtable = dsTemp.Tables[0];//invoice main
        // The party table passed to makexml_new and makexml_DCnote is null.
        DataTable dtableParty = null;
        {
            
                if (opsel == "inv")
                    if (optionid == 1)
                        strRTFContent = objTEx.makexml_new(folderName, gstcodeNo, cName, dtableParty, dtable, finyear, 13);
                    else
                        strRTFContent = objTEx.CreateInvoice_Xml(folderName, gstcodeNo, clientdtl, dsTemp, finyear, 13, 0);
                else if (opsel == "drcr")
                {
                    int formType = 0;
                    // FormType from formData is used only by CreateDCNote_Xml; the other writers
                    // get a fixed last argument.
                    if (formData["FormType"] != null)
                        formType = int.Parse(formData["FormType"]);
                    if (optionid == 2)
                        strRTFContent = objTEx.makexml_DCnote(folderName, gstcodeNo, cName, dtableParty, dtable, finyear, 13);
                    else
                        strRTFContent = objTEx.CreateDCNote_Xml(folderName, gstcodeNo, clientdtl, dsTemp, finyear, 13, formType);
                }
                else if (opsel == "rec")
                {
                    if (optionid == 3)
                        strRTFContent = objTEx.CreateAdvRcv_Xml(folderName, gstcodeNo, clientdtl, dsTemp, finyear, 13);
                }
                else if (opsel == "adj")
                {
                    if (optionid == 4)
                        strRTFContent = objTEx.CreateAdvAdj_Xml(folderName, gstcodeNo, clientdtl, dsTemp, finyear, 13);
                }
        }
        // Whatever the writer returned is replaced by the folder path message.
        strRTFContent = "Push file path at " + folderName;

        // Each backslash in the path is doubled, the escaped form a JSON or script string literal
        // needs for the path to survive.
        setpushpath.pushfpath = strRTFContent.Replace(@"\", @"\\");
    }
    /// <summary>
    /// Returns the first day of a period as "01-&lt;month name&gt;-&lt;year&gt;". Quarter codes 21
    /// to 24 map to their first month: 4, 7, 10 and 1. Months 4 to 12 fall in the given year and
    /// months 1 to 3 in the next. Example: p=24 and year Y give month 1 of Y+1.
    /// </summary>
    private string getStartDate(int p, int year)
    {
        GstReporting.clspcommon cc = new GstReporting.clspcommon();
        if (p == 21) p = 4;
        if (p == 22) p = 7;
        if (p == 23) p = 10;
        if (p == 24) p = 1;
        string mname = cc.Return_MonName(p);
        string startdt = "";
        int yr = p >= 4 && p <= 12 ? year : year + 1;
        startdt = "01-" + mname + "-" + yr;
        return startdt;
    }
    /// <summary>
    /// Returns the last day of a period, mapping quarter codes 21 to 24 to their last month: 6, 9,
    /// 12 and 3. Example: p=22 and year Y give month 9, 30 days, year Y. p=2 and year Y give
    /// February of Y+1, with 29 days when Y+1 is a leap year.
    /// </summary>
    private string getLastDate(int p, int year)
    {
        GstReporting.clspcommon cc = new GstReporting.clspcommon();
        if (p == 21) p = 6;
        if (p == 22) p = 9;
        if (p == 23) p = 12;
        if (p == 24) p = 3;

        string mname = cc.Return_MonName(p);
        string startdt = "";
        int yr = p >= 4 && p <= 12 ? year : year + 1;
        // DaysInMonth is called with the shifted year, so February's length follows the calendar
        // year it actually falls in.
        int days = DateTime.DaysInMonth(yr, p);
        startdt = (days < 10 ? "0" + days.ToString() : days.ToString()) + "-" + mname + "-" + yr;
        return startdt;
    }
    /// <summary>
    /// Exports sale or purchase invoices for the months periodfrom..periodto of formData. On
    /// success the XML goes to Session["gtallyxml"] and the folder to setpushpath.pushfpath. On
    /// failure a JSON status is written through writeToEnd and the session XML is cleared.
    /// </summary>
    private void makepushfileforsalepurchase()
    {
        string gstcodeNo = Session["GstCodeNo"].ToString();
        int finyear = int.Parse(formData["year"]);
        int invtype = 13;
        int pf = int.Parse(formData["periodfrom"]);
        int pt = int.Parse(formData["periodto"]);
        string amendment = "0";
        string supplytype = formData["supply_type"];
        TallyExport objTEx = new TallyExport(gstcodeNo, finyear);
        objTEx.setinvoiceflag = 0;

        // The whole year, 01-apr-Y through 31-mar-Y+1, is fetched. The period range is then
        // applied in memory to table 0 (invoices) and table 1 (parties).
        string startdt = "01-apr-" + finyear.ToString();
        string lastdate = "31-mar-" + (Convert.ToString(finyear + 1));
        DataSet dsTemp = objTEx.GetAdvRcvData("get_invoicedata_inv", gstcodeNo, finyear, invtype, supplytype, amendment, startdt, lastdate, "");
        int i = 0;
        DataView dv = dsTemp.Tables[1].DefaultView;
        DataView dv1 = dsTemp.Tables[0].DefaultView;
        string strfilt = "period >= " + pf + " and period <= " + pt;
        // A range that runs past March is split. For example, pf=10 and pt=2 give periods 10..12
        // or 1..2. A plain range such as pf=4, pt=6 uses the simple filter. pf=2 with pt=10
        // matches no period.
        if (pt <= 3 && pt >= 1 && pf > 3)
        {
            strfilt = " ((period >= " + pf + " and period <= 12) ";
            strfilt += " or (period >= 1 and period <= " + pt + "))";
        }
        dv.RowFilter = strfilt;
        dv1.RowFilter = strfilt;
        DataTable dt_party_detail = dv.ToTable();
        DataTable dt_invoice_detail = dv1.ToTable();

        DataView dv2 = dt_invoice_detail.DefaultView;
         string psrno = "";
        // Any party row with a blank desc blocks the export. For each such row, the matching
        // invoice (same invid and period) supplies its inum to the message.
        for (i = 0; i < dt_party_detail.Rows.Count; i++)
            if (dt_party_detail.Rows[i]["desc"].ToString().Trim() == "")
            {
                dv2.RowFilter = "invid=" + dt_party_detail.Rows[i]["invid"].ToString() + " and period = " + dt_party_detail.Rows[i]["period"].ToString();
                // Takes the first invoice matching that invid and period. Numbers are joined with
                // ", ", for example "INV1, INV7".
                psrno += psrno == "" ? dv2[0]["inum"].ToString() : ", " + dv2[0]["inum"].ToString();
            }
        if (psrno.Trim() != "")
        {
            Session["gtallyxml"] = "";
            psrno = "Can't make file because Stock item not found in some invoice. " + psrno;
            // The JSON is built by concatenation, so the message text goes into pushdata as it is.
            string dd1 = "{ \"status\":\"failed\", \"pushdata\":\"" + psrno + "\" }";
            writeToEnd(dd1);
            return;
        }

        string strRTFContent = "";
        EvraNia.Coffice objC = new EvraNia.Coffice();
        DataRow drClient = objC.GetClientDetailDro("Name", gstcodeNo, 0);
        String cName = drClient["Name"].ToString();
        string[] clientdtl = { cName, drClient["GSTIN"].ToString() };
        string folderName = CreateTallyExDir();
        if (dsTemp.Tables.Count == 0)
        {
            strRTFContent = "Record(s) not found.";
            Session["gtallyxml"] = "";
            string dd1 = "{ \"status\":\"failed\", \"pushdata\":\"" + strRTFContent + "\" }";
            writeToEnd(dd1);
            return;
        }
        DataSet dsTallyExport = new DataSet();
        // The order matters: filtered invoices become table 0 and filtered parties table 1, the
        // same layout as dsTemp. ToTable results belong to no DataSet, so they can be added
        // directly.
        dsTallyExport.Tables.Add(dt_invoice_detail);
        dsTallyExport.Tables.Add(dt_party_detail);
        // Tables 2 and 3 are copied only when dsTemp has more than two tables, because they still
        // belong to dsTemp.
        if (dsTemp.Tables.Count > 2)
        {
            DataTable dt = dsTemp.Tables[2];
            DataTable dt1 = dsTemp.Tables[3];
            dsTallyExport.Tables.Add(dt.Copy());
            dsTallyExport.Tables.Add(dt1.Copy());
        }
        int formType = 0;
        if (formData["FormType"] != null)
            formType = int.Parse(formData["FormType"]);
        // Outward supplies ("OUT", any case) use makexml_new2. Every other supply type uses
        // CreateInvoice_Xml with FormType.
        if (supplytype.ToUpper() == "OUT")
            strRTFContent = objTEx.makexml_new2(folderName, gstcodeNo, cName, dsTallyExport, finyear);
        else
            strRTFContent = objTEx.CreateInvoice_Xml(folderName, gstcodeNo, clientdtl, dsTallyExport, finyear, 13,formType);
        // The generated XML is kept in the session for a later request to read.
        Session["gtallyxml"] = strRTFContent;
        strRTFContent = "Push file path at " + folderName;
        setpushpath.pushfpath = strRTFContent.Replace(@"\", @"\\");
          
    }
    /// <summary>
    /// Exports debit/credit notes for the periodfrom..periodto range. The range is applied as a
    /// date window in the fetch, not as a filter in memory. Results and failures are reported the
    /// same way as in makepushfileforsalepurchase.
    /// </summary>
    private void makepushfileforsalepurchaseDRCR()
    {
        // Clearing first means any exit before the final assignment leaves no XML from an earlier
        // run in the session.
        Session["gtallyxml"] = "";
        string gstcodeNo = Session["GstCodeNo"].ToString();
        int finyear = int.Parse(formData["year"]);
        int invtype = 13;
        int pf = int.Parse(formData["periodfrom"]);
        int pt = int.Parse(formData["periodto"]);
        string amendment = "0";
        string supplytype = formData["supply_type"];
        TallyExport objTEx = new TallyExport(gstcodeNo, finyear);
        objTEx.setinvoiceflag = 0;

        // Quarter codes 21 to 24 are accepted here as well, through getStartDate and getLastDate.
        string startdt = getStartDate(pf, finyear);
        string lastdate = getLastDate(pt, finyear);
        DataSet dsTemp = objTEx.GetAdvRcvData("get_dcnotedata_inv", gstcodeNo, finyear, invtype, supplytype, amendment, startdt, lastdate, "");
        string strRTFContent = "";
        EvraNia.Coffice objC = new EvraNia.Coffice();
        DataRow drClient = objC.GetClientDetailDro("Name", gstcodeNo, 0);
        String cName = drClient["Name"].ToString();
        string[] clientdtl = { cName, drClient["GSTIN"].ToString() };
        string folderName = CreateTallyExDir();
        if (dsTemp.Tables.Count == 0)
        {
            strRTFContent = "Record(s) not found.";
            Session["gtallyxml"] = "";
            string dd1 = "{ \"status\":\"failed\", \"pushdata\":\"" + strRTFContent + "\" }";
            writeToEnd(dd1);
            return;
        }
        int formType = 0;
        if (formData["FormType"] != null)
            formType = int.Parse(formData["FormType"]);
        // "OUT" uses makexml_DCnote2. Other supply types use CreateDCNote_Xml with FormType.
        if (supplytype.ToUpper() == "OUT")
            strRTFContent = objTEx.makexml_DCnote2(folderName, gstcodeNo, cName, dsTemp, finyear);
        else
            strRTFContent = objTEx.CreateDCNote_Xml(folderName, gstcodeNo, clientdtl, dsTemp, finyear, 13, formType);
        Session["gtallyxml"] = strRTFContent;
        strRTFContent = "Push file path at " + folderName;
        setpushpath.pushfpath = strRTFContent.Replace(@"\", @"\\");
    }

    /// <summary>
    /// Needs Session["GstCodeNo"] and a numeric formData["year"]. Directory.CreateDirectory also
    /// builds any missing parent folders. The returned value is the physical path from MapPath, not
    /// the virtual one.
    /// </summary>
    private string CreateTallyExDir()
    {
        string gstcodeNo = Session["GstCodeNo"].ToString();
        int finyear = int.Parse(formData["year"]);
        string dirDes = "invoice";
        // The folder is ~/BrineVik/tallyFiles/{year}/{GST code}/invoice/ModifyEntries and is
        // shared by all export types for the same client and year.
        string dataPathG = String.Format("~/BrineVik/tallyFiles/{0}/{1}/{2}/ModifyEntries", finyear.ToString(), gstcodeNo, dirDes);
        string root2 = HttpContext.Current.Server.MapPath(dataPathG);
        if (!Directory.Exists(root2)) Directory.CreateDirectory(root2);

        return root2;
    }
    /// <summary>
    /// Returns a copy of the GST state list with state names in title case. The copy leaves the
    /// list held by the state-list source unchanged.
    /// </summary>
    private DataTable GetStateList()
    {
        TextInfo info = new CultureInfo("en-US", false).TextInfo;
        DataTable dtStateList = new GstComFun().GetGstStateList().Tables[0].Copy();
        dtStateList.AcceptChanges();
        foreach (DataRow dr in dtStateList.Rows)
            dr["StateName"] = info.ToTitleCase(dr["StateName"].ToString().ToLower());
        // AcceptChanges marks the renamed rows as unchanged, so the returned table carries no
        // pending edits.
        dtStateList.AcceptChanges();
        return dtStateList;
    }

    private DataTable getPartyListFor2A()
    {
        // With no argument, the party list uses the qrytype "GetData_BulkMail2a".
        return getPartyListFor2A("GetData_BulkMail2a");
    }
    /// <summary>
    /// Returns only the first table of the bulk-mail data for the given qrytype.
    /// </summary>
    private DataTable getPartyListFor2A(string qrytype)
    {
        DataSet dsTemp = GetData_BulkMail2a(qrytype);
        return dsTemp.Tables[0];
    }
    /// <summary>
    /// Builds a numbered list of distinct parties from the invoice data. Rows with the same cname
    /// but different ctin count as separate parties.
    /// </summary>
    private DataTable getPartyListForInvoice()
    {
        DataSet dsTemp = getInvoiceData();
         
        DataView dv1 = dsTemp.Tables[0].DefaultView;
        
        // Passing true makes ToTable keep one row per distinct pair of cname and ctin.
        DataTable ldt1 = dv1.ToTable(true, new string[] { "cname" ,"ctin"});


        DataTable tempcountview = new DataTable();

        tempcountview.Columns.Add("srno");
        tempcountview.Columns.Add("cname");
        tempcountview.Columns.Add("ctin");
        int cnnt = 0;

        // An empty filter selects every row, sorted by cname. srno is then numbered 1, 2, 3... in
        // that order, stored as text.
        DataRow[] dr = ldt1.Select("","cname");

        for (int i = 0; i < dr.Length; i++)
        {
            cnnt++;
            tempcountview.Rows.Add(new Object[] { cnnt.ToString(), dr[i]["cname"].ToString(),dr[i]["ctin"].ToString() });
        }
        return tempcountview;
    }

    /// <summary>
    /// Prints the invoice list as RTF. supply_type "OUT" and "IN" (any case) pick the renderer. Any
    /// other value writes an empty string.
    /// </summary>
    private void print_InvoiceData()
    {
        string strRTFContent = "";
        GstReporting.GstPrintReport objRTFIS = new GstReporting.GstPrintReport();
        DataSet dsTemp = getInvoiceData();

        if (dsTemp.Tables[0].Rows.Count > 0)
        {
            string gstCodeNo = Session["GstCodeNo"].ToString();
            EvraNia.Coffice objC = new EvraNia.Coffice();
            DataRow drClient = objC.GetClientDetailDro("Name", gstCodeNo, 0);
            String cName = drClient["Name"].ToString();

            // The year comes from formData, while sort1 and the dates come from the query string.
            // sort1 is 0 when absent, because Convert.ToInt16 of null gives 0.
            int transNo = int.Parse(formData["year"]);
            int sort1 = Convert.ToInt16(Request.QueryString["sort1"]);
            string datefrom = "";
            if (Request.QueryString["datefrom"] != null)
                datefrom = Request.QueryString["datefrom"].ToString();

            string dateto = "";
            if (Request.QueryString["dateto"] != null)
                dateto = Request.QueryString["dateto"].ToString();
            string dtfilter = "";
            // The caption is set only when both dates are given. The dates themselves are passed
            // to the renderer either way.
            if (datefrom.Trim() != "" && dateto.Trim() != "")
                dtfilter = "Between date from " + datefrom + " and " + dateto;

            string supplytype = "";
            if (Request.QueryString["supply_type"] != null)
                supplytype = Request.QueryString["supply_type"].ToString();
            if (supplytype.Trim().ToUpper() == "OUT")
            {
                objRTFIS.setsort = sort1;
                strRTFContent = objRTFIS.print_InvoiceData(Server.MapPath(".\\WordReport") + "\\clt.rtf", dsTemp, transNo, cName, gstCodeNo, dtfilter, datefrom, dateto);
            }
            if (supplytype.Trim().ToUpper() == "IN")
            {
                objRTFIS.setsort = sort1;
                strRTFContent = objRTFIS.print_InvoiceDataIN(Server.MapPath(".\\WordReport") + "\\clt.rtf", dsTemp, transNo, cName, gstCodeNo, dtfilter, datefrom, dateto);
            }
        }
        else
            strRTFContent = "E01 There is no record available to print";
        // Unlike the other print methods, this one does not clear the response or store the RTF in
        // the session before writing.
        Response.Write(strRTFContent);
        Response.End();
    }
    /// <summary>
    /// to print all return status
    /// </summary>
    private void print_ReturnFiledStatusAll()
    {
        string strRTFContent = "";
        GstReporting.GstPrintReport objRTFIS = new GstReporting.GstPrintReport();
        int transNo = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        // The period label runs from year to year + 1. For example, AssYear Y gives "Y-Y+1".
        string routPeriod = transNo.ToString() + "-" + Convert.ToString(transNo + 1);
        int formtype = Convert.ToInt16(Request.QueryString["formtype"].ToString());
        DataSet dsTemp = GetRetunrSatusAll(transNo, routPeriod, formtype);

        if (dsTemp.Tables[0].Rows.Count > 0)
        {
            objRTFIS.setrpttype = 11; //means filing status
            objRTFIS.setprintGroupwise = false;
            string gstCodeNo = Session["GstCodeNo"].ToString();
            EvraNia.Coffice objC = new EvraNia.Coffice();
            DataRow drClient = objC.GetClientDetailDro("Name", gstCodeNo, 0);
            String cName = drClient["Name"].ToString();
            strRTFContent = objRTFIS.print_ReturnStatusAll(Server.MapPath(".\\WordReport") + "\\clt.rtf", dsTemp, transNo, cName, gstCodeNo);
        }
        else
            strRTFContent = "E01 There is no record available to print";
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = strRTFContent;
        Response.Clear();
        Response.Write(strRTFContent);
        Response.End();
    }
    /// <summary>
    /// to print parties not eligible for input credit
    /// </summary>
    private void print_Partiesnoteligiblefor_InputCredit()
    {
        string strRTFContent = "";
        GstReporting.GstPrintReport objRTFIS = new GstReporting.GstPrintReport();
        string gstCodeNo = Session["GstCodeNo"].ToString();

        int transNo = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        string routPeriod = transNo.ToString() + "-" + Convert.ToString(transNo + 1);
        DataSet dsTemp = GetPartiesnotEligibleforInputCredit(transNo, gstCodeNo);
        if (dsTemp.Tables[0].Rows.Count > 0)
        {
            // Uses the same report type value as the filing status print.
            objRTFIS.setrpttype = 11;
            EvraNia.Coffice objC = new EvraNia.Coffice();
            DataRow drClient = objC.GetClientDetailDro("Name", gstCodeNo, 0);
            String cName = drClient["Name"].ToString();
            strRTFContent = objRTFIS.print_Partiesnoteligiblefor(Server.MapPath(".\\WordReport") + "\\clt.rtf", dsTemp, transNo, cName, gstCodeNo);
        }
        else
            strRTFContent = "E01 There is no record available to print";
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = strRTFContent;
        Response.Clear();
        Response.Write(strRTFContent);
        Response.End();
    }
    /// <summary>
    /// to print gstr3b offset liability
    /// </summary>
    private void print_GSTR3B_Offset_Liability()
    {
        string strRTFContent = "";
        GstReporting.GstPrintReport objRTFIS = new GstReporting.GstPrintReport();
        int transNo = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        string gstCodeNo = Session["GstCodeNo"].ToString();
        string strPeriod = "";
        if (Request.QueryString["period"] != null)
            strPeriod = Request.QueryString["period"].ToString().Trim();
        // The return period key is the period text followed by the year. For example, period "04"
        // with AssYear Y gives "04Y", which must match the returnperiod column exactly.
        string rtnPeriod = strPeriod + transNo.ToString();
        DataSet dsTemp = GetGSTR3B_Offset_Liability(transNo, gstCodeNo);

        // Only the rows selected for that period are passed to the renderer, as an array, not the
        // whole DataSet.
        DataRow[] dr = dsTemp.Tables[0].Select("returnperiod='" + rtnPeriod + "'", "");
        DataSet dstemp1 = new DataSet();
        if (dr.Length > 0)
        {
            EvraNia.Coffice objC = new EvraNia.Coffice();
            DataRow drClient = objC.GetClientDetailDro("Name", gstCodeNo, 0);
            String cName = drClient["Name"].ToString();
            strRTFContent = objRTFIS.print_GSTR3BOffset_Liability(Server.MapPath(".\\WordReport") + "\\clt.rtf", "", cName, dr, transNo,strPeriod);
        }
        else
            strRTFContent = "E01 There is no record available to print";
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = strRTFContent;

        Response.Clear();
        Response.Write(strRTFContent);
        Response.End();
    }
    /// <summary>
    /// to print SMS report
    /// </summary>
    private void print_smsreport()
    {
        string strRTFContent = "";
        GstReporting.GstPrintReport objRTFIS = new GstReporting.GstPrintReport();

        string datefrom = "";
        if (Request.QueryString["datefrom"] != null)
            datefrom = Request.QueryString["datefrom"].ToString();

        string dateto = "";
        if (Request.QueryString["dateto"] != null)
            dateto = Request.QueryString["dateto"].ToString();
        string dtfilter = "";
        if (datefrom.Trim() != "" && dateto.Trim() != "")
            dtfilter = "Between date from " + datefrom + " and " + dateto;
        // The end date gets 23:59:59 appended only after the caption is built. The caption shows
        // the plain date, while the query includes the whole last day.
        if (dateto.Trim() != "")
            dateto = dateto + " 23:59:59";

        DataSet dsTemp = GetSMSReportdata(datefrom, dateto);
        if (dsTemp.Tables[0].Rows.Count > 0)
            strRTFContent = objRTFIS.print_smsReport(Server.MapPath(".\\WordReport") + "\\clt.rtf", dsTemp, dtfilter);
        else
            strRTFContent = "E01 There is no record available to print";
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = strRTFContent;

        Response.Clear();
        Response.Write(strRTFContent);
        Response.End();
    }

    /// <summary>
    /// Passes the date range straight to GstFun.GetSMSReportData and returns its DataSet.
    /// </summary>
    private DataSet GetSMSReportdata(string fromdate, string todate)
    {
        return new GstFun().GetSMSReportData(fromdate, todate);
    }

}
