/*
 * Loads the return JSON stored for one code, period and form and parses it with ReadGSTR1. The
 * parsed tables are bulk-copied into JSON tables, and a mismatch procedure is then queried for new
 * and mismatched B2B and note rows. When any exist, they are written as one compact JSON report.
 * The report is stored through DMS queries or as a file, copied into a request folder, and a sync
 * executable is started; a mail with a form link can follow. The constructor fields and RootPath
 * drive every path and query, and ReadGSTRJSON must run before GSTRMismatch so the mismatch query
 * sees the fresh rows.
 */
using System;
using EvraNia.CommFunctions;
using EvraNia.Function;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using EvraNia.CoMailer;
using Newtonsoft.Json;
namespace GSTRJson
{
    public class CompareGstData
    {
        /// <summary>
        /// Replaced by a new MailUtil for the code whenever the mail UI path runs.
        /// </summary>
        public MailUtil _Mail = new MailUtil("");
        /// <summary>
        /// Kept as strings, but sYear and sPeriod are parsed as numbers later, so they must hold
        /// numeric text.
        /// </summary>
        string sGstCodeNo, sPeriod, Formno, sYear, Emailid;
        public string RootPath;
        bool SendMail;
        /// <summary>
        /// Chooses how the report is stored: false uses InsertDocQueries, true writes a file and
        /// registers it with InsertDocDetail.
        /// </summary>
        public bool isFromEXE = false;
        /// <summary>
        /// Leaves the code, year, period, form and mail fields null; only the public members can be
        /// set afterwards.
        /// </summary>
        public CompareGstData() { }
        /// <summary>
        /// RootPath stays null here unless assigned later, so every path built from it starts at
        /// the backslash segment.
        /// </summary>
        public CompareGstData(string codeno, string yr, string formno, string period, string emailid, bool sendmail)
        {
            sGstCodeNo = codeno;
            sPeriod = period;
            Formno = formno;
            sYear = yr;
            Emailid = emailid;
            SendMail = sendmail;
        }
        public CompareGstData(string codeno, string yr, string formno, string period, string emailid, bool sendmail, string rootPath)
        {
            sGstCodeNo = codeno;
            sPeriod = period;
            Formno = formno;
            sYear = yr;
            Emailid = emailid;
            SendMail = sendmail;
            RootPath = rootPath;
        }
        public string Comparejson(bool MailUI, Page _Page)
        {
            // Supplies the default request log under RootPath.
            return Comparejson(MailUI, _Page, RootPath + "\\BrineVik\\RequestResponse\\reqlog.txt");
        }
        public string Comparejson(bool MailUI, Page _Page,string Log2Write)
        {
            // Returned as is whenever a report is stored. It is replaced by "Matched", by the mail
            // UI redirect string, or by a mail error text.
            string _ret = "MailSent";
            // Must come before the two mismatch queries, because it replaces the stored JSON rows
            // they compare against.
            ReadGSTRJSON();
            var _Mismatch = GSTRMismatch("b2b");
            var _MismatchCdn = GSTRMismatch("CDN");
            // In table 0, only rows flagged 'new' are reported; in table 1, every row is reported.
            // Table 1 is read without a count check, so the procedure must return two result sets.
            DataRow[] b2bnewrow = _Mismatch.Tables[0].Select("inv_flag='new'");
            DataRow[] cdnnwerow = _MismatchCdn.Tables[0].Select("inv_flag='new'");
            // Nothing new and nothing mismatched means an early return. No report is stored, no
            // sync is started and no mail is sent.
            if (b2bnewrow.Length == 0 && cdnnwerow.Length == 0 && _Mismatch.Tables[1].Rows.Count == 0 && _MismatchCdn.Tables[1].Rows.Count == 0)
            {
                _ret = "Matched";
                return _ret;
            }
            StringBuilder sb = new StringBuilder();
            // Produces
            // {"newb2b":[...],"Mismatchb2b":[...],"newcdn":[...],"Mismatchcdn":[...],"prop":[{...}]}
            // with no whitespace. Every value goes through the untyped InsertPropertyTag, so it is
            // written as trimmed text.
            using (JsonWriter writer = new JsonTextWriter(new StringWriter(sb)))
            {
                writer.Formatting = Formatting.None;
                writer.WriteStartObject();

                writer.WritePropertyName("newb2b");
                writer.WriteStartArray();
                for (int i = 0; i < b2bnewrow.Length; i++)
                {
                    writer.WriteStartObject();
                    InsertPropertyTag(writer, "autoid", b2bnewrow[i]["autoid"].ToString());
                    InsertPropertyTag(writer, "invid", b2bnewrow[i]["invid"].ToString());
                    InsertPropertyTag(writer, "GSTIN", b2bnewrow[i]["ctin"].ToString());
                    InsertPropertyTag(writer, "PartyName", b2bnewrow[i]["CName"].ToString());
                    InsertPropertyTag(writer, "Pos", b2bnewrow[i]["pos"].ToString());
                    InsertPropertyTag(writer, "InvoiceNum", b2bnewrow[i]["inum"].ToString());
                    InsertPropertyTag(writer, "InvoiceDate", b2bnewrow[i]["idt_str"].ToString());
                    InsertPropertyTag(writer, "InvoiceValue", b2bnewrow[i]["val"].ToString());
                    writer.WriteEndObject();
                }
                // WriteEnd closes the innermost open container, which here is the array.
                writer.WriteEnd();
                writer.WritePropertyName("Mismatchb2b");
                writer.WriteStartArray();
                for (int i = 0; i < _Mismatch.Tables[1].Rows.Count; i++)
                {
                    writer.WriteStartObject();
                    InsertPropertyTag(writer, "autoid", _Mismatch.Tables[1].Rows[i]["autoid"].ToString());
                    InsertPropertyTag(writer, "invid", _Mismatch.Tables[1].Rows[i]["invid"].ToString());
                    InsertPropertyTag(writer, "GSTIN", _Mismatch.Tables[1].Rows[i]["ctin"].ToString());
                    InsertPropertyTag(writer, "PartyName", _Mismatch.Tables[1].Rows[i]["CName"].ToString());
                    InsertPropertyTag(writer, "Pos", _Mismatch.Tables[1].Rows[i]["pos"].ToString());
                    InsertPropertyTag(writer, "InvoiceNum", _Mismatch.Tables[1].Rows[i]["inum"].ToString());
                    InsertPropertyTag(writer, "InvoiceDate", _Mismatch.Tables[1].Rows[i]["idt_str"].ToString());
                    InsertPropertyTag(writer, "InvoiceValue", _Mismatch.Tables[1].Rows[i]["val"].ToString());
                    // Source is written only for mismatch entries, not for new ones.
                    InsertPropertyTag(writer, "Source", _Mismatch.Tables[1].Rows[i]["src"].ToString());
                    writer.WriteEndObject();
                }
                writer.WriteEnd();

                writer.WritePropertyName("newcdn");
                writer.WriteStartArray();
                for (int i = 0; i < cdnnwerow.Length; i++)
                {
                    writer.WriteStartObject();
                    InsertPropertyTag(writer, "autoid", cdnnwerow[i]["autoid"].ToString());
                    InsertPropertyTag(writer, "invid", cdnnwerow[i]["invid"].ToString());
                    InsertPropertyTag(writer, "GSTIN", cdnnwerow[i]["ctin"].ToString());
                    InsertPropertyTag(writer, "PartyName", cdnnwerow[i]["CName"].ToString());
                    // Note rows put nt_num and nt_dtstr under the same InvoiceNum and InvoiceDate
                    // keys as invoices, and they carry no Pos.
                    InsertPropertyTag(writer, "InvoiceNum", cdnnwerow[i]["nt_num"].ToString());
                    InsertPropertyTag(writer, "InvoiceDate", cdnnwerow[i]["nt_dtstr"].ToString());
                    InsertPropertyTag(writer, "InvoiceValue", cdnnwerow[i]["val"].ToString());
                    writer.WriteEndObject();
                }
                writer.WriteEnd();
                writer.WritePropertyName("Mismatchcdn");
                writer.WriteStartArray();
                for (int i = 0; i < _MismatchCdn.Tables[1].Rows.Count; i++)
                {
                    writer.WriteStartObject();
                    InsertPropertyTag(writer, "autoid", _MismatchCdn.Tables[1].Rows[i]["autoid"].ToString());
                    InsertPropertyTag(writer, "invid", _MismatchCdn.Tables[1].Rows[i]["invid"].ToString());
                    InsertPropertyTag(writer, "GSTIN", _MismatchCdn.Tables[1].Rows[i]["ctin"].ToString());
                    InsertPropertyTag(writer, "PartyName", _MismatchCdn.Tables[1].Rows[i]["CName"].ToString());
                    InsertPropertyTag(writer, "InvoiceNum", _MismatchCdn.Tables[1].Rows[i]["nt_num"].ToString());
                    InsertPropertyTag(writer, "InvoiceDate", _MismatchCdn.Tables[1].Rows[i]["nt_dtstr"].ToString());
                    InsertPropertyTag(writer, "InvoiceValue", _MismatchCdn.Tables[1].Rows[i]["val"].ToString());
                    InsertPropertyTag(writer, "Source", _MismatchCdn.Tables[1].Rows[i]["src"].ToString());
                    writer.WriteEndObject();
                }
                writer.WriteEnd();

                // prop is an array holding a single object with the identifying values.
                writer.WritePropertyName("prop");
                writer.WriteStartArray();
                writer.WriteStartObject();
                InsertPropertyTag(writer, "codeno", sGstCodeNo);
                InsertPropertyTag(writer, "period", sPeriod);
                InsertPropertyTag(writer, "year", sYear);
                InsertPropertyTag(writer, "Formno", Formno);
                writer.WriteEndObject();
                writer.WriteEnd();


                writer.WriteEndObject();
            }
            var strJson = sb.ToString();
            // The full report JSON goes into the request log.
            WriteLog(strJson);
            // The period is padded to two digits. For example, form "1", period "4", year "25" and
            // code "AB" give MismatchReport_10425AB, while period "12" stays as it is.
            string fileName = "MismatchReport_" + Formno + sPeriod.PadLeft(2, '0') + sYear + sGstCodeNo;
            EvraNia.CommFunctions.DMSFunction obj = new EvraNia.CommFunctions.DMSFunction();
            // The same request file name is used for storage and for the form URL mailed below.
            string sRequestFileName = fileName + ".responserequest";
            if (!isFromEXE)
            {
                WriteLog("InsertDocQueries Start");
                obj.InsertDocQueries(sGstCodeNo, "2", sYear, sRequestFileName, strJson);
                WriteLog("InsertDocQueries End");
            }
            else
            {
                // This first value is overwritten with "QRY" before it is used.
                string SoftwareId1 = "Queries";
                // Files go under RootPath\PData\Queries\<year>\<code>, and the folder is created
                // when it is missing.
                string strfilepath1 = RootPath + "\\PData\\Queries\\" + sYear + "\\" + sGstCodeNo + "";
                if (!System.IO.Directory.Exists(strfilepath1))
                {
                    System.IO.Directory.CreateDirectory(strfilepath1);
                }
                strfilepath1 = System.IO.Path.Combine(strfilepath1, sRequestFileName);
                System.IO.File.WriteAllText(strfilepath1, strJson);
                SoftwareId1 = "QRY";
                WriteLog("sGstCodeNo=" + sGstCodeNo);
                WriteLog("sYear=" + sYear);
                WriteLog("SoftwareId=" + SoftwareId1);
                WriteLog("reqFileName=" + sRequestFileName);
                obj.InsertDocDetail(sGstCodeNo, "2", sYear, SoftwareId1, sRequestFileName);
            }
            // Runs on both storage paths. A copy named by the current tick count is added under
            // RequestResponse\<code>, so each run leaves a separate file.
            string strfilepath = System.IO.Path.Combine(RootPath + "\\BrineVik\\RequestResponse", sGstCodeNo);
            if (!System.IO.Directory.Exists(strfilepath))
            {
                System.IO.Directory.CreateDirectory(strfilepath);
            }
            string strFullFileName = System.IO.Path.Combine(strfilepath, DateTime.Now.Ticks.ToString() + ".regform.responserequest");
            System.IO.File.WriteAllText(strFullFileName, strJson);
            try
            {
                WriteLog("Starting Sync Exe File Name:" + strFullFileName);
                // Process.Start does not wait for the sync executable. A failure to start it is
                // only logged and the method carries on.
                System.Diagnostics.Process.Start(RootPath + "\\EvraNiaSync.exe", "-queries");
            }
            catch (Exception ex) {
                WriteLog("Error : " + ex.Message + ex.StackTrace);
            }
            // Mail goes out only when SendMail is set and either an address is present or MailUI
            // is true. Because `|` evaluates both sides, Emailid must not be null whenever
            // SendMail is true.
            if (SendMail && (Emailid.Trim() != "" | MailUI))
            {
                //If Email Id there send mail
                string sURL = "";
                var subject = "Mismatch Report in Software Data and GSTN Data";
                string strFooter = "";
                try
                {
                    // Any failure reading the setup footer is ignored, and the footer stays empty.
                    strFooter = EvraNia.CMSSettings.Mast_Setup().Tables[0].Rows[0]["MailFooter"].ToString();
                }
                catch { }
                // The URL is built from the request file name, so it refers to the report stored
                // above.
                sURL = new EvraNia.RequestResponse().GenerateRequestFormUrl(EvraNia.CMSSettings.CmsUserId, Convert.ToInt32
                 (sYear), sGstCodeNo, sRequestFileName, true);
                // This plain body is used when the HTML template is missing or cannot be read.
                string sBody = "Dear User, Please check the mismatch report of invoices as per our data and GSTN data, fill the below form </br></br> " +
                 sURL + "</br></br>" + strFooter;
                try
                {
                    if (File.Exists(RootPath + "\\BrineVik\\reqmismatchrpmail.html"))
                    {
                        // The template's #DATE#, #FOOTER#, #URL# and #CLIENTNAME# markers are
                        // replaced in that order.
                        sBody = File.ReadAllText(RootPath + "\\BrineVik\\reqmismatchrpmail.html");
                        sBody = sBody.Replace("#DATE#", DateTime.Now.ToString("dd-MMM-yyyy"));
                        sBody = sBody.Replace("#FOOTER#", strFooter);
                        sBody = sBody.Replace("#URL#", sURL);

                        try
                        {
                            var deductor = new dataConnSQL().FillDeductorData(sGstCodeNo);
                            // The party name and GSTIN are appended straight onto the subject with
                            // no separator. If the lookup fails, the subject keeps its base text.
                            subject = subject + "Party Name:[" + deductor["Name"].ToString() + "] GSTIN:[" + deductor["GSTIN"].ToString() + "]";
                            sBody = sBody.Replace("#CLIENTNAME#", deductor["Name"].ToString());
                        }
                        catch { }
                        // Clears a #CLIENTNAME# marker that is still present because the lookup
                        // above failed.
                        sBody = sBody.Replace("#CLIENTNAME#", "");
                    }
                }
                catch { }
                // With MailUI, nothing is sent here; the caller gets MailUtil's redirect string to
                // the compare page instead.
                if (MailUI)
                {
                    _Mail = new MailUtil(sGstCodeNo);
                    _Mail.Subject = subject;
                    _Mail.Header = "Dear Sir/Madam,";
                    _Mail.Body = sBody;
                    _Mail.IsHtmlBody = true;
                    _Mail.Footer = strFooter;
                    _Mail.MailFrom = "GST Compare";
                    _ret = _Mail.RedirectString("~/BrineVik/GSTR1/CompareGSTR1.htm",
                      "~/BrineVik/GSTR1/CompareGSTR1.htm", -1, "", _Page);
                }
                else
                {
                    // Sends directly and logs the full message first. A non-empty sending error
                    // becomes the return value, while an exception is only logged and leaves _ret
                    // as it was.
                    try
                    {
                        WriteLog("Starting Sending Mail");
                        EvraNia.CoMailer.MailManagement mObjMail = new EvraNia.CoMailer.MailManagement();
                        string ActualTo = Emailid;
                        mObjMail.MailToAddress = ActualTo;
                        mObjMail.MailSubject = subject;
                        mObjMail.MailBody = sBody;
                        string strLog = "==============================================" + Environment.NewLine;
                        strLog += DateTime.Now.ToString();
                        strLog = strLog + "Mail From:" + mObjMail.sMailAddressFrom + Environment.NewLine;
                        strLog = strLog + "Mail To:" + mObjMail.MailToAddress + Environment.NewLine;
                        strLog = strLog + "MailSubject:" + mObjMail.MailSubject + Environment.NewLine;
                        strLog = strLog + sBody + Environment.NewLine;
                        strLog = strLog + "==============================================" + Environment.NewLine;
                        WriteLog(strLog);
                        bool _mailsent = mObjMail.SendMail();
                        WriteLog("Mail to " + ActualTo + " Status  :" + _mailsent.ToString() + " " + mObjMail.sMailSendingErr);
                        if (!String.IsNullOrEmpty(mObjMail.sMailSendingErr))
                            _ret = mObjMail.sMailSendingErr;
                    }
                    catch (Exception ex)
                    {
                        WriteLog("Url " + sURL + "\r\n" + ex.Message + ex.StackTrace);
                    }
                }
            }
            return _ret;
        }
        /// <summary>
        /// The local RootPath shadows the field, which is why the field is read through this.
        /// Errors are swallowed so that logging never stops the caller.
        /// </summary>
        private void WriteLog(string sVal)
        {
            try
            {
                string RootPath = this.RootPath + "\\BrineVik\\RequestResponse\\reqlog.txt";
                WriteLog(sVal, RootPath);
            }
            catch { }
        }
        /// <summary>
        /// Each entry is three appends: a separator line, the timestamp with the text, and another
        /// separator line.
        /// </summary>
        private void WriteLog(string sVal, string Log2Write)
        {
            try
            {
                System.IO.File.AppendAllText(Log2Write, "============================================================" + Environment.NewLine);
                System.IO.File.AppendAllText(Log2Write, DateTime.Now.ToString() + "  " + sVal + Environment.NewLine);
                System.IO.File.AppendAllText(Log2Write, "============================================================" + Environment.NewLine);
            }
            catch { }
        }
        /// <summary>
        /// An empty type makes the value be written as trimmed text.
        /// </summary>
        private void InsertPropertyTag(JsonWriter writer, string TagNm, object Tagvl)
        {
            InsertPropertyTag(writer, TagNm, Tagvl, "");
        }

