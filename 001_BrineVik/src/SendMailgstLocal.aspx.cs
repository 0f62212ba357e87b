using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.Text;
using System.Web;
using EvraNia.CommFunctions;
using EvraNia.CoMailer;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using Microsoft.Practices.EnterpriseLibrary.Data;

public class SendMailgstLocal
{
    private int AssYear;


    /// <summary>
    /// Returns true when end.txt exists. It also removes the start, WMail, lastMail and end marker
    /// files, so the next run does not see a leftover stop request.
    /// </summary>
    private bool checkEnd()
    {
        bool bb = false;
        //check End with Create a file 
        string filePathspath = HttpContext.Current.Server.MapPath("~/");
        string sendNow = Path.Combine(filePathspath, "end.txt");
        if (File.Exists(sendNow))
        {
            
            bb = true;
            if (File.Exists(StartFilePath))
                File.Delete(StartFilePath);
            if (File.Exists(filePathspath + "\\end.txt"))
                File.Delete(filePathspath + "\\end.txt");
            if (File.Exists(filePathspath + "\\WMail.txt"))
                File.Delete(filePathspath + "\\WMail.txt");
            if (File.Exists(filePathspath + "\\lastMail.txt"))
                File.Delete(filePathspath + "\\lastMail.txt");
        }
        return bb;

    }

    private string MailAttachmentFiles()
    {
        string file = "";
        string filePathspath = HttpContext.Current.Server.MapPath("~/");
        string sendNow = Path.Combine(filePathspath, "MailAttachment.txt");
        if (File.Exists(sendNow))
            file = File.ReadAllText(sendNow);
        return file;
    }

