/*
 * Loads and saves GST registration data for the client identified by the page's codeNo value,
 * reading every input from the request and writing the reply straight to the response. The read
 * methods build DataSets from helper classes or SQL and serialize them with Newtonsoft.Json, or in
 * some cases return XML or plain text. The save methods decode a JSON DataSet or a '^'-separated
 * list from the query string and turn each column or item into a parameter of a stored procedure.
 * They then report {"OK":1} or {"Error":"..."} and end the response. Most calls pick a
 * year-specific database from the AssYear value, so that parameter must be present and fit in a
 * 16-bit integer.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using EvraNia.CommFunctions;
public partial class Gst_GstAjax : System.Web.UI.Page
{
	#region //get company,Partner And Proprietor And catg all data
	/// <summary>
	/// Returns the client's full registration DataSet for the year in AssYear. With FrmChrm=1 it
	/// first prunes banks and appends login data. With isxml=1 it replies with the DataSet's XML;
	/// otherwise it replies with JSON that keeps null values.
	/// </summary>
	private void GetPinfoData()
	{

		#region // read client data

		string strClientID = codeNo;
		// Convert.ToInt16 returns 0 when AssYear is absent, and it throws when the value is not a
		// number or is outside the Int16 range.
		int year = Convert.ToInt16(Request.QueryString["AssYear"]);

		DataSet ds = new GstFun().GetPinfoData(strClientID, year);

		#region // removed not included bank in Enrollment...
		if (Request.QueryString["FrmChrm"] != null && Request.QueryString["FrmChrm"].ToString() == "1")
		{
			//removed not included bank in Enrollment...
			DataTable dtAtbl = ds.Tables["pmbank"];
			DataTable dtbankdetail = ds.Tables["bankdetail"];
			// Rows are removed by index while scanning, so i is stepped back after each removal to
			// revisit the row that slid into the freed slot; otherwise two adjacent flagged rows
			// would leave the second one in place.
			for (int i = 0; i < dtbankdetail.Rows.Count; i++)
			{
				DataRow drbank = dtbankdetail.Rows[i];
				// The flag is compared as lowercase text, so both a boolean column and a
				// "True"/"true" string column match.
				if (drbank["NotIncludeInEnrollment"].ToString().ToLower() == "true")
				{
					dtbankdetail.Rows.RemoveAt(i); i--;
				}
			}
			dtbankdetail.AcceptChanges();
			// Second pass: a pmbank row survives only if its BankID still appears in the pruned
			// bankdetail table, so banks whose detail rows were all flagged disappear from both
			// tables.
			for (int i = 0; i < dtAtbl.Rows.Count; i++)
			{
				DataRow dr = dtAtbl.Rows[i];
				// The filter expression is built by concatenation, so it relies on BankID being
				// numeric; for example BankID 7 gives "BankID=7".
				DataRow[] drr = dtbankdetail.Select("BankID="+dr["BankID"].ToString());
				if (drr.Length == 0)
				{
					dtAtbl.Rows.RemoveAt(i); i--;
				}
			}
			ds.AcceptChanges();
			// get login data....
			DataSet dsLogin = GetOnlineActData(year,strClientID);
			// The login table is renamed and copied before it is added, because a DataTable can
			// belong to only one DataSet and the name becomes the key in the serialized output.
			dsLogin.Tables[0].TableName = "logindata";
			ds.Tables.Add(dsLogin.Tables[0].Copy());
		}
		
		#endregion
		if (Request.QueryString["isxml"] != null && Request.QueryString["isxml"] == "1")
		{
			// WriteXml fills the memory stream; the position is rewound to 0 so that the whole
			// buffer can be read back into bytes and decoded as UTF-8 text.
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			ds.WriteXml(ms);
			long i = ms.Length;
			ms.Position = 0;
			byte[] bytes = new byte[i];
			ms.Read(bytes, 0, (int)i);
			string strdm = System.Text.Encoding.UTF8.GetString(bytes);
			Response.Write(strdm);
			// Returning here skips the JSON path, so only one format is ever written.
			return;
		}


		Newtonsoft.Json.JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings();
		//extract data in table array
		jss.Formatting = Newtonsoft.Json.Formatting.None;
		jss.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

		string str = Newtonsoft.Json.JsonConvert.SerializeObject(ds, jss);
		Response.Write(str);
		#endregion

	}
	#endregion
	//get State List
	private void GetStateList()
	{
		// Removes rows with StateCode 99 and title-cases state names before replying with JSON
		// that leaves out null fields.
		System.Globalization.TextInfo textInfo = new System.Globalization.CultureInfo("en-US", false).TextInfo;
		GstComFun objGstComFun = new GstComFun();
		DataSet dsState = objGstComFun.GetGstStateList();
		DataTable dtstate = dsState.Tables[0].Copy();
		DataRow[] dr1 = dtstate.Select("StateCode=99");
		foreach (DataRow d in dr1)
			dtstate.Rows.Remove(d);
		dtstate.AcceptChanges();
		foreach (DataRow dr in dtstate.Rows)
			dr["StateName"] = textInfo.ToTitleCase(dr["StateName"].ToString().ToLower());
		dtstate.AcceptChanges();
		DataSet res = new DataSet();
		res.Tables.Add(dtstate);

		Newtonsoft.Json.JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings();
		//extract data in table array
		jss.Formatting = Newtonsoft.Json.Formatting.None;
		jss.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
		string str = Newtonsoft.Json.JsonConvert.SerializeObject(res, jss);

		Response.Write(str);
	}

	/// <summary>
	/// Reads every district row together with a matching state code and replies with the JSON
	/// wrapped in a status/data envelope.
	/// </summary>
	private void GetDistrictList()
	{
		DataSet tmpDistrictData = new DataSet();
		int assyear = 0;
		// A missing or non-numeric year leaves assyear at 0, and that value is still passed on to
		// choose the connection string.
		if (RequestValues["year"] != null)
			int.TryParse(RequestValues["year"].ToString(), out assyear);
		string conStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, assyear);
		using (System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(conStr))
		{
			myConnection.Open();
			// The left join keeps districts whose State_Code has no match; their stateCode comes
			// back null, and the Include setting below writes it as JSON null instead of dropping
			// it.
			System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter("select t1.*,t2.stateCode from RenlarelData.dbo.tbl_gst_tmp_District t1 left join EvraNia.dbo.tblstatemaster t2 on t1.State_Code = t2.statecode_gst", myConnection);
			adapter.Fill(tmpDistrictData);
			myConnection.Close();
		}
		tmpDistrictData.Tables[0].TableName = "District";
		Newtonsoft.Json.JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings();
		//extract data in table array
		jss.Formatting = Newtonsoft.Json.Formatting.None;
		jss.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
		responseJSON = Newtonsoft.Json.JsonConvert.SerializeObject(tmpDistrictData, jss);
		responseJSON = "{ \"status\":\"success\", \"data\": " + responseJSON + " }";
		this.writeToEnd(responseJSON);
	}

	#region //get BankAddress Detail on select on bank name
	/// <summary>
	/// Looks up one bank of the client by the id passed in AddrId and returns its address as a
	/// one-row table named tblbankadd. When SaveFor is present it also stores that bank as the
	/// default.
	/// </summary>
	private void GetBankAddressDetailByCode()
	{
		string BankId, AddrDetail;
		BankId = AddrDetail = "";
		if (Request.QueryString["AddrId"] != null)
			BankId = Request.QueryString["AddrId"].ToString();

		string strClientID = codeNo;
		Microsoft.Practices.EnterpriseLibrary.Data.Database db = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
		// Only rows whose changedt is null or empty are selected; isnull turns a null into '' so
		// that both cases pass the same test.
		DbCommand bankCmd = db.GetSqlStringCommand("select bankid,bank,bankad,bankCity,bankno,bsr_code as [BSR Code],bankmicr as [MICR Code] , banktype as [Bank Type] from pmbnk where CodeNo=@CodeNo and bankid = @BankId and (isnull(changedt,'')='') ");
		db.AddInParameter(bankCmd, "@CodeNo", DbType.String, strClientID);
		db.AddInParameter(bankCmd, "@BankId", DbType.Int32, BankId);
		DataSet ds = db.ExecuteDataSet(bankCmd);
		DataTable dtBank = ds.Tables[0];
		// Reads the first returned row directly, so the bank id must exist for this client; an
		// empty result throws before any reply is written. Address, city and bankno are joined
		// with single spaces.
		AddrDetail = dtBank.Rows[0]["bankad"].ToString() + " " + dtBank.Rows[0]["bankCity"].ToString() + " " + dtBank.Rows[0]["bankno"].ToString();

		DataTable dt1 = new DataTable();
		dt1.Columns.Add("AddrDetail");
		dt1.Rows.Add(AddrDetail);
		dt1.TableName = "tblbankadd";
		DataSet res = new DataSet();
		res.Tables.Add(dt1);

		// save code for default bank...


		if (Request.QueryString["SaveFor"] != null)
		{
			// The save goes to the year database, not the office database the lookup used, so db
			// is reassigned to a new connection.
			int assyear = System.Convert.ToInt16(Request.QueryString["AssYear"]);
			db = new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, assyear);
			DbCommand sqlCmd = db.GetStoredProcCommand("usp_gst_ginfo");
			db.AddInParameter(sqlCmd, "@qrytype", DbType.String, "savebankdata");
			db.AddInParameter(sqlCmd, "@codeno", DbType.String, codeNo);
			// BankId is still the raw query-string text here; it is handed over as an Int16
			// parameter.
			db.AddInParameter(sqlCmd, "@DefaultBankId", DbType.Int16, BankId);
			new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, assyear, sqlCmd);
		}

		Newtonsoft.Json.JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings();
		//extract data in table array
		jss.Formatting = Newtonsoft.Json.Formatting.None;
		jss.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
		string str = Newtonsoft.Json.JsonConvert.SerializeObject(res, jss);
		Response.Write(str);
	}
	#endregion
	#region //get Address Detail on select on address
	/// <summary>
	/// Expects AddrId in the form "type~id"; for example "2~15" gives AddrType 2 and Id 15. It
	/// fetches that client address and returns it with a composed one-line AddrDetail column. When
	/// SaveFor is present it also records the address as principal or additional.
	/// </summary>
	private void GetAddressDetailByCode()
	{

		string AddrId, AddrDetail;
		AddrId = AddrDetail = "";
		int AddrType, Id;
		AddrType = Id = 0;
		if (Request.QueryString["AddrId"] != null)
			AddrId = Request.QueryString["AddrId"].ToString();

		string[] strAdd = AddrId.Split(new char[] { '~' });
		// Without a '~' the split yields one element, and reading strAdd[1] throws.
		AddrType = Convert.ToInt32(strAdd[0]);
		Id = Convert.ToInt32(strAdd[1]);
		string strClientID = codeNo;

		EvraNia.Coffice cf = new EvraNia.Coffice();
		System.Data.DataRow dr = cf.GetClientDetailAddressDro("Address", strClientID, Id, AddrType);
		// When no address row is found the method returns without writing anything, so the caller
		// receives an empty response.
		if (dr == null) { return; }
		AddrDetail = "";
		System.Globalization.TextInfo textInfo = new System.Globalization.CultureInfo("en-US", false).TextInfo;
		// Each non-blank part is appended with a trailing ", "; for example flatno "4B", city
		// "PUNE" and pin "411001" give "4B, Pune, 411001, " at this stage.
		if (dr["flatno"].ToString().Trim() != "") AddrDetail = AddrDetail + dr["flatno"].ToString().Trim() + ", ";
		if (dr["hno"].ToString().Trim() != "") AddrDetail = AddrDetail + dr["hno"].ToString().Trim() + ", ";
		if (dr["bunm"].ToString().Trim() != "") AddrDetail = AddrDetail + dr["bunm"].ToString().Trim() + ", ";
		if (dr["street"].ToString().Trim() != "") AddrDetail = AddrDetail + dr["street"].ToString().Trim() + ", ";
		if (dr["area"].ToString().Trim() != "") AddrDetail = AddrDetail + dr["area"].ToString().Trim() + ", ";
		if (dr["postoffice"].ToString().Trim() != "") AddrDetail = AddrDetail + dr["postoffice"].ToString().Trim() + ", ";
		if (dr["taluka"].ToString().Trim() != "") AddrDetail = AddrDetail + dr["taluka"].ToString().Trim() + ", ";
		if (dr["city"].ToString().Trim() != "") 
		{
			// City and state are title-cased in the row itself as well as in AddrDetail, so the
			// table copied below carries the normalized values.
			dr["city"] = textInfo.ToTitleCase(dr["city"].ToString().Trim().ToLower());
			AddrDetail = AddrDetail + textInfo.ToTitleCase(dr["city"].ToString().Trim().ToLower()) + ", ";
		}
		if (dr["district"].ToString().Trim() != "") AddrDetail = AddrDetail + dr["district"].ToString().Trim() + ", ";
		if (dr["pin"].ToString().Trim() != "") AddrDetail = AddrDetail + dr["pin"].ToString().Trim() + ", ";
		// A state of "0" is treated like a blank. State is appended with no separator, so a string
		// that ends with a state has no trailing comma.
		if (dr["state"].ToString().Trim() != "" && dr["state"].ToString().Trim() != "0")
		{
			dr["state"] = textInfo.ToTitleCase(dr["state"].ToString().Trim().ToLower());
			AddrDetail = AddrDetail + textInfo.ToTitleCase(dr["state"].ToString().Trim().ToLower());
		}

		// Strips the final ", " only when the second-to-last character is a comma; "4B, Pune,
		// 411001, " becomes "4B, Pune, 411001", while "…, Maharashtra" is left as is.
		if (AddrDetail.Trim() != "" && AddrDetail.Substring(AddrDetail.Length - 2, 1).Trim() == ",")
			AddrDetail = AddrDetail.Substring(0, AddrDetail.Length - 2);
		// The row's whole table is copied, and AddrDetail is written into its first row, so the
		// lookup is expected to return the requested address as that first row.
		DataTable dt1 = dr.Table.Copy();
		dt1.Columns.Add("AddrDetail");
		dt1.Rows[0]["AddrDetail"] = AddrDetail;
		dt1.TableName = "tbladd";
		DataSet res = new DataSet();
		res.Tables.Add(dt1);



		// save code for default address...

		if (Request.QueryString["SaveFor"] != null)
		{
			int assyear = System.Convert.ToInt16(Request.QueryString["AssYear"]);
			Microsoft.Practices.EnterpriseLibrary.Data.Database db = new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, assyear);
			DbCommand sqlCmd = db.GetStoredProcCommand("usp_gst_pinfo");
			db.AddInParameter(sqlCmd, "@qrytype", DbType.String, "SaveAddressDetail");
			db.AddInParameter(sqlCmd, "@codeno", DbType.String, codeNo);
			db.AddInParameter(sqlCmd, "@assYear", DbType.Int16, assyear);
			db.AddInParameter(sqlCmd, "@AddressId", DbType.Int16, Id);
			db.AddInParameter(sqlCmd, "@AddressType", DbType.Int16, AddrType);
			// SaveFor "PriAdd" marks the principal address. Any other value saves an additional
			// address and then requires trowid, which is read without a null check.
			if (Request.QueryString["SaveFor"] == "PriAdd")
				db.AddInParameter(sqlCmd, "@IsPrinciple", DbType.Boolean, true);
			else
			{
				db.AddInParameter(sqlCmd, "@IsPrinciple", DbType.Boolean, false);
				db.AddInParameter(sqlCmd, "@rowid", DbType.Int16, Request.QueryString["trowid"].ToString());
			}

			new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, assyear, sqlCmd);
		}

		Newtonsoft.Json.JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings();
		//extract data in table array
		jss.Formatting = Newtonsoft.Json.Formatting.None;
		jss.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
		string str = Newtonsoft.Json.JsonConvert.SerializeObject(res, jss);
		Response.Write(str);

	}
	#endregion
	#region //get bank Detail on save for addoredit or add to list
	/// <summary>
	/// Returns the composed bank description as plain text, not JSON, for the bank id in BankId.
	/// </summary>
	private void GetBankDetail()
	{
		string AddrDetail = "";
		int BankId = 0;
		if (Request.QueryString["BankId"] != null)
			BankId = Convert.ToInt16(Request.QueryString["BankId"].ToString());
		string strClientID = codeNo;

		DataTable dt = new EvraNia.Function.ClsBankFunction().GetClientCodeBanks(strClientID).Copy();
		AddrDetail = "";
		DataRow[] dr = null;
		// Select is run only when the table has rows; with no rows dr stays null and the reply is
		// an empty string.
		if (dt.Rows.Count > 0) dr = dt.Select("bankid=" + BankId);
		if (dr != null && dr.Length > 0)
		{
			// Columns are read by position (2, 4, 5, 7 and 18), so the method depends on the
			// column order returned by GetClientCodeBanks.
			if (dr[0][2].ToString().Trim() != "") AddrDetail = AddrDetail + dr[0][2].ToString().Trim() + ", ";
			if (dr[0][4].ToString().Trim() != "") AddrDetail = AddrDetail + dr[0][4].ToString().Trim() + ", ";
			if (dr[0][5].ToString().Trim() != "") AddrDetail = AddrDetail + dr[0][5].ToString().Trim() + ", ";
			if (dr[0][7].ToString().Trim() != "") AddrDetail = AddrDetail + " Account Type : " + dr[0][7].ToString().Trim();
			// The IFSC part is added only when the row has at least 19 columns, because index 18
			// would not exist otherwise.
			if (dr[0].ItemArray.Length >= 19) AddrDetail = AddrDetail + " ,IFSC Code : " + dr[0][18].ToString().Trim();
		}

		// Uses the same trailing ", " trim as the address lookup; it only applies when neither the
		// account type nor the IFSC part was appended.
		if (AddrDetail.Trim() != "" && AddrDetail.Substring(AddrDetail.Length - 2, 1).Trim() == ",")
			AddrDetail = AddrDetail.Substring(0, AddrDetail.Length - 2);
		Response.Write(AddrDetail);
		// Response.End stops the rest of the request; in ASP.NET it does so by raising
		// ThreadAbortException.
		Response.End();
	}
	#endregion

	//save gstin information
	private void Savegstin()
	{
		int assyear = System.Convert.ToInt16(Request.QueryString["AssYear"]);

		// The GSTIN value is URL-decoded once more after the framework's own query-string
		// decoding.
		string data = Request.QueryString["Infogstin"].ToString();
		data = System.Web.HttpUtility.UrlDecode(data);

		Microsoft.Practices.EnterpriseLibrary.Data.Database db = new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, assyear);
		DbCommand sqlCmd = db.GetStoredProcCommand("usp_gst_OnlineadditionalSignatoryDtl");
		db.AddInParameter(sqlCmd, "@qrytype", DbType.String, "GSTIN");
		db.AddInParameter(sqlCmd, "@codeno", DbType.String, codeNo);
		db.AddInParameter(sqlCmd, "@GSTIN", DbType.String, data);

		try
		{
			new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, assyear, sqlCmd);
			Response.Clear(); Response.Write("{\"OK\":1}");
		}
		catch (Exception exdd)
		{
			// Line breaks are removed from the exception message so the error reply stays on one
			// line.
			Response.Clear(); Response.Write("{\"Error\":\"" + exdd.Message.Replace("\r", "").Replace("\n", "") + "\"}");
		}
		Response.End();

	}

	//save business information
	private void SaveData2()
	{
		// Saves the business details from the first row of the first table of the JSON in
		// InfoBusiness, in one stored-procedure call. Each column becomes a parameter named "@"
		// plus the column name.
		int assyear = System.Convert.ToInt16(Request.QueryString["AssYear"]);

		string data = Request.QueryString["InfoBusiness"].ToString();
		data = System.Web.HttpUtility.UrlDecode(data);

		Newtonsoft.Json.JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings();
		jss.Formatting = Newtonsoft.Json.Formatting.None;
		jss.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;

		string Columnname, ColumnValue;
		Columnname = ColumnValue = "";
		DataSet ds = Newtonsoft.Json.JsonConvert.DeserializeObject<DataSet>(data);

		Microsoft.Practices.EnterpriseLibrary.Data.Database db = new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, assyear);
		DbCommand sqlCmd = db.GetStoredProcCommand("usp_gst_pinfo");
		db.AddInParameter(sqlCmd, "@qrytype", DbType.String, "savedata2");
		db.AddInParameter(sqlCmd, "@codeno", DbType.String, codeNo);
		db.AddInParameter(sqlCmd, "@assYear", DbType.Int16, assyear);

		// Each branch passes the column name and a list of names to IsStrValExist. The first
		// branch that returns true decides how the value is converted and typed; any other column
		// is sent as a string.
		for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
		{
			Columnname = ds.Tables[0].Columns[j].ColumnName;
			ColumnValue = ds.Tables[0].Rows[0][Columnname].ToString();

			#region // FOR NUMERIC
			if (new ClsGSTAllForms().IsStrValExist(Columnname, "StateVatRegDate", "CstRegDate", "ServiceTaxRegDate", "CentralExciseRegDate", "IecregDate", "CinRegDate", "LLPRegDate", "EntryTaxRegDate", "ETaxRegDate", "HotelRegDate", "ExciseDate", "BusComDt", "RegLiaDt","RegFromDt","RegToDt","RegSEZunitDt","RegSEZdevDt","GSTIN_Date"))
			{
				// Empty or "undefined" dates add no parameter at all, so the procedure's own
				// default applies. Other dates are parsed and passed as dd-MMM-yyyy text, for
				// example "15-Mar-2018".
				if (ColumnValue != "" && ColumnValue != "undefined")
					db.AddInParameter(sqlCmd, "@" + Columnname, DbType.DateTime, Convert.ToDateTime(ColumnValue).ToString("dd-MMM-yyyy"));
			}
			else if (new ClsGSTAllForms().IsStrValExist(Columnname, "GstStatusProof","GovtType","regtype"))
			{
				// Blank or "undefined" values in these three columns become 0, so the parameter is
				// always present.
				if (ColumnValue == "" || ColumnValue == "undefined") ColumnValue = "0";
				db.AddInParameter(sqlCmd, "@" + Columnname, DbType.Int16, ColumnValue);
			}
			else if (new ClsGSTAllForms().IsStrValExist(Columnname, "IsStateVatReg", "IsCstReg", "IsServiceTax", "IsCentralExcise", "IsIecReg", "IsCinReg", "IsLLPReg", "IsEntryTaxReg", "IsETaxReg", "IsHotelReg", "IsExciseReg"))
			{
				// Maps yes/1 to 1 and no/0 to 0; any other value, blank included, becomes -1.
				if (ColumnValue.ToLower() == "yes" || ColumnValue == "1") ColumnValue = "1";
				else if (ColumnValue.ToLower() == "no" || ColumnValue == "0") ColumnValue = "0";
				else ColumnValue = "-1";
				db.AddInParameter(sqlCmd, "@" + Columnname, DbType.Int16, ColumnValue);
			}
			else if (new ClsGSTAllForms().IsStrValExist(Columnname, "IsComposition","IsRegCTP","IsRegSEZunit","IsRegSEZdev"))
			{
				// These flags use a different scale: yes/1 gives 1, no/2 gives 2 and anything else
				// gives 0, sent as a byte.
				if (ColumnValue.ToLower() == "yes" || ColumnValue == "1") ColumnValue = "1";
				else if (ColumnValue.ToLower() == "no" || ColumnValue == "2") ColumnValue = "2";
				else ColumnValue = "0";
				db.AddInParameter(sqlCmd, "@" + Columnname, DbType.Byte, Convert.ToByte(ColumnValue));
			}
			else if (new ClsGSTAllForms().IsStrValExist(Columnname, "IT_Turnover", "IT_NetTaxLia", "CT_Turnover", "CT_NetTaxLia", "ST_Turnover", "ST_NetTaxLia", "UTT_Turnover", "UTT_NetTaxLia", "Cess_Turnover", "Cess_NetTaxLia"))
			{
				// Amounts are parsed as decimal and then sent with DbType.Double. Blank or
				// "undefined" amounts are left out of the parameters.
				if (ColumnValue != "" && ColumnValue != "undefined")
					db.AddInParameter(sqlCmd, "@" + Columnname, DbType.Double, Convert.ToDecimal(ColumnValue));
			}
			#endregion
			else
			{
				#region // FOR STRING ... 
				if (Columnname == "GstStatus")
				{
					// Turns the displayed constitution name into its numeric code; the match is
					// exact and case-sensitive, and any unlisted text becomes "0".
					switch (ColumnValue)
					{
						case "Proprietorship": ColumnValue = "1";
							break;
						case "Hindu Undivided Family": ColumnValue = "3";
							break;
						case "LLP": ColumnValue = "6";
							break;
						case "Foreign LLP": ColumnValue = "66";
							break;
						case "Partnership": ColumnValue = "5";
							break;
						case "Society/Club/Trust/AOP": ColumnValue = "7";
							break;
						case "Private Limited Company": ColumnValue = "14";
							break;
						case "Public Limited Company": ColumnValue = "12";
							break;
						case "Unlimited Company": ColumnValue = "11";
							break;
						case "Public Sector Undertaking": ColumnValue = "13";
							break;
						case "Foreign Company": ColumnValue = "77";
							break;
						case "Statutory Body": ColumnValue = "15";
							break;
						case "Local Authority": ColumnValue = "16";
							break;
						case "Government Department": ColumnValue = "17";
							break;
						default: ColumnValue = "0"; break;
					}
				}
				if (Columnname == "RegReason")
				{
					// Encodes the reason as a 16-character Y/N string with one position per listed
					// reason, in case order; for example "Inter-State supply" gives Y in the
					// second position. An unmatched value gives all N.
					switch (ColumnValue)
					{
						case "Crossing the threshold": ColumnValue = "YNNNNNNNNNNNNNNN";
							break;
						case "Inter-State supply": ColumnValue = "NYNNNNNNNNNNNNNN";
							break;
						case "Liability to pay tax as recipient of goods or services u/s 9(3) or 9(4)": ColumnValue = "NNYNNNNNNNNNNNNN";
							break;
						case "Transfer / Succession of business": ColumnValue = "NNNYNNNNNNNNNNNN";
							break;
						case "Death of the Proprietor": ColumnValue = "NNNNYNNNNNNNNNNN";
							break;
						case "De-merger": ColumnValue = "NNNNNYNNNNNNNNNN";
							break;
						case "Change in constitution of business": ColumnValue = "NNNNNNYNNNNNNNNN";
							break;
						case "Merger /Amalgamation": ColumnValue = "NNNNNNNYNNNNNNNN";
							break;
						case "E-Commerce Operator": ColumnValue = "NNNNNNNNYNNNNNNN";
							break;
						case "Selling through e-Commerce portal": ColumnValue = "NNNNNNNNNYNNNNNN";
							break;
						case "Voluntary Basis": ColumnValue = "NNNNNNNNNNYNNNNN";
							break;
						case "Input Service Distributor only": ColumnValue = "NNNNNNNNNNNYNNNN";
							break;
						case "Supplies on behalf of other taxable Person": ColumnValue = "NNNNNNNNNNNNYNNN";
							break;
						case "SEZ Unit": ColumnValue = "NNNNNNNNNNNNNYNN";
							break;
						case "SEZ Developer": ColumnValue = "NNNNNNNNNNNNNNYN";
							break;
						case "Others": ColumnValue = "NNNNNNNNNNNNNNNY";
							break;
						default: ColumnValue = "NNNNNNNNNNNNNNNN"; break;
					}
				}
				db.AddInParameter(sqlCmd, "@" + Columnname, DbType.String, ColumnValue);
				#endregion
			}
		}
		// The reply is cleared first so that only the OK or error object is sent.
		try
		{
			new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, assyear, sqlCmd);
			Response.Clear(); Response.Write("{\"OK\":1}");
		}
		catch (Exception exdd)
		{
			Response.Clear(); Response.Write("{\"Error\":\"" + exdd.Message.Replace("\r", "").Replace("\n", "") + "\"}");
		}
		Response.End();
	}

	//save business exexutives details information
	private void SaveData3()
	{
		// Saves one stored-procedure call per table in the InfoDirectors JSON, each built from
		// that table's first row. Every call also gets IsPropiter, which is passed as raw
		// query-string text.
		int assyear = System.Convert.ToInt16(Request.QueryString["AssYear"]);

		string data1 = Request.QueryString["IsPropiter"].ToString();
		string data = Request.QueryString["InfoDirectors"].ToString();
		data = System.Web.HttpUtility.UrlDecode(data);

		Newtonsoft.Json.JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings();
		jss.Formatting = Newtonsoft.Json.Formatting.None;
		jss.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;

		string Columnname, ColumnValue;
		Columnname = ColumnValue = "";
		DataSet ds = Newtonsoft.Json.JsonConvert.DeserializeObject<DataSet>(data);

		bool hasError = false;
		// A new command is built for each table, so parameters from one person do not carry over
		// to the next.
		for(int d=0; d < ds.Tables.Count; d++)
		{

			Microsoft.Practices.EnterpriseLibrary.Data.Database db = new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, assyear);
			DbCommand sqlCmd = db.GetStoredProcCommand("usp_gst_OnlineUpdatetblpr");
			db.AddInParameter(sqlCmd, "@qrytype", DbType.String, "savedata");
			db.AddInParameter(sqlCmd, "@ClientId", DbType.String, codeNo);
			db.AddInParameter(sqlCmd, "@AssYear", DbType.Int16, assyear);
			db.AddInParameter(sqlCmd, "@IsPropiter", DbType.String, data1);

			for (int j = 0; j < ds.Tables[d].Columns.Count; j++)
			{
				Columnname = ds.Tables[d].Columns[j].ColumnName;
				ColumnValue = ds.Tables[d].Rows[0][Columnname].ToString();
				#region // FOR NUMERIC
				if (new ClsGSTAllForms().IsStrValExist(Columnname, "JoinDate", "RetireDate", "prDob"))
				{
					// Dates are passed as the original text with DbType.DateTime, and blank dates
					// are left out of the parameters.
					if(ColumnValue!="")
					db.AddInParameter(sqlCmd, "@" + Columnname, DbType.DateTime, ColumnValue);
				}
				else if (new ClsGSTAllForms().IsStrValExist(Columnname, "PRState", "PRid", "prAuthorised", "prPrimary"))
				{
					if (ColumnValue == "") ColumnValue = "0";
					db.AddInParameter(sqlCmd, "@" + Columnname, DbType.Int16, ColumnValue);
				}
				else if (new ClsGSTAllForms().IsStrValExist(Columnname, "isNRI"))
				{
					// isNRI uses the 1/2/0 scale: yes or 1 gives 1, no or 2 gives 2, anything else
					// gives 0.
					if (ColumnValue.ToLower() == "yes" || ColumnValue == "1") ColumnValue = "1";
					else if (ColumnValue.ToLower() == "no" || ColumnValue == "2") ColumnValue = "2";
					else ColumnValue = "0";
					db.AddInParameter(sqlCmd, "@" + Columnname, DbType.Byte, Convert.ToByte(ColumnValue));
				}
				else if (new ClsGSTAllForms().IsStrValExist(Columnname, "PRRTLS", "PRRT1LS", "PRrt","PRrt1"))
				{
					if (ColumnValue != "")
						db.AddInParameter(sqlCmd, "@" + Columnname, DbType.Double, Convert.ToDecimal(ColumnValue));
				}
				#endregion
				else
				{
					#region // FOR STRING ... 

					if (Columnname == "prGender") 
					{
                        // Gender letters M, F and O are matched in any case and become 1, 2 and 3;
                        // any other value is sent unchanged.
                        switch (ColumnValue.ToUpper())
                        {
                            case "M":
                                ColumnValue = "1"; break; 
                            case "F":
                                ColumnValue = "2"; break;
                            case "O":
                                ColumnValue = "3"; break; 
                            default:
                                break; 
                        }
					}
					if (Columnname == "prCitizen")
					{
                        // The citizen flag goes the other way, from 1 or 0 to Y or N; other values
                        // pass through unchanged.
                        switch (ColumnValue.ToUpper())
                        {
                            case "1":
                                ColumnValue = "Y"; break; 
                            case "0":
                                ColumnValue = "N"; break; 
                            default:
                                break; 
                        }
					}

					db.AddInParameter(sqlCmd, "@" + Columnname, DbType.String, ColumnValue);
				

				#endregion

			}
			}
			try
			{
				new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, assyear, sqlCmd);
				// hasError latches after the first failure, so a later table that succeeds does
				// not overwrite the error reply; a later failure does replace the earlier error
				// message.
				if (!hasError) { Response.Clear(); Response.Write("{\"OK\":1}"); }
			}
			catch (Exception exdd)
			{
				hasError = true;
				Response.Clear(); Response.Write("{\"Error\":\"" + exdd.Message.Replace("\r", "").Replace("\n", "") + "\"}");
			}
		}
		Response.End();

	}

	//save authorised signatory information
	private void SaveData4()
	{
		// Saves each table of the InfoSignatory JSON as one signatory, one call per table, each
		// built from that table's first row.
		int assyear = System.Convert.ToInt16(Request.QueryString["AssYear"]);

		string data = Request.QueryString["InfoSignatory"].ToString();
		data = System.Web.HttpUtility.UrlDecode(data);

		Newtonsoft.Json.JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings();
		jss.Formatting = Newtonsoft.Json.Formatting.None;
		jss.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;

		string Columnname, ColumnValue;
		Columnname = ColumnValue = "";
		DataSet ds = Newtonsoft.Json.JsonConvert.DeserializeObject<DataSet>(data);

		for (int d = 0; d < ds.Tables.Count; d++)
		{
			Microsoft.Practices.EnterpriseLibrary.Data.Database db = new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, assyear);
			DbCommand sqlCmd = db.GetStoredProcCommand("usp_gst_OnlineadditionalSignatoryDtl");
			db.AddInParameter(sqlCmd, "@qrytype", DbType.String, "savedata");
			db.AddInParameter(sqlCmd, "@CodeNo", DbType.String, codeNo);

			for (int j = 0; j < ds.Tables[d].Columns.Count; j++)
			{
				Columnname = ds.Tables[d].Columns[j].ColumnName;
				ColumnValue = ds.Tables[d].Rows[0][Columnname].ToString();

				#region // FOR NUMERIC
				if (new ClsGSTAllForms().IsStrValExist(Columnname, "BirthDate"))
				{
					if (ColumnValue != "")
						db.AddInParameter(sqlCmd, "@" + Columnname, DbType.DateTime, ColumnValue);
				}
				else if (new ClsGSTAllForms().IsStrValExist(Columnname, "PersonId"))
				{
					if (ColumnValue == "") ColumnValue = "0";
					db.AddInParameter(sqlCmd, "@" + Columnname, DbType.Int16, ColumnValue);
				}
				else if (new ClsGSTAllForms().IsStrValExist(Columnname, "IsPrimarySignatory"))
				{
					// IsPrimarySignatory uses the 1/2/0 byte scale: yes or 1 gives 1, no or 2
					// gives 2, anything else gives 0.
					if (ColumnValue.ToLower() == "yes" || ColumnValue == "1") ColumnValue = "1";
					else if (ColumnValue.ToLower() == "no" || ColumnValue == "2") ColumnValue = "2";
					else ColumnValue = "0";
					db.AddInParameter(sqlCmd, "@" + Columnname, DbType.Byte, Convert.ToByte(ColumnValue));
				}
				#endregion
				else
				{
					#region // FOR STRING ... 
					if (Columnname == "IndianCitizen")
					{
                        switch (ColumnValue.ToUpper())
                        {
                            case "1":
                                ColumnValue = "Y"; break;
                            case "0":
                                ColumnValue = "N"; break;
                            default:
                                break;
                        }
					}
					db.AddInParameter(sqlCmd, "@" + Columnname, DbType.String, ColumnValue);
				  #endregion
				}
			}
			// There is no error latch here: each table clears and rewrites the response, so the
			// reply shows only the outcome of the last table.
			try
			{
				new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, assyear, sqlCmd);
				Response.Clear(); Response.Write("{\"OK\":1}");
			}
			catch (Exception exdd)
			{
				Response.Clear(); Response.Write("{\"Error\":\"" + exdd.Message.Replace("\r", "").Replace("\n", "") + "\"}");
			}
		}
		Response.End();
	}

	//save HSNCd information
	private void SaveData5()
	{
		// Saves each '^'-separated code from InfoGoods with qrytype "G", along with its first four
		// characters as the chapter code.
		string CodeNo = codeNo;
		int assyear = System.Convert.ToInt16(Request.QueryString["AssYear"]);
		string data1 = Request.QueryString["InfoGoods"].ToString();
		bool hasError = false;

		new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, assyear);
		string[] strsp = data1.Split(new char[] { '^' });
		
		// The last split element is skipped because the list is expected to end with '^'; for
		// example "01012100^02013000^" splits into three parts, and only two calls are made.
		for (int i = 0; i < strsp.Length - 1; i++)
		{
			try
			{
				// An entry shorter than four characters throws here; the catch records it as an
				// error, and the loop goes on to the next entry.
				string strHSNChapterCode = strsp[i].Substring(0, 4);
				new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, assyear).ExecNonQry("usp_gst_OnlineadditionalSignatoryDtl", "@qrytype~@CodeNo~@HSNCode~@HSNChapterCode", "G", CodeNo, strHSNChapterCode, strsp[i]);

				// With the latch, once any entry has failed the reply stays an error even when
				// later entries succeed.
				if (!hasError) { Response.Clear(); Response.Write("{\"OK\":1}"); }
			}
			catch (Exception exdd)
			{
				hasError = true;
				Response.Clear(); Response.Write("{\"Error\":\"" + exdd.Message.Replace("\r", "").Replace("\n", "") + "\"}");
			}
		}
		Response.End();

	}

	//save SACCd information
	private void SaveData8()
	{
		// Saves service codes from Infoservice with qrytype "S", pairing each one by index with
		// the description at the same position in Infoservicedes.
		string CodeNo = codeNo;
		int assyear = System.Convert.ToInt16(Request.QueryString["AssYear"]);
		string data1 = Request.QueryString["Infoservice"].ToString();
		string data2 = Request.QueryString["Infoservicedes"].ToString();
		new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, assyear);
		string[] strsp = data1.Split(new char[] { '^' });
		string[] strdes = data2.Split(new char[] { '^' });
		// Like the goods list, the final element after the trailing '^' is skipped; the
		// description list must have at least as many parts, or strdes[i] throws and is reported
		// as an error.
		for (int i = 0; i < strsp.Length - 1; i++)
		{
			try
			{
				new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, assyear).ExecNonQry("usp_gst_OnlineadditionalSignatoryDtl", "@qrytype~@CodeNo~@HSNCode~@DescGoods", "S", CodeNo, strsp[i], strdes[i]);

				// Each entry clears the reply, so only the result of the last processed entry is
				// sent.
				Response.Clear(); Response.Write("{\"OK\":1}");
			}
			catch (Exception exdd)
			{
				Response.Clear(); Response.Write("{\"Error\":\"" + exdd.Message.Replace("\r", "").Replace("\n", "") + "\"}");
			}
		}
		Response.End();
	}

	//save bank information
	private void SaveData6()
	{
		// Inserts each table of the InfoBank JSON as a bank through UspBank in the office
		// database, which is opened once with year 0 and reused for every table.
		int assyear = System.Convert.ToInt16(Request.QueryString["AssYear"]);

		string data = Request.QueryString["InfoBank"].ToString();
		data = System.Web.HttpUtility.UrlDecode(data);

		Newtonsoft.Json.JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings();
		jss.Formatting = Newtonsoft.Json.Formatting.None;
		jss.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;

		string Columnname, ColumnValue;
		Columnname = ColumnValue = "";
		DataSet tmpBankAdd = Newtonsoft.Json.JsonConvert.DeserializeObject<DataSet>(data);

		Microsoft.Practices.EnterpriseLibrary.Data.Database db = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
		bool hasError = false;
		for (int k = 0; k < tmpBankAdd.Tables.Count; k++)
		{
			DbCommand sqlCmdBank = db.GetStoredProcCommand("UspBank");
			db.AddInParameter(sqlCmdBank, "@QryType", DbType.String, "OnlineInsert");
			db.AddInParameter(sqlCmdBank, "@Type", DbType.String, "GSTREG");
			db.AddInParameter(sqlCmdBank, "@CodeNo", DbType.String, codeNo);

			for (int j = 0; j < tmpBankAdd.Tables[k].Columns.Count; j++)
			{
				Columnname = tmpBankAdd.Tables[k].Columns[j].ColumnName;
				ColumnValue = tmpBankAdd.Tables[k].Rows[0][Columnname].ToString();
				// The account-type letter is matched in any case: C, S and T become "Current",
				// "Saving" and "Cash Credit", and any other value becomes an empty string.
				if (Columnname == "banktype")
					if (ColumnValue.ToUpper() == "C")
						ColumnValue = "Current";
					else if (ColumnValue.ToUpper() == "S")
						ColumnValue = "Saving";
					else if (ColumnValue.ToUpper() == "T")
						ColumnValue = "Cash Credit";
					else
						ColumnValue = "";
				// Every bank column, banktype included, is passed as a string parameter named
				// after the column.
				db.AddInParameter(sqlCmdBank, "@" + Columnname, DbType.String, ColumnValue);
			}
			try
			{
				// This runs on the office database object directly instead of through the
				// year-specific helper that the other save methods use.
				db.ExecuteNonQuery(sqlCmdBank);
				if (!hasError) { Response.Clear(); Response.Write("{\"OK\":1}"); }
			}
			catch (Exception exdd)
			{
				hasError = true;
				Response.Clear(); Response.Write("{\"Error\":\"" + exdd.Message.Replace("\r", "").Replace("\n", "") + "\"}");
			}


		}
		Response.End();


	}
}
