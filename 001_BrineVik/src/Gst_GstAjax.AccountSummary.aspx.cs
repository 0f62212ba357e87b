/*
 * Answers AJAX calls on this page in two ways. One copies a partner's details from a master record
 * into a partner row through a stored procedure, then returns the master row as JSON. The other
 * builds a per-period account summary for the form type named in the query string.
 * populateAccountSummary reads FormType, year and period and hands off to populateAccountSummary3,
 * 4, 6 or 78. Those fill the shared fields content, summary and the table/view fields, save their
 * serialized data through AccountSummary.Update, and return a JSON envelope that writeToEnd sends.
 * Replies finish with Response.End, which stops the request, so code after an early reply does not
 * run.
 */
#region refs
using System;
using System.Collections.Generic;
using System.Web;
using System.Collections.Specialized;
using GSTExtLib;

using BrineVik;
using BrineVik.GSTR7;
using BrineVik.GSTR8;

using Newtonsoft.Json;
using EvraNia.CommFunctions;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using EvraNia;


using System.Web.UI;
using System.Web.UI.WebControls;

#endregion

public partial class Gst_GstAjax : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{


    /// <summary>
    /// Looks up the master record named by the "codeno" request value and takes prid from the
    /// request. codeno here is the page's own codeNo, not the request value. A found record is
    /// pushed to usp_co_gst_partner, and the returned id replaces prid. A missing record either
    /// gives a "failed" reply or clears the partner link, depending on whether a code was sent.
    /// </summary>
    private void GetPartnerFromMaster()
    {
        string partnerCodeNo = Request.Params["codeno"];
        string prid = Request.Params["prid"];
        string codeno = this.codeNo;
        // Convert.ToInt16 throws on a non-numeric AssYear, while an absent value gives 0.
        int assyear = Convert.ToInt16(Request.Params["AssYear"]);

        DataTable tblMst=null;
        try
        {
            // Any exception from the lookup is treated the same as no record. Copy() gives a
            // separate table, so the columns added further down do not touch the lookup's own
            // table.
            tblMst = new EvraNia.CommFunctions.dataConnSQL().FillDeductorData(partnerCodeNo).Table.Copy();
        }
        catch 
        {
            tblMst = null;
        }

        
        if (tblMst == null)
        {
            // An absent "codeno" parameter is null, not "", so it takes the failed branch. Only an
            // explicitly empty code reaches the update.
            if (partnerCodeNo != "")
            {
                Response.Clear();
                Response.Write("{ \"status\":\"failed\" , \"error\":\"Client data not found\" }");
                Response.End();
            }
            else
            {
                // The year is fixed in the SQL text, and only the clientid/prid pair comes from
                // the request and page.
                string strSql = "update tblpr set PRco=null where clientid=@clientid and prid=@prid and AssYear=2017";
                Database dbase = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
                System.Data.Common.DbCommand cmd = dbase.GetSqlStringCommand(strSql);
                dbase.AddInParameter(cmd, "@clientid", DbType.String, codeno);
                dbase.AddInParameter(cmd, "@prid", DbType.String, prid);
                dbase.ExecuteNonQuery(cmd);
                
                Response.Clear();
                Response.Write("{ \"status\":\"emptyupdate\" }");
                // Response.End stops the request here, so the Rows.Count checks below never see a
                // null table.
                Response.End();
            }
            
        }


        // The first master row is mapped onto procedure parameters, with qrytype
        // "insertfrommaster" choosing the procedure's action. The partner code itself goes into
        // @prco.
        if (tblMst.Rows.Count > 0)
        {
            Database dbase = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.OfficeDB,0);
            System.Data.Common.DbCommand cmd = dbase.GetStoredProcCommand("usp_co_gst_partner");
            dbase.AddInParameter(cmd, "@codeno", DbType.String, codeno);
            dbase.AddInParameter(cmd, "@assYear", DbType.Int16, 2016);
            dbase.AddInParameter(cmd, "@prid", DbType.Int16, prid);
            dbase.AddInParameter(cmd, "@qrytype", DbType.String, "insertfrommaster");

            dbase.AddInParameter(cmd, "@prnm", DbType.String, tblMst.Rows[0]["FirstName"]);
            dbase.AddInParameter(cmd, "@PRPAN", DbType.String, tblMst.Rows[0]["PanNo"]);
            dbase.AddInParameter(cmd, "@prco", DbType.String, partnerCodeNo);
            dbase.AddInParameter(cmd, "@PRAdd", DbType.String, tblMst.Rows[0]["flatno"]);
			// A district that is blank after trimming, or DBNull (which ToString turns into ""),
			// falls back to the city column. For example, a district of "  " sends the city value
			// instead.
			string city = tblMst.Rows[0]["district"].ToString();
			if(city.Trim() == "")
				city = tblMst.Rows[0]["city"].ToString();
            dbase.AddInParameter(cmd, "@PRcity",DbType.String, city);
            // When StateCode is empty the @PRState parameter is left out of the command entirely,
            // rather than sent as null.
            if (tblMst.Rows[0]["StateCode"].ToString() != "")
                dbase.AddInParameter(cmd, "@PRState", DbType.Int16, tblMst.Rows[0]["StateCode"]);
            dbase.AddInParameter(cmd, "@PRpin", DbType.String, tblMst.Rows[0]["pin"]);

            dbase.AddInParameter(cmd, "@prMName", DbType.String, tblMst.Rows[0]["MidName"]);
            dbase.AddInParameter(cmd, "@prLName", DbType.String, tblMst.Rows[0]["LastName"]);
            dbase.AddInParameter(cmd, "@prFFName", DbType.String, tblMst.Rows[0]["ffrname"]);
            dbase.AddInParameter(cmd, "@prFMName", DbType.String, tblMst.Rows[0]["fmdname"]);
            dbase.AddInParameter(cmd, "@prFLName", DbType.String, tblMst.Rows[0]["fltname"]);
            // @prDob is added only when dob has text, so a DBNull birth date leaves the parameter
            // out.
            if (!string.IsNullOrEmpty(tblMst.Rows[0]["dob"].ToString()))
                dbase.AddInParameter(cmd, "@prDob", DbType.Date, tblMst.Rows[0]["dob"]);
            // "M" maps to 1 and "F" maps to 2. Any other value, including blank, adds no @prGender
            // parameter.
            if (tblMst.Rows[0]["sex"].ToString() == "M")
                dbase.AddInParameter(cmd, "@prGender", DbType.Int16, 1);
            else if (tblMst.Rows[0]["sex"].ToString() == "F")
                dbase.AddInParameter(cmd, "@prGender", DbType.Int16, 2);

            dbase.AddInParameter(cmd, "@prAadhar", DbType.String, tblMst.Rows[0]["AadharNo"]);
            dbase.AddInParameter(cmd, "@prArea", DbType.String, tblMst.Rows[0]["area"]);
            // Only an exact "Y" gives "Y". Anything else, DBNull included, is sent as "N".
            if (tblMst.Rows[0]["rstatu"].ToString() == "Y")
                dbase.AddInParameter(cmd, "@prCitizen", DbType.String, "Y");
            else
                dbase.AddInParameter(cmd, "@prCitizen", DbType.String, "N");
            dbase.AddInParameter(cmd, "@prpassport", DbType.String, tblMst.Rows[0]["passportno"]);
            dbase.AddInParameter(cmd, "@prMobile", DbType.String, tblMst.Rows[0]["mobile"]);
            dbase.AddInParameter(cmd, "@prPhone", DbType.String, tblMst.Rows[0]["Phone"]);
            dbase.AddInParameter(cmd, "@prEmail", DbType.String, tblMst.Rows[0]["email"]);
            dbase.AddInParameter(cmd, "@prFloor", DbType.String, tblMst.Rows[0]["houseno"]);
            dbase.AddInParameter(cmd, "@prBuldName", DbType.String, tblMst.Rows[0]["BuildingNo"]);
            dbase.AddInParameter(cmd, "@prRoad", DbType.String, tblMst.Rows[0]["street"]);
            dbase.AddInParameter(cmd, "@prDin", DbType.String, tblMst.Rows[0]["DIN"]);
            dbase.AddInParameter(cmd, "@prSTD", DbType.String, tblMst.Rows[0]["std"]);
            // The first cell of the first returned table becomes the new prid. A result with no
            // rows throws here.
            prid = new dataConnSQLGST().FillDataset(dbase, 0, 0, cmd).Tables[0].Rows[0][0].ToString();
        }
        
