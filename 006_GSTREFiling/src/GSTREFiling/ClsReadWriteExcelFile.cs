/*
 * Reads values out of spreadsheet tables, stores GSTR-9C return data in the database, lists
 * registration form codes, and sends bulk mail. The lookup methods take a string array whose first
 * entry is a key column index, whose second is the text to match in that column, and whose
 * remaining entries are the column indexes to read; any cell that is blank or cannot be read comes
 * back as DBNull. Insert9CdataInTables deletes the rows for a code number and then bulk inserts
 * the new ones. SendMailgst coordinates its run through marker files in the site root:
 * startMail.txt, end.txt, WMail.txt and lastMail.txt.
 */
namespace GSTREFiling
{
	using System;
	using System.Data;
	using System.IO;
	using System.Web;
	using EvraNia;

	public partial class GSTR9CComman : ClsComnFunAll
	{
		#region For Both RTP And OLINE

		//This Function retrieve value from a row in a column from Excel Table
        public object[] GetValueFromExlTbl(DataTable dt, string[] arrexclcolinfo, out int lastrowindex)
		{

			// Stays null if allocation fails; for example, an info array with fewer than two
			// entries gives a negative length, and the swallowed exception returns null.
			object[] arrobj = null;
			lastrowindex = 0;
			try
			{
				// One slot for each requested column, each set to DBNull first, so a missing row
				// or bad index still yields a full-length array.
				arrobj = new object[arrexclcolinfo.Length - 2];
				for (int i = 2; i < arrexclcolinfo.Length; i++)
				{
					arrobj[i - 2] = DBNull.Value;
				}
				int colindex = int.Parse(arrexclcolinfo[0]);
				string colvalue = arrexclcolinfo[1];
				// Rows are compared after trimming and lower-casing both sides, and only the first
				// match is read. If dt is null or the key index cannot be parsed, the
				// DBNull-filled array is returned.
				foreach (DataRow dr in dt.Rows)
				{
					// Counts each row visited, including the matching one, so a match at row index
					// 3 leaves lastrowindex at 4, which is the index of the row after the match.
					// With no match it ends at the row count.
					lastrowindex = lastrowindex + 1;
					if (Convert.ToString(dr[colindex]).Trim().ToLower() == colvalue.Trim().ToLower())
					{
						for (int i = 2; i < arrexclcolinfo.Length; i++)
						{
							// A bad or out-of-range column index only blanks its own slot and does
							// not stop the other columns being read.
							try
							{
								int cols = int.Parse(arrexclcolinfo[i]);
								string strcolval = Convert.ToString(dr[cols]).Trim();
								if (!String.IsNullOrEmpty(strcolval))
								{
									arrobj[i - 2] = strcolval;
								}
								else
								{
									arrobj[i - 2] = DBNull.Value;
								}
							}
							catch (Exception)
							{
								arrobj[i - 2] = DBNull.Value;
							}
						}//col loop
						// Stops after the first match, so later rows with the same key are
						// ignored.
						break;
					}
				}//row loop
			}
			catch (Exception)
			{
			}

			return arrobj;
		}

		/// <summary>
		/// Convenience overload for callers that do not need the row position.
		/// </summary>
		public object[] GetValueFromExlTbl(DataTable dt, string[] arrexclcolinfo)
		{
			int lastrowindex = 0;
			return this.GetValueFromExlTbl(dt, arrexclcolinfo, out lastrowindex);
		}

