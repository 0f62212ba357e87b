/*
 * Answers GSTR3 screen requests picked by the Qtype query value, using the session's GstCodeNo
 * with period and year from the query string. An upload is saved to a temporary file whose path is
 * kept in session under Gst3PostedFile. ServerFile later returns that file's text, or a dummy file
 * next to the page when nothing was uploaded. GetBasicDetails builds filing status fields from
 * usp_gst_getbasicdetails, and GetLocalList returns the JSON built by GSTR3Summery_New.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.UI;
using EvraNia.CommFunctions;
using GSTExtLib;
public partial class BrineVik_GSTR3_GSTR6Ajax_New : System.Web.UI.Page
{
	NameValueCollection q;

	protected void Page_Load(object sender, EventArgs e)
	{
		q = new NameValueCollection(Request.QueryString);

		if (Session["GstCodeNo"] == null)
			sendResponse("Invalid use of url");


		string codeNo = Session["GstCodeNo"].ToString();
		string period = q["period"];
		string year = q["year"];
		string QType = q["Qtype"];
		if (QType == "UploadFile")
		{
			if (Request.Files.Count <= 0)
				return;
			// A new upload deletes the earlier temporary file first, so each session keeps only
			// one.
			if (Session["Gst3PostedFile"] != null)
				File.Delete(Session["Gst3PostedFile"].ToString());
			Session["Gst3PostedFile"] = Path.GetTempFileName();
			Request.Files[0].SaveAs(Session["Gst3PostedFile"].ToString());
			Response.Redirect("monthlyReturnSummary.htm");
		}
		else if (QType == "GetBasicDetails")
		{
			GSTRJson.JsonConstruct oJson = new GSTRJson.JsonConstruct();
			dataConnSQL db = new dataConnSQL(DB.ID, Convert.ToInt16(year));
			string retStatus = "Return filing is pending";
			string retStatusCode = "0";
			string fileLastDate = "";
			string gstGetDate = "NA";
			// The result tables are read by position: the filing date, then the GST3 due date,
			// then svdt. Each is optional, and the defaults set above stay in place when a table
			// is absent.
			System.Data.DataSet tDs = db.FillDataset("usp_gst_getbasicdetails", "@codeno~@period~@year~@FormNo", new object[] { codeNo, period, year, "GSTR3" });
			if (tDs != null && tDs.Tables.Count > 0)
			{
				if (tDs.Tables[0].Rows.Count > 0)
				{
					retStatus = "Filed on " + Convert.ToDateTime(tDs.Tables[0].Rows[0]["filingdate"]).ToString("dd-MMM-yyyy");
					retStatusCode = "1";
				}
				if (tDs.Tables.Count > 1 && tDs.Tables[1].Rows.Count > 0 && !System.DBNull.Value.Equals(tDs.Tables[1].Rows[0]["GST3"]))
					fileLastDate = "Due Date:" + Convert.ToDateTime(tDs.Tables[1].Rows[0]["GST3"]).ToString("dd-MMM-yyyy");
				if (tDs.Tables.Count > 2 && tDs.Tables[2].Rows.Count > 0 && !System.DBNull.Value.Equals(tDs.Tables[2].Rows[0]["svdt"]))
					gstGetDate = (Convert.ToDateTime(tDs.Tables[2].Rows[0]["svdt"]).ToString("dd-MMM-yyyy") ?? "");
			}
			oJson.addObjValue("retstatustext", retStatus);
			oJson.addObjValue("retstatus", retStatusCode);
			oJson.addObjValue("filelastdate", fileLastDate);
			oJson.addObjValue("gstgetdate", gstGetDate);
			string s = oJson.ToString();
			sendResponse(s);
		}
		else if (QType == "ServerFile")
		{
			string s = "";
			if (Session["Gst3PostedFile"] != null)
				s = File.ReadAllText(Session["Gst3PostedFile"].ToString());
			else if (File.Exists(Server.MapPath("GSTR3_dummy_json.txt")))
				s = File.ReadAllText(Server.MapPath("GSTR3_dummy_json.txt"));
			Response.Clear();
			Response.Write(s);
			Response.End();
		}
		else if (QType == "GetLocalList")
		{
			GSTRJson.GSTR3Summery_New oSmry = new GSTRJson.GSTR3Summery_New(codeNo, period, year, DB.ID);
			string s = oSmry.getJson();
			sendResponse(s);
		}
	}

	/// <summary>
	/// Ends the response after writing, so Page_Load does not go on past any call.
	/// </summary>
	private void sendResponse(string Content)
	{
		Response.Clear();
		Response.Write(Content);
		Response.End();
	}
}