    public void CreateMails(string sformtype, string speriod, int nAssyear)
    {
        formtype = sformtype;
        periodid = speriod;
        AssYear = nAssyear;

        bool bldone = false;
        DataTable dtMail = new DataTable();
        dtMail.Columns.Add("ToMAIL");
        dtMail.Columns.Add("subject");
        dtMail.Columns.Add("DeliveryTime");
        dtMail.Columns.Add("SwId");
        dtMail.Columns.Add("UserId");
        dtMail.Columns.Add("CodeNo");
        dtMail.Columns.Add("mType");
        dtMail.Columns.Add("AttachFile");
        string sListEMPID = "";
        string stmpname = "";
        string sBirthday = stmpname;
        string sFiling = stmpname;
        string stemplateName = stmpname;
        string sAssigneName = stmpname;
        string sPanno = stmpname;
        string sEmailid = stmpname;
        string sRegnname = stmpname;
        string sGstin = stmpname;
        string sPerName = stmpname;
        string sClientname = stmpname;
        string sMValue = stmpname;
        string sHTM = stmpname;
        string sMobilenumber = stmpname;
        string sCodeNo = "";
        string filePathspath = HttpContext.Current.Server.MapPath("~/");
        try
        {
            dataConnSQL dc = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            DataSet dsDetails = dc.FillDataset("usp_gst_setmail", "@qtype", 0);

            int i = 0;
            DataTable dt = dsDetails.Tables[0];
            string sstmpname = "";
            sFiling = sstmpname;
            sRegnname = sstmpname;
            sPanno = sstmpname;
            sEmailid = sstmpname;
            sAssigneName = sstmpname;
            sCodeNo = sstmpname;

            MailManagement MM = new MailManagement();
            MailStringBuilder MSB = new MailStringBuilder();
            // startMail.txt is appended to here and deleted when the run finishes or is stopped.
            WriteStart("Start mail " + DateTime.Today.ToShortDateString());
            // If the stop file is already present, no row is processed. Only the cleanup and the
            // database step below still run.
            if (checkEnd() == false)
            {
                MM = new MailManagement();
                for (i = 0; i < dt.Rows.Count; i++)
                {

                    // Each row has its own catch, so one failed mail is logged and the loop
                    // continues with the next client.
                    try
                    {
                        // The stop file is checked before each row, so an operator can halt a
                        // running batch. After the break, end.txt stays until the cleanup after
                        // the loop removes it.
                        string sendNow = Path.Combine(filePathspath, "end.txt");
                        if (File.Exists(sendNow))
                        {
                            if (File.Exists(StartFilePath))
                                File.Delete(StartFilePath);
                            if (File.Exists(filePathspath + "\\WMail.txt"))
                                File.Delete(filePathspath + "\\WMail.txt");
                            if (File.Exists(filePathspath + "\\lastMail.txt"))
                                File.Delete(filePathspath + "\\lastMail.txt");
                            break;

                        }
                        sClientname = dt.Rows[i]["firmname"].ToString();
                        sGstin = dt.Rows[i]["gstin"].ToString();
                        sPerName = dt.Rows[i]["namecont"].ToString();
                        sCodeNo = dt.Rows[i]["CodeNo"].ToString();
                        sAssigneName = dt.Rows[i]["sname"].ToString();
                        sPanno = dt.Rows[i]["panno"].ToString();
                        sEmailid = dt.Rows[i]["Email"].ToString();
                        sRegnname = dt.Rows[i]["EmailSend"].ToString();
                        sMobilenumber = dt.Rows[i]["Phone"].ToString();
                        // WMail.txt is overwritten for each row, so it only ever holds the party
                        // currently being processed.
                        WriteWfile("Party Code : " + sAssigneName + ", Email : " + sEmailid);
                        sBirthday = dt.Rows[i]["dob"].ToString();
                        if(dt.Columns.Contains("filingdate"))
                        sFiling = dt.Rows[i]["filingdate"].ToString();
                        sHTM = dt.Rows[i]["athtm"].ToString();
                        stemplateName = dt.Rows[i]["Templatename"].ToString();
                        bldone = false;
                        MM = new MailManagement();
                        MSB = new MailStringBuilder();
                        MSB.AppendLine("", MailFormat.HTMLOnly);
                        MSB.NewLine(2);
                        // When athtm is "0", the plain-text template is wrapped in a styled HTML
                        // shell. Any other value uses an HTML template file chosen by
                        // Templatename.
                        if (sHTM == "0")
                        {
                            sMValue = "<html><head></head><body style=\"margin: 0px; font-family: Arial, Helvetica, sans-serif; font-size: 12px;\"><div style=\"border: #d1edf9 1px solid; text-align: justify; line-height: 18px; margin: 5px; padding:5px; float: left; background-color: #eef7fc; color: #484647\"><div style=\"padding-left: 30px; width: 100%; padding-right: 30px\"><b>" + replaceMaildata(sCodeNo, sAssigneName, sPanno, sBirthday, sMobilenumber, sEmailid, sClientname, sGstin, sPerName, sFiling) + "</b><br/></div></div></body></html>";
                            MSB.Append(sMValue);
                        }
                        else
                        {
                            sMValue = replaceMaildataHTM(sCodeNo, sAssigneName, sPanno, sBirthday, sMobilenumber, sEmailid, sClientname, sGstin, sPerName, stemplateName);
                            MSB.Append(sMValue);
                        }


                        // The attachment list is re-read for every row, so an operator can change
                        // or clear it during a run. An empty or missing file means no attachment.
                        string sfileName = MailAttachmentFiles();
                        if (sfileName.Trim() != "")
                        {
                            // Only the text after the last backslash is kept, so
                            // MailAttachment.txt may hold a full path. The file itself is always
                            // looked up under brinevik\Attfile.
                            string[] strfile = sfileName.Split('\\');
                            string ssfile = strfile[strfile.Length - 1].TrimEnd('\r', '\n');
                            string FileName = Path.Combine(filePathspath, "brinevik");
                            FileName = Path.Combine(FileName, "Attfile");
                            FileName = Path.Combine(FileName, ssfile);
                            if (File.Exists(FileName))
                            {
                                string zipFilePath = Path.Combine(filePathspath, "brinevik");
                                zipFilePath = Path.Combine(zipFilePath, "Attfile");
                                // The archive name comes from today's date with no zero padding.
                                // Day 5 of month 3 gives attdata_5_3_ followed by the four-digit
                                // year and .zip.
                                string zipFile = "attdata_" + DateTime.Today.Day.ToString() + "_" + DateTime.Today.Month.ToString() + "_" + DateTime.Today.Year.ToString() + ".zip";
                                zipFilePath = Path.Combine(zipFilePath, zipFile);
                                // The archive is built only when none exists for today. Later
                                // rows, and later runs on the same day, reuse the existing archive
                                // instead of zipping again.
                                if (!File.Exists(zipFilePath))
                                    FileName = getzipfilepath(FileName, ssfile, zipFilePath);
                                else
                                    FileName = zipFilePath;
                                Byte[] fileBytes = File.ReadAllBytes(FileName);
                                MemoryStream msBytes = new MemoryStream(fileBytes);
                                // Only a .pdf extension is swapped for .zip in the name the
                                // recipient sees. Other names pass through unchanged.
                                ssfile = ssfile.Replace(".pdf", ".zip");
                                MM.AddAttachment(msBytes, ssfile,  "application/pdf");
                            }
                        }
                        string msubject = get_mailSubject();
                        if (sAssigneName.Trim() != "")
                            msubject = sAssigneName + " " + msubject;
                        msubject = msubject.Replace("\r\n", "<br>");
                        msubject = msubject.Replace("\r\n", "<br>");
                        msubject = msubject.Replace("\r\n", "<br>");
                        // Only rows with athtm "1" get a fixed subject chosen by template. This
                        // replaces the file-based subject and the party prefix.
                        if (sHTM == "1")
                        {
                            msubject = "Download Export Utility";
                            if (stemplateName.Trim().ToUpper() == "Template1".ToUpper())
                                msubject = "Download Export Utility";
                            else
                                msubject = "GST (OTP is required which is sent at your e-mail ID)";
                        }
                        MM.MailSubject = msubject;
                        // The mail goes to the EmailSend column. The Email column is only used in
                        // log lines.
                        MM.MailToAddress = sRegnname;
                        MM.MailBody = MSB.ToString();

                        if (MM.SendMail())
                        {
                            WriteLog("Send Mail Sucessfully : " + sRegnname);
                            WriteLog("Mail Subject : " + msubject);
                            WriteLog("");
                            int swid = 0;
                            // Codes are joined with '~' and split again in Cerate_empidxml, so a
                            // code that itself contains '~' would be split in two.
                            sListEMPID = (sListEMPID.Trim() == "" ? sCodeNo : sListEMPID + "~" + sCodeNo);
                            // The values follow the column order of dtMail. The bulk copy has no
                            // column mappings and matches columns by position, so this order must
                            // also match the CREATE TABLE in Mst_getEmailBulk.
                            dtMail.Rows.Add(new object[] { sRegnname, msubject, System.DateTime.Today.ToString("dd/MMM/yyyy").ToString(), 16, swid.ToString(), sCodeNo, "","0" });

                        }
                    }
                    catch (Exception exe)
                    {
                        WriteLog("Error(R) in Sending Mail : " + sEmailid);
                        WriteLog("Error(R) is : " + exe.Message + exe.StackTrace);
                        bldone = false;
                    }

                }
            }
            if (File.Exists(StartFilePath))
                File.Delete(StartFilePath);
            if (File.Exists(filePathspath + "\\WMail.txt"))
                File.Delete(filePathspath + "\\WMail.txt");
            if (File.Exists(filePathspath + "\\end.txt"))
                File.Delete(filePathspath + "\\end.txt");
            if (File.Exists(filePathspath + "\\lastMail.txt"))
                File.Delete(filePathspath + "\\lastMail.txt");
        }
        catch (Exception ex)
        {
            WriteLog("Error(R) in Sending Mail : " + sEmailid);
            WriteLog("Error(R) is : " + ex.Message + ex.StackTrace);
            bldone = false;
        }
        // The database is updated only when at least one mail was sent. Because this sits after
        // the outer catch, mails sent before a failure are still recorded.
        if (sListEMPID.Trim() != "")
        {
            dataConnSQL dc1 = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            dc1.ExecNonQry("usp_gst_setmail", "@qtype~@MaxStr", 6, Cerate_empidxml(sListEMPID));
            Mst_getEmailBulk(dtMail);
        }
        
    }
    private string getzipfilepath(string _DestinationFile,string filename,string zipfilePath)
    {
        string sfile = "";
        sfile = zipfilePath;
        byte[] zipbuffer = new byte[4096];
        MemoryStream memStream = new MemoryStream();
        ZipOutputStream zipStream = new ZipOutputStream(memStream);
        zipStream.SetLevel(9);//0-9, 9 being the highest level of compression
        MemoryStream mstemp = new MemoryStream(File.ReadAllBytes(_DestinationFile));
        mstemp.Position = 0;
        
        // The single entry inside the archive keeps the attachment's own file name.
        zipStream.PutNextEntry(new ZipEntry(filename));
        StreamUtils.Copy(mstemp, zipStream, zipbuffer);
        zipStream.CloseEntry();
        zipStream.Finish();
        // Shrinking Capacity to Length makes GetBuffer return an array holding exactly the written
        // zip bytes. Without it, unused slack at the end of the buffer would be written into the
        // file.
        memStream.Capacity = (int)memStream.Length;
        memStream.Position = 0;
        byte[] bytess = memStream.GetBuffer();
        File.WriteAllBytes(zipfilePath, bytess);
        mstemp.Close();
        zipStream.Close();
        return sfile;
    }
    private void Mst_getEmailBulk(DataTable dtMail)
    {

        Database db = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        string sConnstr = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        lock (BrineVik_GSTR1_excelFile_2B.tmpMailLock)
        {
        string sTempName = "tbltmpMAIL";
        string sQry = "";
        // The drop is wrapped in TRY/CATCH so the batch still runs when the table does not exist
        // yet.
        sQry = "BEGIN TRY" + "\t" + "EXEC ('DROP Table [tempdb].[dbo].[" + sTempName + "]') END TRY BEGIN CATCH END CATCH ";

        // The column order here must match dtMail, because the bulk copy maps columns by ordinal.
        sQry = sQry + " CREATE TABLE [tempdb].[dbo].[" + sTempName + "]" + "([ToMAIL] [varchar](50) NULL,[subject] [varchar](500) NULL,[DeliveryTime] [varchar](50) NULL,[SwId] int,[UserId] int,[CodeNo] [varchar](50) NULL,[mType] [varchar](50) NULL,AttachFile int null)";
        System.Data.Common.DbCommand dbCmd;
        dbCmd = db.GetSqlStringCommand(sQry);
        dbCmd.CommandTimeout = Int32.MaxValue;
        db.ExecuteNonQuery(dbCmd);

        using (SqlBulkCopy bulkCopy = new SqlBulkCopy(sConnstr))
        {
            bulkCopy.DestinationTableName = "tempdb.." + sTempName;
            //Save the mail Bulk
            bulkCopy.WriteToServer(dtMail);
            bulkCopy.Close();
            dataConnSQL dc = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            // This procedure runs only after the bulk copy has finished, so the temp table already
            // holds this run's rows.
            dc.ExecNonQry("usp_Mst_getEmail", "@qtype", 4);

        }
        }

    }
    private string Cerate_empidxml(string slistemp)
    {
        StringBuilder strBuilder = new StringBuilder();
        StringWriter strWriter = new StringWriter(strBuilder);
        XmlTextWriter objXmlTextWriter = new XmlTextWriter(strWriter);
        objXmlTextWriter.WriteStartElement("E");
        string[] sListEmp = slistemp.Split('~');
        for (int i = 0; i < sListEmp.Length; i++)
        {
            objXmlTextWriter.WriteStartElement("I");
            objXmlTextWriter.WriteAttributeString("codeno", sListEmp[i].ToString());
            objXmlTextWriter.WriteEndElement();
        }
        objXmlTextWriter.WriteEndElement();
        objXmlTextWriter.Close();
        return strWriter.ToString();
    }