		//This Function retrieve all row values under a column from Excel Table
		public System.Collections.Generic.List<object[]> GetListValFromExlTbl(DataTable dt,
			string[] arrexclcolinfo, int rowindex, string checkvaltype)
		{

			// Returned empty, not null, when the inputs are null or nothing matches at the start
			// row.
			System.Collections.Generic.List<object[]> arrlstobj = new System.Collections.Generic.List<object[]>();
			object[] arrobj = null;

			if (dt != null && arrexclcolinfo != null)
			{

				try
				{
					int colindex = int.Parse(arrexclcolinfo[0]);
					string colvalue = arrexclcolinfo[1];
					// Reads downward from rowindex and stops at the first row whose key cell does
					// not match, so only one unbroken run of rows is collected.
					for (; rowindex < dt.Rows.Count; rowindex++)
					{
						// A new array for each row, so each list entry is independent; cells that
						// are never assigned stay null rather than DBNull.
						arrobj = new object[arrexclcolinfo.Length - 2];
						DataRow dr = dt.Rows[rowindex];
						if (Convert.ToString(dr[colindex]).Trim().ToLower() == colvalue.Trim().ToLower())
						{
							// In "number" mode the expected key moves up after each match. A start
							// value of "1" matches a row, then "2" is expected on the next row,
							// and so on, which reads a numbered sequence. In other modes the run
							// continues while the label repeats.
							if (checkvaltype == "number")
							{ colvalue = Convert.ToString(int.Parse(colvalue) + 1); }
							for (int i = 2; i < arrexclcolinfo.Length; i++)
							{
								try
								{
									int cols = int.Parse(arrexclcolinfo[i]);
									string strcolval = Convert.ToString(dr[cols]).Trim();
									if (!String.IsNullOrEmpty(strcolval))
									{
										arrobj[i - 2] = strcolval;
									}
									else
									{
										arrobj[i - 2] = DBNull.Value;
									}
								}
								catch (Exception)
								{
									arrobj[i - 2] = DBNull.Value;
								}
							}//col loop
							arrlstobj.Add(arrobj);
						}
						else
						{
							// The first mismatch ends the scan even if matching rows appear
							// further down.
							break;
						}
					}//row loop
				}
				catch (Exception)
				{
				}
			}
			// If an exception occurs, for example a non-numeric key in number mode, the rows
			// collected before it are still returned.
			return arrlstobj;
		}

		//This Function retrieve value from a particular cell of excel table.
		public object GetFixedValueFromExlTbl(DataTable dt, string[] arrexclgetrowcols)
		{
			object objgot = DBNull.Value;
			if (dt != null && arrexclgetrowcols != null)
			{
				try
				{
					// Here the first entry is a row index and the second is a column index, not a
					// key to search for.
					int rowindex = int.Parse(arrexclgetrowcols[0]);
					int colindex = int.Parse(arrexclgetrowcols[1]);
					// An out-of-range row or column is caught, and the result stays DBNull.
					DataRow dr = dt.Rows[rowindex];
					try
					{
						string strcolval = Convert.ToString(dr[colindex]).Trim();
						if (!String.IsNullOrEmpty(strcolval))
						{
							objgot = strcolval;
						}
						else
						{
							objgot = DBNull.Value;
						}
					}
					catch (Exception)
					{
						objgot = DBNull.Value;
					}
				}
				catch (Exception)
				{
				}
			}
			return objgot;
		}

