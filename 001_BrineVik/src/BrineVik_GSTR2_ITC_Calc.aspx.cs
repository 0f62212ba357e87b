/*
 * Serves JSON to an ITC calculation screen and picks the handler from the "action" request
 * parameter. Every query is scoped by the session's GstCodeNo and by the year and period
 * parameters. The init and status handlers call the usp_Gst_ITC_Calc procedure, while save edits
 * the user amount columns of tbl_Gst_ITCCalculation through a DataAdapter. Each handler finishes
 * through writeToEnd, so each request gets one JSON body.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvraNia.CommFunctions;
using GSTExtLib;

public partial class BrineVik_GSTR2_ITC_Calc : System.Web.UI.Page
{
	/// <summary>
	/// These fields are shared by Page_Load and the handlers: nvc holds the merged request
	/// parameters, codeNo the session code, and json the body that the current handler reads or
	/// builds.
	/// </summary>
	string json = string.Empty;
	string codeNo = string.Empty;
	NameValueCollection nvc;
	string action = string.Empty;
	int year;
	int period;
	protected void Page_Load(object sender, EventArgs e)
	{
		Response.Cache.SetCacheability(HttpCacheability.Server);
		nvc = new NameValueCollection(Request.Params);
		action = nvc["action"];

		// writeToEnd ends the response, so a request with no action stops here before the session
		// is read.
		if (string.IsNullOrEmpty(action))
			writeToEnd("{ \"status\": \"failed\", \"data\": \"Invalid use of url !\" }", true);

		codeNo = Session["GstCodeNo"].ToString();
		switch (action)
		{
			case "init":
				initailise();
				break;
			case "save":
				save();
				break;
			case "GetCurrPeriodSaleStatus":
                GetCurrPeriodSaleStatus();
				break;
		}
	}

    private void GetCurrPeriodSaleStatus()
    {
        // TryParse leaves year or period at 0 when the parameter is missing or not numeric.
        int.TryParse(nvc["year"], out year);
		int.TryParse(nvc["period"], out period);
        DataSet ds = new DataSet();
		ds = new dataConnSQL(DB.ID, year).FillDataset("usp_Gst_ITC_Calc",
			"@action~@codeno~@period~@year", new object[] { "GetCurrPeriodSaleStatus", codeNo, period, year });

		JsonSerializerSettings settings = new JsonSerializerSettings();
		settings.Formatting = Formatting.Indented;
		settings.NullValueHandling = NullValueHandling.Include;
		// The reply falls back to 0 when no row comes back, and the value is placed unquoted, so
		// it goes out as a raw JSON token.
		json = "0";
		if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			json =ds.Tables[0].Rows[0]["FlagITC"].ToString();
		writeToEnd("{ \"status\":\"success\", \"FlagITC\":" + json + " }", true);
    }

	private void save()
	{
		// The body is read as a JSON object keyed by identifier, with each value mapping column
		// names to an amount or null, e.g. {"A1":{"user_camt":10.5,"user_iamt":null}}.
		using (StreamReader reader = new StreamReader(Request.InputStream))
		{
			json = reader.ReadToEnd();
		}

		int.TryParse(nvc["year"], out year);
		int.TryParse(nvc["period"], out period);

		DataSet ds = new DataSet();
		string conn = new EvraNia.Function.Function().GetDatabaseString(DB.ID, year);
		using (SqlConnection sqlConnection = new SqlConnection(conn))
		{
			sqlConnection.Open();
			SqlDataAdapter dataAdapter = new SqlDataAdapter("SELECT codeno, period, identifier, user_camt, user_samt, user_iamt, user_csamt FROM tbl_Gst_ITCCalculation WHERE codeno = @codeno AND period = @period", sqlConnection);
			dataAdapter.SelectCommand.Parameters.Add(new SqlParameter("@codeno", codeNo));
			dataAdapter.SelectCommand.Parameters.Add(new SqlParameter("@period", period));
			dataAdapter.Fill(ds, "tbl_Gst_ITCCalculation");

			DataView dv = ds.Tables["tbl_Gst_ITCCalculation"].DefaultView;
			JObject objectItems = JsonConvert.DeserializeObject<JObject>(json);
			foreach (JProperty item in objectItems.Properties())
			{
				// Single quotes are doubled so the identifier stays a string literal in the
				// filter, and dv[0] is then the first row that has that identifier.
				dv.RowFilter = "identifier = '" + item.Name.Replace("'", "''") + "'";
				JObject o = (JObject)item.Value;
				foreach (JProperty field in o.Properties())
				{
					// A JSON null clears the column; any other value is converted with
					// ToObject<decimal>.
					if (field.Value.Type == JTokenType.Null)
						dv[0][field.Name] = DBNull.Value;
					else
						dv[0][field.Name] = field.Value.ToObject<decimal>();
				}
			}

			// Update sends only the rows changed above through this command, and the key
			// parameters read the Original row version so the WHERE clause matches the stored row.
			dataAdapter.UpdateCommand = new SqlCommand("UPDATE tbl_Gst_ITCCalculation SET user_camt=@user_camt, user_samt=@user_samt, user_iamt=@user_iamt, user_csamt=@user_csamt " +
			  "WHERE codeno=@codeno AND period=@period AND identifier=@identifier", sqlConnection);
			dataAdapter.UpdateCommand.Parameters.Add("@user_camt", SqlDbType.Decimal, 20, "user_camt");
			dataAdapter.UpdateCommand.Parameters.Add("@user_samt", SqlDbType.Decimal, 20, "user_samt");
			dataAdapter.UpdateCommand.Parameters.Add("@user_iamt", SqlDbType.Decimal, 20, "user_iamt");
			dataAdapter.UpdateCommand.Parameters.Add("@user_csamt", SqlDbType.Decimal, 20, "user_csamt");
			SqlParameter parameter = dataAdapter.UpdateCommand.Parameters.Add("@codeno", SqlDbType.VarChar, 10, "codeno");
			parameter.SourceVersion = DataRowVersion.Original;
			parameter = dataAdapter.UpdateCommand.Parameters.Add("@period", SqlDbType.Int, int.MaxValue, "period");
			parameter.SourceVersion = DataRowVersion.Original;
			parameter = dataAdapter.UpdateCommand.Parameters.Add("@identifier", SqlDbType.VarChar, 20, "identifier");
			parameter.SourceVersion = DataRowVersion.Original;
			dataAdapter.Update(ds, "tbl_Gst_ITCCalculation");
			sqlConnection.Close();
		}

		writeToEnd("{ \"status\":\"success\" }", true);
	}

	private void initailise()
	{
		int.TryParse(nvc["year"], out year);
		int.TryParse(nvc["period"], out period);
		// Convert gives 0 for a missing value but throws on text that is not numeric.
		int FlagITC = Convert.ToInt32(nvc["FlagITC"]);
		decimal TotalTurnover = Convert.ToDecimal(nvc["TotalTurnover"]);
		decimal ExemptedSupply = Convert.ToDecimal(nvc["ExemptedSupply"]);

		DataSet ds = new DataSet();
		ds = new dataConnSQL(DB.ID, year).FillDataset("usp_Gst_ITC_Calc",
			"@action~@codeno~@period~@year~@FlagITC~@TotalTurnover~@ExemptedSupply", new object[] { "init", codeNo, period, year, FlagITC, TotalTurnover, ExemptedSupply });
		// Renaming the tables makes them appear under the keys smry and extra in the serialized
		// DataSet.
		ds.Tables[0].TableName = "smry";
		ds.Tables[1].TableName = "extra";
		JsonSerializerSettings settings = new JsonSerializerSettings();
		settings.Formatting = Formatting.Indented;
		settings.NullValueHandling = NullValueHandling.Include;
		json = JsonConvert.SerializeObject(ds, settings);

		writeToEnd("{ \"status\":\"success\", \"data\":" + json + " }", true);
	}

	/// <summary>
	/// Clears buffered output, writes the content and ends the response, so code after the call
	/// does not run.
	/// </summary>
	private void writeToEnd(string content, bool isjson)
	{
		Response.Clear();
		if (isjson)
			Response.ContentType = "application/json";
		Response.Write(content);
		Response.End();
	}
}