        // An empty master table gets the same failed reply as a failed lookup.
        if (tblMst.Rows.Count == 0)
        {
            Response.Clear();
            Response.Write("{ \"status\":\"failed\" , \"error\":\"Client data not found\" }");
            Response.End();
            return;
        }
        // Two columns are added to the copied table: the PRID from the procedure (or the request's
        // prid when no procedure ran), and a state code converted by GstFun from StateCode.
        // AcceptChanges clears the row's modified state before the whole table is serialized.
        tblMst.Columns.Add("PRID");
        tblMst.Rows[0]["PRID"] = prid;
        tblMst.Columns.Add("gst_statecode");
        tblMst.Rows[0]["gst_statecode"] = new GstFun().GetGSTStateCode(tblMst.Rows[0]["StateCode"].ToString());
        tblMst.AcceptChanges();
        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Formatting.None;
        settings.NullValueHandling = NullValueHandling.Ignore;
        string result = Newtonsoft.Json.JsonConvert.SerializeObject(tblMst, settings);
        Response.Write(result);
    }

	/// <summary>
	/// Sets the session value once per session, to one more than what
	/// UserPermission.getInstalledSwYear(16) returns. Later calls leave an existing value alone.
	/// </summary>
	private void CheckDemo()
	{
		if (Session["LicUpToGST"] == null)
			Session["LicUpToGST"] = UserPermission.getInstalledSwYear(16) + 1;
	}

    /// <summary>
    /// Clear discards anything already buffered, so the reply body is only content. End then stops
    /// further page processing.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
		Response.End();
    }

    /// <summary>
    /// FormType defaults to 3 when the parameter is absent or empty. A non-numeric value makes
    /// TryParse set it to 0, which matches no branch, so an empty body is written. year and period
    /// go through int.Parse and throw if missing or non-numeric.
    /// </summary>
    private void populateAccountSummary()
    {
		int iFormType = 3;
		if (!String.IsNullOrEmpty(Request.QueryString["FormType"]))
			int.TryParse(Request.QueryString["FormType"], out iFormType);
			
        int Year = int.Parse(RequestValues["year"]);
        int Period = int.Parse(RequestValues["period"]);

        content = string.Empty;

		if (iFormType == 3)
			content = populateAccountSummary3(Year, Period);
		else if (iFormType == 4)
			content = populateAccountSummary4(Year, Period);
		else if (iFormType == 6)
			content = populateAccountSummary6(Year, Period);
		else if (iFormType == 7 || iFormType == 8)
			content = populateAccountSummary78(iFormType, Year, Period);
		

        writeToEnd(content);
    }
	/// <summary>
	/// Handles form types 7 and 8. It loads the matching dashboard dataset for codeNo, year and
	/// period, reads three balances from the cash ledger, saves the serialized dashboard under
	/// FORM7 or FORM8, and returns an envelope carrying the dashboard as "data" and empty filing
	/// and constraint text.
	/// </summary>
	private string populateAccountSummary78(int iFormType, int Year, int Period)
    {
        DataSet dsSummary = new DataSet();
		// Starts as FORM7, and only the form-8 branch changes it. Any other value would leave
		// dsSummary as an empty DataSet.
		FormType filingFormType= FormType.FORM7;
	    if(iFormType == 7)
        {
            GSTR7_TDS_TDSA objGSTR7_TDS_TDSA = new GSTR7_TDS_TDSA(codeNo, Year, Period);
            dsSummary = objGSTR7_TDS_TDSA.Dashboard();
        }
	   else if(iFormType == 8)
        {
            filingFormType = FormType.FORM8;
            GSTR8_TCS_TCSA objGSTR8_TCS_TCSA = new GSTR8_TCS_TCSA(codeNo, Year, Period);
            dsSummary = objGSTR8_TCS_TCSA.Dashboard();
        }

        EvraNia.CommFunctions.dataConnSQL dbase = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Year);

        // Arguments pair with the "~"-separated parameter names by position: codeno, period,
        // QryTyp "5", ledgerType "Cash", homeFlag 1.
        DataSet ds = dbase.FillDataset("usp_gst_CashLedger", "@codeno~@period~@QryTyp~@ledgerType~@homeFlag", new object[] { codeNo, Period, "5", "Cash", 1 });

        string balAmt = "";
        string itcBalamt = "";
        string cashBalAmt = "";
        // Balances are read by row position: row 0 gives taxLib_bal, row 1 gives itc_bal, row 2
        // gives cash_bal. The first table must therefore have at least three rows whenever any
        // table comes back.
        if (ds.Tables.Count > 0)
        {
            balAmt = ds.Tables[0].Rows[0]["Bal_Total"].ToString();
            itcBalamt = ds.Tables[0].Rows[1]["Bal_Total"].ToString();
            cashBalAmt = ds.Tables[0].Rows[2]["Bal_Total"].ToString();
        }

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;
        // NullValueHandling.Include keeps null members in the JSON, so the stored and returned
        // data keep the same shape whether values are present or not.
        string result = Newtonsoft.Json.JsonConvert.SerializeObject(dsSummary, settings);

        AccountSummary.Update(codeNo, Year, Period, ClientMaster.BranchId, filingFormType, result);

       
        // The balances are spliced into the JSON text as quoted strings, and the serialized
        // dashboard is embedded raw as the "data" value.
        content = "{\"taxLib_bal\":\"" + balAmt + "\",\"itc_bal\":\"" + itcBalamt + "\",\"cash_bal\":\"" + cashBalAmt + "\",\"status\":\"success\", \"filingDtlText\":\"\", \"data\": " + result + ", \"constraintSuccess\": \"\"}";
        
        return content;
    }
    /// <summary>
    /// Builds the form-4 summary. Table 0 supplies outward totals, table 1 supplies tagged inward
    /// rows, table 2 supplies challan payments, and the last table supplies the constraint message.
    /// These fill a dictionary of derived amounts, which is then saved and returned.
    /// </summary>
    private string populateAccountSummary4(int Year, int Period)
    {
        DataSet tables = new DataSet("result");
        int Mode = 0;


        Mode = 1; 

        string constr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
        // Mode is fixed at 1 before the call, and parameters bind by position to
        // "@codeno~@period~@year~@mode".
        tables = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Year).FillDataset("usp_gst_AccountSummary4", "@codeno~@period~@year~@mode", new object[] { codeNo, Period, Year, Mode });

        tables.DataSetName = "result";


        Gstr1Table = tables.Tables[0];
        Gstr2Table = tables.Tables[1];
        CHALLAN = tables.Tables[2];
        DataTable constraints = null;
        string constraintSuccess = string.Empty;
        try
        {
            // Whatever table comes last in the set is read as constraints, and its first cell
            // becomes constraintSuccess. Any exception here is swallowed, leaving the text empty.
            constraints = tables.Tables[tables.Tables.Count - 1];
            if (constraints != null && constraints.Rows.Count > 0)
                constraintSuccess = constraints.Rows[0][0].ToString();
        }
        catch { }

        GSTR1_view = Gstr1Table.DefaultView;
        GSTR2_view = Gstr2Table.DefaultView;

        summary = new Dictionary<string, decimal>();
        // Only row 0 of table 0 is used. Each column turns DBNull into 0, and the IGST and cess
        // outward amounts are fixed at 0.
        summary.Add("os_val", (GSTR1_view[0]["turn"] != DBNull.Value ? Convert.ToDecimal(GSTR1_view[0]["turn"]) : (decimal)0.00));
        summary.Add("os_igst", 0);
        summary.Add("os_cgst", (GSTR1_view[0]["cgstamount"] != DBNull.Value ? Convert.ToDecimal(GSTR1_view[0]["cgstamount"]) : (decimal)0.00));
        summary.Add("os_sgst", (GSTR1_view[0]["sgstamount"] != DBNull.Value ? Convert.ToDecimal(GSTR1_view[0]["sgstamount"]) : (decimal)0.00));
        summary.Add("os_cess", 0);

        // Rows tagged 'cr' fill the tloi_ keys. Each filtered view must have at least one row,
        // since [0] on an empty view throws.
        GSTR2_view.RowFilter = "tag = 'cr'";
        summary.Add("tloi_val", (GSTR2_view[0]["txval"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["txval"]) : (decimal)0.00));
        summary.Add("tloi_igst", (GSTR2_view[0]["iamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["iamt"]) : (decimal)0.00));
        summary.Add("tloi_cgst", (GSTR2_view[0]["camt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["camt"]) : (decimal)0.00));
        summary.Add("tloi_sgst", (GSTR2_view[0]["samt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["samt"]) : (decimal)0.00));
        summary.Add("tloi_cess", (GSTR2_view[0]["csamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["csamt"]) : (decimal)0.00));

        // Rows tagged 'tloi' fill the tii_ keys.
        GSTR2_view.RowFilter = "tag = 'tloi'";
        summary.Add("tii_val", (GSTR2_view[0]["txval"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["txval"]) : (decimal)0.00));
        summary.Add("tii_igst", (GSTR2_view[0]["iamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["iamt"]) : (decimal)0.00));
        summary.Add("tii_cgst", (GSTR2_view[0]["camt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["camt"]) : (decimal)0.00));
        summary.Add("tii_sgst", (GSTR2_view[0]["samt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["samt"]) : (decimal)0.00));
        summary.Add("tii_cess", (GSTR2_view[0]["csamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["csamt"]) : (decimal)0.00));

        // The totals combine outward and tii amounts per tax head. For example, os_val 1000 plus
        // tii_val 200 gives ttl_val 1200.
        summary.Add("ttl_val", summary["os_val"] + summary["tii_val"]);
        summary.Add("ttl_igst", summary["os_igst"] + summary["tii_igst"]);
        summary.Add("ttl_cgst", summary["os_cgst"] + summary["tii_cgst"]);
        summary.Add("ttl_sgst", summary["os_sgst"] + summary["tii_sgst"]);
        summary.Add("ttl_cess", summary["os_cess"] + summary["tii_cess"]);

        // The bf_ amounts are always zero, so the toc_ sums below reduce to the tii_ side of each
        // sum.
        summary.Add("bf_val", 0);
        summary.Add("bf_igst", 0);
        summary.Add("bf_cgst", 0);
        summary.Add("bf_sgst", 0);
        summary.Add("bf_cess", 0);

        summary.Add("toc_val", summary["tii_val"] + summary["bf_val"]);
        summary.Add("toc_igst", summary["tii_igst"] + summary["bf_igst"]);
        summary.Add("toc_cgst", summary["tii_cgst"] + summary["bf_sgst"]);
        summary.Add("toc_sgst", summary["tii_sgst"] + summary["bf_sgst"]);
        summary.Add("toc_cess", summary["tii_cess"] + summary["bf_cess"]);

        // nt is ttl minus tloi. Continuing the example, 1200 minus a tloi_val of 300 gives nt_val
        // 900.
        summary.Add("nt_val", summary["ttl_val"] - summary["tloi_val"]);
        summary.Add("nt_igst", summary["ttl_igst"] - summary["tloi_igst"]);
        summary.Add("nt_cgst", summary["ttl_cgst"] - summary["tloi_cgst"]);
        summary.Add("nt_sgst", summary["ttl_sgst"] - summary["tloi_sgst"]);
        summary.Add("nt_cess", summary["ttl_cess"] - summary["tloi_cess"]);

        // The tax_ keys start at zero and are overwritten only when a challan row exists, so the
        // bal_ lines below work with or without payments.
        summary.Add("tax_val", 0);
        summary.Add("tax_igst", 0);
        summary.Add("tax_cgst", 0);
        summary.Add("tax_sgst", 0);
        summary.Add("tax_cess", 0);
        if (CHALLAN.Rows.Count > 0)
        {
            DataRow dr = CHALLAN.Rows[0];
            decimal outVar = 0;
            // Concatenating with "" turns DBNull into an empty string, and a failed TryParse sets
            // outVar to 0. So an unparseable or missing amount counts as zero instead of throwing.
            decimal.TryParse(dr["tax"] + "", out outVar);
            summary["tax_val"] = outVar;
            decimal.TryParse(dr["igsttax"] + "", out outVar);
            summary["tax_igst"] = outVar;
            decimal.TryParse(dr["cgsttax"] + "", out outVar);
            summary["tax_cgst"] = outVar;
            decimal.TryParse(dr["sgsttax"] + "", out outVar);
            summary["tax_sgst"] = outVar;
            decimal.TryParse(dr["cesstax"] + "", out outVar);
            summary["tax_cess"] = outVar;
        }
        // bal is nt minus tax paid. With nt_val 900 and a challan tax of 400, bal_val is 500.
        summary.Add("bal_val", summary["nt_val"] - summary["tax_val"]);
        summary.Add("bal_igst", summary["nt_igst"] - summary["tax_igst"]);
        summary.Add("bal_cgst", summary["nt_cgst"] - summary["tax_cgst"]);
        summary.Add("bal_sgst", summary["nt_sgst"] - summary["tax_sgst"]);
        summary.Add("bal_cess", summary["nt_cess"] - summary["tax_cess"]);

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;
        string result = Newtonsoft.Json.JsonConvert.SerializeObject(summary, settings);

        // The serialized summary is saved under FORM4 before the reply is built.
        AccountSummary.Update(codeNo, Year, Period, ClientMaster.BranchId, FormType.FORM4, result);
        string filingInfo = string.Empty;


        settings = new JsonSerializerSettings();
        settings.Formatting = Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;
        content = Newtonsoft.Json.JsonConvert.SerializeObject(summary, settings);

        // filingDtlText stays empty for form 4, and the summary JSON is embedded raw as "data".
        content = "{\"status\":\"success\", \"filingDtlText\":\"" + filingInfo + "\", \"data\": " + content + ", \"constraintSuccess\": \"" + constraintSuccess + "\"}";

        return content;
    }

    /// <summary>
    /// Builds the form-6 summary from tagged rows in table 0, saves it under FORM6, and adds the
    /// cash-ledger balances and a filing-status line to the reply.
    /// </summary>
    private string populateAccountSummary6(int Year, int Period)
    {
        DataSet tables = new DataSet("result");
        int Mode = 0;

        Mode = 1;
        string constr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
        // Same positional parameter binding and fixed Mode 1 as the form-4 call, against
        // usp_gst_AccountSummary6.
        tables = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Year).FillDataset("usp_gst_AccountSummary6", "@codeno~@period~@year~@mode", new object[] { codeNo, Period, Year, Mode });
        tables.DataSetName = "result";

        Gstr2Table = tables.Tables[0];
        CHALLAN = tables.Tables[1];
        DataTable constraints = null;
        string constraintSuccess = string.Empty;
        try
        {
            constraints = tables.Tables[tables.Tables.Count - 1];
            if (constraints != null && constraints.Rows.Count > 0)
                constraintSuccess = constraints.Rows[0][0].ToString();
        }
        catch { }

        GSTR2_view = Gstr2Table.DefaultView;

        summary = new Dictionary<string, decimal>();

        // Each tag filter must match at least one row, because only view row [0] is read. DBNull
        // amounts become 0.
        GSTR2_view.RowFilter = "tag = 'ts'";
        summary.Add("ts_iamt", (GSTR2_view[0]["iamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["iamt"]) : (decimal)0.00));
        summary.Add("ts_camt", (GSTR2_view[0]["camt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["camt"]) : (decimal)0.00));
        summary.Add("ts_samt", (GSTR2_view[0]["samt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["samt"]) : (decimal)0.00));
        summary.Add("ts_cess", (GSTR2_view[0]["csamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["csamt"]) : (decimal)0.00));

        GSTR2_view.RowFilter = "tag = 'dcn'";
        summary.Add("dcn_iamt", (GSTR2_view[0]["iamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["iamt"]) : (decimal)0.00));
        summary.Add("dcn_camt", (GSTR2_view[0]["camt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["camt"]) : (decimal)0.00));
        summary.Add("dcn_samt", (GSTR2_view[0]["samt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["samt"]) : (decimal)0.00));
        summary.Add("dcn_cess", (GSTR2_view[0]["csamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["csamt"]) : (decimal)0.00));

        // tr adds the 'ts' and 'dcn' amounts per tax head. For example, ts_iamt 500 with dcn_iamt
        // -50 gives tr_igst 450.
        summary.Add("tr_igst", summary["ts_iamt"] + summary["dcn_iamt"]);
        summary.Add("tr_cgst", summary["ts_camt"] + summary["dcn_camt"]);
        summary.Add("tr_sgst", summary["ts_samt"] + summary["dcn_samt"]);
        summary.Add("tr_cess", summary["ts_cess"] + summary["dcn_cess"]);

        GSTR2_view.RowFilter = "tag = 'isd_inv'";
        summary.Add("isd_igst", (GSTR2_view[0]["iamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["iamt"]) : (decimal)0.00));
        summary.Add("isd_cgst", (GSTR2_view[0]["camt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["camt"]) : (decimal)0.00));
        summary.Add("isd_sgst", (GSTR2_view[0]["samt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["samt"]) : (decimal)0.00));
        summary.Add("isd_cess", (GSTR2_view[0]["csamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["csamt"]) : (decimal)0.00));

        GSTR2_view.RowFilter = "tag = 'redist_wrng'";
        summary.Add("row_igst", (GSTR2_view[0]["iamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["iamt"]) : (decimal)0.00));
        summary.Add("row_cgst", (GSTR2_view[0]["camt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["camt"]) : (decimal)0.00));
        summary.Add("row_sgst", (GSTR2_view[0]["samt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["samt"]) : (decimal)0.00));
        summary.Add("row_cess", (GSTR2_view[0]["csamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["csamt"]) : (decimal)0.00));

        // tdr adds the 'isd_inv' and 'redist_wrng' amounts, so an isd_igst of 100 and a row_igst
        // of 20 give tdr_igst 120.
        summary.Add("tdr_igst", summary["isd_igst"] + summary["row_igst"]);
        summary.Add("tdr_cgst", summary["isd_cgst"] + summary["row_cgst"]);
        summary.Add("tdr_sgst", summary["isd_sgst"] + summary["row_sgst"]);
        summary.Add("tdr_cess", summary["isd_cess"] + summary["row_cess"]);

        // btax is tr minus tdr. From the figures above, 450 minus 120 gives btax_igst 330.
        summary.Add("btax_igst", summary["tr_igst"] - summary["tdr_igst"]);
        summary.Add("btax_cgst", summary["tr_cgst"] - summary["tdr_cgst"]);
        summary.Add("btax_sgst", summary["tr_sgst"] - summary["tdr_sgst"]);
        summary.Add("btax_cess", summary["tr_cess"] - summary["tdr_cess"]);

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;
        string result = Newtonsoft.Json.JsonConvert.SerializeObject(summary, settings);

        AccountSummary.Update(codeNo, Year, Period, ClientMaster.BranchId, FormType.FORM6, result);
        string filingInfo = string.Empty;

        
        // The status chain stops at the first return that has no filing record. Only the latest
        // filed form's date is shown, plus the acknowledgement number once GSTR3 is filed.
        GSTExtLib.GST.FilingDetail gstr1;
        GSTExtLib.GST.FilingDetail gstr2;
        GSTExtLib.GST.FilingDetail gstr3;
        ImportExportHandler gstHandler = new ImportExportHandler(codeNo, Year, Period);
        gstr1 = gstHandler.GetFilingInfo("GSTR1");


        EvraNia.CommFunctions.dataConnSQL dbase = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Year);
        // Same cash-ledger query and positional row reading as in populateAccountSummary78, so at
        // least three rows are needed when a table is returned.
        DataSet ds = dbase.FillDataset("usp_gst_CashLedger", "@codeno~@period~@QryTyp~@ledgerType~@homeFlag", new object[] { codeNo, Period, "5", "Cash", 1 });

        string balAmt = "";
        string itcBalamt = "";
        string cashBalAmt = "";
        if (ds.Tables.Count > 0)
        {
            balAmt = ds.Tables[0].Rows[0]["Bal_Total"].ToString();
            itcBalamt = ds.Tables[0].Rows[1]["Bal_Total"].ToString();
            cashBalAmt = ds.Tables[0].Rows[2]["Bal_Total"].ToString();
        }



        if (gstr1 == null)
        {
            // The markup uses single-quoted attributes, so the text can sit inside a double-quoted
            // JSON string unescaped.
            filingInfo = "<font color='red'>GSTR1 filing is pending</font>";
        }
        else
        {
            gstr2 = gstHandler.GetFilingInfo("GSTR2");
            if (gstr2 == null)
            {
                // The dates use the "dd-MMM-yyyy" pattern, which gives a day, a three-letter month
                // and a four-digit year.
                filingInfo = "<font color='green'>GSTR1 filed on: " + gstr1.FilingDate.ToString("dd-MMM-yyyy") + "</font>, <font color='red'>GSTR2 filing is pending</font>";
            }
            else
            {
                gstr3 = gstHandler.GetFilingInfo("GSTR3");
                if (gstr3 == null)
                    filingInfo = "<font color='green'>GSTR2 filed on: " + gstr2.FilingDate.ToString("dd-MMM-yyyy") + "</font>, <font color='red'>GSTR3 filing is pending</font>";
                else
                    filingInfo = "<font color='green'>GSTR3 filed on: " + gstr3.FilingDate.ToString("dd-MMM-yyyy") + ", Return filing no.: " + gstr3.AcknowledgementNumber + "</font>";
            }
        }


        settings = new JsonSerializerSettings();
        settings.Formatting = Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;
        content = Newtonsoft.Json.JsonConvert.SerializeObject(summary, settings);

        // Balances, the filing HTML and constraintSuccess are spliced in as JSON strings, and the
        // summary dictionary goes in raw as "data".
        content = "{\"taxLib_bal\":\"" + balAmt + "\",\"itc_bal\":\"" + itcBalamt + "\",\"cash_bal\":\"" + cashBalAmt + "\",\"status\":\"success\", \"filingDtlText\":\"" + filingInfo + "\", \"data\": " + content + ", \"constraintSuccess\": \"" + constraintSuccess + "\"}";

        return content;
    }

}
