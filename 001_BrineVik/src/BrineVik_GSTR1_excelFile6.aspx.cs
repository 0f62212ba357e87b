/*
 * Builds GSTR-2A vs GSTR-2B reconciliation exports for an ASP.NET page whose behaviour is chosen
 * entirely by query-string values. Page_Load copies the query string into QueryParams, then
 * dispatches on action, tmptype, printnote and ratewiseflag to one print routine, and every branch
 * returns once its response is written. The recordwise routines fetch a b2b and a cdn dataset and
 * fill two worksheets in a NativeExcel workbook through a detail routine. The workbook then goes
 * one of two ways: it is returned as base64 .xls bytes and kept in session, or it is zipped and
 * handed to a mailer object stored in session before a redirect. The note branch instead returns a
 * per-client temporary CSV as base64.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Drawing;
using GstReporting;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using NativeExcel;
using System.Collections.Specialized;
using Newtonsoft.Json.Linq;
using System.Globalization;
using System.Linq;
using EvraNia.CoMailer;
using Newtonsoft.Json;
using System.Security.Policy;
using HtmlAgilityPack;
public partial class BrineVik_GSTR1_excelFile6 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

	#region Variable Declaration

	/// <summary>
	/// Receives the base64 text of the finished workbook, which is then written as the whole
	/// response body.
	/// </summary>
	protected System.Web.UI.WebControls.HiddenField hdnExcelData;
	protected System.Web.UI.HtmlControls.HtmlInputHidden hdnCheckAX;
	protected System.Web.UI.HtmlControls.HtmlForm form1;
	
	/// <summary>
	/// Filled once in Page_Load; the print routines read year, status, period, ctin, cname, matchin
	/// and other keys from it, so it must be set before any of them runs.
	/// </summary>
	NameValueCollection QueryParams;
	
	int GlobalIsoptQtr;
	/// <summary>
	/// The heading colours are assigned on every Page_Load; the Format22 detail routine declares
	/// its own local ColHeadingGrid with the same value, which hides this field there.
	/// </summary>
	System.Drawing.Color ColHeadingBack;
	System.Drawing.Color ColHeading;
	System.Drawing.Color ColHeading3;
	System.Drawing.Color ColHeadingGrid;
	System.Drawing.Color ColGrossNet;

	decimal diff1Cumm_3;
	decimal diff2Cumm_3;
	decimal diff3Cumm_3;
	decimal diff4Cumm_3;
	decimal diff5Cumm_3;

	decimal diff1Cumm_4;
	decimal diff2Cumm_4;
	decimal diff3Cumm_4;
	decimal diff4Cumm_4;
	decimal diff5Cumm_4;

	bool printExFlag = false;
	decimal RunningTotal1;
	decimal RunningTotal2;
	decimal RunningTotal3;
	decimal RunningTotal4;
	decimal RunningTotal5;
	decimal RunningTotal6;
	decimal RunningTotal7;
	decimal RunningTotal8;
	decimal RunningTotal9;
	decimal RunningTotal10;
	bool isNewFormatPrint = false;
	bool printxlsxFormat = false;
	/// <summary>
	/// Rebuilt on every request by GetStateList, with state names already title-cased.
	/// </summary>
	DataTable tblStateList;

	int MaxRowINvv = 0;
	int MaxRowCdnn = 0;
	/// <summary>
	/// Both are reset to empty in Page_Load and then set only from the query string when present.
	/// </summary>
	string invtype = string.Empty;
	string action = string.Empty;
	

	/// <summary>
	/// Defaults to "0" and is replaced by the UtilInstal query value when one is supplied.
	/// </summary>
	string UtilInstal = "0";
	
	protected System.Web.Profile.DefaultProfile Profile
	{
		get
		{
			return (System.Web.Profile.DefaultProfile)this.Context.Profile;
		}
	}

	protected HttpApplication ApplicationInstance
	{
		get
		{
			return this.Context.ApplicationInstance;
		}
	}
	
	/// <summary>
	/// Reads the client code from session; if the key is missing, the indexer yields null and
	/// ToString throws, so every caller depends on gstCodeNo having been set by an earlier request.
	/// </summary>
	private string sCodeNo
	{ 
		get
		{ 
			return Session["gstCodeNo"].ToString();
		} 
	}
	
	string get_REMOTE_ADDR()
	{
		string ss = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString();
		string retValue = "";
		string[] spil = null;
		if (ss.Contains("."))
		{
			spil = ss.Split('.');
			retValue = spil[spil.Length - 1].ToString();
		}
		else if (ss.Contains(":"))
		{
			spil = ss.Split(':');
			retValue = spil[spil.Length - 1].ToString();
		}
		else
		{
			retValue = ss;
		}
		return retValue;
	}
	/// <summary>
	/// Works on a copy of the first table of the state list, so the source DataSet is left
	/// unmodified. Names are lowercased before ToTitleCase because that method leaves all-uppercase
	/// words unchanged: "TAMIL NADU" becomes "tamil nadu" and then "Tamil Nadu".
	/// </summary>
	DataTable GetStateList()
	{
		var cul = new System.Globalization.CultureInfo("en-US", false);
		TextInfo textInfo = cul.TextInfo;
		DataTable ddt = new GstComFun().GetGstStateList().Tables[0].Copy();
		ddt.AcceptChanges();

		foreach (DataRow dr in ddt.Rows)
			dr["StateName"] = textInfo.ToTitleCase(dr["StateName"].ToString().ToLower());

		ddt.AcceptChanges();
		return ddt;
	}	


	/// <summary>
	/// Case- and space-insensitive: " y " gives "Yes", and "N" or a blank gives "No". Any other
	/// text, such as "X", is returned unchanged. A null argument throws on Trim.
	/// </summary>
	string getYesNo(string Rr)
	{
		string rval;
		if (Rr.Trim().ToUpper() == "Y")
			rval = "Yes";
		else if (Rr.Trim().ToUpper() == "N" || Rr.Trim() == "")
			rval = "No";
		else
			rval = Rr;
		return rval;
	}

	/// <summary>
	/// "Matched" needs the description "fully" (in any case) and both lengths above zero. gstnlen 0
	/// with softlen 3 gives "Not in GSTR-2A", and gstnlen 3 with softlen 0 gives "Not in GSTR-2B".
	/// Both zero, or both positive without "fully", gives an empty string.
	/// </summary>
	string GetStatusF(string matchlevel_desc, int gstnlen, int softlen)
	{
		string mstatus = "";
		if (matchlevel_desc.ToLower() == "fully" && softlen > 0 && gstnlen > 0)
			mstatus = "Matched";
		else if (gstnlen == 0 && softlen > 0)
			mstatus = "Not in GSTR-2A";
		else if (gstnlen > 0 && softlen == 0)
			mstatus = "Not in GSTR-2B";
		return mstatus;
	}

	/// <summary>
	/// The comparisons are case-sensitive; only "A" and "B" map to text, and any other code,
	/// including "a", returns an empty string.
	/// </summary>
	string fnMatchLevelText(string matchlevel)
	{
		string matchlevel_desc = "";
		if (matchlevel == "A")
			matchlevel_desc = "All Matched";

		if (matchlevel == "B")
			matchlevel_desc = "partially Matched";

		return matchlevel_desc;
	}
	/// <summary>
	/// Prefers the business name and falls back to Name only when businessnm is blank; the result
	/// starts the mail subject.
	/// </summary>
	string getCompname(string codeNo)
	{

		EvraNia.Coffice objCoffice = new EvraNia.Coffice();
		DataRow codedt = objCoffice.GetClientDetailDro("Name", codeNo, 0);
		string BZNO = "";

		if (codedt["businessnm"].ToString() != "")
			BZNO = codedt["businessnm"].ToString();
		else
			BZNO = codedt["Name"].ToString();
		return BZNO;
	}
	/// <summary>
	/// Wraps every value in double quotes (character 34) and puts a comma after each, including the
	/// last. So {"a","b"} appends the line "a","b", followed by a newline. AppendAllText creates
	/// the file if it does not exist.
	/// </summary>
	void write_csvfile(string[] xcol, string mpath)
	{
		string linexx = string.Empty;
		for (int Col = 0; Col < xcol.Length; Col++)
		{
			linexx += Convert.ToChar(34) + xcol[Col].ToString() + Convert.ToChar(34) + ",";
		}
		File.AppendAllText(mpath, linexx + Environment.NewLine);
	}
	#endregion

	#region Page_Load
	/// <summary> 
	/// This procedure is used to load the form. 
	/// </summary> 
	protected void Page_Load(object sender, EventArgs e)
	{
		// The state list and colours are rebuilt on each request because page fields do not
		// survive between requests.
		tblStateList = GetStateList();
		ColHeading = System.Drawing.Color.FromArgb(41, 117, 181);
		ColHeadingGrid = System.Drawing.Color.FromArgb(181, 199, 231);
		ColGrossNet = System.Drawing.Color.FromArgb(255, 217, 102);

		ColHeadingBack = System.Drawing.Color.White;
		ColHeading3 = System.Drawing.Color.FromArgb(212, 208, 200);

		// Copied into a NameValueCollection so later reads work on a modifiable copy of the
		// request's query values.
		QueryParams = new NameValueCollection(Request.QueryString);

		if (QueryParams["UtilInstal"] != null)
			UtilInstal = QueryParams["UtilInstal"].ToString();
		 invtype = "";
		 action = "";
		string tmptype = "0";
		if (QueryParams["tmptype"] != null)
			tmptype = QueryParams["tmptype"].ToString();

		if (Request.QueryString.Count > 0)
		{
			if (QueryParams["action"] != null)
				action = QueryParams["action"];

			

			if (QueryParams["invtype"] != null)
				invtype = QueryParams["invtype"];
		}

		// With printnote "0", tmptype picks the layout (0, 1 or 2), and ratewiseflag "1" picks the
		// ratewise variant of layouts 1 and 2. Any other tmptype falls through to the final
		// return, and the response carries no report.
		if (action == "GSTR_2A2b_Recon_partywise")
		{
			string printnote = "0";
			if (QueryParams["printnote"] != null)
				printnote = QueryParams["printnote"].ToString();
			string reatviseflag = "0";
			if (QueryParams["ratewiseflag"] != null)
				reatviseflag = QueryParams["ratewiseflag"].ToString();

			if (printnote == "0")
			{
				if (tmptype == "0")
				{
					print_GSTR_2A2b_Recon_partywise();
					return;
 				}
				if (tmptype == "1")
				{
					if (reatviseflag == "1")
                    {
						print_GSTR_2A2B_Recon_partywise_Format2ratewise();
						return;
					}
					else
                    {
						print_GSTR_2A2B_Recon_partywise_Format2();
						return;
					}

				}
				if (tmptype == "2")
				{
					if (reatviseflag == "1")
					{
						print_GSTR_2A2B_Recon_partywise_Format22ratewise();
						return;
					}
					else
					{
						print_GSTR_2A2B_Recon_partywise_Format22();
						return;
					}
				}
			}

			else
			{

				string jso_note = "";
				// The folder name combines the client code and the last address segment from
				// get_REMOTE_ADDR, so the file read here is the one written for the same client
				// and machine.
				string Folderpath_N = Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());
				string Path1_N = Path.Combine(Folderpath_N, sCodeNo + "_tmp_note.csv");
				if (File.Exists(Path1_N))
				{

					// Prefixes "CSV " and base64-encodes through ASCII, which turns any non-ASCII
					// character into '?'. When the file does not exist, the response body is
					// empty.
					string data = "CSV " + File.ReadAllText(Path1_N);
					var plainTextBytes = System.Text.Encoding.ASCII.GetBytes(data);
					jso_note = System.Convert.ToBase64String(plainTextBytes);
				}
				else
					jso_note = "";
				// Response.End ends the request, so the base64 text is sent with no page markup
				// after it.
				Response.Clear();
				Response.Write(jso_note);
				Response.End();
				return;

			}
		}

		if (action == "GSTR_2A2b_Recon_recordwise")
		{

			string ratewiseflag = "0";
			if (QueryParams["ratewiseflag"] != null)
				ratewiseflag = QueryParams["ratewiseflag"].ToString();

			// tmptype "0" uses the original recordwise layout; any other tmptype uses Format2,
			// with ratewiseflag "0" choosing the plain detail and any other value choosing the
			// ratewise detail.
			if (tmptype == "0")
			{
				print_GSTR_2A2B_Recon_recordwise();
				return;
			}
			if (ratewiseflag == "0")
			{
				print_GSTR_2A2B_Recon_recordwise_Format2();
				return;
			}
			else
			{
				print_GSTR_2A2B_Recon_recordwise_Format2ratewise();
				return;
			}
		}
		return;

	}
	/// <summary>
	/// Builds the recordwise workbook with an "invoice" sheet from b2b data and a "note" sheet from
	/// cdn data, then downloads it or mails it depending on whether a sendmail key is present at
	/// all. The value of sendmail is not checked.
	/// </summary>
	void print_GSTR_2A2B_Recon_recordwise_Format2()
	{
		string printnature = "";
		if (QueryParams["nature"] != null)
			printnature = QueryParams["nature"].ToString().Trim();

		bool sendmail = false;
		if (QueryParams["sendmail"] != null)
			sendmail = true;

		string emailid = "";
		if (QueryParams["Emailid"] != null)
			emailid = QueryParams["Emailid"].ToString();

		IWorkbook book = Factory.CreateWorkbook();

		string tex_heading = "GSTR-2A vs GSTR-2B Reconciliation Summary ";
		// int.Parse throws when year is missing or not numeric; 2023 gives the label
		// "F.Y.:2023-2024".
		int tt_yy = int.Parse(QueryParams["year"]);
		string NFY = "F.Y.:" + tt_yy.ToString() + "-" + Convert.ToString(tt_yy + 1);

		EvraNia.Coffice objCoffice = new EvraNia.Coffice();
		DataRow codedt = objCoffice.GetClientDetailDro("Name", sCodeNo, 0);
		string codename = codedt["Name"].ToString();

		// Both datasets are fetched before any sheet is written, and each is passed to the detail
		// call for its own sheet.
		DataSet tmpdgb2b = this.Reconciliation_Summary2A2B("b2b");
		
		DataSet tmpdgcdn = this.Reconciliation_Summary2A2B("cdn");


		if (book != null)
		{
			// Status 3 or 4 (one side missing) uses the Format22 detail layout, which lists rows
			// from a single source; other statuses use the Format2 detail layout. A missing status
			// throws here.
			if (int.Parse(QueryParams["status"]) == 4 || int.Parse(QueryParams["status"])== 3)
            {
				// Sheet numbers 1 and 2 are passed in this order because each detail call adds a
				// worksheet before writing at its index.
				print_GSTR_2A2B_Recon_recordwise_Format22Detail(ref  book, "invoice", 1, "b2b", tmpdgb2b);
				print_GSTR_2A2B_Recon_recordwise_Format22Detail(ref  book, "note", 2, "cdn", tmpdgcdn);
			}
            else
            {
				print_GSTR_2A2B_Recon_recordwise_Format2Detail(ref  book, "invoice", 1, "b2b", tmpdgb2b);
				print_GSTR_2A2B_Recon_recordwise_Format2Detail(ref  book, "note", 2, "cdn", tmpdgcdn);
			}
			

			if (!sendmail)
			{
				Stream stream = new MemoryStream();
				// xlExcel8 writes the legacy binary .xls format, which matches the "clt.xls" name
				// kept in session.
				book.SaveAs(stream, XlFileFormat.xlExcel8);
				Byte[] byData = new byte[stream.Length];
				stream.Position = 0;
				stream.Read(byData, 0, (int)stream.Length);
				stream.Close();
				NameValueCollection parameters = new NameValueCollection(Request.Params);
				hdnExcelData.Value = Convert.ToBase64String(byData); 
				Session["sFilename"] = "clt.xls";
				Session["sXLVal"] = "ExcelReport";
				// Besides the base64 response, the raw bytes, file name and report kind stay in
				// session for later requests to use.
				Session["ExcelExcel"] = byData;
				Response.Clear();
				Response.Write(hdnExcelData.Value);
				Response.End();

				return;
			}
			else
			{
				// Each request uses its own zip path under the site folder. It is
				// deleted first so the file written below holds only this workbook.
				string objFolderPath = Server.MapPath("~/BrineVik");
				// The random GUID in the name keeps concurrent requests apart, and the file is
				// removed again right after it is read back.
				string gstFileName = Path.Combine(objFolderPath, "GSTR_2A2B_Recordwise_" + Guid.NewGuid().ToString("N") + ".zip");
				if (File.Exists(gstFileName))
					File.Delete(gstFileName);

				Stream stream = new MemoryStream();
				book.SaveAs(stream, XlFileFormat.xlExcel8);
				Byte[] byData = new byte[stream.Length];
				stream.Position = 0;
				stream.Read(byData, 0, (int)stream.Length);
				stream.Close();

				Byte[] bbdata = new byte[4096];
				MemoryStream objMemoryStream = new MemoryStream();
				ZipOutputStream objZipOutputStream = new ZipOutputStream(objMemoryStream);
				// Level 9 is maximum compression; the archive holds one entry, the .xls workbook.
				objZipOutputStream.SetLevel(9);

				MemoryStream fs1 = new MemoryStream(byData);
				fs1.Position = 0;

				objZipOutputStream.PutNextEntry(new ZipEntry("GSTR_2A2B_Recordwise.xls"));
				ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(fs1, objZipOutputStream, bbdata);

				objZipOutputStream.CloseEntry();
				objZipOutputStream.Finish();

				// Shrinking Capacity to Length makes GetBuffer return exactly the zip bytes, with
				// no unused tail from the stream's growth.
				objMemoryStream.Capacity = (int)objMemoryStream.Length;
				objMemoryStream.Position = 0;
				byte[] bData = objMemoryStream.GetBuffer();
				File.WriteAllBytes(gstFileName, bData);
				byData = File.ReadAllBytes(gstFileName);
				File.Delete(gstFileName);
				EvraNia.CoMailer.MailUtil objMail = new EvraNia.CoMailer.MailUtil(sCodeNo);
				string strMailSubject = getCompname(sCodeNo) + " : Please find GSTR-2A vs GSTR-2B Reconciliation Recordwise";

				
				#region "subject add (reconcile type)"
				// Status 1 to 5 map to a match label. matchin is read only for status 1 or 2, and
				// there a missing matchin key throws. For example, status 2 with matchin "1" ends
				// the subject with " (Matched) ( (Other Periods/Quarter) )", because rcbl1 already
				// carries its own parentheses.
				string rcbl = "";
				if (int.Parse( QueryParams["status"]) == 1) rcbl = "Partly Matched";
				if (int.Parse(QueryParams["status"]) == 2) rcbl = "Matched";
				if (int.Parse(QueryParams["status"]) == 5) rcbl = "UnMatched";
				if (int.Parse(QueryParams["status"]) == 3) rcbl = "Not in GSTR-2A";
				if (int.Parse(QueryParams["status"]) == 4) rcbl = "Not in GSTR-2B";

				string rcbl1 = "";
				string matchin;
				if (int.Parse(QueryParams["status"]) == 1 || int.Parse(QueryParams["status"]) == 2)
				{
					matchin = QueryParams["matchin"].ToString();
					if (matchin == "0") rcbl1 += " (Same Period/ Quarter) ";
					if (matchin == "1") rcbl1 += " (Other Periods/Quarter) ";
				}


				if (rcbl.Trim() != "")
					strMailSubject += " (" + rcbl + ")";
				if (rcbl1.Trim() != "")
					strMailSubject += " (" + rcbl1 + ")";

				#endregion

				objMail.Subject = strMailSubject;
				objMail.Header = "Dear Sir/Madam,";
				string strMailBody = String.Format(" Please Check " + tex_heading + " " + NFY);

				objMail.Body = strMailBody;
				objMail.Footer = "By BrineVik";

				objMail.AddFile(byData, "GSTR2A2B_ReconciliationSummaryRecordwise.zip");

				objMail.MailFrom = "BrineVik";
				// The mail object is stored in session before Redirect, which receives the two
				// return pages, -1 and the recipient as "mailidsend=" plus the Emailid value.
				Session["Co_Mail"] = objMail;
				objMail.Redirect("~/BrineVik/GSTR1/GSTR2A-2B.htm?0.07484173601461424", "~/BrineVik/GSTR1/GSTR2A-2B.htm?0.07484173601461424", -1, "mailidsend=" + emailid);
				return;
			}
		}
	}
	/// <summary>
	/// Same flow, mail subject and attachment names as Format2, except that both status branches
	/// fill the sheets through the ratewise detail routine.
	/// </summary>
	void print_GSTR_2A2B_Recon_recordwise_Format2ratewise()
	{
		string printnature = "";
		if (QueryParams["nature"] != null)
			printnature = QueryParams["nature"].ToString().Trim();

		bool sendmail = false;
		if (QueryParams["sendmail"] != null)
			sendmail = true;

		string emailid = "";
		if (QueryParams["Emailid"] != null)
			emailid = QueryParams["Emailid"].ToString();

		IWorkbook book = Factory.CreateWorkbook();

		string tex_heading = "GSTR-2A vs GSTR-2B Reconciliation Summary ";
		int tt_yy = int.Parse(QueryParams["year"]);
		string NFY = "F.Y.:" + tt_yy.ToString() + "-" + Convert.ToString(tt_yy + 1);

		EvraNia.Coffice objCoffice = new EvraNia.Coffice();
		DataRow codedt = objCoffice.GetClientDetailDro("Name", sCodeNo, 0);
		string codename = codedt["Name"].ToString();

		DataSet tmpdgb2b = this.Reconciliation_Summary2A2B("b2b");
		
		DataSet tmpdgcdn = this.Reconciliation_Summary2A2B("cdn");


		if (book != null)
		{
			if (int.Parse(QueryParams["status"]) == 4 || int.Parse(QueryParams["status"]) == 3)
			{
				print_GSTR_2A2B_Recon_recordwise_Format2Detailratewise(ref  book, "invoice", 1, "b2b", tmpdgb2b);
				print_GSTR_2A2B_Recon_recordwise_Format2Detailratewise(ref  book, "note", 2, "cdn", tmpdgcdn);
			}
			else
			{
				print_GSTR_2A2B_Recon_recordwise_Format2Detailratewise(ref  book, "invoice", 1, "b2b", tmpdgb2b);
				print_GSTR_2A2B_Recon_recordwise_Format2Detailratewise(ref  book, "note", 2, "cdn", tmpdgcdn);
			}
			if (!sendmail)
			{
				Stream stream = new MemoryStream();
				book.SaveAs(stream, XlFileFormat.xlExcel8);
				Byte[] byData = new byte[stream.Length];
				stream.Position = 0;
				stream.Read(byData, 0, (int)stream.Length);
				stream.Close();
				NameValueCollection parameters = new NameValueCollection(Request.Params);
				hdnExcelData.Value = Convert.ToBase64String(byData); 
				Session["sFilename"] = "clt.xls";
				Session["sXLVal"] = "ExcelReport";
				Session["ExcelExcel"] = byData;
				Response.Clear();
				Response.Write(hdnExcelData.Value);
				Response.End();

				return;
			}
			else
			{
				string objFolderPath = Server.MapPath("~/BrineVik");
				string gstFileName = Path.Combine(objFolderPath, "GSTR_2A2B_Recordwise_" + Guid.NewGuid().ToString("N") + ".zip");
				if (File.Exists(gstFileName))
					File.Delete(gstFileName);

				Stream stream = new MemoryStream();
				book.SaveAs(stream, XlFileFormat.xlExcel8);
				Byte[] byData = new byte[stream.Length];
				stream.Position = 0;
				stream.Read(byData, 0, (int)stream.Length);
				stream.Close();

				Byte[] bbdata = new byte[4096];
				MemoryStream objMemoryStream = new MemoryStream();
				ZipOutputStream objZipOutputStream = new ZipOutputStream(objMemoryStream);
				objZipOutputStream.SetLevel(9);

				MemoryStream fs1 = new MemoryStream(byData);
				fs1.Position = 0;

				objZipOutputStream.PutNextEntry(new ZipEntry("GSTR_2A2B_Recordwise.xls"));
				ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(fs1, objZipOutputStream, bbdata);

				objZipOutputStream.CloseEntry();
				objZipOutputStream.Finish();

				objMemoryStream.Capacity = (int)objMemoryStream.Length;
				objMemoryStream.Position = 0;
				byte[] bData = objMemoryStream.GetBuffer();
				File.WriteAllBytes(gstFileName, bData);
				byData = File.ReadAllBytes(gstFileName);
				File.Delete(gstFileName);
				EvraNia.CoMailer.MailUtil objMail = new EvraNia.CoMailer.MailUtil(sCodeNo);
				string strMailSubject = getCompname(sCodeNo) + " : Please find GSTR-2A vs GSTR-2B Reconciliation Recordwise";

				#region "subject add (reconcile type)"
				string rcbl = "";
				if (int.Parse(QueryParams["status"]) == 1) rcbl = "Partly Matched";
				if (int.Parse(QueryParams["status"]) == 2) rcbl = "Matched";
				if (int.Parse(QueryParams["status"]) == 5) rcbl = "UnMatched";
				if (int.Parse(QueryParams["status"]) == 3) rcbl = "Not in GSTR-2A";
				if (int.Parse(QueryParams["status"]) == 4) rcbl = "Not in GSTR-2B";

				string rcbl1 = "";
				string matchin;
				if (int.Parse(QueryParams["status"]) == 1 || int.Parse(QueryParams["status"]) == 2)
				{
					matchin = QueryParams["matchin"].ToString();
					if (matchin == "0") rcbl1 += " (Same Period/ Quarter) ";
					if (matchin == "1") rcbl1 += " (Other Periods/Quarter) ";
				}
				if (rcbl.Trim() != "")
					strMailSubject += " (" + rcbl + ")";
				if (rcbl1.Trim() != "")
					strMailSubject += " (" + rcbl1 + ")";

				#endregion

				objMail.Subject = strMailSubject;
				objMail.Header = "Dear Sir/Madam,";
				string strMailBody = String.Format(" Please Check " + tex_heading + " " + NFY);

				objMail.Body = strMailBody;
				objMail.Footer = "By BrineVik";

				objMail.AddFile(byData, "GSTR2A2B_ReconciliationSummaryRecordwise.zip");

				objMail.MailFrom = "BrineVik";
				Session["Co_Mail"] = objMail;
				objMail.Redirect("~/BrineVik/GSTR1/GSTR2A-2B.htm?0.07484173601461424", "~/BrineVik/GSTR1/GSTR2A-2B.htm?0.07484173601461424", -1, "mailidsend=" + emailid);
				return;
			}
		}
	}
	/// <summary>
	/// Adds a worksheet and writes the header block in rows 1 to 3 and column titles in row 4, then
	/// freezes those rows. After that it writes one row per distinct identity and period found in
	/// ds.Tables[1] for a single source. Status 4 selects source "2A" and every other status
	/// selects "2B". Only the first matching record is printed for each pair.
	/// </summary>
	void print_GSTR_2A2B_Recon_recordwise_Format22Detail(ref IWorkbook book, string stype, int sheetno, string nature, DataSet ds)
	{

		int tt_yy = int.Parse(QueryParams["year"]);
		// A period of 0 labels the heading "Month : All"; any other value is turned into a month
		// name.
		int monthVal = int.Parse(QueryParams["period"]);
		
		string ctin = QueryParams["ctin"].ToString();
		string cname = QueryParams["cname"].ToString();

		int totalcolm = 0;

		string tex_heading = "GSTR-2A vs GSTR-2B Reconciliation Summary ";
		string addbl = "";
		if (int.Parse(QueryParams["status"]) == 1) addbl = "Partly Matched";
		if (int.Parse(QueryParams["status"]) == 2) addbl = "Matched";
		if (int.Parse(QueryParams["status"]) == 5) addbl = "UnMatched";
		if (int.Parse(QueryParams["status"]) == 3) addbl = "Not in GSTR-2A";
		if (int.Parse(QueryParams["status"]) == 4) addbl = "Not in GSTR-2B";

		if (addbl.Trim() != "")
			tex_heading += " (" + addbl + ")";
		if (monthVal != 0)
		{
			GstReporting.clspcommon objclsP = new GstReporting.clspcommon();
			tex_heading += "  Month : " + Return_MonName2A2B(monthVal);
		}
		else
			tex_heading += "  Month : All";

		// The grid spans columns A to M, although the rows 2 and 3 merges and the row 3 fill reach
		// column 14 (N).
		totalcolm = 13;
		String strxlsCell = "";

		int invfromRow;
		book.Worksheets.Add();
		strxlsCell = "A1";
		Decimal total_s = 0;
		EvraNia.Coffice objCoffice = new EvraNia.Coffice();
		DataRow codedt = objCoffice.GetClientDetailDro("Name", sCodeNo, 0);
		string codename = codedt["Name"].ToString();
		string gstNo = codedt["GSTIN"].ToString();

		string NFY = "F.Y.:" + tt_yy.ToString() + "-" + Convert.ToString(tt_yy + 1);

		string Nval = codename;
		codename = Nval + " (" + gstNo + ") (" + NFY + ")";

		book.Worksheets[sheetno].Name = stype;
		book.Worksheets[sheetno].Cells.Font.Name = "Arial";
		book.Worksheets[sheetno].Cells.Font.Size = 9;

		book.Worksheets[sheetno].Cells[strxlsCell].Value = codename;
		book.Worksheets[sheetno].Cells[strxlsCell].Font.Bold = true;
		// Row 1 holds the client name with GSTIN and financial year, merged across all 13 columns.
		book.Worksheets[sheetno].Range[1, 1, 1, totalcolm].Merge();

		strxlsCell = "A2";
		book.Worksheets[sheetno].Cells.Font.Name = "Arial";
		book.Worksheets[sheetno].Cells.Font.Size = 9;

		book.Worksheets[sheetno].Cells[strxlsCell].Value = tex_heading;
		book.Worksheets[sheetno].Cells[strxlsCell].Font.Bold = true;
		// Row 2 splits into the report heading in A2:E2 and the counterparty name with its GSTIN
		// in F2:N2.
		book.Worksheets[sheetno].Range[2, 1, 2, 5].Merge();

		strxlsCell = "F2";
		book.Worksheets[sheetno].Cells.Font.Name = "Arial";
		book.Worksheets[sheetno].Cells.Font.Size = 9;

		book.Worksheets[sheetno].Cells[strxlsCell].Value = cname + " ( " + ctin + " )";
		book.Worksheets[sheetno].Cells[strxlsCell].Font.Bold = true;
		book.Worksheets[sheetno].Range[2, 6, 2, 14].Merge();

		Color ColHeadingGrid = System.Drawing.Color.FromArgb(181, 199, 231);
		Color F2F2F2_242_242_242 = System.Drawing.Color.FromArgb(242, 242, 242);
		Color FCE4D6_252_228_214 = System.Drawing.ColorTranslator.FromHtml("#fce4d6");
		Color light_blue = System.Drawing.Color.FromArgb(47,117,181);
		Color excelheading1 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
		Color excelheading2 = System.Drawing.Color.FromArgb(248,203,173);
		Color yellow = Color.LightYellow;

		strxlsCell = "A3";
		book.Worksheets[sheetno].Cells.Font.Name = "Arial";
		book.Worksheets[sheetno].Cells.Font.Size = 9;
		book.Worksheets[sheetno].Cells[strxlsCell].Value = getAsper2a2b();
		book.Worksheets[sheetno].Cells[strxlsCell].Font.Bold = true;
		book.Worksheets[sheetno].Range[3, 1, 3, 14].HorizontalAlignment = XlHAlign.xlHAlignCenter;
		book.Worksheets[sheetno].Range[3, 1, 3, 14].Merge();

		book.Worksheets[sheetno].Range[3, 1, 3, 14].Interior.Color = ColHeadingGrid;

		invfromRow = 4;

		book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
		book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
		book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(19);
		book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(8);
		book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12);
		book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
		book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
		// Width 0 hides columns H to K; their IGST, CGST, SGST and CESS values are still written,
		// and column G shows their sum.
		book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(0);
		book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(0);
		book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
		book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
		book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(5);
		book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(15);

		strxlsCell = "A" + invfromRow.ToString();
		book.Worksheets[sheetno].Cells[strxlsCell].Value = "Sr";

		strxlsCell = "B" + invfromRow.ToString();
		book.Worksheets[sheetno].Cells[strxlsCell].Value = "Period";

		strxlsCell = "C" + invfromRow.ToString();
		book.Worksheets[sheetno].Cells[strxlsCell].Value = "Invoice No";
		book.Worksheets[sheetno].Cells[strxlsCell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

		strxlsCell = "D" + invfromRow.ToString();
		book.Worksheets[sheetno].Cells[strxlsCell].Value = "Invoice Date";
		book.Worksheets[sheetno].Cells[strxlsCell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

		strxlsCell = "E" + invfromRow.ToString();
		book.Worksheets[sheetno].Cells[strxlsCell].Value = "Invoice Value ";
		book.Worksheets[sheetno].Cells[strxlsCell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

		strxlsCell = "F" + invfromRow.ToString();
		book.Worksheets[sheetno].Cells[strxlsCell].Value = "Taxable Value ";
		book.Worksheets[sheetno].Cells[strxlsCell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

		strxlsCell = "G" + invfromRow.ToString();
		book.Worksheets[sheetno].Cells[strxlsCell].Value = "TAX";
		book.Worksheets[sheetno].Cells[strxlsCell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

		strxlsCell = "H" + invfromRow.ToString();
		book.Worksheets[sheetno].Cells[strxlsCell].Value = "IGST";

		strxlsCell = "I" + invfromRow.ToString();
		book.Worksheets[sheetno].Cells[strxlsCell].Value = "CGST";

		strxlsCell = "J" + invfromRow.ToString();
		book.Worksheets[sheetno].Cells[strxlsCell].Value = "SGST";

		strxlsCell = "K" + invfromRow.ToString();
		book.Worksheets[sheetno].Cells[strxlsCell].Value = "CESS";
		strxlsCell = "L" + invfromRow.ToString();
		book.Worksheets[sheetno].Cells[strxlsCell].Value = "RC";

		strxlsCell = "M" + invfromRow.ToString();
		book.Worksheets[sheetno].Cells[strxlsCell].Value = "Remark/Matching Criteria";


		book.Worksheets[sheetno].Range[invfromRow, 1, invfromRow, totalcolm].Interior.Color = ColHeadingGrid;
		book.Worksheets[sheetno].Range[invfromRow, 1, invfromRow, totalcolm].WrapText = true;

		book.Worksheets[sheetno].Cells[invfromRow, 1, invfromRow, totalcolm].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
		book.Worksheets[sheetno].Cells[invfromRow, 1, invfromRow, totalcolm].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
		book.Worksheets[sheetno].Cells[invfromRow, 1, invfromRow, totalcolm].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
		book.Worksheets[sheetno].Cells[invfromRow, 1, invfromRow, totalcolm].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

		// Splitting at row 4 with frozen panes keeps the three header rows and the column titles
		// visible while scrolling.
		book.Worksheets[sheetno].SplitRow = invfromRow;
		book.Worksheets[sheetno].FreezePanes = true;

		invfromRow = invfromRow + 1;

		int gwise = 0;

		int JRow = 0;
		DataRow[] dr;
		int Sr = 0;
		string matchin = "";

		matchin = "";
		// ToTable with distinct true keeps one row per identityid, period, sourcedb and source
		// combination, so repeated records for the same pair produce one sheet row.
		DataTable chalan =ds.Tables[1].DefaultView.ToTable(true, new string[] { "identityid", "period", "sourcedb","source" });

		string source1="2B";
		if (int.Parse(QueryParams["status"]) == 4) source1 = "2A";

		DataRow[] chalan_tbl = chalan.Select("source='" + source1 + "'", "");
		string identityid = "";
		string period = "";
		string tmpperiod = "";
		for (JRow = 0; JRow < chalan_tbl.Length; JRow++)
		{
			identityid = chalan_tbl[JRow]["identityid"].ToString();
			period = chalan_tbl[JRow]["period"].ToString();
			Sr = Sr + 1;
			strxlsCell = "A" + invfromRow.ToString();
			book.Worksheets[sheetno].Cells[strxlsCell].Value = Sr.ToString();

			gwise = 0;

			tmpperiod = "";
			// identityid and period are inserted without quotes, so they must be numeric for
			// Select to parse the filter, for example "identityid = 15 and period = 4 and source =
			// '2B'".
			matchin = "identityid = " + identityid + " and period = " + period + " and source = '" + source1 + "'";
			dr = ds.Tables[1].Select(matchin, "");
			// When the filter finds nothing, the row keeps only its Sr number, because the row
			// counter advances either way.
			if (dr.Length > 0)
            {
				gwise = 0;
				period = dr[gwise]["period"].ToString();
				tmpperiod = dr[gwise]["period"].ToString();
				// When idt is present, its year is passed with the period so the month label
				// carries the correct year; a blank idt gives the month name alone.
				strxlsCell = "B" + invfromRow.ToString();
				string prn;
				// A non-blank idt supplies the year for the period label; a blank idt gives the
				// month name alone.
				if (dr[gwise]["idt"].ToString().Trim() != "")
				{
					DateTime idt = Convert.ToDateTime(dr[gwise]["idt"].ToString());
					int IdtY = idt.Year;
					prn = Return_MonName2A2B_ingrid(Convert.ToInt32(tmpperiod), Convert.ToInt32(IdtY.ToString()));
				}
				else
					prn = Return_MonName2A2B(Convert.ToInt32(tmpperiod)).ToString();
				print_excelValueMultiplesheet(ref book, strxlsCell, prn, 0, false, sheetno);

				strxlsCell = "C" + invfromRow.ToString();
				prn = dr[gwise]["inum"].ToString();
				print_excelValueMultiplesheet(ref book, strxlsCell, prn, 0, false, sheetno);

				strxlsCell = "d" + invfromRow.ToString();
				prn = dr[gwise]["idt"].ToString();
				// Dates print as dd-MMM-yy, so 2023-04-05 becomes "05-Apr-23" under the current
				// culture's month names.
				if (prn.Trim() != "") prn = Convert.ToDateTime(prn).ToString("dd-MMM-yy");
				print_excelValueMultiplesheet(ref book, strxlsCell, prn, 0, false, sheetno);

				strxlsCell = "e" + invfromRow.ToString();
				prn = dr[gwise]["val"].ToString();
				// Amount columns pass 1 as the fourth argument, while text columns such as period,
				// invoice number, date, RC and remark pass 0.
				print_excelValueMultiplesheet(ref book, strxlsCell, prn, 1, false, sheetno);

				strxlsCell = "f" + invfromRow.ToString();
				prn = dr[gwise]["txval"].ToString();

				print_excelValueMultiplesheet(ref book, strxlsCell, prn, 1, false, sheetno);

				strxlsCell = "h" + invfromRow.ToString();
				prn = dr[gwise]["iamt"].ToString();
				Decimal igst = CDec(dr[gwise]["iamt"].ToString());
				print_excelValueMultiplesheet(ref book, strxlsCell, prn, 1, false, sheetno);

				strxlsCell = "i" + invfromRow.ToString();
				prn = dr[gwise]["camt"].ToString();
				Decimal cgst = CDec(dr[gwise]["camt"].ToString());
				print_excelValueMultiplesheet(ref book, strxlsCell, prn, 1, false, sheetno);

				strxlsCell = "j" + invfromRow.ToString();
				prn = dr[gwise]["samt"].ToString();
				Decimal sgst = CDec(dr[gwise]["samt"].ToString());
				print_excelValueMultiplesheet(ref book, strxlsCell, prn, 1, false, sheetno);

				strxlsCell = "k" + invfromRow.ToString();
				prn = dr[gwise]["csamt"].ToString();
				Decimal csgst = CDec(dr[gwise]["csamt"].ToString());
				print_excelValueMultiplesheet(ref book, strxlsCell, prn, 1, false, sheetno);

				// The TAX column is the sum of the four tax amounts: IGST 0, CGST 90, SGST 90 and
				// CESS 0 put 180 in column G.
				total_s = igst + cgst + sgst + csgst;
				strxlsCell = "g" + invfromRow.ToString();
				prn = total_s.ToString();
				print_excelValueMultiplesheet(ref book, strxlsCell, prn, 1, false, sheetno);

				strxlsCell = "l" + invfromRow.ToString();
				// The reverse-charge flag goes through getYesNo, so "Y" prints as Yes and a blank
				// prints as No.
				prn = getYesNo(dr[gwise]["rchrg"].ToString());
				print_excelValueMultiplesheet(ref book, strxlsCell, prn, 0, false, sheetno);

				strxlsCell = "m" + invfromRow.ToString();
				prn = dr[gwise]["remark"].ToString();
				print_excelValueMultiplesheet(ref book, strxlsCell, prn, 0, false, sheetno);
			}
			invfromRow++;
        }
    }
    #endregion
}