        /// <summary>
        /// TagTp "D" reformats the value as a date, "N" writes it as a number, and any other value
        /// writes the trimmed text.
        /// </summary>
        private void InsertPropertyTag(JsonWriter writer, string TagNm, object Tagvl, string TagTp)
        {
            writer.WritePropertyName(TagNm);
            if (TagTp == "D")
                writer.WriteValue(ValDate(Tagvl));
            else if (TagTp == "N")
                writer.WriteValue(ConvertToNum(Tagvl));
            else
                writer.WriteValue(Tagvl.ToString().Trim());
        }
        /// <summary>
        /// Text that DateTime.TryParse accepts under the current culture is rewritten as
        /// dd-MM-yyyy; any other text is returned trimmed.
        /// </summary>
        private static string ValDate(string Value)
        {
            Value = Value.Trim();
            if (Value == null) Value = "";
            else
            {
                DateTime date;
                if (DateTime.TryParse(Value, out date))
                {
                    Value = date.ToString("dd-MM-yyyy");
                }
            }
            return Value;
        }
        /// <summary>
        /// Converts null to an empty string before the string overload trims the value.
        /// </summary>
        private string ValDate(object Value)
        {
            if (Value != null) return ValDate(Value.ToString());
            else return "";
        }
        /// <summary>
        /// Empty or unparsable text gives 0, so a bad number never throws here.
        /// </summary>
        protected double ConvertToNum(object obj)
        {
            if (string.IsNullOrEmpty(obj.ToString())) return 0;
            double result = 0;
            if (!double.TryParse(obj.ToString(), out result)) return 0;
            else return result;
        }
        /// <summary>
        /// Reads the stored JSON text for every section and parses it. The result is then
        /// bulk-copied into the JSON tables, replacing earlier rows for this supply type.
        /// </summary>
        private void ReadGSTRJSON()
        {
            int yr = int.Parse(sYear);
            string period = sPeriod;
            string b2b_str = string.Empty, b2ba_str = string.Empty, b2cl_str = string.Empty, b2cla_str = string.Empty, b2cs_str = string.Empty, b2csa_str = string.Empty, cdnr_str = string.Empty, cdnra_str = string.Empty,
                nil_str = string.Empty, exports_Str = string.Empty, exportsa_str = string.Empty, at_str = string.Empty, ata_str = string.Empty, txp_str = string.Empty, ecom_str = string.Empty;
            string b2bur = string.Empty, impg = string.Empty, imps = string.Empty, isd = string.Empty, tds = string.Empty, tcs = string.Empty, itc = string.Empty, hsnsum = string.Empty, itcRvsl = string.Empty;
            string b2bura = string.Empty;

            // The GETJSON query returns one row of section columns. Convert.ToInt16 requires the
            // year to fit in a short.
            var ds = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt16(sYear)).FillDataset("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO", "GETJSON", sGstCodeNo, sPeriod, Formno);
            // With no row returned, every section string stays empty and is still passed to the
            // parser.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                b2b_str = ds.Tables[0].Rows[0]["B2B"].ToString();
                b2ba_str = ds.Tables[0].Rows[0]["B2BA"].ToString();
                b2cl_str = ds.Tables[0].Rows[0]["B2CL"].ToString();
                b2cla_str = ds.Tables[0].Rows[0]["B2CLA"].ToString();
                b2cs_str = ds.Tables[0].Rows[0]["B2CS"].ToString();
                b2csa_str = ds.Tables[0].Rows[0]["B2CSA"].ToString();
                cdnr_str = ds.Tables[0].Rows[0]["CDNR"].ToString();
                cdnra_str = ds.Tables[0].Rows[0]["CDNRA"].ToString();
                nil_str = ds.Tables[0].Rows[0]["NIL"].ToString();
                exports_Str = ds.Tables[0].Rows[0]["EXPR"].ToString();
                exportsa_str = ds.Tables[0].Rows[0]["EXPRA"].ToString();
                at_str = ds.Tables[0].Rows[0]["AT"].ToString();
                ata_str = ds.Tables[0].Rows[0]["ATA"].ToString();
                txp_str = ds.Tables[0].Rows[0]["TXP"].ToString();
                ecom_str = ds.Tables[0].Rows[0]["ECOM"].ToString();
                // Form "2" reads ten more section columns; for any other form these stay empty.
                if (Formno == "2")
                {
                    b2bur = ds.Tables[0].Rows[0]["B2bur"].ToString();
                    impg = ds.Tables[0].Rows[0]["Impg"].ToString();
                    imps = ds.Tables[0].Rows[0]["Imps"].ToString();
                    isd = ds.Tables[0].Rows[0]["Isd"].ToString();
                    tds = ds.Tables[0].Rows[0]["Tds"].ToString();
                    tcs = ds.Tables[0].Rows[0]["Tcs"].ToString();
                    itc = ds.Tables[0].Rows[0]["Itc"].ToString();
                    hsnsum = ds.Tables[0].Rows[0]["Hsnsum"].ToString();
                    itcRvsl = ds.Tables[0].Rows[0]["Itcrvsl"].ToString();
                    b2bura = ds.Tables[0].Rows[0]["B2bura"].ToString();
                }
            }