		public void Insert9CdataInTables(string fileextn, DataSet dsinsert,
			int finyear, string codeno, string source)
		{
			// Each pair maps a source column to a destination column with the same name for the
			// bulk insert of table 0.
			string[,] proc_cols_gstr9c = new string[,]{
                { "codeno", "codeno" },{"mst_id", "mst_id" },{ "id", "id" },{ "part", "part" },{ "GSTIN", "GSTIN" },
				{ "txval", "txval" },{ "igst", "igst" },{ "cgst", "cgst" },{ "sgst", "sgst" },{ "cess", "cess" },
				{ "val", "val" },{"itcamt","itcamt"},{"elgitc_avl","elgitc_avl"},{"reason","reason"},{"liable_to_audit", "liable_to_audit" },{"act_name", "act_name" },{ "source", "source" }};

			// Column mapping for the certificate rows in table 1.
			string[,] proc_cols_gstr9c_certificate = new string[,]{
				{ "codeno", "codeno" },{"part", "part" }, { "liable_to_audit", "liable_to_audit" },
				{ "part_b", "part_b" },{ "pronoun", "pronoun" },{ "bal_sheet_date", "bal_sheet_date" },{ "acc_typ", "acc_typ" },{ "beg_date", "beg_date" },
				{ "end_date", "end_date" },{ "cash_from_date", "cash_from_date" },{ "cash_to_date", "cash_to_date" },{ "taxpayer_name", "taxpayer_name" },{ "doc_stat", "doc_stat" },
				{ "place", "place" },{ "signatory", "signatory" },{ "mem_no", "mem_no" },{ "date", "date" },{ "add_type", "add_type" },
				{ "pick_frm_mstr", "pick_frm_mstr" },{ "bno", "bno" }, { "fno", "fno" },{ "building", "building" },{ "road", "road" },
				{ "city", "city" },{ "district", "district" },{ "state", "state" },{ "pin_code", "pin_code" },
				{ "gstin", "gstin" },{ "name", "name" },{ "info_stat", "info_stat" },{ "ishave", "ishave" },{ "isagree", "isagree" },
				{ "qual_type", "qual_type" },{ "value", "value" },{ "bea_mem_no", "bea_mem_no" },{ "audit_typ", "audit_typ" },{ "audit_date", "audit_date" },{"pan", "pan"},{ "source", "source" }};
			string strSql = string.Empty, tbls = string.Empty;
			int idstart = 0;
			try
			{
				// Before 2020, a second (certificate) table is expected, so the json/xlsm path
				// needs at least two tables. From 2020 on, one table is enough.
				if (finyear < 2020)
				{
					idstart = 1;
				}
				else
				{
					idstart = 0;
				}

				if (fileextn == "json" || fileextn == "xlsm")
				{
					if (dsinsert.Tables.Count > idstart)
					{
						// Upper-cased, so "g" and "G" both select the tables with the Get suffix.
						source = source.ToUpper();
						tbls = "dbo.tbl_gst_gstr9c";
						if (source == "G")
							tbls = "dbo.tbl_gst_gstr9cGet";

						// Existing rows for the code number are deleted before the insert, so a
						// re-import replaces data instead of duplicating it.
						strSql = "delete from " + tbls + " where codeno='" + SqlQuote9C(codeno) + "'";
						ExecNonQryText_Comm(strSql, GSTExtLib.DB.ID, finyear);
						BulkInsert_Comm(dsinsert.Tables[0], proc_cols_gstr9c, tbls, finyear);

						tbls = "dbo.tbl_gst_gstr9c_certificate";
						if (source == "G")
							tbls = "dbo.tbl_gst_gstr9c_certificateGet";

						strSql = "delete from " + tbls + " where codeno='" + SqlQuote9C(codeno) + "'";
						ExecNonQryText_Comm(strSql, GSTExtLib.DB.ID, finyear);
						// From 2020 on, the certificate rows for this code number are cleared but
						// nothing is inserted in their place.
						if (finyear >= 2020) { return; }

						BulkInsert_Comm(dsinsert.Tables[1], proc_cols_gstr9c_certificate, tbls, finyear);
						// Returning here keeps the xlsx branch from running as well. A json/xlsm
						// call with too few tables falls through and does nothing, because the
						// xlsx test also fails.
						return;
					}
				}

				// The xlsx path always writes to the tables without the Get suffix, whatever the
				// source value is.
				if (fileextn == "xlsx" && dsinsert.Tables.Count > 1)
				{
					strSql = "delete from dbo.tbl_gst_gstr9c where codeno='" + SqlQuote9C(codeno) + "'";
					ExecNonQryText_Comm(strSql, GSTExtLib.DB.ID, finyear);
					BulkInsert_Comm(dsinsert.Tables[0], proc_cols_gstr9c, "dbo.tbl_gst_gstr9c", finyear);
					if (dsinsert.Tables[1].Rows.Count > 0)
					{
						// Part, liability and part_b come from the first certificate row only and
						// limit which existing rows are deleted and updated.
						int part = Convert.ToInt32(dsinsert.Tables[1].Rows[0]["part"]);
						string liable_to_audit = Convert.ToString(dsinsert.Tables[1].Rows[0]["liable_to_audit"]);
						int part_b = Convert.ToInt32(dsinsert.Tables[1].Rows[0]["part_b"]);
						// Only the auditor rows that match these keys are removed, so other
						// certificate rows for the code number survive.
						strSql = "delete from dbo.tbl_gst_gstr9c_certificate where codeno='" + SqlQuote9C(codeno) + "'";
						strSql = strSql + " and add_type='auditor' and part=" + part.ToString();
						strSql = strSql + " and liable_to_audit='" + SqlQuote9C(liable_to_audit) + "' and part_b=" + part_b.ToString();
						ExecNonQryText_Comm(strSql, GSTExtLib.DB.ID, finyear);
						BulkInsert_Comm(dsinsert.Tables[1], proc_cols_gstr9c_certificate, "dbo.tbl_gst_gstr9c_certificate", finyear);
						// After the insert, rows with an empty add_type and the same keys get the
						// place and date held in the instance values place_9c and date_9c.
						strSql = "update dbo.tbl_gst_gstr9c_certificate";
						strSql = strSql + " set place='" + SqlQuote9C(place_9c) + "',date='" + SqlQuote9C(date_9c) + "'";
						strSql = strSql + " where codeno='" + SqlQuote9C(codeno) + "' and add_type='' and part=" + part.ToString();
						strSql = strSql + " and liable_to_audit='" + SqlQuote9C(liable_to_audit) + "' and part_b=" + part_b.ToString();
						ExecNonQryText_Comm(strSql, GSTExtLib.DB.ID, finyear);
					}
				}
			}
			catch (Exception exc)
			{
				throw exc;
			}
		}