    /// <summary>
    /// Returns an empty subject when the folder or mailsubject.txt is missing.
    /// </summary>
    private string get_mailSubject()
    {

        string smsg = "";
        
        string filePathspath = HttpContext.Current.Server.MapPath("~/");
        filePathspath = Path.Combine(filePathspath, "BrineVik");
        string filePathsd = Path.Combine(filePathspath, "Attfile");
        if (Directory.Exists(filePathsd))
        {
            string sFileName = "mailsubject.txt";
            string filePathsBill = Path.Combine(filePathsd, sFileName);
            if (File.Exists(filePathsBill))
                smsg = File.ReadAllText(filePathsBill);
        }
        return smsg;
    }

    private string get_mailDataHTML(string Templatename)
    {
        string smsg = "";
        string filePathspath = HttpContext.Current.Server.MapPath("~/");
        filePathspath = Path.Combine(filePathspath, "BrineVik");
        string newFile = Path.Combine(filePathspath, "gstmail.htm");
        // The comparison ignores case and surrounding spaces. Only Template2 selects gstmail2.htm;
        // any other name, including an empty one, gets gstmail.htm.
        if (Templatename.Trim().ToUpper() == "Template2".ToUpper())
            newFile = Path.Combine(filePathspath, "gstmail2.htm");
        string filePathsBill = newFile;
        if (File.Exists(filePathsBill))
            smsg = File.ReadAllText(filePathsBill);
        return smsg;
    }
    /// <summary>
    /// Returns an empty template when the Attfile folder or mailTemp.txt is missing, so the row
    /// then sends an empty body.
    /// </summary>
    private string get_mailData()
    {
        string smsg = "";
        string filePathspath = HttpContext.Current.Server.MapPath("~/");
        filePathspath = Path.Combine(filePathspath, "BrineVik");
        string filePathsd = Path.Combine(filePathspath, "Attfile");
        if (Directory.Exists(filePathsd))
        {
            string sFileName = "mailTemp.txt";
            string filePathsBill = Path.Combine(filePathsd, sFileName);
            if (File.Exists(filePathsBill))
                smsg = File.ReadAllText(filePathsBill);
        }
        return smsg;
    }

