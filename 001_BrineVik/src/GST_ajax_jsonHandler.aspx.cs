/*
 * Handles AJAX actions for GSTR-1 filing: Page_Load dispatches on the action, and most handlers
 * take the code number from session and year and period from the request. GetGstr1Str builds the
 * return's JSON payload and replies according to openfile: a status for viewing, the payload
 * itself, a SHA-256 hash of it, or a tilde-separated summary with the payload saved to a temp
 * file. Session carries state between requests: Gstr1Errortbl feeds the error-report and ErrData
 * actions, ExclueInvoiceList the next build, DocContent the payload or its path, and vListOfGSTIN
 * the GSTINs to verify. Other actions bulk-load checksum rows and read or save GSTR-1A mismatch
 * data.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.IO;
using System.Web;
using System.Text;
using Newtonsoft.Json;
using EvraNia.CommFunctions;
using System.Linq;
using System.Text.RegularExpressions;
using GSTRJson;
using GSTExtLib;

public partial class BrineVik_GSTR1_ajax_jsonHandler : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	private string json = string.Empty;
	private string codeNo = string.Empty;
	private string _action = string.Empty;
	private NameValueCollection nvc;
	private int year;

	protected void Page_Load(object sender, EventArgs e)
	{

		Response.Cache.SetCacheability(HttpCacheability.Server);
		nvc = new NameValueCollection(Request.Params);
		_action = nvc["action"];
		// An empty action ends the response here, so the switch never runs for it.
		if (string.IsNullOrEmpty(_action))
			writeToEnd("Invalid use of url !");
		switch (_action)
		{
			case "vListOfGSTIN":
				// Returns the tilde-joined list stored by GetGstr1Str; concatenating with an empty
				// string turns a missing session value into empty text.
				writeToEnd("" + Session["vListOfGSTIN"]);
				break;

			// Both actions share one builder, which reads _action to decide what to return.
			case "GetGstr1StrUpload":
			case "GetGstr1Str":
				GetGstr1Str();
				break;
			case "UpdateCheckSum":
				UpdateCheckSum();
				break;
			case "GenerateGstr1A":
				GenerateGstr1A();
				break;
			case "GSTR1AMismatch":
				GSTR1AMismatch();
				break;
			case "GSTR1ASaveAction":
				GSTR1ASaveAction();
				break;
			case "GSTR1ASaveActionNt":
				GSTR1ASaveActionNt();
				break;
			case "GetGstr1AStr":
				GetGstr1AStr();
				break;
			case "ErrData":
				GetErrorInJsonDetail();
				break;
			case "ErrorReport":
				print_ErrorReport();
				break;
			case "printerror1":
				print_ErrorReport1();
				break;

			default:
				writeToEnd("->");
				break;
		}
	}

	private void print_ErrorReport1()
	{
		string Retu_url = "";
		// Echoes the posted htmdata back; whitespace-only text yields the E01 message instead.
		string htmlstr = Request.Form["htmdata"].ToString();
		if (htmlstr.Trim() == "")
			Retu_url = "E01 There is no record available to print";
		else
			Retu_url = htmlstr;
		Response.Write(Retu_url);
		Response.End();
	}

	private void print_ErrorReport()
	{
		string Retu_url = "";
		if (Session["Gstr1Errortbl"] == null)
			Retu_url = "E01 There is no record available to print";
		else
		{
			// The error table left by the last GetGstr1Str run that found errors; it is copied so
			// the report gets its own DataSet.
			DataTable Ptbl = (DataTable)Session["Gstr1Errortbl"];

			System.Data.DataSet dt = new System.Data.DataSet();
			dt.Tables.Add(Ptbl.Copy());
			dt.AcceptChanges();

			GstReporting.GstPrintReport p = new GstReporting.GstPrintReport();
			// Uses the clt.rtf template in the WordReport folder; the returned string is written
			// to the client as-is.
			Retu_url = p.print_ErrorReport(Server.MapPath(".\\WordReport") + "\\clt.rtf", dt, "");
		}
		Response.Write(Retu_url);
		Response.End();
	}

	private void GetGstr1Str()
	{
		codeNo = Session["GstCodeNo"].ToString();
		year = int.Parse(nvc["year"]);
		//primary param
		bool isLargeNoOfInvoices_out = false;
		string period = nvc["period"];
		Int64 payloadCount = 0;
		bool isIFF = false;
		Int64 recCount = 0;
		bool errExist = false;
		string rv = "";
		DataSet docSet = new GstFun().GetGstr1Data(codeNo, year, period, nvc["openfile"]);
		GSTRJson.GSTR1 _GSTR = new GSTRJson.GSTR1(docSet, codeNo);
		// excludeerr of "1" or "true" in any case lets the builder keep going past invalid
		// invoices; any other value or none turns that off.
		if (nvc["excludeerr"] != null)
		{
			if (nvc["excludeerr"].ToString() == "1" || nvc["excludeerr"].ToString().ToLower() == "true")
				_GSTR.bContinueOnError = true;
			else
				_GSTR.bContinueOnError = false;
		}
		else
			_GSTR.bContinueOnError = false;

		//27-07-22 these codes are For suppressing errors.
		if (Session["ExclueInvoiceList"] != null)
			_GSTR.ExclueInvoiceList = (string[])Session["ExclueInvoiceList"];

		// GetJSON fills payloadCount, isIFF, recCount, tblError and isLargeNoOfInvoices, so those
		// are read only after it returns.
		string payloadString = _GSTR.GetJSON(year, period);
		payloadCount = _GSTR.payloadCount;
		isIFF = _GSTR.isIFF;
		recCount = _GSTR.recCount;
		// When errors exist, the error table and the excluded invoices go to session for the
		// report actions and the next build, and the exclusions are also saved for the "out"
		// supply type.
		if (_GSTR.tblError.Rows.Count > 0)
		{
			Session["Gstr1Errortbl"] = _GSTR.tblError;
			errExist = true;

			//27-07-22 Capture the errored invoices here
			Session["ExclueInvoiceList"] = _GSTR.ExclueInvoiceList;
			new GstFun().UpdateExcludedEntries(codeNo, year, period, "out", _GSTR.ExclueInvoiceList);
		}
		else
			Session.Remove("Gstr1Errortbl");
		isLargeNoOfInvoices_out = _GSTR.isLargeNoOfInvoices;

		// openfile picks the reply: "1" keeps the payload in session for viewing or uploading,
		// "101" returns a hash, and any other value writes a temp file and returns a summary.
		if (nvc["openfile"] == "1")
		{
			Session["DocContent"] = payloadString;

			if (_action == "GetGstr1Str")
			{
				if (errExist) rv = "OpenErrPage";
				else rv = "OK";
			}
			else if (_action == "GetGstr1StrUpload")
			{
				// excludeerr_gstr1 of "0" returns the payload even when errors exist; otherwise
				// errors give "OpenErrPage".
				if (nvc["excludeerr_gstr1"] == "0") //Exclude and Continue
					rv = payloadString;
				else
				{
					if (errExist) rv = "OpenErrPage"; //Abort Upload, Correct and Re-Do
					else rv = payloadString;
				}
			}
		}
		else if (nvc["openfile"] == "101")
		{
			// The hash is taken over the Base64 text of the ASCII bytes, not the raw payload, so
			// any hash compared with it must be computed the same way.
			string inputString = System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(payloadString));
			string hashedString = GenerateSHA256String(inputString);
			rv = hashedString;
		}
		else
		{
			// Only the temp file path goes into DocContent here, whereas the "1" branch stores the
			// payload text under the same key.
			string filepath = Path.GetTempFileName();
			File.WriteAllText(filepath, payloadString);
			Session["DocContent"] = filepath;
			string erexcloption = "N";
			if (nvc["excludeerr_gstr1"] != null && nvc["excludeerr_gstr1"] == "0") //Exclude and Continue
				erexcloption = "Y";

			//PRIORITY LOGIC
			if (nvc["excludeerr"] != null)
			{
				// excludeerr can switch exclusion on over excludeerr_gstr1, but never switches it
				// off.
				if (nvc["excludeerr"].ToString() == "1" || nvc["excludeerr"].ToString().ToLower() == "true")
					erexcloption = "Y";
			}
			// Reply fields are split by "~": prefix, payload count, large-invoice flag, IFF flag,
			// record count, e.g. "~3~false~False~250"; the prefix is empty, ERRORINJSON or RESEND,
			// and the IFF flag keeps .NET's capitalised form.
			if (errExist)
			{
				if (erexcloption == "Y")
					rv = "~" + payloadCount.ToString() + "~" + isLargeNoOfInvoices_out.ToString().ToLower() + "~" + isIFF.ToString() + "~" + recCount.ToString();
				else
					rv = "ERRORINJSON~" + payloadCount.ToString() + "~false~" + isIFF.ToString() + "~" + recCount.ToString();
			}
			else
			{
				// Without errors, rows in tables 22 or 23 when present, or table 19 rows with
				// upload_status 'D', switch the prefix to RESEND and force the large-invoice flag
				// to false.
				if ((docSet.Tables.Count > 22 && docSet.Tables[22].Rows.Count > 0) || (docSet.Tables.Count > 23 && docSet.Tables[23].Rows.Count > 0) || (docSet.Tables[19].Rows.Count > 0 && docSet.Tables[19].Select("upload_status='D'").Length > 0))
					rv = "RESEND~" + payloadCount.ToString() + "~false~" + isIFF.ToString() + "~" + recCount.ToString();
				else
					rv = "~" + payloadCount.ToString() + "~" + isLargeNoOfInvoices_out.ToString().ToLower() + "~" + isIFF.ToString() + "~" + recCount.ToString();
			}
		}

		// Unverified GSTINs are joined with "~" and passed to usp_gst_RecipientsGSTVerify; only if
		// it returns rows is the list stored for the vListOfGSTIN action and "~VerifyGSTN"
		// appended to the reply.
		if (_GSTR.UnverifiedGstnExist)
		{
			// Clearing first means a list from an earlier run is never returned after this one.
			Session.Remove("vListOfGSTIN");
			if (_GSTR.ListOfGSTIN != null && _GSTR.ListOfGSTIN.Count > 0)
			{
				string vGstnStr = "";
				foreach (string gstn in _GSTR.ListOfGSTIN)
					vGstnStr = vGstnStr + (string.IsNullOrEmpty(vGstnStr) ? "" : "~") + gstn;
				vGstnStr = vGstnStr.Trim();

				if (!string.IsNullOrEmpty(vGstnStr))
				{
					EvraNia.CommFunctions.dataConnSQL cnSQL = new EvraNia.CommFunctions.dataConnSQL(DB.ID, year);
					DataSet _ds = cnSQL.FillDataset("usp_gst_RecipientsGSTVerify", "@codeno~@dtlType~@vGstnStr~@action", new object[] { codeNo, "R", vGstnStr, "1" });
					if (_ds.Tables.Count > 0 && _ds.Tables[0].Rows.Count > 0)
					{
						Session["vListOfGSTIN"] = vGstnStr;
						rv = rv + "~VerifyGSTN";
					}
					else
						rv = rv;
				}
			}
		}

		Response.Clear();
		Response.Write(rv);
		Response.End();

	}

	private void GetErrorInJsonDetail()
	{
		// Needs an earlier GetGstr1Str run to have stored the error table in session.
		DataTable tbl = (DataTable)Session["Gstr1Errortbl"];

		System.Data.DataSet dt = new System.Data.DataSet();
		dt.Tables.Add(tbl.Copy());
		dt.AcceptChanges();
		JsonSerializerSettings jsetting = new JsonSerializerSettings();
		jsetting.Formatting = Newtonsoft.Json.Formatting.None;
		jsetting.NullValueHandling = NullValueHandling.Include;
		json = JsonConvert.SerializeObject(dt, jsetting);

		writeToEnd(json);
	}

	/// <summary>
	/// Returns the 64-character upper-case hex SHA-256 of the UTF-8 bytes of inputString.
	/// </summary>
	private String GenerateSHA256String(string inputString)
	{
		SHA256 sha256 = SHA256Managed.Create();
		byte[] bytes = Encoding.UTF8.GetBytes(inputString);
		byte[] hash = sha256.ComputeHash(bytes);
		return GetStringFromHash(hash);
	}

	private string GetStringFromHash(byte[] hash)
	{
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			// X2 gives two upper-case hex digits per byte and keeps leading zeros, e.g. 10 becomes
			// "0A".
			result.Append(hash[i].ToString("X2"));
		}
		return result.ToString();
	}

	private void UpdateCheckSum()
	{
		codeNo = Session["GstCodeNo"].ToString();
		year = int.Parse(nvc["year"]);
		string period = nvc["period"];

		// All filter strings are empty and the mode argument is "1"; only GetChkSumDs is called on
		// the resulting reader.
		string docno = "", doctype = "", date = "", orgdocno = "", orgdate = "", recgsttin = "", pos = "", suppext = "", b2cpcode = "", hsn = "";
		string errexcl = "", docidlist = "", revchargeflag = "", items = "", b2btaxrate = "", cdntaxrate = "", b2cstaxrate = "", expstaxrate = "", hsntaxrate = "", expsitemsrate = "";
		string impgitemsrate = "", imppitemsrate = "", cdnguin = "", hsnuqc = "", imppdue = "", attyp = "", atreason = "";

		// Runs before the bulk copy, which only appends rows.
		new GstFun().deleteOldJsonEntries(codeNo, year, period);

		GSTRJson.ReadGSTR1 b2bSet_chksum = new GSTRJson.ReadGSTR1(docno, doctype, date, orgdocno, orgdate, recgsttin, pos, suppext, revchargeflag
			, b2btaxrate, b2cstaxrate, expstaxrate, cdntaxrate, hsntaxrate, b2cpcode, codeNo, Convert.ToInt16(period), "1", hsn, items
			,attyp, atreason, impgitemsrate, imppitemsrate, expsitemsrate, cdnguin, hsnuqc, imppdue );
		DataSet dschsm = b2bSet_chksum.GetChkSumDs();
		
		// One SqlBulkCopy loads two tables in turn by changing DestinationTableName between
		// writes; columns map by position because no mappings are set.
		using (SqlBulkCopy sbc = new SqlBulkCopy(new EvraNia.Function.Function().GetDatabaseConnection(DB.ID, year).ConnectionStringWithoutCredentials))
		{
			sbc.DestinationTableName = "tbl_gst_invoiceb2b_json";
			sbc.BulkCopyTimeout = 1000;
			sbc.WriteToServer(dschsm.Tables["tblinvoice"]);
			sbc.DestinationTableName = "tbl_gst_invoiceb2cs_json";
			sbc.BulkCopyTimeout = 1000;
			sbc.WriteToServer(dschsm.Tables["tblb2cs"]);
			sbc.Close();
		}
		// Runs only after both tables have been loaded.
		new GstFun().updatechksumGSTR1(codeNo, year, period);
	}

	private void GenerateGstr1A()
	{
		codeNo = Session["GstCodeNo"].ToString();
		year = int.Parse(nvc["year"]);
		string period = nvc["period"];
		string frompage = "1";
		if (nvc["frompage"] != null) frompage = nvc["frompage"];

		// Both branches reply "done"; the import check runs only when frompage is "1", which is
		// also the default.
		if (frompage == "1" && new GstFun().CheckIf1AAllreadyImported(codeNo, year, period) == "OK")
		{
			writeToEnd("done");
			return;
		}

		writeToEnd("done");
	}

	private void GSTR1AMismatch()
	{
		string json = string.Empty;
		try
		{
			codeNo = Session["GstCodeNo"].ToString();
			year = int.Parse(nvc["year"]);
			string period = nvc["period"];
			DataSet ds = new DataSet();
			ds = new dataConnSQL(DB.ID, year).FillDataset("usp_gst_MismatchReportJson", "@codeno~@purpose~@finyear~@period", new object[] { codeNo, "GSTR1AMismatchRpt", year, period });

			// At least four tables are needed; fewer makes the indexing throw, and the catch
			// reports that as failed.
			ds.Tables[0].TableName = "table1";
			ds.Tables[1].TableName = "table2";
			ds.Tables[2].TableName = "table3";
			ds.Tables[3].TableName = "table4";
			JsonSerializerSettings jsetting = new JsonSerializerSettings();
			jsetting.Formatting = Newtonsoft.Json.Formatting.None;
			jsetting.NullValueHandling = NullValueHandling.Include;
			json = JsonConvert.SerializeObject(ds,jsetting);
			json = "{\"status\":\"success\", \"data\":" + json + "}";
		}
		catch (Exception ex)
		{
			// JsonConvert.ToString quotes and escapes the message so the envelope stays valid
			// JSON.
			json = "{\"status\":\"failed\", \"data\":" + JsonConvert.ToString(ex.Message) + "}";
		}
		writeToEnd(json);
	}

	private void GSTR1ASaveAction()
	{
		codeNo = Session["GstCodeNo"].ToString();
		year = int.Parse(nvc["year"]);
		string period = nvc["period"];
		string ValueToSave = nvc["ValueToSave"];
		string InvId = nvc["InvId"];

		_ = new EvraNia.Function.Function().GetDatabaseConnection(DB.ID, year).ConnectionStringWithoutCredentials;

		// Only the purpose value differs from GSTR1ASaveActionNt; the invoice id and value are
		// passed as sent.
		new dataConnSQL(DB.ID, year).ExecNonQry("usp_gst_MismatchReportJson", "@codeno~@purpose~@finyear~@period~@invid~@ValueToSave", new object[] { codeNo, "SaveAction", year, period, InvId, ValueToSave });
		writeToEnd("ok");
	}

	private void GSTR1ASaveActionNt()
	{
		codeNo = Session["GstCodeNo"].ToString();
		year = int.Parse(nvc["year"]);
		string period = nvc["period"];
		string ValueToSave = nvc["ValueToSave"];
		string InvId = nvc["InvId"];

		_ = new EvraNia.Function.Function().GetDatabaseConnection(DB.ID, year).ConnectionStringWithoutCredentials;

		new dataConnSQL(DB.ID, year).ExecNonQry("usp_gst_MismatchReportJson", "@codeno~@purpose~@finyear~@period~@invid~@ValueToSave", new object[] { codeNo, "SaveActionNt", year, period, InvId, ValueToSave });
		writeToEnd("ok");
	}

	private void GetGstr1AStr()
	{
		codeNo = Session["GstCodeNo"].ToString();
		year = int.Parse(nvc["year"]);
		string period = nvc["period"];
		DataSet docSet = new GstFun().GetGstr1AData(codeNo, year, period);
		GSTRJson.GSTR1A _GSTR = new GSTRJson.GSTR1A(docSet);
		string payloadString = _GSTR.GetJsonGSTR1A(year, period);
		// Nothing is written to the response; the payload is left in DocContent for a later
		// request.
		Session["DocContent"] = payloadString;
	}

	private void writeToEnd(string content)
	{
		Response.Clear();
		Response.Write(content);
		Response.End();
	}
}