		private static string SqlQuote9C(string value)
		{
			// Doubles each single quote so the value stays inside a quoted SQL literal; for
			// example, a'b becomes a''b. A null input is returned as null, which string
			// concatenation turns into empty text.
			return value == null ? value : value.Replace("'", "''");
		}

		public void Write9CError(string sheetnm, string pointdesc, string errordesc)
		{
			// The error table is created on the first call, so errors build up across calls on the
			// same instance.
			if (this.dterr_9c == null)
			{
				this.dterr_9c = new DataTable();
				this.dterr_9c.Columns.Add("sheetnm", typeof(string));
				this.dterr_9c.Columns.Add("pointdesc", typeof(string));
				this.dterr_9c.Columns.Add("errordesc", typeof(string));
			}
			DataRow drnew = this.dterr_9c.NewRow();
			drnew["sheetnm"] = sheetnm;
			drnew["pointdesc"] = pointdesc;
			drnew["errordesc"] = errordesc;
			this.dterr_9c.Rows.Add(drnew);
		}
		#endregion
	}

	#region RTP import

	public class ImportInfo
	{
		//information arrangement for data view and upload query string
		public System.Collections.Generic.List<string> GetRecodelist(string dty)
		{
			// The codes depend on an exact match with the whole type string; any other value, null
			// included, gets the four-code default list.
			System.Collections.Generic.List<string> arrlst = new System.Collections.Generic.List<string>();
			if (dty == "Tax Deductor")
			{
				arrlst.Add("APLTD");
				arrlst.Add("ATDFC");
			}
			else if (dty == "Tax Collector (Electronic Commerce Operator)")
			{
				arrlst.Add("APLTC");
				arrlst.Add("ATCFC");
			}
			else
			{
				arrlst.Add("APLAN");
				arrlst.Add("APLFC");
				arrlst.Add("APLRG");
				arrlst.Add("APLGS");
			}
			return arrlst;
		}