            // The supply type is "in" for form "2" and "out" otherwise, and GSTRMismatch applies
            // the same rule.
            var for_input_out = "out";
            if (Formno == "2")
            {
                for_input_out = "in";

            }
            // Runs the DeleteOld action for this code, period and supply type before any new rows
            // are copied in.
            deleteOldJsonEntries(for_input_out);
            var o_read_GSTR1 = new ReadGSTR1(b2b_str, b2ba_str, b2cl_str, b2cla_str, b2cs_str, b2csa_str, cdnr_str, cdnra_str, nil_str,
                exports_Str, exportsa_str, at_str, ata_str, txp_str, ecom_str, sGstCodeNo, Convert.ToInt16(sPeriod), Formno, b2bur, impg, imps, isd, tds, tcs, itc, hsnsum, itcRvsl, b2bura);
            DataSet dsChkSum = o_read_GSTR1.GetChkSumDs();
            // A single SqlBulkCopy is reused for every destination table. BulkCopyTimeout is in
            // seconds.
            using (var bulkcopy = new SqlBulkCopy(new Function().GetDatabaseConnection(sSoftwares.SOFT_GST, Convert.ToInt16(sYear)).ConnectionStringWithoutCredentials))
            {
                bulkcopy.DestinationTableName = "tbl_gst_invoiceb2b_json";

                //2.Line of code; Setting how long bulk copy can take before time out;
                bulkcopy.BulkCopyTimeout = 1000;
                // Maps each source column to the destination column of the same name, so the
                // destination table must have every column of the source.
                foreach (string s_map in getmap(dsChkSum.Tables["tblinvoice"]))
                {
                    string[] db_map = s_map.Split(',');
                    bulkcopy.ColumnMappings.Add(db_map[0], db_map[1]);
                }

                bulkcopy.WriteToServer(dsChkSum.Tables["tblinvoice"]);
                // Mappings are cleared after every named-mapping write so they do not carry over
                // to the next table.
                bulkcopy.ColumnMappings.Clear();
                foreach (string s_map in getmap(dsChkSum.Tables["tblb2cs"]))
                {
                    string[] db_map = s_map.Split(',');
                    bulkcopy.ColumnMappings.Add(db_map[0], db_map[1]);
                }
                bulkcopy.DestinationTableName = "tbl_gst_invoiceb2cs_json";
                bulkcopy.WriteToServer(dsChkSum.Tables["tblb2cs"]);
                bulkcopy.ColumnMappings.Clear();
                bulkcopy.DestinationTableName = "tbl_gst_GSTN_inv_Item";
                // tblitem and tblnil are copied with no mappings, so SqlBulkCopy matches their
                // columns by position.
                bulkcopy.WriteToServer(dsChkSum.Tables["tblitem"]);
                bulkcopy.DestinationTableName = "tbl_gst_nil_json";
                bulkcopy.WriteToServer(dsChkSum.Tables["tblnil"]);
                // The destination is set before the mappings are added; only the state at
                // WriteToServer matters.
                bulkcopy.DestinationTableName = "tbl_gst_cdnr_json";
                foreach (string s_map in getmap(dsChkSum.Tables["tblcdn"]))
                {
                    string[] db_map = s_map.Split(',');
                    bulkcopy.ColumnMappings.Add(db_map[0], db_map[1]);
                }
                bulkcopy.WriteToServer(dsChkSum.Tables["tblcdn"]);
                bulkcopy.ColumnMappings.Clear();
                bulkcopy.DestinationTableName = "tbl_gst_At_json";
                bulkcopy.WriteToServer(dsChkSum.Tables["tblat"]);
                bulkcopy.DestinationTableName = "tbl_gst_Atpd_json";
                bulkcopy.WriteToServer(dsChkSum.Tables["tblatpd"]);
                // The ITC reversal and HSN summary tables are loaded only for form "2".
                if (Formno == "2")
                {
                    bulkcopy.DestinationTableName = "tbl_gst_ITCRev_json";
                    bulkcopy.WriteToServer(dsChkSum.Tables["tblitcrevcrd"]);
                    bulkcopy.DestinationTableName = "tbl_gst_ITCRev_Itms_json";
                    bulkcopy.WriteToServer(dsChkSum.Tables["tblitcrevcrditems"]);
                    bulkcopy.DestinationTableName = "tbl_gst_hsnsum_json";
                    bulkcopy.WriteToServer(dsChkSum.Tables["tblhsnsumry"]);
                }
                bulkcopy.Close();
            }
            // After loading inward data, the user mapping is reset through
            // usp_gst_GSTR2A_reset_user_mapping.
            if (for_input_out == "in")
                UpdateJsonInvoiceUserMarking();
        }
        public void UpdateJsonInvoiceUserMarking()
        {

            new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt16(sYear)).ExecNonQry("usp_gst_GSTR2A_reset_user_mapping", "@codeno~@period~@action", sGstCodeNo, sPeriod, "reset");
        }
        private void deleteOldJsonEntries(string supp_type)
        {
            new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt16(sYear)).ExecNonQry("usp_gst_UpdateInvoiceFromGSTIN",
                        "@codeno~@period~@supp_type~@action", sGstCodeNo, sPeriod, supp_type, "DeleteOld");
        }

        /// <summary>
        /// Builds one "name,name" pair per column. For example, columns inum and val give
        /// "inum,inum" and "val,val", which the callers split on the comma.
        /// </summary>
        private string[] getmap(DataTable tb)
        {
            string[] strmap = new string[tb.Columns.Count];
            for (int i = 0; i < tb.Columns.Count; i++)
            {
                strmap[i] = tb.Columns[i].ColumnName + "," + tb.Columns[i].ColumnName;
            }
            return strmap;
        }

        /// <summary>
        /// purpose is fixed at "B2B" and showopt at "ShowCP", while invtype ("b2b" or "CDN") picks
        /// the rows. Tables are renamed table1 and table2; table 0 is renamed without a count
        /// check.
        /// </summary>
        private DataSet GSTRMismatch(string invtype)
        {
            string str = string.Empty;
            DataSet ds = new DataSet();
            int year = int.Parse(sYear);
            string purpose = "B2B";
            string supply_type = "out";
            if (Formno == "2")
                supply_type = "in";
            string connectionstring = new Function().GetDatabaseConnection(sSoftwares.SOFT_GST, year).ConnectionStringWithoutCredentials;
            ds = new dataConnSQL(sSoftwares.SOFT_GST, year).FillDataset("usp_gst_MismatchReportGSTR1", "@codeno~@purpose~@finyear~@period~@invtype~@supplytype~@showopt", sGstCodeNo, purpose, year, sPeriod, invtype, supply_type, "ShowCP");
            ds.Tables[0].TableName = "table1";
            if (ds.Tables.Count > 1)
                ds.Tables[1].TableName = "table2";
            return ds;
        }
    }
}
//enD///***************** GSTR1Compare.cs ***************** 