    private string replaceMaildataHTM(string codeno, string sname, string panno, string birth, string Mobileno, string Emailid, string RegName, string gstin, string namecont, string Templatename)
    {
        string semail = "";
        // A date value converted to text ends in a midnight time part. Removing "00:00:00" and
        // trimming leaves only the date portion.
        if (birth.Trim() != "")
            birth = birth.Replace("00:00:00", "");
        birth = birth.Trim();
        // An empty code number yields an empty body, and the mail is still sent with it.
        if (codeno.Trim() != "")
        {
            string spermailHTM = get_mailDataHTML(Templatename);
            semail = spermailHTM;
            if (semail.IndexOf("[PAN]") != -1)
                semail = semail.Replace("[PAN]", panno);
            if (semail.IndexOf("[Birthday]") != -1)
                semail = semail.Replace("[Birthday]", birth);
            if (semail.IndexOf("[MOBILE]") != -1)
                semail = semail.Replace("[MOBILE]", Mobileno);
            if (semail.IndexOf("[EMAIL]") != -1)
                semail = semail.Replace("[EMAIL]", Emailid);
            if (semail.IndexOf("[systemdate]") != -1)
                semail = semail.Replace("[systemdate]", System.DateTime.Today.ToString("dd/MM/yyyy"));
            if (semail.IndexOf("[Assessee name]") != -1)
                semail = semail.Replace("[Assessee name]", sname);
            if (semail.IndexOf("[ConsultantID]") != -1)
                semail = semail.Replace("[ConsultantID]", EvraNia.CMSSettings.CmsDomain);
            if (semail.IndexOf("[firmname]") != -1)
                semail = semail.Replace("[firmname]", RegName);
        }
        return semail;

    }
    /// <summary>
    /// Expects two-digit month codes "01" to "12". Any other value gives an empty string, which
    /// leaves #MONTH# blank.
    /// </summary>
    private string return_monthfromPeriod(string periodid)
    {
        string sstr = "";
        if (periodid == "01")
            sstr = "January";
        if (periodid == "02")
            sstr = "February";
        if (periodid == "03")
            sstr = "March";
        if (periodid == "04")
            sstr = "April";
        if (periodid == "05")
            sstr = "May";
        if (periodid == "06")
            sstr = "June";
        if (periodid == "07")
            sstr = "July";
        if (periodid == "08")
            sstr = "August";
        if (periodid == "09")
            sstr = "September";
        if (periodid == "10")
            sstr = "October";
        if (periodid == "11")
            sstr = "November";
        if (periodid == "12")
            sstr = "December";

        return sstr;
    }
    /// <summary>
    /// Months 04-06 map to Quarter-I, 07-09 to II, 10-12 to III and 01-03 to IV. The single digits
    /// "1" to "4" are taken as quarter numbers directly. Unknown values give an empty string.
    /// </summary>
    private string return_QuarterfromPeriod(string periodid)
    {
        string sstr = "";
        if (periodid == "01" || periodid == "4")
            sstr = "Quarter-IV";
        if (periodid == "02" || periodid == "4")
            sstr = "Quarter-IV";
        if (periodid == "03" || periodid == "4")
            sstr = "Quarter-IV";
        if (periodid == "04" || periodid == "1")
            sstr = "Quarter-I";
        if (periodid == "05" || periodid == "1")
            sstr = "Quarter-I";
        if (periodid == "06" || periodid == "1")
            sstr = "Quarter-I";
        if (periodid == "07" || periodid == "2")
            sstr = "Quarter-II";
        if (periodid == "08" || periodid == "2")
            sstr = "Quarter-II";
        if (periodid == "09" || periodid == "2")
            sstr = "Quarter-II";
        if (periodid == "10" || periodid == "3")
            sstr = "Quarter-III";
        if (periodid == "11" || periodid == "3")
            sstr = "Quarter-III";
        if (periodid == "12" || periodid == "3")
            sstr = "Quarter-III";

        return sstr;
    }
    private string replaceMaildata(string codeno, string sname, string panno, string birth, string Mobileno, string Emailid,string RegName,string gstin,string namecont,string filingdate)
    {
        string semail = "";
        if (filingdate.Trim() != "")
        {
            try
            {
                // The filing date is normalised to a form like 05/Mar/ and the year. Text that
                // cannot be parsed becomes empty instead of failing the row.
                filingdate = Convert.ToDateTime(filingdate).ToString("dd/MMM/yyyy");
            }
            catch
            {
                filingdate = "";
            }
        }
        if (birth.Trim() != "")
            birth = birth.Replace("00:00:00", "");
        birth = birth.Trim();
        // With an empty code number, the template is skipped and only the newline conversion below
        // runs on an empty string.
        if (codeno.Trim() != "")
        {

            string spermail = get_mailData();
            semail = spermail;
            if (semail.IndexOf("#name#") != -1)
                semail = semail.Replace("#name#", sname);
            // Both spellings of the party placeholder are accepted, with and without the space.
            if (semail.IndexOf("#partyName#") != -1 || semail.IndexOf("#party Name#") != -1)
            {
                semail = semail.Replace("#partyName#", sname);
                semail = semail.Replace("#party Name#", sname);
            }
            if (semail.IndexOf("#Due Date#") != -1)
                semail = semail.Replace("#Due Date#", "");
            if (semail.IndexOf("#cntper#") != -1)
                semail = semail.Replace("#cntper#", namecont);
            if (semail.IndexOf("#Birthday#") != -1)
                semail = semail.Replace("#Birthday#", birth);
            if (semail.IndexOf("#filing date#") != -1)
                semail = semail.Replace("#filing date#", filingdate);
            if (semail.IndexOf("#GSTIN#") != -1)
                semail = semail.Replace("#GSTIN#", gstin);
            if (semail.IndexOf("#Birthday#") != -1)
                semail = semail.Replace("#Birthday#", birth);
            if (semail.IndexOf("#Firm name#") != -1)
                semail = semail.Replace("#Firm name#", RegName);
            if (semail.IndexOf("#AY#") != -1 || semail.IndexOf("#AY #") != -1)
            {
                // Example: AssYear 2023 gives "2023-24". Substring(2,2) needs the following year
                // to have at least four digits.
                semail = semail.Replace("#AY#", AssYear.ToString() + "-"+Convert.ToString(AssYear+1).Substring(2,2));
                semail = semail.Replace("#AY #", AssYear.ToString() + "-" + Convert.ToString(AssYear + 1).Substring(2, 2));
            }
            if (semail.IndexOf("#MONTH#") != -1)
                semail = semail.Replace("#MONTH#", return_monthfromPeriod(periodid));
            if (semail.IndexOf("#QUARTER#") != -1)
                semail = semail.Replace("#QUARTER#", return_QuarterfromPeriod(periodid));
            if (semail.IndexOf("#RETURNTYPE#") != -1)
                semail = semail.Replace("#RETURNTYPE#", formtype+", "+return_monthfromPeriod(periodid));
            // #cont# is always removed, even though it is never filled.
            semail = semail.Replace("#cont#", "");
        }
        // Newlines are converted after placeholder filling, so line breaks inside the filled
        // values also become <br>.
        semail = semail.Replace("\r\n", "<br>");
        semail = semail.Replace("\n", "<br>");
        semail = semail.Replace("\n", "<br>");
        return semail;

    }