		//information arrangement for data view
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> GetRecodelistChrome(string dty)
		{
			// Each entry holds three keys: ddl (a dropdown option value), des (the description)
			// and title (the form number). The list order follows the order in which entries are
			// added.
			System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> arrlst = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
			System.Collections.Generic.Dictionary<string, string> dicrec;
			if (dty == "Tax Deductor")
			{
				dicrec = new System.Collections.Generic.Dictionary<string, string>();
				dicrec.Add("ddl", "object:171");
				dicrec.Add("des", "Clarification/additional information/document for Registration as Tax Deductor at source");
				dicrec.Add("title", "GST REG-04");
				arrlst.Add(dicrec);
				dicrec = new System.Collections.Generic.Dictionary<string, string>();
				dicrec.Add("ddl", "object:157");
				dicrec.Add("des", "Application for Registration as Tax Deductor at source");
				dicrec.Add("title", "GST REG-07");
				arrlst.Add(dicrec);
			}
			else if (dty == "Tax Collector (Electronic Commerce Operator)")
			{
				dicrec = new System.Collections.Generic.Dictionary<string, string>();
				dicrec.Add("ddl", "object:171");
				dicrec.Add("des", "Clarification/additional information/document for Registration as Tax Collector at source");
				dicrec.Add("title", "GST REG-04");
				arrlst.Add(dicrec);
				dicrec = new System.Collections.Generic.Dictionary<string, string>();
				dicrec.Add("ddl", "object:157");
				dicrec.Add("des", "Application for Registration as Tax Collector at source");
				dicrec.Add("title", "GST REG-07");
				arrlst.Add(dicrec);
			}
			else
			{
				dicrec = new System.Collections.Generic.Dictionary<string, string>();
				dicrec.Add("ddl", "object:59");
				dicrec.Add("des", "Application for New Registration");
				dicrec.Add("title", "GST REG-01");
				arrlst.Add(dicrec);
				dicrec = new System.Collections.Generic.Dictionary<string, string>();
				dicrec.Add("ddl", "object:148");
				dicrec.Add("des", "Clarification/additional information/document for Registration");
				dicrec.Add("title", "GST REG-04");
				arrlst.Add(dicrec);
				dicrec = new System.Collections.Generic.Dictionary<string, string>();
				dicrec.Add("ddl", "object:149");
				dicrec.Add("des", "Application for Enrolment of Existing Taxpayer");
				dicrec.Add("title", "GST REG-26");
				arrlst.Add(dicrec);
			}
			return arrlst;
		}
		public System.Collections.Generic.Dictionary<string, string> GetRecodedic(string dty)
		{
			// Maps form number to description, with the same pairs as GetRecodelistChrome for the
			// same input type.
			System.Collections.Generic.Dictionary<string, string> dicrec = new System.Collections.Generic.Dictionary<string, string>();
			if (dty == "Tax Deductor")
			{
				dicrec.Add("GST REG-04", "Clarification/additional information/document for Registration as Tax Deductor at source");
				dicrec.Add("GST REG-07", "Application for Registration as Tax Deductor at source");
			}
			else if (dty == "Tax Collector (Electronic Commerce Operator)")
			{
				dicrec.Add("GST REG-04", "Clarification/additional information/document for Registration as Tax Collector at source");
				dicrec.Add("GST REG-07", "Application for Registration as Tax Collector at source");
			}
			else
			{
				dicrec.Add("GST REG-01", "Application for New Registration");
				dicrec.Add("GST REG-04", "Clarification/additional information/document for Registration");
				dicrec.Add("GST REG-26", "Application for Enrolment of Existing Taxpayer");
			}
			return dicrec;
		}
		public System.Collections.Generic.Dictionary<string, string> GetRecodedicAmend(string dty)
		{
			// Both branches return a single entry keyed GST REG-14.
			System.Collections.Generic.Dictionary<string, string> dicrec = new System.Collections.Generic.Dictionary<string, string>();
			if (dty == "Tax Deductor")
			{
				dicrec.Add("GST REG-14", "Application for Amendment of Non-Core fields in Registration Particulars (For all types of registered persons");
			}
            else
            {
                dicrec.Add("GST REG-14", "Application for Amendment of Non-Core fields in Registration Particulars (For all types of registered persons)");
            }
			return dicrec;
		}
	}
    #endregion

	public class SendMailgst
	{
		/// <summary>
		/// Returns true when end.txt exists and removes all the control files, so a stop request is
		/// used up once.
		/// </summary>
		private static bool checkEnd()
		{
			bool isEnd = false;
			// Resolves against the web root, which means it needs a live HttpContext; without one,
			// HttpContext.Current is null.
			string rootPath = HttpContext.Current.Server.MapPath("~/");
			if (File.Exists(Path.Combine(rootPath, "end.txt")))
			{
				isEnd = true;
				if (File.Exists(StartFilePath))
				{
					File.Delete(StartFilePath);
				}
				if (File.Exists(rootPath + "\\end.txt"))
				{
					File.Delete(rootPath + "\\end.txt");
				}
				if (File.Exists(rootPath + "\\WMail.txt"))
				{
					File.Delete(rootPath + "\\WMail.txt");
				}
				if (File.Exists(rootPath + "\\lastMail.txt"))
				{
					File.Delete(rootPath + "\\lastMail.txt");
				}
			}
			return isEnd;
		}

		private static string MailAttachmentFiles()
		{
			string files = "";
			// The attachment list file is read as raw text and can be empty.
			string listPath = Path.Combine(HttpContext.Current.Server.MapPath("~/"), "MailAttachment.txt");
			if (File.Exists(listPath))
			{
				files = File.ReadAllText(listPath);
			}
			return files;
		}

