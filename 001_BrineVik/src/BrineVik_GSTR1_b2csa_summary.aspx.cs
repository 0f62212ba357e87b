/*
 * Serves GSTR-1 summary data as JSON to an AJAX or API caller. Page_Load reads the action, takes
 * the code number either from the request body (when api-version is sent) or from session, and
 * dispatches to one of two summary builders. Each builder parses year and period, asks a summary
 * object for a DataTable and wraps it in a status envelope: nodata, success with the table inside
 * a DataSet, or failed with a simplified exception message. Every path ends in writeToEnd, so
 * nothing is written after the reply.
 */
using GSTRJson;

using Newtonsoft.Json;

using System;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using EvraNia.CommFunctions;

public partial class BrineVik_GSTR1_b2csa_summary : System.Web.UI.Page, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState
{
	private string json = string.Empty;
	private string codeNo = string.Empty;
	private string _action = string.Empty;
	private NameValueCollection nvc;
	private int year = 0;
	private int period = 0;
	private string supply_Type = string.Empty;
	private string inv_Type = string.Empty;
	protected void Page_Load(object sender, EventArgs e)
	{
		// Turns off the Expect: 100-continue handshake for outgoing HTTP web requests made in this
		// process.
		System.Net.ServicePointManager.Expect100Continue = false;
		Response.Cache.SetCacheability(HttpCacheability.Server);
		nvc = new NameValueCollection(Request.Params);
		_action = nvc["action"];
		// An empty action ends the response here, so the switch below never runs for it.
		if (string.IsNullOrEmpty(_action))
			writeToEnd("Invalid use of url !");

		// A non-empty api-version makes the parameters, including codeno, come from the request
		// body instead of the session.
		if (!string.IsNullOrEmpty(nvc["api-version"]))
		{
			GstComFun.ReadParamsFromStream(Request.InputStream, ref nvc);
			codeNo = nvc["codeno"];
		}
		else
		{
			codeNo = Convert.ToString(Session["GstCodeNo"]);
		}
		switch (_action)
		{

			case "b2csa_summary":
				getB2CSASummary();
				return;
			case "ATA_ATPDA_summary":
				getATA_ATPDA_summary();
				return;
			default:
				writeToEnd("->");
				break;
		}
	}
	private void getB2CSASummary()
	{
		try
		{
			// int.Parse throws on a missing or non-numeric year or period; the catch turns that
			// into a failed status instead of an error page.
			year = int.Parse(nvc["year"]);
			period = int.Parse(nvc["period"]);
			B2CSASummary CsAsmry = new B2CSASummary(codeNo, year, period, ClientMaster.BranchId);
			DataTable dt = CsAsmry.Generate();
			if (dt == null)
				json = "{ \"status\":\"nodata\" }";
			else
			{
				dt.TableName = "B2CSA";
				System.Data.DataSet dstTemp = new System.Data.DataSet();
				// Wrapping the table in a DataSet makes the JSON an object keyed by table name,
				// e.g. {"B2CSA":[...]}.
				dstTemp.Tables.Add(dt.Copy());
				JsonSerializerSettings jsetting = new JsonSerializerSettings();
				jsetting.Formatting = Newtonsoft.Json.Formatting.None;
				jsetting.NullValueHandling = NullValueHandling.Include;
				json = JsonConvert.SerializeObject(dstTemp, jsetting);
				json = "{ \"status\":\"success\", \"data\": " + json + " }";
			}
		}
		catch (Exception ex)
		{
			json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
		}
		writeToEnd(json);
	}
	private void getATA_ATPDA_summary()
	{
		try
		{
			year = int.Parse(nvc["year"]);
			period = int.Parse(nvc["period"]);
			inv_Type = nvc["inv_Type"];
			supply_Type = nvc["supply_type"];
			AT_ASummary CsAsmry = new AT_ASummary(codeNo, year, period, ClientMaster.BranchId, supply_Type, inv_Type);
			DataTable dt = CsAsmry.Generate();
			if (dt == null)
				json = "{ \"status\":\"nodata\" }";
			else
			{
				dt.TableName = "ATA_ATPDA";
				System.Data.DataSet dstTemp = new System.Data.DataSet();
				dstTemp.Tables.Add(dt.Copy());
				JsonSerializerSettings jsetting = new JsonSerializerSettings();
				jsetting.Formatting = Newtonsoft.Json.Formatting.None;
				jsetting.NullValueHandling = NullValueHandling.Include;
				json = JsonConvert.SerializeObject(dstTemp, jsetting);
				json = "{ \"status\":\"success\", \"data\": " + json + " }";
			}
		}
		catch (Exception ex)
		{
			json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
		}
		writeToEnd(json);
	}
	/// <summary>
	/// Response.End stops the request by aborting the thread, so no code after a call to this
	/// method runs.
	/// </summary>
	private void writeToEnd(string content)
	{
		Response.Clear();
		Response.Write(content);
		Response.End();
	}
}