    /// <summary>
    /// A new log file is used for each calendar day, and the folder is created on first use.
    /// </summary>
    string LogFilePath
    {
        get
        {
            string filePathspath = HttpContext.Current.Server.MapPath("~/");
            string filePathsd = Path.Combine(filePathspath, "brinevik");
            filePathsd = Path.Combine(filePathsd, "gstMailer_Log");
            if (!Directory.Exists(filePathsd))
                Directory.CreateDirectory(filePathsd);
            return filePathsd + "\\" + @"MailSentLog" + DateTime.Now.ToString("dd_MMM_yyyy") + @".txt";
        }
    }

    /// <summary>
    /// Text is appended exactly as given, with no line break added. Any file error is swallowed, so
    /// logging can never stop the sending loop.
    /// </summary>
    private void WriteLog(string sValue)
    {
        try
        {
            string filelogName = "";
            filelogName = LogFilePath;
            System.IO.File.AppendAllText(filelogName, sValue);
        }
        catch
        {
        }
    }
    string StartFilePath
    {
        get
        {
            string filePathspath = HttpContext.Current.Server.MapPath("~/");
            return Path.Combine(filePathspath, "startMail.txt");
        }
    }

    /// <summary>
    /// Appends to startMail.txt and swallows errors, just like WriteLog.
    /// </summary>
    private void WriteStart(string sValue)
    {
        try
        {
            string filelogName = "";
            filelogName = StartFilePath;
            System.IO.File.AppendAllText(filelogName, sValue);
        }
        catch
        {
        }
    }
    string WFilePath
    {
        get
        {
            string filePathspath = HttpContext.Current.Server.MapPath("~/");
            return Path.Combine(filePathspath, "WMail.txt");
        }
    }

    /// <summary>
    /// WriteAllText replaces the whole file each time, rather than appending.
    /// </summary>
    private void WriteWfile(string sValue)
    {
        try
        {
            string filelogName = "";
            filelogName = StartFilePath;
            System.IO.File.WriteAllText(WFilePath, sValue);
        }
        catch
        {
        }
    }

    private string formtype = "";
    private string periodid = "";

}