		public static void SendMails()
		{
			string codeno = "", sname = "", email = "", emailSend = "", panno = "", phone = "",
				dob = "", gstin = "", firmname = "", namecont = "", isHtm = "";
			string mailHtml = "";
			// All control files are found under this root through the current HttpContext, so the
			// method needs to run within a request.
			string rootPath = HttpContext.Current.Server.MapPath("~/");
			try
			{
				EvraNia.CommFunctions.dataConnSQL dataConn = new EvraNia.CommFunctions.dataConnSQL(EvraNia.CommFunctions.sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
				// qtype 0 fetches the recipient rows, and qtype 2 later records a successful send.
				DataSet dsMail = dataConn.FillDataset("usp_gst_setmail", "@qtype", new object[] { 0 });
				DataTable dtMail = dsMail.Tables[0];
				EvraNia.CoMailer.MailManagement mailManager = new EvraNia.CoMailer.MailManagement();
				EvraNia.CoMailer.MailStringBuilder mailBuilder = new EvraNia.CoMailer.MailStringBuilder();
				// Appends to startMail.txt to mark the run as started. checkEnd and the final
				// cleanup delete the file.
				WriteStart("Start mail " + DateTime.Today.ToShortDateString());
				if (!checkEnd())
				{
					// The end marker is checked again before each row, so an end.txt placed
					// mid-run stops sending at the next recipient.
					for (int index = 0; index < dtMail.Rows.Count; index++)
					{
						try
						{
							if (File.Exists(Path.Combine(rootPath, "end.txt")))
							{
								if (File.Exists(StartFilePath))
								{
									File.Delete(StartFilePath);
								}
								if (File.Exists(rootPath + "\\WMail.txt"))
								{
									File.Delete(rootPath + "\\WMail.txt");
								}
								if (File.Exists(rootPath + "\\lastMail.txt"))
								{
									File.Delete(rootPath + "\\lastMail.txt");
								}
								break;
							}
							DataRow dr = dtMail.Rows[index];
							firmname = dr["firmname"].ToString();
							gstin = dr["gstin"].ToString();
							namecont = dr["namecont"].ToString();
							codeno = dr["CodeNo"].ToString();
							sname = dr["sname"].ToString();
							panno = dr["panno"].ToString();
							email = dr["Email"].ToString();
							emailSend = dr["EmailSend"].ToString();
							phone = dr["Phone"].ToString();
							// Overwrites WMail.txt, so it always names the recipient now being
							// processed.
							WriteWfile("Party Code : " + sname + ", Email : " + email);
							dob = dr["dob"].ToString();
							isHtm = dr["athtm"].ToString();
							mailManager = new EvraNia.CoMailer.MailManagement();
							mailBuilder = new EvraNia.CoMailer.MailStringBuilder();
							mailBuilder.AppendLine("", new EvraNia.CoMailer.MailFormat[] { EvraNia.CoMailer.MailFormat.Bold });
							mailBuilder.NewLine(2);
							// When athtm is "0", the text template is wrapped in a styled HTML
							// shell. Any other value uses the HTML template file as the whole
							// body.
							if (isHtm == "0")
							{
								mailHtml = "<html><head></head><body style=\"margin: 0px; font-family: Arial, Helvetica, sans-serif; font-size: 12px;\"><div style=\"border: #d1edf9 1px solid; text-align: justify; line-height: 18px; margin: 5px; padding:5px; float: left; background-color: #eef7fc; color: #484647\"><div style=\"padding-left: 30px; width: 100%; padding-right: 30px\"><b>" + replaceMaildata(codeno, sname, panno, dob, phone, email, firmname, gstin, namecont) + "</b><br/></div></div></body></html>";
								mailBuilder.Append(mailHtml);
							}
							else
							{
								mailHtml = replaceMaildataHTM(codeno, sname, panno, dob, phone, email, firmname, gstin, namecont);
								mailBuilder.Append(mailHtml);
							}
							string attachmentFiles = MailAttachmentFiles();
							if (attachmentFiles.Trim() != "")
							{
								// Only the final backslash-separated segment is used, with
								// trailing CR/LF trimmed. For example, "C:\docs\guide.pdf\r\n"
								// becomes guide.pdf, which is read from the site root and attached
								// as PDF.
								string[] pathParts = attachmentFiles.Split(new char[] { '\\' });
								string fileName = pathParts[pathParts.Length - 1].TrimEnd('\r', '\n');
								MemoryStream attachment = new MemoryStream(File.ReadAllBytes(Path.Combine(rootPath, fileName)));
								mailManager.AddAttachment(attachment, fileName, "application/pdf");
							}
							string subject = get_mailSubject();
							// Only athtm "1" gets the fixed subject. Other values use the subject
							// file, which may be empty.
							if (isHtm == "1")
							{
								mailManager.MailSubject = "Download Export Utility";
							}
							else
							{
								mailManager.MailSubject = subject;
							}
							// Mail goes to the EmailSend column, while the Email column is what
							// gets recorded and logged.
							mailManager.MailToAddress = emailSend;
							mailManager.MailBody = mailBuilder.ToString();
							// The send is recorded and the delivery is logged only when SendMail
							// returns true.
							if (mailManager.SendMail())
							{
								dataConn.ExecNonQry("usp_gst_setmail", "@qtype~@CodeNo~@sname~@panno~@Email~@dob~@Phone", new object[] { 2, codeno, sname, panno, email, dob, phone });
								int userId = 0;
								dataConn.ExecNonQry("usp_Mst_getEmail", "@sMasterD~@softid~@qtype~@ToMAIL~@subject~@DeliveryTime~@UserId~@CodeNo~@mType", new object[] { "Evrania", 16, 1, emailSend, "Download Export Utility", DateTime.Today.ToString("dd/MMM/yyyy"), userId.ToString(), codeno, "" });
							}
						}
						catch (Exception exc)
						{
							// Errors for one recipient are logged, and the loop moves on to the
							// next row.
							WriteLog("Error(R) in Sending Mail : " + email);
							WriteLog("Error(R) is : " + exc.Message + exc.StackTrace);
						}
					}
				}
				// Runs after the loop whether it finished or stopped, clearing the control files
				// so the next run starts fresh.
				if (File.Exists(StartFilePath))
				{
					File.Delete(StartFilePath);
				}
				if (File.Exists(rootPath + "\\WMail.txt"))
				{
					File.Delete(rootPath + "\\WMail.txt");
				}
				if (File.Exists(rootPath + "\\end.txt"))
				{
					File.Delete(rootPath + "\\end.txt");
				}
				if (File.Exists(rootPath + "\\lastMail.txt"))
				{
					File.Delete(rootPath + "\\lastMail.txt");
				}
			}
			catch (Exception exc)
			{
				WriteLog("Error(R) in Sending Mail : " + email);
				WriteLog("Error(R) is : " + exc.Message + exc.StackTrace);
			}
		}

		private static string get_mailSubject()
		{
			string subject = "";
			// The path is resolved relative to the current request path, unlike the root-based ~/
			// paths used elsewhere.
			if (Directory.Exists(HttpContext.Current.Server.MapPath("Attfile\\")))
			{
				string fileName = "mailsubject.txt";
				string filePath = HttpContext.Current.Server.MapPath("Attfile\\" + fileName);
				if (File.Exists(filePath))
				{
					subject = File.ReadAllText(filePath);
				}
			}
			return subject;
		}

		private static string get_mailDataHTML()
		{
			string template = "";
			// The HTML template comes from gstmail.htm in the BrineVik folder under the
			// application root; a missing file gives an empty body.
			string filePath = Path.Combine(HttpContext.Current.Server.MapPath("~//BrineVik"), "gstmail.htm");
			if (File.Exists(filePath))
			{
				template = File.ReadAllText(filePath);
			}
			return template;
		}

		private static string get_mailData()
		{
			string template = "";
			if (Directory.Exists(HttpContext.Current.Server.MapPath("Attfile\\")))
			{
				string fileName = "mailTemp.txt";
				string filePath = HttpContext.Current.Server.MapPath("Attfile\\" + fileName);
				if (File.Exists(filePath))
				{
					template = File.ReadAllText(filePath);
				}
			}
			return template;
		}

		private static string replaceMaildataHTM(string codeno, string sname, string panno, string birth, string Mobileno, string Emailid, string RegName, string gstin, string namecont)
		{
			string body = "";
			// Removes a midnight time part from the date text, so a date-time value ending in
			// 00:00:00 keeps only its date.
			if (birth.Trim() != "")
			{
				birth = birth.Replace("00:00:00", "");
			}
			birth = birth.Trim();
			// An empty code number produces an empty body.
			if (codeno.Trim() != "")
			{
				body = get_mailDataHTML();
				if (body.IndexOf("[PAN]") > 0)
				{
					body = body.Replace("[PAN]", panno);
				}
				if (body.IndexOf("[Birthday]") > 0)
				{
					body = body.Replace("[Birthday]", birth);
				}
				if (body.IndexOf("[MOBILE]") > 0)
				{
					body = body.Replace("[MOBILE]", Mobileno);
				}
				if (body.IndexOf("[EMAIL]") > 0)
				{
					body = body.Replace("[EMAIL]", Emailid);
				}
				// The [address] placeholder is filled from the first setup row's mail footer, with
				// CRLF line breaks turned into br tags for HTML.
				DataSet dsSetup = EvraNia.CMSSettings.Mast_Setup();
				if (dsSetup.Tables.Count > 0 && dsSetup.Tables[0].Rows.Count > 0)
				{
					string footer = dsSetup.Tables[0].Rows[0]["Mailfooter"].ToString();
					footer = footer.Replace("\r\n", "<br/>");
					if (body.IndexOf("[address]") > 0)
					{
						body = body.Replace("[address]", footer);
					}
				}
				if (body.IndexOf("[systemdate]") > 0)
				{
					// Filled with the server's current date, formatted as dd/MM/yyyy.
					body = body.Replace("[systemdate]", DateTime.Today.ToString("dd/MM/yyyy"));
				}
				if (body.IndexOf("[Assessee name]") > 0)
				{
					body = body.Replace("[Assessee name]", sname);
				}
				if (body.IndexOf("[ConsultantID]") > 0)
				{
					body = body.Replace("[ConsultantID]", EvraNia.CMSSettings.CmsDomain);
				}
				if (body.IndexOf("[firmname]") > 0)
				{
					body = body.Replace("[firmname]", RegName);
				}
			}
			return body;
		}

		private static string replaceMaildata(string codeno, string sname, string panno, string birth, string Mobileno, string Emailid, string RegName, string gstin, string namecont)
		{
			string body = "";
			if (birth.Trim() != "")
			{
				birth = birth.Replace("00:00:00", "");
			}
			birth = birth.Trim();
			if (codeno.Trim() != "")
			{
				body = get_mailData();
				if (body.IndexOf("#name#") > 0)
				{
					body = body.Replace("#name#", sname);
				}
				// Both spellings of the party-name placeholder are replaced with the short name.
				if (body.IndexOf("#partyName#") >= 0 || body.IndexOf("#party Name#") >= 0)
				{
					body = body.Replace("#partyName#", sname);
					body = body.Replace("#party Name#", sname);
				}
				if (body.IndexOf("#cntper#") > 0)
				{
					body = body.Replace("#cntper#", namecont);
				}
				if (body.IndexOf("#Birthday#") > 0)
				{
					body = body.Replace("#Birthday#", birth);
				}
				if (body.IndexOf("#GSTIN#") > 0)
				{
					body = body.Replace("#GSTIN#", gstin);
				}
				if (body.IndexOf("#Firm name#") > 0)
				{
					body = body.Replace("#Firm name#", RegName);
				}
				// Both spellings of the AY placeholder are removed, not filled.
				if (body.IndexOf("#AY#") > 0 || body.IndexOf("#AY #") > 0)
				{
					body = body.Replace("#AY#", "");
					body = body.Replace("#AY #", "");
				}
			}
			return body;
		}

		public static string LogFilePath
		{
			get
			{
				// Creates the GstMailer_Log folder if it is missing. The log file name changes
				// each day through the dd_MMM_yyyy suffix.
				string logDir = Path.Combine(HttpContext.Current.Server.MapPath("~/"), "GstMailer_Log");
				if (!Directory.Exists(logDir))
				{
					Directory.CreateDirectory(logDir);
				}
				return logDir + "\\MailSentLog" + DateTime.Now.ToString("dd_MMM_yyyy") + ".txt";
			}
		}

		public static void WriteLog(string sValue)
		{
			// Logging failures are swallowed, so a write error never interrupts sending.
			try
			{
				File.AppendAllText(LogFilePath, sValue);
			}
			catch
			{
			}
		}

		public static string StartFilePath
		{
			get
			{
				return Path.Combine(HttpContext.Current.Server.MapPath("~/"), "startMail.txt");
			}
		}

		public static void WriteStart(string sValue)
		{
			try
			{
				// Appends, so repeated starts without cleanup add text to the same marker file.
				File.AppendAllText(StartFilePath, sValue);
			}
			catch
			{
			}
		}

		public static string WFilePath
		{
			get
			{
				return Path.Combine(HttpContext.Current.Server.MapPath("~/"), "WMail.txt");
			}
		}

		public static void WriteWfile(string sValue)
		{
			try
			{
				// Overwrites, not appends, so the file holds only the latest value.
				File.WriteAllText(WFilePath, sValue);
			}
			catch
			{
			}
		}
	}
}
